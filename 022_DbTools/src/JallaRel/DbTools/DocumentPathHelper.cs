namespace JallaRel.DbTools
{
	/// <summary>
	/// Tells database-object monikers, "type:fullname(connection)", from file paths. The same form
	/// as the documents' own helpers (DocumentUtils of the provider packages), which this part
	/// does not reference.
	/// </summary>
	internal static class DocumentPathHelper
	{
		public static string GetDbObjectMoniker(IDbObject dbObject)
		{
			if (dbObject == null)
				return string.Empty;
			return string.Format("{0}:{1}({2})", dbObject.ObjectType, dbObject.FullName,
				dbObject.ConnectionSupport.DataConnection.Name);
		}

		/// <summary>Object monikers end in ")"; anything else, null included, is a file path.</summary>
		public static bool IsDbMoniker(string moniker)
		{
			return moniker != null && moniker.EndsWith(")");
		}
	}
}
