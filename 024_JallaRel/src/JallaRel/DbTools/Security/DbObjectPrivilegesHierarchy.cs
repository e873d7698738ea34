/*
 * A connection hierarchy for the privileges view that keeps its own schema type, read and written
 * through GetProperty and SetProperty under ConfigRes.SchemaType, and always allows path steps to
 * be ignored. It listens to the connection's main hierarchy for NodeDeleted and removes, at any
 * depth, each node here that holds the deleted object.
 */
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	internal class DbObjectPrivilegesHierarchy : DataConnectionHierarchy
	{
		public DbObjectPrivilegesHierarchy(IDataConnectionSupport connectionSupport)
			:base(connectionSupport)
		{
			connectionSupport.Hierarchy.NodeDeleted	+= new NodeEventHandler(OnHierarchyNodeDeleted);
		}

		public override SchemaType SchemaType 
		{
			get {	return schemaType;	}
			set {	schemaType = value;	}
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == ConfigRes.SchemaType)
				return SchemaType;
			else 
				return base.GetProperty (propertyName);
		}


		public override void SetProperty(string propertyName, object propertyValue)
		{
			if (propertyName == ConfigRes.SchemaType)
				SchemaType = (SchemaType)propertyValue;
			else 
				base.SetProperty (propertyName, propertyValue);
		}

		protected override bool CanIgnoreStep
		{
			get {	return true;	}
		}

		public override IList GetContextMenuItems(INode node)
		{
			// The menu is built from the common items with no node, then every item is tagged with
			// the clicked node.
			ArrayList	items	= base.GetCommonMenuItems(null);
			foreach (ContextMenuItem item in items)
				item.Tag	= node;
			return items;
		}

		///<summary>
		///Remove recursivamente todos os nós que possuem o objeto passado como parâmetro.
		///</summary>
		private void RemoveNodesWithObject(object nodeObject, IList nodes)
		{
			for (int i = 0; nodes != null && i < nodes.Count; i++)
			{
				Node node	= (Node)nodes[i];
				if (node.NodeObject == nodeObject)
				{
					OnNodeDeleted(new NodeEventArgs(this, node));
					nodes.RemoveAt(i);
					// The index steps back after a removal so that the node shifted into this slot
					// is not skipped.
					i--;
				}
				else
					RemoveNodesWithObject(nodeObject, GetNodes(node));
			}
		}

		private void OnHierarchyNodeDeleted(object sender, NodeEventArgs e)
		{
			RemoveNodesWithObject(e.Node.NodeObject, GetNodes(null));
		}
	}
}
