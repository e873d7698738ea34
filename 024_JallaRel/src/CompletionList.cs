/*
 * Keeps a lockable list of code-completion entries that may only hold ICodeCompletion objects,
 * tracks whether it is currently sorted, and finds entries either by item or by display-text
 * prefix. Every add and insert clears the sorted flag, and a lookup by item sorts lazily first
 * when AutoSort is on, so searches use binary search when ordered and fall back to a linear scan
 * when not. Sorting and searching share one comparer, which may be adjusted before a lookup and
 * reset afterwards. GetByParent and Merge build new lists from the filtered or combined items.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class CompletionList : ArrayList, ICodeCompletionCollection
{
    /// <summary>
    /// Used for both Sort and every search, so the order it defines is the order lookups assume.
    /// </summary>
    private IComparer comparer;
    private MemberSource memberSource;
    private bool filterByParent;
    private bool autoSort;
    /// <summary>
    /// Cleared by adds and inserts but not by removals, because removing an element leaves the
    /// remaining order intact.
    /// </summary>
    private bool sorted;

    /// <summary>
    /// Picks CompletionItemComparer when useDefaultComparer is true, otherwise
    /// ObjectToStringComparer, which makes lookups by item go through the display-text search.
    /// </summary>
    public CompletionList(bool useDefaultComparer, bool filterByParent)
    {
        this.autoSort = true;
        this.filterByParent = filterByParent;
        if (useDefaultComparer)
        {
            this.comparer = new CompletionItemComparer();
        }
        else
        {
            this.comparer = new ObjectToStringComparer();
        }
    }

    /// <summary>
    /// Defaults to the item comparer with parent filtering enabled.
    /// </summary>
    public CompletionList() : this(true, true)
    {
    }

    public CompletionList(MemberSource source) : this()
    {
        this.memberSource = source;
    }

    /// <summary>
    /// Hides the ArrayList indexer with a read-only, typed one; the cast uses as, so it yields null
    /// rather than throwing for a non-completion element.
    /// </summary>
    public new ICodeCompletion this[int index]
    {
        get
        {
            lock (SyncRoot)
            {
                return base[index] as ICodeCompletion;
            }
        }
    }

    public bool FilterByParent
    {
        get { return this.filterByParent; }
        set { this.filterByParent = value; }
    }

    public MemberSource Source
    {
        get { return this.memberSource; }
    }

    public IComparer Comparer
    {
        get { return this.comparer; }
        set { this.comparer = value; }
    }

    public bool AutoSort
    {
        get { return this.autoSort; }
        set { this.autoSort = value; }
    }

    public bool IsSorted
    {
        get { return this.sorted; }
        set { this.sorted = value; }
    }

    /// <summary>
    /// Adds each incoming item whose type has no bit in typeMask, or which this list does not yet
    /// contain, then re-sorts; items whose type matches the mask and are already present are
    /// skipped.
    /// </summary>
    public void Merge(CompletionList items, long typeMask)
    {
        lock (SyncRoot)
        {
            // The candidates are gathered first so the IndexOf checks run against the list before
            // any of them are appended.
            var f = new CompletionList();
            foreach (CompletionItem f1 in items)
            {
                if (((typeMask & f1.Type) == 0L) || (IndexOf((object) f1) < 0))
                {
                    f.Add((ICodeCompletion) f1);
                }
            }
            AddRange((ICodeCompletionCollection) f);
            Sort();
        }
    }

    /// <summary>
    /// Rejects anything that is not an ICodeCompletion so the typed indexer and searches can cast
    /// elements safely.
    /// </summary>
    public override int Add(object value)
    {
        if (!(value is ICodeCompletion))
        {
            throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");
        }
        int num;
        lock (SyncRoot)
        {
            this.sorted = false;
            num = base.Add(value);
        }
        return num;
    }

    /// <summary>
    /// Needs no type check because the parameter type already guarantees it.
    /// </summary>
    public void Add(ICodeCompletion completion)
    {
        lock (SyncRoot)
        {
            this.sorted = false;
            base.Add(completion);
        }
    }

    public void AddRange(ICodeCompletionCollection completions)
    {
        lock (SyncRoot)
        {
            this.sorted = false;
            base.AddRange((ICollection) completions);
        }
    }

    public override void AddRange(ICollection c)
    {
        if (!(c is ICodeCompletionCollection))
        {
            throw new ArgumentException("Argument \"c\" must implement \"ICodeCompletionCollection\" interface");
        }
        lock (SyncRoot)
        {
            this.sorted = false;
            base.AddRange(c);
        }
    }

    public override void Insert(int index, object value)
    {
        if (!(value is ICodeCompletion))
        {
            throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");
        }
        lock (SyncRoot)
        {
            this.sorted = false;
            base.Insert(index, value);
        }
    }

    public override void Remove(object obj)
    {
        if (!(obj is ICodeCompletion))
        {
            throw new ArgumentException("Argument \"obj\" must implement \"ICodeCompletion\" interface");
        }
        lock (SyncRoot)
        {
            base.Remove(obj);
        }
    }

    public void Remove(ICodeCompletion completion)
    {
        lock (SyncRoot)
        {
            base.Remove(completion);
        }
    }

    public override void RemoveAt(int index)
    {
        lock (SyncRoot)
        {
            base.RemoveAt(index);
        }
    }

    /// <summary>
    /// Turns the comparer's sort mode on only for the duration of the sort when it is an
    /// IStringComparer, then marks the list as ordered.
    /// </summary>
    public override void Sort()
    {
        lock (SyncRoot)
        {
            if (this.comparer is IStringComparer)
            {
                ((IStringComparer) this.comparer).SortMode = true;
            }
            Sort(this.comparer);
            if (this.comparer is IStringComparer)
            {
                ((IStringComparer) this.comparer).SortMode = false;
            }
            this.sorted = true;
        }
    }

    /// <summary>
    /// Routes completions to FindCompletion and strings to FindByText; any other value uses plain
    /// ArrayList equality.
    /// </summary>
    public override int IndexOf(object value)
    {
        lock (SyncRoot)
        {
            if (value is ICodeCompletion)
            {
                return this.FindCompletion(value as ICodeCompletion);
            }
            if (value is string)
            {
                return this.FindByText(value as string);
            }
            return base.IndexOf(value);
        }
    }

    /// <summary>
    /// Wraps the arguments in a temporary CompletionItem with no syntax node so the item-based
    /// search can be used.
    /// </summary>
    public int IndexOf(string name, string qualifiedName, long type)
    {
        return IndexOf((object) new CompletionItem(qualifiedName, name, type, (SqlSyntaxNode) null));
    }

    /// <summary>
    /// Scans linearly from startIndex, treating value as a case-insensitive regular expression
    /// matched against each item's Name; a startIndex at or beyond Count returns -1 at once.
    /// </summary>
    public int IndexOf(string value, string qualifiedValue, int startIndex)
    {
        lock (SyncRoot)
        {
            if (startIndex < Count)
            {
                for (int index = startIndex; index < base.Count; index++)
                {
                    if (Regex.Match((base[index] as CompletionItem).Name, value, RegexOptions.IgnoreCase).Success &&
                        ((qualifiedValue == null) || ((base[index] as CompletionItem).Name == qualifiedValue)))
                    {
                        return index;
                    }
                }
            }
            return -1;
        }
    }

    public CompletionList GetByParent(CompletionItem completion)
    {
        return GetByParent(completion.Name);
    }

    /// <summary>
    /// With filtering off this returns the same instance, not a copy, so callers that modify the
    /// result modify this list.
    /// </summary>
    public CompletionList GetByParent(string parent)
    {
        if (!this.filterByParent)
        {
            return this;
        }
        CompletionList f = new CompletionList();
        int length = parent.Length;
        // An empty parent name yields an empty list.
        if (length > 0)
        {
            // A parent starting with the identifier quote character is compared case-sensitively;
            // unquoted names are compared ignoring case.
            bool flag = parent[0] != SqlSyntaxScheme.Instance.IdentifierQuote;
            foreach (CompletionItem f1 in this)
            {
                if (String.Compare(f1.Parent, parent, flag) == 0)
                {
                    f.Add((ICodeCompletion) f1);
                }
            }
        }
        return f;
    }

    /// <summary>
    /// Binary-searches with the raw string, then walks left while the previous item's DisplayText
    /// starts with the same characters, returning the first such index.
    /// </summary>
    private int FindByText(string objectValue)
    {
        if ((Count == 0) || (objectValue == null))
        {
            return -1;
        }
        int num = BinarySearch(objectValue, this.comparer);
        int num2 = objectValue.Length;
        // A hit at index 0 falls through to the second branch, where Math.Abs(0) is 0, the loop
        // does not run, and 0 is returned.
        if (num > 0)
        {
            while ((num > 0) &&
                   (String.Compare(((CompletionItem) base[num - 1]).DisplayText, 0, objectValue, 0, num2,
                                   false) == 0))
            {
                num--;
            }
            return num;
        }
        // A miss returns the complement of the insertion point, e.g. -4 for point 3, so Math.Abs
        // gives 4 and the loop checks item 3 for a prefix match.
        int num3 = Math.Abs(num);
        int num4 = num3;
        while ((num3 > 0) &&
               ((num3 <= Count) &&
                (String.Compare(((CompletionItem) base[num3 - 1]).DisplayText, 0, objectValue, 0, num2, false) ==
                 0)))
        {
            num3--;
        }
        if (num4 != num3)
        {
            return num3;
        }
        // A negative result means no item with that prefix precedes the insertion point.
        return -num4;
    }

    private int FindCompletion(ICodeCompletion completion)
    {
        int num;
        try
        {
            if ((Count == 0) || (completion == null))
            {
                return -1;
            }
            // Sorts lazily here so that a list built by many adds is ordered once, at the first
            // lookup.
            if (!this.sorted && this.autoSort)
            {
                Sort();
            }
            if (this.comparer is IStringComparer)
            {
                ((IStringComparer) this.comparer).SetCompareOptions(completion);
            }
            // Reached only when AutoSort is off, so binary search cannot be trusted and a linear
            // comparer scan is used.
            if (!this.sorted)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this.comparer.Compare(completion, this[i]) ==
                        0)
                    {
                        return i;
                    }
                }
                return -1;
            }
            if (this.Comparer is ObjectToStringComparer)
            {
                return IndexOf((completion as CompletionItem).DisplayText);
            }
            // Equal items can be adjacent, so after a hit the loop moves left to return the first
            // of them.
            int num2 = BinarySearch(completion, this.comparer);
            if (num2 > 0)
            {
                while ((num2 > 0) && (this.Comparer.Compare(base[num2 - 1], completion) == 0))
                {
                    num2--;
                }
                return num2;
            }
            int num3 = Math.Abs(num2);
            int num4 = num3;
            while ((num3 > 0) && ((num3 < Count) && (this.Comparer.Compare(base[num3 - 1], completion) == 0)))
            {
                num3--;
            }
            if (num4 != num3)
            {
                return num3;
            }
            num = -num4;
        }
        finally
        {
            // Runs on every exit path so options set for this completion do not leak into later
            // sorts or searches.
            if (this.comparer is IStringComparer)
            {
                ((IStringComparer) this.comparer).ResetCompareOptions();
            }
        }
        return num;
    }
}
