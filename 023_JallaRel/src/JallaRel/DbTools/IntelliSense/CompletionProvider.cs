/*
 * Keeps an in-memory cache of schema objects for SQL code completion and resolves names such as
 * "db.table" against it. Loaders fill objectsSet through AddCollection, AddCompletion and
 * AddDatabase, then call Validate, which builds the database entries from the reference-counted
 * databaseCache and sorts every collection. Lookups walk a split name one part at a time through
 * the private SearchCompletion. The Rules table decides which child types are tried beneath each
 * matched type, and sub-items are loaded lazily through each collection's GetSubItems delegate and
 * cached on the parent. Most reads and writes lock objectsSet.SyncRoot, and Find leaves
 * currentOwner and undefinedNames set for callers to read afterwards.
 */
using System;
using System.Data;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using VelneNo.Syntax;
using VelneNo.Web;

using IListMember = VelneNo.Syntax.IListMember;

namespace JallaRel.DbTools.IntelliSense
{
	public class CompletionProvider : IDbCompletionProvider
	{
		#region Private Fields

		public const int MaxSynonymNesting = 10;
		/// <summary>
		/// Cache key used in place of an empty database name; Validate and the root lookups
		/// substitute the current database for it.
		/// </summary>
		public const string DefaultDatabase = "<user>";

		/// <summary>
		/// Shared by every provider instance; split and validate calls in this class go through it,
		/// so it must be assigned before any lookup.
		/// </summary>
		protected static SchemaObjectNameConverter nameConverter;
		protected static string additionalDatabase = null;
		protected static string methodParameterFormat = null;

		/// <summary>
		/// Maps a completion type to a mask of child types; CompletionType.Iterator expands that
		/// mask into the types tried beneath a match of that type.
		/// </summary>
		private Hashtable rules = null;
		/// <summary>
		/// Keyed by a long completion type, each value is that type's collection; its SyncRoot is
		/// the lock used by most methods here.
		/// </summary>
		protected Hashtable objectsSet;
		/// <summary>
		/// Database key mapped to a boxed int use count, kept in sorted key order.
		/// </summary>
		private SortedList databaseCache;

		protected string currentDatabase;
		protected string localDatabase;
		
		/// <summary>
		/// Last object matched by Find; null after a failed or empty lookup.
		/// </summary>
		internal CodeCompletion currentOwner;
		/// <summary>
		/// Filled by IsDefiniteObject with the name parts left over after a command that has no
		/// members.
		/// </summary>
		private string[] undefinedNames = null;
		protected int synonymNesting;

		/// <summary>
		/// The first completion counted by AddCompletion, reset to null as soon as a second one is
		/// counted.
		/// </summary>
		private CodeCompletion soleMember = null;
		private int completionCount = 0;

		private ThreadExceptionEventHandler loadError;
		private EventHandler currentDatabaseChanged;

		#endregion Private Fields

		#region Properties

		public static string AdditionalDatabase
		{
			get { return additionalDatabase; }
			set { additionalDatabase = value; }
		}

		public static string MethodParameterFormat
		{
			get { return methodParameterFormat; }
			set { methodParameterFormat = value; }
		}

		public static SchemaObjectNameConverter NameConverter
		{
			get { return CompletionProvider.nameConverter; }
			// Only the first non-null assignment through this setter takes effect; later sets are
			// ignored while a converter is held.
			set
			{
				if (CompletionProvider.nameConverter == null)
					CompletionProvider.nameConverter = value;
			}
		}

		#endregion Properties

		internal CompletionProvider()
		{
			this.objectsSet = new Hashtable();
			this.databaseCache = new SortedList();
		}

		internal Hashtable ObjectsSet
		{
			get { return this.objectsSet; }
		}

		public ICodeCompletion CurrentOwner
		{
			get { return this.currentOwner; }
		}
		
		internal string[] UndefinedNames
		{
			get { return this.undefinedNames; }
		}

		#region Code Completion Handler Functions

		/// <summary>
		/// A null collection is ignored; otherwise any collection already stored for the type is
		/// replaced.
		/// </summary>
		public void AddCollection(long collectionType, ICodeCompletionCollection collection)
		{
			lock(this.objectsSet.SyncRoot)
			{
				if (collection != null)
					this.objectsSet[collectionType] = collection;
			}
		}

		/// <summary>
		/// Normalizes name in place and increments its use count. An empty or null name becomes the
		/// current database, or DefaultDatabase if none is set. A name other than DefaultDatabase
		/// is passed through nameConverter.Validate.
		/// </summary>
		public void AddDatabase(ref string name)
		{
			bool isDefaultDatabase = false;

			if (name == null || name == string.Empty)
			{
				name = (this.currentDatabase == null || this.currentDatabase == string.Empty) ? CompletionProvider.DefaultDatabase : this.currentDatabase;
				isDefaultDatabase = true;
			}
			else if (name != CompletionProvider.DefaultDatabase)
				name = CompletionProvider.nameConverter.Validate(name, ValidateOptions.MustNotBeDelimited | ValidateOptions.MustNotBeParent);

			// An empty input is always counted under DefaultDatabase, even when name was rewritten
			// to the current database. With current database "db1", two calls with "" return "db1"
			// each time and leave "<user>" with a count of 2.
			string dbIndex = (isDefaultDatabase) ? CompletionProvider.DefaultDatabase : name;

			object dbInUseCount = this.databaseCache[dbIndex];

			if (dbInUseCount != null)
			{
				this.databaseCache[dbIndex] = (int)dbInUseCount + 1;
				return;
			}

			this.databaseCache.Add(dbIndex, 1);
		}

		/// <summary>
		/// Appends a completion to its type's collection and creates the collection on first use.
		/// Only database entries are checked for duplicates, by exact Name.
		/// </summary>
		public void AddCompletion(long collectionType, ICodeCompletion completion)
		{
			bool notPresent = collectionType != CompletionType.Database;

			lock(this.objectsSet.SyncRoot)
			{
				DbListMemberCollection collection = (DbListMemberCollection)this.objectsSet[collectionType];

				if (collection == null)
				{
					collection = new DbListMemberCollection(true, notPresent);
					this.objectsSet.Add(collectionType, collection);
				}
				else if (!notPresent)
				{
					foreach (CodeCompletion item in collection)
					{
                        if (item.Name == (completion as IListMember).Name)
                            return;
					}
				}

                collection.Add(completion);

				// Only non-database types whose bits all lie inside the mask are counted. The
				// first counted add sets soleMember, and the second sets it back to null. After
				// that the count stays above one, so soleMember stays null until Clear.
				if (notPresent && (collectionType & 281474975137664L) == collectionType)
				{
					this.soleMember = (++completionCount == 1) ? completion as CodeCompletion : null;
				}
			}
		}

		/// <summary>
		/// Resets every cache and the sole-member tracking under the same lock that AddCompletion
		/// uses.
		/// </summary>
		public void Clear()
		{
			lock(this.objectsSet.SyncRoot)
			{
				this.completionCount = 0;
				this.soleMember = null;
				this.databaseCache.Clear();
				this.objectsSet.Clear();
			}
		}

		/// <summary>
		/// The finally block resets the nesting counter so the next lookup starts at zero, even
		/// when Find throws.
		/// </summary>
		public virtual ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
		{
			try
			{
				return Find(nameConverter.Split(fullName, false), allowedTypes);
			}
			finally
			{
				this.synonymNesting = 0;
			}
		}

		public ICodeCompletionCollection GetParameterInfo(string fullName)
		{
			try
			{
				string[] originalNameParts = nameConverter.Split(fullName, false);

				ICodeCompletionCollection dbList = this.Find(originalNameParts, CompletionType.Parameter);

				return dbList;
			}
			finally
			{
				this.synonymNesting = 0;
			}
		}

		/// <summary>
		/// Splits on the member-access separator and turns each part into a regex through
		/// MakePattern. For example "a.b" becomes two patterns that are matched level by level.
		/// </summary>
		public ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch)
		{
			string[] fullNames = pattern.Split(SqlSyntaxScheme.Instance.MemberAccess);

			for (int i = 0; i < fullNames.Length; i++)
				fullNames[i] = Utils.MiscUtils.MakePattern(fullNames[i], true);

			return Search(fullNames, allowedTypes, fullSearch);
		}

		public ICodeCompletionCollection GetSchemas(bool showDefaultSchema)
		{
			return GetRootDatabases(CompletionType.Database, showDefaultSchema);
		}

		#endregion Code Completion Handler Functions

		#region Public Events

		public event ThreadExceptionEventHandler LoadError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.loadError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.loadError -= value; }
		}

		public string LocalDatabase
		{
			get { return this.localDatabase; }
			set { this.localDatabase = value; }
		}

		public virtual string CurrentDatabase
		{
			get { return this.currentDatabase; }
			set
			{
				// Empty strings and unchanged values are ignored, so ChangeCurrentDatabase runs
				// only on a real change.
				if (value != string.Empty && this.currentDatabase != value)
					ChangeCurrentDatabase(value);
			}
		}

		/// <summary>
		/// A set local database takes precedence over the current database when root-level names
		/// are resolved.
		/// </summary>
		private string AvailableDatabase
		{
			get
			{
				return (localDatabase == null) ? currentDatabase : localDatabase;
			}
		}

		/// <summary>
		/// The first pattern is searched at the root. Each later pattern is searched beneath every
		/// match of the previous one, so the result holds only matches for the last pattern. An
		/// empty pattern array returns null.
		/// </summary>
		public ICodeCompletionCollection Search(string[] patterns, long allowedTypes, bool fullSearch)
		{
			lock(objectsSet.SyncRoot)
			{
				DbListMemberCollection items = null, collection = null;

				foreach (string pattern in patterns)
				{
					// The previous results are copied into items first because collection is
					// cleared and refilled below.
					if (collection != null)
					{
						if (items == null)
							items = new DbListMemberCollection();
						else
							items.Clear();

						items.AddRange(collection);
					}

					if (items == null)
					{
						collection = GetSearchCollection(pattern, null, 1, allowedTypes, fullSearch);
					}
					else
					{
						collection.Clear();

						foreach (CodeCompletion item in items)
							collection.AddRange(GetSearchCollection(pattern, item, item.Type, allowedTypes, fullSearch));
					}
				}

				return collection;
			}
		}

		/// <summary>
		/// Resolves a dotted name to the object matched by its last part. It returns null if any
		/// part fails to match, or if name is null or empty.
		/// </summary>
		public ICodeCompletion SearchCompletion(string name, long allowedTypes)
		{
			if (name == null || name == string.Empty)
				return null;

			CodeCompletion cc = null, local = cc;
			string[] nameParts = CompletionProvider.nameConverter.Split(name, false);
			long validType;

			lock(this.objectsSet.SyncRoot)
			{
				validType = CompletionType.Root;
				DbListMemberCollection items = null, localItems = null;

				foreach (string currentName in nameParts)
				{
					cc = SearchCompletion((CodeCompletion)cc, allowedTypes, currentName, ref items, ref validType);
					// When a part misses, the previous match's sub-items are loaded lazily, and
					// the search under that match is tried once more.
					if (cc == null && local != null)
					{
						if (localItems != null && localItems.GetSubItems != null)
							items = GetCollection(localItems, local);

						cc = SearchCompletion((CodeCompletion)local, allowedTypes, currentName, ref items, ref validType);
					}

					local = cc;
					localItems = items;

					if (cc == null)
						break;
				}
			}

			return (ICodeCompletion)local;
		}

		public object SoleMember
		{
			get
			{ 
				return soleMember;
			}
		}

		#endregion Public Events

		/// <summary>
		/// Rebuilds the database entries from databaseCache. The "&lt;user&gt;" key is shown as the
		/// current database when one is set, and only names not already listed are added. Every
		/// collection is then sorted.
		/// </summary>
		public void Validate()
		{
			DbListMemberCollection dbCollection = null;

			if (this.objectsSet.ContainsKey(CompletionType.Database))
				dbCollection = (DbListMemberCollection)this.objectsSet[CompletionType.Database];

			foreach (string db in databaseCache.Keys)
			{
				string name = db;

				if (name == CompletionProvider.DefaultDatabase && this.currentDatabase != null && this.currentDatabase != string.Empty)
					name = this.currentDatabase;

				CodeCompletion dbItem = new CodeCompletion(null, name, CompletionType.Database, null);

				bool notPresent = true;
				if (dbCollection != null)
				{
					notPresent = dbCollection.IndexOf(dbItem) < 0;
				}

				if (notPresent)
					AddCompletion(CompletionType.Database, dbItem);
			}

			foreach (DbListMemberCollection collection in this.objectsSet.Values)
				collection.Sort();
		}

		protected void OnLoadError(ThreadExceptionEventArgs e)
		{
			if (this.loadError != null)
				this.loadError(this, e);
		}

		/// <summary>
		/// Collects matches for one pattern among the types that both the rule for
		/// actualCompletionType and allowedTypes permit. When the type has no rule, or is Any, the
		/// rule is All. Both the global collection of each type and the parent's own members of
		/// that type are searched.
		/// </summary>
		private DbListMemberCollection GetSearchCollection(string pattern, CodeCompletion parent, long actualCompletionType, long allowedTypes, bool lookIn)
		{
			long rule = CompletionType.All;

			if (actualCompletionType != CompletionType.Any)
			{
				if (Rules.Contains(actualCompletionType))
					rule = (long)Rules[actualCompletionType];
			}

			DbListMemberCollection collection = new DbListMemberCollection();

			foreach (long bitType in CompletionType.Iterator(rule, allowedTypes))
			{
				if (CompletionType.IsValidType(bitType))
				{
					DbListMemberCollection dbCollection = objectsSet[bitType] as DbListMemberCollection;
					if (dbCollection != null)
					{
						collection.AddRange(Search(pattern, (parent == null) ? null : parent.Name, dbCollection, allowedTypes, lookIn));
					}

					if(parent != null && parent.Members != null)
					{
						dbCollection = parent.GetMembers(bitType);

						if (dbCollection != null)
							collection.AddRange(Search(pattern, (parent == null) ? null : parent.Name, dbCollection, allowedTypes, lookIn));
					}
				}
			}

			return collection;
		}

		/// <summary>
		/// Matches each item's Name against pattern as a case-insensitive regex. It also requires
		/// the item's type to lie within allowedTypes and, when parentName is given, its Parent to
		/// equal that name ignoring case.
		/// </summary>
		private DbListMemberCollection Search(string pattern, string parentName, DbListMemberCollection collection, long allowedTypes, bool lookIn)
		{
			DbListMemberCollection dbList = new DbListMemberCollection();

			foreach (CodeCompletion item in collection)
			{
				bool selected = Regex.Match(item.Name, pattern, RegexOptions.IgnoreCase).Success;
				bool childOk = (allowedTypes & item.Type) == item.Type ;
				bool hasParent = parentName == null || string.Compare(parentName, item.Parent, true) == 0;

				if (selected && childOk && hasParent)
				{
					// A matching procedure or function that has members contributes the members of
					// procedure or function type instead of itself.
					bool getDbObjectTypeItems = item.Type == CompletionType.Procedure || item.Type == CompletionType.Function;
					if (getDbObjectTypeItems && item.Members != null)
					{
						foreach (CodeCompletion child in item.Members)
						{
							if (child.CheckType(CompletionType.Procedure, CompletionType.Function))
								dbList.Add(child);
						}
					}
					else
						dbList.Add(item);
				}

				// A full search descends into the members of root-level items. The nested call
				// passes a parent name, so the descent goes only one level.
				if (lookIn && parentName == null && item.Members != null)
					dbList.AddRange(GetSearchCollection(pattern, item, item.Type, allowedTypes, lookIn));
			}

			return dbList;

		}

		/// <summary>
		/// Returns true only when a match exists and is either not a command or already has
		/// members. For names {"a","b","c"}, a command without members found for "a" (current is 1)
		/// leaves undefinedNames holding {"b","c"}.
		/// </summary>
		protected virtual bool IsDefiniteObject(string[] names, int current)
		{
			if (this.currentOwner == null)
				return false;

			if (this.currentOwner.Type != CompletionType.Command || this.currentOwner.Members != null)
				return true;

			if (current < names.Length)
			{
				this.undefinedNames = new string[names.Length - current];
				Array.Copy(names, current, this.undefinedNames, 0, this.undefinedNames.Length);
			}

			return false;
		}

		/// <summary>
		/// Resolves every part of fullName in order and then returns the members of the final match
		/// that are of the requested types. It returns null when a part fails or nothing is cached,
		/// and the root databases when fullName is empty.
		/// </summary>
		protected ICodeCompletionCollection Find(string[] fullName, long types)
		{
			this.currentOwner = null;
			this.undefinedNames = null;

			if (fullName == null || this.objectsSet.Count == 0)
				return null;

			if (fullName.Length == 0)
				return GetRootDatabases(types, false);

			int i = 0;
			long available = CompletionType.Root;
			DbListMemberCollection previous = null;

			lock(objectsSet.SyncRoot)
			{
				foreach (string name in fullName)
				{
					// The ref arguments carry the previous collection and the matched type
					// forward, so each part is looked up beneath the previous match.
					this.currentOwner = SearchCompletion(this.currentOwner, CompletionType.Completion, name, ref previous, ref available);

					if (!IsDefiniteObject(fullName, ++i))
						return null;
				}

				DbListMemberCollection members = null;

				// Parameter or column requests on an owner that cannot hold them return null.
				if (types == CompletionType.Parameter && (this.currentOwner.Type & CompletionType.ParameterOwners) == 0)
					return members;
				if (types == CompletionType.Column && (this.currentOwner.Type & CompletionType.TableMembers) == 0)
					return members;

				if (previous != null && previous.GetSubItems != null)
					members = GetCollection(previous, this.currentOwner);

				members = this.currentOwner.GetMembers(types);
				if (members == null)
					members = new DbListMemberCollection(false, false);

				// Matches of a type that holds table members are returned as a copy, sorted only
				// when the "SortColumns" option is on.
				if ((available & CompletionType.TableMembers) != 0)
				{
					DbListMemberCollection selected = new DbListMemberCollection();
					selected.AddRange(members);

					selected.Sortable = (bool)ServiceManager.Options.GetValue("SortColumns");
					if (selected.Sortable)
						selected.Sort();

					return selected;
				}
				else if (Rules[available] != null)
				{
					// Otherwise the requested types are narrowed by the rule for the matched type,
					// and the remaining child objects are gathered from the global collections.
					types &= (long)Rules[available];

					if (!Object.ReferenceEquals(this.currentOwner.Members, members) && types == CompletionType.Parameter)
					{
						DbListMemberCollection collection = this.currentOwner.Members as DbListMemberCollection;
						if (collection != null)
							members.AddRange(collection);
					}
					else
					{
						GetMembers(members, this.currentOwner, types);
					}
				}

				return members;
			}
		}

		/// <summary>
		/// Tries each type allowed by the rule for actualType and returns the first item named
		/// searchText. On success actualType is updated to the type found; on failure itemsFound is
		/// set to null. The lookup is made under the parent's name, or under a database name for
		/// root objects.
		/// </summary>
		private CodeCompletion SearchCompletion(CodeCompletion parent, long validType, string searchText, ref DbListMemberCollection itemsFound, ref long actualType)
		{
			// A command's rule is taken from the type of its real completion rather than from the
			// command type.
			object rule = Rules[(actualType == CompletionType.Command && parent != null) ? parent.RealCompletion.Type : actualType];

			if (rule == null)
			{
				return null;
			}

			foreach (long type in CompletionType.Iterator((long)rule, validType))
			{
				if (!CompletionType.IsValidType(type))
					continue;

				if (parent != null && parent.Type != CompletionType.Database)
				{
					// The parent's members are loaded through GetSubItems on first need and cached
					// on the parent; once loaded, the members of the current type are taken and
					// sorted.
					if(parent.Members == null && itemsFound != null && itemsFound.GetSubItems != null)
					{
						itemsFound = GetCollection(itemsFound, parent);
						parent.Members = itemsFound;
					}
					else if (parent.Members != null)
					{
						itemsFound = parent.GetMembers(type);
						if (itemsFound != null && itemsFound.Count > 0)
							itemsFound.Sort();
					}
				}
				else
					itemsFound = objectsSet[type] as DbListMemberCollection;

				if (itemsFound == null || itemsFound.Count == 0)
					continue;

				int index = -1;
				if (parent != null || !itemsFound.HasParent)
				{
					string parentName = null;
					
					if (parent != null)
						parentName = parent.Type == CompletionType.Command ? parent.RealCompletion.Name : parent.Name;

					index = itemsFound.IndexOf(searchText, parentName, type);
				}
				else
				{
					// Root objects are looked up first in the available database, then in the
					// additional database, then under "<user>".
					if (this.AvailableDatabase != null)
						index = itemsFound.IndexOf(searchText, this.AvailableDatabase, type);

					if (index < 0 && CompletionProvider.additionalDatabase != null)
						index = itemsFound.IndexOf(searchText, CompletionProvider.additionalDatabase, type);

					if(index < 0)
						index = itemsFound.IndexOf(searchText, CompletionProvider.DefaultDatabase, type);
				}

				if(index > -1)
				{
					actualType = type;
					return itemsFound[index] as CodeCompletion;
				}
			}

			itemsFound = null;
			return null;
		}

		/// <summary>
		/// Adds the children of parent from each global collection whose type lies in types,
		/// skipping parameters.
		/// </summary>
		private void GetMembers(DbListMemberCollection members, CodeCompletion parent, long types)
		{
			foreach (long type in CompletionType.Iterator(types, CompletionType.Completion))
			{
				if (type == CompletionType.Parameter || !CompletionType.IsValidType(type))
					continue;

				DbListMemberCollection items = objectsSet[type] as DbListMemberCollection;

				if (items != null)
					items = items.FindChildItem(parent);

				if (items != null && items.Count > 0)
					members.AddRange(items);
			}
		}

		/// <summary>
		/// Builds the root-level list. Database entries are included when requested, and without
		/// showDefaultSchema the "&lt;user&gt;" and additional-database entries are removed. For
		/// each requested object type, items from the available, default and additional databases
		/// are added.
		/// </summary>
		private DbListMemberCollection GetRootDatabases(long type, bool showDefaultSchema)
		{
			DbListMemberCollection collection = new DbListMemberCollection(false, false);

			DbListMemberCollection databasesCollection;
			int defaultIndex;

			if ((type & CompletionType.Database) == CompletionType.Database)
			{
				databasesCollection = objectsSet[CompletionType.Database] as DbListMemberCollection;
				if (databasesCollection != null)
				{
					collection.AddRange(databasesCollection);
					if (!showDefaultSchema)
					{
						defaultIndex = collection.IndexOf(CompletionProvider.DefaultDatabase, null, CompletionType.Database);
						if (defaultIndex > -1)
							collection.RemoveAt(defaultIndex);

						if (CompletionProvider.additionalDatabase != null)
						{
							defaultIndex = collection.IndexOf(CompletionProvider.additionalDatabase, null, CompletionType.Database);
							if (defaultIndex > -1)
								collection.RemoveAt(defaultIndex);
						}
					}
				}
				// The database bit is cleared so the key loop below does not add the database
				// collection a second time.
				type &= ~CompletionType.Database;
			}

			DbListMemberCollection items = null;

			foreach (long currentType in ObjectsSet.Keys)
			{
				if (type == CompletionType.Any || ((type & currentType) == currentType))
				{
					if (this.AvailableDatabase != null)
					{
						items = ((DbListMemberCollection)ObjectsSet[currentType]).FindChildItem(this.AvailableDatabase);
						if (items.Count > 0)
							collection.AddRange(items);
					}

					items = ((DbListMemberCollection)ObjectsSet[currentType]).FindChildItem(CompletionProvider.DefaultDatabase);
					if (items.Count > 0)
						collection.AddRange(items);

					// The additional database is skipped when it equals the available one, so its
					// objects are not added twice.
					if (CompletionProvider.additionalDatabase != null
						&& this.AvailableDatabase != CompletionProvider.additionalDatabase)
					{
						items = ((DbListMemberCollection)ObjectsSet[currentType]).FindChildItem(CompletionProvider.additionalDatabase);
						if (items.Count > 0)
							collection.AddRange(items);
					}
				}
			}

			return collection;
		}

		/// <summary>
		/// Returns the parent's cached members when present, or when the collection has no loader.
		/// Otherwise it loads them and caches a non-null result on the parent.
		/// </summary>
		private DbListMemberCollection GetCollection(DbListMemberCollection collection, CodeCompletion parent)
		{
			if (parent.Members != null || collection.GetSubItems == null)
				return parent.Members as DbListMemberCollection;

			DbListMemberCollection items = collection.GetSubItems(parent);

			if (items != null)
				parent.Members = items;

			return items;
		}

		/// <summary>
		/// With an empty cache only the name changes. Otherwise the database list is cleared and
		/// rebuilt by Validate, so "&lt;user&gt;" now resolves to the new database. The change
		/// event is raised in both cases.
		/// </summary>
		protected virtual void ChangeCurrentDatabase(string database)
		{
			if (this.databaseCache.Count == 0)
			{
				this.currentDatabase = database;
				OnCurrentDatabaseChanged();
				return;
			}
	
			string previous = (this.currentDatabase == null || this.currentDatabase == string.Empty) ? CompletionProvider.DefaultDatabase : this.currentDatabase;
			
			if(this.GetCacheCount(previous) == 0)
				databaseCache.Remove(previous);

			this.currentDatabase = database;

			if(this.objectsSet[CompletionType.Database] is DbListMemberCollection)
				(this.objectsSet[CompletionType.Database] as DbListMemberCollection).Clear();

			Validate();

			OnCurrentDatabaseChanged();
		}

		/// <summary>
		/// A key that is absent reads as 0.
		/// </summary>
		private int GetCacheCount(string key)
		{
			object value = databaseCache[key];

			return value == null ? 0 : (int)value;
		}

		/// <summary>
		/// The base provider has no connection support; subclasses override this.
		/// </summary>
		public virtual IDataConnectionSupport ConnectionSupport
		{
			get { return null; }
		}

        /// <summary>
        /// Empty virtual hooks that subclasses may override to keep the cache in step with schema
        /// changes.
        /// </summary>
        public virtual void CreateListMember(string name, string owner, string objectType)
        {
        }

        public virtual void AlterListMember(string name, string owner, string objectType)
        {
        }

        public virtual void DropListMember(string name, string owner, string objectType)
        {
        }

		/// <summary>
		/// The getter creates an empty table on first use, so the lookups here never see a null
		/// Rules.
		/// </summary>
		public Hashtable Rules
		{
			get
			{
				if(rules == null)
					rules = new Hashtable();

				return rules;
			}

			set
			{
				rules = value;
			}
		}

		public event EventHandler CurrentDatabaseChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.currentDatabaseChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.currentDatabaseChanged -= value; }
		}

		protected virtual void OnCurrentDatabaseChanged()
		{
			if (this.currentDatabaseChanged != null)
				this.currentDatabaseChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// True when no collection of any type is cached.
		/// </summary>
		public bool Empty
		{
			get { return this.objectsSet.Count == 0; }
		}
	}
}
