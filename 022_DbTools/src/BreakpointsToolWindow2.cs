/*
 * Shows the debugger's breakpoints in a grid backed by a four-column DataTable: enabled flag,
 * location text, engine name, and the breakpoint object itself in a hidden column. The constructor
 * wires the grid, toolbar and context menu, subscribes to the shared breakpoint manager's added,
 * deleted, status and location events, and replays existing breakpoints into the table. User
 * actions go to the manager and raise its events with this control as sender. The added and status
 * handlers skip events from this sender, while deletions are applied to the table whoever raised
 * them. Button states and the enable/disable-all hint are recomputed after most changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.DbTools;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

internal class BreakpointsToolWindow2 : ToolWindowControl
{
    private IContainer components;

    private GridControl gridControl;
    private DataTable table;
    private DataSet dataSet;
    private GridView gridView;
    private DataColumn enabled;
    private DataColumn position;
    private DataColumn engine;
    private DataColumn tag;
    private PopupMenu contextMenu;
    private BarButtonItem miGotoSource;
    private BarButtonItem miDeleteBreakpoint;
    private BarButtonItem miDeleteAllBreakpoints;
    private BarButtonItem miEnableAllBreakpoints;
    private BarManager barManager;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private Bar bar2;
    private BarAndDockingController barAndDockingController;
    private BreakpointManager breakpointManager;

    /// <summary>
    /// Indices into both the DataTable rows and the grid columns, following the order in which
    /// columns are added to the table. The grid keeps the same first three indices because only the
    /// last column, the breakpoint object, is removed from it.
    /// </summary>
    const int COL_ENABLED = 0;
    const int COL_POSITION = 1;
    const int COL_ENGINE = 2;
    const int COL_TAG = 3;

    /// <summary>
    /// Reads the breakpoint from the hidden column of the focused row, but only when at least one
    /// row is selected. Returns null when nothing is selected or when the focused handle maps to no
    /// data row.
    /// </summary>
    private IBreakpoint selectedBreakpoint
    {
        get
        {
            if (gridView.SelectedRowsCount > 0)
            {
                DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
                if (row == null)
                    return null;
                return (IBreakpoint)row[COL_TAG];
            }
            else
                return null;
        }
    }

    private void SwitchToBreakpoint()
    {
        IBreakpoint bp = selectedBreakpoint;
        if (bp == null)
            return;

        // Opens the breakpoint's document as text through the document service. A null result is
        // treated as a breakpoint whose document can no longer be opened.
        IDebugDocument doc = (IDebugDocument)ServiceManager.Documents.CreateDocument(
            bp.BreakpointRequest.Document,
            bp.BreakpointRequest.Provider,
            GlossaryRes.Text,
            false,
            null,
            null);

        if (doc != null)
        {
            // A document can exist without a window, so one is created before the caret is moved
            // and the window activated.
            if (doc.Window == null)
                ServiceManager.Windows.CreateDocumentWindow(doc);

            ITextEditor textEditor = doc.Views[ConfigRes.Text].Control as ITextEditor;
            textEditor.CaretPosition = bp.Position;
            doc.Window.Activate();
        }
        else
        {
            //remove invalid breakpoint
            breakpointManager.Remove(bp);
            // Raising the deletion event with this as sender still removes the grid row, because
            // OnBreakpointDeleted does not filter by sender.
            breakpointManager.OnBreakpointDeleted(this, new BreakpointEventArgs(bp));
        }
    }

    private void RemoveCurrentBreakpoint()
    {
        IBreakpoint bp = selectedBreakpoint;
        if (bp == null)
            return;

        breakpointManager.Remove(bp);
        // The grid row is removed by OnBreakpointDeleted in response to this event, not here.
        breakpointManager.OnBreakpointDeleted(this, new BreakpointEventArgs(bp));
    }

    private void UpdateEnableLocation()
    {
        //change the hint of the enable-all toggle according to breakpoint status
        bool enabledAll = true;
        // enabledAll stays true only when no breakpoint is enabled, including when there are none,
        // and the hint then offers enabling. As soon as one enabled breakpoint is found, the hint
        // offers disabling instead.
        foreach (IBreakpoint bp in breakpointManager)
        {
            if (bp.Enabled)
            {
                enabledAll = false;
                break;
            }
        }

        // miEnableAllBreakpointsClick reads this hint back to decide which way to switch. Example:
        // three breakpoints with one enabled give the disable-all hint, and a click then disables
        // all three.
        miEnableAllBreakpoints.Hint = (enabledAll ?
            StringsRes.EnableAllBreakpoints : StringsRes.DisableAllBreakpoints);
    }

    public BreakpointsToolWindow2()
    {
        InitializeComponent();
        InitText();
        HelpKeyword = CommonHelpKeywords.BreakpointsToolWindow;

        // Menu items take images by index into the shared repository's image list, so the indices
        // assigned below refer to this list.
        barManager.Images = ServiceManager.ImageRepository.Images;

        miGotoSource.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1518);
        miDeleteBreakpoint.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
        miEnableAllBreakpoints.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1517);

        barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(
            ServiceManager.Windows.Style);
        barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
        barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

        // Grid layout, column setup and the state icons are only prepared outside design mode.
        if (!ServiceManager.DesignMode)
        {
            MiscUtils.SetToolWindowControlLayout(this, gridControl);

            switch (ServiceManager.Windows.Style)
            {
                case VisualStyle.IDE:
                    gridView.BorderStyle = BorderStyles.NoBorder;
                    break;

                case VisualStyle.VisualStudio:
                    gridView.BorderStyle = BorderStyles.Default;
                    break;
            }

            // PopulateColumns builds grid columns from the table. Captions are then copied from
            // the data columns that InitText filled in.
            gridControl.DataSource = table;
            gridView.PopulateColumns(table);
            gridView.Columns[1].Caption = position.Caption;
            gridView.Columns[2].Caption = engine.Caption;
            // Removing the breakpoint column keeps the object in the data rows while never showing
            // it in the grid.
            gridView.Columns.RemoveAt(3);

            gridView.Columns[0].Width = 16;
            gridView.Columns[1].Width = 350;
            gridView.Columns[2].Width = 50;

            gridView.Columns[0].OptionsColumn.FixedWidth = true;
            gridView.Columns[0].OptionsColumn.AllowSize = false;
            gridView.Columns[1].OptionsColumn.AllowSize = true;
            gridView.Columns[2].OptionsColumn.AllowSize = true;

            // Every column is made read-only, unmovable, unfocusable and unsortable. The checkbox
            // column alone is then re-enabled for editing and focus, so a click can toggle a
            // breakpoint.
            for (int i = 0; i < gridView.Columns.Count; ++i)
            {
                gridView.Columns[i].OptionsColumn.AllowMove = false;
                gridView.Columns[i].OptionsColumn.AllowEdit = false;
                gridView.Columns[i].OptionsColumn.AllowFocus = false;
                gridView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            }

            gridView.Columns[0].OptionsColumn.AllowEdit = true;
            gridView.Columns[0].OptionsColumn.AllowFocus = true;

            bpActive = ServiceManager.ImageRepository.GetImage(1511);
            bpInactive = ServiceManager.ImageRepository.GetImage(1514);
            bpDisabled = ServiceManager.ImageRepository.GetImage(1512);
        }

        // Toggling the checkbox calls OnCheckChanged, which writes the new value through to the
        // breakpoint.
        RepositoryItemCheckEdit ce = new RepositoryItemCheckEdit();
        ce.CheckedChanged += new EventHandler(OnCheckChanged);
        gridView.Columns[COL_ENABLED].ColumnEdit = ce;

        gridView.CustomDrawCell += 
            new RowCellCustomDrawEventHandler(OnGridViewCustomDrawCell);

        contextMenu.AddItem(miGotoSource);
        contextMenu.AddItem(miDeleteBreakpoint);

        {
            // The delete-all button mirrors the debugger's delete-breakpoints command: its caption
            // and image come from that command. The command is kept in Tag so
            // miDeleteAllBreakpointsClick can run it.
            ICommand cmd =
                ServiceManager.Commands.FindCommand(
                    ConfigRes.CmdDebugDeleteBreakpoints, ConfigRes.GroupDebugger);
            miDeleteAllBreakpoints.Caption = cmd.Text;
            miDeleteAllBreakpoints.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(cmd.ImageId);
            miDeleteAllBreakpoints.Tag = cmd;
        }

        gridView.KeyDown += new KeyEventHandler(OnGridViewKeyDown);
        
        
        ///////////////////////////////////////////////////////////
        //initiallize breakpointManager
        breakpointManager = (BreakpointManager)ServiceManager.Debugger.Breakpoints;
        
        // The manager comes from the shared debugger service; these four subscriptions are undone
        // in Dispose.
        breakpointManager.BreakpointAdded +=
            new BreakpointEventHandler(OnBreakpointAdded);

        breakpointManager.BreakpointDeleted +=
            new BreakpointEventHandler(OnBreakpointDeleted);

        breakpointManager.BreakpointStatusChanged +=
            new BreakpointEventHandler(OnBreakpointStatusChanged);

        breakpointManager.BreakpointLocationChanged +=
            new BreakpointEventHandler(OnBreakpointLocationChanged);

        // Existing breakpoints are replayed with the manager as sender, so OnBreakpointAdded does
        // not skip them. That handler also calls UpdateButtons, so only the empty case calls it
        // directly.
        if (breakpointManager.Count > 0)
        {
            foreach (IBreakpoint bp in breakpointManager)
                OnBreakpointAdded(breakpointManager, new BreakpointEventArgs(bp));
        }
        else
            UpdateButtons();
    }

    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;
            // Removing the handlers stops the manager from keeping this control reachable and from
            // calling into it after disposal.
            breakpointManager.BreakpointAdded -= new BreakpointEventHandler(OnBreakpointAdded);
            breakpointManager.BreakpointDeleted -= new BreakpointEventHandler(OnBreakpointDeleted);
            breakpointManager.BreakpointStatusChanged -= new BreakpointEventHandler(OnBreakpointStatusChanged);
            breakpointManager.BreakpointLocationChanged -= new BreakpointEventHandler(OnBreakpointLocationChanged);

            if (barManager != null)
            {
                barManager.Dispose();
                barManager = null;
            }

            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.barManager = new DevExpress.XtraBars.BarManager();
        this.bar2 = new DevExpress.XtraBars.Bar();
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
        this.table = new System.Data.DataTable();
        this.enabled = new System.Data.DataColumn();
        this.position = new System.Data.DataColumn();
        this.engine = new System.Data.DataColumn();
        this.tag = new System.Data.DataColumn();
        this.dataSet = new System.Data.DataSet();
        this.contextMenu = new DevExpress.XtraBars.PopupMenu();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.table)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
        this.SuspendLayout();
        // 
        // barManager
        // 
        this.barManager.AllowCustomization = false;
        this.barManager.AllowQuickCustomization = false;
        this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                        this.bar2});
        this.barManager.Controller = this.barAndDockingController;
        this.barManager.DockControls.Add(this.barDockControlTop);
        this.barManager.DockControls.Add(this.barDockControlBottom);
        this.barManager.DockControls.Add(this.barDockControlLeft);
        this.barManager.DockControls.Add(this.barDockControlRight);
        this.barManager.Form = this;
        this.barManager.MaxItemId = 5;
        this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.None;
        // 
        // bar2
        // 
        this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
        this.bar2.BarName = "Breakpoints";
        this.bar2.DockCol = 0;
        this.bar2.DockRow = 0;
        this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miDeleteBreakpoint, true, "", -1),
                                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miDeleteAllBreakpoints, true, "", -1),
                                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miEnableAllBreakpoints, false, "", -1),
                                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miGotoSource, true, "", -1)});
        this.bar2.OptionsBar.AllowQuickCustomization = false;
        this.bar2.OptionsBar.DisableClose = true;
        this.bar2.OptionsBar.DisableCustomization = true;
        this.bar2.OptionsBar.DrawDragBorder = false;
        this.bar2.OptionsBar.UseWholeRow = true;
        // 
        // barAndDockingController
        // 
        this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
        // 
        // miDeleteBreakpoint
        // 
        this.miDeleteBreakpoint.Hint = this.miDeleteBreakpoint.Caption;
        this.miDeleteBreakpoint.Id = -1;
        this.miDeleteBreakpoint.Name = "miDeleteBreakpoint";
        this.miDeleteBreakpoint.Manager = this.barManager;
        this.miDeleteBreakpoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeleteBreakpoint);
        // 
        // miDeleteAllBreakpoints
        // 
        this.miDeleteAllBreakpoints.Hint = this.miDeleteAllBreakpoints.Caption;
        this.miDeleteAllBreakpoints.Id = -1;
        this.miDeleteAllBreakpoints.Name = "miDeleteAllBreakpoints";
        this.miDeleteAllBreakpoints.Manager = this.barManager;
        this.miDeleteAllBreakpoints.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miDeleteAllBreakpointsClick);
        // 
        // miEnableAllBreakpoints
        // 
        this.miEnableAllBreakpoints.Hint = this.miEnableAllBreakpoints.Caption;
        this.miEnableAllBreakpoints.Id = -1;
        this.miEnableAllBreakpoints.Name = "miEnableAllBreakpoints";
        this.miEnableAllBreakpoints.Manager = this.barManager;
        this.miEnableAllBreakpoints.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miEnableAllBreakpointsClick);
        // 
        // miGotoSource
        // 
        this.miGotoSource.Hint = this.miGotoSource.Caption;
        this.miGotoSource.Id = -1;
        this.miGotoSource.Name = "miGotoSource";
        this.miGotoSource.Manager = this.barManager;
        this.miGotoSource.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnGotoSource);
        // 
        // gridControl
        //
        this.gridControl.EmbeddedNavigator.Name = "";
        this.gridControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
        this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
        this.gridControl.Location = new System.Drawing.Point(15, 18);
        this.gridControl.MainView = this.gridView;
        this.gridControl.Name = "gridControl";
        this.gridControl.TabIndex = 0;
        this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                                                                                                    this.gridView});
        this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridControlKeyDown);
        this.gridControl.DoubleClick += new System.EventHandler(this.OnGridControlDoubleClick);
        this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnGridViewMouseDown);
        this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnGridControlMouseUp);
        // 
        // gridView
        // 
        this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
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
        // table
        // 
        this.table.Columns.AddRange(new System.Data.DataColumn[] {
                                                                     this.enabled,
                                                                     this.position,
                                                                     this.engine,
                                                                     this.tag});
        this.table.TableName = "Breakpoints";
        // 
        // enabled
        // 
        this.enabled.DataType = typeof(bool);
        this.enabled.Caption = "";
        // 
        // position
        // 
        this.position.DataType = typeof(string);
        // 
        // engine
        // 
        this.engine.DataType = typeof(string);
        // 
        // tag
        // 
        this.tag.DataType = typeof(IBreakpoint);
        // 
        // contextMenu
        // 
        this.contextMenu.Manager = null;
        this.contextMenu.Name = "contextMenu";
        this.contextMenu.Manager = barManager;
        this.contextMenu.Popup += new System.EventHandler(this.OnContextMenuPopup);
        // 
        // BreakpointsControl
        // 
        this.Name = "BreakpointsControl";
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.barDockControlTop,
                                                                      this.barDockControlBottom,
                                                                      this.barDockControlLeft,
                                                                      this.barDockControlRight,
                                                                      this.gridControl});
        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.table)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Fills the captions of the two visible data columns before the constructor copies them onto
    /// the grid columns.
    /// </summary>
    private void InitText()
    {
        miGotoSource.Caption = DebuggerUiStrings.BreakpointsControlMiGotoSourceCaption;
        miDeleteBreakpoint.Caption = DebuggerUiStrings.BreakpointsControlMiDeleteBreakpointCaption;
        position.Caption = DebuggerUiStrings.BreakpointsControlColLocationCaption;
        engine.Caption = DebuggerUiStrings.BreakpointsControlColLanguageCaption;

        miGotoSource.Hint = DebuggerUiStrings.BreakpointsControlMiGotoSourceHint;
        miDeleteBreakpoint.Hint = DebuggerUiStrings.BreakpointsControlMiDeleteBreakpointHint;
        miDeleteAllBreakpoints.Hint = DebuggerUiStrings.BreakpointsControlMiDeleteAllBreakpointsHint;
    }

    /// <summary>
    /// Go-to and delete need a selected row, while delete-all and enable-all need at least one row.
    /// The toggle hint is only recomputed while that button is enabled.
    /// </summary>
    private void UpdateButtons()
    {
        miGotoSource.Enabled = (gridView.SelectedRowsCount > 0);
        miDeleteBreakpoint.Enabled = miGotoSource.Enabled;
        miDeleteAllBreakpoints.Enabled = (gridView.RowCount > 0);
        miEnableAllBreakpoints.Enabled = miDeleteAllBreakpoints.Enabled;

        if (miEnableAllBreakpoints.Enabled)
            UpdateEnableLocation();
    }
    
    private void OnBreakpointAdded(object sender, BreakpointEventArgs e)
    {
        // Events raised by this control are ignored. Other events add a row unless one already
        // holds the same breakpoint instance, compared by reference, so replays and repeated
        // events do not duplicate rows.
        if (sender != this)
        {
            bool found = false;
            for (int i = 0; i < table.Rows.Count; ++i)
            {
                if (table.Rows[i][COL_TAG] == e.Breakpoint)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                DataRow row = table.NewRow();
                row[COL_ENABLED] = e.Breakpoint.Enabled;
                row[COL_POSITION] = e.Breakpoint.ToString();
                row[COL_ENGINE] = ServiceManager.Debugger.GetDebugEngine(
                    e.Breakpoint.BreakpointRequest.DebugEngineId)
                    .Name;
                row[COL_TAG] = e.Breakpoint;

                table.Rows.Add(row);
                gridView.RefreshData();
            }
        }

        UpdateButtons();
    }

    private void OnBreakpointDeleted(object sender, BreakpointEventArgs e)
    {
        // Removes only the first row holding this breakpoint instance. If none matches, the table
        // is unchanged and only the buttons are refreshed.
        for (int i = 0; i < table.Rows.Count; ++i)
        {
            if (table.Rows[i][COL_TAG] == e.Breakpoint)
            {
                table.Rows.Remove(table.Rows[i]);
                gridView.RefreshData();
                break;
            }
        }

        UpdateButtons();
    }

    private void OnBreakpointLocationChanged(object sender, BreakpointEventArgs e)
    {
        // The location text is not stored again in the row. Redrawing the row lets
        // OnGridViewCustomDrawCell render the breakpoint's current ToString(), and GetRowHandle
        // maps the table index to the grid handle.
        for (int i = 0; i < table.Rows.Count; ++i)
        {
            if (table.Rows[i][COL_TAG] == e.Breakpoint)
            {
                gridView.RefreshRow(gridView.GetRowHandle(i));
                break;
            }
        }
    }

    private void OnBreakpointStatusChanged(object sender, BreakpointEventArgs e)
    {
        // Changes made through this panel already update the table themselves; only outside
        // changes need the row and the toggle hint refreshed here.
        if (sender != this)
        {
            for (int i = 0; i < table.Rows.Count; ++i)
            {
                if (table.Rows[i][COL_TAG] == e.Breakpoint)
                {
                    table.Rows[i][COL_ENABLED] = e.Breakpoint.Enabled;
                    gridView.RefreshRow(gridView.GetRowHandle(i));
                    break;
                }
            }

            UpdateEnableLocation();
        }
    }

    private void OnGridViewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
            RemoveCurrentBreakpoint();
    }

    /// <summary>
    /// Only the location column is custom drawn: its background is repainted, a status icon is
    /// drawn at the top-left of the cell, and the text is padded with leading spaces so it sits
    /// beside the icon.
    /// </summary>
    private void OnGridViewCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
        if (e.Column != gridView.Columns[COL_POSITION])
            return;

        DataRow row = gridView.GetDataRow(e.RowHandle);
        if (row == null)
            return;

        IBreakpoint bp = (IBreakpoint)row[COL_TAG];
        if (bp == null)
            return;

        Image img = null;

        // Bound breakpoints get the active icon and any other status gets the inactive one. A
        // disabled breakpoint then shows the disabled icon whatever its status.
        if (bp.Status == BreakpointStatus.Bound)
        {
            img = bpActive;
        }
        else
        {
            img = bpInactive;
        }

        if (!bp.Enabled)
            img = bpDisabled;

        GridCellInfo ci = (GridCellInfo)e.Cell;
        e.DisplayText = "       " + bp.ToString();

        e.Graphics.FillRectangle(
            new SolidBrush(ci.Appearance.BackColor),
            ci.CellValueRect.Left, ci.CellValueRect.Top,
            ci.CellValueRect.Width, ci.CellValueRect.Height);

        e.Graphics.DrawImage(img, new Point(ci.CellValueRect.Left,
            ci.CellValueRect.Top));

    }

    private void OnCheckChanged(object sender, EventArgs e)
    {
        if (selectedBreakpoint == null)
            return;

        // Closing the editor and updating the row commit the new checkbox value into the DataRow,
        // so the enabled column read below holds the toggled value.
        gridView.CloseEditor();
        gridView.UpdateCurrentRow();

        DataRow row = null;
        row = gridView.GetDataRow(gridView.FocusedRowHandle);
        ((IBreakpoint)row[COL_TAG]).Enabled = (bool)row[COL_ENABLED];
        breakpointManager.OnBreakpointStatusChanged(this,
            new BreakpointEventArgs((IBreakpoint)row[COL_TAG]));
    }

    /// <summary>
    /// Status icons for OnGridViewCustomDrawCell, loaded in the constructor outside design mode.
    /// </summary>
    private Image bpActive;
    private Image bpDisabled;
    private Image bpInactive;

    private void OnGridViewMouseDown(object sender, MouseEventArgs e)
    {
        GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));
        // Focused-row highlighting is switched on once a click lands on a row, and nothing here
        // switches it off again.
        if (hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
        {
            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
        }
    }

    private void OnGridControlMouseUp(object sender, MouseEventArgs e)
    {
        GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));

        // A right click on a row, or on the empty area below the rows, opens the context menu. Its
        // Popup handler refreshes which items are enabled.
        if (e.Button == MouseButtons.Right)
        {
            if (hitInfo.InRow || hitInfo.HitTest == GridHitTest.EmptyRow)
                contextMenu.ShowPopup(Control.MousePosition);
        }
    }

    private void OnContextMenuPopup(object sender, EventArgs e)
    {
        UpdateButtons();
    }

    private void OnGridControlDoubleClick(object sender, EventArgs e)
    {
        if (gridView.SelectedRowsCount > 0)
        {
            GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));
            // Double clicks on the checkbox column only toggle the breakpoint and do not navigate
            // to the source.
            if (hitInfo.InRowCell && hitInfo.Column != null && hitInfo.Column != gridView.Columns[COL_ENABLED])
            {
                SwitchToBreakpoint();
            }
        }
    }

    private void OnGridControlKeyDown(object sender, KeyEventArgs e)
    {
        if (gridView.SelectedRowsCount > 0)
        {
            if(e.KeyCode == Keys.Return)
            {
                SwitchToBreakpoint();
            }
        }
    }
    
    private void OnGotoSource(object sender, ItemClickEventArgs e)
    {
        SwitchToBreakpoint();
    }

    private void OnDeleteBreakpoint(object sender, ItemClickEventArgs e)
    {
        RemoveCurrentBreakpoint();
    }

    /// <summary>
    /// The toggle hint sets the direction: each breakpoint is enabled when the hint offers enabling
    /// and disabled otherwise. The hint is compared on every row but only changes at the end,
    /// through UpdateEnableLocation.
    /// </summary>
    private void miEnableAllBreakpointsClick(object sender, ItemClickEventArgs e)
    {
        //update breakpoints
        foreach (DataRow row in table.Rows)
        {
            ((IBreakpoint)row[COL_TAG]).Enabled =
                (miEnableAllBreakpoints.Hint == StringsRes.EnableAllBreakpoints);
            // The row copies the breakpoint's new value, and the status event carries this as
            // sender, so the handler leaves the row alone.
            row[COL_ENABLED] = ((IBreakpoint)row[COL_TAG]).Enabled;
            breakpointManager.OnBreakpointStatusChanged(this,
                new BreakpointEventArgs((IBreakpoint)row[COL_TAG]));
        }

        gridView.RefreshData();
        UpdateEnableLocation();
    }

    private void miDeleteAllBreakpointsClick(object sender, ItemClickEventArgs e)
    {
        ICommand cmd = (ICommand)e.Item.Tag;
        ServiceManager.Commands.InvokeCommand(cmd);
    }
}
