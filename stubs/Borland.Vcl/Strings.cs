// Stands in for TStrings and TStringList of the VCL for .NET Classes unit (Borland.Vcl.dll): a list of strings, each with
// an optional object, with name=value access, text/comma/delimited forms, sorting, finding and change events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Borland.Delphi;

namespace Borland.Vcl
{
    public abstract class TStrings : TPersistent, IEnumerable, IStreamPersist
    {
        int updateCount;
        public char Delimiter { get; set; } = ',';
        public char QuoteChar { get; set; } = '"';
        public char NameValueSeparator { get; set; } = '=';
        public string LineBreak { get; set; } = "\r\n";
        public bool StrictDelimiter { get; set; }
        public abstract int Count { get; }
        public abstract string Get(int Index);
        public virtual object GetObject(int Index) => null;
        public virtual void Put(int Index, string S) { var o = GetObject(Index); Delete(Index); InsertObject(Index, S, o); }
        public virtual void PutObject(int Index, object AObject) { }
        public abstract void Insert(int Index, string S);
        public abstract void Delete(int Index);
        public abstract void Clear();
        public virtual int Capacity { get => Count; set { } }

        public string this[int Index] { get => Get(Index); set => Put(Index, value); }
        /// <summary>Values[Name]: the value part of the Name=Value line.</summary>
        public TStringsValues Values => new TStringsValues(this);
        public string get_Strings(int Index) => Get(Index);
        public void set_Strings(int Index, string Value) => Put(Index, Value);
        public object get_Objects(int Index) => GetObject(Index);
        public void set_Objects(int Index, object Value) => PutObject(Index, Value);
        public string get_Names(int Index) { var s = Get(Index); int p = s.IndexOf(NameValueSeparator); return p < 0 ? "" : s.Substring(0, p); }
        public string get_ValueFromIndex(int Index) { var s = Get(Index); int p = s.IndexOf(NameValueSeparator); return p < 0 ? "" : s.Substring(p + 1); }
        public string get_Values(string Name) { int i = IndexOfName(Name); return i < 0 ? "" : get_ValueFromIndex(i); }
        /// <summary>Sets Name=Value; an empty value removes the line.</summary>
        public void set_Values(string Name, string Value)
        {
            int i = IndexOfName(Name);
            if (string.IsNullOrEmpty(Value)) { if (i >= 0) Delete(i); return; }
            if (i < 0) Add(Name + NameValueSeparator + Value); else Put(i, Name + NameValueSeparator + Value);
        }
        public virtual int Add(string S) { int i = Count; Insert(i, S); return i; }
        public virtual int AddObject(string S, object AObject) { int i = Add(S); PutObject(i, AObject); return i; }
        public virtual void InsertObject(int Index, string S, object AObject) { Insert(Index, S); PutObject(Index, AObject); }
        public void Append(string S) => Add(S);
        public virtual void AddStrings(TStrings Strings) { BeginUpdate(); try { for (int i = 0; i < Strings.Count; i++) AddObject(Strings.Get(i), Strings.GetObject(i)); } finally { EndUpdate(); } }
        public void AddStrings(string[] Strings) { BeginUpdate(); try { foreach (var s in Strings) Add(s); } finally { EndUpdate(); } }
        public virtual int IndexOf(string S) { for (int i = 0; i < Count; i++) if (CompareStrings(Get(i), S) == 0) return i; return -1; }
        public virtual int IndexOfName(string Name)
        {
            for (int i = 0; i < Count; i++) { var s = Get(i); int p = s.IndexOf(NameValueSeparator); if (p >= 0 && CompareStrings(s.Substring(0, p), Name) == 0) return i; }
            return -1;
        }
        public virtual int IndexOfObject(object AObject) { for (int i = 0; i < Count; i++) if (Equals(GetObject(i), AObject)) return i; return -1; }
        protected internal virtual int CompareStrings(string S1, string S2) => string.Compare(S1, S2, StringComparison.OrdinalIgnoreCase);
        public virtual void Exchange(int Index1, int Index2)
        {
            BeginUpdate();
            try { var s = Get(Index1); var o = GetObject(Index1); Put(Index1, Get(Index2)); PutObject(Index1, GetObject(Index2)); Put(Index2, s); PutObject(Index2, o); }
            finally { EndUpdate(); }
        }
        public virtual void Move(int CurIndex, int NewIndex)
        {
            if (CurIndex == NewIndex) return;
            BeginUpdate();
            try { var s = Get(CurIndex); var o = GetObject(CurIndex); Delete(CurIndex); InsertObject(NewIndex, s, o); }
            finally { EndUpdate(); }
        }
        public void BeginUpdate() { if (updateCount++ == 0) SetUpdateState(true); }
        public void EndUpdate() { if (--updateCount == 0) SetUpdateState(false); }
        protected internal int UpdateCount => updateCount;
        protected internal virtual void SetUpdateState(bool Updating) { }

        /// <summary>The lines joined, each followed by a line break.</summary>
        public virtual string Text { get => GetTextStr(); set => SetTextStr(value); }
        public string GetText() => GetTextStr();
        public void SetText(string Value) => SetTextStr(Value);
        protected internal virtual string GetTextStr() { var b = new StringBuilder(); for (int i = 0; i < Count; i++) b.Append(Get(i)).Append(LineBreak); return b.ToString(); }
        protected internal virtual void SetTextStr(string Value)
        {
            BeginUpdate();
            try
            {
                Clear();
                if (string.IsNullOrEmpty(Value)) return;
                int start = 0, i = 0;
                while (i < Value.Length)
                {
                    char c = Value[i];
                    if (c == '\r' || c == '\n') { Add(Value.Substring(start, i - start)); if (c == '\r' && i + 1 < Value.Length && Value[i + 1] == '\n') i++; start = ++i; }
                    else i++;
                }
                if (start < Value.Length) Add(Value.Substring(start));
            }
            finally { EndUpdate(); }
        }
        public string CommaText
        {
            get { char d = Delimiter, q = QuoteChar; Delimiter = ','; QuoteChar = '"'; try { return DelimitedText; } finally { Delimiter = d; QuoteChar = q; } }
            set { char d = Delimiter, q = QuoteChar; Delimiter = ','; QuoteChar = '"'; try { DelimitedText = value; } finally { Delimiter = d; QuoteChar = q; } }
        }
        /// <summary>The lines joined by Delimiter; a line holding a space, the delimiter or the quote is quoted.</summary>
        public string DelimitedText
        {
            get
            {
                var b = new StringBuilder();
                for (int i = 0; i < Count; i++)
                {
                    var s = Get(i);
                    if (i > 0) b.Append(Delimiter);
                    bool quote = s.Length == 0 && Count == 1 || s.IndexOf(Delimiter) >= 0 || s.IndexOf(QuoteChar) >= 0 || (!StrictDelimiter && s.IndexOfAny(new[] { ' ', '\t', '\r', '\n' }) >= 0);
                    b.Append(quote ? QuoteChar + s.Replace(QuoteChar.ToString(), new string(QuoteChar, 2)) + QuoteChar : s);
                }
                return b.ToString();
            }
            set
            {
                BeginUpdate();
                try
                {
                    Clear();
                    var s = value ?? ""; int i = 0;
                    bool Sep(char c) => c == Delimiter || !StrictDelimiter && c <= ' ';
                    while (i < s.Length && !StrictDelimiter && s[i] <= ' ') i++;
                    while (i < s.Length)
                    {
                        var item = new StringBuilder();
                        if (s[i] == QuoteChar)
                        {
                            i++;
                            while (i < s.Length) { if (s[i] == QuoteChar) { if (i + 1 < s.Length && s[i + 1] == QuoteChar) { item.Append(QuoteChar); i += 2; continue; } i++; break; } item.Append(s[i++]); }
                        }
                        else while (i < s.Length && !Sep(s[i])) item.Append(s[i++]);
                        Add(item.ToString());
                        while (i < s.Length && !StrictDelimiter && s[i] <= ' ') i++;
                        if (i < s.Length && s[i] == Delimiter) { i++; if (i == s.Length) Add(""); }
                        while (i < s.Length && !StrictDelimiter && s[i] <= ' ') i++;
                    }
                }
                finally { EndUpdate(); }
            }
        }
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TStrings src)
            {
                BeginUpdate();
                try { Clear(); Delimiter = src.Delimiter; QuoteChar = src.QuoteChar; NameValueSeparator = src.NameValueSeparator; AddStrings(src); }
                finally { EndUpdate(); }
            }
            else base.Assign(Source);
        }
        public virtual bool Equals(TStrings Strings)
        {
            if (Strings == null || Strings.Count != Count) return false;
            for (int i = 0; i < Count; i++) if (Get(i) != Strings.Get(i)) return false;
            return true;
        }
        public string[] ToStringArray() { var a = new string[Count]; for (int i = 0; i < a.Length; i++) a[i] = Get(i); return a; }
        public virtual void LoadFromStream(TStream Stream) => LoadFromStream((Stream)Stream);
        public virtual void LoadFromStream(Stream Stream) { using (var r = new StreamReader(Stream, Encoding.Default, true, 4096, true)) Text = r.ReadToEnd(); }
        public virtual void SaveToStream(TStream Stream) => SaveToStream((Stream)Stream);
        public virtual void SaveToStream(Stream Stream) { var b = Encoding.Default.GetBytes(Text); Stream.Write(b, 0, b.Length); }
        public virtual void LoadFromFile(string FileName) => Text = File.ReadAllText(FileName, Encoding.Default);
        public virtual void SaveToFile(string FileName) => File.WriteAllText(FileName, Text, Encoding.Default);
        public IEnumerator GetEnumerator() { for (int i = 0; i < Count; i++) yield return Get(i); }
        public override string ToString() => Text;
    }

    public struct TStringsValues
    {
        readonly TStrings owner;
        public TStringsValues(TStrings Owner) { owner = Owner; }
        public string this[string Name] { get => owner.get_Values(Name); set => owner.set_Values(Name, value); }
    }

    /// <summary>A TStrings that stores its strings, optionally sorted, with duplicate control and OnChange/OnChanging.</summary>
    public class TStringList : TStrings
    {
        readonly List<string> items = new List<string>();
        readonly List<object> objects = new List<object>();
        bool sorted, caseSensitive;
        public TDuplicates Duplicates { get; set; } = TDuplicates.dupIgnore;
        public bool OwnsObjects { get; set; }
        public TNotifyEvent OnChange, OnChanging;
        public TStringList() { }
        public TStringList(bool OwnsObjects) { this.OwnsObjects = OwnsObjects; }
        public override int Count => items.Count;
        public override int Capacity { get => items.Capacity; set { if (value >= items.Count) { items.Capacity = value; objects.Capacity = value; } } }
        void Check(int Index) { if (Index < 0 || Index >= items.Count) throw new EStringListError($"List index out of bounds ({Index})"); }
        public override string Get(int Index) { Check(Index); return items[Index]; }
        public override object GetObject(int Index) { Check(Index); return objects[Index]; }
        public override void Put(int Index, string S)
        {
            if (sorted) throw new EStringListError("Operation not allowed on sorted list");
            Check(Index); Changing(); items[Index] = S; Changed();
        }
        public override void PutObject(int Index, object AObject) { Check(Index); Changing(); objects[Index] = AObject; Changed(); }
        public override int Add(string S) => AddObject(S, null);
        public override int AddObject(string S, object AObject)
        {
            int i;
            if (!sorted) i = items.Count;
            else if (Find(S, out i))
            {
                if (Duplicates == TDuplicates.dupIgnore) return i;
                if (Duplicates == TDuplicates.dupError) throw new EStringListError("String list does not allow duplicates");
            }
            InsertItem(i, S, AObject);
            return i;
        }
        public override void Insert(int Index, string S) => InsertObject(Index, S, null);
        public override void InsertObject(int Index, string S, object AObject)
        {
            if (sorted) throw new EStringListError("Operation not allowed on sorted list");
            if (Index < 0 || Index > items.Count) Check(Index);
            InsertItem(Index, S, AObject);
        }
        protected internal virtual void InsertItem(int Index, string S, object AObject)
        { Changing(); items.Insert(Index, S); objects.Insert(Index, AObject); Changed(); }
        public override void Delete(int Index)
        {
            Check(Index); Changing();
            var o = objects[Index]; items.RemoveAt(Index); objects.RemoveAt(Index);
            if (OwnsObjects) (o as IDisposable)?.Dispose();
            Changed();
        }
        public override void Clear()
        {
            if (items.Count == 0) return;
            Changing();
            if (OwnsObjects) foreach (var o in objects) (o as IDisposable)?.Dispose();
            items.Clear(); objects.Clear(); Changed();
        }
        public override void Exchange(int Index1, int Index2)
        {
            Check(Index1); Check(Index2); Changing();
            (items[Index1], items[Index2]) = (items[Index2], items[Index1]); (objects[Index1], objects[Index2]) = (objects[Index2], objects[Index1]);
            Changed();
        }
        public bool Sorted { get => sorted; set { if (sorted != value) { if (value) Sort(); sorted = value; } } }
        public bool CaseSensitive { get => caseSensitive; set { if (caseSensitive != value) { caseSensitive = value; if (sorted) Sort(); } } }
        protected internal override int CompareStrings(string S1, string S2) =>
            caseSensitive ? string.Compare(S1, S2, StringComparison.Ordinal) : string.Compare(S1, S2, StringComparison.OrdinalIgnoreCase);
        /// <summary>Binary search of a sorted list: true when found; Index is the match or the insert position.</summary>
        public virtual bool Find(string S, out int Index)
        {
            int lo = 0, hi = items.Count - 1; bool found = false;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1, c = CompareStrings(items[mid], S);
                if (c < 0) lo = mid + 1;
                else { hi = mid - 1; if (c == 0) { found = true; if (Duplicates != TDuplicates.dupAccept) lo = mid; } }
            }
            Index = lo;
            return found;
        }
        public override int IndexOf(string S)
        {
            if (!sorted) return base.IndexOf(S);
            return Find(S, out int i) ? i : -1;
        }
        public virtual void Sort() => CustomSort((l, a, b) => l.CompareStrings(l.items[a], l.items[b]));
        /// <summary>Sorts with a comparer over indexes (a stable merge of the pairs).</summary>
        public virtual void CustomSort(TStringListSortCompare Compare)
        {
            if (items.Count < 2) return;
            Changing();
            var idx = new List<int>(); for (int i = 0; i < items.Count; i++) idx.Add(i);
            var s = items.ToArray(); var o = objects.ToArray();
            var ordered = MergeSort(idx, (a, b) => Compare(this, a, b));
            items.Clear(); objects.Clear();
            foreach (var i in ordered) { items.Add(s[i]); objects.Add(o[i]); }
            Changed();
        }
        static List<int> MergeSort(List<int> l, Comparison<int> cmp)
        {
            if (l.Count < 2) return l;
            var a = MergeSort(l.GetRange(0, l.Count / 2), cmp); var b = MergeSort(l.GetRange(l.Count / 2, l.Count - l.Count / 2), cmp);
            var r = new List<int>(l.Count); int i = 0, j = 0;
            while (i < a.Count && j < b.Count) r.Add(cmp(a[i], b[j]) <= 0 ? a[i++] : b[j++]);
            while (i < a.Count) r.Add(a[i++]); while (j < b.Count) r.Add(b[j++]);
            return r;
        }
        protected internal virtual void Changing() { if (UpdateCount == 0) OnChanging?.Invoke(this); }
        protected internal virtual void Changed() { if (UpdateCount == 0) OnChange?.Invoke(this); }
        protected internal override void SetUpdateState(bool Updating) { if (Updating) OnChanging?.Invoke(this); else OnChange?.Invoke(this); }
        public override void Destroy() { OnChange = null; OnChanging = null; Clear(); }
    }
}
