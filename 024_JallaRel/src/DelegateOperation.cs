/*
 * Runs a stored RefreshHandler as an AsyncOperation: Run keeps the handler and calls Start, and
 * DoWork invokes it unless it is null.
 */
using System.ComponentModel;
using JallaRel.DbTools.Utils;

internal class DelegateOperation : AsyncOperation
{
	private RefreshHandler refreshHandler;

	public DelegateOperation() : base((ISynchronizeInvoke)null)
	{
	}

	public void Run(RefreshHandler refreshHandler)
	{
		this.refreshHandler = refreshHandler;
		Start();
	}

	protected override void DoWork()
	{
		if (this.refreshHandler != null)
			this.refreshHandler.Invoke();
	}
}
