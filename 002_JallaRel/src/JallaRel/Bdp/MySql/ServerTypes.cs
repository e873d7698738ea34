/*
 * Holds a static table of MySQL column type names as strings; the array reference is readonly, but
 * its elements can still be reassigned by code in this assembly.
 */
namespace JallaRel.Bdp.MySql
{
	internal class ServerTypes
	{
		public static readonly string[] ColumnTypeNames = new string[]
		{
			"TYNYINT",
			"CHAR",
			"SMALLINT",
			"MEDIUMINT",
			"INTEGER",
			"BIGINT",
			"FLOAT",
			"DOUBLE",
			"DECIMAL",
			"DATE",
			"DATETIME",
			"TIMESTAMP",
			"TIME",
			"YEAR",
			"CHAR",
			"VARCHAR",
			"TINYBLOB",
			"BLOB",
			"MEDIUMBLOB",
			"LONGBLOB",
			"TINYTEXT",
			"TEXT",
			"MEDIUMTEXT",
			"LONGTEXT",
			"ENUM",
			"SET"
		};
	}
}
