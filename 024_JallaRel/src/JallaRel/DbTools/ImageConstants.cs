namespace JallaRel.DbTools
{
	/// <summary>
	/// The image ids the Oracle explorer nodes ask ServiceManager.ImageRepository for, under the names
	/// they give them. The ids are those of 026's image table (ImageConsts: hundreds pick the strip, the
	/// rest the picture). The strips hold no own pictures for the partitioned, index-organized and
	/// temporary table variants, nor for clusters, so those show the plain table, object table or
	/// clustered-column picture.
	/// </summary>
	internal class ImageConstants
	{
		public const int IndexIndex = 8;
		public const int PrimaryKeyIndex = 5;
		public const int ForeignKeyIndex = 6;
		public const int UniqueKeyIndex = 7;
		public const int TriggerIndex = 9;
		public const int CheckConstraintIndex = 15;
		public const int XmlTableIndex = 25;
		public const int OracleObjectTableIndex = 24;
		public const int OracleObjectTablePartitionedIndex = 24;
		public const int OracleObjectIndexOrganizedTableIndex = 24;
		public const int OracleObjectIndexOrganizedTablePartitionedIndex = 24;
		public const int OracleTablePartitionedIndex = 2;
		public const int OracleIndexOrganizedTableIndex = 2;
		public const int OracleIndexOrganizedTablePartitionedIndex = 2;
		public const int OracleTemporaryTableIndex = 2;
		public const int OracleClusterIndex = 27;
		public const int OracleMaterializedViewIndex = 28;
		public const int OraclePackageBodyIndex = 31;
		// An overlay (ids from 215 on are drawn over the node's picture): the invalid-object one.
		public const int WarningIndex = 215;
		public const int CompileIndex = 432;
		public const int CompileDebugIndex = 433;
		public const int GrantIndex = 1101;
	}
}

namespace JallaRel.DbTools
{
	// The same image ids under the enum names that some of the nodes use.
	internal enum DbServerIcons { Table = 2 }
	internal enum OracleServerIcons { TypeBody = 32 }
	internal enum DbServerOverlayIcons { Invalid = 215 }
	internal enum DbInstanceImage { Synonym = 17, Compile = 432, Privileges = 1101, errorOv = 215 }
}
