/*
 * Mirrors the debugger's watch list into a DataTable bound to a DevExpress grid, and pushes the
 * user's edits back into the WatchManager. Each table row holds an image, the expression, the
 * value text, the Watch object itself, a flag that paints the value red, and an added flag; only
 * the first three are shown as grid columns. User edits pass from gridView_CellValueChanged into
 * the manager, and the manager's value, expression and clear events update the rows in turn.
 * Clipboard, drag-and-drop and the context menu all share PasteWatches and DeleteSelectedWatches.
 * The grid is enabled only while a debug session is active.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

internal class WatchToolWindow : ToolWindowControl, IClipboardUser
{
    #region Data Members

    #region private data members

	/// <summary>
	/// Indexes into both dtWatches and the freshly populated grid columns; they must match the
	/// order of the columns passed to dtWatches.Columns.AddRange in InitializeComponent.
	/// </summary>
	private const int Name = 0;
	private const int Expression = 1;
	private const int Value = 2;
	private const int WatchObject = 3;
	private const int Correct = 4;
	private const int Added = 5;
	private const int WM_KEYDOWN = 0x0100;
	/// <summary>
	/// Raised by RestoreOldValue around RefreshRow so that gridView_CellValueChanged does nothing
	/// if it is raised meanwhile.
	/// </summary>
	private bool _modifyingRow;
	/// <summary>
	/// Set by gridView_KeyDown when Tab or Right is pressed on an incorrect watch;
	/// gridView_FocusedColumnChanged reads it and clears it.
	/// </summary>
	private bool _editing;

	private CustomGridControl gridControl;
	private GridView gridView;
	private DataSet watchDataSet;
	private DataTable dtWatches;
	private DataColumn dcImage;
	private DataColumn dcExpression;
	private DataColumn dcValue;
	private DataColumn dcWatch;
	private DataColumn dcCorrect;
	private DataColumn dcAdded;
	private DevExpress.XtraBars.PopupMenu contextMenu;
	private DevExpress.XtraBars.BarButtonItem miCopy;
	private DevExpress.XtraBars.BarButtonItem miPaste;
	private DevExpress.XtraBars.BarButtonItem miAdd;
	private DevExpress.XtraBars.BarButtonItem miDelete;
	private DevExpress.XtraBars.BarButtonItem miClear;
	private DevExpress.XtraBars.BarButtonItem miSelectAll;
	private DevExpress.XtraBars.BarButtonItem miEdit;
	private DevExpress.XtraBars.BarManager barManager;

	private System.ComponentModel.Container components;

	/// <summary>
	/// Assigned only outside design mode.
	/// </summary>
	private WatchManager watchManager;

	/// <summary>
	/// Row images; watchManager_WatchValueChanged also compares a row's image with imageEmpty by
	/// reference to decide whether a value change is highlighted.
	/// </summary>
	private Image imageEmpty;
	private Image imageRed;

    #endregion

    #endregion

    #region Constructor

    public WatchToolWindow()
	{
		InitializeComponent();

		// Must run before the captions are copied from dcExpression and dcValue into the grid
		// columns further down.
		InitLocale();

		#region help

		HelpKeyword = CommonHelpKeywords.WatchesToolWindow;

		#endregion

		#region designer aids

		if (!ServiceManager.DesignMode)
		{
			#region init

			watchManager = (WatchManager)ServiceManager.Debugger.Watches;

			VisualStyle style = ServiceManager.Windows.Style;

			gridControl.EditImmediatelly = true;

			// Office2003 fills the control with no border; VisualStudio leaves a 1-pixel frame, so
			// for a height of 156 the grid sits at top 1 with height 154.
			if (style == VisualStyle.Office2003)
			{
				gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
				gridControl.Top = 0;
				gridControl.Left = 0;
				gridControl.Width = Width;
				gridControl.Height = Height - gridControl.Top;
			}
			else if (style == VisualStyle.VisualStudio)
			{
				gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
				gridControl.Top = 1;
				gridControl.Left = 1;
				gridControl.Width = Width - 2;
				gridControl.Height = Height - gridControl.Top - 1;
			}

			gridControl.DataSource = dtWatches;
			// Creates one grid column per table column, in table order, so the index constants
			// also address grid columns until the removals below.
			gridView.PopulateColumns(dtWatches);

			gridView.Columns[Expression].Caption = dcExpression.Caption;
			gridView.Columns[Value].Caption = dcValue.Caption;

			// Removes from the highest index down so the earlier indexes do not shift; this hides
			// the Watch object, red flag and added flag columns.
			gridView.Columns.RemoveAt(5);
			gridView.Columns.RemoveAt(4);
			gridView.Columns.RemoveAt(3);

			// Starts at 1 because column 0, the image column, is configured separately below.
			for (int i = 1; i < gridView.Columns.Count; i++)
			{
				gridView.Columns[i].OptionsColumn.AllowSize = true;
				gridView.Columns[i].OptionsColumn.AllowFocus = true; 
				gridView.Columns[i].OptionsColumn.AllowEdit = true;
				gridView.Columns[i].OptionsColumn.AllowMove = false;
				gridView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			}

			// Image column
			RepositoryItemPictureEdit editImage = new RepositoryItemPictureEdit();
			gridView.SortInfo.Clear();
			gridView.Columns[0].Width = 16;
			gridView.Columns[0].OptionsColumn.ShowCaption = false;
			gridView.Columns[0].OptionsColumn.FixedWidth = true;
			gridView.Columns[0].OptionsColumn.AllowEdit = false;
			gridView.Columns[0].OptionsColumn.AllowFocus = false; 
			gridView.Columns[0].OptionsColumn.AllowMove = false;
			gridView.Columns[0].OptionsColumn.AllowSize = false;
			gridView.Columns[0].Caption = "Name";
			gridView.Columns[0].ColumnEdit = editImage;
			editImage.NullText = "...";
			editImage.CustomHeight = 16;
			editImage.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;

			imageEmpty = ServiceManager.ImageRepository.GetImage(121);
			imageRed = ServiceManager.ImageRepository.GetImage(1501);

			#endregion
		}

		#endregion

		#region Init menu bar

		barManager.Images = ServiceManager.ImageRepository.Images;
		miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(107);
		miPaste.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(108);
		miAdd.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1501);
		miClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(435);

		miCopy.Manager = barManager;
		miPaste.Manager = barManager;
		miEdit.Manager = barManager;
		miAdd.Manager = barManager;
		miDelete.Manager = barManager;
		miSelectAll.Manager = barManager;
		miClear.Manager = barManager;
		
		// The true arguments start a new group, putting separators before Copy and before Select
		// All.
		barManager.BeginInit();
		this.contextMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] 
		{
			new LinkPersistInfo(this.miAdd),
			new LinkPersistInfo(this.miEdit),
			new LinkPersistInfo(this.miDelete),
			new LinkPersistInfo(this.miCopy, true),
			new LinkPersistInfo(this.miPaste),
			new LinkPersistInfo(this.miSelectAll, true),
			new LinkPersistInfo(this.miClear)
		});
		barManager.EndInit();

		#endregion

		#region event handling

		watchManager.WatchValueChanged += new WatchEventHandler(watchManager_WatchValueChanged);
		watchManager.WatchExpressionChanged += new WatchEventHandler(watchManager_WatchExpressionChanged);
		watchManager.Cleared += new EventHandler(watchManager_Cleared);
		((DebuggerService)ServiceManager.Debugger).DebugStarted += new EventHandler(debugger_DebugStarted);
		((DebuggerService)ServiceManager.Debugger).DebugStopped += new EventHandler(debugger_DebugStopped);
		// Reflects the session state at construction; debugger_DebugStarted and
		// debugger_DebugStopped keep it current afterwards.
		gridControl.Enabled = ServiceManager.Debugger.HasDebugSession;

		#endregion

		// Replays existing watches through the expression handler with a null sender so each gets
		// a row; that handler skips watches that already have one.
		foreach (Watch w in watchManager)
		{
			watchManager_WatchExpressionChanged(null, new WatchEventArgs(w));
		}
	}

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // barManager is disposed explicitly and nulled; components is disposed only when it
            // was assigned.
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

    #region Private Properties

    /// <summary>
    /// Watch of the focused row, or null when nothing is selected, the focused handle has no data
    /// row, or the row's Watch cell is DBNull.
    /// </summary>
    private Watch CurrentWatch
	{
		get
		{
			if (gridView.SelectedRowsCount > 0)
			{
				DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
				if (row == null)
					return null;

				return row[WatchObject] as Watch;
			}
			else
				return null;
		}
	}

    #endregion

    #region ProcessKeyPreview

    /// <summary>
    /// Escape during an in-cell edit cancels the edit and consumes the key so the host never sees
    /// it.
    /// </summary>
    protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
    {
		if (m.Msg == WM_KEYDOWN)
		{
			Keys key = (Keys)(int)m.WParam;
			if (key == Keys.Escape && gridView.IsEditing)
			{
				gridView.HideEditor();
				return true;
			}
		}

		return base.ProcessKeyPreview(ref m);
    }

    #endregion

    #region IClipboardUser Members

    /// <summary>
    /// Offered only when the grid has focus, has rows and no cell editor is open.
    /// </summary>
    public bool CanCopy
	{
		get
		{
			ColumnView viewToCopy = null;
			if (ActiveControl == gridControl)
				viewToCopy = (ColumnView)gridControl.FocusedView;

			return (viewToCopy != null && viewToCopy.RowCount > 0 && viewToCopy.ActiveEditor == null);
		}
	}

	public bool CanCut
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// True only when the clipboard holds data in the System.String format; any clipboard exception
	/// is swallowed and counts as nothing to paste.
	/// </summary>
	public bool CanPaste
	{
		get
		{
			ColumnView viewToPaste = null;
			if (ActiveControl == gridControl)
				viewToPaste = (ColumnView)gridControl.FocusedView;

			if (viewToPaste == null || viewToPaste.ActiveEditor != null)
				return false;

			string[] formats = null;

			try
			{
				IDataObject data = Clipboard.GetDataObject();
				if (data != null)
					formats = data.GetFormats();
			}
			catch
			{
			}

			if (formats != null)
			{
				for (int i = 0; i < formats.Length; i++)
				{
					if (formats[i] == typeof(string).FullName)
						return true;
				}
			}

			return false;
		}
	}

    /// <summary>
    /// Writes one tab-separated line per selected watch, e.g. "x\t5\n", or "x\terror: 5\n" when the
    /// watch is not correct. If any selected handle has no data row, the method returns without
    /// touching the clipboard.
    /// </summary>
    public void Copy()
    {
		DataObject dataObject = null;
		
		if (gridView.SelectedRowsCount > 0)
		{
			StringBuilder sb = new StringBuilder();

			int[] selection = gridView.GetSelectedRows();
			for (int i = 0; i < selection.Length; i++)
			{
				DataRow r = gridView.GetDataRow(selection[i]);
				if (r == null)
					return;

				Watch w = r[WatchObject] as Watch;
				if (w != null)
				{
					if (w.IsCorrect)
						sb.AppendFormat("{0}\t{1}\n", w.Expression, w.Value);
					else
						sb.AppendFormat("{0}\terror: {1}\n", w.Expression, w.Value);
				}
			}
			dataObject = new DataObject(sb.ToString());
		}

		if (dataObject != null)
		{
			try
			{
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}
    }

    public void Cut()
    {
    }

    /// <summary>
    /// Parsing and adding are done by PasteWatches; clipboard failures are only traced.
    /// </summary>
    public void Paste()
    {
		try
		{
			IDataObject data = Clipboard.GetDataObject();
			PasteWatches(data);
		}
		catch (Exception ex)
		{
			Tracer.WriteException(ex);
		}
    }

    #endregion

    #region InitializeComponent

    /// <summary>
    /// NewItemRowPosition.Bottom provides the blank row where a new expression is typed, which
    /// gridView_CellValueChanged turns into a watch.
    /// </summary>
    private void InitializeComponent()
	{
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.gridControl = new CustomGridControl();
		this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
		this.watchDataSet = new System.Data.DataSet();
		this.dtWatches = new System.Data.DataTable();
		this.dcImage = new System.Data.DataColumn();
		this.dcExpression = new System.Data.DataColumn();
		this.dcValue = new System.Data.DataColumn();
		this.dcWatch = new System.Data.DataColumn();
		this.dcCorrect = new System.Data.DataColumn();
		this.dcAdded = new System.Data.DataColumn();
		this.contextMenu = new DevExpress.XtraBars.PopupMenu();
		this.miCopy = new DevExpress.XtraBars.BarButtonItem();
		this.miPaste = new DevExpress.XtraBars.BarButtonItem();
		this.miAdd = new DevExpress.XtraBars.BarButtonItem();
		this.miDelete = new DevExpress.XtraBars.BarButtonItem();
		this.miClear = new DevExpress.XtraBars.BarButtonItem();
		this.miSelectAll = new DevExpress.XtraBars.BarButtonItem();
		this.miEdit = new DevExpress.XtraBars.BarButtonItem();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.watchDataSet)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dtWatches)).BeginInit();
		this.SuspendLayout();
		// 
		// barManager
		// 
		this.barManager.AllowCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
		this.barManager.AllowQuickCustomization = false;
		this.barManager.Form = this;
		this.barManager.MaxItemId = 12;
		this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
		// 
		// gridControl
		// 
		this.gridControl.AllowDrop = true;
		this.gridControl.EmbeddedNavigator.Name = "";
		this.gridControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.gridControl.Location = new System.Drawing.Point(15, 18);
		this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
		this.gridControl.MainView = this.gridView;
		this.gridControl.Name = "gridControl";
		this.gridControl.TabIndex = 0;
		this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																									this.gridView});
		this.gridControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.gridControl_DragEnter);
		this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridControl_DragDrop);
		this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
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
		this.gridView.OptionsSelection.MultiSelect = true;
		this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
		this.gridView.OptionsView.RowAutoHeight = true;
		this.gridView.OptionsView.ShowGroupPanel = false;
		this.gridView.OptionsView.ShowIndicator = false;
		this.gridView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
		this.gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView_CellValueChanged);
		this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
		this.gridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridView_ShowingEditor);
		this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
		this.gridView.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gridView_FocusedColumnChanged);
		this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
		// 
		// watchDataSet
		// 
		this.watchDataSet.DataSetName = "NewDataSet";
		this.watchDataSet.Tables.AddRange(new System.Data.DataTable[] {
																		  this.dtWatches});
		// 
		// dtWatches
		// 
		this.dtWatches.Columns.AddRange(new System.Data.DataColumn[] {
																		 this.dcImage,
																		 this.dcExpression,
																		 this.dcValue,
																		 this.dcWatch,
																		 this.dcCorrect,
																		 this.dcAdded});
		this.dtWatches.TableName = "dtWatches";
		// 
		// dcImage
		// 
		this.dcImage.Caption = "";
		this.dcImage.DataType = typeof(object);
		// 
		// dcExpression
		// 
		this.dcExpression.DataType = typeof(string);
		// 
		// dcValue
		// 
		this.dcValue.DataType = typeof(string);
		// 
		// dcWatch
		// 
		this.dcWatch.Caption = "";
		this.dcWatch.DataType = typeof(object);
		// 
		// dcCorrect
		// 
		this.dcCorrect.Caption = "";
		this.dcCorrect.DataType = typeof(bool);
		// 
		// dcAdded
		// 
		this.dcAdded.Caption = "";
		this.dcAdded.DataType = typeof(bool);
		// 
		// contextMenu
		// 
		this.contextMenu.Manager = this.barManager;
		this.contextMenu.Name = "contextMenu";
		this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
		// 
		// miCopy
		// 
		this.miCopy.Id = 0;
		this.miCopy.Name = "miCopy";
		this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miPaste
		// 
		this.miPaste.Id = 1;
		this.miPaste.Name = "miPaste";
		this.miPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miAdd
		// 
		this.miAdd.Id = 2;
		this.miAdd.Name = "miAdd";
		this.miAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miDelete
		// 
		this.miDelete.Id = 3;
		this.miDelete.Name = "miDelete";
		this.miDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miClear
		// 
		this.miClear.Id = 4;
		this.miClear.Name = "miClear";
		this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miSelectAll
		// 
		this.miSelectAll.Id = 5;
		this.miSelectAll.Name = "miSelectAll";
		this.miSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// miEdit
		// 
		this.miEdit.Id = 6;
		this.miEdit.Name = "miEdit";
		this.miEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.contextMenu_ItemClick);
		// 
		// WatchControl
		// 
		this.ClientSize = new System.Drawing.Size(736, 156);
		this.Controls.Add(this.gridControl);
		base.Name = "WatchControl";
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.watchDataSet)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dtWatches)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		this.ResumeLayout(false);

	}

    #endregion

    #region InitLocale

    private void InitLocale()
    {
		dcExpression.Caption = DebuggerUiStrings.WatchesControlColExprCaption;
		dcValue.Caption = DebuggerUiStrings.WatchesControlColValueCaption;
		miCopy.Caption = DebuggerUiStrings.WatchesControlMiCopyCaption;
		miPaste.Caption = DebuggerUiStrings.WatchesControlMiPasteCaption;
		miAdd.Caption = DebuggerUiStrings.WatchesControlMiAddCaption;
		miDelete.Caption = DebuggerUiStrings.WatchesControlMiDeleteCaption;
		miClear.Caption = DebuggerUiStrings.WatchesControlMiClearCaption;
		miSelectAll.Caption = DebuggerUiStrings.WatchesControlMiSelectAllCaption;
		miEdit.Caption = DebuggerUiStrings.WatchesControlMiEditCaption;
	}

    #endregion

    #region Private Methods

    /// <summary>
    /// Accepts up to 300 characters; a longer expression shows an error and returns false. A null
    /// expression throws.
    /// </summary>
    private bool ValidateExpression(string expression)
	{
		if (expression.Length > 300)
		{
			ServiceManager.Messages.ShowError(ServiceManager.MainWindow, ErrorsRes.LongWatchException);
			return false;
		}
		return true;
	}

    /// <summary>
    /// Removes each selected Watch from the manager before deleting the rows, then reselects near
    /// the first selected handle: with rows 0 to 4 and rows 3 and 4 deleted, handle 3 is past the
    /// end, so row 2 is selected.
    /// </summary>
    private void DeleteSelectedWatches()
	{
		if (gridView.SelectedRowsCount > 0)
		{
			int[] selection = gridView.GetSelectedRows();
			int focused = selection[0];
			for (int i = 0; i < selection.Length; i++)
			{
				DataRow r = gridView.GetDataRow(selection[i]);
				if (r != null && r[WatchObject] != DBNull.Value)
					watchManager.Remove((Watch)r[WatchObject]);
			}

			gridView.DeleteSelectedRows();

			// work around autoselect bug
			if (focused < gridView.RowCount)
			{
				gridView.SelectRow(focused);
			}
			else
			{
				gridView.SelectRow(gridView.RowCount - 1);
			}
		}
	}

	/// <summary>
	/// Takes the first field of every line, meaning the text before the first tab, CR or LF, and
	/// ignores the rest of that line. The name skipToNextLine is inverted: true means collecting.
	/// Example: "x\t5\ny" adds "x" in the loop and "y" after it. Leading separators and blank lines
	/// are skipped because sb is still empty. Only the trailing expression goes through the blank
	/// and length checks.
	/// </summary>
	private void PasteWatches(IDataObject data)
	{
		try
		{
			if (data.GetDataPresent(typeof(string).FullName))
			{
				string dataString = data.GetData(typeof(string).FullName).ToString();
				StringBuilder sb = new StringBuilder();
				bool skipToNextLine = true;
				for (int i = 0; i < dataString.Length; i++)
				{
					if (dataString[i] == '\n' && !skipToNextLine)
						skipToNextLine = true;
					else if (skipToNextLine)
					{
						if (dataString[i] == '\r' || dataString[i] == '\t' || dataString[i] == '\n')
						{
							if (sb.Length > 0)
							{
								ServiceManager.Debugger.Watches.Add(sb.ToString());
								sb.Remove(0, sb.Length);
								skipToNextLine = false;
							}
						}
						else
							sb.Append(dataString[i]);
					}
				}

				if (sb.Length != 0)
				{
					string expression = sb.ToString();
					if (expression.Trim() != string.Empty && ValidateExpression(expression))
						ServiceManager.Debugger.Watches.Add(expression);
				}
			}
		}
		catch (Exception ex)
		{
			Tracer.WriteException(ex);
		}
	}

	/// <summary>
	/// Writes the watch's current expression and value back into the row, undoing the rejected
	/// edit.
	/// </summary>
	private void RestoreOldValue(DataRow dataRow, int rowHandle, Watch w)
	{
		dataRow[Value] = w.Value;
		dataRow[Expression] = w.Expression;
		_modifyingRow = true;
		gridView.RefreshRow(rowHandle);
		_modifyingRow = false;
	}

    #endregion

    #region Event Handlers

    #region gridControl_MouseUp

    /// <summary>
    /// A right click on a row or the empty area below the rows opens the menu. Edit is enabled only
    /// for a correct watch, and Add and Delete only when a watch is focused.
    /// </summary>
    private void gridControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));

		if (e.Button == MouseButtons.Right)
		{
			if (hitInfo.InRow || hitInfo.HitTest == GridHitTest.EmptyRow)
			{
				if (CurrentWatch != null)
				{
					miEdit.Enabled = CurrentWatch.IsCorrect;
					miAdd.Enabled = true;
					miDelete.Enabled = true;
				}
				else
				{
					miEdit.Enabled = false;
					miAdd.Enabled = false;
					miDelete.Enabled = false;
				}
				
				contextMenu.ShowPopup(Cursor.Position);
			}
		}
	}

    #endregion

    /// <summary>
    /// Dispatches on the clicked item's reference.
    /// </summary>
    private void contextMenu_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		if (e.Item == miClear)
		{
			watchManager.Clear();
		}
		else if (e.Item == miDelete)
		{
			DeleteSelectedWatches();
		}
		else if (e.Item == miSelectAll)
		{
			gridView.SelectAll();
		}
		else if (e.Item == miCopy)
		{
			Copy();
		}
		else if (e.Item == miPaste)
		{
			Paste();
		}
		else if (e.Item == miEdit)
		{
			if (CurrentWatch != null)
			{
				// Index 2 is the Value column, which is still at that position after the removals
				// in the constructor.
				gridView.FocusedColumn = gridView.Columns[2];
				gridView.ShowEditor();
			}
		}
		else if (e.Item == miAdd)
		{
			if (gridView.SelectedRowsCount > 0)
			{
				int[] selection = gridView.GetSelectedRows();
				for (int i = 0; i < selection.Length; i++)
				{
					DataRow row = gridView.GetDataRow(selection[i]);
					// Each selected row is duplicated as a new Watch with the same expression and
					// value. The new row is flagged as added and not marked red.
					if (row[WatchObject] != null)
					{
						Watch w = new Watch(row[Expression].ToString());
						w.Value = row[Value].ToString();
						dtWatches.Rows.Add(new object[] {row[Name], row[Expression], row[Value], w, false, true});
						watchManager.Add(w);
					}
				}
			}
		}
	}

    #region contextMenu_Popup

    /// <summary>
    /// Copy and Paste availability is recomputed each time the menu opens, because it depends on
    /// focus and on the clipboard.
    /// </summary>
    private void contextMenu_Popup(object sender, EventArgs e)
	{
		miCopy.Enabled = CanCopy;
		miPaste.Enabled = CanPaste;
	}

    #endregion

    #region DebuggerEventHandlers

    #region debugger_DebugStarted

    private void debugger_DebugStarted(object sender, EventArgs e)
	{
		gridControl.Enabled = true;
	}

    #endregion

    #region debugger_DebugStopped

    private void debugger_DebugStopped(object sender, EventArgs e)
	{
		gridControl.Enabled = false;
	}

    #endregion

    #endregion

    #region gridControl_DragDrop

    /// <summary>
    /// Dropped data is parsed exactly like pasted clipboard data.
    /// </summary>
    private void gridControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
	{
		PasteWatches(e.Data);
	}

    #endregion

    #region gridControl_DragEnter

    /// <summary>
    /// Only string data is accepted, as a copy.
    /// </summary>
    private void gridControl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
	{
		e.Effect = e.Data.GetDataPresent(typeof(string))  ? DragDropEffects.Copy : DragDropEffects.None;
	}

    #endregion

    #region gridView_CellValueChanged

    /// <summary>
    /// Handles edits from the user only. Blank or over-long text typed into the new-item row
    /// removes that row; blank text on an existing watch deletes it, and over-long text restores
    /// its old state. A value edit may be cancelled by a manager listener through args.Cancel.
    /// </summary>
    private void gridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
	{
		if (!_modifyingRow)
		{
			string newExpression = e.Value.ToString();
		
			Watch w = null;
			DataRow dataRow = gridView.GetDataRow(e.RowHandle);
			// Commits the edit into the DataRow before the row is inspected.
			gridView.UpdateCurrentRow();

			if (e.Column == gridView.Columns[Expression])
			{
				// A DBNull Watch marks the new-item row; it is the last table row, which is why
				// RemoveAt uses Rows.Count - 1.
				if (dataRow[WatchObject] == DBNull.Value)
				{
					if (newExpression.Trim() == string.Empty)
					{
						dtWatches.Rows.RemoveAt(dtWatches.Rows.Count - 1);
						return;
					}
					else
					{
						if (!ValidateExpression(newExpression))
						{
							dtWatches.Rows.RemoveAt(dtWatches.Rows.Count - 1);
							return;
						}
						w = new Watch(newExpression);
						dataRow[WatchObject] = w;
						dataRow[Added] = true;
						watchManager.Add(w);
					}
				}
				else
				{
					w = (Watch)dataRow[WatchObject];

					if (newExpression.Trim() == string.Empty)
					{
						watchManager.Remove(w);
						gridView.DeleteRow(e.RowHandle);
						return;
					}

					if (!ValidateExpression(newExpression))
					{
						RestoreOldValue(dataRow, e.RowHandle, w);
						return;
					}

					w.Expression = newExpression;
					// Passing this as sender makes watchManager_WatchExpressionChanged skip the
					// event, and clearing the red flag stops the old value from being highlighted.
					watchManager.OnWatchExpressionChanged(this, new WatchEventArgs(w));
					dataRow[Correct] = false;
				}
			}
			else if (e.Column == gridView.Columns[Value])
			{
				w = (Watch)dataRow[WatchObject];
				if (w.Value != e.Value.ToString())
				{
					string oldValue = w.Value;

					w.Value = e.Value.ToString();
					WatchEventArgs args = new WatchEventArgs(w);
					watchManager.OnWatchValueChanged(this, args);

					// The old text is restored on both the Watch and the row.
					if (args.Cancel)
					{
						w.Value = oldValue;
						RestoreOldValue(dataRow, e.RowHandle, w);						
					}
				}
			}
		}
	}

	#endregion

	#region watchManager_WatchValueChanged

	/// <summary>
	/// Rows are matched by Watch reference. The red flag is set only when the watch is correct, was
	/// not just added, its new value differs from the shown text, and the row did not show
	/// imageEmpty. Example: a row showing "5" that receives "6" turns red, and a later update that
	/// is still "6" clears the flag.
	/// </summary>
	private void watchManager_WatchValueChanged(object sender, WatchEventArgs e)
	{
		foreach (DataRow r in dtWatches.Rows)
		{
			if (r[WatchObject] == e.Watch)
			{
				r[Correct] = e.Watch.IsCorrect && !(bool)r[Added] &&
					e.Watch.Value != r[Value].ToString() && r[Name] != imageEmpty;
				r[Value] = e.Watch.Value;
				r[Name] = e.Watch.IsCorrect ? imageRed : imageEmpty;
				// Clearing Added lets the next change of this watch be highlighted.
				r[Added] = false;					
			}
		}
		gridView.RefreshData();
	}

	#endregion

	#region watchManager_WatchExpressionChanged

	/// <summary>
	/// Adds a row for a watch that has none; the new row is marked Added so its first value update
	/// is not shown in red, and it becomes the only selected row.
	/// </summary>
	private void watchManager_WatchExpressionChanged(object sender, WatchEventArgs e)
	{
		// skip changes made by this control
		if (sender != this)
		{
			foreach (DataRow r in dtWatches.Rows)
			{
				if (r[WatchObject] == e.Watch)
				{
					return;
				}
			}
			DataRow dataRow = dtWatches.NewRow();
			dataRow[WatchObject] = e.Watch;
			dataRow[Expression] = e.Watch.Expression;
			dataRow[Added] = true;
			dataRow[Value] = e.Watch.Value;
			dataRow[Name] = e.Watch.IsCorrect ? imageRed : imageEmpty;
			dtWatches.Rows.Add(dataRow);

			gridView.ClearSelection();
			gridView.SelectRow(gridView.GetRowHandle(dtWatches.Rows.Count-1));
		}
	}

	#endregion

	#region watchManager_Cleared

	/// <summary>
	/// Clearing the DataSet empties dtWatches, the only table it holds.
	/// </summary>
	private void watchManager_Cleared(object sender, EventArgs e)
	{
		watchDataSet.Clear();
		gridView.RefreshData();
	}

	#endregion

	#region gridView_RowCellStyle

	/// <summary>
	/// Negative handles such as the new-item row are left alone. Red text is skipped on
	/// selected-row backgrounds, and text on the focused-cell background is forced back to black.
	/// </summary>
	private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
	{
		if (e.RowHandle >= 0)
		{
			if (e.Column == gridView.Columns[Value])
			{
				DataRow dr = gridView.GetDataRow(e.RowHandle);
				if (dr != null && dr[Correct] != null && dr[Correct] != DBNull.Value && (bool)dr[Correct])
				{
					if (e.Appearance.BackColor != gridView.Appearance.SelectedRow.BackColor)
						e.Appearance.ForeColor = Color.Red;
				}
				else
				{
					if (e.Appearance.BackColor == gridView.Appearance.FocusedCell.BackColor)
						e.Appearance.ForeColor = Color.Black;						
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// The Expression column is always editable; the Value column is editable only for a focused
	/// watch that is correct.
	/// </summary>
	private void gridView_ShowingEditor(object sender, CancelEventArgs e)
	{
		e.Cancel = (CurrentWatch == null && gridView.FocusedColumn == gridView.Columns[Value]) ||
			CurrentWatch != null && !CurrentWatch.IsCorrect && gridView.FocusedColumn == gridView.Columns[Value];
	}

	#region gridView_KeyDown

	/// <summary>
	/// Delete removes the selected watches. Tab or Right on an incorrect watch sets _editing so
	/// focus moves past the Value column instead of bouncing back.
	/// </summary>
	private void gridView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Delete)
		{
			DeleteSelectedWatches();
		}
		else if ((e.KeyCode == Keys.Tab || e.KeyCode == Keys.Right) && CurrentWatch != null && !CurrentWatch.IsCorrect)
		{
			_editing = true;
		}
	}

	#endregion

	#region gridView_FocusedColumnChanged

	/// <summary>
	/// When the Value column gains focus without a correct watch, focus normally snaps back to
	/// Expression; if _editing is set, a Tab key-down message is sent to the grid's window so focus
	/// moves on, and the flag is reset.
	/// </summary>
	private void gridView_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
	{
		if (gridView.Columns.IndexOf(e.FocusedColumn) == Value)
		{
			if (CurrentWatch == null || !CurrentWatch.IsCorrect)
			{
				if (!_editing)
				{
					gridView.FocusedColumn = gridView.Columns[Expression];
				}
				else
				{
					UnsafeNativeMethods.SendMessage(gridControl.Handle, WM_KEYDOWN, (uint)Keys.Tab, 0);
					_editing = false;
				}
			}
		}
	}

	#endregion

	#region gridView_FocusedRowChanged

	/// <summary>
	/// Multi-selection is turned off while the focused row has no row object, such as the new-item
	/// row.
	/// </summary>
	private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
	{
		gridView.OptionsSelection.MultiSelect = (gridView.GetRow(e.FocusedRowHandle) != null);
	}

	#endregion

	#endregion
}
