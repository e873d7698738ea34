/*
 * Tool window that mirrors the shared error list service in a grid. The constructor copies in the
 * errors the service already holds and subscribes to its add, change and remove events, and each
 * event updates a six-column DataTable. The last, hidden column of that table holds the IError
 * itself, so rows are matched back to errors by reference. Column widths and the word-wrap choice
 * are read from the current user's registry at construction and written back when the control is
 * hidden or disposed. A context menu, double-click and Enter copy, clear or navigate to errors,
 * and navigation and clearing go through the service.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JallaRel.XGrid;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Interfaces;
using System.Text;

namespace JallaRel.DbTools
{
	[ToolboxItem(false)]
	internal class ErrorListControl : ToolWindowControl, IClipboardUser
	{
		/// <summary>
		/// Indices into the shared image repository, resolved once in the constructor and used by
		/// FillRow to pick each row's category icon.
		/// </summary>
		int imageError;
		int imageWarning;
		int imageHint;
		/// <summary>
		/// Registry value names under which SaveMemento writes the space-separated column widths
		/// and the word-wrap flag, and from which LoadMemento reads them back.
		/// </summary>
		string colualsize     = "Columns width";
		string wordwrap       = "Word Wrap";
	
		public ErrorListControl()
		{
			InitializeComponent();
			FillStrings();
            // Registers the appearance named memoWordWrap, which the description column's cells
            // refer to by name further down.
            gridControl.Styles.AddReplace("memoWordWrap", new DevExpress.Utils.ViewStyleEx("memoWordWrap", "",
                WinUtils.FontTahoma, "", DevExpress.Utils.StyleOptions.StyleEnabled, true, true, false, DevExpress.Utils.HorzAlignment.Default, 
                DevExpress.Utils.VertAlignment.Default, null, SystemColors.Window, SystemColors.WindowText, Color.Empty, 
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal));
			
			// Names the sixth data column, the one that holds the IError object; FillStrings names
			// only the first five.
			this.dataColumn6.ColumnName = "Error";
			HelpKeyword = CommonHelpKeywords.ErrorList;
			
            imageError = ServiceManager.ImageRepository.GetImageIndex(CommonImages.Error);
            imageWarning = ServiceManager.ImageRepository.GetImageIndex(CommonImages.Warning);
            imageHint = ServiceManager.ImageRepository.GetImageIndex(CommonImages.Hint);
	
			// Grid layout and column setup are skipped in design mode, so the designer shows the
			// bare grid.
			if(!ServiceManager.DesignMode)
			{
				// Style
				VisualStyle style = ServiceManager.Windows.Style;
				// IDE style fills the control edge to edge with no border, while Visual Studio
				// style leaves a one-pixel margin on every side; for example, a 200x100 control
				// gets a 198x98 grid placed at (1,1).
				if(style == VisualStyle.IDE)
				{
					gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
					gridControl.Top = 0;
					gridControl.Left = 0;
					gridControl.Width = Width;
					gridControl.Height = Height - gridControl.Top;
				}
				else if(style == VisualStyle.VisualStudio)
				{
					gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
					gridControl.Top = 1;
					gridControl.Left = 1;
					gridControl.Width = Width - 2;
					gridControl.Height = Height - gridControl.Top - 1;
				}
				
				// Datasource
				gridControl.DataSource = errorsTable;
			
				// PopulateColumns creates one grid column per table column, in table order: icon,
				// description, location, line, column, error object.
				gridView.PopulateColumns(errorsTable);
				
				// Drops the grid column bound to the IError object, so the object stays in the
				// table for lookups but is never shown; the indices 0 to 4 used below rely on this
				// order.
				gridView.Columns.RemoveAt(5);
				
				gridView.Columns[0].Width = 16;
				gridView.Columns[1].Width = 260;
				gridView.Columns[2].Width = 180;
				gridView.Columns[3].Width = 50;
				gridView.Columns[4].Width = 50;
				
				// The icon column keeps its 16-pixel width, and users cannot resize it.
				gridView.Columns[0].OptionsColumn.AllowSize = false;
				gridView.Columns[0].OptionsColumn.FixedWidth = true;
				
				// Cells never take focus and columns cannot be dragged to a new place, so code
				// that reaches a column by position, such as Columns[1], always finds the same
				// column.
				for(int i = 0; i < gridView.Columns.Count; i++)
				{
					gridView.Columns[i].OptionsColumn.AllowFocus = false;
					gridView.Columns[i].OptionsColumn.AllowMove = false;
				}
				
				// Icons
				DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit item = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
				// The icon column shows the Image stored in each row through a picture editor that
				// clips it to 16 pixels.
				gridView.Columns[0].Caption = "";
				gridView.Columns[0].ColumnEdit = item;
				item.CustomHeight = 16;
				item.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
				
				// Message
				memoWrapEditor = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
				// LinesCount 0 leaves the memo height to its text, so with RowAutoHeight a wrapped
				// description can make its row taller.
				memoWrapEditor.LinesCount = 0;
				noWrapEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
				
				// Both editors are registered with the grid, and the word-wrap menu item switches
				// the description column between them.
				gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {memoWrapEditor, noWrapEditor});
				gridView.Columns[1].ColumnEdit = memoWrapEditor;
				gridView.Columns[1].AppearanceCell.Name = "memoWordWrap";
			}
			
			// Manager for context menu
			contextMenu.Manager = manager;
			miCopy.Manager = manager;
			miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(CommonImages.Copy);
			miWordWrap.Manager = manager;
			miClear.Manager = manager;
			miGotoError.Manager = manager;
			// Menu order is Go to error, Copy, Word Wrap, Clear; the true argument starts a new
			// group before Copy and before Clear.
			contextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(miGotoError));
			contextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(miCopy, true));
			contextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(miWordWrap));
			contextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(miClear, true));
			
			// Memento
			LoadMemento();
			
			// subscribe error list events
			ErrorListService errorList = (ErrorListService)ServiceManager.ErrorList;
			errorList.ErrorAdded += new ErrorListEventHandler(error_ErrorAdded);
			errorList.ErrorChanged += new ErrorListEventHandler(error_ErrorChanged);
			errorList.ErrorRemoved += new ErrorListEventHandler(error_ErrorRemoved);
			
			// add any existing errors to error list
			int errorCount = errorList.Count;
			// Errors the service held before this control was built are copied in one by one, and
			// each AddError call also refreshes the last row.
			for (int i = 0; i < errorCount; i++)
				AddError(errorList[i]);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ErrorListService errorList = (ErrorListService)ServiceManager.ErrorList;
				// Removing new delegates built over the same methods on this instance detaches the
				// handlers added in the constructor, so the service stops calling into a disposed
				// control.
				errorList.ErrorAdded -= new ErrorListEventHandler(error_ErrorAdded);
				errorList.ErrorChanged -= new ErrorListEventHandler(error_ErrorChanged);
				errorList.ErrorRemoved -= new ErrorListEventHandler(error_ErrorRemoved);

				// Settings are saved on teardown as well as when the window is hidden.
				SaveMemento();
				
				if (manager != null)
				{
					manager.Dispose();
					manager = null;
				}

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region IClipboardUser Members
		
		/// <summary>
		/// Copy is offered only when the grid is the active control here and its focused view has
		/// at least one row.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				DevExpress.XtraGrid.Views.Base.ColumnView view = null;
				if(ActiveControl == gridControl)
					view = (DevExpress.XtraGrid.Views.Base.ColumnView)gridControl.FocusedView;

				return view != null && view.RowCount > 0;
			}
		}

		public bool CanCut
		{
			get	{ return	false;	}
		}

		public bool CanPaste
		{
			get	{ return	false;	}
		}

		public void Copy() 
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				DevExpress.XtraGrid.Views.Base.ColumnView view = (DevExpress.XtraGrid.Views.Base.ColumnView)gridControl.FocusedView;
				
				for(int i = 1; i < view.Columns.Count; i++)
				{					
					sb.Append(view.GetRowCellValue(view.FocusedRowHandle, view.Columns[i]).ToString());
					
					if(i != view.Columns.Count - 1)
						sb.Append(" ");
				}
				
				// The true argument keeps the text on the clipboard after the application exits.
				Clipboard.SetDataObject(sb.ToString(), true);
			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public void Cut() {}

		public void Paste() {}

		#endregion
		
		#region Public Interface

		/// <summary>
		/// Appends a row for the error, commits it so the table holds no pending changes, turns the
		/// focused-row highlight back on and then refreshes the last grid row.
		/// </summary>
		public void AddError(IError error)
		{
			DataRow row = errorsTable.NewRow();
			FillRow(row, error);
			
			errorsTable.Rows.InsertAt(row, errorsTable.Rows.Count);
			dataSet.AcceptChanges();
			
			gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
			
			RefreshError();
		}

        private void FillRow(DataRow row, IError error)
        {
            Image image;
            if (error.Category == ErrorCategory.Error)
                image = ServiceManager.ImageRepository.Images.Images[imageError];
            else if (error.Category == ErrorCategory.Warning)
                image = ServiceManager.ImageRepository.Images.Images[imageWarning];
            else
                image = ServiceManager.ImageRepository.Images.Images[imageHint];

            object line = DBNull.Value;
            if (error.Line > 0)
                line = error.Line.ToString();

            object column = DBNull.Value;
            if (error.Column > 0)
                column = error.Column.ToString();

            row.ItemArray = new object[6] { image, error.Description, error.Moniker, line, 
				column, error };
        }

		/// <summary>
		/// The index is a table row index. If the removed row held the grid focus, the focused-row
		/// highlight is switched off, and the next mouse press on a row turns it back on.
		/// </summary>
		public void RemoveErrorAt(int index)
		{
			bool isFocused = gridView.FocusedRowHandle == gridView.GetRowHandle(index);
			
			errorsTable.Rows.RemoveAt(index);
			dataSet.AcceptChanges();
			
			if(isFocused)
				gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
		}
		
		/// <summary>
		/// Reads the IError from table row RowCount - 1, rewrites that row's column cell from it
		/// and repaints the grid row at that position; here it runs only from AddError, right after
		/// a row is appended.
		/// </summary>
		public void RefreshError()
		{
			int index = gridView.RowCount - 1;
			IError error = (IError)dataSet.Tables[0].Rows[index][5];
			if(error != null) {
				dataSet.Tables[0].Rows[gridView.RowCount-1][4] = (error.Column > 0) ? (object)error.Column.ToString() : DBNull.Value;
				gridView.RefreshRow(gridView.GetRowHandle(index));
			}
		}

		/// <summary>
		/// Errors that are not in the table are ignored.
		/// </summary>
		public void SelectError(IError error)
		{
			int index = FindError(error);
			if (index < 0)
				return;
		
			// Maps the table row index to its grid row handle, which differs once the grid is sorted.
			int handle = gridView.GetRowHandle(index);
			gridView.FocusedRowHandle = handle;
			gridView.ClearSelection();
			gridView.SelectRow(handle);
		}
		
		#endregion
	
		#region Protected methods
		
		/// <summary>
		/// Saves settings each time the window is hidden, not only on dispose.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (!Visible)
				SaveMemento();
			base.OnVisibleChanged (e);
		}
		
		/// <summary>
		/// Widths are applied in column order and reading stops at the grid's column count, so
		/// extra stored values are ignored and missing ones leave the defaults; for example, 16 300
		/// 180 sets only the first three columns.
		/// </summary>
		private void LoadMemento()
		{
			Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey] + @"Tool Windows\Error List");
		
			if (rk != null)
			{
				string srow = (string)rk.GetValue(colualsize);
				if (srow != null && srow != "")
				{
					string[] w = srow.Split(new char[] {' '});
					for (int i = 0; i < w.Length; i++)
					{
						if (i >= gridView.Columns.Count)
							break;
						
						gridView.Columns[i].Width = Convert.ToInt32(w[i]);
					}
				}
				
				// Convert.ToBoolean on a missing value gives false, which turns wrap off. The memo
				// editor is already in place, so only the unchecked case changes the editor, and
				// noWrapEditor is null in design mode.
				miWordWrap.Checked = Convert.ToBoolean((string)rk.GetValue(wordwrap));
				if (!miWordWrap.Checked && noWrapEditor != null)
					gridView.Columns[1].ColumnEdit = noWrapEditor;
			}
		}

		/// <summary>
		/// Deletes and recreates the whole key so no old values remain, then writes the widths as
		/// one space-separated string such as 16 260 180 50 50, plus the wrap flag. Registry errors
		/// are logged, and the key is closed in every case.
		/// </summary>
		private void SaveMemento()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			string keyname = productKey + @"Tool Windows\Error List";
			
			Microsoft.Win32.RegistryKey rk = null;
			
			// write to new registry key
			try
			{	
				// delete old key
				rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyname);
				if (rk != null)
				{
					// The open handle is closed before the tree at that path is deleted.
					rk.Close();
					Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(keyname);
				}
				
				rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyname);
				
				string rowstr = "";
				for(int i = 0; i < gridView.Columns.Count; i++)
				{
					if (rowstr != "")
						rowstr += " ";
					rowstr += gridView.Columns[i].Width.ToString();
				}
				
				rk.SetValue(colualsize, rowstr);				
				rk.SetValue(wordwrap, miWordWrap.Checked);
			}
			catch(Exception ex)
			{
				Tracer.WriteException (ex);
			}
			finally
			{
				if (rk != null)
					rk.Close();
			}
		}
		
		#endregion
	
		#region Private methods & properties
		
		/// <summary>
		/// The IError of the focused row, read from the hidden sixth table column, or null when no
		/// row is selected.
		/// </summary>
		private IError SelectedItem
		{
			get 
			{ 
				if (gridView.SelectedRowsCount > 0)
					return (IError)gridView.GetDataRow(gridView.FocusedRowHandle)[5];
				else
					return null;
			}
		}
		
		private void error_ErrorAdded(object sender, ErrorListEventArgs e)
		{
			AddError(e.Error);
		}

		/// <summary>
		/// Refills the matching table row in place with the error's current values and commits the
		/// change.
		/// </summary>
		private void error_ErrorChanged(object sender, ErrorListEventArgs e)
		{
			int index = FindError(e.Error);
			FillRow(errorsTable.Rows[index], e.Error);
			dataSet.AcceptChanges();
		}
		
		private void error_ErrorRemoved(object sender, ErrorListEventArgs e)
		{
			int index = FindError(e.Error);
			if (index > -1)
				RemoveErrorAt(index);
		}
		
		/// <summary>
		/// Linear search that compares the stored objects by reference and returns the table row
		/// index, or -1 when the loop runs past the last row.
		/// </summary>
		private int FindError(IError error)
		{
			int index;
			for (index = 0; index < errorsTable.Rows.Count; index++)
				if (errorsTable.Rows[index][5] == error)
					break;
					
			if (index == errorsTable.Rows.Count)
				return -1;
			
			return index;
		}
		
		#endregion
		
		#region Designer
		
		private IContainer components;
		private DevExpress.XtraGrid.GridControl gridControl;
		private DataTable errorsTable;
		private DataColumn dataColumn1;
		private DataColumn dataColumn2;
		private DataColumn dataColumn3;
		private DataColumn dataColumn4;
		private DataColumn dataColumn5;
		private DataColumn dataColumn6;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView;
		private DataSet dataSet;
		private DevExpress.XtraBars.PopupMenu contextMenu;
		private DevExpress.XtraBars.BarButtonItem miGotoError;
		private DevExpress.XtraBars.BarButtonItem miCopy;
		private DevExpress.XtraBars.BarCheckItem miWordWrap;
		private DevExpress.XtraBars.BarButtonItem miClear;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit memoWrapEditor;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit noWrapEditor;
		private DevExpress.XtraBars.BarManager manager;
		
		/// <summary>
		/// Builds the grid, its DataTable inside a DataSet, the bar manager and the four context
		/// menu items, and wires the grid's mouse and keyboard handlers; column names and captions
		/// are set afterwards by FillStrings.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridControl = new DevExpress.XtraGrid.GridControl();
			this.errorsTable = new DataTable();
			this.dataColumn1 = new DataColumn();
			this.dataColumn2 = new DataColumn();
			this.dataColumn3 = new DataColumn();
			this.dataColumn4 = new DataColumn();
			this.dataColumn5 = new DataColumn();
			this.dataColumn6 = new DataColumn();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.dataSet = new DataSet();
			this.contextMenu = new DevExpress.XtraBars.PopupMenu();
			this.miGotoError = new DevExpress.XtraBars.BarButtonItem();
			this.miCopy = new DevExpress.XtraBars.BarButtonItem();
			this.miWordWrap = new DevExpress.XtraBars.BarCheckItem();
			this.miClear = new DevExpress.XtraBars.BarButtonItem();
			this.manager = new DevExpress.XtraBars.BarManager();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorsTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.manager)).BeginInit();
			this.SuspendLayout();
			// 
			// gridControl
			// 
			this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridControl.MainView = this.gridView;
			this.gridControl.Location = new System.Drawing.Point(15, 18);
			this.gridControl.Name = "gridControl";
			this.gridControl.TabIndex = 0;
			this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyUp);
			this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
			this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDown);
			this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
			// 
			// errorsTable
			// 
			this.errorsTable.Columns.AddRange(new DataColumn[] {
																   this.dataColumn1,
																   this.dataColumn2,
																   this.dataColumn3,
																   this.dataColumn4,
																   this.dataColumn5,
																   this.dataColumn6});
			this.errorsTable.TableName = "Errors";
			// 
			// dataColumn1
			// 
			this.dataColumn1.DataType = typeof(object);
			// 
			// dataColumn4
			// 
			this.dataColumn4.DataType = typeof(int);
			// 
			// dataColumn5
			// 
			this.dataColumn5.DataType = typeof(int);
			// 
			// dataColumn6
			// 
			this.dataColumn6.ColumnMapping = System.Data.MappingType.Element;
			this.dataColumn6.DataType = typeof(object);
			// 
			// gridView
			// 
			this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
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
			// dataSet
			// 
			this.dataSet.DataSetName = "ErrorsDataSet";
			this.dataSet.Tables.AddRange(new DataTable[] {
															 this.errorsTable});
			// 
			// contextMenu
			// 
			this.contextMenu.Manager = null;
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// miGotoError
			// 
			this.miGotoError.Id = -1;
			this.miGotoError.Name = "miGotoError";
			this.miGotoError.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGotoError_ItemClick);
			// 
			// miCopy
			// 
			this.miCopy.Id = -1;
			this.miCopy.Name = "miCopy";
			this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopy_ItemClick);
			// 
			// miWordWrap
			// 
			this.miWordWrap.Checked = true;
			this.miWordWrap.Id = -1;
			this.miWordWrap.Name = "miWordWrap";
			this.miWordWrap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miWordWrap_ItemClick);
			// 
			// miClear
			// 
			this.miClear.Id = -1;
			this.miClear.Name = "miClear";
			this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miClear_ItemClick);
			// 
			// manager
			// 
			this.manager.AllowCustomization = false;
			this.manager.AllowQuickCustomization = false;
			this.manager.AllowShowToolbarsPopup = false;
			this.manager.Form = this;
			this.manager.MaxItemId = 0;
			this.manager.MenuAnimationType = DevExpress.XtraBars.AnimationType.SlideHorzOrVert;
			// 
			// ErrorListControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gridControl});
			this.Name = "ErrorListControl";
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorsTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.manager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
			this.ResumeLayout(false);
		}
		
		#endregion
		
		#region Strings
		
		/// <summary>
		/// Column names set here become the grid column headers when PopulateColumns runs later in
		/// the constructor.
		/// </summary>
		private void FillStrings()
		{
			miClear.Caption = ServicesRes.ErrorListControl_miClearCaption;
			dataColumn1.ColumnName = ServicesRes.ErrorListControl_colCategoryColumnName;
			dataColumn2.ColumnName = ServicesRes.ErrorListControl_colDescriptionColumnName;
			dataColumn3.ColumnName = ServicesRes.ErrorListControl_colLocationColumnName;
			dataColumn4.ColumnName = ServicesRes.ErrorListControl_colLineColumnName;
			dataColumn5.ColumnName = ServicesRes.ErrorListControl_colColumnColumnName;

            miGotoError.Caption = ServicesRes.ErrorListControl_miGotoErrorCaption;
            miCopy.Caption = ServicesRes.ErrorListControl_miCopyCaption;
            miWordWrap.Caption = ServicesRes.ErrorListControl_miWordWrapCaption;
		}
		
		#endregion
		
		#region Event handlers
		
		/// <summary>
		/// Navigates only when the double click lands on a row cell, not on a header or empty
		/// space, judged from the current cursor position.
		/// </summary>
		private void gridControl_DoubleClick(object sender, EventArgs e)
		{
			if(gridView.SelectedRowsCount == 0)
				return;

			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if(hitInfo.InRowCell)
				((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);
		}

		private void gridControl_KeyDown(object sender, KeyEventArgs e)
		{
			if(gridView.SelectedRowsCount == 0)
				return;
				
			if(e.KeyCode == Keys.Return)
				((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);
		}
		
		/// <summary>
		/// Turns the focused-row highlight back on, after RemoveErrorAt may have turned it off,
		/// once the user presses on any row.
		/// </summary>
		private void gridControl_MouseDown(object sender, MouseEventArgs e)
		{
			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if(hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
				gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
		}
	
		private void gridControl_MouseUp(object sender, MouseEventArgs e)
		{
			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			// The menu opens on a right-click over a row or over the empty area below the rows, at
			// the cursor.
			if(e.Button == MouseButtons.Right)        
				if(hitInfo.InRow || hitInfo.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyRow)
					contextMenu.ShowPopup(Cursor.Position );
		}
		
		/// <summary>
		/// Item states are recomputed each time the menu opens: Copy follows CanCopy, Go to error
		/// needs a selection, and Clear needs at least one row.
		/// </summary>
		private void contextMenu_Popup(object sender, EventArgs e)
		{
			miCopy.Enabled = CanCopy;
			miGotoError.Enabled = gridView.SelectedRowsCount > 0;
			miClear.Enabled = gridView.RowCount > 0;
		}
		
		private void miCopy_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			Copy();
		}
		
		/// <summary>
		/// Sets the description column's editor to match the item's check state, then lays out the
		/// view again so row heights follow the change.
		/// </summary>
		private void miWordWrap_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (miWordWrap.Checked)
				gridView.Columns[1].ColumnEdit = memoWrapEditor;
			else
				gridView.Columns[1].ColumnEdit = noWrapEditor;
			gridControl.MainView.LayoutChanged();
		}
		
		/// <summary>
		/// Clears through the service, not the table, so the grid changes only through the
		/// service's events; BeginUpdate and EndUpdate hold off repainting until that is done.
		/// </summary>
		private void miClear_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			gridControl.MainView.BeginUpdate();
			try
			{
				ServiceManager.ErrorList.Clear();
			}
			finally
			{
				gridControl.MainView.EndUpdate();
			}
		}
		
		private void miGotoError_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((ErrorListService)ServiceManager.ErrorList).NavigateToError(SelectedItem);                  
		}
		
		private void gridControl_KeyUp(object sender, KeyEventArgs e)
		{
			// The Apps key opens the menu at the grid's top-left corner, because a key press gives
			// no mouse position to use.
			if (e.KeyCode == Keys.Apps)
				contextMenu.ShowPopup(gridControl.PointToScreen(new Point(0, 0)));
		}
		
		#endregion
	}
}
