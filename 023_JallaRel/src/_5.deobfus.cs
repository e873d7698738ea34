/*
 * Runs SQL against a connection supplied through ConnectionSupport, whose setter builds or reuses
 * a command wrapper (doa) and a script object (dob). PrepareExecution sets the command text, opens
 * and locks a connection, prompts for missing parameter values and clears old errors.
 * ExecuteStatements then assigns the text to dob and runs each entry of dob.Statements, gathering
 * result sets into a DataSet for ShowData or writing them to the "Text Result" pane in text mode,
 * while HandleStatementError decides after each failure whether the batch goes on. The dnw flag
 * selects between calling output and error handlers directly and routing them through ag().Invoke
 * or BeginInvoke with the aa and x delegates, and state set in PrepareExecution (dol, dop, dot) is
 * read later by ExecuteStatements and HandleStatementError. ExecuteStoredProcedure is a separate
 * synchronous path that prompts for stored procedure parameters, shows results in the data view
 * and reports the elapsed time.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.XGrid;
using JallaRel.XUtils;

internal partial class SqlScriptRunner : SqlOperationBase, IAsyncSqlOperation, IDisposable {

    #region Constructors

    /// <summary>
    /// NavigateToError and ShowResults start as true. WriteOutput and HandleStatementError are
    /// wrapped in the aa and x delegates so ExecuteStatements can pass them to ag().BeginInvoke or
    /// Invoke when dnw is false, and an OnOperationCompleted handler is passed to b().
    /// </summary>
    public SqlScriptRunner() {
        don = true;
        doq = true;
        y = new StatementTracker();
        aa = new OutputWriteHandler(WriteOutput);
        x = new ExceptionHandler(HandleStatementError);
        b(new AsyncOperationEventHandler(OnOperationCompleted));
    }

    #endregion

    #region Properties

    /// <summary>
    /// Disposes the command wrapper doa, which exists only after ConnectionSupport has been given a
    /// non-null value.
    /// </summary>
    public void Dispose() {
        if (doa != null) {
            ((IDisposable)doa).Dispose();
        }
    }

    /// <summary>
    /// Assigning the current value does nothing. Otherwise OnConnectionChanging runs first, then
    /// OnConnectionDetaching when the new value is null, and OnConnectionAttached after dnz is
    /// stored. Both accessors lock on this.
    /// </summary>
    IDataConnectionSupport IAsyncSqlOperation.ConnectionSupport {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get {
            return dnz;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (dnz != value) {
                OnConnectionChanging();
                // Detaching clears the connections on doa and dob but keeps both objects, so a
                // later attach can reuse them.
                if (value == null) {
                    OnConnectionDetaching();
                    if (doa != null) {
                        doa.Connection = null;
                    }
                    if (dob != null) {
                        dob.Connection = null;
                    }
                }
                else {
                    // A command with empty text is created to obtain the provider's wrapper type,
                    // connection and timeout. If doa already has the same runtime type, only the
                    // connection and timeout are copied and the new command is dropped, so doa
                    // keeps its own CommandText and Parameters.
                    IDbCommandWrapper idbCommandWrapper = value.CreateCommand(string.Empty);
                    if (
                        doa == null
                        || doa.GetType() != idbCommandWrapper.GetType()) {
                        doa = idbCommandWrapper;
                    }
                    else {
                        doa.Connection = idbCommandWrapper.Connection;
                        doa.CommandTimeout = idbCommandWrapper.CommandTimeout;
                    }

                    // The cast requires CreateScript to return a DbScript; any other type throws
                    // InvalidCastException. As with doa, an existing script of the same type keeps
                    // its object and only takes the new connection.
                    DbScript dbScript = (DbScript)value.CreateScript(string.Empty);
                    if (
                        dob == null
                        || dob.GetType() != dbScript.GetType()) {
                        dob = dbScript;
                    }
                    else {
                        dob.Connection = dbScript.Connection;
                    }
                }
                // dnz is stored after doa and dob are ready, so OnConnectionAttached sees the new
                // command and script.
                dnz = value;
                if (dnz != null) {
                    OnConnectionAttached();
                }
            }
        }
    }

    /// <summary>
    /// Returns null until ConnectionSupport has been set to a non-null value.
    /// </summary>
    [SpecialName]
    public IDbCommandWrapper GetCommand()       {
       return doa;
   }

    IErrorProvider IAsyncSqlOperation.ErrorProvider {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get {
            return doc;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            doc = value;
        }
    }

    /// <summary>
    /// dod bounds the editor region of the fragment. PrepareExecution removes errors that lie
    /// inside it, and ExecuteStatements passes its Location to y before running.
    /// </summary>
    [SpecialName]
    public Rectangle GetStatementBounds()
    {
        return dod;
    }

    [SpecialName]
     public void SetStatementBounds(Rectangle A_0)
    {
        dod = A_0;
    }

    /// <summary>
    /// doe is the text run when fragmentary execution is on. It is cleared when
    /// IsFragmentaryExecute changes and at the end of every ExecuteStatements.
    /// </summary>
    [SpecialName]
    public string GetFragmentText()
    {
        return doe;
    }

    [SpecialName]
    public void SetFragmentText(string A_0)
    {
        doe = A_0;
    }

    /// <summary>
    /// dom is copied into dol by PrepareExecution. HandleStatementError sets both when the user
    /// picks the third button, so later errors in the same run continue without asking.
    /// </summary>
    [SpecialName]
    public bool GetCancelPending()
    {
        return dom;
    }

    [SpecialName]
    public void SetCancelPending(bool A_0)
    {
        dom = A_0;
    }

    /// <summary>
    /// A change of mode resets the bounds and fragment text, so a selection from the previous mode
    /// is not run again.
    /// </summary>
    bool IAsyncSqlOperation.IsFragmentaryExecute {
        get {
            return dof;
        }
        set {
            if (dof != value) {
                dof = value;
                dod = Rectangle.Empty;
                doe = "";
            }
        }
    }

    string IAsyncSqlOperation.Moniker {
        get {
            return dog;
        }
        set {
            dog = value;
        }
    }

    /// <summary>
    /// When above zero, a single-statement run outside text mode asks ExecuteReader2 for a page
    /// reader and fills one page of doh rows at offset doi. ExecuteReader2 sets doh to 0 if the
    /// provider throws InvalidOperationException, which turns paging off for later runs.
    /// </summary>
    int IAsyncSqlOperation.PageLength {
        get {
            return doh;
        }
        set {
            doh = value;
        }
    }

    int IAsyncSqlOperation.PageOffset {
        get {
            return doi;
        }
        set {
            doi = value;
        }
    }

    /// <summary>
    /// The setter throws AlreadyRunningException when ae() returns false. It also copies the text
    /// to doa when a command exists, so the command's text does not lag behind the property.
    /// </summary>
    string IAsyncSqlOperation.Sql {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get {
            return doj;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (!ae())
            {
                throw new JallaRel.DbTools.AlreadyRunningException();
            }
            doj = value;
            if (doa != null) {
                doa.CommandText = doj;
            }
        }
    }

    /// <summary>
    /// When true, ExecuteStatements writes result sets as text rather than adding them to the
    /// DataSet, ExecuteReader2 skips paging, and ShowData is not raised.
    /// </summary>
    bool IAsyncSqlOperation.TextMode {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get {
            return dok;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            dok = value;
        }
    }

    /// <summary>
    /// Locks on this, the same monitor used by the Synchronized members. When it returns true,
    /// ExecuteStatements also echoes the batch header and each statement's text to the "SQL Log"
    /// pane.
    /// </summary>
    [SpecialName]
    public bool IsAborting() {
        bool result;
        lock (this) {
            result = doo;
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public void SetAborting(bool A_0)
    {
        doo = A_0;
    }

    bool IAsyncSqlOperation.NavigateToError {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get {
            return don;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            don = value;
        }
    }

    /// <summary>
    /// doq feeds dor in ExecuteStatements, which shows the output window without activating it
    /// after the first statement.
    /// </summary>
    [SpecialName]
    public bool GetShowResults()
    {
        return doq;
    }

    [SpecialName]
    public void SetShowResults(bool A_0)
    {
        doq = A_0;
    }

    /// <summary>
    /// Raised before each statement with y.n(). When dnw is false it is raised through base.a, and
    /// the worker waits on the returned handle.
    /// </summary>
    event StatementExecuteEventHandler IAsyncSqlOperation.StatementExecuting {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { ab += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { ab -= value; }
    }

    #endregion
    #region Methods

    /// <summary>
    /// Runs a stored procedure synchronously under the wait indicator. It opens the connection,
    /// builds a StoredProcedure command with FetchAll set, locks a connection, derives the
    /// parameters and asks for input values. It then executes through ExecuteReader2 with paging
    /// allowed, shows any result set in the default data view and shows output values in a dialog.
    /// A summary with the elapsed time goes to the "General" pane.
    /// </summary>
    public void ExecuteStoredProcedure(string A_0)
    {
        IDbCommandWrapper idbCommandWrapper = null;
        string   vs, MsgStr = "";
        IDataReader idataReader = null;
        bool ShowErrorMsg = false;
        ServiceManager.Wait.Start();
        try {
            try {
                dnz.Open();
                idbCommandWrapper = dnz.CreateCommand(A_0);
                idbCommandWrapper.CommandType = CommandType.StoredProcedure;
                idbCommandWrapper.FetchAll = true;
                idbCommandWrapper.Connection = dnz.LockIDbConnection();
                idbCommandWrapper.CreateParameters();
                if (idbCommandWrapper.Parameters != null && idbCommandWrapper.Parameters.Count > 0) {
                    // The dialog edits the whole command, so the loop only finds whether any Input
                    // or InputOutput parameter exists and shows the dialog once. Cancel returns
                    // before execution, and the finally block still unlocks and stops the wait
                    // indicator.
                    foreach (IDbDataParameter idbDataParameter in idbCommandWrapper.Parameters) {
                        if (idbDataParameter.Direction != ParameterDirection.Input && idbDataParameter.Direction != ParameterDirection.InputOutput) {
                            continue;
                        }
                        ParameterEditor parametersEditor = (ParameterEditor)dnz.Factory.CreateObject("ParametersEditor");
                        parametersEditor.b(false);
                        ParameterDialog parametersEditorForm = new ParameterDialog(idbCommandWrapper, parametersEditor);
                        if (parametersEditorForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.Cancel) {
                            return;
                        }
                        break;
                    }
                }
               
                // num2 and SchemaChecker.a(num2) bracket the execution, and the result is rounded
                // to three decimals.
                long num2 = SchemaChecker.a();
                idataReader = ExecuteReader2(idbCommandWrapper, true);
                double elapsedTime = Math.Round(SchemaChecker.a(num2), 3);
                // flag3 stays true only when neither the data view nor the output-parameter dialog
                // is shown. In that case the summary also appears in a message box.
                bool flag3 = true;
                if (idataReader.FieldCount > 0) {
                    ServiceManager.StatusBar.SetText(string.Empty);
                    System.Data.DataSet dataSet = dnz.CreateDataSet();
                    // ShowReaderData returns false unless overridden, so a table named
                    // UiStrings.adt() is filled from the reader. An override returning true has
                    // filled the DataSet itself.
                    if (!ShowReaderData(dataSet, idbCommandWrapper, idataReader)) {
                        IDbDataTableWrapper table = dnz.CreateDataTable();
                        table.SelectCommand = idbCommandWrapper;
                        table.TableName = UiStrings.adt();
                        table.Open(idataReader);
                        table.Fill();
                        dataSet.Tables.Add((DataTable)table);
                    }
                    IDataView defaultDataView = ServiceManager.DataView.DefaultDataView;
                    defaultDataView.ConnectionSupport = dnz;
                    idbCommandWrapper.CommandText = "";
                    defaultDataView.ViewData(dataSet);
                    ServiceManager.DataView.Window.Activate();
                    flag3 = false;
                }
                else {
                    ServiceManager.Output.Window.Activate();
                    idataReader.Close();
                }
                // As with inputs, one dialog shows all Output, InputOutput and ReturnValue
                // parameters once any of them exists.
                foreach (IDbDataParameter idbDataParameter in idbCommandWrapper.Parameters)
                {
                    if (idbDataParameter.Direction != ParameterDirection.Output && idbDataParameter.Direction != ParameterDirection.InputOutput && idbDataParameter.Direction != ParameterDirection.ReturnValue)
                    {
                        continue;
                    }
                    ParameterEditor parametersEditor3 = (ParameterEditor)dnz.Factory.CreateObject("ParametersEditor");
                    parametersEditor3.b(false);
                    parametersEditor3.d(true);
                    ParameterDialog procForm = new ParameterDialog(idbCommandWrapper, parametersEditor3);
                    procForm.ShowDialog(ServiceManager.MainWindow);
                    flag3 = false;
                    break;
                }
                // A time that rounds below 0.001, such as 0.0004 which rounds to 0, is shown as
                // the UiStrings.e1() text in place of the number.
                if (elapsedTime < 0.001)
                {
                    MsgStr = string.Format(UiStrings.gr(), A_0, UiStrings.e1());
                }
                else
                {
                    MsgStr = string.Format(UiStrings.gr(), A_0, elapsedTime);
                }
                ServiceManager.Output.OutputString("General", MsgStr);
                if (flag3)
                {
                    ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, MsgStr);
                }
            }
            catch (Exception exc) {
                // Only SystemException is reported and rethrown as an ApplicationException
                // carrying the formatted message. Other exceptions end here after ShowErrorMsg is
                // computed. An InvalidCastException gets the fixed UiStrings.sg() text in place of
                // its own message.
                ShowErrorMsg = dnz.IsFatalError(exc);
                if (exc is SystemException) {
                    MsgStr = string.Format(UiStrings.gs(), A_0);
                    vs = exc is InvalidCastException ? UiStrings.sg() : exc.Message;
                    ServiceManager.Output.OutputString("General", MsgStr + ' ' + vs);
                    ServiceManager.Output.Window.Activate();
                    throw new ApplicationException(MsgStr + "\n\n" + vs, exc);
                }
            }
        }
        finally {
            // The connection is unlocked only if it was locked, that is once the command's
            // Connection was set. ShowErrorMsg tells the unlock whether the error was fatal.
            if (idbCommandWrapper != null && idbCommandWrapper.Connection != null) {
                dnz.UnlockIDbConnection(idbCommandWrapper.Connection, ShowErrorMsg);
            }

            if (idataReader != null) {
                idataReader.Close();
            }
            ServiceManager.Wait.Stop();
        }
    }

    /// <summary>
    /// Passes A_0 to e(), writes w() to the "SQL Log" pane and then calls Invoke().
    /// </summary>
    public virtual void RunWithLog(string A_0, DbObject A_1)
    {
        e(A_0);
        ServiceManager.Output.OutputString("SQL Log", w());
        Invoke();
    }

    /// <summary>
    /// In a single-statement run, true makes ExecuteStatements skip the deferred "FetchConnection"
    /// setup and unlock the connection in its finally block.
    /// </summary>
    [SpecialName]
    protected virtual bool KeepConnectionOpen()
    {
        return false;
    }

    /// <summary>
    /// Returns false to stop the run. An OperationAbortedException is rethrown, and any other
    /// failure to open is passed to ServiceManager.HandleException. The command text comes from the
    /// fragment when u() is true and from w() otherwise, and the connection is opened before it is
    /// locked for doa.
    /// </summary>
    protected override bool PrepareExecution()
    {
        if (u()) {
            doa.CommandText = GetFragmentText();
        }
        else {
            doa.CommandText = w();
        }
        try {
            if (dnz != null) {
                dnz.Open();
            }
            else {
                return false;
            }
        }
        catch (OperationAbortedException) {
            throw;
        }
        catch (Exception exc) {
            ServiceManager.HandleException(this, exc);
            return false;
        }
        doa.Connection = h().LockIDbConnection();
        // A parameter counts as missing when it is Input and its Value is null. One dialog edits
        // all parameters, so OK ends the loop, and Cancel unlocks the connection and aborts the
        // run.
        for (int i = 0; i < doa.Parameters.Count; i++) {
            DbParameter dbParameter = (DbParameter)doa.Parameters[i];
            if (dbParameter.Direction == ParameterDirection.Input && dbParameter.Value == null) {
                ParameterEditor parametersEditor = (ParameterEditor)h().Factory.CreateObject("ParametersEditor");
                parametersEditor.b(false);
                ParameterDialog parametersEditorForm = new ParameterDialog(GetCommand(), parametersEditor);
                if (parametersEditorForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK) {
                    break;
                }
                h().UnlockIDbConnection(doa.Connection, false);
                return false;
            }
        }
        int j;
        IError error;
        // Stale errors are removed only when a moniker is set. A full run drops every error for
        // the moniker. A fragment run drops only errors inside dod, scanning backwards so removals
        // do not shift the indexes still to be visited.
        if (dog != null && dog != "") {
            if (!u()) {
                ServiceManager.ErrorList.RemoveErrors(dog);
            }
            else {
                for (int i = ServiceManager.ErrorList.Count - 1; i >= 0; i--) {
                    error = ServiceManager.ErrorList[i];
                    j = error.Line - 1;
                    int nn2 = error.Column - 1;
                    Point NN = new Point(dod.Left, dod.Top);
                    Point nn = new Point((dod.Left < dod.Right) ? dod.Right : (dod.Left + dod.Width), dod.Bottom);
                    if (error.Moniker == dog && 
                        (j > NN.Y || (j == NN.Y && nn2 >= NN.X)) && 
                        (j < nn.Y || (j == nn.Y && nn2 <= nn.X)))
                    {
                        ServiceManager.ErrorList.RemoveError(error);
                    }
                }
            }
        }
        f(UiStrings.g4());
        // dot is reset so only an error in this run can mark the unlock as fatal.
        dot = false;
        // Snapshots the cancel choice so HandleStatementError skips its prompt when it is already
        // set.
        dol = dom;
        // Both options are unboxed as bool, so they must be stored as booleans or the cast throws.
        dov = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
        dop = (bool)ServiceManager.Options.GetValue("StopOnError");
        return true;
    }

    /// <summary>
    /// Runs each statement of the script in turn. Result sets go into one DataSet, or into text
    /// output in text mode, with a status line per statement in the "General" pane. A statement
    /// error goes to HandleStatementError, which decides whether the loop continues. At the end
    /// ShowData receives the DataSet, the connection is unlocked unless a deferred fetch holds it,
    /// and doa's parameters are restored.
    /// </summary>
    protected override void ExecuteStatements()
    {
        IDbCommandWrapper idbCommandWrapper = null;
        IDataReader idataReader = null;
        int num = 0;
        int num2 = 0;
        dou = null;
        // The clone keeps the original parameters and values. The loop restores values from it by
        // name, and the finally block rebuilds doa's parameters from it for a multi-statement
        // batch.
        idbCommandWrapper = (IDbCommandWrapper)((ICloneable)doa).Clone();
        DataSet dataSet = dnz.CreateDataSet();
        IDbDataTableWrapper idbDataTableWrapper = null;
        y.a(dod.Location);
        if (dof) {
            dob.ScriptText = doe;
        }
        else {
            dob.ScriptText = w();
        }
        // flag marks a run of zero or one statement. Only such runs use record counting, paging,
        // the deferred fetch and the base.aa() prefix on the status line.
        bool flag = dob.Statements.Count <= 1;
        y.e(flag);
        // A multi-statement batch first writes a header formatted with dnv, also echoed to "SQL
        // Log" when IsAborting() returns true.
        if (!flag) {
            string text = string.Format(UiStrings.g3(), dnv);
            if (dnw) {
                WriteOutput("General", text, false, false);
                if (IsAborting()) {
                    WriteOutput("SQL Log", text, false, false);
                }
            }
            else {
                ag().BeginInvoke(aa, new object[] { "General", text, false, false });
                if (IsAborting()) {
                    ag().BeginInvoke(aa, new object[] { "SQL Log", text, false, false });
                }
            }
        }
        int num3 = 0;
        num = dob.Statements.Count;
        try {
            for (; num3 < num; num3++) {
                try {
                    // z is reset per statement. If it is true after execution, the reader is
                    // closed and the statement skipped, and a true value after the loop also
                    // prevents ShowData.
                    z = false;
                    y.a(dob.Statements[num3]);
                    if (dnw) {
                        if (ab != null) {
                            ab(this, y.n());
                        }
                    }
                    else {
                        // The wait uses one-second slices. WaitAny returns 258
                        // (WaitHandle.WaitTimeout) on a timeout, so the loop ends once the handler
                        // has finished or base.ab() returns true, which then throws
                        // OperationAbortedException below.
                        IAsyncResult asyncResult = base.a(ab, new object[] { this, y.n() });
                        if (asyncResult != null) {
                            while (!base.ab()) {
                                WaitHandle[] waitHandles = new WaitHandle[] { asyncResult.AsyncWaitHandle };
                                if (WaitHandle.WaitAny(waitHandles, 1000, false) != 258) {
                                    break;
                                }
                            }
                        }
                    }
                    
                    // The index is stored under the same monitor used by the Synchronized members.
                    lock (this)
                    {
                        y.b(num3);
                    }
                    if (base.ab()) {
                        throw new OperationAbortedException();
                    }

                    string sqlText = y.n().Text;
                    y.b(sqlText);
                    y.b(num3);
                    // For ResultKind.e the parameter check is turned off and parameters cleared
                    // before the new text is set.
                    doa.ParameterCheck = (y.b() != ResultKind.e);
                    if (!doa.ParameterCheck) {
                        doa.Parameters.Clear();
                    }
                    doa.CommandText = sqlText;
                    // Parameters that also exist in the snapshot get a clone of the snapshot
                    // parameter, so each statement starts from the original values rather than
                    // ones a previous statement changed. Names missing from the snapshot are left
                    // as they are.
                    for (int i = 0; i < doa.Parameters.Count; i++)
                    {
                        int index = idbCommandWrapper.Parameters.IndexOf(((IDbDataParameter)doa.Parameters[i]).ParameterName);
                        if (index > -1)
                        {
                            doa.Parameters[i] = ((ICloneable)idbCommandWrapper.Parameters[index]).Clone();
                        }
                    }

                    if (IsAborting()) {
                        if (dnw) {
                            WriteOutput("SQL Log", sqlText, false, false);
                        }
                        else {
                            ag().BeginInvoke(aa, new object[] { "SQL Log", sqlText, false, false });
                        }
                    }
                    // For a single statement of kind e or k, a table with record counting is
                    // prepared before execution. If counting fails with a fatal inner error, that
                    // error is rethrown; otherwise counting is turned off and the statement still
                    // runs.
                    if (flag) {
                        if (y.b() == ResultKind.e || y.b() == ResultKind.k) {
                            idbDataTableWrapper = dnz.CreateDataTable();
                            idbDataTableWrapper.SelectCommand = doa;
                            idbDataTableWrapper.QueryRecordCount = true;
                            try {
                                idbDataTableWrapper.Prepare();
                            }
                            catch (QueryRecordCountException ex) {
                                if (dnz.IsFatalError(ex.InnerException)) {
                                    throw ex.InnerException;
                                }
                                idbDataTableWrapper.QueryRecordCount = false;
                            }
                        }
                    }
                    // Paging is allowed only in single-statement runs.
                    idataReader = ExecuteReader2(doa, flag);
                    if (base.ab()) {
                        throw new OperationAbortedException();
                    }
                    if (z || idataReader == null) {
                        if (idataReader != null && !idataReader.IsClosed) {
                            idataReader.Close();
                        }
                        continue;
                    }

                    // num2 counts statements for which y.g() is true, and ShowData is raised only
                    // when it is above zero.
                    if (y.g()) {
                        y.m();
                        num2++;
                        if (!dok) {
                            // The table is marked read-only unless every column has the same
                            // non-empty BaseSchemaName and BaseTableName. Example: columns from
                            // two different base tables, any column without a base table, or an
                            // empty schema table all set flag2.
                            DataTable schemaTable = idataReader.GetSchemaTable();
                            bool flag2 = false;
                            if (schemaTable.Rows.Count > 0) {
                                string text2 = "";
                                string text3 = "";
                                for (int j = 0; j < schemaTable.Rows.Count; j++) {
                                    object obj = schemaTable.Rows[j]["BaseSchemaName"];
                                    string text4 = (obj is DBNull) ? null : ((string)obj);
                                    obj = schemaTable.Rows[j]["BaseTableName"];
                                    string text5 = (obj is DBNull) ? null : ((string)obj);
                                    if (j == 0) {
                                        if (text4 == null || text4 == "" || text5 == null || text5 == "") {
                                            flag2 = true;
                                            break;
                                        }
                                        text2 = text4;
                                        text3 = text5;
                                    }
                                    else if (text2 != text4 || text3 != text5) {
                                        flag2 = true;
                                        break;
                                    }
                                }
                            }
                            else {
                                flag2 = true;
                            }
                            // The table prepared for record counting is reused when it exists. Its
                            // SelectCommand gets a clone of doa, so later changes to doa for the
                            // next statement do not reach the table.
                            if (!ShowReaderData(dataSet, doa, idataReader)) {
                                if (idbDataTableWrapper == null) {
                                    idbDataTableWrapper = dnz.CreateDataTable();
                                }
                                idbDataTableWrapper.SelectCommand = (IDbCommandWrapper)((ICloneable)doa).Clone();
                                idbDataTableWrapper.ExtendedProperties["ReadOnly"] = flag2;
                                dataSet.Tables.Add((DataTable)idbDataTableWrapper);
                                idbDataTableWrapper.Open(idataReader);
                                if (base.ab()) {
                                    throw new OperationAbortedException();
                                }
                                // The reader must derive from DbDataReader for HasRows, or the
                                // cast throws.
                                if (((DbDataReader)idataReader).HasRows) {
                                    if (flag) {
                                        // A single statement with paging fills one page. Without
                                        // paging, and unless KeepConnectionOpen returns true,
                                        // nothing is filled here: the connection is stored as
                                        // "FetchConnection" on the DataSet, and the finally block
                                        // leaves it locked. A multi-statement batch fills each
                                        // table completely.
                                        if (doh > 0) {
                                            idbDataTableWrapper.FillPage(doi, doh);
                                        }
                                        else if (!KeepConnectionOpen()) {
                                            dataSet.ExtendedProperties["FetchConnection"] = doa.Connection;
                                        }
                                    }
                                    else {
                                        idbDataTableWrapper.Fill();
                                    }
                                }
                                else {
                                    idataReader.Close();
                                }
                                SchemaChecker.a((DataTable)idbDataTableWrapper, schemaTable);
                                // -1 is passed when record counting was turned off.
                                y.a((idbDataTableWrapper.QueryRecordCount) ? idbDataTableWrapper.RecordCount : -1);
                                // The table's command is detached from the connection and the
                                // reference dropped, so the next result set creates a fresh table.
                                idbDataTableWrapper.SelectCommand.Connection = null;
                                idbDataTableWrapper = null;
                            }
                        }
                        else if (dnw) {
                            y.a(WriteReaderAsText(idataReader));
                        }
                        else {
                            // Without dnw, the reader is written through ag().Invoke, which waits
                            // and returns the row count.
                            y.a((int)ag().Invoke(new OperationCompletedHandler(this.WriteReaderAsText), new object[] { idataReader }));
                        }

                        y.a(ExecutionPhase.b);
                    }
                    else if (idataReader != null && !idataReader.IsClosed) {
                        idataReader.Close();
                    }

                    // dor is true only after the first statement, when ShowResults is set and
                    // either the batch has more than one statement or no result set was produced.
                    // Example: a single SELECT in grid mode gives dor false and dos true.
                    dor = (doq && num3 == 0 && (num > 1 || !y.g()));
                    dos = (!y.g() || (y.g() && !dok));
                    string text6 = y.ToString();
                    if (flag) {
                        text6 = base.aa() + ": " + text6;
                    }
                    if (dnw) {
                        WriteOutput("General", text6, dor, dos);
                    }
                    else {
                        ag().BeginInvoke(aa, new object[] { "General", text6, dor, dos });
                    }
                }
                catch (Exception ex2) {
                    // After an error the reader is closed and close errors ignored. With dnw false
                    // and base.ab() true, the handler is queued with BeginInvoke and flag3 stays
                    // false. Otherwise it runs synchronously and its result decides whether the
                    // loop continues.
                    y.d(true);
                    y.a(base.ab());
                    try {
                        if (idataReader != null && !idataReader.IsClosed) {
                            idataReader.Close();
                        }
                    }
                    catch {
                    }

                    bool flag3 = false;
                    if (dnw) {
                        flag3 = HandleStatementError(ex2);
                    }
                    else if (base.ab()) {
                        ag().BeginInvoke(x, new object[] { ex2 });
                    }
                    else {
                        flag3 = (bool)ag().Invoke(x, new object[] { ex2 });
                    }
                    if (flag3) {
                        continue;
                    }
                    // When stopping, a true base.ab() turns the error into an
                    // OperationAbortedException after ah(), and other errors are rethrown
                    // unchanged.
                    if (base.ab()) {
                        ah();
                        throw new OperationAbortedException();
                    }
                    throw;
                }
            }
            // OnDataSetReady runs before the tables are named. One table gets the UiStrings.adt()
            // name, and several get that name with 1, 2, 3 and so on appended.
            if (!z && num2 > 0 && ac != null) {
                OnDataSetReady(dataSet);
                string statsTableName = UiStrings.adt();
                if (dataSet.Tables.Count == 1) {
                    dataSet.Tables[0].TableName = statsTableName;
                }
                else if (dataSet.Tables.Count > 1) {
                    for (int i = 0; i < dataSet.Tables.Count; i++) {
                        dataSet.Tables[i].TableName = statsTableName + (i + 1);
                    }
                }
                // In text mode the DataSet is not passed on, since its rows were written as text.
                if (!dok) {
                    if (dnw) {
                        ac(dataSet);
                    }
                    else {
                        ag().BeginInvoke(ac, new object[] { dataSet });
                    }
                }
            }
        }
        finally {
            if (dnz != null) {
                // The connection is released if this run recorded a failure, a single run keeps
                // its connection open, or no deferred fetch was set up. Otherwise it stays locked
                // for the deferred fetch set up earlier. The dot flag tells the unlock whether the
                // error was fatal.
                if (y.i() || (flag && KeepConnectionOpen()) || !dataSet.ExtendedProperties.Contains("FetchConnection")) {
                    h().UnlockIDbConnection(doa.Connection, dot);
                    doa.Connection = null;
                }
            }
            // For a batch of more than one statement, doa's parameters are rebuilt from snapshot
            // clones, since the loop may have cleared or replaced them. The fragment text is
            // cleared so it is not run again.
            doa.ParameterCheck = true;
            if (num > 1) {
                doa.Parameters.Clear();
                for (int i = 0; i < idbCommandWrapper.Parameters.Count; i++) {
                    doa.Parameters.Add(((ICloneable)idbCommandWrapper.Parameters[i]).Clone());
                }
            }
            doe = "";
        }
    }

    /// <summary>
    /// Returning true means the override has loaded the reader into the DataSet, and the caller
    /// skips building its own table.
    /// </summary>
    protected virtual bool ShowReaderData(DataSet A_0, IDbCommandWrapper A_1, IDataReader A_2)
    {
        return false;
    }

    /// <summary>
    /// Called after the last statement and before the tables are named and ShowData is raised, only
    /// when there is data to show.
    /// </summary>
    protected virtual void OnDataSetReady(DataSet A_0)
    {
    }
    
    /// <summary>
    /// A page reader is tried only when A_1 is true, doh is above zero and text mode is off. An
    /// InvalidOperationException turns paging off for good by setting doh to 0, is logged, and a
    /// plain ExecuteReader is used instead. Other exceptions reach the caller. y.m() and
    /// y.a(ExecutionPhase.a) bracket each execution, and y then receives FieldCount &gt; 0 and
    /// RecordsAffected.
    /// </summary>
    protected virtual IDataReader ExecuteReader2(IDbCommandWrapper A_0, bool A_1)
    {
        IDataReader idataReader = null;
        if (A_1 && doh > 0 && !dok) {
            try {
                y.m();
                idataReader = A_0.ExecutePageReader(CommandBehavior.Default, doi, doh);
                y.a(ExecutionPhase.a);
            }
            catch (InvalidOperationException ex) {
                doh = 0;
                ErrorLog.a(ex);
            }
        }
        if (idataReader == null) {
            y.m();
            idataReader = A_0.ExecuteReader();
            y.a(ExecutionPhase.a);
        }

        y.b((idataReader.FieldCount > 0));
        y.a(idataReader.RecordsAffected);
        return idataReader;
    }

    /// <summary>
    /// HandleStatementError uses the returned Y as a line offset and X as a column offset within
    /// the current statement. The default (0,0) places the error at the statement start.
    /// </summary>
    protected virtual Point GetErrorPosition(string A_0, Exception A_1)
    {
        return new Point(0, 0);
    }

    /// <summary>
    /// A multi-statement batch writes the closing UiStrings.g5() line with the last dor and dos
    /// values. The text passed to f() is UiStrings.gz() when a multi-statement batch had no
    /// recorded failure, and y.e() otherwise. y is then given an empty text and a null statement.
    /// </summary>
    private void OnOperationCompleted(object A_0, AsyncOperationEventArgs A_1)
    {
        if (dob.Statements.Count > 1) {
            string text = string.Format(UiStrings.g5(), base.aa());
            WriteOutput("General", text, dor, dos);
            if (IsAborting()) {
                ServiceManager.Output.OutputString("SQL Log", text, false);
            }
        }
        if (!y.i() && dob.Statements.Count > 1) {
            f(UiStrings.gz());
        }
        else {
            f(y.e());
        }
        y.b("");
        y.a((SqlStatement)null);
    }

    /// <summary>
    /// The three connection hooks run in the order set by ConnectionSupport: changing, then
    /// detaching when the new value is null, then attached once a non-null value is stored.
    /// </summary>
    protected virtual void OnConnectionChanging()
    {
    }

    protected virtual void OnConnectionAttached()
    {
    }

    protected virtual void OnConnectionDetaching()
    {
    }

    /// <summary>
    /// A_2 shows the output window without activating it, and A_3 is passed to OutputString. aa
    /// wraps this method so it can run through ag().BeginInvoke.
    /// </summary>
    protected void WriteOutput(string A_0, string A_1, bool A_2, bool A_3)
    {
        if (A_2) {
            ServiceManager.Output.Window.ShowNoActivate();
        }
        ServiceManager.Output.OutputString(A_0, A_1, A_3);
    }

    /// <summary>
    /// Without an error provider, a ScriptError is created with dnz.Provider and added to the
    /// global error list, so dnz must be set. Otherwise the provider creates the error.
    /// </summary>
    protected IError AddError(ErrorCategory A_0, string A_1, string A_2, int A_3, int A_4, int A_5)
    {
        IError error;
        if (doc == null) {
            error = new ScriptError(null, A_0, A_1, A_2, A_3, A_4, A_5);
            error.Provider = dnz.Provider;
            ServiceManager.ErrorList.Add(error);
        }
        else {
            error = doc.AddError(A_0, A_1, A_2, A_3, A_4, A_5);
        }
        return error;
    }

    /// <summary>
    /// The message is cleaned by SchemaChecker.b. With a non-empty n(), the line is the statement's
    /// LineNumber plus y.h().Y plus 1. The column is LinePosition plus 1, and y.h().X is added when
    /// the statement starts at position 0. Example: LinePosition 0 and y.h().X = 4 give column 5.
    /// </summary>
    protected IError ReportError(string A_0)
    {
        A_0 = SchemaChecker.b(A_0);
        string ex2 = UiStrings.@as() + ": " + A_0;
        IError error = null;
        if (n() != "" && n() != null) {
            int lineNumber = y.n().LineNumber + y.h().Y + 1;
            int x = y.n().LinePosition + 1;
            if (x == 1) {
                x += y.h().X;
            }
            error = AddError(ErrorCategory.Warning, A_0, n(), lineNumber, x, x);
            ServiceManager.Output.OutputErrorString("General", n() + ": " + ex2, error);
        }
        else {
            ServiceManager.Output.OutputString("General", ex2);
        }
        return error;
    }

    /// <summary>
    /// dou keeps the first error of the run, reset at the start of ExecuteStatements. While the
    /// batch continues (A_1 true), the error list is shown once without activation. When it stops,
    /// the list is activated and the first error navigated to and selected.
    /// </summary>
    protected void SelectFirstError(IError A_0, bool A_1)
    {
        if (A_0 != null && dog != null && dog != "" && l()) {
            if (A_1 && dou == null) {
                ServiceManager.ErrorList.Window.ShowNoActivate();
            }
            if (dou == null) {
                dou = A_0;
            }
            if (!A_1) {
                ServiceManager.ErrorList.Window.Activate();
                if (doc != null) {
                    doc.NavigateToError(dou);
                }
                ServiceManager.ErrorList.SelectError(dou);
            }
        }
    }

    /// <summary>
    /// Returns true when the batch should go on to the next statement. A true base.ab() reports
    /// UiStrings.g2() as a Warning; other failures report the cleaned exception message as an
    /// Error.
    /// </summary>
    private bool HandleStatementError(Exception A_0)
    {
        string sysMessage;
        IError error = null;
        ErrorCategory type;
        if (base.ab()) {
            sysMessage = UiStrings.g2();
            type = ErrorCategory.Warning;
        }
        else {
            sysMessage = SchemaChecker.b(A_0.Message);
            type = ErrorCategory.Error;
        }
        if (dog != null && dog != "") {
            int line = -1;
            int column = -1;
            SqlStatement sqlStatement = y.n();
            if (sqlStatement != null) {
                Point point = GetErrorPosition(y.d(), A_0);
                line = sqlStatement.LineNumber + point.Y;
                column = point.X;
                if (point.Y == 0) {
                    column += sqlStatement.LinePosition;
                }
                if (line == 0) {
                    column += y.h().X;
                }
                line += y.h().Y + 1;
                column = ((column >= 0) ? (column + 1) : (0));
            }
            string outputText;
            // Without a statement, line stays -1, and the message is formatted without a position.
            if (line > 0) {
                outputText = string.Format(UiStrings.xr(), line, column, sysMessage);
            }
            else {
                outputText = string.Format(UiStrings.x1(), sysMessage);
            }
            if (dob.Statements.Count <= 1) {
                outputText = n() + ": " + outputText;
            }
            error = AddError(type, sysMessage, n(), line, column, column);
            ServiceManager.Output.OutputErrorString("General", outputText, error);
            // dor and dos are cleared so the closing summary does not bring up the output window
            // again.
            dor = false;
            dos = false;
        }
        else {
            WriteOutput("General", sysMessage, dor, dos);
            // The message box appears only on the UI path (dnw false) when base.ab() is false.
            if (!base.ab() && !dnw) {
                ServiceManager.Messages.ShowError(null, A_0);
            }
        }
        // dot is later passed to UnlockIDbConnection. A fatal error or a true base.ab() stops the
        // batch.
        dot = h().IsFatalError(A_0);
        bool flag2 = !dot && !base.ab();
        if (flag2) {
            // With StopOnError off and statements still left, the user is asked unless dol is set;
            // with dol set the batch continues silently. Button index 0 stops and calls Cancel(),
            // 1 continues, and 2 continues and sets dol and dom to suppress further prompts. With
            // StopOnError on, or on the last statement, the batch stops.
            if (!dop && y.p() < dob.Statements.Count - 1) {
                if (!dol) {
                    int id = ServiceManager.Messages.ShowCustomMessage(
                            null, 
                            string.Format(UiStrings.gt(), n(), A_0.Message), 
                            Application.SafeTopLevelCaptionFormat, 
                            new string[] { UiStrings.ev(), UiStrings.ah6(), UiStrings.s4() }, 
                            0, 
                            1, 
                            MessageBoxIcon.Exclamation);
                    dol = (id == 2);
                    dom = dol;
                    flag2 = (id > 0);
                    if (!flag2) {
                        Cancel();
                    }
                }
            }
            else {
                flag2 = false;
            }
        }
        SelectFirstError(error, flag2);
        return flag2;
    }

    /// <summary>
    /// Writes the header line and then each row to "Text Result", counting rows. DoEvents and the
    /// command-state refresh after each row keep the window responsive, and a true base.ab() ends
    /// the loop early. The reader is closed in every case, and the row count is returned.
    /// </summary>
    private int WriteReaderAsText(IDataReader A_0)
    {
        int num;
        try {
            num = 0;
            TextResultWriter dataReaderText = new TextResultWriter(A_0);
            ServiceManager.Output.OutputString("Text Result", dataReaderText.b(), false);
            while (A_0.Read()) {
                ServiceManager.Output.OutputString("Text Result", dataReaderText.a(), false);
                num++;
                Application.DoEvents();
                ServiceManager.CommandBars.OnCommandStateChanged(null);
                if (base.ab())
                    break;
            }
            WriteOutput("Text Result", string.Format("\r\n{0}\r\n", string.Format(UiStrings.v9(), num)), true, true);
            return num;
        }
        finally {
            A_0.Close();
        }
    }

    /// <summary>
    /// Raised at the end of ExecuteStatements with the named DataSet, directly or through
    /// ag().BeginInvoke.
    /// </summary>
    event ShowDataEventHandler IAsyncSqlOperation.ShowData {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add {
            ac += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove {
            ac -= value;
        }
    }
    #endregion
}
