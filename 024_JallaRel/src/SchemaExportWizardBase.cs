/*
 * Implements a schema export wizard whose page sequence is built as the user moves forward.
 * GetNextPage saves the current page's state and validates it, may drop cached later pages, and
 * then either reuses a cached page or creates the next one from the chosen mode. The wizard object
 * is the shared state that pages read in LoadState and write in SaveState. Execute sets the dump's
 * options and mode from that state and runs the backup into the output file. It also turns dump
 * progress and errors into output window text, progress events and error dialogs.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
/// <summary>
/// Drives a page-by-page schema export wizard: builds pages lazily as the user moves forward,
/// validates the connection page, runs the dump and relays its progress and errors. The base of
/// the schema export wizards (MySqlSchemaExportWizard): the provider gives the dump, the options
/// page and the data hierarchy.
/// </summary>
internal abstract class SchemaExportWizard : IWizard
{
    public abstract DataHierarchy CreateDataHierarchy(IDataConnectionSupport connectionSupport, string databaseName);
    /// <summary>
    /// Gives the progress text for one dump event; ConnectionSupport_DumpProgress uses it as the
    /// base line and, for table data, appends the object name to it to detect repeats.
    /// </summary>
    protected abstract string GetOutput( DumpProgressEventArgs e );

    #region Private Variable Declarations
    
    /// <summary>
    /// Set through ChangeSequence when a page's choices alter the sequence; while it is set, the
    /// next navigation drops the cached pages after the current one and then clears it.
    /// </summary>
    private bool               pagesDirty;
    private string             errorMessage;
    private string             outputFileName;
    private bool               dataOnly;
    private bool               metadataOnly;
    private bool               inProgress;
    /// <summary>
    /// Set once the user picks Abort All in an error dialog; after that, dump errors no longer
    /// prompt.
    /// </summary>
    private bool               abortAll;
    /// <summary>
    /// Exposed as WaitAsyncOperation; while it is set, GetUISequenceState adds the Hold flag to
    /// every step.
    /// </summary>
    private bool               hold;
    private bool               canGoBack          = true;
    /// <summary>
    /// Also acts as the failure flag in ValidatePage: it turns false once the user accepts
    /// overwriting or the path validates, and from then on neither the question nor the path check
    /// runs again unless SetConfirmReplace sets it back.
    /// </summary>
    private bool               confirmReplace     = true;
    private bool               allowNext          = true;
    private bool               allowFinish        = true;
    private bool               allowPrevious      = true;

    /// <summary>
    /// ConnectionName, DatabaseName, ExportAll, SetDbObject and Execute all dereference this, so it
    /// has to be set before any of them runs.
    /// </summary>
    protected Dump dump;
    /// <summary>
    /// Created through Activator.CreateInstance, so the type needs a public parameterless
    /// constructor; GetNextPage and GetUISequenceState recognise that page by exact type match.
    /// </summary>
    protected Type optionsPageType;
    /// <summary>
    /// Passed to AskOverwriteAction as showButtonSkip, so it decides whether error dialogs offer
    /// Skip.
    /// </summary>
    protected bool allowRetry = true;
    protected bool separateOutput;
    protected string databaseName = string.Empty;
    protected Guid provider = Guid.Empty;
    /// <summary>
    /// When true, progress for events other than table data shows the formatted object name instead
    /// of the provider's text.
    /// </summary>
    protected bool useObjectNameText = true;

    private IOptionGroup options;
    private ObjectFilterCollection objectFilters;
    /// <summary>
    /// Holds the previous progress key, so an event repeating it is not written to the output
    /// window again.
    /// </summary>
    private string              lastOutput = string.Empty;
    
    #endregion

    /// <summary>
    /// Pages created so far, in visiting order; currentPageIndex points at the page on screen and
    /// starts at -1 before the first page.
    /// </summary>
    private ArrayList pages = new ArrayList(5);
    private int currentPageIndex = -1;

    protected string caption = ResourceStrings2.WizardCaption();

    public SchemaExportWizard()
    {
        this.objectFilters = new ObjectFilterCollection();
    }
    
    /// <summary>
    /// Each page is cast to UserControl, so every page added to the list must derive from it.
    /// </summary>
    public void Dispose()
    {
        foreach (IWizardPage page in pages)
            ((UserControl) page).Dispose();
        pages.Clear();
    }

    #region Public Properties

    public event WizardProgressEventHandler Progress;

    public bool GetCanGoBack()
    {
        return canGoBack;
    }

    public void SetCanGoBack(bool value)
    {
        canGoBack = value;
    }

    public string Caption
    {
        get { return caption; }
    }

    #endregion

    #region IWizard public implementation and Events

    public bool ChangeSequence
    {
        get { return pagesDirty; }
        set { pagesDirty = value; }
    }

    public bool GetConfirmReplace()
    {
        return confirmReplace;
    }

    public void SetConfirmReplace(bool value)
    {
        confirmReplace = value;
    }

    /// <summary>
    /// Switches the dump to the first connection with a matching name; an unknown name leaves the
    /// current connection in place.
    /// </summary>
    public string ConnectionName
    {
        get { return dump.ConnectionSupport.DataConnection.Name; }
        set
        {
            if ( value != dump.ConnectionSupport.DataConnection.Name )
            {
                foreach ( IDataConnection Connection in ServiceManager.Connections )
                    if (Connection.Name == value)
                    {
                        dump.ConnectionSupport = Connection.ConnectionSupport;
                        break;
                    }
            }
        }
    }

    public string DatabaseName
    {
        get { return databaseName; }
        set
        {
            dump.Database = value;
            databaseName = value;
        }
    }

    public bool DataOnly
    {
        get { return dataOnly; }
        set { dataOnly = value; }
    }

    public bool GetAllowPrevious()
    {
        return allowPrevious;
    }

    public void SetAllowPrevious(bool value)
    {
        allowPrevious = value;
    }

	private string name = String.Empty;

	public string Name
	{
		get { return name; }
	}

    public ObjectFilterCollection ObjectsCollection
    {
        get { return this.objectFilters; }
    }

    public bool StructureOnly
    {
        get { return metadataOnly; }
        set { metadataOnly = value; }
    }

    /// <summary>The object page builds its tree again on its next visit.</summary>
    public bool UpdateObjectTree
    {
        get { return allowNext; }
        set { allowNext = value; }
    }

    /// <summary>The data page builds its tree again on its next visit.</summary>
    public bool UpdateTableTree
    {
        get { return allowFinish; }
        set { allowFinish = value; }
    }

    public bool WaitAsyncOperation
    {
        get { return hold; }
        set { hold = value; }
    }

    /// <summary>
    /// Returns an empty string while the dump has no connection support.
    /// </summary>
    public string GetDatabase()
    {
        if (dump.ConnectionSupport != null)
            return dump.ConnectionSupport.Database;
        return string.Empty;
    }

    public Guid GetWizardId()
    {
        return provider;
    }

    public string GetOutputFileName()
    {
        return outputFileName;
    }

    public void SetOutputFileName(string value)
    {
        outputFileName = value;
    }

    public string ExportErrorMessage
    {
        get { return errorMessage; }
    }

    public bool NeedShowWizard
    {
        get { return true; }
    }

    /// <summary>
    /// Looks the group up by OptionGroupName once and caches it. A group set through SetOptionGroup
    /// takes precedence, and with no group name the result stays null unless one was set.
    /// </summary>
    public IOptionGroup GetOptionGroupInstance()
    {
        // A wizard whose dump takes its options from its own page (MySQL) names no group.
        if ( this.options == null && OptionGroupName != string.Empty )
            this.options = (OptionGroup) ServiceManager.Options.GetOptionGroup(OptionGroupName);

        return this.options;
    }

    public void SetOptionGroup(IOptionGroup value)
    {
        this.options = value;
    }

    /// <summary>
    /// Every object is dumped (the dump's own flag); ModePage routing below reads it back to jump
    /// straight to the options page.
    /// </summary>
    public bool ExportAll
    {
        get { return dump.ExportAll; }
        set { dump.ExportAll = value; }
    }

    public virtual string OptionGroupName
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// In the null branch the connection is assigned first, because the database name is then read
    /// from it; otherwise the object's name becomes the database name.
    /// </summary>
    public virtual void SetDbObject( DbObject dbObject )
    {
        if ( dbObject == null )
        {
            dump.ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            this.DatabaseName = dump.ConnectionSupport.Database;
            return;
        }

        this.DatabaseName = dbObject.Name;
        dump.ConnectionSupport = dbObject.ConnectionSupport;
    }

    /// <summary>
    /// Saves and validates the current page first; if validation fails, null is returned and the
    /// index is unchanged. The index then moves forward. At the end of the cached list a new page
    /// is chosen from the current page's type and the mode flags; otherwise the cached page is
    /// reused. Example: from ModePage with StructureOnly set, an ObjectPage is created, and after
    /// it the options page follows directly without a DataPage.
    /// </summary>
    public IWizardPage GetNextPage( IWizardPage currentPage )
    {
        if (currentPage != null)
        {
            currentPage.SaveState(this);
            if (!ValidatePage(currentPage))
                return null;

            // Remove pages beyond current
            RemovePagesBeyondCurrent(currentPage);
        }

        IWizardPage nextPage = null;

        // Example: with pages [Connection, Mode] and index 1, the increment gives 2 == Count, so a
        // new page is built. After going back to index 0, the next call gets 1 and reuses the
        // cached ModePage.
        if (++currentPageIndex == pages.Count)
        {
            if ( currentPage == null )
                nextPage = new ConnectionPage();
            else if ( currentPage is ConnectionPage )
                nextPage = new ModePage();
            else if ( currentPage is ModePage )
            {
                // ExportAll outranks the mode flags, and StructureOnly is tested before DataOnly;
                // with neither set, the object page comes first.
                if (ExportAll)
                    nextPage = (IWizardPage) Activator.CreateInstance(optionsPageType);
                else if (StructureOnly)
                    nextPage = new ObjectPage();
                else if (DataOnly)
                    nextPage = new DataPage();
                else
                    nextPage = new ObjectPage();
            }
            else if ( currentPage is ObjectPage )
            {
                if (!StructureOnly)
                    nextPage = new DataPage();
                else
                    nextPage = (IWizardPage) Activator.CreateInstance(optionsPageType);
            }
            else if ( currentPage is DataPage )
                nextPage = (IWizardPage) Activator.CreateInstance(optionsPageType);
            else if (currentPage.GetType() == optionsPageType)
                nextPage = new BackupProgressPage();
            else if ( currentPage is BackupProgressPage)
                nextPage = new BackupFinishPage();
            
            // When no page follows, as after the finish page or for an unknown type, the index is
            // moved back so it still points at the current page.
            if (nextPage != null)
                pages.Add(nextPage);
            else
                currentPageIndex--;
        }
        else if (currentPageIndex < pages.Count)
            nextPage = (IWizardPage) pages[currentPageIndex];
        else
            throw new IndexOutOfRangeException();

        if (nextPage != null)
            nextPage.LoadState(this);

        return nextPage;
    }

    /// <summary>
    /// Saves the current page's state without validating it. From index 0 it returns null and
    /// leaves the index at 0; from a valid index above 0 it steps back to the cached page.
    /// </summary>
    public IWizardPage GetPrevPage(IWizardPage currentPage)
    {
        if (currentPage != null)
        {
            currentPage.SaveState(this);
            RemovePagesBeyondCurrent(currentPage);
        }

        IWizardPage prevPage = null;

        if (currentPageIndex > 0 && currentPageIndex < pages.Count)
            prevPage = (IWizardPage)pages[--currentPageIndex];
        else if (currentPageIndex != 0)
            throw new IndexOutOfRangeException();

        if (prevPage != null)
            prevPage.LoadState(this);

        return prevPage;
    }

    /// <summary>
    /// Steps are flags. The options page stays an interior step marked BeforeExecute, with the
    /// generate-now button text. The progress page can be aborted, and Hold is added to any step
    /// while WaitAsyncOperation is set.
    /// </summary>
    public UISequenceState GetUISequenceState(IWizardPage currentPage)
    {
        UISequenceStep sequence = UISequenceStep.Interior;
        string nextButtonText = ResourceStrings2.NextButton();

        if ( currentPage is ConnectionPage )
            sequence = UISequenceStep.First;

        else

            if ( currentPage.GetType() == this.optionsPageType )
        {
            sequence |= UISequenceStep.BeforeExecute;
            nextButtonText = ResourceStrings2.GenerateNowButton();
        }

        else if (currentPage is BackupProgressPage)
            sequence = UISequenceStep.Progress | UISequenceStep.CanAbort;

        else if (currentPage is BackupFinishPage)
        {
            sequence = UISequenceStep.Finish;
            nextButtonText = ResourceStrings2.FinishButton();
        }

        if (WaitAsyncOperation)
            sequence |= UISequenceStep.Hold;

        UISequenceState result;
        result.Step = sequence;
        result.NextButtonText = nextButtonText;
        return result;
    }

    public virtual string[] GetDatabases(IDataConnection connection)
    {
        return new string[0];
    }

    /// <summary>
    /// Clears any earlier error and marks the wizard as running, so Abort asks before stopping the
    /// dump. The finish line is written in the finally block even if the dump throws.
    /// </summary>
    public void Execute()
    {
        errorMessage = null;

        inProgress = true;

        try
        {
            ServiceManager.Output.Window.Activate();
            ServiceManager.Output.OutputString("General", String.Format(ResourceStrings2.DumpStarted(), DatabaseName), true);

            dump.Options = GetOptionGroupInstance();

            // Data-only wins if both flags are set; with neither set, everything is dumped.
            if (dataOnly)
                dump.Mode = DumpMode.Data;
            else if (metadataOnly)
                dump.Mode = DumpMode.Metadata;
            else
                dump.Mode = DumpMode.All;

            // Clears the read-only attribute so the dump can write over an existing read-only
            // output file.
            FileUtils.ClearReadOnlyAttribute(GetOutputFileName());
            // The handlers are attached just for this run and detached after Backup returns.
            dump.Progress += new DumpProgressEventHandler(this.ConnectionSupport_DumpProgress);
            dump.Error += new DumpErrorEventHandler(this.ConnectionSupport_BeginError);
            
            dump.Backup(GetOutputFileName(), this.objectFilters);

            dump.Error -= new DumpErrorEventHandler(this.ConnectionSupport_BeginError);
            dump.Progress -= new DumpProgressEventHandler(this.ConnectionSupport_DumpProgress);
        }
        catch (OperationAbortedException ex)
        {
            // Only OperationAbortedException is caught and traced; any other exception propagates
            // after the finish line is written.
            Tracer.WriteException(ex);
        }
        finally
        {
            ServiceManager.Output.OutputString("General", String.Format(ResourceStrings2.DumpFinished(), DatabaseName), false);
        }
    }

    /// <summary>
    /// With no dump running it only records the aborted message; during a dump it asks first and
    /// stops the dump only if the user agrees.
    /// </summary>
    public void Abort()
    {
        if (!inProgress || ServiceManager.Messages.AskQuestionFormatted(null, String.Format(ResourceStrings2.DumpAbortWarning(), ResourceStrings2.BackupPageText())))
        {
            errorMessage = ResourceStrings2.OperationAborted();
            if (inProgress)
                dump.Abort();
        }
    }

    public void LoadTemplate(string fileName)
    {

    }

    public void SaveTemplate(string fileName)
    {

    }

    /// <summary>
    /// Activates an SQL document already open under the output file name, or else opens the file in
    /// a new document window; any failure goes to the central exception handler.
    /// </summary>
    public void OpenResultFile()
    {
        try
        {
            IDocument document = null;
            foreach (IDocument doc in ServiceManager.Documents)
            {
                if (doc is SqlDocument && doc.FileName == GetOutputFileName())
                {
                    document = doc;
                    break;
                }
            }

            if (document == null)
            {
                document = ServiceManager.Documents.CreateDocument(GetOutputFileName(), GetWizardId(), ConfigRes.Text, false, null, null);
                ServiceManager.Windows.CreateDocumentWindow(document).Activate();
            }
            else
                ((IWindow)document.Window).Activate();
        }
        catch (Exception exc)
        {
            ServiceManager.HandleException(this, exc);
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Table data events are keyed by output plus object name; other events use the output alone.
    /// Example: output "X" for tables A then B gives keys "XA" and "XB", so both tables are logged,
    /// while a second "XB" event is not.
    /// </summary>
    private void ConnectionSupport_DumpProgress(object sender, DumpProgressEventArgs args)
    {
        String output = GetOutput(args);
        String groupNameEx = String.Empty;
        String realOutput = output;
        if (args.GroupName == "Table Data")
            realOutput += args.ObjectName;

        // An event with an empty object name counts as unchanged, so it is never logged and leaves
        // lastOutput as it was.
        bool unchanged = lastOutput == realOutput || MiscUtils.IsEmpty(args.ObjectName);
        if (!unchanged)
            lastOutput = realOutput;

        if (args.GroupName != "Table Data")
        {
            // Non-table lines are skipped for the database object itself and for events without a
            // group name.
            if (!unchanged && args.ObjectName != DatabaseName && !MiscUtils.IsEmpty(args.GroupName))
                ServiceManager.Output.OutputString("General", output);

            if (useObjectNameText)
                output = String.Format(ResourceStrings2.ObjectProgressText(), args.ObjectName);
        }
        else
        {
            if (!unchanged)
                ServiceManager.Output.OutputString("General", String.Format(ResourceStrings2.TableDataObjectText(), args.ObjectName));

            output = String.Format(ResourceStrings2.TableDataProgressText(), DatabaseName);
            groupNameEx = String.Format(ResourceStrings2.TableDataObjectText(), args.ObjectName);
        }

        // Progress is raised for every event, logged or not, with the display text and, for table
        // data, the table line.
        Progress(this, new SchemaExportWizardProgressEventArgs(args, output, groupNameEx));

        // Lets queued window messages run while the dump is inside its callback.
        Application.DoEvents();
    }

    /// <summary>
    /// Example: with pages [Connection, Mode, Object, Data] and currentPage Mode at index 1, two
    /// entries are removed from index 2, leaving [Connection, Mode].
    /// </summary>
    private void RemovePagesBeyondCurrent( IWizardPage currentPage )
    {
        if ( this.pagesDirty )
        {
            int index = this.pages.IndexOf( currentPage );
            this.pages.RemoveRange( index + 1, this.pages.Count - index - 1 );
            this.pagesDirty = false;
        }
    }

    /// <summary>
    /// Only the connection page is checked, and every other page passes. The checks run in order:
    /// overwrite question, path validation that creates a missing folder, saving the folder,
    /// opening the connection, and settling an open transaction. Any failure returns false and
    /// keeps the wizard on the page.
    /// </summary>
    private bool ValidatePage(IWizardPage page)
    {
        // ------------------------------------
        // Connection Page
        // ------------------------------------

        if ( page is ConnectionPage)
        {
            try
            {
                this.outputFileName = this.outputFileName.Trim();

                if (this.confirmReplace && File.Exists(this.outputFileName))
                {
                    // Answering yes clears the flag and skips the path check below; answering no
                    // keeps it set and stops here.
                    this.confirmReplace = !ServiceManager.Messages.AskQuestionFormatted(null, StringsRes.ConfirmFileReplace, this.outputFileName);
                    if (this.confirmReplace)
                        return false;
                }

                if (this.confirmReplace)
                    this.confirmReplace = !(FileUtils.ValidatePath(ref this.outputFileName, null, ValidatePathOptions.MakeDir) == ValidatePathResult.OK);

                if (this.confirmReplace)
                    return false;

                // Save the dump file path
                SaveExportFolder(Path.GetDirectoryName(this.outputFileName));
            }
            catch (ArgumentException exc)
            {
                ServiceManager.HandleException(this, new DbToolsException(exc.Message, exc));
                return false;
            }

            try
            {
                // Opening here reports connection errors while the user is still on the connection
                // page.
                dump.ConnectionSupport.Open();
            }
            catch (DbToolsException exc)
            {
                ServiceManager.HandleException(this, exc);
                return false;
            }

            if (!ConfirmTransactionEnd(dump.ConnectionSupport))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the folder to the current user's registry under the product key's Folders subkey,
    /// creating the subkey if needed; GetExportFolder reads the same value.
    /// </summary>
    private void SaveExportFolder(string folder)
    {
        string keyPath = ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\";
        Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey (keyPath);

        if (regKey != null)
        {
            regKey.SetValue("DbExportFolder", folder);
            regKey.Close();
        }
    }

    /// <summary>
    /// Falls back to the user's Personal folder when the key or the value is missing.
    /// </summary>
    public string GetExportFolder()
    {
        string exportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        string keyPath = ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] + "Folders\\";
        Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath);
        if (regKey != null)
        {
            exportFolder = Convert.ToString(regKey.GetValue("DbExportFolder", exportFolder));
            regKey.Close();
        }
        return exportFolder;
    }

    #endregion

    #region Error Handling

    /// <summary>
    /// Every error is written to the output pane first. Fatal errors then abort without asking.
    /// Non-fatal ones prompt, unless Abort All was chosen, in which case DialogResult keeps the
    /// value it arrived with.
    /// </summary>
    private void ConnectionSupport_BeginError( object sender, DumpErrorEventArgs args )
    {
        ServiceManager.Output.OutputString( "General", args.Exception.Message, true );

        if (dump.ConnectionSupport.IsFatalError(args.Exception))
        {
            this.errorMessage = args.Exception.Message;
            ServiceManager.Messages.ShowError(null, args.Exception.Message);

            // A fatal error aborts, the same result as choosing No in the error dialog,
            // recording the message.
            args.DialogResult = DdlErrorDialogResult.Abort;
            return;
        }

        // Once Abort All is chosen, later errors get no prompt.
        if (this.abortAll)
            return;

        // The user's choice may record the message in errorMessage or set abortAll for the errors
        // that follow.
        args.DialogResult = AskOverwriteAction(args.Exception.Message, ref this.errorMessage, ref this.abortAll, this.allowRetry);
    }

    /// <summary>
    /// With an open transaction, asks whether to commit (Yes) or roll back (No); Cancel or any
    /// other result returns false so the caller does not go on. Without a transaction it returns
    /// true at once.
    /// </summary>
    public static bool ConfirmTransactionEnd(IDataConnectionSupport connectionSupport)
    {
        if (connectionSupport.InTransaction)
        {
            switch ( ServiceManager.Messages.ShowCustomMessage(null, String.Format(ResourceStrings2.TransactionOpened(), connectionSupport.DataConnection.Name), Application.SafeTopLevelCaptionFormat, new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.CancelButton()}, 0, 2, MessageBoxIcon.Question))
            {
                case 0: connectionSupport.Commit();   break;
                case 1: connectionSupport.Rollback(); break;
                default:
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows the backup error with Yes, No, an optional Skip and Abort All, and maps the choice to
    /// Ignore or Abort, writing the message or the abort-all flag through the ref parameters.
    /// </summary>
    public static DdlErrorDialogResult AskOverwriteAction(string error, ref string message, ref bool abort, bool showButtonSkip)
    {
        string[] buttons;
        int buttonPressed;

        if (showButtonSkip)
            buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.SkipButton(), ResourceStrings2.AbortAllButton() };
        else
            buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.AbortAllButton() };

        buttonPressed = ServiceManager.Messages.ShowCustomMessage(null, String.Format(ResourceStrings2.BackupError(), error), ServiceManager.Messages.DefaultCaption, buttons, 0, 1, MessageBoxIcon.Exclamation);

        // Mapping of pressed button to result: Yes goes on, No records the error and aborts,
        // Abort All aborts, Skip ignores the error. Without the Skip button, index 2 is
        // Abort All, hence the showButtonSkip test.
        if (buttonPressed == 0)
            return DdlErrorDialogResult.Ignore;
        else if (buttonPressed == 1)
        {
            message = error; 
            return DdlErrorDialogResult.Abort;
        }
        else if (buttonPressed == 3 || showButtonSkip == false)
        {
            abort = true;
            return DdlErrorDialogResult.Abort;
        }

        // With Skip shown, index 2 arrives here and ignores the error just like Yes.
        return DdlErrorDialogResult.Ignore;
    }
    #endregion
}
}
