/*
 * Holds the open documents as a collection, watches the file of each document that is not new, and
 * raises activation, deactivation, closing, closed, saved and changed notifications to
 * subscribers. Inserting a document registers its path with the file-change service and removing
 * one unregisters it. A reported change to an open path is queued, and the user is asked file by
 * file whether to reload it, with Yes to All and No to All carried across the rest of the queue.
 * Activation goes through SetActiveDocument, which can defer the switch, and ActivateDocument,
 * which swaps view contexts and fires events. Static handlers drive the pin and transaction menu
 * commands that InitializeCommands creates.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;

/// <summary>
/// Keeps the open documents.
/// Provides notification indicating changes in the documents.
/// </summary>
internal abstract partial class DocumentEvents : CollectionBase, IDocumentService
{

    /// <summary>
    /// Runs for every change the file-change service reports, but only a path that matches an open
    /// document's FileName, compared ignoring case, is queued.
    /// </summary>
    private void OnFileChanged(object sender, FileSystemEventArgs e)
    {
        bool found = false;
        foreach (IDocument document in this)
        {
            if (String.Compare(document.FileName, e.FullPath, true) == 0)
            {
                found = true;
                break;
            }
        }

        if (!found)
            return;

        m_PendingChanges.Add(e);
        // A call arriving while a prompt loop is running only appends to the queue and returns, so
        // the running loop picks the entry up instead of opening a second dialog.
        if (m_InProcess)
            return;
        try
        {
            m_InProcess = true;
            // The synchronized wrapper is created once and shares storage with m_PendingChanges,
            // so entries appended above are seen by the loop.
            if (m_Pending == null)
                m_Pending = ArrayList.Synchronized(m_PendingChanges);
            // Starts at PromptNo so the first file always gets a prompt; afterwards it holds the
            // last answer, which both preselects the dialog's button and decides whether later
            // files are prompted at all.
            int currentRestult = PromptNo;
            while (m_Pending.Count > 0)
            {
                try
                {
                    FileSystemEventArgs evnt = (FileSystemEventArgs)m_Pending[0];
                    // A continue here still runs the finally block, so a null entry is removed
                    // rather than looping forever.
                    if (evnt == null)
                        continue;
                    // Yes and No prompt again for each file, Yes to All reloads without asking,
                    // and No to All matches no case, so every remaining file is dropped without
                    // reload. Example: with four queued files, answering Yes and then Yes to All
                    // reloads all four after two prompts.
                    switch (currentRestult)
                    {
                        case PromptYes:
                        case PromptNo:
                            {
                                currentRestult = NotifyModifiedOutside(evnt.FullPath, currentRestult);
                                if (currentRestult == PromptYes || currentRestult == PromptYesToAll)
                                {
                                    ReloadFromOutside(evnt.FullPath);
                                }
                                break;
                            }
                        case PromptYesToAll:
                            {
                                ReloadFromOutside(evnt.FullPath);
                                break;
                            }
                    }
                }
                finally
                {
                    // Each entry is removed whether it was handled or threw; if an exception
                    // escapes, the rest of the queue stays in m_PendingChanges and is worked
                    // through on the next reported change.
                    m_Pending.RemoveAt(0);
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Cleared even after a swallowed exception, so the next change event can start a new
            // prompt loop.
            m_InProcess = false;
        }
    }

    /// <summary>
    /// Shows the path, a blank line and the reload question with the four labels from
    /// m_PromptTypes, preselecting defaultResult. OnFileChanged compares the returned value with
    /// the Prompt constants, whose values 0 to 3 follow the order of those labels.
    /// </summary>
    private int NotifyModifiedOutside(string file, int defaultResult)
    {
        System.Text.StringBuilder mes = new System.Text.StringBuilder(file);
        mes.Append(System.Environment.NewLine).Append(System.Environment.NewLine);
        mes.Append("This file has been modified outside of the editor.");
        mes.Append(System.Environment.NewLine);
        mes.Append("Do you want to reload it?");
        return ServiceManager.Messages.ShowCustomMessage(null,
            mes.ToString(),
            ServiceManager.Messages.DefaultCaption, 
            m_PromptTypes,
            defaultResult,
            2,
            MessageBoxIcon.Question);
    }

    /// <summary>
    /// Reloads every open document whose FileName matches, ignoring case, from its own path; a
    /// failing Load is swallowed so the remaining matches still reload.
    /// </summary>
    private void ReloadFromOutside(string file)
    {
        for (int i = 0; i < this.Count; i++)
        {
            IDocument document = this[i];
            if (document != null &&
                String.Compare(document.FileName, file, true) == 0)
            {
                try
                {
                    document.Load(document.FileName);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    #region MDI Selectors
    /// <summary>
    /// Execute handler of the pin command: flips IsPinned on the active document when it is a
    /// database object document and copies the new state to the sending command's check mark. The
    /// sender must be an ICommand or the cast throws.
    /// </summary>
    public static void TogglePinned(object sender, EventArgs e)
    {
        IDbObjectDocument document = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
        if (document != null)
        {
            ((ICommand)sender).Checked = document.IsPinned = !document.IsPinned;
        }
    }

    /// <summary>
    /// Update handler of the pin command: enabled only for a database object document, with check
    /// mark and caption following its pinned state. Visibility is decided separately from the
    /// active window, so the command can be visible yet disabled in a document window holding
    /// another kind of document.
    /// </summary>
    public static void UpdatePinCommand(object sender, EventArgs e)
    {
        ICommand command = (ICommand)sender;
        IDbObjectDocument document = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
        command.Enabled = document != null;
        if (document != null)
        {
            command.Checked = document.IsPinned;
            command.Text = document.IsPinned ? Resources.DocumentWindowIsPinned : Resources.PinDocumentWindow;
        }
        IWindow wnd = ServiceManager.Windows.ActiveWindow;
        command.Visible = wnd is IDocumentWindow;
    }


    /// <summary>
    /// Starts a transaction on the current connection only when none is active, reports it on the
    /// General output pane, and shows any failure to the user instead of letting it leave the
    /// command.
    /// </summary>
    public static void OnBeginTransaction(object sender, EventArgs e)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        if (conn != null && !conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.BeginTransaction();
                ServiceManager.Output.OutputString("General", string.Format(Resources.TransactionStarted, conn.Name));
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }
    }

    /// <summary>
    /// Unlike the execute handler, enabling also requires the connection to be open.
    /// </summary>
    public static void UpdateBeginTransactionState(object sender, EventArgs e)
    {
        ICommand command = (ICommand)sender;
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        command.Enabled = (conn != null && conn.IsOpen && !conn.InTransaction);
    }

    /// <summary>
    /// Commits only while a transaction is active; success is reported on the General pane and
    /// errors are shown.
    /// </summary>
    public static void OnCommitTransaction(object sender, EventArgs e)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        if (conn != null && conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.Commit();
                ServiceManager.Output.OutputString("General", string.Format(Resources.TransactionCommitted, conn.Name));
            }
            catch(Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }
    }

    /// <summary>
    /// Commit and rollback follow the same rule: enabled only while the current connection is
    /// inside a transaction.
    /// </summary>
    public static void UpdateCommitState(object sender, EventArgs e)
    {
        ICommand command = (ICommand)sender;
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        command.Enabled = (conn != null && conn.InTransaction);
    }

    /// <summary>
    /// Same flow as OnCommitTransaction, but rolls the transaction back.
    /// </summary>
    public static void OnRollbackTransaction(object sender, EventArgs e)
    {
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        if (conn != null && conn.InTransaction)
        {
            try
            {
                conn.ConnectionSupport.Rollback();
                ServiceManager.Output.OutputString("General", string.Format(Resources.TransactionRolledBack, conn.Name));
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }
    }

    public static void UpdateRollbackState(object sender, EventArgs e)
    {
        ICommand command = (ICommand)sender;
        IDataConnection conn = ServiceManager.Connections.CurrentConnection;
        command.Enabled = (conn != null && conn.InTransaction);
    }
    #endregion

    #region SetupUI
    /// <summary>
    /// Creates the database menu bar, registers it with the selection tracker and adds the pin,
    /// begin, commit and rollback commands, each with an execute handler and an update handler that
    /// refreshes its state. The bar is held in a static field, so it is shared by every instance.
    /// The trace action opened at the start is closed at the end.
    /// </summary>
    public static void InitializeCommands()
    {
        int log = ErrorLog.TraceStartAction("DocumentsService.SetupUI");
        ICommandCollection commands = ServiceManager.Commands.GlobalCommands;
        s_TransactionCommands = ServiceManager.CommandBars.Add(CommandBarType.MenuBar, GlobalKeys.DatabaseMenus, Resources.ToolsMenuCaption);
        SelectionTracker.Register(s_TransactionCommands);

        ICommand mi = commands.Add(GlobalKeys.IDM_PINNEDDOCUMENT, Resources.PinDocumentWindow, string.Empty, (Image)Images.GetImage(428), new EventHandler(TogglePinned), new EventHandler(UpdatePinCommand));
        s_TransactionCommands.AddControl(mi, true);
        
        mi = commands.Add(GlobalKeys.IDM_BEGINTRANSACTION, Resources.TransactionBeginCmd, Resources.TransactionBeginCmdTooltip, (Image)Images.GetImage(203), new EventHandler(OnBeginTransaction), new EventHandler(UpdateBeginTransactionState));
        s_TransactionCommands.AddControl(mi, true);
        mi = commands.Add(GlobalKeys.IDM_COMMITTRANSACTION, Resources.TransactionCommitCmd, Resources.TransactionCommitCmdTooltip, (Image)Images.GetImage(204), new EventHandler(OnCommitTransaction), new EventHandler(UpdateCommitState));
        s_TransactionCommands.AddControl(mi, false);
        mi = commands.Add(GlobalKeys.IDM_ROLLBACKTRANSACTION, Resources.TransactionRollbackCmd, Resources.TransactionRollbackCmdTooltip, (Image)Images.GetImage(205), new EventHandler(OnRollbackTransaction), new EventHandler(UpdateRollbackState));
        s_TransactionCommands.AddControl(mi, false);
        
        s_TransactionCommands.Visible = true;
        ErrorLog.TraceEndAction(log);
    }
    #endregion

    /// <summary>
    /// Does nothing here; subclasses may override it, and DocumentService calls it when releasing
    /// its services.
    /// </summary>
    public virtual void Unload()
    {
    }

    /// <summary>
    /// The prompt labels must stay in the order of the PromptYes to PromptNoToAll constants,
    /// because prompt results are compared with those values. Subscribing here means file changes
    /// are reported from construction on.
    /// </summary>
    public DocumentEvents() : base()
    {
        m_PromptTypes = new string[] { Resources.PromptYes,
                                       Resources.PromptYesToAll,
                                       Resources.PromptNo,
                                       Resources.PromptNoToAll };
        m_PendingChanges = new ArrayList();
        ServiceManager.FileChange.FileChanged += new FileSystemEventHandler(OnFileChanged);
    }

    #region Collection

    /// <summary>
    /// Returns the index from the underlying list; the base class then calls OnInsertComplete,
    /// which starts watching the file.
    /// </summary>
    public virtual int AddDocument(IDocument document)
    {
        return List.Add(document);
    }

    /// <summary>
    /// Matches by reference and removes only the first match. Returns 0 on success and -1 when the
    /// document is absent, not the index it had.
    /// </summary>
    public virtual int RemoveDocument(IDocument document)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i] == document)
            {
                RemoveAt(i);
                return 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// Documents flagged as new are not registered with the file watcher.
    /// </summary>
    protected override void OnInsertComplete(int index, object value)
    {
        IDocument document = (IDocument)value;
        if (document != null && !document.IsNew)
            ServiceManager.FileChange.AddFile(document.FileName);
    }

    /// <summary>
    /// Called after any removal from the list. DocumentClosed is raised first; then, once the last
    /// document is gone, the active document is cleared and, if the active window belonged to the
    /// removed document, the window list is told no window is active. The property browser is
    /// refreshed, and the file watch for a document that is not new is dropped last.
    /// </summary>
    protected override void OnRemoveComplete(int index, object value)
    {
        IDocument document = (IDocument)value;
        
        RaiseDocumentClosed(new DocumentEventArgs(document));
        if (this.Count == 0)
        {
            SetActiveDocument(null);
            if (ServiceManager.Windows.ActiveWindow == document.Window)
                ((WindowListBase)(ServiceManager.Windows)).WindowActivated(null);
        }

        ServiceManager.PropertyBrowser.UpdateSelectedObject();

        #region file watching
        if (document != null)
        {
            if (!document.IsNew)
            {
                ServiceManager.FileChange.RemoveFile(document.FileName);
            }
        }
        #endregion
    }
    #endregion

    #region Properties

    /// <summary>
    /// Casts the stored item; an out-of-range index throws from the list.
    /// </summary>
    IDocument IDocumentService.this[int index]
    {
        get
        {
            return (IDocument)List[index];
        }
    }

    /// <summary>
    /// Returns the document last accepted by ActivateDocument; a switch deferred by
    /// SetActiveDocument shows here only once it runs.
    /// </summary>
    IDocument IDocumentService.ActiveDocument
    {
        get
        {
            return m_ActiveDocument;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// While m_ChangedLock is above zero the request is only stored in m_PendingDocument, with a
    /// later request replacing an earlier one; otherwise the switch happens at once.
    /// </summary>
    public virtual void SetActiveDocument(IDocument document)
    {
        if (m_ChangedLock > 0)
        {
            m_PendingDocument = document;
            return;
        }
        ActivateDocument(document);
    }

    /// <summary>
    /// Does nothing when the document is already active. The field is updated before any event
    /// fires, so DocumentDeactivated handlers for the old document already see the new one as
    /// active. The old view's context is deactivated, the new one's activated, and
    /// m_PendingDocument is cleared after a real switch.
    /// </summary>
    protected void ActivateDocument(IDocument document)
    {
        if (m_ActiveDocument != document)
        {
            IDocument oldDocument = m_ActiveDocument;
            m_ActiveDocument = document;
            if (oldDocument != null)
            {
                if (oldDocument.Window != null && oldDocument.Window.ActiveView.Context != null)
                    oldDocument.Window.ActiveView.Context.Deactivate();
                RaiseDocumentDeactivated(new DocumentEventArgs(oldDocument));
            }
            // A non-null document needs a Window here, since its ActiveView is read without a null
            // check.
            if (document != null && document.Window.ActiveView.Context != null)
            {
                document.Window.ActiveView.Context.Activate();
            }
            if (m_ActiveDocument != null)
            {
                RaiseDocumentActivated(new DocumentEventArgs(m_ActiveDocument));
            }
            m_PendingDocument = null;
        }

    }

    /// <summary>
    /// Searches by Moniker rather than FileName and returns the first match; whether case is
    /// ignored is decided from the searched path. Null or empty input returns null without
    /// scanning.
    /// </summary>
    public IDocument FindDocument(string document)
    {
        if (document == null || document == string.Empty)
            return null;
        bool ignoreCase = FileUtils.IsCaseInsensitive(document);
        foreach(IDocument current in List)
        {
            if (String.Compare(current.Moniker, document, ignoreCase) == 0)
                return current;
        }
        return null;
    }

    /// <summary>
    /// Each raise method invokes its backing delegate and does nothing without subscribers; a
    /// handler that throws stops the remaining handlers and the exception reaches the caller.
    /// </summary>
    public void RaiseDocumentActivated(DocumentEventArgs e)
    {
        if (DocumentActivated != null)
        {
            DocumentActivated(this, e);
        }
    }

    public void RaiseDocumentClosed(DocumentEventArgs e)
    {
        if (DocumentClosed != null)
        {
            DocumentClosed(this, e);
        }
    }

    public void RaiseDocumentDeactivated(DocumentEventArgs e)
    {
        if (DocumentDeactivated != null)
        {
            DocumentDeactivated(this, e);
        }
    }

    public void RaiseDocumentSaved(DocumentSavedEventArgs e)
    {
        if (DocumentSaved != null)
        {
            DocumentSaved(this, e);
        }
    }

    public void OnDocumentChanged(DocumentEventArgs e)
    {
        if (DocumentChanged != null)
        {
            DocumentChanged(this, e);
        }
    }

    /// <summary>
    /// Protected, unlike the other raise methods, so only this class and its subclasses announce a
    /// close.
    /// </summary>
    protected void RaiseDocumentClosing(CancelDocumentEventArgs e)
    {
        if (DocumentClosing != null)
        {
            DocumentClosing(this, e);
        }
    }

    #endregion


    #region Events
    /// <summary>
    /// Explicit interface events over private delegate fields; the Synchronized attribute makes
    /// each add and remove lock the instance, so concurrent subscriptions cannot lose one another's
    /// Combine or Remove.
    /// </summary>
    event DocumentEventHandler IDocumentService.DocumentActivated
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentActivated = 
                    (DocumentEventHandler)Delegate.Combine(DocumentActivated, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentActivated =
                    (DocumentEventHandler)Delegate.Remove(DocumentActivated, value);
        }
    }
    
    event DocumentEventHandler IDocumentService.DocumentClosing
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentClosing =
                    (DocumentEventHandler)Delegate.Combine(DocumentClosing, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentClosing =
                    (DocumentEventHandler)Delegate.Remove(DocumentClosing, value);
        }
    }

    event DocumentEventHandler IDocumentService.DocumentClosed
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentClosed =
                    (DocumentEventHandler)Delegate.Combine(DocumentClosed, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentClosed =
                    (DocumentEventHandler)Delegate.Remove(DocumentClosed, value);
        }
    }
    event DocumentEventHandler IDocumentService.DocumentDeactivated
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentDeactivated =
                    (DocumentEventHandler)Delegate.Combine(DocumentDeactivated, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentDeactivated =
                    (DocumentEventHandler)Delegate.Remove(DocumentDeactivated, value);
        }
    }
    event DocumentSavedEventHandler IDocumentService.DocumentSaved
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentSaved =
                    (DocumentSavedEventHandler)Delegate.Combine(DocumentSaved, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentSaved =
                    (DocumentSavedEventHandler)Delegate.Remove(DocumentSaved, value);
        }
    }
    event DocumentEventHandler IDocumentService.DocumentChanged
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            DocumentChanged =
                    (DocumentEventHandler)Delegate.Combine(DocumentChanged, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            DocumentChanged =
                    (DocumentEventHandler)Delegate.Remove(DocumentChanged, value);
        }
    }
    #endregion

    #region private fields
    /// <summary>
    /// Prompt result codes; each value is the position of its label in m_PromptTypes.
    /// </summary>
    private const int PromptYes = 0;
    private const int PromptYesToAll = 1;
    private const int PromptNo = 2;
    private const int PromptNoToAll = 3;

    /// <summary>
    /// When above zero, SetActiveDocument defers activation into m_PendingDocument.
    /// </summary>
    private int m_ChangedLock = 0;
    /// <summary>
    /// Reentrancy guard for the prompt loop in OnFileChanged.
    /// </summary>
    private bool m_InProcess = false;
    /// <summary>
    /// Queue of file-change events, oldest first; m_Pending is a synchronized view of this same
    /// list.
    /// </summary>
    private ArrayList m_PendingChanges;
    private ArrayList m_Pending;
    private IDocument m_ActiveDocument;
    private IDocument m_PendingDocument;
    /// <summary>
    /// Static, so the menu bar set by InitializeCommands is shared by all instances.
    /// </summary>
    private static ICommandBar s_TransactionCommands;

    /// <summary>
    /// Button labels of the reload prompt, ordered Yes, Yes to All, No, No to All.
    /// </summary>
    private string[] m_PromptTypes;

    /// <summary>
    /// Backing delegates for the explicit interface events; null means no subscribers.
    /// </summary>
    private DocumentEventHandler DocumentActivated;
    private DocumentEventHandler DocumentClosing;
    private DocumentEventHandler DocumentClosed;
    private DocumentEventHandler DocumentDeactivated;
    private DocumentSavedEventHandler DocumentSaved;
    private DocumentEventHandler DocumentChanged;
    #endregion
}
