/*
 * Narrows the connection tree to tables and views. Child collections of other object types are
 * dropped, and table and view nodes are shown as leaves with nothing to expand.
 */
using System.Collections;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
	class TablesHierarchy : DataConnectionHierarchy
	{
		#region Constructors

		public TablesHierarchy(IDataConnectionSupport connectionSupport) : base(connectionSupport)
		{
		}

		#endregion

		public bool ShowAll
		{
			set
			{
				showAll = value;
				// The flag matters only through schemaType, which is the value the SchemaType
				// override returns.
				schemaType = showAll ? SchemaType.LocalNames : SchemaType.None;
			}
		}

		#region Overriden methods

		public override SchemaType SchemaType
		{
			get
			{
				return schemaType;
			}
		}

		public override IList GetContextMenuItems( INode node )
		{
			// Every node gets the same common menu, built for no node, with each item's Tag set to
			// the node passed in.
			ArrayList commonMenu = base.GetCommonMenuItems( null );
			foreach(ContextMenuItem item in commonMenu)
				item.Tag = node;
			return commonMenu;
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IList children = null;
			IContainerObject container = nodeObject as IContainerObject;

			// The base loads them on a connection it locks, with this tree's schema type.
			children = base.CreateChildren( nodeObject, force, asyncOperation );
			
			for(int i = 0; i < children.Count; i++)
			{
				// Example: for [Tables, Procedures, Views], Procedures is removed at i 1. The
				// decrement sends i back to 0 and the loop step brings it to 1, so Views, now at
				// index 1, is still checked. Children that are not collections are kept.
				if (children[i] is DbObjectCollection)
				{
					DbObjectCollection collection = (DbObjectCollection)children[i];
					if (	collection.DbObjectTypeName != "Table"
						&& collection.DbObjectTypeName != "View" )
					{
						children.RemoveAt(i--); // vendr·n a situarse a la possiciÛ actual
					}
				}
			}
			return children;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode ret = base.CreateNode(parentNode, nodeObject);
			if (	ret is DbTableNode
				||  ret is DbViewNode )
			{
				((Node)ret).IsAlwaysLeaf = true;
			}
			return ret;
		}
		#endregion

		#region Fields

		private bool showAll;
		#endregion
	}
}
