/*
 * Parameterless notification: it passes no sender or data, so handlers must query state.
 */
namespace JallaRel.DbTools
{
	public delegate void RepositoryUpdatedHandler();
}
