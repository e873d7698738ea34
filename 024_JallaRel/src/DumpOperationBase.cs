using System;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Data
{
/// <summary>
/// The base of the schema dumps (MySqlDump, OracleDump): writes a database's objects and rows to a
/// script file (Backup) and runs such a file (Restore), reporting progress and errors through its
/// Progress and Error events.
/// </summary>
internal abstract class Dump : IErrorProvider
{
	protected IOptionGroup options;
	protected Exception PendingException;
	protected bool IsAborted;
	protected IDataConnectionSupport connectionSupport;
	protected string database;
	protected SqlFormatter sqlFormatter;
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
	public DumpMode Mode
	{
		get { return fDumpMode; }
		set { fDumpMode = value; }
	}

	private bool fExportAll;
	/// <summary>
	/// Dump every object of the database instead of the ones the caller's filters name.
	/// </summary>
	public bool ExportAll
	{
		get { return fExportAll; }
		set { fExportAll = value; }
	}

	public string Database
	{
		get { return database; }
		set { database = value; }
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
		get { return options; }
		set { options = value; }
	}
	public virtual  IDataConnectionSupport ConnectionSupport
	{
		get { return connectionSupport; }
		set { connectionSupport = value; }
	}

	public virtual void Abort()
	{
		IsAborted = true;
		// Sets the flag before throwing so that later OnProgress and AddError calls also bail
		// out instead of reporting again.
		throw new OperationAbortedException();
	}

	public event DumpProgressEventHandler Progress;

	public event DumpErrorEventHandler Error;

    protected void OnProgress( string operation, string objectName, string title, string text, int currentRow, int totalRows )
    {
        OnProgress( operation, objectName, title, text, currentRow, totalRows, 0, 0 );
    }
	protected void OnProgress( string operation, string objectName, string title, string text, int currentRow, int totalRows, int percentDone, int percentTotal )
	{
		// Checked before the handler test, so an aborted run stops at the next progress report
		// even when nobody listens for progress.
		if ( IsAborted ) 
			throw new OperationAbortedException();
		if ( Progress == null )
			return;

        Progress( this, new DumpProgressEventArgs( operation, objectName, title, text, currentRow, totalRows, percentDone, percentTotal ) );
	}

    /// <summary>
    /// An OperationAbortedException is passed through as Abort without asking the user, since the
    /// abort was already chosen.
    /// </summary>
    protected DdlErrorDialogResult OnError(object sender, DumpErrorEventArgs e)
    {
        if (e.Exception is OperationAbortedException)
            return e.DialogResult = DdlErrorDialogResult.Abort;

        if( Error != null )
        {
            // A registered handler replaces the dialog entirely; it is expected to set
            // e.DialogResult, and whatever result it leaves is returned.
            Error( sender, e );
            return e.DialogResult;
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
	/// Maps the dialog buttons to results: Yes (0) gives Ignore, Yes to all (2) gives IgnoreAll, and
	/// No (1), No to all (3) or closing the dialog gives Abort.
	/// </summary>
	private DdlErrorDialogResult DefaultHandler(DumpErrorEventArgs e)
	{
		IMessageService ms = ServiceManager.Messages;
		string text = string.Format( "Error occured while {0} with message \r\n '{1}' \r\n Do you wish to ignore error and continue operation?", GetLocalizedOperation( e.Operation, e.ObjectName ), e.Exception.Message );
		string caption = ServiceManager.Messages.DefaultCaption;
		int result = ms.ShowCustomMessage( null, text, caption,
			new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.YesToAllButton, GlossaryRes.NoToAllButton },
			0, 1, MessageBoxIcon.Exclamation );
		
		switch (result)
		{
			case 0:
				e.DialogResult = DdlErrorDialogResult.Ignore;
				break;
			case 2:
				e.DialogResult = DdlErrorDialogResult.IgnoreAll;
				break;
			default:
				e.DialogResult = DdlErrorDialogResult.Abort;
				break;
		}
		return e.DialogResult;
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
		DumpErrorEventArgs e = new DumpErrorEventArgs( "Restore", null, PendingException, DdlErrorDialogResult.Ignore, line, column );
		OnError( this, e );
		PendingException = null;
		// Abort means the user refused to continue, so the restore is aborted here and this call
		// throws instead of returning an error.
		if ( e.DialogResult == DdlErrorDialogResult.Abort )
			Abort();
		return new global::JallaRel.DbTools.Error( this, category, description, moniker, line, column, character );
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
}
