/*
 * Declares the handler delegate for statement-execution events, which takes
 * SqlStatementExecuteEventArgs.
 */
namespace JallaRel.Oracle
{
    public delegate void SqlStatementExecuteEventHandler(object sender, SqlStatementExecuteEventArgs e);

}
