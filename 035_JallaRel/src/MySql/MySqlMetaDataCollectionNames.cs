/*
 * Gathers the names of metadata collections as string constants, each equal to its own identifier,
 * so callers can name a collection without typing literals; the class only groups these constants.
 */
using System.Data.Common;

namespace JallaRel.MySql
{
	public class MySqlMetaDataCollectionNames
	{
		public const string Users = "Users";
		public const string Tables = "Tables";
		public const string Columns = "Columns";
		public const string Indexes = "Indexes";
		public const string UDFs = "UDFs";
		public const string Views = "Views";
		public const string PrimaryKeys = "PrimaryKeys";
		public const string UniqueKeys = "UniqueKeys";
		public const string UserPrivileges = "UserPrivileges";
		public const string Arguments = "Arguments";
		public const string IndexColumns = "IndexColumns";
		public const string ForeignKeys = "ForeignKeys";
		public const string ForeignKeyColumns = "ForeignKeyColumns";
		public const string Databases = "Databases";
		public const string ViewColumns = "ViewColumns";
		public const string Functions = "Functions";
		public const string Procedures = "Procedures";
		public const string Triggers = "Triggers";

		/// <summary>
		/// The private constructor means no instance can be created; the constants are reached
		/// through the type name alone.
		/// </summary>
		private MySqlMetaDataCollectionNames()
		{
		}
	}
}
