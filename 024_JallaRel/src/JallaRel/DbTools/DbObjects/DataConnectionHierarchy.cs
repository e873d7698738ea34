/*
 * Presents a data connection's database objects as a tree of nodes on top of HierarchyBase, with
 * child lists loaded through the connection's DbObjectManager and sibling object nodes kept in
 * sorted order. AddObject and ExpandPath run between Synchronize and RestoreSyncState, with the
 * DbObjectManager as the sync root. CreateChildren lends the locked connection to one shared
 * command only for the length of the call. When the manager raises DbObjectRenamed, the node site
 * is re-keyed under the new id and the node is moved to its sorted place. Both adds and renames
 * find that place through FindInsertIndex.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.DbObjects
{
	internal class DataConnectionHierarchy : HierarchyBase
	{
		protected DataConnectionSupport connectionSupport;
		protected IDbCommandWrapper command;
		protected SchemaType schemaType;
		private IComparer objectFullNameComparer;

		public DataConnectionHierarchy(IDataConnectionSupport connectionSupport)
			: base(ServiceManager.ImageRepository.Images, true)
		{
			// The cast means any IDataConnectionSupport that is not a DataConnectionSupport fails
			// here with InvalidCastException.
			this.connectionSupport	= (DataConnectionSupport)connectionSupport;
			command					= connectionSupport.CreateCommand(string.Empty);
			// The shared command starts with no connection and gets one only inside
			// CreateChildren.
			command.Connection		= null;
			((DbObjectManager)connectionSupport.DbObjectManager).DbObjectRenamed += new DbObjectRenamedEventHandler(OnDbObjectRenamed);
		}

		public virtual SchemaType SchemaType
		{
			get	{	return connectionSupport.SchemaType;	}
			// The setter always throws, so the schema type here always follows the connection
			// support; subclasses override the property to own it.
			set					
			{	
				throw new NotSupportedException();
			}
		}

		public DataConnectionSupport ConnectionSupport
		{
			get {	return connectionSupport;	}
		}

		/// <summary>Set the object comparator used to insert object nodes in the same order as they will be described.</summary>
		public IComparer ObjectFullNameComparer
		{
			get	{	return objectFullNameComparer;	}
			set	{	objectFullNameComparer = value;	}
		}

		protected override object SyncRoot
		{
			get {	return connectionSupport.DbObjectManager;	}
		}

		protected override bool CanIgnoreStep
		{
			// True for every schema type other than Instance.
			get {	return SchemaType != SchemaType.Instance;		}
		}

		#region INodeHierarchy Members

		/// <summary>
		/// Input that is not a DbObject adds nothing and returns null. An object with a non-empty
		/// alternative path gets a second node under that path, but only the node from the primary
		/// path is returned, and that node can be null.
		/// </summary>
		public override INode AddObject(object nodeObject)
		{
			Synchronize();
			try
			{
				DbObject dbObject = nodeObject as DbObject;
				if (dbObject == null)
					return null;

				string		path	= dbObject.GetPath();
				INode		node	= AddNodeByPath(dbObject, path);
				path = dbObject.GetAlternativePath();
				if (path != string.Empty)
					AddNodeByPath(dbObject, path);

				return node;
			}
			finally
			{
				RestoreSyncState();
			}
		}

		public override void StopRefresh()
		{
			base.StopRefresh ();
			// Cancelling the running command lets a refresh that is blocked inside CreateChildren
			// stop.
			if (command != null && command.IsExecuting)
				command.Cancel();
		}

		#endregion

		#region HierarchyBase members

		protected override IList GetNodes(INode node)
		{
			if (node is Node)
				return ((Node)node).Nodes;

			return base.GetNodes(node);
		}

		protected override void SetNodes(INode node, IList list)
		{
			if (node is Node)
				((Node)node).Nodes = list;
			else
				base.SetNodes(node, list);

			// A cleared child list also clears the container object's children, so the object's
			// cached children do not outlive its nodes.
			if (list == null && node != null && node.NodeObject is IContainerObject)
				(node.NodeObject as IContainerObject).ClearChildren();
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IDbConnection	connection	= connectionSupport.LockIDbConnection();
			bool			exception	= false;
			try
			{
				command.Connection		= connection;
				return ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(
					command, 
					(IContainerObject)nodeObject, 
					force, 
					SchemaType,
					asyncOperation);
			}
			catch (Exception ex)
			{
				// The unlock is told only whether the connection support judges the error fatal;
				// the exception still propagates.
				exception		= connectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				// Detached before the unlock so the shared command never keeps a connection it no
				// longer owns.
				command.Connection			= null;
				connectionSupport.UnlockIDbConnection(connection, exception);
			}
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = connectionSupport.DbObjectNodeFactory.CreateNode(nodeObject);
			ServiceManager.ImageRepository.GetImageIndex(node.IconIndex);
			return node;
		}

		/// <summary>
		/// The id is built from the object's type, its full name and its owner's type. DbDependency
		/// objects instead get "ReferencedType:FullName" directly. Any object that is not an
		/// IDbObject must be an IContainerObject, or the cast throws.
		/// </summary>
		protected override object GetObjectId(object nodeObject)
		{
			string	name		= null;
			Type	parentType	= null;
			IDbObject	dbObject	= nodeObject as IDbObject;
	    
			if (dbObject != null)
			{
				name		= dbObject.FullName;
				if (dbObject is DbDependency)
					return ((DbDependency)dbObject).ReferencedType + ":" + name;
				if (dbObject.OwnerObject != null)
					parentType = dbObject.OwnerObject.GetType();
			}
			else
				name		= ((IContainerObject)nodeObject).Name;

			return ((DbObjectManager)connectionSupport.DbObjectManager).GetObjectId(nodeObject.GetType(), name, parentType);
		}

		protected override void BeforeStartRefresh(ref INode node)
		{
			if (node is Node)
			{
				// A refresh started on an object or column-collection node is moved up to its
				// parent, so the parent's whole list is reloaded.
				if ((node.NodeObject is IDbObject || node.NodeObject is DbColumnCollection))
					node = node.ParentNode;
			}
		}

		protected override NodeObjectState GetObjectState(object nodeObject)
		{
			// Objects that are not IDbObject report state 0. The plain cast between CacheItemState
			// and NodeObjectState relies on the two enums sharing values.
			CacheItemState	ret	= 0;
			if (nodeObject is IDbObject)
				ret = ((DbObjectManager)connectionSupport.DbObjectManager).GetObjectCacheState((IDbObject)nodeObject);
			return (NodeObjectState)ret;
		}

		protected override void SetObjectState(object nodeObject, NodeObjectState state)
		{
			if (nodeObject is IDbObject)
				connectionSupport.DbObjectManager.SetObjectCacheState((IDbObject)nodeObject, (CacheItemState)state);
		}

		protected override bool IsSameObject(object newObject, object oldObject)
		{
			if (newObject is DbObjectCollection)
				return newObject.Equals(oldObject);
			else
				return DbObject.Equals(newObject, oldObject);
		}

		protected override void ChangeNodeObject(INode node, object newObject)
		{
			if (node is Node)
				((Node)node).NodeObject = newObject;
		}

		protected override void BringToConformity(object newNodeObject, object oldNodeObject)
		{
			if (newNodeObject is IDbObject)
				((IDbObject)newNodeObject).DescribeAs((IDbObject)oldNodeObject);
		}

		protected override void OnRefreshStarted(INode node)
		{
			base.OnRefreshStarted (node);
			try
			{
				connectionSupport.Open();
			}
			catch
			{
				// If opening the connection fails, the refreshing flag is reset and the refreshed
				// notification is raised before rethrowing, so the hierarchy is not left stuck
				// mid-refresh.
				isRefreshing = false;
				base.OnRefreshed();
				throw;
			}
		}
		#endregion

		private void OnDbObjectRenamed(object sender, DbObjectRenamedEventArgs e)
		{
			if (!nodeSites.Contains(e.OldId))
				return;

			object	site	= nodeSites[e.OldId];
			nodeSites.Remove(e.OldId);
			nodeSites[e.NewId] = site;

			INode	node	= site as INode;
			// A site holding exactly one node is unwrapped. For any other site, only a site that
			// is itself an INode gets moved.
			if (site is NodeSite && ((NodeSite)site).NodeCount == 1)
				node = ((NodeSite)site)[0];

			if (node != null)
			{
				INode	parentNode	= node.ParentNode;
				IList	siblings	= GetNodes(parentNode);
				// The node is taken out first so that FindInsertIndex does not match it against
				// itself.
				if (siblings != null)
					siblings.Remove(node);

				INode	sameNode;
				int		index	= FindInsertIndex(siblings, e.DbObject, out sameNode);
				INode	insertAfter	= index > -1 ? (INode)siblings[index] : null;
				// The index is the last node that sorts before the object, so the node goes one
				// after it; -1 puts it first.
				index++;

				// For a non-virtual collection, the object is moved inside the DbObjectCollection
				// too, so the collection order matches the node order.
				if (parentNode is DbCollectionNode && !((DbObjectCollection)parentNode.NodeObject).Virtual)
				{
					DbObjectCollection collection	= (DbObjectCollection)parentNode.NodeObject;
					int				oldIndex	= collection.IndexOf(e.DbObject);
					if (oldIndex > -1)
						collection.Move(oldIndex, index);
				}

				if (siblings != null)
					siblings.Insert(index, node);

				OnNodeMoved(parentNode, insertAfter, node);
			}
		}

		protected override INode ExpandPath(IList nodes, string path, bool expand, bool canIgnoreStep, bool exactPath )
		{
			Synchronize();
			try
			{
				if (nodes == null)
				{
					INode node = connectionSupport.DataConnection;
					node.ParentHierarchy.HierarchyWindow.ExpandNode(node);
					nodes = GetNodes(null);
				}

				return base.ExpandPath (nodes, path, expand, canIgnoreStep, exactPath );
			}
			finally
			{
				RestoreSyncState();
			}
		}
		
		protected virtual void InsertDbObject(INode parentNode, int index, DbObject dbObject)
		{
			// Virtual collections hold only nodes; only real collections also receive the object.
			if (parentNode is DbCollectionNode && !((DbObjectCollection)parentNode.NodeObject).Virtual)
				((DbObjectCollection)parentNode.NodeObject).Insert(index, dbObject);
		}

		private INode AddNodeByPath(DbObject dbObject, string path)
		{
			int separatorIndex;

			if (path != null && path != "")
			{
				separatorIndex	= path.LastIndexOf((char)1);
				if (separatorIndex > -1)
					path	= path.Substring(0, separatorIndex);
				else
					path = "";
			}

			INode parentNode	= base.ExpandPath(path, true, true);
			if (parentNode == null && path != "")
				return null;

			IList	children	= GetNodes(parentNode);
			INode	node;
			int		index		= FindInsertIndex(children, dbObject, out node);
			if (node != null)
			{
				((Node)node).NodeObject	= dbObject;
				UpdateNodeStatus(node);
				return node;
			}

			INode	insertAfter	= index > -1 ? (INode)children[index] : null;
			INode	newNode		= base.InternalCreateNode(parentNode, dbObject);
			InsertDbObject(parentNode, index + 1, dbObject);
			// A parent that has no child list yet gets a new list holding just the new node.
			if (children == null)
			{
				children	= new ArrayList();
				children.Add(newNode);
				SetNodes(parentNode, children);
			}
			else
				children.Insert(index + 1, newNode);

			OnNodeAdded(false, parentNode, insertAfter, newNode);
			return newNode;
		}

		/// <summary>
		/// Returns the index of the last leading node that sorts before or equal to the object, or
		/// -1 when the list is null or nothing sorts before it. The scan stops at the first
		/// DbCollectionNode, so objects stay ahead of collection nodes. For example, with nodes [A,
		/// C] and object B, A&lt;B gives index 0 and C&gt;B stops the scan, so the caller inserts
		/// at 1.
		/// </summary>
		private int FindInsertIndex(IList nodes, IDbObject dbObject, out INode sameNode)
		{
			int		index	= -1;
			sameNode		= null;
			if (nodes != null)
			{
				for (; index < nodes.Count - 1; index++)
				{
					INode	node	= nodes[index + 1] as INode;

					if (node is DbCollectionNode)
						break;

					int				result	= 0;
					Type			type;
					IComparer		comparer	= objectFullNameComparer;
					// The configured comparer is used only if it can compare this object's type.
					// Otherwise the order is by Owner and then Name using string.Compare.
					if (comparer is IObjectComparer)
					{
						type						= dbObject.GetType();
						if (!((IObjectComparer)comparer).CanCompare(type))
							comparer				= null;
					}

					if (comparer != null)
						result	= objectFullNameComparer.Compare(node.NodeObject, dbObject);
					else
					{
						result	= string.Compare(((IDbObject)node.NodeObject).Owner, dbObject.Owner);
						if (result == 0)
							result = string.Compare(((IDbObject)node.NodeObject).Name, dbObject.Name);
					}

					if (result == 0)
						sameNode	= node;

					if (result > 0)
						break;
				}
			}

			return index;
		}
		
	}
}
