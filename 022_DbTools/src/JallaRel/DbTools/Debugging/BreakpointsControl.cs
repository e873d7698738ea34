/*
 * Shows the debugger's breakpoints in a grid inside a tool window, with a toolbar and a
 * right-click menu. Rows live in a DataTable bound to the grid, and each row keeps the IBreakpoint
 * object itself in a hidden column. The BreakpointManager's added, deleted, status and location
 * events keep that table in step. User actions change a breakpoint and then raise the manager's
 * events with this control as sender, and the added and status handlers skip work for that sender.
 * The constructor subscribes to the manager and loads existing breakpoints; Dispose unsubscribes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Utils;

#pragma warning disable 1591
namespace JallaRel.DbTools.Debugging
{
    internal class BreakpointsControl : ToolWindowControl
    {
        #region Constants
        /// <summary>
        /// These indexes follow the column order given to data.Columns.AddRange in
        /// InitializeComponent. They index both DataRows and grid columns, which match only because
        /// PopulateColumns builds grid columns in table order.
        /// </summary>
        private const int columnEnabled = 0;
        private const int columnLocation = 1;
        private const int columnLanguage = 2;
        /// <summary>
        /// The grid column at this index is removed in the constructor, so this index is used only
        /// on DataRows, never on gridView.Columns.
        /// </summary>
        private const int columnBreakpoint = 3;
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components;
        private GridControl gridControl;
        private GridView gridView;
        /// <summary>
        /// Obtained by casting ServiceManager.Debugger.Breakpoints in the constructor. Its four
        /// events are subscribed there and unsubscribed in Dispose.
        /// </summary>
        private BreakpointManager breakpointManager;
        /// <summary>
        /// Holds one row per breakpoint. Rows are added only in breakpoints_BreakpointAdded and
        /// removed only in breakpoints_BreakpointDeleted, and matches are found by reference on the
        /// breakpoint column.
        /// </summary>
        private DataTable data;
        private DataSet dataSet;
        private DataColumn colEnabled;
        private DataColumn colLocation;
        private DataColumn colLanguage;
        private DataColumn colBreakpoint;
        /// <summary>
        /// These are loaded only outside design mode, and gridView_CustomDrawCell chooses among
        /// them per row.
        /// </summary>
        private Image imageBreakpointError;
        private Image imageBreakpoint;
        private Image imageBreakpointDisabled;
        private PopupMenu contextMenu;
        private BarButtonItem miDeleteBreakpoint;
        private BarButtonItem miDeleteAllBreakpoints;
        private BarButtonItem miEnableAllBreakpoints;
        private BarButtonItem miGotoSource;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Bar bar;
        private BarAndDockingController barAndDockingController;
        #endregion

        #region Constructor and destructor
        public BreakpointsControl()
        {
            // InitializeResources writes captions onto objects that InitializeComponent creates,
            // so this order is required. colLocation.Caption and colLanguage.Caption must also be
            // set before the column setup below copies them to the grid.
            InitializeComponent();
            InitializeResources();
            this.HelpKeyword = CommonHelpKeywords.BreakpointsToolWindow;

            // The menu items below refer to images by index into this shared image list, so it
            // must be assigned first.
            barManager.Images = ServiceManager.ImageRepository.Images;
            miGotoSource.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1518);
            miDeleteBreakpoint.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
            miEnableAllBreakpoints.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1517);

            barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
            barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

            if (!ServiceManager.DesignMode)
            {
                MiscUtils.SetToolWindowControlLayout(this, gridControl);

                switch (ServiceManager.Windows.Style)
                {
                    case VisualStyle.IDE:
                        gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                        break;
                    case VisualStyle.VisualStudio:
                        gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
                        break;
                }

                // PopulateColumns creates one grid column per table column, in table order. Grid
                // captions are copied from the DataColumns explicitly. The IBreakpoint column is
                // then removed from the view so the object never shows as a cell. Removing the
                // last index leaves indexes 0 to 2 unchanged.
                gridControl.DataSource = data;
                gridView.PopulateColumns(data);
                gridView.Columns[columnLocation].Caption = colLocation.Caption;
                gridView.Columns[columnLanguage].Caption = colLanguage.Caption;
                gridView.Columns.RemoveAt(columnBreakpoint);

                //Columns settings
                gridView.Columns[columnEnabled].Width = 16;
                // The 350 and 50 pixel widths are starting sizes only; these two columns stay
                // resizable below.
                gridView.Columns[columnLocation].Width = 350;
                gridView.Columns[columnLanguage].Width = 50;

                // The enabled column holds only a check box, so it is fixed at 16 pixels and
                // cannot be resized.
                gridView.Columns[columnEnabled].OptionsColumn.FixedWidth = true;
                gridView.Columns[columnEnabled].OptionsColumn.AllowSize = false;
                gridView.Columns[columnLocation].OptionsColumn.AllowSize = true;
                gridView.Columns[columnLanguage].OptionsColumn.AllowSize = true;

                // Every column is first made read-only, unfocusable, unmovable and unsortable. The
                // enabled column is then reopened so that its check box is the only editable cell.
                for (int i = 0; i < gridView.Columns.Count; i++)
                {
                    gridView.Columns[i].OptionsColumn.AllowMove = false;
                    gridView.Columns[i].OptionsColumn.AllowEdit = false;
                    gridView.Columns[i].OptionsColumn.AllowFocus = false;
                    gridView.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
                }
                gridView.Columns[columnEnabled].OptionsColumn.AllowEdit = true;
                gridView.Columns[columnEnabled].OptionsColumn.AllowFocus = true;

                // The error, normal and disabled breakpoint images drawn beside each location.
                imageBreakpointError = ServiceManager.ImageRepository.GetImage(1511);
                imageBreakpoint = ServiceManager.ImageRepository.GetImage(1514);
                imageBreakpointDisabled = ServiceManager.ImageRepository.GetImage(1512);
            }

            // CheckedChanged fires while the check box editor is still open. The handler therefore
            // commits the edit before it reads the row.
            RepositoryItemCheckEdit item = new RepositoryItemCheckEdit();
            item.CheckedChanged += repositoryItemCheckEnable_CheckedChanged;
            this.gridView.Columns[columnEnabled].ColumnEdit = item;
            // Draws the status image into the location cell; see gridView_CustomDrawCell.
            gridView.CustomDrawCell += gridView_CustomDrawCell;
            contextMenu.AddItem(miGotoSource);
            contextMenu.AddItem(miDeleteBreakpoint);

            // The delete-all item takes its caption and image from the debugger's
            // delete-breakpoints command, and the command is stored in Tag. Clicking the item
            // invokes that command instead of clearing the table here.
            ICommand command = ServiceManager.Commands.FindCommand(ConfigRes.CmdDebugDeleteBreakpoints, ConfigRes.GroupDebugger);
            this.miDeleteAllBreakpoints.Caption = command.Text;
            this.miDeleteAllBreakpoints.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(command.ImageId);
            this.miDeleteAllBreakpoints.Tag = command;

            this.gridView.KeyDown += gridView_KeyDown;
            // From here on, manager events drive the table. Any row removal depends on
            // BreakpointDeleted reaching this control.
            breakpointManager = (BreakpointManager)ServiceManager.Debugger.Breakpoints;
            breakpointManager.BreakpointAdded += breakpoints_BreakpointAdded;
            breakpointManager.BreakpointDeleted += breakpoints_BreakpointDeleted;
            breakpointManager.BreakpointStatusChanged += breakpoints_BreakpointStatusChanged;
            breakpointManager.BreakpointLocationChanged += breakpoints_BreakpointLocationChanged;
            // Existing breakpoints are replayed through the added handler with the manager as
            // sender, so the sender != this check lets each one in. Each call also runs
            // UpdateButtons. With no breakpoints, UpdateButtons is called directly so the
            // list-wide items start disabled.
            if (breakpointManager.Count > 0)
            {
                foreach (IBreakpoint breakpoint in breakpointManager)
                    breakpoints_BreakpointAdded(breakpointManager, new BreakpointEventArgs(breakpoint));
            }
            else
                UpdateButtons();
        }

        /// <exclude/>
        /// <summary>
        /// Disposes of the resources (other than memory) used by the 
        /// <see cref="BreakpointsControl"/>.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged 
        /// resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The four manager handlers are removed so the manager no longer calls into this
            // disposed control.
            if (disposing)
            {
                DebuggerService ds = (DebuggerService)ServiceManager.Debugger;
                breakpointManager.BreakpointAdded -= breakpoints_BreakpointAdded;
                breakpointManager.BreakpointDeleted -= breakpoints_BreakpointDeleted;
                breakpointManager.BreakpointStatusChanged -= breakpoints_BreakpointStatusChanged;
                breakpointManager.BreakpointLocationChanged -= breakpoints_BreakpointLocationChanged;

                if (barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets selected item.
        /// </summary>
        /// <value>Instance of IBreakpoint or null.</value>
        private IBreakpoint SelectedItem
        {
            get
            {
                // Reads the focused row, not the selection collection. It returns null when
                // nothing is selected or when the focused handle has no DataRow.
                if (gridView.SelectedRowsCount > 0)
                {
                    DataRow dr = this.gridView.GetDataRow(gridView.FocusedRowHandle);
                    if (dr == null)
                        return null;
                    else
                        return (IBreakpoint)dr[columnBreakpoint];
                }
                else
                    return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Goto selected breakpoints file and position in editor.
        /// </summary>
        private void GotoSource()
        {
            IBreakpoint breakpoint = this.SelectedItem;
            if (breakpoint == null)
                return;
            // Opens the breakpoint's document through the document service. A window is created
            // only when the document has none. The caret is then moved to the breakpoint's
            // position, and the window is activated.
            IDebugDocument doc = (IDebugDocument)ServiceManager.Documents.CreateDocument(breakpoint.BreakpointRequest.Document, breakpoint.BreakpointRequest.Provider,
                GlossaryRes.Text, false, null, null);
            if (doc != null)
            {
                if (doc.Window == null)
                    ServiceManager.Windows.CreateDocumentWindow(doc);
                (doc.Views[ConfigRes.Text].Control as ITextEditor).CaretPosition = breakpoint.Position;
                doc.Window.Activate();
            }
            else
            {
                // If the document cannot be created, the breakpoint is removed from the manager.
                // The deleted event is raised with this as sender, and
                // breakpoints_BreakpointDeleted still removes the row because it does not check
                // the sender.
                breakpointManager.Remove(breakpoint);
                breakpointManager.OnBreakpointDeleted(this, new BreakpointEventArgs(breakpoint));
            }
        }

        /// <summary>
        /// Delete currently selected breakpoint.
        /// </summary>
        private void DeleteBreakpoint()
        {
            IBreakpoint breakpoint = this.SelectedItem;
            if (breakpoint != null)
            {
                // The manager is updated first. The grid row then goes away through this control's
                // own breakpoints_BreakpointDeleted handler.
                breakpointManager.Remove(breakpoint);
                breakpointManager.OnBreakpointDeleted(this, new BreakpointEventArgs(breakpoint));
            }
        }

        /// <summary>
        /// Update state of buttons.
        /// </summary>
        private void UpdateState()
        {
            // Sets the enable-all item's hint. It becomes the "enable all" text only when no
            // breakpoint is enabled. miEnableAllBreakpoints_ItemClick later reads this hint as the
            // target state. Example: with three breakpoints and one enabled, the hint reads
            // "disable all", and a click disables all three.
            bool noneEnabled = true;
            foreach (IBreakpoint breakpoint in breakpointManager)
            {
                if (breakpoint.Enabled)
                {
                    noneEnabled = false;
                    break;
                }
            }
            miEnableAllBreakpoints.Hint = (noneEnabled ? StringsRes.EnableAllBreakpoints : StringsRes.DisableAllBreakpoints);
        }

        /// <summary>
        /// Enable or disable buttons depending on the grid contents.
        /// </summary>
        private void UpdateButtons()
        {
            // Goto-source and delete-one need a selected row, while delete-all and enable-all need
            // at least one row. The hint is recomputed only when enable-all is usable.
            miGotoSource.Enabled = (gridView.SelectedRowsCount > 0);
            miDeleteBreakpoint.Enabled = miGotoSource.Enabled;
            miDeleteAllBreakpoints.Enabled = (gridView.RowCount > 0);
            miEnableAllBreakpoints.Enabled = miDeleteAllBreakpoints.Enabled;
            if (miEnableAllBreakpoints.Enabled)
                UpdateState();
        }
        #endregion

        #region Designer code
        /// <summary>
        /// Builds the grid, the four-column table, the toolbar and the popup menu. Each Hint is set
        /// from its Caption here while Caption is still unassigned, so InitializeResources sets the
        /// real hints afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.bar = new DevExpress.XtraBars.Bar();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.miDeleteBreakpoint = new DevExpress.XtraBars.BarButtonItem();
            this.miDeleteAllBreakpoints = new DevExpress.XtraBars.BarButtonItem();
            this.miEnableAllBreakpoints = new DevExpress.XtraBars.BarButtonItem();
            this.miGotoSource = new DevExpress.XtraBars.BarButtonItem();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.data = new System.Data.DataTable();
            this.colEnabled = new System.Data.DataColumn();
            this.colLocation = new System.Data.DataColumn();
            this.colLanguage = new System.Data.DataColumn();
            this.colBreakpoint = new System.Data.DataColumn();
            this.dataSet = new System.Data.DataSet();
            this.contextMenu = new DevExpress.XtraBars.PopupMenu();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.data)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.Location = new System.Drawing.Point(15, 18);
            this.gridControl.LookAndFeel.Style = LookAndFeelStyle.Style3D;
            this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new BaseView[] {
            this.gridView});
            this.gridControl.KeyDown += new KeyEventHandler(gridControl_KeyDown);
            this.gridControl.DoubleClick += new EventHandler(gridControl_DoubleClick);
            this.gridControl.MouseDown += new MouseEventHandler(gridControl_MouseDown);
            this.gridControl.MouseUp += new MouseEventHandler(gridControl_MouseUp);
            // 
            // data
            // 
            this.colEnabled.Caption = "";
            this.colEnabled.DataType = typeof(bool);
            this.colLocation.DataType = typeof(string);
            this.colLanguage.DataType = typeof(string);
            this.colBreakpoint.DataType = typeof(IBreakpoint);
            this.data.Columns.AddRange(new DataColumn[] {
            this.colEnabled,
            this.colLocation,
            this.colLanguage,
            this.colBreakpoint});
            this.data.TableName = "Breakpoints";
            // 
            // gridView
            // 
            this.gridView.FocusRectStyle = DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = true;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            // 
            // contextMenu
            // 
            this.contextMenu.Manager = null;
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Manager = this.barManager;
            this.contextMenu.Popup += new EventHandler(contextMenu_Popup);

            // 
            // miGotoSource
            // 
            this.miGotoSource.Hint = this.miGotoSource.Caption;
            this.miGotoSource.Id = -1;
            this.miGotoSource.Name = "miGotoSource";
            this.miGotoSource.Manager = this.barManager;
            this.miGotoSource.ItemClick += new ItemClickEventHandler(miGotoSource_ItemClick);

            // 
            // miDeleteBreakpoint
            // 
            this.miDeleteBreakpoint.Hint = this.miDeleteBreakpoint.Caption;
            this.miDeleteBreakpoint.Id = -1;
            this.miDeleteBreakpoint.Name = "miDeleteBreakpoint";
            this.miDeleteBreakpoint.Manager = this.barManager;
            this.miDeleteBreakpoint.ItemClick += new ItemClickEventHandler(miDeleteBreakpoint_ItemClick);

            // 
            // miDeleteAllBreakpoints
            // 
            this.miDeleteAllBreakpoints.Hint = this.miDeleteAllBreakpoints.Caption;
            this.miDeleteAllBreakpoints.Id = -1;
            this.miDeleteAllBreakpoints.Name = "miDeleteAllBreakpoints";
            this.miDeleteAllBreakpoints.Manager = this.barManager;
            this.miDeleteAllBreakpoints.ItemClick += new ItemClickEventHandler(miDeleteAllBreakpoints_ItemClick);

            // 
            // miEnableAllBreakpoints
            // 
            this.miEnableAllBreakpoints.Hint = this.miEnableAllBreakpoints.Caption;
            this.miEnableAllBreakpoints.Id = -1;
            this.miEnableAllBreakpoints.Name = "miEnableAllBreakpoints";
            this.miEnableAllBreakpoints.Manager = this.barManager;
            this.miEnableAllBreakpoints.ItemClick += new ItemClickEventHandler(miEnableAllBreakpoints_ItemClick);

            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.Bars.AddRange(new Bar[] {
            this.bar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.MaxItemId = 5;
            this.barManager.MenuAnimationType = AnimationType.System;
            // 
            // bar
            // 
            this.bar.CanDockStyle = BarCanDockStyle.Top;
            this.bar.BarName = "Breakpoints";
            this.bar.DockCol = 0;
            this.bar.DockRow = 0;
            this.bar.DockStyle = BarDockStyle.Top;
            this.bar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.miDeleteBreakpoint),
            new LinkPersistInfo(this.miDeleteAllBreakpoints),
            new LinkPersistInfo(this.miEnableAllBreakpoints, false),
            new LinkPersistInfo(this.miGotoSource)});
            this.bar.OptionsBar.AllowQuickCustomization = false;
            this.bar.OptionsBar.DisableClose = true;
            this.bar.OptionsBar.DisableCustomization = true;
            this.bar.OptionsBar.DrawDragBorder = false;
            this.bar.OptionsBar.UseWholeRow = true;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            //
            // BreakpointsControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.barDockControlTop,
            this.barDockControlBottom,
            this.barDockControlLeft,
            this.barDockControlRight,
            this.gridControl});
            this.Name = "BreakpointsControl";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.data)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.ResumeLayout(false);
        }

        private void InitializeResources()
        {
            // Captions and hints come from the resource class. The enable-all hint is left to
            // UpdateState because it changes with breakpoint state.
            miGotoSource.Caption = ServicesRes.BreakpointsControl_miGotoSourceCaption;
            miDeleteBreakpoint.Caption = ServicesRes.BreakpointsControl_miDeleteBreakpointCaption;
            colLocation.Caption = ServicesRes.BreakpointsControl_colLocationCaption;
            colLanguage.Caption = ServicesRes.BreakpointsControl_colLanguageCaption;
            miGotoSource.Hint = ServicesRes.BreakpointsControl_miGotoSourceHint;
            miDeleteBreakpoint.Hint = ServicesRes.BreakpointsControl_miDeleteBreakpointHint;
            miDeleteAllBreakpoints.Hint = ServicesRes.BreakpointsControl_miDeleteAllBreakpointsHint;
        }
        #endregion


        #region Events
        private void contextMenu_Popup(object sender, EventArgs e)
        {
            // Recomputes the enabled state of the items just before the menu appears, so it
            // matches the current selection.
            UpdateButtons();
        }

        private void gridControl_DoubleClick(object sender, EventArgs e)
        {
            if (gridView.SelectedRowsCount > 0)
            {
                // The hit test is done at the cursor position. A double click on the enabled
                // column is ignored so that toggling the check box does not also navigate.
                GridHitInfo info = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
                if ((info.InRowCell) && (info.Column != null) && (info.Column != gridView.Columns[columnEnabled]))
                    GotoSource();
            }
        }


        private void gridControl_KeyDown(object sender, KeyEventArgs e)
        {
            // The Enter key acts like a double click on the selected row.
            if ((gridView.SelectedRowsCount > 0) && (e.KeyCode == Keys.Enter))
                GotoSource();
        }

        private void gridControl_MouseDown(object sender, MouseEventArgs e)
        {
            // The focused-row highlight, which the designer leaves unset, is turned on once the
            // user presses on a real row. Nothing in this class turns it off again.
            GridHitInfo info = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
            if (info.RowHandle != GridControl.InvalidRowHandle)
                this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
        }

        private void gridControl_MouseUp(object sender, MouseEventArgs e)
        {
            GridHitInfo info = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
            // A right click on a row or on the empty area below the rows opens the menu; clicks on
            // headers do not.
            if (e.Button == MouseButtons.Right)
            {
                if ((info.InRow) || (info.HitTest == GridHitTest.EmptyRow))
                    contextMenu.ShowPopup(Cursor.Position);
            }
        }

        private void miGotoSource_ItemClick(object sender, ItemClickEventArgs e)
        {
            GotoSource();
        }

        private void miDeleteBreakpoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            DeleteBreakpoint();
        }

        private void miEnableAllBreakpoints_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The target state comes from the hint that UpdateState set. Each breakpoint is
            // updated before its cell, and each status event carries this as sender, so
            // breakpoints_BreakpointStatusChanged skips them.
            foreach (DataRow dr in data.Rows)
            {
                ((IBreakpoint)dr[columnBreakpoint]).Enabled = (miEnableAllBreakpoints.Hint == StringsRes.EnableAllBreakpoints);
                dr[columnEnabled] = ((IBreakpoint)dr[columnBreakpoint]).Enabled;
                breakpointManager.OnBreakpointStatusChanged(this, new BreakpointEventArgs((IBreakpoint)dr[columnBreakpoint]));
            }
            this.gridView.RefreshData();
            UpdateState();
        }

        private void miDeleteAllBreakpoints_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Tag holds the debugger command stored in the constructor.
            ICommand clickedCommand = (ICommand)e.Item.Tag;
            ServiceManager.Commands.InvokeCommand(clickedCommand);             
        }

        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Only the location cell is drawn specially.
            if (e.Column != this.gridView.Columns[columnLocation])
                return;

            DataRow dr = this.gridView.GetDataRow(e.RowHandle);
            if (dr == null)
                return;
            IBreakpoint breakpoint = (IBreakpoint)dr[columnBreakpoint];
            if (breakpoint == null)
                return;

            // An invalid status chooses the error image, otherwise the normal one. A disabled
            // breakpoint overrides both. Example: an invalid and disabled breakpoint shows the
            // disabled image.
            Image image = null;
            if (breakpoint.Status == BreakpointStatus.Invalid)
                image = imageBreakpointError;
            else
                image = imageBreakpoint;
            if (!breakpoint.Enabled)
                image = imageBreakpointDisabled;

            GridCellInfo info = (GridCellInfo)e.Cell;

            // The text comes from breakpoint.ToString() on every paint, not from the stored cell
            // string, so a moved breakpoint shows its new location after RefreshRow. The seven
            // leading spaces leave room for the image drawn at the cell's top-left corner over a
            // freshly filled background.
            e.DisplayText = "       " + breakpoint.ToString();
            e.Graphics.FillRectangle(new SolidBrush(info.Appearance.BackColor), info.CellValueRect.Left, 
                info.CellValueRect.Top, info.CellValueRect.Width, info.CellValueRect.Height);
            e.Graphics.DrawImage(image, new Point(info.CellValueRect.Left, info.CellValueRect.Top));
        }

        private void repositoryItemCheckEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (SelectedItem == null)
                return;
            // CloseEditor and UpdateCurrentRow push the check box value into the DataRow. Without
            // them, dr[columnEnabled] would still hold the old value when it is read below.
            this.gridView.CloseEditor();
            this.gridView.UpdateCurrentRow();
            DataRow dr = this.gridView.GetDataRow(this.gridView.FocusedRowHandle);
            (((IBreakpoint)dr[columnBreakpoint])).Enabled = (bool)dr[columnEnabled];
            breakpointManager.OnBreakpointStatusChanged(this, new BreakpointEventArgs((IBreakpoint)dr[columnBreakpoint]));
        }

        private void breakpoints_BreakpointAdded(object sender, BreakpointEventArgs e)
        {
            // Adds raised by this control are skipped. Any other add first checks by reference so
            // that the same breakpoint is never listed twice.
            if (sender != this)
            {
                bool found = false;
                for (int i = 0; i < data.Rows.Count; i++)
                {
                    if (data.Rows[i][columnBreakpoint] == e.Breakpoint)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    DataRow dataRow = data.NewRow();
                    dataRow[columnEnabled] = e.Breakpoint.Enabled;
                    dataRow[columnLocation] = e.Breakpoint.ToString();
                    // The language column shows the name of the debug engine that the breakpoint's
                    // request names.
                    dataRow[columnLanguage] = ServiceManager.Debugger.GetDebugEngine(e.Breakpoint.BreakpointRequest.DebugEngineId).Name;
                    dataRow[columnBreakpoint] = e.Breakpoint;
                    data.Rows.Add(dataRow);
                    this.gridView.RefreshData();
                }
            }
            UpdateButtons();
        }

        private void breakpoints_BreakpointDeleted(object sender, BreakpointEventArgs e)
        {
            // Only the first row holding this breakpoint is removed. The break is also required
            // because removing from data.Rows during the foreach would otherwise fail on the next
            // iteration.
            foreach (DataRow dataRow in data.Rows)
            {
                if (dataRow[columnBreakpoint] == e.Breakpoint)
                {
                    data.Rows.Remove(dataRow);
                    this.gridView.RefreshData();
                    break;
                }
            }
            UpdateButtons();
        }

        private void breakpoints_BreakpointLocationChanged(object sender, BreakpointEventArgs e)
        {
            // Only repaints the row. The stored location string stays as it was, and
            // gridView_CustomDrawCell draws the current ToString() text instead.
            for (int i = 0; i < data.Rows.Count; i++)
            {
                if (data.Rows[i][columnBreakpoint] == e.Breakpoint)
                {
                    this.gridView.RefreshRow(this.gridView.GetRowHandle(i));
                    break;
                }
            }
        }

        private void breakpoints_BreakpointStatusChanged(object sender, BreakpointEventArgs e)
        {
            // Changes raised by this control are skipped because its own handlers have already
            // updated the row.
            if (sender != this)
            {
                // An outside change shows in the row's check box and status image too.
                foreach (DataRow dataRow in data.Rows)
                    if (dataRow[columnBreakpoint] == e.Breakpoint)
                        dataRow[columnEnabled] = e.Breakpoint.Enabled;
                // Refreshing repaints the status images. UpdateState flips the enable-all hint if
                // every breakpoint is now enabled or now disabled.
                this.gridView.RefreshData();
                UpdateState();
            }
        }

        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key removes the focused breakpoint through the same path as the menu
            // item.
            if (e.KeyCode == Keys.Delete)
               DeleteBreakpoint();
        }
        #endregion
    }
} // namespace

#pragma warning restore 1591
