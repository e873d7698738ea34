using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The object pages' tree of a wizard's hierarchy with check boxes: ticking an object selects it, ticking a folder
	/// selects every object below it. SelectedObjects maps each object type to a sorted list of name -> node.
	/// </summary>
	public class ObjectSelectControl : UserControl
	{
		private readonly TreeView tree = new TreeView();
		private readonly Label header = new Label();
		private IHierarchy hierarchy;
		private readonly SortedList selected = new SortedList();
		private readonly ArrayList expandedPaths = new ArrayList();
		private bool updating;
		private bool modified;

		public ObjectSelectControl()
		{
			tree.CheckBoxes = true;
			tree.Dock = DockStyle.Fill;
			tree.BeforeExpand += new TreeViewCancelEventHandler(tree_BeforeExpand);
			tree.AfterCheck += new TreeViewEventHandler(tree_AfterCheck);
			header.Dock = DockStyle.Top;
			Controls.Add(tree);
			Controls.Add(header);
		}

		public event EventHandler SelectedObjectsChanged;
		/// <summary>Raised while a ticked folder's objects load, and when they have.</summary>
		public event EventHandler Lock;
		public event EventHandler Unlock;

		public bool ShowHeader { get { return header.Visible; } set { header.Visible = value; } }

		/// <summary>Selected objects are keyed by their full name (owner.name) rather than their name.</summary>
		public bool UseFullName { get; set; }

		public SortedList SelectedObjects { get { return selected; } }

		public int SelectedObjectsCount
		{
			get
			{
				int count = 0;
				foreach (SortedList list in selected.Values)
					count += list.Count;
				return count;
			}
		}

		public bool HasNodes { get { return tree.Nodes.Count > 0; } }

		/// <summary>The user has ticked or cleared a node since the tree was built or SelectRootObjects chose its objects.</summary>
		public bool Modified { get { return modified; } }

		public void InitializeTree(IHierarchy hierarchy)
		{
			if (this.hierarchy != null)
			{
				this.hierarchy.Refreshed -= new EventHandler(hierarchy_Refreshed);
				this.hierarchy.NodeChildrenInvalidated -= new NodeEventHandler(hierarchy_NodeChildrenInvalidated);
			}
			this.hierarchy = hierarchy;
			modified = false;
			ClearObjects();
			tree.Nodes.Clear();
			hierarchy.Refreshed += new EventHandler(hierarchy_Refreshed);
			hierarchy.NodeChildrenInvalidated += new NodeEventHandler(hierarchy_NodeChildrenInvalidated);
			Fill(tree.Nodes, null, false);
		}

		public void StopRefresh(bool wait)
		{
			if (hierarchy == null)
				return;
			hierarchy.StopRefresh();
			for (DateTime end = DateTime.Now.AddSeconds(10); wait && hierarchy.IsRefreshing && DateTime.Now < end; )
				Application.DoEvents();
		}

		public void ClearObjects()
		{
			selected.Clear();
			updating = true;
			try
			{
				SetChecked(tree.Nodes, false);
			}
			finally
			{
				updating = false;
			}
			OnSelectedObjectsChanged();
		}

		/// <summary>Ticks the objects of the tree's top level whose names are given and clears the others.</summary>
		public void SelectRootObjects(string[] names)
		{
			updating = true;
			try
			{
				foreach (TreeNode treeNode in tree.Nodes)
				{
					INode node = (INode)treeNode.Tag;
					if (node == null || !IsObject(node))
						continue;
					IDbObject dbObject = (IDbObject)node.NodeObject;
					bool check = Array.IndexOf(names, UseFullName ? dbObject.FullName : dbObject.Name) >= 0;
					treeNode.Checked = check;
					Select(node, check);
				}
			}
			finally
			{
				updating = false;
			}
			modified = false;
			OnSelectedObjectsChanged();
		}

		public void SelectFirstNode()
		{
			if (tree.Nodes.Count > 0)
				tree.SelectedNode = tree.Nodes[0];
		}

		/// <summary>Remembers the expanded folders, so that RestoreTree opens them again after a reload.</summary>
		public void StoreTree()
		{
			expandedPaths.Clear();
			StoreExpanded(tree.Nodes);
		}

		/// <summary>
		/// Rebuilds the tree when the hierarchy's top nodes have changed (a reload), then opens the stored folders and
		/// the folder named context.
		/// </summary>
		public void RestoreTree(string context)
		{
			IList roots = hierarchy == null ? null : hierarchy.GetChildren(null);
			if (roots == null)
				return;
			tree.BeginUpdate();
			try
			{
				bool same = roots.Count == tree.Nodes.Count;
				for (int i = 0; same && i < roots.Count; i++)
					same = tree.Nodes[i].Tag == roots[i];
				if (!same)
				{
					tree.Nodes.Clear();
					Fill(tree.Nodes, null, false);
				}
				foreach (TreeNode node in tree.Nodes)
					if (node.Text == context || expandedPaths.Contains(node.FullPath))
						node.Expand();
			}
			finally
			{
				tree.EndUpdate();
			}
		}

		/// <summary>Ticks the node of this tree that shows the same object as the node given (from another tree).</summary>
		public bool CheckNode(INode node)
		{
			TreeNode found = Find(tree.Nodes, node.NodeObject, node.Text);
			if (found == null)
				return false;
			for (TreeNode parent = found.Parent; parent != null; parent = parent.Parent)
				parent.Expand();
			found.Checked = true;
			Select((INode)found.Tag, true);
			tree.SelectedNode = found;
			OnSelectedObjectsChanged();
			return true;
		}

		private TreeNode Find(TreeNodeCollection nodes, object nodeObject, string text)
		{
			foreach (TreeNode treeNode in nodes)
			{
				INode node = (INode)treeNode.Tag;
				if (node == null)
					continue;
				if (Equals(node.NodeObject, nodeObject))
					return treeNode;
				// Only the folders on the way to the object are opened: its owner (database) and its type's folder.
				IDbObject dbObject = nodeObject as IDbObject;
				bool onPath = !node.IsAlwaysLeaf && (node.NodeObject is DbObjects.DbObjectCollection ||
					(dbObject != null && node.NodeObject is IDbObject && ((IDbObject)node.NodeObject).Name == dbObject.Owner));
				if (onPath)
				{
					Load(treeNode);
					TreeNode found = Find(treeNode.Nodes, nodeObject, text);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private IList Children(INode parent, bool wait)
		{
			HierarchyBase hierarchyBase = hierarchy as HierarchyBase;
			if (!wait || hierarchyBase == null)
				return hierarchy.GetChildren(parent);
			// Loads in the calling thread, as the explorer does when it must have the nodes at once.
			hierarchyBase.Synchronize();
			try
			{
				return hierarchy.GetChildren(parent);
			}
			finally
			{
				hierarchyBase.RestoreSyncState();
			}
		}

		private void Fill(TreeNodeCollection into, INode parent, bool wait)
		{
			IList children = Children(parent, wait);
			if (children == null)
				return;
			foreach (INode child in children)
			{
				TreeNode treeNode = new TreeNode(child.Text);
				treeNode.Tag = child;
				treeNode.Checked = IsSelected(child);
				if (!child.IsAlwaysLeaf)
					treeNode.Nodes.Add(new TreeNode());
				into.Add(treeNode);
			}
		}

		/// <summary>Replaces the placeholder of a folder by its children.</summary>
		private void Load(TreeNode treeNode)
		{
			if (treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null)
			{
				treeNode.Nodes.Clear();
				updating = true;
				try
				{
					Fill(treeNode.Nodes, (INode)treeNode.Tag, true);
					if (treeNode.Checked)
						SetChecked(treeNode.Nodes, true);
				}
				finally
				{
					updating = false;
				}
			}
		}

		private static bool IsObject(INode node)
		{
			return node.IsAlwaysLeaf && node.NodeObject is IDbObject;
		}

		private bool IsSelected(INode node)
		{
			if (!IsObject(node))
				return false;
			IDbObject dbObject = (IDbObject)node.NodeObject;
			SortedList list = (SortedList)selected[dbObject.ObjectType];
			return list != null && list.Contains(UseFullName ? dbObject.FullName : dbObject.Name);
		}

		private void Select(INode node, bool check)
		{
			IDbObject dbObject = (IDbObject)node.NodeObject;
			SortedList list = (SortedList)selected[dbObject.ObjectType];
			if (list == null)
				selected[dbObject.ObjectType] = list = new SortedList();
			string name = UseFullName ? dbObject.FullName : dbObject.Name;
			if (check)
				list[name] = node;
			else
				list.Remove(name);
			if (list.Count == 0)
				selected.Remove(dbObject.ObjectType);
		}

		private void SetChecked(TreeNodeCollection nodes, bool check)
		{
			foreach (TreeNode treeNode in nodes)
			{
				if (treeNode.Tag == null)
					continue;
				treeNode.Checked = check;
				if (IsObject((INode)treeNode.Tag))
					Select((INode)treeNode.Tag, check);
				SetChecked(treeNode.Nodes, check);
			}
		}

		private void StoreExpanded(TreeNodeCollection nodes)
		{
			foreach (TreeNode treeNode in nodes)
				if (treeNode.IsExpanded)
				{
					expandedPaths.Add(treeNode.FullPath);
					StoreExpanded(treeNode.Nodes);
				}
		}

		private void OnSelectedObjectsChanged()
		{
			if (SelectedObjectsChanged != null)
				SelectedObjectsChanged(this, EventArgs.Empty);
		}

		private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			Load(e.Node);
		}

		private void tree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (updating)
				return;
			modified = true;
			INode node = (INode)e.Node.Tag;
			if (IsObject(node))
				Select(node, e.Node.Checked);
			else
			{
				// A folder's objects are loaded (all levels) before they are ticked.
				if (Lock != null)
					Lock(this, EventArgs.Empty);
				updating = true;
				try
				{
					CheckAll(e.Node, e.Node.Checked);
				}
				finally
				{
					updating = false;
					if (Unlock != null)
						Unlock(this, EventArgs.Empty);
				}
			}
			OnSelectedObjectsChanged();
		}

		private void CheckAll(TreeNode folder, bool check)
		{
			Load(folder);
			foreach (TreeNode treeNode in folder.Nodes)
			{
				treeNode.Checked = check;
				if (IsObject((INode)treeNode.Tag))
					Select((INode)treeNode.Tag, check);
				else
					CheckAll(treeNode, check);
			}
		}

		private void hierarchy_Refreshed(object sender, EventArgs e)
		{
			if (InvokeRequired && IsHandleCreated)
				BeginInvoke(new EventHandler(hierarchy_Refreshed), sender, e);
			else if (tree.Nodes.Count == 0)
				Fill(tree.Nodes, null, false);
		}

		private void hierarchy_NodeChildrenInvalidated(object sender, NodeEventArgs e)
		{
			if (e.Node == null && tree.Nodes.Count == 0)
				Fill(tree.Nodes, null, false);
		}
	}
}
