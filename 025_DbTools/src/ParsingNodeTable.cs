/*
 * Caches parse results by start position, mapping each position to a ParsingNodeCollection of the
 * nodes that began there; a node already in a collection is not added again. TryGetNode looks up a
 * node by position and key. On a hit, it copies the cached node into the caller's node and moves
 * position to where that node ended.
 */
using JallaRel.DbTools.Parser;
using System;
using System.Collections;

internal class ParsingNodeTable : Hashtable
{
    public ParsingNodeTable()
    {
    }

    public void AddNode(ParsingNode node)
    {
        ParsingNodeCollection nodes = null;
        if (!base.ContainsKey(node.StartPosition))
        {
            nodes = new ParsingNodeCollection();
            base.Add(node.StartPosition, nodes);
        }
        else
        {
            nodes = (ParsingNodeCollection) base[node.StartPosition];
        }
        if (!nodes.Contains(node))
        {
            nodes.Add(node);
        }
    }

    public bool TryGetNode(ref int position, object key, ref ParsingNode node)
    {
        if (this.ContainsKey(position))
        {
            ParsingNodeCollection nodes = (ParsingNodeCollection) this[position];
            ParsingNode pNode = nodes[key];
            if (pNode != null)
            {
                position = pNode.EndPosition;
                node.Copy(pNode);
                return true;
            }
        }
        return false;
    }
}
