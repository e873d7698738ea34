/*
 * Keeps the completion lists of database objects in step with one or more connections and their
 * object hierarchies. StartCacheUpdate runs UpdateCache through an UpdateCacheOperation;
 * UpdateCache locks a connection and calls the overridable GetObjects, while cachedProgress and
 * CheckCancelRequest let overrides skip finished stages or stop. Hierarchy events queue added,
 * removed and invalidated nodes in hashAdded, hashRemoved and databaseCache, and
 * WriteInvalidatedBranches merges those queues into the sorted lists whenever no node refresh is
 * running. ExecuteReader uses the connection held by the cache update, or locks one of its own and
 * hands it to a LockedReader.
 */
namespace JallaRel.DbTools.IntelliSense
{
	using System;
	using System.Data;
	using System.Threading;
	using System.Collections;

	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.DbObjects;

	internal delegate void  UpdateCacheDelegate();

	/// <summary>
	/// Wraps a parameterless callback as the work of an AsyncUIOperation named "UpdateCache";
	/// DoWork only invokes it, and the Completed, Failed and Done events used by
	/// DbCompletionProvider are raised by the base type.
	/// </summary>
	internal class UpdateCacheOperation : AsyncUIOperation
	{
		private readonly UpdateCacheDelegate deleg;

		public UpdateCacheOperation(UpdateCacheDelegate updateCache)
		{
			name    = "UpdateCache";
			deleg   = updateCache;
		}

		protected override void DoWork()
		{
			deleg();
		}
	}

	internal class DbCompletionProvider : CompletionProvider
	{
		/// <summary>
		/// One operation instance is reused for every connection; StartCacheUpdate and
		/// StopCacheUpdate cancel it and start it again rather than creating a new one.
		/// </summary>
		private UpdateCacheOperation    updateCache;
	
		/// <summary>
		/// The connection support the cache is built from: the first one added, replaced by
		/// StartCacheUpdate just before each run starts.
		/// </summary>
		protected IDataConnectionSupport	connectionSupport;
		/// <summary>
		/// Locked by UpdateCache and still held after GetObjects returns, so ExecuteReader can run
		/// on it during a cache update; released by UpdateCache_Failed, UpdateCache_Done or the
		/// next UpdateCache.
		/// </summary>
		protected IDbConnection				connection;

		private ArrayList					connectionSupports = new ArrayList();
		/// <summary>
		/// Only CheckAndAdvanceUpdateCacheProgress raises this value; the Completed and Failed
		/// handlers and the cancel paths set it back to -1.
		/// </summary>
		private int                         cachedProgress = -1; // -1 means that no caching is performed now
		private string						initialConnectionString;
		/// <summary>
		/// Set when UpdateCache found a connection still held from a previous run; while set,
		/// UpdateCache_Done leaves the new connection locked, and the next UpdateCache unlocks it
		/// first.
		/// </summary>
		private bool						firstConnectionOpened;
		/// <summary>
		/// The handler delegates are created once so that RemoveConnection can unsubscribe the same
		/// instances AddConnection subscribed.
		/// </summary>
		private NodeEventHandler			refreshStarted;
		private EventHandler				refreshed;
		private NodeAddedEventHandler		nodeAdded;
		private NodeEventHandler			nodeChanged;
		private NodeEventHandler			nodeDeleted;
		private NodeEventHandler			nodeChildrenInvalidated;
		private NodeEventHandler			nodeChildrenRemoved;
		/// <summary>
		/// hashAdded and hashRemoved map a completion type to an ArrayList of completions queued by
		/// NodeAdded or NodeDeleted.
		/// </summary>
		private Hashtable					hashAdded      = new Hashtable();
		private Hashtable					hashRemoved    = new Hashtable();
		/// <summary>
		/// Maps an owner name to a Hashtable keyed by completion type, whose value is either the
		/// collection INode (whole collection invalidated) or a DictionaryEntry of that node and an
		/// ArrayList of changed completions.
		/// </summary>
		private Hashtable					databaseCache  = new Hashtable();
		/// <summary>
		/// True between RefreshStarted and Refreshed; WriteInvalidatedBranches returns at once
		/// meanwhile, so queued changes build up and are written in one pass by NodeRefreshed.
		/// </summary>
		private bool						isNodeRefreshing = false;
		private DbListMemberCollection		sortedList;

		public DbCompletionProvider()
		{
			updateCache = new UpdateCacheOperation(new UpdateCacheDelegate(UpdateCache));
			updateCache.Completed		+= new AsyncOperationEventHandler(UpdateCache_Completed);
			updateCache.Failed			+= new AsyncExceptionEventHandler(UpdateCache_Failed);
			updateCache.Done			+= new AsyncOperationEventHandler(UpdateCache_Done);

			refreshStarted				= new NodeEventHandler(NodeRefreshStarted);
			refreshed					= new EventHandler(NodeRefreshed);
			nodeAdded					= new NodeAddedEventHandler(NodeAdded);
			nodeChanged					= new NodeEventHandler(NodeChanged);
			nodeDeleted					= new NodeEventHandler(NodeDeleted);
			nodeChildrenInvalidated		= new NodeEventHandler(NodeChildrenInvalidated);
			nodeChildrenRemoved			= new NodeEventHandler(NodeChildrenRemoved);
		}

		public override IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return connectionSupport;
			}
		}

		internal string InitialConnectionString
		{
			get
			{
				return initialConnectionString;
			}
		}

		/// <summary>
		/// Throws OperationAbortedException first if a cancel was requested. Returns false when the
		/// stage is not above the one recorded, e.g. with cachedProgress 2, passing 2 returns
		/// false, while passing 3 records 3 and returns true.
		/// </summary>
		protected bool CheckAndAdvanceUpdateCacheProgress(int progress)
		{
			CheckCancelRequest();

			if (progress <= cachedProgress)
				return false;

			cachedProgress = progress;

			return true;
		}

		// Add new connection to list of completion providers
		public void AddConnection(IDataConnectionSupport cs)
		{
			// Adding the same support twice lists it twice and subscribes its handlers twice.
			connectionSupports.Add(cs);

			if (connectionSupport == null)
				connectionSupport = cs;

			if (MiscUtils.IsEmpty(initialConnectionString))
				initialConnectionString = cs.ConnectionString;

			cs.Hierarchy.RefreshStarted += refreshStarted;
			cs.Hierarchy.Refreshed += refreshed;
			cs.Hierarchy.NodeAdded += nodeAdded;
			cs.Hierarchy.NodeChanged += nodeChanged;
			cs.Hierarchy.NodeDeleted += nodeDeleted;
			cs.Hierarchy.NodeChildrenInvalidated += nodeChildrenInvalidated;
			cs.Hierarchy.NodeChildrenRemoved += nodeChildrenRemoved;
		}

		// Remove connection from list of completion providers
		public bool RemoveConnection(IDataConnectionSupport cs)
		{
			// ArrayList.Remove drops only the first occurrence; the result is true when no
			// connection is left.
			cs.Hierarchy.RefreshStarted -= refreshStarted;
			cs.Hierarchy.Refreshed -= refreshed;
			cs.Hierarchy.NodeAdded -= nodeAdded;
			cs.Hierarchy.NodeChanged -= nodeChanged;
			cs.Hierarchy.NodeDeleted -= nodeDeleted;
			cs.Hierarchy.NodeChildrenInvalidated -= nodeChildrenInvalidated;
			cs.Hierarchy.NodeChildrenRemoved -= nodeChildrenRemoved;

			connectionSupports.Remove(cs);

			return (connectionSupports.Count == 0);
		}

		public override ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
		{
			ICodeCompletionCollection   compls;

			lock (objectsSet.SyncRoot)
			{
				compls = base.GetCodeCompletions(fullName, allowedTypes);
			}
			return compls;
		}

		/// <summary>
		/// A run already going for another connection is left alone; one going for cs itself is
		/// cancelled and restarted. Example: cs is current at stage 3; it passes both checks, is
		/// cancelled, progress becomes -1, the lists are cleared and the run starts again from
		/// scratch.
		/// </summary>
		public virtual void StartCacheUpdate(IDataConnectionSupport cs)
		{
			// Is IntelliSense cache loading enabled?
			if (!(bool)ServiceManager.Options.GetValue("LoadDbCompletions"))
				return;

			// Do not do anything if current operation is not finished yet
			if (!updateCache.IsDone && cs != this.connectionSupport)
				return;

			// Patch to prevent loading completions IF current owner is in the initial stage
			// (i.e. loads objects now) and another owner is not in the initial stage

			if (cachedProgress < 0)
			{
				foreach (IDataConnectionSupport disp in connectionSupports)
					if (disp != cs && disp.IsOpen)
						return;
			}

			// Stop updating cache for the previous connection; it is not handed to another one,
			// since cs takes it over here
			if (!updateCache.IsDone)
			{
				updateCache.CancelAndWait();
				cachedProgress = -1;
			}

			// If updating canceled in earliest stage we must refresh list of completion's objects
			if (cachedProgress < 0)
				Clear();

			// Set before Start so UpdateCache locks the connection of cs.
			connectionSupport = cs;

			updateCache.Start();
		}

		/// <summary>
		/// Acts only when cs is the current connection and its run is unfinished. After cancelling,
		/// the first other open connection in add order takes over; cachedProgress is left as it
		/// is, so StartCacheUpdate does not clear the lists and stages already reached are reported
		/// done by CheckAndAdvanceUpdateCacheProgress.
		/// </summary>
		public virtual void StopCacheUpdate(IDataConnectionSupport cs)
		{
			if (connectionSupport == cs && !updateCache.IsDone)
			{
				updateCache.CancelAndWait();

				foreach (IDataConnectionSupport disp in connectionSupports)
					if (disp != cs && disp.IsOpen)
					{
						StartCacheUpdate(disp);
						return;
					}

				cachedProgress = -1;
			}
		}

		/// <summary>
		/// Object types that GetMemberType maps to a type with no list in objectsSet are ignored.
		/// The method returns before the sort on the new thread has finished.
		/// </summary>
		public override void CreateListMember(string name, string owner, string objectType)
		{
			// Get node's type
			long nType = GetMemberType(objectType);

			if (!objectsSet.Contains(nType))
				return;
			// Get list of completions for this type
			DbListMemberCollection list = (DbListMemberCollection) objectsSet[nType];

			CodeCompletion completion = new CodeCompletion(nameConverter.Validate(owner, ValidateOptions.IncludeAny),
							nameConverter.Validate(name, ValidateOptions.IncludeAny), nType, null);

			lock (list)
				list.Add(completion);

			// Sort runs on a separate thread and locks the list it is given.
			sortedList = list;

			Thread thread = new Thread(new ParameterizedThreadStart(SortList));

			// Any culture-dependent comparison in the sort follows ServiceManager.CultureInfo
			// instead of the new thread's default culture.
			thread.CurrentCulture = ServiceManager.CultureInfo;
			thread.CurrentUICulture = ServiceManager.CultureInfo;

			thread.Start(list);
		}

		public override void DropListMember(string name, string owner, string objectType)
		{
			// Get node's type
			long nType = GetMemberType(objectType);

			if (!objectsSet.Contains(nType))
				return;
			// Get list of completions for this type
			DbListMemberCollection list = (DbListMemberCollection) objectsSet[nType];

			// Name and owner are normalized the same way as in CreateListMember, so the lookup
			// matches stored completions.
			int i = list.IndexOf(nameConverter.Validate(name, ValidateOptions.IncludeAny),
										nameConverter.Validate(owner, ValidateOptions.IncludeAny), nType);

			// Any match, including the first slot, is removed from the list.
			if (i >= 0)
				list.RemoveAt(i);
		}

		public override void AlterListMember(string name, string owner, string objectType)
		{
			// Get node's type
			long nType = GetMemberType(objectType);

			if (!objectsSet.Contains(nType))
				return;
			// Get list of completions for this type
			DbListMemberCollection list = (DbListMemberCollection) objectsSet[nType];

			int i = list.IndexOf(nameConverter.Validate(name, ValidateOptions.IncludeAny),
										nameConverter.Validate(owner, ValidateOptions.IncludeAny), nType);

			// Clearing Members forces the member list of this object to be loaded again on next
			// use; same ">= 0" test as DropListMember.
			if (i >= 0)
				list[i].Members = null;
		}

		private void Sort()
		{
			lock (sortedList)
				sortedList.Sort();
		}

		private void SortList(object list)
		{
			lock (list)
				((DbListMemberCollection) list).Sort();
		}

		// Convert db object type name to completion member type
		protected virtual long GetMemberType(string objectType)
		{
			// Any other name, including null, gives 0, which IsNodeInvolveCodeCompletion treats as
			// not taking part in completion.
			switch (objectType)
			{
				case "Table":		return 128;
				case "View":		return 256;
				case "Procedure":	return 2048;
				case "Function":	return 1024;
			}
			return 0;
		}

		/// <summary>
		/// Runs inside UpdateCache with connection already locked; as shown here it only sets the
		/// status text.
		/// </summary>
		protected virtual void GetObjects()
		{
			updateCache.StatusText = SR.BuildingCompletions;
		}

		/// <summary>
		/// The thrown OperationAbortedException ends the run, and UpdateCache_Failed treats it as a
		/// user cancel.
		/// </summary>
		protected virtual void CheckCancelRequest()
		{
			if (updateCache.CancelRequested)
				throw(new JallaRel.DbTools.OperationAbortedException());
		}
		
		// Change current database by completion provider and raise corresponding event
		protected override void ChangeCurrentDatabase(string database)
		{
			currentDatabase = database;

			OnCurrentDatabaseChanged();
		}

		protected IDataReader ExecuteReader(string commandText)
		{
			IDbCommand	command;
			bool		disposeConnection, fatalError = false;

			// Connection is locked here only when no cache update holds one; the flag says this
			// call owns it: the returned reader keeps the lock until it is closed, and a failed
			// call unlocks it in finally.
			if (disposeConnection = (connection == null))
				connection = connectionSupport.LockIDbConnection();

			try
			{
				command				= connectionSupport.CreateCommand(commandText);
				command.Connection	= connection;

				QueryHelper.OutputTextToSqlLog(SqlType.Browse, commandText);

				// While a cache update holds connection, the plain reader is returned and the
				// connection stays owned by the update.
				IDataReader reader = command.ExecuteReader();
				if (disposeConnection)
				{
					// Ownership passes to the LockedReader: clearing the flag and the field stops
					// finally from unlocking a connection the reader still reads from.
					reader = new LockedReader(reader, connectionSupport, connection);
					disposeConnection = false;
					connection = null;
				}
				return reader;
			}
			catch (Exception e)
			{
				// IsFatalError's verdict is handed to UnlockIDbConnection in finally, and only
				// when this call locked the connection.
				if (disposeConnection)
					fatalError = connectionSupport.IsFatalError(e);
				throw;
			}
			finally
			{
				if (disposeConnection)
				{
					connectionSupport.UnlockIDbConnection(connection, fatalError);
					connection = null;
				}
			}
		}

		/// <summary>
		/// A reader on a connection that ExecuteReader locked for it: closing or disposing the reader
		/// unlocks the connection, so no one else runs a command on it while its rows are read.
		/// </summary>
		private class LockedReader : IDataReader
		{
			private readonly IDataReader reader;
			private readonly IDataConnectionSupport support;
			private IDbConnection connection;

			public LockedReader(IDataReader reader, IDataConnectionSupport support, IDbConnection connection)
			{
				this.reader = reader;
				this.support = support;
				this.connection = connection;
			}

			/// <summary>
			/// Nulling the field makes Close followed by Dispose unlock only once.
			/// </summary>
			private void Unlock()
			{
				if (connection != null)
				{
					support.UnlockIDbConnection(connection, false);
					connection = null;
				}
			}

			/// <summary>
			/// finally unlocks the connection even when closing the inner reader throws.
			/// </summary>
			public void Close() { try { reader.Close(); } finally { Unlock(); } }
			public void Dispose() { try { reader.Dispose(); } finally { Unlock(); } }

			/// <summary>
			/// The remaining members forward to the wrapped reader unchanged.
			/// </summary>
			public int Depth { get { return reader.Depth; } }
			public bool IsClosed { get { return reader.IsClosed; } }
			public int RecordsAffected { get { return reader.RecordsAffected; } }
			public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
			public bool NextResult() { return reader.NextResult(); }
			public bool Read() { return reader.Read(); }
			public int FieldCount { get { return reader.FieldCount; } }
			public object this[int i] { get { return reader[i]; } }
			public object this[string name] { get { return reader[name]; } }
			public bool GetBoolean(int i) { return reader.GetBoolean(i); }
			public byte GetByte(int i) { return reader.GetByte(i); }
			public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
			public char GetChar(int i) { return reader.GetChar(i); }
			public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
			public IDataReader GetData(int i) { return reader.GetData(i); }
			public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
			public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
			public decimal GetDecimal(int i) { return reader.GetDecimal(i); }
			public double GetDouble(int i) { return reader.GetDouble(i); }
			public Type GetFieldType(int i) { return reader.GetFieldType(i); }
			public float GetFloat(int i) { return reader.GetFloat(i); }
			public Guid GetGuid(int i) { return reader.GetGuid(i); }
			public short GetInt16(int i) { return reader.GetInt16(i); }
			public int GetInt32(int i) { return reader.GetInt32(i); }
			public long GetInt64(int i) { return reader.GetInt64(i); }
			public string GetName(int i) { return reader.GetName(i); }
			public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
			public string GetString(int i) { return reader.GetString(i); }
			public object GetValue(int i) { return reader.GetValue(i); }
			public int GetValues(object[] values) { return reader.GetValues(values); }
			public bool IsDBNull(int i) { return reader.IsDBNull(i); }
		}

		/// <summary>
		/// A connection still held from a previous run is unlocked before a fresh one is locked;
		/// the fresh one stays locked after GetObjects so its release is left to the Failed and
		/// Done handlers.
		/// </summary>
		private void UpdateCache()
		{
			if (connection != null)
			{
				connectionSupport.UnlockIDbConnection(connection, false);
				firstConnectionOpened = true;
			}

			connection = connectionSupport.LockIDbConnection();

			GetObjects();
		}

		/// <summary>
		/// Aborted runs return early and leave connection set, so UpdateCache_Done unlocks it; for
		/// other failures the connection is unlocked here and the field cleared, so Done finds
		/// nothing left to release.
		/// </summary>
		private void UpdateCache_Failed(object sender, AsyncExceptionEventArgs e)
		{
			// Ignore all exceptions if canceled by user
			if (e.Exception is OperationAbortedException)
			{
				Tracer.WriteLine("Cache update was aborted.");
				return;
			}

			cachedProgress = -1;

			connectionSupport.UnlockIDbConnection(connection, connectionSupport.IsFatalError(e.Exception));
			connection = null;

			OnLoadError(new ThreadExceptionEventArgs(e.Exception));
		}

		/// <summary>
		/// Resetting to -1 makes the next StartCacheUpdate clear the lists and start from the first
		/// stage.
		/// </summary>
		private void UpdateCache_Completed(object sender, AsyncOperationEventArgs e)
		{
			cachedProgress = -1;
			updateCache.StatusText = GlossaryRes.Ready;
		}

		private void UpdateCache_Done(object sender, AsyncOperationEventArgs e)
		{
			if (connection != null && !firstConnectionOpened)
			{
				connectionSupport.UnlockIDbConnection(connection, false);
				connection = null;
			}
			firstConnectionOpened = false;
		}

		/// <summary>
		/// Returns null for a missing list unless ifNotFoundAdd is true, in which case a new list
		/// is stored under completionType.
		/// </summary>
		private DbListMemberCollection GetObjectList(long completionType, bool ifNotFoundAdd)
		{
			DbListMemberCollection list;

			list = objectsSet[completionType] as DbListMemberCollection;

			if (list == null)
			{
				if (ifNotFoundAdd)
				{
					list = new DbListMemberCollection(true, true);
					objectsSet[completionType] = list;
				}
			}
			return list;
		}

		/// <summary>
		/// The node itself counts; if no node up the chain holds an IDbObject, CurrentDatabase is
		/// the owner.
		/// </summary>
		private string GetOwnerName(INode node)
		{
			while (node != null && !(node.NodeObject is IDbObject))
				node = node.ParentNode;

			return (node == null) ? CurrentDatabase : ((IDbObject)node.NodeObject).Name;
		}

		/// <summary>
		/// NodeObject must be an IDbObject or the cast throws; the name is normalized for
		/// comparison while DisplayText keeps it as the hierarchy shows it.
		/// </summary>
		private ICodeCompletion CreateNodeCompletion(long completionType, INode node)
		{
			IDbObject dbo = (IDbObject) node.NodeObject;

			CodeCompletion cc = new CodeCompletion(dbo.Owner, nameConverter.Validate(dbo.Name, ValidateOptions.IncludeAny), completionType, null);

			cc.DisplayText = dbo.Name;
			cc.ConnectionSupport = ConnectionSupport;

			return cc;
		}

		/// <summary>
		/// Writes the queues in a fixed order: removals, then additions, then collection
		/// invalidations, clearing each queue after its pass.
		/// </summary>
		private void WriteInvalidatedBranches()
		{
			if (isNodeRefreshing)
				return;

			// Write completion invalidation due to dropping database objects
			
			foreach (long completionType in hashRemoved.Keys)
			{
				ArrayList removedSpaceNames = (ArrayList) hashRemoved[completionType];

				DbListMemberCollection list = GetObjectList(completionType, false);

				// index is not reset between items, so the sorted removals take one forward walk:
				// list [a,b,c,d] with removals [b,d] drops b at 1, leaving index 1, then walks to
				// d at 2. A missing item sends index back to 0 for the next one.
				int index = 0;

				if (list != null)
				{
					IComparer comparer = list.Comparer;
					
					// Both passes rely on the list sorted by its comparer: removals and inserts
					// walk forward with one index, so the queued items are sorted the same way.
					list.Sort(comparer);
					removedSpaceNames.Sort(comparer);

					lock (list.SyncRoot)
						foreach (CodeCompletion completion in removedSpaceNames)
						{
							while (index < list.Count && comparer.Compare(completion, list[index]) != 0)
								index++;

							if (index < list.Count)
								list.RemoveAt(index);
							else
							{
								index = 0;
								Tracer.WriteInfoLine(String.Format("Code completion \"{0}.{1}\" cannot be removed from completion list," +
									" as result of removing node in DB hierarchy, 'cos it was not found there.", completion.Parent, completion.Name));
							}
						}
				}
			}

			hashRemoved.Clear();

			// Write completion invalidation due to creating database objects
			foreach (long completionType in hashAdded.Keys)
			{
				ArrayList addedSpaceNames = (ArrayList) hashAdded[completionType];

				// Get or create object
				DbListMemberCollection list = GetObjectList(completionType, true);

				// Each item goes before the first element that is not smaller, and index carries
				// on for the next sorted item: list [a,c] with [b,d] inserts b at 1 giving
				// [a,b,c], then d at 3. An equal element already present is kept, so the item is
				// added beside it.
				int index = 0;
				lock (list.SyncRoot)
				{
					IComparer comparer = list.Comparer;
					
					list.Sort(comparer);
					addedSpaceNames.Sort(comparer);
					
					foreach (CodeCompletion completion in addedSpaceNames)
					{
						while (index < list.Count && comparer.Compare(completion, list[index]) > 0)
							index++;

						list.Insert(index, completion);
					}
				}
			}

			hashAdded.Clear();

			// Invalidate children of passed collection

			foreach (string ownerName in databaseCache.Keys)
			{
				Hashtable invalidatedCollections = (Hashtable) databaseCache[ownerName];

				foreach (long completionType in invalidatedCollections.Keys)
				{
					object arguments = invalidatedCollections[completionType];

					InvalidateCollectionChildren(completionType, ownerName,
						(arguments is INode) ? (INode) arguments : (INode) ((DictionaryEntry) arguments).Key,
						(arguments is INode) ? null : (ArrayList) ((DictionaryEntry) arguments).Value);
				}

				invalidatedCollections.Clear();
			}

			databaseCache.Clear();
		}

		/// <summary>
		/// Merges the hierarchy's current children into the sorted list of this type; for type
		/// 16384 the children are read from the collection's parent node. Example: cached [a(db1),
		/// c(db2)], children of db1 [b]: a is removed as an owner match, b is inserted, c is kept
		/// as another owner's; matching items have Members cleared.
		/// </summary>
		private void InvalidateCollectionChildren(long completionType, string invalidatedDatabase, INode collectionNode, ArrayList invalidatedMembers)
		{
			IList nodeChildren = collectionNode.ParentHierarchy.GetChildren((completionType == 16384) ? collectionNode.ParentNode : collectionNode);
			ArrayList childrenObjectNames = new ArrayList();
			ICodeCompletion completion;

			foreach (INode node in nodeChildren)
			{
				completion = CreateNodeCompletion(completionType, node);
				childrenObjectNames.Add(completion);
			}

			DbListMemberCollection collection = GetObjectList(completionType, true);

			lock (collection.SyncRoot)
			{
				int nodeIndex = 0, cacheIndex = 0;

				IComparer comparison = collection.Comparer;

				childrenObjectNames.Sort(comparison);
				// BinarySearch below needs invalidatedMembers sorted with the same comparer.
				if (invalidatedMembers != null)
					invalidatedMembers.Sort(comparison);
				
				while (true)
				{
					ICodeCompletion cachedItem = (nodeIndex < collection.Count) ? collection[nodeIndex] : null;
					ICodeCompletion nodeObjectName = (cacheIndex < childrenObjectNames.Count) ? (ICodeCompletion) childrenObjectNames[cacheIndex] : null;

					if (cachedItem == null && nodeObjectName == null)
						break;

					int comparisonValue;

					if (cachedItem == null)
						comparisonValue = -1;
					else if (nodeObjectName == null)
						comparisonValue = 1;
					else
						comparisonValue = comparison.Compare(nodeObjectName, cachedItem);
					
					if (comparisonValue < 0)
					{
						collection.Insert(nodeIndex, nodeObjectName);
						cacheIndex++;
						nodeIndex++;
					}
					else if (comparisonValue > 0)
					{
						// A cached item with no matching child is kept when it belongs to another
						// owner, except for type 16384, where it is always removed.
						if (cachedItem.Parent != invalidatedDatabase && completionType != 16384)
							nodeIndex++;
						else
							collection.RemoveAt(nodeIndex);
					}
					else
					{
						// Skip invalidation if certain members are kept in track AND this name does not belong to missing ones
						if (invalidatedMembers == null || invalidatedMembers.BinarySearch(cachedItem, comparison) >= 0)
							cachedItem.Members = null;
						cacheIndex++;
						nodeIndex++;
					}
				}
			}

			// Free memory
			childrenObjectNames.Clear();
		}

		/// <summary>
		/// Returns true only for a DbObjectCollection node whose type name maps to a nonzero type;
		/// childNode is not used here, and callers use node after the call, since it is passed by
		/// reference.
		/// </summary>
		protected virtual bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
		{
			completionType = 0;

			if (node != null && node.NodeObject is DbObjectCollection)
				completionType = GetMemberType(((DbObjectCollection)node.NodeObject).DbObjectTypeName);

			return !(completionType == 0);
		}

		protected virtual void MarkNodeChanged(INode collectionNode, INode changedNode, long completionType)
		{
			// Type 16384 entries are all filed under an empty owner name; other types use the
			// owning object's name.
			string ownerName = (completionType == 16384) ? String.Empty : GetOwnerName(collectionNode);

			Hashtable dbCache = (Hashtable) databaseCache[ownerName];

			if (dbCache == null)
				databaseCache[ownerName] = dbCache = new Hashtable();

			object storedItem = dbCache[completionType];

			// A null changedNode marks the whole collection: the node replaces any pending list,
			// whose items are cleared.
			if (changedNode == null && completionType != 16384)
			{
				if (storedItem is DictionaryEntry)
				{
					DictionaryEntry badData = (DictionaryEntry)storedItem;

					((ArrayList) badData.Value).Clear();
				}
				dbCache[completionType] = collectionNode;
				return;
			}

			// Ignore already invalidated collections - they only need children invalidation

			if (!(storedItem is INode))
			{
				DictionaryEntry collectionProperties;

				if (storedItem == null)
					dbCache[completionType] = collectionProperties = new DictionaryEntry(collectionNode, new ArrayList());
				else
					collectionProperties = (DictionaryEntry) storedItem;
				

				ArrayList itemsInvolve = (ArrayList) collectionProperties.Value;

				itemsInvolve.Add(CreateNodeCompletion(completionType, (completionType != 16384) ? changedNode : collectionNode));
			}
		}

		private void NodeRefreshStarted(object sender, NodeEventArgs e)
		{
			isNodeRefreshing = true;
		}
		// Raised after refreshing child nodes
		private void NodeRefreshed(object sender, EventArgs e)
		{
			isNodeRefreshing = false;
			WriteInvalidatedBranches();
		}

		/// <summary>
		/// Here the invalidated node itself is the collection, while the change and add handlers
		/// test the parent of the affected node.
		/// </summary>
		private void NodeChildrenInvalidated(object sender, NodeEventArgs e)
		{
			INode node = e.Node;

			long completionType;

			if (IsNodeInvolveCodeCompletion(ref node, null, out completionType))
			{
				MarkNodeChanged(node, null, completionType);
				WriteInvalidatedBranches();
			}
		}

		private void NodeChanged(object sender, NodeEventArgs e)
		{
			INode node = e.Node.ParentNode;

			long completionType;

			if (IsNodeInvolveCodeCompletion(ref node, e.Node, out completionType))
			{
				MarkNodeChanged(node, e.Node, completionType);
				WriteInvalidatedBranches();
			}
		}

		/// <summary>
		/// The new completion is queued and written at once unless a refresh is running.
		/// </summary>
		private void NodeAdded(object sender, NodeAddedEventArgs e)
		{
			long			completionType;
			INode			parentNode = e.NewNode.ParentNode;

			if (IsNodeInvolveCodeCompletion(ref parentNode, e.NewNode, out completionType))
			{
				// Add to node ancestors
				ArrayList addedNodesList = hashAdded[completionType] as ArrayList;

				if (addedNodesList == null)
				{
					addedNodesList = new ArrayList();
					hashAdded[completionType] = addedNodesList;
				}

				addedNodesList.Add(CreateNodeCompletion(completionType, e.NewNode));

				WriteInvalidatedBranches();
			}
		}

		private void NodeDeleted(object sender, NodeEventArgs e)
		{
			long completionType;
			INode parentNode = e.Node.ParentNode;

			if (IsNodeInvolveCodeCompletion(ref parentNode, e.Node, out completionType))
			{
				ArrayList removedNodesList = hashRemoved[completionType] as ArrayList;

				if (removedNodesList == null)
				{
					removedNodesList = new ArrayList();
					hashRemoved[completionType] = removedNodesList;
				}

				removedNodesList.Add(CreateNodeCompletion(completionType, e.Node));

				WriteInvalidatedBranches();
			}
		}

		/// <summary>
		/// Only expanded collection nodes count. Every cached completion of that type whose Parent
		/// equals the owner name is removed, walking backward so RemoveAt does not skip items.
		/// </summary>
		private void NodeChildrenRemoved(object sender, NodeEventArgs e)
		{
			INode node = e.Node;

			long completionType;

			if (node != null && node.IsExpanded && IsNodeInvolveCodeCompletion(ref node, null, out completionType))
			{
				string ownerName = GetOwnerName(node);

				DbListMemberCollection list = GetObjectList(completionType, false);

				if (list != null)
				{
					lock (list.SyncRoot)
					{
						for (int i = list.Count - 1; i >= 0; i--)
						{
							if (list[i].Parent == ownerName)
								list.RemoveAt(i);
						}
					}
				}
			}
		}
	}
}
