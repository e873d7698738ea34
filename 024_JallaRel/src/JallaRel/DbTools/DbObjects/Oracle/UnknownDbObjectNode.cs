/*
 * Tree node for database objects of no recognised kind: it is always a leaf and cannot be deleted
 * or dragged.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class UnknownDbObjectNode : DbObjectNode
	{
		public UnknownDbObjectNode(object nodeObject) : base(nodeObject)
		{
			IsAlwaysLeaf = true;
			CanDeleteNode = false;
			canDragObject = false;
		}
	}
}
