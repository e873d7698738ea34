/*
 * Keeps IntelliSense completion lists of database tables, views, procedures and functions in step
 * with registered connections and their object hierarchies. Hierarchy events queue added and
 * deleted items in insertedNodes and removedNodes and changed collections in changedNodes, and
 * UpdateCollections merges those queues into the sorted lists held in objectsSet. A full load runs
 * through asyncUpdateCache: StartCacheUpdate starts it for one connection, UpdateCache locks that
 * connection into lockedConnection on the worker thread and calls GetObjects, and the Done,
 * Completed and Failed handlers release the lock and reset autoUpdateCacheLevel. ExecuteQuery
 * reuses that locked connection or locks one per query and hands the lock to the returned reader.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbEditors;
using DbObjectCollection = JallaRel.DbTools.DbObjects.DbObjectCollection;
using System.Collections.Generic;

internal class ObjectCompletionCache : CompletionProvider
{
	/// <summary>
	/// The single background load operation; IsDone and CancelRequested on it gate
	/// StartCacheUpdate, StopCacheUpdate and CheckCancelRequest.
	/// </summary>
	private CacheUpdateOperation asyncUpdateCache;

	/// <summary>
	/// Every registered connection; StartCacheUpdate and StopCacheUpdate scan it for other open
	/// connections, and UnregisterConnection reports when it becomes empty.
	/// </summary>
	private ArrayList connectionSupports = new ArrayList();
	/// <summary>
	/// -1 means no load level reached; TryBeginLoad raises it, and success, failure, a cancel in
	/// StartCacheUpdate, or a stop with no other open connection set it back to -1.
	/// StartCacheUpdate clears the lists only while it is below zero.
	/// </summary>
	private int autoUpdateCacheLevel = -1;

	/// <summary>
	/// The connection being loaded or last loaded; the first registered one until StartCacheUpdate
	/// switches it. ExecuteQuery and UpdateCache run against it.
	/// </summary>
	protected IDataConnectionSupport activeConnection;
	/// <summary>
	/// Non-null while a connection is held locked, either by UpdateCache across a load or briefly
	/// inside ExecuteQuery; ExecuteQuery reuses it instead of locking again.
	/// </summary>
	protected IDbConnection lockedConnection;
	/// <summary>
	/// Taken from the first registered connection whose string makes it non-empty; later
	/// registrations leave it alone.
	/// </summary>
	private string switchConnectionString;

	/// <summary>
	/// True between a hierarchy's RefreshStarted and Refreshed events; UpdateCollections returns
	/// early meanwhile, so queued changes pile up and are merged once in HierarchyRefreshed.
	/// </summary>
	private bool ignoreHierarchyEvents = false;
	private CompletionList listToSort;
	/// <summary>
	/// Keyed by completion type; each value is an ArrayList of completion items waiting for
	/// UpdateCollections. removedNodes has the same shape.
	/// </summary>
	private Hashtable insertedNodes = new Hashtable();
	private Hashtable removedNodes = new Hashtable();
	/// <summary>
	/// Keyed by database name (empty for type 16384), then by completion type. A value is either
	/// the collection INode, meaning reload the whole collection, or a DictionaryEntry of that node
	/// and an ArrayList of changed items whose Members get reset.
	/// </summary>
	private Hashtable changedNodes = new Hashtable();

	public ObjectCompletionCache()
	{
		// UpdateCache becomes the operation's work; the three handlers release the connection lock
		// and reset state when it ends.
		this.asyncUpdateCache = new CacheUpdateOperation(new UpdateCacheDelegate(this.UpdateCache));
		this.asyncUpdateCache.Completed += new AsyncOperationEventHandler(this.OnUpdateCacheCompleted);
		this.asyncUpdateCache.Failed += new AsyncExceptionEventHandler(this.OnUpdateCacheError);
		this.asyncUpdateCache.Done += new AsyncOperationEventHandler(this.OnUpdateCacheDone);
	}

	public override IDataConnectionSupport ConnectionSupport
	{
		get { return activeConnection; }
	}

	private void HierarchyRefreshStarted(object sender, NodeEventArgs e)
	{
		this.ignoreHierarchyEvents = true;
	}

	private void HierarchyRefreshed(object sender, EventArgs e)
	{
		this.ignoreHierarchyEvents = false;
		// Changes queued while the refresh ran are applied now that the flag is clear.
		UpdateCollections();
	}

	internal string GetConnectionString()
	{
		return switchConnectionString;
	}

	/// <summary>
	/// Lets each load step run once, in rising order: from -1, TryBeginLoad(0) returns true and
	/// stores 0, a second TryBeginLoad(0) returns false, and TryBeginLoad(1) returns true. A
	/// pending cancel throws OperationAbortedException first.
	/// </summary>
	protected bool TryBeginLoad(int level)
	{
		CheckCancelRequest();
		if (level <= autoUpdateCacheLevel)
			return false;
		autoUpdateCacheLevel = level;
		return true;
	}

	public void RegisterConnection(IDataConnectionSupport cs)
	{
		connectionSupports.Add(cs);
		// The first registered connection becomes active until StartCacheUpdate picks another.
		if (activeConnection == null)
			activeConnection = cs;
		if (MiscUtils.IsEmpty(switchConnectionString))
			switchConnectionString = cs.ConnectionString;

		// Seven hierarchy events are routed to handlers here; UnregisterConnection detaches the
		// same seven.
		cs.Hierarchy.RefreshStarted += new NodeEventHandler(this.HierarchyRefreshStarted);
		cs.Hierarchy.Refreshed += new EventHandler(this.HierarchyRefreshed);
		cs.Hierarchy.NodeAdded += new NodeAddedEventHandler(this.HierarchyNodeAdded);
		cs.Hierarchy.NodeChanged += new NodeEventHandler(this.HierarchyNodeChanged);
		cs.Hierarchy.NodeDeleted += new NodeEventHandler(this.HierarchyNodeDeleted);
		cs.Hierarchy.NodeChildrenInvalidated += new NodeEventHandler(this.HierarchyNodeChildrenInvalidated);
		cs.Hierarchy.NodeChildrenRemoved += new NodeEventHandler(this.HierarchyNodeChildrenRemoved);
	}

	public bool UnregisterConnection(IDataConnectionSupport cs)
	{
		cs.Hierarchy.RefreshStarted -= new NodeEventHandler(this.HierarchyRefreshStarted);
		cs.Hierarchy.Refreshed -= new EventHandler(this.HierarchyRefreshed);
		cs.Hierarchy.NodeAdded -= new NodeAddedEventHandler(this.HierarchyNodeAdded);
		cs.Hierarchy.NodeChanged -= new NodeEventHandler(this.HierarchyNodeChanged);
		cs.Hierarchy.NodeDeleted -= new NodeEventHandler(this.HierarchyNodeDeleted);
		cs.Hierarchy.NodeChildrenInvalidated -= new NodeEventHandler(this.HierarchyNodeChildrenInvalidated);
		cs.Hierarchy.NodeChildrenRemoved -= new NodeEventHandler(this.HierarchyNodeChildrenRemoved);

		connectionSupports.Remove(cs);

		// True tells the caller that no connection is left registered.
		return connectionSupports.Count == 0;
	}

	#region Intellisense methods

	public override ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
	{
		// Holding the objects set's SyncRoot serializes this lookup with any other code that locks
		// the same root.
		lock (this.objectsSet.SyncRoot)
		{
			return base.GetCodeCompletions(fullName, allowedTypes);
		}
	}

	/// <summary>
	/// Starts a full load from cs when the LoadDbCompletions option is on; the guards below decide
	/// whether cs may take over.
	/// </summary>
	public virtual void StartCacheUpdate(IDataConnectionSupport cs)
	{
		if (!(bool)ServiceManager.Options.GetValue("LoadDbCompletions"))
			return;
		// While a load is running, a request from any connection other than the active one is
		// ignored.
		if (!this.asyncUpdateCache.IsDone && cs != this.activeConnection) return;
		// With no level loaded yet, any other open registered connection makes this call return
		// without starting anything.
		if (this.autoUpdateCacheLevel < 0)
		{
			foreach (IDataConnectionSupport cs2 in this.connectionSupports)
			{
				if (cs2 != cs && cs2.IsOpen)
					return;
			}
		}

		// Cancelling and waiting for the running load, then resetting the level, makes the new run
		// start from -1.
		if (!this.asyncUpdateCache.IsDone)
		{
			this.asyncUpdateCache.CancelAndWait();
			this.autoUpdateCacheLevel = -1;
		}
		// Clear runs whenever the level is below zero, which includes right after the cancel
		// above.
		if (this.autoUpdateCacheLevel < 0)
			Clear();
		this.activeConnection = cs;
		
		this.asyncUpdateCache.Start();
	}

	/// <summary>
	/// Acts only when cs is active and a load is running. After cancelling, loading passes to the
	/// first other open connection through StartCacheUpdate with the level left as it was; with
	/// none open, the level is reset to -1.
	/// </summary>
	public virtual void StopCacheUpdate(IDataConnectionSupport cs)
	{
		if (this.activeConnection == cs && !this.asyncUpdateCache.IsDone)
		{
			this.asyncUpdateCache.CancelAndWait();
			foreach (IDataConnectionSupport cs2 in this.connectionSupports)
			{
				if (cs2 != cs && cs2.IsOpen)
				{
					StartCacheUpdate(cs2);
					return;
				}
			}

			this.autoUpdateCacheLevel = -1;
		}
	}

	/// <summary>
	/// Adds an item for a newly created object to the list of its type; types GetMemberType maps to
	/// 0, or whose list was never created, are skipped. Owner and name both pass through
	/// nameConverter.Validate with Quotable and Simple.
	/// </summary>
	public override void CreateListMember(string name, string owner, string objectType)
	{
		long memberType = GetMemberType(objectType);
		if (!this.objectsSet.Contains(memberType))
			return;
		CompletionList list = (CompletionList)this.objectsSet[memberType];
		CompletionItem newMember = new CompletionItem(nameConverter.Validate(owner, ValidateOptions.Quotable | ValidateOptions.Simple), nameConverter.Validate(name, ValidateOptions.Quotable | ValidateOptions.Simple), memberType, null);
		lock (list.SyncRoot)
		{
			list.Add(newMember);
		}
		// Sorting runs on a separate thread that sorts this list under its lock.
		this.listToSort = list;
		Thread th = new Thread(delegate() { lock (list.SyncRoot) { list.Sort(); } });
		// The sorting thread uses ServiceManager's culture, so string comparisons during the sort
		// follow it rather than the thread default.
		th.CurrentCulture = ServiceManager.CultureInfo;
		th.Start();
	}

	/// <summary>
	/// Removes the database object from IntelliSense cache.
	/// </summary>
	/// <param name="name">The name.</param>
	/// <param name="owner">The owner.</param>
	/// <param name="objectType">Type of the object.</param>
	public override void DropListMember(string name, string owner, string objectType)
	{
		// Name and owner get the same nameConverter.Validate options that CreateListMember uses
		// when building items.
		long memberType = GetMemberType(objectType);
		if (!this.objectsSet.Contains(memberType))
			return;
		CompletionList list = (CompletionList)this.objectsSet[memberType];
		int index = list.a(nameConverter.Validate(name, ValidateOptions.Quotable | ValidateOptions.Simple), nameConverter.Validate(owner, ValidateOptions.Quotable | ValidateOptions.Simple), memberType);
		// An item found at any valid index is removed.
		if (index >= 0)
			list.RemoveAt(index);
	}


	/// <summary>
	/// Invalidates list of columns, if database object is invalidated.
	/// </summary>
	/// <param name="name">The name.</param>
	/// <param name="owner">The owner.</param>
	/// <param name="objectType">Type of the object.</param>
	public override void AlterListMember(string name, string owner, string objectType)
	{
		long memberType = GetMemberType(objectType);
		if (!this.objectsSet.Contains(memberType))
			return;
		CompletionList list = (CompletionList)this.objectsSet[memberType];
		int index = list.a(nameConverter.Validate(name, ValidateOptions.Quotable | ValidateOptions.Simple), nameConverter.Validate(owner, ValidateOptions.Quotable | ValidateOptions.Simple), memberType);
		// Only the item's cached Members are dropped; the item stays in the list.
		if (index >= 0)
			((CompletionItem)list[index]).Members = null;
	}

	private void SortList()
	{
		lock (this.listToSort)
		{
			this.listToSort.Sort();
		}
	}

	#endregion // Intellisense methods

	#region Data reading methods

	/// <summary>
	/// Returns the long constant, representing any list of completion objects by 
	/// database object type name, given in <paramref name="objectType"/> parameter.
	/// </summary>
	/// <param name="objectType">Full type name of a database object.</param>
	/// <returns>A completion type constant.</returns>
	protected virtual long GetMemberType(string objectType)
	{
		// Unknown names return 0, which IsNodeInvolveCodeCompletion treats as not part of
		// completion. The value 16384, handled specially in UpdateCompletionList and
		// MarkNodeChanged, is not returned by this base version.
		switch (objectType)
		{
			case "Table":
				return 128L;
			case "View":
				return 256L;
			case "Procedure":
				return 2048L;
			case "Function":
				return 1024L;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Base version only sets the status text; UpdateCache calls it on the worker thread with the
	/// connection already locked, so queries that overrides run through ExecuteQuery reuse that
	/// lock.
	/// </summary>
	protected virtual void GetObjects()
	{
		asyncUpdateCache.StatusText = ResourceStrings2.af0();
	}

	/// <summary>
	/// OnUpdateCacheError recognises the thrown OperationAbortedException and only traces it.
	/// </summary>
	protected virtual void CheckCancelRequest()
	{
		if (this.asyncUpdateCache.CancelRequested)
			throw new OperationAbortedException();
	}

	#endregion // Data reading methods

	/// <summary>
	/// The name is stored before the notification, so handlers already see the new value.
	/// </summary>
	protected override void ChangeCurrentDatabase(string database)
	{
		currentDatabase = database;
		OnCurrentDatabaseChanged();
	}

	/// <summary>
	/// Выполняет команду SQL, заданную в <paramref name="sqlStr"/>, на соединении 
	/// <see cref="lockedConnection"/>, блокируя его, если оно ещё не заблокировано.
	/// </summary>
	/// <param name="sqlStr">sql команда, которая будет выполняться.</param>
	/// <returns></returns>
	protected IDataReader ExecuteQuery(string sqlStr)
	{
		// A connection that is already locked belongs to the cache update and is reused. A lock
		// taken here stays with the returned reader until it is closed; a failed query releases it
		// in finally.
		bool needUnlock = this.lockedConnection == null;
		// Only computed for a lock taken here; it tells UnlockIDbConnection whether the failure
		// was fatal for the connection.
		bool callFatalError = false;
		if (needUnlock)
		{
			lockedConnection = activeConnection.LockIDbConnection();
		}

		try
		{
			IDbCommand tempCommand = activeConnection.CreateCommand(sqlStr);
			tempCommand.Connection = lockedConnection;

			QueryHelper.OutputTextToSqlLog(SqlType.Query, sqlStr);

			IDataReader result = tempCommand.ExecuteReader();
			if (needUnlock)
			{
				result = new LockedReader(result, activeConnection, lockedConnection);
				// Clearing needUnlock keeps finally from unlocking the connection the reader now
				// uses, and clearing lockedConnection lets the next call lock afresh.
				needUnlock = false;
				lockedConnection = null;
			}

			return result;
		}
		catch (Exception ex)
		{
			// A query on the cache update's own locked connection rethrows without unlocking;
			// OnUpdateCacheError or OnUpdateCacheDone releases that lock.
			if (needUnlock)
			{
				callFatalError = activeConnection.IsFatalError(ex);
			}
			throw;
		}
		finally
		{
			if (needUnlock)
			{
				activeConnection.UnlockIDbConnection(this.lockedConnection, callFatalError);
				this.lockedConnection = null;
			}
		}
	}

	/// <summary>
	/// A reader on a connection that ExecuteQuery locked for it: closing or disposing the reader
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
		/// The connection is nulled after the first unlock, so Close and Dispose together, or
		/// either called twice, unlock once, never reporting a fatal error.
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
		/// Unlock runs in finally so the lock is released even if closing the inner reader throws.
		/// </summary>
		public void Close() { try { reader.Close(); } finally { Unlock(); } }
		public void Dispose() { try { reader.Dispose(); } finally { Unlock(); } }

		/// <summary>
		/// Each remaining member forwards straight to the wrapped reader.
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

	#region Async update cache methods

	/// <summary>
	/// Выполняется в потоке обновления кеша.
	/// </summary>
	private void UpdateCache()
	{
		// A lock kept from an earlier run is released before a new one is taken, and the flag set
		// here makes this run's OnUpdateCacheDone keep the new lock instead of releasing it.
		if (lockedConnection != null)			
		{
		  activeConnection.UnlockIDbConnection(lockedConnection, false);
		  //Keep isolation level!
		  switchedIsolationLevel = true;
		}
				  
		// The lock stays in lockedConnection for the whole load, so ExecuteQuery calls made from
		// GetObjects reuse it.
		lockedConnection = activeConnection.LockIDbConnection();
		GetObjects();
	}

	/// <summary>
	///  The variable shows us, whether or not IDbConnection have been switched by 
	///  DbExplorer.
	/// </summary>
	private bool switchedIsolationLevel = false;

	/// <summary>
	/// A cancel is only traced, leaving level and lock to StartCacheUpdate, StopCacheUpdate and
	/// OnUpdateCacheDone. Any other error resets the level, releases the lock, passing whether the
	/// error is fatal for the connection, and reports the exception through OnLoadError.
	/// </summary>
	private void OnUpdateCacheError(object sender, AsyncExceptionEventArgs e)
	{
		if (e.Exception is OperationAbortedException)
		{
			Tracer.WriteLine("Cache update was aborted.");
			return;
		}

		autoUpdateCacheLevel = -1;
		activeConnection.UnlockIDbConnection(lockedConnection, activeConnection.IsFatalError(e.Exception));
		lockedConnection = null;

		OnLoadError(new ThreadExceptionEventArgs(e.Exception));
	}

	private void OnUpdateCacheCompleted(object sender, AsyncOperationEventArgs e)
	{
		// Resetting to -1 after success means the next StartCacheUpdate clears the lists and loads
		// every level again.
		autoUpdateCacheLevel = -1;
		this.asyncUpdateCache.StatusText = GlossaryRes.Ready;
	}

	/// <summary>
	/// Runs after either outcome. The lock is released unless UpdateCache set the flag in this run;
	/// the flag is reset either way, so only the run that set it keeps its lock.
	/// </summary>
	private void OnUpdateCacheDone(object sender, AsyncOperationEventArgs e)
	{
		if (lockedConnection != null && !switchedIsolationLevel) //Keep isolation level
		{
			activeConnection.UnlockIDbConnection(lockedConnection, false);
			lockedConnection = null;
		}
		//Prepare variable for the next call!
		switchedIsolationLevel = false;
	}
	#endregion // Async update cache methods


	/// <summary>
	/// Returns the list stored under memberType; when absent it returns null, or with add set
	/// creates an empty CompletionList and stores it first.
	/// </summary>
	private CompletionList GetCompletionList(long memberType, bool add)
	{
		CompletionList result = objectsSet[memberType] as CompletionList;
		if (result == null)
		{
			if (add)
			{
				result = new CompletionList(true, true);
				objectsSet[memberType] = result;
			}
		}
		return result;
	}

	/// <summary>
	/// Walks up from node, the node itself included, to the first whose object is an IDbObject and
	/// returns that object's name; with none on the path it falls back to CurrentDatabase.
	/// </summary>
	private string GetDatabaseName(INode node)
	{
		INode curr = node;
		while (curr != null && !(curr.NodeObject is IDbObject))
			curr = curr.ParentNode;

		if (curr == null)
			return CurrentDatabase;
		else
			return ((IDbObject)curr.NodeObject).Name;
	}

	/// <summary>
	/// Возвращает автодополнения для объекта по указанному типу и узлу.
	/// </summary>
	/// <param name="memberType">Тип объекта.</param>
	/// <param name="node">Узел.</param>
	/// <returns></returns>
	private ICodeCompletion CreateCompletionForNode(long memberType, INode node)
	{
		// Parent is the object's owner and Name its validated name, while DisplayText keeps the
		// raw name. The cast requires every node passed in to hold an IDbObject.
		IDbObject dbObject = (IDbObject)node.NodeObject;
		CompletionItem result = new CompletionItem(dbObject.Owner, nameConverter.Validate(dbObject.Name, ValidateOptions.Quotable | ValidateOptions.Simple), memberType, null);
		result.DisplayText = dbObject.Name;
		result.b(ConnectionSupport);
		return result;
	}

	/// <summary>
	/// Applies the queues in a fixed order: removals, then insertions, then changed collections.
	/// Each queue is emptied after its pass, so an event is applied once.
	/// </summary>
	private void UpdateCollections()
	{
		if (this.ignoreHierarchyEvents)
			return;
		// удаление
		foreach (long memberType in this.removedNodes.Keys)
		{
			// Both lists are sorted with comp so one forward scan with idx can match each removed
			// item. Example: list [A,B,C,D], removed [B,D]: B is found at 1 and removed, giving
			// [A,C,D]; scanning on from 1, D is found at 2 and removed. An item not found resets
			// idx to 0 and is only traced.
			ArrayList insertedList = (ArrayList)this.removedNodes[memberType];
			CompletionList list = GetCompletionList(memberType, false);
			int idx = 0;
			// When no list exists for the type, its queued removals are dropped with the queue.
			if (list != null)
			{
				IComparer comp = list.a();
				list.Sort(comp);
				insertedList.Sort(comp);
				lock (list.SyncRoot)
				{
					foreach (CompletionItem cc in insertedList)
					{
						for (; idx < list.Count && comp.Compare(cc, list[idx]) != 0; idx++);
						if (idx < list.Count)
							list.RemoveAt(idx);
						else
						{
							idx = 0;
							Tracer.WriteInfoLine(string.Format("Code completion \"{0}.{1}\" cannot be removed from completion list, as result of removing node in DB hierarchy, 'cos it was not found there.", cc.Parent, cc.Name));
						}
					}
				}
			}
		}
		this.removedNodes.Clear();
		// вставка
		foreach (long memberType in this.insertedNodes.Keys)
		{
			// The list is created if missing. Each new item goes before the first existing item it
			// does not sort after, and idx only moves forward. Example: list [A,C,E], new [B,D]: B
			// stops at C, giving [A,B,C,E]; D passes B and C and lands at 3, giving [A,B,C,D,E].
			// An item equal to an existing one goes in front of it, so duplicates are kept.
			ArrayList insertedList = (ArrayList)this.insertedNodes[memberType];
			CompletionList list = GetCompletionList(memberType, true);
			int idx = 0;
			lock (list.SyncRoot)
			{
				IComparer comp = list.a();
				list.Sort(comp);
				insertedList.Sort(comp);
				foreach (CompletionItem cc in insertedList)
				{
					for (; idx < list.Count && comp.Compare(cc, list[idx]) > 0; idx++);
					list.Insert(idx, cc);
				}
			}
		}
		this.insertedNodes.Clear();

		Hashtable hashTable;
		// обновление
		foreach (string database in this.changedNodes.Keys)
		{
			// A plain INode value means the whole collection changed, so temp stays null; a
			// DictionaryEntry carries the collection node and the changed items whose Members are
			// to be reset.
			hashTable = (Hashtable)this.changedNodes[database];
			foreach (long objectType in hashTable.Keys)
			{
				object o = hashTable[objectType];
				INode changedNode;
				ArrayList temp = null;
				if (o is INode)
					changedNode = (INode)o;
				else
				{
					changedNode = (INode)((DictionaryEntry)o).Key;
					temp = (ArrayList)((DictionaryEntry)o).Value;
				}
				UpdateCompletionList(objectType, database, changedNode, temp);
			}
			hashTable.Clear();
		}
		this.changedNodes.Clear();
	}

	/// <summary>
	/// Rebuilds the list from the hierarchy's current children of node (of its parent for type
	/// 16384) with a sorted merge. An existing item sorting first is removed only if its Parent
	/// equals database or the type is 16384, otherwise it is kept; a new item sorting first is
	/// inserted; equal items stay and have Members cleared when members is null or contains them.
	/// </summary>
	private void UpdateCompletionList(long completionType, string database, INode node, ArrayList members)
	{
		IList newMembers = node.ParentHierarchy.GetChildren((completionType == 16384L) ? node.ParentNode : node);
		ArrayList newNodes = new ArrayList();
		ICodeCompletion cc;
		foreach (INode n in newMembers)
		{
			cc = CreateCompletionForNode(completionType, n);
			newNodes.Add(cc);
		}
		CompletionList list = GetCompletionList(completionType, true);
		lock (list.SyncRoot)
		{
			int i = 0;
			int j = 0;
			IComparer comp = list.a();
			newNodes.Sort(comp);
			if (members != null)
				members.Sort(comp);
			while (true)
			{
				// list[i] ?
				ICodeCompletion first = (i < list.Count) ? list[i] : null;
				// newNodes[j] ?
				ICodeCompletion second = (j < newNodes.Count) ? (ICodeCompletion)newNodes[j] : null;
				if (first == null && second == null)
					break;
				int res;
				if (first == null)
					res = -1;
				else if (second == null)
					res = 1;
				else
					res = comp.Compare(second, first);

				// Example: list [A,C], new [B,C], database equal to A's Parent: B sorts after A,
				// so A is removed; B sorts before C and is inserted at 0; C matches C and is kept,
				// giving [B,C].
				if (res < 0)
				{
					list.Insert(i, second);
					j++;
					i++;
				}
				else if (res > 0)
				{
					if (first.Parent == database || completionType == 16384L)
						list.RemoveAt(i);
					else
						i++;
				}
				else
				{
					if (members == null || members.BinarySearch(first, comp) >= 0)
						first.Members = null;
					j++;
					i++;
				}
			}
		}
		newNodes.Clear();
	}

	/// <summary>
	/// Returns true, with completionType from GetMemberType, only when node holds a
	/// DbObjectCollection whose type name maps to a non-zero value; childNode is unused here, and
	/// node is passed by ref so an override can replace it and callers then use the replaced node.
	/// </summary>
	protected virtual bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
	{
		completionType = 0;
		if (node != null && node.NodeObject is DbObjectCollection)
			completionType = this.GetMemberType(((DbObjectCollection)node.NodeObject).DbObjectTypeName);
		return (completionType != 0);
	}

	/// <summary>
	/// A null changedNode outside type 16384 marks the whole collection: the entry becomes the
	/// collection node and any pending item list is emptied. Otherwise the item is appended to a
	/// DictionaryEntry made on first use; once an entry is a whole-collection node, later item
	/// changes are absorbed by it. For 16384 the key is the empty string and the item is built from
	/// collectionNode.
	/// </summary>
	protected virtual void MarkNodeChanged(INode collectionNode, INode changedNode, long completionType)
	{
		string database = (completionType == 16384L) ? string.Empty : GetDatabaseName(collectionNode);
		Hashtable hastableChanged = (Hashtable)this.changedNodes[database];
		if (hastableChanged == null)
			this.changedNodes[database] = hastableChanged = new Hashtable();
		object o = hastableChanged[completionType];

		if (changedNode == null && completionType != 16384L)
		{
			// пометим всю коллекцию как измененную
			if (o is DictionaryEntry)
				((ArrayList)((DictionaryEntry)o).Value).Clear();
			o = hastableChanged[completionType] = collectionNode;
			return;
		}

		if (!(o is INode))
		{
			if (o == null)
				hastableChanged[completionType] = o = new DictionaryEntry(collectionNode, new ArrayList());
			((ArrayList)((DictionaryEntry)o).Value).Add(CreateCompletionForNode(completionType,
				completionType == 16384L ? collectionNode : changedNode));
		}
	}

	#region Hierarchy events

	/// <summary>
	/// Выполняется, когда в дерево БД добавляется узел.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void HierarchyNodeAdded(object sender, NodeAddedEventArgs e)
	{
		// The new node's parent must be a completion collection; the item is queued and applied at
		// once unless a refresh is running.
		long memberType;
		INode parentNode = e.NewNode.ParentNode;
		if (this.IsNodeInvolveCodeCompletion(ref parentNode, e.NewNode, out memberType))
		{
			ArrayList addeds = (ArrayList)this.insertedNodes[memberType];
			if (addeds == null)
			{
				addeds = new ArrayList();
				this.insertedNodes[memberType] = addeds;
			}
			addeds.Add(CreateCompletionForNode(memberType, e.NewNode));
			UpdateCollections();
		}
	}

	/// <summary>
	/// Выполняется, когда из дерева БД удаляется узел.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void HierarchyNodeDeleted(object sender, NodeEventArgs e)
	{
		// Queued like additions but into removedNodes, where UpdateCollections matches it with
		// comp against items already listed.
		long memberType;
		INode parentNode = e.Node.ParentNode;
		if (this.IsNodeInvolveCodeCompletion(ref parentNode, e.Node, out memberType))
		{
			ArrayList removeds = (ArrayList)this.removedNodes[memberType];
			if (removeds == null)
			{
				removeds = new ArrayList();
				this.removedNodes[memberType] = removeds;
			}
			removeds.Add(CreateCompletionForNode(memberType, e.Node));

			UpdateCollections();
		}
	}

	private void HierarchyNodeChanged(object sender, NodeEventArgs e)
	{
		// The parent collection is recorded for reload together with the node, whose item then has
		// its Members reset.
		INode collectionNode = e.Node.ParentNode;
		long memberType;

		if (this.IsNodeInvolveCodeCompletion(ref collectionNode, e.Node, out memberType))
		{
			this.MarkNodeChanged(collectionNode, e.Node, memberType);
			UpdateCollections();
		}
	}

	private void HierarchyNodeChildrenRemoved(object sender, NodeEventArgs e)
	{
		// Applied directly, neither queued nor held back by a refresh: for an expanded collection,
		// every item whose Parent equals the database name is removed. The loop runs backwards so
		// RemoveAt does not shift items not yet visited.
		INode node = e.Node;

		long memberType;
		if (node != null && node.IsExpanded && this.IsNodeInvolveCodeCompletion(ref node, null, out memberType))
		{				
			string database = GetDatabaseName(node);
			CompletionList list = this.GetCompletionList(memberType, false);
			if (list != null)
			{
				lock (list.SyncRoot)
				{
					for (int i = list.Count - 1; i >= 0; i--)
					{
						ICodeCompletion cc = list[i];
						if (cc.Parent == database)
							list.RemoveAt(i);
					}
				}
			}
		}
	}

	private void HierarchyNodeChildrenInvalidated(object sender, NodeEventArgs e)
	{
		// Marks the whole collection for reload by passing a null changed node to MarkNodeChanged.
		INode node = e.Node;
		long memberType;
		if (this.IsNodeInvolveCodeCompletion(ref node, null, out memberType))
		{
			this.MarkNodeChanged(node, null, memberType);
			UpdateCollections();
		}
	}

	#endregion
}
