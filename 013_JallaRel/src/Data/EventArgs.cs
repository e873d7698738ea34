using System;

namespace JallaRel.Data
{
    /// <summary>
    /// Data of the Error event of a connection: the exception raised while the connection was in use.
    /// </summary>
    public class DbConnectionErrorEventArgs : EventArgs
    {
        private readonly Exception exception;

        public DbConnectionErrorEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }

    /// <summary>
    /// Data of the Error event of a script: the failing statement text and its exception; a handler
    /// sets Ignore to go on with the next statement.
    /// </summary>
    public class ScriptErrorEventArgs : EventArgs
    {
        private readonly Exception exception;
        private readonly string text;
        public bool Ignore;
        // Where the failing statement starts in the script (0 when not known).
        public int LineNumber;
        public int LinePosition;

        public ScriptErrorEventArgs(Exception exception, string text)
        {
            this.exception = exception;
            this.text = text;
        }

        public Exception Exception
        {
            get { return exception; }
        }

        public string Text
        {
            get { return text; }
        }
    }

    /// <summary>
    /// Data of the Progress event of a script: the statement about to run, its type and position.
    /// </summary>
    public class ScriptProgressEventArgs : EventArgs
    {
        private readonly string text;
        private readonly JallaRel.Common.SqlStatementType statementType;
        private readonly int position;

        public ScriptProgressEventArgs(string text, JallaRel.Common.SqlStatementType statementType, int position)
        {
            this.text = text;
            this.statementType = statementType;
            this.position = position;
        }

        public string Text
        {
            get { return text; }
        }

        public JallaRel.Common.SqlStatementType StatementType
        {
            get { return statementType; }
        }

        public int Position
        {
            get { return position; }
        }
    }
}
