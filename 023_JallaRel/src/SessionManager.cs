/*
 * Shows the sessions of the current data connection in a docked grid, with refresh, kill and
 * column-customize commands on a toolbar and a context menu. A connection set through
 * IConnectable, a toolbar click, the two-minute timer or a window activation all lead to
 * RefreshData. RefreshData runs RefillDataSource, which drops and rebinds the "Sessions" table and
 * restores the focused row, and then DoRefillDataSource, which calls i() and the OnSessionsBound
 * hook. The isBusy flag is shared across these paths: it blocks a second refresh and keeps
 * programmatic focus changes from starting the delay timer. Column order and visibility are read
 * from the current user's registry in the constructor and written back in Dispose.
 * SessionDescriptor and EmptySearchResult are small node types with fixed or delegated text.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using Microsoft.Win32;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;

using JallaRel.DbTools;

/// <summary>
/// Abstract grid control that subclasses specialise through the virtual bind, clear and column
/// hooks. In the base class, rows appear only if a new table named Sessions is in sessionData by
/// the time BindSessions runs, after ClearSessionsTable has removed the old one.
/// </summary>
internal abstract class SessionManagerBase : DbBaseControl, IConnectable, ITextSearchProvider
{
  #region Constructors

  /// <summary>
  /// All instances share one availableColumns list. Saved and customized column names are filtered
  /// against it, so any name it lacks is dropped.
  /// </summary>
  static SessionManagerBase()
  {
    availableColumns = new StringCollection();
  }

  public SessionManagerBase()
  {
    columnOrder = new StringCollection();
    visibleColumns = new StringCollection();
    lastRefreshTime = DateTime.MinValue;
    // -1 means no pending focus row; SelectNextVisibleRow sets a handle and RefillDataSource
    // consumes it.
    savedFocusRow = -1;
    keyColumnName = String.Empty;
    InitializeComponent();
    InitStyle();
    // Under the Office2000 style the grid is drawn without a border; every other style keeps the
    // default border.
    VisualStyle style = ServiceManager.Windows.Style;
    if (style == VisualStyle.Office2000)
      sessionGridView.BorderStyle = BorderStyles.NoBorder;
    else
      sessionGridView.BorderStyle = BorderStyles.Default;
    barController.BeginInit();
    barController.PaintStyleName = PaintStyleConverter.a(style);
    barController.EndInit();
    barManager.Images = ImageLibrary.a();
    refreshButton.ImageIndex = popupRefreshButton.ImageIndex = ImageLibrary.a(207);
    killButton.ImageIndex = contextKillButton.ImageIndex = ImageLibrary.a((Image)IconCatalog.a(2001));
    customizeButton.ImageIndex = ImageLibrary.a((Image)IconCatalog.a(2003));
    // Read after InitStyle has set the caption, so the base text is kept before BindSessions
    // appends times to it.
    refreshCaption = refreshTimeItem.Caption;
    // Runs after columnOrder and visibleColumns exist, because it fills them.
    LoadSessionDecorationSettings();

    // These subscriptions are removed in Dispose; without that, the window service would keep
    // calling into a disposed control.
    ServiceManager.Windows.WindowActivated += OnWindowActivated;
    ServiceManager.Windows.WindowDeactivated += OnWindowDeactivated;

    // Handed to ColumnChooserDialog when columns are customized.
    activationHandler = new ActivationHandler(OnWindowActivated);

    sessionGridView.d().a(barManager);

    IDataConnection conn = ServiceManager.Connections.CurrentConnection;

    // An already open connection is adopted only when its provider matches this control's
    // Provider.
    if (conn != null && conn.Provider == this.Provider)
      a(conn.ConnectionSupport);

    RegisterCommandHandlers(CommandIds.oi,
      CommandIds.ne,
      new CommandHandler(DoForUpdateRefreshSessions),
      new CommandHandler(DoForUpdateKillSession));
    RegisterCommandHandlers(CommandIds.qr,
      CommandIds.ni,
      new CommandHandler(DbDocumentBase.o),
      new CommandHandler(DbDocumentBase.p));
    RegisterCommandHandlers(CommandIds.qq,
      CommandIds.ni,
      new CommandHandler(DbDocumentBase.m),
      new CommandHandler(DbDocumentBase.n));

    e(ScopeTexts.aj);
  }

  #endregion

  #region Destructors

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      // Column settings are saved while both collections are still intact, before any components
      // are torn down.
      SaveSessionDecorationSettings();
      ServiceManager.Windows.WindowActivated -= OnWindowActivated;
      ServiceManager.Windows.WindowDeactivated -= OnWindowDeactivated;
      if (components != null)
        components.Dispose();
      if (gridPopupMenu != null)
      {
        gridPopupMenu.Dispose();
        gridPopupMenu = null;
      }
    }
    base.Dispose(disposing);
  }

  #endregion

  #region Properties

  /// <summary>
  /// Is SessionManager allows content connection changes
  /// </summary>
  bool IConnectable.AllowChangeConnection
  {
    get { return true; }
  }

  /// <summary>
  /// Specifies if SessionManager should connect on activate
  /// </summary>
  bool IConnectable.ConnectOnActivate
  {
    get { return connectOnActivate; }
    set { connectOnActivate = value; }
  }

  /// <summary>
  /// Gets/sets content ConnectionSupport
  /// </summary>
  IDataConnectionSupport IConnectable.ConnectionSupport
  {
    get { return connectionSupport; }
    set
    {
      // Assigning the same support object again does nothing, so no refresh and no button update
      // occur.
      if (connectionSupport != value)
      {
        connectionSupport = value;
        UpdateButtonStates();
        try
        {
          l();
          // If the control is visible, it refreshes now. Otherwise ConnectOnActivate is cleared,
          // so the next activation empties the grid unless that flag is set true again. MinValue
          // makes the staleness check in OnWindowActivated pass once it is.
          if (this.Visible && this.CanFocus)
          {
            connectOnActivate = true;
            RefreshData();
          }
          else
          {
            connectOnActivate = false;
            lastRefreshTime = DateTime.MinValue;
          }
        }
        catch (Exception E)
        {
          // Errors are reported to the service manager and not rethrown to the code that assigned
          // the connection.
          ServiceManager.HandleException(this, E);
        }
      }
    }
  }

  #endregion

  #region Protected objects

  /// <summary>
  /// It is main content DataSet
  /// </summary>
  protected DataSet sessionData;

  /// <summary>Refresh time</summary>
  protected DateTime lastRefreshTime;

  /// <summary>
  /// Grid row handle to focus after the next refill, or -1 for none.
  /// </summary>
  protected int savedFocusRow;

  protected ActivationHandler activationHandler;

  /// <summary>
  /// Column whose value identifies the focused row across a refill. It is empty by default, so a
  /// subclass sets it for focus to be kept.
  /// </summary>
  protected string keyColumnName;

  /// <summary>
  /// Reused for every ExecuteCommand call. It must be non-null there, and its connection and
  /// parameters are cleared after each use.
  /// </summary>
  protected IDbCommand sessionCommand;

  protected static StringCollection availableColumns;

  /// <summary>
  /// True if content is updating its state
  /// </summary>
  protected bool isBusy = false;

  #endregion

  #region Private objects

  private IDataConnectionSupport connectionSupport;
  private string refreshCaption;
  private StringCollection columnOrder;
  private StringCollection visibleColumns;
  private bool connectOnActivate;

  #endregion

  #region IConnectable

  /// <summary>
  /// OnConnectionChanging event
  /// </summary>
  /// <param name="Value"></param>
  public void OnConnectionChanging(bool Value)
  { }

  /// <summary>
  /// OnClosing event
  /// </summary>
  public void OnClosing()
  {
  }

  #endregion

  #region ITextSearchProvider Members

  /// <summary>
  /// Returns target for search
  /// </summary>
  /// <returns>return always null - grid in session manager didnt support searching</returns>
  public ITextSearchProvider GetNextTarget()
  {
    return null;
  }

  #endregion

  /// <summary>
  /// Linear, case-insensitive scan: "SPID" matches "spid". An empty list gives false.
  /// StringCollection.Contains, used elsewhere in this class, compares exactly.
  /// </summary>
  public static bool ContainsIgnoreCase(StringCollection ColumnList, string columnName)
  {
    foreach (string name in ColumnList)
    {
      if (string.Compare(name, columnName, true) == 0)
        return true;
    }

    return false;
  }

  public override string Title
  {
    get { return "SessionManager"; }
  }

  #region Procedures

  /// <summary>
  /// Change enabled status of items according to selected row
  /// </summary>
  protected virtual void UpdateButtonStates()
  {
    // Refresh and customize need n() to be non-null and no refill in progress.
    refreshButton.Enabled = customizeButton.Enabled = popupRefreshButton.Enabled = (n() != null) && (!isBusy);
    // Kill also needs at least one row, a selection and no grouping. For example, one grouped
    // column disables it even with a row selected. The grouping start and end handlers re-run this
    // method.
    killButton.Enabled = contextKillButton.Enabled = (n() != null) && (!isBusy) && (sessionGridView.RowCount > 0) && (sessionGridView.SelectedRowsCount > 0) && (sessionGridView.GroupCount == 0);
  }

  /// <summary>
  /// Virtual, so subclasses can map a saved name to a column differently. ApplyColumnVisibility
  /// skips null results.
  /// </summary>
  protected virtual GridColumn FindColumn(GridColumnCollection columns, string Name)
  {
    return columns[Name];
  }

  /// <summary>
  /// Rebuild grid columns, accordingly with options
  /// </summary>
  protected void ApplyColumnVisibility()
  {
    // Every column is hidden first, so columns not listed in visibleColumns stay hidden.
    foreach (GridColumn column in sessionGridView.Columns)
    {
      column.VisibleIndex = -1;
    }
    // create fields
    {
      int columnCount = 0;
      // Visible indexes are given consecutively in list order, skipping names with no column. For
      // example, [A, X, B] with no X column gives A=0 and B=1.
      foreach (string Column in visibleColumns)
      {
        GridColumn xColumn = FindColumn(sessionGridView.Columns, Column);
        if (xColumn != null)
        {
          xColumn.VisibleIndex = columnCount;
          columnCount++;
        }
      }
    }
  }

  protected Exception WrapException(Exception E)
  {
    // Returns its argument unchanged, so ExecuteCommand rethrows the same exception object.
    return E;
  }

  /// <summary>
  /// Perform concrete action to refresh content after close or activate
  /// </summary>
  protected void RefreshData()
  {
    // With no connection, the grid is unbound and j() is called, leaving an empty view.
    if (connectionSupport == null)
    {
      ClearBinding();
      j();
    }
    else
    {
      // Silently ignores a refresh that arrives while a refill is running, for example a timer
      // tick.
      if (isBusy)
        return;
      // The rebind and focus restore finish and clear isBusy before the i() step starts.
      RefillDataSource();
      DoRefillDataSource();
    }

  }

  /// <summary>
  /// Drops the sessions table before it is filled again
  /// </summary>
  protected virtual void ClearSessionsTable()
  {
    RemoveTable("Sessions");
  }

  /// <summary>
  /// Bind data to editors
  /// </summary>
  protected virtual void BindSessions()
  {
    // The DataSet indexer yields null when no Sessions table exists, which leaves the grid empty.
    sessionGrid.DataSource = sessionData.Tables["Sessions"];
    ApplyColumnVisibility();

    a("Sessions");

    // Remember when data was refreshed
    lastRefreshTime = DateTime.Now;
    // The label becomes the base caption followed by the long time string of this refresh.
    refreshTimeItem.Caption = refreshCaption + " " + lastRefreshTime.ToLongTimeString();
    refreshTimeItem.Visibility = BarItemVisibility.Always;

    // RefillDataSource stops the timer before binding, so the two-minute countdown restarts from
    // each successful bind.
    autoRefreshTimer.Start();
  }

  protected virtual void OnSessionsBound()
  { }

  /// <summary>
  /// Unbind data from editors
  /// </summary>
  protected virtual void ClearBinding()
  {
    // Setting the data source to null also hides the column headers, through
    // OnColumnViewDataSourceChanged.
    sessionGrid.DataSource = null;
  }

  protected virtual void ReapplyColumns()
  {
    ApplyColumnVisibility();
    a("Sessions");
  }

  /// <summary>
  /// Clears table. Must be called it previous editors state need to be saved
  /// </summary>
  protected void RemoveTable(string tableName)
  {
    // Does nothing when the table is absent. A removed table is disposed, so any grid still bound
    // to it must be rebound.
    if (sessionData.Tables.Contains(tableName))
    {
      DataTable table = sessionData.Tables[tableName];
      sessionData.Tables.Remove(tableName);
      table.Dispose();
    }
  }

  /// <summary>
  /// Grab IDbConnection from content
  /// </summary>
  protected IDbConnection OpenConnection()
  {
    // Opens the connection, then locks one for exclusive use. The caller must release it with
    // UnlockIDbConnection, as ExecuteCommand does in finally.
    try
    {
      connectionSupport.Open();
      return connectionSupport.LockIDbConnection();
    }
    catch
    {
      // After a failed open, activation-triggered refreshes and the timer are switched off, so the
      // failure isn't retried every two minutes; the exception still propagates.
      connectOnActivate = false;
      autoRefreshTimer.Stop();
      throw;
    }
  }

  protected void ExecuteCommand(string sqlCommand)
  {
    // Set only when n() classifies the error as fatal, and passed on when the connection is
    // unlocked.
    bool fatal = false;
    IDbConnection connection = OpenConnection();
    try
    {
      sessionCommand.Connection = connection;
      sessionCommand.CommandType = CommandType.Text;
      sessionCommand.CommandText = sqlCommand;

      sessionCommand.ExecuteNonQuery();
    }
    catch (Exception E)
    {
      fatal = n().IsFatalError(E);
      throw WrapException(E);
    }
    finally
    {
      if (connection != null)
        n().UnlockIDbConnection(connection, fatal);

      // Detaches the shared command and drops its parameters so the next call starts clean.
      sessionCommand.Connection = null;
      sessionCommand.Parameters.Clear();
    }
  }

  #endregion

  #region Event handlers

  protected override void OnResize(EventArgs e)
  {
    base.OnResize(e);

    // Guards resize events that arrive before InitializeComponent has created the panels.
    if (mainInnerPanel != null)
    {
      // The inner panel never gets shorter than 180 px. For example, at an outer height of 150 the
      // inner panel stays at 180 and the outer panel scrolls. AutoScroll is decided from the
      // height before the outer panel is resized to the control.
      mainPanel.AutoScroll = (mainPanel.Height < 180);
      mainPanel.Height = this.Height - mainPanel.Top;
      mainPanel.Width = this.Width;
      if (mainPanel.Height < 180)
        mainInnerPanel.Height = 180;
      else
        mainInnerPanel.Height = mainPanel.Height;
    }
  }

  #endregion

  #region Handlers of Command events
  private void DoForUpdateRefreshSessions(ICommand Cmd, ref CommandStatus Status)
  {
    // Performs the same refresh as the Refresh button, passing a null sender and item.
    OnRefreshSessions(null, new ItemClickEventArgs(null, null));
  }

  private void DoForUpdateKillSession(ICommand Cmd, ref CommandStatus Status)
  {
    // The command is enabled only with a non-null n() and no refill running.
    Cmd.Enabled = (n() != null) && (!isBusy);
  }
  #endregion

  #region Handlers of Button events

  #region Private methods

  private void RefillDataSource()
  {
    // The timer stays stopped if binding fails, because only BindSessions restarts it.
    autoRefreshTimer.Stop();
    isBusy = true;
    try
    {
      string selectedSessionAlias = string.Empty;
      // The key of the focused row is remembered only when no row handle is already pending from a
      // kill.
      if (savedFocusRow == -1)
      {
        DataRow dataRow = sessionGridView.GetDataRow(sessionGridView.FocusedRowHandle);
        if (dataRow != null)
          selectedSessionAlias = dataRow[keyColumnName].ToString();
      }

      ClearSessionsTable();

      BindSessions();

      // A pending handle wins over the key search and is reset so it is used once.
      if (savedFocusRow != -1)
      {
        sessionGridView.FocusedRowHandle = savedFocusRow;
        savedFocusRow = -1;
      }
      else if (selectedSessionAlias != string.Empty)
      {
        DataTable table = sessionData.Tables["Sessions"];
        // Compares the key as a string and focuses the first match. With no match, the grid keeps
        // its default focus. Because isBusy is still true, these focus changes don't start the
        // delay timer.
        for (int i = 0; i < table.Rows.Count; i++)
        {
          int rowHandle = sessionGridView.GetRowHandle(i);
          object sessionAlias = sessionGridView.GetRowCellValue(rowHandle, keyColumnName);
          if ((sessionAlias != null) && (sessionAlias.ToString() == selectedSessionAlias))
          {
            sessionGridView.FocusedRowHandle = rowHandle;
            break;
          }
        }
      }

    }
    catch
    {
      // On failure the grid is unbound and j() is called before the exception propagates.
      ClearBinding();
      j();
      throw;
    }
    finally
    {
      // Runs on success and failure alike, so the buttons never stay disabled by a finished
      // refill.
      isBusy = false;
      UpdateButtonStates();
    }
  }

  private void DoRefillDataSource()
  {
    // Marked busy so focus changes made by i() or OnSessionsBound don't restart the delay timer.
    // On failure j() is called but the grid stays bound.
    isBusy = true;
    try
    {
      i();
      OnSessionsBound();
    }
    catch
    {
      j();
      throw;
    }
    finally
    {
      isBusy = false;
    }
  }

  private void LoadSessionDecorationSettings()
  {
    RegistryKey rootKey = null;
    string keyPath;

    MruList decorationList = new MruList();
    decorationList.a(100);
    decorationList.a("Column");

    // Both lists live under one key: the path prefix comes from the global settings, followed by
    // "MRU Lists\Session Manager\".
    keyPath = (string)ServiceManager.Globals[CommandIds.jq]
      + @"MRU Lists\Session Manager\";
    try
    {
      rootKey = Registry.CurrentUser.OpenSubKey(keyPath);

      if (rootKey != null)
      {
        decorationList.a(rootKey, "Columns Order");
      }

      // Only saved names found in availableColumns, ignoring case, are kept, in their saved order.
      foreach (string column in decorationList.d())
      {
        if (ContainsIgnoreCase(availableColumns, column))
          columnOrder.Add(column);
      }
    }
    catch (Exception E)
    {
      ServiceManager.HandleException(this, E);
    }
    finally
    {
      if (rootKey != null)
        rootKey.Close();

      // Runs even when the registry read fails. Every available column missing from the order is
      // appended. For example, saved [B] with available [A, B, C] gives [B, A, C].
      foreach (string column in availableColumns)
      {
        if (!columnOrder.Contains(column)) columnOrder.Add(column);
      }
    }

    // Cleared so names read for the order don't carry into the visibility list.
    decorationList.d().Clear();
    decorationList.a("Column");

    keyPath = (string)ServiceManager.Globals[CommandIds.jq]
      + @"MRU Lists\Session Manager\";
    try
    {
      rootKey = Registry.CurrentUser.OpenSubKey(keyPath);

      if (rootKey != null)
      {
        decorationList.a(rootKey, "Columns Visible");
      }

      foreach (string column in decorationList.d())
      {
        if (ContainsIgnoreCase(availableColumns, column))
          visibleColumns.Add(column);
      }
    }
    catch (Exception E)
    {
      ServiceManager.HandleException(this, E);
    }
    finally
    {
      if (rootKey != null)
        rootKey.Close();

      // If nothing valid was saved, every available column is shown.
      if (visibleColumns.Count == 0)
      {
        foreach (string column in availableColumns)
          visibleColumns.Add(column);
      }
    }
  }

  private void SaveSessionDecorationSettings()
  {
    RegistryKey rootKey = null;
    string keyPath;

    MruList decorationList = new MruList();
    decorationList.a(100);
    decorationList.a("Column");

    foreach (string column in columnOrder)
    {
      decorationList.d().Add(column);
    }

    keyPath = (string)ServiceManager.Globals[CommandIds.jq] + @"MRU Lists\Session Manager\";

    try
    {
      // CreateSubKey opens the key or creates it. Errors are only reported, so Dispose continues.
      rootKey = Registry.CurrentUser.CreateSubKey(keyPath);

      if (rootKey != null)
      {
        decorationList.b(rootKey, "Columns Order");
      }
    }
    catch (Exception E)
    {
      ServiceManager.HandleException(this, E);
    }
    finally
    {
      if (rootKey != null)
        rootKey.Close();
    }

    // Cleared so the order entries aren't written again under "Columns Visible".
    decorationList.d().Clear();
    decorationList.a("Column");

    foreach (string column in visibleColumns)
    {
      decorationList.d().Add(column);
    }

    keyPath = (string)ServiceManager.Globals[CommandIds.jq] + @"MRU Lists\Session Manager\";

    try
    {
      rootKey = Registry.CurrentUser.CreateSubKey(keyPath);

      if (rootKey != null)
      {
        decorationList.b(rootKey, "Columns Visible");
      }
    }
    catch (Exception E)
    {
      ServiceManager.HandleException(this, E);
    }
    finally
    {
      if (rootKey != null)
        rootKey.Close();
    }
  }

  /// <summary>
  /// Move the current selection on the next visible row
  /// </summary>
  private void SelectNextVisibleRow()
  {
    // When a next visible row exists, the current handle itself is kept; after the refill, that
    // handle refers to whatever row then sits at that position. Only when there's no next row does
    // it switch to the previous row. If neither exists, the current handle stays.
    savedFocusRow = sessionGridView.FocusedRowHandle;

    object currentRow = sessionGridView.GetRow(sessionGridView.GetNextVisibleRow(savedFocusRow));

    if (currentRow == null)
    {
      int prevRow = sessionGridView.GetPrevVisibleRow(savedFocusRow);
      currentRow = sessionGridView.GetRow(prevRow);

      if (currentRow != null)
        savedFocusRow = prevRow;
    }
  }
  #endregion

  #endregion

  #region Component Designer generated code
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private IContainer components;

  /// <summary>
  /// 300 ms delay. Each focus change restarts it, so DoRefillDataSource runs once after the focus
  /// settles.
  /// </summary>
  private Timer focusDelayTimer;
  /// <summary>
  /// 120000 ms interval, which also sets the staleness threshold used in OnWindowActivated. It is
  /// stopped at refill start, on deactivation and after a connection failure.
  /// </summary>
  private Timer autoRefreshTimer;
  private Panel mainInnerPanel;
  private Panel mainPanel;
  private Panel sessionsPanel;
  private Splitter sessionsSplitter;
  protected Panel additionalPanel;
  protected SessionGrid sessionGrid;
  protected SessionGridView sessionGridView;
  private BarManager barManager;
  private Bar mainBar;
  private BarDockControl barDock;
  private BarAndDockingController barController;
  private BarButtonItem refreshButton;
  private BarButtonItem killButton;
  private BarButtonItem customizeButton;
  private BarStaticItem refreshTimeItem;
  private PopupMenu gridPopupMenu;
  private BarButtonItem popupRefreshButton;
  private BarButtonItem contextKillButton;

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    focusDelayTimer = new Timer(components);
    sessionData = new System.Data.DataSet();
    mainInnerPanel = new Panel();
    mainPanel = new Panel();
    sessionsPanel = new Panel();
    sessionGrid = new SessionGrid();
    sessionGridView = new SessionGridView();
    sessionsSplitter = new Splitter();
    additionalPanel = new Panel();
    barManager = new DevExpress.XtraBars.BarManager();
    mainBar = new DevExpress.XtraBars.Bar();
    refreshButton = new DevExpress.XtraBars.BarButtonItem();
    killButton = new DevExpress.XtraBars.BarButtonItem();
    customizeButton = new DevExpress.XtraBars.BarButtonItem();
    barDock = new DevExpress.XtraBars.BarDockControl();
    autoRefreshTimer = new Timer(components);
    refreshTimeItem = new DevExpress.XtraBars.BarStaticItem();
    gridPopupMenu = new PopupMenu();
    popupRefreshButton = new BarButtonItem();
    contextKillButton = new BarButtonItem();
    barController = new BarAndDockingController(components);
    mainInnerPanel.SuspendLayout();
    sessionsPanel.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(sessionGrid)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(sessionGridView)).BeginInit();
    additionalPanel.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(barManager)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(gridPopupMenu)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(barController)).BeginInit();
    SuspendLayout();
    // 
    // focusDelayTimer
    // 
    focusDelayTimer.Enabled = false;
    focusDelayTimer.Interval = 300;
    focusDelayTimer.Tick += OnUpdateDelayTimer;
    // 
    // mainPanel
    // 
    mainPanel.Controls.Add(mainInnerPanel);
    mainPanel.AutoScroll = false;
    mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
    mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    mainPanel.Location = new System.Drawing.Point(0, 25);
    mainPanel.Name = "pnAreaMain";
    mainPanel.Size = new System.Drawing.Size(600, 375);
    // 
    // mainInnerPanel
    // 
    mainInnerPanel.Controls.Add(sessionsPanel);
    mainInnerPanel.Controls.Add(sessionsSplitter);
    mainInnerPanel.Controls.Add(additionalPanel);
    mainInnerPanel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
    mainInnerPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
    mainInnerPanel.Location = new System.Drawing.Point(0, 0);
    mainInnerPanel.Name = "pnAreaMainInner";
    mainInnerPanel.Size = new System.Drawing.Size(600, 400);
    // 
    // sessionsPanel
    // 
    sessionsPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
    sessionsPanel.Controls.Add(sessionGrid);
    sessionsPanel.Dock = DockStyle.Fill;
    sessionsPanel.Location = new System.Drawing.Point(4, 4);
    sessionsPanel.Name = "pnAreaSessions";
    sessionsPanel.Size = new System.Drawing.Size(576, 151);
    // 
    // additionalPanel
    // 
    additionalPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
    additionalPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
    additionalPanel.Location = new System.Drawing.Point(4, 159);
    additionalPanel.Name = "pnAreaAdditional";
    additionalPanel.Size = new System.Drawing.Size(600, 135);
    // 
    // sessionGrid
    // 
    sessionGrid.Dock = System.Windows.Forms.DockStyle.Fill;
    sessionGrid.DataSource = null;
    sessionGrid.EmbeddedNavigator.Name = "";
    sessionGrid.Location = new System.Drawing.Point(4, 4);
    sessionGrid.MainView = sessionGridView;
    sessionGrid.Name = "dgSessions";
    sessionGrid.a(gridPopupMenu);
    sessionGrid.Size = new System.Drawing.Size(568, 143);
    sessionGrid.TabIndex = 0;
    sessionGrid.LookAndFeel.Style = LookAndFeelStyle.Style3D;
    sessionGrid.LookAndFeel.UseDefaultLookAndFeel = false;
    sessionGrid.ViewCollection.AddRange(new BaseView[] { sessionGridView });
    sessionGrid.KeyUp += new KeyEventHandler(OnViewKeyUp);
    // 
    // sessionGridView
    // 
    sessionGridView.FocusRectStyle = DrawFocusRectStyle.CellFocus;
    sessionGridView.GridControl = sessionGrid;
    sessionGridView.Name = "dgSessionsView";
    sessionGridView.OptionsBehavior.Editable = false;
    sessionGridView.OptionsNavigation.UseTabKey = false;
    sessionGridView.OptionsNavigation.AutoFocusNewRow = true;
    sessionGridView.OptionsCustomization.AllowGroup = true;
    sessionGridView.OptionsCustomization.AllowColumnMoving = true;
    sessionGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
    sessionGridView.OptionsSelection.MultiSelect = false;
    sessionGridView.OptionsView.ShowColumnHeaders = false;
    sessionGridView.OptionsView.ShowGroupPanel = false;
    sessionGridView.OptionsView.ShowColumnHeaders = false;
    sessionGridView.FocusedRowChanged += OnColumnViewRowChanged;
    sessionGridView.DataSourceChanged += new EventHandler(OnColumnViewDataSourceChanged);
    sessionGridView.StartGrouping += OnColumnViewGroupStart;
    sessionGridView.EndGrouping += OnColumnViewGroupEnd;
    // 
    // sessionsSplitter
    // 
    sessionsSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
    sessionsSplitter.Location = new System.Drawing.Point(4, 155);
    sessionsSplitter.MinExtra = 80;
    sessionsSplitter.MinSize = 40;
    sessionsSplitter.Name = "splitterMain";
    sessionsSplitter.Size = new System.Drawing.Size(576, 4);
    sessionsSplitter.Paint += OnPaint;
    // 
    // autoRefreshTimer
    // 
    autoRefreshTimer.Enabled = false;
    autoRefreshTimer.Interval = 120000; // 2 minutes
    autoRefreshTimer.Tick += OnRefreshTimer;
    // 
    // barManager
    // 
    this.barManager.AllowQuickCustomization = false;
    this.barManager.AllowCustomization = false;
    this.barManager.AllowShowToolbarsPopup = false;

    this.barManager.Bars.AddRange(new Bar[] { this.mainBar });
    this.barManager.Controller = this.barController;
    this.barManager.DockControls.Add(this.barDock);
    this.barManager.Form = this;
    this.barManager.Items.AddRange(new BarItem[] { this.popupRefreshButton, this.contextKillButton, this.killButton, this.refreshButton, this.customizeButton, this.refreshTimeItem });
    this.barManager.MaxItemId = 31;
    this.barManager.MenuAnimationType = AnimationType.System;
    this.barManager.ShowFullMenus = true;
    // 
    // barController
    // 
    barController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
    barController.LookAndFeel.UseDefaultLookAndFeel = false;
    barController.PropertiesBar.AllowLinkLighting = false;
    barController.PropertiesBar.ScaleIcons = false;
    // 
    // mainBar
    // 
    this.mainBar.DockCol = 0;
    this.mainBar.DockRow = 0;
    this.mainBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
    this.mainBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(this.refreshButton), new LinkPersistInfo(this.killButton, true), new LinkPersistInfo(this.customizeButton, true), new LinkPersistInfo(this.refreshTimeItem, true) });
    this.mainBar.OptionsBar.DisableCustomization = true;
    this.mainBar.OptionsBar.AllowQuickCustomization = false;
    this.mainBar.OptionsBar.DrawDragBorder = false;
    this.mainBar.OptionsBar.UseWholeRow = true;
    // 
    // refreshButton
    // 
    this.refreshButton.Enabled = false;
    this.refreshButton.Id = 25;
    this.refreshButton.Name = "btRefreshSessions";
    this.refreshButton.ItemClick += this.OnRefreshSessions;
    // 
    // killButton
    // 
    this.killButton.Enabled = false;
    this.killButton.Id = 16;
    this.killButton.Name = "btKillSession";
    this.killButton.ItemClick += this.OnKillSessions;
    // 
    // customizeButton
    // 
    this.customizeButton.Enabled = false;
    this.customizeButton.Id = 26;
    this.customizeButton.Name = "btCustomizeColumns";
    this.customizeButton.ItemClick += OnCustomizeColumnsClick;
    // 
    // refreshTimeItem
    // 
    this.refreshTimeItem.Border = BorderStyles.NoBorder;
    this.refreshTimeItem.Id = 27;
    this.refreshTimeItem.Name = "lbRefreshTime";
    refreshTimeItem.TextAlignment = StringAlignment.Near;
    this.refreshTimeItem.Visibility = BarItemVisibility.Never;
    // 
    // popupRefreshButton
    // 
    popupRefreshButton.Enabled = false;
    popupRefreshButton.ItemClick += OnRefreshSessions;
    // 
    // contextKillButton
    // 
    contextKillButton.Enabled = false;
    contextKillButton.ItemClick += OnKillSessions;
    // 
    // gridPopupMenu
    // 
    gridPopupMenu.Manager = this.barManager;
    gridPopupMenu.LinksPersistInfo.AddRange(
      new LinkPersistInfo[] { new LinkPersistInfo(this.popupRefreshButton), new LinkPersistInfo(this.contextKillButton, true) });
    // 
    // SessionManager
    // 
    this.Controls.Add(mainPanel);
    this.Controls.Add(barDock);
    this.Name = "SessionManager";
    this.Size = new System.Drawing.Size(600, 400);
    this.mainInnerPanel.ResumeLayout(false);
    this.sessionsPanel.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(sessionGrid)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(sessionGridView)).EndInit();
    this.additionalPanel.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(barManager)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(gridPopupMenu)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(barController)).EndInit();
    this.ResumeLayout(false);
  }
  #endregion

  /// <summary>
  /// Must run before the constructor reads refreshTimeItem.Caption into refreshCaption.
  /// </summary>
  private void InitStyle()
  {
    this.customizeButton.Caption = Captions.v();
    this.customizeButton.Hint = Captions.u();
    this.refreshButton.Caption = Captions.r();
    this.refreshButton.Hint = Captions.q();
    this.killButton.Caption = Captions.t();
    this.killButton.Hint = Captions.s();
    this.refreshTimeItem.Caption = Captions.p();
    this.popupRefreshButton.Caption = Captions.m();
    this.popupRefreshButton.Hint = Captions.l();
    this.contextKillButton.Caption = Captions.o();
    this.contextKillButton.Hint = Captions.n();
  }

  private void OnViewKeyUp(object sender, KeyEventArgs e)
  {
    Keys VK = e.KeyCode;
    switch (VK)
    {
      // The Delete key calls m() directly, without the next-row selection or refresh that the kill
      // buttons perform.
      case Keys.Delete:
        m();
        break;
    }
  }

  private void OnColumnViewRowChanged(object sender, FocusedRowChangedEventArgs e)
  {
    this.UpdateButtonStates();
    // Focus changes made during a refill are ignored; user changes restart the delay timer.
    if (!isBusy)
    {
      if (this.CanFocus)
      {
        focusDelayTimer.Stop();
        focusDelayTimer.Start();
      }
    }
  }

  private void OnColumnViewDataSourceChanged(object sender, EventArgs e)
  {
    // Column headers show only while a data source is bound.
    sessionGridView.OptionsView.ShowColumnHeaders = (sessionGridView.DataSource != null);
  }

  private void OnRefreshTimer(object sender, EventArgs e)
  {
    RefreshData();
  }

  private void OnUpdateDelayTimer(object sender, EventArgs e)
  {
    // Stopped first so each restart leads to a single run.
    focusDelayTimer.Stop();
    DoRefillDataSource();
  }

  private void OnPaint(object sender, PaintEventArgs e)
  {
    e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, this.sessionsSplitter.Width-1, this.sessionsSplitter.Height-1);
    Pen PanelPen = new Pen(SystemColors.ControlDark, 1);
    e.Graphics.DrawRectangle(PanelPen, 0, 0, sessionsSplitter.Width-1, sessionsSplitter.Height-1);
  }

  private void OnWindowActivated(IWindow Window)
  {
    // Reacts only to activation of this control's own window, as returned by ae().
    if (Window == ae())
    {
      if (connectOnActivate)
      {
        try
        {
          // DateTime ticks are 100 ns, so the millisecond interval is multiplied by 10000: 120000
          // ms gives 1.2e9 ticks, two minutes. A MinValue refresh time always passes.
          if (((DateTime.Now.Ticks - lastRefreshTime.Ticks) > autoRefreshTimer.Interval * 10000L))
          {
            RefreshData();
          }
        }
        catch (Exception E)
        {
          ServiceManager.HandleException(this, E);
        }
      }
      else
      {
        ClearBinding();
        j();
      }
    }
  }

  private void OnWindowDeactivated(IWindow Window)
  {
    if (Window == ae())
    {
      autoRefreshTimer.Stop();
      // When the control is hidden, the refresh time is cleared so the next activation refreshes
      // at once.
      if (!this.Visible)
        lastRefreshTime = DateTime.MinValue;
    }
  }

  private void OnRefreshSessions(object sender, ItemClickEventArgs e)
  {
    // Also makes later window activations refresh automatically.
    connectOnActivate = true;
    RefreshData();
  }

  private void OnKillSessions(object sender, ItemClickEventArgs e)
  {
    // The focus target is chosen before m() runs, and RefreshData then consumes it.
    SelectNextVisibleRow();
    m();
    RefreshData();
  }

  private void OnCustomizeColumnsClick(object sender, ItemClickEventArgs e)
  {
    // The order is rebuilt from the grid: visible columns in their display order first, then
    // hidden grid columns that are in availableColumns. With no grid columns, the loaded order is
    // kept.
    if (sessionGridView.Columns.Count > 0)
    {
      this.columnOrder.Clear();
    }

    foreach (GridColumn column in sessionGridView.VisibleColumns)
    {
      this.columnOrder.Add(column.FieldName);
    }

    foreach (GridColumn column in sessionGridView.Columns)
    {
      if (!this.columnOrder.Contains(column.FieldName) && ContainsIgnoreCase(availableColumns, column.FieldName))
      {
        this.columnOrder.Add(column.FieldName);
      }
    }

    using (ColumnChooserDialog dialog = new ColumnChooserDialog(this.columnOrder, this.visibleColumns, this.activationHandler))
    {
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        // At least one column stays visible: the first in the order. This relies on columnOrder
        // not being empty.
        if (this.visibleColumns.Count == 0)
          this.visibleColumns.Add(this.columnOrder[0]);
        ApplyColumnVisibility();
      }
    }
  }

  private void OnColumnViewGroupStart(object sender, EventArgs e)
  {
    UpdateButtonStates();
  }

  private void OnColumnViewGroupEnd(object sender, EventArgs e)
  {
    UpdateButtonStates();
  }

}

internal class SessionDescriptor : SessionEntryBase
{
  /// <summary>
  /// Passes the session info to the base; both properties read through d().
  /// </summary>
  public SessionDescriptor(SessionInfo info) : base(info)
  { }

  public override string Description
  {
    get
    {
      return d().Description;
    }
  }

  public override string Title
  {
    get
    {
      return d().j();
    }
  }
}

internal class EmptySearchResult : ContainerNodeBase
{
  /// <summary>
  /// Built with a null argument to the base. EmptyMessage and Code are fixed values.
  /// </summary>
  public EmptySearchResult(): base(null)
  {}

  public override string EmptyMessage
  {
    get
    {
      return "Search found no results";
    }
  }

  public override int Code
  {
    get
    {
      return 125;
    }
  }
}
