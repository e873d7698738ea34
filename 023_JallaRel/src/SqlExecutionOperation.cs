/*
 * Runs SQL text against a connection supplied through IAsyncSqlOperation, either as a whole script
 * or as a selected fragment. It routes results to the data view, the text output pane, the SQL log
 * and the error list. Setting ConnectionSupport builds or rebinds the command and script objects.
 * PrepareExecution then sets the command text, opens and locks the connection, prompts for missing
 * input parameters and clears old errors, and Execute runs each statement the script object
 * yields. Work that touches windows goes through Executer unless RedirectToOutput is set, and
 * HandleException decides for each failure whether the script goes on; ExecuteCommandText is a
 * separate synchronous path that runs a stored procedure with parameter dialogs.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Threading;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

/// <summary>
/// Besides the interface members, keeps per-run flags (FAborted, FSkipErrorPrompt, FStopOnError,
/// FFirstError) that PrepareExecution and Execute reset and HandleException reads and updates.
/// </summary>
internal class SqlExecutionOperation : OperationBase, IAsyncSqlOperation, IDisposable
{
  private IDataConnectionSupport FConnection = null;
  /// <summary>
  /// Command reused across runs; its Parameters collection carries the user's values from run to
  /// run and is rebuilt after multi-statement scripts.
  /// </summary>
  private IDbCommandWrapper FCommand = null;
  /// <summary>
  /// Script object that turns ScriptText into the Statements list Execute walks; its count also
  /// decides single-statement formatting in OperationCompleted and HandleException.
  /// </summary>
  private DbScript FStatements = null;
  /// <summary>
  /// Per-run state: current statement, index, kind, timing, record count and error flags, which
  /// OperationCompleted also reads to build the status text.
  /// </summary>
  private ExecutionState FState;
  /// <summary>
  /// Built once so Executer.BeginInvoke can marshal WriteOutput onto the UI thread.
  /// </summary>
  private WriteOutputDelegate FWriteOutput;
  private ExceptionHandlerDelegate FExceptionHandler;
  /// <summary>
  /// Cleared before each statement; if it is set during the statement, Execute skips result
  /// handling for that statement and withholds ShowData at the end.
  /// </summary>
  protected bool SetEditCursor;

  private event StatementExecuteEventHandler StatementExecuting;
  private event ShowDataEventHandler ShowData;

  public SqlExecutionOperation()
  {
    FState = new ExecutionState();
    FWriteOutput = new WriteOutputDelegate(WriteOutput);
    FExceptionHandler = new ExceptionHandlerDelegate(HandleException);
    // After each run OperationCompleted writes the completed line for scripts and picks the status
    // text.
    Completed += new AsyncOperationEventHandler(OperationCompleted);
  }

  public void Dispose()
  {
    // Only the command is disposed; the script object and connection stay untouched.
    if (FCommand != null)
      ((IDisposable)FCommand).Dispose();
  }

  IDataConnectionSupport IAsyncSqlOperation.ConnectionSupport 
  { 
    get
    {
      lock (this)
      {
        return this.FConnection; 
      }
    }
    set
    {
      IDbCommandWrapper NewCommand;
      DbScript NewScript;

      lock (this)
      {
        // Assigning the same connection again does nothing, so the hooks fire only on a real
        // change, in the order detaching, cleared (when null), attached.
        if (FConnection != value)
        {
          OnConnectionDetaching();
          if (value == null)
          {
            OnConnectionCleared();
            // Only the connection is detached; command and script keep their text and parameters
            // for a later connection.
            if (FCommand != null)
              ((IDbCommand)FCommand).Connection = null;
            if (FStatements != null)
              FStatements.Connection = null;
          }
          else
          {
            // A throwaway command from the new connection supplies the provider-specific type,
            // connection and timeout.
            NewCommand = value.CreateCommand(String.Empty);
            // Same-type commands are rebound instead of replaced, so parameters the user entered
            // survive a connection switch; a different provider type gets the new command.
            if (FCommand == null || FCommand.GetType() != NewCommand.GetType())
              FCommand = NewCommand;
            else
            {
              ((IDbCommand) FCommand).Connection = ((IDbCommand)NewCommand).Connection;
              ((IDbCommand) FCommand).CommandTimeout = ((IDbCommand)NewCommand).CommandTimeout;
            }
            // The script object follows the same rule: reused if its type matches, otherwise
            // replaced.
            NewScript = (DbScript)value.CreateScript(String.Empty);
            if (FStatements == null || FStatements.GetType() != NewScript.GetType())
             FStatements = NewScript;
            else
              FStatements.Connection = NewScript.Connection;
          }
          FConnection = value;
          if (FConnection != null)
            OnConnectionAttached();
        }
      }
    }
  }

  /// <summary>
  /// Returns the shared command; ParameterDialog edits its parameters in place.
  /// </summary>
  public IDbCommandWrapper GetCommand()
  {
    return FCommand;
  }
  
  private IErrorProvider FErrorProvider;

  IErrorProvider IAsyncSqlOperation.ErrorProvider
  {
    get
    {
      lock (this)
      {
        return FErrorProvider;
      }
    }
    set
    {
      lock (this)
      {
        FErrorProvider = value;
      }
    }
  }

  /// <summary>
  /// Selected region for fragmentary runs, X as column and Y as line; its Location becomes
  /// FState.InitialSelection and its bounds decide which errors a fragmentary run clears.
  /// </summary>
  Rectangle FTreeRange = Rectangle.Empty;

  public Rectangle GetSelectionRange()
  {
    return FTreeRange;
  }

  public void SetSelectionRange(Rectangle value)
  {
    FTreeRange = value;
  }

  /// <summary>
  /// Text run when IsFragmentaryExecute is set; Execute empties it in its finally block, so each
  /// fragmentary run needs it set again.
  /// </summary>
  private string FFragmentaryText = "";

  public string GetStatementText()
  {
    return FFragmentaryText;
  }

  public void SetStatementText(string value)
  {
    FFragmentaryText = value;
  }

  /// <summary>
  /// FIgnoreErrors seeds FSkipErrorPrompt in each PrepareExecution; an answer in HandleException's
  /// prompt rewrites both.
  /// </summary>
  private bool FIgnoreErrors;
  private bool FSkipErrorPrompt;

  public bool GetIgnoreErrors()
  {
    return FIgnoreErrors;
  }

  public void SetIgnoreErrors(bool value)
  {
    FIgnoreErrors = value;
  }

  bool FIsFragmentaryExecute = false;

  bool IAsyncSqlOperation.IsFragmentaryExecute 
  {
    get { return FIsFragmentaryExecute; }
    set 
    {
      // Switching mode drops the old selection and fragment text so one mode never runs with the
      // other's leftovers.
      if (FIsFragmentaryExecute != value) 
      {
        FIsFragmentaryExecute = value;
        FTreeRange = Rectangle.Empty;
        FFragmentaryText = "";
      }
    } 
  }

  /// <summary>
  /// Identifies the source document; when null or empty, errors only go to the output pane and the
  /// error list is neither cleared nor filled.
  /// </summary>
  string FMoniker = null;

  string IAsyncSqlOperation.Moniker 
  {
    get { return FMoniker; }
    set { FMoniker = value; } 
  }

  /// <summary>
  /// Page size for single-statement selects; zero fetches everything, and OpenReader sets it to
  /// zero when paged reading fails.
  /// </summary>
  int FPageLength = 0;

  int IAsyncSqlOperation.PageLength 
  {
    get { return FPageLength; }
    set { FPageLength = value; } 
  }

  int FPageOffset = 0;

  int IAsyncSqlOperation.PageOffset 
  {
    get { return FPageOffset; }
    set { FPageOffset = value; } 
  }

  private string FSql;

  string IAsyncSqlOperation.Sql
  {
    get
    {
      lock (this)
      {
        return FSql;
      }
    }
    set
    {
      lock (this)
      {
        // A false result from CheckAndSetAsInProgress ends the assignment with
        // AlreadyRunningException before FSql or the command text change.
        if (!CheckAndSetAsInProgress())
          throw new AlreadyRunningException();
        FSql = value;
        if (FCommand != null) 
          ((IDbCommand)FCommand).CommandText = FSql;
      }
    }
  }

  /// <summary>
  /// When set, result sets are written as text lines to the "Text Result" pane instead of a
  /// DataSet, and OpenReader does not page.
  /// </summary>
  private bool FTextMode = false;

  bool IAsyncSqlOperation.TextMode
  {
    get
    {
      lock (this)
      {
        return FTextMode;
      }
    }
    set
    {
      lock (this)
      {
        FTextMode = value;
      }
    }
  }

  private bool FNavigateToError = true;

  bool IAsyncSqlOperation.NavigateToError
  {
    get
    {
      lock (this)
      {
        return FNavigateToError;
      }
    }
    set
    {
      lock (this)
      {
        FNavigateToError = value;
      }
    }
  }

  /// <summary>
  /// When on, script headers, each statement's text and the completion line are also written to the
  /// "SQL Log" pane.
  /// </summary>
  private bool FSqlLogEnabled = false;
  
  public bool IsSqlLogEnabled()
  {
    lock (this)
    {
      return FSqlLogEnabled;
    } 
  }

  public void SetSqlLogEnabled(bool value)
  {
    lock (this)
    {
      FSqlLogEnabled = value;
    }
  }

  /// <summary>
  /// Gates FShowOutput: only with it on can the first statement show the output window.
  /// </summary>
  private bool FAutoReportEnabled = true;

  public bool GetAutoReportEnabled()
  {
    return FAutoReportEnabled;
  }

  public void SetAutoReportEnabled(bool value)
  {
    FAutoReportEnabled = value;
  }

  /// <summary>
  /// FStopOnError comes from the options in PrepareExecution; when set, any statement error ends
  /// the script without asking.
  /// </summary>
  private bool FStopOnError;
  private bool FShowOutput;
  private bool FActivateOutput;
  /// <summary>
  /// Set by HandleException from IsFatalError and passed on when the connection is unlocked.
  /// </summary>
  private bool FAborted;
  /// <summary>
  /// First error of the current run, reset at the start of Execute so NavigateToFirstError keeps
  /// pointing at it for the rest of the run.
  /// </summary>
  private IError FFirstError;
  private bool FRedirectToDataWindow;

  event StatementExecuteEventHandler IAsyncSqlOperation.StatementExecuting 
  {
    add { StatementExecuting += value; }
    remove { StatementExecuting -= value; }
  }

  /// <summary>
  /// Runs SQL as a stored procedure on the calling thread behind the wait indicator: input
  /// parameters are asked for, a result set goes to the default data view, output values are shown
  /// read-only and the timing goes to the output pane.
  /// </summary>
  public void ExecuteCommandText(string SQL)
  {
    IDbCommandWrapper Command = null;
    string ErrorLog = "";
    IDataReader Reader = null;
    bool Aborted = false;

    ServiceManager.Wait.Start();
    try
    {
      FConnection.Open();
      // The command is built from the connection, set to fetch all rows and bound to a locked
      // connection before CreateParameters reads the procedure's parameters.
      Command = FConnection.CreateCommand(SQL);
      ((IDbCommand)Command).CommandType = CommandType.StoredProcedure;
      Command.FetchAll = true;
      ((IDbCommand)Command).Connection = FConnection.LockIDbConnection();
      Command.CreateParameters();
      // One dialog edits all parameters, so it opens once at the first input or in/out parameter;
      // Cancel returns early and the finally block still unlocks the connection and stops the wait
      // indicator.
      if (((IDbCommand)Command).Parameters != null && ((IDbCommand)Command).Parameters.Count > 0)
      {
        foreach (IDbDataParameter Parameter in ((IDbCommand)Command).Parameters)
        {
          if (Parameter.Direction == ParameterDirection.Input ||
            Parameter.Direction == ParameterDirection.InputOutput)
          {
            ParametersEditor Editor = (ParametersEditor)FConnection.Factory.CreateObject("ParametersEditor");
            Editor.ShowResult = false;
            ParameterDialog ParamsForm = new ParameterDialog(Command, Editor);
            if (ParamsForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.Cancel)
              return;
            else
              break;
          }
        }
      }

      long InitialMoment = EditorHelper.QueryPerformanceCounter();
      Reader = OpenReader(Command, true);
      // ExecTime is rounded to three decimals; anything under 0.001 is reported with the
      // less-than-a-millisecond text instead of 0.
      double ExecTime = Math.Round(EditorHelper.QueryPerformanceTimeInterval(InitialMoment), 3);

      bool NeedStatusLog = true;
      if (Reader.FieldCount > 0)
      {
        ServiceManager.StatusBar.SetText(String.Empty);
        DataSet DataSet = FConnection.CreateDataSet();
        // A subclass may fill the DataSet itself through HandleDataSet; otherwise one read-only
        // table named with InformationResult is filled from the reader.
        if (!HandleDataSet(DataSet, Command, Reader))
        {
          IDbDataTableWrapper Table = FConnection.CreateDataTable();
          Table.SelectCommand = Command;
          Table.TableName = ResourceStrings.InformationResult;
          Table.Open(Reader);
          Table.Fill();
          ((Hashtable)Table.ExtendedProperties)["ReadOnly"] = true;
          DataSet.Tables.Add((DataTable)Table);
        }
        IDataView View = ServiceManager.DataView.DefaultDataView;
        View.ConnectionSupport = FConnection;
        ((IDbCommand)Command).CommandText = "";
        View.ViewData(DataSet);
        ServiceManager.DataView.Window.Activate();
        // Data shown in the view replaces the message box that would otherwise report success.
        NeedStatusLog = false;
      }
      else
      {
        ServiceManager.Output.Window.Activate();
        Reader.Close();
        NeedStatusLog = true;
      }
      // Output, in/out and return values are shown in one read-only dialog, which also replaces
      // the message box.
      foreach (IDbDataParameter Parameter in ((IDbCommand)Command).Parameters)
      {
        if (Parameter.Direction == ParameterDirection.Output ||
           Parameter.Direction == ParameterDirection.InputOutput ||
           Parameter.Direction == ParameterDirection.ReturnValue)
        {
          ParametersEditor Editor = (ParametersEditor)FConnection.Factory.CreateObject("ParametersEditor");
          Editor.ShowResult = false;
          Editor.ReadOnly = true;
          ParameterDialog ParamsForm = new ParameterDialog(Command, Editor);
          ParamsForm.ShowDialog(ServiceManager.MainWindow);
          NeedStatusLog = false;
          break;
        }
      }
      if (ExecTime < 0.001)
        ErrorLog = String.Format(ResourceStrings.ExecutedSuccessfully, SQL, ResourceStrings.LessThanAMillisecond);
      else
        ErrorLog = String.Format(ResourceStrings.ExecutedSuccessfully, SQL, ExecTime);
      ServiceManager.Output.OutputString("General", ErrorLog);
      if (NeedStatusLog)
        ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, ErrorLog);
    }
    catch (Exception e)
    {
      // Aborted records whether the provider deems the failure fatal, and the finally block passes
      // it when unlocking.
      Aborted = FConnection.IsFatalError(e);
      // A SystemException is written to output and rethrown as ApplicationException carrying the
      // SQL and message; an InvalidCastException is shown with the bad-argument text instead of
      // its own message.
      if (e is SystemException)
      {
        ErrorLog = String.Format(ResourceStrings.ErrorWhileExecuting, SQL);
        String Message = e is InvalidCastException ? ResourceStrings.BadArgument : e.Message;
        ServiceManager.Output.OutputString("General", ErrorLog + ' ' + Message);
        ServiceManager.Output.Window.Activate();
        throw new ApplicationException(ErrorLog + "\n\n" + Message, e);
      }
    }
    finally
    {
      if (Command != null && ((IDbCommand)Command).Connection != null)
        FConnection.UnlockIDbConnection(((IDbCommand)Command).Connection, Aborted);
      if (Reader != null)
        Reader.Close();
      ServiceManager.Wait.Stop();
    }
  }

  /// <summary>
  /// Logs the statement to "SQL Log" and starts the asynchronous run through Invoke.
  /// </summary>
  public virtual void ExecuteNamedObject(string statement, DbObject Item)
  {
    StatementText = statement;
    ServiceManager.Output.OutputString("SQL Log", StatementText);
    Invoke();
  }

  /// <summary>
  /// Returning true makes a single-statement run unlock its connection right after execution, with
  /// no "FetchConnection" left on the DataSet for later fetching.
  /// </summary>
  protected virtual bool KeepConnectionOpen()
  {
    return false; 
  }

  #region IAsyncSqlOperation implementation

  /// <summary>
  /// Returns false to skip the run: no connection, an open failure, or a cancelled parameter
  /// dialog.
  /// </summary>
  override protected bool PrepareExecution()
  {
    if (IsFragmentaryExecute)
      ((IDbCommand)FCommand).CommandText = this.GetStatementText();
    else
      ((IDbCommand)FCommand).CommandText = this.StatementText;
    // OperationAbortedException passes through; any other open failure is reported and the run is
    // skipped.
    try
    {
      if (FConnection != null)
        FConnection.Open();
      else
        return false;
    }
    catch (OperationAbortedException)
    {
      throw;
    }
    catch (Exception e)
    {
      ServiceManager.HandleException(this, e);
      return false;
    }
    ((IDbCommand)FCommand).Connection = ConnectionSupport.LockIDbConnection();
    // The connection locked just above stays with FCommand for Execute, whose finally block
    // unlocks it; the cancel path below unlocks it itself.
    for (int i = 0; i < ((IDbCommand)FCommand).Parameters.Count; i++)
    {
      DbParameter CurrentParameter = (DbParameter)((IDbCommand)FCommand).Parameters[i];

      // The first input parameter with no value opens a single dialog for the whole command; OK
      // ends the scan.
      if (CurrentParameter.Direction == ParameterDirection.Input &&
        CurrentParameter.Value == null)
      {
        ParametersEditor Editor = (ParametersEditor)ConnectionSupport.Factory.CreateObject("ParametersEditor");
        Editor.ShowResult = false;
        ParameterDialog ParamsForm = new ParameterDialog(GetCommand(), Editor);
        if (ParamsForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
          break;
        else
        {
          ConnectionSupport.UnlockIDbConnection(((IDbCommand)FCommand).Connection, false);
          return false;
        }
      }
    }
    if (FMoniker != null && FMoniker != "")
    {
      // A full run clears every error of the document; a fragmentary run clears only errors inside
      // the selected range.
      if (!IsFragmentaryExecute)
        ServiceManager.ErrorList.RemoveErrors(FMoniker);
      else
      {
        for (int i = ServiceManager.ErrorList.Count - 1; i >= 0; i--)
        {
          IError Error = (IError)ServiceManager.ErrorList[i];
          int CurErrLine = Error.Line - 1;
          int CurErrColumn = Error.Column - 1;
          Point TreeStart = new Point(FTreeRange.Left, FTreeRange.Top);
          Point TreeEnd = new Point(FTreeRange.Left < FTreeRange.Right ? FTreeRange.Right :
            FTreeRange.Left + FTreeRange.Width, FTreeRange.Bottom);
          if (Error.Moniker == FMoniker)
            if ((CurErrLine > TreeStart.Y || (CurErrLine == TreeStart.Y && CurErrColumn >= TreeStart.X)) &&
              (CurErrLine < TreeEnd.Y || (CurErrLine == TreeEnd.Y && CurErrColumn <= TreeEnd.X)))
              ServiceManager.ErrorList.RemoveError(Error);
        }
      }
    }
    statementInformation = ResourceStrings.ExecutingStatus;
    FAborted = false;
    // Each run starts with the prompt setting from FIgnoreErrors and re-reads both options, so
    // changes made between runs apply.
    FSkipErrorPrompt = FIgnoreErrors;
    FRedirectToDataWindow = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
    FStopOnError = (bool)ServiceManager.Options.GetValue("StopOnError");
    return true;
  }

  /// <summary>
  /// Runs the statements in order on the operation's thread, collecting grid results in one DataSet
  /// shown at the end; a failed statement either continues the loop or rethrows.
  /// </summary>
  protected override void Execute()
  {
    IDbCommandWrapper cloneCommand = null;
    IDataReader Reader = null;
    int NumberExecStatements = 0;
    int ExecutedCurStatementCount = 0;
    FFirstError = null;
    // Snapshot of the command's parameters; each statement restores values by name from it, and
    // after a script the finally block rebuilds the collection from it.
    cloneCommand = (IDbCommandWrapper)((ICloneable)FCommand).Clone();

    DataSet DataSet = FConnection.CreateDataSet();

    IDbDataTableWrapper ResultTable = null;
    FState.InitialSelection = FTreeRange.Location;
    if (FIsFragmentaryExecute)
      FStatements.ScriptText = FFragmentaryText;
    else
      FStatements.ScriptText = StatementText;
    // A single statement (or empty script) gets paging, record counting, deferred fetching and the
    // Caption prefix; a longer script gets a header line and full fills.
    bool SingleStatement = FStatements.Statements.Count <= 1;
    FState.IsSingleStatement = SingleStatement;
    if (!SingleStatement)
    {
      string ScriptName = String.Format(ResourceStrings.ExecutingScript, OperationName);
      if (RedirectToOutput)
      {
        WriteOutput("General", ScriptName, false, false);
        if (IsSqlLogEnabled())
          WriteOutput("SQL Log", ScriptName, false, false);
      }
      else
      {
        // BeginInvoke queues the write on the UI thread without waiting, so output order follows
        // queue order.
        Executer.BeginInvoke(FWriteOutput, new object[] { "General", ScriptName, false, false });
        if (IsSqlLogEnabled())
          Executer.BeginInvoke(FWriteOutput, new object[] { "SQL Log", ScriptName, false, false });
      }
    }
    int i = 0;
    NumberExecStatements = FStatements.Statements.Count;
    try
    {
      for (; i < NumberExecStatements; i++)
      {
        try
        {
          SetEditCursor = false;
          FState.Statement = FStatements.Statements[i];
          if (RedirectToOutput)
          {
            if (StatementExecuting != null)
              StatementExecuting(this, FState.Statement);
          }
          else
          {
            // The StatementExecuting handlers run on the UI thread; the loop polls every 1000 ms
            // so an abort request stops the wait.
            IAsyncResult ar = BeginCallEU(StatementExecuting, new object[] { this, FState.Statement });
            if (ar != null)
            {
              do
              {
                if (CheckAborting())
                  break;
              }
              while (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle }, 1000, false) ==
                WaitHandle.WaitTimeout);
            }
          }
          lock (this)
          {
            FState.StatementIndex = i;
          }
          if (CheckAborting())
            throw new OperationAbortedException();
          String text = FState.Statement.Text;
          FState.Text = text;
          FState.StatementIndex = i;
          // Create statements run with parameter checking off and no parameters, so parameter
          // markers in their text are not bound.
          FCommand.ParameterCheck = FState.Kind != StatementKind.Create;
          if (!FCommand.ParameterCheck)
            ((IDbCommand)FCommand).Parameters.Clear();
          ((IDbCommand)FCommand).CommandText = text;
          // Parameters found in the new statement take cloned values from the snapshot with the
          // same name, so user-entered values carry from statement to statement.
          for (int j = 0; j < ((IDbCommand)FCommand).Parameters.Count; j++)
          {
            int NamedParamIndex = ((IDbCommand)cloneCommand).Parameters.IndexOf(
              ((IDataParameter)((IDbCommand)FCommand).Parameters[j]).ParameterName);
            if (NamedParamIndex > -1)
            {
              ((IDbCommand)FCommand).Parameters[j] =
                ((ICloneable)((IDbCommand)cloneCommand).Parameters[NamedParamIndex]).Clone();
            }
          }
          if (IsSqlLogEnabled())
          {
            if (RedirectToOutput)
              WriteOutput("SQL Log", text, false, false);
            else
              Executer.BeginInvoke(FWriteOutput, new object[] { "SQL Log", text, false, false });
          }
          // For a single select or show, a record-count query is prepared; a non-fatal failure
          // only turns counting off, a fatal one is rethrown.
          if (SingleStatement)
          {
            if (FState.Kind == StatementKind.Select || FState.Kind == StatementKind.Show)
            {
              ResultTable = FConnection.CreateDataTable();
              ResultTable.SelectCommand = FCommand;
              ResultTable.QueryRecordCount = true;
              try
              {
                ResultTable.Prepare();
              }
              catch (QueryRecordCountException E)
              {
                if (FConnection.IsFatalError(E.InnerException))
                  throw E.InnerException;
                ResultTable.QueryRecordCount = false;
              }
            }
          }
          Reader = OpenReader(FCommand, SingleStatement);
          if (CheckAborting())
            throw new OperationAbortedException();
          // Statements that set SetEditCursor or give no reader are skipped without result
          // handling or output message.
          if (SetEditCursor || Reader == null)
          {
            if (Reader != null && !Reader.IsClosed)
              Reader.Close();
            continue;
          }

          if (FState.HasResultSet)
          {
            FState.StartTiming();
            ++ExecutedCurStatementCount;
            if (!FTextMode)
            {
              // The result stays editable only if every column reports the same non-empty base
              // schema and table; for example columns from t1 and t2 in schema s make it
              // read-only, as does an empty schema table.
              DataTable SchemaTable = Reader.GetSchemaTable();
              bool ReadOnly = false;
              if (SchemaTable.Rows.Count > 0)
              {
                string FirstSchema = "";
                string FirstTable = "";
                for (int k = 0; k < SchemaTable.Rows.Count; k++)
                {
                  object Value = SchemaTable.Rows[k]["BaseSchemaName"];
                  string SchemaName = Convert.IsDBNull(Value) ? null : (string)Value;
                  Value = SchemaTable.Rows[k]["BaseTableName"];
                  string TableName = Convert.IsDBNull(Value) ? null : (string)Value;
                  if (k == 0)
                  {
                    if (SchemaName == null || SchemaName == "" || TableName == null || TableName == "")
                    {
                      ReadOnly = true;
                      break;
                    }
                    FirstSchema = SchemaName;
                    FirstTable = TableName;
                  }
                  else if (FirstSchema != SchemaName || FirstTable != TableName)
                  {
                    ReadOnly = true;
                    break;
                  }
                }
              }
              else
                ReadOnly = true;
              // HandleDataSet returning false means the base table path: a new or reused
              // ResultTable with a cloned select command, the read-only flag and the schema.
              if (!this.HandleDataSet(DataSet, FCommand, Reader))
              {
                if (ResultTable == null)
                  ResultTable = FConnection.CreateDataTable();
                ResultTable.SelectCommand = (IDbCommandWrapper)((ICloneable)FCommand).Clone();
                ((Hashtable)ResultTable.ExtendedProperties)["ReadOnly"] = ReadOnly;
                ((Hashtable)ResultTable.ExtendedProperties).Add("Schema", SchemaTable);
                DataSet.Tables.Add((DataTable)ResultTable);
                ResultTable.Open(Reader);
                if (CheckAborting())
                  throw new OperationAbortedException();
                // A single statement with paging fills only one page; without paging it leaves the
                // rows unread and stores the connection as "FetchConnection" unless
                // KeepConnectionOpen is true. Scripts fill completely.
                if (((DbDataReader)Reader).HasRows)
                {
                  if (SingleStatement)
                  {
                    if (FPageLength > 0)
                      ResultTable.FillPage(FPageOffset, FPageLength);
                    else if (!KeepConnectionOpen())
                      ((Hashtable)DataSet.ExtendedProperties)["FetchConnection"] = ((IDbCommand)FCommand).Connection;
                  }
                  else
                    ResultTable.Fill();
                }
                else
                  Reader.Close();
                EditorHelper.FillColumnsProperties((DataTable)ResultTable, SchemaTable);
                // RecordCount is -1 when counting was turned off.
                FState.RecordCount = ResultTable.QueryRecordCount ? ResultTable.RecordCount : -1;
                ((IDbCommand)ResultTable.SelectCommand).Connection = null;
                // Nulling it makes the next statement create a fresh table; the line before
                // detaches the cloned command from the connection.
                ResultTable = null;
              }
            }
            else if (RedirectToOutput)
              FState.RecordCount = OutputSelect(Reader);
            else
              FState.RecordCount = (int)Executer.Invoke(new ReadResultDelegate(OutputSelect), new object[] { Reader });
            FState.StopTiming(ExecutionPhase.Fetch);
          }
          else if (Reader != null && !Reader.IsClosed)
            Reader.Close();

          // Shows the output window only for the first statement, with auto-report on, and only if
          // it is a script or returned no result set.
          FShowOutput = FAutoReportEnabled && i == 0 && (NumberExecStatements > 1 || !FState.HasResultSet);
          // Equivalent to: no result set, or a result set shown as a grid.
          FActivateOutput = !FState.HasResultSet || FState.HasResultSet && !FTextMode;
          string Message = FState.ResultMessage;
          if (SingleStatement)
            Message = Caption + ": " + Message;
          if (RedirectToOutput)
            WriteOutput("General", Message, FShowOutput, FActivateOutput);
          else
            Executer.BeginInvoke(FWriteOutput, new object[] { "General", Message, FShowOutput, FActivateOutput });
        }
        catch (Exception E)
        {
          // Any failure marks the run as errored, which later forces the connection unlock in the
          // finally block.
          FState.HasError = true;
          FState.Aborted = CheckAborting();
          try
          {
            // Closing the reader is best-effort; a close failure must not hide the original
            // exception.
            if (Reader != null && !Reader.IsClosed)
              Reader.Close();
          }
          catch
          {
          }
          // During an abort the handler is only queued and ContinueExecution stays false, so the
          // run ends.
          bool ContinueExecution = false;
          if (RedirectToOutput)
            ContinueExecution = HandleException(E);
          else if (CheckAborting())
            Executer.BeginInvoke(FExceptionHandler, new object[] { E });
          else
            ContinueExecution = (bool)Executer.Invoke(FExceptionHandler, new object[] { E });
          if (ContinueExecution)
            continue;
          // A user abort is reported as OperationAbortedException after HandleCancel; other
          // failures rethrow the original exception.
          if (CheckAborting())
          {
            HandleCancel();
            throw new OperationAbortedException();
          }
          throw;
        }
      }
      // The DataSet is shown only if at least one statement returned a result set and none set
      // SetEditCursor.
      if (!SetEditCursor && ExecutedCurStatementCount > 0 && ShowData != null)
      {
        OnDataSetReady(DataSet);
        String defaultTableName = ResourceStrings.InformationResult;
        // One table is named InformationResult; three tables are named InformationResult1,
        // InformationResult2 and InformationResult3.
        if (DataSet.Tables.Count == 1)
          DataSet.Tables[0].TableName = defaultTableName;
        else if (DataSet.Tables.Count > 1)
          for (int tO = 0; tO < DataSet.Tables.Count; tO++) 
            DataSet.Tables[tO].TableName = defaultTableName + (tO + 1);
        if (!FTextMode)
        {
          if (RedirectToOutput)
            ShowData(DataSet);
          else
            Executer.BeginInvoke(ShowData, new object[] { DataSet });
        }
      }
    }
    finally
    {
      if (FConnection != null)
      {
        // The connection is unlocked here after an error, for a single statement that keeps its
        // connection open, or when no deferred fetch holds it. Otherwise it stays with the
        // DataSet's "FetchConnection".
        if (FState.HasError || SingleStatement && KeepConnectionOpen() ||
          !((Hashtable)DataSet.ExtendedProperties).Contains("FetchConnection"))
        {
          ConnectionSupport.UnlockIDbConnection(((IDbCommand)FCommand).Connection, FAborted);
          ((IDbCommand)FCommand).Connection = null;
        }
      }
      // ParameterCheck is turned back on because Create statements switch it off.
      FCommand.ParameterCheck = true;
      // Scripts overwrite parameters statement by statement, so the collection is rebuilt from the
      // snapshot to leave the user's original set.
      if (NumberExecStatements > 1)
      {
        ((IDbCommand)FCommand).Parameters.Clear();
        for (int j = 0; j < ((IDbCommand)cloneCommand).Parameters.Count; j++)
          ((IDbCommand)FCommand).Parameters.Add(((ICloneable)((IDbCommand)cloneCommand).Parameters[j]).Clone());
      }
      FFragmentaryText = "";
    }
  }

  /// <summary>
  /// Override to fill the DataSet from the reader; returning true skips the built-in table.
  /// </summary>
  protected virtual bool HandleDataSet(DataSet dataSet, IDbCommandWrapper command, IDataReader reader)
  {
    return false;
  }

  protected virtual void OnDataSetReady(DataSet dataSet)
  {
  }

  /// <summary>
  /// Tries a paged reader when asked, paging is on and text mode is off, otherwise or on failure a
  /// plain reader; both paths time the execution phase.
  /// </summary>
  protected virtual IDataReader OpenReader(IDbCommandWrapper command, Boolean pagedFetch)
  {
    IDataReader reader = null;
    if (pagedFetch && FPageLength > 0 && !FTextMode)
    {
      try
      {
        FState.StartTiming();
        reader = command.ExecutePageReader(CommandBehavior.Default, FPageOffset, FPageLength);
        FState.StopTiming(ExecutionPhase.Execution);
      }
      catch (InvalidOperationException e)
      {
        // InvalidOperationException turns paging off for this and later runs and falls back to
        // ExecuteReader.
        FPageLength = 0;
        ErrorLogger.CatchException(e);
      }
    }
    if (reader == null)
    {
      FState.StartTiming();
      reader = ((IDbCommand)command).ExecuteReader();
      FState.StopTiming(ExecutionPhase.Execution);
    }
    // HasResultSet and RecordCount come from the reader here; Execute overrides RecordCount with
    // the fetched or counted rows.
    FState.HasResultSet = reader.FieldCount > 0;
    FState.RecordCount = reader.RecordsAffected;
    return reader;
  }
  #endregion

  /// <summary>
  /// Base version places every error at the statement start; override to map provider errors to an
  /// offset inside the statement text.
  /// </summary>
  protected virtual Point GetErrorPosition(string SQL, Exception e)
  {
    return new Point(0, 0);
  }

  #region Private methods

  /// <summary>
  /// Runs after each run: writes the completed line for scripts and sets the status text, then
  /// drops the statement so the state does not hold it.
  /// </summary>
  private void OperationCompleted(object sender, AsyncOperationEventArgs args)
  {
    if (FStatements.Statements.Count > 1)
    {
      string Info = String.Format(ResourceStrings.Completed, Caption);
      WriteOutput("General", Info, FShowOutput, FActivateOutput);
      if (IsSqlLogEnabled())
        ServiceManager.Output.OutputString("SQL Log", Info, false);
    }
    // A script without errors gets the success text; single statements and failed scripts use
    // FState.StatusMessage.
    if (!FState.HasError && FStatements.Statements.Count > 1)
      this.statementInformation = ResourceStrings.ScriptExecutedSuccessfully;
    else
      this.statementInformation = FState.StatusMessage;
    FState.Text = "";
    FState.Statement = null;
  }
  
  protected virtual void OnConnectionDetaching()
  {
  }

  protected virtual void OnConnectionAttached()
  {
  }

  protected virtual void OnConnectionCleared()
  {
  }

  /// <summary>
  /// show brings the output window up without focus; activate is passed on to OutputString.
  /// </summary>
  protected void WriteOutput(string category, string str, bool show, bool activate)
  {
    if (show)
      ServiceManager.Output.Window.ShowNoActivate();
    ServiceManager.Output.OutputString(category, str, activate);
  }
  
  /// <summary>
  /// Without an error provider the error goes straight into the global list, tagged with the
  /// connection's provider; otherwise the provider creates it.
  /// </summary>
  protected IError AddError(ErrorCategory type, string message, string moniker,
    int line, int colStart, int colEnd)
  {
    IError newError = null;
    if (FErrorProvider == null)
    {
      newError = new DocumentError(null, type, message, moniker, line, colStart, colEnd);
      newError.Provider = FConnection.Provider;
      ServiceManager.ErrorList.Add(newError);
    }
    else
      newError = FErrorProvider.AddError(type, message, moniker, line, colStart, colEnd);
    return newError;
  }

  /// <summary>
  /// Reports a message as a warning at the current statement's start, one-based; a statement at
  /// column 0 is shifted by the selection's start column.
  /// </summary>
  protected IError ReportMessageError(string message)
  {
    message = EditorHelper.CutLineEnding(message);
    String text = ResourceStrings.Error + ": " + message;
    IError err = null;
    if (this.Moniker != "" && Moniker != null)
    {
      int line = FState.Statement.LineNumber + FState.StartPosition.Y + 1;
      int column = FState.Statement.LinePosition + 1;
      if (column == 1)
        column += FState.StartPosition.X;
      err = AddError(ErrorCategory.Warning, message, this.Moniker, line, column, column);
      ServiceManager.Output.OutputErrorString("General", this.Moniker + ": " + text, err);
    }
    else
      ServiceManager.Output.OutputString("General", text);
    return err;
  }

  /// <summary>
  /// While continuing (noActivate) only the first error shows the list window without focus; when
  /// the run stops, the list is activated and the first error of the run is selected.
  /// </summary>
  protected void NavigateToFirstError(IError FirstError, bool noActivate)
  {
    if (FirstError != null && FMoniker != null && FMoniker != "" && CanNavigateToError)
    {
      if (noActivate && FFirstError == null)
        ServiceManager.ErrorList.Window.ShowNoActivate();
      if (FFirstError == null)
        FFirstError = FirstError;
      if (!noActivate)
      {
        ServiceManager.ErrorList.Window.Activate();
        if (FErrorProvider != null)
          FErrorProvider.NavigateToError(FFirstError);
        ServiceManager.ErrorList.SelectError(FFirstError);
      }
    }
  }

  /// <summary>
  /// Reports the error, then returns true only if the script should go on: not fatal, not aborted,
  /// StopOnError off, more statements left, and the prompt either skipped or answered yes.
  /// </summary>
  private Boolean HandleException(Exception e)
  {
    String errText;
    IError CurError = null;
    ErrorCategory errCat;

    if (CheckAborting())
    {
      errText = ResourceStrings.OperationAborted;
      errCat = ErrorCategory.Warning;
    }
    else
    {
      errText = EditorHelper.CutLineEnding(e.Message);
      errCat = ErrorCategory.Error;
    }

    if (FMoniker != null && FMoniker != "")
    {
      int Line = -1, Col = -1;
      SqlStatement CurrentStatement = FState.Statement;
      if (CurrentStatement != null)
      {
        Point Delta = GetErrorPosition(FState.Text, e);
        Line = CurrentStatement.LineNumber + Delta.Y;
        Col = Delta.X;
        if (Delta.Y == 0) 
          Col += CurrentStatement.LinePosition;
        if (Line == 0) 
          Col += FState.StartPosition.X;
        Line += FState.StartPosition.Y + 1;
        Col = Col >= 0 ? Col + 1 : 0;
      }
      string deltaErrorString;
      // With no current statement Line stays -1 and the message has no position.
      if (Line > 0)
        deltaErrorString = String.Format(ResourceStrings.ErrorLine, Line, Col, errText);
      else
        deltaErrorString = String.Format(ResourceStrings.ErrorDetected, errText);
      // Single statements are prefixed with the moniker, as scripts already name the document in
      // their header.
      if (FStatements.Statements.Count <= 1)
        deltaErrorString = this.Moniker + ": " + deltaErrorString;
      CurError = AddError(errCat, errText, this.Moniker, Line, Col, Col);
      ServiceManager.Output.OutputErrorString("General", deltaErrorString, CurError);
      // The error list takes over, so later messages do not show or activate the output window.
      FShowOutput = false;
      FActivateOutput = false;
    }
    else
    {
      // Without a moniker the error goes to output, plus a message box unless aborting or
      // redirected.
      WriteOutput("General", errText, FShowOutput, FActivateOutput);
      if (!CheckAborting() && !RedirectToOutput)
        ServiceManager.Messages.ShowError(null, e);
    }
    
    FAborted = ConnectionSupport.IsFatalError(e);
    bool ret = !FAborted && !CheckAborting();
    if (ret)
    {
      // The question is asked only if more statements follow and StopOnError is off. Answer 0 (Yes)
      // goes on, 1 (Yes to all) goes on and suppresses later prompts, and 2 (No) cancels.
      if (!FStopOnError && FState.StatementIndex < FStatements.Statements.Count - 1)
      {
        if (!FSkipErrorPrompt)
        {
          int answer = ServiceManager.Messages.ShowCustomMessage(null,
            String.Format(ResourceStrings.ContinueExecutionQuestion, Moniker, e.Message),
            Application.SafeTopLevelCaptionFormat, 
            new string[] {ResourceStrings.Yes, ResourceStrings.YesToAll, ResourceStrings.No},
            0, 1, MessageBoxIcon.Warning);
          // FIgnoreErrors follows the answer so the choice also applies to the next run: Yes to
          // all sets it, Yes clears it.
          FSkipErrorPrompt = answer == 1;
          FIgnoreErrors = FSkipErrorPrompt;
          ret = answer == 0 || answer == 1;
          if (!ret)
            Cancel();
        }
      }
      else
        ret = false;
    }
    // Continuing leaves focus where it is; stopping moves to the first error of the run.
    NavigateToFirstError(CurError, ret);
    return ret;
  }

  /// <summary>
  /// Writes a header line and one text line for each row to "Text Result", returning the number of
  /// rows written; the reader is closed on every path.
  /// </summary>
  private int OutputSelect(IDataReader Reader)
  {
    try
    {
      int i = 0;
      TextResultWriter repTable = new TextResultWriter(Reader);
      ServiceManager.Output.OutputString("Text Result", repTable.GetHeaderLine(), false);
      while (Reader.Read())
      {
        ServiceManager.Output.OutputString("Text Result", repTable.GetDataLine(), false);
        ++i;
        // DoEvents keeps the window responsive and lets an abort request be seen between rows.
        Application.DoEvents();
        ServiceManager.CommandBars.OnCommandStateChanged(null);
        if (CheckAborting())
          break;
      }
      // The row count line shows and activates the text pane once all rows are written or the loop
      // stopped.
      WriteOutput("Text Result", String.Format("\r\n{0}\r\n", 
          String.Format(ResourceStrings.RecordsSelected, i)), true, true);
      return i;
    }
    finally
    {
      Reader.Close();
    }
  }

  event ShowDataEventHandler IAsyncSqlOperation.ShowData 
  {
    add { ShowData += value; }
    remove { ShowData -= value; }
  }
              
  #endregion
}
