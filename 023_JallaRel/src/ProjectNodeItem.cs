/*
 * Hierarchy node wrapping a project node, taking its leaf flag, icon, text and tooltip from it. It
 * refreshes its status when the project hierarchy reports that node changed. Its menu offers
 * assign and validate, which act on the hierarchy reached through each menu item's Tag.
 */
using System;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.Projects;

internal class ProjectNodeItem : HierarchyNode
{
	
	public ProjectNodeItem(object nodeObject) : base(nodeObject)
	{
		this.SetIsAlwaysLeaf(this.GetProjectNode().IsAlwaysLeaf);
		// Every NodeChanged event reaches this item, and OnNodeChanged ignores events for other
		// nodes.
		this.GetProjectNode().ParentHierarchy.NodeChanged += new NodeEventHandler(this.OnNodeChanged);
	}
	
	public override void AddContextMenuItems(IList menuItems)
	{
		ProjectHierarchy hierarchy = this.GetProjectNode().ParentHierarchy as ProjectHierarchy;
		ContextMenuItem menuItem = new ContextMenuItem(ResourceStrings.EdtAssign(), ImageHelper.GetImageList().Images[ImageHelper.GetImageIndex(21)], new EventHandler(this.AssignStatementsHandler));
		menuItem.Tag = this.GetProjectNode();
		// Assign is disabled while the hierarchy is locked; validate also requires an assigned
		// connection.
		menuItem.Enabled = !hierarchy.IsLocked();
		menuItems.Add(menuItem);
		menuItem = new ContextMenuItem(ResourceStrings.MiValidate(), null, new EventHandler(this.ValidateStatementsHandler));
		menuItem.Tag = this.GetProjectNode();
		menuItem.Enabled = hierarchy.GetAssignedConnection() != null && !hierarchy.IsLocked();
		menuItems.Add(menuItem);
	}
	
	public override int GetIconIndex()
	{
		return this.GetProjectNode().IconIndex;
	}
	
	public override string GetDisplayName()
	{
		return this.GetProjectNode().Text;
	}
	
	public override string GetToolTip()
	{
		return this.GetProjectNode().ToolTip;
	}
	
	public ProjectNode GetProjectNode()
	{
		return this.GetNodeObject() as ProjectNode;
	}
	
	private void ValidateStatementsHandler(object sender, EventArgs e)
	{
		// The hierarchy is found through the sender's Tag, so the sender must be one of the menu
		// items built above.
		ProjectHierarchy hierarchy = (((sender as ContextMenuItem).Tag as ProjectNode).ParentHierarchy as ProjectHierarchy);
		hierarchy.ValidateItems();
	}
	
	private void AssignStatementsHandler(object sender, EventArgs e)
	{
		ProjectHierarchy hierarchy = (((sender as ContextMenuItem).Tag as ProjectNode).ParentHierarchy as ProjectHierarchy);
		hierarchy.Assign();
	}
	
	private void OnNodeChanged(object sender, NodeEventArgs e)
	{
		if (e.Node == this.GetProjectNode())
		{
			this.GetParentHierarchy().UpdateNodeStatus(this);
		}
	}
}
