/*
 * Builds the MySQL connection tree. The connection gets a single child collection node, tagged
 * with the connection node. Each level's children come from the DbObjectManager, filtered down to
 * table, view and materialized view collections. Table and view nodes are marked with
 * SetDdl(true).
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

internal partial class MySqlObjectChildLoader : ConnectionNode
{
	public MySqlObjectChildLoader(IDataConnectionSupport connectionSupport)
		:base(connectionSupport)
	{
		schemaType = connectionSupport.SchemaType;
	}

	public override System.Collections.IList CreateConnectionChildNodes(INode dataConnectionNode)
	{
		System.Collections.ArrayList l = new System.Collections.ArrayList();

		l.Add(databaseObjectsNodesCollectionNode);
		databaseObjectsNodesCollectionNode.Tag = dataConnectionNode;

		return l;
	}

	protected override System.Collections.IList LoadChildren(object dbNode, bool initialCreation, IAsyncOperation asyncOperation)
	{
		System.Collections.IList list = null;

		// A null dbNode means the root level, so the database itself is the container.
		IContainerObject downer = ((IContainerObject) (dbNode == null ? database : dbNode));

		list = ((DbObjectManager) database.DbObjectManager).CreateChildren(child, downer, initialCreation, schemaType, asyncOperation);

		for (int i = 0; i < list.Count; i++) 
		{
			if (list[i] is DbObjectCollection) 
			{
				DbObjectCollection collection = (DbObjectCollection) list[i];
					
				// Only collections are filtered, and other items stay. The i-- after RemoveAt
				// rechecks the item that moved into slot i.
				if (! (collection.DbObjectTypeName == "Table" || collection.DbObjectTypeName == "View" || collection.DbObjectTypeName == "Materialized View")) 
				{
					list.RemoveAt(i--);
				}
			}

		}

		return list;
	}

	protected override INode CreateNode(INode parent, object value)
	{
		INode node = base.CreateNode (parent, value);

		if (node is TableNode || node is ViewNode)
		{
			((HierarchyNode) node).SetDdl(true);
		}

		return node;
	}
}
