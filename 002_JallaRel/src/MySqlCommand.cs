using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Text;
using JallaRel.Common;
using JallaRel.MySql;

/// <summary>
/// Represents an MySql statement that is executed while connected to a MySql database. 
/// </summary>
[DesignerAttribute("JallaRel.MySql.Design.MySqlCommandDesigner, JallaRel.MySql.Design")]
[System.ComponentModel.Design.Serialization.DesignerSerializer("JallaRel.MySql.Design.MySqlCommandCodeDomSerializer, JallaRel.MySql.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer")]
public class MySqlCommand : CloseTarget, ICloneable
{
    #region Fields

    private MySqlConnection connection;
    private ParameterCollection parameters;
    private bool hasOutputParameters;
    private bool isPrepared;
    private MySqlParameter returnValueParameter;
    private long recordsAffected;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlCommand"/> class.
    /// </summary>
    public MySqlCommand()
        : base()
    {
        recordsAffected = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlCommand"/> class with the text of the query. 
    /// </summary>
    /// <param name="commandText">The text of the query. </param>
    public MySqlCommand(string commandText)
        : base()
    {
        recordsAffected = 0;
        CommandText = commandText;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlCommand"/> class with the text of the query and a <see cref="MySqlConnection"/> object. 
    /// </summary>
    /// <param name="commandText">The text of the query.</param>
    /// <param name="connection">A <see cref="MySqlConnection"/> object that represents the connection to a data source.</param>
    public MySqlCommand(string commandText, MySqlConnection connection)
        : base()
    {
        recordsAffected = 0;
        CommandText = commandText;
        Connection = connection;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlCommand"/> class with the text of the query, a <see cref="MySqlConnection"/> object and a <see cref="ConnectionTransaction"/> object. 
    /// </summary>
    /// <param name="commandText">The text of the query.</param>
    /// <param name="connection">A <see cref="MySqlConnection"/> object that represents the connection.</param>
    /// <param name="transaction">The <see cref="ConnectionTransaction"/> object in which the <see cref="MySqlCommand"/> object executes a command.</param>
    public MySqlCommand(string commandText, MySqlConnection connection, ConnectionTransaction transaction)
        : base()
    {
        recordsAffected = 0;
        CommandText = commandText;
        Connection = connection;
        Transaction = transaction;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlCommand"/> class with the text of the query and a <see cref="ConnectionTransaction"/> object. 
    /// The connection is taken from the transaction.
    /// </summary>
    /// <param name="commandText">The text of the query.</param>
    /// <param name="transaction">The <see cref="ConnectionTransaction"/> object in which the <see cref="MySqlCommand"/> object executes a command.</param>
    public MySqlCommand(string commandText, ConnectionTransaction transaction)
        : base()
    {
        recordsAffected = 0;
        CommandText = commandText;
        Connection = transaction.DbConnection();
        Transaction = transaction;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Sends the <see cref="CommandText"/> to the <see cref="Connection"/>, and builds a <see cref="MySqlDataReader"/>.
    /// </summary>
    /// <returns>A <see cref="MySqlDataReader"/> object.</returns>
    public new MySqlDataReader ExecuteReader()
    {
        return (MySqlDataReader)base.ExecuteReader(CommandBehavior.Default);
    }

    /// <summary> 
    /// Sends the <see cref="CommandText"/> to the <see cref="Connection"/>, and builds a <see cref="MySqlDataReader"/> using one of the <see cref="CommandBehavior"/> values.
    /// </summary>
    /// <param name="behavior">One of the <see cref="CommandBehavior"/> values.</param>
    /// <returns>A <see cref="MySqlDataReader"/> object.</returns>
    public new MySqlDataReader ExecuteReader(CommandBehavior behavior)
    {
        return (MySqlDataReader)base.ExecuteReader(behavior);
    }

    /// <summary>
    /// Sends the CommandText to the connection, and builds a <see cref="MySqlDataReader"/> using one of the <see cref="CommandBehavior"/> values. Plus 
    /// indicates a skip rows count and a buffer read size.
    /// </summary>
    /// <param name="behavior">One of the <see cref="CommandBehavior"/> values.</param>
    /// <param name="rowsToSkip">Indicate how many rows will be skipped on the server.</param>
    /// <param name="bufferReadSize">Indicate how many rows will be read on the server.</param>
    /// <returns>A <see cref="MySqlDataReader"/> object.</returns>
    public new MySqlDataReader ExecuteReader(CommandBehavior behavior, int rowsToSkip, int bufferReadSize)
    {
        // With SingleResult the buffer size is forced to -1, the same value the single-result path
        // in InternalExecute passes.
        return (MySqlDataReader)base.ExecuteReader(behavior, rowsToSkip, behavior == CommandBehavior.SingleResult ? -1 : bufferReadSize);
    }

    /// <summary>
    /// Creates a new instance of a <see cref="MySqlParameter"/> object.
    /// </summary>
    /// <returns>A <see cref="MySqlParameter"/> object.</returns>
    public new MySqlParameter CreateParameter()
    {
        return new MySqlParameter();
    }

    /// <summary> 
    /// Creates a clone of this <see cref="MySqlCommand"/> object. CommandText is copied.
    /// The connection of
    /// this object is reference-copied
    /// </summary>
    /// <returns>The cloned <see cref="MySqlCommand"/> object.</returns>
    public object Clone()
    {
        MySqlCommand newCommand = new MySqlCommand();

        // Copy properties
        newCommand.CommandText = this.CommandText;
        newCommand.CommandType = this.CommandType;
        newCommand.Connection = this.Connection;
        foreach (MySqlParameter param in this.Parameters)
            newCommand.Parameters.Add(param.Clone());
        newCommand.AutoDeriveParameters = this.AutoDeriveParameters;
        newCommand.UpdatedRowSource = this.UpdatedRowSource;

        return newCommand;
    }

    /// <summary>
    /// Finishes an asynchronous execution of a reader and returns the <see cref="MySqlDataReader"/>.
    /// </summary>
    /// <param name="result">The result of the asynchronous execution.</param>
    /// <returns>A <see cref="MySqlDataReader"/> object.</returns>
    public MySqlDataReader EndExecuteReader(IAsyncResult result)
    {
        ArgumentChecker.CheckNull(result, "result");

        Delegate exec = (Delegate)((AsyncResult)result).AsyncDelegate;

        // Only results started through a delegate method named AsyncExecuteReader are accepted
        // here.
        if (exec.Method.Name != "AsyncExecuteReader") {
            throw new ArgumentException(ResourceText.GetString("MySqlCommand_EndExecuteParameter"), "result");
        }

        return (MySqlDataReader)base.EndExecute(result);
    }

    #endregion

    #region Properties

    internal Encoding Encoding
    {
        get
        {
            // UTF-8 is used only for a UTF-8 server. Otherwise, including when there is no
            // connection, the system default encoding is used.
            if (connection != null && connection.IsServerUTF8)
                return Encoding.UTF8;
            else
                return Encoding.Default;
        }
    }

    internal ConnectionHandle Session
    {
        get
        {
            if (connection == null)
                throw new InvalidOperationException(ResourceText.GetString("ConnectionNotInit"));

            return connection.DriverEventSource;
        }
    }

    /// <summary>
    /// Gets the <see cref="ParameterCollection"/>.
    /// </summary>
    public new ParameterCollection Parameters
    {
        get
        {
            if (parameters == null)
                parameters = new ParameterCollection(this);

            return parameters;
        }
    }

    internal bool HasParameters()
    {
        return (parameters != null) && (parameters.Count > 0);
    }

    internal void InternalParameters(ParameterCollection val)
    {
        if (val != null)
        {
            if (parameters == null)
                parameters = val;
            else
            {
                ParameterCollection oldParameters = parameters;
                // Clearing the field makes the Parameters getter build a fresh collection to
                // refill.
                parameters = null;

                // Items are moved from val in order. If a parameter with the same name already
                // exists, the existing object is kept in place of the new one. Existing parameters
                // whose names are not in val are dropped.
                while (val.Count > 0)
                {
                    MySqlParameter objectParam = val[0];
                    val.RemoveAt(0);
                    int index = oldParameters.IndexOf(objectParam.ParameterName);
                    if (index >= 0)
                    {
                        objectParam = oldParameters[index];
                        oldParameters.RemoveAt(index);
                    }
                    this.Parameters.Add(objectParam);
                }
            }
        }
        else if (parameters != null)
            parameters.Clear();
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the command returns output parameter values in a separate result set.
    /// </summary>
    public bool HasOutputParameters
    {
        get { return hasOutputParameters; }
        set { hasOutputParameters = value; }
    }

    /// <summary>
    /// Gets the number of rows affected by the last execution.
    /// </summary>
    public long RecordsAffected
    {
        get { return recordsAffected; }
    }

    /// <summary>
    /// Gets or sets the <see cref="MySqlConnection"/> used by this instance.
    /// </summary>
    public new MySqlConnection Connection
    {
        get { return connection; }

        set
        {
            if (connection != value)
            {
                // Pending data from the previous connection is reset before switching. Assigning
                // the same connection does nothing.
                this.ResetPendingData();
                connection = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the text command to run against the data source.
    /// </summary>
    /// <returns>The text command to execute. The default value is an empty string ("").</returns>
    public override string CommandText
    {
        get { return base.CommandText; }

        set { base.CommandText = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating how the <see cref="MySqlCommand.CommandText"/> property is to be interpreted.
    /// </summary>
    /// <returns>One of the <see cref="CommandType"/> values.  The default is <see cref="CommandType.Text"/>.</returns>
    public override CommandType CommandType
    {
        get { return base.CommandType; }
        set { base.CommandType = value; }
    }

    internal bool IsPrepared
    {
        get { return isPrepared; }
        set { isPrepared = value; }
    }

    #endregion

    #region Protected Internal Methods

    /// <summary>
    /// Build CALL syntax to run stored procedure
    /// </summary>
    protected internal override string GetCommandText(string storedProcedureSyntax)
    {
        // Stored procedures need server 5.0 or later; the version is compared as a number, so
        // 10.x counts as later than 5.x.
        if (MySqlTypeHelper.ParseVersionNumber(connection.ServerVersion) < 50000)
            throw new NotSupportedException("Stored procedures are not supported in server " + connection.ServerVersion);
        storedProcedureSyntax = RoutineName(storedProcedureSyntax);

        // When parameters are derived, the user's parameters are held aside so that
        // DeriveParameters starts from an empty collection. They are then appended after the
        // derived ones.
        if (AutoDeriveParameters)
        {
            MySqlParameter[] userParams = null;
            // Backup the current parameters
            if (parameters != null)
            {
                userParams = new MySqlParameter[parameters.Count];
                parameters.CopyTo(userParams, 0);
                parameters.Clear();
            }

            DeriveParameters(CommandText);

            //Re-add the user parameters
            if ((userParams != null) && (parameters != null))
                for (int i = 0; i < userParams.Length; i++)
                    parameters.Add(userParams[i]);
        }

        StringBuilder execSql = new StringBuilder("");

        StringBuilder actualInputParms = new StringBuilder();

        StringBuilder setStatements = new StringBuilder("");

        execSql.Append(storedProcedureSyntax);
        execSql.Append("(");
        bool firstParameter = true;
        bool isFunction = false;

        // Each direction maps to a different part of the generated text. Input goes in as ":name",
        // Output as "@name", and InputOutput as "@name" preceded by "set @name = :name".
        // ReturnValue only marks the call as a function and adds no argument.
        foreach (MySqlParameter parameter in this.Parameters)
        {
            switch (parameter.Direction)
            {
                case ParameterDirection.ReturnValue:
                    isFunction = true;
                    returnValueParameter = parameter;
                    break;

                case ParameterDirection.Input:
                    if (!firstParameter)
                        execSql.Append(",");
                    execSql.Append(":");
                    execSql.Append(parameter.ParameterName);
                    firstParameter = false;
                    break;

                case ParameterDirection.Output:
                    if (!firstParameter)
                        execSql.Append(",");
                    // actualInputParms collects the session variables that hold OUT and INOUT
                    // results. They are selected back after the call.
                    if (actualInputParms.Length > 0)
                        actualInputParms.Append(",");
                    execSql.Append("@");
                    execSql.Append(parameter.ParameterName);
                    actualInputParms.Append("@"); // == parameterName
                    actualInputParms.Append(parameter.ParameterName);
                    firstParameter = false;
                    break;

                case ParameterDirection.InputOutput:
                    // The first InputOutput parameter opens the "set" clause and later ones are
                    // joined with commas. Example: for a and b the result is "set @a = :a,@b =
                    // :b".
                    if (setStatements.ToString() == "")
                        setStatements.Append("set ");
                    else
                        setStatements.Append(",");

                    setStatements.Append("@");
                    setStatements.Append(parameter.ParameterName);
                    setStatements.Append(" = :");
                    setStatements.Append(parameter.ParameterName);

                    if (!firstParameter)
                        execSql.Append(",");
                    if (actualInputParms.Length > 0)
                        actualInputParms.Append(",");

                    execSql.Append("@");
                    execSql.Append(parameter.ParameterName);
                    actualInputParms.Append("@");
                    actualInputParms.Append(parameter.ParameterName);

                    firstParameter = false;

                    break;
            }
        }

        execSql.Append(")");

        // if we are a function, then we need to put a select scalarudf(..)
        // around our sql so exec sql will return a resultset
        if (isFunction)
        {
            execSql.Insert(0, "select ");
            execSql.Insert(0, setStatements.ToString());
            if (actualInputParms.Length > 0)
                throw new NotSupportedException("Stored function cannot have OUT parameters.");
            execSql.Append(";");
        }
        else
        {
            // For a procedure p with input x and inout y the text becomes "set @y = :y; call
            // p(:x,@y); select @y;". The trailing select is the extra result set that carries the
            // output values.
            execSql.Insert(0, "call ");
            if (setStatements.Length > 0) {
                execSql.Insert(0, setStatements.ToString() + "; ");
            }

            if (actualInputParms.Length > 0)
            {
                execSql.Append("; select " + actualInputParms.ToString() + ";");
                // mark that we need two resultsets from the SP
                hasOutputParameters = true;
            }
            else
                execSql.Append(";");
        }

        return execSql.ToString();
    }

    protected override JallaRel.Common.DbParameter CreateDbParameter()
    {
        return this.CreateParameter();
    }

    protected override ConnectionBase CurrentConnection
    {
        get { return connection; }
        set { connection = (MySqlConnection)value; }
    }

    protected override DbParameterCollection DbParameters
    {
        get { return Parameters; }
    }

    protected override DbTransactionBase CachedOptions
    {
        get
        {
            if (connection == null)
                return null;

            return connection.CurrentTransaction;
        }
        set { }
    }

    protected internal override void Cancel(string message)
    {
        CommandBatch impl = new CommandBatch(this, message);
        impl.MakeWork();
    }

    protected internal override void InitialReset()
    {
        if (parameters != null)
            parameters.Clear();
    }

    protected internal override IDisposable MakeWork(bool commandIsPrepared, int rowsToSkip, int bufferReadSize)
    {
        ConnectionDriver driver = Connection.GetOpenDriver();

        // A statement is prepared only when it is not prepared already, and only when the protocol
        // is direct or the server version string sorts at or above "04.01.01". The client version
        // must not sort below "04.01.01" either. All of these are ordinal string comparisons, so
        // they depend on the zero-padded format.
        bool willPrepare = !commandIsPrepared
            && (driver.Protocol is DirectProtocol || string.Compare(driver.ServerVersion, "04.01.01") >= 0)
            && !(string.Compare(driver.ClientVersion, "04.01.01") < 0);

        bool hasSetStatement;
        CommandBatch work = new CommandBatch(this, willPrepare, bufferReadSize, rowsToSkip, out hasSetStatement);
        ReaderWrapper commandWork = new ReaderWrapper(connection.DriverEventSource, work.Handle, work);
        commandWork.SetIsPrepared(hasSetStatement);

        if (willPrepare)
        {
            // A prepared batch with a set statement is executed here only when a buffer size is
            // given. With bufferReadSize == -1 execution is left to the reader path.
            if (!hasSetStatement || bufferReadSize != -1)
            {
                CommandLogger.Execute(CommandEvent.NotificationCommandExecute, this, AllTracingAttribute);
                try
                {
                    commandWork.RealMakeWork();

                    // When pending data was cut short, the session is reset so the next command
                    // does not read leftover packets.
                    if (commandWork.HasPendingDataTerminated)
                        connection.ResetSession();

                    CommandLogger.Execute(CommandEvent.NotificationCommandExecuted, this, AllTracingAttribute);
                }
                catch (Exception commandException)
                {
                    // The driver is told of the error and the error is logged before rethrowing.
                    // The original exception and stack are kept.
                    driver.OnError(commandException);
                    CommandLogger.Exception(commandException, driver);
                    throw;
                }
            }
        }

        return commandWork;
    }

    protected internal override DataReaderBase InternalExecute(CommandBehavior behavior, IDisposable work, int rowsToSkip, int bufferReadSize)
    {
        CommandLogger.Execute(CommandEvent.NotificationCommandExecute, this, AllTracingAttribute, -1);
        ConnectionDriver driver = connection.GetOpenDriver();
        driver.Protocol.SetTimeout(CommandTimeout);
        MySqlDataReader reader = null;

        try
        {
            ReaderWrapper commandWork = (ReaderWrapper)work;
            if (CommandType == CommandType.StoredProcedure)
            {
                // A stored procedure may return several result sets, such as its own output plus
                // the output-parameter select, so SingleResult is always removed for it.
                behavior &= ~CommandBehavior.SingleResult;
            }
            else if ((behavior & CommandBehavior.SingleResult) != 0)
            {
                // For SingleResult on text commands a second, unbuffered work item is made. If the
                // statement turns out to have several results, the original work is used and
                // SingleResult is dropped.
                commandWork = (ReaderWrapper)MakeWork(commandWork.Statement == null, 0, -1);
                if (commandWork.HasMultipleResults)
                {
                    behavior &= ~CommandBehavior.SingleResult;
                    commandWork = (ReaderWrapper)work;
                }
            }

            try
            {
                commandWork.BeginRead();

                if (hasOutputParameters)
                {
                    // Fetch-all is turned on only for a procedure without a return value while the
                    // first result is skipped. The finally block turns it off again even when
                    // skipping fails.
                    if (CommandType == CommandType.StoredProcedure && returnValueParameter == null)
                        connection.DriverEventSource.SetFetchAll(true);

                    try
                    {
                        commandWork.SkipResult();
                        if (commandWork.HasPendingDataTerminated)
                            connection.ResetSession();
                    }
                    finally
                    {
                        connection.DriverEventSource.SetFetchAll(false);
                    }
                }

                bool hasOutParameters = HasNonInputParameters();
                if (FetchAll && commandWork.HasMultipleResults)
                    Session.SetFetchAll(true);

                commandWork.ReadResult();
                if (commandWork.HasPendingDataTerminated)
                    connection.ResetSession();

                // RecordsAffected is taken from the session right after the main result is read,
                // before the output-value result is consumed.
                recordsAffected = Session.AffectedRows;

                if (hasOutParameters)
                {
                    MySqlDataReader deriveParametersResult = new MySqlDataReader(this, commandWork, behavior);
                    try
                    {
                        deriveParametersResult.PerformMakeWork();
                        // The output values are expected in the last result set, in the columns
                        // named "@"+ParameterName that GetCommandText selects.
                        deriveParametersResult.SetCurrentResult(deriveParametersResult.ResultCount - 1);

                        if (deriveParametersResult.Read())
                        {
                            foreach (MySqlParameter deriveParameter in Parameters) {
                                if (deriveParameter.Direction != ParameterDirection.Input && deriveParameter.Direction != ParameterDirection.ReturnValue) {
                                    int index = deriveParametersResult.GetOrdinal("@" + deriveParameter.ParameterName);

                                    // Types not listed here leave the parameter value unchanged.
                                    // TinyInt and SmallInt are both read as Int16, which holds
                                    // every signed or unsigned TinyInt value.
                                    switch (deriveParameter.MySqlType) {
                                        case MySqlType.Char:
                                        case MySqlType.Text:
                                        case MySqlType.VarChar:
                                            deriveParameter.Value = deriveParametersResult.GetString(index);
                                            break;

                                        case MySqlType.Int:
                                            deriveParameter.Value = deriveParametersResult.GetInt32(index);
                                            break;

                                        case MySqlType.TinyInt:
                                            deriveParameter.Value = deriveParametersResult.GetInt16(index);
                                            break;

                                        case MySqlType.SmallInt:
                                            deriveParameter.Value = deriveParametersResult.GetInt16(index);
                                            break;

                                        case MySqlType.Year:
                                            deriveParameter.Value = deriveParametersResult.GetInt16(index);
                                            break;

                                        case MySqlType.BigInt:
                                        case MySqlType.Bit:
                                            deriveParameter.Value = deriveParametersResult.GetInt64(index);
                                            break;

                                        case MySqlType.Float:
                                            deriveParameter.Value = deriveParametersResult.GetFloat(index);
                                            break;

                                        case MySqlType.Double:
                                            deriveParameter.Value = deriveParametersResult.GetDouble(index);
                                            break;

                                        case MySqlType.Decimal:
                                            deriveParameter.Value = deriveParametersResult.GetDecimal(index);
                                            break;

                                        case MySqlType.Date:
                                        case MySqlType.DateTime:
                                        case MySqlType.TimeStamp:
                                            deriveParameter.Value = deriveParametersResult.GetDateTime(index);
                                            break;

                                        case MySqlType.Time:
                                            deriveParameter.Value = deriveParametersResult.GetTimeSpan(index);
                                            break;

                                        case MySqlType.Blob:
                                            deriveParameter.Value = deriveParametersResult.GetBytes(index);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The temporary reader is not disposed, so the shared work is not closed.
                        // The work is then rewound with Reset and Seek(0) so the returned reader
                        // starts at the first result.
                        GC.SuppressFinalize(deriveParametersResult);
                        deriveParametersResult = null;
                    }

                    commandWork.Reset();
                    commandWork.Seek(0);
                }

                reader = new MySqlDataReader(this, commandWork, behavior);
                reader.PerformMakeWork();
                CommandLogger.Execute(CommandEvent.NotificationCommandExecuted, this, AllTracingAttribute, reader.RecordsAffected);

                // For a function, the return value is the first column of the first row of "select
                // f(...)". The reader is reset afterwards so the caller still sees that row.
                if (CommandType == CommandType.StoredProcedure && returnValueParameter != null)
                {
                    if (hasOutParameters)
                        throw new NotSupportedException("Stored function cannot have OUT parameters.");

                    reader.Read();
                    returnValueParameter.Value = reader.GetValue(0);
                    reader.Reset();
                }

                return reader;
            }
            finally
            {
                // Only the extra SingleResult work made above is disposed here. SingleResult is
                // cleared whenever the original work is in use, so that work survives.
                if ((behavior & CommandBehavior.SingleResult) != 0)
                    commandWork.Dispose();
            }
        }
        catch (Exception executeException)
        {
            ConnectionDriver errorDriver = connection.GetOpenDriver();
            errorDriver.OnError(executeException);
            CommandLogger.Exception(executeException, errorDriver);
            throw;
        }
        finally
        {
            // After a procedure without output parameters or a return value returns an open
            // result, fetch-all is turned on so further results can be drained.
            if (!hasOutputParameters && reader != null && reader.CurrentResult != null
                && CommandType == CommandType.StoredProcedure && returnValueParameter == null)
                connection.DriverEventSource.SetFetchAll(true);
        }
    }

    protected internal override void VariableReset()
    {
        returnValueParameter = null;
        base.VariableReset();
    }

    #endregion

    #region Private Methods
    internal bool HasNonInputParameters()
    {
        int i;

        for (i = 0; i < this.Parameters.Count; i++)
        {
            if (this.Parameters[i].Direction != ParameterDirection.Input &&
                this.Parameters[i].Direction
                    != ParameterDirection.ReturnValue)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Internal Members

    internal class DirectionMaps
    {
        static internal Hashtable commentHash;

        static internal Hashtable specialPrefixHash;

        static DirectionMaps()
        {
            commentHash = new Hashtable(DefinitionParser.CommentHash);
            specialPrefixHash = new Hashtable(MySqlTypeMap.TypeMap);
            // The direction keywords are added to a copy of the type map, so the shared map is
            // left unchanged. A duplicate key here would make Add throw.
            specialPrefixHash.Add("IN", MySqlParameter.ParmSchema.InParm);
            specialPrefixHash.Add("OUT", MySqlParameter.ParmSchema.OutParm);
            specialPrefixHash.Add("INOUT", MySqlParameter.ParmSchema.InOutParm);
            commentHash.Add(new string[] { "--", "#" }, 10005);
        }
    }
    #endregion
}
