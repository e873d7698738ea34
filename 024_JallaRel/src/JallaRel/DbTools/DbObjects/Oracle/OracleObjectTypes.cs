namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// The ObjectType names of the Oracle model (021) that the explorer nodes compare with (written from
	/// those callers): a cluster is an OracleTable whose ObjectType is "Cluster".
	/// </summary>
	internal static class OracleObjectTypes
	{
		public const string Cluster = "Cluster";
	}
}
