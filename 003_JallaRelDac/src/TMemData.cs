using System;
using System.Collections.Generic;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// The in-memory record store of the MemData unit: keeps each record as its own buffer of RecordSize bytes,
	/// moves a cursor over the records that pass the filter (Filter text, FilterFunc, item types), appends,
	/// inserts, updates and deletes, and orders the records by IndexFieldNames. Record sets of the client
	/// families derive from it and fill it from their servers.
	/// </summary>
	[TUnitName("JallaRel.Dac.MemData")]
	public partial class TMemData : TData
	{
		/// <summary>Class reference of TMemData (the record sets' class references derive from it).</summary>
		public partial class br : bk { public static br kb = new br(); }

		/// <summary>
		/// A record of the store. The items are also linked (Prev / Next) in their order, so that record sets can
		/// walk them as the fetched item list; a zero pointer stands for no item.
		/// </summary>
		protected internal sealed class Item
		{
			public nint Buf; public TItemStatus Status;
			public Item Prev, Next;
			public static implicit operator Item(IntPtr P) => P == IntPtr.Zero ? null : throw new InvalidCastException();
			public static bool operator ==(Item A, IntPtr P) => P == IntPtr.Zero ? A is null : false;
			public static bool operator !=(Item A, IntPtr P) => !(A == P);
			public override bool Equals(object Obj) => ReferenceEquals(this, Obj);
			public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		protected internal Item FirstItem => FItems.Count > 0 ? FItems[0] : null;
		protected internal Item LastItem => FItems.Count > 0 ? FItems[FItems.Count - 1] : null;
		/// <summary>The item under the cursor; none before the first record and after the last.</summary>
		protected internal Item CurrentItem
		{
			get => FCurrent >= 0 && FCurrent < FItems.Count ? FItems[FCurrent] : null;
			set => FCurrent = value is null ? -1 : FItems.IndexOf(value);
		}
		/// <summary>Reads the next rows into the store (backward with FetchBack); false when there are no more. The store alone has none.</summary>
		protected internal virtual bool Fetch(bool FetchBack) => false;
		/// <summary>True when the item does not pass the filters and the cursor passes over it.</summary>
		protected internal bool OmitRecord(Item It) => !Accepted(FItems.IndexOf(It));
		/// <summary>The sort columns of IndexFieldNames.</summary>
		protected internal readonly List<TSortColumn> IndexFields = new List<TSortColumn>();
		protected internal void SetIndexFieldNames(string Value) => IndexFieldNames = Value;

		void Link(int Index)
		{
			var it = FItems[Index];
			it.Prev = Index > 0 ? FItems[Index - 1] : null;
			it.Next = Index + 1 < FItems.Count ? FItems[Index + 1] : null;
			if (it.Prev != null) it.Prev.Next = it;
			if (it.Next != null) it.Next.Prev = it;
		}

		readonly List<Item> FItems = new List<Item>();
		int FCurrent = -1;
		string FIndexFieldNames = "";

		protected internal override void InitData()
		{
			base.InitData();
			FreeData();
		}

		protected internal override void FreeData()
		{
			foreach (var i in FItems) { FreeComplexFields(i.Buf, true); FreeRecBuf(i.Buf); }
			FItems.Clear();
			FCurrent = -1;
			FBOF = FEOF = true;
		}

		/// <summary>True when the record passes the item types, FilterFunc and the Filter expression.</summary>
		protected internal bool Accepted(int Index)
		{
			var it = FItems[Index];
			if (FCachedUpdates && (FFilterItemTypes & (TItemTypes)(1 << (int)it.Status)) == 0) return false;
			if (it.Status == TItemStatus.isDeleted) return false;
			if (FFilterFunc != null && !FFilterFunc(it.Buf)) return false;
			if (FFilterMDFunc != null && !FFilterMDFunc(it.Buf)) return false;
			return FilterExpression == null || Eval(FilterExpression, it.Buf);
		}

		object Operand(TExpressionNode Node, nint RecBuf)
		{
			if (Node.NodeType != TExpressionType.ntField) return Node.Value;
			object v = null;
			GetFieldAsVariant(Node.FieldDesc.FieldNo, RecBuf, ref v);
			return v;
		}

		static int Compare(object A, object B)
		{
			if (A == null || A is DBNull) return B == null || B is DBNull ? 0 : -1;
			if (B == null || B is DBNull) return 1;
			if (A is string || B is string) return string.Compare(Convert.ToString(A), Convert.ToString(B), StringComparison.Ordinal);
			return Convert.ToDouble(A).CompareTo(Convert.ToDouble(B));
		}

		protected internal bool Eval(TExpressionNode Node, nint RecBuf)
		{
			switch (Node.NodeType)
			{
				case TExpressionType.ntAnd: return Eval(Node.LeftOperand, RecBuf) && Eval(Node.RightOperand, RecBuf);
				case TExpressionType.ntOr: return Eval(Node.LeftOperand, RecBuf) || Eval(Node.RightOperand, RecBuf);
				case TExpressionType.ntNot: return !Eval(Node.LeftOperand, RecBuf);
				case TExpressionType.ntTrue: return true;
				case TExpressionType.ntFalse: return false;
			}
			object l = Operand(Node.LeftOperand, RecBuf), r = Operand(Node.RightOperand, RecBuf);
			switch (Node.NodeType)
			{
				case TExpressionType.ntLike:
				case TExpressionType.ntNotLike:
					bool like = MatchesMask(Convert.ToString(l), Convert.ToString(r));
					return Node.NodeType == TExpressionType.ntLike ? like : !like;
			}
			if ((l == null || r == null) && Node.NodeType != TExpressionType.ntEqual && Node.NodeType != TExpressionType.ntNoEqual) return false;
			int c = Compare(l, r);
			switch (Node.NodeType)
			{
				case TExpressionType.ntEqual: return c == 0;
				case TExpressionType.ntNoEqual: return c != 0;
				case TExpressionType.ntMore: return c > 0;
				case TExpressionType.ntLess: return c < 0;
				case TExpressionType.ntMoreEqual: return c >= 0;
				case TExpressionType.ntLessEqual: return c <= 0;
			}
			FilterError();
			return false;
		}

		int Step(int From, int Dir)
		{
			for (int i = From + Dir; i >= 0 && i < FItems.Count; i += Dir)
				if (Accepted(i)) return i;
			return -1;
		}

		public override void SetToBegin() { base.SetToBegin(); FCurrent = -1; }
		public override void SetToEnd() { base.SetToEnd(); FCurrent = FItems.Count; }

		void CopyTo(nint RecBuf) => MemUtils.CopyBuffer(FItems[FCurrent].Buf, RecBuf, RecordSize);

		public override void GetRecord(nint RecBuf)
		{
			if (FCurrent >= 0 && FCurrent < FItems.Count) CopyTo(RecBuf);
		}

		public override void GetNextRecord(nint RecBuf)
		{
			int i = Step(FCurrent, 1);
			FBOF = false;
			if (i < 0) { FEOF = true; FCurrent = FItems.Count; return; }
			FEOF = false; FCurrent = i;
			if (RecBuf != IntPtr.Zero) CopyTo(RecBuf);
		}

		public override void GetPriorRecord(nint RecBuf)
		{
			int i = Step(FCurrent < 0 ? FItems.Count : FCurrent, -1);
			FEOF = false;
			if (i < 0) { FBOF = true; FCurrent = -1; return; }
			FBOF = false; FCurrent = i;
			if (RecBuf != IntPtr.Zero) CopyTo(RecBuf);
		}

		public override void PutRecord(nint RecBuf)
		{
			if (FCurrent >= 0 && FCurrent < FItems.Count) MemUtils.CopyBuffer(RecBuf, FItems[FCurrent].Buf, RecordSize);
		}

		void Add(int Index, nint RecBuf)
		{
			nint buf = default(nint);
			AllocRecBuf(ref buf);
			MemUtils.CopyBuffer(RecBuf, buf, RecordSize);
			FItems.Insert(Index, new Item { Buf = buf, Status = TItemStatus.isAppended });
			Link(Index);
			FCurrent = Index;
			FBOF = FEOF = false;
			InternalAppend(buf);
		}

		public override void AppendRecord(nint RecBuf) => Add(FItems.Count, RecBuf);

		public override void InsertRecord(nint RecBuf) => Add(System.Math.Max(0, System.Math.Min(FCurrent, FItems.Count)), RecBuf);

		public override void UpdateRecord(nint RecBuf)
		{
			PutRecord(RecBuf);
			var it = FItems[FCurrent];
			if (it.Status == TItemStatus.isUnmodified) it.Status = TItemStatus.isUpdated;
			InternalUpdate(RecBuf);
		}

		public override void DeleteRecord()
		{
			if (FCurrent < 0 || FCurrent >= FItems.Count) return;
			InternalDelete();
			FreeComplexFields(FItems[FCurrent].Buf, true);
			FreeRecBuf(FItems[FCurrent].Buf);
			var gone = FItems[FCurrent];
			FItems.RemoveAt(FCurrent);
			if (gone.Prev != null) gone.Prev.Next = gone.Next;
			if (gone.Next != null) gone.Next.Prev = gone.Prev;
			if (FCurrent >= FItems.Count || !Accepted(FCurrent)) { int n = Step(FCurrent - 1, 1); FCurrent = n < 0 ? FItems.Count : n; }
			FEOF = FCurrent >= FItems.Count;
		}

		protected internal override int GetRecordCount()
		{
			int n = 0;
			for (int i = 0; i < FItems.Count; i++) if (Accepted(i)) n++;
			return n;
		}

		protected internal override int GetRecordNo()
		{
			if (FCurrent < 0 || FCurrent >= FItems.Count) return 0;
			int n = 0;
			for (int i = 0; i <= FCurrent; i++) if (Accepted(i)) n++;
			return n;
		}

		protected internal override void SetRecordNo(int Value)
		{
			for (int i = 0, n = 0; i < FItems.Count; i++)
				if (Accepted(i) && ++n == Value) { FCurrent = i; FBOF = FEOF = false; return; }
		}

		/// <summary>Field names separated by ";" (a name may end with " DESC"): the records are kept in that order.</summary>
		public string IndexFieldNames
		{
			get => FIndexFieldNames;
			set
			{
				FIndexFieldNames = value ?? "";
				IndexFields.Clear();
				foreach (var part in FIndexFieldNames.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var words = SysUtils.Trim(part).Split(' ');
					var col = new TSortColumn { FieldDesc = FieldByName(words[0]), DescendingOrder = words.Length > 1 && string.Equals(words[words.Length - 1], "DESC", StringComparison.OrdinalIgnoreCase) };
					SetSortDefaults(col);
					IndexFields.Add(col);
				}
				SortItems();
			}
		}

		public virtual void SortItems()
		{
			var keys = IndexFields;
			if (keys.Count == 0) return;
			var cur = FCurrent >= 0 && FCurrent < FItems.Count ? FItems[FCurrent] : null;
			var sorted = new List<Item>(FItems);
			int Cmp(Item a, Item b)
			{
				foreach (var k in keys)
				{
					int c = CompareFields(a.Buf, b.Buf, k);
					if (c != 0) return c;
				}
				return FItems.IndexOf(a) - FItems.IndexOf(b);
			}
			sorted.Sort(Cmp);
			FItems.Clear();
			FItems.AddRange(sorted);
			for (int i = 0; i < FItems.Count; i++) Link(i);
			FCurrent = cur == null ? FCurrent : FItems.IndexOf(cur);
		}
	}
}
