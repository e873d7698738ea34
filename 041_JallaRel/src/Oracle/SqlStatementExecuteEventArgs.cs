/*
 * Execution event data that adds the SqlPlusStatementType to the base statement event arguments
 * and exposes the base reader field as an OracleDataReader.
 */
namespace JallaRel.Oracle
{
    public class SqlStatementExecuteEventArgs : JallaRel.Common.DbStatementExecuteEventArgs
    {
        private readonly SqlPlusStatementType m_SqlPlusStatementType;

        internal SqlStatementExecuteEventArgs(string sql, int rowsAffected, int startTime, int endTime, int elapsedTime, JallaRel.Common.SqlStatementType sqlStatementType, SqlPlusStatementType sqlPlusStatementType)
            : base (sql, rowsAffected, startTime, endTime, elapsedTime, sqlStatementType)
        {
            m_SqlPlusStatementType = sqlPlusStatementType;
        }

        public OracleDataReader Reader {
            // The getter casts m_reader, so a reader of another type stored through the base class
            // throws InvalidCastException; null passes through.
            get { return (OracleDataReader)m_reader; }
            set { m_reader = value; }
        }

        public SqlPlusStatementType SqlPlusStatementType {
            get { return m_SqlPlusStatementType; }
        }
    }
}
