// Stand-in for DevExpress.XtraGrid.Views.Grid, .Card and their ViewInfo, and the grid scrolling helpers of the
// DevExpress WinForms library (not to be had here): the table and card views, their option sets and hit information.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum NewItemRowPosition { None, Top, Bottom }
    public enum GridState { Normal, Editing, MultiSelection, Selection, ColumnDragging, ColumnSizing, RowSizing, Scrolling }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowHorzScrollBar { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowLines { get; set; } = true;
        public bool ShowQuickCustomizeButton { get; set; } = true;
        public bool ShowEmptyFields { get; set; } = true;
        public bool ShowCardCaption { get; set; } = true;
        public bool ShowCardExpandButton { get; set; } = true;
        public bool ShowFooter { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowIncrementalSearch { get; set; }
        public bool AllowExpandCollapse { get; set; } = true;
        public bool AutoFocusNewCard { get; set; }
        public bool AutoHorzWidth { get; set; }
        public bool AutoUpdateTotalSummary { get; set; } = true;
        public bool FieldAutoHeight { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public bool KeepGroupExpandedOnSorting { get; set; } = true;
        public bool FocusLeaveOnTab { get; set; }
        public EditorShowMode EditorShowMode { get; set; }
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool InvertSelection { get; set; }
        public bool UseIndicatorForSelection { get; set; } = true;
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowRowSizing { get; set; }
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool AutoMoveRowFocus { get; set; } = true;
        public bool EnterMoveNextColumn { get; set; }
        public bool UseTabKey { get; set; } = true;
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsHint
    {
        public bool ShowCellHints { get; set; } = true;
        public bool ShowColumnHeaderHints { get; set; } = true;
        public bool ShowFooterHints { get; set; } = true;
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsDetail
    {
        public bool AllowExpandEmptyDetails { get; set; }
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
    }
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridOptionsPrint
    {
        public bool ExpandAllGroups { get; set; } = true;
        public bool PrintFooter { get; set; } = true;
        public bool PrintGroupFooter { get; set; } = true;
        public bool PrintHeader { get; set; } = true;
        public bool PrintHorzLines { get; set; } = true;
        public bool PrintVertLines { get; set; } = true;
        public bool PrintDetails { get; set; }
        public bool UsePrintStyles { get; set; }
        public bool AutoWidth { get; set; } = true;
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject("Row");
        public AppearanceObject FocusedRow { get; } = new AppearanceObject("FocusedRow");
        public AppearanceObject FocusedCell { get; } = new AppearanceObject("FocusedCell");
        public AppearanceObject SelectedRow { get; } = new AppearanceObject("SelectedRow");
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject("HideSelectionRow");
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject("HeaderPanel");
        public AppearanceObject EvenRow { get; } = new AppearanceObject("EvenRow");
        public AppearanceObject OddRow { get; } = new AppearanceObject("OddRow");
        public AppearanceObject Empty { get; } = new AppearanceObject("Empty");
        public AppearanceObject GroupPanel { get; } = new AppearanceObject("GroupPanel");
        public AppearanceObject FieldCaption { get; } = new AppearanceObject("FieldCaption");
        public AppearanceObject FieldValue { get; } = new AppearanceObject("FieldValue");
        public AppearanceObject Card { get; } = new AppearanceObject("Card");
        public AppearanceObject CardCaption { get; } = new AppearanceObject("CardCaption");
        public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject("FocusedCardCaption");
    }

    public enum GridMenuType { User, Column, Group, Summary, Row }

    public class GridViewMenu
    {
        public GridViewMenu(GridView view) { View = view; }
        public GridView View { get; }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }
    public class DXMenuItemCollection : System.Collections.CollectionBase
    {
        public Utils.Menu.DXMenuItem this[int index] { get { return (Utils.Menu.DXMenuItem)List[index]; } }
        public int Add(Utils.Menu.DXMenuItem item) { return List.Add(item); }
        public void Insert(int index, Utils.Menu.DXMenuItem item) { List.Insert(index, item); }
        public void Remove(Utils.Menu.DXMenuItem item) { List.Remove(item); }
    }

    public class GridMenuEventArgs : EventArgs
    {
        public GridMenuEventArgs(GridMenuType menuType, GridViewMenu menu, Point point, bool allow) { MenuType = menuType; Menu = menu; Point = point; Allow = allow; }
        public GridMenuType MenuType { get; }
        public GridViewMenu Menu { get; set; }
        public Point Point { get; }
        public bool Allow { get; set; }
    }
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, object cellValue, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; CellValue = cellValue; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class MasterRowGetLevelDefaultViewEventArgs : EventArgs
    {
        public MasterRowGetLevelDefaultViewEventArgs(int rowHandle, int relationIndex) { RowHandle = rowHandle; RelationIndex = relationIndex; }
        public int RowHandle { get; }
        public int RelationIndex { get; }
        public BaseView DefaultView { get; set; }
    }
    public delegate void MasterRowGetLevelDefaultViewEventHandler(object sender, MasterRowGetLevelDefaultViewEventArgs e);

    /// <summary>The table view: rows and columns with row-cell styling.</summary>
    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(GridControl grid) : base(grid) { }
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
        public int RowHeight { get; set; } = -1;
        public int GroupRowHeight { get; set; } = -1;
        public string GroupPanelText { get; set; }
        public int HorzScrollStep { get; set; }
        /// <summary>The older place of OptionsView.ShowButtonMode.</summary>
        public DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum ShowButtonMode { get { return OptionsView.ShowButtonMode; } set { OptionsView.ShowButtonMode = value; } }
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event MasterRowGetLevelDefaultViewEventHandler MasterRowGetLevelDefaultView;
        protected override void OnRowCellStyle(int rowHandle, GridColumn column, DataGridViewCellStyle style)
        {
            if (RowCellStyle == null) return;
            AppearanceObject a = new AppearanceObject { BackColor = style.BackColor, ForeColor = style.ForeColor, Font = style.Font };
            RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, GetRowCellValue(rowHandle, column), a));
            if (!a.BackColor.IsEmpty) style.BackColor = a.BackColor;
            if (!a.ForeColor.IsEmpty) style.ForeColor = a.ForeColor;
            if (a.Font != null) style.Font = a.Font;
        }
        public RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column)
        {
            CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, e);
            return e.RepositoryItem;
        }
        public Repository.ViewRepositoryCollection ViewRepository { get; } = new Repository.ViewRepositoryCollection();
        public bool CanExpandMasterRow(int rowHandle) { return false; }
        public bool GetMasterRowExpanded(int rowHandle) { return false; }
        public void SetMasterRowExpanded(int rowHandle, bool expanded) { }
        public BaseView GetDetailView(int rowHandle, int relationIndex) { return null; }
        public void BeginSort() { BeginUpdate(); }
        public void EndSort() { EndUpdate(); }
        /// <summary>Shows a grid menu (the column header menu); the items run their Click handlers.</summary>
        protected virtual void DoShowGridMenu(GridMenuEventArgs e)
        {
            if (!e.Allow || e.Menu == null || e.Menu.Items.Count == 0) return;
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (Utils.Menu.DXMenuItem item in e.Menu.Items)
            {
                Utils.Menu.DXMenuItem i = item;
                if (i.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                ToolStripItem t = strip.Items.Add(i.Caption, i.Image, delegate { i.OnClick(); });
                t.Enabled = i.Enabled;
            }
            strip.Show(GridControl, e.Point);
        }
        internal void ShowColumnMenu(GridColumn column, Point p)
        {
            GridViewMenu menu = new GridViewMenu(this);
            if (column != null && column.OptionsColumn.AllowSort != DefaultBoolean.False)
            {
                menu.Items.Add(new Utils.Menu.DXMenuItem("Sort Ascending", delegate { Table.Sort(column.TableColumn, ListSortDirection.Ascending); }));
                menu.Items.Add(new Utils.Menu.DXMenuItem("Sort Descending", delegate { Table.Sort(column.TableColumn, ListSortDirection.Descending); }));
            }
            menu.Items.Add(new Utils.Menu.DXMenuItem("Best Fit", delegate { BestFitColumns(); }) { BeginGroup = true });
            DoShowGridMenu(new GridMenuEventArgs(GridMenuType.Column, menu, p, true));
        }
        public Drawing.GridPainter Painter { get; } = new Drawing.GridPainter();
        public bool CanShowFilterButton(GridColumn column) { return OptionsCustomization.AllowFilter && column.OptionsColumn.AllowFilter; }
        public void ShowCustomization() { }
        public void HideCustomization() { }
        public void ExpandMasterRow(int rowHandle) { }
        public void CollapseMasterRow(int rowHandle) { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Column, ColumnEdge, ColumnButton, ColumnFilterButton, RowIndicator, Row, RowCell, RowEdge, RowDetail, RowGroupButton, RowDetailIndicator, GroupPanel, GroupPanelColumn, EmptyRow, EmptyArea, EmptyAreaAtTop, EmptyAreaAtBottom, EmptyAreaAtLeft, EmptyAreaAtRight, Footer, FilterPanel, FilterPanelCustomizeButton, VScrollBar, HScrollBar }
    public enum GridColumnInfoType { Column, Indicator, BehindColumn, EmptyColumn }

    /// <summary>A painted cell: its bounds, the part that shows the value, its row, column and appearance.</summary>
    public class GridCellInfo
    {
        public GridCellInfo(GridColumn column, int rowHandle, Rectangle bounds, AppearanceObject appearance) { Column = column; RowHandle = rowHandle; Bounds = bounds; CellValueRect = bounds; Appearance = appearance; }
        public GridColumn Column { get; }
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public Rectangle CellValueRect { get; set; }
        public AppearanceObject Appearance { get; }
        public object CellValue { get; set; }
    }

    public class GridHitInfo : BaseHitInfo
    {
        public GridHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; set; }
        public bool InRow { get { return RowHandle != GridControl.InvalidRowHandle; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column; } }
        public bool InColumnPanel { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnButton; } }
        public bool InGroupPanel { get { return HitTest == GridHitTest.GroupPanel; } }
        public bool InFilterPanel { get { return HitTest == GridHitTest.FilterPanel; } }
        public bool InGroupColumn { get { return HitTest == GridHitTest.GroupPanelColumn; } }
        public bool IsValid { get { return HitTest != GridHitTest.None; } }
    }
}

namespace DevExpress.XtraGrid.Views.Card
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CardOptionsPrint
    {
        public bool PrintCardCaption { get; set; } = true;
        public bool PrintEmptyFields { get; set; } = true;
        public bool UsePrintStyles { get; set; }
        public bool AutoHorzWidth { get; set; }
    }

    /// <summary>The customization drop-down of a card view.</summary>
    public class CardQuickCustomizationForm : Form
    {
        public CardQuickCustomizationForm(CardView view) { View = view; }
        public CardView View { get; }
        protected virtual RepositoryItemPopupBase CreateRepositoryItem() { return new RepositoryItemPopupBase(); }
    }

    /// <summary>The card view: the same rows, one record per card; shown here as a table like the grid view.</summary>
    public class CardView : ColumnView
    {
        public CardView() { }
        public CardView(GridControl grid) : base(grid) { }
        public CardOptionsPrint OptionsPrint { get; } = new CardOptionsPrint();
        public int CardWidth { get; set; } = 200;
        public int CardInterval { get; set; } = 10;
        public int MaximumCardColumns { get; set; } = -1;
        public int MaximumCardRows { get; set; } = -1;
        public string CardCaptionFormat { get; set; }
        public void InvalidateCard(int rowHandle) { InvalidateRow(rowHandle); }
        protected virtual CardQuickCustomizationForm CreateCardQuickCustomizationForm() { return new CardQuickCustomizationForm(this); }
        public new ViewInfo.CardHitInfo CalcHitInfo(Point pt)
        {
            Grid.ViewInfo.GridHitInfo h = base.CalcHitInfo(pt);
            ViewInfo.CardHitTest t = h.HitTest == Grid.ViewInfo.GridHitTest.RowCell ? ViewInfo.CardHitTest.FieldValue : h.HitTest == Grid.ViewInfo.GridHitTest.Column ? ViewInfo.CardHitTest.FieldCaption
                : h.InRow ? ViewInfo.CardHitTest.Card : ViewInfo.CardHitTest.None;
            return new ViewInfo.CardHitInfo { HitPoint = h.HitPoint, View = this, RowHandle = h.RowHandle, Column = h.Column, HitTest = t };
        }
    }
}

namespace DevExpress.XtraGrid.Scrolling
{
    public class ScrollInfo
    {
        public ScrollInfo() { }
        public ScrollInfo(BaseView view) { View = view; }
        public BaseView View { get; }
        protected virtual HCrkScrollBar CreateHScroll() { return new HCrkScrollBar(); }
        protected virtual VCrkScrollBar CreateVScroll() { return new VCrkScrollBar(); }
        public bool HScrollVisible { get; set; }
        public bool VScrollVisible { get; set; }
        public int HScrollSize { get { return SystemInformation.HorizontalScrollBarHeight; } }
        public int VScrollSize { get { return SystemInformation.VerticalScrollBarWidth; } }
    }
    public class HCrkScrollBar : HScrollBar
    {
        /// <summary>Holds the bar's layout until EndUpdate, which redraws it.</summary>
        public void BeginUpdate() { SuspendLayout(); }
        public void EndUpdate() { ResumeLayout(); Invalidate(); }
    }
    public class VCrkScrollBar : VScrollBar { }
}

namespace DevExpress.XtraGrid
{
    /// <summary>Data access of a view: the list under it and its row count.</summary>
    public class ViewDataController
    {
        public ViewDataController() { }
        public ViewDataController(Views.Base.ColumnView view) { View = view; }
        public Views.Base.ColumnView View { get; set; }
        public void Refresh() { DoRefresh(true); }
        protected virtual void DoRefresh(bool useRowsKeeper) { DoRefreshCore(useRowsKeeper); }
        protected virtual void DoRefreshCore(bool useRowsKeeper) { View?.RefreshData(); }
        public int RowCount { get { return View.RowCount; } }
        public object GetRow(int rowHandle) { return View.GetRow(rowHandle); }
        public DataControllerFilterHelper FilterHelper { get { return new DataControllerFilterHelper(this); } }
    }
    /// <summary>Writes column filters as filter strings.</summary>
    public class DataControllerFilterHelper
    {
        readonly ViewDataController controller;
        public DataControllerFilterHelper(ViewDataController controller) { this.controller = controller; }
        /// <summary>"[Field] = value" (a text or date value in quotes, "IsNull([Field])" for no value; "&lt;&gt;" when not equal).</summary>
        public string CalcColumnFilterStringByValue(int columnHandle, object value, bool equal, bool roundDateTime)
        {
            string field = "[" + controller.View.Columns[columnHandle].FieldName + "]";
            if (value == null || value == DBNull.Value) return (equal ? "" : "Not ") + "IsNull(" + field + ")";
            if (roundDateTime && value is DateTime) value = ((DateTime)value).Date;
            string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (value is string || value is DateTime || value is char) text = "'" + text.Replace("'", "''") + "'";
            return field + (equal ? " = " : " <> ") + text;
        }
    }
    public class CardViewDataController : ViewDataController { public CardViewDataController() { } public CardViewDataController(Views.Base.ColumnView view) : base(view) { } }
}

namespace DevExpress.XtraGrid.Repository
{
    /// <summary>The views a grid holds (its main view and the detail or alternative views).</summary>
    public class ViewRepositoryCollection : System.Collections.CollectionBase
    {
        public System.Collections.IList Views { get { return List; } }
        public BaseView this[int index] { get { return (BaseView)List[index]; } }
        public virtual int Add(BaseView view) { return List.Add(view); }
        public void AddRange(BaseView[] views) { foreach (BaseView v in views) if (!List.Contains(v)) Add(v); }
        public void Remove(BaseView view) { List.Remove(view); }
        public bool Contains(BaseView view) { return List.Contains(view); }
    }
}

namespace DevExpress.XtraGrid.Filter
{
    /// <summary>Asks for the filter of one column: an operator and a value, kept in the column's FilterInfo.</summary>
    public class FilterCustomDialog : Form
    {
        readonly ComboBox op = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 8, Top = 8, Width = 80 };
        readonly TextBox value = new TextBox { Left = 96, Top = 8, Width = 180 };
        public FilterCustomDialog(GridColumn column)
        {
            Column = column;
            Text = "Custom Filter: " + column.GetTextCaption();
            FormBorderStyle = FormBorderStyle.FixedDialog; MinimizeBox = MaximizeBox = false; ClientSize = new Size(284, 72);
            op.Items.AddRange(new object[] { "=", "<>", ">", "<", ">=", "<=", "LIKE" });
            op.SelectedIndex = 0;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 120, Top = 40 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 200, Top = 40 };
            Controls.AddRange(new Control[] { op, value, ok, cancel });
            AcceptButton = ok; CancelButton = cancel;
        }
        public GridColumn Column { get; }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (DialogResult != DialogResult.OK) return;
            string f = string.Format("[{0}] {1} '{2}'", Column.FieldName, op.Text, value.Text.Replace("'", "''"));
            Column.FilterInfo = new ColumnFilterInfo(f, f, value.Text, ColumnFilterType.Custom);
        }
    }
}

namespace DevExpress.XtraGrid.Export
{
    /// <summary>Exports a view's rows (all, or only the selected ones) to an export provider, reporting progress.</summary>
    public class BaseExportLink
    {
        readonly ColumnView view;
        readonly XtraExport.IExportProvider provider;
        public BaseExportLink(ColumnView view, XtraExport.IExportProvider provider) { this.view = view; this.provider = provider; }
        public bool ExportAll { get; set; } = true;
        public event XtraExport.ProgressEventHandler Progress;
        public bool ExportTo(bool closeFile)
        {
            int[] rows = ExportAll ? null : view.GetSelectedRows();
            int count = rows == null ? view.RowCount : rows.Length;
            view.Export(provider, rows, delegate (int done) { Progress?.Invoke(this, new XtraExport.ProgressEventArgs(XtraExport.ExportPhase.Export, count == 0 ? 100 : done * 100 / count)); });
            Progress?.Invoke(this, new XtraExport.ProgressEventArgs(XtraExport.ExportPhase.Done, 100));
            return true;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
    public enum CardHitTest { None, Card, CardCaption, CardCaptionButton, Field, FieldCaption, FieldValue, FieldPopupActionArea, CloseZoomButton, VScrollBar, HScrollBar }
    public class CardHitInfo : BaseHitInfo
    {
        public CardHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; set; }
        public bool InCard { get { return HitTest != CardHitTest.None; } }
        public bool InField { get { return HitTest == CardHitTest.Field || HitTest == CardHitTest.FieldCaption || HitTest == CardHitTest.FieldValue; } }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnGroup, MenuColumnUnGroup, MenuColumnGroupByBox, MenuColumnBestFit, MenuColumnFilter, MenuColumnColumnCustomization }
}
