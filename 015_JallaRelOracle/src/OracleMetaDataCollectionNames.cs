/*
 * Holds metadata collection names as string constants, each equal to its own identifier. They are
 * grouped into general collections, users, tables and indexes, stored code and sequences,
 * packages, foreign keys, triggers, clusters and queues.
 */
namespace JallaRel.Oracle
{
	public class OracleMetaDataCollectionNames
	{
		/// <summary>
		/// The private constructor blocks instances, so the names can only be used as static
		/// constants such as OracleMetaDataCollectionNames.Tables.
		/// </summary>
		private OracleMetaDataCollectionNames() { }

		public const string MetaDataCollections = "MetaDataCollections";
		public const string Restrictions = "Restrictions";
		public const string ReservedWords = "ReservedWords";

		public const string Users = "Users";
		public const string Tables = "Tables";
		public const string Views = "Views";
		public const string Columns = "Columns";
		public const string Indexes = "Indexes";
		public const string IndexColumns = "IndexColumns";

		public const string Functions = "Functions";
		public const string Procedures = "Procedures";
		public const string Arguments = "Arguments";
		public const string Synonyms = "Synonyms";
		public const string Sequences = "Sequences";

		public const string Packages = "Packages";
		public const string PackageBodies = "PackageBodies";

		public const string ForeignKeys = "ForeignKeys";
		public const string ForeignKeyColumns = "ForeignKeyColumns";

		public const string Triggers = "Triggers";

		public const string Clusters = "Clusters";

		public const string QueuePublishers = "QueuePublishers";
		public const string Queues = "Queues";
		public const string QueueTables = "QueueTables";
		public const string QueueSubscribers = "QueueSubscribers";
	}

}
