// Stand-in for DevExpress.XtraGrid of the DevExpress WinForms library (not to be had here): a grid control that
// shows the rows of its data source through a Windows Forms DataGridView, with views (GridView, CardView) that
// report and move the focused row, raise the focus/cell events, and columns that format cells through their editors.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum ColumnFilterMode { Value, DisplayText }

    public class ViewOperationEventArgs : EventArgs
    {
        public ViewOperationEventArgs(BaseView view) { View = view; }
        public BaseView View { get; }
    }
    public delegate void ViewOperationEventHandler(object sender, ViewOperationEventArgs e);

    public class ViewCollection : Repository.ViewRepositoryCollection
    {
        readonly GridControl grid;
        internal ViewCollection(GridControl grid) { this.grid = grid; }
        protected override void OnInsertComplete(int index, object value) { ((BaseView)value).SetGridControl(grid); grid.RaiseViewRegistered((BaseView)value); }
        protected override void OnRemoveComplete(int index, object value) { grid.RaiseViewRemoved((BaseView)value); }
    }

    public class GridLevelNode
    {
        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
    }

    /// <summary>The grid: a DataGridView over DataSource/DataMember, shown through its MainView, with an embedded navigator.</summary>
    public class GridControl : UserControl, ISupportInitialize, INavigatableControl
    {
        public const int InvalidRowHandle = int.MinValue + 1;
        public const int NewItemRowHandle = int.MinValue + 2;
        public const int AutoFilterRowHandle = int.MinValue + 3;
        internal readonly DataGridView Table = new DataGridView();
        readonly ControlNavigator navigator = new ControlNavigator { Dock = DockStyle.Bottom, Visible = false };
        object dataSource;
        string dataMember = "";
        BaseView mainView;
        int initCount;
        readonly ArrayList navigators = new ArrayList();
        public GridControl()
        {
            Views = new ViewCollection(this);
            Table.Dock = DockStyle.Fill;
            Table.AutoGenerateColumns = false;
            Table.AllowUserToAddRows = false;
            Table.RowHeadersWidth = 24;
            Table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Table.BackgroundColor = SystemColors.Window;
            Controls.Add(Table);
            Controls.Add(navigator);
            navigator.NavigatableControl = this;
            Table.CurrentCellChanged += delegate { mainView?.OnCurrentCellChanged(); RefreshNavigators(); };
            Table.SelectionChanged += delegate { mainView?.OnSelectionChanged(); };
            Table.CellFormatting += delegate (object s, DataGridViewCellFormattingEventArgs e) { mainView?.OnCellFormatting(e); };
            Table.CellValueChanged += delegate (object s, DataGridViewCellEventArgs e) { mainView?.OnCellValueChanged(e); };
            Table.CellBeginEdit += delegate (object s, DataGridViewCellCancelEventArgs e) { mainView?.OnShowingEditor(e); };
            Table.CellPainting += delegate (object s, DataGridViewCellPaintingEventArgs e) { mainView?.OnCellPainting(e); };
            Table.DataError += delegate (object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; mainView?.OnDataError(e); };
            Table.KeyDown += delegate (object s, KeyEventArgs e) { mainView?.RaiseKeyDown(e); if (!e.Handled) OnKeyDown(e); };
            Table.KeyUp += delegate (object s, KeyEventArgs e) { mainView?.RaiseKeyUp(e); if (!e.Handled) OnKeyUp(e); };
            Table.KeyPress += delegate (object s, KeyPressEventArgs e) { mainView?.RaiseKeyPress(e); if (!e.Handled) OnKeyPress(e); };
            Table.MouseDown += delegate (object s, MouseEventArgs e) { mainView?.RaiseMouseDown(e); OnMouseDown(e); };
            Table.MouseUp += delegate (object s, MouseEventArgs e) { mainView?.RaiseMouseUp(e); OnMouseUp(e); };
            Table.MouseMove += delegate (object s, MouseEventArgs e) { mainView?.RaiseMouseMove(e); OnMouseMove(e); };
            Table.DoubleClick += delegate { mainView?.RaiseDoubleClick(); OnDoubleClick(EventArgs.Empty); };
            Table.Click += delegate { mainView?.RaiseClick(); OnClick(EventArgs.Empty); };
            Table.GotFocus += delegate { mainView?.RaiseGotFocus(); };
            Table.LostFocus += delegate { mainView?.RaiseLostFocus(); };
            Table.DataBindingComplete += delegate { mainView?.OnDataBound(); RefreshNavigators(); };
            Table.ColumnHeaderMouseClick += delegate (object s, DataGridViewCellMouseEventArgs e)
            {
                GridView v = mainView as GridView;
                if (e.Button == MouseButtons.Right && v != null && v.OptionsMenu.EnableColumnMenu)
                    v.ShowColumnMenu(Table.Columns[e.ColumnIndex].Tag as GridColumn, PointToClient(Cursor.Position));
            };
        }
        public ViewCollection Views { get; }
        public ViewCollection ViewCollection { get { return Views; } }
        public ArrayList LevelTree { get; } = new ArrayList();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public PersistentRepository ExternalRepository { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public Views.Base.StyleCollection Styles { get; } = new Views.Base.StyleCollection();
        public ControlNavigator EmbeddedNavigator { get { return navigator; } }
        public bool UseEmbeddedNavigator { get { return navigator.Visible; } set { navigator.Visible = value; } }
        public new BorderStyle BorderStyle { get { return Table.BorderStyle; } set { Table.BorderStyle = value; } }
        public Utils.ToolTipController ToolTipController { get; set; }
        public bool ShowOnlyPredefinedDetails { get; set; }
        public event ViewOperationEventHandler ViewRegistered;
        public event ViewOperationEventHandler ViewRemoved;
        public event EventHandler DataSourceChanged;
        internal void RaiseViewRegistered(BaseView v) { ViewRegistered?.Invoke(this, new ViewOperationEventArgs(v)); }
        internal void RaiseViewRemoved(BaseView v) { ViewRemoved?.Invoke(this, new ViewOperationEventArgs(v)); }
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView == value) return;
                mainView = value;
                if (value != null && !Views.Contains(value)) Views.Add(value);
                Rebind();
            }
        }
        public BaseView DefaultView { get { return mainView; } }
        /// <summary>Shows another view for a while (e.g. the view being printed); the caller puts the old one back.</summary>
        public void SetDefaultView(BaseView view) { MainView = view; }
        GridEditorHelper editorHelper;
        /// <summary>Shows the errors of the grid's in-place editors.</summary>
        public GridEditorHelper EditorHelper { get { return editorHelper ?? (editorHelper = new GridEditorHelper(this)); } }
        protected ColumnView NavView { get { return mainView as ColumnView; } }
        /// <summary>Until a main view is set, the first view given to the grid (the grid is never without a view).</summary>
        public BaseView FocusedView { get { return mainView ?? (Views.Count > 0 ? (BaseView)Views[0] : null); } set { } }
        [AttributeProvider(typeof(IListSource))]
        public object DataSource { get { return dataSource; } set { if (dataSource == value) return; dataSource = value; Rebind(); DataSourceChanged?.Invoke(this, EventArgs.Empty); } }
        public string DataMember { get { return dataMember; } set { dataMember = value ?? ""; Rebind(); } }
        public bool IsInitializing { get { return initCount > 0; } }
        public void BeginInit() { initCount++; }
        public void EndInit() { if (initCount > 0) initCount--; Rebind(); }
        public void BeginUpdate() { initCount++; }
        public void EndUpdate() { EndInit(); }
        public void ForceInitialize() { Rebind(); }
        public void RefreshDataSource() { Rebind(); }
        /// <summary>Binds the table to the data source and lets the main view make its columns.</summary>
        internal void Rebind()
        {
            if (initCount > 0 || mainView == null) return;
            Table.DataSource = null;
            mainView.BuildColumns();
            // Mono's DataGridView empties DataMember when DataSource is set once its handle is made: the member goes in again after.
            if (dataSource != null) { Table.DataMember = dataMember; Table.DataSource = dataSource; Table.DataMember = dataMember; }
            RefreshNavigators();
        }
        public BaseView GetViewAt(Point p) { return mainView; }
        public virtual void ShowPrintPreview() { mainView?.ShowPrintPreview(); }
        public void Print() { }
        public void ExportToText(string fileName) { mainView?.ExportToText(fileName); }
        public void ExportToHtml(string fileName) { mainView?.ExportToHtml(fileName); }
        public void ExportToXls(string fileName) { mainView?.ExportToXls(fileName); }
        public void ExportToXml(string fileName) { mainView?.ExportToXml(fileName); }
        internal void RefreshNavigators() { foreach (INavigatorOwner o in navigators) o.Refresh(); }
        int INavigatableControl.RecordCount { get { return mainView is ColumnView ? ((ColumnView)mainView).RowCount : 0; } }
        int INavigatableControl.Position { get { return mainView is ColumnView ? Math.Max(0, ((ColumnView)mainView).FocusedRowHandle) : 0; } }
        bool INavigatableControl.IsActionEnabled(NavigatorButtonType type) { ColumnView v = mainView as ColumnView; return v != null && v.IsActionEnabled(type); }
        void INavigatableControl.DoAction(NavigatorButtonType type) { (mainView as ColumnView)?.DoAction(type); RefreshNavigators(); }
        void INavigatableControl.AddNavigator(INavigatorOwner owner) { navigators.Add(owner); }
        void INavigatableControl.RemoveNavigator(INavigatorOwner owner) { navigators.Remove(owner); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>The filter of one column: a value and its display text (kept; rows are not filtered here).</summary>
    public class ColumnFilterInfo
    {
        public static readonly ColumnFilterInfo Empty = new ColumnFilterInfo();
        public ColumnFilterInfo() { }
        public ColumnFilterInfo(string filterString) : this(filterString, filterString) { }
        public ColumnFilterInfo(string filterString, string displayText) { FilterString = filterString; DisplayText = displayText; Type = ColumnFilterType.Custom; }
        public ColumnFilterInfo(string filterString, string displayText, object value, ColumnFilterType type) : this(filterString, displayText) { Type = type; Value = value; }
        public ColumnFilterType Type { get; }
        public object Value { get; }
        public string FilterString { get; private set; } = "";
        public string DisplayText { get; private set; } = "";
        public void SetFilterString(string filterString) { FilterString = filterString ?? ""; }
        public void SetDisplayText(string displayText) { DisplayText = displayText ?? ""; }
        public void SetValueDisplayText(string valueDisplayText) { }
        public string GetDisplayText() { return DisplayText == "" ? FilterString : DisplayText; }
        public object Clone() { return MemberwiseClone(); }
        /// <summary>Two filters are equal when they are of one type and filter by the same string and value.</summary>
        public override bool Equals(object obj)
        {
            ColumnFilterInfo f = obj as ColumnFilterInfo;
            return f != null && f.Type == Type && f.FilterString == FilterString && Equals(f.Value, Value);
        }
        public override int GetHashCode() { return FilterString.GetHashCode() ^ (int)Type; }
    }
    public enum ColumnFilterType { None, Value, Custom, AutoFilter }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class GridColumn : Component
    {
        int visibleIndex = -1;
        bool visible;
        internal DataGridViewColumn TableColumn;
        public GridColumn() { }
        public ColumnView View { get; internal set; }
        public string Name { get; set; }
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        public string CustomizationCaption { get; set; }
        public string ToolTip { get; set; }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public int VisibleWidth { get { return TableColumn != null ? TableColumn.Width : Width; } }
        public int AbsoluteIndex { get { return View == null ? -1 : View.Columns.IndexOf(this); } }
        public int ColumnHandle { get { return AbsoluteIndex; } }
        public bool Visible { get { return visible; } set { if (visible == value) return; visible = value; if (value && visibleIndex < 0) visibleIndex = View != null ? View.VisibleColumns.Count : 0; if (!value) visibleIndex = -1; View?.ColumnsChanged(); } }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; visible = value >= 0; View?.ColumnsChanged(); } }
        public RepositoryItem ColumnEdit { get; set; }
        public RepositoryItem RealColumnEdit { get { return ColumnEdit; } }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumn OptionsFilter { get { return OptionsColumn; } }
        public Data.ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        public int GroupIndex { get; set; } = -1;
        ColumnFilterInfo filterInfo = ColumnFilterInfo.Empty;
        /// <summary>The column's filter: its entry in the view's ActiveFilter (kept here while the column has no view).</summary>
        public ColumnFilterInfo FilterInfo
        {
            get { if (View == null) return filterInfo; ViewColumnFilterInfo i = View.ActiveFilter[this]; return i == null ? ColumnFilterInfo.Empty : i.Filter; }
            set { filterInfo = value ?? ColumnFilterInfo.Empty; View?.ActiveFilter.Add(this, filterInfo); }
        }
        public Type ColumnType { get { DataColumn c = View?.DataColumn(FieldName); return c != null ? c.DataType : typeof(object); } }
        public bool UnboundType { get; set; }
        public int ImageIndex { get; set; } = -1;
        public HorzAlignment ImageAlignment { get; set; }
        /// <summary>The list the header image (ImageIndex) is taken from: the view's.</summary>
        public object Images { get { return View?.Images; } }
        /// <summary>Numbers stand right, other values left.</summary>
        public HorzAlignment DefaultValueAlignment { get { Type t = ColumnType; return t == typeof(decimal) || (t.IsPrimitive && t != typeof(bool) && t != typeof(char)) ? HorzAlignment.Far : HorzAlignment.Near; } }
        public object Tag { get; set; }
        public void Group() { GroupIndex = 0; }
        public void UnGroup() { GroupIndex = -1; }
        public string GetTextCaption() { return string.IsNullOrEmpty(Caption) ? FieldName : Caption; }
        public void BestFit() { TableColumn?.DataGridView?.AutoResizeColumn(TableColumn.Index); }
        public override string ToString() { return GetTextCaption(); }
    }

    public class GridColumnCollection : CollectionBase, IEnumerable
    {
        readonly ColumnView view;
        public GridColumnCollection(ColumnView view) { this.view = view; }
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
        internal void AddRaw(GridColumn column) { InnerList.Add(column); }
        public GridColumn Add() { GridColumn c = new GridColumn(); Add(c); return c; }
        public int Add(GridColumn column) { return List.Add(column); }
        public GridColumn AddField(string fieldName) { GridColumn c = new GridColumn { FieldName = fieldName, Caption = fieldName }; Add(c); c.Visible = true; return c; }
        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }
        public void Insert(int index, GridColumn column) { List.Insert(index, column); }
        public void Remove(GridColumn column) { List.Remove(column); }
        public int IndexOf(GridColumn column) { return List.IndexOf(column); }
        public bool Contains(GridColumn column) { return List.Contains(column); }
        public GridColumn ColumnByFieldName(string fieldName) { foreach (GridColumn c in List) if (string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)) return c; return null; }
        public GridColumn ColumnByName(string name) { foreach (GridColumn c in List) if (c.Name == name) return c; return null; }
        /// <summary>This collection's column for one of another view: the same column, else the one of its name, else of its field.</summary>
        public GridColumn Find(GridColumn column) { if (column == null || Contains(column)) return column; return (string.IsNullOrEmpty(column.Name) ? null : ColumnByName(column.Name)) ?? ColumnByFieldName(column.FieldName); }
        protected override void OnInsertComplete(int index, object value) { ((GridColumn)value).View = view; view?.ColumnsChanged(); }
        protected override void OnRemoveComplete(int index, object value) { view?.ColumnsChanged(); }
        protected override void OnClearComplete() { view?.ColumnsChanged(); }
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>What the grid does with an in-place editor's error: shows it to the user.</summary>
    public class GridEditorHelper
    {
        readonly GridControl grid;
        public GridEditorHelper(GridControl grid) { this.grid = grid; }
        /// <summary>Returns true once the error is shown.</summary>
        public bool ShowEditorError(string errorText)
        {
            MessageBox.Show(grid.FindForm(), errorText, grid.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return true;
        }
    }
}
