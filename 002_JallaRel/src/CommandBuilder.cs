using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// Base of the provider's command: the text, type, timeout, connection, transaction and
/// parameters, and the IDbCommand members.
/// </summary>
public abstract class CommandBuilder : Component, IDbCommand
{
  private string commandText = string.Empty;
  private CommandType commandType = CommandType.Text;
  private int commandTimeout;
  private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
  private bool autoDeriveParameters;
  private bool fetchAll;
  private DbTransactionBase transaction;

  [DefaultValue("")]
  public virtual string CommandText
  {
    get { return commandText; }
    set
    {
      if (commandText != value)
        ResetPendingData();
      commandText = value ?? string.Empty;
    }
  }

  [DefaultValue(CommandType.Text)]
  public virtual CommandType CommandType
  {
    get { return commandType; }
    set
    {
      if (value == CommandType.TableDirect)
        throw new NotSupportedException(ResourceText.GetString("TableDirectNotSupported"));
      if (commandType != value)
        ResetPendingData();
      commandType = value;
    }
  }

  /// <summary>Seconds a statement may run (0: no limit).</summary>
  [DefaultValue(0)]
  public int CommandTimeout
  {
    get { return commandTimeout; }
    set
    {
      if (value < 0)
        throw new ArgumentException(ResourceText.GetString("InvalidCommandTimeout"));
      commandTimeout = value;
    }
  }

  [DefaultValue(UpdateRowSource.Both)]
  public UpdateRowSource UpdatedRowSource
  {
    get { return updatedRowSource; }
    set { updatedRowSource = value; }
  }

  /// <summary>When set, a stored procedure's parameters are read from the server before each call.</summary>
  [DefaultValue(false)]
  public bool AutoDeriveParameters
  {
    get { return autoDeriveParameters; }
    set { autoDeriveParameters = value; }
  }

  /// <summary>When set, results are read whole onto the client before they are returned.</summary>
  [DefaultValue(false)]
  public bool FetchAll
  {
    get { return fetchAll; }
    set { fetchAll = value; }
  }

  /// <summary>Whether the monitor traces this command's parameters as well as its text.</summary>
  internal bool AllTracingAttribute
  {
    get { return true; }
  }

  public ConnectionBase Connection
  {
    get { return CurrentConnection; }
    set { CurrentConnection = value; }
  }

  protected abstract ConnectionBase CurrentConnection { get; set; }

  public DbTransactionBase Transaction
  {
    get { return transaction ?? CachedOptions; }
    set { transaction = value; }
  }

  protected abstract DbTransactionBase CachedOptions { get; set; }

  public DbParameterCollection Parameters
  {
    get { return DbParameters; }
  }

  protected abstract DbParameterCollection DbParameters { get; }

  public JallaRel.Common.DbParameter CreateParameter()
  {
    return CreateDbParameter();
  }

  protected abstract JallaRel.Common.DbParameter CreateDbParameter();

  /// <summary>Builds the statement text that calls the named stored procedure.</summary>
  protected internal abstract string GetCommandText(string storedProcedureSyntax);

  /// <summary>Drops what the command keeps from its last run (a prepared statement).</summary>
  protected internal virtual void ResetPendingData()
  {
  }

  /// <summary>Called when the parameter collection is cleared.</summary>
  internal virtual void OnParameterChange()
  {
    ResetPendingData();
  }

  public abstract void Prepare();

  public abstract void Cancel();

  public abstract int ExecuteNonQuery();

  public abstract object ExecuteScalar();

  protected abstract IDataReader ExecuteDbDataReader(CommandBehavior behavior);

  public IDataReader ExecuteReader()
  {
    return ExecuteDbDataReader(CommandBehavior.Default);
  }

  IDbConnection IDbCommand.Connection
  {
    get { return Connection; }
    set { Connection = (ConnectionBase)value; }
  }

  IDbTransaction IDbCommand.Transaction
  {
    get { return Transaction; }
    set { Transaction = (DbTransactionBase)value; }
  }

  IDataParameterCollection IDbCommand.Parameters
  {
    get { return Parameters; }
  }

  IDbDataParameter IDbCommand.CreateParameter()
  {
    return CreateDbParameter();
  }

  IDataReader IDbCommand.ExecuteReader()
  {
    return ExecuteDbDataReader(CommandBehavior.Default);
  }

  IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
  {
    return ExecuteDbDataReader(behavior);
  }
}

/// <summary>
/// The execution part of the command: builds the work (the statements of the text, prepared on the
/// server or sent as text), runs it and hands back the reader; Prepare keeps prepared work for
/// later runs.
/// </summary>
public abstract partial class CloseTarget : CommandBuilder
{
  private IDisposable preparedWork;

  internal delegate DataReaderBase AsyncExecuteReaderHandler(CommandBehavior behavior);

  /// <summary>The text that calls the stored procedure named by CommandText (see CreateStoreProcedure).</summary>
  internal string SqlCreate_;

  /// <summary>Builds the call text of the stored procedure named by CommandText into SqlCreate_.</summary>
  internal void CreateStoreProcedure()
  {
    SqlCreate_ = GetCommandText(CommandText);
  }

  internal bool ParametersDefined()
  {
    return Parameters.Count > 0;
  }

  protected internal abstract void Cancel(string message);
  protected internal virtual void InitialReset() { }
  protected internal virtual void VariableReset() { }
  protected internal abstract IDisposable MakeWork(bool commandIsPrepared, int rowsToSkip, int bufferReadSize);
  protected internal abstract DataReaderBase InternalExecute(CommandBehavior behavior, IDisposable work, int rowsToSkip, int bufferReadSize);

  private void CheckConnection()
  {
    if (CurrentConnection == null)
      throw new InvalidOperationException(ResourceText.GetString("ConnectionNotInit"));
    if (CurrentConnection.State != ConnectionState.Open)
      throw new InvalidOperationException(ResourceText.GetString("ConnMustOpen"));
  }

  public DataReaderBase ExecuteReader(CommandBehavior behavior)
  {
    return ExecuteReader(behavior, 0, -1);
  }

  public DataReaderBase ExecuteReader(CommandBehavior behavior, int rowsToSkip, int bufferReadSize)
  {
    CheckConnection();
    VariableReset();
    IDisposable work = preparedWork ?? MakeWork(true, rowsToSkip, bufferReadSize);
    try
    {
      DataReaderBase reader = InternalExecute(behavior, work, rowsToSkip, bufferReadSize);
      reader.OwnsWork = work != preparedWork;
      return reader;
    }
    catch
    {
      if (work != preparedWork)
        work.Dispose();
      throw;
    }
  }

  protected override IDataReader ExecuteDbDataReader(CommandBehavior behavior)
  {
    return ExecuteReader(behavior);
  }

  public override int ExecuteNonQuery()
  {
    DataReaderBase reader = ExecuteReader(CommandBehavior.Default);
    reader.Close();
    return reader.RecordsAffected;
  }

  public override object ExecuteScalar()
  {
    DataReaderBase reader = ExecuteReader(CommandBehavior.Default);
    try
    {
      return reader.Read() ? reader.GetValue(0) : null;
    }
    finally
    {
      reader.Close();
    }
  }

  /// <summary>Prepares the statements on the server; later runs bind the current values.</summary>
  public override void Prepare()
  {
    CheckConnection();
    Unprepare();
    preparedWork = MakeWork(false, 0, -1);
  }

  public void Unprepare()
  {
    if (preparedWork != null)
      preparedWork.Dispose();
    preparedWork = null;
  }

  protected internal override void ResetPendingData()
  {
    Unprepare();
  }

  /// <summary>The connection closed: the prepared statements went with it.</summary>
  internal void Close()
  {
    preparedWork = null;
  }

  public override void Cancel()
  {
    if (CurrentConnection != null && CurrentConnection.State == ConnectionState.Open)
      Cancel("KILL QUERY");
  }

  public IAsyncResult BeginExecuteReader(CommandBehavior behavior, AsyncCallback callback, object state)
  {
    AsyncExecuteReaderHandler handler = new AsyncExecuteReaderHandler(AsyncExecuteReader);
    return handler.BeginInvoke(behavior, callback, state);
  }

  private DataReaderBase AsyncExecuteReader(CommandBehavior behavior)
  {
    return ExecuteReader(behavior);
  }

  protected DataReaderBase EndExecute(IAsyncResult result)
  {
    return ((AsyncExecuteReaderHandler)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
  }

  /// <summary>
  /// The routine named by a stored procedure's command text: the tools name one "name:proc" or "name:func"
  /// (DbStoredProcedure.GetExecutableName), and the kind is no part of its name.
  /// </summary>
  internal static string RoutineName(string text)
  {
    int colon = text.LastIndexOf(':');
    string kind = colon > 0 ? text.Substring(colon + 1) : null;
    return kind == "proc" || kind == "func" ? text.Substring(0, colon) : text;
  }

  /// <summary>
  /// Fills Parameters with the stored procedure's parameters as the server lists them
  /// (information_schema.PARAMETERS); a function's result comes first as the return value.
  /// </summary>
  public void DeriveParameters(string procedureName)
  {
    CheckConnection();
    procedureName = RoutineName(procedureName);
    string schema = null;
    string name = MySqlTypeHelper.UnquoteIdentifier(procedureName);
    int dot = procedureName.IndexOf('.');
    if (dot > 0)
    {
      schema = MySqlTypeHelper.UnquoteIdentifier(procedureName.Substring(0, dot));
      name = MySqlTypeHelper.UnquoteIdentifier(procedureName.Substring(dot + 1));
    }
    MySqlCommand query = new MySqlCommand(
      "SELECT PARAMETER_NAME, PARAMETER_MODE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, ORDINAL_POSITION " +
      "FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = IFNULL(:db, DATABASE()) AND SPECIFIC_NAME = :name " +
      "ORDER BY ORDINAL_POSITION", (MySqlConnection)CurrentConnection);
    query.Parameters.Add("db", schema);
    query.Parameters.Add("name", name);
    ArrayList derived = new ArrayList();
    DataReaderBase reader = query.ExecuteReader(CommandBehavior.Default);
    try
    {
      while (reader.Read())
      {
        object type = MySqlTypeMap.TypeMap[reader.GetString(2).ToUpperInvariant()];
        MySqlParameter parameter = new MySqlParameter(reader.IsDBNull(0) ? "RETURN_VALUE" : reader.GetString(0),
          type == null ? MySqlType.VarChar : (MySqlType)type);
        if (!reader.IsDBNull(3))
          parameter.Size = (int)Math.Min(int.MaxValue, Convert.ToInt64(reader.GetValue(3)));
        string mode = reader.IsDBNull(1) ? null : reader.GetString(1);
        parameter.Direction = mode == null ? ParameterDirection.ReturnValue :
          mode == "OUT" ? ParameterDirection.Output : mode == "INOUT" ? ParameterDirection.InputOutput : ParameterDirection.Input;
        derived.Add(parameter);
      }
    }
    finally
    {
      reader.Close();
    }
    ParameterCollection parameters = (ParameterCollection)Parameters;
    parameters.Clear();
    foreach (MySqlParameter parameter in derived)
      parameters.Add(parameter);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
      Unprepare();
    base.Dispose(disposing);
  }
}
