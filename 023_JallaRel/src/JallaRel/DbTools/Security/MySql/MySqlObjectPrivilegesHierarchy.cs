/*
 * Builds the MySQL privileges tree. Children come from the object manager for the current schema
 * type, collections the tree should not show are dropped, and the nodes that are created cannot be
 * deleted.
 */
namespace JallaRel.DbTools.Security.MySql
{
	using System.Collections;
	using DbObjects;
	using DbObjects.MySql;

	internal class MySqlObjectPrivilegesHierarchy : DbObjectPrivilegesHierarchy
	{
		public MySqlObjectPrivilegesHierarchy(DataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
		}

		protected override IList CreateChildren(object nodeObject, bool force,
			IAsyncOperation asyncOperation)
		{
			IList result = null;
			IContainerObject container = nodeObject as IContainerObject;

			result = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(
						command, container, force, SchemaType, asyncOperation);

			// Remove unwanted nodes
			for(int i = 0; i < result.Count; i++)
			{
				if(result[i] is DbObjectCollection)
				{
					DbObjectCollection nodeObjects = (DbObjectCollection)result[i];
					string dbObjectTypeName = nodeObjects.DbObjectTypeName;
					// Event, Trigger and Udf collections are always dropped, while Function and
					// Procedure collections are dropped only when ServerVersionNumber is below
					// 50003. RemoveAt(i--) steps the index back so the next item is not skipped.
					if(dbObjectTypeName == "Event" ||
						dbObjectTypeName == "Trigger" ||
						dbObjectTypeName == "Udf" ||
						connectionSupport.ServerVersionNumber < 50003 && (
							dbObjectTypeName == "Function" ||
							dbObjectTypeName == "Procedure"))
					{
						result.RemoveAt(i--);
					}
				}
			}

			// For a table, or for a database on a server below 50000, the collection level is
			// skipped. The filtered children of the first collection found are returned in its
			// place, or null if there is none.
			if(nodeObject is DbTable ||
				nodeObject is MySqlDatabase && connectionSupport.ServerVersionNumber < 50000)
			{
				DbObjectCollection collection = null;
				foreach(object coll in result)
				{
					if(coll is DbObjectCollection)
					{
						collection = (DbObjectCollection)coll;
						break;
					}
				}
				result = null;
				if(collection != null)
					result = CreateChildren(collection, force, asyncOperation);
			}

			return result;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			// A data connection object is already its own node and is returned as it is.
			if(nodeObject is IDataConnection)
				return (INode)nodeObject;

			INode node = base.CreateNode(parentNode, nodeObject);

			if(node is Node)
			{
				((Node)node).CanDeleteNode = false;
				// Procedure nodes are marked as leaves, so they never offer to expand.
				if(node is MySqlProcedureNode)
					((Node)node).IsAlwaysLeaf = true;
			}

			return node;
		}
	}
}
