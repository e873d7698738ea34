/*
 * Lists, for each Oracle object type, the object privilege names that apply to it, as fixed string
 * arrays. Each array stands alone; type, function, procedure and package hold the same two names
 * but are separate arrays.
 */
namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Metadata on objects and system privileges on the specified object types
	/// </summary>
	class ObjectPrivilegeMetaData
	{
		/// <summary>
		/// Multi-word entries such as ON COMMIT REFRESH keep their spaces because that is how the
		/// privilege is written in a grant.
		/// </summary>
		public static readonly string[] TablePrivileges = new string[] {"ALTER", "DELETE", "FLASHBACK", "INDEX", "INSERT",
			"REFERENCES", "SELECT", "UPDATE", "ON COMMIT REFRESH", "QUERY REWRITE", "DEBUG"};

		public static readonly string[] ViewPrivileges = new string[] {"DELETE", "FLASHBACK", "INSERT", "SELECT", "UPDATE",
			"REFERENCES", "DEBUG", "UNDER"};
		
		public static readonly string[] TypePrivileges = new string[] {"EXECUTE", "DEBUG"};
		
		public static readonly string[] SequencePrivileges = new string[] {"ALTER", "SELECT"};
		
		public static readonly string[] SynonymPrivileges = new string[] {"ALTER", "DELETE", "INDEX", "INSERT", 
			"REFERENCES", "SELECT", "UPDATE"};
		
		public static readonly string[] SnapshotsPrivileges = new string[] {"SELECT", "FLASHBACK"};
		
		public static readonly string[] FunctionPrivileges = new string[] {"EXECUTE", "DEBUG"};
		
		public static readonly string[] ProcedurePrivileges = new string[] {"EXECUTE", "DEBUG"};

		public static readonly string[] PackagePrivileges = new string[] {"EXECUTE", "DEBUG"};
		
		public static readonly string[] QueuePrivileges = new string[] {"ENQUEUE", "DEQUEUE"};
		
		public static readonly string[] JavaClassPrivileges = new string[] {"EXECUTE"};
		
		public static readonly string[] JavaSourcePrivileges = new string[] {"EXECUTE"};
		
		/// <summary>
		/// Column-level lists are subsets of their object lists: table columns accept INSERT,
		/// REFERENCES and UPDATE, view columns only INSERT and UPDATE.
		/// </summary>
		public static readonly string[] ColumnTablePrivileges = new string[] {"INSERT", "REFERENCES", "UPDATE"};
		public static readonly string[] ColumnViewPrivileges = new string[] {"INSERT", "UPDATE"};
	}
}
