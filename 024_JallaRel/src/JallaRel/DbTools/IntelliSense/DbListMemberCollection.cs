/*
 * An ArrayList of completion entries that accepts only ICodeCompletion items and runs every change
 * and lookup under a lock on SyncRoot. Adding or inserting clears the Sorted flag. Lookups by
 * completion or by text sort the list first when Sortable is set, then binary-search with the
 * chosen comparer and walk back to the first equal or prefix-matching entry. The comparer decides
 * what counts as a match: DbListMemberComparer compares whole objects and ObjectToStringComparer
 * compares display text. An IStringComparer is switched into sort mode or given per-lookup options
 * around each use. Merge and FindChildItem build new collections from these lookups.
 */
using JallaRel.DbTools.Utils;
using VelneNo.Syntax;
using System;
using System.Collections;
using System.Text.RegularExpressions;
namespace JallaRel.DbTools.IntelliSense
{
	internal class DbListMemberCollection : ArrayList, ICodeCompletionCollection
	{
		private IComparer _comparer;
		private GetSubItemsDelegate _getSubItems;
		/// <summary>
		/// When false, FindChildItem returns the whole collection instead of filtering it by parent
		/// name.
		/// </summary>
		private bool _hasParent;
		private bool _sortable;
		private bool _sorted;
		public new ICodeCompletion this[int index]
		{
			get
			{
				ICodeCompletion result;
				lock (base.SyncRoot)
				{
					result = (base[index] as ICodeCompletion);
				}
				return result;
			}
		}
		public bool HasParent
		{
			get
			{
				return this._hasParent;
			}
			set
			{
				this._hasParent = value;
			}
		}
		public GetSubItemsDelegate GetSubItems
		{
			get
			{
				return this._getSubItems;
			}
		}
		public IComparer Comparer
		{
			get
			{
				return this._comparer;
			}
			set
			{
				this._comparer = value;
			}
		}
		public bool Sortable
		{
			get
			{
				return this._sortable;
			}
			set
			{
				this._sortable = value;
			}
		}
		public bool Sorted
		{
			get
			{
				return this._sorted;
			}
			set
			{
				this._sorted = value;
			}
		}
		/// <summary>
		/// sortByObject selects DbListMemberComparer; otherwise entries are ordered and matched by
		/// ObjectToStringComparer. Sortable always starts out true.
		/// </summary>
		public DbListMemberCollection(bool sortByObject, bool hasParent)
		{
			this._sortable = true;
			this._hasParent = hasParent;
			if (sortByObject)
			{
				this._comparer = new DbListMemberComparer();
			}
			else
			{
				this._comparer = new ObjectToStringComparer();
			}
		}
		public DbListMemberCollection(): this(true, true)
		{
		}
		public DbListMemberCollection(GetSubItemsDelegate getSubItems): this()
		{
			this._getSubItems = getSubItems;
		}
		public void Add(ICodeCompletion completion)
		{
			lock (base.SyncRoot)
			{
				// Any addition may break the order, so the next lookup sorts the list again.
				this._sorted = false;
				base.Add(completion);
			}
		}
		public void AddRange(ICodeCompletionCollection completions)
		{
			lock (base.SyncRoot)
			{
				this._sorted = false;
				base.AddRange(completions);
			}
		}
		/// <summary>
		/// Removal keeps the remaining order, so unlike the adding methods it leaves Sorted as it
		/// is; a completion that is not in the list is ignored.
		/// </summary>
		public void Remove(ICodeCompletion completion)
		{
			lock (base.SyncRoot)
			{
				int index = base.IndexOf(completion);
				if (index >= 0)
				{
					base.RemoveAt(index);
				}
			}
		}
		public override int Add(object value)
		{
			if (!(value is ICodeCompletion))
			{
				throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");
			}
			int result;
			lock (base.SyncRoot)
			{
				this._sorted = false;
				result = base.Add(value);
			}
			return result;
		}
		public override void AddRange(ICollection c)
		{
			if (!(c is ICodeCompletionCollection))
			{
				throw new ArgumentException("Argument \"c\" must implement \"ICodeCompletionCollection\" interface");
			}
			lock (base.SyncRoot)
			{
				this._sorted = false;
				base.AddRange(c);
			}
		}
		public override void Insert(int index, object value)
		{
			if (!(value is ICodeCompletion))
			{
				throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");
			}
			lock (base.SyncRoot)
			{
				this._sorted = false;
				base.Insert(index, value);
			}
		}
		public override void Remove(object obj)
		{
			if (!(obj is ICodeCompletion))
			{
				throw new ArgumentException("Argument \"obj\" must implement \"ICodeCompletion\" interface");
			}
			lock (base.SyncRoot)
			{
				int index = base.IndexOf(obj);
				if (index >= 0)
				{
					base.RemoveAt(index);
				}
			}
		}
		public override void RemoveAt(int index)
		{
			lock (base.SyncRoot)
			{
				base.RemoveAt(index);
			}
		}
		/// <summary>
		/// Appends entries from collection. An entry that shares no bit with types is always added,
		/// while an entry of those types is added only if IsPresent finds no equal entry here; the
		/// result is then sorted. Example: with types 4096, an incoming 4096 entry that is already
		/// present is skipped, but a duplicate 1024 entry is appended.
		/// </summary>
		public void Merge(DbListMemberCollection collection, long types)
		{
			lock (base.SyncRoot)
			{
				DbListMemberCollection merged = new DbListMemberCollection();
				foreach (CodeCompletion codeCompletion in collection)
				{
					if ((types & codeCompletion.Type) == 0L || !this.IsPresent(codeCompletion))
					{
						merged.Add(codeCompletion);
					}
				}
				this.AddRange(merged);
				this.Sort();
			}
		}
		public override void Sort()
		{
			lock (base.SyncRoot)
			{
				// SortMode is on only while the list is being sorted; it is switched off again so
				// later lookups compare in their normal mode.
				if (this._comparer is IStringComparer)
				{
					(this._comparer as IStringComparer).SortMode = true;
				}
				base.Sort(this._comparer);
				if (this._comparer is IStringComparer)
				{
					(this._comparer as IStringComparer).SortMode = false;
				}
				this._sorted = true;
			}
		}
		/// <summary>
		/// Dispatches on the kind of argument: completions and strings use the sorted lookups
		/// below, and anything else falls back to ArrayList's equality search.
		/// </summary>
		public override int IndexOf(object value)
		{
			int result;
			lock (base.SyncRoot)
			{
				if (value is ICodeCompletion)
				{
					result = this.IndexOf(value as ICodeCompletion);
				}
				else
				{
					if (value is string)
					{
						result = this.IndexOf(value as string);
					}
					else
					{
						result = base.IndexOf(value);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds a probe completion from the given parent, name and type, then looks it up through
		/// the comparer.
		/// </summary>
		public int IndexOf(string itemName, string itemParent, long type)
		{
			return this.IndexOf(new CodeCompletion(itemParent, itemName, type, null));
		}
		/// <summary>
		/// itemName is a case-insensitive regular expression that may match anywhere in an entry's
		/// Name. itemParent must equal Parent exactly, or be null to accept any parent. Returns the
		/// first matching index at or after fromIndex, or -1, which includes the case where
		/// fromIndex is past the end.
		/// </summary>
		public int IndexOf(string itemName, string itemParent, int fromIndex)
		{
			int result;
			lock (base.SyncRoot)
			{
				if (fromIndex < base.Count)
				{
					for (int i = fromIndex; i < base.Count; i++)
					{
						if (Regex.Match((base[i] as CodeCompletion).Name, itemName, RegexOptions.IgnoreCase).Success)
						{
							if (itemParent == null || (base[i] as CodeCompletion).Parent == itemParent)
							{
								result = i;
								return result;
							}
						}
					}
				}
				result = -1;
			}
			return result;
		}
		public DbListMemberCollection FindChildItem(CodeCompletion parent)
		{
			return this.FindChildItem(parent.Name);
		}
		public DbListMemberCollection FindChildItem(string parent)
		{
			if (!this._hasParent)
			{
				return this;
			}
			DbListMemberCollection children = new DbListMemberCollection();
			int length = parent.Length;
			if (length > 0)
			{
				// A parent name that starts with the identifier quote character is compared
				// case-sensitively; other names ignore case. An empty name yields an empty
				// collection.
				bool ignoreCase = parent[0] != SqlSyntaxScheme.Instance.IdentifierQuote;
				foreach (CodeCompletion codeCompletion in this)
				{
					if (string.Compare(codeCompletion.Parent, parent, ignoreCase) == 0)
					{
						children.Add(codeCompletion);
					}
				}
			}
			return children;
		}
		/// <summary>
		/// Returns the index of the first entry whose DisplayText starts with text
		/// (case-sensitive), or a negative number when none does. BinarySearch returns either a hit
		/// or the complement of the insertion point. In the second case Math.Abs yields the
		/// insertion point plus one, so base[position - 1] is the first entry after text. Example:
		/// for entries "abc", "abd", "b" and text "ab", the search gives -1 and position is 1;
		/// "abc" starts with "ab", so 0 is returned.
		/// </summary>
		private int IndexOf(string text)
		{
			if (base.Count == 0 || text == null)
			{
				return -1;
			}
			int index = base.BinarySearch(text, this._comparer);
			int length = text.Length;
			if (index > 0)
			{
				// A hit may not be the first of several entries that share the prefix, so the loop
				// steps back over the earlier ones.
				while (index > 0 && string.Compare((base[index - 1] as CodeCompletion).DisplayText, 0, text, 0, length, false) == 0)
				{
					index--;
				}
				return index;
			}
			int position = Math.Abs(index);
			int start = position;
			while (position > 0 && position <= base.Count && string.Compare((base[position - 1] as CodeCompletion).DisplayText, 0, text, 0, length, false) == 0)
			{
				position--;
			}
			if (start != position)
			{
				return position;
			}
			// No entry has the prefix, so a negative value built from the insertion point is
			// returned.
			return -start;
		}
		/// <summary>
		/// With ObjectToStringComparer, IndexOf finds only the first entry that starts with the
		/// display text, so the entries from there on are scanned ignoring case. Leaving the run of
		/// prefixed entries means absent; an entry with exactly that text means present. Other
		/// comparers answer from the index alone.
		/// </summary>
		private bool IsPresent(CodeCompletion completion)
		{
			int index = this.IndexOf(completion);
			if (index < 0 || !(this._comparer is ObjectToStringComparer))
			{
				return index >= 0;
			}
			string text = completion.DisplayText;
			for (int i = index; i < base.Count; i++)
			{
				string displayText = (base[i] as CodeCompletion).DisplayText;
				if (string.Compare(displayText, 0, text, 0, text.Length, true) != 0)
				{
					return false;
				}
				if (string.Compare(displayText, text, true) == 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Looks up a completion with the collection's comparer, sorting first when that is
		/// allowed; a list that is unsorted and cannot be sorted is scanned linearly. The
		/// comparer's options are set from the completion for the lookup and reset in the finally
		/// block on every exit, including the early return inside the scan.
		/// </summary>
		private int IndexOf(ICodeCompletion completion)
		{
			int result;
			try
			{
				if (base.Count == 0 || completion == null)
				{
					result = -1;
				}
				else
				{
					if (!this._sorted)
					{
						if (this._sortable)
						{
							this.Sort();
						}
					}
					if (this._comparer is IStringComparer)
					{
						(this._comparer as IStringComparer).SetCompareOptions(completion);
					}
					if (!this._sorted)
					{
						for (int i = 0; i < this.Count; i++)
						{
							if (this._comparer.Compare(completion, this[i]) == 0)
							{
								result = i;
								return result;
							}
						}
						result = -1;
					}
					else
					{
						// Display-text comparers use the prefix lookup above, so the result may be
						// the first entry that merely starts with the completion's text.
						if (this.Comparer is ObjectToStringComparer)
						{
							result = this.IndexOf((completion as CodeCompletion).DisplayText);
						}
						else
						{
							int index = base.BinarySearch(completion, this._comparer);
							if (index > 0)
							{
								while (index > 0 && this.Comparer.Compare(base[index - 1], completion) == 0)
								{
									index--;
								}
								result = index;
							}
							else
							{
								// Uses the same negative-result scheme as the string lookup,
								// walking back over entries the comparer rates equal.
								int position = Math.Abs(index);
								int start = position;
								while (position > 0 && position < base.Count && this.Comparer.Compare(base[position - 1], completion) == 0)
								{
									position--;
								}
								if (start != position)
								{
									result = position;
								}
								else
								{
									result = -start;
								}
							}
						}
					}
				}
			}
			finally
			{
				if (this._comparer is IStringComparer)
				{
					(this._comparer as IStringComparer).ResetCompareOptions();
				}
			}
			return result;
		}
	}
}
