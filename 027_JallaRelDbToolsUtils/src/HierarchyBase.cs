/*
 * Builds and maintains a tree of INode objects over node objects that descendants supply through
 * CreateChildren, and keeps a registry in nodeSites that maps each object id to its node or to a
 * NodeSite grouping several nodes. Children are loaded either on the calling thread or, in
 * asynchronous mode, through a CreateChildrenOperation or RefreshOperation; both workers lock
 * SyncRoot and poll for cancellation between steps. A refresh compares the new object list with
 * the stored child nodes and queues NodeAdded, NodeDeleted and NodeChanged events in
 * startOnFinish, which OnRefreshed fires once the work is over. Code that edits the tree calls
 * Synchronize and RestoreSyncState in pairs, to wait for running operations and run synchronously
 * meanwhile. Node events go to marshalControl's thread with BeginInvoke when InvokeRequired is
 * true.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using JallaRel.DbTools.Props;
using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	///		Represents the base class for any hierarchy.
	/// </summary>
    public abstract class HierarchyBase : CommandTargetHelper, IHierarchy
	{
        #region Private Members

        /// <summary>
        /// Synthetic node with no node object that stands for the null parent. SetNodes or
        /// GetContextMenuItems create it lazily, so GetNodes(null) returns null until it exists.
        /// </summary>
        private INode rootNode;
        /// <summary>
        /// Set through HierarchyWindow; the Rename and Delete menu handlers do nothing while it is
        /// null.
        /// </summary>
        private IHierarchyWindow hierarchyWindow;
        private ImageList images;

        /// <summary>
        /// True from OnRefreshStarted until OnRefreshed or an async failure; exposed by
        /// IsRefreshing.
        /// </summary>
        protected bool isRefreshing = false;
        /// <summary>
        /// Set by OnAsyncError. The next outermost Synchronize clears it and throws
        /// OperationAbortedException, so a failed background operation is reported to the next
        /// synchronized caller.
        /// </summary>
        private bool refreshAborted = false;

        /// <summary>
        ///		Allows to refresh nodes that are not expanded.
        /// </summary>
        protected bool allowRefreshNotExpanded = false;

        /// <summary>
        /// Read from ServiceManager.Globals in the constructor. Every node event that has listeners
        /// checks InvokeRequired on it, and BeginInvoke is used when that is true.
        /// </summary>
        protected Control marshalControl;

        #region Handling async operations

        /// <summary>
        /// True sends loads and refreshes to background operations. Synchronize clears it while the
        /// nesting level is above zero, and RestoreSyncState sets it back to true when the level
        /// returns to zero.
        /// </summary>
        bool isAsynchronous;
        /// <summary>
        /// Count of Synchronize calls not yet matched by RestoreSyncState; only the call made at
        /// level zero waits for running operations.
        /// </summary>
        int syncNestingLevel = 0;

        /// <summary>
        /// Both operations are created lazily on first use and then reused for every later run, so
        /// their event handlers are attached only once.
        /// </summary>
        protected CreateChildrenOperation createChildrenOperation;
        protected RefreshOperation refreshOperation;

        /// <summary>
        /// Built once in the constructor and shared by both operations: Completed and Cancelled go
        /// to OnAsyncCompleted, Failed goes to the private OnAsyncError.
        /// </summary>
        AsyncOperationEventHandler completedHandler;
        AsyncExceptionEventHandler failedHandler;

        #endregion

        #region Internal operations and nodes for async and non-async stuff

        /// <summary>
        ///		Represents a node operations
        /// </summary>
        enum NodeOperation
        {
            /// <summary>
            /// Delete takes nodes out of their parent's stored list and the registry; Change hands
            /// nodes a new node object. sendNodeInfo applies both.
            /// </summary>
            Delete,
            Change
        }

        #endregion

        /// <summary>
        ///     Holds nodes ready to be inserted.
        /// </summary>
        private Stack readyStack = new Stack();

        /// <summary>
        ///     Holds operations that are to be performed when the refresh operation has been completed.
        /// </summary>
        private ArrayList startOnFinish;

        // Holds node sites by node object ids.
        protected Hashtable nodeSites = new Hashtable();

        #endregion

        #region Context menu options

        /// <summary>
        /// The four menu items are shared by every node; GetContextMenuItems overwrites their Tag
        /// with the node the menu is built for before returning them.
        /// </summary>
        protected ContextMenuItem miRefresh;

        /// <summary>
        /// Allows Refresh context menu option.
        /// </summary>
        protected bool allowRefreshMenu = true;

        private ContextMenuItem miProperties;

        private ContextMenuItem miDelete;

        /// <summary>
        /// Allows Delete context menu option.
        /// </summary>
        protected bool allowDeleteMenu = true;

        private ContextMenuItem miRename;

        /// <summary>
        /// Allows Rename context menu option.
        /// </summary>
        protected bool allowRenameMenu = true;

        /// <summary>
        /// Allows Properties context menu option.
        /// </summary>
        protected bool allowPropertiesMenu = true;

        #endregion

	    #region Constructors

        /// <summary>
        /// Builds the shared completion handlers and menu items. marshalControl comes from
        /// ServiceManager.Globals, so that global must be in place before a hierarchy is
        /// constructed.
        /// </summary>
        public HierarchyBase(ImageList images, bool isAsynchronous)
        {
            this.images = images;

            this.isAsynchronous = isAsynchronous;

            marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            completedHandler = new AsyncOperationEventHandler(OnAsyncCompleted);
            failedHandler = new AsyncExceptionEventHandler(OnAsyncError);

            miRefresh = new ContextMenuItem(
                StringsRes.RefreshCaption, 
                207, 
                true, 
                new EventHandler(refreshItemClick));
            miProperties = new ContextMenuItem(
                StringsRes.PropertiesCaption, 
                210, 
                false, 
                new EventHandler(propertiesItemClick));
            miDelete = new ContextMenuItem(
                StringsRes.DeleteCaption, 
                209, 
                false, 
                new EventHandler(deleteItemClick));
            miRename = new ContextMenuItem(
                StringsRes.RenameCaption, 
                new EventHandler(editItemClick));
        }

        #endregion

        #region IHierarchy Implementation

        /// <summary>
		///		Same as the StartRefresh method with the force parameter set to true.
		/// </summary>
        /// <param name="node">
        ///		A node to start refreshing from.
        /// </param>
        public virtual void StartRefresh(INode node)
        {
            // Lets a descendant replace the start node before the forced refresh runs.
            BeforeStartRefresh(ref node);

            StartRefresh(node, true);
        }

        /// <summary>
        ///     Stops both AsyncCreateChildren and AsyncRefresh operations, if present.
        /// </summary>
        public virtual void StopRefresh()
        {
            // Only requests cancellation. The workers see it at their next
            // isAsyncOperationCanceled check and return early, and the Cancelled event then runs
            // OnAsyncCompleted.
            if (refreshOperation != null)
                refreshOperation.Cancel();
            if (createChildrenOperation != null)
                createChildrenOperation.Cancel();
        }

        /// <summary>
        ///     NOTE: to avoid use of this method be sure to use GetChildCount and GetChild instead.
        /// </summary>
        /// <param name="parentNode">
        ///     A parent node to get children from or null if wants get all the 
        ///     first level child nodes.To avoid use of this method be sure  
        ///     to use GetChildCount and GetChild instead.
        /// </param>
        /// <returns>
        ///     An IEnumerable collection of INode's.
        /// </returns>
        public IList GetChildren(INode parentNode)
        {
            IList result = null;
            // A node that is always a leaf gets null. Otherwise stored children are returned, and
            // only when none are stored are they loaded non-recursively; in asynchronous mode that
            // load only starts a background operation and returns null, so callers see null until
            // it completes.
            if (parentNode == null || !parentNode.IsAlwaysLeaf)
            {
                result = GetNodes(parentNode);
                if (result == null)
                {
                    result = createChildNodes(parentNode, false);
                }
            }
            return result;
        }


        /// <summary>
        /// Returns null for an index out of range, for a leaf, and while the children are still
        /// loading in the background.
        /// </summary>
        public INode GetChild(INode parentNode, int childIndex)
        {
            IList children = GetChildren(parentNode);
            if (children != null && childIndex >= 0 && childIndex < children.Count)
                return (INode)children[childIndex];
            else
                return null;
        }


        /// <summary>
        /// -1 means the children are not known: the node is always a leaf, or its children are
        /// still loading asynchronously. 0 means a loaded but empty list.
        /// </summary>
        public int GetChildCount(INode parentNode)
        {
            IList children = GetChildren(parentNode);
            if (children == null)
                return -1;
            else
                return children.Count;
        }


        /// <summary>
        ///     Expands nodes along the specified path.
        ///     If that is not possible then it expands the path as much as possible.
        /// </summary>
        /// <param name="path">
        ///     A path to expand.
        /// </param>
        /// <param name="expand">
        ///     Determines whether the last node along the path will be expanded or not before.
        /// </param>
        /// <param name="exactPath">
        ///     Determines how the method handles the path. If true, null is returned
        ///     when the path cannot be followed to its end.
        /// </param>
        /// <returns>
        ///     Returns a node object that is located at the end of the specified path. If the path
        ///     cannot be followed to its end, returns the last node found or null if you've specified exactPath.
        /// </returns>
        public INode ExpandPath(string path, bool expand, bool exactPath)
        {
            // Starts from the top-level nodes and lets the descendant's CanIgnoreStep decide
            // whether a missing step may be skipped.
            IList nodes = GetNodes(null);
            return ExpandPath(nodes, path, expand, CanIgnoreStep, exactPath);
        }


        /// <summary>
        /// The base hierarchy has no properties: every name reads as null, and SetProperty ignores
        /// every write.
        /// </summary>
        public virtual object GetProperty(string propertyName)
        {
            return null;
        }


        public virtual void SetProperty(string propertyName, object propertyValue)
        {
        }

        #endregion

        #region Operation protection on modifying

        public void Synchronize()
        {
            // Does nothing for a hierarchy built as synchronous when no Synchronize is pending.
            // Otherwise the call made at level zero waits for both operations, and calls made
            // while the level is above zero only raise it.
            if (isAsynchronous || syncNestingLevel > 0)
            {
                if (syncNestingLevel == 0)
                {
                    if (createChildrenOperation != null &&
                        ServiceManager.AsyncOperationService.IsRunning(createChildrenOperation.Name))
                    {
                        createChildrenOperation.WaitUntilDone();
                    }

                    if (refreshOperation != null &&
                        ServiceManager.AsyncOperationService.IsRunning(refreshOperation.Name))
                    {
                        refreshOperation.WaitUntilDone();
                    }

                    // case when refreshing process is firing events
                    Application.DoEvents();

                    // From here on, loads and refreshes run on the calling thread until
                    // RestoreSyncState brings the level back to zero.
                    isAsynchronous = false;

                    if (refreshAborted)
                    {
                        refreshAborted = false;
                        // Thrown before the nesting level is raised, so this Synchronize call does
                        // not count toward the level.
                        throw new OperationAbortedException();
                    }
                }

                syncNestingLevel++;
            }
        }

        /// <summary>
        /// Pairs with each Synchronize that returned normally. The call that brings the level to
        /// zero switches the hierarchy back to asynchronous mode, and calls made at level zero
        /// change nothing.
        /// </summary>
        public void RestoreSyncState()
        {
            if (syncNestingLevel > 0)
            {
                syncNestingLevel--;

                if (syncNestingLevel == 0)
                    isAsynchronous = true;
            }
        }

        #endregion

        #region Folowing IHierarchy operations must be overriden in descendants

        /// <summary>
        /// Returns the child node objects of the given object (null asks for the top level), or
        /// null or an empty list when there are none. The list must be writable: on a first load
        /// its items are replaced in place by the nodes built for them. The operation argument is
        /// non-null only in asynchronous mode.
        /// </summary>
        protected abstract IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation);

        /// <summary>
        ///		Expands nodes along the specified path starting from the specified nodes.
        /// </summary>
        /// <param name="nodes">
        ///		Nodes to start searching the path from.
        /// </param>
        /// <param name="path">
        ///		A path to expand.
        /// </param>
        /// <param name="expand">
        ///		Determines whether the last node along the path will be expanded.
        /// </param>
        /// <param name="canIgnoreStep">
        ///		Determines whether a path step that is not found may be skipped.
        /// </param>
        /// <param name="exactPath">
        ///		Determines whether null is returned when the path cannot be followed to its end.
        /// </param>
        protected virtual INode ExpandPath(
            IList nodes, 
            string path, 
            bool expand, 
            bool canIgnoreStep, 
            bool exactPath)
        {
            // An empty path returns null at once, without synchronizing.
            if (path == null || path == "")
                return null;

            Synchronize();
            INode result = null;

            try
            {
                if (nodes != null)
                {
                    // Steps are separated by the U+0001 character and compared with node Text
                    // exactly, one tree level per step.
                    string[] reqestPath = path.Split('\u0001');
                    int stepCount = 0;
                    int step;
                    bool foundCurrentStep;
                    bool ignoreStep = false;
                    INode currNode;

                    #region Path handling

                    // step
                    do
                    {
                        foundCurrentStep = false;

                        if (nodes == null)
                            break;

                        for (step = 0; step < nodes.Count; step++)
                        {
                            currNode = nodes[step] as INode;
                            // if the current step is the one
                            if (currNode.Text == reqestPath[stepCount])
                            {
                                result = currNode;
                                // On the last step the matching node is returned at once and is
                                // expanded only when asked; the finally block still restores the
                                // sync state.
                                if (stepCount + 1 == reqestPath.Length)
                                {
                                    // if node was not expanded, then expand it
                                    if (expand && !currNode.IsExpanded)
                                    {
                                        currNode.IsExpanded = true;
                                        UpdateNodeStatus(currNode);
                                    }
                                    return currNode;
                                }
                                else
                                {
                                    foundCurrentStep = true;

                                    // expand the node to have the next ready to revive
                                    currNode.IsExpanded = true;

                                    // Intermediate nodes are always expanded and reported through
                                    // UpdateNodeStatus before their children are read for the next
                                    // step.
                                    UpdateNodeStatus(currNode);

                                    nodes = GetNodes(currNode);

                                    // go to the next level of the path
                                    stepCount++;
                                    break;
                                }
                            }
                        }

                        // if have not found the node
                        if (!foundCurrentStep)
                        {
                            // ignore the step if this is allowed
                            if (!ignoreStep && canIgnoreStep)
                            {
                                // One missing step may be skipped, but not two in a row, because
                                // ignoreStep stays set until a later step matches. Example: with
                                // path A, X, B and no X under A, A is matched, X is skipped, and B
                                // is then searched among A's children.
                                ignoreStep = true;
                                foundCurrentStep = true;
                                // take the current node and expand it
                                if (result != null)
                                {
                                    if (!result.IsExpanded)
                                    {
                                        result.IsExpanded = true;
                                        UpdateNodeStatus(result);
                                    }
                                    nodes = GetNodes(result);
                                }
                                stepCount++;
                            }
                        }
                        else 
                            ignoreStep = false;

                    } while (foundCurrentStep && stepCount < reqestPath.Length);

                    #endregion
                }
            }
            finally
            {
                RestoreSyncState();
            }

            // If exactPath, return null
            if (exactPath)
                return null;

            // Reached only when the path was not followed to its end. result is then the deepest
            // node matched, or null if the first step failed, unless exactPath returned null
            // above.
            return result;
        }

        /// <summary>
        /// Hook for the one-argument StartRefresh; it does nothing by default.
        /// </summary>
        protected virtual void BeforeStartRefresh(ref INode node)
        {
        }

        #endregion

        #region Hierarchy work methods

		/// <summary>
		///		This method is designed to be overriden by the descendants capable
		///		to provide on-the-fly node object update.
		/// </summary>
		public virtual INode AddObject(object nodeObject)
		{
			return null;
		}

		/// <summary>
		///		Updates the nodes that represent the specified node object.
		/// </summary>
		public void ModifyObject(object nodeObject)
		{
            // Runs synchronously. Each node registered for the object's id receives the new
            // object. Leaf nodes mark the object Current, and other nodes refresh their children
            // without force, which runs at once because Synchronize turned asynchronous mode off.
            // NodeChanged is raised immediately, not queued, and an object with no registered node
            // is ignored.
            Synchronize();

            try
            {
                object nodeId = GetObjectId(nodeObject);
                // The entry is either a single INode or a NodeSite that lists every node
                // referencing the object.
                object site = nodeSites[nodeId];

                if (site is INode)
                {
                    INode node = site as INode;
                    ChangeNodeObject(node, nodeObject);
                    if (node.IsAlwaysLeaf)
                    {
                        SetObjectState(nodeObject, NodeObjectState.Current);
                    }
                    else
                    {
                        StartRefresh(node, false);
                    }
                    sendNodeChanged(false, node);
                }
                else if (site is NodeSite)
                {
                    NodeSite nodeSite = site as NodeSite;
                    for (int index = 0; index < nodeSite.NodeCount; index++)
                    {
                        INode node = nodeSite[index];

                        ChangeNodeObject(node, nodeObject);
                        if (node.IsAlwaysLeaf)
                        {
                            SetObjectState(nodeObject, NodeObjectState.Current);
                        }
                        else
                        {
                            StartRefresh(node, false);
                        }

                        sendNodeChanged(false, node);
                    }
                }
            }
            finally
            {
                RestoreSyncState();
            }
		}

        /// <summary>
        ///     Begins the refresh process.
        /// </summary>
        /// <param name="node">
        ///     Parent node to change child nodes for.
        /// </param>
        /// <param name="force">
        ///     Optional. True means to refresh all the child nodes. False means to refresh only changed child nodes.
        ///     The parent node is only refreshed if it was changed or if <paramref name="force"/> is set to true.
        /// </param>
        public void StartRefresh(INode node, bool force)
        {
            // Synchronous path: the refresh runs on this thread. OnRefreshed in the finally block
            // fires the events queued during it even after an error; the error goes to OnError and
            // is rethrown.
            if (!isAsynchronous)
            {
                OnRefreshStarted(node);
                try
                {
                    asynchronousRefreshNode(node, force);
                }
                catch (Exception e)
                {
                    OnError(e);
                    throw;
                }
                finally
                {
                    OnRefreshed();
                }
            }
            else
            {
                // Asynchronous path. If a refresh is already running, a call for the same node
                // does nothing and a call for another node throws. Otherwise the operation is
                // reused with the new node and force flag, and queued events fire when its
                // Completed or Cancelled handler calls OnRefreshed.
                if (refreshOperation == null)
                {
                    refreshOperation = new RefreshOperation(
                        new RefreshDelegate(asynchronousRefreshNode));

                    refreshOperation.Completed += completedHandler;
                    refreshOperation.Cancelled += completedHandler;
                    refreshOperation.Failed += failedHandler;
                }
                else if (ServiceManager.AsyncOperationService.IsRunning(refreshOperation.Name))
                {
                    if (refreshOperation.WorkingNode == node)
                        return; // operation is working already
                    else
                        throw new InvalidOperationException("Hierarchy is busy");
                }

                OnRefreshStarted(node);

                refreshOperation.WorkingNode = node;
                refreshOperation.Force = force;
                refreshOperation.Start();
            }
        }

        /// <summary>
        ///     Returns the child nodes of the specified node, creating all descendant nodes if needed.
        /// </summary>
        /// <param name="parentNode">
        ///     A parent node to get grand children from.
        /// </param>
        /// <returns>
        ///     This function will return an IList of the <paramref name="parentNode"/> if all its children
        ///     are expanded.
        /// </returns>
        public IList GetChildrenRecursive(INode parentNode)
        {
            // Reuses the stored tree only when every non-leaf descendant already has a stored
            // child list. Otherwise the subtree is loaded recursively, which returns null in
            // asynchronous mode until the background load finishes.
            IList nodes = allChildrenExpanded(parentNode);
            if (nodes == null)
            {
                nodes = createChildNodes(parentNode, true);
            }
            return nodes;
        }

        #endregion

        #region Hierarcy Nodes Collection Management

        /// <summary>
        /// The base version only maps a null node to the lazily created root node and calls itself
        /// with it. For a real node it stores nothing, so descendants must override both SetNodes
        /// and GetNodes for children to be kept.
        /// </summary>
        protected virtual void SetNodes(INode node, IList list)
        {
            if (node == null)
            {
                if (rootNode == null)
                {
                    rootNode = InternalCreateNode(null, null);
                }
                SetNodes(rootNode, list);
            }
        }


        /// <summary>
        /// Null asks for the top level, which is read through the root node; the base returns null
        /// for every real node.
        /// </summary>
        protected virtual IList GetNodes(INode node)
        {
            if (node == null && rootNode != null)
                return GetNodes(rootNode);
            else
                return null;
        }


        protected virtual object GetObjectId(object nodeObject)
        {
            // The default id is the object's runtime type, so all objects of one type share one
            // registry entry unless a descendant overrides this.
            return nodeObject.GetType();
        }


        protected virtual NodeObjectState GetObjectState(object nodeObject)
        {
            // Unknown makes refreshNode match old and new objects through IsSameObject and Equals.
            // A descendant that tracks changes can return Changed or Current instead.
            return NodeObjectState.Unknown;
        }


        protected virtual void SetObjectState(object nodeObject, NodeObjectState state)
        {
        }


        /// <summary>
        /// Called by refreshNode for a matched object that has changed, before the nodes receive
        /// the new object.
        /// </summary>
        protected virtual void BringToConformity(object newNodeObject, object oldNodeObject)
        {
        }

        #endregion

        #region Node Management Routines

        /// <summary>
        /// Every node the base builds is registered here. Nodes with HasReferences are gathered in
        /// one NodeSite per id, and any other node replaces the id's entry. The root has no object
        /// and is never registered.
        /// </summary>
        protected INode InternalCreateNode(INode parentNode, object nodeObject)
        {
            INode node = CreateNode(parentNode, nodeObject);
            node.ParentHierarchy = this;
            // Keeps a parent already set by CreateNode and fills it in otherwise.
            if (node.ParentNode == null)
                node.ParentNode = parentNode;

            if (nodeObject != null)
            {
                object id = GetObjectId(nodeObject);
                if (node.HasReferences)
                {
                    NodeSite site = nodeSites[id] as NodeSite;

                    if (site == null)
                    {
                        site = new NodeSite(nodeObject, node);
                        nodeSites[id] = site;
                    }

                    else site.AddNode(node);
                }
                else
                {
                    nodeSites[id] = node;
                }
            }
            return node;
        }


        protected abstract INode CreateNode(INode parentNode, object nodeObject);


        /// <summary>
        /// Consulted only for objects in Unknown state, to decide whether a new object stands for
        /// the same item as an old node's object.
        /// </summary>
        protected abstract bool IsSameObject(object newObject, object oldObject);


        /// <summary>
        /// Replaces the object behind an existing node. A change in sendNodeInfo calls it for each
        /// node of the site; ModifyObject and refreshNode also call it.
        /// </summary>
        protected abstract void ChangeNodeObject(INode node, object newObject);

        #endregion

        #region Context menu handling

        /// <summary>
        /// Builds the items in the order Rename, Delete, Refresh, Properties. Each depends on its
        /// allow flag, and all except Refresh also depend on what the node permits.
        /// </summary>
        protected ArrayList GetCommonMenuItems(INode node)
        {
            ArrayList menuItems = new ArrayList();

            if (allowRenameMenu)
            {
                if (node != null && node.CanEditText)
                {
                    miRename.BeginGroup = true;
                    menuItems.Add(miRename);
                }
            }

            if (allowDeleteMenu)
            {
                if (node != null && node.CanDeleteNode)
                {
                    // Delete begins the group only when Rename is missing, so the group is begun
                    // by whichever of the two comes first.
                    miDelete.BeginGroup = !menuItems.Contains(miRename);
                    menuItems.Add(miDelete);
                }
            }

            if (allowRefreshMenu)
                menuItems.Add(miRefresh);

            if (allowPropertiesMenu)
            {
                if (node != null && node.GetBrowseObject() != null)
                    menuItems.Add(miProperties);
            }

            return menuItems;
        }


        /// <summary>
        /// A null node stands for the root, which gets only its own items. Other nodes get the
        /// common items reversed, so Properties comes first and Rename last, followed by the node's
        /// own items.
        /// </summary>
        public virtual IList GetContextMenuItems(INode node)
        {
            ArrayList menuItems = new ArrayList();

            // root node
            if (node == null)
            {
                if (rootNode == null)
                {
                    rootNode = InternalCreateNode(null, null);
                }
                node = rootNode;
            }
            // other node objects
            else
            {
                menuItems.AddRange(GetCommonMenuItems(node));
                menuItems.Reverse();
            }

            ArrayList otherMenuItems = new ArrayList();
            node.GetContextMenuItems(otherMenuItems);
            menuItems.AddRange(otherMenuItems);

            // Tag tells the click handlers which node the menu was built for; the shared items are
            // retagged on each call.
            foreach (ContextMenuItem menuItem in menuItems)
                menuItem.Tag = node;

            return menuItems;
        }

        #endregion

        #region Isolated refresh routines

        private bool isAsyncOperationCanceled(IAsyncOperation asyncOperation)
        {
            // Short-circuits in synchronous mode, so a null operation is never read and
            // cancellation is ignored there.
            return isAsynchronous && asyncOperation.CancelRequested;
        }

        #region Sync Refresh

        /// <summary>
        /// Loads the children of one node on the worker or calling thread. It returns null when
        /// cancelled, and otherwise the child list after storing it with SetNodes. In recursive
        /// mode it reuses stored children and calls itself for every non-leaf child while it still
        /// holds the lock, which Monitor lets the same thread re-enter.
        /// </summary>
        private IList syncCreateNodes(INode parentNode, bool recursive)
        {
            bool mLocked = false;

            try
            {
                // get a mutex to protect concurrent access to hierarchy
                while (!mLocked)
                {
                    // Waits half a second at a time, so a cancel request is noticed while another
                    // holder keeps SyncRoot.
                    mLocked = Monitor.TryEnter(SyncRoot, 500);

                    if (isAsyncOperationCanceled(createChildrenOperation))
                        return null;
                }

                if (parentNode != null && parentNode.IsAlwaysLeaf)
                    throw new ArgumentException("Invalid parent node.", "parentNode");

                if (isAsyncOperationCanceled(createChildrenOperation))
                    return null;

                IList children = null;

                // attempt to get already serialized nodes
                if (recursive)
                {
                    // Only recursive loads reuse stored children; a plain load always asks
                    // CreateChildren again.
                    children = GetNodes(parentNode);
                }
                
                // True exactly when no stored list was found. The list then holds node objects
                // from CreateChildren, which the loop below replaces in place with new nodes.
                bool useExistingNodes = children == null;

                if (useExistingNodes)
                {
                    // do not use refresh operation for this kind of actions
                    children = CreateChildren(
                        parentNode != null ? parentNode.NodeObject : null,
                        false, 
                        isAsynchronous ? createChildrenOperation : null);
                }

                if (isAsyncOperationCanceled(createChildrenOperation))
                    return null;

                // create nodes for the child objects
                if (children != null)
                {
                    INode childNode;
                    for (int i = 0; i < children.Count; i++)
                    {
                        if (useExistingNodes)
                        {
                            childNode = InternalCreateNode(parentNode, children[i] as object);
                            children[i] = childNode;
                        }
                        else
                            childNode = children[i] as INode;

                        if (isAsyncOperationCanceled(createChildrenOperation))
                            return null;
                    }
                }

                if (isAsyncOperationCanceled(createChildrenOperation))
                    return null;

                SetNodes(parentNode, children);

                if (children != null)
                {
                    if (recursive)
                    {
                        foreach (INode child in children)
                        {
                            if (recursive && !child.IsAlwaysLeaf)
                                syncCreateNodes(child, recursive);

                            if (isAsyncOperationCanceled(createChildrenOperation))
                                break;
                        }
                    }
                }

                // Each finished parent is pushed after its descendants, so expandReadyNodes pops
                // it first and reports parents before their children.
                if (!isAsyncOperationCanceled(createChildrenOperation))
                    readyStack.Push(parentNode);

                return children;
            }
            finally
            {
                if (mLocked)
                    Monitor.Exit(SyncRoot);
            }
        }


        /// <summary>
        /// Synchronous mode loads at once and reports the ready nodes before Refreshed.
        /// Asynchronous mode starts a background load and always returns null. If a load is already
        /// running, a call for the same node does nothing and a call for another node throws.
        /// </summary>
        private IList createChildNodes(INode parentNode, bool recursive)
        {
            if (!isAsynchronous)
            {
                OnRefreshStarted(parentNode);
                IList children = null;
                try
                {
                    children = syncCreateNodes(parentNode, recursive);
                }
                catch (Exception e)
                {
                    OnError(e);
                    throw;
                }
                finally
                {
                    // Runs even after an error, so the ready stack is emptied and Refreshed is
                    // still raised.
                    expandReadyNodes();

                    OnRefreshed();
                }
                return children;
            }
            else
            {
                if (createChildrenOperation == null)
                {
                    createChildrenOperation = new CreateChildrenOperation(
                        new CreateChildrenDelegate(syncCreateNodes));

                    createChildrenOperation.Completed += completedHandler;
                    createChildrenOperation.Cancelled += completedHandler;
                    createChildrenOperation.Failed += failedHandler;
                }
                else if (ServiceManager.AsyncOperationService.IsRunning(createChildrenOperation.Name))
                {
                    if (createChildrenOperation.WorkingNode == parentNode)
                        return null; // operation is working already
                    else
                        throw new InvalidOperationException("Hierarchy is busy");
                }

                OnRefreshStarted(parentNode);

                createChildrenOperation.WorkingNode = parentNode;
                createChildrenOperation.Recursive = recursive;

                createChildrenOperation.Start();
                return null;
            }
        }


        /// <summary>
        /// Returns parentNode's stored list only if every non-leaf descendant has a stored list, an
        /// empty one included; otherwise null. Example: with top-level A (not a leaf) and B (a
        /// leaf), [A, B] comes back only if A's children, and theirs in turn, are stored.
        /// </summary>
        private IList allChildrenExpanded(INode parentNode)
        {
            IList childNodes = GetNodes(parentNode);
            if (childNodes != null)
            {
                foreach (INode childNode in childNodes)
                    if (!childNode.IsAlwaysLeaf && allChildrenExpanded(childNode) == null)
                        return null;
            }
            return childNodes;
        }

        #endregion

        #region Async Refresh

        /// <summary>
        /// Worker for both modes; StartRefresh calls it directly when synchronous. It takes
        /// SyncRoot the same way as syncCreateNodes and makes sure startOnFinish exists before
        /// refreshNode queues events into it.
        /// </summary>
        private void asynchronousRefreshNode(INode node, bool force)
        {
            bool syncLocked = false;
            try
            {
                // get a mutex to protect concurrent access to hierarchy
                while (!syncLocked)
                {
                    syncLocked = Monitor.TryEnter(SyncRoot, 500);

                    if (isAsyncOperationCanceled(refreshOperation))
                        return;
                }

                // Created on the first refresh and kept until OnRefreshed discards it, so
                // refreshes before then add to the same list.
                if (startOnFinish == null)
                    startOnFinish = new ArrayList();

                refreshNode(node, force, startOnFinish);
            }
            finally
            {
                if (syncLocked)
                    Monitor.Exit(SyncRoot);
            }
        }

        #endregion

        /// <summary>
        /// Create a list of child of (parentNode)
        /// This list depends on the CreateChildren(parentNode._nodeObject) method.
        /// Each element of this list is a new node created by the CreateNode(parentNode, childOfParentNode)
        /// </summary>
        private void refreshNode(INode parentNode, bool force, IList startOnFinishList)
        {
            // A leaf is left alone. Unless allowRefreshNotExpanded is set, a collapsed node is not
            // refreshed: its stored children are unregistered and dropped, so they are rebuilt the
            // next time they are asked for.
            if (parentNode != null)
            {
                if (parentNode.IsAlwaysLeaf)
                {
                    return; // do nothing
                }

                // see if we can't refresh a not expanded node
                if (!allowRefreshNotExpanded && !parentNode.IsExpanded)
                {
                    if (GetNodes(parentNode) != null)
                    {
                        RemoveNodeRecursion(parentNode, false);
                        SetNodes(parentNode, null);
                        OnNodeChildrenRemoved(parentNode);
                    }
                    return;
                }
            }

            if (isAsyncOperationCanceled(refreshOperation))
                return;

            // A null parent refreshes the top level; the operation is passed only in asynchronous
            // mode.
            object nodeObject = parentNode != null ? parentNode.NodeObject : null;
            // get list of new child nodes
            IList newChildList = CreateChildren(
                nodeObject, force, isAsynchronous ? refreshOperation : null);

            if (isAsyncOperationCanceled(refreshOperation))
                return;

            // if child list is empty, remove all children node recursively
            if (newChildList == null || newChildList.Count == 0)
            {
                // No children: descendants are unregistered, the stored list is cleared, and
                // NodeChildrenRemoved is raised at once, not queued.
                RemoveNodeRecursion(parentNode, false);
                SetNodes(parentNode, null);
                OnNodeChildrenRemoved(parentNode);
                return;
            }

            if (isAsyncOperationCanceled(refreshOperation))
                return;

            object newNodeObject, oldNodeObject;
            INode lastNode = null;

            // get existing children list
            IList oldChildList = GetNodes(parentNode);

            // compare children lists and introduce needed changes
            for (int newNodeIndex = 0; newNodeIndex < newChildList.Count; newNodeIndex++)
            {
                bool found = false;

                // get a new node object to be processed
                newNodeObject = newChildList[newNodeIndex];

                // Only an Unknown state lets the match use IsSameObject. For any other state only
                // the identical reference matches, so an equivalent but different object is
                // treated as new.
                NodeObjectState state = this.GetObjectState(newNodeObject);

                // search through remaining old child nodes
                int oldNodeIndex = newNodeIndex;

                // Old nodes are scanned only from newNodeIndex on, because earlier positions
                // already hold settled nodes. Example: old [A, B, C], new [B, C, D]: B is found at
                // old index 1 and A is deleted; C then matches at index 1; D is not found and is
                // inserted at index 2, giving [B, C, D].
                if (oldChildList != null)
                {
                    for (; oldNodeIndex < oldChildList.Count; oldNodeIndex++)
                    {
                        INode oldNode = (INode)oldChildList[oldNodeIndex];
                        oldNodeObject = oldNode.NodeObject;

                        if ((state == NodeObjectState.Unknown && IsSameObject(newNodeObject, oldNodeObject)) ||
                            oldNodeObject == newNodeObject)
                        {
                            // A Changed object, or an Unknown one that no longer Equals the old
                            // one, is brought into conformity and handed to every node of its site
                            // with a queued NodeChanged. An equal Unknown object silently replaces
                            // the old one.
                            if (state == NodeObjectState.Changed || 
                                (state == NodeObjectState.Unknown && !newNodeObject.Equals(oldNodeObject)))
                            {
                                BringToConformity(
                                    newNodeObject, oldNodeObject);
                                sendNodeInfo(true, NodeOperation.Change, oldNode, newNodeObject);
                                SetObjectState(newNodeObject, NodeObjectState.Current);
                            }
                            else if (state == NodeObjectState.Unknown)
                            {
                                ChangeNodeObject(oldNode, newNodeObject);
                            }

                            // The subtree under the matched node is refreshed before the next
                            // sibling is processed.
                            if (!oldNode.IsAlwaysLeaf)
                            {
                                // go down the node
                                refreshNode(oldNode, force, startOnFinishList);
                            }

                            lastNode = oldNode;
                            found = true;

                            break;
                        }
                    }
                }

                if (found)
                {
                    // remove the old nodes that precede the found one
                    while (oldNodeIndex > newNodeIndex)
                    {
                        // Each pass deletes the node at newNodeIndex. The delete takes it out of
                        // the parent's stored list, so when that list is oldChildList the later
                        // nodes shift down until the found node sits at newNodeIndex.
                        sendNodeInfo(true, NodeOperation.Delete, (INode)oldChildList[newNodeIndex], null);
                        oldNodeIndex--;
                    }
                }
                else
                {
                    // inser new node
                    INode childNode = InternalCreateNode(parentNode, newNodeObject);

                    // replace the item in the list
                    if (oldChildList == null)
                    {
                        // On a first load the new list becomes the stored list, so the object is
                        // swapped for its node in place; otherwise the node is inserted at its
                        // position in the old list.
                        newChildList[newNodeIndex] = childNode;
                    }
                    else
                    {
                        oldChildList.Insert(newNodeIndex, childNode);
                    }

                    // record to send later to avoid thread conflict
                    OnNodeAdded(true, parentNode, lastNode, childNode);

                    // lastNode becomes the previous sibling reported with the next NodeAdded
                    // event.
                    lastNode = childNode;
                }

                if (isAsyncOperationCanceled(refreshOperation))
                    return;
            }

            // remove the rest of the child nodes
            if (oldChildList != null)
            {
                // Old nodes beyond the new count have no match. Each delete removes one from the
                // stored list, and the loop ends when the counts agree.
                while (oldChildList.Count > newChildList.Count)
                    sendNodeInfo(true, NodeOperation.Delete, (INode)oldChildList[newChildList.Count], null);
            }

            if (isAsyncOperationCanceled(refreshOperation))
                return;

            // put new children
            if (oldChildList == null)
                oldChildList = newChildList;

            SetNodes(parentNode, oldChildList);
        }


        /// <summary>
        /// Applies a delete or change to every node in the object's NodeSite, or to the single node
        /// when it has no references. delayed queues the events in startOnFinish for OnRefreshed
        /// instead of raising them now.
        /// </summary>
        private void sendNodeInfo(bool delayed, NodeOperation operation,
            INode operationNode, object nodeObject)
        {
            NodeSite nodeSite = null;
            if (operationNode.HasReferences)
            {
                nodeSite = (NodeSite)nodeSites[GetObjectId(operationNode.NodeObject)];
            }

            if (nodeSite != null)
            {
                int siteIndex = 0;
                INode node = operationNode;

                while (siteIndex < nodeSite.NodeCount)
                {
                    node = nodeSite[siteIndex];

                    switch (operation)
                    {
                        case NodeOperation.Delete:
                            // A delayed delete removes only the node being refreshed and steps
                            // over its other nodes; an immediate delete removes every node in the
                            // site.
                            if (!delayed || node == operationNode)
                            {
                                // remove node from the hierarchy
                                IList childList = GetNodes(node.ParentNode);
                                if (node != null && childList != null && childList.Contains(node))
                                    childList.Remove(node);
                                nodeSite.RemoveNode(node);
                                sendNodeDeleted(delayed, node);
                            }
                            else siteIndex++;
                            break;
                        case NodeOperation.Change:
                            ChangeNodeObject(node, nodeObject);
                            sendNodeChanged(delayed, node);
                            siteIndex++;
                            break;
                    }
                }

                // The registry entry is dropped only once the site has no nodes left.
                if (operation == NodeOperation.Delete)
                    removeNodeFromHash(node);
            }
            else
            {
                switch (operation)
                {
                    case NodeOperation.Delete:
                        IList childList = GetNodes(operationNode.ParentNode);
                        if (childList != null && childList.Contains(operationNode))
                            childList.Remove(operationNode);
                        removeNodeFromHash(operationNode);
                        sendNodeDeleted(delayed, operationNode);
                        break;
                    case NodeOperation.Change:
                        ChangeNodeObject(operationNode, nodeObject);
                        sendNodeChanged(delayed, operationNode);
                        break;
                }
            }
        }


        /// <summary>
        /// Drops the id's entry when it is a single node or an empty NodeSite; a site that still
        /// lists nodes stays.
        /// </summary>
        private void removeNodeFromHash(INode node)
        {
            object nodeId = GetObjectId(node.NodeObject);

            if (nodeSites.ContainsKey(nodeId))
            {
                NodeSite site = nodeSites[nodeId] as NodeSite;
                if (site == null)
                {
                    nodeSites.Remove(nodeId);
                }
                else if (site.NodeCount == 0)
                {
                    nodeSites.Remove(nodeId);
                }
            }
        }


        /// <summary>
        /// Unregisters all descendants depth first. The starting node is unregistered only when
        /// sendPathChanged is true, and a null node walks the top level. Stored child lists are
        /// left in place and no events are raised.
        /// </summary>
        private void RemoveNodeRecursion(INode node, bool sendPathChanged)
        {
            if (node == null || !node.IsAlwaysLeaf)
            {
                IList childList = GetNodes(node);
                if (childList != null)
                {
                    foreach (INode childNode in childList)
                    {
                        RemoveNodeRecursion(childNode, true);
                    }
                }
            }

            if (node != null)
            {
                if (sendPathChanged)
                {
                    object nodeId = GetObjectId(node.NodeObject);
                    object site = nodeSites[nodeId];
                    if (site is NodeSite)
                    {
                        NodeSite nodeSite = site as NodeSite;
                        nodeSite.RemoveNode(node);
                    }
                    if (site != null)
                    {
                        removeNodeFromHash(node);
                    }
                }
            }
        }

        #endregion

        #region Event Raising Routines

        #region Async operation events

        /// <summary>
        /// Handles Completed and Cancelled for both operations. Ready nodes are reported only after
        /// an uncancelled child load, and OnRefreshed always runs to fire queued events and raise
        /// Refreshed.
        /// </summary>
        private void OnAsyncCompleted(object sender, AsyncOperationEventArgs e)
        {
            try
            {
                if (!isAsyncOperationCanceled(e.AsyncOperation) &&
                    e.AsyncOperation == createChildrenOperation)
                {
                    expandReadyNodes();
                }
            }
            finally
            {
                OnRefreshed();
            }
        }

        /// <summary>
        /// A failure clears isRefreshing without calling OnRefreshed, so Refreshed is not raised
        /// and queued events wait for the next OnRefreshed. The virtual OnAsyncError then sets
        /// refreshAborted.
        /// </summary>
        private void OnAsyncError(object sender, AsyncExceptionEventArgs e)
        {
            isRefreshing = false;

            try
            {
                if (!isAsyncOperationCanceled(e.AsyncOperation) &&
                    e.AsyncOperation == createChildrenOperation)
                {
                    expandReadyNodes();
                }
            }
            finally
            {
                OnAsyncError(e);
            }
        }

        #endregion

        #region Context menu handling

        /// <summary>
        /// Tag carries the node set by GetContextMenuItems; errors are shown in a message instead
        /// of escaping the click handler.
        /// </summary>
        private void refreshItemClick(object sender, EventArgs e)
        {
            try
            {
                StartRefresh((sender as ContextMenuItem).Tag as INode);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }


        private void editItemClick(object sender, EventArgs e)
        {
            if (hierarchyWindow != null)
            {
                hierarchyWindow.EditNodeText((sender as ContextMenuItem).Tag as INode);
            }
        }


        private void deleteItemClick(object sender, EventArgs e)
        {
            if (hierarchyWindow != null)
            {
                hierarchyWindow.DeleteNode((sender as ContextMenuItem).Tag as INode);
            }
        }


        private void propertiesItemClick(object sender, EventArgs e)
        {
            ServiceManager.PropertyBrowser.Window.Activate();
        }

        #endregion

        #region Hierarchy Raising Routines

        public event NodeAddedEventHandler NodeMoved;


        public event NodeAddedEventHandler NodeAdded;


        public event NodeEventHandler NodeChanged;


        public event NodeEventHandler NodeChildrenInvalidated;


        public event NodeEventHandler NodeDeleted;


        public event AsyncErrorHandler AsyncError;


        public event NodeEventHandler NodeChildrenRemoved;


        public event NodeEventHandler RefreshStarted;


        public event EventHandler Refreshed;


        public virtual void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
        {
            if (NodeMoved != null)
            {
                NodeAddedEventArgs e = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
                // BeginInvoke does not wait, so listeners on the control's thread may run after
                // this method returns.
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeMoved, new object[] { this, e });
                else NodeMoved(this, e);
            }
        }

        private void OnNodeAdded(NodeAddedEventArgs e)
        {
            if (NodeAdded != null)
            {
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeAdded, new object[] { this, e });
                else NodeAdded(this, e);
            }
        }

        /// <summary>
        /// When delayed, the event is queued and startOnFinish must already exist, as it does
        /// during asynchronousRefreshNode. Listeners are checked when queuing, so nothing is queued
        /// while no one is subscribed.
        /// </summary>
        protected virtual void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
        {
            if (NodeAdded != null)
            {
                NodeAddedEventArgs e = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
                if (delayed)
                    startOnFinish.Add(new InternalOperation("NodeAdded", e));
                else OnNodeAdded(e);
            }
        }

        private void OnNodeChanged(NodeEventArgs e)
        {
            if (NodeChanged != null)
            {
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeChanged, new object[] { this, e });
                else NodeChanged(this, e);
            }
        }

        private void sendNodeChanged(bool delayed, INode node)
        {
            if (NodeChanged != null)
            {
                NodeEventArgs e = new NodeEventArgs(this, node);
                if (delayed)
                    startOnFinish.Add(new InternalOperation("NodeChanged", e));
                else OnNodeChanged(e);
            }
        }

        private void OnNodeChildrenInvalidated(INode node)
        {
            if (NodeChildrenInvalidated != null)
            {
                NodeEventArgs e = new NodeEventArgs(this, node);
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeChildrenInvalidated, new object[] { this, e });
                else NodeChildrenInvalidated(this, e);
            }
        }

        protected virtual void OnNodeDeleted(NodeEventArgs e)
        {
            if (NodeDeleted != null)
            {
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeDeleted, new object[] { this, e });
                else NodeDeleted(this, e);
            }
        }

        private void sendNodeDeleted(bool delayed, INode node)
        {
            if (NodeDeleted != null)
            {
                NodeEventArgs e = new NodeEventArgs(this, node);
                if (delayed)
                    startOnFinish.Add(new InternalOperation("NodeDeleted", e));
                else OnNodeDeleted(e);
            }
        }

        /// <summary>
        /// Sets refreshAborted before notifying, so the next Synchronize made at level zero throws.
        /// AsyncError is raised on the current thread, not through marshalControl.
        /// </summary>
        protected virtual void OnAsyncError(AsyncExceptionEventArgs e)
        {
            refreshAborted = true;
            if (AsyncError != null)
                AsyncError(this, e);
        }

        protected virtual void OnError(Exception e)
        {
        }


        /// <summary>
        /// Unregisters the descendants before notifying; a null node reports that the top level was
        /// cleared.
        /// </summary>
        protected void OnNodeChildrenRemoved(INode node)
        {
            RemoveNodeRecursion(node, false);
            if (NodeChildrenRemoved != null)
            {
                NodeEventArgs e = new NodeEventArgs(this, node);
                if (marshalControl.InvokeRequired)
                    marshalControl.BeginInvoke(NodeChildrenRemoved, new object[] { this, e });
                else NodeChildrenRemoved(this, e);
            }
        }


        /// <summary>
        /// A new refresh clears any pending abort. RefreshStarted is raised directly on the calling
        /// thread, not through marshalControl.
        /// </summary>
        protected virtual void OnRefreshStarted(INode node)
        {
            isRefreshing = true;
            refreshAborted = false;

            if (RefreshStarted != null)
                RefreshStarted(this, new NodeEventArgs(this, node));
        }


        /// <summary>
        /// Fires queued events in the order they were recorded, then discards the list so the next
        /// refresh starts a new one. Refreshed is raised even if a listener throws.
        /// </summary>
        protected virtual void OnRefreshed()
        {
            isRefreshing = false;

            try
            {
                if (startOnFinish != null)
                {
                    foreach (InternalOperation operation in startOnFinish)
                    {
                        switch (operation.Name)
                        {
                            case "NodeAdded":
                                OnNodeAdded((NodeAddedEventArgs)operation.Args);
                                break;
                            case "NodeDeleted":
                                OnNodeDeleted((NodeEventArgs)operation.Args);
                                break;
                            case "NodeChanged":
                                OnNodeChanged((NodeEventArgs)operation.Args);
                                break;
                        }
                    }
                    startOnFinish.Clear();
                    startOnFinish = null;
                }
            }
            finally
            {
                if (Refreshed != null)
                    Refreshed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Raises NodeChildrenInvalidated for each loaded parent in pop order. Example: a recursive
        /// load of a top level with leaf-only children A and B pushes A, then B, then null, so
        /// listeners hear of the top level first, then B, then A. The stack is cleared even if a
        /// listener throws.
        /// </summary>
        private void expandReadyNodes()
        {
            try
            {
                while (readyStack.Count > 0)
                {
                    OnNodeChildrenInvalidated(readyStack.Pop() as INode);
                }
            }
            finally
            {
                readyStack.Clear();
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Both workers take this lock; an override can make several hierarchies share one lock.
        /// </summary>
        protected virtual object SyncRoot
        {
            get { return this; }
        }


        /// <summary>
        /// When true, ExpandPath may skip one missing path step at a time.
        /// </summary>
        protected virtual bool CanIgnoreStep
        {
            get { return false; }
        }


        /// <summary>
        /// Gets the images used to indicate each node.
        /// </summary>
        public ImageList Images 
        { 
            get { return images; } 
        }


        /// <summary>
        /// Gets or sets the node hierarchy window.
        /// </summary>
        public IHierarchyWindow HierarchyWindow
        {
            set { hierarchyWindow = value; }
            get { return hierarchyWindow; }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Unregisters every node, empties the top-level list, clears it from the root and raises
        /// NodeChildrenRemoved with a null node; nothing happens when no top-level list is stored.
        /// </summary>
        public void ClearHierarchy()
        {
            IList nodes = GetNodes(null);
            if (nodes != null)
            {
                RemoveNodeRecursion(null, true);
                nodes.Clear();
                SetNodes(null, null);
                OnNodeChildrenRemoved(null);
            }
        }

		/// <summary>
		///		Same as the INode.Delete() method except that it provides for hierarchy-wide
		///		node deletion by sending NodeDeleted events.
		/// </summary>
		public virtual void DeleteNode(INode node)
		{
			// The node handles its own deletion first. Then every node showing the same object is
			// removed, and NodeDeleted is raised at once.
			node.OnDelete();
            sendNodeInfo(false, NodeOperation.Delete, node, null);
		}

		/// <summary>
		///		Determines the node the specified nodeObject represents and deletes it.
		/// </summary>
		/// <param name="nodeObject">
		///		The node object to delete.
		/// </param>
		/// <returns>true if the node has been deleted; false otherwise</returns>
		public bool DeleteObject(object nodeObject)
		{
            // An object with no registered node gets a new top-level node, registered like any
            // other, so the delete still goes through that node's confirmation. For a NodeSite the
            // first node is used, and the delete then removes every node in the site.
            object nodeId = GetObjectId(nodeObject);
            object site = nodeSites[nodeId];

            INode node = null;
            if (site == null)
            {
                node = InternalCreateNode(null, nodeObject);
            }

            if (node == null)
            {
                node = site as INode;
                if (node == null)
                    node = (site as NodeSite)[0];
            }

            if (node.ConfirmDeleteNode())
            {
                DeleteNode(node);
                return true;
            }
            return false;
        }


        public virtual void UpdateNodeStatus(INode node)
        {
            // Passes the node's own object as the change, so ChangeNodeObject runs for every node
            // in its site and NodeChanged is raised at once.
            sendNodeInfo(false, NodeOperation.Change, node, node.NodeObject);
        }


		#endregion
	}
}
