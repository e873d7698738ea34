/*
 * Represents one data connection as a node in a project tree, holding ObjectItem children that can
 * be kept in sorted order. Assigning NodeObject moves the handler for the connection's StateChange
 * event, so opening or closing the connection makes the hierarchy refresh this node. OverlayIndex
 * then picks its overlay from the connection's state. The context menu finds the same connection
 * in the database explorer. Deleting and renaming are blocked while the owning ProjectHierarchy is
 * deploying, and a confirmed delete removes the node from its parent folder.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Projects
{
	internal class ConnectionItem : Node, IProjectItem 
	{
		public ConnectionItem(IDataConnection connection) : base(null) 
		{
			// This goes through the overriding setter below, so the StateChange handler is
			// attached from the start.
			NodeObject = connection;
			iconIndex = 211;
			IsAlwaysLeaf = false;
			CanDeleteNode = true;
            // The children are ObjectItem instances, which the indexer and Contains cast to.
            Nodes = new ArrayList(1);
		}

        public ObjectItem this[int i]
        {
            get
            {
                if (Nodes == null) return null;
                return Nodes[i] as ObjectItem;
            }
        }

        public override object NodeObject
        {
            set
            {
                // The handler is detached from the old connection before replacing it, so a
                // connection that is no longer shown cannot keep triggering status updates for
                // this node.
                if (NodeObject != null)
                {
                    (NodeObject as IDataConnection).ConnectionSupport.StateChange -= Connection_StateChange;
                }

                base.NodeObject = value;

                if (NodeObject != null)
                {
                    (NodeObject as IDataConnection).ConnectionSupport.StateChange += Connection_StateChange;                    
                }
            }
        }

        /// <summary>
        /// Sets the parent links on the new item, then either inserts or appends it and returns its
        /// index.
        /// </summary>
        public int AddObject(ObjectItem newObject, bool sort)
        {
            newObject.ParentHierarchy = ParentHierarchy;
            newObject.ParentNode = this;

            int idx = 0;
            if (sort)
            {
                idx = 0;
                // The item goes before the first existing item it compares lower than, so it lands
                // after equal items. For example, adding B to A, C gives index 1.
                while (idx < Nodes.Count)
                {
                    ObjectItem item = Nodes[idx] as ObjectItem;
                    if (newObject.CompareTo(item) < 0) break;
                    idx++;
                }
                Nodes.Insert(idx, newObject);
            }
            else
            {
                idx = Nodes.Add(newObject);
            }
            return idx;
        }

        public void SortObjects()
        {
            // This uses ObjectItem's own comparison, the same one AddObject uses for sorted
            // insertion.
            if (Nodes != null) ((ArrayList)Nodes).Sort();
        }

        public bool Contains(string objectType, string fullName)
        {
            if (Nodes != null)
                foreach (ObjectItem item in Nodes)
                {
                    // An item matches only when both its type and its full name are equal.
                    if ((item.Type == objectType) && (item.FullName == fullName))
                        return true;
                }

            return false;
        }

        private void Connection_ViewConnection(object sender, EventArgs e)
        {
        	// Matching is by reference against the open connections. If the linked connection is
        	// no longer among them, an error is shown instead of selecting anything.
        	foreach (IDataConnection item in (IEnumerable)ServiceManager.Connections)
        	{
        		if (item == NodeObject)
        		{
        			ServiceManager.Explorer.HierarchyWindow.SelectNode((INode)item, true);
					ServiceManager.Explorer.Window.Activate();
					return;
        		}
        	}
        	
        	ServiceManager.Messages.ShowError(null, SR.InvalidConnectionLink);
        }

        private void Connection_StateChange(object sender, EventArgs e)
        {
            // The hierarchy refreshes this node, which reads OverlayIndex again to show the new
            // state.
            ParentHierarchy.UpdateNodeStatus(this);
        }

        #region IProjectItem Members

        public IProject Project
        {
        	get { return ParentHierarchy as IProject; }
        }

        public string Name
        {
            get { return Text; }
        }

        #endregion

        #region IProjectNode Members

        [Browsable(false)]
        public string Type
        {
            get { return "ConnectionItem"; }
        }

        public object GetProperty(string propertyName)
        {
            // No named properties are supported; every call throws.
            throw new NotSupportedException();
        }

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            // This casts ParentHierarchy to ProjectHierarchy, so the node must sit in one for this
            // getter to work.
            get { return base.CanDeleteNode && !(ParentHierarchy as ProjectHierarchy).IsDeploying; }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get { return base.CanEditText && !(ParentHierarchy as ProjectHierarchy).IsDeploying; }
        }

        [Browsable(false)]
        public override int OverlayIndex
        {
            get
            {
                IDataConnection DataConnection = (IDataConnection)NodeObject;
                // One overlay is used only when the connection is valid and also open; the other
                // covers every other case.
                if (DataConnection.IsValid && DataConnection.ConnectionSupport.IsOpen)
                    return 217;
                else
                    return 216;
            }
        }

        [Browsable(false)]
        public override bool HasDataObject
        {
            get { return false; }
        }


        public override void GetContextMenuItems(IList menuItems)
        {
            menuItems.Add(new ContextMenuItem(SR.FindInDbExplorer, ServiceManager.ImageRepository.GetImage(109), false, new EventHandler(Connection_ViewConnection)));
        }

        public override object GetBrowseObject()
        {
            // The property view shows the connection's own browse object rather than one for this
            // link.
            if (NodeObject != null) return ((INode)(NodeObject as IDataConnection)).GetBrowseObject();

            return null;
        }

        public override bool ConfirmDeleteNode()
        {
            // The prompt names both this node and its parent node.
            return ServiceManager.Messages.AskQuestionFormatted(null, SR.ConfirmRemoveConnectionLink, Text, ParentNode.Text);
        }

        public override void OnDelete()
        {
            // Removal only happens when the parent is a FolderItem.
            if ((ParentNode != null) && (ParentNode is FolderItem))
                ((FolderItem)ParentNode).Remove(this);
        }        
        #endregion
    }
}
