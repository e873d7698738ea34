/*
 * Presents a database project node in the browser tree by forwarding its icon, text, tooltip and
 * browse object to the wrapped ProjectNode. It listens to the project hierarchy's NodeChanged
 * event to refresh its own status, and offers Deploy and Compare context commands that act on that
 * hierarchy.
 */
using System;
using System.Collections;
using JallaRel.DbTools;

class ProjectNodeWrapper : Node
{
	public ProjectNodeWrapper(Object nodeObject) : base(nodeObject)
	{
		IsAlwaysLeaf = GetProjectNode().IsAlwaysLeaf;
		// The event fires for every node in the hierarchy; ProjectNode_StatusChanged filters it
		// down to the wrapped one.
		GetProjectNode().ParentHierarchy.NodeChanged += new NodeEventHandler(ProjectNode_StatusChanged);
	}

	public override int IconIndex
	{
		get { return GetProjectNode().IconIndex; }
	}

	override public string Text
	{
		get { return GetProjectNode().Text; }
	}

	public override string ToolTip
	{
		get { return GetProjectNode().ToolTip; }
	}

	public JallaRel.DbTools.Projects.ProjectNode GetProjectNode()
	{
		return NodeObject as JallaRel.DbTools.Projects.ProjectNode;
	}

	public override object GetBrowseObject()
	{
		return GetProjectNode().GetBrowseObject();
	}

	public override void GetContextMenuItems(IList menuItems)
	{
		DatabaseProjectHierarchy curHierarchy = GetProjectNode().ParentHierarchy as DatabaseProjectHierarchy;
		// Each item's Tag carries the project node so the click handlers can find the hierarchy
		// from the sender alone.
		ContextMenuItem menuItem = new ContextMenuItem(ResourceStrings2.CmdDeployProject(), -1, new EventHandler(Deploy_Click));
		menuItem.Tag = GetProjectNode();
		menuItem.Enabled = !curHierarchy.IsDeploying;
		menuItems.Add(menuItem);

		menuItem = new ContextMenuItem(ResourceStrings2.CmdCompareWithDatabase(), -1, new EventHandler(Compare_Click));
		menuItem.Tag = GetProjectNode();
		// Compare needs an open connection and, like Deploy, is disabled while a deployment runs.
		menuItem.Enabled = curHierarchy.Connection != null && !curHierarchy.IsDeploying;
		menuItems.Add(menuItem);
	}

	void Compare_Click(object sender, EventArgs e)
	{
		JallaRel.DbTools.Projects.ProjectNode projectNode = (sender as ContextMenuItem).Tag as JallaRel.DbTools.Projects.ProjectNode;
		DatabaseProjectHierarchy hierarchy = projectNode.ParentHierarchy as DatabaseProjectHierarchy;
		hierarchy.RefreshModified();
	}

	void Deploy_Click(object sender, EventArgs e)
	{
		JallaRel.DbTools.Projects.ProjectNode projectNode = (sender as ContextMenuItem).Tag as JallaRel.DbTools.Projects.ProjectNode;
		DatabaseProjectHierarchy hierarchy = projectNode.ParentHierarchy as DatabaseProjectHierarchy;
		hierarchy.Deploy();
	}

	void ProjectNode_StatusChanged(object sender, NodeEventArgs e)
	{
		if (e.Node == GetProjectNode())
			ParentHierarchy.UpdateNodeStatus(this);
	}
}
