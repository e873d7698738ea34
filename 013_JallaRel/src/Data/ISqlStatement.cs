/*
 * One statement of a script, giving its text, its location in the script, its detected type, and
 * an Execute that returns a reader.
 */
using JallaRel.Common;
using System.Data;

namespace JallaRel.Data
{
    public interface ISqlStatement
    {
        IDataReader Execute();
        string Text { get; }
        int Offset { get; }
        int Length { get; }
        int LineNumber { get; }
        int LinePosition { get; }
        SqlStatementType StatementType { get; }
    }
}
