/*
 * Event signature whose statement is typed object, so handlers must check its type.
 */
namespace JallaRel.DbTools
{
	public delegate void StatementExecuteEventHandler(object sender, object sqlStatement);
}
