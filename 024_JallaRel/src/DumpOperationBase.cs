using System;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Wizards;

internal abstract class DumpOperationBase : IErrorProvider
{
	protected TextTransformer ScriptWriter;
	protected IOptionGroup OptionGroup;
	protected Exception PendingException;
	protected bool IsAborted;
	protected IDataConnectionSupport DataConnection;
	protected string CurrentOperation;
	
	public abstract void Backup( string fileName, ObjectFilterCollection objectsCollection );
	public abstract void Restore( string fileName );
	
	private bool fIsBusy;
	public bool GetIsBusy()
	{
		return fIsBusy;
	}
	public void SetIsBusy( bool value )
	{
		fIsBusy = value;
	}

	private DumpMode fDumpMode = DumpMode.All;
	public DumpMode GetMode()
	{
		return fDumpMode;
	}
	public void SetMode( DumpMode value )
	{
		fDumpMode = value;
	}

	public string GetCurrentOperation()
	{
		return CurrentOperation;
	}
	public void SetCurrentOperation( string value )
	{
		CurrentOperation = value;
	}
	public virtual IOptionGroup Options
	{
		get { return OptionGroup; }
		set { OptionGroup = value; }
	}
	public virtual  IDataConnectionSupport ConnectionSupport
	{
		get { return DataConnection; }
		set { DataConnection = value; }
	}

	public virtual void Abort()
	{
		IsAborted = true;
		// Sets the flag before throwing so that later RaiseProgress and AddError calls also bail
		// out instead of reporting again.
		throw new OperationAbortedException();
	}

	private DumpProgressEventHandler dumpProgress;

	public void AddProgressHandler( DumpProgressEventHandler handler )
	{
		dumpProgress += handler;
	}

	public void RemoveProgressHandler( DumpProgressEventHandler handler )
	{
		dumpProgress -= handler;
	}

	private ItemEventHandler errorHandler;

	public void AddErrorHandler( ItemEventHandler handler )
	{
		errorHandler += handler;
	}

	public void RemoveErrorHandler( ItemEventHandler handler )
	{
		errorHandler -= handler;
	}

    protected void RaiseProgress( string operation, string objectName, string title, string text, int currentRow, int totalRows )
    {
        RaiseProgress( operation, objectName, title, text, currentRow, totalRows, 0, 0 );
    }
	protected void RaiseProgress( string operation, string objectName, string title, string text, int currentRow, int totalRows, int percentDone, int percentTotal )
	{
		// Checked before the handler test, so an aborted run stops at the next progress report
		// even when nobody listens for progress.
		if ( IsAborted ) 
			throw new OperationAbortedException();
		if ( dumpProgress == null )
			return;

        dumpProgress( this, new DumpProgressEventArgs( operation, objectName, title, text, currentRow, totalRows, percentDone, percentTotal ) );
	}

    /// <summary>
    /// An OperationAbortedException is passed through as Running without asking the user, since the
    /// abort was already chosen.
    /// </summary>
    protected ExecutionState HandleOperationError(object sender, ObjectErrorEventArgs2 e)
    {
        if (e.Error is OperationAbortedException)
            return ExecutionState.Running;

        if( errorHandler != null )
        {
            // A registered handler replaces the dialog entirely; it is expected to set e.Level,
            // and whatever level it leaves is returned.
            errorHandler( sender, e );
            return e.Level;
        }
        else
            return DefaultHandler( e );
    }
	
	protected virtual string GetLocalizedOperation(string operation, string objectName)
	{
		switch (operation)
		{
			case "DataBackup":
				return String.Format( "backinng up data for table {0}", objectName );					
			case "Restore":
				return "running restore script";
			default:
				return operation;
		}
	}
	
	/// <summary>
	/// Hook for subclasses to shift script positions before they are reported; the default leaves
	/// them unchanged.
	/// </summary>
	protected virtual void CorrectErrorPos( ref int row, ref int col )
	{
	}
	
	/// <summary>
	/// Maps the dialog buttons to levels: Yes (0) gives Stopped, Yes to all (2) gives Paused, No to
	/// all (3) gives Idle, and No (1) or closing the dialog gives Running.
	/// </summary>
	private ExecutionState DefaultHandler(ObjectErrorEventArgs2 e)
	{
		IMessageService ms = ServiceManager.Messages;
		string text = string.Format( "Error occured while {0} with message \r\n '{1}' \r\n Do you wish to ignore error and continue operation?", GetLocalizedOperation( e.OwnerName, e.ObjectName ), e.Error.Message );
		string caption = ServiceManager.Messages.DefaultCaption;
		int result = ms.ShowCustomMessage( null, text, caption,
			new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.YesToAllButton, ResourceStrings2.NoToAllButton },
			0, 1, MessageBoxIcon.Exclamation );
		
		switch (result)
		{
			case 0:
				e.Level = ExecutionState.Stopped;
				break;
			case 2:
				e.Level = ExecutionState.Paused;
				break;
			case 3:
				e.Level = ExecutionState.Idle;
				break;
			default:
				e.Level = ExecutionState.Running;
				break;
		}
		return e.Level;
	}
	
	//
	// IErrorProvider implementation
	//

	public IError AddError( ErrorCategory category, string description, string moniker, int line, int column, int character )
	{
		// Once aborted, further script errors are dropped and null is returned.
		if ( IsAborted ) return null;
		// A pending exception set by the restore code is reported in preference to a new one built
		// from the description, and is cleared after one report.
		if ( PendingException == null )
			PendingException = new Exception( description );
		CorrectErrorPos( ref line, ref column );
		ObjectErrorEventArgs2 e = new ObjectErrorEventArgs2( "Restore", null, PendingException, ExecutionState.Stopped, line, column );
		HandleOperationError( this, e );
		PendingException = null;
		// Running means the user refused to continue, so the restore is aborted here and this call
		// throws instead of returning an error.
		if ( e.Level == ExecutionState.Running )
			Abort();
		return new global::JallaRel.DbTools.Utils.Error( this, category, description, moniker, line, column, character );
	}


	public void NavigateToError( IError error )
	{
		// do nothing, there is no visual representation of errors while restoring
	}

	public void OnRemoveError( IError error )
	{
		// do nothing, all errors are deleted at the end of run
	}

}
