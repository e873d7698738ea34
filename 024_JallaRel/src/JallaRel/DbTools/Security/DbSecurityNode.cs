/*
 * A tree node for a DbSecurity object, plus static entry points that drive the security manager
 * tool window, looked up by SecurityManagerId, to add objects, duplicate them or show an object's
 * privileges. The node offers no context menu items of its own.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.XUtils;

namespace JallaRel.DbTools.Security
{
	internal class DbSecurityNode : DbObjectNode 
	{
		public DbSecurityNode(IContainerObject containerObject)
			: base (containerObject)
		{
			iconIndex	= 19;
			IsAlwaysLeaf = false;
		}

		private DbSecurity DbSecurity
		{
			get {	return ((DbSecurity)NodeObject);	}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			// Clears any items already gathered, so this node's menu comes out empty.
			menuItems.Clear();
		}

		public static string SecurityManagerId
		{
			get	{	return "{72E2F95C-EFE2-4e36-AE24-FF716EF92EE2}";	}
		}

		public static void AddNewEditObject(string objectType)
		{
			IToolWindow dockWindow	= ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			((DbSecurityManager)dockWindow.HostedControl).AddNewObject(objectType);
		}

		public static void Duplicate(DbObject dbObject)
		{
			SchemaObjectNameConverter	converter	= ((SchemaObjectNameConverter)dbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter"));
			// The copy's name is the original name, then "_", then the converter's validated form
			// of "copy" with the Trunc and Unique options.
			string	name		= dbObject.Name + "_" + converter.Validate("copy", ValidateOptions.Trunc | ValidateOptions.Unique);
			dbObject.Describe(false);
			DbObject	newObj	= dbObject.Duplicate(string.Empty, name);
			newObj.IsNotCreated		= true;
			IToolWindow dockWindow	= ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			((DbSecurityManager)dockWindow.HostedControl).AddNewObject(newObj);
		}

		/// <summary>
		/// Only the first selected explorer node is used. If nothing is selected or that node is
		/// not a DbObjectNode, nothing happens.
		/// </summary>
		public static void GrantManagerClick(object sender, EventArgs e)
		{
			DbObject			dbObj	= null;
			IDataConnectionSupport	cs		= null;
			if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Length>0)
			{
				INode node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
				if (node is DbObjectNode)
				{
					dbObj	= (DbObject)node.NodeObject;
					cs		= dbObj.ConnectionSupport;
				}
			}

			if (cs == null)
				return;

			// The connection and ConnectOnActivate are set before Activate, so the window's
			// activation follows its new settings before ShowObjectPrivilege is called.
			IToolWindow dockWindow	= ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			((IConnectable)dockWindow.HostedControl).ConnectionSupport	= cs;
			((IConnectable)dockWindow.HostedControl).ConnectOnActivate	= true;
			((IWindow)dockWindow).Activate();
			((DbSecurityManager)dockWindow.HostedControl).ShowObjectPrivilege(dbObj);
		}
	}
}
