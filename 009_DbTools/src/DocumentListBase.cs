/*
 * Keeps the list of open documents, tracks which one is active, and raises activated, deactivated,
 * closed and saved events. A static toolbar built by SetupUserInterface holds a Connect button, a
 * connection combo box and Begin, Commit and Rollback transaction buttons. SetupUserInterface must
 * run before any document is activated, because activation, connection events and explorer node
 * events all refresh that combo box. Activation can be postponed: while batchDepth is above zero,
 * SetActiveDocument only records deferredActiveDocument, and the subclass applies it when the
 * batch ends. Removing an entry from the collection raises DocumentClosed through the
 * CollectionBase hook.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

using JallaRel.DbTools;

/*<summary cref="DocumentListBase">
* Serviço de uso interno responsável por gerenciar os <see cref="IDocument"/>s abertos na aplicação.
* </summary>*/
/// <include file='doc.xml' path='doc/class[@name="DocumentListBase"]/*' />
internal abstract partial class DocumentListBase : CollectionBase, IDocumentService
{
	/// <summary>
	/// Static, so the toolbar and combo box are shared by every instance and created once by
	/// SetupUserInterface.
	/// </summary>
	private static ICommandBar commandBar;
	private static ICommandBarComboBox connectionComboBox;
	/// <summary>
	/// Index of the combo entry whose connection is applied to the active document, or -1 when
	/// there is none. OnConnectionsChanged acts only when the selection differs from this value.
	/// </summary>
	private static int selectedConnectionIndex = -1;

	protected IDocument activeDocument;
	/// <summary>
	/// The document to activate once batchDepth falls back to zero. ActivateDocument resets it to
	/// null.
	/// </summary>
	protected IDocument deferredActiveDocument;
	/// <summary>
	/// Nesting level of batch operations. While it is above zero, SetActiveDocument defers instead
	/// of activating.
	/// </summary>
	protected int batchDepth;

	private DocumentEventHandler activatedHandlers;
	private DocumentEventHandler closedHandlers;
	private DocumentEventHandler deactivatedHandlers;
	private DocumentEventHandler savedHandlers;

	#region DocumentListBase()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.DocumentListBase"]/*' />
	public DocumentListBase()
	{
		batchDepth = 0;
		ServiceManager.DbObjectEvents.DbObjectDeleted += new DbObjectEventHandler(OnDbObjectDeleted);
		// Deleted and changed events share one handler, which refreshes the combo box only when
		// the object is an IDataConnection.
		ServiceManager.DbObjectEvents.DbObjectChanged += new DbObjectEventHandler(OnDbObjectDeleted);	
		// A newly added explorer node may be a connection that documents without one can adopt;
		// see OnNodeAdded.
		ServiceManager.Explorer.NodeAdded += new NodeEventHandler(OnNodeAdded);
	}
	#endregion

	#region SetupUserInterface()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.SetupUserInterface"]/*' />
	public static void SetupUserInterface()
	{
		int instrumentationToken = Tracer.InstrumentationBegin("DocumentsService.SetupUI");

		ICommandCollection commands = ServiceManager.Commands.GlobalCommands;

		commandBar = ServiceManager.CommandBars.Add(CommandBarType.Docked, CommandNames.ComboBoxCommand, Resources.OpenTools);

		ICommand cmd;

		cmd = commands.Add(CommandNames.Connect, Resources.Connect, Resources.ConnectTip,
			(Image) ImageLibrary.GetImage(206), new EventHandler(AddConnectionClick), null);
		// Connect is always enabled and has no update handler, unlike the transaction commands.
		cmd.Enabled = true;
		commandBar.AddControl(cmd, false);

		cmd = commands.Add("ComboBoxCommand", string.Empty, string.Empty, null, null, null);
		// The combo box command has no click or update handler; selection changes arrive through
		// the Change event wired below.
		connectionComboBox = (ICommandBarComboBox) commandBar.AddControl(cmd, CommandBarControlType.ComboBox, - 1);
		((ICommandBarControl) connectionComboBox).Caption = Resources.CurrentConnection;
		((ICommandBarControl) connectionComboBox).Enabled = false;
		((ICommandBarControl) connectionComboBox).ToolTip = Resources.CurrentConnectionTip;
		// The combo box starts disabled; RefreshConnectionList enables it whenever the active
		// document is an IConnectedDocument.
		connectionComboBox.Width = 150;

		connectionComboBox.Change += new EventHandler(OnConnectionsChanged);

		// Each transaction command pairs a click handler with an update handler that enables it
		// from the active document's connection state.
		cmd = commands.Add(CommandNames.Transaction, Resources.StartTransaction, Resources.StartTransactionTip,
			(Image) ImageLibrary.GetImage(203), new EventHandler(BeginTransactionClick),
			new EventHandler(UpdateBeginTransactionState));
		commandBar.AddControl(cmd, true);

		cmd = commands.Add(CommandNames.Commit, Resources.Commit, Resources.CommitTip,
			(Image) ImageLibrary.GetImage(204), new EventHandler(CommitClick),
			new EventHandler(UpdateCommitState));
		commandBar.AddControl(cmd, false);

		cmd = commands.Add(CommandNames.Rollback, Resources.Rollback, Resources.RollbackTip,
			(Image) ImageLibrary.GetImage(205), new EventHandler(RollbackClick),
			new EventHandler(UpdateRollbackState));
		commandBar.AddControl(cmd, false);

		commandBar.Visible = true;

		Tracer.InstrumentationEnd(instrumentationToken);
	}
	#endregion
	
	#region Unload()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.Unload"]/*' />
	public virtual void Unload()
	{
	}
	#endregion

	#region AddDocument()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.AddDocument"]/*' />
	public virtual int AddDocument(IDocument document)
	{
		// Returns the index from the underlying list. There is no duplicate check, so the same
		// document can be added twice.
		return List.Add(document);
	}
	#endregion

	#region RemoveDocument()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.RemoveDocument"]/*' />
	public virtual int RemoveDocument(IDocument document)
	{
		// Compares references and removes only the first match.
		for (int i = 0; i < Count; i++)
		{
			if (this[i] == document)
			{
				RemoveAt(i);
				// Returns 0 on success and -1 when the document is absent; neither value is a list
				// index.
				return 0;
			}
		}
		return -1;
	}
	#endregion

	#region OnRemoveComplete()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnRemoveComplete"]/*' />
	protected override void OnRemoveComplete(int index, object value)
	{
		IDocument document = (IDocument) value;
		// CollectionBase calls this after every removal, so any RemoveAt on this list raises
		// DocumentClosed.
		this.OnDocumentClosed(new DocumentEventArgs(document));
		// The active document is cleared here only when the last document goes. The active window
		// is cleared too if it is the removed document's window. Otherwise activeDocument is left
		// unchanged here.
		if (Count == 0)
		{
			this.SetActiveDocument(null);
			if (ServiceManager.Windows.ActiveWindow == document.Window)
			{
				((WindowListBase) ServiceManager.Windows).SetActiveWindow(null);
			}
		}
		// Runs on every removal, whether or not the list became empty.
		ServiceManager.PropertyBrowser.UpdateSelectedObject();
	}
	#endregion

	#region ActivateDocument()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.ActivateDocument(JallaRel.DbTools.IDocument)"]/*' />
	protected void ActivateDocument(IDocument document)
	{
		// Re-activating the current document does nothing, so no duplicate events fire.
		if (activeDocument != document)
		{
			if (activeDocument != null)
			{
				// Order of steps: raise deactivated for the old document, switch the command
				// context, store the new document, refresh the combo box, then raise activated.
				this.OnDocumentDeactivated(new DocumentEventArgs(activeDocument));
			}
			// A non-null document must have a window with an active view. That view's context, if
			// any, becomes active; otherwise the current active context is deactivated.
			if (document != null && document.Window.ActiveView.Context != null)
			{
				document.Window.ActiveView.Context.Activate();
			}
			else if (ServiceManager.Commands.Contexts.ActiveContext != null)
			{
				ServiceManager.Commands.Contexts.ActiveContext.Deactivate();
			}
			activeDocument = document;
			// Must come after the assignment above, because RefreshConnectionList reads
			// activeDocument to fill the list.
			RefreshConnectionList();
			if (activeDocument != null)
			{
				this.OnDocumentActivated(new DocumentEventArgs(activeDocument));
			}
			
			// Any pending deferred activation is satisfied by this one.
			deferredActiveDocument = null;
		}
	}
	#endregion

	#region Handling IDocumentService.this[]
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.this(System.Int32)"]/*' />
	IDocument IDocumentService.this[int index]
	{
		get
		{
			// Indexes the CollectionBase list; an out-of-range index throws from the list.
			return (IDocument) this.List[index];
		}
	}
	#endregion
	
	#region Handling IDocumentService.ActiveDocument
	IDocument IDocumentService.ActiveDocument
	{
		get
		{
			return activeDocument;
		}
	}
	
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.SetActiveDocument"]/*' />
	public virtual void SetActiveDocument(IDocument document)
	{
		// Inside a Lock/Unlock batch only the last requested document is kept, and it is activated
		// at Unlock. For example, several activation requests made while documents close in one
		// batch produce a single activation.
		if (batchDepth > 0)
		{
			deferredActiveDocument = document;
		}
		else
		{
			this.ActivateDocument(document);
		}
	}
	#endregion

	#region Handling IDocumentService.OnDocumentActivated
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnDocumentActivated(JallaRel.DbTools.DocumentEventArgs)"]/*' />
	public virtual void OnDocumentActivated(DocumentEventArgs e)
	{
		// Each On* method invokes its handler list only when a subscriber exists. The explicit
		// event accessors add to and remove from the matching private delegate.
		if (activatedHandlers != null)
		{
			activatedHandlers(this, e);
		}
	}

	event DocumentEventHandler IDocumentService.DocumentActivated
	{
		add
		{
			activatedHandlers += value;
		}
		remove
		{
			activatedHandlers -= value;
		}
	}
	#endregion

	#region Handling IDocumentService.OnDocumentClosed
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnDocumentClosed(JallaRel.DbTools.DocumentEventArgs)"]/*' />
	public virtual void OnDocumentClosed(DocumentEventArgs e)
	{
		if (closedHandlers != null)
		{
			closedHandlers(this, e);
		}
	}
	
	event DocumentEventHandler IDocumentService.DocumentClosed
	{
		add
		{
			closedHandlers += value;
		}
		remove
		{
			closedHandlers -= value;
		}
	}
	#endregion

	#region Handling IDocumentService.OnDocumentDeactivated
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnDocumentDeactivated(JallaRel.DbTools.DocumentEventArgs)"]/*' />
	public virtual void OnDocumentDeactivated(DocumentEventArgs e)
	{
		if (deactivatedHandlers != null)
		{
			deactivatedHandlers(this, e);
		}
	}
	
	event DocumentEventHandler IDocumentService.DocumentDeactivated
	{
		add
		{
			deactivatedHandlers += value;
		}
		remove
		{
			deactivatedHandlers -= value;
		}
	}
	#endregion

	#region Handling IDocumentService.OnDocumentSaved
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnDocumentSaved(JallaRel.DbTools.DocumentEventArgs)"]/*' />
	public virtual void OnDocumentSaved(DocumentEventArgs e)
	{
		if (savedHandlers != null)
		{
			savedHandlers(this, e);
		}
	}

	event DocumentEventHandler IDocumentService.DocumentSaved
	{
		add
		{
			savedHandlers += value;
		}
		remove
		{
			savedHandlers -= value;
		}
	}
	#endregion

	#region Handling Commands events

	#region Connection handling
	public static void AddConnectionClick(object sender, EventArgs e)
	{
		ServiceManager.Connections.PromptAndAddConnection();

	}

	public static void BeginTransactionClick(object sender, EventArgs e)
	{
		// Acts on the connection service's current connection, while the update handler enables
		// the button from the active document's connection support. Nothing happens if a
		// transaction is already open.
		IDataConnection currentConnection = (IDataConnection) ServiceManager.Connections.CurrentConnection;
		if (currentConnection != null && !currentConnection.InTransaction)
		{
			try
			{
				currentConnection.ConnectionSupport.BeginTransaction();
                // The output line is written only after BeginTransaction returns without throwing;
                // any exception is shown as an error instead.
                ServiceManager.Output.OutputString(string.Format(Resources.TransactionStarted, currentConnection.Name));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}

	public static void UpdateBeginTransactionState(object sender, EventArgs e)
	{
		// The sender is the command whose Enabled state is set. It is enabled only for a connected
		// document with an open connection that is not in a transaction.
		IConnectedDocument activeDoc = ServiceManager.Documents.ActiveDocument as IConnectedDocument;
		((ICommand) sender).Enabled = activeDoc != null &&
			activeDoc.ConnectionSupport != null &&
			activeDoc.ConnectionSupport.IsOpen &&
			!activeDoc.ConnectionSupport.InTransaction;
	}

	public static void CommitClick(object sender, EventArgs e)
	{
		IDataConnection currentConnection = (IDataConnection) ServiceManager.Connections.CurrentConnection;
		if (currentConnection != null && currentConnection.InTransaction)
		{
			try
			{
				// Commit and Rollback follow the same pattern and run only while the current
				// connection is in a transaction.
				currentConnection.ConnectionSupport.Commit();
                ServiceManager.Output.OutputString(string.Format(Resources.TransactionCommitted, currentConnection.Name));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}

	public static void UpdateCommitState(object sender, EventArgs e)
	{
		// Commit and Rollback share this rule: enabled only while the active connected document's
		// connection is open and inside a transaction.
		IConnectedDocument activeDoc = ServiceManager.Documents.ActiveDocument as IConnectedDocument;
		((ICommand) sender).Enabled = activeDoc != null &&
			activeDoc.ConnectionSupport != null &&
			activeDoc.ConnectionSupport.IsOpen &&
			activeDoc.ConnectionSupport.InTransaction;
	}

	public static void RollbackClick(object sender, EventArgs e)
	{
		IDataConnection currentConnection = (IDataConnection) ServiceManager.Connections.CurrentConnection;
		if (currentConnection != null && currentConnection.InTransaction)
		{
			try
			{
				currentConnection.ConnectionSupport.Rollback();
                ServiceManager.Output.OutputString(string.Format(Resources.TransactionRolledback, currentConnection.Name));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}

		}
	}

	public static void UpdateRollbackState(object sender, EventArgs e)
	{
		IConnectedDocument activeDoc = ServiceManager.Documents.ActiveDocument as IConnectedDocument;
		((ICommand) sender).Enabled = activeDoc != null &&
			activeDoc.ConnectionSupport != null &&
			activeDoc.ConnectionSupport.IsOpen &&
			activeDoc.ConnectionSupport.InTransaction;
	}
	#endregion

	#region DbObjectEvents
	private void OnDbObjectDeleted(object sender, DbObjectEventArgs e)
	{
		// Any other kind of database object is ignored.
		if (e.DbObject is IDataConnection)
		{
			this.RefreshConnectionList();
		}
	}
	private static void OnConnectionsChanged(object sender, EventArgs e)
	{
		IConnectedDocument doc = ServiceManager.Documents.ActiveDocument  as IConnectedDocument;
		// When the active document has no connection support, combo changes are ignored.
		if (doc == null) { return; }
		// Acts only when the selection differs from the index last applied.
		if (connectionComboBox.SelectedIndex != selectedConnectionIndex)
		{
			// Connections are matched by display name, so with duplicate names the first one
			// enumerated wins. Nothing changes if the document does not allow switching.
			string name = connectionComboBox[connectionComboBox.SelectedIndex];
			foreach (IDataConnection conn in ServiceManager.Connections)
			{
				if (name == conn.Name && doc.AllowChangeConnection)
				{
					doc.ConnectionSupport = conn.ConnectionSupport;
					// Recorded only when a connection was actually assigned, so a refused change
					// is tried again on the next Change.
					selectedConnectionIndex = connectionComboBox.SelectedIndex;
					break;
				}
			}
		}
	}
	#endregion

	#region OnNodeAdded
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.OnNodeAdded(System.Object,JallaRel.DbTools.NodeEventArgs)"]/*' />
	public void OnNodeAdded(object sender, NodeEventArgs e)
	{
		// Nodes that are not connections are ignored.
		if (e.NodeSite.Node is IDataConnection)
		{
			this.RefreshConnectionList();
			IDataConnection conn = (IDataConnection) e.NodeSite.Node;
			for (int i = 0; i < Count; i++)
			{
				IConnectedDocument doc = this[i] as IConnectedDocument;
				// A new connection is attached only to connected documents of the same provider
				// that have no connection yet; documents that already have one keep it.
				if (doc != null &&
					doc.Provider == conn.Provider &&
					doc.ConnectionSupport == null)
				{
					doc.ConnectionSupport = conn.ConnectionSupport;
				}
			}
		}
	}
	#endregion

	#region SetConnectionListBusy()
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.SetConnectionListBusy(System.Boolean)"]/*' />
	protected virtual void SetConnectionListBusy(bool changing)
	{
	}
	#endregion

	#region RefreshConnectionList
	/// <include file='doc.xml' path='doc/member[@name="DocumentListBase.RefreshConnectionList"]/*' />
	private void RefreshConnectionList()
	{
		// The list is rebuilt from scratch, and selectedConnectionIndex resets to -1, so a stale
		// index never survives.
		connectionComboBox.ClearItems();
		// The busy hook brackets the rebuild; the base class does nothing and subclasses may
		// override it.
		SetConnectionListBusy(true);
		IConnectedDocument activeDoc = activeDocument as IConnectedDocument;
		((ICommandBarControl) connectionComboBox).Enabled = activeDoc != null;
		selectedConnectionIndex = - 1;
		if (activeDoc != null)
		{
			foreach (IDataConnection conn in ServiceManager.Connections)
			{
				// Example: connections A and B, enumerated in that order, share the document's
				// provider, and the document uses B. With AllowChangeConnection false, only B is
				// added, at index 0, and selected. With it true, A gets index 0 and B index 1,
				// which is selected and stored in selectedConnectionIndex. Connections of other
				// providers are never listed.
				if (activeDoc.Provider == conn.Provider)
				{
					if (conn.ConnectionSupport == activeDoc.ConnectionSupport)
					{
						int index = connectionComboBox.AddItem(conn.Name);
						connectionComboBox.SelectedIndex = index;
						selectedConnectionIndex = index;
					}
					else if (activeDoc.AllowChangeConnection)
					{
						connectionComboBox.AddItem(conn.Name);
					}
				}
			}
		}
		SetConnectionListBusy(false);
	}
	#endregion

	#endregion
}
