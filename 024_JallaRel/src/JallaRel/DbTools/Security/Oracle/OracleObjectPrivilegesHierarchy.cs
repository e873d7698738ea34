namespace JallaRel.DbTools.Security.Oracle
{
	using System;
	using System.Collections;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Security;
	using JallaRel.DbTools.Oracle;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.DbObjects.Oracle;

	/// <summary>
	/// Tree of objects that can carry object privileges; nodes cannot be deleted here.
	/// </summary>
	internal class OracleObjectPrivilegesHierarchy : DbObjectPrivilegesHierarchy
	{
		#region Constructor
		public OracleObjectPrivilegesHierarchy(IDataConnectionSupport connectionSupport) :
			base (connectionSupport)
		{
		}
		#endregion

		#region Methods
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IList children =  null;
			IContainerObject parentContainer = nodeObject as IContainerObject;

			children = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(command,
				parentContainer, force, schemaType, asyncOperation);

			// The index is stepped back after each removal so the item shifted into that slot is
			// still checked.
			for (int i = 0; i < children.Count; i++)
			{
				if (children[i] is DbObjectCollection)
				{
					DbObjectCollection col = (DbObjectCollection)children[i];
					if (col.DbObjectTypeName == "Cluster"
						|| col.DbObjectTypeName == "Trigger"
						|| col.DbObjectTypeName == "Materialized View Log"
						|| col.DbObjectTypeName == "Database Link")
					{
						children.RemoveAt(i--);
					}
				}
			}

			// Tables and views show only their columns: the other child collections are discarded,
			// and with no Columns collection the result is null.
			if (nodeObject is DbTable || nodeObject is DbView)
			{
				DbObjectCollection columns = null;
				foreach (object obj in children)
				{
					if (obj is DbObjectCollection)
					{
						DbObjectCollection col = (DbObjectCollection)obj;
						// The Columns collection is found by its localized display name.
						if (col.Name.Equals(GlossaryRes.Columns))
						{
							columns = col;
							break;
						}
					}
				}

				children = null;
				if (columns != null)
					children = CreateChildren(columns, force, asyncOperation);

			}

			return children;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode (parentNode, nodeObject);
			if (node is Node)
			{
				Node n = (Node)node;
				n.CanDeleteNode = false;
#if PROVIDER_PARTS // OracleSchemaNode (the other node generation) is not built, so no node is one
				if (node is DbObjectNode && !(node is OracleSchemaNode))
#else
				if (node is DbObjectNode)
#endif
					n.IsAlwaysLeaf = nodeObject is IDbTable ? nodeObject is OracleObjectTable :
						true;
			}


			return node;
		}
		#endregion
	}
}
