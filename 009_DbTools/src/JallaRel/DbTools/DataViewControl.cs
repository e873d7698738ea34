/*
 * Shows the DataSets returned by SQL queries in a DevExpress grid that can switch between a grid
 * view and a card view. It runs either as a tool window with its own toolbar and popup menu, or
 * embedded in a document that uses shared commands. A query goes out through the SqlExecutor,
 * whose ShowData event hands the resulting DataSet to SetDataSet; that method rebinds the grid,
 * hooks row and fetch events on each table, and reapplies the column layout saved just before.
 * Row-fetch events drive a wait cursor and message pumping while rows stream in, and the flags
 * they set feed IsRefreshing, which gates nearly every command and button state. Each table's
 * CachedUpdates flag follows the cached-updates mode, and a Yes/No/Cancel prompt comes before a
 * refresh, clear or mode switch would drop pending changes. Paging works by handing PageLength and
 * the grid's CurrentPageOffset to the executor before each run.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Scrolling;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.DataExport;

using CommonDbDataTable = JallaRel.Common.DbDataTable;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Implements IDataView on a ToolWindowControl. The constructor's windowed flag fixes, for the
	/// life of the control, whether it owns a toolbar and saves its settings under the plain option
	/// names, or reads the Default* options and relies on DataViewCommands.
	/// </summary>
	internal class DataViewControl : ToolWindowControl, IDataView
	{
		#region Constants
		/// <summary>
		/// DataTable_RowFetched multiplies the summed fetch wait by this value and rounds it, so
		/// messages are pumped each time the sum reaches a new tenth; e.g. 0.24 rounds to 2 and
		/// 0.26 rounds to 3.
		/// </summary>
		private const double maxSeqNearCurveX = 10;
		/// <summary>
		/// Summed fetch wait at which the grid cursor turns to AppStarting; it switches once per
		/// run, when the sum goes from below 1 to 1 or more.
		/// </summary>
		private const double maxSeqNearCurveY = 1;
		private const double maxMouseMoveDelta = 0.1;

		/// <summary>
		/// Standard Win32 message and virtual-key codes, used by FindWhat to sort messages during
		/// fetching and by the Escape key handling.
		/// </summary>
		private const int WM_SETFOCUS = 0x0007;
		private const int WM_KILLFOCUS = 0x0008;
		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_USER = 0x0400;
		private const int VK_ESCAPE = 0x1B;
		#endregion
		
		#region Private Fields
		private IContainer components;
		private BarButtonItem miLobView;
		private BarButtonItem miStartRefresh;
		private BarButtonItem miStopRefresh;
		private BarButtonItem miClear;
		private BarCheckItem miCachedUpdatesMode;
		private BarButtonItem miApplyChanges;
		private BarButtonItem miCancelChanges;
		private BarButtonItem miExportData;
		private BarCheckItem miPaginalMode;
		private BarCheckItem miAutoSearchMode;
		private BarButtonItem btStartRefresh;
		private BarButtonItem btStopRefresh;
		private BarButtonItem btClear;
		private BarCheckItem btAutoSearchMode;
		private BarCheckItem btCachedUpdatesMode;
		private BarButtonItem btApplyChanges;
		private BarButtonItem btCancelChanges;
		private BarButtonItem btExportData;
		private BarCheckItem btPaginalMode;
		private BarButtonItem btFirstPage;
		private BarButtonItem btPrevPage;
		private BarEditItem edPageLength;
		private RepositoryItemComboBox edPageLengthRepositoryItem;
		private BarButtonItem btNextPage;
		private BarButtonItem btLastPage;
		private BarCheckItem btObserverMode;
		private BarCheckItem miObserverMode;
		private BarButtonItem btGridView;
		private BarButtonItem miGridView;
		private BarButtonItem btCardView;
		private BarButtonItem miCardView;
		private BarButtonItem miNewRow;
		private BarButtonItem miDelRow;
		private BarButtonItem miPrint;
		private PopupMenu mainPopupMenu;
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlRight;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private Bar toolBar;
		private BarAndDockingController barAndDockingController1;
		private DataGridControl dataGrid;
		private VCrkScrollBar vScrollBar;
		private DataGridView dataGridView;
		private DataCardView dataCardView;
		private PopupMenu ColumnsMenu;
		/// <summary>
		/// Connection support the data comes from. It changes only through the ConnectionSupport
		/// setter, which also moves the hierarchy event handlers and decides whether the current
		/// data is kept.
		/// </summary>
		private IDataConnectionSupport baseConnectionSupport;
		/// <summary>
		/// Result currently shown. A single table binds directly; several tables bind through a
		/// DataTableList and make the view read-only.
		/// </summary>
		private DataSet dataSet;
		/// <summary>
		/// Set by explorer selection changes in observer mode so that DescribeTable re-queries even
		/// when the selected table is already shown; DescribeTable clears it.
		/// </summary>
		private bool __changeTableWhenIfNeeded;
		/// <summary>
		/// Rows per page. 0 means no page size, which keeps Next disabled and resets the page
		/// offset.
		/// </summary>
		private int __pageLength;
		/// <summary>
		/// Guards ApplyChanges against running again while it is already running.
		/// </summary>
		private bool __applyingChanges;
		private bool __cachedUpdatesMode;
		private bool __paginalMode;
		private bool __readOnly;
		private string __lastTableName = string.Empty;
		private bool __hasChanges;
		/// <summary>
		/// Set when the executor runs at a different page offset than the grid last showed;
		/// SetDataSet then discards the saved column layout instead of restoring it, and resets the
		/// flag.
		/// </summary>
		private bool __pageOffsetChanged;
		private bool __fetched;
		private bool __fetching;
		/// <summary>
		/// Wait time summed over the RowFetched events of one fetch run; StartRefreshInternal
		/// resets it to 0.
		/// </summary>
		private double __waitRefreshCurve;
		/// <summary>
		/// Timing mark taken after the previous fetched row.
		/// </summary>
		private long __timeRefreshCurve;
		/// <summary>
		/// True while InternalRefreshData prepares a run. It blocks re-entry during that method's
		/// DoEvents call and keeps SqlExecutor_Done and SqlExecutor_Failed from clearing __fetched.
		/// </summary>
		private bool __isRefreshingInternal;
		/// <summary>
		/// True for the whole of SetDataSet. It counts as refreshing, so row-change events raised
		/// while binding are ignored.
		/// </summary>
		private bool __isUpdating;
		/// <summary>
		/// True while ProcessFetchMessages pumps messages; scroll-bar moves made during that time
		/// are recorded in scrollBarValue.
		/// </summary>
		private bool __isUpdatingGrid;
		/// <summary>
		/// -1 means no scroll position is recorded; any other value is reapplied to the scroll bar
		/// by StopRefreshInternal.
		/// </summary>
		private int scrollBarValue = -1;
		/// <summary>
		/// Grid Tag (the table shown) that belongs to the data on screen. SqlExecutor_Failed puts
		/// it back, so the caption does not name a table whose query failed.
		/// </summary>
		private object __refreshDataTag;
		private Guid __provider = Guid.Empty;
		private bool __cellValueChanged;
		/// <summary>
		/// Decides whether Next stays disabled. It starts true, SetDataSet recomputes it from the
		/// row count, and FetchFinished sets it outside paging mode.
		/// </summary>
		private bool __isLastPage = true;
		/// <summary>
		/// Stays true until the constructor finishes, so property setters that run there cannot
		/// start a query through InternalRefreshData or DescribeTable.
		/// </summary>
		private bool __loading = true;
		private bool __windowed;
		private IToolWindow dataWindow;
		private IToolWindow lobViewWindow;
		/// <summary>
		/// InitTimer creates the three timers: one detects the end of a fetch run, one delays
		/// showing the explorer selection in observer mode, and one delays the LOB viewer following
		/// the focused cell.
		/// </summary>
		private System.Windows.Forms.Timer timerRefreshCurve;
		private System.Windows.Forms.Timer observerTimer;
		private System.Windows.Forms.Timer lobViewTimer;
		private bool __cardViewMode;
		private EventHandler HierarchyWindowSelectionChangedHandler;
		/// <summary>
		/// Snapshot of the main view's columns taken by SaveGridViewState. Null means there is no
		/// snapshot, so the next SaveGridViewState call takes one.
		/// </summary>
		private ArrayList columnInfos;
		/// <summary>
		/// Focused row handle, parent group row, focused field name and filter-enabled flag saved
		/// with columnInfos; ClearColumnInfos resets both handles to InvalidRowHandle.
		/// </summary>
		private int columnInfoFocusedRowHandle;
		private int columnInfoParentRowHandle;
		private string columnInfoFocusedFieldName = string.Empty;
		private bool columnInfoColumnsFilterFlag;
		private NodeEventHandler hierarchyNodeChangedHandler;
		private NodeEventHandler hierarchyNodeDeletedHandler;
		private DocumentEventHandler documentActivatedHandler;
		private FocusedColumnChangedEventHandler focusedColumnChangedHandler;
		private FocusedRowChangedEventHandler focusedRowChangedHandler;
		/// <summary>
		/// True when the executor was assigned from outside. Such an executor only receives the
		/// Done handler, so the setter must not remove ShowData and Failed from it.
		/// </summary>
		private bool manualSqlExecutor;
		private IAsyncSqlOperation sqlExecutor;
		/// <summary>
		/// Handler delegates are created once in the constructor so that UnbindDataSet can remove
		/// the same instances from every table it attached them to.
		/// </summary>
		private DataRowChangeEventHandler dataRowChangedHandler;
		private DataRowChangeEventHandler dataRowDeletedHandler;
		private EventHandler rowFetchedHandler;
		private EventHandler fetchFinishedHandler;

		/// <summary>
		/// Shared by every instance: maps each provider-specific column type to string or byte[]
		/// and to the converter that produces that type. RegisterTClobFacetsConverters fills the
		/// maps and UpdateLobViewer reads them.
		/// </summary>
		private static Hashtable dataTypes = new Hashtable();
		private static Hashtable converters = new Hashtable();
		#endregion

		#region Public Methods
		/// <summary>
		/// Builds the UI and then loads settings. The windowed form reads the plain option names
		/// and shows its toolbar; the embedded form reads the Default* names and hides the toolbar.
		/// </summary>
		public DataViewControl(bool windowed)
		{
			__windowed = windowed;

			HelpKeyword = CommonHelpKeywords.DataView;
			
			InitializeComponent();
			SetStrings();
			InitTimer();

			// The grid's vertical scroll bar is one of its child controls. The first VCrkScrollBar
			// found is kept so its position can be put back after fetching.
			foreach (Control control in dataGrid.Controls)
			{
				vScrollBar = control as VCrkScrollBar;
				if (vScrollBar != null)
				{
					vScrollBar.ValueChanged += new EventHandler(vScrollBar_ValueChanged);
					break;
				}
			}

			if (windowed)
			{
				MiscUtils.SetToolWindowControlLayout(this, dataGrid);
			}
			else
			{
				dataGrid.Dock = DockStyle.Fill;
			}

			lobViewWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId);

			if (windowed)
			{
				toolBar.Visible = true;
				PaginalMode = (bool)ServiceManager.Options.GetValue("PaginalMode");
				AutoSearchMode = (bool)ServiceManager.Options.GetValue("AutoSearchMode");
				PageLength = (int)ServiceManager.Options.GetValue("PageLength");
				// The mode is stored inverted and then toggled, because ToggleCachedUpdatesMode
				// flips the field and updates both check items; e.g. an option value of true gives
				// false here and true after the toggle.
				__cachedUpdatesMode = !(bool)ServiceManager.Options.GetValue("CachedUpdatesMode");
				ToggleCachedUpdatesMode();
				__cardViewMode = (bool)ServiceManager.Options.GetValue("CardViewMode");
				miGridView_ItemClick(null, null);
			}
			else
			{
				toolBar.Visible = false;
				PaginalMode = (bool)ServiceManager.Options.GetValue("DefaultPaginalMode");
				AutoSearchMode = (bool)ServiceManager.Options.GetValue("DefaultAutoSearchMode");
				PageLength = (int)ServiceManager.Options.GetValue("DefaultPageLength");
				__cachedUpdatesMode = !(bool)ServiceManager.Options.GetValue("DefaultCachedUpdates");
				__cardViewMode = (bool)ServiceManager.Options.GetValue("DefaultCardViewMode");
				ToggleCachedUpdatesMode();
			}

			// The toolbar and menu pairs mirror each other; the grid button is down exactly when
			// card view is off.
			btGridView.Down = miGridView.Down = !__cardViewMode;
			btCardView.Down = miCardView.Down = __cardViewMode;
			SetMainView(false);
			DataWindowView_stateChanged(this, null);

			focusedColumnChangedHandler = new FocusedColumnChangedEventHandler(dataGrid_FocusedColumnChanged);
			focusedRowChangedHandler = new FocusedRowChangedEventHandler(dataGrid_FocusedRowChanged);
			dataRowChangedHandler = new DataRowChangeEventHandler(DataTable_RowChanged);
			dataRowDeletedHandler = new DataRowChangeEventHandler(DataTable_RowDeleted);
			rowFetchedHandler = new EventHandler(DataTable_RowFetched);
			fetchFinishedHandler = new EventHandler(DataTable_FetchFinished);

			dataGridView.Helper.BarManager = barManager;
			dataCardView.Helper.BarManager = barManager;

			barAndDockingController1.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
			barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController1.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			barManager.Images = ServiceManager.ImageRepository.Images;

			ColumnsMenu  = new PopupMenu(barManager);

			CreatePopUpMenu();

			// The two built-in views get the same focus and got-focus handlers that
			// dataGrid_ViewRegistered gives to detail views. They start non-editable until data is
			// bound.
			dataGridView.FocusedColumnChanged += focusedColumnChangedHandler;
			dataGridView.FocusedRowChanged += focusedRowChangedHandler;
			dataGridView.GotFocus += new EventHandler(DataGridView_GotFocus);
			dataGridView.OptionsBehavior.Editable = false;
			dataGridView.OptionsDetail.AllowExpandEmptyDetails = true;
			dataGridView.MasterRowGetLevelDefaultView +=new MasterRowGetLevelDefaultViewEventHandler(dataGridView_MasterRowGetLevelDefaultView);

			dataCardView.FocusedColumnChanged += focusedColumnChangedHandler;
			dataCardView.FocusedRowChanged += focusedRowChangedHandler;
			dataCardView.GotFocus += new EventHandler(DataGridView_GotFocus);
			dataCardView.OptionsBehavior.Editable = false;
			
			hierarchyNodeDeletedHandler = new NodeEventHandler(ServiceManager_Connections_NodeDeleted);
			hierarchyNodeChangedHandler = new NodeEventHandler(ServiceManager_Connections_NodeChanged);
            documentActivatedHandler = new DocumentEventHandler(Documents_DocumentActivated);
			// Global connection and document events are subscribed here. Per-connection hierarchy
			// events are handled in the ConnectionSupport setter.
			ServiceManager.Connections.NodeChanged += hierarchyNodeChangedHandler;
			ServiceManager.Connections.NodeDeleted += hierarchyNodeDeletedHandler;
            ServiceManager.Documents.DocumentActivated += documentActivatedHandler;
			ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(Documents_DocumentClosing);
			if (windowed)
			{
			    DataWindowCommands.RegisterHandlers(this);
			}

            RegisterCommandHandlers(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard, new CommandHandler(Handler_CmdSelectAll),
				new CommandHandler(Updater_CmdSelectAll));

			dataGrid.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(EmbeddedNavigator_ButtonClick);
			// Only from this point can DescribeTable and InternalRefreshData run.
			__loading = false;
		}

		/// <summary>
		/// Tears down in order: stops listening to global events, rejects pending changes without a
		/// prompt, unbinds the tables (cancelling their fetches and unlocking the fetch
		/// connection), disposes the menus and bar manager, and detaches the executor.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ServiceManager.Connections.NodeChanged -= hierarchyNodeChangedHandler;
				ServiceManager.Connections.NodeDeleted -= hierarchyNodeDeletedHandler;
                ServiceManager.Documents.DocumentActivated -= documentActivatedHandler;

				if (vScrollBar != null)
				{
					vScrollBar.ValueChanged -= new EventHandler(vScrollBar_ValueChanged);
					vScrollBar = null;
				}

				CancelChanges();

				dataGrid.DataSource = null;
				if (dataSet != null)
				{
					UnbindDataSet(dataSet);
					System.Windows.Forms.Application.DoEvents();
					dataSet = null;
				}

				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}

				if (ColumnsMenu != null)
				{
					ColumnsMenu.Dispose();
					ColumnsMenu = null;
				}

				if (components != null)
				{
					components.Dispose();
					components = null;
				}

				if (mainPopupMenu != null)
				{
					mainPopupMenu.Dispose();
					mainPopupMenu = null;
				}

				// Going through the setter removes this control's handlers from the executor.
				SqlExecutor = null;
            }
            
			base.Dispose(disposing);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Selects the keyboard-shortcut context: "DataWindow" for the windowed form, "DataView"
		/// when embedded.
		/// </summary>
		public override string ShortcutContext
		{
			get
			{
				if (__windowed)
				{
					return "DataWindow";
				}
				else
				{
					return "DataView";
				}
			}
		}

		/// <summary>
		/// Maps to the grid view's incremental search. The value is saved to the options only while
		/// the toolbar is visible, which the constructor allows only in windowed form.
		/// </summary>
		public bool AutoSearchMode
		{
			get
			{
				return dataGridView.OptionsBehavior.AllowIncrementalSearch;
			}
			set
			{
				dataGridView.OptionsBehavior.AllowIncrementalSearch = value;
				miAutoSearchMode.Checked = value;
				btAutoSearchMode.Checked = value;
				if (toolBar.Visible)
				{
					ServiceManager.Options.SetValue("AutoSearchMode", value);
				}
			}
		}

		public GridControl GridControl
		{
			get { return dataGrid; }
		}

		public bool CachedUpdatesMode
		{
			get {return __cachedUpdatesMode;}
		}
		
		/// <summary>
		/// More than one result table. This makes the data read-only, disables paging and, in grid
		/// view, disables copying.
		/// </summary>
		public bool HasMultipleResultSets
		{
			get { return (dataSet != null && dataSet.Tables.Count > 1); }
		}
		
		private bool HasSingleTable 
		{
			get
			{
				return dataSet != null && dataSet.Tables.Count == 1 && dataSet.Tables[0] != null; 
			}
		}
		
		/// <summary>
		/// Receives a new result from the executor's ShowData event or from ViewData, and swaps it
		/// in while __isUpdating marks the control as refreshing. Errors are traced and shown but
		/// not rethrown, and the outer finally always recomputes button states.
		/// </summary>
		private void SetDataSet(DataSet Value)
		{
			if (IsDisposed || dataGrid == null)
			{
				return;
			}
			__isUpdating = true;

			try
			{
				try
				{
					SaveGridViewState();
					dataGridView.EnableBestFitColumns = false;
					// Keeps an earlier offset change and adds one if the executor ran at a
					// different offset than the grid shows.
					__pageOffsetChanged = __pageOffsetChanged ||
						(sqlExecutor != null && dataGrid.CurrentPageOffset != sqlExecutor.PageOffset);

					// The saved column layout is kept only for the same query at the same page:
					// the same table count, the same select text for every table, and no offset
					// change. Otherwise the snapshot is discarded and columns are best-fitted;
					// e.g. querying a different table starts with fresh column widths.
					if (dataSet != null && dataSet.Tables.Count == Value.Tables.Count && !__pageOffsetChanged)
					{
						for (int i = 0; i < Value.Tables.Count; i++)
						{
							if (((CommonDbDataTable)dataSet.Tables[i]).SelectCommand.CommandText !=
								((CommonDbDataTable)Value.Tables[i]).SelectCommand.CommandText)
							{
								ClearColumnInfos();
								dataGridView.EnableBestFitColumns = true;
								break;
							}
						}
					}
					else
					{						
						ClearColumnInfos();
						dataGridView.EnableBestFitColumns = true;
					}

					DataSet oldDataSet = dataSet;
					dataSet = Value;
					__refreshDataTag = dataGrid.Tag;
					// Paging has reached its last page when a single table returned fewer rows
					// than a page holds; e.g. a page length of 100 with 37 rows sets this flag,
					// while exactly 100 rows does not.
					__isLastPage = __paginalMode && HasSingleTable && EditTable.Rows.Count < __pageLength;
					dataGrid.BeginInit();
					try
					{
						// Unbinding the old tables cancels their fetches, closes them, removes
						// this control's handlers and unlocks their fetch connection.
						UnbindDataSet(oldDataSet);

						foreach (CommonDbDataTable table in Value.Tables)
						{
							table.RowChanged += dataRowChangedHandler;
							table.RowDeleted += dataRowDeletedHandler;
							table.RowFetched += rowFetchedHandler;
							table.FetchFinished += fetchFinishedHandler;
							// Tables without select text keep their own CachedUpdates setting.
							if (table.SelectCommand.CommandText != string.Empty)
							{
								table.CachedUpdates = __cachedUpdatesMode;
							}
						}
						
						if (sqlExecutor != null)
						{
							// The grid's offset follows the offset the executor actually used.
							dataGrid.CurrentPageOffset = sqlExecutor.PageOffset;
						}

						CreateBindings();
						ApplyReadOnlyToGrid();
						SetMainView(false);
					}
					finally
					{
						// Runs even when binding fails: a new result never starts with pending
						// changes, and the saved layout is reapplied and then cleared.
						__hasChanges = false;
						__pageOffsetChanged = false;
						dataGrid.EndInit();
						ApplyReadOnlyFlagsToDataView();
						RestoreGridViewState();
		            }
				}
				catch (Exception exception)
				{
					Tracer.WriteException(exception);
					ServiceManager.Messages.ShowError(this, exception);
				}
			}
			finally
			{
				__isUpdating = false;
				DataWindowView_stateChanged(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Reruns the current tables' queries and waits for the result; StartRefreshData does the
		/// same without waiting, or runs the given query instead.
		/// </summary>
		public void RefreshData()
		{
			InternalRefreshData("", true);
		}		
								
		public void StartRefreshData()
		{
			InternalRefreshData("", false);
		}
								
		public void StartRefreshData(string refreshQuery)
		{
			InternalRefreshData(refreshQuery, false);
		}
		
		/// <summary>
		/// Does nothing while loading, during another preparation, while anything is refreshing, or
		/// when there is neither a query nor any tables to rerun.
		/// </summary>
		public void InternalRefreshData(string refreshQuery, bool syncInvoke)
		{
			if (__loading || __isRefreshingInternal || 
				IsRefreshing ||
				(refreshQuery == "" && (dataSet == null || dataSet.Tables.Count == 0)))
				return;
			__isRefreshingInternal = true;
			try
			{
				// Pending edits are settled before the rerun replaces the data. Choosing Cancel in
				// the prompt throws OperationAbortedException, which leaves this method before any
				// query runs.
				if (__cachedUpdatesMode)
				{
					SaveCachedChanges();
				}
				else
				{
					// Outside cached mode, the prompt appears only when the focused row has
					// unposted edits.
					if (((ColumnView)dataGrid.FocusedView).FocusedRowModified)
					{
						DialogResult dlgresult = QueryCommitChanges();
						if (dlgresult == DialogResult.Yes)
						{
						    DoButtonClick(NavigatorButtonType.EndEdit);
						}
						else if (dlgresult == DialogResult.No)
						{
							DoButtonClick(NavigatorButtonType.CancelEdit);
						}
					}
				}

				try
				{
					// A fetch still streaming into a single table is cancelled inside
					// BeginInit/EndInit, with a layout save and restore around it so the grid
					// keeps its columns and focus.
					if (HasSingleTable)
					{
						IDbConnection refreshConnection = 
							dataSet.ExtendedProperties["FetchConnection"] as IDbConnection;
						if (refreshConnection != null)
						{
							SaveGridViewState();
							dataGrid.BeginInit();
							try
							{
								EditTable.CancelFetch();
							}
							finally
							{
								dataGrid.EndInit();
								RestoreGridViewState();
							}
						}
					}
				}
				finally
				{
					// Returns the connection held by the previous fetch, whether or not a fetch
					// was cancelled.
					UnlockFetchDataSetConnection(dataSet);
				}

				DataWindowView_stateChanged(this, null);
				// Pumps messages once while __isRefreshingInternal is still set, which stops a
				// second refresh from starting. The control may be disposed by the time this
				// returns, hence the check below.
				System.Windows.Forms.Application.DoEvents();

				if (this.IsDisposed || this.dataGrid == null)
				{
					return;
				}
				
				// With no explicit query, every table's select text is joined, each followed by a
				// semicolon; e.g. tables with "SELECT a" and "SELECT b" give "SELECT a;SELECT b;".
				string commandText = refreshQuery;
				if (commandText == "")
				{
					foreach (CommonDbDataTable table in dataSet.Tables)
					{
						commandText += table.SelectCommand.CommandText + ";";
					}
				}
			
				SqlExecutor.Sql = commandText;
				// Paging mode sends the page length and the grid's offset; otherwise both are 0.
				// __pageOffsetChanged records any move, e.g. from offset 0 to 100, so SetDataSet
				// drops the old layout.
				if (__paginalMode)
				{
					SqlExecutor.PageLength = __pageLength;
					__pageOffsetChanged = SqlExecutor.PageOffset != dataGrid.CurrentPageOffset;
					SqlExecutor.PageOffset = dataGrid.CurrentPageOffset;
				}
				else
				{
					SqlExecutor.PageLength = 0;
					__pageOffsetChanged = SqlExecutor.PageOffset != 0;
					SqlExecutor.PageOffset = 0;
				}
				SqlExecutor.IsFragmentaryExecute = false;
			}
			finally
			{
				__isRefreshingInternal = false;
			}

			try
			{
				// Invoke runs the query and waits; Start begins it without waiting. On failure the
				// error is shown and button states are refreshed instead of the exception being
				// thrown.
				if (syncInvoke)
				{
					SqlExecutor.Invoke();
				}
				else
				{
					SqlExecutor.Start();
				}

				DataWindowView_stateChanged(this, null);
			}
			catch (Exception exception)
			{
				__fetched = false;
				DataWindowView_stateChanged(this, null);
				ServiceManager.Messages.ShowError(this, exception);
			}
		}
		
		/// <summary>
		/// Cancels the executor's run if anything is refreshing and, separately, cancels the
		/// streaming fetch of the single table.
		/// </summary>
		public void StopRefreshData()
		{
			if (IsRefreshing)
			{
				SqlExecutor.Cancel();
			}
			if (__fetching)
			{
				EditTable.CancelFetch();
			}
		}
		
		public void SelectAll()
		{
			dataGrid.SelectAll();
		}
		
		/// <summary>
		/// Accepts a page length as a string or a number. An empty string means 0; a negative or
		/// unconvertible value, e.g. "-5" or "abc", keeps the old length and returns false. A new
		/// length resets the offset when it is 0, updates the paging buttons and reruns the query
		/// if possible. The editor text and the saved option are written back even when the value
		/// was rejected.
		/// </summary>
		public bool TrySetPageLength(object length)
		{
			int newPageLength;
			
			bool result = true;
			try
			{
				if (length is string && ((string)length) == string.Empty)
				{
					newPageLength = 0;
				}
				else
				{
					newPageLength = Convert.ToInt32(length);
					if (newPageLength < 0)
					{
						throw new FormatException();
					}
				}
			}
			catch
			{
				newPageLength = __pageLength;
				result = false;
			}

			if (newPageLength != __pageLength)
			{
				__pageLength = newPageLength;
				if (__pageLength == 0)
				{
					dataGrid.CurrentPageOffset = 0;
				}
				
				UpdatePagingButtons();
				
				if (CanRefreshData)
				{
					StartRefreshData();
				}
			}
			
			if (__windowed)
			{
				edPageLength.EditValue = __pageLength.ToString();
			}

			if (toolBar.Visible)
			{
				ServiceManager.Options.SetValue("PageLength", __pageLength);
			}

			return result;
		}

		public event System.EventHandler DataChanged;

		private void OnDataChanged()
		{
			if (DataChanged != null)
			{
				DataChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// True while any stage is busy: binding a result, fetching rows, pumping messages during a
		/// fetch, or an executor run that is not done yet. Most Can* checks and button states
		/// depend on this value.
		/// </summary>
		public bool IsRefreshing
		{
			get 
			{
				lock (this)
				{
					return __isUpdating || __fetched || __fetching || __isUpdatingGrid 
						|| (sqlExecutor != null && !sqlExecutor.IsDone);
				}
			}
		}			
		
		/// <summary>
		/// Only a different value is passed to TrySetPageLength. The resulting length, which is the
		/// old one if the value was rejected, is shown in the toolbar editor or, in embedded form,
		/// in the shared page-length combo box.
		/// </summary>
		public int PageLength
		{
			get 
			{
				lock (this)
				{
					return __pageLength;
				}
			}
			set 
			{
				lock (this)
				{
					if (__pageLength != value)
					{
						TrySetPageLength(value);
						string sPageLength = __pageLength.ToString();
						if (__windowed)
						{
							edPageLength.EditValue = sPageLength;
						}
						else if (DataViewCommands.PageLengthComboBox != null)
						{
							DataViewCommands.PageLengthComboBox.Text = sPageLength;
						}
					}
				}
			}
		}

		/// <summary>
		/// Switching mode always returns to offset 0 and clears __isLastPage. When a rerun is
		/// possible, turning paging on loads the first page and turning it off reruns the full
		/// query.
		/// </summary>
		public bool PaginalMode
		{
			get 
			{ 
				lock (this)
				{
					return __paginalMode;
				}
			}
			set 
			{
				lock (this)
				{
					if (__paginalMode != value)
					{
						__paginalMode = value;
						miPaginalMode.Checked = value;
						btPaginalMode.Checked = value;
						dataGrid.CurrentPageOffset = 0;
						__isLastPage = false;
					    
						UpdatePagingButtons();
					    
						if (CanRefreshData)
						{
							if (value)
							{
								ShowFirstPage();
							}
							else
							{
								StartRefreshData();
							}
						}
						if (toolBar.Visible)
						{
						    ServiceManager.Options.SetValue("PaginalMode", value);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Before switching, the active editor is closed and the current row is posted. If that
		/// fails, the buttons are set back to the unchanged mode and the error is rethrown wrapped
		/// in DbToolsException. When data is present, the main view is rebuilt between a layout
		/// save and restore.
		/// </summary>
		public bool CardViewMode
		{
			get 
			{ 
				lock (this)
				{
					return __cardViewMode;
				}
			}
			set 
			{
				lock (this)
				{
					if (__cardViewMode != value)
					{
						try
						{
							BaseView view = __cardViewMode ? (BaseView)dataCardView : (BaseView)dataGridView;
							if (view.ActiveEditor != null)
							{
								view.CloseEditor();
							}

							view.UpdateCurrentRow();
						}
						catch (Exception exception)
						{
							btGridView.Down = miGridView.Down = !__cardViewMode;
							btCardView.Down = miCardView.Down = __cardViewMode;
							throw new DbToolsException(exception.Message, exception);
						}

						__cardViewMode = value;

						if (__windowed && toolBar != null && toolBar.Visible)
						{
							ServiceManager.Options.SetValue("CardViewMode", __cardViewMode);
						}

						btGridView.Down = miGridView.Down = !__cardViewMode;
						btCardView.Down = miCardView.Down = __cardViewMode;
						
						if (dataSet != null)
						{
							SaveGridViewState();
							dataGrid.BeginInit();
							SetMainView(true);
							dataGrid.EndInit();
							ApplyReadOnlyFlagsToDataView();
							RestoreGridViewState();
						}
						UpdateNavigatorButtons();
					}
				}
			}
		}

		/// <summary>
		/// Setting the flag reapplies editability to every registered view at once.
		/// </summary>
		public bool ReadOnly
		{
			get 
			{ 
				return __readOnly;
			}
			set 
			{
				__readOnly = value;
				ApplyReadOnlyToGrid();
			}
		}
		
		/// <summary>
		/// Effective read-only state: the ReadOnly property, more than one result table, or a true
		/// "ReadOnly" entry in the single table's extended properties.
		/// </summary>
		bool InternalReadOnly
		{
			get
			{
				return ReadOnly || HasMultipleResultSets || (EditTable != null && 
					EditTable.ExtendedProperties.ContainsKey("ReadOnly") && 
					(bool)EditTable.ExtendedProperties["ReadOnly"]);
			}
		}

		/// <summary>
		/// Covers every registered view, including detail views, whereas
		/// ApplyReadOnlyFlagsToDataView sets only the main view.
		/// </summary>
		void ApplyReadOnlyToGrid()
		{
			foreach (BaseView view in dataGrid.Views)
			{
				if (view is ColumnView)
            	{
            	    ((ColumnView)view).OptionsBehavior.Editable = !InternalReadOnly;
            	}
            }
		}
		
		/// <summary>
		/// Created on first use from the connection support's factory, and only when a connection
		/// support exists; otherwise null is returned. The executor created here delivers its data
		/// to SetDataSet and reports completion and failure to this control.
		/// </summary>
		public IAsyncSqlOperation SqlExecutor 
		{
			get
			{
				if (sqlExecutor == null && baseConnectionSupport != null)
				{
					sqlExecutor = (IAsyncSqlOperation)baseConnectionSupport.Factory.CreateObject("SqlExecutor");
					sqlExecutor.Name = SR.DataWindow;
					sqlExecutor.ConnectionSupport = baseConnectionSupport;
					sqlExecutor.ShowData += new ShowDataEventHandler(SetDataSet);
					sqlExecutor.Done += new AsyncOperationEventHandler(SqlExecutor_Done);
					sqlExecutor.Failed += new AsyncExceptionEventHandler(SqlExecutor_Failed);
					manualSqlExecutor = false;
				}
				return sqlExecutor;
			}
			
			// Replacing the executor removes this control's handlers from the old one and attaches
			// only Done to the new one. A non-null value counts as supplied from outside; null
			// lets the getter create a fresh executor on the next access.
			set 
			{
				if (sqlExecutor != value)
				{
					if (sqlExecutor != null)
					{
						if (!manualSqlExecutor)
						{
							sqlExecutor.ShowData -= new ShowDataEventHandler(SetDataSet);
							sqlExecutor.Failed -= new AsyncExceptionEventHandler(SqlExecutor_Failed);
						}
						sqlExecutor.Done -= new AsyncOperationEventHandler(SqlExecutor_Done);
						manualSqlExecutor = false;
					}
					
					sqlExecutor = value;
					
					if (sqlExecutor != null)
					{
						sqlExecutor.Done += new AsyncOperationEventHandler(SqlExecutor_Done);
						manualSqlExecutor = true;
					}
				}
			}
		}
		
	    public void BeginEdit()
	    {
	    }
	    
	    /// <summary>
	    /// Closes the grid view's editor and posts its current row.
	    /// </summary>
	    public void EndEdit()
	    {
	        dataGridView.CloseEditor();
	        dataGridView.UpdateCurrentRow();
	    }
	    

	    /// <summary>
	    /// Shows a DataSet produced elsewhere. The Tag is cleared first, so the caption names no
	    /// table.
	    /// </summary>
	    public void ViewData(DataSet dataSet)
	    {
		    dataGrid.Tag = null;
		    UpdateGridViewTitle();
		    SetDataSet(dataSet);
	    }


	    public void Clear()
	    {
	        ClearResults();
	    }
	    

		/// <summary>
		/// Moves focus to an absolute row index and a column name. In paging mode, a row outside
		/// the loaded page becomes the new offset and the query reruns synchronously; e.g. offset
		/// 200 with 100 rows loaded and row 350 reloads from 350 and focuses the first row. A row
		/// past the end of a short last page, or still beyond the loaded rows, only shows a
		/// message.
		/// </summary>
		public void NavigateTo(string column, int row)
		{
			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null || (__paginalMode &&
				view.RowCount < PageLength &&
				dataGrid.CurrentPageOffset + view.RowCount <= row))
			{
                ServiceManager.Messages.ShowMessage(this, SR.DataViewControl_CannotNavigate);			
				return;
			}

			view.ClearSelection();
			if (__paginalMode)
			{
				if (dataGrid.CurrentPageOffset + view.RowCount <= row || row < dataGrid.CurrentPageOffset)
				{
					dataGrid.CurrentPageOffset = row;
					RefreshData();
				}
			}
			else
			{
				if (HasSingleTable && view.RowCount <= row)
				{
    		        object value = ((IListSource)EditTable).GetList()[row];
				}
			}

			if (dataGrid.CurrentPageOffset + view.RowCount <= row)
			{
				ServiceManager.Messages.ShowMessage(this, SR.DataViewControl_CannotNavigate);
				return;
			}

			view.FocusedColumn = view.Columns.ColumnByFieldName(column);
			// The view works with positions relative to the page, so the offset is subtracted
			// before the row index is mapped to a row handle.
			view.FocusedRowHandle = view.GetRowHandle(row - dataGrid.CurrentPageOffset);
			view.ClearSelection();
			view.SelectRow(view.FocusedRowHandle);
		}
		#endregion

		#region DataView implementation
		public bool AllowChangeConnection 
		{ 
			get { return true; }
		}

		public bool ConnectOnActivate 
		{
			get {return false;}
			set { }
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				lock (this)
				{
					return baseConnectionSupport;
				}
			}
			
			// A change of provider discards the data, the binding and the executor. With the same
			// provider, the data is kept: fetches are cancelled, and each table and the executor
			// are pointed at the new connection support. The fetch connection is unlocked before
			// the field changes, so it goes back to the connection support it was locked from.
			set
			{
				lock (this)
				{
					if (baseConnectionSupport != value)
					{
						if (baseConnectionSupport != null && __windowed)
						{
							baseConnectionSupport.Hierarchy.NodeChanged -= new NodeEventHandler(EmbeddedNode_Changed);
							baseConnectionSupport.Hierarchy.NodeDeleted -= new NodeEventHandler(EmbeddedNode_Deleted);
						}

						bool providerChanged = 
							value != null && __provider != value.Provider;
	
						if (value != null) 
							__provider = value.Provider;

						if (providerChanged)
						{
							dataGrid.BeginInit();
							try
							{
								UnbindDataSet(dataSet);
								dataSet = null;
								ResetDataSource();
								dataGrid.Tag = null;
								__refreshDataTag = null;
							}
							finally
							{
								dataGrid.EndInit();
							}
							SqlExecutor = null;
						}
						else
						{
							if (dataSet != null)
							{
								foreach (CommonDbDataTable table in dataSet.Tables)
								{
									table.CancelFetch();
									table.ExtendedProperties["ConnectionSupport"] = value;
								}
							}
							UnlockFetchDataSetConnection(dataSet);
							if (sqlExecutor != null)
							{
								sqlExecutor.ConnectionSupport = value;
							}
						}

						baseConnectionSupport = value;
	                    
						// In windowed form, renames and deletions in the new connection's
						// hierarchy are followed by EmbeddedNode_Changed and EmbeddedNode_Deleted.
						if (__windowed && baseConnectionSupport != null)
						{
							baseConnectionSupport.Hierarchy.NodeChanged += new NodeEventHandler(EmbeddedNode_Changed);
							baseConnectionSupport.Hierarchy.NodeDeleted += new NodeEventHandler(EmbeddedNode_Deleted);
						}

						UpdateGridViewTitle();
					}
				}
			}
		}

		public Guid Provider
		{
			get 
			{
				lock (this)
				{
					return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Refuses a connection change or deletion with DbToolsException while anything is
		/// refreshing. Otherwise it behaves like closing, which in windowed form may prompt about
		/// cached changes.
		/// </summary>
		public void OnConnectionChanging(bool deleting)
		{
			if (IsRefreshing)
			{
				if (deleting)
				{
					throw new DbToolsException(SR.CannotDeleteConnection);
				}
				else
				{
					throw new DbToolsException(SR.CannotChangeConnection);
				}
			}
			else
			{
				OnClosing();
			}
		}

		public void OnClosing()
		{
			if (__windowed)
			{
			    SaveCachedChanges();
			}
		}

		/// <summary>
		/// Copying needs a selection and grid focus; grid view over several result tables cannot
		/// copy.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				ColumnView view = dataGrid.FocusedView as ColumnView;
				if (HasMultipleResultSets && view == dataGridView)
				{
					return false;
				}
				return view != null && view.SelectedRowsCount > 0 && dataGrid.Focused;
			}
		}

		public bool CanCut
		{
			get { return false; }
		}

		public bool CanPaste
		{
			get { return false; }
		}

		/// <summary>
		/// Copies the selected rows as tab-separated lines, with byte[] values written as empty
		/// text. Each row's trailing tab is removed and the final newline is trimmed; e.g. values
		/// 1, "a" and a byte array give "1", tab, "a", tab, with the empty third field after the
		/// last tab. Clipboard errors are only traced.
		/// </summary>
		public void Copy()
		{
			ColumnView view = dataGrid.FocusedView as ColumnView;
			int[] rows = view.GetSelectedRows();
			if (rows != null && view.SelectedRowsCount > 0)
			{
				StringBuilder s = new StringBuilder();
				DataRow row;
				foreach (int selectedRow in rows)
				{
					row = view.GetDataRow(selectedRow);
					foreach (object val in row.ItemArray)
					{
						s.AppendFormat("{0}\t", val is byte[] ? (object)string.Empty : val);
					}
					s.Remove(s.Length - 1,1);
					s.Append(Environment.NewLine);
				}
				try
				{
					Clipboard.SetDataObject(
						s.ToString(0, s.Length - Environment.NewLine.Length), true);
				}
				catch (Exception exception)
				{
					Tracer.WriteException(exception);
				}
			}
		}

		public void Cut()
		{
		}

		public void Paste()
		{
		}

		/// <summary>
		/// Apply and Cancel are available only in cached mode, outside a refresh, with changes
		/// flagged by row events or an unposted focused row.
		/// </summary>
		public bool CanUpdate()
		{
			return __cachedUpdatesMode && !IsRefreshing && 
				(__hasChanges || ((ColumnView)dataGrid.FocusedView).FocusedRowModified);
		}

		/// <summary>
		/// Posts the current edit, then sends the single table's changes through a connection
		/// locked from the connection support. The connection is unlocked and detached from the
		/// select command whether or not Update succeeds, and it is marked fatal when the support
		/// classifies the error that way. Changes are accepted only after a successful update.
		/// </summary>
		public void ApplyChanges()
		{
			if (!__applyingChanges)
			{
				if (baseConnectionSupport == null)
				{
					throw new DbToolsException(SR.NoConnection);
				}

				__applyingChanges = true;
				ServiceManager.Wait.Start();
				try
				{
					DoButtonClick(NavigatorButtonType.EndEdit);
					bool fatalError = false;

					baseConnectionSupport.Open();
					CommonDbDataTable table = EditTable;
					table.SelectCommand.Connection = 
						(DbConnection)baseConnectionSupport.LockIDbConnection();
					try
					{
						try
						{
							table.Update();
						}
						catch (Exception exception)
						{
							fatalError = baseConnectionSupport.IsFatalError(exception);
							throw DataColumnViewHelper.WrapUpdateException(exception);
						}
					}
					finally
					{
						baseConnectionSupport.UnlockIDbConnection(table.Connection, fatalError);
						table.SelectCommand.Connection = null;
					}
					dataSet.AcceptChanges();
					__hasChanges = false;
				}
				finally
				{
					ServiceManager.Wait.Stop();
					__applyingChanges = false;
				}
			}
		}

		/// <summary>
		/// Cancels the current edit, rejects every change in the DataSet and clears row errors,
		/// without a prompt.
		/// </summary>
		public void CancelChanges()
		{
			if (dataSet == null) return;
			dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
			dataSet.RejectChanges();
			DataColumnViewHelper.ClearErrors(dataSet);
			__hasChanges = false;
		}

		/// <summary>
		/// True only when idle and at least one table holds rows.
		/// </summary>
		public bool CanClearResults
		{
			get
			{
				if (!IsRefreshing && dataSet != null && dataSet.Tables.Count > 0)
				{
					foreach (DataTable table in dataSet.Tables)
					{
						if (table.Rows.Count > 0)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Discards the current edit and settles cached changes; Cancel in that prompt aborts with
		/// an exception before anything is cleared. Then the tables are emptied, and the binding is
		/// dropped altogether when the data cannot be requeried, e.g. for a multi-table result.
		/// </summary>
		public void ClearResults()
		{
			DoButtonClick(NavigatorButtonType.CancelEdit);
			SaveCachedChanges();
			if (dataSet != null)
			{
				((JallaRel.Common.DbDataSet)dataSet).Clear();
				if (!CanRefreshData)
				{
					ResetDataSource();
				}
			}
			__hasChanges = false;
		}

		/// <summary>
		/// Requires an idle control, a connection, and a single table with non-empty select text,
		/// because SelectCommand returns null for zero or several tables.
		/// </summary>
		public bool CanRefreshData
		{
			get
			{
				bool result = !IsRefreshing && baseConnectionSupport != null && dataSet != null;
				if (result)
				{
					IDbCommand command = SelectCommand;
					result = command != null && command.CommandText != "";
				}
				return result;
			}
		}

		private IDbCommand SelectCommand
		{
			get
			{
				if (HasSingleTable)
				{
					return ((CommonDbDataTable)dataSet.Tables[0]).SelectCommand;
				}
				return null;
			}			
		}
		
		public bool CanStopRefreshData
		{
			get { return IsRefreshing; }
		}

		public bool CanSelectAll
		{
			get { return dataGrid.CanSelectAll; }
		}

		public bool CanExportData()
		{
			return !IsRefreshing && dataGrid != null && dataGrid.MainView != null && 
				dataGrid.MainView.RowCount > 0;
		}

		/// <summary>
		/// Outside paging mode, an unfinished fetch is completed with Fill before the export wizard
		/// opens on the grid's view.
		/// </summary>
		public void ExportData()
		{
			if (!PaginalMode && EditTable != null)
			{
				IDbDataTableWrapper table = (IDbDataTableWrapper)EditTable;
				if (!table.IsFetchFinished)
				{
					table.Fill();
				}
			}
			
			WizardForm.Execute(new DataExportWizard(
				dataGrid.GetViewToExport()));				
		}

		/// <summary>
		/// First and Previous need paging mode, a positive offset and exactly one result table.
		/// </summary>
		public bool CanFirstPage()
		{
			return !IsRefreshing && __paginalMode && 
				dataGrid.CurrentPageOffset > 0 && !HasMultipleResultSets && HasSingleTable;
		}

		public void ShowFirstPage()
		{
			dataGrid.CurrentPageOffset = 0;
			StartRefreshData();
		}

		public bool CanLastPage()
		{
			return false;
		}

		public void ShowLastPage()
		{
			UpdatePagingButtons();
		}

		/// <summary>
		/// Next needs paging mode, a positive page length, and a single table whose last page did
		/// not come back short.
		/// </summary>
		public bool CanNextPage()
		{
			return !IsRefreshing && __paginalMode && HasSingleTable &&
				dataGridView.GridControl != null &&
				!__isLastPage && 
				__pageLength > 0 && !HasMultipleResultSets
				;
		}

		/// <summary>
		/// Moves forward one page; e.g. offset 200 with length 100 becomes 300.
		/// </summary>
		public void ShowNextPage()
		{
			dataGrid.CurrentPageOffset += __pageLength;
			StartRefreshData();
		}

		public bool CanPrevPage()
		{
			return !IsRefreshing && __paginalMode && 
				dataGrid.CurrentPageOffset > 0 && !HasMultipleResultSets && HasSingleTable;
		}

		/// <summary>
		/// Steps back one page and clamps at 0; e.g. offset 150 with length 100 gives 50, and
		/// offset 50 gives 0.
		/// </summary>
		public void ShowPrevPage()
		{
			dataGrid.CurrentPageOffset -= __pageLength;
			if (dataGrid.CurrentPageOffset < 0)
			{
				dataGrid.CurrentPageOffset = 0;
			}
			StartRefreshData();
		}
		
		/// <summary>
		/// Flips cached-updates mode. When leaving the mode, pending changes are offered for saving
		/// first; if the DataSet has changes the row events did not flag, the flag is raised so
		/// that CanUpdate lets the prompt appear. A failure or Cancel puts the check items back and
		/// rethrows, leaving the mode unchanged.
		/// </summary>
		public void ToggleCachedUpdatesMode()
		{
			try
			{
				if (__cachedUpdatesMode && !IsRefreshing)
				{
				    if (__hasChanges || ((ColumnView)dataGrid.FocusedView).FocusedRowModified)
					{
						SaveCachedChanges();
					}
					else if (dataSet != null && dataSet.HasChanges()) 
					{
						__hasChanges = true;
						SaveCachedChanges();
					}
				}
			}
			catch
			{
				miCachedUpdatesMode.Checked = __cachedUpdatesMode;
				btCachedUpdatesMode.Checked = __cachedUpdatesMode;
				throw;
			}
			
			if (dataSet != null)
			{
                // Called before the flip, so the tables receive the new mode as the negation of
                // the current field.
                ApplyCachedUpdatesToTables();
			}
			__cachedUpdatesMode = !__cachedUpdatesMode;
			miCachedUpdatesMode.Checked = __cachedUpdatesMode;
			btCachedUpdatesMode.Checked = __cachedUpdatesMode;
			
			if (toolBar.Visible)
			{
				ServiceManager.Options.SetValue("CachedUpdatesMode", __cachedUpdatesMode);
			}
		}

		/// <summary>
		/// Builds click arguments for the chosen navigator button and passes them to the
		/// navigator's owner, as a navigator click would. Types other than the five listed do
		/// nothing.
		/// </summary>
		public void DoButtonClick(NavigatorButtonType type)
		{
		    NavigatorButtonBase button = null;
		    
		    switch (type)
			{
				case NavigatorButtonType.Append:
					button = dataGrid.EmbeddedNavigator.Buttons.Append;		
					break;
				case NavigatorButtonType.CancelEdit:
					button = dataGrid.EmbeddedNavigator.Buttons.CancelEdit;		
					break;
				case NavigatorButtonType.Edit:
					button = dataGrid.EmbeddedNavigator.Buttons.Edit;		
					break;
				case NavigatorButtonType.EndEdit:
					button = dataGrid.EmbeddedNavigator.Buttons.EndEdit;		
					break;
				case NavigatorButtonType.Remove:
					button = dataGrid.EmbeddedNavigator.Buttons.Remove;		
					break;
				default:
					return;
			}
			
		    NavigatorButtonClickEventArgs e = 
		        new NavigatorButtonClickEventArgs(button);

			((INavigatorOwner)dataGrid.EmbeddedNavigator).OnButtonClick(e);
		}

		private void ApplyCachedUpdatesToTables()
		{
			foreach (CommonDbDataTable table in dataSet.Tables)
			{
				table.CachedUpdates = !__cachedUpdatesMode;
			}
		}

		/// <summary>
		/// The single table of a one-table result, or null for none or several.
		/// </summary>
		private CommonDbDataTable EditTable
		{
			get 
			{
				if (dataSet == null || dataSet.Tables.Count != 1)
				{
					return null;
				}
				return (CommonDbDataTable)dataSet.Tables[0];
			}
		}
		
		/// <summary>
		/// Windowed form only. The caption is the data view caption, then " - " and the connection
		/// text if connected, then " - " and the table's full name if the Tag holds a table.
		/// </summary>
		private void UpdateGridViewTitle()
		{
			if (__windowed)
			{
				dataWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.DataWindowId);
				if (dataWindow != null && __windowed)
				{
					IDbTable table = dataGrid.Tag as IDbTable;
					string text = (table != null ? " - " + ((IDbObject)table).FullName : "");
					dataWindow.FullCaption =  SR.DataViewCaption + (baseConnectionSupport == null ? "" :
						" - " + baseConnectionSupport.DataConnection.Text) + text;
				}
			}
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// For every table: cancels its fetch, clears its constraints, closes it and removes this
		/// control's handlers; then returns the fetch connection.
		/// </summary>
		private void UnbindDataSet(DataSet Value)
		{
			if (Value != null)
			{
				foreach (CommonDbDataTable table in Value.Tables)
				{
					table.CancelFetch();
					table.Constraints.Clear();
					table.Close();
					table.RowChanged -= dataRowChangedHandler;
					table.RowDeleted -= dataRowDeletedHandler;
					table.RowFetched -= rowFetchedHandler;
					table.FetchFinished -= fetchFinishedHandler;
				}
				UnlockFetchDataSetConnection(Value);
			}
		}
		
		/// <summary>
		/// The fetch connection is stored in the DataSet's extended properties and is cleared after
		/// unlocking, so a second call does nothing.
		/// </summary>
		private void UnlockFetchDataSetConnection(DataSet Value)
		{
			if (Value != null)
			{
				IDbConnection connection =
					Value.ExtendedProperties["FetchConnection"] as IDbConnection;
				if (connection != null)
				{
					baseConnectionSupport.UnlockIDbConnection(connection, false);
					Value.ExtendedProperties["FetchConnection"] = null;
				}
			}
		}
		#endregion

		#region Bind to grid
		
		/// <summary>
		/// Entering and leaving focus are reported to the data view service.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			((DataViewService)ServiceManager.DataView).OnDataViewControlEnter(this);
		}
		
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			((DataViewService)ServiceManager.DataView).OnDataViewControlLeave(this);
		}

		/// <summary>
		/// Escape key-downs are routed to ProcessKeyPreview before normal preprocessing, so the
		/// control itself handles the grid's editor or new row.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			if (msg.Msg == WM_KEYDOWN && 
				msg.WParam.ToInt32() == VK_ESCAPE)
			{
				return ProcessKeyPreview(ref msg);
			}
			return base.PreProcessMessage (ref msg);
		}

		/// <summary>
		/// Escape first hides an open editor; otherwise it cancels a row being added. Both cases
		/// report the key as handled. Escape on an ordinary row, and every other key, get default
		/// handling.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == WM_KEYDOWN)
			{
				Keys hotKeys = (Keys)m.WParam.ToInt32();
				if (hotKeys == Keys.Escape)
				{
					ColumnView view = dataGrid.FocusedView as ColumnView;
					if (view.ActiveEditor != null)
					{
						view.HideEditor();
					}
					else if (view.FocusedRowHandle == DevExpress.XtraGrid.GridControl.NewItemRowHandle)
					{
						view.CancelUpdateCurrentRow();
					}
					else
					{
						return base.ProcessKeyPreview (ref m);
					}

					return true;
				}
			}
			return base.ProcessKeyPreview (ref m);
		}

		/// <summary>
		/// Scans each table's schema, kept in its "Schema" extended property, for provider-specific
		/// types whose .NET type is string or byte[]. The first time such a type appears, the
		/// converter from MiscUtils.GetConverter is cached with it. Types with no converter stay
		/// unregistered and are checked again on the next binding.
		/// </summary>
		private void RegisterTClobFacetsConverters()
		{	
			foreach (DataTable dataTable in dataSet.Tables)
			{
				DataTable schemaTable = 
					dataTable.ExtendedProperties["Schema"] as DataTable;
				if (schemaTable != null)
				{
					DataColumn dataTypeColumn = schemaTable.Columns["DataType"];
					DataColumn sqlDataTypeColumn = schemaTable.Columns["ProviderSpecificDataType"];
					if (dataTypeColumn != null && sqlDataTypeColumn != null)
					{
						foreach (DataRow row in schemaTable.Rows)
						{
							Type sqlDataType = row.ItemArray[sqlDataTypeColumn.Ordinal] as Type;
							if (sqlDataType != null && !dataTypes.ContainsKey(sqlDataType))
							{
								Type dataType = row.ItemArray[dataTypeColumn.Ordinal] as Type;
								if (dataType != null && (dataType == typeof(string) ||
									dataType == typeof(byte[])))
								{
									TypeConverter conv =
										MiscUtils.GetConverter(sqlDataType, typeof(string), typeof(byte[]));
									if (conv != null)
									{
										dataTypes.Add(sqlDataType, dataType);
										converters.Add(sqlDataType, conv);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the old binding first. One table binds through DataSource and DataMember; several
		/// tables bind a DataTableList, which leaves DataMember empty.
		/// </summary>
		private void CreateBindings()
		{
			if (dataGrid == null) return;
			dataGrid.DataSource = null;
			dataGrid.DataMember = string.Empty;

			if (dataSet == null) return;
			RegisterTClobFacetsConverters();

			if (dataSet.Tables.Count == 1)
			{
				dataGrid.DataSource = dataSet;
				dataGrid.DataMember = dataSet.Tables[0].TableName;
			}
			else
			{
				dataGrid.DataSource = new DataTableList(dataSet);
			}
		}

		/// <summary>
		/// Card view is used only when requested and the result has at most one table; several
		/// tables always use the grid. With updateTag, the other view is assigned first, so the
		/// final assignment is a real change even when that view is already the main one.
		/// </summary>
		private void SetMainView(bool updateTag)
		{
			if (dataGrid == null)
				return;
			if (!__cardViewMode || (__cardViewMode && 
				dataSet != null && dataSet.Tables.Count > 1))
			{
				if (updateTag)
				{
					dataGrid.MainView = dataCardView;
				}
				dataGrid.MainView = dataGridView;
			}
			else
			{
				if (updateTag)
				{
					dataGrid.MainView = dataGridView;
				}
				dataGrid.MainView = dataCardView;
				dataCardView.OptionsView.ShowQuickCustomizeButton = dataSet != null;
				dataCardView.CardWidth = 150;
			}
			((ColumnView)dataGrid.MainView).Columns.Clear();
		}
		
		/// <summary>
		/// Drops the DataSet and binding and clears the main view's columns.
		/// </summary>
		private void ResetDataSource()
		{
			dataSet = null;
			CreateBindings();
			SetMainView(true);
			((ColumnView)dataGrid.MainView).Columns.Clear();
		}


		/// <summary>
		/// Sets editability on the main view only, and only when data is bound.
		/// </summary>
		private void ApplyReadOnlyFlagsToDataView()
		{
			if (dataGrid == null || dataSet == null)
				return;
            ColumnView view = dataGrid.MainView as ColumnView;
            if (view == null)
            {
                return;
            }
			view.OptionsBehavior.Editable = !InternalReadOnly;
		}
		#endregion

		#region Menu
		/// <summary>
		/// Sets captions, hints and images for the menu items and their toolbar twins, then builds
		/// the context menu; the true argument of a LinkPersistInfo starts a new group. It relies
		/// on InitializeComponent and on ColumnsMenu having been created.
		/// </summary>
		private void CreatePopUpMenu()
		{
			// Initialize the buttons.
			miLobView.Caption = SR.LobViewCaption;
			miLobView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(111);

			miStartRefresh.Caption = SR.RefreshDataCmdText;
			miStartRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
			btStartRefresh.Hint = SR.RefreshDataCmdToolTip;
			btStartRefresh.ImageIndex = miStartRefresh.ImageIndex;

			miStopRefresh.Caption = SR.StopRefreshDataCmdText;
			miStopRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
			btStopRefresh.Hint = SR.StopRefreshDataCmdToolTip;
			btStopRefresh.ImageIndex = 
											ServiceManager.ImageRepository.GetImageIndex(208);
			
			miClear.Caption = SR.ClearCmdText;
			miClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1000);
			btClear.Hint = SR.ClearCmdToolTip;
			btClear.ImageIndex = miClear.ImageIndex;

			miObserverMode.Caption = SR.ObserverCmdText;
			btObserverMode.Hint = SR.ObserverCmdToolTip;
			miObserverMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(109);
			btObserverMode.ImageIndex = miObserverMode.ImageIndex;

			miCachedUpdatesMode.Caption = SR.CachedUpdatesModeCmdText;
			miCachedUpdatesMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1003);
			btCachedUpdatesMode.Hint = SR.CachedUpdatesModeCmdToolTip;
			btCachedUpdatesMode.ImageIndex = miCachedUpdatesMode.ImageIndex;

			miApplyChanges.Caption = SR.ApplyChangesCmdText;
			miApplyChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1001);
			btApplyChanges.ImageIndex = miApplyChanges.ImageIndex;
			btApplyChanges.Hint = SR.ApplyChangesCmdToolTip;

			miCancelChanges.Caption = SR.CancelChangesCmdText;
			miCancelChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1002);
			btCancelChanges.ImageIndex = miCancelChanges.ImageIndex;
			btCancelChanges.Hint = SR.CancelChangesCmdToolTip;
			
			
			miExportData.Caption = SR.ExportDataCmdText;
			miExportData.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1004);
			btExportData.ImageIndex = miExportData.ImageIndex;
			btExportData.Hint = SR.ExportDataCmdToolTip;

			miPaginalMode.Caption = SR.PaginalModeCmdText;
			miAutoSearchMode.Caption = SR.AutoSearchModeCmdText;
			miAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1018);
			btAutoSearchMode.Hint = SR.AutoSearchModeCmdToolTip;
			btAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1018);
			
			miPaginalMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1005);
			btPaginalMode.ImageIndex = miPaginalMode.ImageIndex;
			btPaginalMode.Hint = SR.PaginalModeCmdToolTip;
			
			btFirstPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1006);
			btPrevPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1009);
			btNextPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1008);
			btLastPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1007);
			
			btFirstPage.Hint = SR.FirstPageCmdToolTip;
			btPrevPage.Hint = SR.PrevPageCmdToolTip;
			edPageLength.Hint = SR.PageLengthCmdToolTip;
			btNextPage.Hint = SR.NextPageCmdToolTip;
			btLastPage.Hint = SR.LastPageCmdToolTip;

			miGridView.Caption = SR.SwitchToGridViewCmdText;
			btGridView.Hint = SR.SwitchToGridViewCmdToolTip;
			miGridView.ImageIndex = btGridView.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1016);

			miCardView.Caption = SR.SwitchToCardViewCmdText;
			btCardView.Hint = SR.SwitchToCardViewCmdToolTip;
			miCardView.ImageIndex = btCardView.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1017);

			miNewRow.Caption = SR.NewRowCmdText;
			miNewRow.Hint = SR.NewRowCmdToolTip;
			miNewRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1019);
			
			miDelRow.Caption = SR.DelRowCmdText;
			miDelRow.Hint = SR.DelRowCmdToolTip;
			miDelRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
			
			miPrint.Caption = SR.PrintCmdText;
			miPrint.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(103);
			
	                       
			// Create a popup menu.
			ColumnsMenu.CloseUp +=new EventHandler(ColumnsMenu_CloseUp);
			ColumnsMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
																		 new LinkPersistInfo(miNewRow),
																		 new LinkPersistInfo(miDelRow),
																		 new LinkPersistInfo(miStartRefresh,true),
																		 new LinkPersistInfo(miClear),
																		 new LinkPersistInfo(miCachedUpdatesMode,true),
																		 new LinkPersistInfo(miApplyChanges),
																		 new LinkPersistInfo(miCancelChanges),
																		 new LinkPersistInfo(miPaginalMode,true),
																		 new LinkPersistInfo(miGridView,true),
																		 new LinkPersistInfo(miCardView),
																		 new LinkPersistInfo(miObserverMode,true),
																		 new LinkPersistInfo(miAutoSearchMode,true),
		 																new LinkPersistInfo(miLobView),
																		 new LinkPersistInfo(miExportData),
																		 new LinkPersistInfo(miPrint, true),});
                        

			barManager.Items.AddRange(new BarItem[] {
													miLobView,
													miStartRefresh,
													miStopRefresh,
													miClear,
													miObserverMode,
													miCachedUpdatesMode,
													miApplyChanges,
													miCancelChanges,
													miAutoSearchMode,
													miExportData,
													miPaginalMode,
													miCardView,
													miNewRow,
													miDelRow});
			
			edPageLength.EditValue = __pageLength;

		}
		#endregion       

		/// <summary>
		/// Clears the data, then compares a reader's field names and types with the single table's
		/// columns in order. Any difference, including the column count, clears the relations and
		/// columns. It also returns true when there is no data.
		/// </summary>
		private bool ResetTableSchema(IDataReader reader)
		{
			ClearResults();
			if (dataSet == null || dataSet.Tables.Count == 0)
			{
				return true;
			}

			DataTable table = EditTable;
			bool schemaChanged = table.Columns.Count != reader.FieldCount;
			if (!schemaChanged)
			{
				for (int i = 0; i < reader.FieldCount; i++)
				{
					schemaChanged = reader.GetName(i) != table.Columns[i].ColumnName ||
						reader.GetFieldType(i) != table.Columns[i].DataType;
					if (schemaChanged)
					{
						break;
					}
				}
			}

			if (schemaChanged)
			{
				dataSet.Relations.Clear();
				table.Columns.Clear();
			}
			return schemaChanged;
		}

		/// <summary>
		/// Creates the bar items, toolbar, page-length combo box and grid with its two views; each
		/// toolbar button shares its click handler with the matching popup item. The page-length
		/// combo offers 10, 100 and 1000, refuses null, and validates typed text through
		/// TrySetPageLength.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			miLobView = new BarButtonItem();
			miStartRefresh = new BarButtonItem();
			miStopRefresh = new BarButtonItem();
			miClear = new BarButtonItem();
			miCachedUpdatesMode = new BarCheckItem();
			miApplyChanges = new BarButtonItem();
			miCancelChanges = new BarButtonItem();
			miExportData = new BarButtonItem();
			miPaginalMode = new BarCheckItem();
			miAutoSearchMode = new BarCheckItem();
			btStartRefresh = new BarButtonItem();
			btStopRefresh = new BarButtonItem();
			btClear = new BarButtonItem();
			this.btCachedUpdatesMode = new BarCheckItem();
			btAutoSearchMode = new BarCheckItem();
			btApplyChanges = new BarButtonItem();
			btCancelChanges = new BarButtonItem();
			btExportData = new BarButtonItem();
			btPaginalMode = new BarCheckItem();
			btFirstPage = new BarButtonItem();
			btPrevPage = new BarButtonItem();
			edPageLength = new BarEditItem();
			edPageLengthRepositoryItem = new RepositoryItemComboBox();
			btNextPage = new BarButtonItem();
			btLastPage = new BarButtonItem();
			this.btObserverMode = new BarCheckItem();
			this.miObserverMode = new BarCheckItem();
			this.btGridView = new BarButtonItem();
			this.miGridView = new BarButtonItem();
			this.btCardView = new BarButtonItem();
			this.miCardView = new BarButtonItem();
			miNewRow = new BarButtonItem();
			miDelRow = new BarButtonItem();
			miPrint = new BarButtonItem();
			this.barManager = new BarManager();
			this.toolBar = new Bar();
			this.barAndDockingController1 = new BarAndDockingController(components);
			barDockControlTop = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			this.dataGrid = new DataGridControl();
			this.dataGridView = new DataGridView();
			this.dataCardView = new DataCardView();
			((ISupportInitialize)this.barManager).BeginInit();
			((ISupportInitialize)this.barAndDockingController1).BeginInit();
			((ISupportInitialize)this.dataGrid).BeginInit();
			((ISupportInitialize)this.dataGridView).BeginInit();
			((ISupportInitialize)this.dataCardView).BeginInit();
			this.SuspendLayout();
			// 
			// miLobView
			// 
			this.miLobView.Id = -1;
			this.miLobView.Name = "miLobView";
			this.miLobView.ItemClick += new ItemClickEventHandler(miLobView_ItemClick);
			// 
			// miStartRefresh
			// 
			this.miStartRefresh.Id = -1;
			this.miStartRefresh.Name = "miStartRefresh";
			this.miStartRefresh.ItemClick += new ItemClickEventHandler(miStartRefresh_ItemClick);
			// 
			// miStopRefresh
			// 
			this.miStopRefresh.Id = -1;
			this.miStopRefresh.Name = "miStopRefresh";
			this.miStopRefresh.ItemClick += new ItemClickEventHandler(miStopRefresh_ItemClick);
			// 
			// miClear
			// 
			this.miClear.Id = -1;
			this.miClear.Name = "miClear";
			this.miClear.ItemClick += new ItemClickEventHandler(miClear_ItemClick);
			// 
			// miCachedUpdatesMode
			// 
			this.miCachedUpdatesMode.Id = -1;
			this.miCachedUpdatesMode.Name = "miCachedUpdatesMode";
			this.miCachedUpdatesMode.ItemClick += new ItemClickEventHandler(miCachedUpdatesMode_ItemClick);
			// 
			// miApplyChanges
			// 
			this.miApplyChanges.Id = -1;
			this.miApplyChanges.Name = "miApplyChanges";
			this.miApplyChanges.ItemClick += new ItemClickEventHandler(miApplyChanges_ItemClick);
			// 
			// miCancelChanges
			// 
			this.miCancelChanges.Id = -1;
			this.miCancelChanges.Name = "miCancelChanges";
			this.miCancelChanges.ItemClick += new ItemClickEventHandler(miCancelChanges_ItemClick);
			// 
			// miExportData
			// 
			this.miExportData.Id = -1;
			this.miExportData.Name = "miExportData";
			this.miExportData.ItemClick += new ItemClickEventHandler(miExportData_ItemClick);
			// 
			// miPaginalMode
			// 
			this.miPaginalMode.Id = -1;
			this.miPaginalMode.Name = "miPaginalMode";
			this.miPaginalMode.ItemClick += new ItemClickEventHandler(miPaginalMode_ItemClick);
			// 
			// miAutoSearchMode
			// 
			this.miAutoSearchMode.Id = -1;
			this.miAutoSearchMode.Name = ConfigRes.CmdAutoSearchMode;
			this.miAutoSearchMode.ItemClick += new ItemClickEventHandler(miAutoSearchMode_ItemClick);
			// 
			// btStartRefresh
			// 
			this.btStartRefresh.Id = 0;
			this.btStartRefresh.Name = "btStartRefresh";
			this.btStartRefresh.ItemClick += new ItemClickEventHandler(miStartRefresh_ItemClick);
			// 
			// btStopRefresh
			// 
			this.btStopRefresh.Id = 1;
			this.btStopRefresh.Name = "btStopRefresh";
			this.btStopRefresh.ItemClick += new ItemClickEventHandler(miStopRefresh_ItemClick);
			// 
			// btClear
			// 
			this.btClear.Id = 2;
			this.btClear.Name = "btClear";
			this.btClear.ItemClick += new ItemClickEventHandler(miClear_ItemClick);
			// 
			// btCachedUpdatesMode
			// 
			this.btCachedUpdatesMode.Id = 3;
			this.btCachedUpdatesMode.Name = "btCachedUpdatesMode";
			this.btCachedUpdatesMode.ItemClick += new ItemClickEventHandler(miCachedUpdatesMode_ItemClick);
			// 
			// btApplyChanges
			// 
			this.btApplyChanges.Id = 4;
			this.btApplyChanges.Name = "btApplyChanges";
			this.btApplyChanges.ItemClick += new ItemClickEventHandler(miApplyChanges_ItemClick);
			// 
			// btCancelChanges
			// 
			this.btCancelChanges.Id = 5;
			this.btCancelChanges.Name = "btCancelChanges";
			this.btCancelChanges.ItemClick += new ItemClickEventHandler(miCancelChanges_ItemClick);
			// 
			// btExportData
			// 
			this.btExportData.Id = 6;
			this.btExportData.Name = "btExportData";
			this.btExportData.ItemClick += new ItemClickEventHandler(miExportData_ItemClick);
			// 
			// btPaginalMode
			// 
			this.btPaginalMode.Id = 7;
			this.btPaginalMode.Name = "btPaginalMode";
			this.btPaginalMode.ItemClick += new ItemClickEventHandler(miPaginalMode_ItemClick);
			// 
			// btFirstPage
			// 
			this.btFirstPage.Id = 8;
			this.btFirstPage.Name = "btFirstPage";
			this.btFirstPage.ItemClick += new ItemClickEventHandler(btFirstPage_ItemClick);
			// 
			// btPrevPage
			// 
			this.btPrevPage.Id = 9;
			this.btPrevPage.Name = "btPrevPage";
			this.btPrevPage.ItemClick += new ItemClickEventHandler(btPrevPage_ItemClick);
			// 
			// edPageLength
			// 
			this.edPageLength.Id = 10;
			this.edPageLength.Name = "edPageLength";
			this.edPageLength.Edit = edPageLengthRepositoryItem;
			this.edPageLengthRepositoryItem.AutoComplete = false;
			this.edPageLengthRepositoryItem.AllowFocused = true;
			this.edPageLengthRepositoryItem.Items.Add("10");
			this.edPageLengthRepositoryItem.Items.Add("100");
			this.edPageLengthRepositoryItem.Items.Add("1000");
			this.edPageLengthRepositoryItem.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this.edPageLengthRepositoryItem.Validating += new CancelEventHandler(edPageLength_Validating);
			// 
			// btNextPage
			// 
			this.btNextPage.Id = 11;
			this.btNextPage.Name = "btNextPage";
			this.btNextPage.ItemClick += new ItemClickEventHandler(btNextPage_ItemClick);
			// 
			// btLastPage
			// 
			this.btLastPage.Id = 12;
			this.btLastPage.Name = "btLastPage";
			this.btLastPage.ItemClick += new ItemClickEventHandler(btLastPage_ItemClick);
			// 
			// miObserverMode
			// 
			this.miObserverMode.Id = -1;
			this.miObserverMode.Name = "ObserverMode";
			this.miObserverMode.ItemClick += new ItemClickEventHandler(miObserverMode_ItemClick);
			// 
			// btObserverMode
			// 
			this.btObserverMode.Id = 13;
			this.btObserverMode.Name = "btObserverMode";
			this.btObserverMode.ItemClick += new ItemClickEventHandler(miObserverMode_ItemClick);
			// 
			// btAutoSearchMode
			// 
			this.btAutoSearchMode.Id = 14;
			this.btAutoSearchMode.Name = "btAutoSearchMode";
			this.btAutoSearchMode.ItemClick += new ItemClickEventHandler(miAutoSearchMode_ItemClick);
			// 
			// miGridView
			// 
			this.miGridView.ButtonStyle = BarButtonStyle.Check;
			this.miGridView.GroupIndex = 2;
			this.miGridView.Id = -1;
			this.miGridView.Name = "GridView";
			this.miGridView.ItemClick += new ItemClickEventHandler(miGridView_ItemClick);
			// 
			// btGridView
			// 
			this.btGridView.ButtonStyle = BarButtonStyle.Check;
			this.btGridView.GroupIndex = 1;
			this.btGridView.Id = 13;
			this.btGridView.Name = "btGridView";
			this.btGridView.ItemClick += new ItemClickEventHandler(miGridView_ItemClick);
			// 
			// miCardView
			// 
			this.miCardView.ButtonStyle = BarButtonStyle.Check;
			this.miCardView.GroupIndex = 2;
			this.miCardView.Id = -1;
			this.miCardView.Name = "CardView";
			this.miCardView.ItemClick += new ItemClickEventHandler(miCardView_ItemClick);
			// 
			// btCardView
			// 
			this.btCardView.ButtonStyle = BarButtonStyle.Check;
			this.btCardView.GroupIndex = 1;
			this.btCardView.Id = 13;
			this.btCardView.Name = "btCardView";
			this.btCardView.ItemClick += new ItemClickEventHandler(miCardView_ItemClick);
			// 
			// miNewRow
			// 
			this.miNewRow.Id = -1;
			this.miNewRow.Name = "NewRow";
			this.miNewRow.ItemClick += new ItemClickEventHandler(miNewRow_ItemClick);
			// 
			// miDelRow
			// 
			this.miDelRow.ItemClick += new ItemClickEventHandler(miDelRow_ItemClick);
			// 
			// miPrint
			// 
			this.miPrint.Id = -1;
			this.miPrint.Name = "Print";
			this.miPrint.ItemClick += new ItemClickEventHandler(miPrint_ItemClick);
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.Bars.AddRange(new Bar[] {
														this.toolBar});
			this.barManager.Controller = this.barAndDockingController1;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new BarItem[] {
															this.btCachedUpdatesMode,
															this.btApplyChanges,
															this.btCancelChanges,
															this.btStartRefresh,
															this.btStopRefresh,
															this.btClear,
															btExportData,
															btPaginalMode,
															btFirstPage,
															btPrevPage,
															this.edPageLength,
															btNextPage,
															btLastPage,
															this.btObserverMode,
															this.btGridView,
															this.btCardView,
															btAutoSearchMode});
			this.barManager.MaxItemId = 12;
			this.barManager.MenuAnimationType = AnimationType.System;
			this.barManager.ItemClick += new ItemClickEventHandler(barManager_ItemClick);
			// 
			// toolBar
			// 
			this.toolBar.BarName = "Tool Bar";
			this.toolBar.CanDockStyle = BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								  new LinkPersistInfo(this.btStartRefresh), 
																								  new LinkPersistInfo(this.btStopRefresh), 
																								  new LinkPersistInfo(this.btClear), 
																								  new LinkPersistInfo(this.btCachedUpdatesMode, true), 
																								  new LinkPersistInfo(this.btApplyChanges), 
																								  new LinkPersistInfo(this.btCancelChanges), 
																								  new LinkPersistInfo(btPaginalMode, true), 
																								  new LinkPersistInfo(btFirstPage), 
																								  new LinkPersistInfo(btPrevPage), 
																								  new LinkPersistInfo(this.edPageLength), 
																								  new LinkPersistInfo(btNextPage), 
																								  new LinkPersistInfo(btLastPage), 
																								  new LinkPersistInfo(this.btGridView, true), 
																								  new LinkPersistInfo(this.btCardView), 
																								  new LinkPersistInfo(this.btObserverMode, true), 
																								  new LinkPersistInfo(btAutoSearchMode, true), 
																								  new LinkPersistInfo(btExportData)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			// 
			// barAndDockingController1
			// 
			this.barAndDockingController1.PaintStyleName = "Office2003";
			this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController1.PropertiesBar.ScaleIcons = false;
			// 
			// dataGrid
			// 
			this.dataGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.dataGrid.Location = new System.Drawing.Point(1, 0);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(150, 127);
			this.dataGrid.TabIndex = 4;
			this.dataGrid.UseEmbeddedNavigator = true;
			this.dataGrid.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			this.dataGrid.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dataGrid.MouseUp += new MouseEventHandler(dataGrid_MouseUp);
			this.dataGrid.KeyDown += new KeyEventHandler(dataGrid_KeyDown);
			this.dataGrid.KeyUp += new KeyEventHandler(dataGrid_KeyUp);
            this.dataGrid.ViewRegistered += new ViewOperationEventHandler(dataGrid_ViewRegistered);
            this.dataGrid.ViewRemoved += new ViewOperationEventHandler(dataGrid_ViewRemoved);
            this.dataGrid.VisibleChanged += new EventHandler(dataGrid_VisibleChanged);
            // 
            // dataGridView
            // 
			this.dataGridView.GridControl = this.dataGrid;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.CellValueChanged += new CellValueChangedEventHandler(DataGridView_CellValueChanged);
			// 
			// dataCardView
			// 
			this.dataCardView.GridControl = this.dataGrid;
			this.dataCardView.Name = "dataCardView";
			this.dataCardView.CellValueChanged += new CellValueChangedEventHandler(DataGridView_CellValueChanged);
			// 
			// DataViewControl
			// 
			this.AllowDrop = true;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(barDockControlTop);
			this.Name = "DataViewControl";
			((ISupportInitialize)this.barManager).EndInit();
			((ISupportInitialize)this.barAndDockingController1).EndInit();
			((ISupportInitialize)this.dataGrid).EndInit();
			((ISupportInitialize)this.dataGridView).EndInit();
			((ISupportInitialize)this.dataCardView).EndInit();
			this.ResumeLayout(false);

		}

		private void SetStrings()
		{
			miCardView.Description = ServicesRes.DataViewControl_miCardViewDescription;
			miPrint.Description = ServicesRes.DataViewControl_miPrintDescription;
			toolBar.Text = ServicesRes.DataViewControl_toolControlText;
		}

		/// <summary>
		/// Needs a non-negative row handle, which excludes special negative handles such as the
		/// new-item row.
		/// </summary>
		public bool CanEmptyCell()
		{
			ColumnView view = dataGrid.FocusedView as ColumnView;
			return (view != null) && (view.FocusedRowHandle >= 0);
		}

		/// <summary>
		/// Writes DBNull into the focused cell (Ctrl+0) and refreshes the navigator buttons' state.
		/// </summary>
		public void EmptyCell()
		{
			ColumnView view = dataGrid.FocusedView as ColumnView;
			if (view != null)
			{
				view.SetRowCellValue(
					view.FocusedRowHandle, view.FocusedColumn, DBNull.Value);
				dataGrid.EmbeddedNavigator.Buttons.UpdateButtonsState();
			}
		}
		
		/// <summary>
		/// With a sender, the stored option is flipped and saved; with null, it is only applied.
		/// When on, the explorer selection is followed and the current selection is shown at once;
		/// when off, the pending timer is stopped and the handler removed.
		/// </summary>
		public void ToggleObserverMode(object sender)
		{
			bool observerMode = (bool)ServiceManager.Options.GetValue("ObserverMode");
			if (sender != null)
			{
				observerMode = !observerMode;
				ServiceManager.Options.SetValue("ObserverMode", observerMode);
			}

			miObserverMode.Checked = observerMode;
			btObserverMode.Checked = observerMode;
			if (observerMode)
			{
				if (HierarchyWindowSelectionChangedHandler == null)
				{
					HierarchyWindowSelectionChangedHandler = 
						new EventHandler(HierarchyWindow_SelectionChanged);
				}
				ServiceManager.Explorer.HierarchyWindow.SelectionChanged += 
					HierarchyWindowSelectionChangedHandler;
				observerTimer_Tick(observerTimer, null);
			}
			else
			{
				observerTimer.Enabled = false;
				ServiceManager.Explorer.HierarchyWindow.SelectionChanged -= 
					HierarchyWindowSelectionChangedHandler;
			}
		}

		/// <summary>
		/// Select All command: the handler selects all grid rows, and the updater keeps the command
		/// visible and enabled only when the grid can select all.
		/// </summary>
		private void Handler_CmdSelectAll(ICommand command, ref CommandStatus result)
		{
			SelectAll();
			result = CommandStatus.Normal;
		}

		private void Updater_CmdSelectAll(ICommand command, ref CommandStatus result)
		{
			command.Visible = true;
			command.Enabled = CanSelectAll;
			result = CommandStatus.Normal;
		}
		
		/// <summary>
		/// Ignored while refreshing and for Commit actions. Any other change sets __hasChanges only
		/// in cached mode; outside that mode the flag stays false.
		/// </summary>
		private void DataTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (IsRefreshing)
				return;
			if (e.Action != DataRowAction.Commit)
			{
				__hasChanges = __cachedUpdatesMode;
				if (__hasChanges)
				{
					DataWindowView_stateChanged(this, null);
				}
			}
		}

		private void DataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			if (IsRefreshing)
				return;
			if (e.Action != DataRowAction.Commit)
			{
				__hasChanges = __cachedUpdatesMode;
				if (__hasChanges)
				{
					DataWindowView_stateChanged(this, null);
				}
			}
		}

		/// <summary>
		/// Runs between fetched rows. It disables the navigator, releases mouse capture held by the
		/// grid, and lets WinUtils.DoEvents process messages with FindWhat as the filter; a true
		/// result stops the refresh. __isUpdatingGrid stays set meanwhile, so scroll moves are
		/// recorded.
		/// </summary>
		private void ProcessFetchMessages()
		{
			__isUpdatingGrid = true;
			try
			{
				if (dataGrid.EmbeddedNavigator != null)
				{
					dataGrid.EmbeddedNavigator.Enabled = false;
				}
				
				if (JallaRel.Common.UnsafeNativeMethods.GetCapture() == dataGrid.Handle)
				{
					JallaRel.Common.UnsafeNativeMethods.ReleaseCapture();
				}
				
				if (WinUtils.DoEvents(new JallaRel.Common.UnsafeNativeMethods.WndProc(FindWhat)))
				{
					StopRefreshData();
				}
			}
			finally
			{
				if (dataGrid.EmbeddedNavigator != null)
				{
					dataGrid.EmbeddedNavigator.Enabled = true;
				}
				__isUpdatingGrid = false;
			}
		}
										
		/// <summary>
		/// Filter for the message pump: returns 1 for messages not aimed at the grid, for paint,
		/// erase-background and focus messages, and for private messages at WM_USER or above;
		/// returns 0 for the grid's other messages, such as key and mouse input.
		/// </summary>
		private int FindWhat(IntPtr hWnd, int Msg, IntPtr WParam, IntPtr LParam)
		{
			if (hWnd != dataGrid.Handle || 
				Msg == WM_PAINT || 
				Msg == WM_ERASEBKGND || 
				Msg == WM_SETFOCUS || 
				Msg == WM_KILLFOCUS || 
				Msg >= WM_USER)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Records scroll moves only while messages are pumped during a fetch.
		/// </summary>
		private void vScrollBar_ValueChanged(object sender, EventArgs e)
		{
			if (__isUpdatingGrid)
				scrollBarValue = vScrollBar.Value;
		}
				
		#region Curve States

		/// <summary>
		/// Begins a fetch run: resets the wait sum, takes a timing mark, updates buttons, starts
		/// the 100 ms timer and pumps messages once.
		/// </summary>
		private void StartRefreshInternal()
		{
			__fetching = true;
			__waitRefreshCurve = 0;
			__timeRefreshCurve = MiscUtils.StartTiming();
			DataWindowView_stateChanged(this, null);
			timerRefreshCurve.Enabled = true;
			ProcessFetchMessages();
		}
		
		/// <summary>
		/// Ends a fetch run and reapplies the last scroll position recorded during pumping. The
		/// loop clears the record before each assignment and repeats only if the assignment
		/// recorded a new one.
		/// </summary>
		private void StopRefreshInternal()
		{
			__fetching = false;
			__waitRefreshCurve = 0;
			timerRefreshCurve.Enabled = false;
			if (vScrollBar != null)
			{
				while (scrollBarValue >= 0)
				{
					int prevScrollBarValue = scrollBarValue;
					scrollBarValue = -1;
					vScrollBar.Value = prevScrollBarValue;
				}
			}
			dataGrid.Cursor = Cursors.Arrow;
			DataWindowView_stateChanged(this, null);
		}
		#endregion
		
		/// <summary>
		/// Called for each fetched row. The first row of a run starts the run; then the time since
		/// the previous row is added to the wait sum. Crossing 1 switches the cursor to
		/// AppStarting. Each time the sum rounds to a new tenth, e.g. from 0.24 to 0.26, the timer
		/// restarts and messages are pumped. The mark is retaken last, so time spent pumping is not
		/// counted as wait.
		/// </summary>
		void DataTable_RowFetched(object sender, EventArgs e)
		{
			if (!__fetching)
			{
				StartRefreshInternal();
			}
			
			double oldTimeRefreshCurve = __waitRefreshCurve;
			__waitRefreshCurve += MiscUtils.FinishTiming(__timeRefreshCurve);

			if (oldTimeRefreshCurve < maxSeqNearCurveY && __waitRefreshCurve >= maxSeqNearCurveY)
			{
				dataGrid.Cursor = Cursors.AppStarting;
			}
			
			if (Math.Round(oldTimeRefreshCurve * maxSeqNearCurveX) != Math.Round(__waitRefreshCurve * maxSeqNearCurveX))
			{
				timerRefreshCurve.Enabled = false;
				timerRefreshCurve.Enabled = true;
				ProcessFetchMessages();
			}
			
			__timeRefreshCurve = MiscUtils.StartTiming();	
		}
		
		/// <summary>
		/// Returns the fetch connection. Outside paging mode the whole result has arrived, so Next
		/// stays disabled.
		/// </summary>
		void DataTable_FetchFinished(object sender, EventArgs e)
		{
			UnlockFetchDataSetConnection(dataSet);
			if (!__paginalMode)
			{
				__isLastPage = true;
			}
		}
		
		/// <summary>
		/// Embedded form only: closing the document whose data view is this control is cancelled
		/// while rows are still being fetched.
		/// </summary>
		void Documents_DocumentClosing(object sender, DocumentEventArgs e)
		{
			if(__windowed)
				return;
			
			IDocumentView dataView = e.Document.Views[ConfigRes.Data];
			if (dataView != null && dataView.Control == this && __fetching)
			{
				ServiceManager.Messages.ShowMessage(this, SR.CannotCloseDocument);
				((CancelDocumentEventArgs)e).Cancel = true;
			}
		}

		void miLobView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			lobViewWindow.Activate();
		}
		
		/// <summary>
		/// Each selection change restarts the 1001 ms observer timer, so quick successive
		/// selections lead to a single query for the last one, about a second after the selection
		/// stops changing.
		/// </summary>
		void HierarchyWindow_SelectionChanged(object sender, EventArgs e)
		{
			if ((bool)ServiceManager.Options.GetValue("ObserverMode") && 
				Visible && CanFocus)
			{
				__changeTableWhenIfNeeded = true;
				observerTimer.Enabled = false;
				observerTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Fires 100 ms after the last restart. The fetch counts as paused, and the run ends unless
		/// something else is still refreshing; a later row starts a new run with a fresh wait sum.
		/// </summary>
		void timerRefreshCurve_Tick(object sender, EventArgs e)
		{
			__fetching = false;
			if (!IsRefreshing)
			{
				StopRefreshInternal();
			}
		}

		/// <summary>
		/// One-shot: shows the first selected explorer node when nothing is refreshing and the node
		/// is a table whose object type is not "Cluster".
		/// </summary>
		void observerTimer_Tick(object sender, EventArgs e)
		{
			observerTimer.Enabled = false;
			if (!IsRefreshing)
			{
				INode node = null;
				if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Length > 0)
				{
					node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
				}
				if (node != null && node.NodeObject is IDbTable &&
					((IDbObject)node.NodeObject).ObjectType != "Cluster")
				{					
					DescribeTable((IDbTable)node.NodeObject);
				}
			}
		}

		/// <summary>
		/// Rejected text keeps focus in the editor and shows the invalid-page-length message.
		/// </summary>
		void edPageLength_Validating(object sender, CancelEventArgs e)
		{
			e.Cancel = !TrySetPageLength(((DevExpress.XtraEditors.BaseEdit)sender).Text);
			if (e.Cancel)
			{
				ServiceManager.Messages.ShowError(
					(sender as Control), SR.DataViewControl_InvalidPageLength);
			}
		}

		/// <summary>
		/// One-shot delay before the LOB viewer follows the grid; skipped once the control is
		/// disposed.
		/// </summary>
		void lobViewTimer_Tick(object sender, EventArgs e)
		{
			lobViewTimer.Stop();
			if (IsDisposed)
				return;
			UpdateLobViewer();
		}
		
		/// <summary>
		/// Feeds the focused cell to the LOB window when that window is visible and data is bound.
		/// A column with a LOB repository editor supplies its own LOB data and the raw value;
		/// string and byte[] columns pass their value directly.
		/// </summary>
		public void UpdateLobViewer()
		{
			if (!lobViewWindow.Visible || dataSet == null)
				return;

			if (dataGrid == null || !dataGrid.IsHandleCreated)
			{
				return;
			}

			ColumnView view = dataGrid.FocusedView as ColumnView;
			if (view == null)
			{
				return;
			}
			GridColumn subColumn = view.FocusedColumn;

			if (subColumn == null)
			{
				return;
			}

			// Get LOB value depending of the column type
			object valueToBind = null;
			ILobData lobData = null;
			if (subColumn.ColumnEdit is RepositoryItemBaseLobEdit)
			{
				lobData = 
					((RepositoryItemBaseLobEdit)subColumn.ColumnEdit).DefaultLobData 
					as ILobData;
				valueToBind = view.FocusedValue;
			}
			else
			{
				Type dataType = null;
				Type columnType = subColumn.ColumnType;
				TypeConverter converter = null;
				if (columnType == typeof(string) || columnType == typeof(byte[]))
				{
					dataType = columnType;
				}
				else
				{
					dataType = dataTypes[subColumn.ColumnType] as Type;
					converter = converters[subColumn.ColumnType] as TypeConverter;
				}
				// Other column types are shown only when RegisterTClobFacetsConverters cached a
				// target type for them; DBNull passes through unconverted. The Lob flag is true
				// for a byte[] target.
				if (dataType != null)
				{
					if (converter == null || view.FocusedValue == DBNull.Value)
					{
						valueToBind = view.FocusedValue;
					}
					else
					{
						valueToBind = converter.ConvertTo(view.FocusedValue, dataType);
					}
					lobData = new Lob(dataType == typeof(byte[]));
				}
			}

			// A null value (not DBNull), or no LOB data, clears the viewer and ends its edit.
			if (valueToBind == null || lobData == null)
			{
				((LobViewControl)(lobViewWindow.HostedControl)).ClearView();
				((LobViewControl)(lobViewWindow.HostedControl)).EndEdit();
				return;
			}

			lobData.Initialize(valueToBind);
			((LobViewControl)(lobViewWindow.HostedControl)).BeginEdit(lobData);
		}

		/// <summary>
		/// With disable, the timer is stopped first, so the 200 ms wait starts over. Setting
		/// Enabled to true on a running timer leaves it running. The timer runs only while the LOB
		/// window is visible and hosts a LobViewControl.
		/// </summary>
		private void LobViewTimersActivate(bool disable)
		{
			if (lobViewTimer == null || lobViewWindow == null)
			{
				return;
			}
			
			if (disable)
			{
				lobViewTimer.Stop();
			}

            lobViewTimer.Enabled = lobViewWindow.Visible && (lobViewWindow.HostedControl is LobViewControl);
		}

		/// <summary>
		/// Focus moves restart the LOB delay, while got-focus and cell edits below only make sure
		/// the timer runs.
		/// </summary>
		private void dataGrid_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			LobViewTimersActivate(true);
		}

		private void dataGrid_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			LobViewTimersActivate(true);
		}
		
		private void DataGridView_GotFocus(object sender, EventArgs e)
		{
			LobViewTimersActivate(false);
		}

		private void DataGridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			__cellValueChanged = true;
			LobViewTimersActivate(false);
		}		

		/// <summary>
		/// Forwards a column-menu click to the DXMenuItem stored in the bar item's Tag.
		/// </summary>
		private void ColumnsMenu_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((DXMenuItem)(e.Item.Tag)).GenerateClickEvent();
		}

		/// <summary>
		/// When the connection in use is deleted, the data is cleared and unbound and the
		/// connection support is dropped; ClearResults may prompt about cached changes first.
		/// </summary>
		void ServiceManager_Connections_NodeDeleted(object sender, NodeEventArgs e)
		{
			if (baseConnectionSupport != null && e.Node == baseConnectionSupport.DataConnection)
			{
				ClearResults();	
				ResetDataSource();
				ConnectionSupport = null;
			}
		}

		/// <summary>
		/// Renaming the connection in use updates the caption.
		/// </summary>
		void ServiceManager_Connections_NodeChanged(object sender, NodeEventArgs e)
		{
			if (baseConnectionSupport != null && e.Node == baseConnectionSupport.DataConnection)
			{
				UpdateGridViewTitle();
			}
		}

		/// <summary>
		/// When the shown table is renamed, the single table's select command is rebuilt from the
		/// ConfigRes.SelectAllFrom format with the new full name, and the caption is updated.
		/// </summary>
		void EmbeddedNode_Changed(object sender, NodeEventArgs e)
		{
			IDbTable table = e.Node.NodeObject as IDbTable;
			if (table == null || dataGrid.Tag == null || (object)table != dataGrid.Tag || !HasSingleTable)
			{
				return;
			}

			if (((IDbObject)table).FullName != __lastTableName)
			{
				__lastTableName = ((IDbObject)table).FullName;
				((CommonDbDataTable)dataSet.Tables[0]).SelectCommand.CommandText = 
					String.Format(ConfigRes.SelectAllFrom, __lastTableName);
			}
			UpdateGridViewTitle();
		}

		/// <summary>
		/// Deleting the shown table clears its data, forgets the table, and drops it from the
		/// caption.
		/// </summary>
		void EmbeddedNode_Deleted(object sender, NodeEventArgs e)
		{
			if (dataGrid.Tag == e.Node.NodeObject)
			{
				dataGrid.Tag = null;
				__refreshDataTag = null;
				ClearResults();
				UpdateGridViewTitle();
			}
		}

		/// <summary>
		/// Detail views created for master-detail rows get the same bar manager, focus and
		/// selection handlers, and editability as the main views.
		/// </summary>
		void dataGrid_ViewRegistered(object sender, ViewOperationEventArgs e)
		{
			ColumnView view = e.View as ColumnView;
			if (view == null)
			{
				return;
			}

			if (view is DataGridView)
			{
				((DataGridView)view).Helper.BarManager = barManager;
			}
			else if (view is DataCardView)
			{
				((DataCardView)view).Helper.BarManager = barManager;
			}

			view.FocusedColumnChanged += focusedColumnChangedHandler;
			view.FocusedRowChanged += focusedRowChangedHandler;
			view.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(ColumnView_SelectionChanged);
			view.OptionsBehavior.Editable = !InternalReadOnly;
			view.GotFocus += new EventHandler(DataGridView_GotFocus);
		}

		/// <summary>
		/// Removes the focus handlers added in dataGrid_ViewRegistered.
		/// </summary>
		void dataGrid_ViewRemoved(object sender, ViewOperationEventArgs e)
		{
			ColumnView view = e.View as ColumnView;
			if (view == null)
			{
				return;
			}

			view.FocusedColumnChanged -= focusedColumnChangedHandler;
			view.FocusedRowChanged -= focusedRowChangedHandler;
			view.GotFocus -= new EventHandler(DataGridView_GotFocus);
		}

		#region Document Activated

		/// <summary>
		/// Embedded form only: when this control's document view becomes active, the shared
		/// page-length combo box shows this control's page length.
		/// </summary>
		private void Documents_DocumentActivated(object sender, DocumentEventArgs e)
		{
			if (__windowed)
				return;
			
			IDocumentView dataView = e.Document.Views[ConfigRes.Data];
			bool isDataViewActive = dataView != null && dataView.Control == this && e.Document.Window.ActiveView == dataView;
            if (isDataViewActive)
			{
        	    DataViewCommands.PageLengthComboBox.Text = __pageLength.ToString();
			}
		}
		#endregion

		/// <summary>
		/// In windowed observer mode, becoming visible shows the current explorer selection right
		/// away.
		/// </summary>
		private void dataGrid_VisibleChanged(object sender, EventArgs e)
		{
			if (__windowed && dataGrid.Visible && CanFocus && (bool)ServiceManager.Options.GetValue("ObserverMode"))
			{
				observerTimer_Tick(observerTimer, null);
			}
		}

		/// <summary>
		/// Marks the current Tag as belonging to the data now on screen.
		/// </summary>
		private void SqlExecutor_Done(object sender, AsyncOperationEventArgs e)
		{
			if (IsDisposed || dataGrid == null)
			{
				return;
			}

			__refreshDataTag = dataGrid.Tag;
			if (!__isRefreshingInternal)
			{
				__fetched = false;
			}
			DataWindowView_stateChanged(this, null);
		}

		/// <summary>
		/// Puts back the Tag and table name of the data still shown, so the caption and table-name
		/// checks match it after a failed query.
		/// </summary>
		private void SqlExecutor_Failed(object sender, AsyncExceptionEventArgs e)
		{
			if (IsDisposed || dataGrid == null)
			{
				return;
			}
			if (!__isRefreshingInternal)
			{
				__fetched = false;
			}
			dataGrid.Tag = __refreshDataTag;
			if (__refreshDataTag != null)
			{
				__lastTableName = ((IDbObject)(__refreshDataTag as IDbTable)).FullName;
			}
			DataWindowView_stateChanged(this, null);
			UpdateGridViewTitle();
		}

		/// <summary>
		/// Detail levels use the same kind of view as the main view, each created on the shared
		/// grid.
		/// </summary>
		private void dataGridView_MasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
		{
			if (__cardViewMode)
			{
				DataCardView subView = new DataCardView();
				subView.GridControl = dataGrid;
				e.DefaultView = subView;
			}
			else
			{
				DataGridView subView = new DataGridView();
				subView.GridControl = dataGrid;
				e.DefaultView = subView;
			}
		}

		private void miStartRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			StartRefreshData();
		}

		private void miStopRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			StopRefreshData();
		}

		private void miClear_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ClearResults();
		}

		private void miCancelChanges_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			CancelChanges();
		}

		private void miApplyChanges_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ApplyChanges();
		}

		private void miCachedUpdatesMode_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ToggleCachedUpdatesMode();
		}

		private void miExportData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ExportData();
		}

		/// <summary>
		/// The toggle goes through the PaginalMode setter, which resets the offset and reruns the
		/// query.
		/// </summary>
		private void miPaginalMode_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			PaginalMode = !PaginalMode;
		}

		/// <summary>
		/// The setter does not refresh button states, so the refresh is done here.
		/// </summary>
		private void miAutoSearchMode_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			AutoSearchMode = !AutoSearchMode;
			DataWindowView_stateChanged(this, EventArgs.Empty);
		}

		private void btFirstPage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowFirstPage();
		}

		private void btPrevPage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowPrevPage();
		}

		private void btNextPage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowNextPage();
		}

		private void btLastPage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowLastPage();
		}

		private void miObserverMode_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ToggleObserverMode(sender);
		}

		/// <summary>
		/// Only a real change goes to the CardViewMode setter; the same applies to the card view
		/// handler below.
		/// </summary>
		private void miGridView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (__cardViewMode)
			{
				CardViewMode = false;
			}
		}

		private void miCardView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!__cardViewMode)
			{
				CardViewMode = true;
			}
		}

		private void miPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			dataGrid.ShowPrintPreview();
		}
		
		/// <summary>
		/// True only for strings of at most 4000 characters; e.g. length 4000 gives true, 4001
		/// gives false, and any non-string gives false.
		/// </summary>
		private bool StringSizeAllowed(object value)
		{
			return (((value) is string)) && (!((value).ToString().Length > 4000));
		}
		
		/// <summary>
		/// A right click opens the column menu. Any other button, after a cell edit, posts the
		/// current row when the click lands on empty grid space or outside every card.
		/// </summary>
		private void dataGrid_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (dataGrid.CanShowMenu)
				{
					ShowColumnsMenu(Control.MousePosition);
				}
			}
			else
			{
				BaseHitInfo info = dataGrid.FocusedView.CalcHitInfo(dataGrid.PointToClient(Control.MousePosition));
				if(__cellValueChanged && info != null)
				{
					if(info is GridHitInfo && ((GridHitInfo)info).HitTest == GridHitTest.EmptyRow)
					{
						dataGridView.UpdateCurrentRow();
					}
					else if(info is CardHitInfo && ((CardHitInfo)info).HitTest == CardHitTest.None)
					{
						dataCardView.UpdateCurrentRow();
					}
				}			
			}
		}

		/// <summary>
		/// Insert adds a row, Ctrl+Insert copies, Shift+Insert pastes; Ctrl+Delete removes rows,
		/// Ctrl+Shift+Delete clears the results; Ctrl+0 on either keyboard empties the cell. Each
		/// action runs only when its Can* check allows it.
		/// </summary>
		private void dataGrid_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Insert:
					if (!e.Control && !e.Alt && !e.Shift)
					{
						if (CanAddNewRow)
						{
						    DoButtonClick(NavigatorButtonType.Append);
						}
					}
					if (e.Control && !e.Alt)
					{
						if (CanCopy)
						{
							Copy();
						}
					}
					if (e.Shift && !e.Alt)
					{
						if (CanPaste)
						{
							Paste();
						}
					}
				    break;
				case Keys.Delete:
					if (e.Control && !e.Alt && !e.Shift)
					{
						if (CanDeleteRow)
						{
							DoButtonClick(NavigatorButtonType.Remove);
						}
					}
					if (e.Control && !e.Alt && e.Shift)
					{
						if (CanClearResults)
						{
							ClearResults();
						}
					}
				    break;
				case Keys.NumPad0:
				case Keys.D0:
					if (e.Control && !e.Alt && !e.Shift)
					{
						EmptyCell();
					}
					break;
			}
	    }

		/// <summary>
		/// The Apps key opens the column menu at the top of the grid, shifted right by the focused
		/// column's visible index times its width; e.g. index 3 with width 80 gives x = 240.
		/// </summary>
		private void dataGrid_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Apps:
					int myOffset = 0;
					ColumnView view = (ColumnView)dataGrid.FocusedView;
					if (view.FocusedColumn != null)
					{
						myOffset = view.FocusedColumn.VisibleIndex;
						if (myOffset < 0)
						{
							myOffset = 0;
						}
						myOffset *= view.FocusedColumn.VisibleWidth;
					}
					ShowColumnsMenu(dataGrid.PointToScreen(new Point(myOffset, 0)));
				    break;
			}
		}

		/// <summary>
		/// Observer mode is offered only in windowed form, and the mode items are hidden while the
		/// main window is disabled. Item states are recomputed on each opening, because the menu
		/// can open without a preceding state update.
		/// </summary>
		private void ShowColumnsMenu(Point loc)
		{
			foreach (DevExpress.XtraBars.BarItemLink link in ColumnsMenu.ItemLinks)
			{
				if (link.Item == miObserverMode)
				{
				    link.Visible = __windowed;
				}

				if (!JallaRel.Common.UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle))
				{
					if (link.Item == miCachedUpdatesMode ||
						link.Item == miApplyChanges ||
						link.Item == miCancelChanges ||
						link.Item == miPaginalMode ||
						link.Item == miLobView ||
						link.Item == miObserverMode)
					{
						link.Visible = false;
					}
				}
			}
			miStartRefresh.Enabled = CanRefreshData;
			miStopRefresh.Enabled = CanStopRefreshData;
			
			miClear.Enabled = CanClearResults;
			
			miApplyChanges.Enabled = CanUpdate();			
			miCancelChanges.Enabled = CanUpdate();
			
			miExportData.Enabled = CanExportData();
			miCardView.Enabled = !IsRefreshing;
			miPrint.Enabled = !IsRefreshing;

			miAutoSearchMode.Enabled = !IsRefreshing && !CardViewMode;

			miNewRow.Enabled = CanAddNewRow;
			miDelRow.Enabled = CanDeleteRow;
			miObserverMode.Visibility =  __windowed ?
				BarItemVisibility.Always : BarItemVisibility.Never;
			mainPopupMenu = ColumnsMenu;
			ColumnsMenu.ShowPopup(loc);
		}

		/// <summary>
		/// In multi-select views a focused but unselected row is selected, so there is something to
		/// act on. Append and Remove follow CanAddNewRow and CanDeleteRow.
		/// </summary>
		private void UpdateNavigatorButtons()
		{
            ColumnView view = dataGrid.FocusedView as ColumnView;
            if (view != null && view.IsMultiSelect && view.SelectedRowsCount == 0 && 
				view.FocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                view.SelectRow(view.FocusedRowHandle);
            }

			dataGrid.EmbeddedNavigator.Buttons.Append.Enabled = CanAddNewRow;
			dataGrid.EmbeddedNavigator.Buttons.Remove.Enabled = CanDeleteRow;
		}

		/// <summary>
		/// Central state refresh. The windowed form sets its own toolbar and menu items; the
		/// embedded form asks the shared data view command group to update. Navigator buttons are
		/// updated in both cases.
		/// </summary>
		private void DataWindowView_stateChanged(object sender, EventArgs e)
		{
			if (__windowed)
			{
        		btCancelChanges.Enabled = miCancelChanges.Enabled = CanUpdate();
        		btApplyChanges.Enabled = miApplyChanges.Enabled = CanUpdate();
	        	btClear.Enabled = miClear.Enabled = CanClearResults;
		        btStartRefresh.Enabled = miStartRefresh.Enabled = CanRefreshData;
	        	btStopRefresh.Enabled = miStopRefresh.Enabled = CanStopRefreshData;
	        	btExportData.Enabled = miExportData.Enabled = CanExportData();
	        	btObserverMode.Enabled = miObserverMode.Enabled = !IsRefreshing;
	        	btCachedUpdatesMode.Enabled = miCachedUpdatesMode.Enabled = !IsRefreshing;
	        	btAutoSearchMode.Enabled = miAutoSearchMode.Enabled = !IsRefreshing && !CardViewMode;
	        	btGridView.Enabled = miGridView.Enabled = !IsRefreshing;
	        	btCardView.Enabled = miCardView.Enabled = !IsRefreshing;
	        	miNewRow.Enabled = CanAddNewRow;
	        	miDelRow.Enabled = CanDeleteRow;
	        	
				UpdatePagingButtons();
	    	}
	    	else
	    	{
				ServiceManager.Commands.UpdateCommandGroup(ConfigRes.GroupDataView);
			}
			UpdateNavigatorButtons();
		}
		
		/// <summary>
		/// Paging can be toggled only outside a refresh and with at most one table. When it cannot,
		/// it shows unchecked while __paginalMode stays unchanged. The page-length editor follows
		/// the shown check state.
		/// </summary>
		private void UpdatePagingButtons()
		{
			btPaginalMode.Enabled = miPaginalMode.Enabled = !IsRefreshing && !HasMultipleResultSets;
			if (btPaginalMode.Enabled)
			{
				btPaginalMode.Checked = miPaginalMode.Checked = __paginalMode;
			}
			else
			{
		        btPaginalMode.Checked = miPaginalMode.Checked = false;
			}
			btFirstPage.Enabled = CanFirstPage();
			btPrevPage.Enabled = CanPrevPage();
			edPageLength.Enabled = btPaginalMode.Checked;
			btNextPage.Enabled = CanNextPage();
			btLastPage.Enabled = CanLastPage();
		}
		

		#region Timer
	
		/// <summary>
		/// Intervals: 100 ms for detecting the end of a fetch run, 1001 ms for the observer delay,
		/// and 200 ms for the LOB viewer delay.
		/// </summary>
		private void InitTimer()
		{
			// Fetch progress
			this.timerRefreshCurve = new System.Windows.Forms.Timer();
			this.timerRefreshCurve.Interval = 100;
			this.timerRefreshCurve.Tick += new System.EventHandler(timerRefreshCurve_Tick);

			// Observer
			this.observerTimer = new System.Windows.Forms.Timer();
			this.observerTimer.Interval = 1001;
			this.observerTimer.Tick += new System.EventHandler(observerTimer_Tick);
			
			// LOB column
			this.lobViewTimer = new System.Windows.Forms.Timer();
			this.lobViewTimer.Interval = 200;
			this.lobViewTimer.Tick += new System.EventHandler(lobViewTimer_Tick);
		}
		#endregion

		#region Toolbar Events
		/// <summary>
		/// Any toolbar or menu click recomputes button states afterwards.
		/// </summary>
		private void barManager_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DataWindowView_stateChanged(this, null);
		}

		private void miNewRow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DoButtonClick(NavigatorButtonType.Append);
		}
		
		private void miDelRow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DoButtonClick(NavigatorButtonType.Remove);
		}

		private void ColumnView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			UpdateNavigatorButtons();
		}

		/// <summary>
		/// Takes over every navigator click. Remove gets special handling and focus is restored
		/// afterwards; other buttons perform their normal click. The selection is then cleared and
		/// states are refreshed.
		/// </summary>
		private void EmbeddedNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
		{
			e.Handled = true;
			ColumnView view = dataGrid.FocusedView as ColumnView;
			if (view == null)
			{
				return;
			}
			if (e.Button == dataGrid.EmbeddedNavigator.Buttons.Remove)
			{
		        IntPtr focusedHandle = JallaRel.Common.UnsafeNativeMethods.GetFocus();
				DataRow singleDeleteDataRow = null;
				if (view.SelectedRowsCount == 1)
				{
					singleDeleteDataRow = view.GetDataRow(view.FocusedRowHandle);
				}

				// No confirmation is asked in cached mode, where deletions stay pending, or for a
				// single new row not yet added to the table; otherwise the user must confirm.
				if (CachedUpdatesMode || (singleDeleteDataRow != null && 
					singleDeleteDataRow.RowState == DataRowState.Detached) ||
					ServiceManager.Messages.AskQuestion(null, SR.AskRowsDelete))
				{
					try
					{
						// An unsaved new row is cancelled instead of deleted, and focus goes to
						// the last visible row. A selection deletes the selected rows and cancels
						// any leftover edit; with no selection, the focused row is deleted.
						if (singleDeleteDataRow != null && 
							singleDeleteDataRow.RowState == DataRowState.Detached)
						{
						    dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
						    view.MoveLastVisible();
						}
						else if (view.SelectedRowsCount > 0)
						{
							view.DeleteSelectedRows();
							dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
						}
						else
						{
							view.DeleteRow(view.FocusedRowHandle);
						}
					}
					catch (DBConcurrencyException)
					{
						ServiceManager.Messages.ShowError(null, SR.DeleteCommandFailed);						
					}
					catch (InvalidOperationException exception)
					{
						// An InvalidOperationException whose message mentions SelectCommand is
						// reported with the DeleteCommandFailedNoKeyInfo message; other such
						// exceptions propagate.
						if (exception.Message.IndexOf("SelectCommand") != -1)
						{
							ServiceManager.Messages.ShowError(null, SR.DeleteCommandFailedNoKeyInfo);						
						}
						else
						{
							throw;
						}
					}
					catch (Exception exception)
					{
						ServiceManager.Messages.ShowError(this, exception);
					}
				}
                JallaRel.Common.UnsafeNativeMethods.SetFocus(focusedHandle);
			}
			else
			{
				e.Button.DoClick();
			}
			view.ClearSelection();
			DataWindowView_stateChanged(this, null);
		}
		#endregion  

		#region Grid View
		/// <summary>
		/// Entering accepts any metadata object, while hover and drop accept only a table, and only
		/// in windowed form outside a refresh.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
            if (e.Data.GetDataPresent(ConfigRes.MetaDataObjectFormat))
            {
                e.Effect = DragDropEffects.Copy;
            }
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		
		protected override void OnDragOver(DragEventArgs e)
		{
			if (ServiceManager.DataView != null && __windowed &&
				!IsRefreshing && e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		
		protected override void OnDragDrop(DragEventArgs e)
        {
			if (ServiceManager.DataView != null && __windowed &&
				!IsRefreshing)
			{
				IDbTable dbTable = e.Data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
				if (dbTable != null && ((IDbObject)dbTable).ObjectType != "Cluster")
				{				    
					// The Tag is cleared, so DescribeTable does not skip a table that is already
					// shown.
					dataGrid.Tag = null;
					DescribeTable(dbTable);
					return;
				}
			}

            base.OnDragDrop(e);
        }
        #endregion
 
        #region Layout

		/// <summary>
		/// Keeps the grid inset by its Location.X margin and resizes only when it is off by more
		/// than that margin. With Location (1,0) and a 400x300 client area, a height of 127 becomes
		/// 299 and the width becomes 398; afterwards a difference of 1 triggers no resize.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			if (Math.Abs(dataGrid.Height - (ClientSize.Height - dataGrid.Location.Y)) > dataGrid.Location.X)
			{
				dataGrid.Height = ClientSize.Height - dataGrid.Location.Y - dataGrid.Location.X;
			}
			if (Math.Abs(dataGrid.Width - ClientSize.Width) > dataGrid.Location.X)
			{
				dataGrid.Width = ClientSize.Width - dataGrid.Location.X * 2;
			}
		}
		#endregion

		/// <summary>
		/// Shows a table's full contents. It does nothing while loading, or when the table is
		/// already shown and no observer re-query is pending. It switches connection support if
		/// needed, resets the page offset and starts the query without waiting.
		/// </summary>
		private void DescribeTable(IDbTable table)
		{
			if (__loading)
			{
				return;
			}
			
			if (dataGrid.Tag == table && !__changeTableWhenIfNeeded)
			{
				return;
			}

			if (ConnectionSupport != ((IDbObject)table).ConnectionSupport)
			{
				ConnectionSupport = ((IDbObject)table).ConnectionSupport;
			}
			dataGrid.Tag = table;
            __lastTableName = ((IDbObject)table).FullName;
			__changeTableWhenIfNeeded = false;
			
			UpdateGridViewTitle();
			dataGrid.CurrentPageOffset = 0;
            StartRefreshData(String.Format(ConfigRes.SelectAllFrom, ((IDbObject)table).FullName));
		}
				
		/// <summary>
		/// Takes a snapshot only if none is pending, so nested save and restore pairs keep the
		/// outermost snapshot. A view without columns leaves no snapshot.
		/// </summary>
		private void SaveGridViewState()
		{
			if (columnInfos != null)
			{
				return;
			}

			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null)
			{
				return;
			}

			columnInfos = new ArrayList();
			foreach (GridColumn column in view.Columns)
			{
				columnInfos.Add(new ColumnInfo(column));
			}
			if (columnInfos.Count == 0)
			{
				columnInfos = null;
				return;
			}

			columnInfoColumnsFilterFlag = view.ActiveFilterEnabled;
			GridColumn focusedColumn = view.FocusedColumn;
			columnInfoFocusedFieldName = 
				(focusedColumn == null) ? string.Empty : focusedColumn.FieldName;
			columnInfoFocusedRowHandle = view.FocusedRowHandle;
            // For a grouped grid, the parent group row is saved; if the focused row has no valid
            // parent but is an expanded group row, that row itself is saved so it can be expanded
            // again.
            if (view == dataGridView && dataGridView.GroupCount > 0)
			{
				columnInfoParentRowHandle = dataGridView.GetParentRowHandle(view.FocusedRowHandle);
                if (!dataGridView.IsValidRowHandle(columnInfoParentRowHandle) && dataGridView.GetRowExpanded(columnInfoFocusedRowHandle))
				{
					columnInfoParentRowHandle = columnInfoFocusedRowHandle;
				}
			}
		}
		
		/// <summary>
		/// Reapplies the snapshot inside BeginInit/EndInit and then always clears it.
		/// </summary>
		private void RestoreGridViewState()
		{
			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null)
			{
				return;
			}
			
			dataGrid.BeginInit();

			view.ClearSelection();
			view.SelectRow(view.FocusedRowHandle);
			// Restore grid from columnInfos values
			if (columnInfos != null)
			{
				int actualViewColumnCount = view.Columns.Count;
				// Columns are restored in order only while field names match, so a differing
				// column stops the restore part-way. The focused column and filter flag come back
				// only when every column matched.
				if (actualViewColumnCount == columnInfos.Count)
				{
					int columnIndex = 0;
					for (; columnIndex < actualViewColumnCount; columnIndex++)
					{
                        if (!((ColumnInfo)columnInfos[columnIndex]).Update(view.Columns[columnIndex]))
						{
							break;
						}
					}
					if (columnIndex == actualViewColumnCount)
					{
                        view.FocusedColumn = view.Columns[columnInfoFocusedFieldName];
						view.ActiveFilterEnabled = columnInfoColumnsFilterFlag;
					}
				}
			}
			dataGrid.EndInit();

			// Restore focused row for grid view
			if (view == dataGridView && columnInfoFocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
			{
				// For the grid view, the saved group row is expanded and the saved row is focused
				// and selected again.
				dataGridView.ExpandGroupRow(columnInfoParentRowHandle);
				dataGridView.FocusedRowHandle = columnInfoFocusedRowHandle;
				dataGridView.ClearSelection();
				dataGridView.SelectRow(columnInfoFocusedRowHandle);
			}

			// The saved row is scrolled into view only if it still exists.
			if (columnInfoFocusedRowHandle != -1 && columnInfoFocusedRowHandle < view.RowCount)
			{
				if (view == dataGridView)
				{
					dataGridView.MakeRowVisible(columnInfoFocusedRowHandle, true);
				}
				else if (view == dataCardView)
				{
					dataCardView.MakeRowVisible(columnInfoFocusedRowHandle, true);
				}
			}

			ClearColumnInfos();
		}

		/// <summary>
		/// Resets every saved layout value and releases the snapshot.
		/// </summary>
		private void ClearColumnInfos()
		{
			columnInfoColumnsFilterFlag = false;
			columnInfoFocusedFieldName = string.Empty;
			columnInfoFocusedRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
			columnInfoParentRowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
			if (columnInfos != null)
			{
				columnInfos.Clear();
				columnInfos = null;
			}
		}

		/// <summary>
		/// Adding rows needs an idle control, a connection, exactly one table and writable data.
		/// </summary>
		public bool CanAddNewRow
		{
			get
			{
				return !IsRefreshing && baseConnectionSupport != null && dataSet != null 
					&& dataSet.Tables.Count == 1 && !(InternalReadOnly);
			}
		}
		
		/// <summary>
		/// Deleting needs bound single-table data (DataMember is empty for several tables), an idle
		/// control, and a focused row that exists, is not already deleted, and is writable.
		/// </summary>
		public bool CanDeleteRow
		{
			get
			{
				if (baseConnectionSupport == null || dataSet == null || 
					dataSet.Tables.Count == 0 || dataGrid.DataMember == "" || 
					IsRefreshing)
				{
					return false;
				}
				ColumnView view = dataGrid.FocusedView as ColumnView;
                if (view == null)
                {
                    return false;
                }

                DataRow dataRow = view.GetDataRow(view.FocusedRowHandle);
                return dataRow != null && dataRow.RowState != DataRowState.Deleted && !(InternalReadOnly);
			}
		}

		/// <summary>
		/// Closing the menu tells the command bars to re-evaluate command states.
		/// </summary>
		private void ColumnsMenu_CloseUp(object sender, EventArgs e)
		{
			ServiceManager.CommandBars.OnCommandStateChanged(null);
		}
		
		/// <summary>
		/// When cached changes exist, asks whether to apply them (Yes) or discard them (No); Cancel
		/// throws OperationAbortedException out to the caller.
		/// </summary>
		public void SaveCachedChanges()
		{
			if (CanUpdate())
			{
				DialogResult result = QueryCommitChanges();
				if (result == DialogResult.Yes)
				{
					ApplyChanges();
				}
				else if (result == DialogResult.No)
				{
					CancelChanges();
				}
			}
		}
		
		/// <summary>
		/// Prefixes the question with the data window name in windowed form, or with the executor's
		/// moniker when it has one. Cancel throws OperationAbortedException, so callers stop where
		/// they are.
		/// </summary>
		private DialogResult QueryCommitChanges()
		{
			string message =	SR.DataViewControl_SaveCachedChanges;
			if (__windowed)
			{
				message = SR.DataWindow + Environment.NewLine + Environment.NewLine + message;
			}
			else if (sqlExecutor != null && sqlExecutor.Moniker != "" && sqlExecutor.Moniker != null)
			{
				message = sqlExecutor.Moniker + Environment.NewLine + Environment.NewLine + message;
			}
			DialogResult result = MessageBox.Show(ServiceManager.MainWindow, message,
				ServiceManager.Messages.DefaultCaption, 
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (result == DialogResult.Cancel)
			{
				throw new OperationAbortedException();
			}
			return result;
		}

		/// <summary>
		/// Snapshot of one column's width, grouping, filter, filter mode and sorting, taken by
		/// SaveGridViewState.
		/// </summary>
		private class ColumnInfo
		{
			private string fieldName;
			private int width;
			private int groupIndex;
			private ColumnFilterInfo filterInfo;
			private ColumnFilterMode filterMode;
			private ColumnSortMode sortMode;
			private ColumnSortOrder sortOrder;
			private int sortIndex;

			public ColumnInfo(GridColumn column)
			{
				fieldName = column.FieldName;
				width = column.Width;
				groupIndex = column.GroupIndex;
				filterInfo = new ColumnFilterInfo(column.FilterInfo.FilterString, column.FilterInfo.DisplayText,
					column.FilterInfo.Value, column.FilterInfo.Type);
				filterMode = column.FilterMode;
				sortIndex = column.SortIndex;
				sortMode = column.SortMode;
				sortOrder = column.SortOrder;
			}

			/// <summary>
			/// Applies the snapshot only to a column with the same field name, returning false
			/// otherwise. A group index of 0 or more regroups the column. The filter is handed over
			/// and released, and RestoreGridViewState discards the list after this single use.
			/// </summary>
			public bool Update(GridColumn column)
			{
				if (column.FieldName != fieldName)
				{
					return false;
				}

				column.Width = width;
				if (groupIndex >= 0)
				{
					column.GroupIndex = groupIndex;
					column.Group();
				}
				column.FilterInfo = filterInfo;
				filterInfo = null;
				column.FilterMode = filterMode;
				column.SortIndex = sortIndex;
				column.SortMode = sortMode;
				column.SortOrder = sortOrder;
				return true;
			}
		}
	}
}
