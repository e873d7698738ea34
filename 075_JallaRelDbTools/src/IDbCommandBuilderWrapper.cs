using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines a command builder that generates data modification commands
	/// for a data adapter.
	/// </summary>
	public interface IDbCommandBuilderWrapper
	{
		/// <summary>
		/// The Get methods build their commands for this adapter.
		/// </summary>
		IDbDataAdapterWrapper DataAdapter { get; set; }

		IDbCommand GetInsertCommand();

		IDbCommand GetUpdateCommand();

		IDbCommand GetDeleteCommand();

		void RefreshSchema();
	}
}
