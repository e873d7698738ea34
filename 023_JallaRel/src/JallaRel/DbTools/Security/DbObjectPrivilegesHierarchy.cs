/*
 * Mirrors node deletions from the connection's main hierarchy into this privileges tree, and
 * exposes the schema type as a read/write property that can also be reached by name through
 * GetProperty and SetProperty.
 */
namespace JallaRel.DbTools.Security
{
	using System.Collections;
	using DbObjects;
	using Utils;

	internal class DbObjectPrivilegesHierarchy : JallaRel.DbTools.DbObjects.DataConnectionHierarchy
	{
		public DbObjectPrivilegesHierarchy(IDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			// The NodeEventHandler delegate binds to the private NodeEventArgs overload, which
			// starts the search from this hierarchy's root nodes.
			connectionSupport.Hierarchy.NodeDeleted +=
				new NodeEventHandler(Hierarchy_NodeDeleted);
		}

		public override SchemaType SchemaType
		{
			get
			{
				return schemaType;
			}
			set
			{
				schemaType = value;
			}
		}

		public override object GetProperty(string propertyName)
		{
			if(propertyName == ConfigRes.SchemaType)
				return SchemaType;

			return base.GetProperty(propertyName);
		}

		public override void SetProperty(string propertyName, object propertyValue)
		{
			if(propertyName == ConfigRes.SchemaType)
			{
				SchemaType = (SchemaType)propertyValue;
				return;
			}

			base.SetProperty(propertyName, propertyValue);
		}

		protected override bool CanIgnoreStep
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The items are built without a node, and each one is then tagged with the node so that a
		/// menu handler can recover which node was clicked.
		/// </summary>
		public override IList GetContextMenuItems(INode node)
		{
			ArrayList items = base.GetCommonMenuItems(null);
			foreach(ContextMenuItem item in items)
				item.Tag = node;

			return items;
		}

		void Hierarchy_NodeDeleted(object sender, IList deletedNodes)
		{
			// NodeObject is compared to sender by reference. A match raises OnNodeDeleted and is
			// removed from the list, and i is stepped back so the item that shifts into slot i is
			// not skipped. Each node that does not match is searched recursively through its
			// children, and a null list ends the loop at once.
			for(int i = 0; deletedNodes != null && i < deletedNodes.Count; i++)
			{
				Node node = (Node)deletedNodes[i];
				if(node.NodeObject == sender)
				{
					OnNodeDeleted(new NodeEventArgs(this, node));
					deletedNodes.RemoveAt(i);
					i--;
				}
				else
				{
					Hierarchy_NodeDeleted(sender, GetNodes(node));
				}
			}
		}

		private void Hierarchy_NodeDeleted(object sender, NodeEventArgs e)
		{
			Hierarchy_NodeDeleted(e.Node.NodeObject, GetNodes(null));
		}
	}
}
