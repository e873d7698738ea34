using System;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.Common;

/// <summary>
/// Runs as an asynchronous UI operation; the constructor wires its Done and Completed events to
/// DoneOperation and ShowOutputParameters, and exposes two configurable settings through
/// IPropertyProvider.
/// </summary>
internal class SqlExecutor: AsyncUIOperation, IAsyncSqlOperation, IDisposable, IPropertyProvider
{
  /// <summary>
  /// Pane for statement summaries, errors and script start and finish lines; WriteOutput treats
  /// line breaks in this pane differently from other panes.
  /// </summary>
  private const string GeneralOutputPane = "General";
  /// <summary>
  /// Pane that receives the header, the rows and the row count when results are written as text by
  /// WriteTextResult.
  /// </summary>
  private const string ConsoleOutputPane = "Text Result";

  /// <summary>
  /// Read and written under lock(this) through the ConnectionSupport property; DoWork and the error
  /// paths use the field directly.
  /// </summary>
  private IDataConnectionSupport connectionSupport_;
  /// <summary>
  /// When non-null, LockConnection returns this connection as is and no finally block unlocks it,
  /// so its owner keeps control of it.
  /// </summary>
  private IDbConnection externConnection_;
  protected IDbCommandWrapper Command;
  /// <summary>
  /// Parses ScriptText into Statements; DoWork walks those statements one by one.
  /// </summary>
  protected DbScript Script;
  /// <summary>
  /// Holds the parameters of the whole Sql text; the Parameters getter rebuilds them when
  /// ParametersStale is set.
  /// </summary>
  protected IDbCommandWrapper ParameterCommand;
  /// <summary>
  /// Created lazily on the first fragment run as a clone of Command and reused afterwards with only
  /// its text replaced; it holds the fragment's parameters.
  /// </summary>
  private IDbCommandWrapper execCommand_;
  private IErrorProvider errorProvider_;
  /// <summary>
  /// Selection of the fragment in the editor; its Location becomes the offset that turns
  /// statement-relative error positions into editor positions.
  /// </summary>
  private Rectangle errorMarkerRect_;
  private string fragmentText_;
  private bool isFragmentaryExecute_;
  private string moniker_;
  private int pageLength_;
  private int pageOffset_;
  private string sql;
  protected bool TextModeEnabled;
  /// <summary>
  /// Copied from skipAllErrors_ at each start; while true, ProcessExecutionError continues after
  /// errors without asking.
  /// </summary>
  private bool skipRemainingErrors_;
  private bool skipAllErrors_;
  /// <summary>
  /// DataSet collecting one table per grid SELECT in the current run; DoneOperation sets it back to
  /// null.
  /// </summary>
  protected DataSet Results;
  private bool stopOnError_;
  protected bool ShowResults;
  protected bool OutputStarted;
  /// <summary>
  /// Set when ProcessExecutionError classes an error as fatal; it is passed to UnlockIDbConnection
  /// and stops the loop from continuing.
  /// </summary>
  private bool connectionReleased_;
  /// <summary>
  /// First error navigated to in this run; while it is set, ShowOutputParameters shows no dialog.
  /// </summary>
  protected IError FirstError;
  private bool redirectToDataWindow_;
  /// <summary>
  /// Total statement count; DoWork adds the parsed count, DoneOperation resets it to 0, and a value
  /// of at most 1 makes the run a simple query.
  /// </summary>
  private int statementCount_;
  /// <summary>
  /// Value of the loop index when DoWork leaves, which is the statement count after a full run or
  /// the index of the statement that aborted it.
  /// </summary>
  private int lastStatementIndex_;
  private ExceptionFilter processErrorHandler_;
  private ExceptionFilter showExceptionHandler_;
  /// <summary>
  /// Reset to false before each statement; when true after execution, that statement's reader is
  /// ignored and the final ShowData is skipped.
  /// </summary>
  protected bool SkipStatement;
  protected ErrorCategory CurrentErrorCategory;
  protected bool ParametersStale;
  /// <summary>
  /// When true, DoWork writes no script-start line and its finally block leaves the connection
  /// locked.
  /// </summary>
  protected bool SuppressStatementHeader;
  /// <summary>
  /// Parameter set of the current run, taken from execCommand_ for fragments and from
  /// ParameterCommand otherwise; output values are copied back into it after each statement.
  /// </summary>
  protected IDataParameterCollection activeParameters;
  /// <summary>
  /// Clones of the parameters of the last stored procedure call; their values are copied into the
  /// next call's parameters by name so earlier entries reappear.
  /// </summary>
  private ArrayList storedProcedureParameters_;
  /// <summary>
  /// True while Command holds a connection that this run locked, either in InternalOnStart or in
  /// DoWork, so later statements do not lock a second one.
  /// </summary>
  private bool internProviderConnection_;
  private EventHandler connectionStateHandler_;
  private bool navigateToError_ = true;
  private bool putSqlToOutput_ = true;
  private SqlType sqlType_ = SqlType.DDLDML;
  private bool activateOutput_ = true;
  protected StatementTracker StatementInfo = new StatementTracker();
  /// <summary>
  /// Names of the parameters created by CreateParameters during the last RefreshParameters; the
  /// next refresh removes exactly these and keeps all others.
  /// </summary>
  protected ArrayList ParameterNames = new ArrayList();

  public event ShowDataEventHandler ShowData;
  public event StatementExecuteEventHandler StatementExecuting;

  /// <summary>
  /// Signature used to marshal InternalOnStart through Target.Invoke and get its bool result back.
  /// </summary>
  private delegate bool OnStartCallback();

  /// <summary>
  /// The handlers are built once and kept in fields, so the same delegate can be posted through
  /// Target.Invoke or BeginInvoke and the state-change handler can be detached in DoneOperation.
  /// </summary>
  public SqlExecutor()
  {
    processErrorHandler_ = new ExceptionFilter(ProcessExecutionError);
    showExceptionHandler_ = new ExceptionFilter(ShowException);
    Done += new AsyncOperationEventHandler(DoneOperation);
    Completed += new AsyncOperationEventHandler(ShowOutputParameters);
    connectionStateHandler_ = new EventHandler(ConnectionStateChangeHandler);
    ShowData += new ShowDataEventHandler(SetAdditionalProperties);
  }
  
  /// <summary>
  /// Disposes only Command; Script, ParameterCommand and execCommand_ are left as they are.
  /// </summary>
  public void Dispose()
  {
    if (Command != null)
    {
      Command.Dispose();
    }
  }

  #region IAsyncSqlOperation members
  public bool ActivateOutput
  {
    get
    {
      return activateOutput_;
    }
    set
    {
      activateOutput_ = value;
    }
  }

  /// <summary>
  /// The setter does nothing when the value is unchanged; otherwise it rebuilds the command and
  /// script state before storing the new value.
  /// </summary>
  public virtual IDataConnectionSupport ConnectionSupport
  {
    get
    {
      lock(this)
      {
        return connectionSupport_;
      }
    }
    set
    {
      lock(this)
      {
        if (connectionSupport_ != value)
        {
          // Called before any change so that derived classes have their handlers ready before
          // RemoveInfoHandler or AddInfoHandler runs.
          CheckHandlersCreated();
          if (value == null)
          {
            // Clearing the support detaches the info handler and the connections, but keeps
            // Command and Script for a later support of the same type.
            RemoveInfoHandler();
            if (Command != null)
            {
              Command.Connection = null;
            }
            if (Script != null)
            {
              Script.Connection = null;
            }
          }
          else
          {
            // A fresh command is made only to learn the provider's command type and connection; a
            // Command of the same type is kept, with its other settings, and takes over Connection
            // and CommandTimeout.
            IDbCommandWrapper statementCommand = value.CreateCommand(string.Empty);
            if (Command == null || 
              Command.GetType() != statementCommand.GetType())
            {
              Command = statementCommand;
              // New commands skip the parameter check, so statements run without a prior parameter
              // validation.
              Command.ParameterCheck = false;
            }
            else
            {
              // copy IDbCommand properties
              Command.Connection = statementCommand.Connection;
              Command.CommandTimeout = statementCommand.CommandTimeout;
            }
            // The same keep-or-replace rule applies to the script, where only the connection is
            // copied.
            DbScript statementScript = (DbScript)value.CreateScript(string.Empty);
            if (Script == null || 
              Script.GetType() != statementScript.GetType())
            {
              Script = statementScript;         
            }
            else
            {
              // copy DbScript properties
              Script.Connection = statementScript.Connection;
            }
          }
          // Stored after Command and Script are in place, and only then is the info handler
          // attached to the new support.
          connectionSupport_ = value;
          if (connectionSupport_ != null)
          {
            AddInfoHandler();
          }
        }
      }
    }
  }
  
  public IDbConnection GetConnection()
  {
    return externConnection_;
  }

  public void SetConnection(IDbConnection connection)
  {
    externConnection_ = connection;
  }

  public SqlStatement GetStatement()
  {
    return StatementInfo == null ? null : StatementInfo.GetStatement();
  }

  /// <summary>
  /// Rebuilds lazily, so reading Parameters after setting Sql runs PrepareParameters once; later
  /// reads return the same collection until Sql is set again.
  /// </summary>
  public virtual IDataParameterCollection Parameters
  {
    get
    {
      if (ParametersStale)
        PrepareParameters();
      return ParameterCommand.Parameters;
    }
  }

  public IErrorProvider ErrorProvider
  {
    get
    {
      lock(this)
      {
        return errorProvider_;
      }
    }
    set
    {
      lock(this)
      {
        errorProvider_ = value;
      }
    }
  }

  public int GetLastStatementIndex()
  {
    return lastStatementIndex_;
  }

  public Rectangle GetSelection()
  {
    return errorMarkerRect_;
  }

  public void SetSelection(Rectangle selection)
  {
    errorMarkerRect_ = selection;
  }

  public string GetFragmentText()
  {
    return fragmentText_;
  }

  public void SetFragmentText(string text)
  {
    fragmentText_ = text;
  }

  public bool GetSkipAllErrors()
  {
    return skipAllErrors_;
  }

  public void SetSkipAllErrors(bool value)
  {
    skipAllErrors_ = value;
  }

  /// <summary>
  /// Switching modes clears the selection rectangle and fragment text, so values from the other
  /// mode are not reused.
  /// </summary>
  public bool IsFragmentaryExecute
  {
    get
    {
      return isFragmentaryExecute_;
    }
    set
    {
      if (isFragmentaryExecute_ != value)
      {
        isFragmentaryExecute_ = value;
        errorMarkerRect_ = Rectangle.Empty;
        fragmentText_ = "";
      }
    }
  }
  public string Moniker
  {
    get
    {
      return moniker_;
    }
    set
    {
      moniker_ = value;
    }
  }

  public bool NavigateToError
  {
    get
    {
      lock(this)
      {
        return navigateToError_;
      }
    }
    set
    {
      lock(this)
      {
        navigateToError_ = value;
      }
    }
  }
  public int PageLength
  {
    get
    {
      return pageLength_;
    }
    set
    {
      pageLength_ = value;
    }
  }
  public int PageOffset
  {
    get
    {
      return pageOffset_;
    }
    set
    {
      pageOffset_ = value;
    }
  }

  public bool IsSqlLogEnabled()
  {
    lock(this)
    {
      return putSqlToOutput_;
    }
  }

  public void SetSqlLogEnabled(bool value)
  {
    lock (this)
    {
      putSqlToOutput_ = value;
    }
  }

  /// <summary>
  /// Setting is refused while a run is in progress, and the parameters are marked stale even when
  /// the text is unchanged.
  /// </summary>
  public string Sql
  {
    get
    {
      lock (this)
      {
        return sql;
      }
    }
    set
    {
      lock (this)
      {
        if (!IsDone)
          throw new AlreadyRunningException();
        if (sql != value)
        {
          sql = value;
        }
        ParametersStale = true;
      }
    }
  }

  public SqlType GetSqlType()
  {
    return this.sqlType_;
  }

  public void SetSqlType(SqlType value)
  {
    this.sqlType_ = value;
  }

  public bool TextMode
  {
    get
    {
      lock (this)
      {
        return TextModeEnabled;
      }
    }
    set
    {
      lock (this)
      {
        TextModeEnabled = value;
      }
    }
  }

  protected int GetStatementCount()
  {
    return statementCount_;
  }

  protected void SetStatementCount(int value)
  {
    statementCount_ = value;
  }

  /// <summary>
  /// Runs a stored procedure synchronously on the calling thread under the wait indicator: it
  /// derives the parameters, asks for inputs, executes, then shows either a grid, an
  /// output-parameter dialog or a message.
  /// </summary>
  public void ExecuteStoredProcedure(DbStoredProcedure storedProcedure)
  {
    string executableStoredProcedureName = storedProcedure.GetExecutableName();

    IDbCommandWrapper storedProcedureCommand = null;
    string errorMessage;
    string sqlLogMessage = "";
    IDataReader reader = null;
    bool connectionWasReleased = false;
    ServiceManager.Wait.Start();
    try
    {
      try
      {
        connectionSupport_.Open();
        storedProcedureCommand = connectionSupport_.CreateCommand("");
        storedProcedureCommand.ParameterCheck = false;
        storedProcedureCommand.CommandType = CommandType.StoredProcedure;
        storedProcedureCommand.CommandText = executableStoredProcedureName;
        storedProcedureCommand.FetchAll = true;
        // Null means opening or locking the connection failed and was already reported, so the
        // call is aborted.
        storedProcedureCommand.Connection = LockConnection();
        if (storedProcedureCommand.Connection == null)
        {
          throw new OperationAbortedException();
        }
        // Parameters are derived from the procedure itself, because CommandType is
        // StoredProcedure.
        storedProcedureCommand.CreateParameters();
        if (storedProcedureCommand.Parameters != null && storedProcedureCommand.Parameters.Count > 0)
        {
          // The first call only creates the list; later calls copy the previously entered values
          // into parameters of the same name before the dialog opens.
          if (storedProcedureParameters_ == null)
          {
            storedProcedureParameters_ = new ArrayList();
          }
          else
          {
            CopyParameters(storedProcedureCommand.Parameters, storedProcedureParameters_);
          }
          // At most one dialog is shown, for the whole collection, as soon as any Input or
          // InputOutput parameter exists; Cancel returns, and the finally block still unlocks the
          // connection.
          foreach (IDbDataParameter storedParam in storedProcedureCommand.Parameters)
          {
            if (storedParam.Direction == ParameterDirection.Input ||
              storedParam.Direction == ParameterDirection.InputOutput)
            {
              ParameterEditor parEditor = (ParameterEditor)connectionSupport_.Factory.CreateObject("ParametersEditor");
              parEditor.SetEditLocked(true);

              ParametersDialog editor = 
                new ParametersDialog(storedProcedureCommand.Parameters, parEditor);

              if (editor.ShowDialog(ServiceManager.MainWindow) == DialogResult.Cancel)
                return;
              break;
            }
          }

          // The entered values are kept as clones, so later edits to the command's parameters do
          // not change the stored defaults.
          storedProcedureParameters_.Clear();
          foreach (ICloneable newParam in storedProcedureCommand.Parameters)
          {
              storedProcedureParameters_.Add(newParam.Clone());
          }
        }

        {
          long start = MiscUtils.StartTiming();
          // simpleQuery is passed as true, so a positive PageLength makes ExecuteReader try a
          // paged read.
          reader = ExecuteReader(storedProcedureCommand, true);
          double StoredProcedureExecutionTime = 
            Math.Round(MiscUtils.FinishTiming(start), 3);
          bool showMessage = true;
          // A result set goes to the default data view as a read-only table; the base
          // OpenMultipleCursors returns false, so one table is built from the reader.
          if (reader.FieldCount > 0)
          {
            ServiceManager.StatusBar.SetText(string.Empty);
            DataSet newDataSet = connectionSupport_.CreateDataSet();
            if (!OpenMultipleCursors(newDataSet, (DbParameterCollection)storedProcedureCommand.Parameters, reader))
            {
              IDbDataTableWrapper newDataTable = connectionSupport_.CreateDataTable();
              newDataTable.SelectCommand = storedProcedureCommand;
              newDataTable.TableName = GlossaryRes.Table;
              newDataTable.Open(reader);
              newDataTable.Fill();
              newDataTable.ExtendedProperties["ReadOnly"] = true;
              newDataSet.Tables.Add((DataTable)newDataTable);
            }
            IDataView dataView = ServiceManager.DataView.DefaultDataView;
            ((IConnectable)dataView).ConnectionSupport = connectionSupport_;
            storedProcedureCommand.CommandText = "";
            dataView.ViewData(newDataSet);
            ServiceManager.DataView.Window.Activate();
            showMessage = false;
          }
          else
          {
            ServiceManager.Output.Window.Activate();
            reader.Close();
          }
          // The output dialog opens once if any Output, InputOutput or ReturnValue parameter
          // exists, and it replaces the final message box.
          foreach (DbParameter outParam in storedProcedureCommand.Parameters)
          {
            if (NeedShowParameter(outParam))
            {
              ParameterEditor parEditor = (ParameterEditor)connectionSupport_.Factory.CreateObject("ParametersEditor");
              parEditor.SetOutputMode(true);

              ParametersDialog editor = 
                new ParametersDialog(storedProcedureCommand.Parameters, parEditor);

              editor.ShowDialog(ServiceManager.MainWindow);
              showMessage = false;
              break;
            }
          }

          // The time is rounded to three decimals, so for example 0.0004 seconds becomes 0 and the
          // less-than-a-millisecond text is used instead of a number.
          if (StoredProcedureExecutionTime < 0.001)
          {
            sqlLogMessage = string.Format(storedProcedure.IsFunction ? ResourceStrings2.ExecutedFormat() : ResourceStrings2.ProcedureExecutedFormat(), 
              storedProcedure.FullName, ResourceStrings2.LessThanMillisecond());
          }
          else
          {
            sqlLogMessage = string.Format(ResourceStrings2.ExecutedFormat(), 
              storedProcedure.Name, StoredProcedureExecutionTime);
          }
          ServiceManager.Output.OutputString(GeneralOutputPane, sqlLogMessage);
          if (showMessage)
          {
            ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, sqlLogMessage);
          }
        }
      }
      catch (Exception e)
      {
        // IsFatalError decides whether the connection is reported as released when it is unlocked
        // in the finally block.
        connectionWasReleased = connectionSupport_.IsFatalError(e);
        // SystemException and DbToolsException are logged to the General pane and rethrown wrapped
        // in a DbToolsException that keeps the original as inner exception.
        if (e is SystemException || e is DbToolsException)
        {
          errorMessage = string.Format(ResourceStrings2.ExecutionErrorFormat(), 
            storedProcedure.Name);
          string message = (e is InvalidCastException) ? ResourceStrings2.InvalidCastMessage() : e.Message;
          ServiceManager.Output.OutputString(GeneralOutputPane, errorMessage + " " + message);
          ServiceManager.Output.Window.Activate();
          throw new DbToolsException(errorMessage + "\n\n" + message, e);
        }
      }
    }
    finally
    {
      // Only a connection locked here is unlocked; with an external connection nothing is
      // released.
      if (storedProcedureCommand != null && storedProcedureCommand.Connection != null && externConnection_ == null)
      {
        connectionSupport_.UnlockIDbConnection(
          storedProcedureCommand.Connection, connectionWasReleased);
      }
      if (reader != null)
      {
        reader.Close();
      }
      ServiceManager.Wait.Stop();
    }
  }

  /// <summary>
  /// Saves changes from SourceEditor into the database and recompiles object.
  /// </summary>
  /// <param name="newDdl"> String that holds new DDL for object.</param>
  /// <param name="dbObject"> Some object from data dictionary.</param>
  public virtual void SaveSourceObject(string newDdl, DbObject dbObject)
  {
    // Goes through the Sql setter, so it throws while a run is active and marks the parameters
    // stale before the DDL is logged and executed.
    this.Sql = newDdl;
    if (this.IsSqlLogEnabled())
    {
      QueryHelper.OutputTextToSqlLog(this.GetSqlType(), this.sql);
    }
    Invoke();
  }

  #endregion
  /// <summary>
  /// False here; when true, a simple SELECT does not keep its connection for on-demand fetching and
  /// the connection is unlocked after the run.
  /// </summary>
  protected virtual bool CanReleaseConnection
  {
    get
    {
      return false;
    }
  }

  public IDbDataParameter CreateParameter2()
  {
    return Command.CreateParameter();
  }

  public virtual void RemoveInternalErrors()
  {
  }

  /// <summary>
  /// Parameters may rebuild the collection first; a name that is not found raises DbToolsException.
  /// </summary>
  public virtual object GetValue(string valName)
  {
    int pos = Parameters.IndexOf(valName);
    if (pos < 0)
    {
      throw new DbToolsException(ResourceStrings2.UnknownParameter());
    }
    return ((DbParameter)Parameters[pos]).Value;
  }

  /// <summary>
  /// The value is stored only if CheckValue accepts it, which the base class always does; otherwise
  /// a DbToolsException is thrown.
  /// </summary>
  public virtual void SetValue(string valName, object value)
  {
    int pos = Parameters.IndexOf(valName);
    if (pos < 0)
    {
      throw new DbToolsException(ResourceStrings2.UnknownParameter());
    }
    DbParameter param = (DbParameter)Parameters[pos];
    if (CheckValue(param, value))
    {
      param.Value = value;
      return;
    }
    throw new DbToolsException();
  }

  protected virtual void CollectParameters(IDbCommandWrapper command)
  {
    RefreshParameters(command, false);
  }

  /// <summary>
  /// Example: if :a and :b were auto-created earlier and the user added :x, then :a and :b are
  /// removed, :x is kept aside, CreateParameters parses the new text, its names are recorded, and a
  /// clone of :x is added back or replaces a parsed parameter of the same name.
  /// </summary>
  protected void RefreshParameters(IDbCommandWrapper command, bool ignoreValues)
  {
    for (int i = command.Parameters.Count - 1; i >= 0; i--)
    {
      if (ParameterNames.IndexOf(((IDataParameter)command.Parameters[i]).ParameterName) > -1)
      {
        command.Parameters.RemoveAt(i);
      }
    }

    // With ignoreValues set, the method only removes the auto-created parameters and forgets their
    // names.
    ParameterNames.Clear();
    if (!ignoreValues)
    {
      ArrayList ignoredParams = new ArrayList(command.Parameters);
      command.CreateParameters();
      foreach (DbParameter par in command.Parameters)
      {
        ParameterNames.Add(par.ParameterName);
      }
      foreach (DbParameter par in ignoredParams)
      {
        int index = command.Parameters.IndexOf(par.ParameterName);
        if (index < 0)
        {
          command.Parameters.Add(((ICloneable)par).Clone());
        }
        else
        {
          command.Parameters[index] = ((ICloneable)par).Clone(); 
        }
      }
    }
  }
  /// <summary>
  /// Keeps the values entered for the old text: after re-collecting, each old parameter object
  /// whose name was parsed again is put back in place of the new one.
  /// </summary>
  protected void PrepareParameters()
  {
    ArrayList oldSqlParameters = null;
    if (ParameterCommand.Parameters.Count > 0)
    {
      oldSqlParameters = new ArrayList(ParameterCommand.Parameters);
    }

    ParameterCommand.CommandText = sql;
    CollectParameters(ParameterCommand);
    if (oldSqlParameters != null)
    {
      for (int i = 0; i < oldSqlParameters.Count; i++)
      {
        string parName = ((IDataParameter)oldSqlParameters[i]).ParameterName;
        int pos = ParameterCommand.Parameters.IndexOf(parName);
        // Only names in ParameterNames are restored; parameters no longer present in the text are
        // dropped, and user-added ones were already carried over by RefreshParameters.
        if ((pos >= 0) && (ParameterNames.IndexOf(parName) > -1))
        {
          ParameterCommand.Parameters[pos] = oldSqlParameters[i];
        }
      }
    }
    // Cleared last, so a failure while collecting leaves the collection marked for another
    // rebuild.
    ParametersStale = false;
  }

  /// <summary>
  /// Marshalled to the UI thread through Target unless syncInvoke is set, because the start shows
  /// dialogs and changes the error list.
  /// </summary>
  protected override bool OnStart()
  {
    if (syncInvoke)
      return InternalOnStart();
    else
      return (bool)Target.Invoke(new OnStartCallback(InternalOnStart), new object[0]);
  }

  /// <summary>
  /// Returning false leaves the operation unstarted; this happens without connection support, on a
  /// failed lock, or when the parameter dialog is cancelled.
  /// </summary>
  protected virtual bool InternalOnStart()
  {
    if (connectionSupport_ == null)
    {
      return false;
    }

    // Subscribed for the whole run, so a connection closing mid-run cancels it; DoneOperation
    // removes the handler.
    connectionSupport_.StateChange += connectionStateHandler_;
    
    IDataParameterCollection parameters = null;
    if (moniker_ != null && moniker_ != "")
    {
      if (!IsFragmentaryExecute)
      {
        // A whole-text run clears every error for this document; a fragment run clears only the
        // errors inside the selection.
        ServiceManager.ErrorList.RemoveErrors(moniker_);
      }
      else
      {
        // remove all errors from ErrorList for the text, selected for execution
        for (int i = ServiceManager.ErrorList.Count - 1; i >= 0; i--)
        {
          IError err = ServiceManager.ErrorList[i];
          int errorLine = err.Line - 1;
          int errorColumn = err.Column - 1;
          Point selectionStart = new Point(errorMarkerRect_.Left,
            errorMarkerRect_.Top);
          Point selectionEnd = new Point(errorMarkerRect_.Left < errorMarkerRect_.Right ? 
            errorMarkerRect_.Right : errorMarkerRect_.Left + errorMarkerRect_.Width,
            errorMarkerRect_.Bottom);

          if (err.Moniker == moniker_)
          {
            // error inside selection
            if ((errorLine > selectionStart.Y || (errorLine == selectionStart.Y && errorColumn >= selectionStart.X)) &&
              (errorLine < selectionEnd.Y || (errorLine == selectionEnd.Y && errorColumn <= selectionEnd.X)))
            {
              ServiceManager.ErrorList.RemoveError(err);
            }
          }
        }
      }
    }
    if (IsFragmentaryExecute)
    {
      // Command gets the fragment text as well, because the parameter dialog and DoWork work
      // through Command.
      Command.CommandText = fragmentText_;
      if (execCommand_ == null)
      {
        // The first clone copies Command's settings; later fragment runs only change the text, and
        // CollectParameters re-parses it.
        execCommand_ = (IDbCommandWrapper)
          ((ICloneable)Command).Clone();
      }
      else
      {
        execCommand_.CommandText = fragmentText_;
      }
      CollectParameters(execCommand_);
      parameters = execCommand_.Parameters;
    }
    else
    {
      Command.CommandText = Sql;
      // Reading Parameters rebuilds the whole-text parameters here if Sql changed since the last
      // read.
      parameters = Parameters;
    }

    // One dialog, for the whole collection, opens at the first Input parameter without a value, or
    // at any Input parameter in fragment mode; InputOutput parameters do not trigger it.
    for (int i = 0; i < parameters.Count; i ++)
    {
      DbParameter param = (DbParameter)parameters[i];
      if (param.Direction == ParameterDirection.Input)
      {
        if (param.Value == null || IsFragmentaryExecute)
        {
          ParameterEditor parEditor = (ParameterEditor)ConnectionSupport.Factory.CreateObject("ParametersEditor");
          // The connection is locked before the dialog so the editor can use it, and
          // internProviderConnection_ keeps DoWork from locking a second one.
          Command.Connection = LockConnection();
          if (Command.Connection == null)
            return false;
          internProviderConnection_ = true;
          parEditor.SetConnection(Command.Connection);

          ParametersDialog editor = 
            new ParametersDialog(parameters, parEditor);

          if (editor.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
          {
            break;
          }
          // Cancelling the dialog aborts the start and releases the connection locked here.
          if (externConnection_ == null)
          {
            connectionSupport_.UnlockIDbConnection(Command.Connection, false);
          }
          Command.Connection = null;
          internProviderConnection_ = false;
          return false;
        }
      }
    }

    // Run state is reset and the RedirectToDataWindow and StopOnError options are read once here,
    // so option changes during a run take effect on the next run.
    StatusText = ResourceStrings2.ExecutingStatus();
    connectionReleased_ = false;
    skipRemainingErrors_ = skipAllErrors_;
    redirectToDataWindow_ = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
    stopOnError_ = (bool)ServiceManager.Options.GetValue("StopOnError");
    OutputStarted = true;
    return base.OnStart();
  }

  /// <summary>
  /// Executes every statement of the script or fragment in order; UI work from here goes through
  /// Target.Invoke or BeginInvoke unless syncInvoke is set.
  /// </summary>
  protected override void DoWork()
  {
    IDataReader reader = null;
    FirstError = null;
    activeParameters = isFragmentaryExecute_ ? execCommand_.Parameters : ParameterCommand.Parameters;
    Results = connectionSupport_.CreateDataSet();
    IDbDataTableWrapper tempTable = null;
    // The selection offset is stored so ReportMessage and AdjustPosition can map positions inside
    // a statement back to the editor.
    StatementInfo.SetOffset(errorMarkerRect_.Location);

    if (isFragmentaryExecute_)
    {
      Script.ScriptText = fragmentText_;
    }
    else
    {
      Script.ScriptText = Sql;
    }
    // Example: a single SELECT gives a total of 1 and runs as a simple query with grid fetching;
    // two statements give 2 and produce the script start and finish lines.
    statementCount_ += Script.Statements.Count;
    bool simpleQuery = statementCount_ <= 1 ;
    bool emptyResult = false;
    StatementInfo.SetSimpleQuery(simpleQuery);
    if (!simpleQuery && !SuppressStatementHeader)
    {
      string statementLogText = string.Format(ResourceStrings2.ScriptStartedFormat(), name);
      WriteOutput(GeneralOutputPane, statementLogText, false, true);
      if (IsSqlLogEnabled())
      {
        QueryHelper.OutputTextToSqlLog(GetSqlType(), statementLogText);
      }
    }
    // The index lives outside the loop so the finally block can record where execution stopped.
    int j = 0;
    int count = Script.Statements.Count;
    
    try
    {
      for (; j < count; j++)
      {
        try
        {
          // The connection is locked once per run, on the first statement that needs it; the base
          // NeedConnection always answers true.
          if (!internProviderConnection_ && NeedConnection(Script.Statements[j]))
          {
            Command.Connection = LockConnection();
            if (Command.Connection == null)
            {
              AcknowledgeCancel();
              throw new OperationAbortedException();
            }
            internProviderConnection_ = true;
          }
          SkipStatement = false;
          StatementInfo.SetStatement(Script.Statements[j]);
          // In asynchronous mode this waits for the UI handlers before the statement runs, unless
          // a cancel is requested.
          RaiseStatementExecuting(this, StatementInfo.GetStatement());
          lock (this)
          {
            StatementInfo.SetStatementIndex(j);
          }
          if (CancelRequested)
          {
            throw new OperationAbortedException();
          }
          
          string sqlSimple = StatementInfo.GetStatement().Text;
          StatementInfo.SetText(sqlSimple);
          StatementInfo.SetStatementIndex(j);
          // Extended statements go to ProcessExtendedStatement, which returns null in this class,
          // so such a statement is skipped by the null-reader check.
          if (StatementInfo.GetStatement().StatementType != SqlStatementType.Extended)
          {                
            Command.CommandText = sqlSimple;  
            // Builds this statement's parameters on Command and fills them by name from
            // activeParameters.
            ResetParameters(activeParameters);
            if (IsSqlLogEnabled())
            {
              QueryHelper.OutputTextToSqlLog(GetSqlType(), sqlSimple);
            }
            // Without paging, a simple SELECT or unknown statement gets a table that first counts
            // the records; if counting fails, a fatal inner error is rethrown, otherwise counting
            // is switched off and the query still runs.
            if (pageLength_ <= 0)
            {
              if (simpleQuery &&
                (StatementInfo.GetStatement().StatementType == SqlStatementType.Select ||
                StatementInfo.GetStatement().StatementType == SqlStatementType.UnknownStatement))
              {
                tempTable = connectionSupport_.CreateDataTable();
                tempTable.SelectCommand = Command;
                tempTable.QueryRecordCount = true;
                try
                {
                  tempTable.Prepare();
                }
                catch(QueryRecordCountException ex)
                {
                  if (connectionSupport_.IsFatalError(ex.InnerException))
                    throw ex.InnerException;
                  tempTable.QueryRecordCount = false;
                }
              }
            }
            reader = ExecuteReader(Command, simpleQuery);
          }
          else
          {
            reader = ProcessExtendedStatement();
          }
          // Values after execution, including output values, are copied back by name so the next
          // statement and ShowOutputParameters see them.
          foreach (IDataParameter outParam in Command.Parameters)
          {
            int pos = activeParameters.IndexOf(outParam.ParameterName);
            if (pos >= 0)
            {
              activeParameters[pos] = ((ICloneable)outParam).Clone();
            }
          }
          // Example: a single SELECT gives false because the grid shows its result, while a single
          // UPDATE or any multi-statement script activates the output window on its first
          // statement.
          ShowResults = activateOutput_ && j == 0 && (count > 1 || !StatementInfo.IsSelect());
          if (CancelRequested)
          {
            throw new OperationAbortedException();
          }
          if (SkipStatement || reader == null)
            continue;
          
          if (StatementInfo.IsSelect())
          {
            StatementInfo.StartTiming();
            if (!TextModeEnabled)
            {
              DataTable schemaTable = reader.GetSchemaTable();
              // True means the columns do not all come from one named base table, and the grid
              // table is marked read-only.
              bool readOnly = ClassifyEmptyTableSchema(schemaTable);
              if (!OpenMultipleCursors(Results, (DbParameterCollection)Command.Parameters, reader))
              {
                // The counting table prepared above is reused if it exists; the command is cloned
                // so the table keeps its own copy.
                tempTable = tempTable == null ? connectionSupport_.CreateDataTable() : tempTable;
                tempTable.SelectCommand = (IDbCommandWrapper)((ICloneable)Command).Clone();
                tempTable.ExtendedProperties["ReadOnly"] = readOnly;
                tempTable.ExtendedProperties.Add("Schema", schemaTable);
                tempTable.Open(reader);
                if (CancelRequested)
                {
                  throw new OperationAbortedException();
                }
                if (((DbDataReader)reader).HasRows)
                {
                  // A simple query outside a transaction is not read fully here: with paging one
                  // page is filled, and otherwise, unless CanReleaseConnection is true, the
                  // connection is stored as FetchConnection so the grid can fetch on demand while
                  // it stays locked.
                  if (simpleQuery && (!connectionSupport_.InTransaction || CanReleaseConnection))
                  {
                    if (pageLength_ > 0)
                    {
                      tempTable.FillPage(pageOffset_, pageLength_);
                    }
                    else if (CanReleaseConnection)
                    {
                    }
                    else
                    {
                      Results.ExtendedProperties["FetchConnection"] = Command.Connection;
                    }
                  }
                  else
                  {
                    // Scripts and queries inside a transaction read all rows now, so the
                    // connection can be released or reused by the next statement.
                    tempTable.Fill();
                  }
                }
                else
                {
                  // An empty result closes the reader at once and sets emptyResult, which makes
                  // the finally block release the connection.
                  reader.Close();
                  emptyResult = true;
                }
                Results.Tables.Add((DataTable)tempTable);
                MiscUtils.SetColumnSizes((DataTable)tempTable, schemaTable);
                // Without a record count query the count is set to -1.
                StatementInfo.SetRecordCount(tempTable.QueryRecordCount ? 
                    tempTable.RecordCount : -1);
                // The table's command is detached and the variable cleared, so the next SELECT
                // builds a fresh table.
                tempTable.SelectCommand.Connection = null;
                tempTable = null;
              }
            }
            else if (syncInvoke)
            {
              StatementInfo.SetRecordCount(WriteTextResult(this, reader));
            }
            else
            {
              // Text mode writes rows on the UI thread and returns the number of rows written as
              // the record count.
              StatementInfo.SetRecordCount((int)Target.Invoke(new RowReadCallback(WriteTextResult), new object[] { this, reader }));
            }
            StatementInfo.SetReadMode(ReadMode.Active);
          }
          else if (reader != null && !reader.IsClosed)
          {
            reader.Close();
          }
          // A simple query's summary is prefixed with the operation name; a line break follows
          // only for a simple non-SELECT statement.
          string statementInfo = StatementInfo.ToString();
          if (simpleQuery)
          {
            statementInfo = Name + ": " + statementInfo;
          }
          WriteOutput(GeneralOutputPane, statementInfo, 
            ShowResults, 
            simpleQuery && !StatementInfo.IsSelect());
        }
        catch (Exception e)
        {
          // The statement is marked failed, and errors while closing the reader are ignored so the
          // original exception is processed.
          StatementInfo.SetError(true);
          StatementInfo.SetInterruptedByUser(CancelRequested);
          try
          {
            if (reader != null && !reader.IsClosed)
            {
              reader.Close();
            }
          }
          catch
          {}
          bool messageProcessed = false;

          if (syncInvoke)
          {
            messageProcessed = ProcessExecutionError(e);
          }
          else
          {
            // During a cancel the error is only posted, so messageProcessed stays false and the
            // loop does not go on.
            if (CancelRequested)
            {
              Target.BeginInvoke(processErrorHandler_, new object[] {e});
            }
            else
            {
              messageProcessed = (bool)Target.Invoke(processErrorHandler_, new object[] {e});
            }
          }
          
          // True means the user or the settings allowed continuing, so the next statement runs.
          if (messageProcessed)
          {
            continue;
          }
          // A cancel that did not break the connection ends the run as aborted; any other error is
          // rethrown.
          if (CancelRequested &&
            !ConnectionSupport.IsFatalError(e))
          {
            AcknowledgeCancel();
            throw new OperationAbortedException();
          }
          else
          {
            throw;
          }
        }
      }
      // Tables are named from GlossaryRes.Table: one table takes the plain name, while three
      // tables take the name followed by 1, 2 and 3.
      if (!SkipStatement && Results.Tables.Count > 0)
      {
        try
        {
          string _WindowCaption = GlossaryRes.Table;
          if (Results.Tables.Count == 1)
          {
            Results.Tables[0].TableName = _WindowCaption;
          }
          else if (Results.Tables.Count > 1)
          {
            for (int i = 0; i < Results.Tables.Count; i++)
            {
              Results.Tables[i].TableName = _WindowCaption + " " + (i+1);
            }
          }
          if (!TextModeEnabled)
          {
              // ShowData first runs SetAdditionalProperties, wired in the constructor, before any
              // other subscribers.
              RaiseShowData(Results);
          }
        }
        catch (Exception e)
        {
          // The exception is shown to the user and then rethrown, so the operation still ends in
          // error.
          if (syncInvoke)
          {
            ShowException(e);
          }
          else
          {
            Target.BeginInvoke(showExceptionHandler_, new object[] {e});
          }
          throw;
        }
      }
    }
    finally
    {	              
      if (connectionSupport_ != null)
      {
        if (externConnection_ == null && !SuppressStatementHeader)
        {
          // This must stay the negation of the fetch-on-demand case above. Only a single grid
          // SELECT with rows, without paging, errors or a transaction, keeps its connection locked
          // for the grid.
          if (TextModeEnabled || emptyResult || !simpleQuery || 
            !StatementInfo.IsSelect() || 
            pageLength_ != 0 || 
            StatementInfo.HasError() || 
            CanReleaseConnection || 
            connectionSupport_.InTransaction)
          {
            // connectionReleased_ tells the support whether the last error was classed as fatal.
            ConnectionSupport.UnlockIDbConnection(Command.Connection, connectionReleased_);
            Command.Connection = null;
          }
        }
      }
      // Per-run state is cleared whether the loop ended normally, by cancel or by an error; a
      // later run locks a new connection.
      Command.Parameters.Clear();
      fragmentText_ = "";
      lastStatementIndex_ = j;
      internProviderConnection_ = false;
    }
  }

  /// <summary>
  /// Tries a paged reader for a simple grid query with a positive page length; if the provider
  /// throws InvalidOperationException, paging is switched off for later runs too and a normal
  /// reader is used.
  /// </summary>
  protected virtual IDataReader ExecuteReader(IDbCommandWrapper statementCommand, bool simpleQuery)
  {
    IDataReader reader = null;
    if (simpleQuery && pageLength_ > 0 && !TextModeEnabled)
    {
      try
      {
        StatementInfo.StartTiming();
        reader = statementCommand.ExecutePageReader(CommandBehavior.Default, pageOffset_, pageLength_);
        StatementInfo.SetReadMode(ReadMode.Inactive);
      }
      catch (InvalidOperationException ex)
      {
        pageLength_ = 0;
        Tracer.WriteException(ex);
      }
    }
    if (reader == null)
    {
      StatementInfo.StartTiming();
      reader = statementCommand.ExecuteReader();
      StatementInfo.SetReadMode(ReadMode.Inactive);
    }
    // RecordsAffected is -1 for SELECT statements in ADO.NET, so the record count here matters
    // mostly for DML.
    StatementInfo.SetHasFields(reader.FieldCount > 0);
    StatementInfo.SetRecordCount(reader.RecordsAffected);
    return reader;
  }

  protected virtual bool NeedShowParameter(DbParameter param)
  {
    return param.Direction == ParameterDirection.Output || 
      param.Direction == ParameterDirection.InputOutput ||
      param.Direction == ParameterDirection.ReturnValue;
  }


  /// <summary>
  /// Handles Done: the finish line and the script-completed status appear only for multi-statement
  /// scripts, then per-run state is reset and the state-change handler is detached.
  /// </summary>
  protected virtual void DoneOperation(object sender, AsyncOperationEventArgs e)
  {
    if (Script.Statements.Count > 1)
    {
      string statementLogText = string.Format(ResourceStrings2.ScriptFinishedFormat(), Name);
      WriteOutput(GeneralOutputPane, statementLogText, ShowResults, false);
      if (IsSqlLogEnabled())
      {
        QueryHelper.OutputTextToSqlLog(GetSqlType(), statementLogText);
      }
    }
    if (!StatementInfo.HasError() && Script.Statements.Count > 1)
    {
      StatusText = ResourceStrings2.ScriptCompletedStatus();
    }
    else
    {
      StatusText = StatementInfo.GetStatusText();
    }
    
    StatementInfo.SetText("");
    StatementInfo.SetStatement(null);
    Results = null;
    statementCount_ = 0;
    connectionSupport_.StateChange -= connectionStateHandler_;
  }

  /// <summary>
  /// Handles Completed: with no navigated error, one dialog shows every parameter of the run when
  /// any is Output, InputOutput or ReturnValue.
  /// </summary>
  private void ShowOutputParameters(object sender, AsyncOperationEventArgs e)
  {
    if (FirstError == null)
    {
      if (!SkipStatement || CurrentErrorCategory != ErrorCategory.Error)
      {
        foreach (DbParameter outParam in activeParameters)
        {
          if (NeedShowParameter(outParam))
          {
            ParameterEditor parEditor = (ParameterEditor)ConnectionSupport.Factory.CreateObject("ParametersEditor");
            parEditor.SetConnection(Command.Connection);
            parEditor.SetOutputMode(true);

            ParametersDialog editor = 
              new ParametersDialog(activeParameters, parEditor);

            editor.ShowDialog(ServiceManager.MainWindow);
            break;
          }
        }
      }
    }
  }
  /// <summary>
  /// Opens multiple cursors for the data set.
  /// </summary>
  /// <param name="dataSet">Main container for the cursors.</param>
  /// <param name="parameters">Collection of parameters.</param>
  /// <param name="reader">Returned from the command.</param>
  /// <returns>true if opened.</returns>
  protected virtual bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters, IDataReader reader)
  {
    return false;
  }
  /// <summary>
  /// Returns null here, so extended statements produce no reader and are skipped.
  /// </summary>
  protected virtual IDataReader ProcessExtendedStatement()
  {
    return null;
  }
  
  /// <summary>
  /// This method allows the descendents to modify the data set (e.g. generate primary keys).
  /// </summary>
  protected virtual void SetAdditionalProperties(DataSet dataSet)
  {
  }

  protected virtual void AddInfoHandler()
  {
  }

  protected virtual void CheckHandlersCreated()
  {
  }

  protected IError ReportMessage(string message)
  {
    message = MiscUtils.RemoveEmptyLines(message);
    string errorCategory = CurrentErrorCategory == ErrorCategory.Error ? ResourceStrings2.ErrorCaption() : ResourceStrings2.CancelCaption();

    errorCategory += ": " + message;
    IError ierr = null;
    if (Moniker != "" && Moniker != null)
    {
      int line = StatementInfo.GetStatement().LineNumber + 
        StatementInfo.GetOffset().Y + 1;
      int column = StatementInfo.GetStatement().LinePosition + 1;
      if (column == 1)
      {
        column += StatementInfo.GetOffset().X;
      }
      ierr = CreateError(this.CurrentErrorCategory,
        message, Moniker, line, column, column, errorProvider_, connectionSupport_);
      ServiceManager.Output.OutputErrorString(GeneralOutputPane, 
        Moniker + ": " + errorCategory, ierr);
    }
    else
    {
      ServiceManager.Output.OutputString(GeneralOutputPane, 
        errorCategory);
    }
    return  ierr;
  }

  protected virtual void RemoveInfoHandler()
  {
  }

  /// <summary>
  /// Without an error provider the error is created here, tagged with the connection's provider and
  /// added to the global error list; otherwise the provider creates and records it.
  /// </summary>
  protected static IError CreateError(ErrorCategory errorCategory, 
    string errorMessage, string errorMoniker, int line, 
    int column, int column2, 
    IErrorProvider errorProvider, IDataConnectionSupport connSupport)
  {
    IError error = null;
    if (errorProvider == null)
    {
      error = new JallaRel.DbTools.Utils.Error(null, errorCategory,
        errorMessage, errorMoniker, line, column, column2);
      error.Provider = connSupport.Provider;
      ServiceManager.ErrorList.Add(error);
    }
    else
    {
      error = errorProvider.AddError(errorCategory,
        errorMessage, errorMoniker, line, column, column2);
    }
    return error;
  }

  protected void AdjustPosition(ref int line, ref int column, 
    StatementTracker statementInfo)
  {
    if (statementInfo.GetStatement()==null)
    {		// the statement is null after done operation
      return;
    }
    int retLine = statementInfo.GetStatement().LineNumber + line;
    int retColumn = column;
    if (line==0)
    {
      retColumn += statementInfo.GetStatement().LinePosition;
    }
    if (retLine == 0)
    {
      retColumn += statementInfo.GetOffset().X;
    }
    retLine += statementInfo.GetOffset().Y + 1;
    
    // A negative column becomes 0, which means no column.
    retColumn = retColumn >= 0 ? retColumn+1 : 0;
    line = retLine;
    column = retColumn;
  }


  /// <summary>
  /// Reports one error at the start of the current statement; derived classes can override it to
  /// parse positions from the message.
  /// </summary>
  protected virtual ArrayList ProcessErrorParsing(StatementTracker statementInfo,
    string exceptionMessage, Exception e)
  {
    
    int line = 0, column = 0;
    ArrayList result = new ArrayList();
    
    AdjustPosition(ref line, ref column, statementInfo);
    IError error = CreateError(CurrentErrorCategory,
      exceptionMessage, Moniker, 
      line, column, column, errorProvider_,
      connectionSupport_);
    if (error != null)
    {
      result.Add(error);
    }
    return result;
  }

  /// <summary>
  /// While the run continues, only the first error shows the error list without taking focus; when
  /// the run stops, the list is activated and both the editor and the list go to the first error.
  /// </summary>
  protected void ShowErrorNavigation(IError err, bool showNoActivate)
  {
    if (err != null && moniker_ != null 
        && moniker_ != "" && NavigateToError)
    {
      if (showNoActivate && FirstError == null)
      {
        ServiceManager.ErrorList.Window.ShowNoActivate();
      }
      if (FirstError == null)
      {
        FirstError = err;
      }
      if (showNoActivate == false)
      {
        // Force activate Error Window
        ServiceManager.ErrorList.Window.Activate();
        if (errorProvider_ != null)
        {
          errorProvider_.NavigateToError(FirstError);
        }
        ServiceManager.ErrorList.SelectError(FirstError);
      }
    }
  }

  private bool ShowException(Exception e)
  {
    ServiceManager.HandleException(this, e);
    return false;
  }

  /// <summary>
  /// Returns whether DoWork should continue with the next statement; null references go to the
  /// general handler and stop the run.
  /// </summary>
  private bool ProcessExecutionError(Exception e)
  {
    if (e is NullReferenceException)
    {
      ServiceManager.HandleException(this, e);
      return false;
    }
    connectionReleased_ = ConnectionSupport.IsFatalError(e);
    IError firstError = null;
    string message = null;
    // A cancel without a fatal error, or an explicit abort, is reported as a cancellation; every
    // other error keeps its own message.
    if (CancelRequested && !connectionReleased_ || e is OperationAbortedException)
    {
      message = ResourceStrings2.OperationCanceled();
      CurrentErrorCategory = ErrorCategory.Cancelation;
    }
    else
    {
      message = MiscUtils.RemoveEmptyLines(e.Message);
      CurrentErrorCategory = ErrorCategory.Error;
    }
    if (moniker_ != null && moniker_ != "")
    {
      foreach (JallaRel.DbTools.Utils.Error error in ProcessErrorParsing(StatementInfo, message, e))
      {
        if (firstError == null)
        {
          firstError = error;
        }
        string errorText;
        if (error.Line > 0)
        {
          errorText = string.Format(ResourceStrings2.ErrorPositionFormat(), error.Line, error.Column, error.Description);
        }
        else
        {
          errorText = string.Format(ErrorsRes.ErrorGeneral, error.Description);
        }
        // A single statement has no script lines around it, so its error text carries the document
        // name.
        if (Script.Statements.Count <= 1)
        {
          errorText = Moniker + ": " + errorText;
        }
        ServiceManager.Output.OutputErrorString(GeneralOutputPane, errorText, error);
        ShowResults = false;
      }
    }
    else
    {
      WriteOutput(GeneralOutputPane, message, ShowResults, true);
      // Without a document name, an error box is shown only in asynchronous runs that were not
      // cancelled.
      if (!CancelRequested && !syncInvoke)
      {
        ServiceManager.Messages.ShowError(null, e);
      }
    }
    bool continueExecution = !connectionReleased_ && !CancelRequested;
    if (continueExecution)
    {
      // With the counter equal to the parsed count, e.g. a failure at index 1 of 5 statements
      // leaves 3 remaining; with no statements remaining, or with StopOnError set, the run stops.
      int remaining = (statementCount_ != Script.Statements.Count ? 
        statementCount_ - 1 - StatementInfo.GetStatementIndex() : 
        Script.Statements.Count - StatementInfo.GetStatementIndex()) - 1;
      if (!stopOnError_ && remaining > 0)
      {
        if (!skipRemainingErrors_)
        {
          string text = string.Format(ResourceStrings2.ContinueAfterErrorFormat(), Moniker, e.Message);
          string[] buttons = new string[] 
          {
            ResourceStrings2.StopCaption(),
            ResourceStrings2.ContinueCaption(),
            ResourceStrings2.ContinueAllCaption()
          };
          // The buttons map to 0 Stop, 1 Continue and 2 Continue All; Continue All also sets
          // skipAllErrors_, so later runs start with prompts turned off.
          int result = ServiceManager.Messages.ShowCustomMessage(null, text, 
            Application.SafeTopLevelCaptionFormat, buttons, 0, 1, MessageBoxIcon.Exclamation);
          skipRemainingErrors_ = result == 2;
          skipAllErrors_ = skipRemainingErrors_;
          continueExecution = result > 0;
          if (!continueExecution)
          {
            Cancel();
          }
        }
      }
      else
      {
        continueExecution = false;
      }
    }
    ShowErrorNavigation(firstError, continueExecution);
    return continueExecution;
  }

  protected virtual bool CheckValue(DbParameter param, object value)
  {
    return true;
  }

  protected virtual bool NeedConnection(SqlStatement statement)
  {
    return true;
  }

  /// <summary>
  /// In asynchronous mode the handlers are posted with BeginInvoke, so DoWork does not wait for the
  /// grid.
  /// </summary>
  protected void RaiseShowData(DataSet dataSet)
  {
    if (ShowData != null)
    {
      if ((syncInvoke) || (inCurrentThread))
      {
        ShowData(dataSet);
      }
      else
      {
        ShowDataEventHandler method = ShowData;
        Target.BeginInvoke(method, new object[] {dataSet});
      }
    }
  }

  /// <summary>
  /// In asynchronous mode the handlers are fired and waited for in one-second slices, so a cancel
  /// request can stop the wait.
  /// </summary>
  protected void RaiseStatementExecuting(object sender, SqlStatement statement)
  {
    if (syncInvoke || inCurrentThread)
    {
      if (StatementExecuting != null)
      {
        StatementExecuting(sender, statement);
      }
    }
    else
    {
      IAsyncResult result = FireAsync(StatementExecuting, new object[] {sender, statement});
      if (result != null)
      {
        while (!CancelRequested &&
          WaitHandle.WaitAny(new WaitHandle[] {result.AsyncWaitHandle}, 1000, false) == WaitHandle.WaitTimeout)
        {
        }
      }
    }
  }

  /// <summary>
  /// While OutputStarted is false, lines written to the General pane get no line break; a
  /// line-ending write to any other pane sets it to false.
  /// </summary>
  protected void WriteOutput(string paneName, string text, bool activate, bool newLine)
  {
    if (activate)
    {
      ServiceManager.Windows.ShowWindowThreadSafe(ServiceManager.Output.Window, false);
    }
    if (paneName == GeneralOutputPane)
    {
      if (!OutputStarted)
      {
        newLine = false;
      }
    }
    else if (newLine)
    {
      OutputStarted = false;
    }
    ServiceManager.Output.OutputString(paneName, text, newLine);
  }

  protected virtual DataFormatter CreateDataFormatter(IDataReader reader, bool unicode)
  {
    return new DataFormatter(reader);
  }

  /// <summary>
  /// Static so it can be marshalled as a RowReadCallback; the connection's Unicode setting picks
  /// the formatter, cancellation is checked after each row, and the reader is closed in every case.
  /// </summary>
  protected static int WriteTextResult(IAsyncSqlOperation operation, IDataReader reader)
  {
    try
    {
      int result = 0;
      DataFormatter dataFormatter = null;
      if (operation != null)
      {
        dataFormatter = ((SqlExecutor)operation).CreateDataFormatter(reader, (bool)operation.ConnectionSupport.GetProperty(ConfigRes.Unicode));
      }
      else
      {
        dataFormatter = new DataFormatter( reader );
      }
      ServiceManager.Output.OutputString( ConsoleOutputPane, 
        dataFormatter.FormatHeader(), false);

      while (reader.Read())
      {
        ServiceManager.Output.OutputString( ConsoleOutputPane, 
          dataFormatter.FormatRecord());
        result++;
        ServiceManager.CommandBars.OnCommandStateChanged( null );
        if (operation != null && (operation.CancelRequested) )
        {
          break;
        }
      }

      ServiceManager.Windows.ShowWindowThreadSafe(ServiceManager.Output.Window, false);
      ServiceManager.Output.OutputString( ConsoleOutputPane, 
        string.Format("\r\n{0}\r\n", string.Format(ResourceStrings2.RowsFetchedFormat(), 
        result)), true);
      return result;
    }
    finally
    {
      reader.Close();
    }
  }

  /// <summary>
  /// Declarations, blocks and comments get an empty collection; other statements have their
  /// parameters parsed from the current CommandText, then filled by name from the given set.
  /// </summary>
  protected void ResetParameters(IDataParameterCollection parameters)
  {
    if (StatementInfo.GetStatement().StatementType != SqlStatementType.Decl
      && StatementInfo.GetStatement().StatementType != SqlStatementType.Block
      && StatementInfo.GetStatement().StatementType != SqlStatementType.Comment)
    {
      Command.CreateParameters();
    }
    else
    {
      Command.Parameters.Clear();
    }
    CopyParameters(Command.Parameters, parameters);
  }

  /// <summary>
  /// Names missing from the target are ignored, and matched entries are replaced by clones, so the
  /// two collections never share parameter objects.
  /// </summary>
  private void CopyParameters(IDataParameterCollection newParameters, IList values)
  {
    for (int i= 0; i < values.Count; i ++)
    {
      string parName = ((IDbDataParameter)values[i]).ParameterName;
      int pos = newParameters.IndexOf(parName);
      if (pos > -1)
      {
        newParameters[pos] = ((ICloneable)values[i]).Clone();          
      }
    }
  }

  /// <summary>
  /// Checks if table name and schema name is equal in the schemaTable.
  /// </summary>
  /// <param name="schemaTable">The grid result.</param>
  /// <returns>Returns false if the table name and 
  /// table schema are not null and the same for all rows in the table.</returns>
  private bool ClassifyEmptyTableSchema(DataTable schemaTable)
  {
    bool emptyTableSchema = false;
    if (schemaTable.Rows.Count > 0)
    {
      string tableName = "";
      string schemaName = "";
      for (int i = 0; i < schemaTable.Rows.Count; i++)
      {
        string baseSchemaName = (string)(Convert.IsDBNull(schemaTable.Rows[i]["BaseSchemaName"]) ? null : schemaTable.Rows[i]["BaseSchemaName"]);
        string baseTableName = (string)(Convert.IsDBNull(schemaTable.Rows[i]["BaseTableName"]) ? null : schemaTable.Rows[i]["BaseTableName"]);
        if (i == 0)
        {
          if (baseSchemaName == null || baseSchemaName == "" || 
              baseTableName == null || baseTableName == "")
          {
            emptyTableSchema = true;
            break;
          }
          tableName = baseSchemaName;
          schemaName = baseTableName;
        }
        else
        {
          if (tableName != baseSchemaName || schemaName != baseTableName)
          {
            emptyTableSchema = true;
            break;
          }
        }
      }
    }
    else
    {
      emptyTableSchema = true;
    }
    return emptyTableSchema;
  }

  /// <summary>
  /// Opens the connection on the UI thread before locking it; any failure is reported to the user
  /// and returns null, which every caller treats as an abort.
  /// </summary>
  private IDbConnection LockConnection()
  {
    if (externConnection_ != null)
      return externConnection_;
    try 
    {
      if (connectionSupport_ != null)
      {
        if (syncInvoke)
        {
          connectionSupport_.Open();
        }
        else
        {
          Target.Invoke(new ActionHandler(connectionSupport_.Open), null);
        }
        return ConnectionSupport.LockIDbConnection();
      }
    }
    catch (Exception e)
    {
      if (syncInvoke)
      {
        ServiceManager.HandleException(this, e);
      }
      else
      {
        Target.Invoke(new ExceptionHandler(ServiceManager.HandleException), 
          new object[] {this, e});
      }
    }
    return null;
  }

  /// <summary>
  /// Closing the connection during a run cancels the operation.
  /// </summary>
  private void ConnectionStateChangeHandler(object sender, EventArgs e)
  {
    if (!connectionSupport_.IsOpen)
    {
      Cancel();
    }
  }

  /// <summary>
  /// Only the SQL-log flag and the SQL type are exposed; any other name throws ArgumentException.
  /// </summary>
  public object GetProperty(string propertyName)
  {
    if (propertyName == ConfigRes.SqlExecutor_PutSqlToOutput)
    {
      return IsSqlLogEnabled();
    }
    if (propertyName == ConfigRes.SqlExecutor_SqlType)
    {
      return GetSqlType();
    }
    throw new ArgumentException(string.Format("Unknown property name \"{0}\".", propertyName));
  }

  public bool IsPropertySupported(string propertyName)
  {
    return propertyName == ConfigRes.SqlExecutor_PutSqlToOutput || 
      propertyName == ConfigRes.SqlExecutor_SqlType;
  }

  /// <summary>
  /// Values are cast to bool or SqlType, so a value of the wrong type throws an invalid cast.
  /// </summary>
  public void SetProperty(string propertyName, object value)
  {
    if (propertyName == ConfigRes.SqlExecutor_PutSqlToOutput)
    {
      SetSqlLogEnabled((bool)value);
      return;
    }
    if (propertyName == ConfigRes.SqlExecutor_SqlType)
    {
      SetSqlType((SqlType)value);
      return;
    }
    throw new ArgumentException(string.Format("Unknown property name \"{0}\".", propertyName));
  }
}
