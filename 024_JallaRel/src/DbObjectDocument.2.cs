/*
 * Presents a database object as an editable document with up to two views, a design view and a
 * source text view, both created by the object itself. BindDbObject builds the views and
 * subscribes to the explorer and object events, and OnDisposing detaches those handlers. An edit
 * in either view marks the document modified. delayedSave also records source-text edits that have
 * not been applied, so closing, toggling and saving know which view holds the pending change.
 * SaveDocument applies and executes the active view's changes and then refreshes the other view,
 * while external change, delete and invalidation events may reload or close the document.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal class DbObjectDocument: DocumentBase, IConnectedDocument
{
	private DbObject dbObject;
	private ObjectDesignView designView;
	private OracleObjectEditor textEditView;
	/// <summary>
	/// True while the source text view holds edits not yet applied; text edits and BeginEdit set
	/// it, and a save from the source view, RevertChanges or a full reset in ToggleEditMode clear
	/// it.
	/// </summary>
	private bool delayedSave;
	/// <summary>
	/// Set only while SaveDocument runs, so change notifications arriving meanwhile do not prompt
	/// to reread the object; the Oracle subclass also reads it to decide whether to report server
	/// messages.
	/// </summary>
	protected bool saveProcessing;
	private NodeEventHandler nodeChildrenInvalidated;
	private DbObjectEventHandler dbObjectChanged;
	private DbObjectEventHandler dbObjectDeleted;

	/// <summary>
	/// Detaches the object from both views before unsubscribing from the shared event services,
	/// then runs the base disposal, which disposes the view controls and the window.
	/// </summary>
	public override void OnDisposing()
	{
		dbObject = null;
		if (designView != null)
			designView.DbObject = null;
		if (textEditView != null)
			textEditView.DbObject = null;
		ServiceManager.Explorer.NodeChildrenInvalidated -= new NodeEventHandler(OnNodeChildrenInvalidated);
		ServiceManager.DbObjectEvents.DbObjectChanged -= new DbObjectEventHandler(OnDbObjectChanged);
		ServiceManager.DbObjectEvents.DbObjectDeleted -= new DbObjectEventHandler(OnDbObjectDeleted);
		base.Dispose();
	}

	//*****************************************************************************
	#region Constructors and Destructor

	public DbObjectDocument(DbObject dbObject)
	{
		// Only this overload binds at construction; the parameterless constructor leaves the
		// document unbound until BindDbObject is called.
		BindDbObject(dbObject);
	}

	public DbObjectDocument()
	{
	}

	#endregion

	//*****************************************************************************
	#region Properties

	public DbObject GetDbObject()
	{ 
		return dbObject;
	}

	#endregion

	//*****************************************************************************
	#region Methods

	public override string GetTitle()
	{
		// A non-empty base title takes precedence; otherwise the object's display name is used.
		string title = base.GetTitle();
		if (title != "")
			return title;
		return dbObject.DisplayName;
	}

	public virtual void BindDbObject(DbObject dbObject)
	{
		this.dbObject = dbObject;
		// CreateScriptPage supplies the design view and CreatePropertyPage the text editor; either
		// may be null, and both cases are handled below.
		designView = (ObjectDesignView)dbObject.CreateScriptPage();
		textEditView = (OracleObjectEditor)dbObject.CreatePropertyPage();

		DocumentView firstView = null;
		if (designView != null)
		{
			firstView = new DocumentView(ObjectTypes.Design, ResourceStrings.DesignTitle(),
				ServiceManager.Commands.Contexts[designView.ContextMenuType],
				IconProvider.GetImage(1304), IconProvider.GetImage(1404));
			firstView.Control = designView;
			firstView.DocumentUpdatedState = true;
			designView.DbObject = dbObject;
			designView.Document = this;
			designView.ModifiedChanged += new EventHandler(OnDocumentDesignViewModifiedChanged);
		}

		// The source view always exists: it uses the object's editor when one is supplied,
		// otherwise a read-only SourceEditor bound to the connection's factory.
		DocumentView secondView = new DocumentView(ObjectTypes.Text, ResourceStrings.SourceTitle(),
			null,
			IconProvider.GetImage(1300), IconProvider.GetImage(1400));
		secondView.DocumentUpdatedState = true;

		SourceEditor editor;
		if (textEditView == null)
		{
			editor = new SourceEditor();
			editor.Factory = GetDbObject().ConnectionSupport.Factory;
			editor.ReadOnly = true;
		}
		else
		{
			editor = textEditView;
			textEditView.ModifiedChanged += new EventHandler(OnDocumentEditViewModifiedChanged);
			textEditView.DbObject = dbObject;
			// Seeds delayedSave from the document's current modified state.
			delayedSave = IsModified;
		}
		editor.Enter += new EventHandler(Editor_Enter);
		secondView.Control = editor;
		
		// With an editor the source view is added first and the design view after it, if present;
		// without one the design view comes first and the read-only source second.
		if (textEditView != null)
		{
			views.Add(secondView);
			if (firstView != null)
				views.Add(firstView);
		}
		else
		{
			views.Add(firstView);
			views.Add(secondView);
		}

		// Delegates are kept in fields and subscribed to the explorer and object-event services;
		// OnDisposing removes handlers for the same methods.
		nodeChildrenInvalidated = new NodeEventHandler(OnNodeChildrenInvalidated);
		dbObjectChanged = new DbObjectEventHandler(OnDbObjectChanged);
		dbObjectDeleted = new DbObjectEventHandler(OnDbObjectDeleted);
		ServiceManager.Explorer.NodeChildrenInvalidated += nodeChildrenInvalidated;
		ServiceManager.DbObjectEvents.DbObjectChanged += dbObjectChanged;
		ServiceManager.DbObjectEvents.DbObjectDeleted += dbObjectDeleted;
	}

	public override bool IsObjectViewActive()
	{
		// True only when the source editor is the active view's control and it reports object
		// mode.
		return Window.ActiveView.Control == textEditView && textEditView.IsObjectMode();
	}

	public override void ActivateDocument()
	{
		// The base activation runs the one-time startup tasks on first use; then the design view
		// is made visible and the status bar is refreshed for the active view.
		base.OnActivate ();
		if (designView != null)
			((Control)designView).Visible = true;
		ActivateView(Window.ActiveView);
	}

	public override void ConfirmClose(IDocumentView activeView, ref bool cancel)
	{
		// Prompts only when the design view is active and the source still has unapplied edits.
		// Answer 0 saves and cancels the close if the save fails. Answer 1 reverts the source and
		// clears the flag, but cancels for an object not yet created. Any other answer cancels.
		if (activeView.Control == designView && delayedSave)
		{
			IMessageService messages = ServiceManager.Messages;

			int answer = messages.ShowCustomMessage(null, ResourceStrings.AskSaveSourceChanges(), Application.SafeTopLevelCaptionFormat, 
				new string[3] { "&Yes", "&No", "&Cancel" }, 0, MessageBoxIcon.Question);

			if (answer == 0)
				cancel = !ServiceManager.Documents.SaveDocument(this, false);
			else if (answer == 1)
			{
				if (!dbObject.IsNotCreated)
				{
					textEditView.RevertSource();
					delayedSave = false;
				}
				else cancel = true;
			}
			else cancel = true;
		}
	}

	public override void UpdateViewTitle(IDocumentView activeView)
	{
		// Switching to a non-design view copies the design view's script into it: the full script
		// when there is no editor (the read-only source view), otherwise only the change script.
		if (activeView.Control != designView && designView != null)
		{
			if (textEditView == null)
				activeView.Control.Text = designView.GetScript();
			else
				activeView.Control.Text = designView.GetChangeScript();
		}
		ActivateView(activeView);
	}

	void ActivateView(IDocumentView activeView)
	{
		// The status bar shows the connection name and title, or the object-control label when
		// there is no connection; for the source view it adds line count and caret row and column.
		ServiceManager.StatusBar.Clear();
		if (GetDbObject().ConnectionSupport == null)
			ServiceManager.StatusBar.Text = ResourceStrings.ObjectControl() + " - " + GetTitle();
		else
			ServiceManager.StatusBar.Text = ServiceManager.Connections.GetConnection(GetDbObject().ConnectionSupport).Name + " - " + GetTitle();
		if (activeView != null && activeView.Name == ObjectTypes.Text)
		{
			SourceEditor editorView = activeView.Control as SourceEditor;
			ServiceManager.StatusBar.SetLineColumnChar(editorView.GetLineCount(), editorView.GetCaretRow(), editorView.GetCaretColumn());
		}
	}

	public override void SaveDocument(string filename)
	{
		bool modified = false;

		// Does nothing unless the document is modified; this document's earlier errors are cleared
		// first.
		if (IsModified)
		{
			ServiceManager.ErrorList.Clear(this);
			saveProcessing = true;
			try
			{
				ChildFactory view;
				// Changes come from the source editor when it is the active control, otherwise
				// from the design view; the view executes its result only when ApplyChanges
				// reports that something was applied.
				if (Window.ActiveView.Control == textEditView)
				{
					view = (ChildFactory)Window.ActiveView.Control;
					modified = view.ApplyChanges();
					if (modified)
					{
						view.Execute();
						if (designView != null)
						{
							// IgnoreChange is set around Restore so that reloading the design view
							// is not counted as an edit.
							designView.IgnoreChange = true;
							designView.Restore();
							designView.IgnoreChange = false;
						}
					}
				}
				else
				{
					view = designView;
					modified = view.ApplyChanges();
					if (modified)
					{
						view.Execute();
						// After a design-view save, the source editor reloads its text from the
						// executed object.
						if (textEditView != null)
							textEditView.ReloadSource();
					}
				}
				if (modified)
				{
					SetModified(false);
					// delayedSave is cleared only when the source view was active; a design-view
					// save leaves it unchanged.
					if (textEditView != null && Window.ActiveView == views.GetView(ObjectTypes.Text))
						delayedSave = false;
				}
			}
			finally
			{
				// Reset in finally so a failing ApplyChanges or Execute does not leave
				// saveProcessing set.
				saveProcessing = false;
			}
		}
	}

	public override void ShowDocumentError(IError error)
	{
		SqlDocument.ShowErrorLocation(this, error);
	}

	public void RevertChanges()
	{
		// Clears the pending source-edit flag, then reloads through the document's Undo.
		delayedSave = false;
		Undo();
	}

	public override void ToggleEditMode()
	{
		// Notifications stay suppressed for the whole toggle; re-enabling them in finally sends
		// one state-change notification to the window.
		SetNotifySuppressed(true);
		try
		{
			// From the design view, or when no source edits are pending, both views are reset: the
			// design view is restored, and the source is reverted in the editor or replaced with
			// the object's DDL in the read-only view.
			if (Window.ActiveView.Name == ObjectTypes.Design || !delayedSave)
			{
				if (designView != null)
				{
					designView.IgnoreChange = true;
					designView.Restore();
					designView.IgnoreChange = false;
				}
				if (textEditView != null)
					textEditView.RevertSource();
				else
					Views[ObjectTypes.Text].Control.Text = dbObject.GetDdl();
				SetModified(false);
			}
			else if (textEditView != null)
			{
				// Otherwise only the last text edit is undone, and both the flag and the modified
				// state follow whether the text still differs.
				textEditView.UndoText();
				delayedSave = textEditView.IsTextChanged();
				SetModified(delayedSave);
			}
		}
		finally
		{
			SetNotifySuppressed(false);
		}
	}

	public override void BeginEdit()
	{
		// Reapplies the last undone text edit and marks the source as holding pending edits.
		textEditView.RedoText();
		delayedSave = true;
		SetModified(true);
	}

	private void OnDocumentDesignViewModifiedChanged(object sender, EventArgs e)
	{
		SetModified(true);
	}

	private void OnDocumentEditViewModifiedChanged(object sender, EventArgs e)
	{
		// A design edit only marks the document modified; a text edit also flags pending source
		// edits.
		SetModified(true);
		delayedSave = true;
	}

	private void Editor_Enter(object sender, EventArgs e)
	{
		// Entering the source editor clears the window's selected object.
		if (Window != null)
			((IWindow)Window).SelectedObject = null;
	}

	void OnNodeChildrenInvalidated(object sender, NodeEventArgs args) 
	{
		// Reacts when the invalidated node is this object or a direct child of it, and reloads
		// only an unmodified document so user edits survive.
		if (args.NodeSite.Node == GetDbObject() || (args.NodeSite.Parent != null && args.NodeSite.Parent.Node == GetDbObject()))
		{
			if (!IsModified)
				Undo();
		}
	}

	void OnDbObjectChanged(object sender, JallaRel.DbTools.DbObjectEventArgs args) 
	{
		if (args.DbObject == GetDbObject()) 
		{
			// Outside a save, an unmodified document reloads silently, and a modified one reloads
			// only if the user agrees to reread; during a save, or when the user declines, the
			// design view only updates its state.
			if (!saveProcessing)
			{
				if (!IsModified || ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings.ObjectReread(), GetTitle()))
				{
					RevertChanges();
					return;
				}
			}
			if (designView != null)
				designView.UpdateState();
		}
	}

	void OnDbObjectDeleted(object sender, JallaRel.DbTools.DbObjectEventArgs args)
	{
		if (args.DbObject == GetDbObject())
		{
			// Yes closes the document and discards changes; No keeps it open, marks the object as
			// not created and the document modified, and refreshes the window state.
			if (ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings.ObjectDeleted(), GetTitle()))
				ServiceManager.Documents.CloseDocument(this, SaveChanges.AlwaysDiscard);
			else 
			{
				GetDbObject().IsNotCreated = true;
				SetModified(true);
				Window.OnDocumentStateChanged();
			}
		}
	}
	#endregion

	bool IConnectedDocument.AllowChangeConnection
	{
		// The connection cannot be changed: the ConnectionSupport setter ignores assignments, and
		// its getter returns null for an unbound document.
		get { return false; }
	}

	IDataConnectionSupport IConnectedDocument.ConnectionSupport 
	{
		get 
		{
			if (dbObject == null) return null;
			return dbObject.ConnectionSupport; 
		}
		set
		{
		}
	}

	Guid IConnectedDocument.Provider
	{
		// Read through the bound object's connection support.
		get { return dbObject.ConnectionSupport.Provider; }
	}

	public override Image GetIcon()
	{
		return GetDbObject().Icon;
	}
}
