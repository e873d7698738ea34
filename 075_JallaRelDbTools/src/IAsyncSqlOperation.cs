/*
 * Declares the settings a SQL script run carries on top of a status-bar asynchronous operation:
 * connection support, error provider, SQL text, paging, output mode and navigation, plus events
 * for shown data and each executing statement, and a named value store.
 */
namespace JallaRel.DbTools
{
	/// <summary>
	/// Creates an async operation for script execution
	/// </summary>
	public interface IAsyncSqlOperation : IAsyncUIOperation
	{
		IDataConnectionSupport ConnectionSupport
		{
			get;
			set;
		}

		IErrorProvider ErrorProvider
		{
			get;
			set;
		}

		bool IsFragmentaryExecute
		{
			get;
			set;
		}

		string Moniker
		{
			get;
			set;
		}

		bool NavigateToError
		{
			get;
			set;
		}

		int PageLength
		{
			get;
			set;
		}

		int PageOffset
		{
			get;
			set;
		}

		string Sql
		{
			get;
			set;
		}

		bool TextMode
		{
			get;
			set;
		}

		bool ActivateOutput
		{
			get;
			set;
		}

		event ShowDataEventHandler ShowData;
		event StatementExecuteEventHandler StatementExecuting;

		object GetValue(string valName);
		void SetValue(string valName, object value);
	}
}
