// Stand-in for the Borland Data Provider (BDP) driver interfaces of Borland.Data.Common: the calls
// the BDP host makes on a driver's connection, command, cursor and metadata objects.
using System;
using System.Data;
using System.Text;
using Borland.Data.Schema;

namespace Borland.Data.Common
{
    /// <summary>A driver's connection, as the BDP host drives it (results are status codes, 0 = success).</summary>
    public interface ISQLConnection
    {
        int Connect(string szDatabase, string szUser, string szPasswd, string szHostName);
        int Disconnect();
        ISQLCommand CreateCommand();
        ISQLMetaData GetMetaData();
        int BeginTransaction(int ilTransID, int iIsoLevel);
        int Commit(int ilTransID);
        int Rollback(int ilTransID);
        int GetErrorMessage(ref StringBuilder ErrorMessage);
    }

    /// <summary>A driver's command: prepare the text, bind parameters, execute into a cursor.</summary>
    public interface ISQLCommand
    {
        int Prepare(string szCmdText, short bindNum);
        int SetParameter(short paramNumber, short bindNum, ParameterDirection paramType, BdpType type, BdpType InType, int iLength, int iPrecision, int iScale, object Value, bool IsNull);
        int Execute(out ISQLCursor isqlCursor, ref short colNum);
        int GetRowsAffected(ref int RowsAffected);
        int GetErrorMessage(ref StringBuilder ErrorMessage);
        int Release();
    }

    /// <summary>A driver's forward cursor over a result (Next returns 10 at the end).</summary>
    public interface ISQLCursor
    {
        int Next();
        short GetColumnCount();
        int GetColumnName(short nCol, ref string ColName);
        int GetLong(short nCol, ref int LongValue, ref int nIsNull);
        int GetString(short nCol, ref StringBuilder pStringValue, ref int nIsNull);
        int Release();
    }

    /// <summary>A driver's resolver, which writes DataSet changes back (no call of the host's here).</summary>
    public interface ISQLResolver
    {
    }

    /// <summary>Connection properties the host reads and writes.</summary>
    public enum ConnectionProps
    {
        ServerVersion,
        DatabaseName
    }

    /// <summary>Cursor properties the host reads and writes.</summary>
    public enum CursorProps
    {
        RowCount
    }

    /// <summary>The provider-neutral data types of BDP.</summary>
    public enum BdpType
    {
        Unknown = 0,
        String = 1,
        Int16 = 2,
        Int32 = 3,
        Int64 = 4,
        Float = 5,
        Double = 6,
        Decimal = 7,
        Date = 8,
        Time = 9,
        DateTime = 10,
        Boolean = 11,
        Blob = 12,
        Guid = 13,
        Byte = 14
    }
}

namespace Borland.Data.Schema
{
    /// <summary>A driver's schema reader (tables, columns, procedures, indices).</summary>
    public interface ISQLMetaData
    {
        DataTable GetTables(string database_, TableType table_type_);
        DataTable GetColumns(string database_, string table_, ColumnType column_type_);
    }

    /// <summary>A driver's DDL helper (no call of the host's here).</summary>
    public interface ISQLSchemaCreate
    {
    }

    /// <summary>A driver's extended metadata (no call of the host's here).</summary>
    public interface ISQLExtendedMetaData
    {
    }

    /// <summary>Metadata properties the host reads and writes.</summary>
    public enum MetaDataProps
    {
        QuoteChar
    }

    /// <summary>Kinds of schema objects.</summary>
    public enum ObjectType
    {
        Table,
        View,
        Procedure
    }

    /// <summary>Kinds of tables asked for.</summary>
    [Flags]
    public enum TableType
    {
        Table = 1,
        View = 2,
        SystemTable = 4
    }

    /// <summary>Kinds of procedures asked for.</summary>
    public enum ProcedureType
    {
        Procedure,
        Function
    }

    /// <summary>Kinds of indices asked for.</summary>
    public enum IndexType
    {
        NonUnique,
        Unique,
        PrimaryKey
    }

    /// <summary>Kinds of columns asked for.</summary>
    public enum ColumnType
    {
        Unknown
    }
}

namespace Borland.Data.Provider
{
    /// <summary>Marks the assembly's namespace for drivers that name it.</summary>
    internal static class ProviderNamespace
    {
    }
}

namespace Borland.Data
{
    /// <summary>Marks the assembly's namespace for drivers that name it.</summary>
    internal static class DataNamespace
    {
    }
}
