using System;

namespace JallaRel.Common
{
    /// <summary>
    /// Data of the StatementExecute event of a script: the statement just run, where it stands in the
    /// script, its type, and (in wh) the reader it opened, which provider subclasses expose typed.
    /// </summary>
    public class DbStatementExecuteEventArgs : EventArgs
    {
        private readonly string sql;
        private readonly int statementIndex;
        private readonly int statementCount;
        private readonly int statementPosition;
        private readonly int statementLength;
        private readonly SqlStatementType statementType;
        protected object wh;

        public DbStatementExecuteEventArgs(string sql, int statementIndex, int statementCount, int statementPosition, int statementLength, SqlStatementType statementType)
        {
            this.sql = sql;
            this.statementIndex = statementIndex;
            this.statementCount = statementCount;
            this.statementPosition = statementPosition;
            this.statementLength = statementLength;
            this.statementType = statementType;
        }

        public string Sql { get { return sql; } }
        public int StatementIndex { get { return statementIndex; } }
        public int StatementCount { get { return statementCount; } }
        public int StatementPosition { get { return statementPosition; } }
        public int StatementLength { get { return statementLength; } }
        public SqlStatementType StatementType { get { return statementType; } }
    }
}
