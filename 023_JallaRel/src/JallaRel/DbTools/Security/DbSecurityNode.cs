/*
 * Represents a database's security container in the explorer tree, with an emptied context menu.
 * It also offers static helpers that look up one tool window by a fixed id and pass security
 * actions to the DbSecurityManager it hosts. One helper opens a new object of a given type, one
 * duplicates an existing object under a name with a copy suffix, and one opens the manager on the
 * privileges of the first selected explorer object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using JallaRel.DbTools.Design;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Properties;
using JallaRel.DbTools.Utils;
using CommonRes = JallaRel.DbTools.CommonRes.CommonRes;

namespace JallaRel.DbTools.Security
{
    internal class DbSecurityNode : DbObjects.DbObjectNode
    {
        public DbSecurityNode(IContainerObject containerObject)
            : base(containerObject)
        {
            iconIndex = 19;
            IsAlwaysLeaf = false;
        }

        private DbSecurity DbSecurity
        {
            get
            {
                return (DbSecurity)NodeObject;
            }
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            // Clearing the list drops any items gathered before this call, so this node shows no
            // context menu.
            menuItems.Clear();
        }

        public static string SecurityManagerId
        {
            get {return "{74861448-8EBF-4f36-964E-9D5C287B437F}";}
        }

        public static void AddNewEditObject(string objectType)
        {
            IToolWindow secManager = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
            ((DbSecurityManager)secManager.HostedControl).AddNewObject(objectType);            
        }

        public static void Duplicate(DbObject dbObject)
        {
            SchemaObjectNameConverter converter = (SchemaObjectNameConverter)dbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            // The suffix goes through the connection's name converter for length and quoting
            // before it is appended after an underscore to the original name.
            string newName = dbObject.Name + "_" + converter.Validate("copy", ValidateOptions.ValidateLength | ValidateOptions.QuoteType);
            // The source is described before it is duplicated, so the copy is built from the
            // described object.
            dbObject.Describe(false);
            DbObject newObject = dbObject.Duplicate(string.Empty, newName);
            // The copy is flagged as not created and handed to the manager as a new object.
            newObject.IsNotCreated = true;
            IToolWindow secManager = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
            ((DbSecurityManager)secManager.HostedControl).AddNewObject(newObject);        
        }

        public static void GrantManagerClick(object sender, EventArgs e)
        {
            DbObject dbObject = null;
            IDataConnectionSupport connectionSupport = null;
            
            // Only the first selected node counts; if nothing is selected or it is not a database
            // object node, the method returns without action.
            if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count > 0)
            {
                INode node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
                if (node is DbObjects.DbObjectNode)
                {
                    dbObject = (DbObject)node.NodeObject;
                    connectionSupport = dbObject.ConnectionSupport;
                }
            }
            if (connectionSupport == null)
                return;
            // The connection and ConnectOnActivate are set before Activate, so the manager
            // connects on activation and then shows the object's privileges.
            IToolWindow secManager = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
            ((IConnectable)secManager.HostedControl).ConnectionSupport = connectionSupport;
            ((IConnectable)secManager.HostedControl).ConnectOnActivate = true;
            ((IWindow)secManager).Activate();
            ((DbSecurityManager)secManager.HostedControl).ShowObjectPrivilege(dbObject);
        }
    }
}
