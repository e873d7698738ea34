using System;
using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (the data grid and the data view): what they do with the rows' update errors.
	/// </summary>
	internal static class DataColumnViewHelper
	{
		/// <summary>
		/// The exception to show for a failed write of the grid's rows: a concurrency failure names the row that
		/// another user changed; other errors are passed on as they are.
		/// </summary>
		public static Exception WrapUpdateException(Exception exception)
		{
			DBConcurrencyException concurrency = exception as DBConcurrencyException;
			if (concurrency != null && concurrency.Row != null && concurrency.Row.HasErrors)
				return new DbToolsException(concurrency.Row.RowError, exception);
			return exception;
		}

		/// <summary>
		/// Drops the error marks that failed writes left on the rows of every table.
		/// </summary>
		public static void ClearErrors(DataSet dataSet)
		{
			if (dataSet == null)
				return;
			foreach (DataTable table in dataSet.Tables)
				foreach (DataRow row in table.GetErrors())
					row.ClearErrors();
		}
	}
}
