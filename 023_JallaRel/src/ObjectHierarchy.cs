/*
 * Connection-bound hierarchy of database objects that builds children for the explorer schema from
 * the root object or a container. Node additions and deletions are mirrored into the root object.
 * Removals raise a changed event whose handlers are added and removed under the instance lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal class ObjectHierarchy : ConnectionNode
{
	private bool isLoading;
	private EventHandler changed;
	
	public bool IsLoading()
	{
		return this.isLoading;
	}
	
	/// <summary>
	/// Loads the top level and returns the children of the first collection node with a matching
	/// type name; the scan stops at the first child that is not a collection. Resetting the loading
	/// flag and calling Shutdown happen on every exit, including the early return, and null means
	/// no match.
	/// </summary>
	public IList FindChildrenOfType(string typeName)
	{
		this.Initialize();
		this.isLoading = true;
		try
		{
			IList children = this.GetChildren(null);
			if (children != null)
			{
				foreach (INode node in children)
				{
					DbObjectCollection collection = node.NodeObject as DbObjectCollection;
					if (collection == null)
					{
						break;
					}
					if (collection.DbObjectTypeName == typeName)
					{
						return this.GetChildren(node);
					}
				}
			}
		}
		finally
		{
			this.isLoading = false;
			this.Shutdown();
		}
		return null;
	}
	
	protected override void OnNodeRemoving(ref INode node)
	{
		// Changed handlers run before the base removal does.
		this.RaiseChanged();
		base.OnNodeRemoving(ref node);
	}
	
	protected override void OnNodeAdded(bool formatName, INode parentNode, INode objectNode, INode dataObjectNode)
	{
		base.OnNodeAdded(formatName, parentNode, objectNode, dataObjectNode);
		this.rootObject.AddObject((DbObject) dataObjectNode.NodeObject);
	}
	
	protected override void OnNodeDeleted(NodeEventArgs e)
	{
		base.OnNodeDeleted(e);
		this.rootObject.DeleteObject((DbObject) e.Node.NodeObject);
	}
	
	protected override IList CreateChildNodes(object node, bool formatName, IAsyncOperation asyncOperation)
	{
		IContainerObject container = (IContainerObject) node;
		IList result = new ArrayList();
		if (container == null)
		{
			((IContainerObject) this.rootObject).CreateChildren(result, this.formatDictionary, formatName, SchemaType.Explorer, asyncOperation);
		}
		else
		{
			container.CreateChildren(result, this.formatDictionary, formatName, SchemaType.Explorer, asyncOperation);
		}
		return result;
	}
	
	protected override object GetNodeKey(object node)
	{
		// The key joins the runtime type name with the full or container name, so same-named
		// objects of different types stay distinct.
		string name = ((node is IDbObject) ? ((IDbObject) node).FullName : ((IContainerObject) node).Name);
		return node.GetType().ToString() + " : " + name;
	}
	
	protected override NodeType GetNodeKind(object node)
	{
		return NodeType.ContainerObject;
	}
	
	protected override INode CreateChildNode(INode parentNode, object child)
	{
		// A null child stands for the root object.
		object childObject = ((child == null) ? this.rootObject : child);
		INode node = NodeFactories.DbObjectNodeFactory.CreateDbObjectNode(childObject);
		ImageHelper.GetImageIndex(node.IconIndex);
		return node;
	}
	
	private void RaiseChanged()
	{
		if (this.changed != null)
		{
			this.changed(this, EventArgs.Empty);
		}
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddChangedHandler(EventHandler handler)
	{
		this.changed += handler;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveChangedHandler(EventHandler handler)
	{
		this.changed -= handler;
	}
}
