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
		InternalOperation
	}
}
