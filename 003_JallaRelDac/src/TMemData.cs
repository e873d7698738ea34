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

		sealed class Item { public nint Buf; public TItemStatus Status; }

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
			FItems.RemoveAt(FCurrent);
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
			set { FIndexFieldNames = value ?? ""; SortItems(); }
		}

		public virtual void SortItems()
		{
			var keys = new List<(TFieldDesc Field, bool Desc)>();
			foreach (var part in FIndexFieldNames.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var words = SysUtils.Trim(part).Split(' ');
				keys.Add((FieldByName(words[0]), words.Length > 1 && string.Equals(words[words.Length - 1], "DESC", StringComparison.OrdinalIgnoreCase)));
			}
			if (keys.Count == 0) return;
			var cur = FCurrent >= 0 && FCurrent < FItems.Count ? FItems[FCurrent] : null;
			var sorted = new List<Item>(FItems);
			int Cmp(Item a, Item b)
			{
				foreach (var k in keys)
				{
					object x = null, y = null;
					GetFieldAsVariant(k.Field.FieldNo, a.Buf, ref x);
					GetFieldAsVariant(k.Field.FieldNo, b.Buf, ref y);
					int c = Compare(x, y);
					if (c != 0) return k.Desc ? -c : c;
				}
				return FItems.IndexOf(a) - FItems.IndexOf(b);
			}
			sorted.Sort(Cmp);
			FItems.Clear();
			FItems.AddRange(sorted);
			FCurrent = cur == null ? FCurrent : FItems.IndexOf(cur);
		}
	}
}
