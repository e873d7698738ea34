/*
 * Tree node for an Oracle operator. It can have children but cannot be deleted or dragged, and it
 * labels itself like the other Oracle object nodes.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Node for Operator.
	/// </summary>
	internal class OracleOperatorNode : DbObjectNode
	{
		public OracleOperatorNode(Object nodeObject) : base(nodeObject)
		{
			IsAlwaysLeaf = false;
			CanDeleteNode = false;
			canDragObject = false;
		}

		// INode interface implementation
		public override string Text 
		{
			get 
			{
				OracleDependency dep = NodeObject as OracleDependency;
				DbObject obj = dep != null? (DbObject)dep: GetDbObject();
				// The owner prefix is added when all schemas are listed or when a dependency comes
				// from another schema.
				if (SchemaType == SchemaType.AllObjects || dep != null && !dep.SameSchema)
					return obj.Owner + "." + obj.Name; 
				else return obj.Name;
			}
		}

	}
}
