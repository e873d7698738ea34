using System;
using System.Runtime.InteropServices;
using JallaRel.MySql;

/// <summary>
/// Binding to the embedded server library (libmariadbd.so.19 on Debian): the client library's C API
/// run against a server inside the process, plus the server's start and end. The embedded engine
/// (MySqlConnection2, LegacyStatement) calls it; the shared code reaches it through EmbeddedCalls.
/// </summary>
internal static partial class MySqlNative
{
  internal const string EmbeddedLibrary = "libmariadbd.so.19";

  [DllImport("libdl.so.2")] private static extern IntPtr dlopen(string file, int mode);

  /// <summary>
  /// Loads both libraries so that each binds its own symbols (RTLD_NOW | RTLD_DEEPBIND): they export
  /// the same names, and the runtime loads libraries globally, so the one loaded second would
  /// otherwise call into the first. Runs before any method calling the embedded library is compiled.
  /// </summary>
  internal static void LoadEmbedded()
  {
    dlopen(Library, 2 | 8);
    if (dlopen(EmbeddedLibrary, 2 | 8) == IntPtr.Zero)
      throw new DllNotFoundException(EmbeddedLibrary);
  }

  internal static class EmbeddedApi
  {
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_server_init")] private static extern int mysql_server_init_native(int argc, IntPtr[] argv, IntPtr[] groups);
    [DllImport(EmbeddedLibrary)] public static extern void mysql_server_end();
    [DllImport(EmbeddedLibrary)] public static extern int mysql_thread_init();
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_init(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_real_connect(IntPtr mysql, string host, string user, string passwd, string db, int port, string unixSocket, int clientFlag);
    [DllImport(EmbeddedLibrary)] public static extern void mysql_close(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_kill(IntPtr mysql, int pid);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_select_db(IntPtr mysql, string db);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_real_query(IntPtr mysql, byte[] query, int length);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_warning_count(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_store_result(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_use_result(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_field_count(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern void mysql_free_result(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_next_result(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern byte mysql_more_results(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern byte mysql_change_user(IntPtr mysql, string user, string passwd, string db);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_errno(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern long mysql_affected_rows(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern long mysql_insert_id(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_thread_id(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_options(IntPtr mysql, OptionCode option, ref int value);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_num_fields(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern long mysql_num_rows(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_fetch_row(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_fetch_lengths(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_fetch_fields(IntPtr result);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_set_character_set(IntPtr mysql, string charset);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_stmt_init(IntPtr mysql);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_prepare(IntPtr stmt, byte[] query, int length);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_close(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_param_count(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern byte mysql_stmt_bind_param(IntPtr stmt, IntPtr bind);
    [DllImport(EmbeddedLibrary)] public static extern byte mysql_stmt_bind_result(IntPtr stmt, IntPtr bind);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_execute(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_store_result(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_fetch(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_fetch_column(IntPtr stmt, IntPtr bind, int column, long offset);
    [DllImport(EmbeddedLibrary)] public static extern IntPtr mysql_stmt_result_metadata(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern void mysql_stmt_data_seek(IntPtr stmt, long offset);
    [DllImport(EmbeddedLibrary)] public static extern long mysql_stmt_affected_rows(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_field_count(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern byte mysql_stmt_free_result(IntPtr stmt);
    [DllImport(EmbeddedLibrary)] public static extern int mysql_stmt_errno(IntPtr stmt);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_stmt_error")] private static extern IntPtr mysql_stmt_error_ptr(IntPtr stmt);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_stmt_sqlstate")] private static extern IntPtr mysql_stmt_sqlstate_ptr(IntPtr stmt);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_error")] private static extern IntPtr mysql_error_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_sqlstate")] private static extern IntPtr mysql_sqlstate_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_info")] private static extern IntPtr mysql_info_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_get_server_info")] private static extern IntPtr mysql_get_server_info_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_get_proto_info")] private static extern int mysql_get_proto_info_num(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_get_client_info")] private static extern IntPtr mysql_get_client_info_ptr();
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_stat")] private static extern IntPtr mysql_stat_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_get_host_info")] private static extern IntPtr mysql_get_host_info_ptr(IntPtr mysql);
    [DllImport(EmbeddedLibrary, EntryPoint = "mysql_character_set_name")] private static extern IntPtr mysql_character_set_name_ptr(IntPtr mysql);

    public static string mysql_error(IntPtr mysql) { return ToText(mysql_error_ptr(mysql)); }
    public static string mysql_sqlstate(IntPtr mysql) { return ToText(mysql_sqlstate_ptr(mysql)); }
    public static string mysql_info(IntPtr mysql) { return ToText(mysql_info_ptr(mysql)); }
    public static string mysql_get_server_info(IntPtr mysql) { return ToText(mysql_get_server_info_ptr(mysql)); }
    public static string mysql_get_proto_info(IntPtr mysql) { return mysql_get_proto_info_num(mysql).ToString(); }
    public static string mysql_get_client_info() { return ToText(mysql_get_client_info_ptr()); }
    public static string mysql_stat(IntPtr mysql) { return ToText(mysql_stat_ptr(mysql)); }
    public static string mysql_get_host_info(IntPtr mysql) { return ToText(mysql_get_host_info_ptr(mysql)); }
    public static string mysql_character_set_name(IntPtr mysql) { return ToText(mysql_character_set_name_ptr(mysql)); }

    public static MySqlException StatementError(IntPtr stmt)
    {
      return new MySqlException(mysql_stmt_errno(stmt), ToText(mysql_stmt_error_ptr(stmt)), ToText(mysql_stmt_sqlstate_ptr(stmt)));
    }

    /// <summary>
    /// Starts the server with the arguments (argv[0] the program name) and option groups (null
    /// ended). The server keeps pointers into its arguments while it runs, so they are copied to
    /// memory that is never freed.
    /// </summary>
    public static int mysql_server_init(int argc, string[] argv, string[] groups)
    {
      return mysql_server_init_native(argc, Array.ConvertAll(argv, Marshal.StringToHGlobalAnsi), Array.ConvertAll(groups, Marshal.StringToHGlobalAnsi));
    }

    public static IntPtr PrepareStatement(IntPtr mysql, byte[] statement, int length, bool legacy)
    {
      return EmbeddedCalls.Instance.PrepareStatement(mysql, statement, length, legacy);
    }

    public static byte BindParameters(IntPtr stmt, object[] values, NativeBindings bindings) { return (byte)ClientApi.BindParameters(stmt, values, bindings); }
    public static int ExecuteStatement(IntPtr stmt, NativeBindings bindings) { return mysql_stmt_execute(stmt); }
    public static ColumnDefinition[] GetResultMetadata(IntPtr stmt, NativeBindings bindings) { return ClientApi.GetResultMetadata(stmt, bindings); }
    public static int GetFieldCount(IntPtr stmt, NativeBindings bindings) { return mysql_stmt_field_count(stmt); }
    public static object GetValue(IntPtr stmt, NativeBindings bindings) { return ClientApi.GetValue(stmt, bindings); }
  }

  /// <summary>The shared code's calls (ClientCalls) on the embedded server library.</summary>
  internal sealed class EmbeddedCalls : ClientCalls
  {
    internal static readonly EmbeddedCalls Instance = new EmbeddedCalls();

    public override byte mysql_more_results(IntPtr mysql) { return EmbeddedApi.mysql_more_results(mysql); }
    public override int mysql_next_result(IntPtr mysql) { return EmbeddedApi.mysql_next_result(mysql); }
    public override IntPtr mysql_store_result(IntPtr mysql) { return EmbeddedApi.mysql_store_result(mysql); }
    public override IntPtr mysql_use_result(IntPtr mysql) { return EmbeddedApi.mysql_use_result(mysql); }
    public override int mysql_field_count(IntPtr mysql) { return EmbeddedApi.mysql_field_count(mysql); }
    public override string mysql_character_set_name(IntPtr mysql) { return EmbeddedApi.mysql_character_set_name(mysql); }
    public override int mysql_set_character_set(IntPtr mysql, string charset) { return EmbeddedApi.mysql_set_character_set(mysql, charset); }
    public override MySqlException Error(IntPtr mysql) { return new MySqlException(EmbeddedApi.mysql_errno(mysql), EmbeddedApi.mysql_error(mysql), EmbeddedApi.mysql_sqlstate(mysql)); }
    public override IntPtr mysql_fetch_fields(IntPtr result) { return EmbeddedApi.mysql_fetch_fields(result); }
    public override int mysql_num_fields(IntPtr result) { return EmbeddedApi.mysql_num_fields(result); }
    public override long mysql_num_rows(IntPtr result) { return EmbeddedApi.mysql_num_rows(result); }
    public override IntPtr mysql_fetch_row(IntPtr result) { return EmbeddedApi.mysql_fetch_row(result); }
    public override IntPtr mysql_fetch_lengths(IntPtr result) { return EmbeddedApi.mysql_fetch_lengths(result); }
    public override void mysql_free_result(IntPtr result) { EmbeddedApi.mysql_free_result(result); }
    public override IntPtr mysql_stmt_init(IntPtr mysql) { return EmbeddedApi.mysql_stmt_init(mysql); }
    public override int mysql_stmt_prepare(IntPtr stmt, byte[] query, int length) { return EmbeddedApi.mysql_stmt_prepare(stmt, query, length); }
    public override int mysql_stmt_close(IntPtr stmt) { return EmbeddedApi.mysql_stmt_close(stmt); }
    public override int mysql_stmt_param_count(IntPtr stmt) { return EmbeddedApi.mysql_stmt_param_count(stmt); }
    public override byte mysql_stmt_bind_param(IntPtr stmt, IntPtr bind) { return EmbeddedApi.mysql_stmt_bind_param(stmt, bind); }
    public override byte mysql_stmt_bind_result(IntPtr stmt, IntPtr bind) { return EmbeddedApi.mysql_stmt_bind_result(stmt, bind); }
    public override IntPtr mysql_stmt_result_metadata(IntPtr stmt) { return EmbeddedApi.mysql_stmt_result_metadata(stmt); }
    public override int mysql_stmt_fetch(IntPtr stmt) { return EmbeddedApi.mysql_stmt_fetch(stmt); }
    public override int mysql_stmt_fetch_column(IntPtr stmt, IntPtr bind, int column, long offset) { return EmbeddedApi.mysql_stmt_fetch_column(stmt, bind, column, offset); }
    public override byte mysql_stmt_free_result(IntPtr stmt) { return EmbeddedApi.mysql_stmt_free_result(stmt); }
    public override MySqlException StatementError(IntPtr stmt) { return EmbeddedApi.StatementError(stmt); }
  }
}
