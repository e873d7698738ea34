/*
 * Reports a new status text together with the IAsyncUIOperation it belongs to.
 */
namespace JallaRel.DbTools
{
	public delegate void StatusTextChangedDelegate(IAsyncUIOperation operation, string statusText);
}
