using System;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// Orders databases by name, for the explorer tree (ignoring case) and for the cached list of database names,
	/// which keeps the server's SHOW DATABASES order (case counts). Takes databases or their names.
	/// </summary>
	internal class MySqlDatabaseNameComparer : IObjectComparer
	{
		readonly bool ignoreCase;

		public MySqlDatabaseNameComparer() : this(true)
		{
		}

		public MySqlDatabaseNameComparer(bool ignoreCase)
		{
			this.ignoreCase = ignoreCase;
		}

		public bool CanCompare(Type objectType)
		{
			return typeof(MySqlDatabase).IsAssignableFrom(objectType);
		}

		public int Compare(object x, object y)
		{
			return string.Compare(NameOf(x), NameOf(y), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		static string NameOf(object value)
		{
			IDbObject dbObject = value as IDbObject;
			return dbObject != null ? dbObject.Name : (string)value;
		}
	}
}
