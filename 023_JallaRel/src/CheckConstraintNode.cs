/*
 * Tree node for a check constraint whose default action and only context menu entry both run
 * OnRename. OnRename describes the constraint's owner object, may rename the constraint through
 * the connection's object manager, and opens the owner in the parent hierarchy view. Any exception
 * is shown as an error message.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal class CheckConstraintNode : ContainerNode
{
	
	public CheckConstraintNode(object nodeObject) : base(nodeObject)
	{
		this.iconIndex = 15;
		this.SetAllowActivate(true);
	}
	
	private DbCheckConstraint GetCheckConstraint()
	{
		return (DbCheckConstraint) this.GetNodeObject();
	}
	
	public override void AddContextMenuItems(IList menuItems)
	{
		menuItems.Add(new ContextMenuItem(ResourceStrings.EditDbObjectFullDescription(), new EventHandler(this.OnRename)));
	}
	
	public override void LogOwnerName()
	{
		// Children are checked before the base logging runs, and the status message that follows
		// names the owner object, not the constraint.
		this.CheckHasChildren();
		base.LogOwnerName();
		ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.ObjectDefinitionRetrieved(), this.GetCheckConstraint().OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
	}
	
	public override bool ExecuteDefaultAction()
	{
		this.OnRename(this.GetNodeObject(), EventArgs.Empty);
		return true;
	}
	
	protected void OnRename(object sender, EventArgs e)
	{
		// The flag tells finally whether the owner still needs opening. It stays true if fetching
		// the owner throws, so that fallback open is skipped. It becomes true again only after the
		// equal-objects path has opened the owner itself.
		bool m = true;
		try
		{
			DbObject oldObject = this.GetCheckConstraint().OwnerObject;
			m = false;
			oldObject.Describe(false);
			string oldName = this.GetCheckConstraint().FullName;
			if (ObjectComparer.AreEqual(this.GetCheckConstraint(), oldObject))
			{
				if (oldName != this.GetCheckConstraint().FullName)
				{
					this.GetCheckConstraint().ConnectionSupport.DbObjectManager.RenameObject(this.GetCheckConstraint(), this.GetCheckConstraint().FullName, oldName);
				}
				((HierarchyView) this.GetParentHierarchy()).OpenObject(oldObject);
				m = true;
				this.GetParentHierarchy().UpdateNodeStatus(this);
				ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.ObjectDefinitionRetrieved(), oldObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
			}
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(ContainerNode.GetMessageParent(), ex);
		}
		finally
		{
			if (!m)
			{
				((HierarchyView) this.GetParentHierarchy()).OpenObject(this.GetCheckConstraint().OwnerObject);
			}
		}
	}
}
