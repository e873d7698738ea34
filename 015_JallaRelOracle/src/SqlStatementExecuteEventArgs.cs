/*
 * Event data for an executed statement that adds the SQL*Plus statement type to the base arguments
 * and exposes the base reader as an OracleDataReader.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// Provides data for a statement execution event.
	/// </summary>
	public class SqlStatementExecuteEventArgs : DbStatementExecuteEventArgs
	{
		private readonly SqlPlusStatementType _sqlPlusStatementType;

		internal SqlStatementExecuteEventArgs(string sqlStatement, int statementId, int rowsAffected, int trueRowsAffected, int iterations, SqlStatementType statementType, SqlPlusStatementType sqlPlusStatementType )
			: base(sqlStatement, statementId, rowsAffected, trueRowsAffected, iterations, statementType) 
		{
			_sqlPlusStatementType = sqlPlusStatementType;
		}

		public OracleDataReader Reader
		{
			get
			{
				// The cast throws InvalidCastException if readerInternal holds a reader of another
				// type, and a null value comes back as null.
				return (OracleDataReader)readerInternal;
			}
			set
			{
				readerInternal = value;
			}
		}
	
		/// <summary>
		/// Gets the SQL*Plus statement type.
		/// </summary>
		public SqlPlusStatementType SqlPlusStatementType
		{
			get
			{
				return _sqlPlusStatementType;
			}
		}
	}
}
