/*
 * Builds the object tree for one connection, optionally rooted at the connection itself so that
 * users and security objects appear. CreateChildren gets children from the object manager. At the
 * connection root, when users are shown, it replaces them with security children. It then drops
 * collections that cannot generate DDL. CreateNode marks objects under collection nodes as leaves.
 */
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

internal class ObjectHierarchy : DbObjectHierarchy
{
	private bool isShowUsers;

	public ObjectHierarchy(IDataConnectionSupport connectionSupport, bool showUsers) : base(connectionSupport)
	{
		this.isShowUsers = showUsers;
	}

	public override SchemaType SchemaType
	{
		get
		{
			return SchemaKind;
		}
		set
		{
			SchemaKind = value;
		}
	}

	public override IList GetContextMenuItems(INode node)
	{
		ArrayList menuItems = base.GetCommonMenuItems(null);

		foreach (ContextMenuItem item in menuItems)
		{
			item.Tag = node;
        }

		return menuItems;
	}

	protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
	{
		IList children = null;
		IContainerObject containerObject;
		// Without users, a null or non-container object becomes a null container. With users, null
		// means the connection itself, and the cast throws for anything that is not a container.
		if (!isShowUsers)
      {
			containerObject = nodeObject as IContainerObject;
      }
      else
      {
			if (nodeObject != null)
        {
				containerObject = (IContainerObject) nodeObject;
			}
			else
        {
				containerObject = (IContainerObject) ConnectionSupport;
        }
      }
		children = ((DbObjectManager)ConnectionSupport.DbObjectManager).CreateChildren(Command, containerObject, force, SchemaKind, asyncOperation);
		if (isShowUsers && (object) containerObject == (object) ConnectionSupport)
      {
			children.Clear();
			ConnectionSupport.SecurityHierarchy.GetSecurity().CreateChildren(children, Command, force, SchemaKind, asyncOperation);
		}
		// The i-- after a removal rechecks the same index. For [A, B, C] with B removed, C moves
		// to index 1 and is still tested.
		for (int i = 0; i < children.Count; i++)
      {
			object o = children[i];
			if (o is DbObjectCollection && !((DbObjectCollection)o).CanGenerateDdl)
        {
				children.RemoveAt(i--);
			}
		}
		return children;
	}

	protected override INode CreateNode(INode parentNode, object nodeObject)
	{
		INode node = base.CreateNode (parentNode, nodeObject);
		// Objects listed under a collection node get no expand marker.
		if(node is DbObjectNode && parentNode != null && parentNode is DbCollectionNode)
		{
			((Node) node).IsAlwaysLeaf = true;
		}
		return node;
	}

}
