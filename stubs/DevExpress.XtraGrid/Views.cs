// Stand-in for DevExpress.XtraGrid.Views (Base, Grid, Card and their ViewInfo) of the DevExpress WinForms library
// (not to be had here): the views of a grid. The view shown (the grid's MainView) maps its row handles onto the rows
// of the grid's DataGridView and raises the focus, selection and cell events from it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Never, Always, Auto }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedColumnChangedEventArgs : EventArgs
    {
        public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn) { PrevFocusedColumn = prevFocusedColumn; FocusedColumn = focusedColumn; }
        public GridColumn PrevFocusedColumn { get; }
        public GridColumn FocusedColumn { get; }
    }
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(Utils.Drawing.GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
        { Cache = cache; Bounds = bounds; Appearance = appearance; RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; }
        public Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public object Cell { get; set; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, object row, Exception exception) { RowHandle = rowHandle; Row = row; Exception = exception; ErrorText = exception?.Message; }
        public int RowHandle { get; }
        public object Row { get; }
        public Exception Exception { get; }
        public string ErrorText { get; set; }
        public string WindowCaption { get; set; } = "Error";
        public XtraEditors.Controls.ExceptionMode ExceptionMode { get; set; } = XtraEditors.Controls.ExceptionMode.DisplayError;
    }
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class CustomDrawObjectEventArgs : EventArgs
    {
        public CustomDrawObjectEventArgs(Utils.Drawing.GraphicsCache cache, Rectangle bounds) { Cache = cache; Bounds = bounds; }
        public CustomDrawObjectEventArgs(Utils.Drawing.GraphicsCache cache, Utils.Drawing.ObjectPainter painter, Utils.Drawing.ObjectInfoArgs info, AppearanceObject appearance)
            : this(cache, info.Bounds) { Info = info; }
        public Utils.Drawing.ObjectInfoArgs Info { get; }
        public Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public bool Handled { get; set; }
    }

    /// <summary>The styles of a view, by element.</summary>
    public abstract class BaseStylesInfo
    {
        public abstract ViewStyleHashtable Styles { get; }
        public abstract void SetStyle(string name, ViewStyle style);
    }

    public enum SynchronizationMode { Full, Data, Layout, Columns }

    public class GridColumnSortInfoCollection : CollectionBase
    {
        public new void Clear() { base.Clear(); }
        public void Add(GridColumn column, ColumnSortOrder order) { column.SortOrder = order; List.Add(column); }
    }

    /// <summary>Named styles of a view (old style tables).</summary>
    public class StyleCollection : ViewStyleHashtable
    {
        public ViewStyle this[string name] { get { return (ViewStyle)Dictionary[name]; } set { Dictionary[name] = value; } }
        public void AddReplace(string name, ViewStyle style) { Dictionary[name] = style; }
        public bool Contains(string name) { return Dictionary.Contains(name); }
    }

    /// <summary>A view of a grid: its name, owner and the events common to every view.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        protected int lockUpdate;
        GridControl grid;
        public GridControl GridControl { get { return grid; } set { if (grid == value) return; grid = value; if (value != null && !value.Views.Contains(this)) value.Views.Add(this); } }
        public void SetGridControl(GridControl grid) { this.grid = grid; }
        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public virtual int RowCount { get { return 0; } }
        public virtual BaseEdit ActiveEditor { get { return null; } }
        public virtual bool UpdateCurrentRow() { return true; }
        public virtual void CloseEditor() { }
        /// <summary>What lies under a point of the grid (a column view answers with its row and column).</summary>
        public ViewInfo.BaseHitInfo CalcHitInfo(Point pt) { return CalcHitInfoCore(pt); }
        internal virtual ViewInfo.BaseHitInfo CalcHitInfoCore(Point pt) { return new ViewInfo.BaseHitInfo { HitPoint = pt, View = this }; }
        /// <summary>A view of the same kind (detail and export views are made this way).</summary>
        protected virtual BaseView CreateInstance() { return (BaseView)Activator.CreateInstance(GetType()); }
        public BaseView CreateView() { return CreateInstance(); }
        public string Name { get; set; }
        public string ViewCaption { get; set; }
        public object Tag { get; set; }
        public BaseView ParentView { get; set; }
        public BaseView SourceView { get; set; }
        public bool IsDetailView { get { return ParentView != null; } }
        public bool IsFocusedView { get { return GridControl != null && GridControl.MainView == this; } }
        public bool IsVisible { get { return IsFocusedView; } }
        public StyleCollection Styles { get; } = new StyleCollection();
        public StyleCollection PrintStyles { get; } = new StyleCollection();
        /// <summary>The name of the style each element (slot) of the view is drawn with, by the element's name.</summary>
        public Hashtable ViewStyles { get; } = new Hashtable();
        /// <summary>The view's own style of this name, else the grid's.</summary>
        public ViewStyle GetStyleByName(string name) { return Styles[name] ?? GridControl?.Styles[name]; }
        /// <summary>The style an element is drawn with: the one named for it in ViewStyles, else the one of its own name.</summary>
        public ViewStyle GetStyleByViewNameCore(string name) { return GetStyleByName(ViewStyles[name] as string ?? name); }
        public virtual bool IsDefaultState { get { return !IsEditing; } }
        public virtual bool IsEditing { get { return false; } }
        internal bool Shown { get { return GridControl != null && GridControl.MainView == this; } }
        internal DataGridView Table { get { return GridControl?.Table; } }
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler DoubleClick;
        public event EventHandler Click;
        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        public event EventHandler Layout;
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }
        internal void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        internal void RaiseDoubleClick() { DoubleClick?.Invoke(this, EventArgs.Empty); }
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, EventArgs.Empty); }
        internal void RaiseLostFocus() { LostFocus?.Invoke(this, EventArgs.Empty); }
        public virtual void BeginInit() { lockUpdate++; }
        public virtual void EndInit() { if (lockUpdate > 0) lockUpdate--; if (lockUpdate == 0 && Shown) GridControl.Rebind(); }
        public void BeginUpdate() { lockUpdate++; Table?.SuspendLayout(); }
        public void EndUpdate() { if (lockUpdate > 0) lockUpdate--; Table?.ResumeLayout(); LayoutChanged(); }
        public void BeginDataUpdate() { BeginUpdate(); }
        public void EndDataUpdate() { EndUpdate(); }
        public virtual void LayoutChanged() { if (lockUpdate == 0 && Shown) { ApplyOptions(); Table.Invalidate(); } Layout?.Invoke(this, EventArgs.Empty); }
        public virtual void Invalidate() { Table?.Invalidate(); }
        public void Focus() { Table?.Focus(); }
        public virtual void ShowPrintPreview() { }
        public virtual void Print() { }
        public void Assign(BaseView v, bool copyEvents) { Name = v.Name; }
        protected internal virtual void ApplyOptions() { }
        internal abstract void BuildColumns();
        internal virtual void OnCurrentCellChanged() { }
        internal virtual void OnSelectionChanged() { }
        internal virtual void OnCellFormatting(DataGridViewCellFormattingEventArgs e) { }
        internal virtual void OnCellValueChanged(DataGridViewCellEventArgs e) { }
        internal virtual void OnShowingEditor(DataGridViewCellCancelEventArgs e) { }
        internal virtual void OnCellPainting(DataGridViewCellPaintingEventArgs e) { }
        internal virtual void OnDataError(DataGridViewDataErrorEventArgs e) { }
        internal virtual void OnDataBound() { }
        internal virtual void ExportToText(string fileName) { }
        internal virtual void ExportToHtml(string fileName) { }
        internal virtual void ExportToXls(string fileName) { }
        internal virtual void ExportToXml(string fileName) { }
    }

    /// <summary>A view with columns and rows; row handles are the row indexes of the grid's table.</summary>
    public abstract class ColumnView : BaseView
    {
        int lastFocusedRow = GridControl.InvalidRowHandle;
        GridColumn lastFocusedColumn;
        protected ColumnView() { Columns = new GridColumnCollection(this); }
        protected ColumnView(GridControl grid) : this() { grid?.Views.Add(this); }
        public GridColumnCollection Columns { get; }
        public GridColumnCollection VisibleColumns { get { GridColumnCollection c = new GridColumnCollection(null); foreach (GridColumn g in SortedVisible()) c.AddRaw(g); return c; } }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsCustomization OptionsFilter { get { return OptionsCustomization; } }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridViewAppearances AppearancePrint { get; } = new GridViewAppearances();
        public ViewFilter ActiveFilter { get; } = new ViewFilter();
        /// <summary>The images (an ImageList or ImageCollection) the column headers show.</summary>
        public object Images { get; set; }
        public bool ActiveFilterEnabled { get; set; } = true;
        public string ActiveFilterString { get; set; } = "";
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public object DataSource { get { return GridControl?.DataSource; } }
        /// <summary>Takes over the columns of another view.</summary>
        public void Synchronize(BaseView view, SynchronizationMode mode)
        {
            ColumnView v = view as ColumnView;
            if (v == null || v == this) return;
            BeginUpdate();
            Columns.Clear();
            foreach (GridColumn c in v.Columns)
            {
                GridColumn n = new GridColumn { Name = c.Name, FieldName = c.FieldName, Caption = c.Caption, Width = c.Width, ColumnEdit = c.ColumnEdit, Tag = c.Tag };
                n.DisplayFormat.FormatType = c.DisplayFormat.FormatType; n.DisplayFormat.FormatString = c.DisplayFormat.FormatString;
                Columns.Add(n);
                n.VisibleIndex = c.VisibleIndex;
            }
            EndUpdate();
        }
        public Export.BaseExportLink CreateExportLink(XtraExport.IExportProvider provider) { return new Export.BaseExportLink(this, provider); }
        protected virtual void RaiseInvalidValueException(XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            if (e.ExceptionMode == XtraEditors.Controls.ExceptionMode.DisplayError) MessageBox.Show(e.ErrorText, e.WindowCaption);
            else if (e.ExceptionMode == XtraEditors.Controls.ExceptionMode.ThrowException) throw e.Exception ?? new ArgumentException(e.ErrorText);
        }
        protected virtual Filter.FilterCustomDialog CreateCustomFilterDialog(GridColumn column) { return new Filter.FilterCustomDialog(column); }
        public void ShowCustomFilterDialog(GridColumn column) { using (Filter.FilterCustomDialog d = CreateCustomFilterDialog(column)) d.ShowDialog(GridControl); }
        public int GroupCount { get { return 0; } }
        /// <summary>What the view is doing now (editing, selecting several rows, or nothing).</summary>
        public Grid.GridState State { get { return IsEditing ? Grid.GridState.Editing : SelectedRowsCount > 1 ? Grid.GridState.MultiSelection : Grid.GridState.Normal; } }
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event SelectionChangedEventHandler SelectionChanged;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event EventHandler DataSourceChanged;
        public event EventHandler ColumnChanged;

        IEnumerable SortedVisible()
        {
            ArrayList l = new ArrayList();
            foreach (GridColumn c in Columns) if (c.Visible) l.Add(c);
            l.Sort(new VisibleIndexComparer());
            return l;
        }
        sealed class VisibleIndexComparer : IComparer { public int Compare(object x, object y) { return ((GridColumn)x).VisibleIndex.CompareTo(((GridColumn)y).VisibleIndex); } }

        CurrencyManager Manager
        {
            get
            {
                GridControl g = GridControl;
                if (g == null || g.DataSource == null || g.BindingContext == null) return null;
                return g.BindingContext[g.DataSource, g.DataMember] as CurrencyManager;
            }
        }
        internal DataColumn DataColumn(string field)
        {
            DataView dv = Manager?.List as DataView;
            return dv != null && dv.Table.Columns.Contains(field) ? dv.Table.Columns[field] : null;
        }

        internal void ColumnsChanged() { if (Shown && lockUpdate == 0 && !building) GridControl.Rebind(); ColumnChanged?.Invoke(this, EventArgs.Empty); }
        bool building;
        /// <summary>Makes the columns from the data source when none are given, then one table column per visible column.</summary>
        internal override void BuildColumns()
        {
            building = true;
            try
            {
                if (Columns.Count == 0 && GridControl.DataSource != null) PopulateColumns();
                Table.Columns.Clear();
                foreach (GridColumn c in SortedVisible())
                {
                    DataGridViewColumn tc = c.ColumnEdit is RepositoryItemCheckEdit ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    tc.DataPropertyName = c.FieldName;
                    tc.HeaderText = c.GetTextCaption();
                    tc.Name = c.Name ?? c.FieldName;
                    tc.Width = Math.Max(c.MinWidth, c.Width);
                    tc.Tag = c;
                    tc.ReadOnly = c.OptionsColumn.ReadOnly || !c.OptionsColumn.AllowEdit;
                    tc.Resizable = c.OptionsColumn.AllowSize && !c.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
                    tc.SortMode = c.OptionsColumn.AllowSort == DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
                    tc.ToolTipText = c.ToolTip;
                    c.TableColumn = tc;
                    Table.Columns.Add(tc);
                }
                ApplyOptions();
            }
            finally { building = false; }
        }
        protected internal override void ApplyOptions()
        {
            if (!Shown) return;
            Table.ReadOnly = !OptionsBehavior.Editable;
            Table.MultiSelect = OptionsSelection.MultiSelect;
            Table.RowHeadersVisible = OptionsView.ShowIndicator;
            Table.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            Table.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            Table.AutoSizeRowsMode = OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
            Table.AllowUserToAddRows = OptionsView.NewItemRowPosition != NewItemRowPosition.None && OptionsBehavior.Editable;
            Table.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            Table.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            Table.ShowCellToolTips = OptionsHint.ShowCellHints;
        }
        /// <summary>One visible column per field of the data source.</summary>
        public virtual void PopulateColumns()
        {
            Columns.Clear();
            CurrencyManager m = Manager;
            if (m == null) return;
            int i = 0;
            foreach (PropertyDescriptor p in m.GetItemProperties())
            {
                if (typeof(IList).IsAssignableFrom(p.PropertyType)) continue;
                GridColumn c = new GridColumn { FieldName = p.Name, Caption = p.DisplayName, Name = "col" + p.Name };
                Columns.Add(c);
                c.VisibleIndex = i++;
            }
        }
        public void PopulateColumns(object dataSource) { PopulateColumns(); }

        public override int RowCount { get { return Shown ? Table.Rows.Count - (Table.AllowUserToAddRows ? 1 : 0) : 0; } }
        public virtual int DataRowCount { get { return RowCount; } }
        public int SelectedRowsCount { get { return Shown ? Table.SelectedRows.Count : 0; } }
        public bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < RowCount || rowHandle == GridControl.NewItemRowHandle; }
        public bool IsDataRow(int rowHandle) { return rowHandle >= 0 && rowHandle < RowCount; }
        public bool IsNewItemRow(int rowHandle) { return rowHandle == GridControl.NewItemRowHandle; }
        public bool IsGroupRow(int rowHandle) { return false; }
        public bool IsMultiSelect { get { return OptionsSelection.MultiSelect; } }
        public bool FocusedRowModified { get { return IsEditing || RowEdited(GetRow(FocusedRowHandle) as DataRowView); } }
        /// <summary>A row in edit counts as modified once a proposed value differs from the current one (the grid opens the edit on entering a row).</summary>
        static bool RowEdited(DataRowView view)
        {
            if (view == null || !view.IsEdit) return false;
            DataRow row = view.Row;
            if (!row.HasVersion(DataRowVersion.Proposed) || !row.HasVersion(DataRowVersion.Current)) return view.IsNew;
            foreach (DataColumn column in row.Table.Columns)
                if (!Equals(row[column, DataRowVersion.Proposed], row[column, DataRowVersion.Current])) return true;
            return false;
        }
        public override bool IsEditing { get { return Shown && Table.IsCurrentCellInEditMode; } }
        public override BaseEdit ActiveEditor { get { return null; } }
        public object EditingValue { get { return Shown && Table.IsCurrentCellInEditMode ? Table.CurrentCell.EditedFormattedValue : null; } set { if (IsEditing) Table.CurrentCell.Value = value; } }
        public int FocusedRowHandle
        {
            get { return Shown && Table.CurrentCell != null ? (IsNewTableRow(Table.CurrentCell.RowIndex) ? GridControl.NewItemRowHandle : Table.CurrentCell.RowIndex) : GridControl.InvalidRowHandle; }
            set { DoChangeFocusedRowInternal(value, true); }
        }
        /// <summary>Moves the focus to a row (ending the edit of the old row first when asked).</summary>
        protected virtual void DoChangeFocusedRowInternal(int value, bool updateCurrentRow)
        {
            {
                if (!Shown) return;
                if (updateCurrentRow && value != FocusedRowHandle && FocusedRowModified) UpdateCurrentRow();
                int row = value == GridControl.NewItemRowHandle ? Table.Rows.Count - 1 : value;
                if (row < 0 || row >= Table.Rows.Count) return;
                int col = Table.CurrentCell != null ? Table.CurrentCell.ColumnIndex : FirstVisibleColumnIndex();
                if (col >= 0) Table.CurrentCell = Table.Rows[row].Cells[col];
                if (!OptionsSelection.MultiSelect || Table.SelectedRows.Count == 0) { Table.ClearSelection(); Table.Rows[row].Selected = true; }
            }
        }
        bool IsNewTableRow(int index) { return index >= 0 && index < Table.Rows.Count && Table.Rows[index].IsNewRow; }
        int FirstVisibleColumnIndex() { foreach (DataGridViewColumn c in Table.Columns) if (c.Visible) return c.Index; return -1; }
        public GridColumn FocusedColumn
        {
            get { return Shown && Table.CurrentCell != null ? Table.CurrentCell.OwningColumn.Tag as GridColumn : null; }
            set { if (Shown && value?.TableColumn != null && Table.CurrentCell != null) Table.CurrentCell = Table.Rows[Table.CurrentCell.RowIndex].Cells[value.TableColumn.Index]; }
        }
        public object FocusedValue { get { return GetRowCellValue(FocusedRowHandle, FocusedColumn); } }
        public int TopRowIndex { get { return Shown ? Math.Max(0, Table.FirstDisplayedScrollingRowIndex) : 0; } set { if (Shown && value >= 0 && value < Table.Rows.Count) Table.FirstDisplayedScrollingRowIndex = value; } }
        public object GetRow(int rowHandle) { return Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count ? Table.Rows[rowHandle].DataBoundItem : null; }
        public object GetFocusedRow() { return GetRow(FocusedRowHandle); }
        public virtual DataRow GetDataRow(int rowHandle) { return (GetRow(rowHandle) as DataRowView)?.Row; }
        public DataRow GetFocusedDataRow() { return GetDataRow(FocusedRowHandle); }
        public int GetDataSourceRowIndex(int rowHandle) { object r = GetRow(rowHandle); CurrencyManager m = Manager; return r == null || m == null ? -1 : m.List.IndexOf(r); }
        public int GetRowHandle(int dataSourceIndex)
        {
            CurrencyManager m = Manager;
            if (m == null || dataSourceIndex < 0 || dataSourceIndex >= m.Count) return GridControl.InvalidRowHandle;
            object item = m.List[dataSourceIndex];
            for (int i = 0; i < RowCount; i++) if (Table.Rows[i].DataBoundItem == item) return i;
            return GridControl.InvalidRowHandle;
        }
        public int GetVisibleIndex(int rowHandle) { return rowHandle; }
        public int GetVisibleRowHandle(int visibleIndex) { return visibleIndex < RowCount ? visibleIndex : GridControl.InvalidRowHandle; }
        public int GetNextVisibleRow(int visibleIndex) { return visibleIndex + 1 < RowCount ? visibleIndex + 1 : GridControl.InvalidRowHandle; }
        public int GetParentRowHandle(int rowHandle) { return GridControl.InvalidRowHandle; }
        public bool GetRowExpanded(int rowHandle) { return true; }
        public void SetRowExpanded(int rowHandle, bool expanded) { }
        public void ExpandGroupRow(int rowHandle) { }
        public void ExpandAllGroups() { }
        public void CollapseAllGroups() { }
        public object GetRowCellValue(int rowHandle, GridColumn column) { return column == null ? null : GetRowCellValue(rowHandle, column.FieldName); }
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            if (row == null) return null;
            PropertyDescriptor p = TypeDescriptor.GetProperties(row).Find(fieldName, true);
            return p?.GetValue(row);
        }
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) { return DisplayText(column, GetRowCellValue(rowHandle, column)); }
        public void SetRowCellValue(int rowHandle, GridColumn column, object value) { SetRowCellValue(rowHandle, column.FieldName, value); }
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            object row = GetRow(rowHandle);
            PropertyDescriptor p = row == null ? null : TypeDescriptor.GetProperties(row).Find(fieldName, true);
            if (p == null) return;
            p.SetValue(row, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, Columns.ColumnByFieldName(fieldName), value));
        }
        public void SetFocusedRowCellValue(GridColumn column, object value) { SetRowCellValue(FocusedRowHandle, column, value); }
        public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(FocusedRowHandle, column); }
        public void SetFocusedValue(object value) { if (FocusedColumn != null) SetRowCellValue(FocusedRowHandle, FocusedColumn, value); }
        public int[] GetSelectedRows()
        {
            if (!Shown) return new int[0];
            ArrayList l = new ArrayList();
            foreach (DataGridViewRow r in Table.SelectedRows) if (!r.IsNewRow) l.Add(r.Index);
            if (l.Count == 0 && FocusedRowHandle >= 0) l.Add(FocusedRowHandle);
            l.Sort();
            return (int[])l.ToArray(typeof(int));
        }
        public void SelectRow(int rowHandle) { if (Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count) Table.Rows[rowHandle].Selected = true; }
        public void UnselectRow(int rowHandle) { if (Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count) Table.Rows[rowHandle].Selected = false; }
        public void SelectRange(int startRowHandle, int endRowHandle) { for (int i = Math.Min(startRowHandle, endRowHandle); i <= Math.Max(startRowHandle, endRowHandle); i++) SelectRow(i); }
        public bool IsRowSelected(int rowHandle) { return Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count && Table.Rows[rowHandle].Selected; }
        public void ClearSelection() { if (Shown) Table.ClearSelection(); }
        public virtual void SelectAll() { if (Shown) Table.SelectAll(); }
        public void MoveFirst() { FocusedRowHandle = 0; }
        public void MoveLast() { FocusedRowHandle = RowCount - 1; }
        public void MoveLastVisible() { MoveLast(); }
        public void MoveNext() { FocusedRowHandle = Math.Min(RowCount - 1, FocusedRowHandle + 1); }
        public void MovePrev() { FocusedRowHandle = Math.Max(0, FocusedRowHandle - 1); }
        public void MoveBy(int delta) { FocusedRowHandle = Math.Max(0, Math.Min(RowCount - 1, FocusedRowHandle + delta)); }
        public void MoveNextPage() { MoveBy(Math.Max(1, Table.DisplayedRowCount(false))); }
        public void MovePrevPage() { MoveBy(-Math.Max(1, Table.DisplayedRowCount(false))); }
        public void MakeRowVisible(int rowHandle) { MakeRowVisible(rowHandle, false); }
        public void MakeRowVisible(int rowHandle, bool invalidate) { if (Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count && !Table.Rows[rowHandle].Displayed) Table.FirstDisplayedScrollingRowIndex = rowHandle; }
        public void AddNewRow() { Manager?.AddNew(); }
        public void DeleteRow(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row is DataRowView) ((DataRowView)row).Delete();
            else if (row != null) Manager?.List.Remove(row);
        }
        public void DeleteSelectedRows()
        {
            int[] rows = GetSelectedRows();
            object[] items = new object[rows.Length];
            for (int i = 0; i < rows.Length; i++) items[i] = GetRow(rows[i]);
            foreach (object row in items) { if (row is DataRowView) ((DataRowView)row).Delete(); else if (row != null) Manager?.List.Remove(row); }
        }
        /// <summary>Ends the edit of the focused row; a failure raises InvalidRowException and leaves the row in edit.</summary>
        public override bool UpdateCurrentRow()
        {
            CloseEditor();
            try { Manager?.EndCurrentEdit(); return true; }
            catch (Exception ex)
            {
                InvalidRowExceptionEventArgs e = new InvalidRowExceptionEventArgs(FocusedRowHandle, GetFocusedRow(), ex);
                InvalidRowException?.Invoke(this, e);
                if (e.ExceptionMode == XtraEditors.Controls.ExceptionMode.ThrowException) throw;
                if (e.ExceptionMode == XtraEditors.Controls.ExceptionMode.DisplayError) MessageBox.Show(e.ErrorText, e.WindowCaption);
                return false;
            }
        }
        public void CancelUpdateCurrentRow() { if (Shown) Table.CancelEdit(); Manager?.CancelCurrentEdit(); }
        public bool PostEditor() { return !Shown || Table.EndEdit(); }
        public override void CloseEditor() { if (Shown && Table.IsCurrentCellInEditMode) { Table.EndEdit(); HiddenEditor?.Invoke(this, EventArgs.Empty); } }
        public void HideEditor() { if (Shown && Table.IsCurrentCellInEditMode) { Table.CancelEdit(); Table.EndEdit(); HiddenEditor?.Invoke(this, EventArgs.Empty); } }
        public void ShowEditor() { if (Shown && Table.BeginEdit(true)) ShownEditor?.Invoke(this, EventArgs.Empty); }
        public void RefreshData() { Manager?.Refresh(); Table?.Refresh(); }
        public void RefreshRow(int rowHandle) { if (Shown && rowHandle >= 0 && rowHandle < Table.Rows.Count) Table.InvalidateRow(rowHandle); }
        public void InvalidateRow(int rowHandle) { RefreshRow(rowHandle); }
        public void ClearSorting() { SortInfo.Clear(); foreach (GridColumn c in Columns) c.SortOrder = ColumnSortOrder.None; }
        public void ClearColumnsFilter() { ActiveFilter.Clear(); }
        public void BestFitColumns() { Table?.AutoResizeColumns(); }
        bool enableBestFitColumns;
        /// <summary>While on, the columns are fitted to their contents (at once when it is turned on).</summary>
        public bool EnableBestFitColumns { get { return enableBestFitColumns; } set { enableBestFitColumns = value; if (value) BestFitColumns(); } }
        public void CopyToClipboard()
        {
            StringBuilder sb = new StringBuilder();
            foreach (int r in GetSelectedRows()) sb.AppendLine(RowText(r, "\t"));
            if (sb.Length > 0) Clipboard.SetText(sb.ToString());
        }
        public string GetDisplayTextByColumnValue(GridColumn column, object value) { return DisplayText(column, value); }
        /// <summary>Dates are filtered by their whole value here (not rounded to the day).</summary>
        public bool IsRoundDateTime(GridColumn column) { return false; }
        /// <summary>The text the filter panel shows for a column's value filter, as "Caption = value".</summary>
        public string CalcFilterDisplayText(GridColumn column, bool equal, string displayText, object value) { return column.GetTextCaption() + (equal ? " = " : " <> ") + displayText; }
        ViewDataController dataController;
        public ViewDataController DataController { get { return dataController ?? (dataController = new ViewDataController(this)); } }
        string DisplayText(GridColumn column, object value)
        {
            if (column == null) return Convert.ToString(value);
            if (column.ColumnEdit != null) return column.ColumnEdit.GetDisplayText(value);
            return column.DisplayFormat.GetDisplayText(value);
        }
        string RowText(int row, string separator)
        {
            ArrayList cells = new ArrayList();
            foreach (GridColumn c in SortedVisible()) cells.Add(DisplayText(c, GetRowCellValue(row, c)));
            return string.Join(separator, (string[])cells.ToArray(typeof(string)));
        }
        /// <summary>Writes the visible columns of every row (display text) to the export provider's file.</summary>
        public void Export(XtraExport.IExportProvider provider) { Export(provider, null, null); }
        internal void Export(XtraExport.IExportProvider provider, int[] rows, Action<int> progress)
        {
            XtraExport.ExportProviderBase p = provider as XtraExport.ExportProviderBase;
            if (p == null) return;
            ArrayList head = new ArrayList();
            foreach (GridColumn c in SortedVisible()) head.Add(c.GetTextCaption());
            p.AddRow((string[])head.ToArray(typeof(string)));
            int n = rows == null ? RowCount : rows.Length;
            for (int i = 0; i < n; i++)
            {
                int r = rows == null ? i : rows[i];
                ArrayList cells = new ArrayList();
                foreach (GridColumn c in SortedVisible()) cells.Add(DisplayText(c, GetRowCellValue(r, c)));
                p.AddRow((string[])cells.ToArray(typeof(string)));
                progress?.Invoke(i + 1);
            }
            p.Commit();
        }
        internal override void ExportToText(string fileName) { Export(new XtraExport.ExportTxtProvider(fileName)); }
        internal override void ExportToHtml(string fileName) { Export(new XtraExport.ExportHtmlProvider(fileName)); }
        internal override void ExportToXls(string fileName) { Export(new XtraExport.ExportXlsProvider(fileName)); }
        internal override void ExportToXml(string fileName) { Export(new XtraExport.ExportXmlProvider(fileName)); }
        public void ExportToText(string fileName, bool unused) { ExportToText(fileName); }

        internal bool IsActionEnabled(NavigatorButtonType type)
        {
            int row = FocusedRowHandle;
            switch (type)
            {
                case NavigatorButtonType.First: case NavigatorButtonType.Prev: case NavigatorButtonType.PrevPage: return row > 0;
                case NavigatorButtonType.Last: case NavigatorButtonType.Next: case NavigatorButtonType.NextPage: return row >= 0 && row < RowCount - 1;
                case NavigatorButtonType.Append: return OptionsBehavior.Editable && Manager != null && (Manager.List as IBindingList)?.AllowNew != false;
                case NavigatorButtonType.Remove: return OptionsBehavior.Editable && row >= 0;
                case NavigatorButtonType.EndEdit: case NavigatorButtonType.CancelEdit: return FocusedRowModified;
                default: return true;
            }
        }
        internal void DoAction(NavigatorButtonType type)
        {
            switch (type)
            {
                case NavigatorButtonType.First: MoveFirst(); break;
                case NavigatorButtonType.Prev: MovePrev(); break;
                case NavigatorButtonType.PrevPage: MovePrevPage(); break;
                case NavigatorButtonType.Next: MoveNext(); break;
                case NavigatorButtonType.NextPage: MoveNextPage(); break;
                case NavigatorButtonType.Last: MoveLast(); break;
                case NavigatorButtonType.Append: AddNewRow(); MoveLast(); break;
                case NavigatorButtonType.Remove: DeleteRow(FocusedRowHandle); break;
                case NavigatorButtonType.Edit: ShowEditor(); break;
                case NavigatorButtonType.EndEdit: UpdateCurrentRow(); break;
                case NavigatorButtonType.CancelEdit: CancelUpdateCurrentRow(); break;
            }
        }
        internal override void OnCurrentCellChanged()
        {
            int row = FocusedRowHandle;
            if (row != lastFocusedRow) { int prev = lastFocusedRow; lastFocusedRow = row; FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, row)); }
            GridColumn col = FocusedColumn;
            if (col != lastFocusedColumn) { GridColumn prev = lastFocusedColumn; lastFocusedColumn = col; FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(prev, col)); }
        }
        internal override void OnSelectionChanged() { SelectionChanged?.Invoke(this, new SelectionChangedEventArgs()); }
        internal override void OnDataBound() { lastFocusedRow = GridControl.InvalidRowHandle; OnCurrentCellChanged(); DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        internal override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            GridColumn c = Table.Columns[e.ColumnIndex].Tag as GridColumn;
            if (c == null || e.RowIndex < 0 || c.ColumnEdit is RepositoryItemCheckEdit) return;
            e.Value = DisplayText(c, e.Value);
            e.FormattingApplied = true;
            OnRowCellStyle(e.RowIndex, c, e.CellStyle);
        }
        protected virtual void OnRowCellStyle(int rowHandle, GridColumn column, DataGridViewCellStyle style) { }
        internal override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridColumn c = Table.Columns[e.ColumnIndex].Tag as GridColumn;
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, c, Table.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
        }
        internal override void OnShowingEditor(DataGridViewCellCancelEventArgs e)
        {
            CancelEventArgs c = new CancelEventArgs();
            ShowingEditor?.Invoke(this, c);
            e.Cancel = c.Cancel;
            if (!c.Cancel) ShownEditor?.Invoke(this, EventArgs.Empty);
        }
        internal override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            GridColumn c = Table.Columns[e.ColumnIndex].Tag as GridColumn;
            AppearanceObject a = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(new Utils.Drawing.GraphicsCache(e.Graphics), e.CellBounds, a, e.RowIndex, c, e.Value, Convert.ToString(e.FormattedValue));
            args.Cell = new Grid.ViewInfo.GridCellInfo(c, e.RowIndex, e.CellBounds, a) { CellValue = e.Value };
            string shown = args.DisplayText;
            CustomDrawCell(this, args);
            if (!args.Handled && args.DisplayText != shown)
            {
                e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                TextRenderer.DrawText(e.Graphics, args.DisplayText, e.CellStyle.Font, e.CellBounds, (e.State & DataGridViewElementStates.Selected) != 0 ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                args.Handled = true;
            }
            e.Handled = args.Handled;
        }
        internal override void OnDataError(DataGridViewDataErrorEventArgs e)
        {
            if ((e.Context & DataGridViewDataErrorContexts.Parsing) != 0)
            {
                RaiseInvalidValueException(new XtraEditors.Controls.InvalidValueExceptionEventArgs(e.Exception?.Message, e.Exception, Table.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue));
                return;
            }
            InvalidRowExceptionEventArgs a = new InvalidRowExceptionEventArgs(e.RowIndex, GetRow(e.RowIndex), e.Exception);
            InvalidRowException?.Invoke(this, a);
            if (a.ExceptionMode == XtraEditors.Controls.ExceptionMode.DisplayError) MessageBox.Show(a.ErrorText, a.WindowCaption);
        }
        public GridHitInfo CalcHitInfo(Point pt) { return CalcHitInfo(pt.X, pt.Y); }
        internal override ViewInfo.BaseHitInfo CalcHitInfoCore(Point pt) { return CalcHitInfo(pt); }
        public GridHitInfo CalcHitInfo(int x, int y)
        {
            GridHitInfo h = new GridHitInfo { HitPoint = new Point(x, y), View = this };
            if (!Shown) return h;
            Point p = Table.PointToClient(GridControl.PointToScreen(new Point(x, y)));
            DataGridView.HitTestInfo t = Table.HitTest(p.X, p.Y);
            h.RowHandle = t.RowIndex >= 0 ? t.RowIndex : GridControl.InvalidRowHandle;
            h.Column = t.ColumnIndex >= 0 ? Table.Columns[t.ColumnIndex].Tag as GridColumn : null;
            switch (t.Type)
            {
                case DataGridViewHitTestType.Cell: h.HitTest = GridHitTest.RowCell; break;
                case DataGridViewHitTestType.ColumnHeader: h.HitTest = GridHitTest.Column; break;
                case DataGridViewHitTestType.RowHeader: h.HitTest = GridHitTest.RowIndicator; break;
                case DataGridViewHitTestType.TopLeftHeader: h.HitTest = GridHitTest.ColumnButton; break;
                default: h.HitTest = GridHitTest.EmptyRow; break;
            }
            return h;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseHitInfo
    {
        public Point HitPoint { get; set; }
        public BaseView View { get; set; }
    }
}
