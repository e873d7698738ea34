// The client unit's protocol types that no file of the part declares, written from their callers. Where a type mirrors
// the MySQL client/server protocol or the C client API (field type codes, command bytes, option ids), its values are
// those of the protocol documentation.
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MyDac
{
  /// <summary>Column type codes as sent in a column definition packet; both spellings the callers use.</summary>
  public enum TMySqlFieldType
  {
    MYSQL_TYPE_DECIMAL = 0, MYSQL_TYPE_TINY = 1, MYSQL_TYPE_SHORT = 2, MYSQL_TYPE_LONG = 3, MYSQL_TYPE_FLOAT = 4,
    MYSQL_TYPE_DOUBLE = 5, MYSQL_TYPE_NULL = 6, MYSQL_TYPE_TIMESTAMP = 7, MYSQL_TYPE_LONGLONG = 8, MYSQL_TYPE_INT24 = 9,
    MYSQL_TYPE_DATE = 10, MYSQL_TYPE_TIME = 11, MYSQL_TYPE_DATETIME = 12, MYSQL_TYPE_YEAR = 13, MYSQL_TYPE_NEWDATE = 14,
    MYSQL_TYPE_VARCHAR = 15, MYSQL_TYPE_BIT = 16, MYSQL_TYPE_JSON = 245, MYSQL_TYPE_NEWDECIMAL = 246, MYSQL_TYPE_ENUM = 247,
    MYSQL_TYPE_SET = 248, MYSQL_TYPE_TINY_BLOB = 249, MYSQL_TYPE_MEDIUM_BLOB = 250, MYSQL_TYPE_LONG_BLOB = 251,
    MYSQL_TYPE_BLOB = 252, MYSQL_TYPE_VAR_STRING = 253, MYSQL_TYPE_STRING = 254, MYSQL_TYPE_GEOMETRY = 255,
    ftTimestamp = MYSQL_TYPE_TIMESTAMP, ftVarChar = MYSQL_TYPE_VARCHAR, ftEnum = MYSQL_TYPE_ENUM, ftSet = MYSQL_TYPE_SET,
    ftVarString = MYSQL_TYPE_VAR_STRING, ftString = MYSQL_TYPE_STRING,
  }

  /// <summary>Command bytes (COM_*) that open a command packet.</summary>
  public enum TServerCommand : byte
  {
    scQuit = 1, scInitDb = 2, scQuery = 3, scStatistics = 9, scProcessKill = 12, scPing = 14,
    scPrepare = 22, scExecute = 23, scCloseStmt = 25,
  }

  /// <summary>Option ids of the C client API's mysql_options.</summary>
  public enum TMySqlOption
  {
    MYSQL_OPT_CONNECT_TIMEOUT = 0, MYSQL_OPT_COMPRESS = 1, MYSQL_OPT_NAMED_PIPE = 2, MYSQL_OPT_PROTOCOL = 9,
    MYSQL_OPT_READ_TIMEOUT = 11, MYSQL_OPT_WRITE_TIMEOUT = 12,
  }

  /// <summary>Transport kinds of the C client API's MYSQL_OPT_PROTOCOL; SSL is this client's own TCP-with-TLS kind.</summary>
  public enum MYSQL_PROTOCOL_TYPE : byte
  {
    MYSQL_PROTOCOL_DEFAULT = 0, MYSQL_PROTOCOL_TCP = 1, MYSQL_PROTOCOL_SOCKET = 2, MYSQL_PROTOCOL_PIPE = 3,
    MYSQL_PROTOCOL_MEMORY = 4, MYSQL_PROTOCOL_SSL = 5,
  }

  /// <summary>Which native client struct layout the loaded library uses (cvDirect: the managed protocol client).</summary>
  public enum TClientStructVer { cvDirect, cv3, cv4, cv410, cv411 }

  /// <summary>What the session is doing with the connection: idle, or reading a result.</summary>
  public enum TMySqlStatus { msReady, msGetResult, msUseResult }

  public enum TPrepStmtState { psUnknown, psPrepare }

  /// <summary>The transaction isolation levels of the MySQL server.</summary>
  public enum TMyIsolationLevel { ilReadCommitted, ilReadUnCommitted, ilRepeatableRead, ilIsolated }

  /// <summary>Told the SQL text each time a command executes (the SQL monitor hooks in here).</summary>
  public delegate void TExecuteProc(string SQL);

  public enum TMyProtocol { mpDefault, mpTCP, mpPipe, mpSSL }

  /// <summary>A column definition as the session reads it from a result set's column packets.</summary>
  public class TMySqlFieldInfo
  {
    public string Catalog, Db, Table, OrgTable, Name, OrgName;
    public int CharsetNr, Length, Flags, Scale;
    public TMySqlFieldType _Type;
  }

  /// <summary>One column description handed to the data layer, whatever the client (native or direct).</summary>
  public struct TMYSQL_FIELD
  {
    public string Name, OrgName, Table, OrgTable;
    public uint Flags, LengthInBytes, Decimals;
    public TMySqlFieldType _type;
  }

  /// <summary>The C client API's prepared-statement bind (MYSQL_BIND) in its layout before client 5.0.3.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct MYSQL_BIND
  {
    public IntPtr length, is_null, buffer;
    public TMySqlFieldType buffer_type;
    public uint buffer_length;
    public IntPtr inter_buffer;
    public uint offset, internal_length, param_number, pack_length;
    public byte is_unsigned, long_data_used, internal_is_null;
    public IntPtr store_param_func, fetch_result, skip_result;
  }

  /// <summary>MYSQL_BIND in its layout from client 5.0.3 on.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct MYSQL_BIND503
  {
    public IntPtr length, is_null, buffer, error, row_ptr, store_param_func, fetch_result, skip_result;
    public uint buffer_length, offset, length_value, param_number, pack_length;
    public TMySqlFieldType buffer_type;
    public byte error_value, is_unsigned, long_data_used, is_null_value;
    public IntPtr extension;
  }

  // The C client API's column description (MYSQL_FIELD) in the layouts of client 3.23, 4.0, 4.1.0 and 4.1.1 on.
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct TMYSQL_FIELD3
  {
    public string name, table, def;
    public TMySqlFieldType _type;
    public uint length, max_length, flags, decimals;
  }

  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct TMYSQL_FIELD4
  {
    public string name, table;
    public IntPtr org_table, db, def;
    public uint length, max_length, flags, decimals;
    public TMySqlFieldType _type;
  }

  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct TMYSQL_FIELD410
  {
    public string name, org_name, table, org_table;
    public IntPtr db, def;
    public uint length, max_length, flags, decimals;
    public TMySqlFieldType _type;
  }

  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct TMYSQL_FIELD411
  {
    public string name, org_name, table;
    public IntPtr org_table, db, catalog, def;
    public CULong length, max_length;
    public uint name_length, org_name_length, table_length, org_table_length, db_length,
      catalog_length, def_length, flags, decimals, charsetnr;
    public TMySqlFieldType _type;
  }

  /// <summary>C's unsigned long: pointer-sized where the client library runs (32-bit Windows, 64-bit Unix).</summary>
  public struct CULong
  {
    public UIntPtr Value;
    public static implicit operator uint(CULong v) => (uint)Math.Min((ulong)v.Value, uint.MaxValue);
  }

  /// <summary>Scramble state of the pre-4.1 password hash (the protocol's old authentication).</summary>
  public struct TrandStruct
  {
    public long seed1, seed2, maxValue;
    public double maxValueDbl;
  }

  /// <summary>The capability flags the client sends in its handshake response.</summary>
  public struct PROTO_DETAILS
  {
    public uint clientflag;
  }

  /// <summary>The value kind a bind carries; the binds name it, nothing reads it yet.</summary>
  public class TMySqlType { }

  /// <summary>A transport the application supplies (e.g. a tunnel) in place of the client's own socket.</summary>
  public abstract class TMyIOHandler : Borland.Vcl.TComponent
  {
    protected TMyIOHandler(System.ComponentModel.Component Owner) : base(Owner) { }
    public abstract object Connect(string hostname, int port, string SSL_key, string SSL_cert, string SSL_ca);
    public abstract void Disconnect(object Handle);
    public abstract int Read(object Handle, ref byte[] buffer, int offset, int count);
    public abstract int Write(object Handle, byte[] buffer, int offset, int count);
    public abstract int GetTimeout(object Handle);
    public abstract void SetTimeout(object Handle, int Value);
    public virtual bool GetIsSecure(object Handle) { return false; }
    public virtual void SetIsSecure(object Handle, bool Value) { }
    protected internal virtual void RegisterClient(object Client) { }
    protected internal virtual void UnRegisterClient(object Client) { }
    public static string ClassName(TMyIOHandler Self) { return Self.GetType().Name; }
  }
}
