/*
 * Builds a tree hierarchy rooted at a DbSecurity object. Child creation always uses the physical
 * schema type and starts from Security when no parent object is given. Every object reports a
 * valid state. Before the base refresh runs, a refresh sets the needs-refresh flag and raises the
 * refreshed event. FindChildrenByType looks up the nodes under one collection type while the
 * hierarchy is synchronized.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

internal class SecurityHierarchy : DbObjectHierarchy
{
	private EventHandler refreshed;

	public SecurityHierarchy(IDataConnectionSupport connectionSupport) : base(connectionSupport)
	{
		this.allowRefreshNotExpanded = true;
	}

	protected DbSecurity Security;
	public DbSecurity GetSecurity() { return Security; }

	protected bool NeedsRefresh = true;
	public bool GetNeedsRefresh()
	{
		return NeedsRefresh;
	}

	public void SetNeedsRefresh(bool value)
	{
		NeedsRefresh = value;
	}

	public IList FindChildrenByType(string dbObjectTypeName)
	{
		// Synchronize is paired with RestoreSyncState in finally, so the state is restored on
		// return and on exceptions.
		Synchronize();
		try
		{
			IList children;
			children = GetChildren(null);
			if (children != null)
			{
				foreach (INode node in children)
				{
					DbObjectCollection collection = node.NodeObject as DbObjectCollection;
					if (collection == null)
					{
						// Stops at the first root node whose object is not a collection, so later
						// collections are never examined. Null is returned when no collection type
						// name matches.
						break;
					}
					if (collection.DbObjectTypeName == dbObjectTypeName)
					{
						IList objectNodes = GetChildren(node);
						return objectNodes;
					}
				}
			}
		}
		finally
		{
			RestoreSyncState();
		}
		return null;
	}

	public override object GetProperty(string propertyName)
	{
		if (propertyName == ConfigRes.SecurityObject)
		{
			return Security;
		}
		return base.GetProperty (propertyName);
	}

	/// <summary>
	/// The flag and the listeners are updated before the base refresh starts, so a handler already
	/// sees NeedsRefresh as true.
	/// </summary>
	protected override void BeforeStartRefresh(ref INode node)
	{
		NeedsRefresh = true;
		doRefreshed();
		base.BeforeStartRefresh (ref node);
	}

	protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
	{
		IContainerObject containerObject = (IContainerObject) nodeObject;
		IList children = new ArrayList();
		if (containerObject == null)
		{
			Security.CreateChildren(children, Command, force, SchemaType.Physical, asyncOperation);
		}
		else
		{
			containerObject.CreateChildren(children, Command, force, SchemaType.Physical, asyncOperation);
		}
		return children;
	}

	protected override INode CreateNode(INode parentNode, object nodeObject)
	{
		// A null object stands for the root, which is the Security object.
		return base.CreateNode(parentNode, nodeObject == null ? (object) Security : nodeObject);
	}

	protected override NodeObjectState GetObjectState(object nodeObject)
	{
		return NodeObjectState.Valid;
	}

	private void doRefreshed()
	{
		if (refreshed != null)
		{
			refreshed(this, EventArgs.Empty);
		}
	}

	public void AddRefreshedHandler(EventHandler handler)
	{
		// Delegate.Combine keeps every added handler, duplicates included. Delegate.Remove drops
		// the last matching one and leaves null once none remain, which doRefreshed checks for.
		refreshed = (EventHandler) Delegate.Combine(refreshed, handler);
	}

	public void RemoveRefreshedHandler(EventHandler handler)
	{
		refreshed = (EventHandler) Delegate.Remove(refreshed, handler);
	}
}
