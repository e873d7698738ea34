using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.TextEditor;
using JallaRel.XEditors;
using JallaRel.XGrid;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraBars;

/// <summary>
/// Displays the process list of a MySQL server and allows killing queries, connections and all connections of a user.
/// </summary>
internal class ProcessListControl : GridControlBase
{
  /// <summary>
  /// Session maps to KILL CONNECTION (plain KILL before server 5.0) and Query maps to KILL QUERY.
  /// </summary>
  private enum KillMode
  {
    Session,
    Query
  }

  /// <summary>
  /// Registers the SHOW FULL PROCESSLIST columns in the shared arkEditableColumns list once per
  /// type, not once per instance.
  /// </summary>
  static ProcessListControl()
  {
    arkEditableColumns.Add("Id");
    arkEditableColumns.Add("User");
    arkEditableColumns.Add("Host");
    arkEditableColumns.Add("Db");
    arkEditableColumns.Add("Command");
    arkEditableColumns.Add("Time");
    arkEditableColumns.Add("State");
  }

  /// <summary>
  /// Initializes a new instance of <see cref="ProcessListControl"/> class.
  /// </summary>
  public ProcessListControl()
  {
    _daSessions = new SessionAdapter();

    InitializeComponent();

    InitializeLocalizedText();

    _selectCommand = new SessionCommand();
    _xllSqlInfo = new ProcessListView(true);

    _btKillQuery.ImageIndex = _btCancelStatement.ImageIndex = ImageHelper.GetImageIndex((Image)ImageResources.GetImage(2004));
    _btKillUser.ImageIndex = _btDisconnect.ImageIndex = ImageHelper.GetImageIndex((Image)ImageResources.GetImage(2005));

    // The inplace SQL editor replaces the placeholder control only when the window service exists;
    // otherwise _sqlTextEditor stays a plain Control and the ITextEditor casts elsewhere yield
    // null.
    if (ServiceManager.Windows != null)
    {
      ITextEditor textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");

      EditorHelper.ReplaceControl(textEditor, ref _sqlTextEditor);
      textEditor.HelpKeyword = GetHelpKeyword();
      textEditor.SetProperty(TextEditorProperty.PrintColors, 0);
      textEditor.ReadOnly = true;
      textEditor.SetProperty(TextEditorProperty.CollapseObjectDefs, 1);

      UpdateSqlEditorSettings();
    }

    // The grid base identifies rows by this column, which must match the process id field of the
    // fill result.
    arkIdColumn = "Id";
  }

  /// <summary>
  /// Releases the unmanaged resources and disposes of the managed resources used by the <see cref="ProcessListControl"/>.
  /// </summary>
  /// <param name="disposing">
  ///   <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
  /// </param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();

    base.Dispose(disposing);
  }

  #region GridControlBase overriding members

  /// <summary>
  /// Returns the provider associated with the control.
  /// </summary>
  public override Guid Provider
  {
    get 
    {
      return MySqlProviderModule.Instance.GetType().GUID;
    }
  }

  /// <summary>
  /// Retrieves the target of the associated search mechanism.
  /// </summary>
  /// <returns>The search target of the inplace SQL editor.</returns>
  public override ITextSearchProvider GetSearchTarget()
  {
    return ((ITextSearchProvider)_sqlTextEditor).GetSearchTarget();
  }

  /// <summary>
  /// Adjusts the inplace SQL editor to the current data connection.
  /// </summary>
  protected override void UpdateEditorState()
  {
    UpdateSqlEditorSettings();
  }

  /// <summary>
  /// Updates the enabled state of the kill buttons.
  /// </summary>
  protected override void UpdateButtonStates()
  {
    base.UpdateButtonStates();

    if (_btKillQuery != null)
    {
      // Kill actions need a connection, a selected row, no kill already in progress and an
      // ungrouped grid, because the kill code reads the focused row as a data row.
      _btKillUser.Enabled = _btDisconnect.Enabled = GetDataConnection() != null && !lockingSelectedRow && _gridView.RowCount > 0 && _gridView.SelectedRowsCount > 0 && _gridView.GroupCount == 0;
      // Both operands are always evaluated, so GetDataConnection() must not be null here even when
      // the first part is false. KILL QUERY needs server 5.0 or later, where ServerVersionNumber
      // is at least 5 * 10000 = 50000.
      _btKillQuery.Enabled = _btCancelStatement.Enabled = _btKillUser.Enabled && !(GetDataConnection().ServerVersionNumber < 5 * 10000);
    }
  }

  /// <summary>
  /// Reloads the process list.
  /// </summary>
  protected override void ReloadSessions()
  {
    base.ReloadSessions();
    RefreshList();
  }

  /// <summary>
  /// Updates the information displayed in the InPlace SQL editor.
  /// </summary>
  protected override void ShowSelectedInfo()
  {
    ITextEditor editor = _sqlTextEditor as ITextEditor;
    if (editor != null)
    {
      DataRow row = _gridView.GetDataRow(_gridView.FocusedRowHandle);
      if (row != null)
      {
        try
        {
          // The info column holds the query text and may be DBNull for idle processes; any
          // formatting failure just clears the editor.
          _xllSqlInfo.Value = row["info"];
          editor.Text = (string)_xllSqlInfo.GetFormattedValue(LobFormat.Sql);
        }
        catch (Exception)
        {
          editor.Text = String.Empty;
        }
      }
    }
  }

  /// <summary>
  /// Clears the information displayed in the InPlace SQL editor.
  /// </summary>
  protected override void ClearInfoText()
  {
    ITextEditor editor = _sqlTextEditor as ITextEditor;
    if (editor != null)
    {
      editor.Text = String.Empty;
    }
  }

  /// <summary>
  /// Returns the <see cref="GridColumn"/> whose field name matches the specified name, ignoring case.
  /// </summary>
  /// <param name="columns">
  /// The columns to search.
  /// </param>
  /// <param name="fieldName">
  /// The field name of the searched column.
  /// </param>        
  /// <returns>
  /// The found column, or the result of the base implementation if none matches.
  /// </returns>
  protected override GridColumn FindColumn(GridColumnCollection columns, string fieldName)
  {
    foreach (GridColumn column in columns)
    {
      // The server may return column names in another case ("Id" vs "ID"), so matching ignores
      // case.
      if (String.Compare(column.FieldName, fieldName, true) == 0)
        return column;
    }

    return base.FindColumn(columns, fieldName);
  }

  /// <summary>
  /// Returns the caption for the specified process list field.
  /// </summary>
  /// <param name="fieldName">
  /// The field name. Unknown field names are returned unchanged.
  /// </param>
  protected override string GetColumnCaption(string fieldName)
  {
    if (String.Compare(fieldName, "Id", true) == 0)
      return SessionMessages.SessionIdCaption();
    if (String.Compare(fieldName, "User", true) == 0)
      return SessionMessages.SessionUserCaption();
    if (String.Compare(fieldName, "Host", true) == 0)
      return SessionMessages.SessionHostCaption();
    if (String.Compare(fieldName, "Db", true) == 0)
      return SessionMessages.SessionDbCaption();
    if (String.Compare(fieldName, "Command", true) == 0)
      return SessionMessages.SessionCommandCaption();
    if (String.Compare(fieldName, "Time", true) == 0)
      return SessionMessages.SessionTimeCaption();
    if (String.Compare(fieldName, "State", true) == 0)
      return SessionMessages.SessionStateCaption();
    else
      return fieldName;
  }

  /// <summary>
  /// Sets the captions of the grid columns when the specified table is the sessions table.
  /// </summary>
  /// <param name="tableName">
  /// The name of the table shown in the grid.
  /// </param>
  protected override void ApplyColumnCaptions(string tableName)
  {
    // Captions are applied only to the table filled by RefreshList, which uses the "Sessions"
    // name.
    if (tableName.Equals("Sessions"))
    {
      GridColumnCollection columns = _gridView.Columns;
      foreach (GridColumn column in columns)
      {
        if (column != null)
        {
          column.Caption = GetColumnCaption(column.FieldName);
        }
      }
    }
  }

  /// <summary>
  /// Kills the connection of the selected session.
  /// </summary>
  protected override void KillSelected()
  {
    KillSessionOrStatement(KillMode.Session);
  }

  #endregion

  #region Helper methods

  /// <summary>
  /// Returns the corresponding kill command for the specified kill mode.
  /// </summary>
  /// <param name="kind">
  /// Kill statement which specifies the current connection or query thread.
  /// http://dev.mysql.com/doc/refman/5.1/en/kill.html
  /// </param>
  /// <param name="processId"></param>
  private string GetKillCommand(KillMode kind, string processId)
  {
    // Servers below 5.0 (number under 50000) accept only the plain KILL form for connections.
    string killFormat = (kind == KillMode.Session) ? ((GetDataConnection().ServerVersionNumber < 5*10000)?"KILL {0}":"KILL CONNECTION {0}") : "KILL QUERY {0}";

    long id;
    // The id is parsed as an integer and formatted back, so only digits reach the statement text;
    // a non-numeric id gives an empty command.
    if (!long.TryParse(processId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
      return String.Empty;

    return String.Format(killFormat, id.ToString(CultureInfo.InvariantCulture));
  }

  private void RefreshList()
  {
    bool gotException = false;

    // The locked connection must be handed back in finally; the fatal-error flag tells the pool
    // whether to discard it.
    DataConnectionHandle connection = (DataConnectionHandle)LockDataConnection();

    try
    {
      _selectCommand.Connection = (IDbConnection)connection;
      _selectCommand.CommandType = CommandType.Text;
      _selectCommand.CommandText = "SHOW FULL PROCESSLIST";

      _daSessions.SelectCommand = (SessionCommand)_selectCommand;
      _daSessions.Fill(_dsSessions, "Sessions");
    }
    catch (Exception ex)
    {
      // Stops automatic refresh so a failing server is not queried again on every tick before the
      // error is shown.
      _tmRefresh.Stop();
      gotException = GetDataConnection().IsFatalError(ex);

      throw WrapException(ex);
    }
    finally
    {
      if (connection != null)
      {
        GetDataConnection().UnlockIDbConnection((IDbConnection)connection, gotException);
      }

      // Detaches the shared command from the connection so it does not keep a reference to a
      // handle already unlocked.
      _selectCommand.Connection = null;
      _selectCommand.Parameters.Clear();
    }
  }

  #endregion

  private void KillSessionOrStatement(KillMode kind)
  {
    // While true, UpdateButtonStates keeps the kill buttons disabled so a second kill cannot start
    // during the confirmation prompt.
    this.lockingSelectedRow = true;

    try
    {
      DataRow row = _gridView.GetDataRow(_gridView.FocusedRowHandle);

      if (row != null)
      {
        string session = row["Id"].ToString();

        string message = (kind == KillMode.Session) ? SessionMessages.AskKillSession() : SessionMessages.AskKillQuery();

        if (ServiceManager.Messages.AskQuestion(this, String.Format(message, session), ResourceStrings.WarningCaption()))
        {
          string killCmd = GetKillCommand(kind, session);

          // Runs on the script output with no explicit connection; an empty command reaches this
          // call when the id did not parse.
          ScriptOutput.ExecuteImmediate(null, killCmd, true);

          RefreshGrids(killCmd);
        }
      }
    }
    finally
    {
      this.lockingSelectedRow = false;
    }

  }

  /// <summary>
  /// Kills every listed connection whose User text equals the focused row's user, including the
  /// current tool's own connection if it matches.
  /// </summary>
  private void KillUser()
  {
    this.lockingSelectedRow = true;

    // Commands are batched here and executed together in finally, so they run even if the loop
    // throws partway.
    StringBuilder killCmd = new StringBuilder(128);

    try
    {
      DataRow row = _gridView.GetDataRow(_gridView.FocusedRowHandle);

      if (row != null)
      {
        string user = row["User"].ToString();
        string message = SessionMessages.AskKillUser();

        if (ServiceManager.Messages.AskQuestion(this, String.Format(message, user), ResourceStrings.WarningCaption()))
        {
          DataTable table = _dsSessions.Tables["Sessions"];

          foreach (DataRow tableRow in table.Rows)
          {
            object userValue = tableRow["User"];

            // Matches exactly and case-sensitively on the string form; a DBNull user becomes an
            // empty string and matches other empty-user rows.
            if ((userValue != null) && (userValue.ToString() == user))
            {
              string command = GetKillCommand(KillMode.Session, tableRow["Id"].ToString());
              killCmd.Append(command + System.Environment.NewLine);

              RefreshGrids(command);
            }
          }
        }
      }
    }
    finally
    {
      // Runs also when the user declines or no row is focused; the builder is then empty.
      ScriptOutput.ExecuteImmediate(null, killCmd.ToString(), true);
      this.lockingSelectedRow = false;
    }
  }

  private void UpdateSqlEditorSettings()
  {
    ITextEditor editor = _sqlTextEditor as ITextEditor;

    if (editor != null)
    {
      // Without a connection the parser is cleared so no dialect-specific highlighting is used.
      editor.Parser = (ICodeSyntaxParser)((GetDataConnection() == null) ? null : (ParserFactory)(GetDataConnection() as DataConnectionSupport).Factory.CreateObject("SyntaxParser"));
    }

    if (_sqlTextEditor != null)
    {
      _sqlTextEditor.Enabled = (GetDataConnection() != null);
    }
  }

  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this._btKillQuery = new DevExpress.XtraBars.BarButtonItem();
    this._btCancelStatement = new DevExpress.XtraBars.BarButtonItem();
    this._btKillUser = new DevExpress.XtraBars.BarButtonItem();
    this._btDisconnect = new DevExpress.XtraBars.BarButtonItem();
    this._sqlTextEditor = new System.Windows.Forms.Control();
    ((ISupportInitialize)(this._barManager)).BeginInit();
    ((ISupportInitialize)(this._popupMenu)).BeginInit();
    this._sqlTextEditor.SuspendLayout();
    this.SuspendLayout();
    // 
    // _contentPanel
    // 
    this._contentPanel.Controls.Add(this._sqlTextEditor);
    // 
    // _sqlTextEditor
    // 
    this._sqlTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this._sqlTextEditor.Location = new System.Drawing.Point(0, 0);
    this._sqlTextEditor.Name = "edSqlText";
    this._sqlTextEditor.TabIndex = 3;
    // 
    // _barManager
    // 
    this._barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
          this._btCancelStatement,
          this._btKillQuery,
          this._btDisconnect,
          this._btKillUser});
    // 
    // _barMain
    // 
    this._barMain.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this._btKillQuery));
    this._barMain.LinksPersistInfo.Insert(3, new DevExpress.XtraBars.LinkPersistInfo(this._btKillUser));
    // 
    // _btKillQuery
    // 
    this._btKillQuery.Enabled = false;
    this._btKillQuery.Id = 17;
    this._btKillQuery.Name = "btKillQuery";
    this._btKillQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.KillSession);
    // 
    // _btCancelStatement
    // 
    this._btCancelStatement.Enabled = false;
    this._btCancelStatement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.KillSession);
    // 
    // _btKillUser
    // 
    this._btKillUser.Enabled = false;
    this._btKillUser.Id = 17;
    this._btKillUser.Name = "btKillUser";
    this._btKillUser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.KillUser);
    // 
    // _btDisconnect
    // 
    this._btDisconnect.Enabled = false;
    this._btDisconnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.KillUser);
    // 
    // _popupMenu
    // 
    this._popupMenu.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this._btKillQuery));
    this._popupMenu.LinksPersistInfo.Insert(3, new DevExpress.XtraBars.LinkPersistInfo(this._btKillUser));
    // 
    // _refreshTimer
    // 
    this._refreshTimer.Interval = 100;
    ((ISupportInitialize)(this._barManager)).EndInit();
    ((ISupportInitialize)(this._popupMenu)).EndInit();
    this._sqlTextEditor.ResumeLayout(false);
    this.ResumeLayout(false);

  }

  private Control _sqlTextEditor;
  private SessionAdapter _daSessions;
  private ProcessListView _xllSqlInfo;
  private IContainer components;
  private BarButtonItem _btKillQuery;
  private BarButtonItem _btCancelStatement;
  private BarButtonItem _btKillUser;
  private BarButtonItem _btDisconnect;

  private void InitializeLocalizedText()
  {
    _btDisconnect.Caption = ButtonTexts.DisconnectCaption();
    _btDisconnect.Hint = ButtonTexts.DisconnectHint();

    _btKillUser.Caption = ButtonTexts.KillUserCaption();
    _btKillUser.Hint = ButtonTexts.KillUserHint();

    _btCancelStatement.Caption = ButtonTexts.CancelStatementCaption();
    _btCancelStatement.Hint = ButtonTexts.CancelStatementHint();

    _btKillQuery.Caption = ButtonTexts.KillQueryCaption();
    _btKillQuery.Hint = ButtonTexts.KillQueryHint();
  }

  /// <summary>
  /// Although named KillSession, this cancels only the running query; whole connections are closed
  /// through KillSelected.
  /// </summary>
  private void KillSession(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    KillSessionOrStatement(KillMode.Query);

    // Refresh runs after the kill so the list reflects the removed process immediately.
    ForceRefreshGrid();
  }


  private void KillUser(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    KillUser();

    ForceRefreshGrid();
  }
}
