using System.Collections;
using System.Collections.Generic;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// Tree limited to one database: the root lists that database's objects, and every object node
	/// is a leaf.
	/// </summary>
	internal class StructureHierarchy : DataConnectionHierarchy
	{
		private string schemaName;

		public StructureHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
			: base(connectionSupport)
		{
			this.schemaName = databaseName;
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// A null node is the root, so children come from the chosen database rather than the
			// connection.
			if (nodeObject == null)
			{
				MySqlDatabase database = ((MySqlDataConnectionSupport)this.connectionSupport).GetDatabase(schemaName);
				return ((DbObjectManager)this.connectionSupport.DbObjectManager).CreateChildren(this.command, (IContainerObject)database, force, this.schemaType, asyncOperation);
			}

			return ((DbObjectManager)this.connectionSupport.DbObjectManager).CreateChildren(this.command, 
				(IContainerObject)nodeObject, force, this.schemaType, asyncOperation);
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode(parentNode, nodeObject);
			// Object nodes are never expanded, so the tree stops at the objects themselves.
			if (node is DbObjectNode)
			{
				((Node)node).IsAlwaysLeaf = true;
			}
			return node;
		}
	}
}
