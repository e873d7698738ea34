/*
 * Shows the results of SQL queries in a DevExpress grid, either inside the stand-alone data window
 * (windowed) or embedded in a document. ShowTable, the observer timer and the Start/RefreshData
 * methods build a query and hand it to an asynchronous SqlExecutor. The executor's ShowData event
 * feeds LoadDataSet, which swaps in the new DataSet, hooks its row and fetch events, rebinds the
 * grid and restores the saved column layout. Edits go through the grid's embedded navigator; in
 * cached-updates mode they stay pending until ApplyChanges or CancelChanges, and the user is asked
 * before a refresh, clear or mode switch would lose them. The busy flags (loadingData, executing,
 * fetching, dispatchingMessages) combine in IsRefreshing, which gates the Can* queries that
 * OnUpdateView uses to enable toolbar, menu and navigator items. Paging moves
 * dataGrid.CurrentPageOffset by pageLength, and three timers drive the end of fetching, observer
 * mode and the LOB viewer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
// The grid and card views of the data view are the shared controls' CustomGridView and CustomCardView.
using DataGridView = JallaRel.DbTools.Controls.CustomGridView;
using DataCardView = JallaRel.DbTools.Controls.CustomCardView;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines DataViewControl class.
	/// </summary>
	internal class DataViewControl : Controls.ToolWindowControl, IDataView
	{
		#region Fields
		private const double negativeEffectX = 0.1;
		private const double negativeEffectY = 10d;
		private const double negativeEffectZ = 1d;

		/// <summary>
		/// Container for designer components; it owns barAndDockingController, and Dispose disposes
		/// it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.BarButtonItem miLobView;
		private DevExpress.XtraBars.BarButtonItem miStartRefresh;
		private DevExpress.XtraBars.BarButtonItem miStopRefresh;
		private DevExpress.XtraBars.BarButtonItem miClear;
		private DevExpress.XtraBars.BarCheckItem miCachedUpdatesMode;
		private DevExpress.XtraBars.BarButtonItem miApplyChanges;
		private DevExpress.XtraBars.BarButtonItem miCancelChanges;
		private DevExpress.XtraBars.BarButtonItem miExportData;
		private DevExpress.XtraBars.BarCheckItem miPaginalMode;
		private DevExpress.XtraBars.BarCheckItem miAutoSearchMode;
		private DevExpress.XtraBars.BarButtonItem btStartRefresh;
		private DevExpress.XtraBars.BarButtonItem btStopRefresh;
		private DevExpress.XtraBars.BarButtonItem btClear;
		private DevExpress.XtraBars.BarCheckItem btAutoSearchMode;
		private DevExpress.XtraBars.BarCheckItem btCachedUpdatesMode;
		private DevExpress.XtraBars.BarButtonItem btApplyChanges;
		private DevExpress.XtraBars.BarButtonItem btCancelChanges;
		private DevExpress.XtraBars.BarButtonItem btExportData;
		private DevExpress.XtraBars.BarCheckItem btPaginalMode;
		private DevExpress.XtraBars.BarButtonItem btFirstPage;
		private DevExpress.XtraBars.BarButtonItem btPrevPage;
		private DevExpress.XtraBars.BarEditItem edPageLength;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox;
		private DevExpress.XtraBars.BarButtonItem btNextPage;
		private DevExpress.XtraBars.BarButtonItem btLastPage;
		private DevExpress.XtraBars.BarCheckItem btObserverMode;
		private DevExpress.XtraBars.BarCheckItem miObserverMode;
		private DevExpress.XtraBars.BarButtonItem btGridView;
		private DevExpress.XtraBars.BarButtonItem miGridView;
		private DevExpress.XtraBars.BarButtonItem btCardView;
		private DevExpress.XtraBars.BarButtonItem miCardView;
		private DevExpress.XtraBars.BarButtonItem miNewRow;
		private DevExpress.XtraBars.BarButtonItem miDeleteRow;
		private DevExpress.XtraBars.BarButtonItem miPrintView;
		/// <summary>
		/// Popup most recently shown by ShowContextMenu; Dispose releases it separately from
		/// contextMenu.
		/// </summary>
		private DevExpress.XtraBars.PopupMenu activeContextMenu;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControl1;
		private DevExpress.XtraBars.BarDockControl barDockControl2;
		private DevExpress.XtraBars.BarDockControl barDockControl3;
		private DevExpress.XtraBars.BarDockControl barDockControl4;
		private DevExpress.XtraBars.Bar barToolBar;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
		private DataGridControl dataGrid;
		/// <summary>
		/// Vertical scroll bar found among the grid's child controls in the constructor. While
		/// messages are pumped during a fetch, its value changes are recorded in pendingScrollValue
		/// and reapplied by EndFetching.
		/// </summary>
		private DevExpress.XtraGrid.Scrolling.VCrkScrollBar vScrollBar;
		private DataGridView dataGridView;
		private DataCardView dataCardView;
		private DevExpress.XtraBars.PopupMenu contextMenu;
		private IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Current results. With one table the grid binds to it directly and it can be edited; with
		/// several tables the view is read-only and lists the tables.
		/// </summary>
		private System.Data.DataSet dataSet;
		/// <summary>
		/// Set by an explorer selection change in observer mode so that ShowTable reloads a table
		/// even if it is already shown.
		/// </summary>
		private bool refreshRequested;
		/// <summary>
		/// Rows per page sent to the executor in paginal mode; 0 is also what the non-paginal path
		/// sends.
		/// </summary>
		private int pageLength;
		/// <summary>
		/// Re-entrancy guard for ApplyChanges.
		/// </summary>
		private bool applyingChanges;
		private bool cachedUpdates;
		private bool paginalMode;
		private bool readOnly;
		/// <summary>
		/// True when edits made in cached-updates mode are still waiting for ApplyChanges or
		/// CancelChanges.
		/// </summary>
		private bool hasCachedChanges;
		/// <summary>
		/// When true, LoadDataSet drops the saved column layout and lets columns best-fit again.
		/// </summary>
		private bool pageOffsetChanged;
		private bool executing;
		/// <summary>
		/// True while rows are streaming in through RowFetched; the fetch timer clears it once rows
		/// stop arriving.
		/// </summary>
		private bool fetching;
		/// <summary>
		/// Elapsed fetch time accumulated from MiscUtils.FinishTiming; OnDataRowFetched compares it
		/// against 1.0 and against changes in its rounded tenths.
		/// </summary>
		private double fetchTime;
		private long fetchStart;
		/// <summary>
		/// True while InternalRefreshData prepares a query; it blocks re-entry and keeps the
		/// executor callbacks from clearing executing meanwhile.
		/// </summary>
		private bool preparingRefresh;
		private bool loadingData;
		/// <summary>
		/// True while ProcessPendingMessages pumps the message queue; IsRefreshing reports it as
		/// busy.
		/// </summary>
		private bool dispatchingMessages;
		/// <summary>
		/// Table shown before the latest refresh; OnSqlExecutorFailed puts it back into
		/// dataGrid.Tag.
		/// </summary>
		private object previousTag;
		/// <summary>
		/// Set by a cell edit; OnGridMouseUp then commits the current row when a data cell is
		/// clicked.
		/// </summary>
		private bool valueEdited;
		/// <summary>
		/// True when hosted in the data tool window with its own toolbar; false when embedded in a
		/// document, where shell commands are used instead.
		/// </summary>
		private bool windowed;
		private IToolWindow dataWindow;
		private IToolWindow lobWindow;
		private System.Windows.Forms.Timer fetchTimer;
		private System.Windows.Forms.Timer observerTimer;
		private System.Windows.Forms.Timer lobViewerTimer;
		private bool cardViewMode;
		private System.EventHandler selectionChangedHandler;
		/// <summary>
		/// Column snapshot taken by SaveColumnLayout and consumed by RestoreColumnLayout; null
		/// means nothing is saved.
		/// </summary>
		private System.Collections.ArrayList columnInfos;
		/// <summary>
		/// Focused row and, for grouped grids, its parent group row, both captured with the column
		/// snapshot.
		/// </summary>
		private int focusedRowHandle;
		private int parentRowHandle;
		private bool activeFilterEnabled;
		private NodeEventHandler connectionNodeChangedHandler;
		private NodeEventHandler connectionNodeDeletedHandler;
		private DocumentEventHandler documentActivatedHandler;
		private DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler focusedColumnChangedHandler;
		private DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler focusedRowChangedHandler;
		/// <summary>
		/// True when the executor was assigned through the setter, false when the getter created
		/// it.
		/// </summary>
		private bool externalSqlExecutor;
		private IAsyncSqlOperation sqlExecutor;
		private System.Data.DataRowChangeEventHandler rowChangedHandler;
		private System.Data.DataRowChangeEventHandler rowDeletedHandler;
		private System.EventHandler rowFetchedHandler;
		private System.EventHandler fetchFinishedHandler;

		private string tableFullName = string.Empty;
		/// <summary>
		/// Last scroll position requested while messages were pumped; -1 means none is pending.
		/// </summary>
		private int pendingScrollValue = -1;
		private Guid providerId = Guid.Empty;
		/// <summary>
		/// True when the last page fetched was short or a non-paginal fetch finished; CanNextPage
		/// returns false while it is set.
		/// </summary>
		private bool lastPageReached = true;
		/// <summary>
		/// Blocks InternalRefreshData and ShowTable until the constructor finishes.
		/// </summary>
		private bool initializing = true;
		private string focusedColumnName = string.Empty;

		/// <summary>
		/// Caches shared by all instances and filled by PrepareProviderSpecificTypes:
		/// provider-specific column type to its handled type (string or byte[]), and to the
		/// converter used by UpdateLobViewer.
		/// </summary>
		private static System.Collections.Hashtable providerSpecificTypeToHandledType = new System.Collections.Hashtable();
		private static System.Collections.Hashtable providerSpecificTypeToTypeConverter = new System.Collections.Hashtable();
		#endregion

		#region Ctors
		/// <summary>
		/// Order matters: controls must exist (InitializeComponent) before text, timers, options
		/// and event wiring touch them, and initializing stays true until the end so that option
		/// setters cannot start a refresh.
		/// </summary>
		public DataViewControl(bool windowed)
		{
			this.windowed = windowed;

			HelpKeyword = CommonHelpKeywords.DataView;

			InitializeComponent();
			InitText();
			InitTimers();

			// Hooks only the first VCrkScrollBar found among the grid's child controls.
			foreach (System.Windows.Forms.Control ctrl in this.dataGrid.Controls)
			{
				vScrollBar = ctrl as DevExpress.XtraGrid.Scrolling.VCrkScrollBar;
				if (vScrollBar != null)
				{
					vScrollBar.ValueChanged += new EventHandler(this.OnScrollValueChanged);
					break;
				}
			}

			repositoryItemComboBox.KeyDown += new KeyEventHandler(this.OnPageLengthKeyDown);

			// In the tool window the grid takes the shared tool-window layout; embedded in a
			// document it simply fills the control.
			if (windowed)
			{
				MiscUtils.SetToolWindowControlLayout(this, dataGrid);
			}
			else
			{
				dataGrid.Dock = DockStyle.Fill;
			}

			// Looked up once; UpdateLobViewer(bool) checks it for null before using it.
			lobWindow = ServiceManager.Windows.
				FindToolWindow(ConfigRes.LobWindowId);

			// In the tool window the toolbar is made visible first, so every setter called below
			// also writes its value back to the options.
			if (windowed)
			{
				barToolBar.Visible = true;
				PaginalMode = (bool) ServiceManager.Options.
					GetValue("PaginalMode");
				AutoSearchMode = (bool) ServiceManager.Options.
					GetValue("AutoSearchMode");
				PageLength = (int) ServiceManager.Options.
					GetValue("PageLength");
				// Stored inverted because ToggleCachedUpdatesMode flips it: option true gives
				// false here, then the toggle makes it true and checks both items. With no data
				// yet, the toggle changes no tables.
				cachedUpdates = !(bool) ServiceManager.Options.
							 GetValue("CachedUpdatesMode");
				ToggleCachedUpdatesMode();
				cardViewMode = (bool) ServiceManager.Options.GetValue("CardViewMode");
				// Passing a null sender makes ToggleObserverMode apply the stored observer option
				// without flipping it.
				this.OnObserverModeClick(null, null);
			}
			else
			{
				// The toolbar is hidden before the setters run, so an embedded view reads the
				// Default* options and never writes them back.
				barToolBar.Visible = false;
				PaginalMode = (bool) ServiceManager.Options.
					GetValue("DefaultPaginalMode");
				AutoSearchMode = (bool) ServiceManager.Options.
					GetValue("DefaultAutoSearchMode");
				PageLength = (int) ServiceManager.Options.
					GetValue("DefaultPageLength");
				cachedUpdates = !(bool) ServiceManager.Options.
					GetValue("DefaultCachedUpdates");
				cardViewMode = (bool) ServiceManager.Options.GetValue("DefaultCardViewMode");
				ToggleCachedUpdatesMode();
			}

			// Keeps the grid/card toggle pairs in step with the chosen mode; both pairs share a
			// group so only one stays down.
			btGridView.Down = miGridView.Down = !cardViewMode;
			btCardView.Down = miCardView.Down = cardViewMode;

			// Picks the main view for the chosen mode, then computes the initial enabled states.
			UpdateViews(false);
			OnUpdateView(this, null);

			focusedColumnChangedHandler = new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(
			    this.OnFocusedColumnChanged);
			focusedRowChangedHandler = new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(
			    this.OnFocusedRowChanged);

			rowChangedHandler = new System.Data.DataRowChangeEventHandler(this.OnDataRowChanged);
			rowDeletedHandler = new System.Data.DataRowChangeEventHandler(this.OnDataRowDeleted);
			rowFetchedHandler = new System.EventHandler(this.OnDataRowFetched);
			fetchFinishedHandler = new System.EventHandler(OnDataFetchFinished);

			// The custom views need the bar manager; views created later for details get it in
			// OnViewRegistered.
			this.dataGridView.Helper.BarManager = this.barManager;
			this.dataCardView.Helper.BarManager = this.barManager;

			this.barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
			this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			this.barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			this.barManager.Images = ServiceManager.ImageRepository.Images;

			// Must exist before InitToolBars, which fills this popup with its links.
			contextMenu = new DevExpress.XtraBars.PopupMenu(barManager);

			this.InitToolBars();

			dataGridView.FocusedColumnChanged += focusedColumnChangedHandler;
			dataGridView.FocusedRowChanged += focusedRowChangedHandler;
			dataGridView.GotFocus += new EventHandler(this.OnViewGotFocus);
			// Views start non-editable; UpdateViewsEditable and UpdateMainViewEditable later set
			// editability from InternalReadOnly.
			dataGridView.OptionsBehavior.Editable = false;

			// enabling master-detail on GridView
			dataGridView.OptionsDetail.AllowExpandEmptyDetails = true;
			// Detail views for master-detail rows are created by OnMasterRowGetLevelDefaultView in
			// the current grid or card mode.
			dataGridView.MasterRowGetLevelDefaultView +=
				new MasterRowGetLevelDefaultViewEventHandler(this.OnMasterRowGetLevelDefaultView);

			dataCardView.FocusedColumnChanged += focusedColumnChangedHandler;
			dataCardView.FocusedRowChanged += focusedRowChangedHandler;
			dataCardView.GotFocus += new EventHandler(this.OnViewGotFocus);
			dataCardView.OptionsBehavior.Editable = false;

			connectionNodeDeletedHandler = new NodeEventHandler(this.OnConnectionNodeDeleted);
			connectionNodeChangedHandler = new NodeEventHandler(this.OnConnectionNodeChanged);
			documentActivatedHandler = new DocumentEventHandler(this.OnDocumentActivated);

			// Service-wide events; Dispose removes the first three subscriptions.
			ServiceManager.Connections.NodeChanged += connectionNodeChangedHandler;
			ServiceManager.Connections.NodeDeleted += connectionNodeDeletedHandler;
			ServiceManager.Documents.DocumentActivated += documentActivatedHandler;
			ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(this.OnDocumentClosing);

			if (windowed)
			{
				DataWindowCommands.RegisterHandlers(this);
			}

			// Routes the shell's Select All command to this control while it is active.
			RegisterCommandHandlers(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard,
				new CommandHandler(this.OnSelectAllCommand), new CommandHandler(this.OnUpdateSelectAllCommand));

			// All navigator clicks go through OnNavigatorButtonClick, which handles Remove itself.
			dataGrid.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(this.OnNavigatorButtonClick);

			// Cleared last so that any refresh triggered during setup is ignored.
			initializing = false;
		}
		#endregion

		/// <summary>
		/// Unhooks service events and the scroll bar, discards pending edits without asking,
		/// unbinds the grid before closing the tables, then disposes the bar and menu objects and
		/// detaches the executor through its setter.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ServiceManager.Connections.NodeChanged -= connectionNodeChangedHandler;
				ServiceManager.Connections.NodeDeleted -= connectionNodeDeletedHandler;
				ServiceManager.Documents.DocumentActivated -= documentActivatedHandler;
				if (vScrollBar != null)
				{
					vScrollBar.ValueChanged -= new EventHandler(this.OnScrollValueChanged);
					vScrollBar = null;
				}

				// Rejects pending edits without prompting, since the control is going away.
				CancelChanges();

                // The grid is unbound first so it no longer reads from tables that ReleaseDataSet
                // closes.
                dataGrid.DataSource = null;

				if (dataSet != null)
				{
					ReleaseDataSet(dataSet);

					// Lets queued messages run before the reference is dropped.
					System.Windows.Forms.Application.DoEvents();
					dataSet = null;
				}

				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}

				if (contextMenu != null)
				{
					contextMenu.Dispose();
					contextMenu = null;
				}

				if (components != null)
				{
					components.Dispose();
					components = null;
				}

				if (activeContextMenu != null)
				{
					activeContextMenu.Dispose();
					activeContextMenu = null;
				}

				SqlExecutor = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Selects the shortcut scheme: "DataWindow" for the tool window, "DataView" when embedded.
		/// </summary>
		public override string ShortcutContext
		{
			get
			{
				return !windowed ? "DataView" : "DataWindow";
			}
		}

		/// <summary>
		/// Backed by the grid view's incremental search, so the card view is not affected; saved to
		/// options only when the toolbar is visible.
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
				this.miAutoSearchMode.Checked = value;
				this.btAutoSearchMode.Checked = value;
				if (barToolBar.Visible)
				{
					ServiceManager.Options.SetValue("AutoSearchMode", value);
				}
			}
		}

		public GridControl GridControl
		{
			get
			{
				return dataGrid;
			}
		}

		public bool CachedUpdatesMode
		{
			get
			{
				return cachedUpdates;
			}
		}

		public bool HasMultipleResultSets
		{
			get
			{
				return dataSet != null && dataSet.Tables.Count > 1;
			}
		}

		/// <summary>
		/// Exactly one table, which is also the condition for paging, refresh of a fetch connection
		/// and editing through EditTable.
		/// </summary>
		private bool HasSingleTable
		{
			get
			{
				return dataSet != null && dataSet.Tables.Count == 1 && dataSet.Tables[0] != null;
			}
		}

		/// <summary>
		/// Receives each new result set from the executor's ShowData event or from ViewData. It
		/// saves the layout, decides whether the layout can be kept, swaps and rewires the data
		/// set, rebinds, and restores the layout; errors are shown to the user rather than
		/// rethrown.
		/// </summary>
		private void LoadDataSet(System.Data.DataSet newDataSet)
		{
			if (IsDisposed || dataGrid == null)
				return;

			// Makes IsRefreshing true, so row change handlers ignore the events raised while
			// binding.
			loadingData = true;

			try
			{
				try
				{
					// Only the first save counts, because SaveColumnLayout does nothing while a
					// snapshot already exists.
					this.SaveColumnLayout();

					dataGridView.EnableBestFitColumns = false;
					// Accumulates: the flag may already be set by InternalRefreshData, or it is
					// set now if the grid's page offset differs from the executor's.
					pageOffsetChanged = pageOffsetChanged ||
						(sqlExecutor != null
							&& dataGrid.CurrentPageOffset != sqlExecutor.PageOffset);

					// The saved layout is kept only when the table count and page are unchanged
					// and every table's SELECT text matches. Re-running the same query keeps
					// widths, filters and sorting; a different query or table count discards them
					// and enables best fit.
					if (dataSet != null && dataSet.Tables.Count == newDataSet.Tables.Count && !pageOffsetChanged)
					{
						for (int i = 0; i < newDataSet.Tables.Count; ++i)
						{
							if (((JallaRel.Common.DbDataTable)dataSet.Tables[i]).SelectCommand.CommandText !=
                                ((JallaRel.Common.DbDataTable)newDataSet.Tables[i]).SelectCommand.CommandText)
							{
								this.ClearColumnLayout();
								this.dataGridView.EnableBestFitColumns = true;
								break;
							}
						}
					}
					else
					{
						this.ClearColumnLayout();
						dataGridView.EnableBestFitColumns = true;
					}

					// The old set is released inside BeginInit, after the new one is in place.
					System.Data.DataSet saveDataSet = dataSet;
					dataSet = newDataSet;
					previousTag = dataGrid.Tag;

					// A page shorter than pageLength is the last one: with pageLength 100, 37 rows
					// set this true and 100 rows leave Next enabled.
					lastPageReached = paginalMode && HasSingleTable
						&& EditTable.Rows.Count < pageLength;

					dataGrid.BeginInit();
					try
					{
						this.ReleaseDataSet(saveDataSet);

                        foreach (JallaRel.Common.DbDataTable dt in newDataSet.Tables) 
						{
							dt.RowChanged += rowChangedHandler;
							dt.RowDeleted += rowDeletedHandler;
							dt.RowFetched += rowFetchedHandler;
							dt.FetchFinished += fetchFinishedHandler;
							// Only tables that have a SELECT command take the cached-updates mode.
							if (dt.SelectCommand.CommandText != string.Empty)
							{
								dt.CachedUpdates = cachedUpdates;
							}
						}

						// Keeps the grid's page offset equal to the executor's so later
						// comparisons start from the same value.
						if (sqlExecutor != null)
						{
							dataGrid.CurrentPageOffset = sqlExecutor.PageOffset;
						}

						// Order: bind the data source, set editability on every view, then pick
						// the main view and clear its columns so they regenerate from the new
						// data.
						this.UpdateDataSource();
						this.UpdateViewsEditable();
						this.UpdateViews(false);
					}
					finally
					{
						// Runs even when binding fails, so the flags are reset and the snapshot is
						// consumed.
						hasCachedChanges = false;
						pageOffsetChanged = false;
						dataGrid.EndInit();
                        this.UpdateMainViewEditable();
						this.RestoreColumnLayout();
					}
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
			finally
			{
				// loadingData is cleared before OnUpdateView, so enabled states are computed as
				// not busy.
				loadingData = false;
				this.OnUpdateView(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Runs the current query synchronously; StartRefreshData runs it asynchronously.
		/// </summary>
		public void RefreshData()
		{
			this.InternalRefreshData(string.Empty, true);
		}

		public void StartRefreshData()
		{
			this.InternalRefreshData(string.Empty, false);
		}

		public void StartRefreshData(string refreshQuery)
		{
			this.InternalRefreshData(refreshQuery, false);
		}

		/// <summary>
		/// Re-runs refreshQuery, or the current tables' SELECT commands when it is empty. Pending
		/// edits are settled first, any open fetch is cancelled and its connection returned, then
		/// the executor is set up for paging and started.
		/// </summary>
		public void InternalRefreshData(string refreshQuery, bool syncInvoke)
		{
			// && binds tighter than ||, so the last clause means an empty query with no tables to
			// re-run. Each listed condition makes the call a no-op.
			if (initializing
				|| preparingRefresh
				|| IsRefreshing
				|| refreshQuery == string.Empty
				&& (dataSet == null || dataSet.Tables.Count == 0))
					return;

			preparingRefresh = true;

			try
			{
				// Cached mode asks through SaveCachedChanges; otherwise a modified focused row is
				// ended (Yes) or cancelled (No). Cancel throws OperationAbortedException out of
				// the ask, aborting the refresh, and the finally clears preparingRefresh.
				if (cachedUpdates)
				{
					this.SaveCachedChanges();
				}
				else if (((DevExpress.XtraGrid.Views.Base.ColumnView)dataGrid.FocusedView).FocusedRowModified)
				{
					DialogResult res = this.AskSaveCachedChanges();
					if (res == DialogResult.Yes)
					{
						this.DoButtonClick(NavigatorButtonType.EndEdit);
					}
					else if (res == DialogResult.No)
					{
						this.DoButtonClick(NavigatorButtonType.CancelEdit);
					}
				}

				try
				{
					// A fetch still holding a connection is cancelled between BeginInit and
					// EndInit, with the layout saved around it.
					if (this.HasSingleTable)
					{
						IDbConnection conn = dataSet.ExtendedProperties["FetchConnection"]
							as IDbConnection;

						if (conn != null)
						{
							this.SaveColumnLayout();
							dataGrid.BeginInit();
							try
							{
                                EditTable.CancelFetch();
							}
							finally
							{
								dataGrid.EndInit();
								this.RestoreColumnLayout();
							}
						}
					}
				}
				finally
				{
					this.UnlockFetchConnection(dataSet);
				}

				this.OnUpdateView(this, null);
				// Pending messages run here and may close the control, so disposal is checked
				// again.
				System.Windows.Forms.Application.DoEvents();

				if (IsDisposed || dataGrid == null)
					return;

				// An empty query is rebuilt from every table's SELECT, each followed by ";":
				// tables "SELECT a" and "SELECT b" give "SELECT a;SELECT b;".
				string newQuery = refreshQuery;
				if (newQuery == string.Empty)
				{
					foreach (JallaRel.Common.DbDataTable dt in dataSet.Tables)
					{
						newQuery = newQuery + dt.SelectCommand.CommandText + ";";
					}
				}

				SqlExecutor.Sql = newQuery;

				// In paginal mode the executor takes the grid's offset, and a changed offset is
				// flagged so LoadDataSet drops the layout; otherwise it fetches from row 0 with
				// page length 0.
				if (paginalMode)
				{
					SqlExecutor.PageLength = pageLength;
					pageOffsetChanged = (SqlExecutor.PageOffset != dataGrid.CurrentPageOffset);
					SqlExecutor.PageOffset = dataGrid.CurrentPageOffset;
				}
				else
				{
					SqlExecutor.PageLength = 0;
					pageOffsetChanged = (SqlExecutor.PageOffset != 0);
					SqlExecutor.PageOffset = 0;
				}

				SqlExecutor.IsFragmentaryExecute = false;
			}
			finally
			{
				preparingRefresh = false;
			}

			try
			{
				if (syncInvoke)
				{
					SqlExecutor.Invoke();
				}
				else
				{
					SqlExecutor.Start();
				}

				OnUpdateView(this, null);
			}
			catch (Exception ex)
			{
				// A failure to start is shown to the user, and the busy state is cleared so the
				// toolbar is enabled again.
				executing = false;
				OnUpdateView(this, null);
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Cancels a running query, and also a fetch that is still streaming rows into the edit
		/// table.
		/// </summary>
		public void StopRefreshData()
		{
			if (this.IsRefreshing)
			{
				SqlExecutor.Cancel();
			}
			if (fetching)
			{
				EditTable.CancelFetch();
			}
		}

		public void SelectAll()
		{
			dataGrid.SelectAll();
		}

		/// <summary>
		/// Accepts a number or its text; an empty string means 0. A negative or unparsable value
		/// keeps the old length and returns false, so "250" gives 250 and "-5" gives false. A
		/// changed value resets the offset when it is 0 and refreshes when possible. The toolbar
		/// box and the options are written in every case.
		/// </summary>
		public bool TrySetPageLength(object length)
		{
			int val;
			bool res = true;

			try
			{
				if (length is string && ((string) length) == string.Empty)
				{
					val = 0;
				}
				else
				{
					val = Convert.ToInt32(length);
					if (val < 0)
					{
						throw new FormatException();
					}
				}
			}
			catch
			{
				val = pageLength;
				res = false;
			}

			if (val != pageLength)
			{
				pageLength = val;
				if (pageLength == 0)
				{
					dataGrid.CurrentPageOffset = 0;
				}

				this.UpdatePagingControls();

				if (CanRefreshData)
				{
					this.StartRefreshData();
				}
			}

			if (windowed)
			{
				edPageLength.EditValue = pageLength.ToString();
			}

			if (barToolBar.Visible)
			{
				ServiceManager.Options.SetValue("PageLength", pageLength);
			}

			return res;
		}

		public event EventHandler DataChanged;

		/// <summary>
		/// Combined busy state read by nearly every Can* member; a running executor also counts.
		/// </summary>
		public bool IsRefreshing
		{
			get
			{
				lock(this)
				{
					return loadingData
						|| executing
						|| fetching
						|| dispatchingMessages
						|| (sqlExecutor != null && !sqlExecutor.IsDone);
				}
			}
		}

		/// <summary>
		/// The page-length box of the shell's data toolbar: the combo box of its PageLength command (null when the
		/// shell has no such command).
		/// </summary>
		private static ICommandBarComboBox PageLengthComboBox
		{
			get
			{
				ICommand command = ServiceManager.Commands.FindCommand("PageLength", "DataView");
				if (command != null)
					foreach (ICommandBarControl control in command.Controls)
						if (control is ICommandBarComboBox)
							return (ICommandBarComboBox)control;
				return null;
			}
		}

		/// <summary>
		/// The setter validates through TrySetPageLength and then mirrors the result into the
		/// toolbar box (tool window) or into the shell's page-length combo box (embedded).
		/// </summary>
		public int PageLength
		{
			get
			{
				lock(this)
				{
					return pageLength;
				}
			}
			set
			{
				lock(this)
				{
					if (pageLength != value)
					{
						this.TrySetPageLength(value);
						string strVal = pageLength.ToString();
						if (windowed)
						{
							edPageLength.EditValue = strVal;
						}
						else if (PageLengthComboBox != null)
						{
							PageLengthComboBox.Text = strVal;
						}
					}
				}
			}
		}

		/// <summary>
		/// Switching resets the page offset and lastPageReached. Turning paging on loads the first
		/// page; turning it off refetches everything.
		/// </summary>
		public bool PaginalMode
		{
			get
			{
				lock(this)
				{
					return paginalMode;
				}
			}
			set
			{
				lock(this)
				{
					if (paginalMode != value)
					{
						paginalMode = value;
						miPaginalMode.Checked = value;
						btPaginalMode.Checked = value;
						dataGrid.CurrentPageOffset = 0;
						lastPageReached = false;

						this.UpdatePagingControls();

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

						if (barToolBar.Visible)
						{
							ServiceManager.Options.SetValue("PaginalMode", value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Before switching, the old view's open editor is closed and its current row committed. If
		/// that throws, the toggle buttons are put back and the error is wrapped in
		/// DbToolsException. With data present, the views are rebuilt between a layout save and
		/// restore.
		/// </summary>
		public bool CardViewMode
		{
			get
			{
				lock (this)
				{
					return cardViewMode;
				}
			}
			set
			{
				lock (this)
				{
					if (cardViewMode != value)
					{
						try
						{
							// cardViewMode still holds the old mode here, so this is the view
							// being left.
							BaseView view = !cardViewMode ?
								(BaseView) this.dataGridView : (BaseView) this.dataCardView;

							if (view.ActiveEditor != null)
							{
								view.CloseEditor();
							}

							view.UpdateCurrentRow();
						}
						catch (Exception ex)
						{
							btGridView.Down = miGridView.Down = !cardViewMode;
							btCardView.Down = miCardView.Down = cardViewMode;
							throw new DbToolsException(ex.Message, ex);
						}

						cardViewMode = value;
						if (windowed && barToolBar != null && barToolBar.Visible)
						{
							ServiceManager.Options.SetValue("CardViewMode", cardViewMode);
						}
						btGridView.Down = miGridView.Down = !cardViewMode;
						btCardView.Down = miCardView.Down = cardViewMode;

						if (dataSet != null)
						{
							this.SaveColumnLayout();

							dataGrid.BeginInit();

							this.UpdateViews(true);

							dataGrid.EndInit();

							this.UpdateMainViewEditable();
				
							RestoreColumnLayout();
						}

						this.UpdateNavigatorButtons();
					}
				}
			}
		}

		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
				this.UpdateViewsEditable();
			}
		}

		/// <summary>
		/// Read-only when set by the caller, when several result sets are shown, or when the edit
		/// table's "ReadOnly" extended property is true.
		/// </summary>
		private bool InternalReadOnly
		{
			get
			{
				return ReadOnly
					|| this.HasMultipleResultSets
					|| (this.EditTable != null && EditTable.ExtendedProperties.ContainsKey("ReadOnly")
								&& (bool)EditTable.ExtendedProperties["ReadOnly"]);
			}
		}

		/// <summary>
		/// Covers every registered view, including detail views, not only the main view.
		/// </summary>
		private void UpdateViewsEditable()
		{
			foreach (BaseView view in dataGrid.Views)
			{
				if (view is ColumnView)
				{
					((ColumnView) view).OptionsBehavior.Editable = !InternalReadOnly;
				}
			}
		}

		/// <summary>
		/// The getter creates an executor through the connection's factory when none is set and
		/// wires ShowData, Done and Failed; it returns null when there is neither an executor nor a
		/// connection.
		/// </summary>
		public IAsyncSqlOperation SqlExecutor
		{
			get
			{
				if (sqlExecutor == null && connectionSupport != null)
				{
					sqlExecutor = (IAsyncSqlOperation) connectionSupport.Factory.CreateObject("SqlExecutor");
					sqlExecutor.Name = SR.DataWindow;
					sqlExecutor.ConnectionSupport = connectionSupport;
					sqlExecutor.ShowData += new ShowDataEventHandler(LoadDataSet);
					sqlExecutor.Done += new AsyncOperationEventHandler(this.OnSqlExecutorDone);
					sqlExecutor.Failed += new AsyncExceptionEventHandler(this.OnSqlExecutorFailed);
					externalSqlExecutor = false;
				}
				return sqlExecutor;
			}
			// An executor assigned here gets only the Done handler and is marked external.
			set
			{
				if (sqlExecutor != value)
				{
					if (sqlExecutor != null)
					{
						if (!externalSqlExecutor)
						{
							sqlExecutor.ShowData -= new ShowDataEventHandler(ViewData);
						}
						sqlExecutor.Done -= new AsyncOperationEventHandler(this.OnSqlExecutorDone);
						externalSqlExecutor = false;
					}
					sqlExecutor = value;
					if (sqlExecutor != null)
					{
						sqlExecutor.Done += new AsyncOperationEventHandler(this.OnSqlExecutorDone);
						externalSqlExecutor = true;
					}
				}
			}
		}

		public void BeginEdit()
		{
		}

		/// <summary>
		/// Commits the grid view's open editor and its current row.
		/// </summary>
		public void EndEdit()
		{
			dataGridView.CloseEditor();
			dataGridView.UpdateCurrentRow();
		}

		/// <summary>
		/// Entry point for results produced elsewhere; clearing Tag drops the table name from the
		/// caption.
		/// </summary>
		public void ViewData(System.Data.DataSet dataSet)
		{
			dataGrid.Tag = null;
			this.UpdateWindowCaption();
			LoadDataSet(dataSet);
		}

		public void Clear()
		{
			this.ClearResults();
		}

		/// <summary>
		/// row is an absolute row index across pages. In paginal mode a row outside the current
		/// page becomes the new offset and the page is reloaded synchronously; without paging,
		/// indexing the table's list fetches rows up to it. A row beyond a short last page, or
		/// still beyond the loaded rows, only shows a message.
		/// </summary>
		public void NavigateTo(string column, int row)
		{
			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null
				|| paginalMode
					&& view.RowCount < PageLength
					&& dataGrid.CurrentPageOffset + view.RowCount <= row)
			{
				ServiceManager.Messages.
					ShowMessage(this, SR.DataViewControl_CannotNavigate);
				return;
			}
			view.ClearSelection();
			if (paginalMode)
			{
				if (dataGrid.CurrentPageOffset + view.RowCount <= row ||
					row < dataGrid.CurrentPageOffset)
				{
					dataGrid.CurrentPageOffset = row;
					this.RefreshData();
				}
			}
			else if (HasSingleTable && view.RowCount <= row)
			{
				// Call get list to fetch enough rows
				object ret = ((IListSource)EditTable).GetList()[row];
			}
			// Example: pageLength 100, offset 0, 100 rows, row 250 gives offset 250 after the
			// reload and focuses handle index 0.
			if (dataGrid.CurrentPageOffset + view.RowCount <= row)
			{
				ServiceManager.Messages.
					ShowMessage(this, SR.DataViewControl_CannotNavigate);
				return;
			}
			view.FocusedColumn = view.Columns.ColumnByFieldName(column);
			// Converts the absolute row to its index on the current page.
			view.FocusedRowHandle = view.GetRowHandle(row - dataGrid.CurrentPageOffset);
			view.ClearSelection();
			view.SelectRow(view.FocusedRowHandle);
		}

		public bool AllowChangeConnection
		{
			get
			{
				return true;
			}
		}

		public bool ConnectOnActivate
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// A different provider means the data cannot be kept: the data set is released, the grid
		/// is reset and the executor is dropped so the new provider's factory creates one. The same
		/// provider, or null, keeps the data: fetches are cancelled, the tables and the executor
		/// are pointed at the new connection, and the fetch connection is returned. In the tool
		/// window the connection's hierarchy events are rehooked.
		/// </summary>
		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				lock(this)
				{
					return connectionSupport;
				}
			}
			set
			{
				lock(this)
				{
					if (connectionSupport != value)
					{
						if (connectionSupport != null && windowed)
						{
							connectionSupport.Hierarchy.NodeChanged -=
								new NodeEventHandler(this.OnDataSourceNodeChanged);
							connectionSupport.Hierarchy.NodeDeleted -=
								new NodeEventHandler(this.OnDataSourceNodeDeleted);
						}

						// Computed before providerId is updated; a null value never counts as a
						// provider change.
						bool connectionProviderChanged = value != null && providerId != value.Provider;

						if (value != null)
						{
						  	// Define data provider to be used in connection support by data columns
							providerId = value.Provider;
						}

						if (connectionProviderChanged)
						{
							dataGrid.BeginInit();
							try
							{
								this.ReleaseDataSet(dataSet);
								dataSet = null;
								this.ResetResults();
								dataGrid.Tag = null;
								previousTag = null;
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
								foreach (JallaRel.Common.DbDataTable dt in dataSet.Tables)
								{
									dt.CancelFetch();
									dt.ExtendedProperties["ConnectionSupport"] = value;
								}
							}
							// Runs before connectionSupport is replaced, so the fetch connection
							// goes back to the connection that lent it.
							this.UnlockFetchConnection(dataSet);

							if (sqlExecutor != null)
							{
								sqlExecutor.ConnectionSupport = value;
							}
						}

						connectionSupport = value;
						if (windowed && connectionSupport != null)
						{
							connectionSupport.Hierarchy.NodeChanged +=
								new NodeEventHandler(this.OnDataSourceNodeChanged);
							connectionSupport.Hierarchy.NodeDeleted +=
								new NodeEventHandler(this.OnDataSourceNodeDeleted);
						}
						this.UpdateWindowCaption();
					}
				}
			}
		}

		public Guid Provider
		{
			get
			{
				lock(this)
				{
					return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Refuses a connection change or delete while busy by throwing; otherwise it gives the
		/// user the chance to save cached changes.
		/// </summary>
		public void OnConnectionChanging(bool deleting)
		{
			if (this.IsRefreshing)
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
			this.OnClosing();
		}

		/// <summary>
		/// Only the tool window prompts here.
		/// </summary>
		public void OnClosing()
		{
			if (windowed)
			{
				this.SaveCachedChanges();
			}
		}

		/// <summary>
		/// Needs grid focus and a selection; the main grid of several result sets lists tables
		/// rather than data rows, so it cannot be copied.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				DevExpress.XtraGrid.Views.Base.ColumnView view = dataGrid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
				if (HasMultipleResultSets && view == dataGridView)
				{
					return false;
				}
				return view != null && view.SelectedRowsCount > 0 && dataGrid.Focused;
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

		/// <summary>
		/// Copies the selected rows as text: one line per row, values separated by tabs. Every
		/// column of the underlying DataRow is included, and byte[] values are left empty. Rows
		/// (1,"a") and (2,DBNull) give "1\ta" and "2\t" joined by a newline, with the final newline
		/// trimmed. Clipboard failures are only traced.
		/// </summary>
		public void Copy()
		{
			DevExpress.XtraGrid.Views.Base.ColumnView gridView = dataGrid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;

			int[] selectedRows = gridView.GetSelectedRows();

			if (selectedRows != null && gridView.SelectedRowsCount > 0)
			{
				System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
				DataRow row;
				// foreach selected row
				foreach (int selectedRow in selectedRows)
				{
					row = gridView.GetDataRow(selectedRow);

					// and foreach column
					foreach (object itemObject in row.ItemArray)
					{
						// No blobs in clipboard
						textBuilder.AppendFormat("{0}\t", itemObject is byte[] ? string.Empty : itemObject);
					}
					// Remove last tab, add new line
					textBuilder.Remove(textBuilder.Length - 1, 1);
					textBuilder.Append(System.Environment.NewLine);
				}

				try
				{
					// remove last new line
					Clipboard.SetDataObject(
						textBuilder.ToString(0, textBuilder.Length - System.Environment.NewLine.Length), true);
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

		}

		/// <summary>
		/// True only in cached mode, when not busy, and with pending cached changes or a modified
		/// focused row.
		/// </summary>
		public bool CanUpdate()
		{
			return cachedUpdates
				&& !this.IsRefreshing
				&& (this.hasCachedChanges
					|| ((DevExpress.XtraGrid.Views.Base.ColumnView)this.dataGrid.FocusedView).FocusedRowModified);
		}

		/// <summary>
		/// Ends the current edit, lends a locked connection to the edit table's SELECT command for
		/// Update, and always returns it, reporting fatal errors so the connection is not reused as
		/// healthy. Only after a successful update are the changes accepted and the pending flag
		/// cleared. The wait indicator runs for the whole operation.
		/// </summary>
		public void ApplyChanges()
		{
			if (applyingChanges) return;

			if (connectionSupport == null)
			{
				throw new DbToolsException(SR.NoConnection);
			}

			applyingChanges = true;
			ServiceManager.Wait.Start();
			try
			{
				this.DoButtonClick(NavigatorButtonType.EndEdit);
				bool connectionFailure = false;
				connectionSupport.Open();
				JallaRel.Common.DbDataTable dtApply = this.EditTable;
				dtApply.SelectCommand.Connection =
					(System.Data.Common.DbConnection)connectionSupport.LockIDbConnection();
				try
				{
					dtApply.Update();
				}
				catch (Exception ex)
				{
					connectionFailure = connectionSupport.IsFatalError(ex);
					// The original error is rethrown in the form built by
					// DataColumnViewHelper.WrapUpdateException.
					throw DataColumnViewHelper.WrapUpdateException(ex);
				}
				finally
				{
					connectionSupport.UnlockIDbConnection(
						dtApply.Connection, connectionFailure);
					dtApply.SelectCommand.Connection = null;
				}

				dataSet.AcceptChanges();
				hasCachedChanges = false;
			}
			finally
			{
				ServiceManager.Wait.Stop();
				applyingChanges = false;
			}
		}

		/// <summary>
		/// Cancels the current edit, rejects every change in the data set and clears row errors.
		/// </summary>
		public void CancelChanges()
		{
			if (dataSet == null)
				return;

			dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();

			dataSet.RejectChanges();

			DataColumnViewHelper.ClearErrors(dataSet);
			hasCachedChanges = false;
		}

		/// <summary>
		/// True when idle and at least one table has rows.
		/// </summary>
		public bool CanClearResults
		{
			get
			{
				if (!IsRefreshing && dataSet != null && dataSet.Tables.Count > 0)
				{
					foreach (System.Data.DataTable dt in dataSet.Tables)
					{
						if (dt.Rows.Count > 0)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Cancels the open edit, offers to save cached changes, then empties the tables. When
		/// nothing could re-run the query, the grid is reset to empty. Answering Cancel in the
		/// prompt throws and leaves the data in place.
		/// </summary>
		public void ClearResults()
		{
			DoButtonClick(NavigatorButtonType.CancelEdit);
			SaveCachedChanges();
			if (dataSet != null)
			{
				((JallaRel.Common.DbDataSet) dataSet).Clear();
				if (!this.CanRefreshData)
				{
					ResetResults();
				}
			}

			hasCachedChanges = false;
		}

		/// <summary>
		/// Requires a single table with a non-empty SELECT, a connection and no activity.
		/// </summary>
		public bool CanRefreshData
		{
			get
			{
				bool res = !IsRefreshing && connectionSupport != null && dataSet != null;
				if (res)
				{
					System.Data.IDbCommand select = this.SelectCommand;
					res = select != null && select.CommandText != string.Empty;
				}
				return res;
			}
		}

		private System.Data.IDbCommand SelectCommand
		{
			get
			{
				if (HasSingleTable)
				{
					return ((JallaRel.Common.DbDataTable)dataSet.Tables[0]).SelectCommand;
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
			get { return this.dataGrid.CanSelectAll; }
		}

		public bool CanExportData()
		{
			return !IsRefreshing && this.dataGrid != null
				&& this.dataGrid.MainView != null
				&& this.dataGrid.MainView.RowCount > 0;
		}

		/// <summary>
		/// Without paging, the remaining rows are fetched first so the export covers the whole
		/// result; in paginal mode only the loaded page is exported.
		/// </summary>
		public void ExportData()
		{
			if (!PaginalMode)
			{
				IDbDataTableWrapper dataTableWrapper = EditTable as IDbDataTableWrapper;
				if (dataTableWrapper != null && !dataTableWrapper.IsFetchFinished)
				{
					dataTableWrapper.Fill();
				}
			}

			Wizards.WizardForm.Execute(new Wizards.DataExport.DataExportWizard(dataGrid.GetViewToExport()));
		}

		/// <summary>
		/// Paging buttons are available only for a single result set in paginal mode and while
		/// idle.
		/// </summary>
		public bool CanFirstPage()
		{
			return !IsRefreshing && paginalMode && dataGrid.CurrentPageOffset > 0
				&& !HasMultipleResultSets && HasSingleTable;
		}

		public void ShowFirstPage()
		{
			dataGrid.CurrentPageOffset = 0;
			this.StartRefreshData();
		}

		public bool CanLastPage()
		{
			return false;
		}

		public void ShowLastPage()
		{
			this.UpdatePagingControls();
		}

		public bool CanNextPage()
		{
			return !IsRefreshing && paginalMode && this.HasSingleTable
				&& this.dataGridView.GridControl != null
				&& !lastPageReached && pageLength > 0 && !HasMultipleResultSets;
		}

		/// <summary>
		/// Advances by one page: offset 200 with length 100 becomes 300.
		/// </summary>
		public void ShowNextPage()
		{
			dataGrid.CurrentPageOffset += pageLength;
			this.StartRefreshData();
		}

		public bool CanPrevPage()
		{
			return !IsRefreshing && paginalMode && dataGrid.CurrentPageOffset > 0
				&& !HasMultipleResultSets && HasSingleTable;
		}

		/// <summary>
		/// Clamped at 0: offset 50 with length 100 would give -50 and becomes 0.
		/// </summary>
		public void ShowPrevPage()
		{
			dataGrid.CurrentPageOffset -= pageLength;
			if (dataGrid.CurrentPageOffset < 0)
			{
				dataGrid.CurrentPageOffset = 0;
			}
			this.StartRefreshData();
		}

		/// <summary>
		/// Leaving cached mode first offers to save pending changes. Changes in the data set that
		/// were not yet flagged are flagged so that CanUpdate lets the prompt appear. If the prompt
		/// throws, the check items are put back and the exception propagates. Only then are the
		/// tables switched and the mode flipped and saved.
		/// </summary>
		public void ToggleCachedUpdatesMode()
		{
			try
			{
				if (cachedUpdates && !this.IsRefreshing)
				{
					if (hasCachedChanges || ((DevExpress.XtraGrid.Views.Base.ColumnView)dataGrid.FocusedView).FocusedRowModified)
					{
						SaveCachedChanges();
					}
					else if (dataSet != null && dataSet.HasChanges())
					{
						hasCachedChanges = true;
						SaveCachedChanges();
					}
				}
			}
			catch
			{
				miCachedUpdatesMode.Checked = cachedUpdates;
				btCachedUpdatesMode.Checked = cachedUpdates;
				throw;
			}

			if (dataSet != null)
			{
				this.SwitchCachedUpdates();
			}

			cachedUpdates = !cachedUpdates;
			miCachedUpdatesMode.Checked = cachedUpdates;
			btCachedUpdatesMode.Checked = cachedUpdates;
			if (barToolBar.Visible)
			{
				ServiceManager.Options.SetValue("CachedUpdatesMode", cachedUpdates);
			}
		}

		/// <summary>
		/// Passes the chosen navigator button to the navigator owner's OnButtonClick instead of
		/// clicking it directly; other button types do nothing.
		/// </summary>
		public void DoButtonClick(NavigatorButtonType type)
		{
			DevExpress.XtraEditors.NavigatorButtonBase btn = null;

			switch (type)
			{
				case NavigatorButtonType.Append:
					btn = dataGrid.EmbeddedNavigator.Buttons.Append;
					break;
				case NavigatorButtonType.CancelEdit:
					btn = dataGrid.EmbeddedNavigator.Buttons.CancelEdit;
					break;
				case NavigatorButtonType.Edit:
					btn = dataGrid.EmbeddedNavigator.Buttons.Edit;
					break;
				case NavigatorButtonType.EndEdit:
					btn = dataGrid.EmbeddedNavigator.Buttons.EndEdit;
					break;
				case NavigatorButtonType.Remove:
					btn = dataGrid.EmbeddedNavigator.Buttons.Remove;
					break;
				default:
					return;
			}

			NavigatorButtonClickEventArgs args = new NavigatorButtonClickEventArgs(btn);

			((INavigatorOwner) dataGrid.EmbeddedNavigator).OnButtonClick(args);
		}

		/// <summary>
		/// Must run before cachedUpdates is flipped: !cachedUpdates is the mode being switched to.
		/// </summary>
		private void SwitchCachedUpdates()
		{
            foreach (JallaRel.Common.DbDataTable dt in dataSet.Tables) 
			{
				dt.CachedUpdates = !cachedUpdates;
			}
		}

		/// <summary>
		/// Null unless there is exactly one table.
		/// </summary>
		private JallaRel.Common.DbDataTable EditTable
		{
			get
			{
                return dataSet != null && dataSet.Tables.Count == 1 ? (JallaRel.Common.DbDataTable)dataSet.Tables[0] : null;
			}
		}

		/// <summary>
		/// Builds the tool window caption as the data view caption, then " - " and the connection
		/// name, then " - " and the table's full name when dataGrid.Tag holds a table.
		/// </summary>
		private void UpdateWindowCaption()
		{
            if (windowed)
            {
                dataWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.DataWindowId);
                if (dataWindow != null && windowed)
                {
                    IDbTable table = dataGrid.Tag as IDbTable;
                    string tableFullName = table != null ?
                        " - " + table.FullName : "";
                    dataWindow.FullCaption = SR.DataViewCaption +
                        (connectionSupport != null ? " - " + connectionSupport.DataConnection.Text : "") + tableFullName;
                }
            }
		}

		/// <summary>
		/// For each table: cancel the fetch, drop constraints, close the table and unhook this
		/// control's handlers, then return the fetch connection.
		/// </summary>
		private void ReleaseDataSet(System.Data.DataSet set)
		{
			if (set != null)
			{
                foreach (JallaRel.Common.DbDataTable dt in set.Tables) 
				{
					dt.CancelFetch();
					dt.Constraints.Clear();
					dt.Close();
					dt.RowChanged -= rowChangedHandler;
					dt.RowDeleted -= rowDeletedHandler;
					dt.RowFetched -= rowFetchedHandler;
					dt.FetchFinished -= fetchFinishedHandler;
				}
				this.UnlockFetchConnection(set);
			}
		}

		/// <summary>
		/// The connection kept in the "FetchConnection" property while rows stream is returned to
		/// connectionSupport and the entry cleared, so a second call does nothing.
		/// </summary>
		private void UnlockFetchConnection(System.Data.DataSet set)
		{
			if (set != null)
			{
				System.Data.IDbConnection conn = set.ExtendedProperties["FetchConnection"]
					as System.Data.IDbConnection;

				if (conn != null)
				{
					connectionSupport.UnlockIDbConnection(conn, false);
					set.ExtendedProperties["FetchConnection"] = null;
				}
			}
		}

		/// <summary>
		/// Registers this control as the active data view while it has focus; OnLeave releases it.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			((DataViewService)ServiceManager.DataView).ActiveDataView_Set(this);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			((DataViewService)ServiceManager.DataView).ActiveDataView_Free(this);
		}

		/// <summary>
		/// Escape is sent to ProcessKeyPreview before normal preprocessing, so the grid can use it
		/// first.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			if (msg.Msg == Win32Constants.WM_KEYDOWN &&
				(int)msg.WParam == (int)Keys.Escape)
			{
				return ProcessKeyPreview(ref msg);
			}
			else
			{
				return base.PreProcessMessage(ref msg);
			}
		}

		/// <summary>
		/// Escape first closes an open editor, else cancels an unsaved new row; returning true
		/// consumes the key. In any other state it gets default handling.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == Win32Constants.WM_KEYDOWN)
			{
				Keys key = (Keys) (int) m.WParam;
				if (key == Keys.Escape)
				{
					ColumnView view = this.GridControl.FocusedView as ColumnView;
					if (view.ActiveEditor != null)
					{
						view.HideEditor();
					}
					else if (view.FocusedRowHandle == GridControl.NewItemRowHandle)
					{
						view.CancelUpdateCurrentRow();
					}
					else
					{
						return base.ProcessKeyPreview(
							ref m);
					}
					return true;
				}
			}
			return base.ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// Reads each table's "Schema" extended property. A provider-specific type whose plain
		/// DataType is string or byte[], and which has a converter to one of them, is cached in the
		/// static tables. The first mapping seen for a type is kept for the whole process.
		/// </summary>
		private void PrepareProviderSpecificTypes()
		{
            foreach (System.Data.DataTable dt in dataSet.Tables)
            {
                System.Data.DataTable schema = dt.ExtendedProperties["Schema"] as System.Data.DataTable;

                if (schema != null)
                {
                    System.Data.DataColumn typecolumn = schema.Columns["DataType"];
                    System.Data.DataColumn specificTypeColumn = schema.Columns["ProviderSpecificDataType"];

                    if (typecolumn != null && specificTypeColumn != null)
                    {
                        foreach (System.Data.DataRow columnsRow in schema.Rows)
                        {
                            System.Type specificType = columnsRow.ItemArray[specificTypeColumn.Ordinal] as System.Type;

                            if (specificType != null && !providerSpecificTypeToHandledType.ContainsKey(specificType))
                            {
                                System.Type handledType = columnsRow.ItemArray[typecolumn.Ordinal] as System.Type;
                                if (handledType != null && (handledType == typeof(string) || handledType == typeof(byte[])))
                                {
                                    // check, whether data row values for this field can be converted to handled type
                                    System.ComponentModel.TypeConverter converter = MiscUtils.GetConverter(specificType,
                                        new System.Type[] { typeof(string), typeof(byte[]) });

                                    if (converter != null)
                                    {
                                        providerSpecificTypeToHandledType.Add(specificType, handledType);
                                        providerSpecificTypeToTypeConverter.Add(specificType, converter);
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Always unbinds first. One table binds through the DataSet and its table name as
        /// DataMember; several tables are wrapped in a DataTableList. Provider types are prepared
        /// before binding.
        /// </summary>
        private void UpdateDataSource()
        {
            if (dataGrid == null)
                return;

            dataGrid.DataSource = null;
            dataGrid.DataMember = string.Empty;

            if (dataSet == null)
                return;

            PrepareProviderSpecificTypes();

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
		/// The grid view is used unless card mode is on and there are no more than one table;
		/// several result sets always use the grid. With recreate, the other view is assigned first
		/// so that the final assignment really changes MainView. The columns are then cleared so
		/// they regenerate.
		/// </summary>
		private void UpdateViews(bool recreate)
		{
			if (dataGrid == null)
				return;

			if (!cardViewMode || (cardViewMode && dataSet != null && dataSet.Tables.Count > 1))
			{
				if (recreate)
				{
					dataGrid.MainView = dataCardView;
				}
				dataGrid.MainView = dataGridView;
			}
			else
			{
				if (recreate)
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
		/// Only the main view, unlike UpdateViewsEditable.
		/// </summary>
		private void UpdateMainViewEditable()
		{
			if (dataGrid == null || dataSet == null)
				return;

			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null)
				return;

			view.OptionsBehavior.Editable = !InternalReadOnly;
		}

		/// <summary>
		/// Sets captions, hints and images from resources, then fills the context menu. The true
		/// argument of LinkPersistInfo starts a new group, which shows as a separator.
		/// </summary>
		private void InitToolBars()
		{
            this.miLobView.Caption = SR.LobViewCaption;
            this.miLobView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(111);
            this.miStartRefresh.Caption = SR.RefreshDataCmdText;
            this.miStartRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
            this.btStartRefresh.Hint = SR.RefreshDataCmdToolTip;
            this.btStartRefresh.ImageIndex = this.miStartRefresh.ImageIndex;
            this.miStopRefresh.Caption = SR.StopRefreshDataCmdText;
            this.miStopRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
            this.btStopRefresh.Hint = SR.StopRefreshDataCmdToolTip;
            this.btStopRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
            this.miClear.Caption = SR.ClearCmdText;
            this.miClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1000);
            this.btClear.Hint = SR.ClearCmdToolTip;
            this.btClear.ImageIndex = this.miClear.ImageIndex;
            this.miObserverMode.Caption = SR.ObserverCmdText;
            this.btObserverMode.Hint = SR.ObserverCmdToolTip;
            this.miObserverMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(109);
            this.btObserverMode.ImageIndex = this.miObserverMode.ImageIndex;
            this.miCachedUpdatesMode.Caption = SR.CachedUpdatesModeCmdText;
            this.miCachedUpdatesMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1003);
            this.btCachedUpdatesMode.Hint = SR.CachedUpdatesModeCmdToolTip;
            this.btCachedUpdatesMode.ImageIndex = this.miCachedUpdatesMode.ImageIndex;
            this.miApplyChanges.Caption = SR.ApplyChangesCmdText;
            this.miApplyChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1001);
            this.btApplyChanges.ImageIndex = this.miApplyChanges.ImageIndex;
            this.btApplyChanges.Hint = SR.ApplyChangesCmdToolTip;
            this.miCancelChanges.Caption = SR.CancelChangesCmdText;
            this.miCancelChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1002);
            this.btCancelChanges.ImageIndex = this.miCancelChanges.ImageIndex;
            this.btCancelChanges.Hint = SR.CancelChangesCmdToolTip;
            this.miExportData.Caption = SR.ExportDataCmdText;
            this.miExportData.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1004);
            this.btExportData.ImageIndex = this.miExportData.ImageIndex;
            this.btExportData.Hint = SR.ExportDataCmdToolTip;
            this.miPaginalMode.Caption = SR.PaginalModeCmdText;
            this.miAutoSearchMode.Caption = SR.AutoSearchModeCmdText;
            this.miAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1018);
            this.btAutoSearchMode.Hint = SR.AutoSearchModeCmdToolTip;
            this.btAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1018);
            this.miPaginalMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1005);
            this.btPaginalMode.ImageIndex = this.miPaginalMode.ImageIndex;
            this.btPaginalMode.Hint = SR.PaginalModeCmdToolTip;
            this.btFirstPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1006);
            this.btPrevPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1009);
            this.btNextPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1008);
            this.btLastPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1007);
            this.btFirstPage.Hint = SR.FirstPageCmdToolTip;
            this.btPrevPage.Hint = SR.PrevPageCmdToolTip;
            this.edPageLength.Hint = SR.PageLengthCmdToolTip;
            this.btNextPage.Hint = SR.NextPageCmdToolTip;
            this.btLastPage.Hint = SR.LastPageCmdToolTip;
            this.miGridView.Caption = SR.SwitchToGridViewCmdText;
            this.btGridView.Hint = SR.SwitchToGridViewCmdToolTip;
            this.miGridView.ImageIndex = this.btGridView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1016);
            this.miCardView.Caption = SR.SwitchToCardViewCmdText;
            this.btCardView.Hint = SR.SwitchToCardViewCmdToolTip;
            this.miCardView.ImageIndex = this.btCardView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1017);
			this.miNewRow.Caption = SR.NewRowCmdText;
			this.miNewRow.Hint = SR.NewRowCmdToolTip;
			this.miNewRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1019);
			this.miDeleteRow.Caption = SR.DelRowCmdText;
			this.miDeleteRow.Hint = SR.DelRowCmdToolTip;
			this.miDeleteRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
			this.miPrintView.Caption = SR.PrintCmdText;
			this.miPrintView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(103);

            this.contextMenu.CloseUp +=
                new EventHandler(this.OnContextMenuCloseUp);
			this.contextMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.miNewRow),
				new DevExpress.XtraBars.LinkPersistInfo(this.miDeleteRow),
				new DevExpress.XtraBars.LinkPersistInfo(this.miStartRefresh, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miClear),
				new DevExpress.XtraBars.LinkPersistInfo(this.miCachedUpdatesMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miApplyChanges),
				new DevExpress.XtraBars.LinkPersistInfo(this.miCancelChanges),
				new DevExpress.XtraBars.LinkPersistInfo(this.miPaginalMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miGridView, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miCardView),
				new DevExpress.XtraBars.LinkPersistInfo(this.miObserverMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miAutoSearchMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.miLobView),
				new DevExpress.XtraBars.LinkPersistInfo(this.miExportData),
				new DevExpress.XtraBars.LinkPersistInfo(this.miPrintView, true)});
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.miLobView,
				this.miStartRefresh,
				this.miStopRefresh,
				this.miClear,
				this.miObserverMode,
				this.miCachedUpdatesMode,
				this.miApplyChanges,
				this.miCancelChanges,
				this.miAutoSearchMode,
				this.miExportData,
				this.miPaginalMode,
				this.miCardView,
				this.miNewRow,
				this.miDeleteRow});
			this.edPageLength.EditValue = pageLength;
		}

		private bool ResetColumnsForReader(System.Data.IDataReader reader)
		{
			ClearResults();
			if (dataSet == null || dataSet.Tables.Count == 0)
			{
				return true;
			}

			System.Data.DataTable table = EditTable;
			bool changed = table.Columns.Count != reader.FieldCount;
			if (!changed)
			{
				for (int i = 0; i < reader.FieldCount; i++)
				{
					changed = reader.GetName(i) != table.Columns[i].ColumnName
						|| reader.GetFieldType(i) != table.Columns[i].DataType;
					if (changed)
					{
						break;
					}
				}
			}

			if (changed)
			{
				dataSet.Relations.Clear();
				table.Columns.Clear();
			}
			return changed;
		}

		/// <summary>
		/// Does nothing while a snapshot exists, so nested save/restore pairs keep the outermost
		/// one. It records each column, the filter switch, the focused column and row and, in a
		/// grouped grid, the parent group row or the focused row itself when it is an expanded
		/// group. With no columns, nothing is kept.
		/// </summary>
		private void SaveColumnLayout()
		{
			if (columnInfos == null)
			{
				ColumnView view = dataGrid.MainView as ColumnView;
				if (view == null)
					return;

				columnInfos = new System.Collections.ArrayList();
				foreach (GridColumn column in view.Columns)
				{
					columnInfos.Add(new ColumnInfo(column));
				}

				if (columnInfos.Count == 0)
				{
					columnInfos = null;
					return;
				}

				activeFilterEnabled = view.ActiveFilterEnabled;
				GridColumn focusedColumn = view.FocusedColumn;
				focusedColumnName = focusedColumn == null ? string.Empty : focusedColumn.FieldName;
				focusedRowHandle = view.FocusedRowHandle;
				if (view == dataGridView && dataGridView.GroupCount > 0)
				{
					parentRowHandle = dataGridView.GetParentRowHandle(view.FocusedRowHandle);
					if (!dataGridView.IsValidRowHandle(parentRowHandle) && dataGridView.GetRowExpanded(focusedRowHandle))
					{
						parentRowHandle = focusedRowHandle;
					}
				}
			}
		}

		/// <summary>
		/// Column state is reapplied only when the column count matches, stopping at the first
		/// field-name mismatch; the focused column and filter switch return only if every column
		/// matched. Saved [ID, NAME] against new [ID, NAME, AGE] restores nothing. The row focus,
		/// group expansion and scrolling are then restored, and the snapshot is always cleared.
		/// </summary>
		private void RestoreColumnLayout()
		{
			ColumnView view = dataGrid.MainView as ColumnView;
			if (view == null)
				return;

			dataGrid.BeginInit();
			view.ClearSelection();
			view.SelectRow(view.FocusedRowHandle);
			if (columnInfos != null)
			{
				int count = view.Columns.Count;
				if (count == columnInfos.Count)
				{
					int i = 0;
					for (; i < count; i++)
					{
						if (!((ColumnInfo)columnInfos[i]).Update(view.Columns[i]))
						{
							break;
						}
					}

					if (i == count)
					{
						view.FocusedColumn = view.Columns[focusedColumnName];
						view.ActiveFilterEnabled = activeFilterEnabled;
					}
				}
			}
			dataGrid.EndInit();

			if (view == dataGridView && focusedRowHandle != GridControl.InvalidRowHandle)
			{
				dataGridView.ExpandGroupRow(parentRowHandle);
				dataGridView.FocusedRowHandle = focusedRowHandle;
				dataGridView.ClearSelection();
				dataGridView.SelectRow(focusedRowHandle);
			}

			if (focusedRowHandle != -1 && focusedRowHandle < view.RowCount)
			{
				if (view == dataGridView)
				{
					dataGridView.MakeRowVisible(focusedRowHandle, true);
				}
				else if (view == dataCardView)
				{
					dataCardView.MakeRowVisible(focusedRowHandle, true);
				}
			}

			this.ClearColumnLayout();
		}

		private void ClearColumnLayout()
		{
			activeFilterEnabled = false;
			focusedColumnName = string.Empty;
			focusedRowHandle = GridControl.InvalidRowHandle;
			parentRowHandle = GridControl.InvalidRowHandle;
			if (columnInfos != null)
			{
				columnInfos.Clear();
				columnInfos = null;
			}
		}

		public bool CanAddNewRow
		{
			get
			{
				return !IsRefreshing && connectionSupport != null && dataSet != null
					&& dataSet.Tables.Count == 1 && !InternalReadOnly;
			}
		}

		/// <summary>
		/// Requires a bound single table, a focused data row that is not already deleted, and an
		/// editable view.
		/// </summary>
		public bool CanDeleteRow
		{
			get
			{
				if (connectionSupport == null || dataSet == null || dataSet.Tables.Count == 0
					|| dataGrid.DataMember == string.Empty || IsRefreshing)
				{
					return false;
				}

				ColumnView view = dataGrid.FocusedView as ColumnView;
				if (view == null)
				{
					return false;
				}

				DataRow row = view.GetDataRow(view.FocusedRowHandle);
				return row != null && row.RowState != DataRowState.Deleted && !InternalReadOnly;
			}
		}

		/// <summary>
		/// Drops the data set and leaves an empty grid with no columns.
		/// </summary>
		private void ResetResults()
		{
			dataSet = null;
			UpdateDataSource();
			this.UpdateViews(true);
			((ColumnView)dataGrid.MainView).Columns.Clear();
		}

		/// <summary>
		/// Yes applies the changes; No rejects them; Cancel throws from AskSaveCachedChanges and so
		/// aborts the caller.
		/// </summary>
		public void SaveCachedChanges()
		{
			if (CanUpdate())
			{
				DialogResult res = this.AskSaveCachedChanges();
				if (res == DialogResult.Yes)
				{
					ApplyChanges();
					return;
				}
				if (res == DialogResult.No)
				{
					CancelChanges();
				}
			}
		}

		/// <summary>
		/// The question names the data window, or the executor's moniker when embedded. Cancel
		/// becomes OperationAbortedException so callers stop what they were doing.
		/// </summary>
		private DialogResult AskSaveCachedChanges()
		{
			string message = SR.DataViewControl_SaveCachedChanges;
			if (windowed)
			{
				message = SR.DataWindow + System.Environment.NewLine + System.Environment.NewLine + message;
			}
			else if (sqlExecutor != null && sqlExecutor.Moniker != string.Empty && sqlExecutor.Moniker != null)
			{
				message = sqlExecutor.Moniker + System.Environment.NewLine + System.Environment.NewLine + message;
			}

			DialogResult res = MessageBox.Show(ServiceManager.MainWindow, message,
				ServiceManager.Messages.DefaultCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (res == DialogResult.Cancel)
			{
				throw new OperationAbortedException();
			}
			return res;
		}

		/// <summary>
		/// Observer mode is shown only in the tool window. While the main window is disabled, the
		/// mode and change items are hidden. Items are then enabled from the Can* checks.
		/// </summary>
		private void ShowContextMenu(Point point)
		{
			foreach (DevExpress.XtraBars.BarItemLink link in contextMenu.ItemLinks)
			{
				if (link.Item == miObserverMode)
				{
					link.Visible = windowed;
				}

				if (!UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle))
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

			this.miStartRefresh.Enabled = this.CanRefreshData;
			this.miStopRefresh.Enabled = this.CanStopRefreshData;
			this.miClear.Enabled = this.CanClearResults;
			this.miApplyChanges.Enabled = this.CanUpdate();
			this.miCancelChanges.Enabled = this.CanUpdate();
			this.miExportData.Enabled = this.CanExportData();
			this.miCardView.Enabled = !this.IsRefreshing;
			this.miPrintView.Enabled = !this.IsRefreshing;
			this.miAutoSearchMode.Enabled = !this.IsRefreshing && !this.CardViewMode;
			this.miNewRow.Enabled = CanAddNewRow;
			this.miDeleteRow.Enabled = CanDeleteRow;

			this.miObserverMode.Visibility = this.windowed ?
				DevExpress.XtraBars.BarItemVisibility.Always :
				DevExpress.XtraBars.BarItemVisibility.Never;

			activeContextMenu = contextMenu;
			contextMenu.ShowPopup(point);
		}

		private void OnDataChanged()
		{
			if (this.DataChanged != null)
			{
				this.DataChanged(this, EventArgs.Empty);
			}
		}

		private bool CheckParameterLength(object input)
		{
			return input is string && ((string) input).Length <= 4000;
		}

		/// <summary>
		/// In multi-select mode with nothing selected, the focused row is selected so that Remove
		/// acts on it.
		/// </summary>
		private void UpdateNavigatorButtons()
		{
			ColumnView view = this.dataGrid.FocusedView as ColumnView;
			if (view != null && view.IsMultiSelect && view.SelectedRowsCount == 0
				&& view.FocusedRowHandle != GridControl.InvalidRowHandle)
			{
				view.SelectRow(view.FocusedRowHandle);
			}

			this.dataGrid.EmbeddedNavigator.Buttons.Append.Enabled = this.CanAddNewRow;
			this.dataGrid.EmbeddedNavigator.Buttons.Remove.Enabled = this.CanDeleteRow;
		}

		/// <summary>
		/// The tool window updates its own toolbar and menu items; an embedded view asks the shell
		/// to refresh the DataView command group. The navigator buttons are updated in both cases.
		/// </summary>
		private void OnUpdateView(object sender, EventArgs e)
		{
			if (this.windowed)
			{
				this.btCancelChanges.Enabled = this.miCancelChanges.Enabled = this.CanUpdate();
				this.btApplyChanges.Enabled = this.miApplyChanges.Enabled = this.CanUpdate();
				this.btClear.Enabled = this.miClear.Enabled = this.CanClearResults;
				this.btStartRefresh.Enabled = this.miStartRefresh.Enabled = this.CanRefreshData;
				this.btStopRefresh.Enabled = this.miStopRefresh.Enabled = this.CanStopRefreshData;
				this.btExportData.Enabled = this.miExportData.Enabled = this.CanExportData();
				this.btObserverMode.Enabled = this.miObserverMode.Enabled = !this.IsRefreshing;
				this.btCachedUpdatesMode.Enabled = this.miCachedUpdatesMode.Enabled = !this.IsRefreshing;
				this.btAutoSearchMode.Enabled = this.miAutoSearchMode.Enabled = !this.IsRefreshing && !this.CardViewMode;
				this.btGridView.Enabled = this.miGridView.Enabled = !this.IsRefreshing;
				this.btCardView.Enabled = this.miCardView.Enabled = !this.IsRefreshing;
				this.miNewRow.Enabled = this.CanAddNewRow;
				this.miDeleteRow.Enabled = this.CanDeleteRow;
				this.UpdatePagingControls();
			}
			else
			{
				ServiceManager.Commands.UpdateCommandGroup(ConfigRes.GroupDataView);
			}

			this.UpdateNavigatorButtons();
		}

		/// <summary>
		/// While busy or showing several result sets, the paginal toggle is disabled and shown
		/// unchecked, and the page-length box follows the toggle.
		/// </summary>
		private void UpdatePagingControls()
		{
			this.btPaginalMode.Enabled = this.miPaginalMode.Enabled = !this.IsRefreshing && !this.HasMultipleResultSets;
			if (this.btPaginalMode.Enabled)
			{
				this.btPaginalMode.Checked = this.miPaginalMode.Checked = paginalMode;
			}
			else
			{
				this.btPaginalMode.Checked = this.miPaginalMode.Checked = false;
			}
			this.btFirstPage.Enabled = this.CanFirstPage();
			this.btPrevPage.Enabled = this.CanPrevPage();
			this.edPageLength.Enabled = this.btPaginalMode.Checked;
			this.btNextPage.Enabled = this.CanNextPage();
			this.btLastPage.Enabled = this.CanLastPage();
		}

		/// <summary>
		/// Intervals are in milliseconds. The fetch timer ends the fetching state once rows stop
		/// arriving, the observer timer delays reaction to explorer selection, and the LOB timer
		/// delays LOB viewer updates after focus moves.
		/// </summary>
		private void InitTimers()
		{
			fetchTimer = new System.Windows.Forms.Timer();
			this.fetchTimer.Interval = 100;
			this.fetchTimer.Tick += new System.EventHandler(this.OnFetchTimerTick);

			observerTimer = new System.Windows.Forms.Timer();
			this.observerTimer.Interval = 1001;
			this.observerTimer.Tick += new EventHandler(this.OnObserverTimerTick);

			lobViewerTimer = new System.Windows.Forms.Timer();
			this.lobViewerTimer.Interval = 200;
			this.lobViewerTimer.Tick += new EventHandler(this.OnLobViewerTimerTick);
		}

		/// <summary>
		/// Marks every click handled and runs the button itself. Remove asks for confirmation
		/// except in cached mode, where the delete stays pending until applied, or for an unsaved
		/// new row, which is cancelled instead. The native focus is saved before the dialog and
		/// restored after it. Concurrency failures and missing key information get specific
		/// messages, and other InvalidOperationExceptions are rethrown.
		/// </summary>
		private void OnNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
		{
			e.Handled = true;

			ColumnView view = dataGrid.FocusedView as ColumnView;
			if (view == null)
				return;

			if (e.Button == dataGrid.EmbeddedNavigator.Buttons.Remove)
			{
				IntPtr focused = UnsafeNativeMethods.GetFocus();
				DataRow row = null;
				if (view.SelectedRowsCount == 1)
				{
					row = view.GetDataRow(view.FocusedRowHandle);
				}

				if (CachedUpdatesMode
					|| (row != null && row.RowState == DataRowState.Detached)
					|| ServiceManager.Messages.AskQuestion((IWin32Window)null, SR.AskRowsDelete))
				{
					try
					{
						if (row != null && row.RowState == DataRowState.Detached)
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
						ServiceManager.Messages.ShowError((IWin32Window)null, SR.DeleteCommandFailed);
					}
					catch (InvalidOperationException ex)
					{
						if (ex.Message.IndexOf("SelectCommand") != -1)
						{
							ServiceManager.Messages.ShowError((IWin32Window)null, SR.DeleteCommandFailedNoKeyInfo);
						}
						else
						{
							throw;
						}
					}
					catch (Exception ex)
					{
						ServiceManager.Messages.ShowError(this, ex);
					}
				}

				UnsafeNativeMethods.SetFocus(focused);
			}
			else
			{
				e.Button.DoClick();
			}

			view.ClearSelection();
			OnUpdateView(this, null);
		}

		/// <summary>
		/// Drag-enter accepts any metadata object; drag-over narrows this to tables, and only in
		/// the tool window while idle.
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
			if (ServiceManager.DataView != null
				&& windowed
				&& !IsRefreshing
				&& e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Cluster objects are not shown. Tag is cleared so that ShowTable does not skip a table
		/// that is already displayed.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			if (ServiceManager.DataView != null
				&& windowed
				&& !IsRefreshing)
			{
				IDbTable table = e.Data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
				if (table != null && table.ObjectType != "Cluster")
				{
					dataGrid.Tag = null;
					this.ShowTable(table);
					return;
				}
			}

			base.OnDragDrop(e);
		}

		/// <summary>
		/// Keeps the grid inset by Location.X at the bottom and on both sides. With Location (1,0)
		/// and client size 400x300, a height of 290 differs by 10 &gt; 1 and becomes 299, and the
		/// width becomes 398.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (Math.Abs(dataGrid.Height - (this.ClientSize.Height - dataGrid.Location.Y))
				> dataGrid.Location.X)
			{
				dataGrid.Height = this.ClientSize.Height - dataGrid.Location.Y - dataGrid.Location.X;
			}

			if (Math.Abs(dataGrid.Width - this.ClientSize.Width) > dataGrid.Location.X)
			{
				dataGrid.Width = this.ClientSize.Width - (dataGrid.Location.X * 2);
			}
		}

		/// <summary>
		/// A table already shown is skipped unless observer mode requested a reload. The connection
		/// follows the table's, the offset is reset, and the table is loaded with
		/// ConfigRes.SelectAllFrom formatted with its full name.
		/// </summary>
		private void ShowTable(IDbTable table)
		{
			if (initializing)
				return;

			if (dataGrid.Tag == table && !refreshRequested)
				return;

			if (ConnectionSupport != table.ConnectionSupport)
			{
				ConnectionSupport = table.ConnectionSupport;
			}

			dataGrid.Tag = table;
			tableFullName = table.FullName;
			refreshRequested = false;

			this.UpdateWindowCaption();

			dataGrid.CurrentPageOffset = 0;

			this.StartRefreshData(string.Format(ConfigRes.SelectAllFrom, table.FullName));
		}

		/// <summary>
		/// Creates the bar items, grid and views and wires their click, key, mouse and view
		/// registration events. The toolbar items are placed in barManager here, while the menu
		/// items are added in InitToolBars.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.miLobView = new DevExpress.XtraBars.BarButtonItem();
            this.miStartRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.miStopRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.miClear = new DevExpress.XtraBars.BarButtonItem();
            this.miCachedUpdatesMode = new DevExpress.XtraBars.BarCheckItem();
            this.miApplyChanges = new DevExpress.XtraBars.BarButtonItem();
            this.miCancelChanges = new DevExpress.XtraBars.BarButtonItem();
            this.miExportData = new DevExpress.XtraBars.BarButtonItem();
            this.miPaginalMode = new DevExpress.XtraBars.BarCheckItem();
            this.miAutoSearchMode = new DevExpress.XtraBars.BarCheckItem();
            this.btStartRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.btStopRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.btClear = new DevExpress.XtraBars.BarButtonItem();
            this.btCachedUpdatesMode = new DevExpress.XtraBars.BarCheckItem();
            this.btAutoSearchMode = new DevExpress.XtraBars.BarCheckItem();
            this.btApplyChanges = new DevExpress.XtraBars.BarButtonItem();
            this.btCancelChanges = new DevExpress.XtraBars.BarButtonItem();
            this.btExportData = new DevExpress.XtraBars.BarButtonItem();
            this.btPaginalMode = new DevExpress.XtraBars.BarCheckItem();
            this.btFirstPage = new DevExpress.XtraBars.BarButtonItem();
            this.btPrevPage = new DevExpress.XtraBars.BarButtonItem();
            this.edPageLength = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btNextPage = new DevExpress.XtraBars.BarButtonItem();
            this.btLastPage = new DevExpress.XtraBars.BarButtonItem();
            this.btObserverMode = new DevExpress.XtraBars.BarCheckItem();
            this.miObserverMode = new DevExpress.XtraBars.BarCheckItem();
            this.btGridView = new DevExpress.XtraBars.BarButtonItem();
            this.miGridView = new DevExpress.XtraBars.BarButtonItem();
            this.btCardView = new DevExpress.XtraBars.BarButtonItem();
            this.miCardView = new DevExpress.XtraBars.BarButtonItem();
            this.miNewRow = new DevExpress.XtraBars.BarButtonItem();
            this.miDeleteRow = new DevExpress.XtraBars.BarButtonItem();
            this.miPrintView = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.barToolBar = new DevExpress.XtraBars.Bar();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.dataGrid = new DataGridControl();
            this.dataGridView = new DataGridView();
            this.dataCardView = new DataCardView();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataCardView)).BeginInit();
            this.SuspendLayout();
            // 
            // miLobView
            // 
            this.miLobView.Id = -1;
            this.miLobView.Name = "miLobView";
            this.miLobView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnLobViewClick);
            // 
            // miStartRefresh
            // 
            this.miStartRefresh.Id = -1;
            this.miStartRefresh.Name = "miStartRefresh";
            this.miStartRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStartRefreshClick);
            // 
            // miStopRefresh
            // 
            this.miStopRefresh.Id = -1;
            this.miStopRefresh.Name = "miStopRefresh";
            this.miStopRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStopRefreshClick);
            // 
            // miClear
            // 
            this.miClear.Id = -1;
            this.miClear.Name = "miClear";
            this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnClearClick);
            // 
            // miCachedUpdatesMode
            // 
            this.miCachedUpdatesMode.Id = -1;
            this.miCachedUpdatesMode.Name = "miCachedUpdatesMode";
            this.miCachedUpdatesMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCachedUpdatesModeClick);
            // 
            // miApplyChanges
            // 
            this.miApplyChanges.Id = -1;
            this.miApplyChanges.Name = "miApplyChanges";
            this.miApplyChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnApplyChangesClick);
            // 
            // miCancelChanges
            // 
            this.miCancelChanges.Id = -1;
            this.miCancelChanges.Name = "miCancelChanges";
            this.miCancelChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCancelChangesClick);
            // 
            // miExportData
            // 
            this.miExportData.Id = -1;
            this.miExportData.Name = "miExportData";
            this.miExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnExportDataClick);
            // 
            // miPaginalMode
            // 
            this.miPaginalMode.Id = -1;
            this.miPaginalMode.Name = "miPaginalMode";
            this.miPaginalMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPaginalModeClick);
            // 
            // miAutoSearchMode
            // 
            this.miAutoSearchMode.Id = -1;
            this.miAutoSearchMode.Name = ConfigRes.CmdAutoSearchMode;
            this.miAutoSearchMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAutoSearchModeClick);
            // 
            // btStartRefresh
            // 
            this.btStartRefresh.Id = 0;
            this.btStartRefresh.Name = "btStartRefresh";
            this.btStartRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStartRefreshClick);
            // 
            // btStopRefresh
            // 
            this.btStopRefresh.Id = 1;
            this.btStopRefresh.Name = "btStopRefresh";
            this.btStopRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStopRefreshClick);
            // 
            // btClear
            // 
            this.btClear.Id = 2;
            this.btClear.Name = "btClear";
            this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnClearClick);
            // 
            // btCachedUpdatesMode
            // 
            this.btCachedUpdatesMode.Id = 3;
            this.btCachedUpdatesMode.Name = "btCachedUpdatesMode";
            this.btCachedUpdatesMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCachedUpdatesModeClick);
            // 
            // btApplyChanges
            // 
            this.btApplyChanges.Id = 4;
            this.btApplyChanges.Name = "btApplyChanges";
            this.btApplyChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnApplyChangesClick);
            // 
            // btCancelChanges
            // 
            this.btCancelChanges.Id = 5;
            this.btCancelChanges.Name = "btCancelChanges";
            this.btCancelChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCancelChangesClick);
            // 
            // btExportData
            // 
            this.btExportData.Id = 6;
            this.btExportData.Name = "btExportData";
            this.btExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnExportDataClick);
            // 
            // btPaginalMode
            // 
            this.btPaginalMode.Id = 7;
            this.btPaginalMode.Name = "btPaginalMode";
            this.btPaginalMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPaginalModeClick);
            // 
            // btFirstPage
            // 
            this.btFirstPage.Id = 8;
            this.btFirstPage.Name = "btFirstPage";
            this.btFirstPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnFirstPageClick);
            // 
            // btPrevPage
            // 
            this.btPrevPage.Id = 9;
            this.btPrevPage.Name = "btPrevPage";
            this.btPrevPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPrevPageClick);
            // 
            // edPageLength
            // 
            this.edPageLength.Id = 10;
            this.edPageLength.Name = "edPageLength";
            this.edPageLength.Edit = this.repositoryItemComboBox;
            // 
            // repositoryItemComboBox
            // 
            this.repositoryItemComboBox.AutoComplete = false;
            this.repositoryItemComboBox.AllowFocused = true;
            this.repositoryItemComboBox.Items.AddRange(new object[] {
										   "10",
										   "100",
										   "1000"});
            this.repositoryItemComboBox.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnPageLengthValidating);
            // 
            // btNextPage
            // 
            this.btNextPage.Id = 11;
            this.btNextPage.Name = "btNextPage";
            this.btNextPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNextPageClick);
            // 
            // btLastPage
            // 
            this.btLastPage.Id = 12;
            this.btLastPage.Name = "btLastPage";
            this.btLastPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnLastPageClick);
            // 
            // miObserverMode
            // 
            this.miObserverMode.Id = -1;
            this.miObserverMode.Name = "ObserverMode";
            this.miObserverMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnObserverModeClick);
            // 
            // btObserverMode
            // 
            this.btObserverMode.Id = 13;
            this.btObserverMode.Name = "btObserverMode";
            this.btObserverMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnObserverModeClick);
            // 
            // btAutoSearchMode
            // 
            this.btAutoSearchMode.Id = 14;
            this.btAutoSearchMode.Name = "btAutoSearchMode";
            this.btAutoSearchMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAutoSearchModeClick);
            // 
            // miGridView
            // 
            this.miGridView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.miGridView.GroupIndex = 2;
            this.miGridView.Id = -1;
            this.miGridView.Name = "GridView";
            this.miGridView.ItemClick +=
                new DevExpress.XtraBars.ItemClickEventHandler(this.OnGridViewClick);
            // 
            // btGridView
            // 
            this.btGridView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btGridView.GroupIndex = 1;
            this.btGridView.Id = 13;
            this.btGridView.Name = "btGridView";
            this.btGridView.ItemClick +=
                new DevExpress.XtraBars.ItemClickEventHandler(this.OnGridViewClick);
            // 
            // miCardView
            // 
            this.miCardView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.miCardView.GroupIndex = 2;
            this.miCardView.Id = -1;
            this.miCardView.Name = "CardView";
            this.miCardView.ItemClick +=
                new DevExpress.XtraBars.ItemClickEventHandler(this.OnCardViewClick);
            // 
            // btCardView
            // 
            this.btCardView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btCardView.GroupIndex = 1;
            this.btCardView.Id = 13;
            this.btCardView.Name = "btCardView";
            this.btCardView.ItemClick +=
                new DevExpress.XtraBars.ItemClickEventHandler(this.OnCardViewClick);
            //
            // miNewRow
            //
			this.miNewRow.Id = -1;
			this.miNewRow.Name = "NewRow";
			this.miNewRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNewRowClick);
            this.miNewRow.Id = -1;
            this.miNewRow.Name = "NewRow";
            //
            // miDeleteRow
            //
            this.miDeleteRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeleteRowClick);
            //
            // miPrintView
            //
            this.miPrintView.Id = -1;
            this.miPrintView.Name = "Print";
            this.miPrintView.ItemClick +=
                new DevExpress.XtraBars.ItemClickEventHandler(this.OnPrintViewClick);
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this.barToolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControl1);
			this.barManager.DockControls.Add(this.barDockControl2);
			this.barManager.DockControls.Add(this.barDockControl3);
			this.barManager.DockControls.Add(this.barDockControl4);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.btCachedUpdatesMode,
				this.btApplyChanges,
				this.btCancelChanges,
				this.btStartRefresh,
				this.btStopRefresh,
				this.btClear,
				this.btExportData,
				this.btPaginalMode,
				this.btFirstPage,
				this.btPrevPage,
				this.edPageLength,
				this.btNextPage,
				this.btLastPage,
				this.btObserverMode,
				this.btGridView,
				this.btCardView,
				this.btAutoSearchMode});
			this.barManager.MaxItemId = 12;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.barManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnBarItemClick);
			// 
			// barToolBar
			// 
			this.barToolBar.BarName = "Tool Bar";
			this.barToolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.barToolBar.DockCol = 0;
			this.barToolBar.DockRow = 0;
			this.barToolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.barToolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.btStartRefresh),
				new DevExpress.XtraBars.LinkPersistInfo(this.btStopRefresh),
				new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
				new DevExpress.XtraBars.LinkPersistInfo(this.btCachedUpdatesMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btApplyChanges),
				new DevExpress.XtraBars.LinkPersistInfo(this.btCancelChanges),
				new DevExpress.XtraBars.LinkPersistInfo(this.btPaginalMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btFirstPage),
				new DevExpress.XtraBars.LinkPersistInfo(this.btPrevPage),
				new DevExpress.XtraBars.LinkPersistInfo(this.edPageLength),
				new DevExpress.XtraBars.LinkPersistInfo(this.btNextPage),
				new DevExpress.XtraBars.LinkPersistInfo(this.btLastPage),
				new DevExpress.XtraBars.LinkPersistInfo(this.btGridView, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btCardView),
				new DevExpress.XtraBars.LinkPersistInfo(this.btObserverMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btAutoSearchMode, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btExportData)});
			// hide customization
			this.barToolBar.OptionsBar.AllowQuickCustomization = false;
			this.barToolBar.OptionsBar.DisableClose = true;
			this.barToolBar.OptionsBar.DisableCustomization = true;
			this.barToolBar.OptionsBar.DrawDragBorder = false;
			this.barToolBar.OptionsBar.UseWholeRow = true;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PaintStyleName = "Office2003";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // dataGrid
            // 
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.Location = new System.Drawing.Point(1, 0);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Size = new System.Drawing.Size(150, 127);
            this.dataGrid.TabIndex = 4;
            this.dataGrid.UseEmbeddedNavigator = true;
            this.dataGrid.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.dataGrid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnGridMouseUp);
            this.dataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyDown);
            this.dataGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyUp);
            this.dataGrid.ViewRegistered += new DevExpress.XtraGrid.ViewOperationEventHandler(this.OnViewRegistered);
            this.dataGrid.ViewRemoved += new DevExpress.XtraGrid.ViewOperationEventHandler(this.OnViewRemoved);
            this.dataGrid.VisibleChanged += new System.EventHandler(this.OnGridVisibleChanged);
            // 
            // dataGridView
            // 
            this.dataGridView.GridControl = this.dataGrid;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.OnCellValueChanged);
            // 
            // dataCardView
            // 
            this.dataCardView.GridControl = this.dataGrid;
            this.dataCardView.Name = "dataCardView";
            this.dataCardView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.OnCellValueChanged);
            // 
            // DataViewControl
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.dataGrid,
                this.barDockControl3,
                this.barDockControl4,
                this.barDockControl2,
                this.barDockControl1});
            this.Name = "DataViewControl";
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataCardView)).EndInit();
            this.ResumeLayout(false);
		}

		private void InitText()
		{
			this.miCardView.Description = ServicesRes.DataViewControl_miCardViewDescription;
			this.miPrintView.Description = ServicesRes.DataViewControl_miPrintDescription;

			barToolBar.Text = ServicesRes.DataViewControl_toolControlText;
		}

		/// <summary>
		/// Only data rows (non-negative handles) can be emptied.
		/// </summary>
		public bool CanEmptyCell()
		{
			DevExpress.XtraGrid.Views.Base.ColumnView view = this.dataGrid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
			return view != null && view.FocusedRowHandle >= 0;
		}

		/// <summary>
		/// Sets DBNull in the focused cell and refreshes the navigator so its edit buttons reflect
		/// the modified row.
		/// </summary>
		public void EmptyCell()
		{
			DevExpress.XtraGrid.Views.Base.ColumnView view = dataGrid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
			if (view != null)
			{
				view.SetRowCellValue(view.FocusedRowHandle, view.FocusedColumn, System.DBNull.Value);
				dataGrid.EmbeddedNavigator.Buttons.UpdateButtonsState();
			}
		}

		/// <summary>
		/// With a sender, flips and saves the observer option; with null, applies the stored value.
		/// Turning it on hooks explorer selection and shows the current selection at once; turning
		/// it off stops the timer and unhooks.
		/// </summary>
		public void ToggleObserverMode(object sender)
		{
			bool mode = (bool) ServiceManager.Options.GetValue("ObserverMode");
			if (sender != null)
			{
				mode = !mode;
				ServiceManager.Options.SetValue("ObserverMode", mode);
			}

			miObserverMode.Checked = mode;
			btObserverMode.Checked = mode;

			if (mode)
			{
				if (selectionChangedHandler == null)
				{
					selectionChangedHandler = new EventHandler(this.OnExplorerSelectionChanged);
				}
				ServiceManager.Explorer.HierarchyWindow.SelectionChanged +=
					selectionChangedHandler;
				this.OnObserverTimerTick(this.observerTimer, null);
			}
			else
			{
				observerTimer.Enabled = false;
				ServiceManager.Explorer.HierarchyWindow.SelectionChanged -=
					selectionChangedHandler;
			}
		}

		#region IData implementation
		private void OnSelectAllCommand(ICommand cmd, ref CommandStatus status)
		{
			this.SelectAll();
			status = CommandStatus.Enabled;
		}

		private void OnUpdateSelectAllCommand(ICommand cmd, ref CommandStatus status)
		{
			cmd.Visible = true;
			cmd.Enabled = this.CanSelectAll;
			status = CommandStatus.Enabled;
		}
		#endregion

		#region Events

		/// <summary>
		/// Ignores changes during loading or refresh and commits from AcceptChanges. Otherwise the
		/// pending flag follows cachedUpdates, so it becomes false outside cached mode.
		/// </summary>
		private void OnDataRowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{
			if (this.IsRefreshing || e.Action == DataRowAction.Commit)
				return;

			this.hasCachedChanges = this.cachedUpdates;

			if (hasCachedChanges)
			{
				OnUpdateView(this, null);
			}
		}

		private void OnDataRowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
		{
			if (this.IsRefreshing || e.Action == DataRowAction.Commit)
				return;

			hasCachedChanges = this.cachedUpdates;

			if (hasCachedChanges)
			{
				OnUpdateView(this, null);
			}
		}

		/// <summary>
		/// Pumps messages during a long fetch while keeping the grid from taking input: the
		/// navigator is disabled, grid mouse capture is released and DispatchFilter picks the
		/// messages. When WinUtils.DoEvents reports true, the refresh is stopped.
		/// </summary>
		private void ProcessPendingMessages()
		{
			dispatchingMessages = true;
			try
			{
				if (dataGrid.EmbeddedNavigator != null)
				{
					dataGrid.EmbeddedNavigator.Enabled = false;
				}

				if (UnsafeNativeMethods.GetCapture() == dataGrid.Handle)
				{
					UnsafeNativeMethods.ReleaseCapture();
				}

				if (WinUtils.DoEvents(new UnsafeNativeMethods.WndProc(this.DispatchFilter)))
				{
					this.StopRefreshData();
				}
			}
			finally
			{
				if (dataGrid.EmbeddedNavigator != null)
				{
					dataGrid.EmbeddedNavigator.Enabled = true;
				}
				dispatchingMessages = false;
			}
		}

		/// <summary>
		/// Returns 1 for other windows and for the grid's paint, erase, focus and user-range
		/// messages, and 0 for every other grid message, such as keyboard and mouse input.
		/// </summary>
		private int DispatchFilter(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			// 15 - WM_PAINT, 20 - WM_ERASEBKGND, 7 - WM_SETFOCUS, 8 - WM_KILLFOCUS, 1024 - WM_USER
			return hWnd != dataGrid.Handle
				|| msg == 15
				|| msg == 20
				|| msg == 7
				|| msg == 8
				|| msg >= 1024 ?
					1 : 0;
		}

		/// <summary>
		/// Only scrolls made while messages are pumped are recorded; EndFetching applies them.
		/// </summary>
		private void OnScrollValueChanged(object sender, System.EventArgs e)
		{
			if (dispatchingMessages)
			{
				pendingScrollValue = vScrollBar.Value;
			}
		}

		/// <summary>
		/// Starts the fetching state and its timing, updates the toolbar, arms the fetch timer and
		/// pumps messages once.
		/// </summary>
		private void BeginFetching()
		{
			fetching = true;
			fetchTime = 0.0;
			fetchStart = MiscUtils.StartTiming();

			OnUpdateView(this, null);

			fetchTimer.Enabled = true;
			this.ProcessPendingMessages();
		}

		/// <summary>
		/// Reapplies the last recorded scroll position; the loop runs again if setting it records a
		/// new one.
		/// </summary>
		private void EndFetching()
		{
			fetching = false;
			fetchTime = 0.0;
			fetchTimer.Enabled = false;

			if (vScrollBar != null)
			{
				while (pendingScrollValue >= 0)
				{
					int x = pendingScrollValue;
					pendingScrollValue = -1;
					vScrollBar.Value = x;
				}
			}
			dataGrid.Cursor = Cursors.Arrow;

			OnUpdateView(this, null);
		}

		/// <summary>
		/// Called per fetched row. Elapsed time accumulates, the cursor changes once the total
		/// crosses 1.0, and each change of the rounded tenths restarts the fetch timer and pumps
		/// messages. For example, 0.24 to 0.26 rounds from 2 to 3 and triggers a pump, so the UI is
		/// serviced about every tenth of accumulated time.
		/// </summary>
		private void OnDataRowFetched(object sender, System.EventArgs e)
		{
			if (!fetching)
			{
				this.BeginFetching();
			}

			double prev = fetchTime;

			fetchTime += MiscUtils.FinishTiming(fetchStart);

			if (((prev < 1.0) && (fetchTime >= 1.0)))
			{
				dataGrid.Cursor = Cursors.AppStarting;
			}
			if (Math.Round(prev * 10) != Math.Round(fetchTime * 10))
			{
				fetchTimer.Enabled = false;
				fetchTimer.Enabled = true;

				this.ProcessPendingMessages();
			}
			fetchStart = MiscUtils.StartTiming();
		}

		/// <summary>
		/// All rows are in, so the fetch connection is returned; without paging, no further pages
		/// exist.
		/// </summary>
		private void OnDataFetchFinished(object sender, System.EventArgs e)
		{
			this.UnlockFetchConnection(dataSet);
			if (!paginalMode)
			{
				lastPageReached = true;
			}
		}

		/// <summary>
		/// A right click opens the context menu when the grid allows it. Other clicks after an edit
		/// commit the current row when they land on a data cell of the grid or card.
		/// </summary>
		private void OnGridMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (dataGrid.CanShowMenu)
				{
					this.ShowContextMenu(Cursor.Position);
				}
			}
			else
			{
				DevExpress.XtraGrid.Views.Base.ViewInfo.BaseHitInfo info = dataGrid.FocusedView.CalcHitInfo(dataGrid.PointToClient(Cursor.Position));

				if (valueEdited && info != null)
				{
                    if (info is GridHitInfo &&
						((GridHitInfo) info).HitTest == GridHitTest.RowCell)
					{
						dataGridView.UpdateCurrentRow();
					}
					else if (info is CardHitInfo &&
						((CardHitInfo) info).HitTest == CardHitTest.FieldValue)
					{
						dataCardView.UpdateCurrentRow();
					}
				}
			}
		}

		/// <summary>
		/// Insert adds a row, Ctrl+Insert copies, Shift+Insert pastes, Ctrl+Delete deletes,
		/// Ctrl+Shift+Delete clears the results, and Ctrl+0 empties the cell.
		/// </summary>
		private void OnGridKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Insert:
					if (!e.Control && !e.Alt && !e.Shift && CanAddNewRow)
					{
						DoButtonClick(NavigatorButtonType.Append);
					}
					else if (e.Control && !e.Alt && CanCopy)
					{
						Copy();
					}
					else if (e.Shift && !e.Alt && CanPaste)
					{
						Paste();
					}
					break;
				case Keys.Delete:
					if (e.Control && !e.Alt && !e.Shift && CanDeleteRow)
					{
						DoButtonClick(NavigatorButtonType.Remove);
					}
					else if (e.Control && !e.Alt && e.Shift && CanClearResults)
					{
						ClearResults();
					}
					break;
				case Keys.D0:
				case Keys.NumPad0:
					if (e.Control && !e.Alt && !e.Shift)
					{
						EmptyCell();
					}
					break;
			}
		}

		/// <summary>
		/// The Apps key opens the menu at the grid's top edge, at visible index times column width:
		/// index 3 and width 80 give x = 240.
		/// </summary>
		private void OnGridKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Apps:
					int x = 0;
					DevExpress.XtraGrid.Views.Base.ColumnView view = (DevExpress.XtraGrid.Views.Base.ColumnView) dataGrid.FocusedView;
					if (view.FocusedColumn != null)
					{
						x = view.FocusedColumn.VisibleIndex;
						if (x < 0)
						{
							x = 0;
						}
						x = x * view.FocusedColumn.VisibleWidth;
					}
					this.ShowContextMenu(dataGrid.PointToScreen(new Point(x, 0)));
					break;
			}
		}

		/// <summary>
		/// Lets the shell recompute command states after the menu closes.
		/// </summary>
		private void OnContextMenuCloseUp(object sender, System.EventArgs e)
		{
			ServiceManager.CommandBars.OnCommandStateChanged(null);
		}

		private void OnLobViewClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
            ((IWindow)lobWindow).Activate();
		}

		private void OnStartRefreshClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.StartRefreshData();
		}

		private void OnStopRefreshClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.StopRefreshData();
		}

		private void OnClearClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ClearResults();
		}

		private void OnCancelChangesClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.CancelChanges();
		}

		private void OnApplyChangesClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ApplyChanges();
		}

		private void OnCachedUpdatesModeClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ToggleCachedUpdatesMode();
		}

		private void OnExportDataClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ExportData();
		}

		private void OnPaginalModeClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Flips through the setter, which resets the offset, reloads and saves the option.
			PaginalMode = ! PaginalMode;
		}

		private void OnAutoSearchModeClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			AutoSearchMode = !AutoSearchMode;
			OnUpdateView(this, System.EventArgs.Empty);
		}

		private void OnFirstPageClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ShowFirstPage();
		}

		private void OnPrevPageClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ShowPrevPage();
		}

		private void OnNextPageClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ShowNextPage();
		}

		private void OnLastPageClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.ShowLastPage();
		}

		private void OnObserverModeClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ToggleObserverMode(sender);
		}

		/// <summary>
		/// Switches only when the mode actually changes; the card view handler below does the same.
		/// </summary>
		private void OnGridViewClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (cardViewMode)
			{
				this.CardViewMode = false;
			}
		}

		private void OnCardViewClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!cardViewMode)
			{
				this.CardViewMode = true;
			}
		}

		private void OnPrintViewClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			dataGrid.ShowPrintPreview();
		}

		/// <summary>
		/// Each selection change restarts the observer timer, so rapid changes produce a single
		/// load after the last one.
		/// </summary>
		private void OnExplorerSelectionChanged(object sender, System.EventArgs e)
		{
			if ((bool) ServiceManager.Options.GetValue("ObserverMode") &&
				Visible && CanFocus)
			{
				refreshRequested = true;
				observerTimer.Enabled = false;
				observerTimer.Enabled = true;
			}
		}

		/// <summary>
		/// fetching is cleared first so the fetch state can end; it ends only if nothing else is
		/// busy.
		/// </summary>
		private void OnFetchTimerTick(object sender, System.EventArgs e)
		{
			fetching = false;
			if (!this.IsRefreshing) this.EndFetching();
		}

		/// <summary>
		/// A one-shot tick that shows the first selected explorer node when it is a table that is
		/// not a Cluster; it is skipped while busy.
		/// </summary>
		private void OnObserverTimerTick(object sender, System.EventArgs e)
		{
			observerTimer.Enabled = false;

			if (this.IsRefreshing) return;

			INode node = null;
			if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count > 0)
			{
				node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
			}

			if (node != null && node.NodeObject is IDbTable
				&& ((IDbTable) node.NodeObject).ObjectType != "Cluster")
			{
				this.ShowTable((IDbTable) node.NodeObject);
			}
		}

		/// <summary>
		/// Invalid text cancels validation, keeping focus in the box, and shows an error.
		/// </summary>
		private void OnPageLengthValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !this.TrySetPageLength(((Control)(sender as BaseEdit)).Text);
			if (e.Cancel)
			{
				ServiceManager.Messages.
					ShowError(sender as Control, SR.DataViewControl_InvalidPageLength);
			}
		}

		/// <summary>
		/// Enter commits the combo text as the page length and returns focus to the grid.
		/// </summary>
		private void OnPageLengthKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				edPageLength.EditValue = ((DevExpress.XtraEditors.ComboBoxEdit) sender).EditValue;
				this.TrySetPageLength(edPageLength.EditValue);
				dataGrid.Focus();
			}
		}

		private void OnLobViewerTimerTick(object sender, System.EventArgs e)
		{
			lobViewerTimer.Stop();
			if (!IsDisposed)
			{
				this.UpdateLobViewer();
			}
		}

		/// <summary>
		/// Finds a value for the LOB viewer. A LOB editor column uses its default LOB data; a
		/// string or byte[] column gets a new LobValue; a provider-specific column is converted
		/// through the cached converter, except for DBNull. With no usable value the viewer is
		/// cleared.
		/// </summary>
		public void UpdateLobViewer()
		{
			if (!((IWindow)lobWindow).Visible || dataSet == null)
			{
				return;
			}

			if (dataGrid == null ||
				!dataGrid.IsHandleCreated)
				return;

			DevExpress.XtraGrid.Views.Base.ColumnView view = dataGrid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
			if (view == null)
				return;

			DevExpress.XtraGrid.Columns.GridColumn column = view.FocusedColumn;
			if (column == null)
				return;

			object value = null;
			ILobData lob = null;

			if (column.ColumnEdit is RepositoryItemBaseLobEdit)
			{
				lob = ((RepositoryItemBaseLobEdit) column.ColumnEdit).DefaultLobData as ILobData;
				value = view.FocusedValue;
			}
			else
			{
				Type defaultType = null;
				Type editType = column.ColumnType;
				System.ComponentModel.TypeConverter toHandledTypeConverter = null;

				if (editType == typeof(string) || editType == typeof(byte[]))
				{
					defaultType = editType;
				}
				else
				{
					defaultType = providerSpecificTypeToHandledType[column.ColumnType] as Type;
					toHandledTypeConverter = providerSpecificTypeToTypeConverter[column.ColumnType]
						as System.ComponentModel.TypeConverter;
				}

				if (defaultType != null)
				{
					if (toHandledTypeConverter == null || view.FocusedValue == DBNull.Value)
					{
						value = view.FocusedValue;
					}
					else
					{
						value = toHandledTypeConverter.ConvertTo(view.FocusedValue, defaultType);
					}
					lob = new LobValue(defaultType == typeof(byte[]));
				}
			}

			if (value == null || lob == null)
			{
				((LobViewControl) lobWindow.HostedControl).ClearView();
				((LobViewControl) lobWindow.HostedControl).EndEdit();
				return;
			}

			lob.Initialize(value);

			((LobViewControl) lobWindow.HostedControl).BeginEdit(lob);
		}

		/// <summary>
		/// Arms the 200 ms timer only when the LOB window is visible and hosts a LobViewControl.
		/// Stopping it first restarts the interval, so rapid focus moves give one update after the
		/// last.
		/// </summary>
		private void UpdateLobViewer(bool stopTimer)
		{
			if (lobViewerTimer == null || lobWindow == null)
			{
				return;
			}

			if (stopTimer)
			{
				lobViewerTimer.Stop();
			}

			lobViewerTimer.Enabled = ((IWindow)lobWindow).Visible
				&& lobWindow.HostedControl is LobViewControl;
		}

		private void OnFocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
		{
			this.UpdateLobViewer(true);
		}

		private void OnFocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			this.UpdateLobViewer(true);
		}

		private void OnViewGotFocus(object sender, System.EventArgs e)
		{
			this.UpdateLobViewer(false);
		}

		private void OnCellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			valueEdited = true;
			this.UpdateLobViewer(false);
		}

		private void OnMenuItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((DevExpress.Utils.Menu.DXMenuItem) e.Item.Tag).GenerateClickEvent();
		}

		private void OnConnectionNodeChanged(object sender, NodeEventArgs e)
		{
            if (connectionSupport != null && e.Node == connectionSupport.DataConnection)
            {
				this.UpdateWindowCaption();
            }
		}

		/// <summary>
		/// When the connection in use is deleted, the results are cleared and reset and the
		/// connection is dropped.
		/// </summary>
		private void OnConnectionNodeDeleted(object sender, NodeEventArgs e)
		{
			if (connectionSupport != null && e.Node == connectionSupport.DataConnection)
			{
                ClearResults();
                this.ResetResults();
                ConnectionSupport = null;
			}
		}

		/// <summary>
		/// Detail views created for master-detail rows get the same bar manager, focus, selection
		/// and editability wiring as the main views.
		/// </summary>
		private void OnViewRegistered(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
		{
			DevExpress.XtraGrid.Views.Base.ColumnView view = e.View as DevExpress.XtraGrid.Views.Base.ColumnView;
			if (view == null)
				return;

			if (view is DataGridView)
			{
				((DataGridView) view).Helper.BarManager = this.barManager;
			}
			else if (view is DataCardView)
			{
				((DataCardView) view).Helper.BarManager = this.barManager;
			}

			view.FocusedColumnChanged += focusedColumnChangedHandler;
			view.FocusedRowChanged += focusedRowChangedHandler;
			view.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.OnSelectionChanged);
			view.OptionsBehavior.Editable = !InternalReadOnly;
			view.GotFocus += new EventHandler(this.OnViewGotFocus);
		}

		private void OnViewRemoved(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
		{
			DevExpress.XtraGrid.Views.Base.ColumnView view = e.View as DevExpress.XtraGrid.Views.Base.ColumnView;
			if (view == null)
				return;

			view.FocusedColumnChanged -= focusedColumnChangedHandler;
			view.FocusedRowChanged -= focusedRowChangedHandler;
			view.GotFocus -= new EventHandler(this.OnViewGotFocus);
		}
		#endregion

		#region Event handles
		/// <summary>
		/// Embedded only: the shell's shared page-length box shows this view's length when its
		/// document view becomes active.
		/// </summary>
		private void OnDocumentActivated(object sender, DocumentEventArgs e)
		{
			if (windowed)
				return;

			IDocumentView dataView = e.Document.Views[ConfigRes.Data];
			bool sourceIsActive = (dataView != null)
				&& (dataView.Control == this)
				&& (e.Document.Window.ActiveView == dataView);

			if (sourceIsActive)
			{
				PageLengthComboBox.Text = pageLength.ToString();
			}
		}

		/// <summary>
		/// In the tool window with observer mode on, showing the grid loads the current explorer
		/// selection.
		/// </summary>
		private void OnGridVisibleChanged(object sender, System.EventArgs e)
		{
			if (windowed && dataGrid.Visible && CanFocus &&
				((bool)ServiceManager.Options.GetValue("ObserverMode")))
			{
				this.OnObserverTimerTick(observerTimer, null);
			}
		}

		/// <summary>
		/// The failed query's table is forgotten: Tag, table name and caption return to the
		/// previous table.
		/// </summary>
		private void OnSqlExecutorFailed(object sender, AsyncExceptionEventArgs e)
		{
			if (IsDisposed || dataGrid == null)
				return;

			if (!preparingRefresh)
			{
				executing = false;
			}
			dataGrid.Tag = previousTag;
			if (previousTag != null)
                tableFullName = (previousTag as IDbTable).FullName;

			OnUpdateView(this, null);

			this.UpdateWindowCaption();
		}

		/// <summary>
		/// The shown table becomes the one to fall back to on a later failure.
		/// </summary>
		private void OnSqlExecutorDone(object sender, AsyncOperationEventArgs e)
		{
			if (IsDisposed || dataGrid == null)
				return;

			previousTag = dataGrid.Tag;
			if (!preparingRefresh)
			{
				executing = false;
			}

			OnUpdateView(this, null);
		}

		/// <summary>
		/// Detail views match the current mode.
		/// </summary>
		private void OnMasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
		{
			if (cardViewMode)
			{
				DataCardView view = new DataCardView();
				view.GridControl = dataGrid;
				e.DefaultView = view;
			}
			else
			{
				DataGridView view = new DataGridView();
				view.GridControl = dataGrid;
				e.DefaultView = view;
			}
		}

		/// <summary>
		/// Any bar item click recomputes enabled states.
		/// </summary>
		private void OnBarItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			OnUpdateView(this, null);
		}

		/// <summary>
		/// For the displayed table, a rename rewrites the table's SELECT with the new name so that
		/// the next refresh queries it; the caption is always updated.
		/// </summary>
		private void OnDataSourceNodeChanged(object sender, NodeEventArgs e)
		{
            IDbTable currentTable = e.Node.NodeObject as IDbTable;
            if (currentTable == null || dataGrid.Tag == null
                || currentTable != dataGrid.Tag || !this.HasSingleTable)
                return;

			if (currentTable.FullName != tableFullName)
			{
				tableFullName = currentTable.FullName;
				
				(dataSet.Tables[0] as JallaRel.Common.DbDataTable).SelectCommand.CommandText =
					string.Format(ConfigRes.SelectAllFrom, tableFullName);
			}

			this.UpdateWindowCaption();
		}

		/// <summary>
		/// When the displayed table is deleted, the grid forgets it and clears its rows.
		/// </summary>
		private void OnDataSourceNodeDeleted(object sender, NodeEventArgs e)
		{
			if (dataGrid.Tag == e.Node.NodeObject)
			{
				dataGrid.Tag = null;
				previousTag = null;
				ClearResults();
				this.UpdateWindowCaption();
			}
		}

		private void OnNewRowClick(object sender, ItemClickEventArgs e)
		{
			this.DoButtonClick(NavigatorButtonType.Append);
		}

		private void OnDeleteRowClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.DoButtonClick(NavigatorButtonType.Remove);
		}

		private void OnSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			this.UpdateNavigatorButtons();
		}

		/// <summary>
		/// Embedded only: closing the document is cancelled while rows are still being fetched.
		/// </summary>
		private void OnDocumentClosing(object sender, DocumentEventArgs e)
		{
			if (windowed)
				return;

			IDocumentView dataView = e.Document.Views[ConfigRes.Data];
			if (dataView != null && dataView.Control == this && fetching)
			{
				ServiceManager.Messages.ShowMessage(this, SR.CannotCloseDocument);
				((CancelDocumentEventArgs)e).Cancel = true;
			}
		}
		#endregion

		/// <summary>
		/// Snapshot of one column's width, grouping, filter and sort, taken from a grid column and
		/// applied to the column with the same field name after rebinding.
		/// </summary>
		private class ColumnInfo
		{
			private string name;
			private int width;
			private int groupIndex;
			private ColumnFilterInfo filterInfo;
			private DevExpress.XtraGrid.ColumnFilterMode columnFilterMode;
			private DevExpress.XtraGrid.ColumnSortMode columnSortMode;
			private DevExpress.Data.ColumnSortOrder columnSortOrder;
			private int sortIndex;

			/// <summary>
			/// The filter is copied into a new ColumnFilterInfo built from the column's current
			/// filter values.
			/// </summary>
			public ColumnInfo(GridColumn column)
			{
				this.name = column.FieldName;
				this.width = column.Width;
				this.groupIndex = column.GroupIndex;
				this.filterInfo = new ColumnFilterInfo(
					column.FilterInfo.FilterString,
					column.FilterInfo.DisplayText,
					column.FilterInfo.Value,
					column.FilterInfo.Type);

				this.columnFilterMode = column.FilterMode;
				this.sortIndex = column.SortIndex;
				this.columnSortMode = column.SortMode;
				this.columnSortOrder = column.SortOrder;
			}

			/// <summary>
			/// Returns false and changes nothing when the field name differs. Grouping is reapplied
			/// only for grouped columns, and the filter is handed over and released, so each
			/// snapshot is applied once.
			/// </summary>
			public bool Update(GridColumn column)
			{
				if (column.FieldName != name)
				{
					return false;
				}
				column.Width = width;
				if (groupIndex >= 0)
				{
					column.GroupIndex = groupIndex;
					column.Group();
				}
				column.FilterInfo = this.filterInfo;
				this.filterInfo = null;
				column.FilterMode = this.columnFilterMode;
				column.SortIndex = this.sortIndex;
				column.SortMode = this.columnSortMode;
				column.SortOrder = this.columnSortOrder;
				return true;
			}
		}
	}
}
