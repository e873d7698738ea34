/*
 * Holds the MySQL column type as its upper-case name and sorts it into families such as integer,
 * float, string, text, blob and date. Another part of it turns a provider type code into one of
 * these names. It also chooses which list of type names to offer from the server version number.
 * Instances are made only by the explicit cast from a string, which stores the text as given. Each
 * family test compares it against the upper-case constants, so lower-case names fall into no
 * family.
 */
using System;
using JallaRel.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
  public class MySqlColumnType : DbColumnType
  {
    public const string BigInt = "BIGINT";
    public const string Binary = "BINARY";
    public const string Bit = "BIT";
    public const string Blob = "BLOB";
    public const string Bool = "BOOLEAN";
    public const string Char = "CHAR";
    public const string Date = "DATE";
    public const string DateTime = "DATETIME";
    public const string Decimal = "DECIMAL";
    public const string Double = "DOUBLE";
    public const string Enum = "ENUM";
    public const string Float = "FLOAT";
    public const string Int = "INT";
    public const string LongBlob = "LONGBLOB";
    public const string LongText = "LONGTEXT";
    public const string MediumBlob = "MEDIUMBLOB";
    public const string MediumInt = "MEDIUMINT";
    public const string MediumText = "MEDIUMTEXT";
    public const string Set = "SET";
    public const string SmallInt = "SMALLINT";
    public const string Time = "TIME";
    public const string TimeStamp = "TIMESTAMP";
    public const string TinyBlob = "TINYBLOB";
    public const string TinyInt = "TINYINT";
    public const string TinyText = "TINYTEXT";
    public const string Text = "TEXT";
    public const string VarBinary = "VARBINARY";
    public const string Varchar = "VARCHAR";
    public const string Year = "YEAR";

    /// <summary>
    /// Type names for servers from 40100 up to below 40102: the oldest list plus BIT and BOOLEAN.
    /// </summary>
    private static string[] col40100Names = new string[]{"BIGINT", "BIT", "BLOB", 
      "BOOLEAN", "CHAR", "DATE", "DATETIME", "DECIMAL", "DOUBLE", "ENUM", "FLOAT", "INT", 
      "LONGBLOB", "LONGTEXT", "MEDIUMBLOB",
      "MEDIUMINT", "MEDIUMTEXT", "SET", "SMALLINT", "TEXT", "TIME", "TIMESTAMP", "TINYBLOB", 
      "TINYINT", "TINYTEXT", "VARCHAR", "YEAR"};

    /// <summary>
    /// Type names for servers at 40102 and above: the 40100 list plus BINARY and VARBINARY.
    /// </summary>
    private static string[] col40102Names = new string[]{"BIGINT", 
      "BINARY", "BIT", "BLOB", "BOOLEAN", 
      "CHAR", "DATE", "DATETIME", "DECIMAL", "DOUBLE", "ENUM", "FLOAT", "INT", 
      "LONGBLOB", "LONGTEXT", "MEDIUMBLOB",
      "MEDIUMINT", "MEDIUMTEXT", "SET", "SMALLINT", "TEXT", "TIME", "TIMESTAMP", "TINYBLOB", 
      "TINYINT", "TINYTEXT", "VARBINARY", "VARCHAR", "YEAR"};

    private static string[] col40002Names = new string[]{"BIGINT", "BLOB", "CHAR", "DATE", 
      "DATETIME",   
      "DECIMAL", "DOUBLE", "ENUM", "FLOAT", "INT", "LONGBLOB", "LONGTEXT", "MEDIUMBLOB", 
      "MEDIUMINT", "MEDIUMTEXT", "SET",   
      "SMALLINT", "TIME", "TIMESTAMP", "TINYBLOB", "TINYINT", "TINYTEXT", "TEXT", "VARCHAR", "YEAR"};

    /// <summary>
    /// Performs no validation: any string becomes the type name, and ParseType upper-cases it
    /// before casting.
    /// </summary>
    public static explicit operator MySqlColumnType(string columnType)
    {
      MySqlColumnType result = new MySqlColumnType();
      result.name = columnType;
      return result;
    }

    /// <summary>
    /// TEXT types count as blobs here too, so index key-prefix lengths are written for them.
    /// </summary>
    public override bool IsBlob
    {
      // TINYBLOB, BLOB, MEDIUMBLOB and LONGBLOB
      // TINYTEXT, TEXT, MEDIUMTEXT and LONGTEXT
      get
      {
        return (Name == Blob || Name == LongBlob || Name == LongText || Name == MediumBlob ||
          Name == MediumText || Name == Text || Name == TinyBlob || Name == TinyText);
      }
    }

    public bool IsEnumOrSet
    {
      get { return (Name == Enum || Name == Set); }
    }

    public override bool IsFloat
    {
      get { return (Name == Decimal || Name == Double || Name == Float); }
    }

    /// <summary>
    /// BIT counts as an integer, which lets GetTypeString add its precision and makes column DDL
    /// exclude it by name from UNSIGNED and ZEROFILL.
    /// </summary>
    public override bool IsInteger
    {
      get
      {
        return (Name == BigInt || Name == Int || Name == MediumInt ||
          Name == SmallInt || Name == TinyInt || Name == Bit);
      }
    }

    public override bool IsString
    {
      get { return (Name == Char || Name == Varchar); }
    }

    public bool IsText
    {
      get { return (Name == LongText || Name == MediumText || Name == TinyText || Name == Text); }
    }

    public bool IsTimeStamp
    {
      get { return (Name == TimeStamp); }
    }

    public bool IsDateOrTime
    {
      get { return (Name == Date || Name == Time || Name == DateTime); }
    }

    public bool IsBinary
    {
      get { return (Name == Binary || Name == VarBinary); }
    }

    /// <summary>
    /// Provider codes defined in MySqlType are mapped by GetDbType; other codes fall back to
    /// typeName. A defined code with no case in GetDbType yields the empty string rather than
    /// typeName.
    /// </summary>
    public static string GetTypeName(string typeName, int providerType)
    {
      if (System.Enum.IsDefined(typeof(MySqlType), providerType))
        return GetDbType((MySqlType)providerType);
      else
        return typeName;
    }

    private static string GetDbType(MySqlType providerType)
    {
      switch (providerType)
      {
        case MySqlType.BigInt: return BigInt;
        case MySqlType.Binary: return Binary;
        case MySqlType.Bit: return Bit;
        case MySqlType.Blob: return Blob;
        case MySqlType.Char: return Char;
        case MySqlType.Date: return Date;
        case MySqlType.DateTime: return DateTime;
        case MySqlType.Decimal: return Decimal;
        case MySqlType.Double: return Double;
        case MySqlType.Float: return Float;
        case MySqlType.Int: return Int;
        case MySqlType.SmallInt: return SmallInt;
        case MySqlType.Text: return Text;
        case MySqlType.Time: return Time;
        case MySqlType.TimeStamp: return TimeStamp;
        case MySqlType.TinyInt: return TinyInt;
        case MySqlType.VarBinary: return VarBinary;
        case MySqlType.VarChar: return Varchar;
        case MySqlType.Year: return Year;
        default: return string.Empty;
      }
    }

    /// <summary>
    /// Falls back to version 0, and so to the oldest list, when there is no column or connection to
    /// ask.
    /// </summary>
    public override string[] GetNames()
    {
      int serverVersionNumber = 0;
      if ((Column != null) && (Column.ConnectionSupport != null))
        serverVersionNumber = Column.ConnectionSupport.ServerVersionNumber;

      return GetNames(serverVersionNumber);
    }

    /// <summary>
    /// Returns the shared static array itself rather than a copy; for example, 40101 selects
    /// col40100Names and anything below 40100 selects col40002Names.
    /// </summary>
    public static string[] GetNames(int serverVersionNumber)
    {
      if (serverVersionNumber >= 40102)
        return col40102Names;
      else if (serverVersionNumber >= 40100)
        return col40100Names;
      else
        return col40002Names;
    }
  }
}
