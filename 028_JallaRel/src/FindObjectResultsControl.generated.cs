using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

/// <summary>
/// Tool window control that lists the results of an object search.
/// </summary>
internal class FindObjectResultsControl : ToolWindowControl, IFindObjectResultsControl
{
	#region Constants

	private const int MaxColumns = 4;

	#endregion Constants

	#region Win ControlGenerator generated code
	private System.ComponentModel.IContainer components;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private Bar bar1;
	private BarButtonItem btDrop;
	private BarButtonItem btGotoObject;
	private BarButtonItem btEdit;
	private BarButtonItem btClearAll;
	private BarButtonItem btSearchCancel;
	private PopupMenu contextMenu;
	private BarButtonItem miGotoObject;
	private BarButtonItem miEdit;
	private BarButtonItem miDrop;
	private BarButtonItem miClearAll;
	private System.Windows.Forms.ToolTip toolTip;
	private DataColumn columnImage;
	private DataColumn columnName;
	private DataColumn columnOwner;
	private DataColumn columnText;
	private DataColumn columnResult;
	private GridControl gridControl;
	private DataTable dataTable;
	private GridView viewGrid;
	private BarManager barManager;
	private BarAndDockingController barAndDockingController;
	ITextEditor teTextResults;
	ITextMarker objectMarker;
	IDataConnectionSupport connectionSupport;
	string searchMode;
	DisplayMode displayMode;
	IAsyncOperation findOperation;
	int resultCount;
	string lastOwner;
	int totalObjectCount;
	bool searchCanceled;
	NodeEventHandler nodeChangedHandler;

	#endregion Win ControlGenerator generated code

	#region Constructors

	#region Generated Code

	public FindObjectResultsControl()
	{
		int tr = Tracer.Enter("FindObjectResultsControl");

		// Designer parts must exist before the strings, style and text editor below are applied to
		// them.
		InitializeComponent();
		InitializeStrings();

		gridControl.Styles.AddReplace("memoWordWrap",
			new ViewStyleEx("memoWordWrap", "", WinUtils.FontTahoma, "", StyleOptions.UseWordWrap, true, true, false,
			HorzAlignment.Default, VertAlignment.Default,
			null,
			SystemColors.Window,
			SystemColors.WindowText,
			Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Horizontal));

		CreateTextResultsControl();

		if (!ServiceManager.DesignMode)
		{
			VisualStyle vs = ServiceManager.Windows.Style;
			barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(vs);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			if (vs == VisualStyle.Office2000)
			{
				viewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			}
			else if (vs == VisualStyle.Flat)
			{
				viewGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
				gridControl.Dock = DockStyle.Fill;
			}

			MiscUtils.SetToolWindowControlLayout(this, gridControl);
			MiscUtils.SetToolWindowControlLayout(this, (Control)teTextResults);
			((Control)teTextResults).Dock = DockStyle.Fill;

			SetDisplayStyle();
		}

		// The context menu and its items use the shared bar manager from the globals, not this
		// control's own barManager; miClearAll is given only an image.
		BarManager bm = (BarManager)JallaRel.DbTools.ServiceManager.Globals[ConfigRes.BarManager];

		this.contextMenu.Manager = bm;

		miGotoObject.Manager = bm;
		// VsImage (the image ids of these buttons and menu items) stands nowhere.
#if VS_IMAGES
		miGotoObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.GotoSource);
#endif

		miEdit.Manager = bm;
#if VS_IMAGES
		miEdit.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.Edit);
#endif

		miDrop.Manager = bm;
#if VS_IMAGES
		miDrop.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.Drop);
#endif

#if VS_IMAGES
		miClearAll.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.ClearAllResults);
#endif

		this.contextMenu.AddItem(this.miEdit);
		this.contextMenu.AddItem(this.miGotoObject);
		this.contextMenu.AddItem(this.miDrop);
		BarItemLink blink = this.contextMenu.AddItem(this.miClearAll);
		blink.BeginGroup = true;

		barManager.Images = ServiceManager.ImageRepository.Images;

#if VS_IMAGES
		btDrop.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.Drop);
		btGotoObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.GotoSource);
		btEdit.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.Edit);
		btClearAll.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.ClearAllResults);
		btSearchCancel.ImageIndex = ServiceManager.ImageRepository.GetImageIndex((int)VsImage.CancelSearch);
#endif

		ServiceManager.AsyncOperationService.OperationRegistered +=
			new AsyncOperationEventHandler(OnOperationRegistered);				
		ServiceManager.AsyncOperationService.OperationUnregistered +=
			new AsyncOperationEventHandler(OnOperationUnregistered);
		ServiceManager.Connections.NodeDeleted += new NodeEventHandler(OnConnectionsNodeDeleted);
		this.nodeChangedHandler += new NodeEventHandler(OnNodeChanged);

		Tracer.Leave(tr);

		this.HelpKeyword = CommonHelpKeywords.FindObjectResults;
	}

	#endregion Generated Code

	public IDataConnectionSupport ConnectionSupport
	{
		get
		{
			return this.connectionSupport;
		}
		// Moves the node-changed subscription from the old connection's hierarchy to the new one,
		// so only the current connection triggers UpdateActions.
		set
		{
			if (value != this.connectionSupport)
			{
				if (this.connectionSupport != null)
				{
					this.connectionSupport.DataConnection.ParentHierarchy.NodeChanged -= 
						this.nodeChangedHandler;
				}

				this.connectionSupport = value;

				if (this.connectionSupport != null)
				{
					this.connectionSupport.DataConnection.ParentHierarchy.NodeChanged +=
						this.nodeChangedHandler;
				}
			}
		}
	}
	#endregion Constructors

	#region Editing

	private void Edit()
	{
		if (DisplayMode == DisplayMode.TextView)
		{
			CreateMarker();
		}
		IFindObjectResult findResult = GetSelectedFindResult();
		if (findResult == null)
			return;

		findResult.Edit();
	}

	#endregion Editing

	#region Navigating

	private void GotoObject()
	{
		IFindObjectResult findResult = GetSelectedFindResult();
		if (findResult != null)
		{
			findResult.Navigate();
		}
	}

	#endregion Navigating

	#region Dropping

	private void btDrop_ItemClick(object sender, ItemClickEventArgs e)
	{
		// Shares the lock taken by AddResult so a drop and an incoming result do not change
		// dataTable at the same time.
		lock (this)
		{
			IFindObjectResult findResult = GetSelectedFindResult();
			if (findResult == null)
				return;

			try
			{
				if (findResult.Drop())
				{					
					// The grid row removed is the focused one, which is the row
					// GetSelectedFindResult read in grid mode.
					viewGrid.GetDataRow(viewGrid.FocusedRowHandle).Delete();
					dataTable.AcceptChanges();
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}
	}

	private void viewGrid_DoubleClick(object sender, EventArgs e)
	{
		if (viewGrid.SelectedRowsCount == 1)
		{
			DoDefaultAction();
		}
	}

	private void viewGrid_KeyDown(object sender, KeyEventArgs e)
	{
		if (viewGrid.SelectedRowsCount == 1)
		{
			if (e.KeyCode == Keys.Return)
			{
				DoDefaultAction();
				// Re-activates the results window after the action, which can move focus to
				// another window.
				ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId).Activate();
			}
			else if (e.KeyCode == Keys.Delete && btDrop.Enabled)
			{
				btDrop_ItemClick(null, null);
				ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId).Activate();
			}
		}
	}
	#endregion Dropping

	#region Popup menu

	private void viewGrid_MouseUp(object sender, MouseEventArgs e)
	{
		// The hit test uses the current cursor position, not the event coordinates.
		GridHitInfo info = viewGrid.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));

		if (e.Button == MouseButtons.Right)
		{
			if (info.InRow || info.HitTest == GridHitTest.EmptyRow)
			{
				contextMenu.ShowPopup(Control.MousePosition);
			}
		}
	}

	/// <summary>
	/// Menu items mirror the toolbar buttons, so UpdateActions only has to maintain the buttons.
	/// </summary>
	private void popupMenu_Popup(object sender, EventArgs e)
	{
		miGotoObject.Enabled = this.btGotoObject.Enabled;
		miEdit.Enabled = this.btEdit.Enabled;
		miDrop.Enabled = this.btDrop.Enabled;
		miClearAll.Enabled = this.btClearAll.Enabled;
	}

	private void miGotoObject_Click(object sender, ItemClickEventArgs e)
	{
		if (DisplayMode == DisplayMode.TextView)
		{
			CreateMarker();
		}
		GotoObject();
	}

	private void miEdit_Click(object sender, ItemClickEventArgs e)
	{
		if (DisplayMode == DisplayMode.TextView)
		{
			CreateMarker();
		}
		Edit();
	}

	private void miDrop_Click(object sender, ItemClickEventArgs e)
	{
		btDrop_ItemClick(null, null);
	}

	private void miClearAll_Click(object sender, ItemClickEventArgs e)
	{
		btClearAll_ItemClick(null, null);
	}
	
	#endregion Popup menu

	#region ToolWindowControl members

	/// <summary>
	/// Cancels a running find so it does not report results into a disposed control.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			ServiceManager.AsyncOperationService.OperationRegistered -=
				new AsyncOperationEventHandler(OnOperationRegistered);
			ServiceManager.AsyncOperationService.OperationUnregistered -=
				new AsyncOperationEventHandler(OnOperationUnregistered);
			ServiceManager.Connections.NodeDeleted -= new NodeEventHandler(OnConnectionsNodeDeleted);
			this.ConnectionSupport = null;
			if (this.findOperation != null)
			{
				this.findOperation.Cancel();
			}
			if (this.barManager != null)
			{
				this.barManager.Dispose();
				this.barManager = null;
			}
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#endregion ToolWindowControl members

	#region IFindObjectResultsControl members

	/// <summary>
	/// Returns null for an index at or past the end. A negative index is not checked and goes to
	/// the row collection.
	/// </summary>
	public IFindObjectResult this[int index]
	{
		get
		{
			if (index < ResultCount)
			{
				return this.dataTable.Rows[index][columnResult] as IFindObjectResult;
			}

			return null;
		}
	}

	public int ResultCount
	{
		get
		{
			return this.dataTable.Rows.Count;
		}
	}

	string dataMask = string.Empty;
	string dataMaskConverted = string.Empty;

	public string DataMask
	{
		get
		{
			return this.dataMask;
		}
		set
		{
			this.dataMask = value;
		}

	}
	public string DataMaskConverted
	{
		get
		{
			return this.dataMaskConverted;
		}
		set
		{
			this.dataMaskConverted = value;
		}
	}
	string objectMask = string.Empty;


	public string ObjectMask
	{
		get
		{
			return this.objectMask;
		}
		set
		{
			this.objectMask = value;
		}
	}
	public DisplayMode DisplayMode
	{
		get
		{
			return this.displayMode;
		}
		set
		{
			if (this.displayMode != value)
			{
				this.displayMode = value;
				if (this.displayMode == DisplayMode.GridView)
				{
					SetDisplayStyle();
					this.gridControl.Visible = true;
					((Control)this.teTextResults).Visible = false;
				}
				else
				{
					((Control)this.teTextResults).Visible = true;
					this.gridControl.Visible = false;
					// Leaving grid mode drops the columns and data source; SetDisplayStyle
					// rebuilds them when grid mode returns.
					this.viewGrid.Columns.Clear();
					this.gridControl.DataSource = null;
				}
			}
		}
	}

	private int Count
	{
		get
		{
			return this.dataTable.Rows.Count;
		}
	}

	public string SearchMode
	{
		get
		{
			return searchMode;
		}
		set
		{
			if (searchMode != value)
			{
				searchMode = value;
				SetDisplayStyle();
			}
		}
	}

	/// <summary>
	/// Called once per match while the search runs. The row is kept in the table in both modes,
	/// since text-mode selection also reads the result from dataTable by position.
	/// Application.DoEvents lets the window repaint between results, which also lets other UI
	/// events run in the middle of the search.
	/// </summary>
	public void AddResult(IFindObjectResult findResult)
	{
		lock (this)
		{
			DataRow row = dataTable.NewRow();
			Bitmap bmpImage = (Bitmap)ServiceManager.ImageRepository.GetImage(findResult.ImageIndex);

			string owner = findResult.Owner;
			if (findResult.OwnerObject != null && findResult.OwnerObject != string.Empty)
			{
				owner += "." + findResult.OwnerObject;
			}

			// The value order must match the column order added in InitializeComponent: image,
			// owner, name, text, result.
			row.ItemArray = new object[] {
				bmpImage, owner, findResult.Name, findResult.MatchData, findResult};

			// A location of -1 or empty match data means a name-only match, so no line number or
			// matched text is shown.
			if (findResult.Location == -1 || findResult.MatchData == string.Empty)
			{
				if (this.DisplayMode == DisplayMode.TextView)
				{
					string text = string.Format("{0} {1}.{2}",
						findResult.ObjectType, owner, findResult.Name);

					AppendText(text);
				}
			}
			else
			{
				if (this.DisplayMode == DisplayMode.TextView)
				{
					// Location is zero-based and shown one-based: location 4 prints as "(5)".
					string text = string.Format("{0} {1}.{2}({3}):{4}",
						findResult.ObjectType, owner, findResult.Name,
						(findResult.Location + 1).ToString(),
						findResult.MatchData);

					AppendText(text);
				}
			}
			resultCount++;
			// Consecutive results with the same owner and name count as one object, so
			// totalObjectCount counts matching objects, not matches. It relies on matches of one
			// object arriving together.
			string newOwner = owner + "." + findResult.Name;
			if (lastOwner != newOwner)
			{
				totalObjectCount++;
				lastOwner = newOwner;
			}

			dataTable.Rows.Add(row);
			dataTable.AcceptChanges();
			Application.DoEvents();
		}
	}

	public void Clear()
	{
		this.dataTable.Clear();
		this.teTextResults.Text = "";
		this.btClearAll.Enabled = false;
		this.btDrop.Enabled = false;
		this.btEdit.Enabled = false;
		this.btGotoObject.Enabled = false;
		if (Window != null)
		{
			Window.FullCaption = ButtonCaptions.FindObjectResults;
		}
	}
	#endregion IFindObjectResultsControl members

	#region Private methods

	private void CreateTextResultsControl()
	{
		Control editor = ServiceManager.TextEditors.CreateEditor("InplaceTextEditor") as Control;
		editor.Dock = System.Windows.Forms.DockStyle.Fill;
		editor.Font = WinUtils.FontCourier;
		editor.Name = "edTextResults";
		editor.TabIndex = 0;
		editor.Visible = false;

		teTextResults = editor as ITextEditor;
		teTextResults.PopupMenu = null;

		teTextResults.ReadOnly = true;
		teTextResults.CaretPosChanged +=
			new TextCaretEventHandler(teTextResults_CaretPosChanged);
		teTextResults.KeyDown += teTextResults_KeyDown;
		teTextResults.KeyUp += teTextResults_KeyUp;
		teTextResults.MouseAction += teTextResults_MouseAction;

		SuspendLayout();
		Controls.Add(editor);
		ResumeLayout(false);
	}

	/// <summary>
	/// Only acts in grid mode. Rebuilds the columns from dataTable, then hides the result column
	/// (index 4) and, for object-name searches or no mode, the text column (index 3). The removals
	/// run from the highest index down so the earlier indexes stay valid.
	/// </summary>
	private void SetDisplayStyle()
	{
		if (DisplayMode == DisplayMode.GridView)
		{
			gridControl.DataSource = dataTable;
			viewGrid.PopulateColumns(this.dataTable);

			// icon
			viewGrid.Columns[0].Width = 16;
			// Object
			viewGrid.Columns[1].Width = 150;
			// Name
			viewGrid.Columns[2].Width = 150;
			// Text
			viewGrid.Columns[3].Width = 320;

			viewGrid.Columns[0].OptionsColumn.AllowSize = false;
			viewGrid.Columns[0].OptionsColumn.FixedWidth = true;
			viewGrid.Columns[0].OptionsFilter.AllowFilter = false;

			// Result
			viewGrid.Columns.RemoveAt(4);

			// A null search mode is treated like an object-name search.
			if (searchMode == null || searchMode == ButtonCaptions.DdlObject)
			{
				// Text
				viewGrid.Columns.RemoveAt(3);
			}

			RepositoryItemPictureEdit img = new RepositoryItemPictureEdit();

			viewGrid.Columns[0].Caption = "";
			viewGrid.Columns[0].ColumnEdit = img;
			img.CustomHeight = 16;
			img.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
			viewGrid.Columns[1].OptionsColumn.AllowSort = DefaultBoolean.True;
		}
	}

	private void btGotoObject_ItemClick(object sender, ItemClickEventArgs e)
	{
		if (DisplayMode == DisplayMode.TextView)
		{
			CreateMarker();
		}
		GotoObject();
	}

	private void btEdit_ItemClick(object sender, ItemClickEventArgs e)
	{
		Edit();
	}

	private void btClearAll_ItemClick(object sender, ItemClickEventArgs e)
	{
		Clear();
	}

	private void btSearchCancel_ItemClick(object sender, ItemClickEventArgs e)
	{
		IAsyncOperation operation = ServiceManager.AsyncOperationService[
			ConfigRes.FindObjectOperationName];
		if (operation != null)
		{
			operation.Cancel();
		}
	}

	/// <summary>
	/// Reacts only to the find operation. It resets the counters for the new run and, in text mode,
	/// writes the header line that GetMarkerPosition skips.
	/// </summary>
	private void OnOperationRegistered(object sender, AsyncOperationEventArgs e)
	{
		if (e.AsyncOperation.Name == ConfigRes.FindObjectOperationName)
		{
			this.findOperation = e.AsyncOperation;
			resultCount = 0;
			searchCanceled = false;
			lastOwner ="";
			totalObjectCount = 0;

			btSearchCancel.Enabled = true;
			btClearAll.Enabled = false;
			string text = "";

			if (this.DisplayMode == DisplayMode.TextView)
			{
				text = String.Format(ButtonCaptions.FindObjectResultsObjectMask, ObjectMask);

				// The data part of the header is shown only when the mask holds something besides
				// '*' characters.
				if (this.DataMask.Trim('*') != string.Empty)
				{
					if (SearchMode == ButtonCaptions.DdlContains)
					{
						text += " " + String.Format(ButtonCaptions.FindObjectResultsDataMask, this.DataMask);
					}
					else if (SearchMode == ButtonCaptions.DdlData)
					{
						text += " " + String.Format(ButtonCaptions.FindObjectResultsData, this.DataMask);
					}
				}

				AppendText(text);
			}

			if (Window != null)
			{
				Window.FullCaption = ButtonCaptions.FindObjectResults;
			}
		}
	}

	/// <summary>
	/// Writes the count footer and, if cancellation was requested, a canceled line;
	/// GetMarkerPosition subtracts both. The caret then moves to line 1, the first result.
	/// </summary>
	private void OnOperationUnregistered(object sender, AsyncOperationEventArgs e)
	{
		if (e.AsyncOperation.Name == ConfigRes.FindObjectOperationName)
		{
			btSearchCancel.Enabled = false;
			if (this.Count > 0)
			{					
				this.btClearAll.Enabled = true;
			}
			if (this.DisplayMode == DisplayMode.TextView)
			{
				string text = "";
				text = string.Format(ButtonCaptions.FindObjectResultsCount, resultCount.ToString());

				if (SearchMode == ButtonCaptions.DdlContains ||
					(SearchMode == ButtonCaptions.DdlData && this.DataMask.Trim('*') != string.Empty))
				{
					text += "   " + String.Format(ButtonCaptions.FindObjectResultsMatchingCount,
						this.totalObjectCount.ToString());
				}
				AppendText(text);
				if (e.AsyncOperation.CancelRequested)
				{
					AppendText(ButtonCaptions.FindObjectResultsCanceled);
					this.searchCanceled = true;
				}
			}
			this.findOperation = null;
			
			if (this.DisplayMode == DisplayMode.TextView && this.ResultCount > 0)
			{
				this.teTextResults.CaretPosition = new Point(0, 1);
			}
			
			if (Window != null)
			{
				Window.FullCaption = string.Format(ButtonCaptions.FindObjectResultsFullCaption, 
					SearchMode == ButtonCaptions.DdlObject ? ObjectMask : DataMask,
					resultCount.ToString());
			}
		}
	}

	private void viewGrid_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
	{
		UpdateActions();
	}

	private void teTextResults_CaretPosChanged(object sender, TextCaretEventArgs e)
	{
		UpdateActions();

		ClearMarker();
	}

	void teTextResults_MouseAction(object sender, TextMouseEventArgs e)
	{
		if (e.DoubleClick)
		{
			e.Handled = DoDefaultAction();
		}

		if (e.Button == MouseButtons.Right && !e.MouseDown)
		{
			e.Handled = true;
			this.contextMenu.ShowPopup(new Point(e.X, e.Y));
		}
	}

	private void OnNodeChanged(object sender, NodeEventArgs e)
	{
		if (connectionSupport != null && e.Node.NodeObject == connectionSupport.DataConnection)
		{
			UpdateActions();
		}
	}

	private void teTextResults_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.Handled = DoDefaultAction();
		}
	}

	void teTextResults_KeyUp(object sender, KeyEventArgs e)
	{
	}

	private void viewGrid_KeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Apps)
		{
			contextMenu.ShowPopup(gridControl.PointToScreen(new Point(0, 0)));
		}
	}

	private void viewGrid_MouseMove(object sender, MouseEventArgs e)
	{
		DataRow row = null;
		string text = string.Empty;
		GridHitInfo info = viewGrid.CalcHitInfo(gridControl.PointToClient(Control.MousePosition));

		if (info.InRow)
		{
			row = viewGrid.GetDataRow(info.RowHandle);
		}

		if (row != null)
		{
			text = GetRowFullText(row);
		}

		if (text != toolTip.GetToolTip(gridControl))
		{
			toolTip.RemoveAll();
			toolTip.SetToolTip(gridControl, text);
		}
	}

	private string GetRowFullText(DataRow row)
	{
		string text = GlossaryRes.Object + " : {0}"
			+ System.Environment.NewLine + GlossaryRes.Type + " : {1}";
		IFindObjectResult result = (IFindObjectResult)row[columnResult];
		return string.Format(text, result.Name, result.ObjectType);
	}

	/// <summary>
	/// When the connection in use is deleted, it is released and the actions are disabled.
	/// </summary>
	private void OnConnectionsNodeDeleted(object sender, NodeEventArgs e)
	{
		if (connectionSupport != null && this.ConnectionSupport.DataConnection == e.Node)
		{
			this.ConnectionSupport = null;
			UpdateActions();
		}
	}

	/// <summary>
	/// The actions need both a selected result and a connection. Go-to is allowed for the current
	/// database's owner, for connections with a schema type, or for objects of type "Udf". Drop is
	/// only offered in grid mode, not for data searches, and not for results that have an owner
	/// object.
	/// </summary>
	private void UpdateActions()
	{
		IFindObjectResult findResult = GetSelectedFindResult();

		string owner = string.Empty;
		bool enabled = findResult != null && connectionSupport != null;
		if (enabled)
		{
			owner = findResult.Owner;
		}

		btGotoObject.Enabled = enabled &&
			(owner == connectionSupport.Database ||
			connectionSupport.SchemaType != JallaRel.DbTools.SchemaType.None ||
			findResult.ObjectType == "Udf");
		btDrop.Enabled = enabled && this.SearchMode != ButtonCaptions.DdlData
			&& this.DisplayMode == DisplayMode.GridView && MiscUtils.IsEmpty(findResult.OwnerObject);
		btEdit.Enabled = enabled;
	}

	/// <summary>
	/// Maps the caret line to a row index in dataTable, or -1. Line 0 holds the search header
	/// written when the search starts, so line N maps to row N-1. One footer line is subtracted
	/// once the search has finished (count line) and another when it was canceled, and the final
	/// empty line never maps. Example: 3 results, finished search: lines are header, 3 results,
	/// count, empty = 6; count becomes 5 and rows 1..3 map to 0..2, while row 4 (the count line)
	/// returns -1.
	/// </summary>
	private int GetMarkerPosition()
	{
		int row = teTextResults.CaretPosition.Y;
		int count = teTextResults.GetProperty(TextEditorProperty.LinesCount);
		if (row == 0)
		{
			// First line is used for the search header
			return -1;
		}

		if (searchCanceled)
		{
			count--;
		}
		// The cancel button is disabled exactly when no find operation is registered, so this
		// stands for "the count footer has been written".
		if (!btSearchCancel.Enabled)
		{
			count--;
		}
		if (row < count - 1)
		{
			// Last row is empty
			return row - 1;
		}
		return -1;
	}

	private IFindObjectResult GetSelectedFindResult()
	{
		DataRow row = null;

		if (DisplayMode == DisplayMode.TextView)
		{
			// In text mode the selected result is found from the caret line, not from a grid
			// focus; an index outside the table yields no selection.
			int position = GetMarkerPosition();
			if (position > -1 && position < this.dataTable.Rows.Count)
			{
				row = this.dataTable.Rows[position];
			}
		}
		else
		{
			if (this.viewGrid.FocusedRowHandle != GridControl.InvalidRowHandle
				&& this.viewGrid.SelectedRowsCount == 1)
			{
				row = this.viewGrid.GetDataRow(this.viewGrid.FocusedRowHandle);
			}
		}
		if (row != null)
		{
			return row[columnResult] as IFindObjectResult;
		}
		return null;
	}

	/// <summary>
	/// Keeps auto-scroll: the caret follows new text only if it already sat on the last line, so a
	/// user reading earlier lines is not moved.
	/// </summary>
	private void AppendText(string text)
	{
		bool caretAtEnd = teTextResults.CaretPosition.Y == teTextResults.GetProperty(TextEditorProperty.LinesCount) - 1;

		teTextResults.Append(text + System.Environment.NewLine);
		if (caretAtEnd)
		{
			teTextResults.CaretPosition = new Point(0, teTextResults.GetProperty(TextEditorProperty.LinesCount) - 1);
		}
	}

	/// <summary>
	/// Edit is preferred over go-to. Returns whether an action ran, so key and mouse handlers mark
	/// the event handled only then.
	/// </summary>
	private bool DoDefaultAction()
	{
		if (this.btEdit.Enabled)
		{
			CreateMarker();
			Edit();
			ClearMarker();
			return true;
		}
		else if (btGotoObject.Enabled)
		{
			CreateMarker();
			GotoObject();
			ClearMarker();
			return true;
		}
		return false;
	}

	private void ClearMarker()
	{
	}

	/// <summary>
	/// Moves the caret to the start of its line and replaces any earlier marker with a line marker
	/// there, so one line stays highlighted at a time.
	/// </summary>
	private void CreateMarker()
	{
		Rectangle rect = new Rectangle(0, teTextResults.CaretPosition.Y, 0, 0);
		teTextResults.CaretPosition = rect.Location;
		if (objectMarker != null)
		{
			objectMarker.Delete();
		}
		objectMarker = teTextResults.CreateTextMarker(
			TextMarkerType.SelectedLine, rect);
	}

	#endregion Private methods

	#region Init strings

	private void InitializeStrings()
	{
		// Actions
		miEdit.Caption = ShellRes.FindObjectResults_MenuEdit;
		miGotoObject.Caption = ShellRes.FindObjectResults_MenuGoToObject;
		miDrop.Caption = ShellRes.FindObjectResults_MenuDrop;

		// GridControl columns
		columnOwner.ColumnName = ShellRes.FindObjectResults_ColumnOwner;
		columnName.ColumnName = ShellRes.FindObjectResults_ColumnName;
		columnText.ColumnName = ShellRes.FindObjectResults_ColumnText;

		btDrop.Hint = ShellRes.FindObjectResults_BdDrop;
		btGotoObject.Hint = ShellRes.FindObjectResults_BtGotoObject;
		btEdit.Hint = ShellRes.FindObjectResults_BtEdit;
		btClearAll.Hint = ShellRes.FindObjectResults_BtClearAll;
		btSearchCancel.Hint = ShellRes.FindObjectResults_BtSearchCancel;

		miClearAll.Caption = ShellRes.FindObjectResults_MenuClearAll;
	}
	#endregion Init strings

	#region Win ControlGenerator generated code

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.gridControl = new DevExpress.XtraGrid.GridControl();
		this.dataTable = new System.Data.DataTable();
		this.columnImage = new System.Data.DataColumn();
		this.columnName = new System.Data.DataColumn();
		this.columnText = new System.Data.DataColumn();
		this.columnResult = new System.Data.DataColumn();
		this.columnOwner = new System.Data.DataColumn();
		this.viewGrid = new DevExpress.XtraGrid.Views.Grid.GridView();
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.bar1 = new DevExpress.XtraBars.Bar();
		this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		this.btDrop = new DevExpress.XtraBars.BarButtonItem();
		this.btEdit = new DevExpress.XtraBars.BarButtonItem();
		this.btGotoObject = new DevExpress.XtraBars.BarButtonItem();
		this.btClearAll = new DevExpress.XtraBars.BarButtonItem();
		this.btSearchCancel = new DevExpress.XtraBars.BarButtonItem();
		this.contextMenu = new DevExpress.XtraBars.PopupMenu();
		this.miGotoObject = new DevExpress.XtraBars.BarButtonItem();
		this.miClearAll = new DevExpress.XtraBars.BarButtonItem();
		this.miEdit = new DevExpress.XtraBars.BarButtonItem();
		this.miDrop = new DevExpress.XtraBars.BarButtonItem();
		this.toolTip = new System.Windows.Forms.ToolTip();
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.viewGrid)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
		this.SuspendLayout();
		// 
		// gridControl
		// 
		this.gridControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
		this.gridControl.MainView = this.viewGrid;
		this.gridControl.Name = "gridControl";
		this.gridControl.TabIndex = 0;
		this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.viewGrid_KeyDown);
		this.gridControl.DoubleClick += new System.EventHandler(this.viewGrid_DoubleClick);
		this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.viewGrid_MouseUp);
		this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.viewGrid_KeyUp);
		this.gridControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.viewGrid_MouseMove);
		// 
		// dataTable
		// 
        this.dataTable.Columns.AddRange(new System.Data.DataColumn[] {
        this.columnImage,
        this.columnOwner,
        this.columnName,
        this.columnText,
        this.columnResult});
		this.columnImage.ColumnName = "";
		this.columnImage.DataType = typeof(object);
		this.columnResult.DataType = typeof(object);
		// 
		// viewGrid
		// 
		this.viewGrid.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
		this.viewGrid.GridControl = this.gridControl;
		this.viewGrid.Name = "gridView";
		this.viewGrid.OptionsBehavior.Editable = false;
		this.viewGrid.OptionsCustomization.AllowFilter = true;
		this.viewGrid.OptionsCustomization.AllowGroup = false;
		this.viewGrid.OptionsCustomization.AllowColumnMoving = false;
		this.viewGrid.OptionsMenu.EnableColumnMenu = false;
		this.viewGrid.OptionsMenu.EnableFooterMenu = false;
		this.viewGrid.OptionsMenu.EnableGroupPanelMenu = false;
		this.viewGrid.OptionsSelection.EnableAppearanceFocusedCell = false;
		this.viewGrid.OptionsView.RowAutoHeight = true;
		this.viewGrid.OptionsView.ShowGroupPanel = false;
		this.viewGrid.OptionsView.ShowIndicator = false;
		this.viewGrid.OptionsHint.ShowCellHints = true;
		this.viewGrid.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.viewGrid_FocusedRowChanged);
		// 
		// barManager
		// 
		this.barManager.AllowQuickCustomization = false;
		this.barManager.AllowCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
		this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this.bar1});
		this.barManager.Controller = this.barAndDockingController;
		this.barManager.DockControls.Add(this.barDockControlTop);
		this.barManager.DockControls.Add(this.barDockControlBottom);
		this.barManager.DockControls.Add(this.barDockControlLeft);
		this.barManager.DockControls.Add(this.barDockControlRight);
		this.barManager.Form = this;
		this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.btGotoObject,
        this.btEdit,
        this.btDrop,
        this.btClearAll,
        this.btSearchCancel});
		this.barManager.MaxItemId = 2;
		this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
		// 
		// bar1
		// 
		this.bar1.BarName = "toolBar";
		this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.bar1.DockCol = 0;
		this.bar1.DockRow = 0;
		this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.btGotoObject),
        new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
        new DevExpress.XtraBars.LinkPersistInfo(this.btDrop),
        new DevExpress.XtraBars.LinkPersistInfo(this.btClearAll, true),
        new DevExpress.XtraBars.LinkPersistInfo(this.btSearchCancel, true)});
		this.bar1.OptionsBar.AllowQuickCustomization = false;
		this.bar1.OptionsBar.DisableClose = true;
		this.bar1.OptionsBar.DisableCustomization = true;
		this.bar1.OptionsBar.DrawDragBorder = false;
		this.bar1.OptionsBar.UseWholeRow = true;
		// 
		// barAndDockingController
		// 
		this.barAndDockingController.PaintStyleName = "Office2003";
		this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
		this.barAndDockingController.PropertiesBar.ScaleIcons = false;
		// 
		// btDrop
		// 
		this.btDrop.Enabled = false;
		this.btDrop.Name = "btDrop";
		this.btDrop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDrop_ItemClick);
		// 
		// btEdit
		// 
		this.btEdit.Enabled = false;
		this.btEdit.Name = "btEdit";
		this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
		// 
		// btGotoObject
		// 
		this.btGotoObject.Enabled = false;
		this.btGotoObject.Name = "btGotoObject";
		this.btGotoObject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btGotoObject_ItemClick);
		// 
		// btClearAll
		// 
		this.btClearAll.Enabled = false;
		this.btClearAll.Name = "btClearAll";
		this.btClearAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClearAll_ItemClick);
		// 
		// btSearchCancel
		// 
		this.btSearchCancel.Enabled = false;
		this.btSearchCancel.Name = "btSearchCancel";
		this.btSearchCancel.Enabled = false;
		this.btSearchCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSearchCancel_ItemClick);
		// 
		// contextMenu
		// 
		this.contextMenu.Manager = null;
		this.contextMenu.Name = "contextMenu";
		this.contextMenu.Popup += new System.EventHandler(this.popupMenu_Popup);
		// 
		// miClearAll
		// 
		this.miClearAll.Id = -1;
		this.miClearAll.Name = "miClearAll";
		this.miClearAll.Enabled = false;
		this.miClearAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miClearAll_Click);
		// 
		// miEdit
		// 
		this.miEdit.Id = -1;
		this.miEdit.Name = "miEdit";
		this.miEdit.Enabled = false;
		this.miEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miEdit_Click);
		// 
		// miDrop
		// 
		this.miDrop.Id = -1;
		this.miDrop.Name = "miDrop";
		this.miDrop.Enabled = false;
		this.miDrop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miDrop_Click);
		// 
		// miGotoObject
		// 
		this.miGotoObject.Id = -1;
		this.miGotoObject.Name = "miGotoObject";
		this.miGotoObject.Enabled = false;
		this.miGotoObject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGotoObject_Click);
		// 
		// FindObjectResultsControl
		// 
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Controls.Add(this.gridControl);
		this.Controls.Add(this.barDockControlLeft);
		this.Controls.Add(this.barDockControlRight);
		this.Controls.Add(this.barDockControlBottom);
		this.Controls.Add(this.barDockControlTop);
		this.Name = "FindObjectResultsControl";
		((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.viewGrid)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
		this.ResumeLayout(false);
	}


	public static Control CreateControl()
	{
		return new FindObjectResultsControl();
	}
	#endregion Win ControlGenerator generated code
}
