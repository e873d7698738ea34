/*
 * Builds one static table, filled once by the static constructor, that maps upper-case type-name
 * strings to MySqlType values stored as boxed ints. Several spellings share one value: DEC and
 * DECIMAL both give Decimal, BINARY gives Char, VARBINARY gives VarChar, and ENUM and SET both
 * give Text. Lookups must use the exact keys, because a Hashtable built with no comparer matches
 * string keys case-sensitively.
 */
using System;
using System.Data.Common;
using System.Collections;
using JallaRel.MySql;

internal class MySqlTypeMap
{
    public static Hashtable TypeMap;

    static MySqlTypeMap() 
    {
        TypeMap = new Hashtable();
        _addType("BIGINT", MySqlType.BigInt);
        _addType("BLOB", MySqlType.Blob);
        _addType("CHAR", MySqlType.Char);
        _addType("BINARY", MySqlType.Char);
        _addType("DATE", MySqlType.Date);
        _addType("DATETIME", MySqlType.DateTime);
        _addType("DECIMAL", MySqlType.Decimal);
        _addType("DEC", MySqlType.Decimal);
        _addType("DOUBLE", MySqlType.Double);
        _addType("DOUBLE PRECISION", MySqlType.Double);
        _addType("FLOAT", MySqlType.Float);
        _addType("INT", MySqlType.Int);
        _addType("INTEGER", MySqlType.Int);
        _addType("SMALLINT", MySqlType.SmallInt);
        _addType("TEXT", MySqlType.Text);
        _addType("TIME", MySqlType.Time);
        _addType("TIMESTAMP", MySqlType.TimeStamp);
        _addType("TINYINT", MySqlType.TinyInt);
        _addType("VARCHAR", MySqlType.VarChar);
        _addType("VARBINARY", MySqlType.VarChar);
        _addType("YEAR", MySqlType.Year);
        _addType("LONGBLOB", MySqlType.Blob);
        _addType("LONGTEXT", MySqlType.Text);
        _addType("MEDIUMBLOB", MySqlType.Blob);
        _addType("MEDIUMINT", MySqlType.Int);
        _addType("MEDIUMTEXT", MySqlType.Text);
        _addType("ENUM", MySqlType.Text);
        _addType("SET", MySqlType.Text);
        _addType("TINYBLOB", MySqlType.Blob);
        _addType("TINYTEXT", MySqlType.Text);
        _addType("BIT", MySqlType.Bit);
        _addType("BOOL", MySqlType.TinyInt);
        _addType("BOOLEAN", MySqlType.TinyInt);
    }

    private static void _addType(string typename, MySqlType mysqlType) 
    {
        // Hashtable.Add throws on a key it already holds, so each name can be registered only
        // once; the enum is stored as an int, so readers must cast it back.
        TypeMap.Add(typename, (int)mysqlType);
    }
}
