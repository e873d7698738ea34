/*
 * Shows a data connection as a node in a project tree and keeps the database object items added
 * under it as its children. The children live in an ArrayList and can be kept in sorted order as
 * they are added or sorted afterwards. Setting the node's connection also subscribes to that
 * connection's state changes, so the parent hierarchy redraws the node's status whenever the
 * connection opens or closes. While the project hierarchy is deploying, the node cannot be deleted
 * or renamed, and its context menu offers a jump to the same connection in the database explorer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Projects.Properties;
using JallaRel.DbTools.Resources;
using JallaRel.DbTools.Utils;
using CommonRes = JallaRel.DbTools.CommonRes.CommonRes;

namespace JallaRel.DbTools.Projects
{
    internal class ConnectionItem : Node, IProjectItem
    {
        public ConnectionItem(IDataConnection connection)
            : base(null)
        {
            // Going through the overriding NodeObject setter also hooks StateChange on the
            // connection, so the node status follows the connection from the start.
            NodeObject = connection;
            iconIndex = 211;
            IsAlwaysLeaf = false;
            CanDeleteNode = true;
            Nodes = new ArrayList(1);
        }

        public ObjectItem this[int i]
        {
            get
            {
                if (Nodes == null)
                    return null;
                return Nodes[i] as ObjectItem;
            }
        }

        public override object NodeObject
        {
            set
            {
                // Unhooking the old connection first stops a replaced connection from still
                // refreshing this node.
                if (NodeObject != null)
                {
                    ((IDataConnection)NodeObject).ConnectionSupport.StateChange -= internalConnectionSupport_StateChange;
                }
                base.NodeObject = value;
                if (NodeObject != null)
                {
                    ((IDataConnection)NodeObject).ConnectionSupport.StateChange += internalConnectionSupport_StateChange;
                }
            }
        }

        public int AddObject(ObjectItem newObject, bool sort)
        {
            // The child takes this node's hierarchy and this node as its parent before it is
            // placed in the list.
            newObject.ParentHierarchy = ParentHierarchy;
            newObject.ParentNode = this;
            int index = 0;
            if (sort)
            {
                index = 0;
                // A linear scan stops at the first existing item that the new item sorts before,
                // so equal items go after the ones already there; with children A and C, adding B
                // stops at index 1.
                for (; index < Nodes.Count; index++)
                {
                    ObjectItem nodeCmp = Nodes[index] as ObjectItem;
                    if (newObject.CompareTo(nodeCmp) < 0)
                        break;
                }
                Nodes.Insert(index, newObject);
            }
            else
                index = Nodes.Add(newObject);
            return index;
        }

        public void SortObjects()
        {
            if (Nodes != null)
                ((ArrayList)Nodes).Sort();
        }

        public bool Contains(string objectType, string fullName)
        {
            if (Nodes != null)
            {
                foreach (ObjectItem child in Nodes)
                {
                    // A match needs both the type and the full name; with no children the result
                    // is false.
                    if (child.Type == objectType && child.FullName == fullName)
                        return true;
                }
            }
            return false;
        }

        void jumpLink_Click(object sender, EventArgs e)
        {
            foreach (IDataConnection connection in ServiceManager.Connections)
            {
                // Because one operand is typed object, this comparison is by reference, so only
                // the very same registered connection counts as found.
                if (connection == NodeObject)
                {
                    ServiceManager.Explorer.HierarchyWindow.SelectNode((INode)connection, true);
                    ServiceManager.Explorer.Window.Activate();
                    return;
                }
            }
            // When the linked connection is no longer among the registered connections, an error
            // is shown instead of navigating.
            ServiceManager.Messages.ShowError(null, SR.InvalidConnectionLink);
        }

        void internalConnectionSupport_StateChange(object sender, EventArgs e)
        {
            // The hierarchy re-reads this node's status, which brings OverlayIndex up to date.
            ParentHierarchy.UpdateNodeStatus(this);
        }		    
		
        #region Properties

        public IProject Project
        {
            get {return ParentHierarchy as IProject;}
        }
        		
        public string Name
        {
            get {return Text;}
        }
        
        [Browsable(false)]
        public string Type
        {
            get {return "ConnectionItem";}
        }
        #endregion

        #region Methods
        public object GetProperty(string propertyName)
        {
            throw new NotSupportedException();
        }
        
		#endregion

        #region INode Members

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            get
            {
                // Deleting is blocked while the project is deploying; the cast requires the parent
                // hierarchy to be a ProjectHierarchy.
                return base.CanDeleteNode && !((ProjectHierarchy)ParentHierarchy).IsDeploying;
            }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get
            {
                // Renaming follows the same deploy rule and the same cast as deleting.
                return base.CanEditText && !((ProjectHierarchy)ParentHierarchy).IsDeploying;
            }
        }
        		
		[Browsable(false)]
        public override int OverlayIndex
        {
            get
            {
                IDataConnection connection = (IDataConnection)NodeObject;
                // One overlay image is used for a connection that is both valid and open, and the
                // other image in every other case.
                if (connection.IsValid && connection.ConnectionSupport.IsOpen)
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
            menuItems.Add(new ContextMenuItem(SR.FindInDbExplorer, ServiceManager.ImageRepository.GetImage(109), false, new EventHandler(jumpLink_Click)));
        }
        
        public override object GetBrowseObject()
        {
            if (NodeObject != null)
                return ((INode)(NodeObject as IDataConnection)).GetBrowseObject();
            return null;
        }

        public override bool ConfirmDeleteNode()
        {
            // The question names both this link and its parent node.
            return ServiceManager.Messages.AskQuestionFormatted(null, SR.ConfirmRemoveConnectionLink, Text, ParentNode.Text);
        }

        public override void OnDelete()
        {
            // The item removes itself only from a FolderItem parent; under any other parent,
            // nothing is removed.
            if (ParentNode != null && ParentNode is FolderItem)
                ((FolderItem)ParentNode).Remove(this);
        }

        #endregion

    }
}
