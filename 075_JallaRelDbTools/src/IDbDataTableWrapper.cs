/*
 * Declares a table filled from its SelectCommand, whole or one page at a time, or opened over a
 * given reader.
 */
using System.Data;

namespace JallaRel.DbTools
{
	public interface IDbDataTableWrapper
	{
		bool IsFetchFinished { get; }
		bool QueryRecordCount { get; set; }
		int RecordCount { get; }
		IDbCommandWrapper SelectCommand { get; set; }
		string TableName { get; set; }
		PropertyCollection ExtendedProperties { get; }
		int Fill();
		int FillPage(int startRecord, int maxRecords);
		void Prepare();
		void Open(IDataReader reader);
	}
}
