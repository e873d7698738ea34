using System;
using System.Runtime.InteropServices;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// Binding to the MySQL/MariaDB client library (libmariadb.so.3 on Debian, libmysql.dll on
/// Windows through the same entry points). Api is the connection and query part; ClientApi is the
/// prepared-statement part, with the buffers the statements bind; EmbeddedApi (MySqlNative.Embedded.cs)
/// is the embedded server library.
/// </summary>
internal static partial class MySqlNative
{
  internal const string Library = "libmariadb.so.3";

  /// <summary>Reads a NUL-terminated string the library owns (it is not freed here).</summary>
  internal static string ToText(IntPtr text)
  {
    if (text == IntPtr.Zero)
      return null;
    int length = 0;
    while (Marshal.ReadByte(text, length) != 0)
      length++;
    byte[] bytes = new byte[length];
    Marshal.Copy(text, bytes, 0, length);
    return Encoding.UTF8.GetString(bytes);
  }

  internal static class Api
  {
    // The client library sets itself up in its first mysql_init, which is not safe while two threads open their first
    // connections at once (a window and a connection's background load of its objects): it is set up here, once.
    static Api() { mysql_server_init(0, IntPtr.Zero, IntPtr.Zero); }
    [DllImport(Library, EntryPoint = "mysql_server_init")] static extern int mysql_server_init(int argc, IntPtr argv, IntPtr groups);
    [DllImport(Library, EntryPoint = "mysql_init")] public static extern IntPtr mysql_init(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_ssl_set")] public static extern int mysql_ssl_set(IntPtr mysql, string key, string cert, string ca, string capath, string cipher);
    [DllImport(Library, EntryPoint = "mysql_real_connect")] public static extern IntPtr mysql_real_connect(IntPtr mysql, string host, string user, string passwd, string db, int port, string unixSocket, int clientFlag);
    [DllImport(Library, EntryPoint = "mysql_thread_id")] public static extern int mysql_thread_id(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_close")] public static extern void mysql_close(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_kill")] public static extern int mysql_kill(IntPtr mysql, int pid);
    [DllImport(Library, EntryPoint = "mysql_ping")] public static extern int mysql_ping(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_select_db")] public static extern int mysql_select_db(IntPtr mysql, string db);
    [DllImport(Library, EntryPoint = "mysql_real_query")] public static extern int mysql_real_query(IntPtr mysql, byte[] query, int length);
    [DllImport(Library, EntryPoint = "mysql_warning_count")] public static extern int mysql_warning_count(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_store_result")] public static extern IntPtr mysql_store_result(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_use_result")] public static extern IntPtr mysql_use_result(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_field_count")] public static extern int mysql_field_count(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_free_result")] public static extern void mysql_free_result(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_next_result")] public static extern int mysql_next_result(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_more_results")] public static extern byte mysql_more_results(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_stmt_close")] public static extern int mysql_stmt_close(IntPtr stmt);
    [DllImport(Library, EntryPoint = "mysql_change_user")] public static extern byte mysql_change_user(IntPtr mysql, string user, string passwd, string db);
    [DllImport(Library, EntryPoint = "mysql_errno")] public static extern int mysql_errno(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_affected_rows")] public static extern long mysql_affected_rows(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_insert_id")] public static extern long mysql_insert_id(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_options")] public static extern int mysql_options(IntPtr mysql, OptionCode option, ref int value);
    [DllImport(Library, EntryPoint = "mysql_options")] private static extern int mysql_options_text(IntPtr mysql, int option, string value);
    [DllImport(Library, EntryPoint = "mysql_num_fields")] public static extern int mysql_num_fields(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_num_rows")] public static extern long mysql_num_rows(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_fetch_row")] public static extern IntPtr mysql_fetch_row(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_fetch_lengths")] public static extern IntPtr mysql_fetch_lengths(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_fetch_fields")] public static extern IntPtr mysql_fetch_fields(IntPtr result);
    [DllImport(Library, EntryPoint = "mysql_data_seek")] public static extern void mysql_data_seek(IntPtr result, long offset);
    [DllImport(Library, EntryPoint = "mysql_set_character_set")] public static extern int mysql_set_character_set(IntPtr mysql, string charset);

    [DllImport(Library, EntryPoint = "mysql_error")] private static extern IntPtr mysql_error_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_sqlstate")] private static extern IntPtr mysql_sqlstate_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_info")] private static extern IntPtr mysql_info_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_get_server_info")] private static extern IntPtr mysql_get_server_info_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_get_proto_info")] private static extern int mysql_get_proto_info_num(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_get_client_info")] private static extern IntPtr mysql_get_client_info_ptr();
    [DllImport(Library, EntryPoint = "mysql_stat")] private static extern IntPtr mysql_stat_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_get_host_info")] private static extern IntPtr mysql_get_host_info_ptr(IntPtr mysql);
    [DllImport(Library, EntryPoint = "mysql_character_set_name")] private static extern IntPtr mysql_character_set_name_ptr(IntPtr mysql);

    public static string mysql_error(IntPtr mysql) { return ToText(mysql_error_ptr(mysql)); }
    public static string mysql_sqlstate(IntPtr mysql) { return ToText(mysql_sqlstate_ptr(mysql)); }
    public static string mysql_info(IntPtr mysql) { return ToText(mysql_info_ptr(mysql)); }
    public static string mysql_get_server_info(IntPtr mysql) { return ToText(mysql_get_server_info_ptr(mysql)); }
    public static string mysql_get_proto_info(IntPtr mysql) { return mysql_get_proto_info_num(mysql).ToString(); }
    public static string mysql_get_client_info() { return ToText(mysql_get_client_info_ptr()); }
    public static string mysql_stat(IntPtr mysql) { return ToText(mysql_stat_ptr(mysql)); }
    public static string mysql_get_host_info(IntPtr mysql) { return ToText(mysql_get_host_info_ptr(mysql)); }
    public static string mysql_character_set_name(IntPtr mysql) { return ToText(mysql_character_set_name_ptr(mysql)); }

    /// <summary>Sets a text option (such as MYSQL_SET_CHARSET_NAME, 7).</summary>
    public static int mysql_options(IntPtr mysql, int option, string value) { return mysql_options_text(mysql, option, value); }

    /// <summary>Creates a statement handle and prepares the text on it (ClientCalls.PrepareStatement).</summary>
    public static IntPtr PrepareStatement(IntPtr mysql, byte[] statement, int length, bool legacy)
    {
      return ClientCalls.Client.PrepareStatement(mysql, statement, length, legacy);
    }
  }

  /// <summary>
  /// The calls the code shared by both engines makes (results, statements, their bindings), on the
  /// library of the connection they belong to: this one calls the client library, EmbeddedCalls the
  /// embedded server's. Each library is called from its own methods only: the runtime loads a
  /// library when it compiles a method that calls it, and the embedded one must be loaded by
  /// LoadEmbedded first.
  /// </summary>
  internal class ClientCalls
  {
    internal static readonly ClientCalls Client = new ClientCalls();

    public virtual byte mysql_more_results(IntPtr mysql) { return Api.mysql_more_results(mysql); }
    public virtual int mysql_next_result(IntPtr mysql) { return Api.mysql_next_result(mysql); }
    public virtual IntPtr mysql_store_result(IntPtr mysql) { return Api.mysql_store_result(mysql); }
    public virtual IntPtr mysql_use_result(IntPtr mysql) { return Api.mysql_use_result(mysql); }
    public virtual int mysql_field_count(IntPtr mysql) { return Api.mysql_field_count(mysql); }
    public virtual string mysql_character_set_name(IntPtr mysql) { return Api.mysql_character_set_name(mysql); }
    public virtual int mysql_set_character_set(IntPtr mysql, string charset) { return Api.mysql_set_character_set(mysql, charset); }
    public virtual MySqlException Error(IntPtr mysql) { return new MySqlException(Api.mysql_errno(mysql), Api.mysql_error(mysql), Api.mysql_sqlstate(mysql)); }
    public virtual IntPtr mysql_fetch_fields(IntPtr result) { return Api.mysql_fetch_fields(result); }
    public virtual int mysql_num_fields(IntPtr result) { return Api.mysql_num_fields(result); }
    public virtual long mysql_num_rows(IntPtr result) { return Api.mysql_num_rows(result); }
    public virtual IntPtr mysql_fetch_row(IntPtr result) { return Api.mysql_fetch_row(result); }
    public virtual IntPtr mysql_fetch_lengths(IntPtr result) { return Api.mysql_fetch_lengths(result); }
    public virtual void mysql_free_result(IntPtr result) { Api.mysql_free_result(result); }
    public virtual IntPtr mysql_stmt_init(IntPtr mysql) { return ClientApi.mysql_stmt_init(mysql); }
    public virtual int mysql_stmt_prepare(IntPtr stmt, byte[] query, int length) { return ClientApi.mysql_stmt_prepare(stmt, query, length); }
    public virtual int mysql_stmt_close(IntPtr stmt) { return ClientApi.mysql_stmt_close(stmt); }
    public virtual int mysql_stmt_param_count(IntPtr stmt) { return ClientApi.mysql_stmt_param_count(stmt); }
    public virtual byte mysql_stmt_bind_param(IntPtr stmt, IntPtr bind) { return ClientApi.mysql_stmt_bind_param(stmt, bind); }
    public virtual byte mysql_stmt_bind_result(IntPtr stmt, IntPtr bind) { return ClientApi.mysql_stmt_bind_result(stmt, bind); }
    public virtual IntPtr mysql_stmt_result_metadata(IntPtr stmt) { return ClientApi.mysql_stmt_result_metadata(stmt); }
    public virtual int mysql_stmt_fetch(IntPtr stmt) { return ClientApi.mysql_stmt_fetch(stmt); }
    public virtual int mysql_stmt_fetch_column(IntPtr stmt, IntPtr bind, int column, long offset) { return ClientApi.mysql_stmt_fetch_column(stmt, bind, column, offset); }
    public virtual byte mysql_stmt_free_result(IntPtr stmt) { return ClientApi.mysql_stmt_free_result(stmt); }
    public virtual MySqlException StatementError(IntPtr stmt) { return ClientApi.StatementError(stmt); }

    /// <summary>
    /// Creates a statement handle and prepares the text on it; on failure the handle is closed and
    /// the connection's error is thrown. (Servers before 4.1.2 have no prepared statements at all.)
    /// </summary>
    public IntPtr PrepareStatement(IntPtr mysql, byte[] statement, int length, bool legacy)
    {
      if (legacy)
        throw new NotSupportedException("Prepared statements need server 4.1.2 or later.");
      IntPtr stmt = mysql_stmt_init(mysql);
      if (stmt == IntPtr.Zero)
        throw Error(mysql);
      if (mysql_stmt_prepare(stmt, statement, length) != 0)
      {
        MySqlException error = StatementError(stmt);
        mysql_stmt_close(stmt);
        throw error;
      }
      return stmt;
    }
  }

  /// <summary>
  /// Prepared statements. Parameters are bound as text (the server converts them) or as binary
  /// for byte arrays, and every result column is fetched as text or bytes into buffers sized from
  /// the result metadata, so one row's values read with GetValue.
  /// </summary>
  internal static class ClientApi
  {
    internal const int BindSize = 112;          // sizeof(MYSQL_BIND)
    internal const int FieldSize = 128;         // sizeof(MYSQL_FIELD)
    const int BindLength = 0, BindIsNull = 8, BindBuffer = 16, BindBufferLength = 64, BindBufferType = 96;
    const int TypeString = 254, TypeBlob = 252, TypeNull = 6;

    [DllImport(Library)] public static extern IntPtr mysql_stmt_init(IntPtr mysql);
    [DllImport(Library)] public static extern int mysql_stmt_prepare(IntPtr stmt, byte[] query, int length);
    [DllImport(Library)] public static extern int mysql_stmt_close(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_param_count(IntPtr stmt);
    [DllImport(Library)] public static extern byte mysql_stmt_bind_param(IntPtr stmt, IntPtr bind);
    [DllImport(Library)] public static extern byte mysql_stmt_bind_result(IntPtr stmt, IntPtr bind);
    [DllImport(Library)] public static extern int mysql_stmt_execute(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_store_result(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_fetch(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_fetch_column(IntPtr stmt, IntPtr bind, int column, long offset);
    [DllImport(Library)] public static extern IntPtr mysql_stmt_result_metadata(IntPtr stmt);
    [DllImport(Library)] public static extern void mysql_stmt_data_seek(IntPtr stmt, long offset);
    [DllImport(Library)] public static extern long mysql_stmt_affected_rows(IntPtr stmt);
    [DllImport(Library)] public static extern long mysql_stmt_num_rows(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_field_count(IntPtr stmt);
    [DllImport(Library)] public static extern byte mysql_stmt_free_result(IntPtr stmt);
    [DllImport(Library)] public static extern int mysql_stmt_errno(IntPtr stmt);
    [DllImport(Library, EntryPoint = "mysql_stmt_error")] static extern IntPtr mysql_stmt_error_ptr(IntPtr stmt);
    [DllImport(Library, EntryPoint = "mysql_stmt_sqlstate")] static extern IntPtr mysql_stmt_sqlstate_ptr(IntPtr stmt);

    public static MySqlException StatementError(IntPtr stmt)
    {
      return new MySqlException(mysql_stmt_errno(stmt), ToText(mysql_stmt_error_ptr(stmt)), ToText(mysql_stmt_sqlstate_ptr(stmt)));
    }

    /// <summary>
    /// Binds the parameter values (null, byte[] or anything else as its invariant text) to the
    /// statement. The unmanaged memory goes to bindings, which owns it until it is freed.
    /// </summary>
    public static int BindParameters(IntPtr stmt, object[] values, NativeBindings bindings)
    {
      bindings.FreeParameters();
      int count = values.Length;
      IntPtr bind = bindings.ParameterBind = Marshal.AllocHGlobal(Math.Max(1, count) * BindSize);
      Zero(bind, Math.Max(1, count) * BindSize);
      for (int i = 0; i < count; i++)
      {
        IntPtr slot = bind + i * BindSize;
        object value = values[i];
        if (value == null || value == DBNull.Value)
        {
          Marshal.WriteInt32(slot, BindBufferType, TypeNull);
          continue;
        }
        byte[] data = value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF") : value, System.Globalization.CultureInfo.InvariantCulture));
        IntPtr buffer = bindings.Keep(Marshal.AllocHGlobal(Math.Max(1, data.Length) + 8));
        Marshal.Copy(data, 0, buffer + 8, data.Length);
        Marshal.WriteInt64(buffer, data.Length);
        Marshal.WriteIntPtr(slot, BindLength, buffer);
        Marshal.WriteIntPtr(slot, BindBuffer, buffer + 8);
        Marshal.WriteInt64(slot, BindBufferLength, data.Length);
        Marshal.WriteInt32(slot, BindBufferType, value is byte[] ? TypeBlob : TypeString);
      }
      return bindings.Library.mysql_stmt_bind_param(stmt, bind);
    }

    public static int ExecuteStatement(IntPtr stmt, NativeBindings bindings)
    {
      return mysql_stmt_execute(stmt);
    }

    /// <summary>
    /// Reads the result's column definitions and binds one text buffer per column (grown on demand
    /// while fetching). Returns null for a statement without a result.
    /// </summary>
    public static ColumnDefinition[] GetResultMetadata(IntPtr stmt, NativeBindings bindings)
    {
      ClientCalls library = bindings.Library;
      IntPtr meta = library.mysql_stmt_result_metadata(stmt);
      if (meta == IntPtr.Zero)
        return null;
      try
      {
        ColumnDefinition[] columns = ReadFields(library.mysql_fetch_fields(meta), library.mysql_num_fields(meta));
        bindings.BindResult(stmt, columns.Length);
        return columns;
      }
      finally
      {
        library.mysql_free_result(meta);
      }
    }

    public static int GetFieldCount(IntPtr stmt, NativeBindings bindings)
    {
      return mysql_stmt_field_count(stmt);
    }

    /// <summary>Fetches the next row into the bound buffers; false at the end.</summary>
    public static bool Fetch(IntPtr stmt, NativeBindings bindings)
    {
      int rc = bindings.Library.mysql_stmt_fetch(stmt);
      if (rc == 100)
        return false;
      if (rc == 1)
        throw bindings.Library.StatementError(stmt);
      bindings.LoadRow(stmt);
      return true;
    }

    /// <summary>The raw values of the current row (null for SQL NULL).</summary>
    public static object GetValue(IntPtr stmt, NativeBindings bindings)
    {
      return bindings.Row;
    }

    public static ColumnDefinition[] ReadFields(IntPtr fields, int count)
    {
      ColumnDefinition[] columns = new ColumnDefinition[count];
      for (int i = 0; i < count; i++)
      {
        IntPtr field = fields + i * FieldSize;
        FieldType type = (FieldType)Marshal.ReadInt32(field, 112);
        int flags = Marshal.ReadInt32(field, 100);
        int charset = Marshal.ReadInt32(field, 108);
        // Charset 63 is "binary": only those string and blob columns hold bytes rather than text.
        if ((type == FieldType.Blob || type == FieldType.MediumBlob || type == FieldType.LongBlob || type == FieldType.TinyBlob ||
          type == FieldType.VarString || type == FieldType.String) && charset != 63)
          flags &= ~128;
        if (type == FieldType.TinyBlob)
          type = FieldType.Blob;
        if (type == FieldType.Enum || type == FieldType.Set)
          type = FieldType.String;
        columns[i] = new ColumnDefinition(ToText(Marshal.ReadIntPtr(field, 0)), ToText(Marshal.ReadIntPtr(field, 40)),
          ToText(Marshal.ReadIntPtr(field, 16)), ToText(Marshal.ReadIntPtr(field, 32)), string.Empty,
          type, ToText(Marshal.ReadIntPtr(field, 48)), (int)Marshal.ReadInt64(field, 56), (int)Marshal.ReadInt64(field, 56),
          Marshal.ReadInt32(field, 104), flags, i);
      }
      return columns;
    }

    internal static void Zero(IntPtr memory, int length)
    {
      Marshal.Copy(new byte[length], 0, memory, length);
    }
  }
}

/// <summary>
/// The unmanaged memory a prepared statement binds: the parameter binds with their values, and one
/// growing buffer per result column.
/// </summary>
internal sealed class NativeBindings : IDisposable
{
  private readonly System.Collections.ArrayList parameterMemory = new System.Collections.ArrayList();
  internal IntPtr ParameterBind;
  private IntPtr resultBind;
  private IntPtr[] buffers;
  private int[] sizes;
  private IntPtr lengths;
  private IntPtr nulls;
  internal object[] Row;
  internal MySqlNative.ClientCalls Library = MySqlNative.ClientCalls.Client;

  internal IntPtr Keep(IntPtr memory)
  {
    parameterMemory.Add(memory);
    return memory;
  }

  internal void FreeParameters()
  {
    foreach (IntPtr memory in parameterMemory)
      Marshal.FreeHGlobal(memory);
    parameterMemory.Clear();
    if (ParameterBind != IntPtr.Zero)
      Marshal.FreeHGlobal(ParameterBind);
    ParameterBind = IntPtr.Zero;
  }

  internal void BindResult(IntPtr stmt, int count)
  {
    FreeResult();
    resultBind = Marshal.AllocHGlobal(Math.Max(1, count) * MySqlNative.ClientApi.BindSize);
    MySqlNative.ClientApi.Zero(resultBind, Math.Max(1, count) * MySqlNative.ClientApi.BindSize);
    lengths = Marshal.AllocHGlobal(Math.Max(1, count) * 8);
    nulls = Marshal.AllocHGlobal(Math.Max(1, count));
    buffers = new IntPtr[count];
    sizes = new int[count];
    for (int i = 0; i < count; i++)
    {
      sizes[i] = 256;
      buffers[i] = Marshal.AllocHGlobal(sizes[i]);
      SetBind(resultBind + i * MySqlNative.ClientApi.BindSize, i);
    }
    if (Library.mysql_stmt_bind_result(stmt, resultBind) != 0)
      throw Library.StatementError(stmt);
  }

  private void SetBind(IntPtr slot, int i)
  {
    Marshal.WriteIntPtr(slot, 0, lengths + i * 8);
    Marshal.WriteIntPtr(slot, 8, nulls + i);
    Marshal.WriteIntPtr(slot, 16, buffers[i]);
    Marshal.WriteInt64(slot, 64, sizes[i]);
    Marshal.WriteInt32(slot, 96, 254);
  }

  /// <summary>Copies the fetched row out; a value longer than its buffer is fetched again whole.</summary>
  internal void LoadRow(IntPtr stmt)
  {
    Row = new object[buffers.Length];
    for (int i = 0; i < buffers.Length; i++)
    {
      if (Marshal.ReadByte(nulls, i) != 0)
        continue;
      int length = (int)Marshal.ReadInt64(lengths, i * 8);
      if (length > sizes[i])
      {
        Marshal.FreeHGlobal(buffers[i]);
        sizes[i] = length;
        buffers[i] = Marshal.AllocHGlobal(length);
        IntPtr slot = resultBind + i * MySqlNative.ClientApi.BindSize;
        SetBind(slot, i);
        Library.mysql_stmt_fetch_column(stmt, slot, i, 0);
      }
      byte[] data = new byte[length];
      Marshal.Copy(buffers[i], data, 0, length);
      Row[i] = data;
    }
  }

  private void FreeResult()
  {
    if (buffers != null)
      foreach (IntPtr buffer in buffers)
        Marshal.FreeHGlobal(buffer);
    buffers = null;
    if (resultBind != IntPtr.Zero) Marshal.FreeHGlobal(resultBind);
    if (lengths != IntPtr.Zero) Marshal.FreeHGlobal(lengths);
    if (nulls != IntPtr.Zero) Marshal.FreeHGlobal(nulls);
    resultBind = lengths = nulls = IntPtr.Zero;
  }

  public void Dispose()
  {
    FreeParameters();
    FreeResult();
  }
}
