/*
 * Contract for a SQL script whose text comes from Open (stream, file name or TextReader) or from
 * ScriptText, whose parts are listed in Statements, and which runs whole through Execute or step
 * by step through ExecuteNext, handing back a reader via its out parameter. Error, Progress and
 * StatementExecute events report on the run.
 */
using System.Collections;
using System.Data;
using System.IO;

namespace JallaRel.Data
{
    public delegate void ScriptErrorEventHandler(object sender, ScriptErrorEventArgs e);
    public delegate void ScriptProgressEventHandler(object sender, ScriptProgressEventArgs e);
    public delegate void StatementExecuteEventHandler(object sender, JallaRel.Common.DbStatementExecuteEventArgs e);

    public interface IDbScript
    {
        void Execute();
        void Open(Stream stream);

        void Open(string fileName);

        void Open(TextReader reader);

        bool ExecuteNext(out IDataReader reader);
        void Reset();

        IDbConnectionExtension Connection { get; set; }
        string ScriptText { get; set; }
        IList Statements { get; }

        event ScriptErrorEventHandler Error;
        event ScriptProgressEventHandler Progress;
        event StatementExecuteEventHandler StatementExecute;
    }

    public enum SqlStatementStatus
    {
        Cancel,
        Continue,
        SkipStatement
    }
}
