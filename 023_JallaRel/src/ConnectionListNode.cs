/*
 * Project tree node for a data connection that holds a list of ObjectItem children, with itself as
 * their container. It listens to the connection's StateChange event so the hierarchy refreshes its
 * status, and its icon shows whether the connection is valid and open. Move and copy are refused
 * while the project hierarchy is locked.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Projects;

internal class ConnectionListNode : HierarchyNode
{
	private EventHandler stateChangeHandler;
	
	public ConnectionListNode(IDataConnection connection) : base(null)
	{
		// The delegate is created once so SetConnection can unsubscribe the exact instance it
		// subscribed; it must exist before SetConnection runs.
		this.stateChangeHandler = new EventHandler(this.StateChangeHandler);
		this.SetConnection(connection);
		this.iconIndex = 211;
		this.SetIsAlwaysLeaf(false);
		this.SetAllowActivate(true);
		this.SetItems(new ArrayList(1));
	}
	
	public ObjectItem this[int index]
	{
		get
		{
			if (this.GetItems() == null)
			{
				return null;
			}
			return this.GetItems()[index] as ObjectItem;
		}
	}
	
	public override void SetConnection(object value)
	{
		if (this.GetNodeObject() != null)
		{
			((IDataConnection) this.GetNodeObject()).ConnectionSupport.StateChange -= this.stateChangeHandler;
		}
		base.SetConnection(value);
		if (this.GetNodeObject() != null)
		{
			((IDataConnection) this.GetNodeObject()).ConnectionSupport.StateChange += this.stateChangeHandler;
		}
	}
	
	/// <summary>
	/// With insert, the new item goes before the first existing item it compares lower than. For
	/// example, with A and C present, B lands at index 1, and an item equal to existing ones goes
	/// after them. Without insert the item is appended. The list must already exist.
	/// </summary>
	public int AddObjectItem(ObjectItem newItem, bool insert)
	{
		newItem.SetParentHierarchy(this.GetParentHierarchy());
		newItem.SetParentContainer(this);
		int index = 0;
		if (insert)
		{
			for (index = 0; index < this.GetItems().Count; index++)
			{
				ObjectItem item = this.GetItems()[index] as ObjectItem;
				if (newItem.CompareTo(item) < 0)
				{
					break;
				}
			}
			this.GetItems().Insert(index, newItem);
		}
		else
		{
			index = this.GetItems().Add(newItem);
		}
		return index;
	}
	
	public void SortItems()
	{
		if (this.GetItems() != null)
		{
			((ArrayList) this.GetItems()).Sort();
		}
	}
	
	/// <summary>
	/// Both type and full name must match exactly; returns false when there is no list.
	/// </summary>
	public bool ContainsItem(string type, string fullName)
	{
		if (this.GetItems() != null)
		{
			foreach (ObjectItem item in this.GetItems())
			{
				if (item.Type == type && item.FullName == fullName)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private void ShowConnectionHandler(object sender, EventArgs e)
	{
		// The connection is selected only if it is still in the global connection list, compared
		// by reference; otherwise a not-found error is shown.
		foreach (IDataConnection connection in ServiceManager.Connections)
		{
			if (connection == this.GetNodeObject())
			{
				ServiceManager.Explorer.HierarchyWindow.SelectNode((INode) connection, true);
				ServiceManager.Explorer.Window.Activate();
				return;
			}
		}
		ServiceManager.Messages.ShowError((IWin32Window) null, ResourceStrings.ConnectionNotFound());
	}
	
	private void StateChangeHandler(object sender, EventArgs e)
	{
		this.GetParentHierarchy().UpdateNodeStatus(this);
	}
	
	public override bool CanMove()
	{
		return base.CanMove() && !(this.GetParentHierarchy() as ProjectHierarchy).IsLocked();
	}
	
	public override bool CanCopy()
	{
		return base.CanCopy() && !(this.GetParentHierarchy() as ProjectHierarchy).IsLocked();
	}
	
	public override int GetIconIndex()
	{
		IDataConnection connection = (IDataConnection) this.GetNodeObject();
		if (connection.IsValid && connection.ConnectionSupport.IsOpen)
		{
			return 217;
		}
		return 216;
	}
	
	public override bool HasDataObject
	{
		get
		{
			return false;
		}
	}
	
	public override void AddContextMenuItems(IList menuItems)
	{
		menuItems.Add(new ContextMenuItem(ResourceStrings.ShowInExplorer(), ImageHelper.GetImageList().Images[ImageHelper.GetImageIndex(109)], false, new EventHandler(this.ShowConnectionHandler)));
	}
	
	public override object GetBrowseObject2()
	{
		return ((INode) (this.GetNodeObject() as IDataConnection)).GetBrowseObject();
	}
	
	public override bool ConfirmAction()
	{
		IMessageService messages = ServiceManager.Messages;
		string message = ResourceStrings.DeleteAllObjectsConfirmation();
		// The confirmation text is formatted with this node's display name and its parent's text.
		return messages.AskQuestionFormatted(null, message, new object[]{this.GetDisplayName(), this.GetParent().Text});
	}
	
	public override void NotifyFolder()
	{
		if (this.GetParent() != null && this.GetParent() is FolderItem)
		{
			((FolderItem) this.GetParent()).SortItems(this);
		}
	}
}
