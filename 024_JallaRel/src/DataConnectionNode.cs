/*
 * Represents a database connection as a project tree node whose children are ObjectItem entries.
 * Assigning NodeObject moves a stored state-change handler from the old connection to the new one,
 * so each state change makes the parent hierarchy refresh this node. ImageIndex picks the icon
 * from whether the connection is valid and open. Items can be appended or inserted in sorted
 * position and searched by type and full name. CanDeleteNode and CanEditText also require the
 * hierarchy not to be read-only.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Projects;

/// <summary>
/// Project node that holds a data connection and its object items.
/// </summary>
internal class DataConnectionNode : Node
{
	/// <summary>
	/// Stored so the NodeObject setter can detach it from the previous connection and attach it to
	/// the next.
	/// </summary>
	EventHandler _stateChangeHandler;

	public DataConnectionNode(IDataConnection connection)
		: base(null)
	{
		// Must exist before NodeObject is set below, because the setter subscribes this delegate;
		// with the order swapped it would subscribe null and the node would never refresh.
		_stateChangeHandler += new EventHandler(OnConnectionStateChange);
		NodeObject = connection;
		imageIndex = 211;
		IsAlwaysLeaf = false;
		CanDeleteNode = true;
		// SortItems casts Nodes to ArrayList, so it has to stay one.
		Nodes = new ArrayList(1);
	}

	public ObjectItem GetObjectItem(int index)
	{
		if (Nodes == null)
			return null;
		return Nodes[index] as ObjectItem;
	}

	public override object NodeObject
	{
		set
		{
			// Detaches from the old connection first so a replaced connection no longer updates
			// this node; both casts require the value to be an IDataConnection.
			if (NodeObject != null)
				((IDataConnection)NodeObject).ConnectionSupport.StateChange -= _stateChangeHandler;

			base.NodeObject = value;

			if (NodeObject != null)
				((IDataConnection)NodeObject).ConnectionSupport.StateChange += _stateChangeHandler;
		}
	}

	public int AddObjectItem(ObjectItem item, bool sorted)
	{
		item.ParentHierarchy = ParentHierarchy;
		item.ParentNode = this;

		int index = 0;
		if (sorted)
		{
			// Linear scan: the new item goes before the first item that compares greater, so equal
			// items land after existing ones; e.g. with A and C present, adding B inserts at index
			// 1. This assumes Nodes is already in order.
			for (index = 0; index < Nodes.Count; index++)
			{
				ObjectItem current = Nodes[index] as ObjectItem;
				if (item.CompareTo(current) < 0)
					break;
			}
			Nodes.Insert(index, item);
		}
		else
			index = Nodes.Add(item);

		return index;
	}

	public void SortItems()
	{
		if (Nodes != null)
			((ArrayList)Nodes).Sort();
	}

	public bool ContainsObject(string type, string fullName)
	{
		if (Nodes != null)
		{
			foreach (ObjectItem item in Nodes)
			{
				if (item.Type == type && item.FullName == fullName)
					return true;
			}
		}
		return false;
	}

	private void OnFindInExplorer(object sender, EventArgs e)
	{
		foreach (IDataConnection connection in ServiceManager.Connections)
		{
			// The cast to object forces a reference comparison, so only this exact connection
			// instance matches.
			if ((object)connection == NodeObject)
			{
				ServiceManager.Explorer.HierarchyWindow.SelectNode((INode)connection, true);
				ServiceManager.Explorer.Window.Activate();
				return;
			}
		}
		ServiceManager.Messages.ShowError((IWin32Window)null, ResourceStrings.ConnectionNotFound());
	}

	private void OnConnectionStateChange(object sender, EventArgs e)
	{
		ParentHierarchy.UpdateNodeStatus(this);
	}

	public override bool CanDeleteNode
	{
		get
		{
			// ParentHierarchy must be a CompletionProvider here, otherwise the call fails on null.
			return base.CanDeleteNode && !(ParentHierarchy as CompletionProvider).IsReadOnly();
		}
	}

	public override bool CanEditText
	{
		get
		{
			return base.CanEditText && !(ParentHierarchy as CompletionProvider).IsReadOnly();
		}
	}

	public override int ImageIndex
	{
		get
		{
			IDataConnection connection = (IDataConnection)NodeObject;
			if (connection.IsValid && connection.ConnectionSupport.IsOpen)
				return 217;
			return 216;
		}
	}

	public override bool HasDataObject
	{
		get
		{
			return false;
		}
	}

	public override void AddContextMenuItems(IList items)
	{
		items.Add(new ContextMenuItem(ResourceStrings.FindInExplorer(), ImageCatalog.GetDefault().Images[ImageCatalog.GetIndex(109)], false, new EventHandler(OnFindInExplorer)));
	}

	public override object GetBrowseObject()
	{
		return ((INode)(NodeObject as IDataConnection)).GetBrowseObject();
	}

	public override bool ConfirmRemove()
	{
		return ServiceManager.Messages.AskQuestionFormatted((IWin32Window)null, ResourceStrings.ConfirmRemoveConnection(),
			Text, ParentNode.Text);
	}

	public override void OnDelete()
	{
		// Only a FolderItem parent is told to drop this node; other parents are left as they are.
		if (ParentNode != null && ParentNode is FolderItem)
			((FolderItem)ParentNode).RemoveItem(this);
	}
}
