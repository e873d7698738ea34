/*
 * Extends the connection hierarchy with a switchable schema mode and keeps its tree in step with
 * deletions. The constructor subscribes to the support object's hierarchy NodeDeleted event. Each
 * deletion then walks this hierarchy from the root's children and removes every node bound to the
 * same object, announcing each removal.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

internal partial class DataConnectionHierarchy : ConnectionHierarchy
{
    public DataConnectionHierarchy(DataConnectionSupport dataConnectionSupport) : base(dataConnectionSupport)
    {
        dataConnectionSupport.Hierarchy.NodeDeleted += new NodeEventHandler(OnNodeDeleted);
    }

    public override SchemaType Schema
    {
        get
        {
            return schemaType;
        }
    }

    public bool SchemaEnabled
    {
        get
        {
            return userMode;
        }
        set
        {
            userMode = value;
            // True selects SchemaType.User and false selects SchemaType.Owner; Schema only reports
            // the value stored here.
            schemaType = (userMode ? SchemaType.User : SchemaType.Owner);
        }
    }

    public override IList GetContextMenuItems(INode node)
    {
        ArrayList defaultContextMenuItems = GetDefaultContextMenuItems(null);
        foreach (ContextMenuItem contextMenuItem in defaultContextMenuItems)
        {
            // Tagging each default item with the node lets its handler find the node the menu was
            // opened on.
            contextMenuItem.Tag = node;
        }
        return defaultContextMenuItems;
    }

    private void RemoveInvisibleSchemaNodes(object nodeObject, IList nodes)
    {
        for (int i = 0; nodes != null && i < nodes.Count; i++)
        {
            JallaRel.DbTools.Node node = (JallaRel.DbTools.Node)nodes[i];
            if (node.NodeObject == nodeObject)
            {
                NotifyNodeDeleted(new NodeEventArgs(this, node));
                nodes.RemoveAt(i);
                // Stepping back keeps the index on the item that RemoveAt shifted into this slot.
                // Matched nodes are not searched further, so their subtrees go with them.
                i--;
            }
            else
            {
                RemoveInvisibleSchemaNodes(nodeObject, GetChildNodes(node));
            }
        }
    }

    private void OnNodeDeleted(object sender, NodeEventArgs e)
    {
        RemoveInvisibleSchemaNodes(e.Node.NodeObject, GetChildNodes(null));
    }
}
