// The MyClasses unit's name, type and fetch-block helpers that the record set (TMySQLRecordset) and the table
// component call and no file declares; written from their callers.
using System;
using Borland.Delphi;
using JallaRel.Dac;
using static JallaRel.Dac.Units.MemData;

namespace JallaRel.MyDac.Units
{
  public sealed partial class MyClasses
  {
    /// <summary>The date a zero date ('0000-00-00') reads as when it is not read as null.</summary>
    public static readonly TDateTime ZeroDate = new TDateTime(-693593);
    /// <summary>Computed VAR_STRING columns of 65535 bytes read as memo (or blob) when set.</summary>
    public static bool __Strings65535ToMemo;
    /// <summary>Bytes a date, time or datetime takes in the fetch block (the client's MYSQL_TIME).</summary>
    const int MySqlTimeSize = 40;
    /// <summary>Bytes a number read as text (float, BCD) takes in the fetch block.</summary>
    const int NumberTextSize = 68;

    /// <summary>A name in backticks where it needs them (or always, with QuoteNames).</summary>
    public static string BracketIfNeed(string Value, bool QuoteNames) => TMyTableInfo.bx.lb.NormalizeName(Value, QuoteNames);

    /// <summary>Strips the quotes (backticks or double quotes) from each part of a db.table name.</summary>
    public static string UnbracketIfPossible(string Value)
    {
      UnbracketIfPossible(Value, out string Table, out string Name);
      return Table == "" ? Name : Table + "." + Name;
    }

    /// <summary>Splits db.table into its unquoted database (empty when none) and table name.</summary>
    public static void UnbracketIfPossible(string Value, out string Table, out string Name)
    {
      Value = Value ?? "";
      int Dot = -1;
      char Quote = '\0';
      for (int i = 0; i < Value.Length; i++)
      {
        char c = Value[i];
        if (Quote != '\0') { if (c == Quote) Quote = '\0'; }
        else if (c == '`' || c == '"') Quote = c;
        else if (c == '.') Dot = i;
      }
      Table = Dot < 0 ? "" : Unquote(Value.Substring(0, Dot));
      Name = Unquote(Dot < 0 ? Value : Value.Substring(Dot + 1));
    }

    static string Unquote(string Value)
    {
      Value = Value.Trim();
      if (Value.Length > 1 && (Value[0] == '`' || Value[0] == '"') && Value[Value.Length - 1] == Value[0])
        Value = Value.Substring(1, Value.Length - 2).Replace(new string(Value[0], 2), new string(Value[0], 1));
      return Value;
    }

    /// <summary>The name a table is kept under: the table alone in the current database, else db.table.</summary>
    public static string GenerateTableName(string Database, string Table, string CurrentDatabase) =>
      string.IsNullOrEmpty(Database) || string.Equals(Database, CurrentDatabase, StringComparison.OrdinalIgnoreCase) ? Table : Database + "." + Table;

    /// <summary>Each part of a db.table name quoted with backticks (a backtick inside doubled).</summary>
    public static string EscapeAndQuoteTilde(string Value)
    {
      UnbracketIfPossible(Value, out string Table, out string Name);
      string Quote(string s) => "`" + s.Replace("`", "``") + "`";
      return Table == "" ? Quote(Name) : Quote(Table) + "." + Quote(Name);
    }

    /// <summary>The internal data type of a server column type; Fixed for CHAR columns. False for an unknown type.</summary>
    public static bool ConvertMySQLTypeToInternalFormat(TMySqlFieldType FieldType, int LengthInBytes, bool IsBinary, bool IsUnsigned,
      bool EnableBoolean, bool UseUnicode, TDANumericType NumericType, ref ushort InternalType, ref bool Fixed)
    {
      ushort Text = UseUnicode ? dtWideString : dtString, Memo = UseUnicode ? dtWideMemo : dtMemo;
      switch (FieldType)
      {
        case TMySqlFieldType.MYSQL_TYPE_TINY: InternalType = EnableBoolean && LengthInBytes == 1 ? dtBoolean : IsUnsigned ? dtInt16 : dtInt8; break;
        case TMySqlFieldType.MYSQL_TYPE_SHORT: InternalType = IsUnsigned ? dtUInt16 : dtInt16; break;
        case TMySqlFieldType.MYSQL_TYPE_YEAR: InternalType = dtInt16; break;
        case TMySqlFieldType.MYSQL_TYPE_LONG:
        case TMySqlFieldType.MYSQL_TYPE_INT24: InternalType = IsUnsigned ? dtUInt32 : dtInt32; break;
        case TMySqlFieldType.MYSQL_TYPE_LONGLONG:
        case TMySqlFieldType.MYSQL_TYPE_BIT: InternalType = dtInt64; break;
        case TMySqlFieldType.MYSQL_TYPE_FLOAT:
        case TMySqlFieldType.MYSQL_TYPE_DOUBLE: InternalType = dtFloat; break;
        case TMySqlFieldType.MYSQL_TYPE_DECIMAL:
        case TMySqlFieldType.MYSQL_TYPE_NEWDECIMAL:
          InternalType = NumericType == TDANumericType.ntBCD ? dtBCD : NumericType == TDANumericType.ntFmtBCD ? dtFMTBCD : dtFloat; break;
        case TMySqlFieldType.MYSQL_TYPE_DATE:
        case TMySqlFieldType.MYSQL_TYPE_NEWDATE: InternalType = dtDate; break;
        case TMySqlFieldType.MYSQL_TYPE_TIME: InternalType = dtTime; break;
        case TMySqlFieldType.MYSQL_TYPE_DATETIME:
        case TMySqlFieldType.MYSQL_TYPE_TIMESTAMP: InternalType = dtDateTime; break;
        case TMySqlFieldType.MYSQL_TYPE_STRING:
          Fixed = true;
          InternalType = IsBinary ? dtBytes : Text; break;
        case TMySqlFieldType.MYSQL_TYPE_VARCHAR:
        case TMySqlFieldType.MYSQL_TYPE_VAR_STRING:
        case TMySqlFieldType.MYSQL_TYPE_ENUM:
        case TMySqlFieldType.MYSQL_TYPE_SET:
        case TMySqlFieldType.MYSQL_TYPE_NULL: InternalType = IsBinary && FieldType != TMySqlFieldType.MYSQL_TYPE_NULL ? dtVarBytes : Text; break;
        case TMySqlFieldType.MYSQL_TYPE_TINY_BLOB:
        case TMySqlFieldType.MYSQL_TYPE_BLOB:
        case TMySqlFieldType.MYSQL_TYPE_MEDIUM_BLOB:
        case TMySqlFieldType.MYSQL_TYPE_LONG_BLOB:
        case TMySqlFieldType.MYSQL_TYPE_JSON: InternalType = IsBinary ? dtBlob : Memo; break;
        case TMySqlFieldType.MYSQL_TYPE_GEOMETRY: InternalType = dtBlob; break;
        default: return false;
      }
      return true;
    }

    /// <summary>True for the types a prepared fetch reads into the fetch block (length, then the value) and converts after.</summary>
    public static bool IsNeedFetchBlock(ushort DataType)
    {
      switch (DataType)
      {
        case dtWideString: case dtExtString: case dtExtWideString: case dtBlob: case dtMemo: case dtWideMemo:
        case dtDate: case dtTime: case dtDateTime: case dtFloat: case dtBCD: case dtFMTBCD:
          return true;
        default:
          return false;
      }
    }

    /// <summary>Moves a fetch-block offset past a field's length prefix and value area.</summary>
    public static void IncFetchBlockOffset(ref int Offset, TFieldDesc Field)
    {
      int Size;
      switch (Field.DataType)
      {
        case dtDate: case dtTime: case dtDateTime: Size = MySqlTimeSize; break;
        case dtFloat: case dtBCD: case dtFMTBCD: Size = NumberTextSize; break;
        case dtBlob: case dtMemo: case dtWideMemo: Size = 0; break;
        default: Size = Field.Size + 1; break;
      }
      Offset += 4 + Size;
    }

    /// <summary>True for a parameter whose value is sent in pieces (a blob or memo), not read back as a column.</summary>
    public static bool IsLargeDataTypeUsed(TParamDesc Param)
    {
      ushort DataType = Param.GetDataType();
      return DataType == dtBlob || DataType == dtMemo || DataType == dtWideMemo;
    }
  }
}
