using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Shows hierarchies as a tree and is their hierarchy window. The top-level nodes of each
	/// hierarchy are shown at once; the children of a node are asked for when it is first
	/// expanded, and the tree follows what the hierarchies report (nodes added, changed, deleted,
	/// children dropped, refreshes). Selections are remembered, so the user can go back and forth.
	/// </summary>
	public class HierarchyControl : CustomTreeView, IHierarchyWindow
	{
		/// <summary>The selected nodes, by index; Count and Length are the same number.</summary>
		public class NodeList : System.Collections.ObjectModel.ReadOnlyCollection<INode>
		{
			internal NodeList(IList nodes) : base(new System.Collections.Generic.List<INode>(System.Linq.Enumerable.Cast<INode>(nodes)))
			{
			}

			public int Length
			{
				get { return Count; }
			}
		}

		private ArrayList hierarchies = new ArrayList();
		private Hashtable treeNodes = new Hashtable();
		/// <summary>The tree node under which each nested hierarchy (a connection's objects) shows its top-level nodes.</summary>
		private Hashtable nestedOwners = new Hashtable();
		private ArrayList history = new ArrayList();
		private int historyIndex = -1;
		private bool navigating;
		private int lockCount;
		private bool allowHasNoSelection = true;
		private bool allowDefaultAction = true;
		private bool readOnly;
		private bool navigationWait;
		private INode editNode;

		public HierarchyControl()
		{
			BeforeExpand += new CancelNodeEventHandler(OnBeforeExpandNode);
			AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(OnAfterSelectNode);
			NodeDoubleClick += new Crownwood.DotNetMagic.Controls.NodeEventHandler(OnNodeDoubleClick);
		}

		public event EventHandler HierarchyAdded;
		public event EventHandler HierarchyRemoved;
		public event EventHandler CanNavigateChanged;
		/// <summary>Raised when a hierarchy starts refreshing: the tree may not be used until Unlock.</summary>
		public event EventHandler Lock;
		public event EventHandler Unlock;
		public event EventHandler RefreshInvoked;
		/// <summary>Raised when a node's data is put on the clipboard or dragged.</summary>
		public event DataObjectCreatedEventHandler DataObjectCreated;
		/// <summary>Raised before the children of a node are first asked for.</summary>
		public event EventHandler<HierarchyUnfoldingEventArgs> HierarchyUnfolding;

		public bool HasHierarchies
		{
			get { return hierarchies.Count > 0; }
		}

		/// <summary>Whether a hierarchy is refreshing.</summary>
		public bool Locked
		{
			get { return lockCount > 0; }
		}

		/// <summary>When false, the first node is selected as soon as there is one.</summary>
		public bool AllowHasNoSelection
		{
			get { return allowHasNoSelection; }
			set { allowHasNoSelection = value; SelectFirstIfNeeded(); }
		}

		/// <summary>Kept for the windows that set it: a double click runs the node's action (its OnDoubleClick) either way.</summary>
		public bool AllowDefaultAction
		{
			get { return allowDefaultAction; }
			set { allowDefaultAction = value; }
		}

		/// <summary>A read-only tree neither renames nor deletes nodes.</summary>
		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		/// <summary>Whether going back or forth waits while a hierarchy refreshes.</summary>
		public bool NavigationWait
		{
			get { return navigationWait; }
			set { navigationWait = value; }
		}

		/// <summary>The node whose text is being edited; null when none is.</summary>
		public INode EditNode
		{
			get { return editNode; }
		}

		public NodeList SelectedNodes
		{
			get
			{
				ArrayList selected = new ArrayList();
				INode node = GetSelectedNode();
				if (node != null)
					selected.Add(node);
				return new NodeList(selected);
			}
		}

		System.Collections.Generic.IList<INode> IHierarchyWindow.SelectedNodes
		{
			get { return SelectedNodes; }
		}

		/// <summary>The tree stand-in selects one node at a time, so this only records the wish.</summary>
		public bool MultipleSelect
		{
			get { return SelectMode == SelectMode.Multiple; }
			set { SelectMode = value ? SelectMode.Multiple : SelectMode.Single; }
		}

		public void CollapseNode(INode node)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode != null)
				treeNode.Collapse();
		}

		/// <summary>Reads every shown node's text again from its node.</summary>
		public void UpdateNodesText()
		{
			foreach (DictionaryEntry entry in treeNodes)
				((Node)entry.Value).Text = ((INode)entry.Key).Text;
		}

		/// <summary>Puts the selected node's data (or its text) on the clipboard.</summary>
		public void CopyNodes()
		{
			object data = CreateNodeData(GetSelectedNode());
			if (data != null)
				Clipboard.SetDataObject(data, true);
		}

		private object CreateNodeData(INode node)
		{
			if (node == null)
				return null;
			IHierarchyDropSource source = node as IHierarchyDropSource;
			object data = source != null && source.HasDataObject ? (object)source.CreateDataObject() : node.Text;
			if (data != null && DataObjectCreated != null)
				DataObjectCreated(node.ParentHierarchy, new DataObjectCreatedArgs(node, data));
			return data;
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			object data = CreateNodeData(GetSelectedNode());
			if (data != null)
				DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
		}

		public bool CanNavigateBack
		{
			get { return historyIndex > 0; }
		}

		public bool CanNavigateForward
		{
			get { return historyIndex < history.Count - 1; }
		}

		public void AddHierarchy(IHierarchy hierarchy)
		{
			hierarchies.Add(hierarchy);
			if (ImageList == null)
				ImageList = hierarchy.Images;
			Listen(hierarchy);
			FillChildren(Nodes, hierarchy, null);
			SelectFirstIfNeeded();
			// The explorers take the sender for the hierarchy added (or removed).
			if (HierarchyAdded != null)
				HierarchyAdded(hierarchy, EventArgs.Empty);
		}

		public void RemoveHierarchy(IHierarchy hierarchy)
		{
			if (!hierarchies.Contains(hierarchy))
				return;
			hierarchy.NodeAdded -= new NodeAddedEventHandler(OnNodeAdded);
			hierarchy.NodeChanged -= new NodeEventHandler(OnNodeChanged);
			hierarchy.NodeDeleted -= new NodeEventHandler(OnNodeDeleted);
			hierarchy.NodeChildrenRemoved -= new NodeEventHandler(OnNodeChildrenChanged);
			hierarchy.NodeChildrenInvalidated -= new NodeEventHandler(OnNodeChildrenChanged);
			hierarchy.RefreshStarted -= new NodeEventHandler(OnRefreshStarted);
			hierarchy.Refreshed -= new EventHandler(OnRefreshed);
			for (int i = Nodes.Count - 1; i >= 0; i--)
			{
				INode node = Nodes[i].Tag as INode;
				if (node != null && node.ParentHierarchy == hierarchy)
					RemoveTreeNode(Nodes[i]);
			}
			hierarchies.Remove(hierarchy);
			if (HierarchyRemoved != null)
				HierarchyRemoved(hierarchy, EventArgs.Empty);
		}

		public void ClearHierarchies()
		{
			foreach (IHierarchy hierarchy in (ArrayList)hierarchies.Clone())
				RemoveHierarchy(hierarchy);
			history.Clear();
			historyIndex = -1;
			OnCanNavigateChanged();
		}

		public INode GetSelectedNode()
		{
			return SelectedNode == null ? null : SelectedNode.Tag as INode;
		}

		/// <summary>Selects the node, showing its ancestors' children first. The flag is the hosts' clearCurrent (the
		/// selection is replaced): it expands nothing, as the explorer selects a connection while it expands.</summary>
		public void SelectNode(INode node, bool clearCurrent)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode == null)
				return;
			treeNode.Select();
			treeNode.EnsureDisplayed();
		}

		public void FocusNode(INode node)
		{
			SelectNode(node, false);
			Focus();
		}

		public void ExpandNode(INode node)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode != null)
				treeNode.Expand();
		}

		/// <summary>Scrolls the tree so the node is shown.</summary>
		public void SetTopNode(INode node)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode != null)
				treeNode.EnsureDisplayed();
		}

		/// <summary>The texts from the top-level node down to the node, as HierarchyBase.ExpandPath reads them.</summary>
		public string GetNodePath(INode node)
		{
			string path = node.Text;
			for (INode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				path = parent.Text + '\u0001' + path;
			return path;
		}

		public INode GetTopLevelNode(INode node)
		{
			if (node == null)
				return null;
			while (node.ParentNode != null)
				node = node.ParentNode;
			return node;
		}

		/// <summary>Refreshes the selected node, or every hierarchy when none is selected.</summary>
		public void RefreshNode()
		{
			INode node = GetSelectedNode();
			if (node != null)
				node.ParentHierarchy.StartRefresh(node);
			else
				foreach (IHierarchy hierarchy in hierarchies)
					hierarchy.StartRefresh(null);
			if (RefreshInvoked != null)
				RefreshInvoked(this, EventArgs.Empty);
		}

		/// <summary>Stops the refreshes that are running.</summary>
		public void CancelOperation()
		{
			foreach (IHierarchy hierarchy in hierarchies)
				hierarchy.StopRefresh();
		}

		public void NavigateBack()
		{
			if (CanNavigateBack)
				NavigateTo(historyIndex - 1);
		}

		public void NavigateForward()
		{
			if (CanNavigateForward)
				NavigateTo(historyIndex + 1);
		}

		/// <summary>Shows a node's context menu (built by its hierarchy) when the tree is right-clicked.</summary>
		public void SetupUI()
		{
			MouseUp -= new MouseEventHandler(OnTreeMouseUp);
			MouseUp += new MouseEventHandler(OnTreeMouseUp);
		}

		#region IHierarchyWindow

		/// <summary>Asks for the node's new text and gives it to the node.</summary>
		public void EditNodeText(INode node)
		{
			if (readOnly || node == null || !node.CanEditText)
				return;
			editNode = node;
			try
			{
				string text = Microsoft.VisualBasic.Interaction.InputBox(node.Text, Application.ProductName, node.EditText, -1, -1);
				if (text != null && text.Length > 0 && text != node.EditText)
					node.EditText = text;
			}
			finally
			{
				editNode = null;
			}
		}

		public void DeleteNode(INode node)
		{
			if (readOnly || node == null || !node.CanDeleteNode)
				return;
			if (node.ConfirmDeleteNode())
				node.ParentHierarchy.DeleteNode(node);
		}

		#endregion

		private Node CreateTreeNode(INode node)
		{
			Node treeNode = new Node(node.Text);
			treeNode.Tag = node;
			treeNode.ImageIndex = node.IconIndex;
			treeNode.SelectedImageIndex = node.IconIndex;
			treeNode.Tooltip = node.ToolTip;
			treeNodes[node] = treeNode;
			// A placeholder child gives the node its expander until its children are asked for.
			if (!node.IsAlwaysLeaf)
				treeNode.Nodes.Add(new Node());
			return treeNode;
		}

		private void FillChildren(NodeCollection target, IHierarchy hierarchy, INode parent)
		{
			IList children = hierarchy.GetChildren(parent);
			if (children == null)
				return;
			// Loading the children ends in their invalidation (the hierarchy's ready nodes), which has already filled this
			// collection again, or given it a placeholder: those go, so each child stands once.
			for (int i = target.Count - 1; i >= 0; i--)
				if (target[i].Tag == null)
					target.Remove(target[i]);
				else if (children.Contains(target[i].Tag))
					RemoveTreeNode(target[i]);
			foreach (INode child in children)
				target.Add(CreateTreeNode(child));
		}

		private static bool HasPlaceholder(Node treeNode)
		{
			return treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null;
		}

		private Node FindTreeNode(INode node)
		{
			if (node == null)
				return null;
			Node treeNode = treeNodes[node] as Node;
			if (treeNode == null && node.ParentNode != null)
			{
				// The parent's children are loaded first, which creates the node.
				Node parent = FindTreeNode(node.ParentNode);
				if (parent != null)
					LoadChildren(parent);
				treeNode = treeNodes[node] as Node;
			}
			return treeNode;
		}

		private void LoadChildren(Node treeNode)
		{
			if (!HasPlaceholder(treeNode))
				return;
			INode node = (INode)treeNode.Tag;
			treeNode.Nodes.Clear();
			if (node.HasNestedHierarchy)
				FillChildren(treeNode.Nodes, Nest(node.GetNestedHierarchy(), treeNode), null);
			else
				FillChildren(treeNode.Nodes, node.ParentHierarchy, node);
		}

		/// <summary>Follows a nested hierarchy as AddHierarchy does (Listen), with its top-level nodes under the owner's tree node.</summary>
		private IHierarchy Nest(IHierarchy nested, Node owner)
		{
			if (!nestedOwners.Contains(nested))
			{
				nestedOwners[nested] = owner;
				Listen(nested);
			}
			return nested;
		}

		/// <summary>Shows the hierarchy in this window and follows its changes.</summary>
		private void Listen(IHierarchy hierarchy)
		{
			hierarchy.HierarchyWindow = this;
			hierarchy.NodeAdded += new NodeAddedEventHandler(OnNodeAdded);
			hierarchy.NodeChanged += new NodeEventHandler(OnNodeChanged);
			hierarchy.NodeDeleted += new NodeEventHandler(OnNodeDeleted);
			hierarchy.NodeChildrenRemoved += new NodeEventHandler(OnNodeChildrenChanged);
			hierarchy.NodeChildrenInvalidated += new NodeEventHandler(OnNodeChildrenChanged);
			hierarchy.RefreshStarted += new NodeEventHandler(OnRefreshStarted);
			hierarchy.Refreshed += new EventHandler(OnRefreshed);
		}

		/// <summary>Where a hierarchy's top-level nodes stand: the tree's own, or a nested hierarchy's owner's.</summary>
		private NodeCollection TopNodes(object hierarchy)
		{
			Node owner = nestedOwners[hierarchy] as Node;
			return owner == null ? Nodes : owner.Nodes;
		}

		private void RemoveTreeNode(Node treeNode)
		{
			foreach (Node child in treeNode.Nodes)
				if (child.Tag != null)
					treeNodes.Remove(child.Tag);
			treeNodes.Remove(treeNode.Tag);
			treeNode.Remove();
		}

		private void SelectFirstIfNeeded()
		{
			if (!allowHasNoSelection && SelectedNode == null && Nodes.Count > 0)
				Nodes[0].Select();
		}

		private void NavigateTo(int index)
		{
			navigating = true;
			try
			{
				historyIndex = index;
				SelectNode((INode)history[index], false);
			}
			finally
			{
				navigating = false;
			}
			OnCanNavigateChanged();
		}

		private void OnCanNavigateChanged()
		{
			if (CanNavigateChanged != null)
				CanNavigateChanged(this, EventArgs.Empty);
		}

		private void OnBeforeExpandNode(TreeControl tc, CancelNodeEventArgs e)
		{
			if (e.Node == null || e.Node.Tag == null)
				return;
			if (HierarchyUnfolding != null)
				HierarchyUnfolding(this, new HierarchyUnfoldingEventArgs((INode)e.Node.Tag));
			LoadChildren(e.Node);
			((INode)e.Node.Tag).IsExpanded = true;
		}

		private void OnAfterSelectNode(TreeControl tc, Crownwood.DotNetMagic.Controls.NodeEventArgs e)
		{
			INode node = e.Node == null ? null : e.Node.Tag as INode;
			if (navigating || node == null)
				return;
			// A new selection drops the nodes one could go forward to.
			history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
			history.Add(node);
			historyIndex = history.Count - 1;
			OnCanNavigateChanged();
		}

		private void OnNodeDoubleClick(TreeControl tc, Crownwood.DotNetMagic.Controls.NodeEventArgs e)
		{
			INode node = e.Node == null ? null : e.Node.Tag as INode;
			// The node's own action runs whatever AllowDefaultAction says (every window sets it off, and Go to Definition
			// in the Object View or a script's opening in the Project Explorer is that action).
			if (node != null)
				node.OnDoubleClick();
		}

		private void OnTreeMouseUp(object sender, MouseEventArgs e)
		{
			Node treeNode = e.Button == MouseButtons.Right ? GetNodeAt(e.X, e.Y) : null;
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			if (node == null)
				return;
			treeNode.Select();
			IList items = node.ParentHierarchy.GetContextMenuItems(node);
			if (items == null || items.Count == 0)
				return;
			MenuItem[] menuItems = new MenuItem[items.Count];
			items.CopyTo(menuItems, 0);
			new ContextMenu(menuItems).Show(this, e.Location);
		}

		private void OnNodeAdded(object sender, NodeAddedEventArgs e)
		{
			NodeCollection target;
			if (e.ParentNode == null)
				target = TopNodes(sender);
			else
			{
				Node parent = treeNodes[e.ParentNode] as Node;
				// Children not asked for yet come with the rest when the parent opens.
				if (parent == null || HasPlaceholder(parent))
					return;
				target = parent.Nodes;
			}
			Node previous = e.PrevSiblingNode == null ? null : treeNodes[e.PrevSiblingNode] as Node;
			target.Insert(previous == null ? 0 : target.IndexOf(previous) + 1, CreateTreeNode(e.NewNode));
			SelectFirstIfNeeded();
		}

		private void OnNodeChanged(object sender, NodeEventArgs e)
		{
			Node treeNode = treeNodes[e.Node] as Node;
			if (treeNode == null)
				return;
			treeNode.Text = e.Node.Text;
			treeNode.ImageIndex = e.Node.IconIndex;
			treeNode.SelectedImageIndex = e.Node.IconIndex;
			treeNode.Tooltip = e.Node.ToolTip;
			// A node the hierarchy marks expanded (ExpandPath, to have its next step ready) is opened here, loading its children.
			if (e.Node.IsExpanded && !treeNode.IsExpanded)
				treeNode.Expand();
		}

		private void OnNodeDeleted(object sender, NodeEventArgs e)
		{
			Node treeNode = treeNodes[e.Node] as Node;
			if (treeNode != null)
				RemoveTreeNode(treeNode);
		}

		private void OnNodeChildrenChanged(object sender, NodeEventArgs e)
		{
			NodeCollection children = e.Node == null ? TopNodes(sender) : (treeNodes[e.Node] is Node ? ((Node)treeNodes[e.Node]).Nodes : null);
			if (children == null)
				return;
			for (int i = children.Count - 1; i >= 0; i--)
				if (children[i].Tag != null)
					RemoveTreeNode(children[i]);
			// The children are asked for again when the node is next opened.
			if (e.Node == null)
				FillChildren(children, (IHierarchy)sender, null);
			else if (!e.Node.IsAlwaysLeaf && children.Count == 0)
				children.Add(new Node());
		}

		private void OnRefreshStarted(object sender, NodeEventArgs e)
		{
			if (lockCount++ == 0 && Lock != null)
				Lock(this, EventArgs.Empty);
		}

		private void OnRefreshed(object sender, EventArgs e)
		{
			if (lockCount > 0 && --lockCount == 0 && Unlock != null)
				Unlock(this, EventArgs.Empty);
		}
	}
}
