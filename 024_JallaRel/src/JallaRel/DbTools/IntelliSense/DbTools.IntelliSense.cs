/*
 * Keeps an in-memory catalogue of completion items for SQL editing and answers lookups for dotted
 * names, patterns and top-level lists. objectsSet maps a type bitmask key to the list of items of
 * that type, and databaseCounts counts how often each database was registered. Callers fill the
 * catalogue with AddCollection, AddCompletion and AddDatabase, then call Validate, which adds a
 * schema item for each counted database and sorts every list. Lookups split names with the static
 * nameConverter and resolve one part at a time, using Rules to pick which member types may follow
 * an item of a given type. Member lists can load lazily through a list's parent-list delegate and
 * are then cached on the item, and most shared state is touched under objectsSet.SyncRoot.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using VelneNo.Editor;
using VelneNo.Common;
using VelneNo.Syntax;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using System.Threading;
using System.Text.RegularExpressions;
using JallaRel.DbTools;

namespace JallaRel.DbTools.IntelliSense {
	public class CompletionProvider : IDbCompletionProvider {
		/// <summary>
		/// Also passed to nameConverter.Validate, cast to ValidateOptions, when AddDatabase checks
		/// a database name.
		/// </summary>
		public const int MaxSynonymNesting = 10;
		/// <summary>
		/// Key used for items and counts that belong to no named database; lookups fall back to it
		/// last, and GetTopLevelCompletions hides it unless asked to show the default schema.
		/// </summary>
		public const string DefaultDatabase = "<user>";
		
		/// <summary>
		/// Rule used by the pattern search when the owner's type has no entry in Rules.
		/// </summary>
		private const long AllTypes = 281474976710655L;
		/// <summary>
		/// Limits which types Find resolves each name part against, and which types AddMembers
		/// gathers.
		/// </summary>
		private const long SearchableTypes = 2097150L;
		/// <summary>
		/// Only added types fully inside this mask count toward the sole-member tracking in
		/// AddCompletion.
		/// </summary>
		private const long ObjectTypes = 281474975137664L;
		/// <summary>
		/// When the last resolved part has one of these types, Find returns a copied, optionally
		/// sorted list instead of applying Rules.
		/// </summary>
		private const long ColumnOwnerTypes = 896L;
		private const long ColumnType = 32L;
		
		/// <summary>
		/// Static, so one value is shared by every provider; searched after AvailableDatabase and
		/// before DefaultDatabase.
		/// </summary>
		protected static string additionalDatabase = null;
		protected static string methodParameterFormat = null;
		
		public static string AdditionalDatabase {
			get { return additionalDatabase; }
			set { additionalDatabase = value; }
		}
		
		public static string MethodParameterFormat {
			get {
				return methodParameterFormat;
			}
			set {
				methodParameterFormat = value;
			}
		}
		
		protected static SchemaObjectNameConverter nameConverter;
		
		/// <summary>
		/// Only the first assignment made while the field is null takes effect; once a converter is
		/// set, later values are ignored for all providers.
		/// </summary>
		public static SchemaObjectNameConverter NameConverter {
			get {
				return nameConverter;
			}
			set {
				if (nameConverter == null) {
					nameConverter = value;
				}
			}
		}
		
		/// <summary>
		/// Maps an item type key to the bitmask of types that may appear beneath it; created empty
		/// on first read.
		/// </summary>
		private Hashtable rules;
		/// <summary>
		/// Key is a type bitmask, value the collection of that type; most code casts the value to
		/// CompletionList.
		/// </summary>
		protected Hashtable objectsSet;
		/// <summary>
		/// Database name to the number of AddDatabase calls for it, with the current database
		/// counted under DefaultDatabase.
		/// </summary>
		private SortedList databaseCounts;
		
		protected string currentDatabase;
		protected string localDatabase;
		
		internal CompletionItem currentCompletion;
		
		/// <summary>
		/// Holds the one object-type completion added since Clear, or null once a second one
		/// arrives.
		/// </summary>
		private CompletionItem soleMember;
		private int soleMemberCount;
		
		internal CompletionProvider() {
			this.objectsSet = new Hashtable();
			this.databaseCounts = new SortedList();
			CompletionHelper.InitImages();
		}
		
		internal Hashtable ObjectsSet {
			get { return objectsSet; }
		}
		
		public ICodeCompletion CurrentOwner {
			get	{ return this.currentCompletion; }
		}
		
		/// <summary>
		/// Filled by IsDefiniteObject with the name parts left after a definite item that has no
		/// members.
		/// </summary>
		private string[] undefinedNames;

		internal string[] UndefinedNames {
			get	{ return this.undefinedNames; }
		}
		
		/// <summary>
		/// Reset to 0 in a finally block after every GetCodeCompletions and GetParameterInfo call.
		/// </summary>
		protected int synonymNesting;
		
		public virtual string CurrentDatabase {
			get {
				return currentDatabase;
			}
			set {
				// Empty names and the value already set are ignored, so the schema list is rebuilt
				// only on a real change.
				if (value != string.Empty && currentDatabase != value) {
					ChangeCurrentDatabase(value);
				}
			}
		}
		
		public bool Empty {
			get { return this.objectsSet.Count == 0; }
		}
		
		public Hashtable Rules {
			get {
				if (rules == null) {
					rules = new Hashtable();
				}
				return rules;
			}
			set { rules = value; }
		}
		
		/// <summary>
		/// Replaces any collection already stored under the same key; a null collection is ignored.
		/// </summary>
		public void AddCollection(long collectionType, ICodeCompletionCollection collection) {
			lock (this.objectsSet.SyncRoot) {
				if (collection != null) {
					this.objectsSet[collectionType] = collection;
				}
			}
		}
		
		/// <summary>
		/// Empty input is replaced through the ref parameter by the current database, or
		/// DefaultDatabase if none, and counted under DefaultDatabase. Example: with
		/// currentDatabase "sales", a null name comes back as "sales" but increments the
		/// "&lt;user&gt;" count. Other names except DefaultDatabase are replaced by what
		/// nameConverter.Validate returns before counting.
		/// </summary>
		public void AddDatabase(ref string name) {
			bool isCurrentDatabase = false;
			if (name == null || name == string.Empty) {
				name = (this.currentDatabase == null || this.currentDatabase == string.Empty) ? DefaultDatabase : this.currentDatabase;
				isCurrentDatabase = true;
			} else if (name != DefaultDatabase) {
				name = nameConverter.Validate(name, (ValidateOptions)MaxSynonymNesting);
			}

			string key = isCurrentDatabase ? DefaultDatabase : name;

			object count = this.databaseCounts[key];
			if (count != null) {
				int new_count = (int)count + 1;
				this.databaseCounts[key] = new_count;
			} else {
				this.databaseCounts.Add(key, 1);
			}
		}

		public void AddCompletion(long collectionType, ICodeCompletion completion) {
			// Only schema items are checked for a repeated name here; other types leave duplicate
			// handling to the list created with ignoreDuplicates true.
			bool ignoreDuplicates = collectionType != CompletionType.Schema;
			CompletionList dupList;
			
			lock (this.objectsSet.SyncRoot) {
				dupList = (CompletionList)this.objectsSet[collectionType];
				if (dupList == null) {
					dupList = new CompletionList(true, ignoreDuplicates);
					this.objectsSet.Add(collectionType, dupList);
				} else if (!ignoreDuplicates) {
					// Linear scan with a case-sensitive name compare; adding schema "HR" twice
					// returns on the second call without changing anything.
					foreach (CompletionItem pl in dupList) {
						if (pl.Name == (completion as IListMember).Name)
							return;
					}
				}
				dupList.Add(completion);
				
				// The first object-type add sets soleMember; the second sets it to null, and it
				// stays null until Clear because the count only grows.
				if (ignoreDuplicates && (collectionType & ObjectTypes) == collectionType) {
					soleMemberCount++;
					soleMember = soleMemberCount == 1 ? completion as CompletionItem : null;
				}
			}
		}
		/// <summary>
		/// Resets everything loaded; Rules and the database settings are kept.
		/// </summary>
		public void Clear() {
			lock (this.objectsSet.SyncRoot) {
				soleMemberCount = 0;
				soleMember = null;
				this.databaseCounts.Clear();
				this.objectsSet.Clear();
			}
		}
		
		/// <summary>
		/// The finally block resets synonymNesting even when the lookup throws.
		/// </summary>
		public virtual ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes) {
			try {
				return Find(nameConverter.Split(fullName, false), allowedTypes);
			} finally {
				this.synonymNesting = 0;
			}
		}

		public ICodeCompletionCollection GetParameterInfo(string fullName) {
			try {
				string[] names = nameConverter.Split(fullName, false);
				ICodeCompletionCollection list = Find(names, CompletionType.AnyParameter);
				return list;
			} finally {
				this.synonymNesting = 0;
			}
		}
		
		public ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch) {
			// Each dotted part becomes its own regex via MiscUtils.MakePattern, so "hr.emp" gives
			// one pattern per level for the array overload.
			string[] patterns = pattern.Split(SqlSyntaxScheme.Instance.MemberAccess);
			
			for (int i = 0; i < patterns.Length; i++) {
                patterns[i] = MiscUtils.MakePattern(patterns[i], true);
			}
			
			return Search(patterns, allowedTypes, fullSearch);
		}

		public ICodeCompletionCollection GetSchemas(bool showDefaultSchema) {
			return GetTopLevelCompletions(CompletionType.Schema, showDefaultSchema);
		}
		
		private ThreadExceptionEventHandler loadError;
		
		/// <summary>
		/// Lock-free add: the combined delegate is stored only if the field still holds the value
		/// read, otherwise the loop retries with the newer value.
		/// </summary>
		public event ThreadExceptionEventHandler LoadError {
			add {
				ThreadExceptionEventHandler old;
				ThreadExceptionEventHandler val;
				ThreadExceptionEventHandler combined;
				bool result;
				
				old = this.loadError;
				do {
					val = old;
					combined = val + value;
					old = Interlocked.CompareExchange(ref this.loadError, combined, val);
					result = (object)old == (object)val;
				} while (!result);
			}
			remove {
				ThreadExceptionEventHandler old;
				ThreadExceptionEventHandler val;
				ThreadExceptionEventHandler combined;
				bool result;
				
				old = this.loadError;
				do {
					val = old;
					combined = val - value;
					old = Interlocked.CompareExchange(ref this.loadError, combined, val);
					result = (object)old == (object)val;
				} while (!result);
			}
		}
		
		public string LocalDatabase {
			get { return this.localDatabase; }
			set { this.localDatabase = value; }
		}

		private string AvailableDatabase {
			// A local database, when set, takes precedence over the current one for
			// database-scoped lookups.
			get { return this.localDatabase ?? this.currentDatabase; }
		}
		
		/// <summary>
		/// The first pattern is matched at top level; each later pattern is matched only among
		/// members of items the previous pattern found. candidates takes a copy because old is
		/// cleared and refilled with the next level's matches. An empty array returns null.
		/// </summary>
		public ICodeCompletionCollection Search(string[] patterns, long allowedTypes, bool fullSearch) {
			CompletionList candidates, old;
			
			lock (this.objectsSet.SyncRoot) {
				old = candidates = null;//Top level candidates
				
				foreach (string pattern in patterns) {
					if (old != null) {
						if (candidates == null) {
							candidates = new CompletionList();
						} else {
							candidates.Clear();
						}
						
						candidates.AddRange(old);
					}
					
					if (candidates == null) {
						old = Search(pattern, null, CompletionType.Any, allowedTypes, fullSearch);
					} else {
						old.Clear();
						
						foreach (object o in candidates) {
							CompletionItem owner = (CompletionItem)o;
							old.AddRange(Search(pattern, owner, owner.Type, allowedTypes, fullSearch));
						}
					}
				}
				
				return old;
			}
		}

		/// <summary>
		/// Returns the item for the whole dotted name, or null if any part fails to resolve; type
		/// carries the last match's type so the next part uses the right rule.
		/// </summary>
		public ICodeCompletion SearchCompletion(string name, long allowedTypes) {
			if (name == null || name == string.Empty) {
				return null;
			}
			
			CompletionItem current = null;
			CompletionItem previous = current;
			string[] names = nameConverter.Split(name, false);
			long type;
			CompletionList list, previousList;
			
			lock (this.objectsSet.SyncRoot) {
				type = CompletionType.Any;
				list = null;
				previousList = null;
				
				foreach (string part in names) {
					current = Search(current, allowedTypes, part, ref list, ref type);
					
					// When a part fails under the previous item, that item's members are loaded
					// through the list's loader, if any, and the part is tried once more.
					if (current == null && previous != null) {
						if (previousList != null && previousList.GetParentList() != null) {
							list = Search(previousList, previous);
						}
						
						current = Search(previous, allowedTypes, part, ref list, ref type);
					}
					
					previous = current;
					previousList = list;

					if (current == null) {
						break;
					}
				}
			}
			
			return previous;
		}
		
		public object SoleMember {
			get { return soleMember; }
		}

		/// <summary>
		/// For each counted database a schema item is added unless IndexOf already finds it, with
		/// DefaultDatabase swapped for currentDatabase when one is set. Every list is then sorted,
		/// which the lookups rely on after loading or a database change.
		/// </summary>
		public void Validate() {
			CompletionList schemas = null;
			
			if (this.objectsSet.ContainsKey(CompletionType.Schema)) {
				schemas = (CompletionList)this.objectsSet[CompletionType.Schema];
			}

			foreach (string key in this.databaseCounts.Keys) {
				string db = key;

				if (db == DefaultDatabase && this.currentDatabase != null && this.currentDatabase != string.Empty) {
					db = this.currentDatabase;
				}

				CompletionItem newItem = new CompletionItem(null, db, CompletionType.Schema, null);
				bool add = true;
				
				if (schemas != null) {
					add = schemas.IndexOf(newItem) < 0;
				}

				if (add) {
					AddCompletion(CompletionType.Schema, newItem);
				}
			}

			foreach (CompletionList list in this.objectsSet.Values) {
				list.Sort();
			}
		}
		
		protected void OnLoadError(ThreadExceptionEventArgs e) {
			if (this.loadError != null) {
				this.loadError(this, e);
			}
		}
		
		/// <summary>
		/// For each type bit allowed by both the owner's rule and allowedTypes, searches the global
		/// list of that type filtered by the owner's name, and also the owner's own member list of
		/// that type.
		/// </summary>
		private CompletionList Search(string pattern, CompletionItem parent, long type, long allowedTypes, bool fullSearch) {
			long op = AllTypes;
			if (type != CompletionType.Any && Rules.Contains(type)) {
				op = (long)Rules[type];
			}
			
			CompletionList candidates = new CompletionList();

			foreach (long bit in CompletionType.Iterator(op, allowedTypes)) {
				if (CompletionType.IsValidType(bit)) {
					CompletionList all = this.objectsSet[bit] as CompletionList;
					
					if (all != null) {
						candidates.AddRange(Search(pattern, parent == null ? null : parent.Name, all, allowedTypes, fullSearch));
					}
					
					if (parent != null && parent.Members != null) {
						all = parent.GetCompletions(bit);

						if (all != null) {
							candidates.AddRange(Search(pattern, parent == null ? null : parent.Name, all, allowedTypes, fullSearch));
						}
					}
				}
			}
			
			return candidates;
		}
		
		/// <summary>
		/// Names match by a case-insensitive regex, types must lie entirely inside allowedTypes,
		/// and owners are compared case-insensitively. A matched synonym or package with members
		/// contributes its synonym and package members instead of itself.
		/// </summary>
		private CompletionList Search(string pattern, string parent, CompletionList all, long allowedTypes, bool fullSearch) {
			CompletionList list = new CompletionList();
			CompletionItem pl;
			bool nameMatch, allowedTypeMatch, parentMatch, isContainer;
			
			foreach (CompletionItem pl_0 in all) {
				pl = pl_0;
				nameMatch = (new Regex(pattern, RegexOptions.IgnoreCase)).Match(pl.Name).Success;
				allowedTypeMatch = (allowedTypes & pl.Type) == pl.Type;
				parentMatch = (parent == null || string.Compare(parent, pl.Parent, true) == 0);
				
				if (nameMatch && allowedTypeMatch && parentMatch) {
					isContainer = pl.Type == CompletionType.Synonym || pl.Type == CompletionType.Package;
					
					if (isContainer && pl.Members != null) {
						foreach (CompletionItem m in pl.Members) {
							if (m.IsOfType(CompletionType.Synonym, CompletionType.Package)) {
								list.Add(m);
							}
						}
					} else {
						list.Add(pl);
					}
				}

				// The nested call passes a parent, so a full search goes down exactly one level of
				// members.
				if (fullSearch && parent == null && pl.Members != null) {
					list.AddRange(Search(pattern, pl, pl.Type, allowedTypes, fullSearch));
				}
			}
			
			return list;
		}
		
		/// <summary>
		/// Returns true while resolution should go on. For a definite item without members it
		/// records the remaining parts; e.g. names ["a","b","c"] stopping after "a" (current 1)
		/// gives undefinedNames ["b","c"].
		/// </summary>
		protected virtual bool IsDefiniteObject(string[] names, int current) {
			if (this.currentCompletion == null) {
				return false;
			}

			if (this.currentCompletion.Type != CompletionType.Definite || this.currentCompletion.Members != null) {
				return true;
			}

			if (current < names.Length) {
				this.undefinedNames = new string[names.Length - current];
				Array.Copy(names, current, this.undefinedNames, 0, this.undefinedNames.Length);
			}

			return false;
		}
		
		/// <summary>
		/// Resolves each part as the next owner, then returns the owner's members of the requested
		/// types. Null names or an empty catalogue give null, and zero parts give the top-level
		/// list.
		/// </summary>
		protected ICodeCompletionCollection Find(string[] fullName, long types) {
			this.currentCompletion = null;
			this.undefinedNames = null;

			if (fullName == null || this.objectsSet.Count == 0) {
				return null;
			}

			if (fullName.Length == 0) {
				return GetTopLevelCompletions(types, false);
			}
			
			lock (this.objectsSet.SyncRoot) {
				int i = 0;
				long key = CompletionType.Any;
				CompletionList data = null;
				
				//This loop will return last owner
				foreach (string name in fullName) {
					this.currentCompletion = Search(this.currentCompletion, SearchableTypes, name, ref data, ref key);
					
					if (!IsDefiniteObject(fullName, ++i)) {
						return null;
					}
				}

				CompletionList result = null;

				// Parameter requests are answered only for synonyms and packages, and column
				// requests only for column owners; other owners give null.
				if (types == CompletionType.AnyParameter && (this.currentCompletion.Type & (CompletionType.Synonym | CompletionType.Package)) == 0) {
					return result;
				}

				if (types == ColumnType && (this.currentCompletion.Type & ColumnOwnerTypes) == 0) {
					return result;
				}
				
				if (data != null && data.GetParentList() != null) {
					result = Search(data, this.currentCompletion);
				}
				
				result = this.currentCompletion.GetCompletions(types);

				if (result == null) {
					result = new CompletionList(false, false);
				}

				if ((key & ColumnOwnerTypes) != 0) {
					CompletionList list = new CompletionList();
					list.AddRange(result);
					// The copy keeps the owner's list unsorted while sorting follows the
					// "SortColumns" option.
					list.SetSortColumns((bool)ServiceManager.Options.GetValue("SortColumns"));

					if (list.IsSortColumns()) {
						list.Sort();
					}

					return list;
				} else {
					object method = Rules[key];

					if (method != null) {
						// The owner type's rule narrows the requested types; parameter requests
						// append the owner's own members, others pull owned items from the global
						// lists.
						types &= (long)method;
						
						if (this.currentCompletion.Members != result && types == CompletionType.AnyParameter) {
							CompletionList list = this.currentCompletion.Members as CompletionList;

							if (list != null) {
								result.AddRange(list);
							}
						} else {
							AddMembers(result, this.currentCompletion, types);
						}
					}

					return result;
				}
			}
		}
		
		/// <summary>
		/// For a definite parent the rule of its actual parent's type is used. Under a non-schema
		/// parent the list is its members, loaded lazily if needed; otherwise the global list of
		/// that type. On a match type becomes the matched bit and list keeps the list it was found
		/// in; on failure list is set to null.
		/// </summary>
		private CompletionItem Search(CompletionItem parent, long allowed, string name, ref CompletionList list, ref long type) {
			object all = Rules[type == CompletionType.Definite && parent != null ? parent.GetActualParent().Type : type];
			long bit;
			int index;
			
			if (all == null)
				return null;
			
			foreach (long item in CompletionType.Iterator((long)all, allowed)) {
				if (CompletionType.IsValidType(item)) {
					bit = item;
					
					if (parent != null && parent.Type != CompletionType.Schema) {
						if (parent.Members == null && list != null && list.GetParentList() != null) {
							list = Search(list, parent);
							parent.Members = list;
						} else if (parent.Members != null) {
							list = parent.GetCompletions(item);
							
							if (list != null && list.Count > 0) {
								list.Sort();
							}
						}
					} else {
						list = this.objectsSet[bit] as CompletionList;
					}

					if (list == null || list.Count == 0) {
						continue;
					}
						
					index = -1;
					// Top-level lists holding database names are tried per database: with
					// AvailableDatabase "sales", "emp" is looked up in "sales", then
					// additionalDatabase, then DefaultDatabase.
					if (!(parent == null && list.ContainDatabaseName())) {
						string parentName = null;
						if (parent != null) {
							parentName = parent.Type == CompletionType.Definite ? parent.GetActualParent().Name : parent.Name;
						}
						index = list.Search(name, parentName, bit);
					} else {
						if (this.AvailableDatabase != null) {
							index = list.Search(name, this.AvailableDatabase, bit);
						}

						if (index < 0 && additionalDatabase != null) {
							index = list.Search(name, additionalDatabase, bit);
						}

						if (index < 0) {
							index = list.Search(name, DefaultDatabase, bit);
						}
					}

					if (index > -1) {
						type = bit;
						CompletionItem result = list[index] as CompletionItem;
						return result;
					}
				}
			}
			
			list = null;
			return null;
		}

		private void AddMembers(CompletionList target, CompletionItem owner, long types) {
			CompletionList l;

			// Parameter entries are skipped; every other searchable type contributes the items
			// from its global list that belong to owner.
			foreach (long i in CompletionType.Iterator(types, SearchableTypes)) {
				if (i != CompletionType.AnyParameter && CompletionType.IsValidType(i)) {
					l = this.objectsSet[i] as CompletionList;

					if (l != null) {
                        l = l.GetMembersOf(owner);
					}

					if (l != null && l.Count > 0) {
						target.AddRange(l);
					}
				}
			}
		}

		/// <summary>
		/// Schemas come first, without the default and additional schemas unless showDefaultSchema
		/// is true. Then each matching type adds items of AvailableDatabase, DefaultDatabase and
		/// additionalDatabase, the last skipped when it equals AvailableDatabase.
		/// </summary>
		private CompletionList GetTopLevelCompletions(long types, bool showDefaultSchema) {
			CompletionList result = new CompletionList(false, false);
			CompletionList sub;
			int index;

			if ((types & CompletionType.Schema) == CompletionType.Schema) {
				sub = this.objectsSet[CompletionType.Schema] as CompletionList;

				if (sub != null) {
					result.AddRange(sub);

					if (!showDefaultSchema) {
						index = result.Search(DefaultDatabase, null, CompletionType.Schema);
						
						if (index > -1) {
							result.RemoveAt(index);
						}
						
						if (additionalDatabase != null) {
							index = result.Search(additionalDatabase, null, CompletionType.Schema);

							if (index > -1) {
								result.RemoveAt(index);
							}
						}
					}
				}

				// The schema bit is removed so the key loop below does not add the schema list
				// again through the database filters.
				types &= ~CompletionType.Schema;
			}

			CompletionList sub1 = null;
			foreach (long key in this.objectsSet.Keys) {
				if (types == CompletionType.Any || (types & key) == key) {
					if (this.AvailableDatabase != null) {
						sub1 = ((CompletionList)this.objectsSet[key]).GetByDatabase(AvailableDatabase);

						if (sub1.Count > 0) {
							result.AddRange(sub1);
						}
					}
					
					sub1 = ((CompletionList)this.objectsSet[key]).GetByDatabase(DefaultDatabase); 

					if (sub1.Count > 0) {
						result.AddRange(sub1);
					}

					if (additionalDatabase != null && AvailableDatabase != additionalDatabase) {
						sub1 = ((CompletionList)this.objectsSet[key]).GetByDatabase(additionalDatabase);

						if (sub1.Count > 0) {
							result.AddRange(sub1);
						}
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// Returns the item's cached members, or calls the list's loader with the item and caches a
		/// non-null result on it.
		/// </summary>
		private CompletionList Search(CompletionList parent, CompletionItem current) {
			if (current.Members != null || parent.GetParentList() == null) {
				CompletionList mem = current.Members as CompletionList;
				
				return mem;
			}
			
			CompletionList mem0 = parent.GetParentList()(current);
			
			if (mem0 != null) {
				current.Members = mem0;
			}
			
			return mem0;
		}
		
		/// <summary>
		/// With nothing counted only the name is stored. Otherwise the schema list is cleared and
		/// Validate rebuilds it, so the new current database replaces the DefaultDatabase entry.
		/// </summary>
		protected virtual void ChangeCurrentDatabase(string database) {
			if (this.databaseCounts.Count == 0) {
				this.currentDatabase = database;
				return;
			}
			
			string subkey = (this.currentDatabase == null || this.currentDatabase == string.Empty) ? DefaultDatabase : this.currentDatabase;

			if (AnyDatabase(subkey) == 0) {
				this.databaseCounts.Remove(subkey);
			}

			this.currentDatabase = database;

			if (this.objectsSet[CompletionType.Schema] is CompletionList) {
				(this.objectsSet[CompletionType.Schema] as CompletionList).Clear();
			}
			
			Validate();
		}
		
		/// <summary>
		/// Count registered for the name, or 0 when the name was never added.
		/// </summary>
		private int AnyDatabase(string name) {
			object count = this.databaseCounts[name];

			if (count == null) {
				return 0;
			} else {
				return (int)count;
			}
		}

		public virtual IDataConnectionSupport ConnectionSupport {
			// No connection support here; derived providers may override.
			get { return null; }
		}

		/// <summary>
		/// Empty hook; derived providers may override it to react when an object is created.
		/// </summary>
		public virtual void CreateListMember(string name, string owner, string objectType){
		}

		public virtual void AlterListMember(string name, string owner, string objectType){
		}

		public virtual void DropListMember(string name, string owner, string objectType){
		}
		
		public event EventHandler CurrentDatabaseChanged;

		/// <summary>
		/// Raises CurrentDatabaseChanged with empty arguments when anyone is subscribed.
		/// </summary>
		protected virtual void OnCurrentDatabaseChanged() {
			if (CurrentDatabaseChanged != null) {
				CurrentDatabaseChanged(this, EventArgs.Empty);
			}
		}
	}
}
