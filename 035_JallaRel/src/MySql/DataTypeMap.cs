/*
 * Builds a static lookup from type names to MySqlType values, each stored as an int. The static
 * constructor fills the table once, before the class is first used, so lookups need no setup call.
 */
using System;
using System.Collections;
using JallaRel.Common;

namespace JallaRel.MySql
{
	internal class DataTypeMap
	{
    /// <summary>
    /// A hash that maps type names to MySqlType values. If a type name is not
    /// present in this hash, it's maybe a valid type, but not supported by the
    /// driver.
    /// </summary>
    public static Hashtable TypeMap = Utils.CreateHashtable(true);

    /// <summary>
    /// The field initializer runs before this body, so TypeMap already exists when AddType is
    /// called. Listing a name twice would make Hashtable.Add throw and fail type initialization.
    /// </summary>
    static DataTypeMap()
    {
      AddType("BIGINT", MySqlType.BigInt);
      AddType("BLOB", MySqlType.Blob);
      AddType("CHAR", MySqlType.Char);
      AddType("BINARY", MySqlType.Binary);
      AddType("DATE", MySqlType.Date);
      AddType("DATETIME", MySqlType.DateTime);
      AddType("DECIMAL", MySqlType.Decimal);
      // Several names share one value: DEC and DECIMAL both give Decimal, so the map cannot be
      // reversed to recover a unique name.
      AddType("DEC", MySqlType.Decimal);
      AddType("DOUBLE", MySqlType.Double);
      AddType("DOUBLE PRECISION", MySqlType.Double);
      AddType("FLOAT", MySqlType.Float);
      AddType("INT", MySqlType.Int);
      AddType("INTEGER", MySqlType.Int);
      AddType("SMALLINT", MySqlType.SmallInt);
      AddType("TEXT", MySqlType.Text);
      AddType("TIME", MySqlType.Time);
      AddType("TIMESTAMP", MySqlType.TimeStamp);
      AddType("TINYINT", MySqlType.TinyInt);
      AddType("VARCHAR", MySqlType.VarChar);
      AddType("NVARCHAR", MySqlType.VarChar);
      AddType("VARBINARY", MySqlType.VarBinary);
      AddType("YEAR", MySqlType.Year);
      AddType("LONGBLOB", MySqlType.Blob);
      AddType("LONGTEXT", MySqlType.Text);
      AddType("MEDIUMBLOB", MySqlType.Blob);
      AddType("MEDIUMINT", MySqlType.Int);
      AddType("MEDIUMTEXT", MySqlType.Text);
      // ENUM and SET are both stored as Text.
      AddType("ENUM", MySqlType.Text);
      AddType("SET", MySqlType.Text);
      AddType("TINYBLOB", MySqlType.Blob);
      AddType("TINYTEXT", MySqlType.Text);
      AddType("BIT", MySqlType.Bit);
      AddType("BOOL", MySqlType.TinyInt);
      AddType("BOOLEAN", MySqlType.TinyInt);
    }

    private static void AddType(string typeName, MySqlType type)
    {
      // The value is stored as an int rather than a MySqlType, so readers must cast it back.
      TypeMap.Add(typeName, (int)type);
    }
	}
}
