/*
 * Shows the debugger's current call stack in a read-only grid backed by a four-column DataTable
 * whose last column holds the IStackFrame object itself and is removed from the view. The
 * constructor lays out the grid, builds the context menu, fills the table through RefreshCallStack
 * and subscribes to breakpoint add, status and delete events, which Dispose unsubscribes.
 * Double-click, Return and the menu all navigate through GotoSourceCode, which reads the focused
 * row's frame via GetSelectedFrame, opens its document and highlights the statement. When
 * breakpoints change, only the top row's marker is recomputed, and only double-click also raises
 * FrameSelected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Controls;
using System.Data;
using ColumnStyle = System.Windows.Forms.ColumnStyle;

/// <summary>
/// Signature for FrameSelected; the second argument wraps the frame taken from the focused row.
/// </summary>
internal delegate void CallStackFrameEventHandler(object sender, StackFrameWrapper e);

internal class CallStackControl : ToolWindowControl, IClipboardUser
{
	/// <summary>
	/// Indexes into each row's item array, matching the order in which InitializeComponent adds the
	/// DataColumns; Column_Table holds the frame object and has no grid column.
	/// </summary>
	private const int Column_NextMarker = 0;
	private const int Column_Name = 1;
	private const int Column_ScopeType = 2;
	private const int Column_Table = 3;

	private IContainer components;
	private GridControl dataGridCallStack;
	private DataTable CallStack;
	private DataSet Data;
	private GridView gridViewCallStack;
	private DataColumn imageColumn;
	private DataColumn functionColumn;
	private DataColumn typeColumn;
	private DataColumn itemColumn;
	private PopupMenu contextMenu;
	private BarButtonItem miGotoSource;
	private BarButtonItem miCopy;
	/// <summary>
	/// Marker images loaded in the constructor; VirtualMode_Init draws the error image onto one of
	/// the first three cloned images.
	/// </summary>
	private Image normalBreakpoint;
	private Image error;
	private Image currentHit;
	private Image normalHit;


	public CallStackControl()
		: base()
	{
		//set local variables
		InitializeComponent();			
		InitializeStrings();

		HelpKeyword = CommonHelpKeywords.CallStackToolWindow;
		
		if (!ServiceManager.DesignMode)
		{

			//setup grid view layout
			VisualStyle style = ServiceManager.Windows.Style;
			// IDE style places the grid edge to edge, while Office2003 leaves a one-pixel margin
			// on each side, so a 200x100 control gets a 198x98 grid at (1,1).
			if (style == VisualStyle.IDE)
			{
				gridViewCallStack.BorderStyle = BorderStyles.NoBorder;
				dataGridCallStack.Top = 0;
				dataGridCallStack.Left = 0;
				dataGridCallStack.Width = Width;
				dataGridCallStack.Height = Height - dataGridCallStack.Top;
			}
			else if (style == VisualStyle.Office2003)
			{
				gridViewCallStack.BorderStyle = BorderStyles.Default;
				dataGridCallStack.Top = 1;
				dataGridCallStack.Left = 1;
				dataGridCallStack.Width = Width - 2;
				dataGridCallStack.Height = Height - dataGridCallStack.Top - 1;
			}

			//init data table
			dataGridCallStack.DataSource = CallStack;
			// PopulateColumns creates one grid column per table column, so indexes 0 to 3 match
			// the table. Captions come from the DataColumns set in InitializeStrings, and column 3
			// (the frame object) is removed so only the marker, name and engine name show.
			gridViewCallStack.PopulateColumns(CallStack);
			gridViewCallStack.Columns[1].Caption = functionColumn.Caption;
			gridViewCallStack.Columns[2].Caption = typeColumn.Caption;
			gridViewCallStack.Columns.RemoveAt(3);
			gridViewCallStack.Columns[0].Width = 16;
			gridViewCallStack.Columns[0].OptionsColumn.AllowSize = false;
			gridViewCallStack.Columns[1].Width = 350;
			gridViewCallStack.Columns[2].Width = 50;

			//init columns
			for (int i = 0; i < gridViewCallStack.Columns.Count; i++)
			{
				gridViewCallStack.Columns[i].OptionsFilter.AllowFilter = false;
				gridViewCallStack.Columns[i].OptionsColumn.AllowFocus = false;
				gridViewCallStack.Columns[i].OptionsColumn.AllowMove = false;
				gridViewCallStack.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			}

			//image column
			RepositoryItemPictureEdit rPictureEdit = new RepositoryItemPictureEdit();
			gridViewCallStack.Columns[0].Caption = String.Empty;
			gridViewCallStack.Columns[0].ColumnEdit = rPictureEdit; 
			rPictureEdit.CustomHeight = 16;
			rPictureEdit.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;

			// These are cloned copies, so drawing on them in VirtualMode_Init leaves the
			// repository's images unchanged; error is used as returned.
			normalBreakpoint = (Image)ServiceManager.ImageRepository.GetImage(1512).Clone();
			currentHit = (Image)ServiceManager.ImageRepository.GetImage(1514).Clone();
			normalHit = (Image)ServiceManager.ImageRepository.GetImage(1511).Clone();
			error = ServiceManager.ImageRepository.GetImage(1509);
		}
		
		// The popup menu and its items are attached to the global BarManager before the items are
		// added to the popup.
		BarManager barManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];
		contextMenu.Manager = barManager;
		miCopy.Manager = barManager;
        miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(107);
		miGotoSource.Manager = barManager;
		contextMenu.AddItem(miGotoSource);
		contextMenu.AddItem(miCopy);

		// Fills the grid before the breakpoint handlers are attached; it returns at once if the
		// debugger service is not a DebuggerService.
		RefreshCallStack();

		DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;
		{
			// Every breakpoint change re-evaluates only the top frame's marker, through
			// OnBreakpointsChanged.
			debugger.Breakpoints.BreakpointAdded += new BreakpointEventHandler(OnBreakpointsChanged);
			debugger.Breakpoints.BreakpointStatusChanged += new BreakpointEventHandler(OnBreakpointsChanged);
			debugger.Breakpoints.BreakpointDeleted += new BreakpointEventHandler(OnBreakpointsChanged);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{				
			DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;
			{
				// New delegate instances still remove the handlers, because delegates for the same
				// method and target compare equal.
				debugger.Breakpoints.BreakpointAdded -= new BreakpointEventHandler(OnBreakpointsChanged);
				debugger.Breakpoints.BreakpointStatusChanged -= new BreakpointEventHandler(OnBreakpointsChanged);
				debugger.Breakpoints.BreakpointDeleted -= new BreakpointEventHandler(OnBreakpointsChanged);
			}
			
			if (components != null)
			{
				components.Dispose();
			}
        }
		base.Dispose(disposing);
	}


	// IClipboardUser implementation

	public bool CanCopy
	{
		get
		{
            GridView gridView = null;
			// Copy is offered only when the grid holds the focus and its focused view has at least
			// one row.
			if (ActiveControl == dataGridCallStack)
			{
                gridView = (GridView)dataGridCallStack.FocusedView;
            }
			return gridView != null && gridView.RowCount > 0;
		}
	}


	public bool CanCut
	{
		get  { return false; }
	}

	public bool CanPaste
	{
        get { return false; }
	}

	public void Copy()
	{
        // Any exception while reading the cell or setting the clipboard is traced and swallowed;
        // passing true keeps the text on the clipboard after the application exits.
        string cellValue = "";

        try
        {
			GridView gridView = (GridView)dataGridCallStack.FocusedView;
            // Copy only the 'name' column
            cellValue = gridView.GetRowCellValue(gridView.FocusedRowHandle, gridView.Columns[Column_Name]).ToString();
            System.Windows.Forms.Clipboard.SetDataObject(cellValue, true);
        }
        catch (Exception ex)
        {
            Tracer.WriteException(ex);
        }
	}


    public void Cut() {  }

	public void Paste() { }


	/// <summary>
	/// Returns the frame object stored in the hidden fourth table column of the focused row, or
	/// null when no row is selected.
	/// </summary>
	public IStackFrame GetSelectedFrame()
	{
		if (gridViewCallStack.SelectedRowsCount > 0)
			return (IStackFrame)gridViewCallStack.GetDataRow(gridViewCallStack.FocusedRowHandle)[Column_Table];
		
		return null;
	}


	/// <summary>
	/// Rebuilds the table from debugger.CallStack in order, one row per frame: a blank marker, the
	/// frame name, its debug engine name and the frame itself. The top frame first gets the error
	/// image, then VirtualMode_Init swaps in a breakpoint image if a breakpoint sits on that
	/// frame's statement line.
	/// </summary>
	public void RefreshCallStack()
	{
		DebuggerService debugger = ServiceManager.Debugger as DebuggerService;
        if (debugger == null)
        {
            return;
        }
		
		CallStack.Clear();

		// A single 1x1 blank bitmap is shared as the marker of every row except the top one.
		Bitmap imgEmpty = new Bitmap(1,1);
		
		if (debugger.CallStack != null)
		{
			DataRow dr;
			foreach (IStackFrame item in debugger.CallStack)
			{
				dr = CallStack.NewRow();
				dr.ItemArray = new object[] { imgEmpty, item.Name, item.DebugProgram.DebugEngine.Name, item };

				// A reference comparison with the first element identifies the top frame.
				if (item == debugger.CallStack[0])
				{
					dr[Column_NextMarker] = error;
                    VirtualMode_Init(dr);
				}
				// Inserting at Rows.Count appends, so rows keep the stack order from top to
				// bottom.
				CallStack.Rows.InsertAt(dr, CallStack.Rows.Count);
			}
		}

		// Commits the rebuilt rows so the table holds no pending added rows.
		Data.AcceptChanges();
		// Update FocusRow

		gridViewCallStack.FocusedRowHandle = 0;
		// Update selecton enabling
		gridViewCallStack.OptionsSelection.EnableAppearanceFocusedRow = CallStack.Rows.Count > 0 ? true : false;
	}

	/// <summary>
	/// Opens or reuses the document for the selected frame and activates its window, then marks the
	/// selected row among rows 1 and beyond and highlights that frame's statement range. The loop
	/// starts at 1, so the top frame keeps the marker that RefreshCallStack or VirtualMode_Init
	/// gave it.
	/// </summary>
	private void GotoSourceCode()
	{
		DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;
		IDebugDocument doc = (IDebugDocument)ServiceManager.Documents.CreateDocument(
			GetSelectedFrame().DocumentContext.Document,
			GetSelectedFrame().DocumentContext.Provider, ConfigRes.Text,
			false, null, null);

		// When no document is produced, nothing is marked or highlighted.
		if (doc == null)
			return;

		if (doc.Window == null)
		{
			// A document without a window gets one before it is activated.
			ServiceManager.Windows.CreateDocumentWindow(doc);
		}
		doc.Window.Activate();

        // Unmark current locations

        Bitmap imgEmpty = new Bitmap(1,1);
        
        DataRow current = null;
        for (int i = 1; i < CallStack.Rows.Count; i++)
        {
            current = CallStack.Rows[i];
            if ((IStackFrame)current[Column_Table] != GetSelectedFrame())
            {
                current[Column_NextMarker] = imgEmpty;
            }
            else
            {
                current[Column_NextMarker] = ServiceManager.ImageRepository.GetImage(1510);
            }
        }

		// First visit line
		if (GetSelectedFrame().DocumentContext == ((IStackFrame)debugger.CallStack[0]).DocumentContext)
		{
			debugger.HighlightDocument(TextMarkerType.CurrentExecutionLine, doc, GetSelectedFrame().DocumentContext.StatementRange);
		}
		else
		{
			debugger.HighlightDocument(TextMarkerType.CurrentLine, doc, GetSelectedFrame().DocumentContext.StatementRange);
		}
	}

	private void InitializeStrings()
	{
		functionColumn.Caption = DebuggerUiStrings.CallStackControlColNameCaption();
		typeColumn.Caption = DebuggerUiStrings.CallStackControlColLanguageCaption();

		miGotoSource.Caption = DebuggerUiStrings.CallStackControlMiGotoSourceCaption();
		miCopy.Caption = DebuggerUiStrings.CallStackControlMiCopyCaption();

	}

	/// <summary>
	/// Takes the first breakpoint whose document matches the frame's and whose position Y equals
	/// the statement range Y. That breakpoint picks the disabled, error-status or ordinary image,
	/// and the error image is drawn on top of it. With no match the row gets the plain error image,
	/// and rows whose fourth column is not an IStackFrame are left as they are.
	/// </summary>
	private void VirtualMode_Init(DataRow dr)
	{
		IStackFrame frame = dr[Column_Table] as IStackFrame;
		if (frame == null)
			return;

		DebuggerService dbgService = (DebuggerService)ServiceManager.Debugger;

		foreach (IBreakpoint breakpoint in dbgService.Breakpoints)
		{
			if (breakpoint.BreakpointRequest.Document == frame.DocumentContext.Document &&
				breakpoint.BreakpointRequest.Position.Y == frame.DocumentContext.StatementRange.Y)
			{
				Image img = null;
				if (!breakpoint.Enabled)
					img = normalBreakpoint;
				else if (breakpoint.Status == BreakpointStatus.Error)
					img = currentHit;
				else
					img = normalHit;

				Graphics g = Graphics.FromImage(img);
				g.DrawImage(this.error, 0, 0);

				dr[Column_NextMarker] = img;

				return;
			}
		}

		dr[Column_NextMarker] = error;
	}

	/// <summary>
	/// Navigates only when a row is selected, a debug session is in break mode and the click lands
	/// inside a row cell; it is the only path that also raises FrameSelected.
	/// </summary>
	private void dataGridCallStack2_DoubleClick(object sender, EventArgs e)
	{
		if (gridViewCallStack.SelectedRowsCount > 0)
		{
            if (ServiceManager.Debugger.HasDebugSession && ServiceManager.Debugger.BreakMode)
            {
                GridHitInfo hitInfo = gridViewCallStack.CalcHitInfo(dataGridCallStack.PointToClient(Control.MousePosition));

                if (hitInfo.InRowCell)
                {
                    GotoSourceCode();
                    OnStackFrameChanged();
                }
            }
		}
	}

	private void dataGridCallStack_KeyDown(object sender, KeyEventArgs e)
	{
		// Return navigates without checking the debug session and without raising FrameSelected.
		if (gridViewCallStack.SelectedRowsCount > 0 && e.KeyCode == Keys.Return)
		{
				GotoSourceCode();
		}
	}

	private void dataGridCallStack_MouseDown(object sender, MouseEventArgs e)
	{
		// Activate selection
		GridHitInfo hitInfo = gridViewCallStack.CalcHitInfo(dataGridCallStack.PointToClient(Control.MousePosition));
		// Any row handle other than -999999 turns the focused-row highlight back on, after
		// RefreshCallStack may have switched it off.
		if (hitInfo.RowHandle != -999999)
			gridViewCallStack.OptionsSelection.EnableAppearanceFocusedRow = true;
	}

	private void dataGridCallStack_MouseUp(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			GridHitInfo hitInfo = gridViewCallStack.CalcHitInfo(dataGridCallStack.PointToClient(Control.MousePosition));
			// A right-click on a row, or on the empty area below the rows, shows the menu at the
			// cursor.
			if (hitInfo.InRow ||
				hitInfo.HitTest == GridHitTest.EmptyRow)
			{
				contextMenu.ShowPopup(Control.MousePosition);
			}
		}
	}


	#region ContextMenu
	private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
	{
		Copy();
	}

	private void miGotoSource_ItemClick(object sender, ItemClickEventArgs e)
	{
		GotoSourceCode();
	}


	private void contextMenu_Popup(object sender, EventArgs e)
	{
		// Enabled states are recomputed each time the menu opens.
		miCopy.Enabled = CanCopy;
		miGotoSource.Enabled = gridViewCallStack.SelectedRowsCount > 0;
	}
	#endregion

	/// <summary>
	/// Builds the grid, its view, the four-column table inside the Data set and the menu items, and
	/// wires the event handlers. The image and frame columns are typed object so they can hold
	/// images and IStackFrame instances.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.dataGridCallStack = new DevExpress.XtraGrid.GridControl();
		this.gridViewCallStack = new DevExpress.XtraGrid.Views.Grid.GridView();
		this.CallStack = new System.Data.DataTable();
		this.imageColumn = new System.Data.DataColumn();
		this.functionColumn = new System.Data.DataColumn();
		this.typeColumn = new System.Data.DataColumn();
		this.itemColumn = new System.Data.DataColumn();
		this.Data = new System.Data.DataSet();
		this.contextMenu = new DevExpress.XtraBars.PopupMenu();
		this.miGotoSource = new DevExpress.XtraBars.BarButtonItem();
		this.miCopy = new DevExpress.XtraBars.BarButtonItem();
		((System.ComponentModel.ISupportInitialize)(this.dataGridCallStack)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridViewCallStack)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.CallStack)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.Data)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
		this.SuspendLayout();
		// 
		// dataGridCallStack
		// 
		this.dataGridCallStack.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                             | System.Windows.Forms.AnchorStyles.Left)
                             | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // dataGridCallStack.EmbeddedNavigator
        // 
        this.dataGridCallStack.EmbeddedNavigator.Name = "";
        this.dataGridCallStack.Location = new System.Drawing.Point(15, 18);
        this.dataGridCallStack.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.dataGridCallStack.LookAndFeel.UseDefaultLookAndFeel = false;
        this.dataGridCallStack.MainView = this.gridViewCallStack;
        this.dataGridCallStack.Name = "gridControl";
        this.dataGridCallStack.TabIndex = 0;
        this.dataGridCallStack.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.gridViewCallStack});
        this.dataGridCallStack.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridCallStack_KeyDown);
        this.dataGridCallStack.DoubleClick += new System.EventHandler(this.dataGridCallStack2_DoubleClick);
        this.dataGridCallStack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridCallStack_MouseDown);
        this.dataGridCallStack.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridCallStack_MouseUp);
        // 
        // gridViewCallStack
        // 
        this.gridViewCallStack.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
        this.gridViewCallStack.GridControl = this.dataGridCallStack;
        this.gridViewCallStack.Name = "gridView";
        this.gridViewCallStack.OptionsBehavior.Editable = false;
        this.gridViewCallStack.OptionsCustomization.AllowFilter = false;
        this.gridViewCallStack.OptionsCustomization.AllowGroup = false;
        this.gridViewCallStack.OptionsMenu.EnableColumnMenu = false;
        this.gridViewCallStack.OptionsMenu.EnableFooterMenu = false;
        this.gridViewCallStack.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridViewCallStack.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridViewCallStack.OptionsView.RowAutoHeight = true;
        this.gridViewCallStack.OptionsView.ShowGroupPanel = false;
        this.gridViewCallStack.OptionsView.ShowIndicator = false;
        // 
        // CallStack
        // 
        this.CallStack.Columns.AddRange(new System.Data.DataColumn[] {
        this.imageColumn,
        this.functionColumn,
        this.typeColumn,
        this.itemColumn});
        this.CallStack.TableName = "Errors";
        // 
        // imageColumn
        // 
        this.imageColumn.Caption = "";
        this.imageColumn.DataType = typeof(object);
        // 
        // itemColumn
        // 
        this.itemColumn.DataType = typeof(object);
        // 
        // Data
        // 
        this.Data.DataSetName = "CallStackDataSet";
        this.Data.Tables.AddRange(new System.Data.DataTable[] {
        this.CallStack});
        // 
        // contextMenu
        // 
        this.contextMenu.Manager = null;
        this.contextMenu.Name = "contextMenu";
        this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
        // 
        // miGotoSource
        // 
        this.miGotoSource.Id = -1;
        this.miGotoSource.Name = "miGotoSource";
        this.miGotoSource.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGotoSource_ItemClick);
        // 
        // miCopy
        // 
        this.miCopy.Id = -1;
        this.miCopy.Name = "miCopy";
        this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopy_ItemClick);
        // 
        // CallStackControl
        // 
        this.Controls.Add(this.dataGridCallStack);
        this.Name = "CallStackControl";
        ((System.ComponentModel.ISupportInitialize)(this.dataGridCallStack)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewCallStack)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.CallStack)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.Data)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
        this.ResumeLayout(false);

	}

	private void OnBreakpointsChanged(object sender, BreakpointEventArgs args)
	{
		// Only the top row is recomputed, and only if the table has rows.
		if (CallStack.Rows.Count > 0)
			VirtualMode_Init(CallStack.Rows[0]);
	}

    private void OnStackFrameChanged()
    {
        // FrameSelected is a public delegate field rather than an event, and it is invoked only
        // when assigned.
        if (FrameSelected != null)
            FrameSelected(this, new StackFrameWrapper(GetSelectedFrame()));
    }


    #region Delegates
    public CallStackFrameEventHandler FrameSelected;
    #endregion

}
