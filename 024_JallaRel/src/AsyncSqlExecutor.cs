/*
 * Runs SQL scripts and stored procedures against the current connection and routes the results to
 * the output panes, the data view, the error list and parameter dialogs. Callers set the
 * connection, SQL and options through the interface members; the base class then calls
 * PrepareExecution and, if it returns true, ExecuteStatements. ExecuteStatements splits the script
 * into statements and runs each one through ExecuteReader2, using the shared executionState for
 * progress and timing. Failures go through ShowErrorDialog_Invoke, which decides whether to go on.
 * OnEndExecute writes the summary when the run ends. Work that touches the UI is either called
 * directly or marshalled through the invoker, depending on AsyncInvoke.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.Common;

internal partial class AsyncSqlExecutor : SqlOperationBase, IAsyncSqlOperation, IDisposable
{
    #region Constructors

    public AsyncSqlExecutor()
    {
        // The error list starts enabled and the first statement clears the output by default; both
        // can be changed later through their setters.
        this.errorListEnabled = true;
        this.reportFirstStatement = true;

        // One ExecutionState object is shared by the whole run: the statement loop, the reader
        // helper, the error handler and OnEndExecute all read and write it.
        this.executionState = new ExecutionState();

        // The output and error delegates exist so these methods can be passed to the invoker's
        // Invoke and BeginInvoke when execution is not on the UI thread.
        this.outputHandler = new OutputDelegate(this.WriteOutput);
        this.errorHandler = new ErrorHandler(ShowErrorDialog_Invoke);

        ((AsyncExecutor)this).EndExecute += new
            AsyncOperationEventHandler(this.OnEndExecute);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        // Only the command wrapper is disposed; the script object and the connection support stay
        // alive.
        if (this.commandWrapper != null)
            ((IDisposable)this.commandWrapper).Dispose();
    }

    #endregion

    #region IAsyncSqlOperation Members

    IDataConnectionSupport IAsyncSqlOperation.ConnectionSupport
    {
        get
        {
            lock (this)
                return this.connectionSupport;
        }
        set
        {
            lock (this)
            {
                // Nothing changes if the same connection support is assigned again, so the command
                // keeps its state.
                if (this.connectionSupport != value)
                {
                    if (value == null)
                    {
                        // Clearing the connection detaches the command and script from it but
                        // keeps both objects, together with their text and parameters, for when a
                        // connection is assigned again.
                        if (this.commandWrapper != null)
                            this.commandWrapper.Connection = null;
                        if (this.ScriptStatements != null)
                            this.ScriptStatements.Connection = null;
                    }
                    else
                    {
                        IDbCommandWrapper command = value.CreateCommand(string.Empty);

                        // The existing wrapper is replaced only when the new connection produces a
                        // different command type. Otherwise just the connection and timeout are
                        // copied onto it, so its command text and parameters are kept.
                        if (this.commandWrapper == null || this.commandWrapper.GetType() != command.GetType())
                             this.commandWrapper = command;
                        else
                        {
                            this.commandWrapper.Connection = command.Connection;
                            this.commandWrapper.CommandTimeout = command.CommandTimeout;
                        }

                        DbScript script = (value as DataConnectionSupport).CreateScript(string.Empty);

                        // The script object follows the same rule: it is replaced only when the
                        // type differs, otherwise only its connection is updated.
                        if (this.ScriptStatements == null || this.ScriptStatements.GetType() != script.GetType())
                            this.ScriptStatements = script;
                        else
                            this.ScriptStatements.Connection = script.Connection;
                    }

                    this.connectionSupport = value;
                }
            }
        }
    }

    public IDbCommandWrapper GetCommand()
    {
        return this.commandWrapper;
    }

    IErrorProvider IAsyncSqlOperation.ErrorProvider
    {
        get
        {
            lock (this)
                return this.errorProvider;
        }
        set
        {
            lock (this)
                this.errorProvider = value;
        }
    }

    public Point GetCursorPosition()
    {
        return this.cursorPosition;
    }

    public void SetCursorPosition(Point value)
    {
        this.cursorPosition = value;
    }

    public string GetScriptText()
    {
        return this.scriptText;
    }

    public void SetScriptText(string value)
    {
        this.scriptText = value;
    }

    public bool GetSkipPending()
    {
        return this.skipPending;
    }

    public void SetSkipPending(bool value)
    {
        this.skipPending = value;
    }

    bool IAsyncSqlOperation.IsFragmentaryExecute
    {
        get
        {
            return this.isFragmentaryExecute;
        }
        set
        {
            // Switching between fragment and whole-script execution resets the saved cursor offset
            // and fragment text, so a stale selection cannot be run in the other mode.
            if (this.isFragmentaryExecute != value)
            {
                this.isFragmentaryExecute = value;
                this.cursorPosition = Point.Empty;
                this.scriptText = "";
            }
        }
    }

    string IAsyncSqlOperation.Moniker
    {
        get
        {
            return this.moniker;
        }
        set
        {
            this.moniker = value;
        }
    }

    int IAsyncSqlOperation.PageLength
    {
        get
        {
            return this.pageLength;
        }
        set
        {
            this.pageLength = value;
        }
    }

    int IAsyncSqlOperation.PageOffset
    {
        get
        {
            return this.pageOffset;
        }
        set
        {
            this.pageOffset = value;
        }
    }

    string IAsyncSqlOperation.Sql
    {
        get
        {
            lock (this)
                return this.sql;
        }
        set
        {
            lock (this)
            {
                // Changing the SQL while a run is in progress throws AlreadyRunningException, so
                // the text cannot change under the statement loop.
                if (!this.IsIdle())
                    throw new AlreadyRunningException();
                this.sql = value;
                // The command text is kept in step with the SQL whenever a command wrapper exists.
                if (this.commandWrapper != null)
                    this.commandWrapper.CommandText = this.sql;
            }
        }
    }

    bool IAsyncSqlOperation.TextMode
    {
        get
        {
            lock (this)
                return this.textMode;
        }
        set
        {
            lock (this)
                this.textMode = value;
        }
    }

    public bool GetErrorListEnabled()
    {
        lock (this)
            return this.errorListEnabled;
    }

    public void SetErrorListEnabled(bool value)
    {
        lock (this)
            this.errorListEnabled = value;
    }

    public bool GetSqlLogEnabled()
    {
        lock (this)
            return this.sqlLogEnabled;
    }

    public void SetSqlLogEnabled(bool value)
    {
        lock (this)
            this.sqlLogEnabled = value;
    }

    public bool GetReportFirstStatement()
    {
        return this.reportFirstStatement;
    }

    public void SetReportFirstStatement(bool value)
    {
        this.reportFirstStatement = value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddStatementHandler(StatementExecutedHandler handler)
    {
        this.statementExecuted += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveStatementHandler(StatementExecutedHandler handler)
    {
        this.statementExecuted -= handler;
    }

    #endregion

    #region Public Methods

    public void ExecuteStoredProcedure(string procedure)
    {
        // The wait indicator is started here. Every exit path below stops it: the catch that
        // follows, or the finally of the main try.
        ServiceManager.Wait.Start();

        IDbCommandWrapper command;

        try
        {
            this.connectionSupport.Open();
            command = this.connectionSupport.CreateCommand(procedure);
            command.CommandType = CommandType.StoredProcedure;
            // The connection is locked for this command. The finally at the end unlocks it on
            // every path, including a cancelled parameter dialog.
            command.Connection = this.connectionSupport.LockIDbConnection();
        }
        catch
        {
            ServiceManager.Wait.Stop();
            throw;

        }

        string message = "";
        IDataReader output = null;
        bool isFatalError = false;

        try
        {
            command.CreateParameters();

            // The parameter dialog is shown at most once: it opens for the first input or
            // input-output parameter found, then the loop breaks. Cancelling it returns with
            // nothing executed.
            if (command.Parameters != null && command.Parameters.Count > 0)
                foreach (IDbDataParameter parameter in command.Parameters)
                    if (parameter.Direction == ParameterDirection.Input
                        || parameter.Direction == ParameterDirection.InputOutput)
                    {
                        ParameterEditor editor =
                            (ParameterEditor)this.connectionSupport.Factory.CreateObject("ParametersEditor");
                        editor.ShowDbNull = false;
                        ParametersDialog dialog = new ParametersDialog(command, editor);
                        if (dialog.ShowDialog(MessageFormatter.MainWindow) == DialogResult.Cancel)
                            return;
                        break;
                    }

            long time = MessageFormatter.GetTicks();
            // Passing true lets ExecuteReader2 use paged reading when a page length is set and
            // text mode is off.
            output = this.ExecuteReader2(command, true);
            double executeTime = Math.Round(MessageFormatter.GetDuration(time), 3);
            bool doOutput = true;

            // A procedure that returns columns is loaded into a single table named "Table" and
            // shown in the default data view. Otherwise the output parameters are shown instead.
            if (output.FieldCount > 0)
            {
                ServiceManager.StatusBar.Text = "";
                DataSet dataSet = this.connectionSupport.CreateDataSet();
                DbDataTable table = this.connectionSupport.CreateDataTable() as DbDataTable;
                table.SelectCommand = command as DbCommand;
                table.TableName = "Table";
                table.Open(output);
                table.Fill();
                dataSet.Tables.Add(table);
                IDataView view = ServiceManager.DataView.DefaultDataView;
                (view as IConnectable).ConnectionSupport = this.connectionSupport;
                // The command text is cleared before the view receives the data set.
                command.CommandText = "";
                view.ViewData(dataSet);
                ServiceManager.DataView.Window.Activate();
                doOutput = false;
            }
            else
            {
                ServiceManager.Output.Window.Activate();
                output.Close();

                // Only the first output, input-output or return-value parameter opens a dialog,
                // and it is read-only. Once it is shown, the message box is suppressed.
                foreach (IDbDataParameter parameter in command.Parameters)
                    if (parameter.Direction == ParameterDirection.Output
                        || parameter.Direction == ParameterDirection.InputOutput
                        || parameter.Direction == ParameterDirection.ReturnValue)
                    {
                        ParameterEditor editor =
                            (ParameterEditor)this.connectionSupport.Factory.CreateObject("ParametersEditor");
                        editor.ShowDbNull = false;
                        editor.ReadOnly = true;
                        ParametersDialog dialog = new ParametersDialog(command, editor);
                        dialog.ShowDialog(MessageFormatter.MainWindow);
                        doOutput = false;
                        break;
                    }
            }

            // Durations that round below one millisecond are reported with the short-time text
            // instead of a number. For example, 0.0004 s rounds to 0 and uses that text, while
            // 0.0126 s is shown as 0.013.
            if (executeTime < 0.001)
                message = string.Format(ResourceStrings.DT_HM_Executed, procedure, ResourceStrings.DT_HM_LessTime);
            else
                message = string.Format(ResourceStrings.DT_HM_Executed, procedure, executeTime);

            ServiceManager.Output.OutputString("General", message);
            if (doOutput)
                ServiceManager.Messages.ShowMessage(MessageFormatter.MainWindow, message);
        }
        catch (Exception e)
        {
            // The fatal flag is computed before anything else, so the finally can pass it to
            // UnlockIDbConnection.
            isFatalError = this.connectionSupport.IsFatalError(e);
            if (e is SystemException)
            {
                message = string.Format(ResourceStrings.DT_HM_ExecuteError, procedure);
                ServiceManager.Output.OutputString("General", message + ' ' + e.Message);
                ServiceManager.Output.Window.Activate();
                // System exceptions are logged to the General pane and then rethrown wrapped in an
                // ApplicationException that carries both the procedure message and the original
                // text.
                throw new ApplicationException(message + "\n\n" + e.Message, e);
            }
        }
        finally
        {
            this.connectionSupport.UnlockIDbConnection(command.Connection, isFatalError);
            if (output != null)
                output.Close();
            ServiceManager.Wait.Stop();
        }
    }

    protected virtual bool KeepConnectionOpen()
    {
        return false;
    }

    protected override bool PrepareExecution()
    {
        // When running from the current position, the saved script text becomes the command text;
        // otherwise the full SQL does.
        if (this.FromCurrentPosition)
            this.commandWrapper.CommandText = this.GetScriptText();
        else
            this.commandWrapper.CommandText = GetSql();

        try
        {
            // Without connection support the run is refused by returning false.
            // OperationAbortedException passes through unchanged, while any other open failure is
            // reported through the error handler and also returns false.
            if (this.connectionSupport != null)
                this.connectionSupport.Open();
            else
                return false;
        }
        catch (OperationAbortedException)
        {
            throw;
        }
        catch (Exception e)
        {
            this.ShowErrorDialog_Invoke(e);
            return false;
        }

        // From here on the connection is locked. Every false return after this point must unlock
        // it first, as the cancel branch below does.
        this.commandWrapper.Connection = this.Connection.LockIDbConnection();

        for (int index = 0; index < this.commandWrapper.Parameters.Count; index++)
        {
            DbParameter parameter =
                (DbParameter)this.commandWrapper.Parameters[index];

            // The first input parameter with no value opens the dialog for the whole command. OK
            // ends the scan, and Cancel releases the lock and aborts the run.
            if (parameter.Direction == ParameterDirection.Input && parameter.Value == null)
            {
                ParameterEditor editor =
                    (ParameterEditor)this.Connection.Factory.CreateObject("ParametersEditor");
                editor.ShowDbNull = false;
                ParametersDialog dialog = new ParametersDialog(
                    this.GetCommand(), editor);

                if (dialog.ShowDialog(MessageFormatter.MainWindow) == DialogResult.OK)
                    break;
                else
                {
                    this.Connection.UnlockIDbConnection(this.commandWrapper.Connection, false);
                    return false;
                }
            }
        }

        // Errors left in the error list from an earlier run of the same document are removed
        // before this run starts.
        if (this.moniker != null && this.moniker != "")
            ServiceManager.ErrorList.RemoveErrors(this.moniker);
        ExecuteInfo(ResourceStrings.DT_HM_Start);
        this.fatalError = false;
        // The skip-prompt choice saved by the previous run carries into this one. The two options
        // are read once here so that changes made during the run do not affect it.
        this.skipPrompt = this.skipPending;
        this.redirectToDataWindow = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
        this.stopOnError = (bool)ServiceManager.Options.GetValue("StopOnError");

        return true;
    }

    protected override void ExecuteStatements()
    {
        IDbCommandWrapper fetchCommand = null;
        IDataReader dataReader = null;
        int scriptCount = 0;
        int resultCount = 0;
        this.cancelRequested = false;
        this.firstError = null;

        // The clone keeps the parameters exactly as they were before the run. Each statement takes
        // matching values from it, and the finally restores them after a multi-statement run.
        fetchCommand = (IDbCommandWrapper)
            ((ICloneable)this.commandWrapper).Clone();
        DataSet dataSet = this.connectionSupport.CreateDataSet();

        // The cursor offset is stored so that error positions inside a fragment can be turned back
        // into document coordinates.
        this.executionState.SetOffset(this.cursorPosition);

        if (this.isFragmentaryExecute)
            this.ScriptStatements.ScriptText = this.scriptText;
        else
            this.ScriptStatements.ScriptText = GetSql();

        // Record counting and paging apply only when the script holds at most one statement. For
        // several statements, a statement-count message is written first.
        bool queryRecordCount = this.ScriptStatements.Statements.Count <= 1;
        this.executionState.SetQueryRecordCount(queryRecordCount);

        if (!queryRecordCount)
        {
            string message = string.Format(ResourceStrings.DT_HM_StatementCount, this.StatementCount);
            // When AsyncInvoke is true, output is written directly; otherwise it is queued on the
            // invoker without waiting.
            if (this.AsyncInvoke)
            {
                WriteOutput("General", message, false, false);

                if (this.GetSqlLogEnabled())
                    WriteOutput("SQL Log", message, false, false);
            }
            else
            {
                this.GetInvoker().BeginInvoke(this.outputHandler, new object[] { "General", message, false, false });

                if (this.GetSqlLogEnabled())
                    this.GetInvoker().BeginInvoke(this.outputHandler, new object[] { "SQL Log", message, false, false });
            }
        }

        int index = 0;
        scriptCount = this.ScriptStatements.Statements.Count;

        try
        {
            for (; index < scriptCount; index++)
            {
                try
                {
                    // The statementExecuted handlers run before the statement executes, so
                    // listeners see which statement is current.
                    this.executionState.SetStatement(this.ScriptStatements.Statements[index]);

                    if (this.AsyncInvoke)
                    {
                        if (this.statementExecuted != null)
                            this.statementExecuted(this, this.executionState.GetStatement());
                    }
                    else
                    {
                        // When marshalled, the loop waits in one-second slices until the handler
                        // finishes or an abort begins. The value 258 is WaitHandle.WaitTimeout, so
                        // any other result ends the wait.
                        IAsyncResult asyncResult = BeginAsyncInvoke(
                            this.statementExecuted, new object[] { this, this.executionState.GetStatement() });

                        if (asyncResult != null)
                            while (true)
                            {
                                if (IsAborting())
                                    break;
                                if (WaitHandle.WaitAny(new WaitHandle[] { asyncResult.AsyncWaitHandle }, 1000, false) != 258)
                                    break;
                            }
                    }

                    // The statement index is set under the lock because the error handler and
                    // other threads read it.
                    lock (this)
                        this.executionState.SetStatementIndex(index);
                    if (IsAborting())
                        throw new OperationAbortedException();

                    string sqlScript = this.executionState.GetStatement().Text;
                    this.executionState.SetSqlText(sqlScript);
                    // When parameter checking is off, any parameters left over from the previous
                    // statement are cleared before the new text is set.
                    commandWrapper.ParameterCheck = (this.executionState.GetCheckMode() != ParameterCheckMode.None);
                    if (!commandWrapper.ParameterCheck)
                        this.commandWrapper.Parameters.Clear();
                    this.commandWrapper.CommandText = sqlScript;

                    for (int i = 0; i < this.commandWrapper.Parameters.Count; i++)
                    {
                        // Parameters are matched by name against the pre-run clone, and matches
                        // receive a cloned copy. For example, if the clone holds @id=5 and this
                        // statement uses @id, it runs with 5.
                        int j = fetchCommand.Parameters.IndexOf(
                            ((IDataParameter)this.commandWrapper.Parameters[i]).ParameterName);
                        if (j > -1)
                            this.commandWrapper.Parameters[i] =
                                ((ICloneable)fetchCommand.Parameters[j]).Clone();
                    }

                    if (this.GetSqlLogEnabled())
                    {
                        if (this.AsyncInvoke)
                            WriteOutput("SQL Log", sqlScript, false, false);
                        else
                            this.GetInvoker().BeginInvoke(this.outputHandler, new object[] { "SQL Log", sqlScript, false, false });
                    }

                    dataReader = ExecuteReader2(this.commandWrapper, queryRecordCount);

                    if (IsAborting())
                        throw new OperationAbortedException();

                    // A cancel request or a null reader skips to the next statement after closing
                    // any open reader. The loop itself keeps going until the last statement.
                    if (this.cancelRequested || dataReader == null)
                    {
                        if (dataReader != null && !dataReader.IsClosed)
                            dataReader.Close();
                        continue;
                    }

                    if (this.executionState.HasResultSet())
                    {
                        // The timer is restarted so that the reported time covers fetching the
                        // results, not just executing the statement.
                        this.executionState.StartTimer();
                        resultCount++;

                        if (!this.textMode)
                        {
                            DataTable schemaTable = dataReader.GetSchemaTable();
                            // HasTableFor returns false by default, so each result set gets a new
                            // table in the shared data set.
                            if (!HasTableFor(dataSet, this.commandWrapper))
                            {
                                DbDataTable dataTable = this.connectionSupport.CreateDataTable() as DbDataTable;

                                // The table gets its own clone of the command so it can fetch more
                                // rows later, independently of the wrapper that the next statement
                                // reuses.
                                dataTable.SelectCommand =
                                    ((ICloneable)this.commandWrapper).Clone() as DbCommand;

                                dataTable.ExtendedProperties.Add(
                                    "Schema", schemaTable);

                                dataTable.QueryRecordCount = queryRecordCount;
                                dataSet.Tables.Add(dataTable);

                                // Recording the fetch connection tells the finally block to leave
                                // the connection locked for later fetches by the data view.
                                if (!this.KeepConnectionOpen())
                                    dataSet.ExtendedProperties["FetchConnection"] =
                                        this.commandWrapper.Connection;
                                try
                                {
                                    dataTable.Open(dataReader);
                                }
                                catch (QueryRecordCountException)
                                {
                                    dataTable.QueryRecordCount = false;
                                    dataTable.Open(dataReader);
                                }
                                if (IsAborting())
                                    throw new OperationAbortedException();

                                if ((dataReader as DbDataReader).HasRows)
                                {
                                    // For a single statement, only one page is filled, and only
                                    // when a page length is set; with a page length of 0 no rows
                                    // are filled here. For several statements, every row is
                                    // fetched.
                                    if (queryRecordCount)
                                    {
                                        if (this.pageLength > 0)
                                            dataTable.FillPage(this.pageOffset, this.pageLength);
                                    }
                                    else
                                        dataTable.Fill();
                                }

                                MessageFormatter.OutputTable(dataTable, schemaTable);

                                this.executionState.SetRecordCount(dataTable.RecordCount);

                                // The table's command is detached from the connection once this
                                // fetch is done.
                                dataTable.SelectCommand.Connection = null;
                            }
                        }
                        else if (this.AsyncInvoke)
                            this.executionState.SetRecordCount(WriteTextResult(dataReader));
                        else
                            this.executionState.SetRecordCount((int)this.GetInvoker().Invoke(
                                new ReaderFetchHandler(this.WriteTextResult), new object[] { dataReader }));

                        this.executionState.SetReaderState(ReaderState.Fetched);
                    }
                    else if (dataReader != null && !dataReader.IsClosed)
                        dataReader.Close();

                    // The output pane is cleared only for the first statement when the setting is
                    // on, and then only if there are several statements or no result set. For
                    // example, a single SELECT does not clear it, while a single UPDATE or a
                    // three-statement script does.
                    this.outputClear = this.reportFirstStatement && index == 0 &&
                        (scriptCount > 1 || !this.executionState.HasResultSet());
                    // The pane is shown in every case except a result set in text mode, which is
                    // written to its own tab.
                    this.outputShow = !this.executionState.HasResultSet() ||
                        this.executionState.HasResultSet() && !this.textMode;

                    string outputText = this.executionState.ToString();
                    // For a single statement, the line is prefixed with the language name.
                    if (queryRecordCount)
                        outputText = Language() + ": " + outputText;


                    if (this.AsyncInvoke)
                        WriteOutput("General", outputText, this.outputClear, this.outputShow);
                    else
                        this.GetInvoker().BeginInvoke(this.outputHandler, new object[] { "General", outputText, this.outputClear, this.outputShow });
                }
                catch (Exception e)
                {
                    // The statement is marked as failed, and as aborted if an abort is in
                    // progress, before the error is reported, so the summary reflects both.
                    this.executionState.SetFailed(true);
                    this.executionState.SetAborted(IsAborting());

                    // A failure while closing the reader is ignored so the original error still
                    // reaches the handler.
                    try
                    {
                        if (dataReader != null && !dataReader.IsClosed)
                            dataReader.Close();
                    }
                    catch
                    {
                    }

                    bool result = false;

                    // While aborting, the handler is queued without waiting, so result stays false
                    // and the loop stops. In the other cases, the handler's answer decides whether
                    // to continue.
                    if (this.AsyncInvoke)
                        result = this.ShowErrorDialog_Invoke(e);
                    else if (IsAborting())
                        this.GetInvoker().BeginInvoke(this.errorHandler, new object[] { e });
                    else
                        result = (bool)this.GetInvoker().Invoke(this.errorHandler, new object[] { e });

                    // True means the user or the settings chose to go on with the next statement.
                    if (result)
                        continue;

                    if (this.IsAborting())
                    {
                        // An abort found after the error is turned into OperationAbortedException
                        // after the internal abort runs; any other error is rethrown as it is.
                        AbortInternal();
                        throw new OperationAbortedException();
                    }
                    throw;
                }
            }

            // Results are passed on only if the run was not cancelled, at least one result set was
            // read, and someone subscribed to ShowData.
            if (!this.cancelRequested && resultCount > 0 && this.showData != null)
            {
                this.OnResultsReady(dataSet);

                string tableName = "Table";
                // Tables are renamed after OnResultsReady: a single table becomes "Table", and
                // several become "Table1", "Table2", and so on.
                if (dataSet.Tables.Count == 1)
                    dataSet.Tables[0].TableName = tableName;
                else if (dataSet.Tables.Count > 1)
                    for (int i = 0; i < dataSet.Tables.Count; i++)
                        dataSet.Tables[i].TableName = tableName + (i + 1);

                if (!this.textMode)
                {
                    if (this.AsyncInvoke)
                        this.showData(dataSet);
                    else
                        this.GetInvoker().BeginInvoke(this.showData, new object[] { dataSet });
                }
            }
        }
        finally
        {
            // The connection is released here if it is kept open, after a fatal error, or when no
            // deferred fetch holds it; otherwise it stays locked for the data view to fetch from.
            if (this.connectionSupport != null)
                if (this.KeepConnectionOpen() || this.fatalError || !dataSet.ExtendedProperties.Contains("FetchConnection"))
                {
                    this.Connection.UnlockIDbConnection(this.commandWrapper.Connection, this.fatalError);
                    this.commandWrapper.Connection = null;
                }
            // Parameter checking is switched back on for the next run, whatever this run set it
            // to.
            commandWrapper.ParameterCheck = true;
            // After a multi-statement run, the wrapper's parameters are rebuilt from the pre-run
            // clone, undoing the clearing and replacing done per statement.
            if (scriptCount > 1)
            {
                this.commandWrapper.Parameters.Clear();
                for (int i = 0; i < fetchCommand.Parameters.Count; i++)
                    this.commandWrapper.Parameters.Add(
                        ((ICloneable)fetchCommand.Parameters[i]).Clone());
            }
            // The fragment text is used only once; it is cleared even when the run fails.
            this.scriptText = "";
        }
    }

    protected virtual bool HasTableFor(DataSet dataSet, IDbCommandWrapper fetchCommand)
    {
        return false;
    }

    protected virtual void OnResultsReady(DataSet dataSet)
    {
    }

    protected virtual IDataReader ExecuteReader2(IDbCommandWrapper fetchCommand, bool queryRecordCount)
    {   
        IDataReader result = null;
    
        // Paged reading is tried only for a single-statement run with a page length set and text
        // mode off. If it fails with InvalidOperationException, the error is logged and a plain
        // ExecuteReader is used.
        if (queryRecordCount)
        {
            if (this.pageLength > 0 && !this.textMode)
            {
                try
                {
                    this.executionState.StartTimer();
                    result = fetchCommand.ExecutePageReader(
                        CommandBehavior.Default, this.pageOffset, this.pageLength);
                    this.executionState.SetReaderState(ReaderState.Executed);
                }
                catch (InvalidOperationException ex)
                {
                    ErrorLogger.Write(ex);
                }
            }
        }

        if (result == null)
	    {
            this.executionState.StartTimer();
            result = fetchCommand.ExecuteReader();
            this.executionState.SetReaderState(ReaderState.Executed);
        }

        // The record count starts as RecordsAffected. For result sets, the statement loop later
        // replaces it with the number of rows fetched.
        this.executionState.SetHasResultSet(result.FieldCount > 0);
        this.executionState.SetRecordCount(result.RecordsAffected);

        return result;
    }

    protected virtual Point GetErrorPosition(string message, Exception e)
    {
        return new Point(0, 0);
    }

    #endregion

    #region Private Methods

    private void OnEndExecute(object sender, AsyncOperationEventArgs e)
    {
        // For a multi-statement script, the closing command line uses the output flags left by the
        // last statement or by the error handler.
        if (this.ScriptStatements.Statements.Count > 1)
        {
            string message = string.Format(ResourceStrings.DT_HM_Command,
                Language());
            WriteOutput("General", message, this.outputClear, this.outputShow);
            if (this.GetSqlLogEnabled())
                ServiceManager.Output.OutputString("SQL Log", message, false);
        }

        // If nothing ran in a multi-statement script, a no-command notice replaces the summary.
        if (!this.executionState.HasExecuted() && this.ScriptStatements.Statements.Count > 1)
            ExecuteInfo(ResourceStrings.DT_HM_LooseNoCommand);
        else
            ExecuteInfo(this.executionState.GetSummary());

        // The statement and its text are cleared so that a later error cannot be attributed to
        // this run.
        this.executionState.SetSqlText("");
        this.executionState.SetStatement(null);
    }

    protected void WriteOutput(string tabName, string message, bool clearList,
        bool showTool)
    {
        // Clearing only brings the output window forward without activating it; the string is then
        // written with the requested show flag.
        if (clearList)
            ServiceManager.Output.Window.ShowNoActivate();
        ServiceManager.Output.OutputString(tabName, message, showTool);
    }

    protected IError AddError(ErrorCategory category, string text,
        string source, int line, int column, int length)
    {
        IError result;

        // Without an error provider, the error goes straight into the global error list, tagged
        // with the connection's provider. Otherwise the provider creates and stores it.
        if (this.errorProvider == null)
        {
            result = new DocumentError(null, category, text, source, line, column, length);
            result.Provider = this.connectionSupport.Provider;
            ServiceManager.ErrorList.Add(result);
        }
        else
            result = this.errorProvider.AddError(category, text, source, line, column,
                length);

        return result;
    }

    protected void ReportError(IError error, bool continuing)
    {
        // Errors are reported only for a named document with the error list enabled. The first
        // error of the run is remembered and used for navigation.
        if (error != null && this.moniker != null && this.moniker != "" &&
            this.GetErrorListEnabled())
        {
            // When the run continues, the error list window is shown without focus, once. When it
            // stops, the list is activated and the first error is selected.
            if (continuing && this.firstError == null)
                ServiceManager.ErrorList.Window.ShowNoActivate();
            if (this.firstError == null)
                this.firstError = error;
            if (!continuing)
            {
                ServiceManager.ErrorList.Window.Activate();
                if (this.errorProvider != null)
                    this.errorProvider.NavigateToError(this.firstError);
                ServiceManager.ErrorList.SelectError(this.firstError);
            }
        }
    }

    private bool ShowErrorDialog_Invoke(Exception error)
    {
        string message;
        IError resultError = null;
        ErrorCategory category;
        SqlStatement statement = this.executionState.GetStatement();

        // During an abort the message becomes a warning that the run was aborted, instead of the
        // server error.
        if (IsAborting())
        {
            message = ResourceStrings.DT_HM_Abort;
            category = ErrorCategory.Warning;
        }
        else
        {
            message = MessageFormatter.ErrorMessage(error.Message);
            category = ErrorCategory.Error;
        }

        if (this.moniker != null && this.moniker != "")
        {
            int line = -1;
            int column = -1;

            if (statement != null)
            {
                // GetErrorPosition gives a position relative to the statement. Its row is added to
                // the statement's line, and the statement's column is added only when the error is
                // on its first line.
                Point location = GetErrorPosition(this.executionState.GetSqlText(), error);
                line = statement.LineNumber + location.Y;
                column = location.X;
                if (location.Y == 0)
                    column += statement.LinePosition;
                if (line == 0)
                    column += this.executionState.GetOffset().X;
                line += this.executionState.GetOffset().Y + 1;
                // Both values become one-based here. A negative column is reported as 0, and a
                // line left at -1 when there is no statement selects the message without a
                // position.
                column = (column >= 0 ? column + 1 : 0);
            }

            string messageValue;

            if (line > 0)
                messageValue = string.Format(ResourceStrings.DT_HM_ErrorPositionMessage, line, column, message);
            else
                messageValue = string.Format(ResourceStrings.DT_HM_ErrorMessage, message);

            // Single-statement runs prefix the message with the source name.
            if (this.ScriptStatements.Statements.Count <= 1)
                messageValue = this.SourceName() + ": " + messageValue;

            resultError = AddError(category, message, this.SourceName(), line,
                column, column);

            ServiceManager.Output.OutputErrorString("General", messageValue, resultError);

            // The output flags are turned off so the final command line does not clear or pop up
            // the pane over the error.
            this.outputClear = false;
            this.outputShow = false;
        }
        else
        {
            WriteOutput("General", message, this.outputClear, this.outputShow);

            if (!this.IsAborting())
                ServiceManager.Messages.ShowError(null, error);
        }

        // Fatal errors and aborts never continue. Other errors continue only when stop-on-error is
        // off and statements remain after the current one.
        this.fatalError = Connection.IsFatalError(error);
        bool retry = !this.fatalError && !this.IsAborting();

        if (retry)
        {
            // The last statement, or stop-on-error being on, sets retry to false without asking.
            if (!this.stopOnError && this.executionState.GetStatementIndex() <
                this.ScriptStatements.Statements.Count - 1)
            {
                if (!this.skipPrompt)
                {
                    int index = ServiceManager.Messages.ShowCustomMessage(null,
                        String.Format(ResourceStrings.DT_HM_CommandExecuteError,
                        this.SourceName(), error.Message),
                        Application.SafeTopLevelCaptionFormat,
                        new string[] { ResourceStrings.DT_HM_YesContinue, ResourceStrings.DT_HM_Separately, ResourceStrings.DT_HM_NoStop },
                        0, 1, MessageBoxIcon.Warning);

                    // The buttons are continue (0), separately (1) and stop (2); index 0 stops
                    // asking for the rest of the run, and skipPending carries that choice into the
                    // next run through PrepareExecution.
                    this.skipPrompt = index == 0;
                    this.skipPending = this.skipPrompt;
                    // Any choice other than the last button makes retry true, so execution moves
                    // on to the next statement.
                    retry = index != 2;

                    // Choosing stop cancels the operation and reports the error as final.
                    if (!retry)
                        Cancel();
                }
            }
            else
                retry = false;
        }

        this.ReportError(resultError, retry);

        return retry;
    }

    private int WriteTextResult(IDataReader reader)
    {
        int count = 0;

        TextResultFormatter columnFormat = new TextResultFormatter(reader);
        ServiceManager.Output.OutputString("Text Result", columnFormat.ColumnLine(), false);
        while (reader.Read())
        {
            ServiceManager.Output.OutputString("Text Result", columnFormat.RowValue(), false);
            count++;
            // DoEvents keeps the UI responsive during a long read, which is what lets an abort be
            // noticed and stop the loop.
            Application.DoEvents();
            ServiceManager.CommandBars.OnCommandStateChanged(null);
            if (this.IsAborting())
                break;
        }
        // A total row count footer is written after the rows, and the pane is cleared and shown
        // when it is written.
        WriteOutput("Text Result",
            String.Format("\r\n{0}\r\n", String.Format(ResourceStrings.DT_HM_TotalRows, count)), true, true);

        // The count covers only the rows written, so it is lower if an abort ended the read early.
        return count;
    }

    event ShowDataEventHandler IAsyncSqlOperation.ShowData
    {
        // Adding and removing ShowData handlers is synchronized, matching the statement-handler
        // methods above.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.showData += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.showData -= value;
        }
    }
    #endregion
}
