/*
 * Connects a SQL text editor, its result-data view and an outline view to one document, and routes
 * editor, execution and debug menu commands to handlers. The constructor registers the command
 * handlers in a local router. UpdateCommand and InvokeCommand try that router first and then the
 * shared CommandRouter. Views are created lazily on first open: the editor view creates the text
 * editor, and the data view is bound to the lazily created SQL executor, whose ShowData event
 * feeds ShowResultData. Errors go to the global error list and are drawn as text markers through
 * MarkErrorLocation. Flags such as FUpdatingText, FOwnDataViewOpenning and FDataViewShowning stop
 * these paths from setting off each other.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using VelneNo.Common;
using VelneNo.Syntax;

internal abstract partial class SqlDocument : EditorDocument, IDebugDocument, IErrorProvider, ICommandTarget
{
    /// <summary>
    /// GetWindowLong index that returns a window's style bits; IsReadOnlyEditor reads it on each
    /// window up the parent chain.
    /// </summary>
    private const int GWL_STYLE = -16;
    /// <summary>
    /// Style bit of a window with a system menu; IsReadOnlyEditor uses it to find the nearest
    /// top-level-like window above the editor.
    /// </summary>
    private const int WS_SYSMENU = 0x80000;

    /// <summary>
    /// The editor is not created here but in InitializeView when the editor view first opens, so
    /// FSqlEditor stays null until then and members that read it must run after that.
    /// </summary>
    public SqlDocument(IDatabaseProviderObjectFactory ADatabaseProviderServices, 
        IHierarchy AHierarchy, 
        INode ANode, 
        string AMoniker) :
        base(AHierarchy, ANode, AMoniker) 
    {
        // Text access and error marking check FSqlEditor against null to find out whether the
        // editor view has been opened yet.
        FSqlEditor = null;
        FCommandHandlers = new CommandRouter();
        FProviderObjectFactory = ADatabaseProviderServices;

        //=====================================
        // Register command handlers
        //=====================================
        RegisterCommandHandlers(ViewNames.mnuExecuteSelection, ViewNames.EditorCommandGroup, ExecuteWholeDocument, UpdateExecuteSelectionStatus);
        // Execute-selection uses ExecuteWholeDocument, which passes an empty range; ExecuteSqlText
        // treats that range as "use the selected text" for non-script documents.
        RegisterCommandHandlers(ViewNames.mnuExecuteStatement, ViewNames.EditorCommandGroup, ExecuteStatement, UpdateExecuteStatementStatus);
        RegisterCommandHandlers(ViewNames.mnuParse, ViewNames.EditorCommandGroup, Invoke_mnuParse_, Update_mnuParse_);
        RegisterCommandHandlers(ViewNames.mnuExecute, ViewNames.EditorCommandGroup, Invoke_mnuExecute_, Update_mnuExecute_);
        RegisterCommandHandlers(ViewNames.rmnuGotoMemberCtrlShiftB, ViewNames.EditorCommandGroup, Invoke_rmnuGotoMemberCtrlShiftB_, Update_rmnuGotoMemberCtrlShiftB_);
        RegisterCommandHandlers(ViewNames.rmnuFindDeclaration, ViewNames.EditorCommandGroup, Invoke_rmnuFindDeclaration_, UpdateBookmarkStatus);

        // Step Into, Step Over and Step Out share one invoke and one update handler;
        // Invoke_mnuStepInto_ picks the step kind from the command name.
        RegisterCommandHandlers(ViewNames.mnuStepInto, ViewNames.DebugCommandGroup, Invoke_mnuStepInto_, Update_mnuStepInto_);
        RegisterCommandHandlers(ViewNames.mnuStepOver, ViewNames.DebugCommandGroup, Invoke_mnuStepInto_, Update_mnuStepInto_);
        RegisterCommandHandlers(ViewNames.mnuStepOut, ViewNames.DebugCommandGroup, Invoke_mnuStepInto_, Update_mnuStepInto_);
        RegisterCommandHandlers(ViewNames.btnRunToCursor, ViewNames.DebugCommandGroup, Invoke_btnRunToCursor, Update_btnRunToCursor);
    }

    /// <summary>
    /// The outline control is created lazily by GetDocumentControl and is owned by this document,
    /// so it is disposed here before the base disposal.
    /// </summary>
    public override void Dispose()
    {
        if (FOutlineControl != null)
            ((Component)FOutlineControl).Dispose();

        base.Dispose();
    }

    /// <summary>
    /// Returns an empty string instead of throwing when the editor view has never been opened.
    /// </summary>
    public virtual string GetDocumentText()
    {
        if (FSqlEditor != null)
            return FSqlEditor.Text;

        return "";
    }

    /// <summary>
    /// FUpdatingText keeps FSqlEditor_TextChanged from marking the document modified while text is
    /// loaded programmatically.
    /// </summary>
    public virtual void SetDocumentText(string value)
    {
        FUpdatingText = true;
        try
        {
            // Throws InvalidOperationException if the editor view has not been initialized, so
            // text can only be set after the editor view opens.
            CheckEditor();
            FSqlEditor.Text = value; 
            FIsModified = false;
            // FHasErrors is set when InitializeView creates a new editor, so the first text load
            // marks the errors already in the global list on the new editor. MarkErrorLocation
            // skips errors whose moniker is not this document's, and the flag is then cleared so
            // later loads do not mark them again.
            if (FHasErrors)
            {
                for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
                {
                    MarkErrorLocation(ServiceManager.ErrorList[i]);
                }
                FHasErrors = false;
            }
        }
        finally
        {
            FUpdatingText = false;
        }
    }

    /// <summary>
    /// Setting modified to true announces the change to the documents service. Setting it to false
    /// instead clears the editor's own Modified flag so the two agree.
    /// </summary>
    public override void OnModifiedChanged(bool AValue)
    {
        base.SetModified(AValue);
        if (AValue)
        {
            ServiceManager.Documents.OnDocumentChanged(new DocumentEventArgs(this));
            return;
        }

        if (FSqlEditor != null)
            FSqlEditor.Modified = false;
    }

    /// <summary>
    /// Redo and undo are offered only while the SQL editor view is the active view of an existing
    /// window.
    /// </summary>
    public override bool CanRedo()
    {
        return Window != null && Window.ActiveView.Name == ViewNames.SqlEditorView && FSqlEditor.CanRedo;
    }

    public override bool CanUndo()
    {
        return Window != null && Window.ActiveView.Name == ViewNames.SqlEditorView && FSqlEditor.CanUndo;
    }

    /// <summary>
    /// After undoing, the document's modified state follows the editor's Modified flag, while
    /// FIsModified is set to true regardless.
    /// </summary>
    public override void Undo2()
    {
        if (Window.ActiveView.Name == ViewNames.SqlEditorView)
        {
            FSqlEditor.Undo();
            FIsModified = true;
            SetModified(FSqlEditor.Modified);
        }
    }

    public override void Redo2()
    {
        if (Window.ActiveView.Name == ViewNames.SqlEditorView)
        {
            FSqlEditor.Redo();
            FIsModified = true;
            SetModified(FSqlEditor.Modified);
        }
    }

    /// <summary>
    /// Refreshes the status bar information of the active view after base activation.
    /// </summary>
    public override void ActivateDocument()
    {
        base.OnActivate();

        UpdateViewStatus(Window.ActiveView);
    }

    /// <summary>
    /// The executor is reset only when it exists and is idle. If a debug session is running for
    /// this moniker, the executor is kept and only detached from this document as error provider,
    /// because the document is closing.
    /// </summary>
    public override void CloseDocument()
    {
        base.OnClose();

        if (FSqlExecutor != null && !FSqlExecutor.IsBusy)
        {
            if (!ServiceManager.Debugger.IsDocumentDebugging(Moniker))
            {
                FSqlExecutor.Cancel();
                FSqlExecutor.ParseOnly = false;
                FSqlExecutor.Moniker = string.Empty;
            }
            else
            {
                FSqlExecutor.ErrorProvider = null;
            }
        }

        // Markers are invalidated before the errors are removed, so NavigateToError and
        // OnRemoveError skip markers of the closed editor.
        if (FSqlEditor != null)
        {
            foreach (ITextMarker Marker in FSqlEditor.TextMarkers)
            {
                Marker.IsValid = false;
            }
        }
        ServiceManager.ErrorList.RemoveErrors(this);
    }

    public override void HandleClosing(ref bool Cancel)
    {
        base.OnClosing(ref Cancel);
    }

    /// <summary>
    /// Supplies the outline view only while the SQL editor is the active view's control. The
    /// outline is created once and refreshed on every call; any other view gets null.
    /// </summary>
    public override Control GetDocumentControl()
    {
        if (Window.ActiveView.Control == FSqlEditor)
        {
            if (FOutlineControl == null)
                FOutlineControl = new SqlOutlineView(FSqlEditor);

            FOutlineControl.RefreshContent();

            return FOutlineControl;
        }

        return null;
    }

    public void MarkErrorLocation(IError AError)
    {
        ITextMarker LMarker = null;
        if (AError.Moniker == Moniker)
        {
            if (AError.Line > 0 && AError.Column > 0)
            {
                LMarker = FSqlEditor.CreateTextMarker((AError.Category == ErrorCategory.Error) ? 
                    TextMarkerType.UnderLineError : 
                    TextMarkerType.Warning, 
                    new Rectangle(AError.Character-1, AError.Line-1, FSqlEditor.GetLine(AError.Line-1).Length - AError.Character+1, 0));
                LMarker.ToolTip = AError.Description;
                AError.Tag = LMarker;
                if (AError.ErrorProvider == null)
                    AError.ErrorProvider = this;
            }
        }
    }

    /// <summary>
    /// Creates the executor once through the provider factory and wires it to this document:
    /// connection, moniker, error reporting, result display through ShowResultData and status
    /// refresh through OnAsyncOperation. Later calls return the same instance.
    /// </summary>
    public virtual SqlExecutionOperation GetSqlExecutor()
    {
        if (FSqlExecutor == null)
        {
            FSqlExecutor = (SqlExecutionOperation)FProviderObjectFactory.CreateObject("SqlExecutor");
            FSqlExecutor.ChangeConnection(ChangeConnection());
            FSqlExecutor.Moniker = Moniker;
            FSqlExecutor.ConnectionSupport = ConnectionSupport;
            FSqlExecutor.ErrorProvider = this;
            FSqlExecutor.ShowData += new ShowDataEventHandler(ShowResultData);
            FSqlExecutor.AsyncOperation += new AsyncOperationEventHandler(OnAsyncOperation);
        }

        return FSqlExecutor;
    }

    /// <summary>
    /// The base class allows no statement execution; UpdateExecuteStatementStatus reads this for
    /// script documents.
    /// </summary>
    public virtual bool IsExecutionAllowed()
    {
        return false;
    }
    
    /// <summary>
    /// Builds the control of a view only the first time, when the view has no control yet. The
    /// editor view gets a new SQL text editor bound to this document. The data view gets a data
    /// view sharing this document's connection and executor.
    /// </summary>
    protected virtual void InitializeView(IDocumentView AView)
    {
        if (AView.Control == null)
        {
            if (AView.Name == ViewNames.SqlEditorView)
            {
                FSqlEditor = ServiceManager.TextEditors.CreateEditor("SqlEditor");
                ((Control)FSqlEditor).Enter += new EventHandler(FSqlEditor_Enter);
                FSqlEditor.TextChanged += new EventHandler(FSqlEditor_TextChanged);

                ((DocumentView)AView).SetControl((Control)FSqlEditor);

                FSqlEditor.Document = this;
                // Makes the next SetDocumentText re-mark the global list's errors on this new
                // editor.
                FHasErrors = true;
            }

            if (AView.Name == ViewNames.DataView)
            {
                IDataView LDataView = ServiceManager.DataView.CreateDataView();
                ((Control)LDataView).Enter += new EventHandler(FSqlEditor_Enter);
                ((IConnectable)LDataView).ConnectionSupport = ConnectionSupport;
                LDataView.SqlExecutor = GetSqlExecutor();
                ((DocumentView)AView).SetControl((Control)LDataView);
            }
        }

        // The view is made visible even when its control already existed.
        AView.Visible = true;
    }

    /// <summary>
    /// On the first open, the control is built and FSqlEditorShowning or FDataViewShowning records
    /// which view was opened for the first time.
    /// </summary>
    public override void OpenView(IDocumentView AView)
    {
        if (AView.Control == null)
        {
            InitializeView(AView);

            if (AView.Control == FSqlEditor)
                FSqlEditorShowning = true;

            if (AView.Name == ViewNames.DataView)
                FDataViewShowning = true;
        }

        base.OpenView(AView);

        // Opening the data view while the editor or definition view is visible re-runs the query.
        // This is skipped when ShowResultData opened the view itself (FOwnDataViewOpenning), so
        // showing results cannot start another execution.
        if (AView.Name == ViewNames.DataView)
        {
            if (DocumentViews.FindView(ViewNames.SqlEditorView).Visible ||
                DocumentViews.FindView(ViewNames.ObjectDefinitionView).Visible)
            {
                if (IsExecutable() && !FOwnDataViewOpenning)
                {
                    // FReExecute is cleared during Reexecute and restored in the finally block,
                    // even if execution throws.
                    bool Saved = FReExecute;
                    FReExecute = false;
                    try
                    {
                        // Re-execution also needs a connection and an idle executor.
                        if (FConnectionSupport != null && !GetSqlExecutor().IsBusy)
                        {
                            Reexecute();
                        }
                        // Clears the first-open flag so later paging decisions may use this data
                        // view's own page length.
                        FDataViewShowning = false;
                    }
                    finally
                    {
                        FReExecute = Saved;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Only editors that implement IStatusBarUser publish status bar information; other views leave
    /// the status bar alone.
    /// </summary>
    protected virtual void UpdateViewStatus(IDocumentView AView)
    {
        if (AView.Name == ViewNames.SqlEditorView && FSqlEditor is IStatusBarUser)
            ((IStatusBarUser)FSqlEditor).SetInfo();
    }

    /// <summary>
    /// Resets the executor to no row limit and page start 0, then picks one page length source.
    /// First comes this document's data view when it exists and was not just opened for the first
    /// time. Next comes the default data window when results are redirected there and this document
    /// has no data view control. Last come the DefaultPaginalMode and DefaultPageLength options. A
    /// source that is not in paginal mode leaves the limit at 0.
    /// </summary>
    protected void ApplyPagingMode()
    {
        GetSqlExecutor().SetRowLimit(0);
        GetSqlExecutor().PageStart = 0;

        IDataView LDataView = DocumentViews.FindView(ViewNames.DataView).Control as IDataView;

        if (LDataView != null && !FDataViewShowning)
        {
            if (LDataView.PaginalMode)
            {
                GetSqlExecutor().SetRowLimit(LDataView.PageLength);
                return;
            }
        }
        else if ((bool)ServiceManager.Options.GetValue("RedirectToDataWindow") && LDataView == null)
        {
            if(ServiceManager.DataView.DefaultDataView.PaginalMode)
            {
                GetSqlExecutor().SetRowLimit(ServiceManager.DataView.DefaultDataView.PageLength);
                return;
            }
        }
        else if ((bool)ServiceManager.Options.GetValue("DefaultPaginalMode"))
            GetSqlExecutor().SetRowLimit((int)ServiceManager.Options.GetValue("DefaultPageLength"));
    }
    
    /// <summary>
    /// Shows a result set either in the shared default data window or in this document's own data
    /// view. FOwnDataViewOpenning stays set throughout, so the OpenView call below does not
    /// re-execute, and the finally block clears it even on failure.
    /// </summary>
    public void ShowResultData(DataSet ADataSet) {
        try{
            FOwnDataViewOpenning = true;
            // Results are redirected only when this document's data view is missing or hidden, the
            // document was not opened initially on its data view, and the RedirectToDataWindow
            // option is on.
            bool RedirectToDataWindow = 
                (DocumentViews.FindView(ViewNames.DataView) == null ||
                !DocumentViews.FindView(ViewNames.DataView).Visible) && 
                FInitialViewName != ViewNames.DataView &&
                (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");

            IDataView LDataView = null;
            if (RedirectToDataWindow)
            {
                LDataView = ServiceManager.DataView.DefaultDataView;
                // A default data window that is busy refreshing is not reused; the results go to
                // this document's own data view instead.
                if (LDataView.IsRefreshing)
                    RedirectToDataWindow = false;
            }

            if (RedirectToDataWindow)
            {
                // ObserverMode is switched off while the data is loaded and restored afterwards to
                // its earlier value.
                bool ObserverMode = (bool)ServiceManager.Options.GetValue("ObserverMode");
                ServiceManager.Options.SetValue("ObserverMode", false);
                ((IConnectable)LDataView).ConnectionSupport = ConnectionSupport;
                LDataView.ViewData(ADataSet);
                // The ActivateDataWindow option decides whether the data window takes focus or is
                // only shown.
                if ((bool)ServiceManager.Options.GetValue("ActivateDataWindow"))
                    ServiceManager.DataView.Window.Activate();
                else
                    ServiceManager.DataView.Window.ShowNoActivate();

                ServiceManager.Options.SetValue("ObserverMode", ObserverMode);
            }
            else
            {
                // Opens this document's data view, creating its control if needed, and makes it
                // the active view before loading the data set.
                OpenView(DocumentViews.FindView(ViewNames.DataView));
                if (Window != null)
                    Window.ActiveView = DocumentViews.FindView(ViewNames.DataView);

                LDataView = DocumentViews.FindView(ViewNames.DataView).Control as IDataView;
                ((IConnectable)LDataView).ConnectionSupport = ConnectionSupport;
                LDataView.ViewData(ADataSet);
            }
        
        }
        finally {
            FOwnDataViewOpenning = false;
        }
    }

    /// <summary>
    /// Called after each user text change; the base does nothing and subclasses may react to edits.
    /// </summary>
    protected virtual void OnContentChanged()
    {
    }

    private void CheckEditor()
    {
        if (FSqlEditor == null)
            throw new InvalidOperationException("Text editor is not created.");
    }

    /// <summary>
    /// Entering the editor or a data view clears the window's selected object.
    /// </summary>
    private void FSqlEditor_Enter(object sender, EventArgs e)
    {
        if (Window != null)
            ((IWindow)Window).SelectedObject = null;
    }

    /// <summary>
    /// Only edits made while FUpdatingText is false (user edits, not SetDocumentText) mark the
    /// document modified and raise OnContentChanged.
    /// </summary>
    private void FSqlEditor_TextChanged(object sender, EventArgs e)
    {
        if (!FUpdatingText)
        {
            SetModified(true);
            FIsModified = true;
            OnContentChanged();
        }
    }

    /// <summary>
    /// Raised by the executor during asynchronous work to refresh the status bar and the window's
    /// document state.
    /// </summary>
    private void OnAsyncOperation(object sender, AsyncOperationEventArgs e)
    {
        if (Window != null)
            UpdateViewStatus(Window.ActiveView);

        if (Window != null)
            Window.OnDocumentStateChanged();
    }

    public virtual bool AllowChangeConnection { get { return false; } }

    public bool ConnectOnActivate
    {
        get { return false; }
        set { }
    }

    /// <summary>
    /// Assigning the same connection again does nothing. A new connection refreshes the active
    /// view's status information when a window and view exist.
    /// </summary>
    public virtual IDataConnectionSupport ConnectionSupport
    {
        get { return FConnectionSupport; }
        set 
        {
            if (FConnectionSupport != value)
            {
                FConnectionSupport = value;
                if (Window != null && Window.ActiveView != null)
                {
                    UpdateViewStatus(Window.ActiveView);
                }
            }
        }
    }

    public Guid Provider
    {
        get { return FProviderObjectFactory.Guid; }
    }

    public void OnConnectionChanging(bool deleting)
    {
       
    }

    public void OnClosing()
    {
        
    }

    #region  IDebugDocument Members

    /// <summary>
    /// Debugging can start only with a connection, an editor with a parser, and a non-empty
    /// language id from the parser. StartDebugSession uses that same id as the debug engine id.
    /// </summary>
    bool IDebugDocument.CanLaunchDebug
    {
        get 
        { 
            return FConnectionSupport != null && 
                FSqlEditor != null && FSqlEditor.Parser != null &&
                ((ParserFactory)FSqlEditor.Parser).GetLanguageId(new Point(-1, -1)) != Guid.Empty; 
        }
    }

    /// <summary>
    /// Documents of this class report themselves as not debuggable, which hides Run to Cursor in
    /// Update_btnRunToCursor.
    /// </summary>
    bool IDebugDocument.Debuggable
    {
        get { return false; }
    }
    #endregion

    #region IErrorProvider Members

    /// <summary>
    /// Every error is added to the global error list. It is drawn in this editor when the editor
    /// exists, the error has a positive line and length, and it belongs to this document. An error
    /// for another moniker is drawn only if a document with that moniker is already open; that
    /// document is obtained through CreateDocument using the error's DocumentName.
    /// </summary>
    public IError AddError(ErrorCategory ACategory, string ANumber, string AMoniker, int ALine, int ACharacter, int ALength)
    {
        DocumentError LSqlError = new DocumentError(this, ACategory, ANumber, AMoniker, ALine, ACharacter, ALength);
        ServiceManager.ErrorList.Add(LSqlError);
        if (FSqlEditor != null && ALine > 0 && ALength > 0 && AMoniker == Moniker)
            MarkErrorLocation(LSqlError);
        else if (AMoniker != Moniker && ServiceManager.Documents.FindDocument(AMoniker) != null)
            ((SqlDocument)ServiceManager.Documents.CreateDocument(LSqlError.DocumentName, Provider, ViewNames.SqlEditorView,
                false, null, null)).MarkErrorLocation(LSqlError);

        return LSqlError;
    }

    /// <summary>
    /// For this document's errors: switches to the editor view, activates the window, and selects
    /// the marker's span if the marker is still valid. For other monikers: opens or gets that
    /// document, creates a window if it has none, and passes navigation to it.
    /// </summary>
    public void NavigateToError(IError AError)
    {
        if (AError.Moniker == Moniker)
        {
            IDocumentView LDocumentView = DocumentViews.FindView(ViewNames.SqlEditorView);
            if (Window.ActiveView != LDocumentView)
                Window.ActiveView = LDocumentView;
            if (ServiceManager.Windows.ActiveWindow != Window)
                Window.Activate();
            
            ITextMarker LMarker = AError.Tag as ITextMarker;
            if (LMarker != null && LMarker.IsValid)
                FSqlEditor.Selection = LMarker.TextSpan;
        }
        else
        {
            IDocument LDocument = ServiceManager.Documents.CreateDocument(AError.Moniker, Provider, ViewNames.SqlEditorView, false, null, null);
            if (LDocument.Window == null)
                ServiceManager.Windows.CreateDocumentWindow(LDocument).Activate();
            ((IErrorProvider)LDocument).NavigateToError(AError);
        }
    }

    /// <summary>
    /// Deletes the error's marker from this editor; markers already invalidated by CloseDocument
    /// are left alone.
    /// </summary>
    public void OnRemoveError(IError AError)
    {
        if (FSqlEditor != null)
        {
            ITextMarker LMarker = AError.Tag as ITextMarker;
            if (LMarker != null && LMarker.IsValid)
                LMarker.Delete();
        }
    }

    #endregion

    #region ICommandTarget Members

    public void RegisterCommandHandlers(string ACommandName, string ACommandGroup, CommandHandler AInvokeHandler, CommandHandler AUpdateHandler)
    {
        FCommandHandlers.RegisterCommandHandlers(ACommandName, ACommandGroup, AInvokeHandler, AUpdateHandler);
    }

    /// <summary>
    /// The local handlers answer first. Unless they return Cancel, the shared CommandRouter is
    /// asked too, and its answer wins unless it is NotHandled. For example, local Handled then
    /// global NotHandled gives Handled, while local Cancel returns Cancel without asking the global
    /// router.
    /// </summary>
    public CommandStatus UpdateCommand(ICommand ACommand)
    {
        CommandStatus oldStatus = FCommandHandlers.UpdateCommand(ACommand);
        if (oldStatus != CommandStatus.Cancel)
        {
            CommandStatus saveStatus = oldStatus;
            oldStatus = CommandRouter.Update(ACommand);
            if (oldStatus == CommandStatus.NotHandled)
            {
                oldStatus = saveStatus;
            }
        }
        return oldStatus;
    }

    /// <summary>
    /// Invocation uses the same two-stage rule as UpdateCommand.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand ACommand)
    {
        CommandStatus oldStatus = FCommandHandlers.InvokeCommand(ACommand);
        if (oldStatus != CommandStatus.Cancel)
        {
            CommandStatus saveStatus = oldStatus;
            oldStatus = CommandRouter.Invoke(ACommand);
            if (oldStatus == CommandStatus.NotHandled)
            {
                oldStatus = saveStatus;
            }
        }
        return oldStatus;
    }

    /// <summary>
    /// Static and based on the active editor, not necessarily this document. The command is visible
    /// when the editor's window is not read-only, the selection has text other than whitespace, and
    /// a parser exists. For script documents it is enabled only with a connection and
    /// IsParserExecutable; any other document enables it.
    /// </summary>
    public static void UpdateExecuteSelectionStatus(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        bool CanExecute = false;
        bool Visible = false;

        if (LTextEditor != null)
        {
            Visible = !IsReadOnlyEditor(LTextEditor) &&
                LTextEditor.SelectedText.Trim('\t', ' ', '\r', '\n') != String.Empty &&
                LTextEditor.Parser != null;
            if (Visible)
            {
                SqlScriptDocument LSqlDocument = LTextEditor.Document as SqlScriptDocument;
                if (LSqlDocument != null)
                    CanExecute = LSqlDocument.ConnectionSupport != null && LSqlDocument.IsParserExecutable();
                else
                    CanExecute = true;
            }

        }

        ACommand.Enabled = CanExecute;
        ACommand.Visible = Visible;
    }

    /// <summary>
    /// Passes an empty range, which ExecuteSqlText treats as the current selection.
    /// </summary>
    public static void ExecuteWholeDocument(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ExecuteSqlText(Rectangle.Empty);
    }

    /// <summary>
    /// Shown only when nothing is selected and a parser exists. It is enabled for non-script
    /// documents, or for script documents that have a connection, allow execution and are not
    /// parser-executable, and then only if the syntax node at the caret passes
    /// SqlNodeOptions.CheckOption with flag 131072.
    /// </summary>
    public static void UpdateExecuteStatementStatus(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        bool CanExecute = false;
        bool Visible = false;

        if (LTextEditor != null)
        {
            Visible = !IsReadOnlyEditor(LTextEditor);
            if (Visible)
            {
                SqlScriptDocument LSqlDocument = LTextEditor.Document as SqlScriptDocument;
                Visible = LTextEditor.SelectedText == String.Empty && LTextEditor.Parser != null;
                if (Visible)
                {
                    CanExecute = LSqlDocument == null ||
                        LSqlDocument.ConnectionSupport != null && LSqlDocument.IsExecutionAllowed() && !LSqlDocument.IsParserExecutable();
                    if (CanExecute)
                    {
                        ISyntaxNode LNode = LTextEditor.Parser.FindNode(LTextEditor.CaretPosition, true) as ISyntaxNode;
                        CanExecute = LNode != null && SqlNodeOptions.CheckOption(LNode.NodeType, 131072);
                    }
                }
            }
        }

        ACommand.Enabled = CanExecute;
        ACommand.Visible = Visible;
    }

    /// <summary>
    /// Executes the range of the syntax node at the caret, held as a Rectangle of start point and
    /// size; nothing happens when no node is found.
    /// </summary>
    public static void ExecuteStatement(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        ISyntaxNode LNode = LTextEditor.Parser.FindNode(LTextEditor.CaretPosition, true) as ISyntaxNode;
        if (LNode == null)
            return;

        ExecuteSqlText(new Rectangle(LNode.Range.StartPoint, LNode.Range.Size));
    }

    /// <summary>
    /// Script documents execute the range themselves. Any other editor's text is copied into a new
    /// script document on the active connectable's connection: the selection for an empty range,
    /// otherwise the text of the range. That document gets a window, is marked modified and is
    /// executed. Without an active connectable nothing happens.
    /// </summary>
    private static void ExecuteSqlText(Rectangle ARange)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        SqlScriptDocument LSqlDocument = LTextEditor.Document as SqlScriptDocument;
        if (LSqlDocument != null)
        {
            LSqlDocument.ExecuteRange(ARange);
            return;
        }

        IConnectable LConnectable = EditorDocumentFactory.GetActiveConnectable();
        if (LConnectable != null)
        {
            IDocument LDocument = ServiceManager.Documents.CreateDocument(EditorDocumentFactory.CreateMoniker(string.Empty, ViewNames.SqlEditorView),
                LConnectable.Provider, ViewNames.SqlEditorView, true, null, null);
            LSqlDocument = LDocument as SqlScriptDocument;
            if (LSqlDocument != null)
            {
                LSqlDocument.ConnectionSupport = LConnectable.ConnectionSupport;
                if (ARange == Rectangle.Empty)
                    LSqlDocument.LoadText(LTextEditor.SelectedText);
                else
                    LSqlDocument.LoadText(LTextEditor.GetText(ARange));

                ServiceManager.Windows.CreateDocumentWindow(LDocument);
                LSqlDocument.SetModified(true);
                LSqlDocument.Reexecute();
            }
        }
    }

    /// <summary>
    /// Walks from the editor's window handle up through its parents to the first window with a
    /// system menu. The editor counts as read-only when that window is not the main window, for
    /// example when it is hosted in a separate top-level window. If no such window is found, it is
    /// not read-only.
    /// </summary>
    private static bool IsReadOnlyEditor(ITextEditor ATextEditor) {
        for (IntPtr LWndPtr = ((Control)ATextEditor).Handle; LWndPtr != IntPtr.Zero; LWndPtr = UnsafeNativeMethods.GetParent(LWndPtr))
        {
            int LStyle = UnsafeNativeMethods.GetWindowLong(LWndPtr, GWL_STYLE);
            if ((LStyle & WS_SYSMENU) != 0) {
                return LWndPtr != ServiceManager.MainWindow.Handle;
            }
        }

        return false;
    }

    /// <summary>
    /// Visible only for an editable editor with a parser while this document has a connection;
    /// enabled only when an object name lies under the caret.
    /// </summary>
    private void Update_mnuParse_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        bool CanExecute = LTextEditor != null && !LTextEditor.ReadOnly &&
            !IsReadOnlyEditor(LTextEditor) &&
            LTextEditor.Parser != null && ConnectionSupport != null;
        ACommand.Visible = CanExecute;
        if (CanExecute)
        {
            ACommand.Enabled = SqlStatementHelper.GetObjectNameUnderCaret(LTextEditor) != null;
        }
        else
        {
            ACommand.Enabled = false;
        }
    }

    /// <summary>
    /// Opens the connection, then replaces the range found by SqlStatementHelper with the SQL it
    /// produced. Any exception is shown as an error message, not thrown.
    /// </summary>
    private void Invoke_mnuParse_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;

        if (LTextEditor != null)
        {
            try
            {
                ConnectionSupport.Open();

                string LSql;
                VelneNo.Common.IRange LSelectionRange;
                if (SqlStatementHelper.GetObjectToParse(LTextEditor, true, out LSql, out LSelectionRange))
                {
                    LTextEditor.ReplaceText(LSelectionRange.StartPoint, LSelectionRange.EndPoint, LSql);
                }
            }
            catch (Exception LException)
            {
                ServiceManager.Messages.ShowError(null, LException);
            }
        }
    }
   
    /// <summary>
    /// Visible and enabled under the same editable, connected and parsed conditions as the parse
    /// command.
    /// </summary>
    private void Update_mnuExecute_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        bool CanExecute = LTextEditor != null && !LTextEditor.ReadOnly &&
            !IsReadOnlyEditor(LTextEditor) && ConnectionSupport != null &&
            LTextEditor.Parser != null;

        ACommand.Enabled = CanExecute;
        ACommand.Visible = CanExecute;
    }

    /// <summary>
    /// Opens the connection and inserts the generated code at the caret through a zero-length
    /// replacement; failures are shown as messages.
    /// </summary>
    private void Invoke_mnuExecute_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;

        if (LTextEditor != null)
        {
            try
            {
                ConnectionSupport.Open();
                
                string LCodeToExecute;
                if (SqlStatementHelper.GetCodeForExecute(LTextEditor, out LCodeToExecute))
                    LTextEditor.ReplaceText(LTextEditor.CaretPosition, LTextEditor.CaretPosition, LCodeToExecute);

            }
            catch (Exception LException)
            {
                ServiceManager.Messages.ShowError(null, LException);
            }
        }
    }

    private void Update_rmnuGotoMemberCtrlShiftB_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        ACommand.Visible = LTextEditor != null && LTextEditor.Document != null;
        ACommand.Enabled = ACommand.Visible;
    }

    /// <summary>
    /// The caret position is read before the outline window is activated, then the outline node at
    /// that position is selected. Nothing happens if the outline window does not exist or the
    /// outline is not a SqlOutlineView.
    /// </summary>
    private void Invoke_rmnuGotoMemberCtrlShiftB_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        if (LTextEditor != null && LTextEditor.Document != null)
        {
            IToolWindow LOutlineWindow = ServiceManager.Windows.FindToolWindow(ViewNames.OutlineWindow);
            if (LOutlineWindow == null)
                return;

            Point LCaretPosition = LTextEditor.CaretPosition;
            ((IWindow)LOutlineWindow).Activate();
            SqlOutlineView LOutline = LTextEditor.Document.GetOutline() as SqlOutlineView;
            if (LOutline != null)
                LOutline.SelectNodeAt(LCaretPosition);
        }
    }

    /// <summary>
    /// The command is always visible; it is enabled only when the SQL parser can navigate to a
    /// declaration from the caret.
    /// </summary>
    public static void UpdateBookmarkStatus(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
       
        bool HasTool = false;
        if (LTextEditor != null)
        {
            ParserFactory LSqlParser = LTextEditor.Parser as ParserFactory;
            if (LSqlParser != null)
            {
                HasTool = LSqlParser.CanNavigateToObjectDeclaration(LTextEditor.CaretPosition, false);
            }
        }
       
        ACommand.Enabled = HasTool; 
        ACommand.Visible = true;
    }

    private static void Invoke_rmnuFindDeclaration_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;

        if (LTextEditor != null)
        {
            ParserFactory LSqlParser = LTextEditor.Parser as ParserFactory;
            if (LSqlParser != null)
            {
                LSqlParser.NavigateToObjectDeclaration(LTextEditor.CaretPosition, false);
            }
        }
    }

    /// <summary>
    /// While a debug session exists, only the status is set to Handled and the command state is
    /// left unchanged. Otherwise availability follows CanDebug, and the Step Into command also gets
    /// its caption and tooltip.
    /// </summary>
    private void Update_mnuStepInto_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        bool HasDebugSession = false;
        IDebuggerService LDebugger = null;
        if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
        {
            LDebugger = ServiceManager.Debugger;
            HasDebugSession = LDebugger.HasDebugSession;
        }

        if (HasDebugSession)
        {
            ACommandStatus = CommandStatus.Handled;
            return;
        }

        ACommand.Enabled = CanDebug();
        ACommand.Visible = ACommand.Enabled;
        if (ACommand.Name == ViewNames.mnuStepInto)
        {
            ACommand.Text = ResourceStrings.StepIntoCaption();
            ACommand.ToolTip = ResourceStrings.StepIntoToolTip();
        }
    }

    /// <summary>
    /// Any command name other than Step Into or Step Over is treated as Step Out.
    /// </summary>
    private void Invoke_mnuStepInto_(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        StepKind LStepKind;
        if (ACommand.Name == ViewNames.mnuStepInto)
            LStepKind = StepKind.StepIn;
        else if (ACommand.Name == ViewNames.mnuStepOver)
            LStepKind = StepKind.StepOver;
        else
            LStepKind = StepKind.StepOut;

        StartDebugSession(this, LStepKind, Point.Empty);
    }

    /// <summary>
    /// Needs an initialized editor; CheckEditor throws otherwise. The debug target carries the
    /// parser's language id as engine id, the document itself as target data, the first step kind,
    /// and an optional run-to point (Point.Empty for plain stepping).
    /// </summary>
    private static void StartDebugSession(SqlDocument ASqlDocument, StepKind AStepKind, Point ARunToPoint)
    {
        ASqlDocument.CheckEditor();

        DebugTarget LDebugTarget = new DebugTarget();
        LDebugTarget.DebugEngineId = ((ParserFactory)ASqlDocument.FSqlEditor.Parser).GetLanguageId(new Point(-1, -1));
        LDebugTarget.TargetType = DebugTargetType.ProcedureEditor;
        LDebugTarget.TargetData = ASqlDocument;
        LDebugTarget.InitialStepKind = AStepKind;
        LDebugTarget.RunToPoint = ARunToPoint;

        ServiceManager.Debugger.StartDebugSession(LDebugTarget);
    }

    /// <summary>
    /// Visible only for debuggable documents. Enabled when no session exists and the document can
    /// launch one, or when a session exists and is in break mode.
    /// </summary>
    private static void Update_btnRunToCursor(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        bool HasDebugSession = false;
        IDebuggerService LDebugger = null;
        if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
        {
            LDebugger = ServiceManager.Debugger;
            HasDebugSession = LDebugger.HasDebugSession;
        }

        ACommand.Visible = LTextEditor != null && LTextEditor.Document != null &&
            LTextEditor.Document is IDebugDocument && ((IDebugDocument)LTextEditor.Document).Debuggable;
        ACommand.Enabled = ACommand.Visible && LTextEditor.Document is IDebugDocument &&
            (!HasDebugSession && ((IDebugDocument)LTextEditor.Document).CanLaunchDebug || HasDebugSession && LDebugger.BreakMode);
    }

    /// <summary>
    /// With a running session, runs to the caret; otherwise starts a new session that steps in and
    /// runs to the caret. Editors whose document is not a SqlDocument are ignored.
    /// </summary>
    private static void Invoke_btnRunToCursor(ICommand ACommand, ref CommandStatus ACommandStatus)
    {
        IDebuggerService LDebugger = ServiceManager.Debugger;
        ITextEditor LTextEditor = ServiceManager.TextEditors.ActiveEditor;
        if (LTextEditor == null)
            return;

        SqlDocument LSqlDoc = LTextEditor.Document as SqlDocument;
        if (LSqlDoc == null)
            return;

        if (LDebugger.HasDebugSession)
            LDebugger.RunToCursor(LSqlDoc, LTextEditor.CaretPosition);
        else
            StartDebugSession(LSqlDoc, StepKind.StepIn, LTextEditor.CaretPosition);
    }

    #endregion
}
