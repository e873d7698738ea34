using System.Resources;

// The message texts and names the Oracle model's files use under several class names (Strings, S,
// Glossary, Res, ExceptionResource; SchemaGroupNames, SchemaObjectPath, Oracle.DEFAULT_TBS), none
// of which stands in the tree. The texts come from OracleModelRes.resx.
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal static class S
	{
		private static readonly ResourceManager resources =
			new ResourceManager("JallaRel.DbTools.DbObjects.Oracle.OracleModelRes", typeof(S).Assembly);

		/// <summary>The text of key; the key itself where the resources lack it.</summary>
		public static string Get(string key)
		{
			return resources.GetString(key) ?? key;
		}
	}

	internal static class Strings
	{
		public static string NoObjectTypeOwnerChange { get { return S.Get("NoObjectTypeOwnerChange"); } }
		public static string NamesCanNotBeRetreived { get { return S.Get("NamesCanNotBeRetreived"); } }
		public static string NoSourcesFound { get { return S.Get("NoSourcesFound"); } }
	}

	internal static class Glossary
	{
		public static string ObjectBody { get { return S.Get("COMMON_PATH_BODY"); } }
	}

	internal static class ExceptionResource
	{
		public static string DbNotAvailableClusterIndex { get { return S.Get("DbNotAvailableClusterIndex"); } }
	}

	internal static class Res
	{
		public const string ColumnsCouldNotBeRead = "ColumnsCouldNotBeRead";

		public static string GetString(string key)
		{
			return S.Get(key);
		}
	}

	/// <summary>The schema information groups that indexes and tables answer (GetSchemaInfoGroups).</summary>
	internal static class SchemaGroupNames
	{
		public const string Column = "Column";
		public const string Partition = "Partition";
		public const string PartitionInfo = "PartitionInfo";
		public const string PartitionColumn = "PartitionColumn";
		public const string SubPartitionColumn = "SubPartitionColumn";
	}

	/// <summary>The separator of the parts of an object's path in the explorer (owner, group, name).</summary>
	internal static class SchemaObjectPath
	{
		public const char Separator = '\u0001';
	}

	internal static class Oracle
	{
		/// <summary>The tablespace clause value that leaves an index partition in its table's default tablespace.</summary>
		public const string DEFAULT_TBS = "DEFAULT";
	}
}
