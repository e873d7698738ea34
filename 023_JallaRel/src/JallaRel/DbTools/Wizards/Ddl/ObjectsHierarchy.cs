using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// The DDL wizard's object tree (written from its object page): the connection's databases and objects, or, for
	/// security nodes, its users; the schema type is the page's (current database or all of them), and objects do not
	/// expand, as they are scripted whole.
	/// </summary>
	internal class ObjectsHierarchy : DataConnectionHierarchy
	{
		private readonly object securityObject;

		public ObjectsHierarchy(IDataConnectionSupport connectionSupport, bool security) : base(connectionSupport)
		{
			schemaType = connectionSupport.SchemaType;
			if (security)
				securityObject = this.connectionSupport.SecurityHierarchy.SecurityObject;
		}

		public override SchemaType SchemaType
		{
			get { return schemaType; }
			set { schemaType = value; }
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			return base.CreateChildren(nodeObject ?? securityObject, force, asyncOperation);
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode(parentNode, nodeObject);
			IDbObject dbObject = nodeObject as IDbObject;
			if (node is DbObjectNode && dbObject != null && dbObject.ObjectType != "Database")
				((Node)node).IsAlwaysLeaf = true;
			return node;
		}
	}
}
