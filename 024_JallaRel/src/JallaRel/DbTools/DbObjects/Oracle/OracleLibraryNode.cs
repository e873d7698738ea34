/*
 * Explorer node for an Oracle library; it cannot be deleted or dragged, but it can be expanded.
 * Its label is qualified with the owner when all schemas are listed or when the node stands for a
 * dependency in another schema; otherwise it is the bare name.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Represents a Oracle library node of the database explorer.
	/// </summary>
	internal class OracleLibraryNode : DbObjectNode
	{
		/// <include file='doc\Oracle.uex' path='docs/doc[@for="OracleLibraryNode.OracleLibraryNode"]/*'/>
		public OracleLibraryNode(object nodeObject)
			: base(nodeObject)
		{
			this.IsAlwaysLeaf = false;
			this.CanDeleteNode = false;
			this.canDragObject = false;
		}

		public override string Text
		{
			get
			{
				OracleDependency oracleDependency = NodeObject as OracleDependency;
				// A dependency wrapper supplies its own owner and name; otherwise the underlying
				// object is used.
				DbObject dbObject = oracleDependency != null ? oracleDependency : GetDbObject();
				
				if (this.SchemaType == SchemaType.AllObjects || (oracleDependency != null && !oracleDependency.SameSchema))
					return dbObject.Owner + "." + dbObject.Name;
				else
					return dbObject.Name;
			}
		}
   }
}
