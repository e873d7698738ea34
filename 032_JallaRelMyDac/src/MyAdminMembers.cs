// Members of the admin components (MyLoader, MyDump, MyBackup, MyServerControl units): the sets, enums, event type,
// class references, unit classes and nested-procedure frames their code names but no file declares; written from their uses.
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
  [System.Flags] public enum TMyLoaderOptions { loNone = 0, loLock = 1, loDelayed = 2 }
  public enum TMyDuplicateKeys { dkNone, dkIgnore, dkReplace }
  [System.Flags] public enum TMyDumpObjects { doDatabase = 1, doStoredProcs = 2, doTables = 4, doData = 8, doUsers = 16,
    // The names the dump editor spells.
    mdoDatabase = doDatabase, mdoStoredProcs = doStoredProcs, mdoTables = doTables, mdoData = doData, mdoUsers = doUsers }
  [System.Flags] public enum TMyCheckTypes { ctQuick = 1, ctFast = 2, ctMedium = 4, ctExtended = 8, ctChanged = 16 }
  [System.Flags] public enum TMyRepairTypes { rtQuick = 1, rtExtended = 2, rtUseFrm = 4 }
  public enum TMyFlushType { foHosts, foDesKeyFile, foLogs, foPrivileges, foQueryCache, foTables, foStatus, foUserResources }
  /// <summary>A set of TMyFlushType: bit n stands for the flush type of ordinal n.</summary>
  [System.Flags] public enum TMyFlushTypes { }
  public enum TMyBackupMode { bmAll, bmText }
  public enum TMyBackupPriority { bpDefault, bpLowPriority, bpConcurrent }
  public enum TMyRestoreDuplicates { bdError, bdIgnore, bdReplace }
  /// <summary>Reports what the server said about a table a backup or restore statement handled.</summary>
  public delegate void TMyTableMsgEvent(object Sender, string TableName, string MsgText);

  public partial class TMyLoaderUtils
  {
    public class dg : __na21253d601aa31a4612b438b { public dg() { FInstanceTypeHandle = typeof(TMyLoaderUtils).TypeHandle; } }
  }

  public partial class TMyServerControlUtils
  {
    public class dl : __na21253d601aa31a4612b438b { public dl() { FInstanceTypeHandle = typeof(TMyServerControlUtils).TypeHandle; } }
    /// <summary>The class reference under the name the design utilities (034) spell.</summary>
    public class __nde3847c0f6ebf175154238a1 : dl { public static dl __nb235c1e93c71e7796b98d39c = new dl(); }
  }

  /// <summary>TMyBackup's state: its connection and internal query, the tables, the file options of a text backup.</summary>
  public partial class TMyBackup
  {
    protected internal TCustomMyConnection FConnection;
    protected internal TMyQuery FQuery;
    protected internal TStringList FTables;
    protected internal TMyBackupMode FMode;
    protected internal string FFields = "";
    protected internal string FPath = "";
    protected internal TMyBackupPriority FBackupPriority;
    protected internal bool FLocal;
    protected internal TMyRestoreDuplicates FDuplicates;
    protected internal int FIgnoreLines;
    protected internal string FFieldsTerminatedBy;
    protected internal string FEnclosedBy;
    protected internal string FEscapedBy;
    protected internal string FLinesTerminatedBy;
    protected internal TMyTableMsgEvent FOnTableMsg;
    protected internal bool FDesignCreate;
    protected internal bool Disposed_;

    public partial class MetaTMyBackup { public static MetaTMyBackup mb; }
  }

  public partial class TMyDump
  {
    /// <summary>DoTableAndData's nested procedure: appends a field's value to the row as an SQL literal, after a
    /// comma when the row already holds a value.</summary>
    private static void DoTableAndData_DataSetFieldToSB(TMyDump Self, ref BackupFrame Backup, ref RowFrame Row, Borland.Vcl.TField Field)
    {
      if (Row.CurrentRowSB.Length != Row.OldCurrentRowSBLen)
        Row.CurrentRowSB.Append(", ");
      JallaRel.MyDac.Units.MyClasses.AppendValueToSQL(Row.CurrentRowSB, JallaRel.Dac.Units.MemDS.GetDataType(Field.DataType), Field.Value,
        Field.IsNull, Self.Connection.Options.UseUnicode, Backup.ServerPrimaryVer);
    }
  }

  public partial class TMyParser
  {
    public class MetaTMyParser { public static bq Instance => bq.kw; }
  }

  /// <summary>InternalBackup's locals that its nested procedures share.</summary>
  internal struct BackupFrame
  {
    public string Query;
    public int ServerPrimaryVer;
    public int TableCount;
    public TMyQuery MyQuery;
  }

  internal struct UsersFrame { public TStringList UsersList; }

  internal struct TablesFrame { public TMyQuery MyQueryView; }

  internal struct TableFrame
  {
    public string TableName;
    public bool IsView;
    public string SQLSelect1;
    public string FieldName;
    public TKeyAndDataFields KeyAndDataFields;
  }

  internal struct RowFrame
  {
    public System.Text.StringBuilder CurrentRowSB;
    public int OldCurrentRowSBLen;
  }
}

namespace JallaRel.MyDac.Units
{
  /// <summary>Unit MyLoader.</summary>
  public sealed class MyLoader { }
  /// <summary>Unit MyDump.</summary>
  public sealed class MyDump { }
  /// <summary>Unit MyBackup.</summary>
  public sealed class MyBackup
  {
    /// <summary>Doubles the backslashes of a path, for a file name inside a quoted SQL literal.</summary>
    public static string DuplicateBackSlash(string Value) => (Value ?? "").Replace("\\", "\\\\");
  }
  /// <summary>Unit MyServerControl.</summary>
  public sealed class MyServerControl { }
  /// <summary>Unit MyScript.</summary>
  public sealed class MyScript { }
}
