/*
 * A root node in the object view that stands for a project node. It takes its icon, text, tooltip,
 * leaf flag and browse object from the ProjectNode held as its node object. It listens to the
 * project hierarchy's NodeChanged event so its display is updated when that project node changes.
 * Its context menu offers the deploy order and deploy commands, which find the project through the
 * menu item's Tag and forward to the ProjectHierarchy.
 */
using JallaRel.DbTools.Projects;
using System;
using System.Collections;
namespace JallaRel.DbTools
{
	internal class ObjectViewProjectRootNode : Node
	{
		public override int IconIndex
		{
			get
			{
				return ((INode)this.ProjectNode).IconIndex;
			}
		}
		public override string Text
		{
			get
			{
				return ((INode)this.ProjectNode).Text;
			}
		}
		public override string ToolTip
		{
			get
			{
				return ((INode)this.ProjectNode).ToolTip;
			}
		}
		public ProjectNode ProjectNode
		{
			get
			{
				return this.NodeObject as ProjectNode;
			}
		}
		public ObjectViewProjectRootNode(object nodeObject): base(nodeObject)
		{
			base.IsAlwaysLeaf = ((INode)this.ProjectNode).IsAlwaysLeaf;
			// The handler is attached in the constructor, so the ProjectNode must already have its
			// ParentHierarchy.
			this.ProjectNode.ParentHierarchy.NodeChanged += new NodeEventHandler(this.ObjectViewProjectRootNode_OnSchemaNodeChanged);
		}
		public override object GetBrowseObject()
		{
			return this.ProjectNode.GetBrowseObject();
		}
		public override void GetContextMenuItems(IList menuItems)
		{
			ProjectHierarchy projectHierarchy = this.ProjectNode.ParentHierarchy as ProjectHierarchy;
			ContextMenuItem contextMenuItem = new ContextMenuItem(SR.Project_DeployOrder, null, new EventHandler(this.Menu_EventHandler));
			contextMenuItem.Tag = this.ProjectNode;
			// Both commands are disabled while a deployment is running; deploying also needs a
			// connection.
			contextMenuItem.Enabled = !projectHierarchy.IsDeploying;
			menuItems.Add(contextMenuItem);
			contextMenuItem = new ContextMenuItem(SR.Project_Deploy, null, new EventHandler(this.OnDeployMenuClick));
			contextMenuItem.Tag = this.ProjectNode;
			contextMenuItem.Enabled = projectHierarchy.Connection != null && !projectHierarchy.IsDeploying;
			menuItems.Add(contextMenuItem);
		}
		private void OnDeployMenuClick(object sender, EventArgs arg)
		{
			ProjectNode projectNode = (sender as ContextMenuItem).Tag as ProjectNode;
			ProjectHierarchy projectHierarchy = projectNode.ParentHierarchy as ProjectHierarchy;
			projectHierarchy.Deploy();
		}
		private void Menu_EventHandler(object sender, EventArgs arg)
		{
			ProjectNode projectNode = (sender as ContextMenuItem).Tag as ProjectNode;
			ProjectHierarchy projectHierarchy = projectNode.ParentHierarchy as ProjectHierarchy;
			projectHierarchy.ChangeDeployOrder();
		}
		private void ObjectViewProjectRootNode_OnSchemaNodeChanged(object sender, NodeEventArgs arg)
		{
			// Changes to other nodes in the same hierarchy are ignored.
			if (arg.Node == this.ProjectNode)
			{
				this.ParentHierarchy.UpdateNodeStatus(this);
			}
		}
	}
}
