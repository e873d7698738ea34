/*
 * Shows the tables of a DataSet in a DevExpress grid, either as the docked data window with its
 * own toolbar or as a view inside a document, and lets the user edit, page, copy, export and
 * inspect large values. Results enter through ViewData into ShowDataSet, which saves the layout,
 * swaps the DataSet, hooks row and fetch events on each DbDataTable, rebinds the grid and restores
 * the layout. Queries run through an IAsyncSqlOperation built lazily by SqlExecutor. While rows
 * stream in, row-fetched events pump filtered window messages so the grid stays usable. The flags
 * loading, executing, fetching and processingMessages together form IsRefreshing, which gates most
 * commands.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.DataExport;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

internal partial class DataViewToolWindow : ToolWindowControl, IDataView {
	#region Fields

	/// <summary>
	/// Marks "no saved position": ClearFocusState puts it in focusedRowHandle and
	/// expandedRowHandle, and RestoreLayout skips refocusing while focusedRowHandle holds it.
	/// </summary>
	private const int InvalidRowHandle = -999999;
	/// <summary>
	/// ProcessKeyPreview compares the focused row handle with this value so that Escape cancels a
	/// row that is still being added.
	/// </summary>
	private const int NewItemRowHandle = -999998;

	/// <summary>
	/// Windows message ids used by FilterMessage, which returns 1 for these, for ids at or above
	/// WM_USER and for any window other than the grid, and 0 otherwise.
	/// </summary>
	private const int WM_SETFOCUS = 7;
	private const int WM_KILLFOCUS = 8;
	private const int WM_PAINT = 15;
	private const int WM_ERASEBKGND = 20;
	private const int WM_USER = 1024;

	/// <summary>
	/// Static, so shared by every instance: LoadConverters maps a provider-specific column type to
	/// the plain type (string or byte[]) it can be shown as, and typeConverters holds the converter
	/// for it; UpdateLobView reads both. A type is added only once.
	/// </summary>
	private static Hashtable convertibleTypes = new Hashtable();
	private static Hashtable typeConverters = new Hashtable();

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
	private RepositoryItemComboBox pageLengthComboBox;
	private BarButtonItem btNextPage;
	private BarButtonItem btLastPage;
	private BarCheckItem btObserverMode;
	private BarCheckItem miObserverMode;
	private BarButtonItem btGridView;
	private BarButtonItem miGridView;
	private BarButtonItem btCardView;
	private BarButtonItem miCardView;
	private BarButtonItem miNewRow;
	private BarButtonItem miDeleteRow;
	private BarButtonItem miPrint;
	private PopupMenu activePopupMenu;
	private BarManager barManager;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private Bar toolBar;
	private BarAndDockingController barController;
	private PrintableGridControl dataGrid;
	/// <summary>
	/// Found among the grid's child controls in the constructor; its ValueChanged events are
	/// recorded in pendingScrollValue while messages are being pumped.
	/// </summary>
	private VCrkScrollBar verticalScrollBar;
	/// <summary>
	/// Set to Blocked by BeginFetch and released by EndFetch.
	/// </summary>
	private DataGridHScroll horizontalScrollBar;
	private PagedGridView dataGridView;
	private PagedCardView dataCardView;
	private PopupMenu contextMenu;

	/// <summary>
	/// The connection used to create the executor, save changes and unlock fetch connections;
	/// replaced only through the ConnectionSupport setter.
	/// </summary>
	private IDataConnectionSupport connectionSupport;
	private DataSet dataSet;
	/// <summary>
	/// Set by observer mode so UpdateTable reloads even when the selected table is the one already
	/// shown.
	/// </summary>
	private bool forceTableReload;
	/// <summary>
	/// Rows per page; 0 means no limit, as TrySetPageLength stores it for an empty string.
	/// </summary>
	private int pageLength;
	/// <summary>
	/// Guards SaveChanges against being entered again while a save is running.
	/// </summary>
	private bool savingChanges;
	/// <summary>
	/// When true, edits stay in the DataSet until SaveChanges or DiscardChanges;
	/// ApplyCachedUpdatesMode copies the mode to each DbDataTable.
	/// </summary>
	private bool cachedUpdates;
	private bool paginalMode;
	private bool readOnly;
	/// <summary>
	/// Set by OnRowChanged and OnRowDeleted only in cached mode; cleared after saving, discarding,
	/// clearing or loading new data.
	/// </summary>
	private bool hasChanges;
	/// <summary>
	/// True when the page offset the executor will use differs from the one it used before;
	/// ShowDataSet then drops the saved focus and resets it after binding.
	/// </summary>
	private bool pageOffsetChanged;
	/// <summary>
	/// executing, fetching, loading and processingMessages all feed IsRefreshing; any one of them
	/// being true disables most commands.
	/// </summary>
	private bool executing;
	private bool fetching;
	/// <summary>
	/// Seconds of fetching summed across OnRowFetched calls, measured from fetchStart.
	/// </summary>
	private double fetchSeconds;
	private long fetchStart;
	private bool refreshInProgress;
	private bool loading;
	private bool processingMessages;
	/// <summary>
	/// The table the last finished query belonged to; OnExecuteFailed copies it back into
	/// dataGrid.Tag so the caption keeps naming the data still shown.
	/// </summary>
	private object queryTag;
	/// <summary>
	/// Set when any cell is edited; OnGridMouseUp checks it to commit the row on a click in an
	/// empty area.
	/// </summary>
	private bool cellValueChanged;
	/// <summary>
	/// True for the docked data window (toolbar, persisted options, observer mode); false for a
	/// view hosted in a document.
	/// </summary>
	private bool isDataWindow;
	private IToolWindow dataWindow;
	private IToolWindow lobWindow;
	private Timer waitTimer;
	private Timer observerTimer;
	private Timer lobTimer;
	private bool cardViewMode;
	private EventHandler selectionChangedHandler;
	/// <summary>
	/// ColumnLayoutState snapshots taken by SaveColumnStates, in the order of the view's columns.
	/// </summary>
	private ArrayList columnStates;
	/// <summary>
	/// Row handles saved by SaveLayout and reapplied by RestoreLayout; expandedRowHandle is the
	/// group row to expand again.
	/// </summary>
	private int focusedRowHandle;
	private int expandedRowHandle;
	private bool filterEnabled;
	private NodeEventHandler nodeChangedHandler;
	private NodeEventHandler nodeDeletedHandler;
	private DocumentEventHandler documentActivatedHandler;
	private FocusedColumnChangedEventHandler focusedColumnChangedHandler;
	private FocusedRowChangedEventHandler focusedRowChangedHandler;
	/// <summary>
	/// True when the executor came in through the SqlExecutor setter; false when the getter created
	/// it, in which case this class also owns its ShowData subscription.
	/// </summary>
	private bool externalExecutor;
	private IAsyncSqlOperation sqlExecutor;
	private DataRowChangeEventHandler rowChangedHandler;
	private DataRowChangeEventHandler rowDeletedHandler;
	private EventHandler rowFetchedHandler;
	private EventHandler fetchFinishedHandler;
	/// <summary>
	/// UpdateTable stores the table here instead of loading it while the control is not on screen.
	/// </summary>
	private IDbTable pendingTable;
	/// <summary>
	/// Full name of the shown table; OnTableChanged compares it with the node's name to detect a
	/// rename.
	/// </summary>
	private string tableFullName;
	/// <summary>
	/// Last scroll position asked for during message pumping; -1 means none is pending.
	/// </summary>
	private int pendingScrollValue;
	/// <summary>
	/// Provider of the current connection; a different provider makes the ConnectionSupport setter
	/// throw away the loaded data.
	/// </summary>
	private Guid providerGuid;
	/// <summary>
	/// Starts true so the Next page button is off until data shows there is another page.
	/// </summary>
	private bool lastPageReached;
	/// <summary>
	/// True until the constructor ends; ExecuteSql and UpdateTable return at once while it is set.
	/// </summary>
	private bool initializing;
	private string focusedColumnName;

	/// <summary>
	/// Handlers are added and removed through SubscribeDataRefreshed and UnsubscribeDataRefreshed.
	/// </summary>
	private event EventHandler dataRefreshed;

	#endregion Fields

	#region Constructor

	/// <summary>
	/// Builds the controls, finds the grid's scroll bars, loads the mode settings from the options
	/// (the data window's own keys or the Default keys), picks the main view, creates the shared
	/// handler delegates and subscribes to the connection, document and navigator events.
	/// </summary>
	public DataViewToolWindow(bool isDataWindow) {
		tableFullName = string.Empty;
		pendingScrollValue = -1;
		providerGuid = Guid.Empty;
		lastPageReached = true;
		initializing = true;
		focusedColumnName = string.Empty;
		this.isDataWindow = isDataWindow;

		HelpKeyword = CommonHelpKeywords.DataView;

		InitializeComponent();
		LocalizeComponent();
		InitializeTimers();

		// Walks the grid's child controls: a VCrkScrollBar becomes the vertical bar and gets the
		// scroll handler, any other control is tried as the DataGridHScroll; the loop stops once
		// both are found.
		foreach(Control control in dataGrid.Controls) {
			VCrkScrollBar scrollBar = control as VCrkScrollBar;
			if(scrollBar != null) {
				verticalScrollBar = scrollBar;
				verticalScrollBar.ValueChanged += new EventHandler(OnVerticalScrollValueChanged);
			} else {
				horizontalScrollBar = control as DataGridHScroll;
			}
			if(verticalScrollBar != null && horizontalScrollBar != null) {
				break;
			}
		}

		pageLengthComboBox.KeyDown += new KeyEventHandler(OnPageLengthKeyDown);

		// The data window takes its layout from MiscUtils; a document view simply fills its
		// parent.
		if(isDataWindow) {
			MiscUtils.SetToolWindowControlLayout(this, dataGrid);
		} else {
			dataGrid.Dock = DockStyle.Fill;
		}

		// The LOB window is looked up once here and used later by the LOB timer and UpdateLobView.
		lobWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId);

		// The toolbar is made visible before the settings are applied because the setters write
		// options back only when it is visible.
		if(isDataWindow) {
			toolBar.Visible = true;
			PaginalMode = (bool) ServiceManager.Options.GetValue("PaginalMode");
			SetAutoSearchMode((bool) ServiceManager.Options.GetValue("AutoSearchMode"));
			PageLength = (int) ServiceManager.Options.GetValue("PageLength");
			// The field gets the opposite of the stored option because ToggleCachedUpdates flips
			// it; e.g. option true gives false here, and the toggle turns it to true and checks
			// both items.
			cachedUpdates = !(bool) ServiceManager.Options.GetValue("CachedUpdatesMode");
			ToggleCachedUpdates();
			cardViewMode = (bool) ServiceManager.Options.GetValue("CardViewMode");
			// A null sender makes ToggleObserverMode apply the stored observer setting without
			// flipping it.
			OnObserverModeClick(null, null);
		} else {
			toolBar.Visible = false;
			// The toolbar is hidden in a document view, so these setters leave the data window's
			// own options untouched.
			PaginalMode = (bool) ServiceManager.Options.GetValue("DefaultPaginalMode");
			SetAutoSearchMode((bool) ServiceManager.Options.GetValue("DefaultAutoSearchMode"));
			PageLength = (int) ServiceManager.Options.GetValue("DefaultPageLength");
			cachedUpdates = !(bool) ServiceManager.Options.GetValue("DefaultCachedUpdates");
			cardViewMode = (bool) ServiceManager.Options.GetValue("DefaultCardViewMode");
			ToggleCachedUpdates();
		}
		// Grid and card buttons act as a pair; exactly one of them is down.
		btGridView.Down = miGridView.Down = !cardViewMode;
		btCardView.Down = miCardView.Down = cardViewMode;

		// With false, SetMainView assigns the view for the current mode without first switching to
		// the other one.
		SetMainView(false);

		UpdateCommandState(this, null);

		// Delegates are kept in fields so that DisposeDataSet and OnViewRemoved can detach the
		// same instances they attached.
		focusedColumnChangedHandler = new FocusedColumnChangedEventHandler(OnFocusedColumnChanged);
		focusedRowChangedHandler = new FocusedRowChangedEventHandler(OnFocusedRowChanged);
		rowChangedHandler = new DataRowChangeEventHandler(OnRowChanged);
		rowDeletedHandler = new DataRowChangeEventHandler(OnRowDeleted);
		rowFetchedHandler = new EventHandler(OnRowFetched);
		fetchFinishedHandler = new EventHandler(OnFetchFinished);

		dataGridView.Helper.BarManager = barManager;
		dataCardView.Helper.BarManager = barManager;

		barController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
		barController.LookAndFeel.UseDefaultLookAndFeel = false;
		barController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

		// Menu and toolbar items take their ImageIndex from this shared image list, set in
		// InitializeMenu.
		barManager.Images = ServiceManager.ImageRepository.Images;

		// The context menu has to exist before InitializeMenu fills its links.
		contextMenu = new PopupMenu(barManager);
		InitializeMenu();

		dataGridView.FocusedColumnChanged += focusedColumnChangedHandler;
		dataGridView.FocusedRowChanged += focusedRowChangedHandler;
		dataGridView.GotFocus += new EventHandler(OnViewGotFocus);

		// Views start read-only; UpdateEditable and UpdateMainViewEditable enable editing once
		// data that is not read-only is bound.
		dataGridView.OptionsBehavior.Editable = false;
		dataGridView.OptionsDetail.AllowExpandEmptyDetails = true;
		// Detail views for expanded master rows are created on demand in
		// OnMasterRowGetLevelDefaultView.
		dataGridView.MasterRowGetLevelDefaultView += new MasterRowGetLevelDefaultViewEventHandler(OnMasterRowGetLevelDefaultView);

		dataCardView.FocusedColumnChanged += focusedColumnChangedHandler;
		dataCardView.FocusedRowChanged += focusedRowChangedHandler;
		dataCardView.GotFocus += new EventHandler(OnViewGotFocus);

		dataCardView.OptionsBehavior.Editable = false;

		// Dispose removes NodeChanged, NodeDeleted and DocumentActivated subscriptions again.
		nodeDeletedHandler = new NodeEventHandler(OnConnectionDeleted);
		nodeChangedHandler = new NodeEventHandler(OnConnectionChanged);
		documentActivatedHandler = new DocumentEventHandler(OnDocumentActivated);
		((IHierarchy) ServiceManager.Connections).NodeChanged += nodeChangedHandler;
		((IHierarchy) ServiceManager.Connections).NodeDeleted += nodeDeletedHandler;

		ServiceManager.Documents.DocumentActivated += documentActivatedHandler;
		ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(OnDocumentClosing);

		if(isDataWindow) {
			DataWindowCommands.RegisterHandlers((ICommandTarget) this);
		}
		// Select All is handled here for both kinds of view, and its enabled state comes from the
		// grid.
		RegisterCommandHandlers(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard,
			new CommandHandler(SelectAllCommand), new CommandHandler(UpdateSelectAllState));

		// Every navigator click, including those raised by ClickNavigatorButton, goes through
		// OnNavigatorButtonClick.
		dataGrid.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(OnNavigatorButtonClick);
		// From here on ExecuteSql and UpdateTable are allowed to load data.
		initializing = false;
	}

	#endregion Constructor

	/// <summary>
	/// Tears down in order: global subscriptions, the scroll handler, pending edits (rejected, not
	/// saved), the grid binding, then the DataSet, bar components and menus, and finally the
	/// executor.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if(disposing) {
			((IHierarchy) ServiceManager.Connections).NodeChanged -= nodeChangedHandler;
			((IHierarchy) ServiceManager.Connections).NodeDeleted -= nodeDeletedHandler;

			ServiceManager.Documents.DocumentActivated -= documentActivatedHandler;

			if(verticalScrollBar != null) {
				// A new delegate for the same method and target removes the earlier subscription,
				// as delegate equality compares target and method.
				verticalScrollBar.ValueChanged -= new EventHandler(OnVerticalScrollValueChanged);
				verticalScrollBar = null;
			}

			// Pending changes are rejected here; nothing is written to the database on dispose.
			DiscardChanges();

			// The grid is unbound before DisposeDataSet closes the tables it was showing.
			dataGrid.DataSource = null;
			if(dataSet != null) {
				DisposeDataSet(dataSet);
				Application.DoEvents();
				dataSet = null;
			}
			if(barManager != null) {
				barManager.Dispose();
				barManager = null;
			}
			if(contextMenu != null) {
				contextMenu.Dispose();
				contextMenu = null;
			}
			if(components != null) {
				components.Dispose();
				components = null;
			}
			if(activePopupMenu != null) {
				activePopupMenu.Dispose();
				activePopupMenu = null;
			}
			// Through the setter this detaches the Done handler, and ShowData too when the
			// executor was created here.
			SqlExecutor = null;
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Keyboard shortcuts are looked up under one of two context names depending on where the
	/// control lives.
	/// </summary>
	public override string ShortcutContext {
		get {
			if(!isDataWindow)
				return "DataView";
			return "DataWindow";
		}
	}

	#region Public methods

	public bool IsAutoSearchEnabled() {
		return dataGridView.OptionsBehavior.AllowIncrementalSearch;
	}

	/// <summary>
	/// Incremental search is set on the grid view only; the choice is stored in the options only
	/// for the data window.
	/// </summary>
	public void SetAutoSearchMode(bool value) {
		dataGridView.OptionsBehavior.AllowIncrementalSearch = value;
		miAutoSearchMode.Checked = value;
		btAutoSearchMode.Checked = value;
		if(toolBar.Visible)
			ServiceManager.Options.SetValue("AutoSearchMode", value);
	}

	public GridControl GetGrid() {
		return dataGrid;
	}

	public bool IsCachedUpdatesEnabled() {
		return cachedUpdates;
	}

	/// <summary>
	/// Several result tables are shown as a master list of tables, which disables paging, copying
	/// from the master and editing.
	/// </summary>
	public bool HasMultipleTables() {
		return dataSet != null && dataSet.Tables.Count > 1;
	}

	private bool HasSingleTable() {
		// Unlike CurrentTable, this also requires the single table to be non-null.
		return dataSet != null && dataSet.Tables.Count == 1 && dataSet.Tables[0] != null;
	}

	/// <summary>
	/// Replaces the shown DataSet with newDataSet while keeping the user's column layout and focus
	/// when the same query is shown again. loading stays true for the whole call, so IsRefreshing
	/// is true and row events are ignored. Errors are traced and shown, not rethrown.
	/// </summary>
	private void ShowDataSet(DataSet newDataSet) {
		if(IsDisposed || dataGrid == null)
			return;

		loading = true;
		try {
			try {
				// Layout is saved before anything changes; the clearing below can discard parts of
				// it again.
				SaveLayout();

				dataGridView.a(false);

				// Once set, the flag stays set; it also becomes true when the executor ran at an
				// offset different from the grid's current one.
				pageOffsetChanged = pageOffsetChanged || (sqlExecutor != null && dataGrid.CurrentPageOffset != sqlExecutor.PageOffset);

				// Same table count and no page move: focus and column states are kept unless any
				// table's SELECT text differs, so rerunning a query keeps sorting and widths while
				// a new query drops them.
				bool sameTableCount = dataSet != null && dataSet.Tables.Count == newDataSet.Tables.Count;
				if(sameTableCount && !pageOffsetChanged) {
					for(int i = 0; i < newDataSet.Tables.Count; i ++) {
						if(((DbDataTable) dataSet.Tables[i]).SelectCommand.CommandText != ((DbDataTable) newDataSet.Tables[i]).SelectCommand.CommandText) {
							ClearFocusState();
							ClearColumnStates();
							dataGridView.a(true);
							break;
						}
					}
				} else {
					ClearFocusState();
					if(!sameTableCount) {
						ClearColumnStates();
					}
					dataGridView.a(true);
				}
				DataSet oldDataSet = dataSet;
				dataSet = newDataSet;
				// Remembers which table this data belongs to, for OnExecuteFailed to restore.
				queryTag = dataGrid.Tag;
				// A page shorter than pageLength has no successor; e.g. pageLength 100 and 37 rows
				// gives true and disables Next, while 100 rows gives false. Outside paginal mode
				// it is false until OnFetchFinished sets it.
				lastPageReached = paginalMode && HasSingleTable() && CurrentTable().Rows.Count < pageLength;
				dataGrid.BeginInit();
				try {
					// The old DataSet is disposed after the field is switched, which also unhooks
					// its tables and unlocks its fetch connection.
					DisposeDataSet(oldDataSet);
					foreach(DbDataTable dataTable in newDataSet.Tables) {
						dataTable.RowChanged += rowChangedHandler;
						dataTable.RowDeleted += rowDeletedHandler;
						dataTable.RowFetched += rowFetchedHandler;
						dataTable.FetchFinished += fetchFinishedHandler;
						// Only tables with SELECT text take the current cached-updates mode.
						if(dataTable.SelectCommand.CommandText != string.Empty)
							dataTable.CachedUpdates = cachedUpdates;
					}
					// The grid's offset follows the offset the executor actually used.
					if(sqlExecutor != null) {
						dataGrid.CurrentPageOffset = sqlExecutor.PageOffset;
					}
					BindDataSource();
					UpdateEditable();
					SetMainView(false);
				} finally {
					hasChanges = false;
					pageOffsetChanged = false;
					dataGrid.EndInit();
					UpdateMainViewEditable();
					RestoreLayout();
				}
			} catch(Exception exception) {
				Tracer.WriteException(exception);
				ServiceManager.Messages.ShowError(this, exception);
			}
		} finally {
			// Cleared last, so the command state computed next no longer sees the load as busy.
			loading = false;
			UpdateCommandState(this, EventArgs.Empty);
		}
	}

	public void RefreshNow() {
		// An empty SQL text reruns the SELECTs of the tables already loaded; true makes ExecuteSql
		// call Invoke instead of Start.
		ExecuteSql("", true);
	}

	public new void Refresh() {
		ExecuteSql("", false);
	}

	public void RefreshWithSql(string sql) {
		ExecuteSql(sql, false);
	}

	/// <summary>
	/// Reruns the current tables or runs sql through SqlExecutor. Pending edits are resolved first,
	/// a running fetch is cancelled and its connection unlocked, then the executor gets the text
	/// and page settings. The preparation runs under refreshInProgress; starting the executor
	/// happens after that flag is cleared.
	/// </summary>
	public void ExecuteSql(string sql, bool invoke) {
		// Returns without doing anything during construction, on reentry, while busy, or when
		// asked to rerun with no tables loaded.
		if(initializing || refreshInProgress || IsRefreshing ||
			(sql == "" && (dataSet == null || dataSet.Tables.Count == 0)))
			return;
		refreshInProgress = true;

		try {
			DialogResult answer;
			// In cached mode the user may save or discard all changes; otherwise only a modified
			// focused row is asked about, Yes committing it and No cancelling it. Cancel makes
			// AskSaveChanges throw OperationAbortedException, which ends the call.
			if(cachedUpdates)
				PromptSaveChanges();
			else if(((ColumnView) dataGrid.FocusedView).FocusedRowModified) {
				answer = AskSaveChanges();
				if(answer == DialogResult.Yes)
					ClickNavigatorButton(NavigatorButtonType.EndEdit);
				else if(answer == DialogResult.No)
					ClickNavigatorButton(NavigatorButtonType.CancelEdit);
			}

			try {
				// A FetchConnection in the ExtendedProperties means rows are still being read; the
				// fetch is cancelled inside BeginInit/EndInit with the layout saved and restored.
				if(HasSingleTable()) {
					IDbConnection connection = dataSet.ExtendedProperties["FetchConnection"] as IDbConnection;
					if(connection != null) {
						SaveLayout();
						dataGrid.BeginInit();
						try {
							CurrentTable().CancelFetch();
						} finally {
							dataGrid.EndInit();
							RestoreLayout();
						}
					}
				}
			} finally {
				// Always unlocks the fetch connection, whether or not a fetch was cancelled.
				ReleaseFetchConnection(dataSet);
			}

			UpdateCommandState(this, null);
			// DoEvents lets pending messages run, and the control may be disposed during them,
			// hence the check after it.
			Application.DoEvents();

			if(IsDisposed || dataGrid == null)
				return;

			// Rerun text joins every table's SELECT with a semicolon; e.g. tables with SELECT
			// texts A and B give "A;B;".
			string text = sql;
			if(text == "") {
				foreach(DbDataTable dataTable in dataSet.Tables) {
					text += dataTable.SelectCommand.CommandText + ";";
				}
			}
			SqlExecutor.Sql = text;
			// In paginal mode the executor takes the grid's offset; e.g. offset 200 with
			// pageLength 100 asks for the third page. Otherwise length and offset are 0, meaning
			// all rows.
			if(paginalMode) {
				SqlExecutor.PageLength = pageLength;
				pageOffsetChanged = SqlExecutor.PageOffset != dataGrid.CurrentPageOffset;
				SqlExecutor.PageOffset = dataGrid.CurrentPageOffset;
			} else {
				SqlExecutor.PageLength = 0;
				pageOffsetChanged = SqlExecutor.PageOffset != 0;
				SqlExecutor.PageOffset = 0;
			}
			SqlExecutor.IsFragmentaryExecute = false;
		} finally {
			refreshInProgress = false;
		}
		// Errors while starting are shown to the user and clear executing so the commands become
		// available again.
		try {
			if(invoke) {
				SqlExecutor.Invoke();
			} else {
				SqlExecutor.Start();
			}
			UpdateCommandState(this, null);
		} catch(Exception exception) {
			executing = false;
			UpdateCommandState(this, null);
			ServiceManager.Messages.ShowError(this, exception);
		}
	}

	/// <summary>
	/// Stops whichever stage is active: the executor while it runs, the table's fetch while rows
	/// are streaming.
	/// </summary>
	public void CancelRefresh() {
		if(IsRefreshing)
			SqlExecutor.Cancel();
		if(fetching)
			CurrentTable().CancelFetch();
	}

	public void SelectAllRows() {
		dataGrid.SelectAll();
	}

	/// <remarks>
	/// Sets the number of rows per page; an empty string means no limit.
	/// </remarks>
	public bool TrySetPageLength(object value) {
		int newLength;
		bool result = true;
		// An empty string gives 0 (no limit); a negative or unconvertible value is caught, keeps
		// the old length and makes the result false. E.g. "250" gives 250 and true, "-5" keeps the
		// old value and gives false.
		try {
			if(value is string && (string) value == string.Empty) {
				newLength = 0;
			} else {
				newLength = Convert.ToInt32(value);
				if(newLength < 0) {
					throw new FormatException();
				}
			}
		} catch {
			newLength = pageLength;
			result = false;
		}
		// Only a real change resets the offset (for 0), updates paging buttons and reruns the
		// query when one exists.
		if(newLength != pageLength) {
			pageLength = newLength;
			if(pageLength == 0) {
				dataGrid.CurrentPageOffset = 0;
			}
			UpdatePagingButtons();
			if(HasSelectCommand()) {
				Refresh();
			}
		}
		// The editor is always reset to the stored value, so a rejected entry is replaced by the
		// previous length.
		if(isDataWindow) {
			edPageLength.EditValue = pageLength.ToString();
		}
		if(toolBar.Visible) {
			ServiceManager.Options.SetValue("PageLength", pageLength);
		}
		return result;
	}

	public void SubscribeDataRefreshed(EventHandler handler) {
		dataRefreshed += handler;
	}

	public void UnsubscribeDataRefreshed(EventHandler handler) {
		dataRefreshed -= handler;
	}

	#endregion Public methods

	#region Public properties

	/// <summary>
	/// Busy while loading, executing, fetching, pumping messages, or while the executor reports it
	/// is not done.
	/// </summary>
	public bool IsRefreshing {
		get {
			lock(this) {
				return loading || executing || fetching || processingMessages || (sqlExecutor != null && !sqlExecutor.IsDone);
			}
		}
	}

	public int PageLength {
		get {
			lock(this) {
				return pageLength;
			}
		}
		// Setting the same value does nothing; otherwise TrySetPageLength applies it, and the text
		// goes to the toolbar editor in the data window or to CodeEditorSetup.aoo when that is
		// set.
		set {
			string text;
			lock(this) {
				if(pageLength != value) {
					TrySetPageLength(value);
					text = pageLength.ToString();
					if(isDataWindow) {
						edPageLength.EditValue = text;
					} else if(CodeEditorSetup.aoo != null) {
						CodeEditorSetup.aoo.Text = text;
					}
				}
			}
		}
	}

	public bool PaginalMode {
		get {
			lock(this) {
				return paginalMode;
			}
		}
		// Switching mode always goes back to offset 0 and clears lastPageReached; with a query
		// present, paginal mode loads the first page and leaving it reloads all rows.
		set {
			lock(this) {
				if(paginalMode != value) {
					paginalMode = value;
					miPaginalMode.Checked = value;
					btPaginalMode.Checked = value;
					dataGrid.CurrentPageOffset = 0;

					lastPageReached = false;
					UpdatePagingButtons();

					if(HasSelectCommand()) {
						if(value) {
							FirstPage();
						} else {
							Refresh();
						}
					}

					if(toolBar.Visible) {
						ServiceManager.Options.SetValue("PaginalMode", value);
					}
				}
			}
		}
	}

	public bool IsCardViewMode() {
		lock(this) {
			return cardViewMode;
		}
	}

	/// <summary>
	/// The current view's editor is closed and its row committed before switching; if that throws,
	/// the buttons are reset to the old mode and a DbToolsException is thrown, leaving the mode
	/// unchanged.
	/// </summary>
	public void SetCardViewMode(bool value) {
		BaseView view;
		lock(this) {
			if(cardViewMode != value) {
				try {
					if(!cardViewMode) {
						view = dataGridView;
					} else {
						view = dataCardView;
					}
					if(view.ActiveEditor != null) {
						view.CloseEditor();
					}
					view.UpdateCurrentRow();
				} catch(Exception exception) {
					btGridView.Down = miGridView.Down = !cardViewMode;
					btCardView.Down = miCardView.Down = cardViewMode;
					throw new DbToolsException(exception.Message, exception);
				}

				// The option is written only by the data window with a visible toolbar.
				cardViewMode = value;
				if(isDataWindow && toolBar != null && toolBar.Visible) {
					ServiceManager.Options.SetValue("CardViewMode", cardViewMode);
				}
				btGridView.Down = miGridView.Down = !cardViewMode;
				btCardView.Down = miCardView.Down = cardViewMode;
				if(dataSet != null) {
					SaveLayout();
					dataGrid.BeginInit();
					// With true, SetMainView first assigns the other view so the wanted view is
					// assigned anew; layout is saved before and restored after.
					SetMainView(true);
					dataGrid.EndInit();
					UpdateMainViewEditable();
					RestoreLayout();
				}
				UpdateNavigatorButtons();
			}
		}
	}

	/// <summary>
	/// Gets or sets if this data view must not allow updating.
	/// </summary>
	public bool ReadOnly {
		get {
			return readOnly;
		}
		set {
			readOnly = value;
			UpdateEditable();
		}
	}

	/// <summary>
	/// Gets if the shown data cannot be updated.
	/// </summary>
	private bool IsReadOnlyData() {
		// Data is read-only when the flag is set, when several tables are shown, or when the
		// single table's ExtendedProperties holds "ReadOnly" as true.
		return ReadOnly || HasMultipleTables() || CurrentTable() != null && CurrentTable().ExtendedProperties.ContainsKey("ReadOnly") && (bool) CurrentTable().ExtendedProperties["ReadOnly"];
	}

	private void UpdateEditable() {
		// Applies to every registered view, detail views included, not only the main view.
		foreach(BaseView baseView in dataGrid.Views) {
			if(baseView is ColumnView) {
				((ColumnView) baseView).OptionsBehavior.Editable = !IsReadOnlyData();
			}
		}
	}

	/// <remarks>
	/// Gets or sets the object used to execute SQL statements.
	/// </remarks>
	public IAsyncSqlOperation SqlExecutor {
		// Created on first use through the connection's factory and subscribed to ShowData, Done
		// and Failed; without a connection the getter returns null.
		get {
			if(sqlExecutor == null && connectionSupport != null) {
				sqlExecutor = (IAsyncSqlOperation) connectionSupport.Factory.CreateObject("SqlExecutor");
				sqlExecutor.Name = ButtonCaptions.abv();
				sqlExecutor.ConnectionSupport = connectionSupport;
				sqlExecutor.ShowData += new ShowDataEventHandler(c);
				sqlExecutor.Done += new AsyncOperationEventHandler(OnExecuteDone);
				sqlExecutor.Failed += new AsyncExceptionEventHandler(OnExecuteFailed);
				externalExecutor = false;
			}
			return sqlExecutor;
		}
		// An old executor loses its Done handler, and its ShowData handler only when it was
		// created here; a new one gets only Done and is marked external.
		set {
			if(sqlExecutor != value) {
				if(sqlExecutor != null) {
					if(!externalExecutor) {
						sqlExecutor.ShowData -= new ShowDataEventHandler(c);
					}
					sqlExecutor.Done -= new AsyncOperationEventHandler(OnExecuteDone);
					externalExecutor = false;
				}
				sqlExecutor = value;
				if(sqlExecutor != null) {
					sqlExecutor.Done += new AsyncOperationEventHandler(OnExecuteDone);
					externalExecutor = true;
				}
			}
		}
	}

	#endregion Public properties

	#region IDataView

	public void BeginEdit() {}

	/// <summary>
	/// Acts on the grid view only: closes any open cell editor and commits the current row.
	/// </summary>
	public void EndEdit() {
		dataGridView.CloseEditor();
		dataGridView.UpdateCurrentRow();
	}

	public void ViewData(DataSet dataSet) {
		// Clearing the Tag detaches the data from any table, so the caption shows no table name.
		dataGrid.Tag = null;
		UpdateCaption();
		ShowDataSet(dataSet);
	}

	public void Clear() {
		ClearData();
	}

	/// <summary>
	/// row counts from the start of the result, across pages. In paginal mode a row outside the
	/// current page moves the offset to it and reloads; afterwards the row is focused by its
	/// position within the page.
	/// </summary>
	public void NavigateTo(string column, int row) {
		ColumnView view = dataGrid.MainView as ColumnView;
		// Paginal mode on a short last page means no later rows exist; e.g. offset 200, pageLength
		// 100 and 40 rows make row 250 fail, since 200 + 40 <= 250.
		if(view == null ||
			(paginalMode &&
			view.RowCount < PageLength &&
			dataGrid.CurrentPageOffset + view.RowCount <= row)) {
			ServiceManager.Messages.ShowMessage(this, ButtonCaptions.aby());
			return;
		}

		view.ClearSelection();
		if(paginalMode) {
			// E.g. offset 200 with 100 rows: row 350 is outside, so the offset becomes 350 and
			// RefreshNow reloads starting there.
			if(dataGrid.CurrentPageOffset + view.RowCount <= row || row < dataGrid.CurrentPageOffset) {
				dataGrid.CurrentPageOffset = row;
				RefreshNow();
			}
		} else if(HasSingleTable() && view.RowCount <= row) {
			IList list = ((IListSource) CurrentTable()).GetList();
			object item = list[row];
		}

		// Checked again after any reload; a row still past the loaded rows gives the same message.
		if((dataGrid.CurrentPageOffset + view.RowCount) <= row) {
			ServiceManager.Messages.ShowMessage(this, ButtonCaptions.aby());
			return;
		}

		view.FocusedColumn = view.Columns.ColumnByFieldName(column);
		// The row is turned into a position within the page; e.g. row 350 at offset 350 is the
		// first row of the page.
		view.FocusedRowHandle = view.GetRowHandle(row - dataGrid.CurrentPageOffset);
		view.ClearSelection();
		view.SelectRow(view.FocusedRowHandle);
	}

	public bool AllowChangeConnection {
		get {
			return true;
		}
	}

	public bool ConnectOnActivate {
		get {
			return false;
		}
		set {}
	}

	public IDataConnectionSupport ConnectionSupport {
		get {
			lock(this) {
				return connectionSupport;
			}
		}
		// Same provider: the tables stay, each stops fetching and stores the new connection, and
		// the executor is retargeted. A new provider: the data and view are thrown away and the
		// executor released. The data window also moves its table rename and delete handlers to
		// the new connection.
		set {
			bool providerChanged;
			lock(this) {
				if(connectionSupport != value) {
					if(connectionSupport != null && isDataWindow) {
						connectionSupport.Hierarchy.NodeChanged -= new NodeEventHandler(OnTableChanged);
						connectionSupport.Hierarchy.NodeDeleted -= new NodeEventHandler(OnTableDeleted);
					}
					// A null value never counts as a provider change, so clearing the connection
					// keeps the data.
					providerChanged = value != null && providerGuid != value.Provider;
					if(value != null) {
						providerGuid = value.Provider;
					}

					if(providerChanged) {
						dataGrid.BeginInit();
						try {
							DisposeDataSet(dataSet);
							dataSet = null;
							ResetView();
							dataGrid.Tag = null;
							queryTag = null;
						} finally {
							dataGrid.EndInit();
						}
						SqlExecutor = null;
					} else {
						if(dataSet != null) {
							foreach(DbDataTable dataTable in dataSet.Tables) {
								dataTable.CancelFetch();
								dataTable.ExtendedProperties["ConnectionSupport"] = value;
							}
						}
						// Runs while connectionSupport still holds the old connection, which is
						// the one that locked the fetch connection.
						ReleaseFetchConnection(dataSet);
						if(sqlExecutor != null) {
							sqlExecutor.ConnectionSupport = value;
						}
					}
					connectionSupport = value;
					if(isDataWindow && connectionSupport != null) {
						connectionSupport.Hierarchy.NodeChanged += new NodeEventHandler(OnTableChanged);
						connectionSupport.Hierarchy.NodeDeleted += new NodeEventHandler(OnTableDeleted);
					}
					UpdateCaption();
				}
			}
		}
	}

	/// <summary>
	/// Always Guid.Empty, whatever the current connection.
	/// </summary>
	public Guid Provider {
		get {
			lock(this) {
				return Guid.Empty;
			}
		}
	}

	/// <summary>
	/// Refuses the change with a DbToolsException while busy, using a different message for
	/// deletion; otherwise offers to save as on closing.
	/// </summary>
	public void OnConnectionChanging(bool deleting) {
		if(IsRefreshing) {
			if(deleting) {
				throw new DbToolsException(ButtonCaptions.afq());
			}
			throw new DbToolsException(ButtonCaptions.afs());
		}
		OnClosing();
	}

	/// <summary>
	/// Only the data window asks about unsaved changes; Cancel there throws
	/// OperationAbortedException.
	/// </summary>
	public void OnClosing() {
		if(isDataWindow) {
			PromptSaveChanges();
		}
	}

	#endregion IDataView

	#region IClipboardUpdate
	/// <summary>
	/// The master grid of a multi-table result lists tables, so copying from it is refused;
	/// otherwise copying needs a selection and a focused grid.
	/// </summary>
	public bool CanCopy {
		get {
			ColumnView view = dataGrid.FocusedView as ColumnView;
			if(HasMultipleTables() && view == dataGridView)
				return false;
			return view != null && view.SelectedRowsCount > 0 && dataGrid.Focused;
		}
	}

	public bool CanCut {
		get {
			return false;
		}
	}

	public bool CanPaste {
		get {
			return false;
		}
	}

	/// <summary>
	/// Copies the selected rows as text: values separated by tabs, rows by newlines, with byte[]
	/// and list values left blank. E.g. rows (1, "a") and (2, "b") give "1\ta" newline "2\tb".
	/// </summary>
	public void Copy() {
		ColumnView view = dataGrid.FocusedView as ColumnView;
		int[] selectedRows = view.GetSelectedRows();
		if(selectedRows != null && view.SelectedRowsCount > 0) {
			StringBuilder sb = null;
			foreach(int rowHandle in selectedRows) {
				IList itemArray = null;
				DataRow dataRow = view.GetDataRow(rowHandle);
				if(dataRow != null) {
					itemArray = dataRow.ItemArray;
				} else if(view.DataSource is ITypedList) {
					PropertyDescriptorCollection properties = ((ITypedList) view.DataSource).GetItemProperties(null);
					itemArray = new object[properties.Count];
					for(int i = 0; i < properties.Count; i ++)
						itemArray[i] = properties[i].GetValue(view.DataSource);
				}
				if(itemArray != null) {
					if(sb == null)
						sb = new StringBuilder();
					foreach(object value in itemArray)
						sb.AppendFormat("{0}\t", value is byte[] || value is IList ? string.Empty : value);
					// Drops the tab after the last value of each row.
					sb.Remove(sb.Length - 1, 1);
					sb.Append(Environment.NewLine);
				}
			}
			if(sb != null) {
				try {
					// The final newline is cut off; clipboard errors are only traced.
					Clipboard.SetDataObject(sb.ToString(0, sb.Length - Environment.NewLine.Length), true);
				} catch(Exception exception) {
					Tracer.WriteException(exception);
				}
			}
		}
	}

	public void Cut() {
	}

	public void Paste() {
	}
	#endregion IClipboardUpdate

	#region Changes

	/// <summary>
	/// Only cached mode has changes to apply, and not while busy.
	/// </summary>
	public bool CanApplyChanges() {
		return cachedUpdates && !IsRefreshing && (hasChanges || ((ColumnView) dataGrid.FocusedView).FocusedRowModified);
	}

	/// <summary>
	/// Writes the single table's changes to the database. The current row is committed first, a
	/// locked connection is lent to the SELECT command for the Update and always unlocked
	/// afterwards, and AcceptChanges runs only when Update succeeds.
	/// </summary>
	public void SaveChanges() {
		if(savingChanges) {
			return;
		}
		if(connectionSupport == null) {
			throw new DbToolsException(ButtonCaptions.m1());
		}
		savingChanges = true;
		ServiceManager.Wait.Start();
		try {
			ClickNavigatorButton(NavigatorButtonType.EndEdit);
			bool fatalError = false;
			connectionSupport.Open();
			DbDataTable dataTable = CurrentTable();
			dataTable.SelectCommand.Connection = (DbConnection) connectionSupport.LockIDbConnection();
			try {
				try {
					dataTable.Update();
				} catch(Exception exception) {
					// The error is checked for being fatal before it is rethrown, so the unlock
					// below can pass that on.
					fatalError = connectionSupport.IsFatalError(exception);
					throw DataTableHelper.a(exception);
				}
			} finally {
				connectionSupport.UnlockIDbConnection(dataTable.Connection, fatalError);
				dataTable.SelectCommand.Connection = null;
			}
			dataSet.AcceptChanges();
			hasChanges = false;
		} finally {
			ServiceManager.Wait.Stop();
			savingChanges = false;
		}
	}

	/// <summary>
	/// Cancels the row being edited, then rejects all changes in the DataSet and passes it to
	/// DataTableHelper.a.
	/// </summary>
	public void DiscardChanges() {
		if(dataSet == null)
			return;

		dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();

		dataSet.RejectChanges();
		DataTableHelper.a(dataSet);
		hasChanges = false;
	}

	/// <summary>
	/// Reports no rows while busy, even if tables hold rows.
	/// </summary>
	public bool HasRows() {
		if(!IsRefreshing && dataSet != null && dataSet.Tables.Count > 0) {
			foreach(DataTable dataTable in dataSet.Tables) {
				if(dataTable.Rows.Count > 0) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the shown data.
	/// </summary>
	public void ClearData() {
		ClickNavigatorButton(NavigatorButtonType.CancelEdit);
		PromptSaveChanges();
		if(dataSet != null) {
			((DbDataSet) dataSet).Clear();
			if(!HasSelectCommand()) {
				ResetView();
			}
		}
		hasChanges = false;
	}

	/// <summary>
	/// Gets if the data can be queried again.
	/// </summary>
	public bool HasSelectCommand() {
		bool result = !IsRefreshing && connectionSupport != null && dataSet != null;
		if(result) {
			IDbCommand command = GetSelectCommand();
			result = command != null && command.CommandText != "";
		}
		return result;
	}

	private IDbCommand GetSelectCommand() {
		if(HasSingleTable())
			return ((DbDataTable) dataSet.Tables[0]).SelectCommand;
		return null;
	}

	public bool IsBusy() {
		return IsRefreshing;
	}

	public bool CanSelectAll() {
		return dataGrid.CanSelectAll;
	}

	public bool HasRowsInView() {
		return !IsRefreshing && dataGrid != null && dataGrid.MainView != null && dataGrid.MainView.RowCount > 0;
	}

	/// <remarks>
	/// Exports all loaded data.
	/// </remarks>
	public void ExportData() {
		if(!IsCachedUpdatesEnabled()) {
			DiscardChanges();
		}

		ColumnView view = dataGrid.GetViewToExport();
		if(!PaginalMode) {
			IDbDataTableWrapper dataTableWrapper = (IDbDataTableWrapper) CurrentTable();

			// Falls back to the table behind the view's DataView when the DataSet has no single
			// table.
			if(dataTableWrapper == null && view.DataSource is System.Data.DataView)
				dataTableWrapper = ((System.Data.DataView) view.DataSource).Table as IDbDataTableWrapper;

			if(dataTableWrapper != null
				&& !dataTableWrapper.IsFetchFinished) {
				dataTableWrapper.Fill();
			}
		}
		WizardForm.Execute(new DataExportWizard(view));
	}

	#endregion Changes

	#region Paging

	public bool CanFirstPage() {
		// Paging commands require idle state, paginal mode and exactly one table.
		return !IsRefreshing && paginalMode && dataGrid.CurrentPageOffset > 0 && !HasMultipleTables() && HasSingleTable();
	}

	public void FirstPage() {
		dataGrid.CurrentPageOffset = 0;
		Refresh();
	}

	public bool CanLastPage() {
		// Always false, so the Last page button stays disabled.
		return false;
	}

	public void RefreshPagingItems() {
		UpdatePagingButtons();
	}

	public bool CanNextPage() {
		// Next needs a positive page length and a last page not yet reached.
		return !IsRefreshing && paginalMode && HasSingleTable() && dataGridView.GridControl != null && !lastPageReached && pageLength > 0 && !HasMultipleTables();
	}

	public void NextPage() {
		// E.g. offset 100 with pageLength 100 moves to 200 before the reload.
		dataGrid.CurrentPageOffset += pageLength;
		Refresh();
	}

	public bool CanPreviousPage() {
		return !IsRefreshing && paginalMode && dataGrid.CurrentPageOffset > 0 && !HasMultipleTables() && HasSingleTable();
	}

	public void PreviousPage() {
		// Clamped at the start; e.g. offset 50 with pageLength 100 gives -50, which becomes 0.
		dataGrid.CurrentPageOffset -= pageLength;
		if(dataGrid.CurrentPageOffset < 0) {
			dataGrid.CurrentPageOffset = 0;
		}
		Refresh();
	}

	#endregion Paging

	#region CachedUpdatesMode
	/// <remarks>
	/// Switches the cached updates mode, resolving pending changes first.
	/// </remarks>
	public void ToggleCachedUpdates() {
		try {
			// Leaving cached mode first resolves pending changes; row changes not counted in
			// hasChanges still make hasChanges true so that CanApplyChanges lets the prompt show.
			if(cachedUpdates && !IsRefreshing) {
				if(hasChanges || ((ColumnView) dataGrid.FocusedView).FocusedRowModified) {
					PromptSaveChanges();
				} else if(dataSet != null && dataSet.HasChanges()) {
					hasChanges = true;
					PromptSaveChanges();
				}
			}
		} catch {
			// On any failure, including Cancel, the check items show the unchanged mode again and
			// the exception goes on.
			miCachedUpdatesMode.Checked = cachedUpdates;
			btCachedUpdatesMode.Checked = cachedUpdates;
			throw;
		}
		if(dataSet != null) {
			// Tables receive the negated current mode, which is the mode being switched to.
			ApplyCachedUpdatesMode();
		}
		cachedUpdates = !cachedUpdates;
		miCachedUpdatesMode.Checked = cachedUpdates;
		btCachedUpdatesMode.Checked = cachedUpdates;
		if(toolBar.Visible) {
			ServiceManager.Options.SetValue("CachedUpdatesMode", cachedUpdates);
		}
	}
	#endregion CachedUpdatesMode

	/// <summary>
	/// Raises the click through the navigator's owner so that OnNavigatorButtonClick handles it as
	/// if the user had pressed the button; any other button type is ignored.
	/// </summary>
	public void ClickNavigatorButton(NavigatorButtonType buttonType) {
		NavigatorButtonBase button = null;
		switch(buttonType) {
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
		NavigatorButtonClickEventArgs args = new NavigatorButtonClickEventArgs(button);
		((INavigatorOwner) dataGrid.EmbeddedNavigator).OnButtonClick(args);
	}

	private void ApplyCachedUpdatesMode() {
		foreach(DbDataTable dataTable in dataSet.Tables) {
			dataTable.CachedUpdates = !cachedUpdates;
		}
	}

	private DbDataTable CurrentTable() {
		// Null for no data or several tables; callers that edit, save or page rely on that.
		if(dataSet == null || dataSet.Tables.Count != 1)
			return null;
		return (DbDataTable) dataSet.Tables[0];
	}

	/// <summary>
	/// Caption is built from the window title, the connection node's text and the shown table's
	/// full name, each part only when present.
	/// </summary>
	private void UpdateCaption() {
		if(isDataWindow) {
			dataWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.DataWindowId);
			if(dataWindow != null && isDataWindow) {
				IDbTable table = dataGrid.Tag as IDbTable;
				string tableName = (table != null ? " - " + table.FullName : "");
				dataWindow.FullCaption = ButtonCaptions.ab0() + (connectionSupport == null ? "" : " - " + ((INode) connectionSupport.DataConnection).Text) + tableName;
			}
		}
	}

	/// <summary>
	/// Each table stops fetching, loses its constraints, is closed and has the shared handlers
	/// removed; the fetch connection is unlocked last.
	/// </summary>
	private void DisposeDataSet(DataSet oldDataSet) {
		if(oldDataSet != null) {
			foreach(DbDataTable dataTable in oldDataSet.Tables) {
				dataTable.CancelFetch();
				dataTable.Constraints.Clear();
				dataTable.Close();
				dataTable.RowChanged -= rowChangedHandler;
				dataTable.RowDeleted -= rowDeletedHandler;
				dataTable.RowFetched -= rowFetchedHandler;
				dataTable.FetchFinished -= fetchFinishedHandler;
			}
			ReleaseFetchConnection(oldDataSet);
		}
	}

	private void ReleaseFetchConnection(DataSet targetDataSet) {
		if(targetDataSet != null) {
			// A connection locked for streaming rows is kept in "FetchConnection"; it is unlocked
			// as non-fatal and the property cleared, so a second call finds nothing to release.
			IDbConnection fetchConnection = targetDataSet.ExtendedProperties["FetchConnection"] as IDbConnection;
			if(fetchConnection != null) {
				connectionSupport.UnlockIDbConnection(fetchConnection, false);
				targetDataSet.ExtendedProperties["FetchConnection"] = null;
			}
		}
	}

	protected override void OnEnter(EventArgs e) {
		base.OnEnter(e);
		((DataViewService) ServiceManager.DataView).SetActiveDataView(this);
	}

	protected override void OnLeave(EventArgs e) {
		base.OnLeave(e);
		((DataViewService) ServiceManager.DataView).ReleaseDataView(this);
	}

	public override bool PreProcessMessage(ref Message msg) {
		// A key-down for Escape goes to ProcessKeyPreview before normal preprocessing.
		if(msg.Msg == 0x100 && ((int)msg.WParam).CompareTo(27) == 0) {
			return ProcessKeyPreview(ref msg);
		}
		return base.PreProcessMessage(ref msg);
	}

	protected override bool ProcessKeyPreview(ref Message m) {
		// Escape closes an open cell editor, or cancels a row being added; in both cases the key
		// is consumed. Otherwise the base class handles it.
		if(m.Msg == 0x100 && (Keys)(int) m.WParam == Keys.Escape) {
			ColumnView view = dataGrid.FocusedView as ColumnView;
			if(view.ActiveEditor != null) {
				view.HideEditor();
			} else if(view.FocusedRowHandle == NewItemRowHandle) {
				view.CancelUpdateCurrentRow();
			} else {
				return base.ProcessKeyPreview(ref m);
			}
			return true;
		}
		return base.ProcessKeyPreview(ref m);
	}

	#region Schema and binding
	/// <summary>
	/// Reads each table's "Schema" table; for every provider-specific type whose plain DataType is
	/// string or byte[], a converter to those types is looked up and, when found, both maps get an
	/// entry. Types already known are skipped, so each is added once.
	/// </summary>
	private void LoadConverters() {
		foreach(DataTable dataTable in dataSet.Tables) {
			DataTable schemaTable = dataTable.ExtendedProperties["Schema"] as DataTable;
			if(schemaTable != null) {
				DataColumn dataTypeCol = schemaTable.Columns["DataType"];
				DataColumn providerSpecificDataTypeCol = schemaTable.Columns["ProviderSpecificDataType"];
				if(dataTypeCol != null && providerSpecificDataTypeCol != null) {
					foreach(DataRow columnRow in schemaTable.Rows) {
						Type providerSpecificDataType = columnRow.ItemArray[providerSpecificDataTypeCol.Ordinal] as Type;
						if(providerSpecificDataType != null && !convertibleTypes.ContainsKey(providerSpecificDataType)) {
							Type dataType = columnRow.ItemArray[dataTypeCol.Ordinal] as Type;
							if(dataType != null && (dataType == typeof(string) || dataType == typeof(byte[]))) {
								TypeConverter converter = MiscUtils.GetConverter(providerSpecificDataType, new Type[]{typeof(string), typeof(byte[])});
								if(converter != null) {
									convertibleTypes.Add(providerSpecificDataType, dataType);
									typeConverters.Add(providerSpecificDataType, converter);
								}
							}
						}
					}
				}
			}
		}
	}

	private void BindDataSource() {
		if(dataGrid == null) {
			return;
		}
		// The old binding is removed first so the grid drops the previous tables even when nothing
		// new is bound.
		dataGrid.DataSource = null;
		dataGrid.DataMember = string.Empty;

		if(dataSet == null) {
			return;
		}
		LoadConverters();

		// One table binds through the DataSet with the table name as member; several tables bind
		// to a DataTableNameList and leave DataMember empty, which CanDeleteRow relies on.
		if(dataSet.Tables.Count == 1) {
			dataGrid.DataSource = dataSet;
			dataGrid.DataMember = dataSet.Tables[0].TableName;
		} else {
			dataGrid.DataSource = new DataTableNameList(dataSet);
		}
	}

	private void SetMainView(bool resetCurrentView) {
		if(dataGrid == null) {
			return;
		}
		// The grid view is used unless card mode is on and at most one table is shown; a
		// multi-table result always uses the grid view.
		if(!cardViewMode || (cardViewMode && dataSet != null && dataSet.Tables.Count > 1)) {
			if(resetCurrentView) {
				dataGrid.MainView = dataCardView;
			}
			dataGrid.MainView = dataGridView;
		} else {
			if(resetCurrentView) {
				dataGrid.MainView = dataGridView;
			}
			dataGrid.MainView = dataCardView;
			// The quick customize button appears only when data is loaded; cards are 150 wide.
			dataCardView.OptionsView.ShowQuickCustomizeButton = (dataSet != null);
			dataCardView.CardWidth = 150;
		}
		((ColumnView) dataGrid.MainView).Columns.Clear();
	}

	/// <summary>
	/// Like UpdateEditable but for the main view only, and only when data is loaded.
	/// </summary>
	private void UpdateMainViewEditable() {
		if(dataGrid == null || dataSet == null) {
			return;
		}
		ColumnView view = dataGrid.MainView as ColumnView;
		if(view == null) {
			return;
		}
		view.OptionsBehavior.Editable = !IsReadOnlyData();
	}
	#endregion Schema and binding

	#region InitializeMenu
	/// <summary>
	/// Sets captions, hints and images; each context-menu item (mi) shares its image with the
	/// matching toolbar button (bt).
	/// </summary>
	private void InitializeMenu() {
		miLobView.Caption = ButtonCaptions.pb();
		miLobView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.LobWindow);
		miStartRefresh.Caption = ButtonCaptions.@in();
		miStartRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Start);
		btStartRefresh.Hint = ButtonCaptions.im();
		btStartRefresh.ImageIndex = miStartRefresh.ImageIndex;

		miStopRefresh.Caption = ButtonCaptions.dt();
		miStopRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Stop);
		btStopRefresh.Hint = ButtonCaptions.ds();
		btStopRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Stop);

		miClear.Caption = ButtonCaptions.aff();
		miClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Clear);
		btClear.Hint = ButtonCaptions.afe();
		btClear.ImageIndex = miClear.ImageIndex;

		miObserverMode.Caption = ButtonCaptions.ma();
		btObserverMode.Hint = ButtonCaptions.l9();
		miObserverMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.ShowData);
		btObserverMode.ImageIndex = miObserverMode.ImageIndex;

		miCachedUpdatesMode.Caption = ButtonCaptions.afy();
		miCachedUpdatesMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.CachedUpdates);
		btCachedUpdatesMode.Hint = ButtonCaptions.afx();
		btCachedUpdatesMode.ImageIndex = miCachedUpdatesMode.ImageIndex;

		miApplyChanges.Caption = ButtonCaptions.ag2();
		miApplyChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.ApplyChanges);
		btApplyChanges.ImageIndex = miApplyChanges.ImageIndex;
		btApplyChanges.Hint = ButtonCaptions.ag1();

		miCancelChanges.Caption = ButtonCaptions.afu();
		miCancelChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.CancelChanges);
		btCancelChanges.ImageIndex = miCancelChanges.ImageIndex;
		btCancelChanges.Hint = ButtonCaptions.aft();

		miExportData.Caption = ButtonCaptions.ug();
		miExportData.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Export);
		btExportData.ImageIndex = miExportData.ImageIndex;
		btExportData.Hint = ButtonCaptions.uf();

		miPaginalMode.Caption = ButtonCaptions.ky();
		miAutoSearchMode.Caption = ButtonCaptions.agj();
		miAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Paginal);
		btAutoSearchMode.Hint = ButtonCaptions.agi();
		btAutoSearchMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Paginal);

		miPaginalMode.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Edit);
		btPaginalMode.ImageIndex = miPaginalMode.ImageIndex;
		btPaginalMode.Hint = ButtonCaptions.kx();

		btFirstPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.FirstPage);
		btPrevPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.PrevPage);
		btNextPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.NextPage);
		btLastPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.LastPage);

		btFirstPage.Hint = ButtonCaptions.rz();
		btPrevPage.Hint = ButtonCaptions.kf();
		edPageLength.Hint = ButtonCaptions.kz();
		btNextPage.Hint = ButtonCaptions.m7();
		btLastPage.Hint = ButtonCaptions.pe();

		miGridView.Caption = ButtonCaptions.dk();
		btGridView.Hint = ButtonCaptions.dj();
		miGridView.ImageIndex = btGridView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.GridView32);

		miCardView.Caption = ButtonCaptions.dm();
		btCardView.Hint = ButtonCaptions.dl();
		miCardView.ImageIndex = btCardView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.CardView32);

		miNewRow.Caption = ButtonCaptions.ns();
		miNewRow.Hint = ButtonCaptions.nr();
		miNewRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.AfterInsert);
		miDeleteRow.Caption = ButtonCaptions.yn();
		miDeleteRow.Hint = ButtonCaptions.ym();
		miDeleteRow.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Delete);
		miPrint.Caption = ButtonCaptions.kc();
		miPrint.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(ImageType.Copy);

		contextMenu.CloseUp += new EventHandler(OnContextMenuCloseUp);

		// The second LinkPersistInfo argument starts a new group in the menu.
		contextMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(miNewRow),
			new LinkPersistInfo(miDeleteRow), new LinkPersistInfo(miStartRefresh, true), new LinkPersistInfo(miClear), new LinkPersistInfo(miCachedUpdatesMode, true),
			new LinkPersistInfo(miApplyChanges), new LinkPersistInfo(miCancelChanges), new LinkPersistInfo(miPaginalMode, true), new LinkPersistInfo(miGridView, true),
			new LinkPersistInfo(miCardView), new LinkPersistInfo(miObserverMode, true), new LinkPersistInfo(miAutoSearchMode, true), new LinkPersistInfo(miLobView),
			new LinkPersistInfo(miExportData), new LinkPersistInfo(miPrint, true)});
		barManager.Items.AddRange(new BarItem[]{miLobView, miStartRefresh, miStopRefresh, miClear, miObserverMode, miCachedUpdatesMode, miApplyChanges,
			miCancelChanges, miAutoSearchMode, miExportData, miPaginalMode, miCardView, miNewRow, miDeleteRow});
		// The editor starts with the current page length.
		edPageLength.EditValue = pageLength;
	}
	#endregion InitializeMenu

	#region Layout state
	/// <summary>
	/// The grid view always takes a fresh snapshot; for the card view an earlier snapshot is kept
	/// when one exists. A view with no columns leaves no snapshot, and its filter state is then not
	/// saved.
	/// </summary>
	private void SaveColumnStates(ColumnView view) {
		if(columnStates == null || view == dataGridView) {
			columnStates = new ArrayList();
			foreach(GridColumn column in view.Columns) {
				columnStates.Add(new ColumnLayoutState(column));
			}
			if(columnStates.Count == 0) {
				columnStates = null;
				return;
			}
		}
		filterEnabled = view.ActiveFilterEnabled;
	}

	/// <remarks>
	/// Saves column widths, order, sort info and the focused position.
	/// </remarks>
	private void SaveLayout() {
		ColumnView view = dataGrid.MainView as ColumnView;
		if(view == null) {
			return;
		}
		SaveColumnStates(view);

		GridColumn focusedColumn = view.FocusedColumn;
		focusedColumnName = focusedColumn == null ?
			string.Empty :
			focusedColumn.FieldName;
		if(!view.IsValidRowHandle(focusedRowHandle) ||
			view == dataGridView ||
			view.IsValidRowHandle(expandedRowHandle)) {
			focusedRowHandle = view.FocusedRowHandle;
		}
		if(view == dataGridView && dataGridView.GroupCount > 0) {
			// The parent of the focused row is remembered; if there is none and the focused row
			// itself is expanded, that row is used instead.
			expandedRowHandle = dataGridView.GetParentRowHandle(view.FocusedRowHandle);
			if(!dataGridView.IsValidRowHandle(expandedRowHandle) && dataGridView.GetRowExpanded(focusedRowHandle))
				expandedRowHandle = focusedRowHandle;
		}
	}

	/// <summary>
	/// Reapplies snapshots only when the column count matches, column by column until a field name
	/// differs; the filter state comes back only if every column matched. E.g. saved A,B,C against
	/// new A,X,C restores A only.
	/// </summary>
	private void RestoreColumnStates(ColumnView view) {
		if(columnStates != null) {
			int restoredColumns;
			int columnsCount = view.Columns.Count;
			if(columnsCount == columnStates.Count) {
				for(restoredColumns = 0; restoredColumns < columnsCount; restoredColumns ++) {
					if(!((ColumnLayoutState) columnStates[restoredColumns]).ApplyTo(view.Columns[restoredColumns])) {
						break;
					}
				}
				if(restoredColumns == columnsCount) {
					view.ActiveFilterEnabled = filterEnabled;
				}
			}
		}
	}

	/// <remarks>
	/// Restores the saved layout.
	/// </remarks>
	private void RestoreLayout() {
		ColumnView view = dataGrid.MainView as ColumnView;
		if(view == null) {
			return;
		}

		dataGrid.BeginInit();

		view.ClearSelection();
		view.SelectRow(view.FocusedRowHandle);

		RestoreColumnStates(view);

		dataGrid.EndInit();

		if(focusedRowHandle != InvalidRowHandle) {
			// In the card view the row is focused only when no group row was saved.
			if(view == dataGridView || expandedRowHandle == InvalidRowHandle) {
				view.FocusedRowHandle = focusedRowHandle;
			}
			view.SelectRow(focusedRowHandle);
			view.ClearSelection();
			if(view.Columns != null && view.Columns[focusedColumnName] != null) {
				view.FocusedColumn = view.Columns[focusedColumnName];
			}
			dataGridView.ExpandGroupRow(expandedRowHandle);
		}

		if(focusedRowHandle != -1 && focusedRowHandle < view.RowCount) {
			if(view == dataGridView) {
				dataGridView.MakeRowVisible(focusedRowHandle, true);
			} else if(view == dataCardView) {
				dataCardView.MakeRowVisible(focusedRowHandle, true);
			}
		}
		ClearFocusState();
		ClearColumnStates();
	}

	/// <summary>
	/// The filter flag is always reset, but the snapshots are dropped only when the grid view is
	/// main, so the card view keeps them between loads.
	/// </summary>
	private void ClearColumnStates() {
		filterEnabled = false;
		if(dataGrid.MainView == dataGridView && columnStates != null) {
			columnStates.Clear();
			columnStates = null;
		}
	}

	/// <summary>
	/// Row handles are reset only when the grid view is main; the column name is always cleared.
	/// </summary>
	private void ClearFocusState() {
		focusedColumnName = string.Empty;
		if(dataGrid.MainView == dataGridView) {
			expandedRowHandle = InvalidRowHandle;
			focusedRowHandle = InvalidRowHandle;
		}
	}
	#endregion Layout state

	/// <summary>
	/// Inserting needs a connection, exactly one table and data that is not read-only.
	/// </summary>
	public bool CanInsertRow() {
		return !IsRefreshing && connectionSupport != null && dataSet != null && dataSet.Tables.Count == 1 && !IsReadOnlyData();
	}

	public bool CanDeleteRow() {
		// An empty DataMember means the table list of a multi-table result is bound, where rows
		// cannot be deleted.
		if(connectionSupport == null || dataSet == null || dataSet.Tables.Count == 0 || dataGrid.DataMember == "" || IsRefreshing) {
			return false;
		}
		ColumnView view = dataGrid.FocusedView as ColumnView;
		if(view == null) {
			return false;
		}
		DataRow dataRow = view.GetDataRow(view.FocusedRowHandle);
		return dataRow != null && dataRow.RowState != DataRowState.Deleted && !IsReadOnlyData();
	}

	/// <summary>
	/// Forgets the data, unbinds the grid and reassigns the main view from scratch; the DataSet is
	/// not disposed here.
	/// </summary>
	private void ResetView() {
		dataSet = null;
		BindDataSource();

		SetMainView(true);

		((ColumnView) dataGrid.MainView).Columns.Clear();
	}

	/// <summary>
	/// Asks only when CanApplyChanges is true: Yes saves, No discards, Cancel throws
	/// OperationAbortedException from AskSaveChanges.
	/// </summary>
	public void PromptSaveChanges() {
		if(CanApplyChanges()) {
			DialogResult answer = AskSaveChanges();
			if(answer == DialogResult.Yes) {
				SaveChanges();
			} else if(answer == DialogResult.No) {
				DiscardChanges();
			}
		}
	}

	private DialogResult AskSaveChanges() {
		string text = ButtonCaptions.abw();
		// The data window prefixes the question with its title; a document view uses the
		// executor's moniker when it has one.
		if(isDataWindow) {
			text = ButtonCaptions.abv() + Environment.NewLine + Environment.NewLine + text;
		} else if(sqlExecutor != null && sqlExecutor.Moniker != "" && sqlExecutor.Moniker != null) {
			text = sqlExecutor.Moniker + Environment.NewLine + Environment.NewLine + text;
		}
		DialogResult result = MessageBox.Show(ServiceManager.MainWindow, text, ServiceManager.Messages.DefaultCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		if(result == DialogResult.Cancel) {
			throw new OperationAbortedException();
		}
		return result;
	}

	/// <summary>
	/// Enables each item from the matching Can method before showing the menu. The observer item is
	/// shown only in the data window, and while the main window is disabled the mode, change, LOB
	/// and observer items are hidden.
	/// </summary>
	private void ShowContextMenu(Point showPoint) {
		foreach(BarItemLink itemLink in contextMenu.ItemLinks) {
			if(itemLink.Item == miObserverMode) {
				itemLink.Visible = isDataWindow;
			}
			if(!UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle)) {
				if(itemLink.Item == miCachedUpdatesMode || itemLink.Item == miApplyChanges ||
					itemLink.Item == miCancelChanges || itemLink.Item == miPaginalMode ||
					itemLink.Item == miLobView || itemLink.Item == miObserverMode) {
					itemLink.Visible = false;
				}
			}
		}
		miStartRefresh.Enabled = HasSelectCommand();
		miStopRefresh.Enabled = IsBusy();
		miClear.Enabled = HasRows();
		miApplyChanges.Enabled = CanApplyChanges();
		miCancelChanges.Enabled = CanApplyChanges();
		miExportData.Enabled = HasRowsInView();
		miCardView.Enabled = !IsRefreshing;
		miPrint.Enabled = !IsRefreshing;
		miAutoSearchMode.Enabled = !IsRefreshing && !IsCardViewMode();
		miNewRow.Enabled = CanInsertRow();
		miDeleteRow.Enabled = CanDeleteRow();
		miObserverMode.Visibility = isDataWindow ? BarItemVisibility.Always : BarItemVisibility.Never;
		activePopupMenu = contextMenu;
		contextMenu.ShowPopup(showPoint);
	}

	private void UpdateNavigatorButtons() {
		ColumnView view = dataGrid.FocusedView as ColumnView;
		// In multi-select views with nothing selected, the focused row is selected so that Remove
		// acts on it.
		if(view != null && view.IsMultiSelect && view.SelectedRowsCount == 0 && view.FocusedRowHandle != InvalidRowHandle)
			view.SelectRow(view.FocusedRowHandle);
		dataGrid.EmbeddedNavigator.Buttons.Append.Enabled = CanInsertRow();
		dataGrid.EmbeddedNavigator.Buttons.Remove.Enabled = CanDeleteRow();
	}

	/// <summary>
	/// The data window sets its own toolbar and menu items; a document view asks the command
	/// service to update its command group. Both update the navigator buttons.
	/// </summary>
	private void UpdateCommandState(object sender, EventArgs e) {
		if(IsDisposed || dataGrid == null) {
			return;
		}
		if(isDataWindow) {
			btCancelChanges.Enabled = miCancelChanges.Enabled = CanApplyChanges();
			btApplyChanges.Enabled = miApplyChanges.Enabled = CanApplyChanges();
			btClear.Enabled = miClear.Enabled = HasRows();
			btStartRefresh.Enabled = miStartRefresh.Enabled = HasSelectCommand();
			btStopRefresh.Enabled = miStopRefresh.Enabled = IsBusy();
			btExportData.Enabled = miExportData.Enabled = HasRowsInView();
			btObserverMode.Enabled = miObserverMode.Enabled = !IsRefreshing;
			btCachedUpdatesMode.Enabled = miCachedUpdatesMode.Enabled = !IsRefreshing;
			btAutoSearchMode.Enabled = miAutoSearchMode.Enabled = !IsRefreshing && !IsCardViewMode();
			btGridView.Enabled = miGridView.Enabled = !IsRefreshing;
			btCardView.Enabled = miCardView.Enabled = !IsRefreshing;
			miNewRow.Enabled = CanInsertRow();
			miDeleteRow.Enabled = CanDeleteRow();
			UpdatePagingButtons();
		} else {
			ServiceManager.Commands.UpdateCommandGroup(ConfigRes.GroupDataView);
		}
		UpdateNavigatorButtons();
	}

	private void UpdatePagingButtons() {
		// The paginal toggle is off and shown unchecked while busy or with several tables; the
		// page-length editor follows the toggle's checked state.
		btPaginalMode.Enabled = miPaginalMode.Enabled = !IsRefreshing && !HasMultipleTables();
		if(btPaginalMode.Enabled) {
			btPaginalMode.Checked = miPaginalMode.Checked = paginalMode;
		} else {
			btPaginalMode.Checked = miPaginalMode.Checked = false;
		}
		btFirstPage.Enabled = CanFirstPage();
		btPrevPage.Enabled = CanPreviousPage();
		edPageLength.Enabled = btPaginalMode.Checked;
		btNextPage.Enabled = CanNextPage();
		btLastPage.Enabled = CanLastPage();
	}

	/// <summary>
	/// waitTimer ends a fetch 100 ms after the last message pump; observerTimer delays loading the
	/// selected table after a selection change; lobTimer delays LOB view updates after focus or
	/// value changes.
	/// </summary>
	private void InitializeTimers() {
		waitTimer = new Timer();
		waitTimer.Interval = 100;
		waitTimer.Tick += new EventHandler(OnWaitTimerTick);

		observerTimer = new Timer();
		observerTimer.Interval = 1001;
		observerTimer.Tick += new EventHandler(OnObserverTimerTick);

		lobTimer = new Timer();
		lobTimer.Interval = 200;
		lobTimer.Tick += new EventHandler(OnLobTimerTick);
	}

	private void OnNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e) {
		// Marked handled so the grid does not run its own action for the button.
		e.Handled = true;
		ColumnView view = dataGrid.FocusedView as ColumnView;
		if(view == null) {
			return;
		}
		if(e.Button == dataGrid.EmbeddedNavigator.Buttons.Remove) {
			IntPtr oldFocus = UnsafeNativeMethods.GetFocus();
			DataRow dataRow = null;
			// A row is looked at only when exactly one is selected.
			if(view.SelectedRowsCount == 1) {
				dataRow = view.GetDataRow(view.FocusedRowHandle);
			}
			// A new row not yet added to its table is cancelled without asking, cached mode
			// deletes without asking because the change can still be discarded, otherwise the user
			// must confirm.
			if(IsCachedUpdatesEnabled() || (dataRow != null && dataRow.RowState == DataRowState.Detached) || ServiceManager.Messages.AskQuestion(null, ButtonCaptions.agp())) {
				try {
					if(dataRow != null && dataRow.RowState == DataRowState.Detached) {
						dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
						view.MoveLastVisible();
					} else if(view.SelectedRowsCount > 0) {
						// After deleting the selection, CancelEdit leaves no row in edit state.
						view.DeleteSelectedRows();
						dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
					} else {
						view.DeleteRow(view.FocusedRowHandle);
					}
				} catch(DBConcurrencyException) {
					ServiceManager.Messages.ShowError(null, ButtonCaptions.yu());
				} catch(InvalidOperationException exception) {
					// An InvalidOperationException whose message mentions SelectCommand gets its
					// own message; any other one is rethrown.
					if(exception.Message.IndexOf("SelectCommand") != -1) {
						ServiceManager.Messages.ShowError(null, ButtonCaptions.yt());
					} else {
						throw;
					}
				} catch(Exception exception) {
					ServiceManager.Messages.ShowError(this, exception);
				}
			}
			// Focus goes back to the window that had it before the confirmation.
			UnsafeNativeMethods.SetFocus(oldFocus);
		} else {
			e.Button.DoClick();
		}
		view.ClearSelection();
		UpdateCommandState(this, null);
	}

	#region Drag methods
	protected override void OnDragEnter(DragEventArgs e) {
		// Drags carrying metadata objects show a copy cursor on entry; OnDragOver then narrows
		// this to tables.
		if(e.Data.GetDataPresent(ConfigRes.MetaDataObjectFormat)) {
			e.Effect = DragDropEffects.Copy;
		} else {
			e.Effect = DragDropEffects.None;
		}
	}

	protected override void OnDragOver(DragEventArgs e) {
		// Only the data window accepts a dropped table, and only while idle.
		if(ServiceManager.DataView != null
			&& isDataWindow && !IsRefreshing
			&& e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat)) {
			e.Effect = DragDropEffects.Copy;
		} else {
			e.Effect = DragDropEffects.None;
		}
	}

	protected override void OnDragDrop(DragEventArgs e) {
		if(ServiceManager.DataView != null
			&& isDataWindow && !IsRefreshing) {
			IDbTable table = e.Data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
			if(table != null && table.ObjectType != "Cluster") {
				// Clearing the Tag makes UpdateTable reload even when the dropped table is already
				// shown; cluster objects are not loaded.
				dataGrid.Tag = null;
				UpdateTable(table);
				return;
			}
		}
		base.OnDragDrop(e);
	}
	#endregion Drag methods

	protected override void OnSizeChanged(EventArgs e) {
		base.OnSizeChanged(e);
		// Keeps the grid filling the client area with a margin of Location.X; e.g. location (1,0),
		// client 300x200 and grid 150x127 give height 199 and width 298. Small differences up to
		// that margin are left alone.
		if(Math.Abs(dataGrid.Height - (ClientSize.Height - dataGrid.Location.Y)) > dataGrid.Location.X) {
			dataGrid.Height = ClientSize.Height - dataGrid.Location.Y - dataGrid.Location.X;
		}
		if(Math.Abs(dataGrid.Width - ClientSize.Width) > dataGrid.Location.X) {
			dataGrid.Width = ClientSize.Width - dataGrid.Location.X * 2;
		}
	}

	/// <summary>
	/// Loads all rows of table. Returns during construction or when the table is already shown and
	/// no reload is forced, and stores it in pendingTable while the control is off screen;
	/// otherwise switches connection if needed and runs the SELECT from the first page.
	/// </summary>
	private void UpdateTable(IDbTable table) {
		if(initializing) {
			return;
		}
		if(dataGrid.Tag == table && !forceTableReload)
			return;
		if(!IsOnScreen) {
			pendingTable = table;
			return;
		}
		string queryForClient = string.Format(ConfigRes.SelectAllFrom, table.FullName);
		if(ConnectionSupport != table.ConnectionSupport) {
			ConnectionSupport = table.ConnectionSupport;
		}
		dataGrid.Tag = table;
		tableFullName = table.FullName;
		forceTableReload = false;
		UpdateCaption();

		dataGrid.CurrentPageOffset = 0;
		RefreshWithSql(queryForClient);
	}

	#region InitializeComponent
	/// <summary>
	/// Creates the bar manager, toolbar, menu and toolbar items, page-length editor, grid and its
	/// grid and card views inside BeginInit/EndInit. Menu items (mi) get Id -1 and are added to the
	/// bar manager in InitializeMenu; toolbar items (bt) share the same click handlers. The
	/// page-length combo offers 10, 100 and 1000, and typed values are checked in
	/// OnPageLengthValidating.
	/// </summary>
	private void InitializeComponent() {
		components = new System.ComponentModel.Container();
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
		btCachedUpdatesMode = new BarCheckItem();
		btAutoSearchMode = new BarCheckItem();
		btApplyChanges = new BarButtonItem();
		btCancelChanges = new BarButtonItem();
		btExportData = new BarButtonItem();
		btPaginalMode = new BarCheckItem();
		btFirstPage = new BarButtonItem();
		btPrevPage = new BarButtonItem();
		edPageLength = new BarEditItem();
		pageLengthComboBox = new RepositoryItemComboBox();
		btNextPage = new BarButtonItem();
		btLastPage = new BarButtonItem();
		btObserverMode = new BarCheckItem();
		miObserverMode = new BarCheckItem();
		btGridView = new BarButtonItem();
		miGridView = new BarButtonItem();
		btCardView = new BarButtonItem();
		miCardView = new BarButtonItem();
		miNewRow = new BarButtonItem();
		miDeleteRow = new BarButtonItem();
		miPrint = new BarButtonItem();
		barManager = new BarManager();
		toolBar = new Bar();
		barController = new BarAndDockingController(components);
		barDockControlTop = new BarDockControl();
		barDockControlBottom = new BarDockControl();
		barDockControlLeft = new BarDockControl();
		barDockControlRight = new BarDockControl();
		dataGrid = new PrintableGridControl();
		dataGridView = new PagedGridView();
		dataCardView = new PagedCardView();
		((ISupportInitialize) barManager).BeginInit();
		((ISupportInitialize) barController).BeginInit();
		((ISupportInitialize) dataGrid).BeginInit();
		((ISupportInitialize) dataGridView).BeginInit();
		((ISupportInitialize) dataCardView).BeginInit();
		SuspendLayout();

		miLobView.Id = -1;
		miLobView.Name = "miLobView";
		miLobView.ItemClick += new ItemClickEventHandler(OnLobViewClick);

		miStartRefresh.Id = -1;
		miStartRefresh.Name = "miStartRefresh";
		miStartRefresh.ItemClick += new ItemClickEventHandler(OnStartRefreshClick);

		miStopRefresh.Id = -1;
		miStopRefresh.Name = "miStopRefresh";
		miStopRefresh.ItemClick += new ItemClickEventHandler(OnStopRefreshClick);

		miClear.Id = -1;
		miClear.Name = "miClear";
		miClear.ItemClick += new ItemClickEventHandler(OnClearClick);

		miCachedUpdatesMode.Id = -1;
		miCachedUpdatesMode.Name = "miCachedUpdatesMode";
		miCachedUpdatesMode.ItemClick += new ItemClickEventHandler(OnCachedUpdatesClick);

		miApplyChanges.Id = -1;
		miApplyChanges.Name = "miApplyChanges";
		miApplyChanges.ItemClick += new ItemClickEventHandler(OnApplyChangesClick);

		miCancelChanges.Id = -1;
		miCancelChanges.Name = "miCancelChanges";
		miCancelChanges.ItemClick += new ItemClickEventHandler(OnCancelChangesClick);

		miExportData.Id = -1;
		miExportData.Name = "miExportData";
		miExportData.ItemClick += new ItemClickEventHandler(OnExportClick);

		miPaginalMode.Id = -1;
		miPaginalMode.Name = "miPaginalMode";
		miPaginalMode.ItemClick += new ItemClickEventHandler(OnPaginalModeClick);

		miAutoSearchMode.Id = -1;
		miAutoSearchMode.Name = ConfigRes.CmdAutoSearchMode;
		miAutoSearchMode.ItemClick += new ItemClickEventHandler(OnAutoSearchClick);

		btStartRefresh.Id = 0;
		btStartRefresh.Name = "btStartRefresh";
		btStartRefresh.ItemClick += new ItemClickEventHandler(OnStartRefreshClick);

		btStopRefresh.Id = 1;
		btStopRefresh.Name = "btStopRefresh";
		btStopRefresh.ItemClick += new ItemClickEventHandler(OnStopRefreshClick);

		btClear.Id = 2;
		btClear.Name = "btClear";
		btClear.ItemClick += new ItemClickEventHandler(OnClearClick);

		btCachedUpdatesMode.Id = 3;
		btCachedUpdatesMode.Name = "btCachedUpdatesMode";
		btCachedUpdatesMode.ItemClick += new ItemClickEventHandler(OnCachedUpdatesClick);

		btApplyChanges.Id = 4;
		btApplyChanges.Name = "btApplyChanges";
		btApplyChanges.ItemClick += new ItemClickEventHandler(OnApplyChangesClick);

		btCancelChanges.Id = 5;
		btCancelChanges.Name = "btCancelChanges";
		btCancelChanges.ItemClick += new ItemClickEventHandler(OnCancelChangesClick);

		btExportData.Id = 6;
		btExportData.Name = "btExportData";
		btExportData.ItemClick += new ItemClickEventHandler(OnExportClick);

		btPaginalMode.Id = 7;
		btPaginalMode.Name = "btPaginalMode";
		btPaginalMode.ItemClick += new ItemClickEventHandler(OnPaginalModeClick);

		btFirstPage.Id = 8;
		btFirstPage.Name = "btFirstPage";
		btFirstPage.ItemClick += new ItemClickEventHandler(OnFirstPageClick);

		btPrevPage.Id = 9;
		btPrevPage.Name = "btPrevPage";
		btPrevPage.ItemClick += new ItemClickEventHandler(OnPrevPageClick);

		edPageLength.Id = 10;
		edPageLength.Name = "edPageLength";
		edPageLength.Edit = pageLengthComboBox;

		pageLengthComboBox.AutoComplete = false;
		pageLengthComboBox.AllowFocused = true;
		pageLengthComboBox.Items.Add("10");
		pageLengthComboBox.Items.Add("100");
		pageLengthComboBox.Items.Add("1000");
		pageLengthComboBox.AllowNullInput = DefaultBoolean.False;
		pageLengthComboBox.Validating += new CancelEventHandler(OnPageLengthValidating);

		btNextPage.Id = 11;
		btNextPage.Name = "btNextPage";
		btNextPage.ItemClick += new ItemClickEventHandler(OnNextPageClick);

		btLastPage.Id = 12;
		btLastPage.Name = "btLastPage";
		btLastPage.ItemClick += new ItemClickEventHandler(OnLastPageClick);

		miObserverMode.Id = -1;
		miObserverMode.Name = "ObserverMode";
		miObserverMode.ItemClick += new ItemClickEventHandler(OnObserverModeClick);

		btObserverMode.Id = 13;
		btObserverMode.Name = "btObserverMode";
		btObserverMode.ItemClick += new ItemClickEventHandler(OnObserverModeClick);

		btAutoSearchMode.Id = 14;
		btAutoSearchMode.Name = "btAutoSearchMode";
		btAutoSearchMode.ItemClick += new ItemClickEventHandler(OnAutoSearchClick);

		miGridView.ButtonStyle = BarButtonStyle.Check;
		miGridView.GroupIndex = 2;
		miGridView.Id = -1;
		miGridView.Name = "GridView";
		miGridView.ItemClick += new ItemClickEventHandler(OnGridViewClick);

		btGridView.ButtonStyle = BarButtonStyle.Check;
		btGridView.GroupIndex = 1;
		btGridView.Id = 13;
		btGridView.Name = "btGridView";
		btGridView.ItemClick += new ItemClickEventHandler(OnGridViewClick);

		miCardView.ButtonStyle = BarButtonStyle.Check;
		miCardView.GroupIndex = 2;
		miCardView.Id = -1;
		miCardView.Name = "CardView";
		miCardView.ItemClick += new ItemClickEventHandler(OnCardViewClick);

		btCardView.ButtonStyle = BarButtonStyle.Check;
		btCardView.GroupIndex = 1;
		btCardView.Id = 13;
		btCardView.Name = "btCardView";
		btCardView.ItemClick += new ItemClickEventHandler(OnCardViewClick);

		miNewRow.Id = -1;
		miNewRow.Name = "NewRow";
		miNewRow.ItemClick += new ItemClickEventHandler(OnNewRowClick);
		miNewRow.Id = -1;
		miNewRow.Name = "NewRow";
		miDeleteRow.ItemClick += new ItemClickEventHandler(OnDeleteRowClick);

		miPrint.Id = -1;
		miPrint.Name = "Print";
		miPrint.ItemClick += new ItemClickEventHandler(OnPrintClick);

		barManager.AllowCustomization = false;
		barManager.AllowShowToolbarsPopup = false;
		barManager.AllowQuickCustomization = false;
		barManager.Bars.AddRange(new Bar[] {toolBar});
		barManager.Controller = barController;
		barManager.DockControls.Add(barDockControlTop);
		barManager.DockControls.Add(barDockControlBottom);
		barManager.DockControls.Add(barDockControlLeft);
		barManager.DockControls.Add(barDockControlRight);
		barManager.Form = this;
		barManager.Items.AddRange(new BarItem[] {
			btCachedUpdatesMode, btApplyChanges, btCancelChanges, btStartRefresh, btStopRefresh, btClear,
			btExportData, btPaginalMode, btFirstPage, btPrevPage, edPageLength, btNextPage,
			btLastPage, btObserverMode, btGridView, btCardView, btAutoSearchMode});
		barManager.MaxItemId = 12;
		barManager.MenuAnimationType = AnimationType.System;
		barManager.ItemClick += new ItemClickEventHandler(OnBarItemClick);

		toolBar.BarName = "Tool Bar";
		toolBar.CanDockStyle = BarCanDockStyle.Top;
		toolBar.DockCol = 0;
		toolBar.DockRow = 0;
		toolBar.DockStyle = BarDockStyle.Top;
		toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(btStartRefresh),
			new LinkPersistInfo(btStopRefresh),
			new LinkPersistInfo(btClear),
			new LinkPersistInfo(btCachedUpdatesMode, true),
			new LinkPersistInfo(btApplyChanges),
			new LinkPersistInfo(btCancelChanges),
			new LinkPersistInfo(btPaginalMode, true),
			new LinkPersistInfo(btFirstPage),
			new LinkPersistInfo(btPrevPage),
			new LinkPersistInfo(edPageLength),
			new LinkPersistInfo(btNextPage),
			new LinkPersistInfo(btLastPage),
			new LinkPersistInfo(btGridView, true),
			new LinkPersistInfo(btCardView),
			new LinkPersistInfo(btObserverMode, true),
			new LinkPersistInfo(btAutoSearchMode, true),
			new LinkPersistInfo(btExportData)});
		toolBar.OptionsBar.AllowQuickCustomization = false;
		toolBar.OptionsBar.DisableClose = true;
		toolBar.OptionsBar.DisableCustomization = true;
		toolBar.OptionsBar.DrawDragBorder = false;
		toolBar.OptionsBar.UseWholeRow = true;

		barController.PaintStyleName = "Office2003";
		barController.PropertiesBar.AllowLinkLighting = false;
		barController.PropertiesBar.ScaleIcons = false;

		dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		dataGrid.Location = new Point(1, 0);
		dataGrid.Name = "dataGrid";
		dataGrid.Size = new Size(150, 127);
		dataGrid.TabIndex = 4;
		dataGrid.UseEmbeddedNavigator = true;
		dataGrid.LookAndFeel.Style = LookAndFeelStyle.Style3D;
		dataGrid.LookAndFeel.UseDefaultLookAndFeel = false;
		dataGrid.MouseUp += new MouseEventHandler(OnGridMouseUp);
		dataGrid.KeyDown += new KeyEventHandler(OnGridKeyDown);
		dataGrid.KeyUp += new KeyEventHandler(OnGridKeyUp);
		dataGrid.ViewRegistered += new ViewOperationEventHandler(OnViewRegistered);
		dataGrid.ViewRemoved += new ViewOperationEventHandler(OnViewRemoved);
		dataGrid.VisibleChanged += new EventHandler(OnGridVisibleChanged);

		dataGridView.GridControl = dataGrid;
		dataGridView.Name = "dataGridView";
		dataGridView.CellValueChanged += new CellValueChangedEventHandler(OnCellValueChanged);

		dataCardView.GridControl = dataGrid;
		dataCardView.Name = "dataCardView";
		dataCardView.CellValueChanged += new CellValueChangedEventHandler(OnCellValueChanged);

		AllowDrop = true;
		BackColor = SystemColors.ControlDark;
		Controls.AddRange(new Control[] {
			dataGrid,
			barDockControlLeft,
			barDockControlRight,
			barDockControlBottom,
			barDockControlTop});
		Name = "DataViewControl";
		((ISupportInitialize) barManager).EndInit();
		((ISupportInitialize) barController).EndInit();
		((ISupportInitialize) dataGrid).EndInit();
		((ISupportInitialize) dataGridView).EndInit();
		((ISupportInitialize) dataCardView).EndInit();
		ResumeLayout(false);
	}
	#endregion InitializeComponent

	private void LocalizeComponent() {
		miCardView.Description = ToolDescriptions.a3();
		miPrint.Description = ToolDescriptions.a2();
		toolBar.Text = ToolDescriptions.a1();
	}

	/// <summary>
	/// True when a view is focused and its focused row handle is not negative.
	/// </summary>
	public bool HasFocusedRow() {
		ColumnView view = dataGrid.FocusedView as ColumnView;
		return view != null && view.FocusedRowHandle >= 0;
	}

	public void ClearCellValue() {
		ColumnView view = dataGrid.FocusedView as ColumnView;
		if(view != null) {
			// Sets the focused cell to DBNull and refreshes the navigator so that EndEdit and
			// CancelEdit reflect the change.
			view.SetRowCellValue(view.FocusedRowHandle, view.FocusedColumn, DBNull.Value);
			dataGrid.EmbeddedNavigator.Buttons.UpdateButtonsState();
		}
	}

	/// <summary>
	/// With a null sender the stored setting is applied as is; otherwise it is flipped and stored.
	/// Turning it on subscribes to the hierarchy selection and loads the current selection at once;
	/// turning it off stops the timer and unsubscribes.
	/// </summary>
	public void ToggleObserverMode(object sender) {
		bool observerMode = (bool) ServiceManager.Options.GetValue("ObserverMode");
		if(sender != null) {
			observerMode = !observerMode;
			ServiceManager.Options.SetValue("ObserverMode", observerMode);
		}
		miObserverMode.Checked = observerMode;
		btObserverMode.Checked = observerMode;
		if(observerMode) {
			if(selectionChangedHandler == null) {
				selectionChangedHandler = new EventHandler(OnHierarchySelectionChanged);
			}
			ServiceManager.Explorer.HierarchyWindow.SelectionChanged += selectionChangedHandler;
			OnObserverTimerTick(observerTimer, null);
		} else {
			observerTimer.Enabled = false;
			ServiceManager.Explorer.HierarchyWindow.SelectionChanged -= selectionChangedHandler;
		}
	}

	private void SelectAllCommand(ICommand command, ref CommandStatus status) {
		SelectAllRows();
		status = CommandStatus.Handled;
	}

	/// <summary>
	/// The command is always visible and enabled when the grid can select all.
	/// </summary>
	private void UpdateSelectAllState(ICommand command, ref CommandStatus status) {
		command.Visible = true;
		command.Enabled = CanSelectAll();
		status = CommandStatus.Handled;
	}

	private void OnRowChanged(object sender, DataRowChangeEventArgs e) {
		// Ignored while loading or fetching and for Commit actions raised by AcceptChanges.
		if(IsRefreshing || e.Action == DataRowAction.Commit) {
			return;
		}
		// Only cached mode marks changes; in direct mode the flag stays false.
		hasChanges = cachedUpdates;
		if(hasChanges) {
			UpdateCommandState(this, null);
		}
	}

	private void OnRowDeleted(object sender, DataRowChangeEventArgs e) {
		if(IsRefreshing || e.Action == DataRowAction.Commit) {
			return;
		}
		hasChanges = cachedUpdates;
		if(hasChanges) {
			UpdateCommandState(this, null);
		}
	}

	#region Fetch progress
	/// <summary>
	/// Pumps pending messages during a fetch. The navigator is disabled, the grid's mouse capture
	/// is released, and WinUtils.DoEvents runs with FilterMessage; when it returns true the refresh
	/// is cancelled. processingMessages makes scroll changes wait in pendingScrollValue.
	/// </summary>
	private void ProcessMessages() {
		processingMessages = true;
		try {
			if(dataGrid.EmbeddedNavigator != null) {
				dataGrid.EmbeddedNavigator.Enabled = false;
			}
			if(UnsafeNativeMethods.GetCapture() == dataGrid.Handle) {
				UnsafeNativeMethods.ReleaseCapture();
			}
			if(WinUtils.DoEvents(new UnsafeNativeMethods.WndProc(FilterMessage))) {
				CancelRefresh();
			}
		} finally {
			if(dataGrid.EmbeddedNavigator != null) {
				dataGrid.EmbeddedNavigator.Enabled = true;
			}
			processingMessages = false;
		}
	}

	private int FilterMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) {
		// Returns 1 for messages to other windows, for paint, erase, focus and user-range
		// messages, and 0 for the grid's remaining messages, such as its input.
		if(hWnd != dataGrid.Handle || msg == WM_PAINT || msg == WM_ERASEBKGND || msg == WM_SETFOCUS || msg == WM_KILLFOCUS || msg >= WM_USER) {
			return 1;
		}
		return 0;
	}

	private void OnVerticalScrollValueChanged(object sender, EventArgs e) {
		// Only the latest position is kept; EndFetch applies it after the fetch.
		if(processingMessages) {
			pendingScrollValue = verticalScrollBar.Value;
		}
	}

	/// <summary>
	/// Marks the fetch, starts timing and the wait timer, blocks the horizontal bar and pumps
	/// messages once.
	/// </summary>
	private void BeginFetch() {
		fetching = true;
		fetchSeconds = 0;
		fetchStart = MiscUtils.StartTiming();
		UpdateCommandState(this, null);
		waitTimer.Enabled = true;
		horizontalScrollBar.Blocked = true;
		ProcessMessages();
	}

	private void EndFetch() {
		fetching = false;
		fetchSeconds = 0;
		waitTimer.Enabled = false;
		if(verticalScrollBar != null) {
			// Loops because setting Value can record a new pending position; the loop ends once
			// none is left.
			while(pendingScrollValue >= 0) {
				int value = pendingScrollValue;
				pendingScrollValue = -1;
				verticalScrollBar.Value = value;
			}
		}
		dataGrid.Cursor = Cursors.Arrow;
		horizontalScrollBar.Blocked = false;
		UpdateCommandState(this, null);
	}

	/// <summary>
	/// The first row starts the fetch. Time since the previous call is added up; after one second
	/// the cursor turns to AppStarting, and each time the total crosses a tenth of a second
	/// messages are pumped and the wait timer restarted. E.g. 0.14 to 0.16 s rounds 1 to 2 and
	/// pumps.
	/// </summary>
	private void OnRowFetched(object sender, EventArgs e) {
		if(!fetching) {
			BeginFetch();
		}
		double previousSeconds = fetchSeconds;
		fetchSeconds += MiscUtils.FinishTiming(fetchStart);

		if(previousSeconds < 1 && fetchSeconds >= 1) {
			dataGrid.Cursor = Cursors.AppStarting;
		}
		if(Math.Round(previousSeconds * 10) != Math.Round(fetchSeconds * 10)) {
			waitTimer.Enabled = false;
			waitTimer.Enabled = true;
			ProcessMessages();
		}
		// Restarted last, so each call adds the time from the end of the previous one.
		fetchStart = MiscUtils.StartTiming();
	}

	private void OnFetchFinished(object sender, EventArgs e) {
		// All rows are read: the fetch connection is unlocked, and outside paginal mode there is
		// no further page.
		ReleaseFetchConnection(dataSet);
		if(!paginalMode) {
			lastPageReached = true;
		}
	}

	/// <summary>
	/// Fires 100 ms after the last pump. fetching is cleared, but EndFetch waits while anything
	/// else is busy; the timer stays enabled and tries again on its next tick.
	/// </summary>
	private void OnWaitTimerTick(object sender, EventArgs e) {
		fetching = false;
		if(!IsRefreshing) {
			EndFetch();
		}
	}
	#endregion Fetch progress

	#region Mouse and key events
	/// <summary>
	/// A right click opens the context menu when the grid allows it. Otherwise, after an edit, a
	/// click on an empty grid area or outside the cards commits the current row.
	/// </summary>
	private void OnGridMouseUp(object sender, MouseEventArgs e) {
		if(e.Button == MouseButtons.Right) {
			if(dataGrid.CanShowMenu) {
				ShowContextMenu(Cursor.Position);
			}
		} else {
			BaseHitInfo hitInfo = dataGrid.FocusedView.CalcHitInfo(dataGrid.PointToClient(Cursor.Position));
			if(cellValueChanged && hitInfo != null) {
				if(hitInfo is GridHitInfo && ((GridHitInfo) hitInfo).HitTest == GridHitTest.EmptyRow) {
					dataGridView.UpdateCurrentRow();
				} else if(hitInfo is CardHitInfo && ((CardHitInfo) hitInfo).HitTest == CardHitTest.None) {
					dataCardView.UpdateCurrentRow();
				}
			}
		}
	}

	private void OnGridKeyDown(object sender, KeyEventArgs e) {
		switch(e.KeyCode) {
			case Keys.Insert:
			// Insert adds a row, Ctrl+Insert copies and Shift+Insert pastes; CanPaste is always
			// false, so paste does nothing.
			if(!e.Control && !e.Alt && !e.Shift && CanInsertRow()) {
				ClickNavigatorButton(NavigatorButtonType.Append);
			} else if(e.Control && !e.Alt && CanCopy) {
				Copy();
			} else if(e.Shift && !e.Alt && CanPaste) {
				Paste();
			}
			break;
			case Keys.Delete:
			// Ctrl+Delete removes rows through the navigator; Ctrl+Shift+Delete clears all data.
			if(e.Control && !e.Alt && !e.Shift && CanDeleteRow()) {
				ClickNavigatorButton(NavigatorButtonType.Remove);
			}
			if(e.Control && !e.Alt && e.Shift && HasRows()) {
				ClearData();
			}
			break;
			case Keys.D0: case Keys.NumPad0:
			// Ctrl+0 sets the focused cell to null.
			if(e.Control && !e.Alt && !e.Shift) {
				ClearCellValue();
			}
			break;
		}
	}

	private void OnGridKeyUp(object sender, KeyEventArgs e) {
		int popUpPos;
		ColumnView columnView;
		switch(e.KeyCode) {
			// The menu key opens the menu at the top of the grid at VisibleIndex times
			// VisibleWidth of the focused column; e.g. index 3 and width 80 give x = 240.
			case Keys.Apps:
			popUpPos = 0;
			columnView = (ColumnView) dataGrid.FocusedView;
			if(columnView.FocusedColumn != null) {
				popUpPos = columnView.FocusedColumn.VisibleIndex;
				if(popUpPos < 0) {
					popUpPos = 0;
				}
				popUpPos *= columnView.FocusedColumn.VisibleWidth;
			}
			ShowContextMenu(dataGrid.PointToScreen(new Point(popUpPos, 0)));
			break;
		}
	}
	#endregion Mouse and key events

	private void OnContextMenuCloseUp(object sender, EventArgs e) {
		// Once the menu closes, command states are recomputed, since menu actions may have changed
		// them.
		ServiceManager.CommandBars.OnCommandStateChanged(null);
	}

	#region MenuItems Events
	private void OnLobViewClick(object sender, ItemClickEventArgs e) {
		lobWindow.Activate();
	}

	private void OnStartRefreshClick(object sender, ItemClickEventArgs e) {
		Refresh();
	}

	private void OnStopRefreshClick(object sender, ItemClickEventArgs e) {
		CancelRefresh();
	}

	private void OnClearClick(object sender, ItemClickEventArgs e) {
		ClearData();
	}

	private void OnCancelChangesClick(object sender, ItemClickEventArgs e) {
		DiscardChanges();
	}

	private void OnApplyChangesClick(object sender, ItemClickEventArgs e) {
		SaveChanges();
	}

	private void OnCachedUpdatesClick(object sender, ItemClickEventArgs e) {
		ToggleCachedUpdates();
	}

	private void OnExportClick(object sender, ItemClickEventArgs e) {
		ExportData();
	}

	private void OnPaginalModeClick(object sender, ItemClickEventArgs e) {
		// Toggling goes through the PaginalMode setter, which reloads the data.
		PaginalMode = !PaginalMode;
	}

	private void OnAutoSearchClick(object sender, ItemClickEventArgs e) {
		SetAutoSearchMode(!IsAutoSearchEnabled());
		UpdateCommandState(this, EventArgs.Empty);
	}

	private void OnFirstPageClick(object sender, ItemClickEventArgs e) {
		FirstPage();
	}

	private void OnPrevPageClick(object sender, ItemClickEventArgs e) {
		PreviousPage();
	}

	private void OnNextPageClick(object sender, ItemClickEventArgs e) {
		NextPage();
	}

	private void OnLastPageClick(object sender, ItemClickEventArgs e) {
		// Only refreshes the paging buttons.
		RefreshPagingItems();
	}

	private void OnObserverModeClick(object sender, ItemClickEventArgs e) {
		// The item passes itself as sender, so ToggleObserverMode flips the stored setting.
		ToggleObserverMode(sender);
	}

	private void OnGridViewClick(object sender, ItemClickEventArgs e) {
		if(cardViewMode) {
			SetCardViewMode(false);
		}
	}

	private void OnCardViewClick(object sender, ItemClickEventArgs e) {
		if(!cardViewMode) {
			SetCardViewMode(true);
		}
	}

	private void OnPrintClick(object sender, ItemClickEventArgs e) {
		dataGrid.ShowPrintPreview();
	}

	private void OnNewRowClick(object sender, ItemClickEventArgs e) {
		ClickNavigatorButton(NavigatorButtonType.Append);
	}

	private void OnDeleteRowClick(object sender, ItemClickEventArgs e) {
		ClickNavigatorButton(NavigatorButtonType.Remove);
	}

	private void OnBarItemClick(object sender, ItemClickEventArgs e) {
		// Any bar item click refreshes all command states.
		UpdateCommandState(this, null);
	}
	#endregion MenuItems Events

	#region Observer mode
	/// <summary>
	/// Forces a reload of the selection. On screen the timer restarts, so quick selection changes
	/// load only the last table; off screen the tick runs at once and UpdateTable stores the table
	/// as pending.
	/// </summary>
	private void OnHierarchySelectionChanged(object sender, EventArgs e) {
		if((bool) ServiceManager.Options.GetValue("ObserverMode") && Visible && CanFocus) {
			forceTableReload = true;
			if(IsOnScreen) {
				observerTimer.Enabled = false;
				observerTimer.Enabled = true;
			} else {
				OnObserverTimerTick(observerTimer, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Loads the first selected node when it is a table other than a cluster; nothing happens while
	/// busy.
	/// </summary>
	private void OnObserverTimerTick(object sender, EventArgs e) {
		observerTimer.Enabled = false;
		if(!IsRefreshing) {
			INode selectedNode = null;
			if(ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Length > 0) {
				selectedNode = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
			}
			if(selectedNode != null && selectedNode.NodeObject is IDbTable && ((IDbTable) selectedNode.NodeObject).ObjectType != "Cluster") {
				UpdateTable((IDbTable) selectedNode.NodeObject);
			}
		}
	}

	/// <summary>
	/// In the data window with observer mode on, becoming visible loads the selected table.
	/// </summary>
	private void OnGridVisibleChanged(object sender, EventArgs e) {
		if(isDataWindow && dataGrid.Visible && CanFocus && (bool) ServiceManager.Options.GetValue("ObserverMode")) {
			OnObserverTimerTick(observerTimer, null);
		}
	}
	#endregion Observer mode

	#region Page length editor
	private void OnPageLengthValidating(object sender, CancelEventArgs e) {
		// A rejected value cancels validation, keeping focus in the editor, and shows an error.
		e.Cancel = !TrySetPageLength((sender as BaseEdit).Text);
		if(e.Cancel) {
			ServiceManager.Messages.ShowError(sender as Control, ButtonCaptions.abx());
		}
	}

	private void OnPageLengthKeyDown(object sender, KeyEventArgs e) {
		// Enter copies the typed value to the item, applies it and returns focus to the grid.
		if(e.KeyCode == Keys.Return) {
			edPageLength.EditValue = ((ComboBoxEdit) sender).EditValue;
			TrySetPageLength(edPageLength.EditValue);
			dataGrid.Focus();
		}
	}
	#endregion Page length editor

	#region LOB view
	private void OnLobTimerTick(object sender, EventArgs e) {
		// Stopped first, so each scheduled update runs once.
		lobTimer.Stop();
		if(!IsDisposed) {
			UpdateLobView();
		}
	}

	/// <summary>
	/// Shows the focused cell in the LOB window. A column with a LOB editor passes its
	/// DefaultLobData and raw value; string and byte[] columns pass the value as is; provider types
	/// found by LoadConverters are converted first, with DBNull kept and null turned into DBNull.
	/// Without data, o and r are called on the editor control.
	/// </summary>
	public void UpdateLobView() {
		if(!lobWindow.Visible || dataSet == null) {
			return;
		}
		if(dataGrid == null || !dataGrid.IsHandleCreated) {
			return;
		}
		ColumnView view = dataGrid.FocusedView as ColumnView;
		if(view == null) {
			return;
		}
		GridColumn focusedColumn = view.FocusedColumn;
		if(focusedColumn == null) {
			return;
		}
		object data = null;
		ILobData lobData = null;
		if(focusedColumn.ColumnEdit is RepositoryItemBaseLobEdit) {
			lobData = ((RepositoryItemBaseLobEdit) focusedColumn.ColumnEdit).DefaultLobData as ILobData;
			data = view.FocusedValue;
		} else {
			Type lobType = null;
			Type type = focusedColumn.ColumnType;
			TypeConverter converter = null;
			if(type == typeof(string) || type == typeof(byte[])) {
				lobType = type;
			} else {
				lobType = convertibleTypes[focusedColumn.ColumnType] as Type;
				converter = typeConverters[focusedColumn.ColumnType] as TypeConverter;
			}
			if(lobType != null) {
				if(converter == null || view.FocusedValue == DBNull.Value) {
					data = view.FocusedValue;
				} else if(view.FocusedValue == null) {
					data = DBNull.Value;
				} else {
					data = converter.ConvertTo(view.FocusedValue, lobType);
				}
				// byte[] values open as binary data, everything else as text.
				lobData = new Lob(lobType == typeof(byte[]));
			}
		}
		if(data == null || lobData == null) {
			((LobEditorControl) lobWindow.HostedControl).o();
			((LobEditorControl) lobWindow.HostedControl).r();
		} else {
			lobData.Initialize(data);
			((LobEditorControl) lobWindow.HostedControl).a(lobData);
		}
	}

	/// <summary>
	/// restart stops the timer so the 200 ms wait begins anew from this event; the timer runs only
	/// while the LOB window is visible and hosts a LobEditorControl.
	/// </summary>
	private void ScheduleLobUpdate(bool restart) {
		if(lobTimer == null || lobWindow == null)
			return;
		if(restart) {
			lobTimer.Stop();
		}
		lobTimer.Enabled = lobWindow.Visible && lobWindow.HostedControl is LobEditorControl;
	}

	private void OnFocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e) {
		ScheduleLobUpdate(true);
	}

	private void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
		ScheduleLobUpdate(true);
	}

	private void OnViewGotFocus(object sender, EventArgs e) {
		ScheduleLobUpdate(false);
	}

	private void OnCellValueChanged(object sender, CellValueChangedEventArgs e) {
		cellValueChanged = true;
		ScheduleLobUpdate(false);
	}
	#endregion LOB view

	#region Connection events
	private void OnConnectionChanged(object sender, NodeEventArgs e) {
		// Renames of the current connection update the caption.
		if(connectionSupport != null && e.Node == connectionSupport.DataConnection) {
			UpdateCaption();
		}
	}

	private void OnConnectionDeleted(object sender, NodeEventArgs e) {
		// Deleting the current connection clears and resets the view and drops the connection,
		// which also detaches the table handlers in the data window.
		if(connectionSupport != null && e.Node == connectionSupport.DataConnection) {
			ClearData();
			ResetView();
			ConnectionSupport = null;
		}
	}

	/// <summary>
	/// Acts only for the table that is shown alone. A rename rewrites the SELECT text with the new
	/// name so that the next refresh queries it.
	/// </summary>
	private void OnTableChanged(object sender, NodeEventArgs e) {
		IDbTable table = e.Node.NodeObject as IDbTable;
		if(table == null || dataGrid.Tag == null || (object) table != dataGrid.Tag || !HasSingleTable()) {
			return;
		}
		if(table.FullName != tableFullName) {
			tableFullName = table.FullName;
			(dataSet.Tables[0] as DbDataTable).SelectCommand.CommandText = string.Format(ConfigRes.SelectAllFrom, tableFullName);
		}
		UpdateCaption();
	}

	private void OnTableDeleted(object sender, NodeEventArgs e) {
		// Deleting the shown table forgets it and clears the data.
		if(dataGrid.Tag == e.Node.NodeObject) {
			dataGrid.Tag = null;
			queryTag = null;
			ClearData();
			UpdateCaption();
		}
	}
	#endregion Connection events

	#region View events
	/// <summary>
	/// Every registered view, detail views included, gets the bar manager, focus, selection and
	/// GotFocus handlers and the current editable state.
	/// </summary>
	private void OnViewRegistered(object sender, ViewOperationEventArgs e) {
		ColumnView view = e.View as ColumnView;
		if(view == null) {
			return;
		}
		if(view is PagedGridView) {
			((PagedGridView) view).Helper.BarManager = barManager;
		} else if(view is PagedCardView) {
			((PagedCardView) view).Helper.BarManager = barManager;
		}
		view.FocusedColumnChanged += focusedColumnChangedHandler;
		view.FocusedRowChanged += focusedRowChangedHandler;
		view.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(OnSelectionChanged);
		view.OptionsBehavior.Editable = !IsReadOnlyData();
		view.GotFocus += new EventHandler(OnViewGotFocus);
	}

	private void OnViewRemoved(object sender, ViewOperationEventArgs e) {
		ColumnView view = e.View as ColumnView;
		if(view == null) {
			return;
		}
		view.FocusedColumnChanged -= focusedColumnChangedHandler;
		view.FocusedRowChanged -= focusedRowChangedHandler;
		view.GotFocus -= new EventHandler(OnViewGotFocus);
	}

	private void OnSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e) {
		UpdateNavigatorButtons();
	}

	/// <summary>
	/// Detail views follow the mode: card views in card mode, grid views otherwise.
	/// </summary>
	private void OnMasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e) {
		if(cardViewMode) {
			PagedCardView cardView = new PagedCardView();
			cardView.GridControl = dataGrid;
			e.DefaultView = cardView;
			return;
		}
		PagedGridView gridView = new PagedGridView();
		gridView.GridControl = dataGrid;
		e.DefaultView = gridView;
	}
	#endregion View events

	#region Document events
	/// <summary>
	/// Only document views react: when this control is the active Data view, the page length is
	/// shown in CodeEditorSetup.aoo.
	/// </summary>
	private void OnDocumentActivated(object sender, DocumentEventArgs e) {
		if(isDataWindow) {
			return;
		}
		IDocumentView documentView = e.Document.Views[ConfigRes.Data];
		bool isActiveView = documentView != null && documentView.Control == this && e.Document.Window.ActiveView == documentView;
		if(isActiveView) {
			CodeEditorSetup.aoo.Text = pageLength.ToString();
		}
	}

	private void OnDocumentClosing(object sender, DocumentEventArgs e) {
		if(isDataWindow) {
			return;
		}
		IDocumentView documentView = e.Document.Views[ConfigRes.Data];
		// Closing the document is cancelled while rows are still being fetched.
		if(documentView != null && documentView.Control == this && fetching) {
			ServiceManager.Messages.ShowMessage(this, ButtonCaptions.afr());
			((CancelDocumentEventArgs) e).Cancel = true;
		}
	}
	#endregion Document events

	#region Executor events
	private void OnExecuteFailed(object sender, AsyncExceptionEventArgs e) {
		if(IsDisposed || dataGrid == null) {
			return;
		}
		if(!refreshInProgress) {
			executing = false;
		}
		// Puts back the table of the last finished query, so the Tag and caption describe the data
		// still shown.
		dataGrid.Tag = queryTag;

		if(queryTag != null)
			tableFullName = (queryTag as IDbTable).FullName;

		UpdateCommandState(this, null);
		UpdateCaption();
	}

	/// <summary>
	/// A finished query makes the current Tag the one that OnExecuteFailed will restore later.
	/// </summary>
	private void OnExecuteDone(object sender, AsyncOperationEventArgs e) {
		if(IsDisposed || dataGrid == null) {
			return;
		}
		queryTag = dataGrid.Tag;
		if(!refreshInProgress) {
			executing = false;
		}
		UpdateCommandState(this, null);
	}
	#endregion Executor events

	/// <summary>
	/// Snapshot of one column's width, grouping, filter and sorting, keyed by field name.
	/// </summary>
	private class ColumnLayoutState {
		private string fieldName;
		private int width;
		private int groupIndex;
		private ColumnFilterInfo filterInfo;
		private ColumnFilterMode filterMode;
		private ColumnSortMode sortMode;
		private DevExpress.Data.ColumnSortOrder sortOrder;
		private int sortIndex;

		public ColumnLayoutState(GridColumn column) {
			fieldName = column.FieldName;
			width = column.Width;
			groupIndex = column.GroupIndex;
			// The filter is copied into a new ColumnFilterInfo, so later changes to the column
			// leave the snapshot as it was.
			filterInfo = new ColumnFilterInfo(column.FilterInfo.FilterString, column.FilterInfo.DisplayText, column.FilterInfo.Value, column.FilterInfo.Type);

			filterMode = column.FilterMode;
			sortIndex = column.SortIndex;
			sortMode = column.SortMode;
			sortOrder = column.SortOrder;
		}

		/// <summary>
		/// Returns false without changes when the field name differs. Grouping is reapplied only
		/// for a grouped column, and the filter is passed on once: filterInfo is null afterwards.
		/// </summary>
		public bool ApplyTo(GridColumn column) {
			if(column.FieldName != fieldName) {
				return false;
			}
			column.Width = width;
			if(groupIndex >= 0) {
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
