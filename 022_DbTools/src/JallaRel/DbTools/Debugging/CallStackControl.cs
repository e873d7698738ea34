/*
 * Shows the debugger's call stack in a tool-window grid, one row per stack frame, holding an icon,
 * the frame name, the debug engine name and the frame object itself in a hidden column. The
 * constructor builds the grid from tblItems, sets up columns, images and the context menu, fills
 * the table through UpdateCallStack and subscribes to breakpoint events so the top row's icon is
 * redrawn when breakpoints change. Double-click, Enter or the go-to menu item open the selected
 * frame's source, mark its row and highlight its statement; only double-click also raises
 * CurrentFrameChanged. Copy puts the focused frame's name on the clipboard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Debugging
{
	internal class CallStackControl : ToolWindowControl, IClipboardUser
	{
		/// <summary>
		/// These indexes must match the order in which InitializeComponent adds colIcon, colName,
		/// colLanguage and colItem to tblItems, since rows are filled by ItemArray position.
		/// </summary>
		private const int iIconIndex = 0;
		private const int iNameIndex = 1;
		private const int iLanguageIndex = 2;
		private const int iItemIndex = 3;

		private System.ComponentModel.IContainer components;
		private GridControl gridControl;
		private DataTable tblItems;
		private DataSet ds;
		private GridView gridView;
		private DataColumn colIcon;
		private DataColumn colName;
		private DataColumn colLanguage;
		private DataColumn colItem;
		private PopupMenu contextMenu;
		private BarButtonItem miGotoSource;
		private BarButtonItem miCopy;

		private Image imgDisabledBreakpoint;
		private Image imgBindingBreakpoint;
		private Image imgBreakpoint;
		private Image imgCurrentFrame;

		/// <summary>
		/// Raised by OnCurrentFrameChanged, which only the double-click handler calls.
		/// </summary>
		public StackFrameEventHandler CurrentFrameChanged;

		#region Construction / Destruction

		public CallStackControl()
		{
			InitializeComponent();
			InitializeText();

			HelpKeyword = CommonHelpKeywords.CallStackToolWindow;

			if (!ServiceManager.DesignMode)
			{
				VisualStyle style = ServiceManager.Windows.Style;

				// IDE style fills the control edge to edge without a border; VisualStudio style
				// leaves a 1-pixel margin on every side. Any other style keeps the designer
				// layout.
				if (style == VisualStyle.IDE)
				{
					gridView.BorderStyle = BorderStyles.NoBorder;

					gridControl.Top = 0;
					gridControl.Left = 0;
					gridControl.Width = this.Width;
					gridControl.Height = this.Height - gridControl.Top;
				}
				else if (style == VisualStyle.VisualStudio)
				{
					gridView.BorderStyle = BorderStyles.Default;

					gridControl.Top = 1;
					gridControl.Left = 1;
					gridControl.Width = this.Width - 2;
					gridControl.Height = this.Height - gridControl.Top - 1;
				}

				gridControl.DataSource = tblItems;
				// PopulateColumns makes one grid column per table column in the same order, so the
				// index constants match grid columns until the item column is removed.
				gridView.PopulateColumns(tblItems);

				// Copies the resource captions that InitializeText set on the data columns onto
				// the generated grid columns.
				gridView.Columns[iNameIndex].Caption = colName.Caption;
				gridView.Columns[iLanguageIndex].Caption = colLanguage.Caption;
			   
				// remove item column
				gridView.Columns.RemoveAt(iItemIndex);

				// After the item column is removed, grid columns 0 to 2 are icon, name and
				// language; the icon column is fixed at 16 pixels, matching the picture editor's
				// height.
				gridView.Columns[0].Width = 16;
				gridView.Columns[0].OptionsColumn.AllowSize = false;

				gridView.Columns[1].Width = 350;
				gridView.Columns[2].Width = 50;

				for (int index = 0; index < gridView.Columns.Count; index++)
				{
					gridView.Columns[index].OptionsFilter.AllowFilter = false;
					gridView.Columns[index].OptionsColumn.AllowFocus = false;
					gridView.Columns[index].OptionsColumn.AllowMove = false;
					gridView.Columns[index].OptionsColumn.AllowSort = DefaultBoolean.False;
				}

				RepositoryItemPictureEdit edit = new RepositoryItemPictureEdit();
				gridView.Columns[0].Caption = string.Empty;
				gridView.Columns[0].ColumnEdit = edit;

				edit.CustomHeight = 16;
				edit.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;

				// The breakpoint images are cloned because AddLocationBreakpoints draws the
				// current-frame arrow onto them, which leaves the repository's own images
				// untouched; imgCurrentFrame is only drawn from, so it is not cloned.
				imgDisabledBreakpoint = (Image)ServiceManager.ImageRepository.GetImage(ImageConsts.DisabledBreakpoint).Clone();
				imgBindingBreakpoint = (Image)ServiceManager.ImageRepository.GetImage(ImageConsts.UnboundBreakpoint).Clone();
				imgBreakpoint = (Image)ServiceManager.ImageRepository.GetImage(ImageConsts.Breakpoint).Clone();
				imgCurrentFrame = ServiceManager.ImageRepository.GetImage(ImageConsts.ExecutionPoint);
			}

			// create context menu
			BarManager manager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];

			// The popup menu and its items are attached to the shared BarManager from the globals
			// before the items are added to the menu.
			contextMenu.Manager = manager;
			miCopy.Manager = manager;
			miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageConsts.Copy);
		
			miGotoSource.Manager = manager;

			contextMenu.AddItem(miGotoSource);
			contextMenu.AddItem(miCopy);

			// Fills the grid at once, so a window opened during a break already shows the stack.
			UpdateCallStack();

			// Dispose removes these handlers with new delegates for the same method and target,
			// which delegate equality treats as the same handler.
			DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;

			((BreakpointManager)debugger.Breakpoints).BreakpointAdded += new BreakpointEventHandler(OnBreakpointChanged);
			((BreakpointManager)debugger.Breakpoints).BreakpointStatusChanged += new BreakpointEventHandler(OnBreakpointChanged);
			((BreakpointManager)debugger.Breakpoints).BreakpointDeleted += new BreakpointEventHandler(OnBreakpointChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;

				((BreakpointManager)debugger.Breakpoints).BreakpointAdded -= new BreakpointEventHandler(OnBreakpointChanged);
				((BreakpointManager)debugger.Breakpoints).BreakpointStatusChanged -= new BreakpointEventHandler(OnBreakpointChanged);
				((BreakpointManager)debugger.Breakpoints).BreakpointDeleted -= new BreakpointEventHandler(OnBreakpointChanged);

				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region IClipboardUser properties

		/// <summary>
		/// True only when the grid is the active control and its focused view has at least one row;
		/// contextMenu_Popup uses this to enable Copy.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				ColumnView view = null;

				if (ActiveControl == gridControl)
				{
					view = (ColumnView)gridControl.FocusedView;
				}

				return view != null && view.RowCount > 0;
			}
		}

		public bool CanCut
		{
			get
			{
				return false;
			}
		}

		public bool CanPaste
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region IClipboardUser methods

		/// <summary>
		/// Takes the name column of the focused row; any exception is written to Tracer and
		/// swallowed, so a failed copy leaves the clipboard as it was.
		/// </summary>
		public void Copy()
		{
			string text = "";
			try
			{
				ColumnView view = (ColumnView)gridControl.FocusedView;

				text = view.GetRowCellValue(view.FocusedRowHandle, view.Columns[iNameIndex]).ToString();

				Clipboard.SetDataObject(text, true);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public void Cut()
		{
		}

		public void Paste()
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns the frame object stored in the hidden item column of the focused row's DataRow,
		/// or null when no row is selected.
		/// </summary>
		public IStackFrame SelectedItem
		{
			get
			{
				if (gridView.SelectedRowsCount > 0)
				{
					return (IStackFrame)gridView.GetDataRow(gridView.FocusedRowHandle)[iItemIndex];
				}

				return null;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Rebuilds the table from debugger.CallStack: every frame gets a blank 1x1 bitmap, and the
		/// first frame gets the current-frame icon, overlaid with a breakpoint glyph when one sits
		/// on its line. When the debugger is not a DebuggerService the table is left as it was.
		/// </summary>
		public void UpdateCallStack()
		{
			DebuggerService debugger = ServiceManager.Debugger as DebuggerService;

			if (debugger == null)
			{
				return;
			}

			tblItems.Clear();

			
			Bitmap space = new Bitmap(1, 1);
			if (debugger.CallStack != null)
			{
				DataRow row;

				foreach (IStackFrame frame in debugger.CallStack)
				{
					row = tblItems.NewRow();
					row.ItemArray = new object[] {space, frame.Name, frame.DebugProgram.DebugEngine.Name, frame};

					if (frame == debugger.CallStack[0])
					{
						row[iIconIndex] = imgCurrentFrame;

						AddLocationBreakpoints(row);
					}

					// Appending at Rows.Count keeps the rows in call-stack order, so row 0 is
					// always the top frame.
					tblItems.Rows.InsertAt(row, tblItems.Rows.Count);
				}
			}

			ds.AcceptChanges();

			gridView.FocusedRowHandle = 0;
			// Focused-row highlighting is turned off for an empty stack; gridControl_MouseDown
			// turns it back on.
			gridView.OptionsSelection.EnableAppearanceFocusedRow = tblItems.Rows.Count > 0;
		}

		#endregion

		#region Private methods

		#region Designer generated code

		/// <summary>
		/// The table's column order set here fixes the meaning of the index constants.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridControl = new DevExpress.XtraGrid.GridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.tblItems = new System.Data.DataTable();
			this.colIcon = new System.Data.DataColumn();
			this.colName = new System.Data.DataColumn();
			this.colLanguage = new System.Data.DataColumn();
			this.colItem = new System.Data.DataColumn();
			this.ds = new System.Data.DataSet();
			this.contextMenu = new DevExpress.XtraBars.PopupMenu();
			this.miGotoSource = new DevExpress.XtraBars.BarButtonItem();
			this.miCopy = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tblItems)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ds)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
			this.SuspendLayout();
			//
			// gridControl
			//
			this.gridControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gridControl.EmbeddedNavigator.Name = "";
			this.gridControl.Location = new System.Drawing.Point(15, 18);
			this.gridControl.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.TabIndex = 0;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			 this.gridView});
			this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
			this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDown);
			this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
			//
			// gridView
			//
			this.gridView.FocusRectStyle = DrawFocusRectStyle.None;
			this.gridView.GridControl = this.gridControl;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.Editable = false;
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
			// tblItems
			//
			this.tblItems.Columns.AddRange(new System.Data.DataColumn[] {
			   this.colIcon,
			   this.colName,
			   this.colLanguage,
			   this.colItem});
			this.tblItems.TableName = "Errors";
			//
			// colIcon
			//
			this.colIcon.Caption = "";
			this.colIcon.DataType = typeof(object);
			//
			// colItem
			//
			this.colItem.DataType = typeof(object);
			//
			// ds
			//
			this.ds.DataSetName = "CallStackDataSet";
			this.ds.Tables.AddRange(new System.Data.DataTable[] {
			this.tblItems});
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
			this.Controls.Add(this.gridControl);
			this.Name = "CallStackControl";
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tblItems)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ds)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Must run before the constructor copies colName and colLanguage captions to the grid
		/// columns.
		/// </summary>
		private void InitializeText()
		{
			colName.Caption = ServicesRes.CallStackControl_colNameCaption;
			colLanguage.Caption = ServicesRes.CallStackControl_colLanguageCaption;

			miGotoSource.Caption = ServicesRes.CallStackControl_miGotoSourceCaption;
			miCopy.Caption = ServicesRes.CallStackControl_miCopyCaption;
		}


		/// <summary>
		/// Gives the row's frame a breakpoint icon with the current-frame arrow drawn on top when a
		/// breakpoint sits on the frame's statement line, otherwise the plain current-frame icon.
		/// The first matching breakpoint wins.
		/// </summary>
		private void AddLocationBreakpoints(DataRow row)
		{
			IStackFrame frame = row[iItemIndex] as IStackFrame;

			if (frame == null)
			{
				return;
			}

			Graphics gr;

			foreach (IBreakpoint breakpoint in ((DebuggerService)ServiceManager.Debugger).Breakpoints)
			{
				// Example: a breakpoint at Position.Y 42 in the same document as a frame whose
				// StatementRange.Y is 42 matches; the column is not compared.
				if (breakpoint.BreakpointRequest.Document == frame.DocumentContext.Document)
				{
					if (breakpoint.BreakpointRequest.Position.Y == frame.DocumentContext.StatementRange.Y)
					{
						Image image = null;
						// Disabled takes precedence over pending, so a disabled pending breakpoint
						// shows the disabled image.
						if (!breakpoint.Enabled)
						{
							image = this.imgDisabledBreakpoint;
						}
						else if (breakpoint.Status == BreakpointStatus.Pending)
						{
							image = this.imgBindingBreakpoint;
						}
						else
						{
							image = this.imgBreakpoint;
						}

						gr = Graphics.FromImage(image);
						gr.DrawImage(imgCurrentFrame, 0, 0);

						row[iIconIndex] = image;
						return;
					}
				}
			}

			row[iIconIndex] = imgCurrentFrame;
		}
		
		/// <summary>
		/// Opens or reuses the document for the selected frame, creates its window if needed and
		/// activates it, then marks the selected row and highlights the frame's statement range.
		/// </summary>
		private void DoGotoSource()
		{
			IDebugDocument doc = (IDebugDocument)ServiceManager.Documents.CreateDocument(
				SelectedItem.DocumentContext.Document, SelectedItem.DocumentContext.Provider, 
				ConfigRes.Text, false, null, null);

			if(doc == null)
			{
				return;
			}

			if(doc.Window == null)
			{
				ServiceManager.Windows.CreateDocumentWindow(doc);
			}

			doc.Window.Activate();


			
			Bitmap emptyImage = new Bitmap(1, 1);

			DataRow row = null;

			// Starts at 1 so the top row keeps its current-frame or breakpoint icon; every other
			// row gets the call-stack-point icon if selected, otherwise a blank.
			for (int index = 1; index < tblItems.Rows.Count; index++)
			{
				row = tblItems.Rows[index];

				if((IStackFrame)row[iItemIndex] != SelectedItem)
				{
					row[iIconIndex] = emptyImage;
					continue;
				}

				row[iIconIndex] = ServiceManager.ImageRepository.GetImage(ImageConsts.CallStackPoint);
			}

			DebuggerService debugger = (DebuggerService)ServiceManager.Debugger;

			// The top frame's statement is highlighted with the IPC marker; any other frame gets
			// the ActiveLine marker.
			if (SelectedItem.DocumentContext == ((IStackFrame)debugger.CallStack[0]).DocumentContext)
			{
				debugger.HighlightDocument(TextMarkerType.IPC, doc, SelectedItem.DocumentContext.StatementRange);
			}
			else
			{
				debugger.HighlightDocument(TextMarkerType.ActiveLine, doc, SelectedItem.DocumentContext.StatementRange);
			}
		}

		/// <summary>
		/// Acts only during a debug session in break mode with a row selected, and only when the
		/// cursor is over a row cell, so double-clicking headers or empty space does nothing.
		/// </summary>
		private void gridControl_DoubleClick(object sender, System.EventArgs e)
		{
			if (gridView.SelectedRowsCount < 1 || !ServiceManager.Debugger.HasDebugSession || !ServiceManager.Debugger.BreakMode)
			{
				return;
			}

			GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if (info.InRowCell)
			{
				DoGotoSource();
				OnCurrentFrameChanged();
			}
		}

		/// <summary>
		/// Enter goes to source without the break-mode check and without raising
		/// CurrentFrameChanged.
		/// </summary>
		private void gridControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (gridView.SelectedRowsCount > 0 && e.KeyCode == Keys.Return)
			{
				DoGotoSource();
			}
		}

		/// <summary>
		/// Restores the focused-row highlight that UpdateCallStack turns off for an empty table,
		/// once the user clicks on a row.
		/// </summary>
		private void gridControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if (info.RowHandle != GridControl.InvalidRowHandle)
			{
				gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
			}
		}

		private void gridControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if (e.Button == MouseButtons.Right)
			{
				// The menu also opens over the empty area below the rows, where Copy and go-to
				// stay disabled if nothing is selected.
				if (info.InRow || info.HitTest == GridHitTest.EmptyRow)
				{
					contextMenu.ShowPopup(Cursor.Position);
				}
			}
		}

		private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
		{
			Copy();
		}

		private void miGotoSource_ItemClick(object sender, ItemClickEventArgs e)
		{
			DoGotoSource();
		}

		/// <summary>
		/// Refreshes the items' enabled state each time the menu opens.
		/// </summary>
		private void contextMenu_Popup(object sender, EventArgs e)
		{
			miCopy.Enabled = CanCopy;
			miGotoSource.Enabled = gridView.SelectedRowsCount > 0;
		}

		/// <summary>
		/// Only the top row carries a breakpoint overlay, so only row 0 is redrawn.
		/// </summary>
		private void OnBreakpointChanged(object sender, BreakpointEventArgs e)
		{
			if (tblItems.Rows.Count > 0)
			{
				AddLocationBreakpoints(tblItems.Rows[0]);
			}
		}

		/// <summary>
		/// Sends the currently selected frame, which may be null if the selection was cleared.
		/// </summary>
		private void OnCurrentFrameChanged()
		{
			if (this.CurrentFrameChanged != null)
			{
				this.CurrentFrameChanged(this, new StackFrameEventArgs(SelectedItem));
			}
		}

		#endregion
	}
}
