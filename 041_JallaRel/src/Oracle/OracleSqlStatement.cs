using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Represents an Oracle sql statement.
    /// </summary>
    public class OracleSqlStatement : SqlStatement
    {
        /// <summary>
        /// This is Unknown unless the statement type is SqlPlusStatement, because only then does
        /// the script pick a command kind.
        /// </summary>
        private readonly SqlPlusStatementType sqlPlusStatementType;

        internal OracleSqlStatement(OracleScript script, int offset, int length, int lineNumber,
            int linePosition, string statementText, SqlStatementType statementType,
            SqlPlusStatementType sqlPlusStatementType)
            : base(script, offset, length, lineNumber, linePosition, statementText, statementType)
        {
            // The constructor is internal, so only OracleScript creates these statements.
            this.sqlPlusStatementType = sqlPlusStatementType;
        }

        /// <summary>
        /// Gets the <see cref="JallaRel.Oracle.SqlPlusStatementType"/> of the SQL statement.
        /// </summary>
        public SqlPlusStatementType SqlPlusStatementType
        {
            get
            {
                return sqlPlusStatementType;
            }
        }

        /// <summary>
        /// Executes the sql statement.
        /// </summary>
        /// <returns>An <see cref="OracleDataReader"/> if the statement returns data that can be viewed. Otherwise returns <b>null</b>.</returns>
        public new OracleDataReader Execute()
        {
            // Null when the statement returns no reader.
            return (OracleDataReader)base.Execute();
        }
    }
}
