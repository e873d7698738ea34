/*
 * Root tree node for an Oracle connection, holding the connection support as its node object. Its
 * context menu offers find object, a submenu with two schema export/import commands and two
 * export/import utility commands, and new object; each handler passes the call to the connection
 * support. The Nodes property stores child lists in one of two ways. A list that starts with a
 * DbCollectionNode goes to a hidden schema node, so the root shows that schema's folders directly.
 * Any other list is kept by the base class.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Sql;
using JallaRel.DbTools.DbEditors;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description for OracleRootNode.
	/// </summary>
	internal class OracleRootNode : Node
	{
		// constructors

		public OracleRootNode(OracleDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			CanDeleteNode = true;
		}

		/// <summary>
		/// Set only while the children are one schema's collections; the Nodes getter reads it
		/// first.
		/// </summary>
		OracleSchemaNode collapsedSchemaNode;

		// IMenuItem interface implementation
		public override void GetContextMenuItems(IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.FindObject, ServiceManager.ImageRepository.GetImage(303), new EventHandler(FindObject)));

			ContextMenuItem item = new ContextMenuItem(SR.ExpImpText);
			item.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText, ServiceManager.ImageRepository.GetImage(307), new EventHandler(UtilityExport)));
			item.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText, ServiceManager.ImageRepository.GetImage(306), new EventHandler(UtilityImport)));
			item.MenuItems.Add(new ContextMenuItem(OracleSR.UtilityExportMenuText, ServiceManager.ImageRepository.GetImage(302), new EventHandler(ExpUtility)));
			item.MenuItems.Add(new ContextMenuItem(OracleSR.UtilityImportMenuText, ServiceManager.ImageRepository.GetImage(301), new EventHandler(ImpUtility)));
			menuItems.Add(item);
			menuItems.Add(new ContextMenuItem(SR.NewObject, ServiceManager.ImageRepository.GetImage(202), true, new EventHandler(NewObject)));
		}

		private void ExpUtility(object sender, EventArgs e)
		{
			(NodeObject as OracleDataConnectionSupport).ExportUtility();
		}

		private void ImpUtility(object sender, EventArgs e)
		{
			(NodeObject as OracleDataConnectionSupport).ImportUtility();
		}

		private void UtilityExport(object sender, EventArgs e)
		{
			(NodeObject as OracleDataConnectionSupport).ExportSchema();
		}

		private void UtilityImport(object sender, EventArgs e)
		{
			(NodeObject as OracleDataConnectionSupport).ImportSchema();
		}

		private void NewObject(object sender, EventArgs e)
		{
			OracleDataConnectionSupport connSup = (OracleDataConnectionSupport)NodeObject;
			connSup.CreateDatabaseObject();
		}
		
		private void FindObject(object sender, EventArgs e)
		{
			// Points the find-object tool window at this node's connection, not the current
			// connection, and then activates it.
			IToolWindow wnd = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
			IFindObjectControl runCtl = (IFindObjectControl)wnd.HostedControl;
			IDataConnectionSupport connSup = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
			runCtl.ConnectionSupport = (IDataConnectionSupport)NodeObject;
			wnd.Activate();
		}

		public override IList Nodes 
		{
			set 
			{
				// A first child that is a DbCollectionNode means the list holds one schema's
				// folders. They are stored under a schema node built for the schema at the index
				// of the connection's Database within Schemas, and base.Nodes is left unchanged.
				if (value!= null && value.Count > 0 && value[0] is DbCollectionNode)
				{
					OracleDataConnectionSupport connectionSupport = (OracleDataConnectionSupport)NodeObject;
					int dbindex = connectionSupport.Schemas.IndexOf(connectionSupport.Database);
					collapsedSchemaNode = new OracleSchemaNode((OracleSchema)connectionSupport.Schemas[dbindex]);
					collapsedSchemaNode.Nodes = value;
				}
				else
				{
					// Clearing the wrapper makes the getter fall back to the base list. Without
					// this, an older collapsed schema would keep being shown.
					collapsedSchemaNode = null;
					base.Nodes = value;
				}
			}
			get 
			{ 
				if (collapsedSchemaNode != null ) 	//User connecting as Schema OWNER
					return collapsedSchemaNode.Nodes;
				return base.Nodes;
			}
		}
	}
}
