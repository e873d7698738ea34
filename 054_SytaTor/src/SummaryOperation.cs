/*
 * Runs a summary request as an async UI operation. DoWork borrows a connection for a command
 * created in the constructor, raises the subscribed handlers with that command and the summary
 * object, then returns the connection. Handlers run on the thread that runs DoWork, and the
 * connection is held only while they run.
 */
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.Data;

#region Event handling class

internal class SummaryOperation : AsyncUIOperation
{
	private ISummaryObject summaryObject;
    private IDbCommandExtension extensionCommand;
    private IDataConnectionSupport connSupport;

    private ContentsUpdatedHandler updateHandler;

    /// <summary>
    /// Subscribe and unsubscribe calls lock on the instance, so handler changes from different
    /// threads do not interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSummaryUpdated(ContentsUpdatedHandler handler)
    {
        updateHandler += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSummaryUpdated(ContentsUpdatedHandler handler)
    {
        updateHandler -= handler;
    }

	public SummaryOperation(ISummaryObject summaryObject, IDataConnectionSupport connSupport)
	{
        this.summaryObject = summaryObject;
	    this.connSupport = connSupport;
	    this.extensionCommand = (IDbCommandExtension)connSupport.CreateCommand(string.Empty);
	}
	
	protected override void DoWork()
	{			
		try
		{
            // The connection is locked before the handlers run. The finally block unlocks it and
            // detaches it from the command, even when a handler throws.
            extensionCommand.Connection = connSupport.LockIDbConnection();

            if (this.updateHandler != null)
                this.updateHandler(this, new SummaryEventArgs(this, summaryObject, extensionCommand));		        
		}
		finally
		{
			if (this.extensionCommand != null)
			{
                connSupport.UnlockIDbConnection(extensionCommand.Connection);
				extensionCommand.Connection = null;
			}				
		}
	}				
}

#endregion
