namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Where a logged SQL text comes from. Each kind is written to the SQL log only while its
	/// option ("SqlLog" + the kind's name) is on.
	/// </summary>
	public enum SqlType
	{
		SchemaObjectEditor,
		SqlDocument,
		InternalOperation,
		/// <summary>The MySQL model's catalog queries: logged as internal operations.</summary>
		MySql = InternalOperation,
		/// <summary>The object editors' scripts (016).</summary>
		Current = SchemaObjectEditor,
		/// <summary>The object editors' own queries, such as a view's columns (016).</summary>
		Statement = InternalOperation,
		// The SQL documents (023) log their SQL as SqlDocument.
		Sql = SqlDocument,
		// The completion's catalog queries (023).
		Browse = InternalOperation,
		// The explorer nodes (023) log their DDL like the object editors.
		Ddl = SchemaObjectEditor,
		// The schema dump's (023) row counts.
		Normal = InternalOperation,
		/// <summary>Not logged: the object documents' own runs (no "SqlLogNone" option exists).</summary>
		None
	}
}
