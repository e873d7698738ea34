/*
 * Tree node for a database object collection whose context menu is a stored array. A
 * DDL-generation entry is added when the collection allows DDL. That entry builds a script for
 * this node on the parent's connection, or on the current connection when the parent is not a
 * connection node, and starts it as an operation.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

public class ObjectCollectionNode : HierarchyNode
{
	private ContextMenuItem[] menuItems;
	
	public ObjectCollectionNode(IContainerObject containerObject) : base(containerObject)
	{
		this.iconIndex = 0;
		this.SetIsAlwaysLeaf(false);
	}
	
	public ContextMenuItem[] GetContextMenuItems()
	{
		return this.menuItems;
	}
	
	/// <summary>
	/// CanGenerateDdl is read only here, so changing it later leaves the stored array as it is.
	/// Null yields just the DDL entry or an empty array. Otherwise the DDL entry follows a copy of
	/// the given items, so two items become three.
	/// </summary>
	public void SetContextMenuItems(ContextMenuItem[] value)
	{
		if (value == null)
		{
			if (this.GetCanGenerateDdl())
			{
				this.menuItems = new ContextMenuItem[]{new ContextMenuItem(ResourceStrings.GenerateDdlConsole(), new EventHandler(this.GenerateDdlHandler))};
			}
			else
			{
				this.menuItems = new ContextMenuItem[0];
			}
			return;
		}
		if (this.GetCanGenerateDdl())
		{
			this.menuItems = new ContextMenuItem[value.Length + 1];
			value.CopyTo(this.menuItems, 0);
			this.menuItems[value.Length] = new ContextMenuItem(ResourceStrings.GenerateDdlConsole(), null, true, new EventHandler(this.GenerateDdlHandler));
		}
		else
		{
			this.menuItems = value;
		}
	}
	
	public bool GetCanGenerateDdl()
	{
		return this.GetDbObjectCollection().CanGenerateDdl;
	}
	
	public void SetCanGenerateDdl(bool value)
	{
		this.GetDbObjectCollection().CanGenerateDdl = value;
	}
	
	public override string GetName()
	{
		return this.GetDbObjectCollection().Name;
	}
	
	public override bool HasDataObject
	{
		get
		{
			return false;
		}
	}
	
	private DbObjectCollection GetDbObjectCollection()
	{
		return (DbObjectCollection) this.GetNodeObject();
	}
	
	public override bool IsEditable()
	{
		return true;
	}
	
	public override object GetBrowseObject()
	{
		return null;
	}
	
	public override void AddContextMenuItems(IList menuItems)
	{
		// The array stays null until SetContextMenuItems is called; in that case the caller's list
		// is cleared rather than added to.
		if (this.GetContextMenuItems() == null)
		{
			menuItems.Clear();
			return;
		}
		// Items are added in stored order, so the stored last item, the DDL entry, ends the
		// list.
		for (int i = 0; i < this.GetContextMenuItems().Length; i++)
		{
			menuItems.Add(this.GetContextMenuItems()[i]);
		}
	}
	
	public override void OnOpened()
	{
	}
	
	private void GenerateDdlHandler(object sender, EventArgs e)
	{
		try
		{
			IDataConnectionSupport dbSupport;
			if (this.GetParentHierarchy() is ConnectionNode)
			{
				dbSupport = ((ConnectionNode) this.GetParentHierarchy()).GetConnectionSupport();
			}
			else
			{
				dbSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
			}
			DdlScript ddlScript = new DdlScript(dbSupport);
			ddlScript.AddNode(this);
			OperationRunner.Start(ddlScript);
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError((IWin32Window) null, ex);
		}
	}
}
