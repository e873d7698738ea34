/*
 * Lists the names of the schema collections as public strings.
 */
namespace JallaRel.PostgreSql
{
	/// <summary>
	/// The collection name constants for the PostgreSQL provider's implementation of GetSchema.
	/// </summary>
    public class PgSqlMetaDataCollectionNames
	{
		/// <summary>
		/// Each value is the same text as its field name; for example, Tables holds "Tables".
		/// </summary>
		public static readonly string CompositeTypeAttributes = "CompositeTypeAttributes";
		/// <summary>
		/// These are static readonly fields, not const, so a caller compiled against them reads the
		/// value when it runs instead of keeping a copy in its own code.
		/// </summary>
		public static readonly string MetadataCollections = "MetadataCollections";
		public static readonly string ReservedWords = "ReservedWords";
		/// <summary>
		/// Users, UserPrivileges and Groups name collections about accounts and access rights, not
		/// about database objects.
		/// </summary>
		public static readonly string Users = "Users";
		public static readonly string UserPrivileges = "UserPrivileges";
		public static readonly string Groups = "Groups";
		public static readonly string DataSourceInformation = "DataSourceInformation";
		/// <summary>
		/// From Databases onward the names follow database objects: databases, schemas, tables and
		/// their columns, keys, views and indexes, then routines, sequences, triggers, types,
		/// operators, casts, domains, languages and rules.
		/// </summary>
		public static readonly string Databases = "Databases";
		public static readonly string Schemas = "Schemas";
		public static readonly string Tables = "Tables";
		public static readonly string Columns = "Columns";
		public static readonly string UniqueKeys = "UniqueKeys";
		public static readonly string PrimaryKeys = "PrimaryKeys";
		public static readonly string ForeignKeys = "ForeignKeys";
		public static readonly string ForeignKeyColumns = "ForeignKeyColumns";
		public static readonly string Views = "Views";
		public static readonly string Indexes = "Indexes";
		public static readonly string IndexColumns = "IndexColumns";
		public static readonly string Procedures = "Procedures";
		public static readonly string Functions = "Functions";
		public static readonly string AggregateFunctions = "AggregateFunctions";
		public static readonly string Arguments = "Arguments";
		public static readonly string Sequences = "Sequences";
		public static readonly string Triggers = "Triggers";
		public static readonly string DataTypes = "DataTypes";
		public static readonly string Types = "Types";
		public static readonly string NestedTables = "NestedTables";
		public static readonly string Operators = "Operators";
		public static readonly string OperatorClasses = "OperatorClasses";
		public static readonly string Conversions = "Conversions";
		public static readonly string Casts = "Casts";
		public static readonly string Domains = "Domains";
		public static readonly string Languages = "Languages";
		public static readonly string Rules = "Rules";
		/// <summary>
		/// Restrictions is listed last, after all the object collections.
		/// </summary>
		public static readonly string Restrictions = "Restrictions";

		/// <summary>
		/// The class keeps no instance state, so an instance adds nothing beyond the static fields.
		/// </summary>
		public PgSqlMetaDataCollectionNames()
		{
		}
	}
}
