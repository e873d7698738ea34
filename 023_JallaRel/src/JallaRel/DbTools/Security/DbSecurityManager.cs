using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	/// <summary>
	/// The security manager tool window (written from its callers: the providers' managers, the explorer's security
	/// nodes, the projects' object items, the security editors): the connection's security tree on the left, the
	/// editor the provider gives for the selected user on the right. Edits are applied (Save) or undone (Undo) as
	/// the editor scripts them; a new or duplicated object is shown outside the tree until it is applied.
	/// </summary>
	internal abstract class DbSecurityManager : ToolWindowControl, IConnectable, ISecurityManager
	{
		protected BarManager barManager;
		protected PopupMenu pmNewObject;
		protected BarButtonItem btNewObject;
		/// <summary>The editors (and collection viewers) made so far, by object type.</summary>
		protected Hashtable editors = new Hashtable();
		private BarButtonItem btApplyChanges, btUndoEdit, btRefresh, btDeleteObject;
		private Bar bar;
		private BarDockControl barDockTop;
		private HierarchyControl hierarchyControl;
		private Splitter splitter;
		private Panel pnEditors;

		private IDataConnectionSupport connectionSupport;
		private SecurityHierarchy securityHierarchy;
		private UserControl currentEditor;
		private INode newObjectNode;
		private IDbObject pendingPrivileges;
		private bool modified, applying, connectOnActivate;

		protected DbSecurityManager()
		{
			InitializeComponent();
			barManager.Images = ServiceManager.ImageRepository.Images;
			btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1109);
			btApplyChanges.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(101);
			btUndoEdit.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(104);
			btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
			btDeleteObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
			btApplyChanges.Hint = SR.SecurityManager_Apply;
			btUndoEdit.Hint = SR.SecurityManager_Undo;
			btRefresh.Hint = SR.SecurityManager_Refresh;
			btDeleteObject.Hint = GlossaryRes.Delete;
			HelpKeyword = HelpKeywords.SecurityManager;
			RegisterCommandHandlers(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, OnSave, OnChangesUpdate);
			RegisterCommandHandlers(ConfigRes.CmdUndo, ConfigRes.GroupStandard, OnUndo, OnChangesUpdate);
			UpdateButtons();
		}

		/// <summary>The provider of the connections this window manages.</summary>
		public abstract Guid Provider { get; }

		/// <summary>The account the connection logs in as.</summary>
		protected abstract DbUser GetDbUser();

		public override string ShortcutContext
		{
			get { return ConfigRes.ContextSecurityManager; }
		}

		#region IConnectable, ISecurityManager

		public bool AllowChangeConnection { get { return true; } }

		/// <summary>Set, the window opens the connection and shows its tree.</summary>
		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set
			{
				connectOnActivate = value;
				if (value && securityHierarchy != null && !hierarchyControl.HasHierarchies)
					Connect();
			}
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				if (connectionSupport == value)
					return;
				CancelChange();
				ShowEditor(null);
				newObjectNode = null;
				if (securityHierarchy != null)
					hierarchyControl.RemoveHierarchy(securityHierarchy);
				connectionSupport = value;
				securityHierarchy = value == null ? null : ((DataConnectionSupport)value).SecurityHierarchy;
				if (securityHierarchy != null && connectOnActivate)
					Connect();
				UpdateButtons();
			}
		}

		public IHierarchy SecurityHierarchy
		{
			get { return securityHierarchy; }
		}

		/// <summary>The new object shown outside the tree, else the tree's selection.</summary>
		public INode SelectedNode
		{
			get { return newObjectNode ?? hierarchyControl.GetSelectedNode(); }
		}

		public void OnConnectionChanging(bool deleting)
		{
			CancelChange();
		}

		public void OnClosing()
		{
			CancelChange();
		}

		public void OpenDbObject(IDbObject dbObject)
		{
			ShowObjectPrivilege(dbObject);
		}

		public INode SelectPath(string fullPath)
		{
			return SelectNodeByPath(fullPath);
		}

		#endregion

		/// <summary>Selects the node of the object with the given path; null when the tree has none (yet).</summary>
		public INode SelectNodeByPath(string path)
		{
			if (securityHierarchy == null || string.IsNullOrEmpty(path))
				return null;
			INode node = securityHierarchy.ExpandPath(path, true, true);
			if (node != null)
				hierarchyControl.SelectNode(node, true);
			return node;
		}

		/// <summary>
		/// Selects the connection's own account and shows its privileges on the object; while the tree is still
		/// loading, that is done when it is loaded.
		/// </summary>
		public void ShowObjectPrivilege(IDbObject dbObject)
		{
			pendingPrivileges = null;
			if (SelectNodeByPath(((DbObject)GetDbUser()).GetPath()) == null)
				pendingPrivileges = dbObject;
			else if (currentEditor is IDbSecurityEditor)
				((IDbSecurityEditor)currentEditor).ShowPrivileges(dbObject);
		}

		/// <summary>Shows a new object of the type (of the selection's type when none is given).</summary>
		public void AddNewObject(string objectType)
		{
			if (string.IsNullOrEmpty(objectType))
			{
				INode node = SelectedNode;
				if (node is DbObjectNode)
					objectType = ((DbObject)node.NodeObject).ObjectType;
				else if (node is DbCollectionNode)
					objectType = ((DbObjectCollection)node.NodeObject).DbObjectTypeName;
			}
			CancelChange();
			DbObject dbObject = securityHierarchy.SecurityObject.CreateDbObject(objectType);
			if (dbObject != null)
				AddNewObjectInternal(dbObject, false);
		}

		/// <summary>Shows a copy of an object (not created yet) to be edited and applied.</summary>
		public void AddNewObject(DbObject dbObject)
		{
			CancelChange();
			AddNewObjectInternal(dbObject, true);
		}

		protected virtual void AddNewObjectInternal(DbObject dbObject, bool duplicate)
		{
			hierarchyControl.ClearSelection();
			newObjectNode = ((DataConnectionSupport)connectionSupport).DbObjectNodeFactory.CreateNode(dbObject);
			newObjectNode.ParentHierarchy = securityHierarchy;
			OnSelectedNodeChanged(newObjectNode);
		}

		/// <summary>The editor of the node's object; the provider gives it.</summary>
		protected virtual UserControl GetEditor(INode node)
		{
			return null;
		}

		/// <summary>Listens to the editor kept under the key: its edits mark the window modified.</summary>
		protected void SetEditorHandlers(string key)
		{
			if (editors[key] is IDbObjectEditor)
				((IDbObjectEditor)editors[key]).DbObjectChanged += new EventHandler(OnEditorChanged);
			else if (editors[key] is IDbObjectCollectionViewer)
				((IDbObjectCollectionViewer)editors[key]).ObjectSelected += new EventHandler(OnViewerObjectSelected);
		}

		/// <summary>Shows the node's editor and loads its object (or collection) into it.</summary>
		protected virtual void OnSelectedNodeChanged(INode node)
		{
			ShowEditor(node == null ? null : GetEditor(node));
			if (currentEditor is IDbObjectEditor && node.NodeObject is DbObject)
				((IDbObjectEditor)currentEditor).Initialize((IDbObject)node.NodeObject, null);
			else if (currentEditor is IDbObjectCollectionViewer && node.NodeObject is IDbObjectCollection)
				((IDbObjectCollectionViewer)currentEditor).Reload((IDbObjectCollection)node.NodeObject);
			// An object not created yet has something to apply from the start.
			SetDirty(node is DbObjectNode && ((DbObject)node.NodeObject).IsNotCreated);
		}

		protected virtual void UpdateButtons()
		{
			bool enable = connectionSupport != null && !hierarchyControl.Locked;
			bool objectNode = SelectedNode is DbObjectNode;
			btNewObject.Enabled = enable;
			btApplyChanges.Enabled = btUndoEdit.Enabled = enable && objectNode && modified;
			btRefresh.Enabled = enable;
			btDeleteObject.Enabled = enable && objectNode && newObjectNode == null && SelectedNode.CanDeleteNode;
		}

		protected virtual void btNewObject_ItemClick(object sender, ItemClickEventArgs e)
		{
			AddNewObject(string.Empty);
		}

		private void Connect()
		{
			if (!connectionSupport.IsOpen)
				connectionSupport.Open();
			hierarchyControl.AddHierarchy(securityHierarchy);
		}

		private void SetDirty(bool value)
		{
			modified = value;
			UpdateButtons();
		}

		private void ShowEditor(UserControl editor)
		{
			if (currentEditor is IDbSecurityEditor && currentEditor != editor)
				((IDbSecurityEditor)currentEditor).Unload();
			currentEditor = editor;
			if (editor != null && !pnEditors.Controls.Contains(editor))
			{
				editor.Dock = DockStyle.Fill;
				pnEditors.Controls.Add(editor);
			}
			foreach (Control control in pnEditors.Controls)
				control.Visible = control == editor;
		}

		/// <summary>
		/// Runs the editor's script for the shown object; a new object then joins the tree. The editor shows the
		/// object as it now stands.
		/// </summary>
		private void ApplyChanges()
		{
			INode node = SelectedNode;
			IDbObjectEditor editor = currentEditor as IDbObjectEditor;
			if (!(node is DbObjectNode) || editor == null || !editor.ConfirmApplyChanges())
				return;
			applying = true;
			ServiceManager.Wait.Start();
			try
			{
				editor.ApplyChanges();
				DbObject dbObject = (DbObject)node.NodeObject;
				if (node == newObjectNode)
				{
					newObjectNode = null;
					INode added = securityHierarchy.AddObject(dbObject);
					if (added != null)
						hierarchyControl.SelectNode(added, true);
				}
				editor.Initialize(dbObject, null);
				SetDirty(false);
			}
			finally
			{
				applying = false;
				ServiceManager.Wait.Stop();
			}
		}

		private void UndoChanges()
		{
			INode node = SelectedNode;
			if (currentEditor is IDbObjectEditor && node != null)
				((IDbObjectEditor)currentEditor).Reload((IDbObject)node.NodeObject);
			SetDirty(node is DbObjectNode && ((DbObject)node.NodeObject).IsNotCreated);
		}

		/// <summary>Asks what becomes of pending edits: applied, dropped, or the step is cancelled.</summary>
		private void CancelChange()
		{
			INode node = SelectedNode;
			if (!modified || applying || !(node is DbObjectNode))
				return;
			int answer = ServiceManager.Messages.ShowCustomMessage(ServiceManager.MainWindow,
				string.Format(SR.SecurityManager_SaveChanges, node.Text), GlossaryRes.SecurityManager,
				new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton }, 0, 2, MessageBoxIcon.Question);
			if (answer == 0)
				ApplyChanges();
			else if (answer == 1)
				UndoChanges();
			else
				throw new OperationAbortedException();
			newObjectNode = null;
			modified = false;
		}

		#region Event handlers

		private void OnSave(ICommand sender, ref CommandStatus status)
		{
			ApplyChanges();
		}

		private void OnUndo(ICommand sender, ref CommandStatus status)
		{
			UndoChanges();
		}

		private void OnChangesUpdate(ICommand sender, ref CommandStatus status)
		{
			sender.Enabled = connectionSupport != null && !hierarchyControl.Locked && SelectedNode is DbObjectNode && modified;
		}

		private void OnEditorChanged(object sender, EventArgs e)
		{
			if (!applying)
				SetDirty(true);
		}

		private void OnViewerObjectSelected(object sender, EventArgs e)
		{
			SelectNodeByPath(((DbObject)sender).GetPath());
		}

		private void hierarchyControl_BeforeNodeSelected(Crownwood.DotNetMagic.Controls.TreeControl sender, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs e)
		{
			try
			{
				CancelChange();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				if (!(ex is OperationAbortedException))
					ServiceManager.HandleException(this, ex);
			}
		}

		private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
		{
			newObjectNode = null;
			try
			{
				OnSelectedNodeChanged(hierarchyControl.GetSelectedNode());
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void hierarchyControl_Unlock(object sender, EventArgs e)
		{
			UpdateButtons();
			if (pendingPrivileges != null)
				ShowObjectPrivilege(pendingPrivileges);
		}

		private void btApplyChanges_ItemClick(object sender, ItemClickEventArgs e)
		{
			ApplyChanges();
		}

		private void btUndoEdit_ItemClick(object sender, ItemClickEventArgs e)
		{
			UndoChanges();
		}

		private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
		{
			CancelChange();
			if (hierarchyControl.HasHierarchies)
				securityHierarchy.StartRefresh(null);
			else if (securityHierarchy != null)
				Connect();
		}

		private void btDeleteObject_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (SelectedNode != null)
				hierarchyControl.DeleteNode(SelectedNode);
		}

		#endregion

		private void InitializeComponent()
		{
			hierarchyControl = new HierarchyControl();
			splitter = new Splitter();
			pnEditors = new Panel();
			barManager = new BarManager();
			barDockTop = new BarDockControl();
			bar = new Bar();
			btNewObject = new BarButtonItem();
			btApplyChanges = new BarButtonItem();
			btUndoEdit = new BarButtonItem();
			btRefresh = new BarButtonItem();
			btDeleteObject = new BarButtonItem();
			pmNewObject = new PopupMenu();
			((ISupportInitialize)barManager).BeginInit();
			((ISupportInitialize)pmNewObject).BeginInit();
			SuspendLayout();
			hierarchyControl.Dock = DockStyle.Left;
			hierarchyControl.Width = 220;
			hierarchyControl.AllowHasNoSelection = true;
			hierarchyControl.SelectionChanged += new EventHandler(hierarchyControl_SelectionChanged);
			hierarchyControl.BeforeNodeSelected += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(hierarchyControl_BeforeNodeSelected);
			hierarchyControl.Lock += delegate { UpdateButtons(); };
			hierarchyControl.Unlock += new EventHandler(hierarchyControl_Unlock);
			splitter.Dock = DockStyle.Left;
			pnEditors.Dock = DockStyle.Fill;
			barManager.Bars.AddRange(new Bar[] { bar });
			barManager.DockControls.Add(barDockTop);
			barManager.Form = this;
			barManager.Items.AddRange(new BarItem[] { btNewObject, btApplyChanges, btUndoEdit, btRefresh, btDeleteObject });
			bar.DockStyle = BarDockStyle.Top;
			bar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btNewObject, false), new LinkPersistInfo(btApplyChanges, false), new LinkPersistInfo(btUndoEdit, false),
				new LinkPersistInfo(btRefresh, true), new LinkPersistInfo(btDeleteObject, false) });
			btNewObject.ButtonStyle = BarButtonStyle.DropDown;
			btNewObject.DropDownControl = pmNewObject;
			btNewObject.ItemClick += new ItemClickEventHandler(btNewObject_ItemClick);
			btApplyChanges.ItemClick += new ItemClickEventHandler(btApplyChanges_ItemClick);
			btUndoEdit.ItemClick += new ItemClickEventHandler(btUndoEdit_ItemClick);
			btRefresh.ItemClick += new ItemClickEventHandler(btRefresh_ItemClick);
			btDeleteObject.ItemClick += new ItemClickEventHandler(btDeleteObject_ItemClick);
			pmNewObject.Manager = barManager;
			Controls.Add(pnEditors);
			Controls.Add(splitter);
			Controls.Add(hierarchyControl);
			Controls.Add(barDockTop);
			Name = "DbSecurityManager";
			Size = new System.Drawing.Size(608, 456);
			((ISupportInitialize)barManager).EndInit();
			((ISupportInitialize)pmNewObject).EndInit();
			ResumeLayout(false);
		}
	}
}
