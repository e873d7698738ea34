using System.Data;
using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// Exposes the MySQL data table through IDbDataTableWrapper, as the connection support's CreateDataTable
	/// gives it.
	/// </summary>
	internal class MySqlDataTableWrapper : MySqlDataTable, IDbDataTableWrapper
	{
		private bool queryRecordCount;

		public bool IsFetchFinished
		{
			get { return true; }
		}

		public bool QueryRecordCount
		{
			get { return queryRecordCount; }
			set { queryRecordCount = value; }
		}

		public int RecordCount
		{
			get { return Rows.Count; }
		}

		IDbCommandWrapper IDbDataTableWrapper.SelectCommand
		{
			get { return SelectCommand as IDbCommandWrapper; }
			set { SelectCommand = (MySqlCommand)value; }
		}

		public int FillPage(int startRecord, int maxRecords)
		{
			return Adapter.Fill(startRecord, maxRecords, this);
		}

		public void Prepare()
		{
			SelectCommand.Prepare();
		}

		public void Open(IDataReader reader)
		{
			Load(reader);
		}
	}
}
