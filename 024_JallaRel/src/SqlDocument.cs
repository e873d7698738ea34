/*
 * Ties an SQL text editor view and a data result view to one document, creating the editor
 * control, the data view control and an asynchronous SQL executor only when first needed. User
 * edits go through editor_TextChanged into SetModified, which announces the change; SetText blocks
 * that path with disableModifiedChanged. The executor returns result sets through ShowData, which
 * shows them in the shared default data window or in this document's own data view, and each
 * executor state change refreshes the status bar. Errors from AddError go to the global error list
 * and, when their position is known, become text markers kept in error.Tag for navigation and
 * removal.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;

internal abstract partial class SqlDocument : Document, IDebugDocument, IErrorProvider, IDisposable
{
	/// <summary>
	/// Stores only the factory; the executor and the view controls are built from it later, on
	/// demand.
	/// </summary>
	public SqlDocument(IDatabaseProviderObjectFactory databaseObjectFactory, IHierarchy hierarchy, INode node, string moniker)
		: base(hierarchy, node, moniker)
	{
        this.databaseObjectFactory = databaseObjectFactory;
	}
	
    /// <summary>
    /// The debug control exists only if GetDebugControl created it, so it is disposed only when
    /// present.
    /// </summary>
    public override void ReleaseResources()
    {
        if (debugControl != null)
            debugControl.Dispose();

        base.Dispose();
    }
    
	#region Public Interface
	
    public virtual string GetText()
    {
        // Returns an empty string, not null, while the editor view has not been created.
        return (textEditor != null) ? textEditor.Text : "";
    }

    public virtual void SetText(string value)
    {
        // Assigning the text fires editor_TextChanged, and this flag keeps that from marking the
        // document modified; the finally block clears it even when CheckTextEditor throws.
        disableModifiedChanged = true;
        try
        {
            CheckTextEditor(); 
            textEditor.Text = value;
            clearView = false;
            // On the first load after the editor is created, errors already in the global list are
            // drawn as markers; MarkErrorInText skips errors whose moniker is not this document's.
            if (firstActivateTextView)
            {
                for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
                    MarkErrorInText(ServiceManager.ErrorList[i]);

                firstActivateTextView = false;
            }
        }
        finally
        {
            disableModifiedChanged = false;
        }
    }
	
    public override void SetModified(bool value)
    {
        base.SetModified(value);
        // True announces a document change; false also clears the editor's own Modified flag so
        // both agree.
        if (value)
            ServiceManager.Documents.OnDocumentChanged(new DocumentEventArgs(this));
        else
            if (textEditor != null)
                textEditor.Modified = false;
    }
    
    public override bool CanRedo()
    {
        // Undo and redo are offered only while the SQL editor view is active; short-circuiting
        // stops at a null window before ActiveView is read.
        return GetWindow() != null && GetWindow().ActiveView.Name == AppKeys.SqlEditorViewName && textEditor.CanRedo;
    }
    
    public override bool CanUndo()
    {
        return GetWindow() != null && GetWindow().ActiveView.Name == AppKeys.SqlEditorViewName && textEditor.CanUndo;
    }
	
	public override void Undo2()
	{
		if (GetWindow().ActiveView.Name == AppKeys.SqlEditorViewName)
		{
			textEditor.Undo();
            clearView = true;
			// The modified state is copied back from the editor, so undoing to the unmodified text
			// clears it; clearView is raised as on any edit.
			SetModified(textEditor.Modified);
		}
	}

	public override void Redo2()
	{
		if (GetWindow().ActiveView.Name == AppKeys.SqlEditorViewName)
		{
			textEditor.Redo();
            clearView = true;
			SetModified(textEditor.Modified);
		}
	}

	public override void Activate2()
	{
        base.OnActivate();
		// UpdateStatusBar acts only when the active view is the SQL editor view.
		UpdateStatusBar(GetWindow().ActiveView);
	}
	
	public override void CloseDocument()
	{
        // A running execution that is not under the debugger is cancelled only after the user
        // agrees; declining throws OperationAbortedException and stops the close.
        if (!GetSqlExecutor().IsIdle() && 
            !ServiceManager.Debugger.IsDocumentDebugging(GetMoniker()))
        {
			if (!ServiceManager.Messages.AskQuestion(null, ResourceStrings.AskForAbort()))
				throw new OperationAbortedException();

			// The executor is detached from the error list and from this document before Cancel
			// runs.
			GetSqlExecutor().SetErrorListEnabled(false);
			GetSqlExecutor().SetErrorProvider(null);
			GetSqlExecutor().Cancel();
		}

		base.OnClose();
        
        // Invalidated markers are skipped by NavigateToError and OnRemoveError, which act only on
        // valid markers.
        if (textEditor != null)
        {
            foreach (ITextMarker textMarker in textEditor.TextMarkers)
				textMarker.IsValid = false;
        }
        ServiceManager.ErrorList.RemoveErrors(this);
	}

	public override Control GetDebugControl()
	{
		// The debug control exists only for the SQL editor view; it is built once around the
		// editor and reused, with its status strip enabled again on later calls.
		if (GetWindow().ActiveView.Control == textEditor)
		{
			if (debugControl == null)
			{
				debugControl = new DebugControl(textEditor);
			}
			else
			{
				debugControl.EnableStatusStrip();
			}

			debugControl.ShowScreen();
			return debugControl;
		}
		else
		{
			return null;
		}
	}
	
	public void MarkErrorInText(IError error)
	{
		ITextMarker textMarker = null;
		if (error.Moniker == GetMoniker() && error.Line > 0 &&error.Column > 0)
		{
			textMarker = textEditor.CreateTextMarker(
				error.Category == ErrorCategory.Error ? TextMarkerType.SquigglyUnderline : TextMarkerType.LightBulb, 
				new Rectangle(
					error.Character - 1, 
					error.Line - 1, 
					textEditor.GetLine(error.Line - 1).Length - error.Character + 1, 
					0));
			
			textMarker.ToolTip = error.Description;
			// The marker is kept on the error so navigation and removal can find it later.
			error.Tag = textMarker;
	
			// A provider already set on the error is kept; only a missing one becomes this
			// document.
			if (error.ErrorProvider == null)
				error.ErrorProvider = this;
		}
	}

	public virtual AsyncSqlExecutor GetSqlExecutor()
	{
		// Built once through the factory key "SqlExecutor" and wired with moniker, connection,
		// this document as error provider, ShowData for results and a handler for state changes;
		// later calls return that same instance.
		if (executor == null)
		{
			executor = (AsyncSqlExecutor)databaseObjectFactory.CreateObject("SqlExecutor");
			executor.SetCancelObserver(GetCancelObserver());
			executor.SetMoniker(GetMoniker());
			executor.SetConnectionSupport(ConnectionSupport);
			executor.SetErrorProvider(this);
			executor.AddShowDataHandler(new ShowDataEventHandler(ShowData));
			executor.AddAsyncOperationStateChangedHandler(new AsyncOperationEventHandler(executor_AsyncOperationStateChanged));
		}

		return executor;
	}
	
	/// <summary>
	/// The base document allows neither connection changes nor SQL execution; derived documents can
	/// override both.
	/// </summary>
	public virtual bool AllowChangeConnection 
	{ 
		get
		{
			return false;
		}
	}

	public virtual bool IsSqlExecutionEnabled()
	{
        return false;
	}
	
    public virtual IDataConnectionSupport ConnectionSupport
    {
        get 
        {
            return connectionSupport;
        }
        set
        {
            // Only a real change refreshes the status bar, and only when a window with an active
            // view exists.
            if (connectionSupport != value)
            {
                connectionSupport = value;
                if (GetWindow() != null && GetWindow().ActiveView != null)
					UpdateStatusBar(GetWindow().ActiveView);
            }
        }
    }
    
	public Guid Provider
	{
		get
		{
			// Passed to CreateDocument when an error leads to another document.
			return databaseObjectFactory.Guid;
		}
	}

	public void OnConnectionChanging(bool deleting)
	{
	}

	public void OnClosing()
	{
	}
	
	#endregion
	
	#region View Handling

	protected virtual void CreateViewControl(IDocumentView view)
	{
        // Controls are built only for views that lack one, chosen by view name; a view with any
        // other name gets no control but is still made visible.
        if (view.Control == null)
		{
			if (view.Name == AppKeys.SqlEditorViewName)
			{
				textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
                ((Control)textEditor).Enter += new EventHandler(ControlOnEnter);
				textEditor.TextChanged += new EventHandler(editor_TextChanged);
				((DocumentView)view).SetControl((Control)textEditor);
				textEditor.Document = this;
				// Makes the next SetText draw the existing error markers.
				firstActivateTextView = true;
			}

			if (view.Name == AppKeys.DataViewName)
			{
				IDataView dataView = ServiceManager.DataView.CreateDataView();
                ((Control)dataView).Enter += new EventHandler(ControlOnEnter);
				((IConnectable)dataView).ConnectionSupport = ConnectionSupport;
				// The data view shares this document's connection and the same executor instance.
				dataView.SqlExecutor = (IAsyncSqlOperation)GetSqlExecutor();
				((DocumentView)view).SetControl((Control)dataView);
			}
		}

		view.Visible = true;
    }
    
	public override void OpenView2(IDocumentView view)
	{
        // The flags are set only when a control is newly created, so opening an existing view
        // again leaves them unchanged.
        if (view.Control == null)
        {
            CreateViewControl(view);
        
            if (view.Control == textEditor)
            {            
                setDataViewInitialFocus = true;
            }
            
            if (view.Name == AppKeys.DataViewName)
            {
                initialActivateQueryResultView = true;
            }
        }

        base.OpenView(view);
        if (view.Name == AppKeys.DataViewName)
        {
            // Opening the data view while the SQL editor or text view is visible runs the script
            // at once when a refresh is needed, a connection exists and the executor is idle;
            // showingData skips this while ShowData is running.
            if (DocumentViews.GetView(AppKeys.SqlEditorViewName).Visible ||
                DocumentViews.GetView(AppKeys.SqlTextViewName).Visible)
            {
                if (NeedSqlTextRefresh() && !showingData)
                {
                    // refreshingSqlText is cleared for the run and restored in finally, even when
                    // the start throws.
                    bool oldRefreshingSqlText = refreshingSqlText;
                    refreshingSqlText = false;
                    try
                    {
                        if (connectionSupport != null && GetSqlExecutor().IsIdle())
                        {
                            StartScript_Internal();
                        }
                        // Cleared after this first attempt whether or not the script ran; until
                        // then ApplyPagingMode ignores the data view's own paging.
                        initialActivateQueryResultView = false;
                    }
                    finally
                    {
                        refreshingSqlText = oldRefreshingSqlText;
                    }
                }
            }
        }
	}
	
    protected virtual void UpdateStatusBar(IDocumentView view)
    {
        if (view.Name == AppKeys.SqlEditorViewName && textEditor is IStatusBarUser)
            ((IStatusBarUser)textEditor).SetInfo();
    }
    
    protected void ApplyPagingMode()
    {
		// Both limits start at 0; the page length then comes from the first source that applies:
		// the own data view once its first activation is over, the default data window when
		// results are redirected and no own data view exists, or the global default. For example,
		// with no own data view, redirection off, DefaultPaginalMode true and DefaultPageLength
		// 100, the page length becomes 100; an own data view not in paginal mode leaves it 0.
		GetSqlExecutor().SetPageLength(0);
        GetSqlExecutor().SetMaxRows(0);
		IDataView dataView = DocumentViews.GetView(AppKeys.DataViewName).Control as IDataView;
		if (dataView != null && !initialActivateQueryResultView)
		{
			if (dataView.PaginalMode)
            {
				GetSqlExecutor().SetPageLength(dataView.PageLength);
            }
		}
		else if ((bool)ServiceManager.Options.GetValue("RedirectToDataWindow") && dataView == null)
		{
			if (ServiceManager.DataView.DefaultDataView.PaginalMode)
            {
				GetSqlExecutor().SetPageLength(ServiceManager.DataView.DefaultDataView.PageLength);
            }
		}
		else if ((bool)ServiceManager.Options.GetValue("DefaultPaginalMode"))
		{
            GetSqlExecutor().SetPageLength((int)ServiceManager.Options.GetValue("DefaultPageLength"));
		}
    }
	
	public void ShowData(DataSet dataSet)
	{
        try
        {
            showingData = true;

            // The shared default data window is used only when the own data view is missing or
            // hidden, the bottom window is not the data view and RedirectToDataWindow is on; a
            // default view that is refreshing falls back to the own view.
            bool demandCreateView = (DocumentViews.GetView(AppKeys.DataViewName) == null) ||
                (!DocumentViews.GetView(AppKeys.DataViewName).Visible);
        
            bool demandCreateWindow = demandCreateView && bottomWindow != AppKeys.DataViewName && 
				(bool)ServiceManager.Options.GetValue("RedirectToDataWindow");

            IDataView dataView = null;
            
            if (demandCreateWindow)
            {
                dataView = ServiceManager.DataView.DefaultDataView;
                if (dataView.IsRefreshing)
                    demandCreateWindow = false;
            }
            
            if (demandCreateWindow)
            {
                // ObserverMode is turned off while the default view loads the data and set back
                // afterwards.
                bool oldObserverMode = (bool)ServiceManager.Options.GetValue("ObserverMode");
                ServiceManager.Options.SetValue("ObserverMode", false);
                ((IConnectable)dataView).ConnectionSupport = ConnectionSupport;
                dataView.ViewData(dataSet);

                if ((bool)ServiceManager.Options.GetValue("ActivateDataWindow"))
                    ServiceManager.DataView.Window.Activate();
                else
                    ServiceManager.DataView.Window.ShowNoActivate();
                
                ServiceManager.Options.SetValue("ObserverMode", oldObserverMode);
            }
            else
            {
                // Otherwise the document's own data view is opened, made active when a window
                // exists, and given the data.
                OpenView(DocumentViews.GetView(AppKeys.DataViewName));
                if (GetWindow() != null)
					GetWindow().ActiveView = DocumentViews.GetView(AppKeys.DataViewName);

				dataView = DocumentViews.GetView(AppKeys.DataViewName).Control as IDataView;
				((IConnectable)dataView).ConnectionSupport = ConnectionSupport;
				dataView.ViewData(dataSet);
            }
        }
        finally
        {
            showingData = false;
        }
	}

	#endregion
	
	#region Internals
	
	/// <summary>
	/// checks if the internal text editor is created. If not,
	/// an exception will be thrown.
	/// </summary>
	private void CheckTextEditor()
	{
		if (textEditor == null)
		{
			throw new System.InvalidOperationException(
				"Text editor is not created.");
		}
	}
	
	private void ControlOnEnter(object sender, EventArgs e)
	{
		// Focusing either control clears the window's selected object.
		if (GetWindow() != null)
            ((IWindow)GetWindow()).SelectedObject = null;
    }

    private void editor_TextChanged(object sender, EventArgs e)
    {
        // User edits mark the document modified and notify derived classes through
        // OnEditorChanged; the assignment made by SetText is filtered out here.
        if (!disableModifiedChanged)
        {
            SetModified(true);
            clearView = true;
			OnEditorChanged();
        }
    }

    /// <summary>
    /// called if the sql text has changed.
    /// </summary>
    protected virtual void OnEditorChanged()
    {
    }

    /// <summary>
    /// Both the status bar refresh and the window state update need a window.
    /// </summary>
    private void executor_AsyncOperationStateChanged(object sender, AsyncOperationEventArgs e)
    {
        if (GetWindow() != null)
            UpdateStatusBar(GetWindow().ActiveView);

        if (GetWindow() != null)
            GetWindow().OnDocumentStateChanged();
    }
    
    #endregion

    #region IDebugDocument

    bool IDebugDocument.CanLaunchDebug
    {
        get 
        {
            // Debugging needs a connection, an editor with a parser, and a language id from that
            // parser other than Guid.Empty.
            return connectionSupport != null &&
                textEditor != null && 
                textEditor.Parser != null &&
                ((ILanguageService)textEditor.Parser).GetLanguageId(new Point(-1, -1)) != Guid.Empty;
        }
    }

    bool IDebugDocument.CanSetBreakpoint
    {
        get { return false; }
    }

	public virtual void LaunchDebug()
	{
		CheckTextEditor();
        
        // Returns without a message when any debug session already runs; the engine is picked by
        // the same language id that CanLaunchDebug checks, and this document is the target.
        if (ServiceManager.Debugger.HasDebugSession)
            return;
        
        DebugTarget debugTarget = default(DebugTarget);
        debugTarget.DebugEngineId = ((ILanguageService)textEditor.Parser).GetLanguageId(new Point(-1, -1));
        debugTarget.TargetType = DebugTargetType.Document;
        debugTarget.TargetData = this;
        
        try
        {
            ServiceManager.Debugger.StartDebugSession(debugTarget);
        }
        catch (Exception e)
        {
            // A failed start is shown to the user instead of propagating.
            ServiceManager.Messages.ShowError(null, e);
        }
    }
    #endregion

    #region IErrorProvider members

    public IError AddError(ErrorCategory category, string provider, string moniker, int line, int column, int character)
    {
        DocumentError error = new DocumentError(this, category, provider, moniker, line, column, character);
        // Every error is listed first; marking then depends on which document it belongs to.
        ServiceManager.ErrorList.Add(error);

        // An error for this document is marked when the editor exists and line and character are
        // positive; an error for another open document is marked in that document; errors for
        // documents that are not open are only listed.
        if (textEditor != null && line > 0 && character > 0 && moniker == GetMoniker())
        {
            MarkErrorInText(error);
        }
        else if (moniker != GetMoniker() && ServiceManager.Documents.FindDocument(moniker) != null)
        {
            SqlDocument document = (SqlDocument)ServiceManager.Documents.CreateDocument(error.GetDocumentMoniker(), Provider, AppKeys.SqlEditorViewName, false, null, null);
            document.MarkErrorInText(error);
        }

        return error;
    }
    
    public void NavigateToError(IError error)
    {
        // For this document the SQL editor view and its window are brought forward and the
        // marker's span selected while the marker is valid; otherwise the other document is
        // opened, given a window if it has none, and asked to navigate.
        if (error.Moniker == GetMoniker())
        {
            IDocumentView view = DocumentViews.GetView(AppKeys.SqlEditorViewName);
            if (GetWindow().ActiveView != view)
                GetWindow().ActiveView = view;

            if (ServiceManager.Windows.ActiveWindow != GetWindow())
                ((IWindow)GetWindow()).Activate();

            ITextMarker textMarker = error.Tag as ITextMarker;
			if ((textMarker != null) && textMarker.IsValid)
                textEditor.SelectionRect = textMarker.TextSpan;
        }
        else
        {
            IDocument document = ServiceManager.Documents.CreateDocument(error.Moniker, Provider, AppKeys.SqlEditorViewName, false, null, null);
            if (document.Window == null)
                ((IWindow)ServiceManager.Windows.CreateDocumentWindow(document)).Activate();

            ((IErrorProvider)document).NavigateToError(error);
        }
    }
    
    public void OnRemoveError(IError error)
    {
        // Deletes the marker only while the editor exists and the marker is still valid, so
        // markers invalidated by CloseDocument are left alone.
        if (textEditor != null)
        {
            ITextMarker textMarker = error.Tag as ITextMarker;
			if ((textMarker != null) && textMarker.IsValid)
                textMarker.Delete();
        }
    }
    #endregion
}
