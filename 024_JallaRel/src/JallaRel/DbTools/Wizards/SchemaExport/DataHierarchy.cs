/*
 * Builds a schema-export tree whose root lists only the tables of one database. For the root node
 * it asks the DbObjectManager for the database's collections, finds the first collection typed
 * "Table", and returns that collection's children instead. Other nodes get no children, and table
 * nodes are marked as leaves.
 */
using System.Collections;
using JallaRel.XEditors;
using JallaRel.XBars;
using JallaRel.XData;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	internal abstract class DataHierarchy : DataConnectionHierarchy
	{
		protected string databaseName;
		
		public DataHierarchy(IDataConnectionSupport connectionSupport, string databaseName) : base(connectionSupport)
		{
			this.databaseName = databaseName;
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IList children = null;

			if (nodeObject == null)
			{
				children = ((DbObjectManager) connectionSupport.DbObjectManager).CreateChildren(command, this.GetDatabase(), force, schemaType, asyncOperation);

				for (int i = 0; i < children.Count; i++)
				{
					DbObjectCollection dbObjectCollection = children[i] as DbObjectCollection;
					if (dbObjectCollection != null && dbObjectCollection.DbObjectTypeName == "Table")
					{
						children = ((DbObjectManager) connectionSupport.DbObjectManager).CreateChildren(command, dbObjectCollection, force, schemaType, asyncOperation);
						return children;
					}
				}
			}
			return null;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode (parentNode, nodeObject);
			if (node is DbTableNode)
				((Node)node).IsAlwaysLeaf = true;
			return node;
		}

		/// <summary>
		/// Subclasses supply the database whose collections are searched for the tables.
		/// </summary>
		protected abstract IContainerObject GetDatabase();
	}
}
