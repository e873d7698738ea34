namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The object type names the explorer nodes pass when they make a new object: a trigger's default name prefix and
	/// the constraint kinds OracleTable.CreateConstraint tells apart (written from those callers).
	/// </summary>
	internal static class DbObjectTypes
	{
		public const string Trigger = "Trigger";
		public const string CheckConstraint = "Check";
		public const string ForeignKey = "ForeignKey";
		public const string PrimaryKey = "Primary";
		public const string UniqueKey = "UniqueKey";
	}
}
