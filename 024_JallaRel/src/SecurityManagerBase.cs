/*
 * Shows a security hierarchy in a tree on the left and, on the right, the editor or collection
 * viewer that a subclass supplies through GetEditor for the selected node. Setting
 * ConnectionSupport detaches the old hierarchy's events, takes the new connection's
 * SecurityHierarchy and hooks change, delete, refresh and login-change handlers to it. A user's
 * click goes from the tree's BeforeNodeSelected, which may prompt to save pending edits through
 * CancelChange, to SelectionChanged, HierSelChanged and OnSelectedNodeChanged, which shows and
 * initializes the editor and recomputes the dirty flag. Editor change events mark the window dirty
 * through SetDirty, and Apply or Undo then push or reload the edits. The flags clearing,
 * changingSelection, canExpandLastNode and doNotConfirmSave hold back nested selection handling
 * and save prompts while these steps run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using DevExpress.XtraBars;
using Microsoft.Win32;

/// <summary>
/// Provides an interface to intraract with security objects of Oracle.
/// </summary>
internal abstract class SecurityManagerBase : ToolWindowControl, IConnectable, ISecurityManager
{
	#region Constructor

	/// <summary>
	/// Initializes an instance of <see cref="SecurityManagerBase"/> class.
	/// </summary>
	public SecurityManagerBase()
	{
		// Stays empty until HierSelChanged or SelectCurrentObject stores a path;
		// SelectDelayedObject navigates to whatever path is stored here.
		fullPath = String.Empty;
		// Subclasses fill this table; SubscribeViewer looks viewers up in it by key and wires
		// their events to this window.
		viewers = new Hashtable();
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		// Runs after InitializeComponent because it sets hints on buttons that the designer code
		// creates.
		InitializeComponentTrans();
		MiscUtils.SetToolWindowControlLayout(this, pnArea);
		VisualStyle windowStyle = ServiceManager.Windows.Style;
		// The paint style is changed between BeginInit and EndInit, so the controller applies it
		// in one step.
		barAndDockingController.BeginInit();
		barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(windowStyle);
		barAndDockingController.EndInit();

		// Initialize Help
		HelpKeyword = CommonHelpKeywords.TopicNotFound;

		// Initialize event handlers
		nodeChanged = new NodeEventHandler(NodeChanged);
		nodeDeleted = new NodeEventHandler(NodeDeleted);
		nodeBeforeRefresh = new NodeEventHandler(NodeBeforeRefresh);
		hierarchyRefreshed = new EventHandler(HierarchyRefreshed);
		loginChange = new EventHandler(LoginChange);

		// Initialize bar manager
		barManager.Images = ServiceManager.ImageRepository.Images;
		btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
		btUndo.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(208);
		newObjectItem.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1109);
		btDeleteObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
		btApplyChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(101);
		btUndoEdit.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(104);
		btDDLScript.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(509);
		// Set events handlers
		ServiceManager.Windows.WindowActivated += new WindowEventHandler(WindowActivated);
		if (ServiceManager.Connections.CurrentConnection != null)
		{
			// The current connection is adopted only if its provider matches this manager's
			// Provider; otherwise ConnectionSupport stays null and UpdateButtons keeps every
			// connection-dependent button disabled.
			if (ServiceManager.Connections.CurrentConnection.Provider == this.Provider)
			{
				ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
			}
		}
		// Restores the tree width saved by SaveLayout in an earlier session before the command
		// handlers are registered.
		RecoverLayout();
		RegisterStandardCommandHandlers();
	}

	#endregion
	#region Implementation

	private   String          fullPath;
	protected Hashtable       viewers;

	/// <summary>
	/// Gets the provider of the connections this tool window works with.
	/// </summary>
	public abstract Guid Provider { get; }

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			// The layout is saved first, while hierarchyControl still holds the width the user
			// chose.
			SaveLayout();
			if (barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Returns security hierarchy.
	/// </summary>
	public IHierarchy SecurityHierarchy
	{
		get { return securityHierarchy; }
	}

	/// <summary>
	/// Gets selected node or null if none are selected.
	/// </summary>
	public INode SelectedNode
	{
		get
		{
			// referenceNode, which holds a node built for an object that is not in the tree (a new
			// object, or a deleted one the user chose to keep), takes priority over
			// localReferenceNode, the tree selection. When SetDirty(false) clears referenceNode,
			// the result falls back to the tree selection.
			return referenceNode != null ? referenceNode : localReferenceNode;
		}
	}

	/// <summary>
	/// Returns the Security Manager's modified status.
	/// </summary>
	/// <returns><b>True</b> if  there are unsaved changes; otherwise <b>false</b>.</returns>
	protected bool IsDirty()
	{
		return modified;
	}

	/// <summary>
	/// Specifies the Security Manager's modified status.
	/// </summary>
	/// <param name="value"><b>True</b> if  there are unsaved changes; otherwise <b>false</b>.</param>
	protected void SetDirty(bool value)
	{
		modified = value;
		if( Window != null )
		{
			// The caption is taken only once, so marking dirty repeatedly does not stack
			// asterisks: "Users" becomes "Users*" and then returns to "Users", not "Users**".
			if( caption == null )
			{
				caption = Window.Caption;
			}
			if( modified )
			{
				Window.FullCaption = caption + "*";
			}
			else
			{
				Window.FullCaption = caption;
				// Once the window is clean, a detached new-object node is no longer kept, and
				// SelectedNode falls back to the tree selection.
				referenceNode = null;
			}
		}
		UpdateButtons();
	}

	/// <summary>
	/// Returns <b>true</b> if connection to another database can be changed.
	/// </summary>
	public virtual bool AllowChangeConnection { get { return true; } }

	/// <summary>
	/// Gets or sets a boolean value indicating whether object editor automatically connects to the database on activation.
	/// </summary>
	public bool ConnectOnActivate
	{
		get	{ return connectOnActivate;	}
		set	{ connectOnActivate = value; }
	}

	/// <summary>
	/// Gets the value of the connection support object for this tool window.
	/// </summary>
	public virtual IDataConnectionSupport ConnectionSupport
	{
		get { return dataConnectionSupport; }
		set
		{
			// delayConnection forces the full reset even when the same support object is assigned
			// again, which is what LoginChange relies on.
			if (dataConnectionSupport != value || delayConnection)
			{
				// Any tree operation still running against the old hierarchy is cancelled before
				// it is torn down.
				if (hierarchyControl.Locked)
					hierarchyControl.CancelOperation();

				CloseEditor();
				ClearControls();
				// Changes are dropped here with no save prompt, because the editor and panels have
				// already been cleared.
				SetDirty(false);
				lastSelectedNode = null;
				ClearSelectedNode();

				if (securityHierarchy != null)
				{
					// These are the same delegate fields that the block below attaches, so
					// switching connections does not leave handlers on the old hierarchy.
					securityHierarchy.NodeChanged -= nodeChanged;
					securityHierarchy.NodeDeleted -= nodeDeleted;
					securityHierarchy.RefreshStarted -= nodeBeforeRefresh;
					securityHierarchy.RemoveRefreshedHandler(hierarchyRefreshed);
					hierarchyControl.RemoveHierarchy(securityHierarchy);
					securityHierarchy.GetSecurity().LoginChange -= loginChange;
				}

				dataConnectionSupport = value;

				if (dataConnectionSupport != null)
				{
					// The cast to the concrete DataConnectionSupport is needed to reach
					// SecurityHierarchy; any other IDataConnectionSupport implementation makes
					// this throw InvalidCastException.
					securityHierarchy = ((DataConnectionSupport)dataConnectionSupport).SecurityHierarchy;
					// The hierarchy is flagged for refresh and emptied before the handlers are
					// attached, so a later connect starts from a blank tree.
					securityHierarchy.SetNeedsRefresh(true);
					securityHierarchy.GetSecurity().LoginChange += loginChange;
					securityHierarchy.ClearHierarchy();
					securityHierarchy.NodeChanged += nodeChanged;
					securityHierarchy.NodeDeleted += nodeDeleted;
					securityHierarchy.AddRefreshedHandler(hierarchyRefreshed);
					securityHierarchy.RefreshStarted += nodeBeforeRefresh;
					try
					{
						// The hierarchy is connected at once only when the window is shown and
						// focusable and no delay is requested. Otherwise connectOnActivate is
						// cleared and no connection is opened yet.
						if (Visible && CanFocus && !delayConnection)
						{
							connectOnActivate = true;
							ConnectHierarchy();
						}
						else
						{
							connectOnActivate = false;
						}
					}
					catch (Exception ex)
					{
						// Connection failures are reported rather than thrown, so the setter still
						// reaches UpdateButtons and the new support object stays assigned.
						ServiceManager.HandleException(this, ex);
					}
				}
				else
					securityHierarchy = null;

				UpdateButtons();
			}
		}
	}

	/// <summary>
	/// Invokes when connection is changing.
	/// </summary>
	/// <param name="deleting">Specifies whether connection is deleting.</param>
	public void OnConnectionChanging(bool deleting)
	{
		// If the user picks the third button in the save prompt, OperationAbortedException escapes
		// to the caller, which can stop the connection change. Errors while reloading discarded
		// edits also propagate here.
		CancelChange(false);
	}

	/// <summary>
	/// Invokes when tool window is closing.
	/// </summary>
	public void OnClosing()
	{
		// ignoreErrors is true here, so a failing reload of discarded edits does not block
		// closing; choosing the third button still throws OperationAbortedException.
		CancelChange(true);
	}

	/// <summary>
	/// Returns string representing shortcut keys context for this tool window.
	/// </summary>
	public override String ShortcutContext
	{
		get { return "SecurityManager"; }
	}
	#endregion
	#region Private secton

	#region Fields

	private SecurityHierarchy securityHierarchy;
	private IDataConnectionSupport dataConnectionSupport = null;
	private UserControl currentEditor = null;
	/// <summary>
	/// True while edits are pending. It is also true for an object that has been shown but not yet
	/// created, as OnSelectedNodeChanged sets it.
	/// </summary>
	private bool modified = false;
	/// <summary>
	/// Set for the length of ApplyChanges, so that editor change events, node-change reloads and
	/// save prompts raised during the apply are ignored.
	/// </summary>
	private bool doNotConfirmSave = false;
	/// <summary>
	/// Set by NodeDeleted when the user keeps a deleted object as a new one. While it is set, every
	/// tree selection is let through and SelectionChanged is ignored; the next unlock clears it.
	/// </summary>
	private bool canExpandLastNode = false;
	/// <summary>
	/// Set when a refresh starts on a collection node, so that InitInternal leaves the editor panel
	/// enabled during that refresh. DeInitInternal resets it.
	/// </summary>
	private bool noRowsDescribing = false;
	private INode referenceNode = null;
	private INode localReferenceNode = null;
	/// <summary>
	/// Object requested through OpenDbObject while the tree was locked; hierarchyControl_Unlock
	/// consumes it once.
	/// </summary>
	private IDbObject delayedSelect = null;
	private bool connectOnActivate = false;
	/// <summary>
	/// Class of the last selected node, so the editor is unloaded only when the selected node's
	/// class changes.
	/// </summary>
	private Type previousSelectedNodeType = null;
	private bool delayConnection = false;
	/// <summary>
	/// Suppresses selection handling while the tree is rebuilt, and tells SelectDelayedObject that
	/// a reselect of fullPath is pending.
	/// </summary>
	private bool clearing = false;
	private INode lastSelectedNode;
	/// <summary>
	/// Re-entrancy guard: a selection raised while BeforeNodeSelected is still handling one is
	/// cancelled.
	/// </summary>
	private bool changingSelection = false;
	private string caption;

	#endregion
	#region Non-Events

	/// <summary>
	/// Retrieves and returns the current database user.</summary>
	protected abstract DbUser GetDbUser();
	
	#endregion
	#region RegisterCommands
	/// <summary>
	/// Registers the handlers for the standard File.Save and Edit.Undo commands.
	/// </summary>
	private void RegisterStandardCommandHandlers()
	{
		// The tree's UI is set up before the Save and Undo handlers are registered against this
		// window.
		hierarchyControl.SetupUI();
		// Save uses the same update handler as the Apply button's conditions, so the menu command
		// and the toolbar agree.
		RegisterCommandHandlers(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, new CommandHandler(CommandSaveExecute), new CommandHandler(CommandSaveOrApplyChangesUpdate));
		RegisterCommandHandlers(ConfigRes.CmdUndo, ConfigRes.GroupStandard, new CommandHandler(CommandUndoExecute), new CommandHandler(CommandUndoUpdate));
	}
	#endregion
	#region Standard Commands

	private void CommandSaveExecute(ICommand sender, ref CommandStatus status)
	{
		ApplyChanges();
	}

	private void CommandSaveOrApplyChangesUpdate(ICommand sender, ref CommandStatus status)
	{
		// Enabled only with a connection, an idle tree, an object node selected and pending
		// changes.
		sender.Enabled = (dataConnectionSupport != null 
			&& (!hierarchyControl.Locked && SelectedNode is DbObjectNode && modified));
	}

	private void CommandUndoExecute(ICommand sender, ref CommandStatus status)
	{
		this.UndoChanges();

		INode selNode = SelectedNode;
		// After the reload, a not-yet-created object stays dirty because it still has to be
		// created, while an existing object becomes clean.
		SetDirty(selNode is DbObjectNode && ((DbObject)selNode.NodeObject).IsNotCreated);

	}

	private void CommandUndoUpdate(ICommand sender, ref CommandStatus status)
	{
		sender.Enabled = (dataConnectionSupport != null 
			&& (!hierarchyControl.Locked && SelectedNode is DbObjectNode && modified));
	}
	#endregion
	#region DDL Methods
	
	/// <summary>
	/// Selects the current user and shows the privileges on the given object.
	/// </summary>
	/// <param name="dbObject">Database object whose privileges will be shown.</param>
	public void OpenDbObject(IDbObject dbObject)
	{
		// While the tree is busy the request is stored; the unlock handler later selects the
		// current user and shows privileges on this object.
		if (!hierarchyControl.Locked)
		{
			// SelectCurrentObject stores the current user's path and sets clearing, and
			// SelectDelayedObject acts only when that flag is set.
			SelectCurrentObject();
			SelectDelayedObject(dbObject);
		}
		else
			delayedSelect = dbObject;
	}

	/// <summary>
	/// Displays the describing form for expand a node with given object type.
	/// </summary>
	/// <param name="objectType">Object type for which the describing form will be created.</param>
	public void AddNewObject(String objectType)
	{
		INode selectedNode;
		// An empty type is taken from the last selected node: an object node gives its ObjectType,
		// and a collection node gives the type name of its items. For any other node the type is
		// left as passed.
		if (objectType == null || objectType == String.Empty)
		{
			selectedNode = lastSelectedNode;
			if (selectedNode is DbObjectNode)
				objectType = ((DbObject)selectedNode.NodeObject).ObjectType;
			else if (selectedNode is DbCollectionNode)
				objectType = ((DbObjectCollection)selectedNode.NodeObject).DbObjectTypeName;
		}
		INode node = this.SelectedNode;
		DbObject dbObject = node is DbObjectNode ? (DbObject)node.NodeObject : null ;
		// A new object is created unless the selected node already holds a not-created object of
		// the requested type and nothing is modified.
		if (modified || dbObject == null || !dbObject.IsNotCreated || dbObject.ObjectType != objectType)
		{
			// The modified flag is reset if user does not
			// select save option in the message box that
			// appears when users attempts to create new object.
			CancelChange(false);
			// CreateDbObject may return null, for example for a type it does not handle; in that
			// case nothing new is shown.
			dbObject = securityHierarchy.GetSecurity().CreateDbObject(objectType);
			if (dbObject != null)
				AddNewObjectInternal(dbObject, false);
		}
	}

	/// <summary>
	/// Displays the describing form for expand a node with given object.
	/// </summary>
	/// <param name="dbObject">Database object for which the describing form will be created.</param>
	public void AddObject(DbObject dbObject)
	{
		// The modified flag is reset if user does not
		// select save option in the message box that
		// appears when users attempts to create new
		// object.
		CancelChange(false);
		// Passing true tells AddNewObjectInternal that the object comes from an existing source
		// rather than from the New button.
		AddNewObjectInternal(dbObject, true);
	}

	private void CancelChange(bool ignoreErrors)
	{
		INode node = SelectedNode;
		// The prompt appears only for a dirty object node, and not while ApplyChanges is running.
		if (!doNotConfirmSave && modified && node is DbObjectNode)
		{
			String itemText = String.Format(node is DuplicableNode ? ResourceStrings2.bm() : ResourceStrings2.mp(), node.Text);
			// Response 0 (first button) saves, 1 (second button) discards, and any other response
			// aborts by throwing OperationAbortedException.
			int response = ServiceManager.Messages.ShowCustomMessage(ServiceManager.MainWindow, itemText, GlossaryRes.SecurityManager, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.afv() }, 0, 2, MessageBoxIcon.Question);
			if (response == 0)
			{
				try
				{
					ApplyChanges();
				}
				catch
				{
					// If saving fails while the window is hidden, the window is brought up so the
					// failing object is visible, and the error is rethrown.
					if (!Window.Visible)
						Window.Activate();
					throw;
				}
			}
			else if (response == 1)
			{
				// User does not want to save changes, so lets replace the dbObject
				// in the node because it may have been partly changed (in tree view right now)
				try
				{
					UndoChanges();
				}
				catch
				{
					if (!ignoreErrors)
						throw;
				}
				// Dirty is cleared even when the reload failed and ignoreErrors swallowed the
				// error.
				SetDirty(false);
				return;
			}
			else
				throw new OperationAbortedException();
		}
	}
	#endregion
	#region Events
	private void editor_DbObjectChanged(object sender, EventArgs e)
	{
		// During ApplyChanges the editor is re-initialized, and the change events that raises must
		// not mark the window dirty again.
		if (doNotConfirmSave) return;

		SetDirty(true);
	}

	private  NodeEventHandler nodeChanged;

	private  NodeEventHandler nodeDeleted;

	private  NodeEventHandler nodeBeforeRefresh;

	private  EventHandler hierarchyRefreshed;

	private  EventHandler loginChange;

	private void NodeBeforeRefresh(object sender, NodeEventArgs e)
	{
		// Recorded at refresh start so that the lock raised by the refresh finds the flag already
		// set in InitInternal.
		noRowsDescribing = e.Node is DbCollectionNode;
	}

	/// <summary>
	/// Re-describes object currenctly shown in the describing form.
	/// <remarks>A connection to the database should be established.</remarks>
	/// </summary>
	private void RefreshHierarchy()
	{
		// A locked tree means an operation is running, so the refresh request is dropped.
		if (hierarchyControl.Locked)
			return;
		// Once the hierarchy is in the tree, the connection is reopened if closed and the refresh
		// starts from the last selected node; before that, a first connect is done.
		if (hierarchyControl.HasHierarchies)
		{
			if (!dataConnectionSupport.IsOpen)
			{
				try
				{
					dataConnectionSupport.Open();
				}
				catch
				{
					// A failed open clears connectOnActivate so that window activation does not
					// retry it.
					connectOnActivate = false;
					throw;
				}
			}
			this.securityHierarchy.StartRefresh(lastSelectedNode);
		}
		else
			ConnectHierarchy();
	}

	private void CancelOperation()
	{
		hierarchyControl.CancelOperation();
	}

	private void ApplyChanges()
	{
		INode node = SelectedNode;
		// Applies only with an object node selected and an IDbObjectEditor showing.
		if (!doNotConfirmSave && node is DbObjectNode && (currentEditor is IDbObjectEditor))
		{
			// Set before any work and restored in finally, so change events and node notifications
			// raised by the apply neither prompt nor re-mark dirty.
			doNotConfirmSave = true;
			ServiceManager.Wait.Start();
			try
			{
				IDbObjectEditor dbEditor = (IDbObjectEditor) currentEditor;
				dbEditor.ApplyChanges();
				DbObject dbo = (DbObject)node.NodeObject;
				// After the editor applies its changes, the object's "General" part is described
				// again so the node reflects the database. The node status, editor and dirty flag
				// are then rebuilt from the re-described object.
				dbo.PartialDescribe(true, new string[1]{"General"});
				securityHierarchy.UpdateNodeStatus(node);
				dbEditor.Initialize((IDbObject)node.NodeObject, null);
				OnSelectedNodeChanged(node);
			}
			finally
			{
				doNotConfirmSave = false;
				ServiceManager.Wait.Stop();
			}
		}
	}

	/// <summary>
	/// Discards all changes made to database object pending for apply. 
	/// </summary>
	private void UndoChanges()
	{
		// InitInternal disables the editors and shows the wait cursor; the finally block restores
		// them even if Reload throws.
		InitInternal();
		try
		{
			if (currentEditor is IDbObjectEditor)
				((IDbObjectEditor)currentEditor).Reload((IDbObject)SelectedNode.NodeObject);
		}
		finally
		{
			DeInitInternal();
		}
	}
	
	private void DeleteSelectedObject()
	{
		INode selNode = null;
		// Deletes the first node selected in the tree, not a detached referenceNode.
		if (hierarchyControl.SelectedNodes.Length > 0)
			selNode = hierarchyControl.SelectedNodes[0];
		if (selNode != null)
			hierarchyControl.DeleteNode(selNode);
	}

	private void ClearControls()
	{
		// Editors are hidden rather than removed, so ShowEditor can show the same instances again.
		foreach (Control control in pnEditors.Controls)
			control.Hide();
	}
	#endregion
	#region Non-events

	private void ConnectHierarchy()
	{
		if (dataConnectionSupport != null)
		{
			try
			{
				dataConnectionSupport.Open();
			}
			catch
			{
				connectOnActivate = false;
				throw;
			}
			// clearing is set before the hierarchy is added, so selection events raised while the
			// tree fills are ignored until SelectDelayedObject resets the flag.
			clearing = true;
			hierarchyControl.AddHierarchy(securityHierarchy);
		}
	}

	/// <summary>
	/// Selects a database object visually.
	/// </summary>
	public INode SelectPath(String fullPath)
	{
		// Any call, even with an empty path, turns on connecting at activation.
		connectOnActivate = true;
		if (MiscUtils.IsEmpty(fullPath))
			return (null);
		INode node = null;
		// ExpandPath can return null when the path does not resolve; then nothing is selected and
		// null is returned.
		node = securityHierarchy.ExpandPath(fullPath, true, true);
		if (node != null)
		{
			hierarchyControl.SelectNode(node, true);
			hierarchyControl.SetTopNode(node);
		}
		return (node);
	}

	/// <summary>
	/// Subscribes to the events of the viewer registered under the specified key.
	/// </summary>
	/// <param name="key">Key of the viewer in the viewers table.</param>
	protected void SubscribeViewer(object key)
	{
		// A missing key gives null from the Hashtable, which matches neither branch, so nothing is
		// subscribed.
		object viewer = viewers[key];
		// A viewer that is both a collection viewer and an editor receives only the collection
		// events, because of the early return.
		if (viewer is IDbObjectCollectionViewer)
		{
			(viewer as IDbObjectCollectionViewer).ObjectSelected += new EventHandler(viewer_ObjectSelected);
			(viewer as IDbObjectCollectionViewer).SelectionChanged += new EventHandler(ShowComponentRequested);
			return;
		}
		if (viewer is IDbObjectEditor)
			(viewer as IDbObjectEditor).DbObjectChanged += new EventHandler(editor_DbObjectChanged);
	}

	/// <summary>
	/// Requests a sub-editor for specified database object
	/// </summary>
	/// <param name="node">DB object node</param>
	/// <returns>A sub-editor window for the specified database object.</returns>
	protected virtual System.Windows.Forms.UserControl GetEditor(INode node)
	{
		// The base supplies no editor, so ShowEditor hides every panel unless a subclass overrides
		// this.
		return null;
	}
	#endregion
	#region Overloaded methods
	
	private void InitInternal()
	{
		this.Cursor = Cursors.WaitCursor;
		// During a refresh of a collection node the editor panel stays usable.
		if (!noRowsDescribing)
		{
			pnEditors.Enabled = false;
		}
	}

	private void DeInitInternal()
	{
		// Resetting here limits noRowsDescribing to one lock and unlock cycle.
		noRowsDescribing = false;
		pnEditors.Enabled = true;
		this.Cursor = Cursors.Arrow;
	}
	#endregion
	#region Internal Methods

	/// <summary>
	/// Clears the selection from the hierarchy control.
	/// </summary>
	private void ClearSelectedNode()
	{
		hierarchyControl.ClearSelection();
		hierarchyControl.FocusNode = null;
		localReferenceNode = null;
	}

	/// <summary>
	/// Enables controls associated with each database object node type and disables those,
	/// Which should not be shown for that node type.
	/// </summary>
	/// <param name="newNode">New database object node. May be <b>null</b> in which case
	/// all controls must be disabled.</param>
	protected virtual void OnSelectedNodeChanged(INode newNode)
	{
		INode selectedNode = this.SelectedNode;
		// When the hierarchy is not flagged for refresh, the buttons are updated and the editors
		// are hidden, with no editor shown.
		if (!securityHierarchy.GetNeedsRefresh())
		{
			UpdateButtons();
			ClearControls();
		}
		else
		{
			// A collection node selected outside a refresh first loads its children of that type;
			// on failure the editors are hidden and the error is rethrown.
			if (newNode is DbCollectionNode && securityHierarchy.IsRefreshing == false)
			{
				try
				{
					securityHierarchy.FindChildrenByType(((DbObjectCollection)newNode.NodeObject).DbObjectTypeName);
				}
				catch
				{
					ClearControls();
					throw;
				}
			}

			try
			{
				ShowEditor(newNode);
				if (currentEditor is IDbObjectEditor)
				{
					DbObject dbo = (DbObject)newNode.NodeObject;
					// Only objects that already exist are validated; a not-created object has
					// nothing to check.
					if (!dbo.IsNotCreated)
					{
						try
						{
							((IDbObjectNode)newNode).CheckObjectValid();
						}
						catch
						{
							ClearControls();
							throw;
						}
					}
					IDbObjectEditor editor = (IDbObjectEditor) currentEditor;
					try
					{
						editor.Initialize(dbo, null);
					}
					catch (Exception ex)
					{
						// An editor that fails to initialize is unloaded, and the error is
						// reported instead of rethrown.
						CloseEditor();
						ServiceManager.HandleException(this, ex);
					}
			
				}
				else if (currentEditor is IDbObjectCollectionViewer)
				{
					IDbObjectCollection dbCollection = (IDbObjectCollection)newNode.NodeObject;
					try
					{
						((IDbObjectCollectionViewer)currentEditor).Reload(dbCollection);
					}
					catch (Exception ex)
					{
						ServiceManager.HandleException(this, ex);
					}
			
				}
			}
			finally
			{
				// Runs even when showing the editor failed, so the browse object and dirty flag
				// always follow the newly selected node.
				if (newNode is DbObjectNode)
				{
					SetObject(newNode.GetBrowseObject());
				}
				else if (newNode is DbCollectionNode)
				{
					// For a collection node this cast requires the current editor to be a
					// collection viewer.
					object selObject = ((IDbObjectCollectionViewer)currentEditor).SelectedObject;
					if (selObject != null)
					{
						IDbObject obj = (IDbObject)selObject;
						SetObject(BrowseComponentBuilder.GetBrowseComponent(obj.ObjectType, obj, obj.FullName));
					}
				}
				// The window is dirty exactly when it shows a not-created object, so a new object
				// can be applied without further edits.
				SetDirty(newNode is DbObjectNode && ((DbObject)newNode.NodeObject).IsNotCreated);
			}
		}
	}

	/// <summary>
	/// Updates the disabled / enabled status of the Describing form's buttons.
	/// </summary>
	protected virtual void UpdateButtons()
	{
		// For example, with a connection, an idle tree and an unmodified new user object shown,
		// isImplicit is true, so Apply and the script button are enabled while Undo Edit and
		// Delete are disabled.
		bool enable = (dataConnectionSupport !=null) && !hierarchyControl.Locked;
		INode node = SelectedNode;
		bool isTreeNode = node is DbObjectNode;
		bool isImplicit = isTreeNode && node.NodeObject is DbObject && ((DbObject)node.NodeObject).IsNotCreated;
		btApplyChanges.Enabled = enable && isTreeNode && (modified ? true : isImplicit);
		btUndoEdit.Enabled = isTreeNode && modified && enable;
		// New needs a selected node and a hierarchy flagged for refresh that is not refreshing.
		newObjectItem.Enabled = node != null && enable && !securityHierarchy.IsRefreshing && securityHierarchy.GetNeedsRefresh();
		btDeleteObject.Enabled = isTreeNode && !isImplicit && node.CanDeleteNode && enable && securityHierarchy.GetNeedsRefresh();
		btDDLScript.Enabled = isTreeNode && enable && (IsDirty() ? true : isImplicit);
		btRefresh.Enabled = enable;
		// Cancel Operation is the reverse of the others: it is enabled only while the tree is
		// locked.
		btUndo.Enabled = dataConnectionSupport != null && hierarchyControl.Locked;
	}

	/// <summary>
	/// Creates a default new object.
	/// </summary>
	/// <param name="dbObject">The newly created database object.</param>
	/// <param name="duplicate">Boolean indicating whether the object is being created by
	/// user or duplicated from an existing source.</param>
	protected virtual void AddNewObjectInternal(DbObject dbObject, bool duplicate)
	{
		this.InitInternal();

		try
		{
			// The tree selection is cleared so that SelectedNode resolves to the new
			// referenceNode.
			ClearSelectedNode();
			// The factory builds a node for the object that is not inserted in the tree; it is
			// tied to the hierarchy only through ParentHierarchy.
			referenceNode = ((DataConnectionSupport)dataConnectionSupport).DbObjectNodeFactory.CreateNode(dbObject);
			referenceNode.ParentHierarchy = securityHierarchy;
			((JallaRel.DbTools.Node)referenceNode).NodeObject = dbObject;
			// The previous editor is unloaded before the new node is shown, so no state carries
			// over from it.
			CloseEditor();
			OnSelectedNodeChanged(referenceNode);
		}
		finally
		{
			DeInitInternal();
		}
	}

	/// <summary>
	/// Selects node corresponding to the current user.
	/// </summary>
	private void SelectCurrentObject()
	{
		ServiceManager.Wait.Start();
		try
		{
			// Setting clearing makes the next SelectDelayedObject call navigate to the stored
			// path.
			clearing = true;
			DbUser dbUser = GetDbUser();
			// The path comes from the subclass's GetDbUser, so the starting node depends on the
			// connected user.
			fullPath = ((DbObject)dbUser).GetPath();
			securityHierarchy.SetNeedsRefresh(true);
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}
	#endregion
	#region

	private void SetObject(object obj)
	{
		Window.SelectedObject = obj;
	}

	/// <summary>
	/// Shows the currently selected object's sub-editor.
	/// </summary>
	/// <param name="node">The treenode of the selected database object.</param>
	private void ShowEditor(INode node)
	{
		// Editors are matched by reference: an instance already in the panel is shown and the
		// others hidden; a new instance is made visible and added.
		currentEditor = GetEditor(node);
		bool exists = false;
		for (int i = 0; i < pnEditors.Controls.Count; i++)
		{
			Control control = pnEditors.Controls[i];
			control.Visible = currentEditor != null && control == currentEditor;
			if (control.Visible)
				exists = true;
		}
		if (!exists)
		{
			if (currentEditor != null)
			{
				if (!currentEditor.Visible)
					currentEditor.Visible = true;
				pnEditors.Controls.Add(currentEditor);
			}
		}
	}

	private void CloseEditor()
	{
		// Only editors implementing IDbSecurityEditor are unloaded; other editors are left as they
		// are.
		if (currentEditor is IDbSecurityEditor)
			((IDbSecurityEditor)currentEditor).Unload();
	}

	private void CreateDDLScriptBuffer()
	{
		ServiceManager.Wait.Start();
		try
		{
			// Opens a new SQL document bound to the provider of the current connection.
			ISqlDocument sqlDocument = (ISqlDocument) ServiceManager.Documents.CreateDocument (
				DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Text), 
				ServiceManager.Providers[ConnectionSupport.Provider].Guid, 
				ConfigRes.Text, 
				true, 
				null,
				null);

			DbObject dbObject = (DbObject)this.SelectedNode.NodeObject;
			// A not-created object gets its full DDL text and an existing one gets its alter text;
			// either way the current editor must be an IDbObjectEditor.
			sqlDocument.Sql = dbObject.IsNotCreated ? ((IDbObjectEditor)currentEditor).GetCurrentDdlText() : ((IDbObjectEditor)currentEditor).GetCurrentAlterText();
			// The document is marked modified only when the editor produced text.
			sqlDocument.Modified = sqlDocument.Sql.Length > 0;

			ServiceManager.Windows.CreateDocumentWindow (sqlDocument);
			((IWindow) sqlDocument.Window).Activate();
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	private  const	  string   RegKeySecurityManager   = @"Tool Windows\Security Manager\";

	/// <summary>
	/// Restores the width of the security objects tree from the registry.
	/// </summary>
	private void RecoverLayout()
	{
		RegistryKey regKey = null;
		// The relative key is appended to the product's registry path, stored in Globals.
		string regKeyName = (string)ServiceManager.Globals[ConfigRes.ProductKey] + RegKeySecurityManager;
		try
		{
			try
			{
				regKey = Registry.CurrentUser.OpenSubKey(regKeyName);
				if (regKey != null)
				{
					// When the value is absent the current width is kept; the cast requires the
					// value to be stored as an integer, which SaveLayout does.
					hierarchyControl.Width = (int) regKey.GetValue("SecurityObjectsWidth", hierarchyControl.Width);
				}
			}
			catch (Exception ex)
			{
				// Registry errors are reported, not thrown, so the constructor still completes.
				ServiceManager.HandleException(this, ex);
			}
		}
		finally
		{
			if (regKey != null)
				regKey.Close();
		}
	}

	private void SaveLayout()
	{
		RegistryKey regKey = null;
		string regKeyName = (string)ServiceManager.Globals[ConfigRes.ProductKey] + RegKeySecurityManager;
		try
		{
			try
			{
				// CreateSubKey opens the key or creates it if missing, so the first save works.
				regKey = Registry.CurrentUser.CreateSubKey(regKeyName);
				if (regKey != null)
				{
					regKey.SetValue("SecurityObjectsWidth", hierarchyControl.Width);
				}
			}
			catch  (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}
		finally
		{
			if (regKey != null)
				regKey.Close();
		}
	}
	private void SelectDelayedObject(IDbObject obj)
	{
		// Acts only when a reselect is pending and the hierarchy is flagged for refresh; clearing
		// is reset first so this happens once per request.
		if (clearing && securityHierarchy.GetNeedsRefresh())
		{
			clearing = false;
			// With a resolved node and an object, privileges on that object are shown in a
			// security editor. With no node, and an empty selection in a non-empty tree, the first
			// root node is selected instead.
			INode node = SelectPath(fullPath);
			if (node != null)
			{
				if (obj != null)
				{
					if (currentEditor is IDbSecurityEditor)
						((IDbSecurityEditor)currentEditor).ShowPrivileges(obj);
					return;
				}
			}
			else if (hierarchyControl.SelectedNodes.Length == 0 && hierarchyControl.Nodes.Count > 0)
				hierarchyControl.SelectNode((INode)hierarchyControl.Nodes[0].Tag, true);
		}
	}
	#endregion
	#endregion
	#region Component Designer generated code
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Panel pnEditors;
	private System.Windows.Forms.Panel pnArea;
	private System.Windows.Forms.Splitter splitterSecurity;
	private DevExpress.XtraBars.BarDockControl barDockControl1;
	private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
	private DevExpress.XtraBars.Bar bar1;
	private DevExpress.XtraBars.BarButtonItem btRefresh;
	private DevExpress.XtraBars.BarButtonItem btUndo;
	private DevExpress.XtraBars.BarButtonItem btDeleteObject;
	private DevExpress.XtraBars.BarButtonItem btApplyChanges;
	private DevExpress.XtraBars.BarButtonItem btUndoEdit;
	private DevExpress.XtraBars.BarButtonItem btDDLScript;
	protected DevExpress.XtraBars.PopupMenu newObjectMenu;
	protected DevExpress.XtraBars.BarManager barManager;
	protected DevExpress.XtraBars.BarButtonItem newObjectItem;
	protected JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;


	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
		this.pnArea = new System.Windows.Forms.Panel();
		this.splitterSecurity = new System.Windows.Forms.Splitter();
		this.pnEditors = new System.Windows.Forms.Panel();
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
		this.bar1 = new DevExpress.XtraBars.Bar();
		this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
		this.btUndo = new DevExpress.XtraBars.BarButtonItem();
		this.newObjectItem = new DevExpress.XtraBars.BarButtonItem();
		this.btDeleteObject = new DevExpress.XtraBars.BarButtonItem();
		this.btApplyChanges = new DevExpress.XtraBars.BarButtonItem();
		this.btUndoEdit = new DevExpress.XtraBars.BarButtonItem();
		this.btDDLScript = new DevExpress.XtraBars.BarButtonItem();
		this.newObjectMenu = new DevExpress.XtraBars.PopupMenu();
		this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.pnArea.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.newObjectMenu)).BeginInit();
		this.SuspendLayout();
		// 
		// hierarchyControl
		// 
		this.hierarchyControl.AllowHasNoSelection = true;
		this.hierarchyControl.Name = "hierarchyControl";
		this.hierarchyControl.Dock = System.Windows.Forms.DockStyle.Left;
		this.hierarchyControl.Size = new System.Drawing.Size(140, 456);
		this.hierarchyControl.TabIndex = 0;
		this.hierarchyControl.NavigationWait = true;
		this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
		this.hierarchyControl.SelectionChanged += new System.EventHandler(this.hierarchyControl_SelectionChanged);
		this.hierarchyControl.Lock += new System.EventHandler(this.hierarchyControl_Lock);
		this.hierarchyControl.Unlock += new System.EventHandler(this.hierarchyControl_Unlock);
		this.hierarchyControl.BeforeNodeSelected += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.hierarchyControl_BeforeNodeSelected);
		this.hierarchyControl.RefreshInvoked += new System.EventHandler(this.hierarchyControl_RefreshInvoked);
		this.hierarchyControl.AfterExpand += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.hierarchyControl_AfterExpand);
		// 
		// pnArea
		// 
		this.pnArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right))));
		this.pnArea.Controls.Add(this.splitterSecurity);
		this.pnArea.Controls.Add(this.pnEditors);
		this.pnArea.Controls.Add(this.hierarchyControl);
		this.pnArea.Location = new System.Drawing.Point(0, 0);
		this.pnArea.Name = "pnArea";
		this.pnArea.Size = new System.Drawing.Size(608, 456);
		this.pnArea.TabIndex = 1;
		// 
		// splitterSecurity
		// 
		this.splitterSecurity.Location = new System.Drawing.Point(232, 0);
		this.splitterSecurity.Name = "splitterSecurity";
		this.splitterSecurity.Size = new System.Drawing.Size(4, 456);
		this.splitterSecurity.TabIndex = 2;
		this.splitterSecurity.TabStop = false;
		this.splitterSecurity.Paint += new System.Windows.Forms.PaintEventHandler(this.splitterSecurity_Paint);
		// 
		// pnEditors
		// 
		this.pnEditors.BackColor = System.Drawing.SystemColors.Control;
		this.pnEditors.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnEditors.Location = new System.Drawing.Point(232, 0);
		this.pnEditors.Name = "pnEditors";
		this.pnEditors.Size = new System.Drawing.Size(463, 456);
		this.pnEditors.TabIndex = 1;
		// 
		// barManager
		// 
		this.barManager.AllowQuickCustomization = false;
		this.barManager.AllowCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
		this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																		 this.bar1});
		this.barManager.Controller = this.barAndDockingController;
		this.barManager.DockControls.Add(this.barDockControl1);
		this.barManager.Form = this;
		this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																			  this.btRefresh,
																			  this.btUndo,
																			  this.newObjectItem,
																			  this.btDeleteObject,
																			  this.btApplyChanges,
																			  this.btUndoEdit,
																			  this.btDDLScript});
		this.barManager.MaxItemId = 1;
		this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
		this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
		this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
		this.barAndDockingController.PropertiesBar.ScaleIcons = false;
		this.bar1.BarName = "Custom 1";
		this.bar1.DockCol = 0;
		this.bar1.DockRow = 0;
		this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																						  new DevExpress.XtraBars.LinkPersistInfo(this.newObjectItem, false),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btApplyChanges, false),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btUndoEdit, false),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btDDLScript, true),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btUndo, false),
																						  new DevExpress.XtraBars.LinkPersistInfo(this.btDeleteObject, false)});
		this.bar1.OptionsBar.AllowQuickCustomization = false;
		this.bar1.OptionsBar.DisableClose = true;
		this.bar1.OptionsBar.DisableCustomization = true;
		this.bar1.OptionsBar.DrawDragBorder = false;
		this.bar1.OptionsBar.UseWholeRow = true;
		this.bar1.Text = "";
		// 
		// btRefresh
		// 
		this.btRefresh.Enabled = false;
		this.btRefresh.Id = 0;
		this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
		// 
		// btUndo
		// 
		this.btUndo.Enabled = false;
		this.btUndo.Id = 1;
		this.btUndo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUndo_ItemClick);
		// 
		// newObjectItem
		// 
		this.newObjectItem.Enabled = false;
		this.newObjectItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
		this.newObjectItem.DropDownControl = this.newObjectMenu;
		this.newObjectItem.Id = 2;
		this.newObjectItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btNewObject_ItemClick);
		// 
		// btDeleteObject
		// 
		this.btDeleteObject.Enabled = false;
		this.btDeleteObject.Id = 3;
		this.btDeleteObject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDeleteObject_ItemClick);
		// 
		// btApplyChanges
		// 
		this.btApplyChanges.Enabled = false;
		this.btApplyChanges.Id = 4;
		this.btApplyChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btApplyChanges_ItemClick);
		// 
		// btUndoEdit
		// 
		this.btUndoEdit.Enabled = false;
		this.btUndoEdit.Id = 5;
		this.btUndoEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUndoEdit_ItemClick);
		// 
		// btDDLScript
		// 
		this.btDDLScript.Enabled = false;
		this.btDDLScript.Id = 6;
		this.btDDLScript.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDDLScript_ItemClick);
		// 
		// newObjectMenu
		// 
		this.newObjectMenu.Manager = this.barManager;
		this.newObjectMenu.Name = "pmNewObject";
		// 
		// DbSecurityManager
		// 
		this.Controls.Add(this.pnArea);
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Name = "DbSecurityManager";
		this.Size = new System.Drawing.Size(608, 456);
		this.pnArea.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.newObjectMenu)).EndInit();
		this.ResumeLayout(false);

	}

	private void InitializeComponentTrans()
	{
		this.btDDLScript.Hint = AboutTexts.cg();
		this.btRefresh.Hint = AboutTexts.ci();
		this.btRefresh.Caption = AboutTexts.cj();
		this.btUndo.Hint = AboutTexts.cl();
		this.btDeleteObject.Hint = AboutTexts.ck();
		this.btApplyChanges.Hint = AboutTexts.cm();
		this.btUndoEdit.Hint = AboutTexts.ch();
	}
	#endregion
	#region Events handling
	#region BarButton Events
	protected virtual void btNewObject_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		// An empty type makes AddNewObject take the type from the last selected node.
		this.AddNewObject (string.Empty);
	}

	private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
	{
		connectOnActivate = true;

		// Refresh is first offered to the command system; RefreshHierarchy runs only if that
		// command is not both supported and carried out.
		ICommand command = ServiceManager.Commands.FindCommand(ConfigRes.CmdRefresh, ConfigRes.GroupStandard);			
		if (this.UpdateCommand(command) == CommandStatus.Supported && this.InvokeCommand(command) == CommandStatus.Supported)
			return;
		RefreshHierarchy();
	}

	private void btUndo_ItemClick(object sender, ItemClickEventArgs e)
	{
		// Disabled at once, so a second click cannot re-issue the cancellation.
		btUndo.Enabled = false;
		this.CancelOperation();
	}

	private void btApplyChanges_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		CommandStatus status = CommandStatus.Supported;
		// The command handlers do not read their sender, so passing null works.
		this.CommandSaveExecute(null, ref status);
	}

	private void btUndoEdit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		CommandStatus status = CommandStatus.Supported;
		this.CommandUndoExecute(null, ref status);
	}

	private void btDDLScript_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		CreateDDLScriptBuffer();
	}

	private void btDeleteObject_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.DeleteSelectedObject();
	}

	#endregion
	#region Control events
	/// <summary>
	/// Draws the splitter background and borders.
	/// </summary>
	private void splitterSecurity_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		// Fills the clip area and draws a dark line at its left and right edges.
		e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
		e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, 0, e.ClipRectangle.Bottom);
		e.Graphics.DrawLine(SystemPens.ControlDark, e.ClipRectangle.Right - 1, 0, e.ClipRectangle.Right - 1, e.ClipRectangle.Bottom);
	}
	
	private void hierarchyControl_RefreshInvoked(object sender, EventArgs e)
	{
		connectOnActivate = true;

		RefreshHierarchy();
	}

	private void hierarchyControl_Lock(object sender, EventArgs e)
	{
		// Buttons are updated first so Cancel Operation becomes available, then the editors are
		// disabled.
		UpdateButtons();
		InitInternal();
	}

	private void hierarchyControl_Unlock(object sender, EventArgs e)
	{
		DeInitInternal();
		UpdateButtons();
		// The lock that followed a kept deletion is over, so normal selection handling resumes.
		if (this.canExpandLastNode)
			this.canExpandLastNode = false;
		// After an operation the collection viewer reloads to show added or removed items, except
		// during an apply.
		if (!doNotConfirmSave && SelectedNode is DbCollectionNode)
		{
			// Reload collection to reflect any changes
			DbObjectCollection nodeCollection = (DbObjectCollection) SelectedNode.NodeObject;
			if (currentEditor is DbObjectCollectionViewer)
			{
				((DbObjectCollectionViewer)currentEditor).Reload(nodeCollection);
			}
		}
		// A pending OpenDbObject request is served now; without one, SelectDelayedObject only
		// reselects the stored path if clearing is set.
		if (delayedSelect != null)
		{
			IDbObject obj = delayedSelect;
			delayedSelect = null;
			SelectCurrentObject();
			SelectDelayedObject(obj);
		}
		else
			SelectDelayedObject(null);
	}

	private void hierarchyControl_AfterExpand(Crownwood.DotNetMagic.Controls.TreeControl sender, Crownwood.DotNetMagic.Controls.NodeEventArgs e)
	{
		// With no detached node and nothing selected, expanding the collection of the current
		// object's type reselects the current node.
		if (referenceNode == null && this.hierarchyControl.SelectedNodes.Length == 0 && e.Node.Tag is DbCollectionNode)
		{
			DbObjectCollection dbCollection = (DbObjectCollection)((INode) e.Node.Tag).NodeObject;
			string objetType = String.Empty;
			if (SelectedNode is DbObjectNode)
			{
				objetType = ((IDbObject)SelectedNode.NodeObject).ObjectType;
			}
			else if (SelectedNode is DbCollectionNode)
			{
				objetType = ((DbObjectCollection)SelectedNode.NodeObject).DbObjectTypeName;
			}
			if (objetType == dbCollection.DbObjectTypeName)
			{
				// It was invoked by selecting the type branch
				clearing = true; // Needed to make SelectDelayedObject not reselect first node in collection
				try
				{
					hierarchyControl.SelectNode(SelectedNode, true);
				}
				finally
				{
					clearing = false;
				}
			}
		}
	}
	private void hierarchyControl_BeforeNodeSelected(Crownwood.DotNetMagic.Controls.TreeControl sender, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs e)
	{
		if (canExpandLastNode)
		{
			// While a kept deletion is pending every selection is allowed, skipping the save
			// prompt.
			e.Cancel = false;
			return;
		}
		// Selections raised while the tree is rebuilt, or during this handler, are cancelled.
		if (clearing || changingSelection)
			e.Cancel = true;
		else
		{
			changingSelection = true;
			try
			{
				HierBeforeNodeChanged(e);
			}
			finally
			{
				changingSelection = false;
			}
		}
	}

	private void HierBeforeNodeChanged(Crownwood.DotNetMagic.Controls.CancelNodeEventArgs e)
	{
		if (!hierarchyControl.Locked)
		{
			try
			{
				try
				{
					// If the prompt is aborted or saving fails, modified stays true, so the
					// selection is cancelled; a node in the tree is reselected, and the error is
					// reported.
					CancelChange(false);
					ClearSelectedNode();
					modified = false;
				}
				catch (Exception ex)
				{
					e.Cancel = modified;
					if (modified && referenceNode == null)
						hierarchyControl.SelectNode(SelectedNode, true);
					ServiceManager.HandleException(this, ex);
				}
			}
			finally
			{
				// The clicked node becomes the local reference only when no edits remain pending.
				if (!modified)
					localReferenceNode = e.Node.Tag as INode;
			}
		}
	}

	//Called when the hierarchyControl's selection changes 
	private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
	{
		if (canExpandLastNode)
			return;
		if (clearing)
			return;
		HierSelChanged();
	}


	#region Selection changed subroutine

	private void HierSelChanged()
	{
		// Selecting in the tree abandons any detached node, so SelectedNode becomes the tree
		// selection.
		referenceNode = null;
		localReferenceNode = hierarchyControl.GetSelectedNode();
		INode selectedNode = SelectedNode;
		Type curType = selectedNode == null ? null : selectedNode.GetType();
		if (previousSelectedNodeType != null)
		{
            // The editor is unloaded only when the node class changes; moving between two nodes of
            // the same class keeps it loaded.
            if (previousSelectedNodeType != curType)
                CloseEditor();
		}
		previousSelectedNodeType = curType;
		if (!doNotConfirmSave && !changingSelection)
		{
			try
			{
				// Show new editor and initialize it
				OnSelectedNodeChanged(selectedNode);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
				// On failure, fullPath and lastSelectedNode keep the previous node.
				return;
			}
		}

		// Store new name
		fullPath = selectedNode is DbObjectNode ? ((DbObject)((DbObjectNode)selectedNode).NodeObject).GetPath() : String.Empty;
		lastSelectedNode = selectedNode;
	}
	#endregion

	private void NodeChanged(object sender,NodeEventArgs e)
	{
		// Only called for currently displayed database object to be updated from other UI elements changes (such as describing form)
		if ((e.Node == SelectedNode) && !doNotConfirmSave)
		{
			// When edits are pending the user is asked first; declining keeps the local edits.
			if (IsDirty() && !ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.agm(), e.Node.Text))
				return;
			if (currentEditor is IDbObjectEditor && e.Node is DbObjectNode)
			{
				DbObject dbo = (DbObject)e.Node.NodeObject;
				// New objects are not reloaded from the node, as they have no stored state to
				// reload.
				if (dbo.ObjectState != DbObjectState.New)
					((IDbObjectEditor)currentEditor).Reload((IDbObject)dbo);
			}
			SetDirty(false);
		}
	}

	private void NodeDeleted(object sender,NodeEventArgs e)
	{
		// Only called for currently displayed database object to be updated from other UI elements changes (such as describing form)
		if (e.Node == SelectedNode)
		{
			// A deletion during a locked operation offers to keep the object. A new object, or a
			// confirmed question, drops it; otherwise the editor's local copy becomes a
			// not-created object on the deleted node, ready to be created again by Apply.
			if (hierarchyControl.Locked)
			{
				if ((e.Node is DbObjectNode && ((DbObject)(e.Node.NodeObject)).ObjectState == DbObjectState.New) || ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.agt(), e.Node.Text))
				{
					SetDirty(false);
					ClearControls();
				}
				else if (currentEditor is IDbObjectEditor)
				{
					canExpandLastNode = true;
					// This cast requires the current editor to be a DbSecurityEditor.
					DbSecurityEditor editor = (DbSecurityEditor)currentEditor;
					DbObject localNode = editor.GetDbObject();
					localNode.IsNotCreated = true;
					editor.LocalObject.IsNotCreated = true;
					editor.LocalObject.CopyTo(localNode);
					editor.Reload(localNode);
					referenceNode = e.Node;
					SetDirty(true);
				}
			}
			else
			{
				SetDirty(false);
				ClearControls();
			}
		}
		// A deleted node is never kept as the tree reference.
		if (localReferenceNode == e.Node)
			localReferenceNode = null;
	}

	#endregion
	#region Non-Events
	private void HierarchyRefreshed(object sender, EventArgs e)
	{
		INode node = hierarchyControl.GetSelectedNode();
		// Resets describe state for the selected object, or with null when no object node is
		// selected.
		securityHierarchy.GetSecurity().ResetDescribe(node is DbObjectNode ? (DbObject)node.NodeObject : null);
	}

	private void viewer_ObjectSelected(object sender, EventArgs e)
	{
		INode selectedNode = SelectedNode;
		if (selectedNode != null)
		{
			// The viewer raises this event with the chosen object as sender; its path is expanded
			// and selected in the tree.
			DbObject selectedObject = (DbObject)sender;
			INode nodeToReselect = securityHierarchy.ExpandPath(selectedObject.GetPath(), false, true);
			if (nodeToReselect != null)
				hierarchyControl.SelectNode(nodeToReselect, true);
		}
	}

	private void ShowComponentRequested(object sender, EventArgs e)
	{
		IDbObject obj = (IDbObject)sender;
		SetObject(BrowseComponentBuilder.GetBrowseComponent(obj.ObjectType, obj, obj.FullName));
	}

	private void WindowActivated(IWindow window)
	{
		// Only this manager's own window matters. If connecting on activation is on and no
		// hierarchy is present, it connects now; if it is off, the editors are hidden.
		if (window == Window)
		{
			if (connectOnActivate)
			{
				try
				{
					if(!hierarchyControl.HasHierarchies)
						ConnectHierarchy();
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
				}
			}
			else
			{
				ClearControls();
			}
		}
	}

	private void LoginChange(Object sender, EventArgs e)
	{
		// The flag makes the setter run its full reset for the same support object without
		// connecting at once; the flag is cleared right after.
		this.delayConnection = true;
		ConnectionSupport = dataConnectionSupport;
		this.delayConnection = false;
		this.ClearControls();
	}
	#endregion

	#endregion 
}
