using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides basic ADO.NET-style implementation of a command object
	/// offering generic services to be used across the integrated
	/// environment.
	/// </summary>
	public interface IDbCommandWrapper : IDbCommand
	{
		bool FetchAll { get; set; }
		bool IsExecuting { get; }
		bool ParameterCheck { get; set; }
		void CreateParameters();
		/// <summary>
		/// Returns a reader limited to maxRecords rows starting at startRecord, for paged fetching.
		/// </summary>
		IDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords);
	}
}
