// The client library entry points of the MySqlApi unit (the C client API of libmysql.dll and of the embedded server's
// libmysqld.dll), declared from their callers TMySQLAPIClient and TMySQLAPIEmbedded. Returned C strings are read, not freed.
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using MemUtils = JallaRel.Dac.Units.MemUtils;

namespace JallaRel.MyDac.Units
{
  public sealed partial class MySqlApi
  {
    public static TMySQLAPIClient MyAPIClient = new TMySQLAPIClient();
    public static TMySQLAPIEmbedded MyAPIEmbedded = new TMySQLAPIEmbedded();
    /// <summary>Text the embedded server writes while it starts, added to a failed start's message.</summary>
    public static string MySQLEmbServerInitMessage = "";
    public static bool MySQLEmbServerIniting;

    // libmysql.dll
    [DllImport("libmysql.dll", EntryPoint = "mysql_num_fields", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_num_fields(IntPtr res);
    [DllImport("libmysql.dll", EntryPoint = "mysql_fetch_field_direct", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_fetch_field_direct(IntPtr res, uint fieldnr);
    [DllImport("libmysql.dll", EntryPoint = "mysql_field_count", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_field_count(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_affected_rows", CharSet = CharSet.Ansi)] public static extern long Client_mysql_affected_rows(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_insert_id", CharSet = CharSet.Ansi)] public static extern long Client_mysql_insert_id(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_errno", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_errno(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_error")] private static extern IntPtr Client_error_(IntPtr mysql);
    public static string Client_mysql_error(IntPtr mysql) { return Marshal.PtrToStringAnsi(Client_error_(mysql)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_info")] private static extern IntPtr Client_info_(IntPtr mysql);
    public static string Client_mysql_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Client_info_(mysql)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_thread_id", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_thread_id(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_character_set_name")] private static extern IntPtr Client_character_set_name_(IntPtr mysql);
    public static string Client_mysql_character_set_name(IntPtr mysql) { return Marshal.PtrToStringAnsi(Client_character_set_name_(mysql)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_init", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_init(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_ssl_set", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_ssl_set(IntPtr mysql, string key, string cert, string ca, string capath, string cipher);
    [DllImport("libmysql.dll", EntryPoint = "mysql_real_connect", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_real_connect(IntPtr mysql, string host, string user, string passwd, string db, uint port, string unix_socket, uint clientflag);
    [DllImport("libmysql.dll", EntryPoint = "mysql_close", CharSet = CharSet.Ansi)] public static extern void Client_mysql_close(IntPtr sock);
    [DllImport("libmysql.dll", EntryPoint = "mysql_select_db", CharSet = CharSet.Ansi)] public static extern int Client_mysql_select_db(IntPtr mysql, string db);
    [DllImport("libmysql.dll", EntryPoint = "mysql_real_query", CharSet = CharSet.Ansi)] public static extern int Client_mysql_real_query(IntPtr mysql, string q, uint length);
    [DllImport("libmysql.dll", EntryPoint = "mysql_kill", CharSet = CharSet.Ansi)] public static extern int Client_mysql_kill(IntPtr mysql, uint pid);
    [DllImport("libmysql.dll", EntryPoint = "mysql_ping", CharSet = CharSet.Ansi)] public static extern int Client_mysql_ping(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_get_server_info")] private static extern IntPtr Client_get_server_info_(IntPtr mysql);
    public static string Client_mysql_get_server_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Client_get_server_info_(mysql)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_get_client_info")] private static extern IntPtr Client_get_client_info_();
    public static string Client_mysql_get_client_info() { return Marshal.PtrToStringAnsi(Client_get_client_info_()); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_get_host_info")] private static extern IntPtr Client_get_host_info_(IntPtr mysql);
    public static string Client_mysql_get_host_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Client_get_host_info_(mysql)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_use_result", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_use_result(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_options", CharSet = CharSet.Ansi)] public static extern int Client_mysql_options(IntPtr mysql, int option, ref int arg);
    [DllImport("libmysql.dll", EntryPoint = "mysql_free_result", CharSet = CharSet.Ansi)] public static extern void Client_mysql_free_result(IntPtr res);
    [DllImport("libmysql.dll", EntryPoint = "mysql_fetch_row", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_fetch_row(IntPtr res);
    [DllImport("libmysql.dll", EntryPoint = "mysql_fetch_lengths", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_fetch_lengths(IntPtr res);
    [DllImport("libmysql.dll", EntryPoint = "mysql_server_init", CharSet = CharSet.Ansi)] public static extern int Client_mysql_server_init(int argc, IntPtr argv, IntPtr groups);
    [DllImport("libmysql.dll", EntryPoint = "mysql_server_end", CharSet = CharSet.Ansi)] public static extern void Client_mysql_server_end();
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_init", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_stmt_init(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_prepare", CharSet = CharSet.Ansi)] public static extern int Client_mysql_stmt_prepare(IntPtr stmt, string query, uint length);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_execute", CharSet = CharSet.Ansi)] public static extern int Client_mysql_stmt_execute(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_param_count", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_stmt_param_count(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_bind_param", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_stmt_bind_param(IntPtr stmt, IntPtr bnd);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_bind_result", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_stmt_bind_result(IntPtr stmt, IntPtr bnd);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_field_count", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_stmt_field_count(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_close", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_stmt_close(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_free_result", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_stmt_free_result(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_errno", CharSet = CharSet.Ansi)] public static extern uint Client_mysql_stmt_errno(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_error")] private static extern IntPtr Client_stmt_error_(IntPtr stmt);
    public static string Client_mysql_stmt_error(IntPtr stmt) { return Marshal.PtrToStringAnsi(Client_stmt_error_(stmt)); }
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_fetch", CharSet = CharSet.Ansi)] public static extern int Client_mysql_fetch(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_fetch_column", CharSet = CharSet.Ansi)] public static extern int Client_mysql_fetch_column(IntPtr stmt, IntPtr bnd, uint column, uint offset);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_send_long_data", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_stmt_send_long_data(IntPtr stmt, uint param_number, string data, uint length);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_result_metadata", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_stmt_result_metadata(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_param_metadata", CharSet = CharSet.Ansi)] public static extern IntPtr Client_mysql_stmt_param_metadata(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_stmt_affected_rows", CharSet = CharSet.Ansi)] public static extern long Client_mysql_stmt_affected_rows(IntPtr stmt);
    [DllImport("libmysql.dll", EntryPoint = "mysql_more_results", CharSet = CharSet.Ansi)] public static extern byte Client_mysql_more_results(IntPtr mysql);
    [DllImport("libmysql.dll", EntryPoint = "mysql_next_result", CharSet = CharSet.Ansi)] public static extern int Client_mysql_next_result(IntPtr mysql);
    // libmysqld.dll
    [DllImport("libmysqld.dll", EntryPoint = "mysql_num_fields", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_num_fields(IntPtr res);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_fetch_field_direct", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_fetch_field_direct(IntPtr res, uint fieldnr);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_field_count", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_field_count(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_affected_rows", CharSet = CharSet.Ansi)] public static extern long Emb_mysql_affected_rows(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_insert_id", CharSet = CharSet.Ansi)] public static extern long Emb_mysql_insert_id(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_errno", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_errno(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_error")] private static extern IntPtr Emb_error_(IntPtr mysql);
    public static string Emb_mysql_error(IntPtr mysql) { return Marshal.PtrToStringAnsi(Emb_error_(mysql)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_info")] private static extern IntPtr Emb_info_(IntPtr mysql);
    public static string Emb_mysql_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Emb_info_(mysql)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_thread_id", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_thread_id(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_character_set_name")] private static extern IntPtr Emb_character_set_name_(IntPtr mysql);
    public static string Emb_mysql_character_set_name(IntPtr mysql) { return Marshal.PtrToStringAnsi(Emb_character_set_name_(mysql)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_init", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_init(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_ssl_set", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_ssl_set(IntPtr mysql, string key, string cert, string ca, string capath, string cipher);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_real_connect", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_real_connect(IntPtr mysql, string host, string user, string passwd, string db, uint port, string unix_socket, uint clientflag);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_close", CharSet = CharSet.Ansi)] public static extern void Emb_mysql_close(IntPtr sock);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_select_db", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_select_db(IntPtr mysql, string db);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_real_query", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_real_query(IntPtr mysql, string q, uint length);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_kill", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_kill(IntPtr mysql, uint pid);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_ping", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_ping(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_get_server_info")] private static extern IntPtr Emb_get_server_info_(IntPtr mysql);
    public static string Emb_mysql_get_server_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Emb_get_server_info_(mysql)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_get_client_info")] private static extern IntPtr Emb_get_client_info_();
    public static string Emb_mysql_get_client_info() { return Marshal.PtrToStringAnsi(Emb_get_client_info_()); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_get_host_info")] private static extern IntPtr Emb_get_host_info_(IntPtr mysql);
    public static string Emb_mysql_get_host_info(IntPtr mysql) { return Marshal.PtrToStringAnsi(Emb_get_host_info_(mysql)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_use_result", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_use_result(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_options", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_options(IntPtr mysql, int option, ref int arg);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_free_result", CharSet = CharSet.Ansi)] public static extern void Emb_mysql_free_result(IntPtr res);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_fetch_row", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_fetch_row(IntPtr res);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_fetch_lengths", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_fetch_lengths(IntPtr res);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_server_init", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_server_init(int argc, IntPtr argv, IntPtr groups);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_server_end", CharSet = CharSet.Ansi)] public static extern void Emb_mysql_server_end();
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_init", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_stmt_init(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_prepare", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_stmt_prepare(IntPtr stmt, string query, uint length);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_execute", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_stmt_execute(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_param_count", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_stmt_param_count(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_bind_param", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_stmt_bind_param(IntPtr stmt, IntPtr bnd);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_bind_result", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_stmt_bind_result(IntPtr stmt, IntPtr bnd);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_field_count", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_stmt_field_count(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_close", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_stmt_close(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_free_result", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_stmt_free_result(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_errno", CharSet = CharSet.Ansi)] public static extern uint Emb_mysql_stmt_errno(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_error")] private static extern IntPtr Emb_stmt_error_(IntPtr stmt);
    public static string Emb_mysql_stmt_error(IntPtr stmt) { return Marshal.PtrToStringAnsi(Emb_stmt_error_(stmt)); }
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_fetch", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_fetch(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_fetch_column", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_fetch_column(IntPtr stmt, IntPtr bnd, uint column, uint offset);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_send_long_data", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_stmt_send_long_data(IntPtr stmt, uint param_number, string data, uint length);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_result_metadata", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_stmt_result_metadata(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_result_metadata", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_stmt_prepare_result(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_param_metadata", CharSet = CharSet.Ansi)] public static extern IntPtr Emb_mysql_stmt_param_metadata(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_stmt_affected_rows", CharSet = CharSet.Ansi)] public static extern long Emb_mysql_stmt_affected_rows(IntPtr stmt);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_more_results", CharSet = CharSet.Ansi)] public static extern byte Emb_mysql_more_results(IntPtr mysql);
    [DllImport("libmysqld.dll", EntryPoint = "mysql_next_result", CharSet = CharSet.Ansi)] public static extern int Emb_mysql_next_result(IntPtr mysql);
  }
}

namespace JallaRel.MyDac
{
  /// <summary>The C client API's date/time value (MYSQL_TIME) a temporal parameter is bound as.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct MYSQL_TIME
  {
    public uint year, month, day, hour, minute, second, second_part;
    public byte neg;
    public int time_type;
  }

  public partial class TMySQLAPI { public partial class bm { public static bm ks; } }
  public partial class TMySQLAPIDirect { public partial class bl { public static bl kr; } }
  public partial class TMySQLAPIEmbedded { public partial class bo { public static bo ku; } }

  public partial class TMySQLAPIClient
  {
    public partial class bn { public static bn kt; }

    /// <summary>The library of the instance's class (the client's, or the embedded server's for the subclass).</summary>
    protected internal string GetLibraryName()
    {
      return (this is TMySQLAPIEmbedded ? TMySQLAPIEmbedded.bo.ku : TMySQLAPIClient.bn.kt).GetLibraryName();
    }

    private static IntPtr Keep(ref IntPtr[] list, IntPtr p)
    {
      int n = list == null ? 0 : list.Length;
      Array.Resize(ref list, n + 1);
      list[n] = p;
      return p;
    }

    /// <summary>
    /// Second pass of an execute: turns the offset FillBind left in buffer into the address in the parameter block and
    /// writes the value there in the C API's binary form. Text, bytes and blobs that reserved no room get a native copy
    /// of their own (freed after execution with the context's lists).
    /// </summary>
    private static void WriteParamValue(ref TParamsContext context, TParamDesc paramDesc, ref MYSQL_BIND bind)
    {
      IntPtr at = IntPtr.Add(context.ParamBlock, bind.buffer.ToInt32());
      bind.buffer = at;
      if (paramDesc.GetNull())
        return;
      object value = paramDesc.Value;
      System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
      switch (paramDesc.GetDataType())
      {
        case 1: case 14: case 25: case 30:
          if (value is byte[] bytes)
          {
            bind.buffer = MemUtils.GetAddrOfPinnedObject(Keep(ref context.ParamsGC, MemUtils.AllocGCHandle(bytes, true)));
            bind.buffer_length = (uint)bytes.Length;
          }
          else if (value is TBlob blob)
          {
            bind.buffer = Keep(ref context.ParamsStr, Marshal.AllocCoTaskMem((int)Math.Max(blob.Size, 1)));
            bind.buffer_length = blob.Read(0, blob.Size, bind.buffer);
          }
          else if (context.Unicode)
          {
            byte[] text = System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, inv) ?? "");
            Marshal.Copy(text, 0, at, text.Length);
            bind.buffer_length = (uint)text.Length;
          }
          else
          {
            string text = Convert.ToString(value, inv) ?? "";
            bind.buffer = Keep(ref context.ParamsStr, Marshal.StringToCoTaskMemAnsi(text));
            bind.buffer_length = (uint)System.Text.Encoding.Default.GetByteCount(text);
          }
          break;
        case 2: case 10: Marshal.WriteByte(at, value is bool b ? (byte)(b ? 1 : 0) : Convert.ToByte(value, inv)); break;
        case 3: Marshal.WriteInt16(at, Convert.ToInt16(value, inv)); break;
        case 4: case 9: case 24: Marshal.WriteInt32(at, (int)Convert.ToInt64(value, inv)); break;
        case 11: Marshal.WriteInt64(at, Convert.ToInt64(value, inv)); break;
        case 5: case 12: Marshal.WriteInt64(at, BitConverter.DoubleToInt64Bits(Convert.ToDouble(value, inv))); break;
        case 6: case 7: case 8:
          DateTime d = Convert.ToDateTime(value, inv);
          Marshal.StructureToPtr(new MYSQL_TIME { year = (uint)d.Year, month = (uint)d.Month, day = (uint)d.Day, hour = (uint)d.Hour,
            minute = (uint)d.Minute, second = (uint)d.Second }, at, false);
          break;
        case 27: case 28:
          byte[] number = System.Text.Encoding.ASCII.GetBytes(Convert.ToString(value, inv));
          Marshal.Copy(number, 0, at, Math.Min(number.Length, (int)bind.buffer_length));
          bind.buffer_length = (uint)Math.Min(number.Length, (int)bind.buffer_length);
          break;
      }
    }
  }
}
