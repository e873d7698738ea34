/*
 * The root tree node for an Oracle connection shows the current database's schema folders directly
 * beneath itself. When it is handed a list that starts with a collection node, it builds a schema
 * node for the connection's Database and stores the list there. Any other list goes to the base
 * node. Its context-menu handlers cast NodeObject to the Oracle connection support and forward to
 * it. A static handler opens the security manager window to grant privileges on the first selected
 * explorer object.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public partial class OracleRootNode : Node
	{
		public OracleRootNode(JallaRel.DbTools.Oracle.OracleDataConnectionSupport A_0) : base(A_0)
		{
			CanDeleteNode = true;
		}

		/// <summary>
		/// Reads come from the same place the setter wrote to: the schema node's children while one
		/// exists, otherwise the base list.
		/// </summary>
		public override IList Nodes
		{
			get
			{
				if (mRootSchemaNode != null)
				{
					return mRootSchemaNode.Nodes;
				}
				else
				{
					return base.Nodes;
				}
			}
			set
			{
				// Only the first element is inspected, so a list of folders is recognised by its
				// leading DbCollectionNode.
				if (value != null && value.Count > 0 && value[0] is DbCollectionNode)
				{
					JallaRel.DbTools.Oracle.OracleDataConnectionSupport cs = (JallaRel.DbTools.Oracle.OracleDataConnectionSupport)NodeObject;
					// The schema is found by locating the connection's Database value in its
					// schema list, and the schema node is rebuilt on every such assignment.
					int idx = cs.Schemas.IndexOf(cs.Database);
					mRootSchemaNode = new OracleSchemaNode((OracleSchema)cs.Schemas.GetSchema(idx));
					mRootSchemaNode.Nodes = value;
				}
				else
				{
					// Clearing the schema node is what makes the getter fall back to base.Nodes.
					mRootSchemaNode = null;
					base.Nodes = value;
				}
			}
		}

		/// <summary>
		/// Adds three entries: the schema viewer, an objects submenu holding create and drop-all,
		/// and the create-database-object item.
		/// </summary>
		public override void BuildContextMenu(IList A_0)
		{
			A_0.Add(new ContextMenuItem(ResourceStrings.GetSchemaViewerText(), ImageResources.GetImage(303), new EventHandler(OpenSchemaViewerCallback)));

			ContextMenuItem ocmenu = new ContextMenuItem(ApplicationInfo.GetObjectsMenuText());
			ocmenu.MenuItems.Add(new ContextMenuItem(ApplicationInfo.GetCreateNewObjectText(), ImageResources.GetImage(302), new EventHandler(HandleCreateNewObject)));
			ocmenu.MenuItems.Add(new ContextMenuItem(ApplicationInfo.GetDropAllObjectsText(), ImageResources.GetImage(301), new EventHandler(HandleDropAllObjects)));

			A_0.Add(ocmenu);
			A_0.Add(new ContextMenuItem(ResourceStrings.GetCreateDatabaseObjectText(), ImageResources.GetImage(202), true, new EventHandler(this.CreateDatabaseObject)));
		}

		#region Private methods

		private void HandleCreateNewObject(object sender, EventArgs e)
		{
			JallaRel.DbTools.Oracle.OracleDataConnectionSupport cs = (JallaRel.DbTools.Oracle.OracleDataConnectionSupport)NodeObject;
			cs.CreateNewObject();
		}

		private void HandleDropAllObjects(object sender, EventArgs e)
		{
			JallaRel.DbTools.Oracle.OracleDataConnectionSupport cs = (JallaRel.DbTools.Oracle.OracleDataConnectionSupport)NodeObject;
			cs.DropAllObjects();
		}

		private void CreateDatabaseObject(object sender, EventArgs e)
		{
			JallaRel.DbTools.Oracle.OracleDataConnectionSupport cs = (JallaRel.DbTools.Oracle.OracleDataConnectionSupport)NodeObject;
			cs.CreateDatabaseObject();
		}

		private void OpenSchemaViewerCallback(object sender, EventArgs e)
		{
			SchemaViewer.Open((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)NodeObject, string.Empty);
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Only the first selected node is used, and the handler returns quietly when nothing is
		/// selected, the object is not a DbObject, or its connection support is not a
		/// DataConnectionSupport.
		/// </summary>
		public static void HandleGrantPrivilegesOnObject(object A_0, System.EventArgs A_1)
		{
			try
			{
				JallaRel.DbTools.DbObjects.DbObject dbObject = null;
				JallaRel.DbTools.DataConnectionSupport cs = null;
				INode selectedNode = null;

				if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Length > 0)
				{
					selectedNode = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
				}

				if (selectedNode != null && selectedNode.NodeObject is DbObject)
				{
					dbObject = selectedNode.NodeObject as DbObject;
					cs = dbObject.ConnectionSupport as JallaRel.DbTools.DataConnectionSupport;
				}

				if (cs == null)
					return;

				// The window is pointed at the object's connection, refreshed and activated before
				// the grant is requested.
				IToolWindow tw = ServiceManager.Windows.FindToolWindow(AppKeys.SecurityManagerWindow);
				((tw.HostedControl) as IConnectable).ConnectionSupport = cs;
				((ProfileWindowControl)tw.HostedControl).RefreshDatabases();
				((tw as IWindow)).Activate();

				JallaRel.DbTools.Security.Oracle.OracleUser ou = new JallaRel.DbTools.Security.Oracle.OracleUser(cs.Database, string.Empty, null);
				((ProfileWindowControl)tw.HostedControl).GrantPrivilegesOn(ou, dbObject);
			}
			catch (System.Exception e1)
			{
				// Every failure, including a failed cast of the hosted control, is shown as an
				// error owned by the explorer's control.
				ServiceManager.Messages.ShowError((IWin32Window)((IToolWindow)ServiceManager.Explorer.Window).HostedControl, e1);
			}
		}

		#endregion
	}
}
