/*
 * Tree node that keeps its children in insertion-sorted order. AddChild places each new child by
 * sortOrder, or by sortName when sortOrder is negative, and links the child back to this node
 * through parent.
 */
using System;
using System.Collections;

internal sealed class PriorityNode
{
    public string name;
    public Guid ObjectGuid;
    public string sortName;
    public int sortOrder;
    public ArrayList children;
    public PriorityNode parent;

    public PriorityNode(string name, Guid objectGuid, string sortName, int sortOrder)
    {
        this.name = name;
        this.ObjectGuid = objectGuid;
        this.sortName = sortName;
        this.sortOrder = sortOrder;
        this.children = new ArrayList();
    }

    public void AddChild(PriorityNode child)
    {
        int index = 0;

        // A child with a negative sortOrder goes before the first negative-order child whose
        // sortName sorts after it, or at the end of the list if no such child exists.
        if (child.sortOrder < 0)
        {
            for (; index < children.Count; index++)
            {
                PriorityNode node = (PriorityNode)children[index];

                if (node.sortOrder < 0 && string.Compare(child.sortName, node.sortName) < 0)
                    break;
            }
        }
        else
        {
            // Stops at the first child with a greater sortOrder, so equal orders keep insertion
            // order. For example, orders 1 and 5 plus a new 3 gives 1, 3, 5.
            while (index < children.Count && child.sortOrder >= ((PriorityNode)children[index]).sortOrder)
                index++;
        }

        children.Insert(index, child);
        child.parent = this;
    }
}
