/*
 * Tree node for dependency entries that can be expanded but not deleted. Its label gains an owner
 * prefix when the schema type is Any or the dependency is in another schema.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class DependencyTreeNode : DbObjectNode
{
	public DependencyTreeNode(object nodeObject) : base(nodeObject)
	{
		IsAlwaysLeaf = false;
		CanDeleteNode = false;
		includeObjectData = false;
	}
	public override string Text
	{
		get
		{
			OracleDependency oracleDependency = NodeObject as OracleDependency;
			// Falls back to GetDbObject when the node object is not an OracleDependency.
			DbObject dbObject = (oracleDependency != null) ? oracleDependency : GetDbObject();
			if (GetSchemaType() == SchemaType.Any || (oracleDependency != null && !oracleDependency.SameSchema))
			{
				return dbObject.Owner + "." + dbObject.Name;
			}
			return dbObject.Name;
		}
	}
}
