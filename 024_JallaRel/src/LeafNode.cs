/*
 * Node whose constructor marks every instance as always a leaf.
 */
using JallaRel.DbTools;

internal class LeafNode : Node
{
	public LeafNode(object data)
		: base(data)
	{
		IsAlwaysLeaf = true;
		bgj = 1;
	}
}
