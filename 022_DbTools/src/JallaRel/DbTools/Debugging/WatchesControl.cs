/*
 * Shows the debugger's watches in an editable grid bound to dtWatches and keeps the two in step.
 * The table has six columns: icon, expression, value, the Watch object, a "value changed" flag and
 * a "new row" flag. Only the first three are shown; the others hold per-row state. Events from the
 * WatchManager add, update or clear rows. Edits, deletes, pastes and drops in the grid go back to
 * the manager. The grid is enabled only while a debug session is running.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraBars;

namespace JallaRel.DbTools.Debugging
{
	internal class WatchesControl : JallaRel.DbTools.Controls.ToolWindowControl, IClipboardUser
	{
		#region Consts
		/// <summary>
		/// Positions of the columns in dtWatches, in the order InitializeComponent adds them. The
		/// handlers below index rows with the same numbers as literals.
		/// </summary>
		private const int ImageColumn = 0;
		private const int ExpressionColumn = 1;
		private const int ValueColumn = 2;
		private const int WatchColumn = 3;
		private const int ColoredColumn = 4;
		private const int NewColumn = 5;
		#endregion

		#region Fields
		/// <summary>
		/// Set only while SetCellValue refreshes a row, so that watchesView_CellValueChanged
		/// ignores the change it causes.
		/// </summary>
		private bool isSettingValue = false;
		/// <summary>
		/// Set by Tab or Right on a watch that failed to evaluate. It lets
		/// watchesView_FocusedColumnChanged skip past the Value column instead of snapping back to
		/// Expression.
		/// </summary>
		private bool allowChangeColumn = false;
		private JallaRel.DbTools.Controls.CustomGridControl gridControl = null;
		private DevExpress.XtraGrid.Views.Grid.GridView watchesView;
		private System.Data.DataSet dataSet;
		private System.Data.DataTable dtWatches;
		private System.Data.DataColumn colImage;
		private System.Data.DataColumn colExpression;
		private System.Data.DataColumn colValue;
		private System.Data.DataColumn colWatch;
		private System.Data.DataColumn colColored;
		private System.Data.DataColumn colNew;
		private DevExpress.XtraBars.PopupMenu contextMenu;
		private DevExpress.XtraBars.BarButtonItem miCopy;
		private DevExpress.XtraBars.BarButtonItem miPaste;
		private DevExpress.XtraBars.BarButtonItem miAdd;
		private DevExpress.XtraBars.BarButtonItem miDelete;
		private DevExpress.XtraBars.BarButtonItem miClear;
		private DevExpress.XtraBars.BarButtonItem miSelectAll;
		private DevExpress.XtraBars.BarButtonItem miEdit;
		private DevExpress.XtraBars.BarManager barManager;
		private System.ComponentModel.Container components = null;
		private WatchManager watches;
		/// <summary>
		/// The two icons are also compared by reference in watches_WatchValueChanged to tell
		/// whether a row last showed an error.
		/// </summary>
		private System.Drawing.Image imgWrong;
		private System.Drawing.Image imgCorrect;
		#endregion

		#region ctor
		public WatchesControl()
		{
			InitializeComponent();
			InitializeStrings();
			HelpKeyword = CommonHelpKeywords.WatchesToolWindow;

			// Grid setup that needs the running services is skipped in design mode.
			if (!ServiceManager.DesignMode)
			{
				watches = (JallaRel.DbTools.Debugging.WatchManager)ServiceManager.Debugger.Watches;
				VisualStyle style = ServiceManager.Windows.Style;

				gridControl.EditImmediatelly = true;
				// In the IDE style the grid fills the control. In the Visual Studio style it is
				// inset by one pixel on every side, so a 736x156 control gets a 734x154 grid at
				// (1,1).
				if (style == VisualStyle.IDE)
				{
					watchesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
					gridControl.Top = 0;
					gridControl.Left = 0;
					gridControl.Width = this.Width;
					gridControl.Height = this.Height - gridControl.Top;
				}
				else if (style == VisualStyle.VisualStudio)
				{
					watchesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
					gridControl.Top = 1;
					gridControl.Left = 1;
					gridControl.Width = this.Width - 2;
					gridControl.Height = this.Height - gridControl.Top - 1;
				}
				
				gridControl.DataSource = dtWatches;
				// PopulateColumns makes one grid column per table column, six in table order.
				watchesView.PopulateColumns(dtWatches);

				watchesView.Columns[1].Caption = colExpression.Caption;
				watchesView.Columns[2].Caption = colValue.Caption;

				// Removing from the highest index down keeps the lower indexes valid. Image,
				// Expression and Value are left at 0, 1 and 2, the indexes every handler relies
				// on.
				watchesView.Columns.RemoveAt(5);
				watchesView.Columns.RemoveAt(4);
				watchesView.Columns.RemoveAt(3);

				// Starts at 1 because the icon column is set up separately below.
				for (int i = 1; i < watchesView.Columns.Count; i++)
				{
					watchesView.Columns[i].OptionsColumn.AllowSize = true;
					watchesView.Columns[i].OptionsColumn.AllowFocus = true;
					watchesView.Columns[i].OptionsColumn.AllowEdit = true;
					watchesView.Columns[i].OptionsColumn.AllowMove = false;
					watchesView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				}

				DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit editor = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();

				watchesView.SortInfo.Clear();
				watchesView.Columns[0].Width = 16;
				watchesView.Columns[0].OptionsColumn.ShowCaption = false;
				watchesView.Columns[0].OptionsColumn.FixedWidth = true;
				watchesView.Columns[0].OptionsColumn.AllowEdit = false;
				watchesView.Columns[0].OptionsColumn.AllowFocus = false;
				watchesView.Columns[0].OptionsColumn.AllowMove = false;
				watchesView.Columns[0].OptionsColumn.AllowSize = false;
				watchesView.Columns[0].Caption = "Name";
				watchesView.Columns[0].ColumnEdit = editor;
				editor.NullText = "...";
				editor.CustomHeight = 16;
				editor.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
				imgWrong = ServiceManager.ImageRepository.GetImage(ImageConsts.Error);
				imgCorrect = ServiceManager.ImageRepository.GetImage(ImageConsts.Watch);
			}

			barManager.Images = ServiceManager.ImageRepository.Images;

			miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageConsts.Copy);
			miPaste.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageConsts.Paste);
			miAdd.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageConsts.Watch);
			miClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageConsts.ClearAll);

			miCopy.Manager = barManager;
			miPaste.Manager = barManager;
			miEdit.Manager = barManager;
			miAdd.Manager = barManager;
			miDelete.Manager = barManager;
			miClear.Manager = barManager;
			miSelectAll.Manager = barManager;

			barManager.BeginInit();
			contextMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] { 
				new LinkPersistInfo(miAdd), new LinkPersistInfo(miEdit),
				new LinkPersistInfo(miDelete), new LinkPersistInfo(miCopy, true),
				new LinkPersistInfo(miPaste), new LinkPersistInfo(miSelectAll, true),									 
				new LinkPersistInfo(miClear)});
			barManager.EndInit();

			// The handlers subscribed here keep the grid in step with the manager and the debugger
			// for the life of the control.
			watches.WatchValueChanged += new WatchEventHandler(this.watches_WatchValueChanged);
			watches.WatchExpressionChanged += new WatchEventHandler(this.watches_WatchExpressionChanged);
			watches.Cleared += new EventHandler(this.watches_Cleared);
			((DebuggerService)ServiceManager.Debugger).DebugStarted += new EventHandler(this.Debugger_DebugStarted);
			((DebuggerService)ServiceManager.Debugger).DebugStopped += new EventHandler(this.Debugger_DebugStopped);
			// Matches the current session; Debugger_DebugStarted and Debugger_DebugStopped toggle
			// this afterwards.
			gridControl.Enabled = ServiceManager.Debugger.HasDebugSession;
			// Watches that already exist get rows through the same handler. The null sender passes
			// its "sender != this" check.
			foreach (Watch watch in watches)
				watches_WatchExpressionChanged(null, new WatchEventArgs(watch));
		}
		#endregion

		#region Base class debug overrides 
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}	
		#endregion

		/// <summary>
		/// Watch in the focused row, not in every selected row. It is null when nothing is
		/// selected, when the focused row has no DataRow, or when column 3 holds DBNull.
		/// </summary>
		private Watch SelectedItem
		{
			get
			{
				if (watchesView.SelectedRowsCount > 0)
				{
					DataRow dr = watchesView.GetDataRow(watchesView.FocusedRowHandle);
					if (dr == null)
						return null;
					return dr[3] as Watch;
				}
				return null;
			}
		}

		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			// 256 is WM_KEYDOWN. Escape while a cell editor is open closes the editor and the key
			// is consumed here.
			if (m.Msg == 256)
			{
				Keys key = (Keys)(int)m.WParam;
				if (key == Keys.Escape)
				{
					if (watchesView.IsEditing)
					{
						watchesView.HideEditor();
						return true;
					}
				}
			}
			return base.ProcessKeyPreview(ref m);
		}

		#region IClipboardUser Members

		/// <summary>
		/// True only when the grid has focus, has rows and no cell editor is open.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				ColumnView gridView = null;
				if (ActiveControl == gridControl)
					gridView = (ColumnView)gridControl.FocusedView;

				return gridView != null && gridView.RowCount > 0 && gridView.ActiveEditor == null;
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
				ColumnView gridView = null;
				if (ActiveControl == gridControl)
					gridView = (ColumnView)gridControl.FocusedView;
				if (gridView == null || gridView.ActiveEditor != null)
					return false;

				string[] formats = null;
				// Clipboard access can throw, for example while another process holds the
				// clipboard, so any failure simply means nothing can be pasted.
				try
				{
					IDataObject iData = Clipboard.GetDataObject();
					if (iData != null)
						formats = iData.GetFormats();
				}
				catch
				{
				}

				if (formats != null)
					for (int i = 0; i < formats.Length; i++)
						if (formats[i] == typeof(string).FullName)
							return true;

				return false;
			}
		}

		/// <summary>
		/// Each selected row becomes one line, "expression&lt;TAB&gt;value", with "error: " before
		/// the value of a watch that failed. For example, x = 5 gives "x\t5\n". CreateWatches reads
		/// the same layout back.
		/// </summary>
		public void Copy()
		{
			DataObject dataObject = null;
			if (watchesView.SelectedRowsCount > 0)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();

				int[] rowHandles = watchesView.GetSelectedRows();
				for (int i = 0; i < rowHandles.Length; i++)
				{
					DataRow dr = watchesView.GetDataRow(rowHandles[i]);
					if (dr == null)
						return;
					Watch watch = dr[3] as Watch;
					
					if (watch != null)
					{
						if (watch.IsCorrect)
							builder.AppendFormat("{0}\t{1}\n", watch.Expression, watch.Value);
						else
							builder.AppendFormat("{0}\terror: {1}\n", watch.Expression, watch.Value);
					}
				}
				dataObject = new DataObject(builder.ToString());
			}

			if (dataObject != null)
			{
				try
				{
					// The true argument keeps the data on the clipboard after the application
					// exits.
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

		public void Paste()
		{
			try
			{
				IDataObject iData = Clipboard.GetDataObject();
				CreateWatches(iData);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		#endregion

		#region Designer
		/// <summary>
		/// Builds the grid, the six-column table it binds to and the context menu. Every menu item
		/// routes to miMenu_ItemClick. NewItemRowPosition.Bottom gives the empty row in which new
		/// expressions are typed.
		/// </summary>
		private void InitializeComponent()
		{
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.gridControl = new JallaRel.DbTools.Controls.CustomGridControl();
			this.watchesView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.dataSet = new System.Data.DataSet();
			this.dtWatches = new System.Data.DataTable();
			this.colImage = new System.Data.DataColumn();
			this.colExpression = new System.Data.DataColumn();
			this.colValue = new System.Data.DataColumn();
			this.colWatch = new System.Data.DataColumn();
			this.colColored = new System.Data.DataColumn();
			this.colNew = new System.Data.DataColumn();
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
			((System.ComponentModel.ISupportInitialize)(this.watchesView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtWatches)).BeginInit();
			this.SuspendLayout();
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.Form = this;
			this.barManager.MaxItemId = 12;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
			this.gridControl.AllowDrop = true;
			this.gridControl.EmbeddedNavigator.Name = "";
			this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridControl.Location = new System.Drawing.Point(15, 18);
			this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridControl.MainView = this.watchesView;
			this.gridControl.Name = "gridControl";
			this.gridControl.TabIndex = 0;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.watchesView});
			this.gridControl.DragEnter += new DragEventHandler(this.gridControl_DragEnter);
			this.gridControl.DragDrop += new DragEventHandler(this.gridControl_DragDrop);
			this.gridControl.MouseUp += new MouseEventHandler(this.gridControl_MouseUp);
			this.watchesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.watchesView.GridControl = this.gridControl;
			this.watchesView.Name = "gridView";
			this.watchesView.OptionsBehavior.Editable = true;
			this.watchesView.OptionsCustomization.AllowFilter = false;
			this.watchesView.OptionsCustomization.AllowGroup = false;
			this.watchesView.OptionsMenu.EnableColumnMenu = false;
			this.watchesView.OptionsMenu.EnableFooterMenu = false;
			this.watchesView.OptionsMenu.EnableGroupPanelMenu = false;
			this.watchesView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.watchesView.OptionsSelection.MultiSelect = true;
			this.watchesView.OptionsSelection.EnableAppearanceFocusedRow = true;
			this.watchesView.OptionsView.RowAutoHeight = true;
			this.watchesView.OptionsView.ShowGroupPanel = false;
			this.watchesView.OptionsView.ShowIndicator = false;
			this.watchesView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
			this.watchesView.CellValueChanged += new CellValueChangedEventHandler(this.watchesView_CellValueChanged);
			this.watchesView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.watchesView_RowCellStyle);
			this.watchesView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.watchesView_ShowingEditor);
			this.watchesView.KeyDown += new KeyEventHandler(this.watchesView_KeyDown);
			this.watchesView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(watchesView_FocusedRowChanged);
			this.watchesView.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.watchesView_FocusedColumnChanged);
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
				this.dtWatches});
			this.dtWatches.Columns.AddRange(new System.Data.DataColumn[] {
				this.colImage,
				this.colExpression,
				this.colValue,
				this.colWatch,
				this.colColored,
				this.colNew});
			this.dtWatches.TableName = "dtWatches";
			this.colImage.Caption = "";
			this.colImage.DataType = typeof(object);
			this.colExpression.DataType = typeof(string);
			this.colValue.DataType = typeof(string);
			this.colWatch.Caption = "";
			this.colWatch.DataType = typeof(object);
			this.colColored.Caption = "";
			this.colColored.DataType = typeof(bool);
			this.colNew.Caption = "";
			this.colNew.DataType = typeof(bool);
			this.contextMenu.Manager = this.barManager;
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Popup += new EventHandler(this.contextMenu_Popup);
			this.miCopy.Id = 0;
			this.miCopy.Name = "miCopy";
			this.miCopy.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miPaste.Id = 1;
			this.miPaste.Name = "miPaste";
			this.miPaste.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miAdd.Id = 2;
			this.miAdd.Name = "miAdd";
			this.miAdd.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miDelete.Id = 3;
			this.miDelete.Name = "miDelete";
			this.miDelete.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miClear.Id = 4;
			this.miClear.Name = "miClear";
			this.miClear.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miSelectAll.Id = 5;
			this.miSelectAll.Name = "miSelectAll";
			this.miSelectAll.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.miEdit.Id = 6;
			this.miEdit.Name = "miEdit";
			this.miEdit.ItemClick += new ItemClickEventHandler(this.miMenu_ItemClick);
			this.ClientSize = new System.Drawing.Size(736, 156);
			this.Controls.Add(this.gridControl);
			this.Name = "WatchControl";
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.watchesView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtWatches)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
		
		/// <summary>
		/// Must run before the constructor copies the column captions onto the grid columns.
		/// </summary>
		private void InitializeStrings()
		{
			colExpression.Caption = ServicesRes.WatchesControl_colExprCaption;
			colValue.Caption = ServicesRes.WatchesControl_colValueCaption;
			miCopy.Caption = ServicesRes.WatchesControl_miCopyCaption;
			miPaste.Caption = ServicesRes.WatchesControl_miPasteCaption;
			miAdd.Caption = ServicesRes.WatchesControl_miAddCaption;
			miDelete.Caption = ServicesRes.WatchesControl_miDeleteCaption;
			miClear.Caption = ServicesRes.WatchesControl_miClearCaption;
			miSelectAll.Caption = ServicesRes.WatchesControl_miSelectAllCaption;
			miEdit.Caption = ServicesRes.WatchesControl_miEditCaption;
		}

		/// <summary>
		/// Проверяет длину выражения. Если строка введена некорректно, выдает сообщение
		/// </summary>
		/// <param name="value">Строка, которая вводится в качестве выражения "Watch".</param>
		private bool CheckWatchString(string value)
		{
			// Expressions are limited to 300 characters. A 301-character string shows the error
			// and returns false.
			if (value.Length > 300)
			{
				ServiceManager.Messages.ShowError(ServiceManager.MainWindow, ErrorsRes.LongWatchException);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Removes each selected row's watch from the manager, then deletes the rows. It then
		/// reselects the row at the first handle GetSelectedRows returned, or the last row if that
		/// handle is now past the end. For example, deleting rows 3 and 4 of five leaves three
		/// rows, so row 2 is selected.
		/// </summary>
		private void Delete()
		{
			if (watchesView.SelectedRowsCount > 0)
			{
				int[] rowHandles = watchesView.GetSelectedRows();
				int rowHandle = rowHandles[0];
				for (int i = 0; i < rowHandles.Length; i++)
				{
					DataRow dr = watchesView.GetDataRow(rowHandles[i]);
					if (dr != null && dr[3] != DBNull.Value)
						watches.Remove((Watch)dr[3]);
				}
				watchesView.DeleteSelectedRows();
				if (rowHandle < watchesView.RowCount)
					watchesView.SelectRow(rowHandle);
				else
					watchesView.SelectRow(watchesView.RowCount - 1);
			}
		}

		/// <summary>
		/// Takes the text before the first tab or line break on each line as an expression and
		/// ignores the rest of that line. Tracing "x\t5\ny\t7": 'x' is collected and added at '\t'.
		/// needNew turns false, so '5' is skipped until '\n' turns it true again. Then "y" is added
		/// at its '\t', and the trailing "7" is skipped. Separators met while nothing is collected
		/// are ignored, so blank lines add nothing.
		/// </summary>
		private void CreateWatches(IDataObject iData)
		{
			try
			{
				if (iData.GetDataPresent(typeof(string).FullName))
				{
					string text = iData.GetData(typeof(string).FullName).ToString();

					System.Text.StringBuilder builder = new System.Text.StringBuilder();

					bool needNew = true;
					for (int i = 0; i < text.Length; i++)
					{
						if (text[i] == '\n' && !needNew)
							needNew = true;
						else if (needNew)
						{
							if (text[i] == '\r' || 
								text[i] == '\t' ||
								text[i] == '\n')
							{
								if (builder.Length > 0)
								{
									ServiceManager.Debugger.Watches.Add(builder.ToString());
									builder.Remove(0, builder.Length);
									needNew = false;
								}
							}
							else
								builder.Append(text[i]);
						}
					}
					// Text after the last separator is added only if it is not blank and passes
					// the length check.
					if (builder.Length != 0)
					{
						string str = builder.ToString();
						if (str.Trim() != string.Empty && CheckWatchString(str))
							ServiceManager.Debugger.Watches.Add(str);
					}
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// Puts the watch's own expression and value back into the row. It is used to undo an edit
		/// the code rejects, with isSettingValue guarding the refresh.
		/// </summary>
		private void SetCellValue(DataRow dr, int rowHandle, Watch watch)
		{
			dr[2] = watch.Value;
			dr[1] = watch.Expression;
			isSettingValue = true;
			watchesView.RefreshRow(rowHandle);
			isSettingValue = false;
		}

		/// <summary>
		/// A right click on a row or on the empty area opens the menu. Edit is enabled only for a
		/// watch that evaluated correctly. Add and Delete are enabled only when the focused row
		/// holds a watch. Copy and Paste are set in contextMenu_Popup.
		/// </summary>
		private void gridControl_MouseUp(object sender, MouseEventArgs e)
		{
			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo rowInfo = watchesView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
			if(e.Button == MouseButtons.Right)
			{
				if (rowInfo.InRow || rowInfo.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyRow)
				{
					if (SelectedItem != null)
					{
						miEdit.Enabled = (SelectedItem.IsCorrect);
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

		private void miCopyWatches_ItemClick(object sender, ItemClickEventArgs ea)
		{
			Copy();
		}

		private void contextMenu_Popup(object sender, EventArgs e)
		{
			miCopy.Enabled = CanCopy;
			miPaste.Enabled = CanPaste;
		}

		private void watchesView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs ea)
		{
			if (!isSettingValue)
			{
				string paramVal = ea.Value.ToString();
				JallaRel.DbTools.Watch watch = null;
				 
				DataRow dr = watchesView.GetDataRow(ea.RowHandle);
				// Commits the edited row to dtWatches before its columns are read.
				watchesView.UpdateCurrentRow();

				if (ea.Column == watchesView.Columns[1])
				{
					// DBNull in column 3 means the text was typed into the new-item row. A blank
					// or too-long entry removes that row, which is the last row of the table.
					if (dr[3] == DBNull.Value)
					{
						if (paramVal.Trim() == string.Empty || !CheckWatchString(paramVal))
						{
							dtWatches.Rows.RemoveAt(dtWatches.Rows.Count - 1);
							return;
						}

						watch = new JallaRel.DbTools.Watch(paramVal);
						dr[3] = watch;
						// The new flag stops the first value update for this watch from colouring
						// the value red.
						dr[5] = true;
						watches.Add(watch);
					}
					else 
					{
						watch = (JallaRel.DbTools.Watch)dr[3];
						if (paramVal.Trim() == string.Empty)
						{
							watches.Remove(watch);
							watchesView.DeleteRow(ea.RowHandle);
							return;
						}

						if (!CheckWatchString(paramVal))
						{
							SetCellValue(dr, ea.RowHandle, watch);
							return;
						}
						watch.Expression = paramVal;
						// Passing this as sender makes watches_WatchExpressionChanged skip the row
						// that already exists.
						watches.OnWatchExpressionChanged(this, new WatchEventArgs(watch));
						dr[4] = false;
					}
				}
				else if (ea.Column == watchesView.Columns[2])
				{
					watch = (JallaRel.DbTools.Watch)dr[3];
					if (watch.Value != ea.Value.ToString())
					{
						string oldValue = watch.Value;
						watch.Value = ea.Value.ToString();
						WatchEventArgs args = new WatchEventArgs(watch);
						watches.OnWatchValueChanged(this, args);
						// A listener can cancel the value change. The old value is then restored
						// on both the watch and the cell.
						if (args.Cancel)
						{
							watch.Value = oldValue;
							SetCellValue(dr, ea.RowHandle, watch);
							return;
						}
					}
				}
			}
		}

		private void watches_WatchValueChanged(object sender, WatchEventArgs ea)
		{
			foreach (DataRow row in dtWatches.Rows)
			{
				// Watches are matched by reference, since both operands are typed as object.
				if (row[3] == ea.Watch)
				{
					// Red marks a value that changed between updates of a watch that evaluated
					// correctly, for a row that is neither new nor last shown as an error. For
					// example, "5" becoming "6" on such a row sets the flag. The first update
					// after adding only clears the new flag.
					row[4] = ea.Watch.IsCorrect && !(row[5] is bool && (bool)row[5]) && ea.Watch.Value != row[2].ToString() &&
						row[0] != imgWrong;
					row[2] = ea.Watch.Value;
					row[0] = ea.Watch.IsCorrect ? imgCorrect : imgWrong;
					row[5] = false;
				}
			}
			watchesView.RefreshData();
		}

		private void watches_WatchExpressionChanged(object sender, WatchEventArgs ea)
		{
			// Adds a row for a watch that has none yet, marks it new, and selects it alone.
			if (sender != this)
			{
				foreach (DataRow row in dtWatches.Rows)
				{
					if (row[3] == ea.Watch)
						return;
				}					
				DataRow dr = dtWatches.NewRow();
				dr[3] = ea.Watch;
				dr[1] = ea.Watch.Expression;
				dr[5] = true;
				dr[2] = ea.Watch.Value;
				dr[0] = ea.Watch.IsCorrect ? imgCorrect : imgWrong;
				dtWatches.Rows.Add(dr);
				watchesView.ClearSelection();
				watchesView.SelectRow(watchesView.GetRowHandle(dtWatches.Rows.Count - 1));
			}
		}

		private void watches_Cleared(object sender, EventArgs e)
		{
			// Clearing the data set empties dtWatches, removing every row.
			dataSet.Clear();
			watchesView.RefreshData();
		}

		private void watchesView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
		{
			// Negative handles, such as the new-item row, are skipped. A flagged value is drawn
			// red except on the selected-row background.
			if (e.RowHandle >= 0 && e.Column == watchesView.Columns[2])
			{
				DataRow dr = watchesView.GetDataRow(e.RowHandle);
				if (dr != null && dr[4] != null && dr[4] != DBNull.Value && (bool)dr[4])
				{
					if (e.Appearance.BackColor != watchesView.Appearance.SelectedRow.BackColor)
						e.Appearance.ForeColor = Color.Red;
				}
				else if (e.Appearance.BackColor == watchesView.Appearance.FocusedCell.BackColor)
					e.Appearance.ForeColor = Color.Black;
			}
		}

		private void watchesView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The Value column can be edited only for a watch that evaluated correctly; Expression
			// stays editable.
			e.Cancel = SelectedItem == null && watchesView.FocusedColumn == watchesView.Columns[2];
			if (SelectedItem != null)
				e.Cancel = !(SelectedItem.IsCorrect) && watchesView.FocusedColumn == watchesView.Columns[2];
		}

		private void miMenu_ItemClick(object sender, ItemClickEventArgs ea)
		{
			if (ea.Item == miClear)
				watches.Clear();
			else if (ea.Item == miDelete)
				Delete();
			else if (ea.Item == miSelectAll)
				watchesView.SelectAll();
			else if (ea.Item == miCopy)
				Copy();
			else if (ea.Item == miPaste)
				Paste();
			else if (ea.Item == miEdit)
			{
				// The editor opens on the Value column. watchesView_ShowingEditor still blocks it
				// for a watch that failed.
				if (SelectedItem != null)
				{
					watchesView.FocusedColumn = watchesView.Columns[2];
					watchesView.ShowEditor();
				}
			}
			else if (ea.Item == miAdd)
			{
				// Copies each selected row into a new row and a new Watch with the same expression
				// and value. The row is added before watches.Add, so
				// watches_WatchExpressionChanged, if raised for this watch, finds it and adds no
				// second row.
				if (watchesView.SelectedRowsCount > 0)
				{
					int[] rowHandles = watchesView.GetSelectedRows();
					for (int i = 0; i < rowHandles.Length; i++)
					{
						DataRow dr = watchesView.GetDataRow(rowHandles[i]);
						if (dr[3] != null)
						{
							Watch watch = new Watch(dr[1].ToString());
							watch.Value = dr[2].ToString();
							dtWatches.Rows.Add(new object[] { dr[0],dr[1],dr[2],watch});
							watches.Add(watch);
						}
					}
				}
			}
		}

		private void Debugger_DebugStarted(object sender, EventArgs e)
		{
			gridControl.Enabled = true;
		}

		private void Debugger_DebugStopped(object sender, EventArgs e)
		{
			gridControl.Enabled = false;
		}

		private void gridControl_DragEnter(object sender, DragEventArgs ea)
		{
			// Only string data is accepted, and it is dropped as a copy.
			ea.Effect = ea.Data.GetDataPresent(typeof(string)) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void gridControl_DragDrop(object sender, DragEventArgs ea)
		{
			CreateWatches(ea.Data);
		}

		private void watchesView_KeyDown(object sender, KeyEventArgs ea)
		{
			switch (ea.KeyCode)
			{
				case Keys.Delete:
					Delete();
					break;
				case Keys.Tab:
				case Keys.Right:
					if (SelectedItem != null && !SelectedItem.IsCorrect)
						allowChangeColumn = true;
					break;
			}
		}

		private void watchesView_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs ea)
		{
			// Focus reaching the Value column of a missing or failed watch is normally sent back
			// to Expression. After Tab or Right, another WM_KEYDOWN Tab (256) is sent to the grid
			// instead, so focus moves on to the next cell. The flag is then reset.
			if (watchesView.Columns.IndexOf(ea.FocusedColumn) == 2)
			{
				if (SelectedItem == null || !(SelectedItem.IsCorrect))
				{
					if (!allowChangeColumn)
						watchesView.FocusedColumn = watchesView.Columns[1];
					else
					{
						UnsafeNativeMethods.SendMessage(gridControl.Handle, 256, (uint)Keys.Tab, 0);
						allowChangeColumn = false;
					}
				}
			}
		}

		private void watchesView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs ea)
		{
			// Multi-selection is turned off while the focused row has no data, such as the
			// new-item row.
			watchesView.OptionsSelection.MultiSelect = watchesView.GetRow(ea.FocusedRowHandle) != null;
		}
	}
}
