using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// A connection to the server through the client library: the handle, its cached identity, the
/// prepared statements it owns, and the calls every engine answers (NativeConnection is the one
/// over the client library, MySqlConnection2 the one over the embedded server).
/// </summary>
internal abstract class DbConnectionBase : IDisposable
{
  protected IntPtr _handle;
  protected int _connectionID;
  protected int _version;
  protected IntPtr[] _preparedStatementHandles = new IntPtr[8];
  protected int _preparedStatementCount;
  private int warningCount;
  private ConnectionStatus status = ConnectionStatus.Closed;
  private bool compactMode;

  public ConnectionStatus Status
  {
    get { return status; }
  }

  /// <summary>The library the shared code calls for this connection's results and statements.</summary>
  internal MySqlNative.ClientCalls Library
  {
    get { return this is MySqlConnection2 ? MySqlNative.EmbeddedCalls.Instance : MySqlNative.ClientCalls.Client; }
  }

  // The names the embedded engine (MySqlConnection2) gives the handle, statement list and status.
  protected IntPtr connectionHandle { get { return _handle; } set { _handle = value; } }
  protected IntPtr[] statementHandles { get { return _preparedStatementHandles; } set { _preparedStatementHandles = value; } }
  protected int statementCount { get { return _preparedStatementCount; } set { _preparedStatementCount = value; } }
  protected void SetStatus(ConnectionStatus newStatus) { EndExecute(newStatus); }

  /// <summary>True for servers before 4.1.2, which have no prepared statements.</summary>
  protected bool PrepareFlags() { return _version < 40102; }

  internal IntPtr Handle
  {
    get { return _handle; }
  }

  public int WarningCount
  {
    get { return warningCount; }
  }

  /// <summary>The server version as major*10000 + minor*100 + patch (50045 for 5.0.45).</summary>
  public int ServerVersion
  {
    get { return _version; }
  }

  protected void VerifyHandle()
  {
    if (_handle == IntPtr.Zero)
      throw new InvalidOperationException(ResourceText.GetString("ConnectionNotInit"));
  }

  /// <summary>Fails a call made while the connection is closed.</summary>
  public void CheckState()
  {
    VerifyHandle();
    if (status == ConnectionStatus.Closed || status == ConnectionStatus.WillClosed)
      throw new MySqlException(2006);
  }

  protected void EndExecute(ConnectionStatus newStatus)
  {
    if (newStatus == ConnectionStatus.WillClosed)
    {
      _handle = IntPtr.Zero;
      status = ConnectionStatus.Closed;
    }
    else if (newStatus == ConnectionStatus.NoError)
      status = ConnectionStatus.Open;
    else
      status = newStatus;
  }

  protected void SetWarningCount(int count)
  {
    warningCount = count;
  }

  /// <summary>Remembers a prepared statement so CloseStatements frees it with the connection.</summary>
  internal void AddStatement(IntPtr statement)
  {
    lock (_preparedStatementHandles.SyncRoot)
    {
      if (_preparedStatementCount == _preparedStatementHandles.Length)
        Array.Resize(ref _preparedStatementHandles, _preparedStatementCount * 2);
      _preparedStatementHandles[_preparedStatementCount++] = statement;
    }
  }

  internal void RemoveStatement(IntPtr statement)
  {
    lock (_preparedStatementHandles.SyncRoot)
    {
      int index = Array.IndexOf(_preparedStatementHandles, statement, 0, _preparedStatementCount);
      if (index < 0)
        return;
      _preparedStatementCount--;
      Array.Copy(_preparedStatementHandles, index + 1, _preparedStatementHandles, index, _preparedStatementCount - index);
    }
  }

  /// <summary>Called after a successful Open: caches the numeric server version.</summary>
  internal void Opened()
  {
    _version = MySqlTypeHelper.ParseVersionNumber(GetServerVersion());
    status = ConnectionStatus.Open;
  }

  public virtual void FlushResults()
  {
    status = ConnectionStatus.Open;
  }

  /// <summary>True while the last statement has more results on the connection.</summary>
  public bool HasMoreResults()
  {
    return _handle != IntPtr.Zero && Library.mysql_more_results(_handle) != 0;
  }

  /// <summary>
  /// Moves to the next result of a multi-result statement; null when none is left (results
  /// without rows, such as the status of a CALL, are passed over).
  /// </summary>
  public MySqlClientRecordSet NextResult(bool store)
  {
    VerifyHandle();
    while (HasMoreResults())
    {
      MySqlNative.ClientCalls library = Library;
      int rc = library.mysql_next_result(_handle);
      if (rc > 0)
        throw library.Error(_handle);
      if (rc < 0)
        break;
      IntPtr res = store ? library.mysql_store_result(_handle) : library.mysql_use_result(_handle);
      if (res != IntPtr.Zero)
        return new MySqlClientNativeRecordSet(res, this);
      if (library.mysql_field_count(_handle) != 0)
        throw library.Error(_handle);
    }
    return null;
  }

  public bool IsCompactMode() { return compactMode; }
  public nint GetBlockSize() { return 8192; }
  public int GetBindSize() { return MySqlNative.ClientApi.BindSize; }

  protected abstract void CloseStatements();

  public abstract void Open(string host, string user, string passwd, string db, int port, string unix_socket, int client_flag, SshOptions PropertySet, SslOptions sslInformation);
  public abstract void Close();
  public abstract void Kill(int dwThreadID);
  public abstract bool Ping();
  public abstract void SelectDatabase(string db);
  public abstract Command PrepareStatement(byte[] statement, int stmt_length);
  public abstract MySqlClientRecordSet ExecuteQuery(byte[] query, int length, bool needResult);
  public abstract void ChangeUser(string user, string passwd, string db);
  public abstract long GetAffectedRows();
  public abstract long GetInsertId();
  public abstract string GetInfo();
  public abstract int GetThreadId();
  public abstract string GetServerVersion();
  public abstract string GetProtocolVersion();
  public abstract string GetClientVersion();
  public abstract string GetStat();
  public abstract string GetHostInfo();
  public abstract int GetFetchSize();
  public abstract void SetFetchSize(int fetchSize);
  public abstract void SetOption(ConnectionOption option);
  public abstract void SetOption(bool value);
  public abstract void SetConnectTimeout(int timeout);

  public void Dispose()
  {
    if (_handle != IntPtr.Zero)
    {
      try { CloseStatements(); } catch (MySqlException) { }
      Close();
    }
  }
}

/// <summary>
/// Client option passed to SetOption (the code goes to the library as is).
/// </summary>
internal enum ConnectionOption
{
  Compress = 1,
  Protocol = 9
}

/// <summary>
/// The rows of one result, read forward: column definitions, then one row at a time as raw
/// bytes (null for SQL NULL).
/// </summary>
internal abstract class RowReader : IDisposable
{
  public abstract int FieldCount { get; }
  public abstract ColumnDefinition GetColumn(int index);
  public abstract bool Read();
  public abstract byte[] GetBytes(int index);

  /// <summary>Number of rows when the whole result is on the client, else -1.</summary>
  public virtual long RowCount
  {
    get { return -1; }
  }

  /// <summary>Releases the result; a released reader returns no more rows.</summary>
  public virtual void Reset()
  {
  }

  public void Dispose()
  {
    Reset();
  }
}

/// <summary>
/// A result of a text query.
/// </summary>
internal abstract class MySqlClientRecordSet : RowReader
{
}

/// <summary>
/// A text-query result held by the client library (MYSQL_RES): fields from mysql_fetch_fields, rows
/// from mysql_fetch_row and mysql_fetch_lengths (through the connection's library).
/// </summary>
internal sealed class MySqlClientNativeRecordSet : MySqlClientRecordSet
{
  private IntPtr result;
  private readonly DbConnectionBase connection;
  private readonly MySqlNative.ClientCalls library;
  private readonly ColumnDefinition[] columns;
  private byte[][] row;

  public MySqlClientNativeRecordSet(IntPtr result, DbConnectionBase connection)
  {
    this.result = result;
    this.connection = connection;
    library = connection.Library;
    columns = MySqlNative.ClientApi.ReadFields(library.mysql_fetch_fields(result), library.mysql_num_fields(result));
  }

  public override int FieldCount
  {
    get { return columns.Length; }
  }

  public override ColumnDefinition GetColumn(int index)
  {
    return columns[index];
  }

  public override long RowCount
  {
    get { return result == IntPtr.Zero ? 0 : library.mysql_num_rows(result); }
  }

  public override bool Read()
  {
    row = null;
    if (result == IntPtr.Zero)
      return false;
    IntPtr values = library.mysql_fetch_row(result);
    if (values == IntPtr.Zero)
      return false;
    IntPtr lengths = library.mysql_fetch_lengths(result);
    row = new byte[columns.Length][];
    for (int i = 0; i < columns.Length; i++)
    {
      IntPtr value = Marshal.ReadIntPtr(values, i * IntPtr.Size);
      if (value == IntPtr.Zero)
        continue;
      byte[] data = new byte[Marshal.ReadInt64(lengths, i * 8)];
      Marshal.Copy(value, data, 0, data.Length);
      row[i] = data;
    }
    return true;
  }

  public override byte[] GetBytes(int index)
  {
    if (row == null)
      throw new InvalidOperationException(ResourceText.GetString("NoCurrentRow"));
    return row[index];
  }

  public override void Reset()
  {
    if (result != IntPtr.Zero)
    {
      library.mysql_free_result(result);
      result = IntPtr.Zero;
    }
  }
}

/// <summary>
/// A result read through a prepared statement.
/// </summary>
internal abstract class ReaderBase : RowReader
{
}

/// <summary>
/// The result of a prepared statement, fetched row by row into the statement's bound buffers.
/// </summary>
internal sealed class PreparedResultReader : ReaderBase
{
  private readonly ColumnDefinition[] columns;
  private readonly DbConnectionBase connection;
  private IntPtr statement;
  private readonly NativeBindings bindings;
  private object[] row;

  public PreparedResultReader(ColumnDefinition[] columns, DbConnectionBase connection, IntPtr statement, NativeBindings bindings)
  {
    this.columns = columns ?? new ColumnDefinition[0];
    this.connection = connection;
    this.statement = statement;
    this.bindings = bindings;
  }

  public override int FieldCount
  {
    get { return columns.Length; }
  }

  public override ColumnDefinition GetColumn(int index)
  {
    return columns[index];
  }

  public override bool Read()
  {
    row = null;
    if (statement == IntPtr.Zero || bindings == null || !MySqlNative.ClientApi.Fetch(statement, bindings))
      return false;
    row = (object[])MySqlNative.ClientApi.GetValue(statement, bindings);
    return true;
  }

  public override byte[] GetBytes(int index)
  {
    if (row == null)
      throw new InvalidOperationException(ResourceText.GetString("NoCurrentRow"));
    return (byte[])row[index];
  }

  public override void Reset()
  {
    if (statement != IntPtr.Zero)
    {
      bindings.Library.mysql_stmt_free_result(statement);
      statement = IntPtr.Zero;
    }
  }
}

/// <summary>
/// A server-side prepared statement: its handle, its state, and the parameter values set for the
/// next run (types, one data buffer, and per parameter its length and offset, -1 for null).
/// </summary>
internal abstract class Command
{
  internal enum StatementState
  {
    Closed,
    Prepared,
    Executed
  }

  protected StatementState state;
  protected IntPtr statementHandle;
  protected IntPtr connectionHandle;
  protected DbConnectionBase connection;
  protected IntPtr bindBuffer;
  protected IntPtr dataBuffer;
  protected readonly NativeBindings bindings = new NativeBindings();
  private ColumnDefinition[] parameters;
  private byte[] data;
  private int[] lengths;
  private int[] offsets;
  private int parameterCount;
  private long rowsAffected;

  protected Command(DbConnectionBase connection, IntPtr handle, IntPtr connectionHandle)
  {
    this.connection = connection;
    this.statementHandle = handle;
    this.connectionHandle = connectionHandle;
    this.state = StatementState.Prepared;
    this.parameterCount = connection.Library.mysql_stmt_param_count(handle);
    bindings.Library = connection.Library;
    connection.AddStatement(handle);
  }

  public int ParameterCount
  {
    get { return parameterCount; }
  }

  public long RowsAffected
  {
    get { return rowsAffected; }
  }

  public void SetParameters(ColumnDefinition[] parameters, byte[] data, int[] lengths, int[] offsets)
  {
    this.parameters = parameters;
    this.data = data;
    this.lengths = lengths;
    this.offsets = offsets;
  }

  /// <summary>The parameter values to bind: text, bytes for binary types, null for NULL.</summary>
  protected object[] GetParameterData()
  {
    if (parameterCount == 0)
      return null;
    object[] values = new object[parameterCount];
    for (int i = 0; i < parameterCount && parameters != null; i++)
    {
      if (offsets[i] == -1)
        continue;
      FieldType type = parameters[i].DataType;
      if (type == FieldType.Blob || type == FieldType.Binary || type == FieldType.VarBinary)
      {
        byte[] bytes = new byte[lengths[i]];
        Buffer.BlockCopy(data, offsets[i], bytes, 0, lengths[i]);
        values[i] = bytes;
      }
      else
        values[i] = Encoding.UTF8.GetString(data, offsets[i], lengths[i]);
    }
    return values;
  }

  /// <summary>
  /// Runs the statement and returns its result, or null when it has none (the affected row count
  /// is kept).
  /// </summary>
  public RowReader Bind(bool store)
  {
    ReaderBase reader = ExecuteReader(store);
    rowsAffected = AffectedRows();
    if (reader != null && reader.FieldCount == 0)
    {
      reader.Reset();
      return null;
    }
    return reader;
  }

  public void Dispose(bool disposing)
  {
    Release();
    connection.RemoveStatement(statementHandle);
    bindings.Dispose();
  }

  protected abstract void Release();
  public abstract ReaderBase ExecuteReader(bool storeResult);
  public abstract void Seek(long position);
  public abstract int ColumnCount();
  public abstract object CurrentValue();
  public abstract long AffectedRows();
}

/// <summary>
/// Base of the prepared statements (client library and embedded); frees the unmanaged buffers a
/// statement used.
/// </summary>
internal abstract class StatementBase : Command
{
  protected StatementBase(DbConnectionBase connection, IntPtr handle) : base(connection, handle, connection.Handle)
  {
  }

  protected static void FreeBuffers(ref IntPtr bindBuffer, ref IntPtr dataBuffer)
  {
    if (bindBuffer != IntPtr.Zero)
      Marshal.FreeHGlobal(bindBuffer);
    if (dataBuffer != IntPtr.Zero)
      Marshal.FreeHGlobal(dataBuffer);
    bindBuffer = dataBuffer = IntPtr.Zero;
  }
}

internal partial class RawValueConverter
{
  /// <summary>
  /// Reads values stored as sourceType and returns them as valueType.
  /// </summary>
  protected RawValueConverter(DbType valueType, DbType sourceType, Encoding encoding)
  {
    ValueDbType = valueType;
    SourceDbType = sourceType;
    TextEncoding = encoding;
  }

  /// <summary>
  /// The converter for a column of a text result: every value arrives as text, binary columns as
  /// bytes, and GetValue returns the column's .NET type.
  /// </summary>
  internal static RawValueConverter ForColumn(ColumnDefinition column, Encoding encoding)
  {
    DbType target = MySqlParameter.ToDbType(column.ProviderType);
    if (target == DbType.Time)
      return new TimeConverter(encoding);
    return new RawValueConverter(target, target == DbType.Binary ? DbType.Binary : DbType.AnsiString, encoding);
  }

  /// <summary>
  /// Reads the server's TIME text, whose hours run past 24 ("-838:59:59", "100:00:00.5").
  /// </summary>
  private sealed class TimeConverter : RawValueConverter
  {
    internal TimeConverter(Encoding encoding) : base(DbType.Time, DbType.AnsiString, encoding)
    {
    }

    public override TimeSpan GetTimeSpan(byte[] data, int offset, int length)
    {
      string text = ParseText(data, offset, length).Trim();
      bool negative = text.StartsWith("-");
      string[] parts = text.TrimStart('-').Split(':');
      if (parts.Length != 3)
        return base.GetTimeSpan(data, offset, length);
      TimeSpan value = TimeSpan.FromHours(int.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture)) +
        TimeSpan.FromMinutes(int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)) +
        TimeSpan.FromTicks((long)Math.Round(decimal.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond));
      return negative ? value.Negate() : value;
    }
  }
}
