namespace JallaRel.DbTools
{
	/// <summary>These methods are implemented by member in IDbDataAdapterWrapper type.</summary>
	public interface IDbDataAdapterWrapper : System.Data.IDbDataAdapter
	{
		/// <summary>
		/// Fills srcTable in dataSet from a reader the caller supplies.
		/// </summary>
		void Fill(System.Data.DataSet dataSet, string srcTable, System.Data.IDataReader reader);
	}
}
