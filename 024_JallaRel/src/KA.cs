/*
 * Builds and maintains a lazily loaded tree of database objects for one connection, and supplies a
 * toolbox item that wires designer components to connections. DbObjectHierarchy plugs into
 * HierarchyBase: child lists come from the DbObjectManager through one shared command, which is
 * attached to a locked connection only while CreateChildren runs. Added or renamed objects are
 * placed in sorted order found by FindInsertIndex. Node list changes in AddObject and ExpandPath
 * run between Synchronize and RestoreSyncState. ConnectionToolboxItem adds a component's provider
 * assembly references to the form designer, then points the component at a matching connection
 * already in the designer container or adds its own.
 */
using JallaRel.DbTools;
using JallaRel.XUtils;

internal class DbObjectHierarchy : JallaRel.DbTools.Utils.HierarchyBase
{
	#region Fields

	protected JallaRel.DbTools.DataConnectionSupport ConnectionSupport;
	protected JallaRel.DbTools.IDbCommandWrapper Command;

	protected JallaRel.DbTools.SchemaType SchemaKind;

	private System.Collections.IComparer nodeComparer;

	#endregion

	#region Constructors & Destructors

	/// <summary>
	/// The argument must be a DataConnectionSupport, since it is cast to that class. The command
	/// starts with empty text and no connection, and every CreateChildren call reuses it.
	/// </summary>
	public DbObjectHierarchy(IDataConnectionSupport connectionSupport)
		: base(JallaRel.DbTools.ServiceManager.ImageRepository.Images, true)
	{
		ConnectionSupport = (JallaRel.DbTools.DataConnectionSupport)connectionSupport;
		Command = connectionSupport.CreateCommand(string.Empty);
		Command.Connection = null;
		((JallaRel.DbTools.DbObjects.DbObjectManager)ConnectionSupport.DbObjectManager).DbObjectRenamed += new JallaRel.DbTools.DbObjects.DbObjectRenamedEventHandler(this.OnDbObjectRenamed);
	}

	#endregion

	#region Properties

	/// <summary>
	/// The value follows the connection support, and assigning it throws NotSupportedException.
	/// </summary>
	public virtual JallaRel.DbTools.SchemaType SchemaType
	{
		get
		{
			return ConnectionSupport.SchemaType;
		}
		set
		{
			// readonly
			throw new System.NotSupportedException();
		}
	}

	public JallaRel.DbTools.DataConnectionSupport GetConnectionSupport()
	{
		return ConnectionSupport;
	}

	public System.Collections.IComparer GetNodeComparer()
	{
		return nodeComparer;
	}

	public void SetNodeComparer(System.Collections.IComparer comparer)
	{
		nodeComparer = comparer;
	}

	#endregion

	#region Overrides

	/// <summary>
	/// The base class is given the object manager as its SyncRoot, so this hierarchy and the
	/// manager share that object.
	/// </summary>
	protected override object SyncRoot
	{
		get
		{
			return ConnectionSupport.DbObjectManager;
		}
	}

	/// <summary>
	/// Path steps may be skipped for every schema type except Top.
	/// </summary>
	protected override bool CanIgnoreStep
	{
		get
		{
			return SchemaType != SchemaType.Top;
		}
	}

	/// <summary>
	/// An object with a non-empty alternative path is placed at both paths, but only the node from
	/// its main path is returned. Anything that is not a DbObject returns null.
	/// </summary>
	public override JallaRel.DbTools.INode AddObject(object nodeObject)
	{
		Synchronize();
		try
		{
			JallaRel.DbTools.DbObjects.DbObject objToAdd = nodeObject as JallaRel.DbTools.DbObjects.DbObject;
			if (objToAdd == null) return null;
			string newPath = objToAdd.GetPath();
			JallaRel.DbTools.INode addObjectResult = this.AddObjectAtPath(objToAdd, newPath);
			newPath = objToAdd.GetAlternativePath();
			if (newPath != string.Empty)
				this.AddObjectAtPath(objToAdd, newPath);
			return addObjectResult;
		}
		finally
		{
			RestoreSyncState();
		}
	}

	public override void StopRefresh()
	{
		base.StopRefresh();
		// Besides stopping the base refresh, this cancels a query still running on the shared
		// command.
		if (Command != null && Command.IsExecuting) Command.Cancel();
	}

	protected override System.Collections.IList GetNodes(JallaRel.DbTools.INode node)
	{
		if (node is JallaRel.DbTools.Node) return (node as JallaRel.DbTools.Node).Nodes;
		return base.GetNodes(node);
	}

	protected override void SetNodes(JallaRel.DbTools.INode node, System.Collections.IList list)
	{
		if (node is JallaRel.DbTools.Node) (node as JallaRel.DbTools.Node).Nodes = list;
		else base.SetNodes(node, list);

		// Dropping a container's node list also clears the children held by its container object.
		if (list == null && node != null && node.NodeObject is JallaRel.DbTools.IContainerObject)
			(node.NodeObject as JallaRel.DbTools.IContainerObject).ClearChildren();
	}

	protected override System.Collections.IList CreateChildren(object nodeObject, bool force, JallaRel.DbTools.IAsyncOperation asyncOperation)
	{
		// The connection stays locked for the whole load. If the exception counts as fatal, that
		// flag is passed to UnlockIDbConnection, and the exception itself is rethrown unchanged.
		System.Data.IDbConnection conn = ConnectionSupport.LockIDbConnection();

		bool fatalError = false;
		try
		{
			Command.Connection = conn;

			return ((JallaRel.DbTools.DbObjects.DbObjectManager)ConnectionSupport.DbObjectManager).CreateChildren(Command, nodeObject as JallaRel.DbTools.IContainerObject, force,
				SchemaType, asyncOperation);
		}
		catch (System.Exception ex)
		{
			fatalError = ConnectionSupport.IsFatalError(ex);
			throw;
		}
		finally
		{
			// Detaching the connection before the unlock keeps the shared command from holding a
			// connection it no longer owns.
			Command.Connection = null;
			ConnectionSupport.UnlockIDbConnection(conn, fatalError);
		}
	}

	protected override JallaRel.DbTools.INode CreateNode(JallaRel.DbTools.INode parentNode, object nodeObject)
	{
		return ConnectionSupport.DbObjectNodeFactory.CreateNode(nodeObject);
	}

	/// <summary>
	/// Dependencies get an id made from their referenced type and full name joined by a colon.
	/// Other database objects, and containers keyed by Name, get their id from the manager using
	/// the object's type, name and owner type. Objects that are not IDbObject are treated as
	/// containers.
	/// </summary>
	protected override object GetObjectId(object nodeObject)
	{
		string name = null;
		System.Type ownerType = null;
		JallaRel.DbTools.IDbObject dbObject = nodeObject as JallaRel.DbTools.IDbObject;
		if (dbObject != null)
		{
			name = dbObject.FullName;
			if (dbObject is JallaRel.DbTools.DbObjects.DbDependency)
				return (dbObject as JallaRel.DbTools.DbObjects.DbDependency).ReferencedType +
					":" + name;
			else if (dbObject.OwnerObject != null)
				ownerType = dbObject.OwnerObject.GetType();
		}
		else
		{
			// container
			name = (nodeObject as JallaRel.DbTools.IContainerObject).Name;
		}

		return ((JallaRel.DbTools.DbObjects.DbObjectManager)ConnectionSupport.DbObjectManager).GetObjectId(nodeObject.GetType(), name, ownerType);
	}

	/// <summary>
	/// A refresh requested on a single object or a column collection is moved to its parent node,
	/// so the surrounding list is reloaded instead.
	/// </summary>
	protected override void BeforeStartRefresh(ref JallaRel.DbTools.INode node)
	{
		if (node is JallaRel.DbTools.Node)
		{
			if (node.NodeObject is JallaRel.DbTools.IDbObject || node.NodeObject is JallaRel.DbTools.DbObjects.DbColumnCollection)
				node = node.ParentNode;
		}
	}

	/// <summary>
	/// The manager's cache state becomes a NodeObjectState by a plain numeric cast, so the two
	/// enums must keep matching values. Objects other than IDbObject report 0.
	/// </summary>
	protected override JallaRel.DbTools.Utils.NodeObjectState GetObjectState(object nodeObject)
	{
		JallaRel.DbTools.CacheItemState state = 0;
		if (nodeObject is JallaRel.DbTools.IDbObject)
			state = ((JallaRel.DbTools.DbObjects.DbObjectManager)ConnectionSupport.DbObjectManager).GetObjectCacheState(nodeObject as JallaRel.DbTools.IDbObject);
		return (JallaRel.DbTools.Utils.NodeObjectState)state;
	}

	protected override void SetObjectState(object nodeObject, JallaRel.DbTools.Utils.NodeObjectState state)
	{
		if (nodeObject is JallaRel.DbTools.IDbObject)
			ConnectionSupport.DbObjectManager.SetObjectCacheState(nodeObject as JallaRel.DbTools.IDbObject, state);
	}

	/// <summary>
	/// Collections compare with their own Equals; everything else goes through DbObject.Equals.
	/// </summary>
	protected override bool IsSameObject(object newObject, object oldObject)
	{
		if (newObject is JallaRel.DbTools.DbObjects.DbObjectCollection) return newObject.Equals(oldObject);
		else return JallaRel.DbTools.DbObjects.DbObject.Equals(newObject, oldObject);
	}

	protected override void ChangeNodeObject(JallaRel.DbTools.INode node, object newObject)
	{
		if (node is JallaRel.DbTools.Node) (node as JallaRel.DbTools.Node).NodeObject = newObject;
	}

	protected override void BringToConformity(object newNodeObject, object oldNodeObject)
	{
		if (newNodeObject is JallaRel.DbTools.IDbObject)
			(newNodeObject as JallaRel.DbTools.IDbObject).DescribeAs(oldNodeObject as JallaRel.DbTools.IDbObject);
	}

	/// <summary>
	/// If opening the connection fails, the refreshing flag is cleared and the refreshed
	/// notification is raised before rethrowing, so the base is not left marked as refreshing.
	/// </summary>
	protected override void OnRefreshStarted(JallaRel.DbTools.INode node)
	{
		base.OnRefreshStarted(node);

		try
		{
			ConnectionSupport.Open();
		}
		catch
		{
			isRefreshing = false;
			base.OnRefreshed();
			throw;
		}
	}

	#endregion

	#region Event handling

	/// <summary>
	/// Every renamed object's node site entry is re-keyed from the old id to the new id, but only
	/// objects without an owner are also repositioned among their siblings.
	/// </summary>
	private void OnDbObjectRenamed(object sender, JallaRel.DbTools.DbObjects.DbObjectRenamedEventArgs e)
	{
		if (!nodeSites.Contains(e.OldId)) return;
		object nsObject = nodeSites[e.OldId];

		nodeSites.Remove(e.OldId);
		nodeSites[e.NewId] = nsObject;

		if (e.DbObject.OwnerObject != null) return;

		JallaRel.DbTools.INode nsAnchor = nsObject as JallaRel.DbTools.INode;
		// A site holding exactly one node is unwrapped to that node; otherwise the entry itself is
		// used only if it is a node.
		if (nsObject is JallaRel.DbTools.Utils.NodeSite && (nsObject as JallaRel.DbTools.Utils.NodeSite).NodeCount == 1)
			nsAnchor = (nsObject as JallaRel.DbTools.Utils.NodeSite)[0];

		if (nsAnchor != null)
		{
			JallaRel.DbTools.INode parentNode = nsAnchor.ParentNode;

			System.Collections.IList nodeCollection = GetNodes(parentNode);
			if (nodeCollection != null) nodeCollection.Remove(nsAnchor);

			JallaRel.DbTools.INode prevNode;
			// The node is removed first so it is not compared with itself. The returned index
			// points at the last sibling sorting before the object, so it serves as the previous
			// node and is incremented to get the insert position.
			int insertIndex = this.FindInsertIndex(nodeCollection, e.DbObject, out prevNode);
			JallaRel.DbTools.INode oldPrevNode = (insertIndex > -1) ? (nodeCollection[insertIndex] as JallaRel.DbTools.INode) : null;

			insertIndex++;

			// For a non-virtual collection, the data object is moved to the same position, keeping
			// the collection in step with the nodes.
			if (parentNode is JallaRel.DbTools.DbObjects.DbCollectionNode &&
				!(parentNode.NodeObject as JallaRel.DbTools.DbObjects.DbObjectCollection).Virtual)
			{
				JallaRel.DbTools.DbObjects.DbObjectCollection dbObjectCollection =
					parentNode.NodeObject as JallaRel.DbTools.DbObjects.DbObjectCollection;

				int objectIndex = dbObjectCollection.IndexOf(e.DbObject);
				if (objectIndex > -1) dbObjectCollection.Move(objectIndex, insertIndex);
			}

			if (nodeCollection != null) 
				nodeCollection.Insert(insertIndex, nsAnchor);

			OnNodeMoved(parentNode, oldPrevNode, nsAnchor);
		}
	}

	#endregion

	#region Utils

	protected override JallaRel.DbTools.INode ExpandPath(System.Collections.IList nodes, string path,
		bool expand, bool canIgnoreStep, bool exactPath)
	{
		Synchronize();
		try
		{
			// With no node list given, the connection node is expanded through the hierarchy
			// window first, so the root list exists before the base walks it.
			if (nodes == null)
			{
				JallaRel.DbTools.INode node = ConnectionSupport.DataConnection;

				// expanding not using this.ExpandPath to avoid recursion

				node.ParentHierarchy.HierarchyWindow.ExpandNode(node);

				nodes = GetNodes(null);
			}

			return base.ExpandPath(nodes, path, expand, canIgnoreStep, exactPath);
		}
		finally
		{
			RestoreSyncState();
		}
	}

	protected virtual void InsertDbObject(JallaRel.DbTools.INode parentNode, int index, JallaRel.DbTools.DbObjects.DbObject dbObject)
	{
		if (parentNode is JallaRel.DbTools.DbObjects.DbCollectionNode &&
			!(parentNode.NodeObject as JallaRel.DbTools.DbObjects.DbObjectCollection).Virtual)
			(parentNode.NodeObject as JallaRel.DbTools.DbObjects.DbObjectCollection).Insert(index, dbObject);
	}

	private JallaRel.DbTools.INode AddObjectAtPath(JallaRel.DbTools.DbObjects.DbObject dbObject, string path)
	{
		// Paths are segments joined by '\x01', and the last segment is dropped to get the
		// container path. For example, "A\x01B\x01C" becomes "A\x01B", and a single-segment path
		// becomes "", meaning the root.
		if (path != null && path != "")
		{
			int commaPos = path.LastIndexOf('\x01');
			if (commaPos > -1) path = path.Substring(0, commaPos);
			else path = "";
		}

		JallaRel.DbTools.INode containerNode = ExpandPath(path, true, true);

		// A container that cannot be expanded yields null, except at the root, where an empty path
		// allows a null container.
		if (containerNode == null && path != "") return null;

		System.Collections.IList nodeCollection = GetNodes(containerNode);

		JallaRel.DbTools.INode existentNode;
		int insertIndex = this.FindInsertIndex(nodeCollection, dbObject, out existentNode);
		// An object that compares equal to an existing node replaces that node's object and
		// updates its status, instead of adding a second node.
		if (existentNode != null)
		{
			(existentNode as JallaRel.DbTools.Node).NodeObject = dbObject;
			UpdateNodeStatus(existentNode);
			return existentNode;
		}

		JallaRel.DbTools.INode prevNode = (insertIndex > -1) ? (nodeCollection[insertIndex] as JallaRel.DbTools.INode) : null;

		JallaRel.DbTools.INode node = base.InternalCreateNode(containerNode, dbObject);
		insertIndex++;

		// The data object goes into a non-virtual collection at the same index as its node, before
		// the node list changes.
		InsertDbObject(containerNode, insertIndex, dbObject);

		// A container with no node list yet gets a new list holding just this node.
		if (nodeCollection == null)
		{
			nodeCollection = new System.Collections.ArrayList();
			nodeCollection.Add(node);

			SetNodes(containerNode, nodeCollection);
		}
		else
		{
			nodeCollection.Insert(insertIndex, node);
		}

		OnNodeAdded(false, containerNode, prevNode, node);
		return node;
	}

	/// <summary>
	/// Scans siblings in order and returns the index of the last one comparing below or equal to
	/// dbObject, or -1 when none does or the list is null. Trace with names A, C, D and object B: A
	/// compares below, so the loop moves to index 0; C compares above and breaks, giving 0, so B
	/// goes in at 1. The scan stops at the first collection node, so objects are placed before
	/// collection nodes. An equal node is reported through existentNode but does not end the scan.
	/// </summary>
	private int FindInsertIndex(System.Collections.IList nodes,
		JallaRel.DbTools.IDbObject dbObject, out JallaRel.DbTools.INode existentNode)
	{
		// cycle from nextNode while don't find an appropriated object

		int insertIndex = -1;
		existentNode = null;
		if (nodes != null)
		{
			for (insertIndex = -1; insertIndex < nodes.Count - 1; ++insertIndex)
			{
				JallaRel.DbTools.INode curNode = nodes[insertIndex + 1] as JallaRel.DbTools.INode;
				if (curNode is JallaRel.DbTools.DbObjects.DbCollectionNode) break;

				int comparison = 0;
				System.Collections.IComparer comparer = nodeComparer;
				// A comparer that declares it cannot compare this object's type is set aside.
				// Ordering then falls back to culture-sensitive comparison of Owner, then Name.
				if (comparer is JallaRel.DbTools.IObjectComparer && !(comparer as JallaRel.DbTools.IObjectComparer).CanCompare(dbObject.GetType()))
					comparer = null;

				if (comparer != null)
				{
					comparison = nodeComparer.Compare(curNode.NodeObject, dbObject);
				}
				else
				{
					comparison = string.Compare((curNode.NodeObject as JallaRel.DbTools.IDbObject).Owner, dbObject.Owner);
					if (comparison == 0) comparison = string.Compare((curNode.NodeObject as JallaRel.DbTools.IDbObject).Name, dbObject.Name);
				}

				if (comparison == 0) existentNode = curNode;
				if (comparison > 0) break;
			}
		}
		return insertIndex;
	}

	#endregion
}

internal class ConnectionToolboxItem : System.Drawing.Design.ToolboxItem
{
	#region Fields

	/// <summary>
	/// Must be set before AddProviderReferences, which takes the assembly from this object's type.
	/// </summary>
	protected object Target;

	protected JallaRel.DbTools.IDataConnectionSupport ConnectionSupport;

	#endregion

	#region Constructors & Destructors

	public ConnectionToolboxItem(JallaRel.DbTools.IDataConnectionSupport connectionSupport)
	{
		this.ConnectionSupport = connectionSupport;
	}

	#endregion

	#region Utils

	/// <summary>
	/// Returns false only when adding the target's own assembly fails. For an assembly whose full
	/// name starts with one of the listed prefixes, the referenced assembly named with that prefix
	/// plus "Data," (compared case-insensitively) is found among the loaded assemblies and added
	/// too, with its result ignored. For example, an assembly named "JallaRel.X" leads to the one
	/// starting "JallaRel.Data,". Only the first matching prefix is handled.
	/// </summary>
	protected bool AddProviderReferences()
	{
		System.Reflection.Assembly assembly = Target.GetType().Assembly;

		bool result = JallaRel.DbTools.ServiceManager.FormDesigner.AddReference(assembly);
		if (!result) return false;

		string[] namespaces = new string[] { "Devart.", "JallaRel." };
		for (int i = 0; i < namespaces.Length; i++)
		{
			if (assembly.FullName.StartsWith(namespaces[i]))
			{
				string baseDataAssembly = null;
				System.Reflection.AssemblyName[] refAssemblies = assembly.GetReferencedAssemblies();
				foreach (System.Reflection.AssemblyName refAssembly in refAssemblies)
				{
					if (refAssembly.FullName.ToLower().StartsWith((namespaces[i] + "Data,").ToLower()))
					{
						baseDataAssembly = refAssembly.FullName;
						break;
					}
				}

				if (JallaRel.DbTools.Utils.MiscUtils.IsEmpty(baseDataAssembly)) break;

				assembly = null;
				System.Reflection.Assembly[] allAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();
				foreach (System.Reflection.Assembly curAssembly in allAssemblies)
				{
					if (string.Compare(curAssembly.FullName, baseDataAssembly) == 0)
					{
						assembly = curAssembly;
						break;
					}
				}

				if (assembly == null) break;

				JallaRel.DbTools.ServiceManager.FormDesigner.AddReference(assembly);
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// The connection is read from IDbCommand directly, or from a public Connection property found
	/// by reflection.
	/// </summary>
	protected void AssignConnection(System.ComponentModel.Design.IDesignerHost host, object component)
	{
		if (component != null)
		{
			System.Data.IDbConnection conn = null;

			System.Reflection.PropertyInfo connProp = null;
			if (component is System.Data.IDbCommand) conn = (component as System.Data.IDbCommand).Connection;
			else
			{
				connProp = component.GetType().GetProperty("Connection");
				if (connProp != null) conn = connProp.GetValue(component, null) as System.Data.IDbConnection;
			}

			if (conn != null)
			{
				System.Data.IDbConnection curConn = null;

				System.Type connType = conn.GetType();

				AdoNetProviderBase supp = this.ConnectionSupport.Factory.CreateObject("DirectSupport") as AdoNetProviderBase;
				// When the connection type name begins with the direct-support provider's prefix,
				// candidates are matched by login equivalence; otherwise they need an identical
				// connection string.
				bool connMode = connType.FullName.IndexOf(supp.GetTypePrefix()) == 0;

				// Only components of exactly the same connection type are considered, and the
				// first match wins.
				foreach (System.ComponentModel.IComponent comp in host.Container.Components)
					if (comp.GetType() == connType)
					{
						curConn = comp as System.Data.IDbConnection;

						if (connMode)
						{
							if (this.ConnectionSupport.LoginEquivalentTo(curConn.ConnectionString)) break;
						}
						else if (curConn.ConnectionString == conn.ConnectionString) break;
						// Reached only when the candidate did not match, so curConn is null after
						// a scan that finds nothing.
						curConn = null;
					}

				// Without a match, the component's own connection is added to the designer
				// container. With one, the component is switched to the existing connection so
				// both share it.
				if (curConn == null)
				{
					host.Container.Add((System.ComponentModel.IComponent)conn);
				}
				else
				{
					if (component is System.Data.IDbCommand) (component as System.Data.IDbCommand).Connection = curConn;
					else connProp.SetValue(component, curConn, null);
				}
			}
		}
	}

	#endregion
}
