/*
 * Provides the abstract in-memory record engine that concrete data sets derive from. It lays field
 * descriptors out in an unmanaged record buffer, reads and writes field values through that
 * layout, and tracks open, prepared and cursor state. A buffer holds non-calculated field data
 * from offset zero, then the null-indicator bytes starting at DataSize, then calculated fields.
 * Every Get/Put method depends on the offsets that InitFields computes. Blobs, variants and heap
 * strings live outside the buffer and are reached through GC handles or StringHeap pointers stored
 * in their slots, so the ComplexFields methods create, copy, count references to and free them.
 * Filter text is parsed by a recursive-descent parser that shares the Code and StrLexem fields; it
 * builds a TExpressionNode tree whose nodes are chained so they can be released in one pass.
 */
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.Dac
{
	[Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
	public abstract partial class TData : System.IDisposable
	{
		/// <summary>
		/// mrEnd means the string ran out while non-wildcard mask characters remained, so a
		/// wildcard loop in MatchMask stops trying longer skips instead of failing slowly through
		/// every remaining position.
		/// </summary>
		internal enum MaskMatchResult : byte
		{
			mrFalse,
			mrTrue,
			mrEnd
		}

		/// <summary>
		/// Open sets this only after both InternalOpen and filter parsing succeed, and Close clears
		/// it even when InternalClose throws; SetFilterText reads it to decide whether to parse the
		/// new text immediately.
		/// </summary>
		public bool Active;

		/// <summary>
		/// Set by Prepare after InternalPrepare; while it is true, Close keeps the field
		/// descriptors so a later Open reuses them.
		/// </summary>
		public bool Prepared;

		public nint NewCacheRecBuf;

		public nint OldCacheRecBuf;

		/// <summary>
		/// Computed by InitFields as the non-calculated data plus the indicator bytes, with a
		/// parity adjustment; AllocRecBuf allocates exactly this many bytes.
		/// </summary>
		internal int FRecordSize;

		/// <summary>
		/// Size of the calculated-field region that InitFields places after RecordSize, with its
		/// own parity adjustment when non-zero.
		/// </summary>
		internal int FCalcRecordSize;

		internal bool FCachedUpdates;

		/// <summary>
		/// Called by InternalAppend, InternalDelete and InternalUpdate respectively when assigned;
		/// each holds a single delegate, not a chain.
		/// </summary>
		internal TOnModifyRecord FOnAppend;

		internal TOnModifyRecord FOnDelete;

		internal TOnModifyRecord FOnUpdate;

		internal TOnApplyRecord FOnApplyRecord;

		internal bool FAutoInitFields;

		internal bool FTrimFixedChar;

		internal bool FTrimVarChar;

		/// <summary>
		/// Filtered reports true when this, FFilterMDFunc or a parsed FilterExpression is present.
		/// </summary>
		internal TFilterFunc FFilterFunc;

		internal TFilterFunc FFilterMDFunc;

		internal string FFilterText;

		internal bool FFilterCaseInsensitive;

		internal bool FFilterNoPartialCompare;

		/// <summary>
		/// SetCachedUpdates overwrites this when cached updates are switched on.
		/// </summary>
		internal TItemTypes FFilterItemTypes;

		/// <summary>
		/// Created and freed inside CreateFilterExpression; it is only valid while a parse is
		/// running.
		/// </summary>
		internal TBoolParser Parser;

		/// <summary>
		/// Token code of the current lookahead token. Every parse routine returns with it on the
		/// first token it did not consume, and a value of 0 marks the end of the input.
		/// </summary>
		internal int Code;

		/// <summary>
		/// Text of the token whose code is in Code; the parse routines read it before advancing.
		/// </summary>
		internal string StrLexem;

		/// <summary>
		/// Root of the parsed filter tree, or null when the filter text is blank or was never
		/// parsed.
		/// </summary>
		internal TExpressionNode FilterExpression;

		/// <summary>
		/// Head of a singly linked chain through NextAlloc that holds every node AllocNode created,
		/// whether or not it ended up in the finished tree.
		/// </summary>
		internal TExpressionNode FirstAlloc;

		internal nint FilterRecBuf;

		/// <summary>
		/// When false, PutField stores empty strings and zero-length wide or var-byte values as
		/// null instead of writing them.
		/// </summary>
		internal bool FEnableEmptyStrings;

		/// <summary>
		/// Refreshed by CheckHasComplexFields at the end of InitFields; InitRecord zero-fills a new
		/// buffer only when it is set.
		/// </summary>
		internal bool FHasComplexFields;

		internal bool FSparseArrays;

		internal TOnGetCachedFields FOnGetCachedFields;

		internal TOnGetCachedBuffer FOnGetCachedBuffer;

		protected internal int FRecordNoOffset;

		protected internal int FRecordCount;

		protected internal bool FBOF;

		protected internal bool FEOF;

		/// <summary>
		/// Total bytes of non-calculated field data, including alignment padding; it is also the
		/// offset of the first null-indicator byte, so the byte for field n is at DataSize + n - 1.
		/// </summary>
		protected internal int DataSize;

		/// <summary>
		/// Running size of calculated field data, accumulated in the second pass of InitFields.
		/// </summary>
		protected internal int CalcDataSize;

		protected internal TFieldDescs FFields;

		/// <summary>
		/// Owns the out-of-record buffers that heap-string and heap-byte slots point to;
		/// PutFieldData, CopyComplexFields and FreeComplexFields allocate and dispose through it.
		/// </summary>
		protected internal TStringHeap StringHeap;

		/// <summary>
		/// Guards Dispose so a second call does nothing.
		/// </summary>
		protected internal bool Disposed_;

		/// <summary>
		/// Record transfer contract for subclasses: each copies between the cursor's current record
		/// and a buffer of RecordSize bytes. EditRecord, PostRecord and AppendBlankRecord are built
		/// on these.
		/// </summary>
		public abstract void GetRecord(nint RecBuf);

		public abstract void GetNextRecord(nint RecBuf);

		public abstract void GetPriorRecord(nint RecBuf);

		public abstract void PutRecord(nint RecBuf);

		public abstract void AppendRecord(nint RecBuf);

		public abstract void InsertRecord(nint RecBuf);

		public abstract void UpdateRecord(nint RecBuf);

		public abstract void DeleteRecord();

		/// <summary>
		/// Every syntax error in a filter raises a plain Exception carrying the SIllegalFilter
		/// text, which lets CreateFilterExpression's catch release the partial tree before
		/// rethrowing.
		/// </summary>
		internal void FilterError()
		{
			throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SIllegalFilter));
		}

		/// <summary>
		/// Prepends each node to the FirstAlloc chain, so FreeFilterExpression can reclaim all
		/// nodes, including those orphaned when parsing fails midway.
		/// </summary>
		internal TExpressionNode AllocNode()
		{
			TExpressionNode Node = new TExpressionNode();
			Node.NextAlloc = FirstAlloc;
			FirstAlloc = Node;
			Node.LeftOperand = null;
			Node.RightOperand = null;
			Node.NextOperand = null;
			return Node;
		}

		/// <summary>
		/// Lowest-precedence level: operands joined by token code 19 fold to the left. For example,
		/// a 19 b 19 c becomes ntOr(ntOr(a, b), c), so AndExpr groups bind tighter.
		/// </summary>
		internal TExpressionNode OrExpr()
		{
			TExpressionNode Node;
			TExpressionNode Left = AndExpr();
			while (Code == 19)
			{
				// The joining token is consumed before AndExpr runs, so the right operand starts
				// on its own first token.
				Code = Parser.GetNext(out StrLexem);
				Node = AllocNode();
				Node.NodeType = TExpressionType.ntOr;
				Node.LeftOperand = Left;
				Node.RightOperand = AndExpr();
				Left = Node;
			}
			return Left;
		}

		/// <summary>
		/// Binds operands joined by token code 13 into left-leaning ntAnd nodes; each operand is a
		/// full Condition.
		/// </summary>
		internal TExpressionNode AndExpr()
		{
			TExpressionNode Node;
			TExpressionNode Left = Condition();
			while (Code == 13)
			{
				Code = Parser.GetNext(out StrLexem);
				Node = AllocNode();
				Node.NodeType = TExpressionType.ntAnd;
				Node.LeftOperand = Left;
				Node.RightOperand = Condition();
				Left = Node;
			}
			return Left;
		}

		/// <summary>
		/// Parses one condition in one of five forms: a comparison between two arguments, a leading
		/// 17 negating the next condition, the constant tokens 20 and 14, or a group opened by 7
		/// and closed by 8.
		/// </summary>
		internal TExpressionNode Condition()
		{
			TExpressionNode Node = null;
			// These are the token codes Argument accepts as a left operand; any other token falls
			// through to the non-comparison forms below.
			if (((Code >= 9 && Code < 13) || Code == -103) || Code == -105 || Code == -106)
			{
				Node = AllocNode();
				Node.LeftOperand = Argument();
				// The operator code is saved because the GetNext below overwrites Code, and the
				// follow-up checks for operators 15 and 17 still need it.
				int OperatorCode = Code;
				switch (Code)
				{
					case 1:
					case 15:
						Node.NodeType = TExpressionType.ntEqual;
						break;
					case 2:
						Node.NodeType = TExpressionType.ntMore;
						break;
					case 3:
						Node.NodeType = TExpressionType.ntLess;
						break;
					case 4:
						Node.NodeType = TExpressionType.ntMoreEqual;
						break;
					case 5:
						Node.NodeType = TExpressionType.ntLessEqual;
						break;
					case 6:
						Node.NodeType = TExpressionType.ntNoEqual;
						break;
					case 16:
						Node.NodeType = TExpressionType.ntLike;
						break;
					case 17:
						Node.NodeType = TExpressionType.ntNot;
						break;
					// Any other token after the left argument is not an operator, so the filter is
					// rejected here.
					default:
						FilterError();
						break;
				}
				Code = Parser.GetNext(out StrLexem);
				// Operator 15 must be followed by token 18, optionally after a 17. The 17 form
				// switches the node to ntNoEqual, and the 18 token is left in Code for Argument to
				// turn into a Null value.
				if (OperatorCode == 15)
				{
					if (Code == 17)
					{
						Code = Parser.GetNext(out StrLexem);
						if (Code != 18)
						{
							FilterError();
						}
						Node.NodeType = TExpressionType.ntNoEqual;
					}
					else if (Code != 18)
					{
						FilterError();
					}
				}
				else if (OperatorCode == 17)
				{
					if (Code == 16)
					{
						Code = Parser.GetNext(out StrLexem);
						Node.NodeType = TExpressionType.ntNotLike;
					}
					else
					{
						FilterError();
					}
				}
				// For the operator 15 form, Code is 18 here, so the right operand becomes the Null
				// value node built in Argument.
				Node.RightOperand = Argument();
			}
			else if (Code == 17)
			{
				// The negated condition is parsed recursively, so repeated leading 17 tokens nest
				// one ntNot inside another.
				Code = Parser.GetNext(out StrLexem);
				Node = AllocNode();
				Node.NodeType = TExpressionType.ntNot;
				Node.LeftOperand = Condition();
			}
			else if (Code == 20)
			{
				Code = Parser.GetNext(out StrLexem);
				Node = AllocNode();
				Node.NodeType = TExpressionType.ntTrue;
			}
			else if (Code == 14)
			{
				Code = Parser.GetNext(out StrLexem);
				Node = AllocNode();
				Node.NodeType = TExpressionType.ntFalse;
			}
			else if (Code == 7)
			{
				// A group restarts at OrExpr, so any precedence can appear inside it; a missing
				// closing 8 raises.
				Code = Parser.GetNext(out StrLexem);
				Node = OrExpr();
				if (Code == 8)
				{
					Code = Parser.GetNext(out StrLexem);
				}
				else
				{
					FilterError();
				}
			}
			else
			{
				FilterError();
			}
			return Node;
		}

		/// <summary>
		/// Builds one leaf node. On return, Code holds the next unconsumed token: case -103 gets
		/// there through ReadDottedName and returns early, and the other cases reach the shared
		/// GetNext at the end.
		/// </summary>
		internal TExpressionNode Argument()
		{
			TFieldDesc FieldDesc;
			long value;
			string source;
			TExpressionNode Node = AllocNode();
			switch (Code)
			{
				case -103:
				{
					// ReadDottedName joins name parts separated by "." and has already advanced
					// the lexer past the last part.
					string StrValue = ReadDottedName(this, StrLexem);
					FieldDesc = FindField(StrValue);
					if (FieldDesc == null)
					{
						string format = Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SFieldNotFound);
						object[] Args = new object[1];
						Args[0] = StrValue;
						throw new System.Exception(SysUtils.Format(format, Args));
					}
					Node.NodeType = TExpressionType.ntField;
					Node.FieldDesc = FieldDesc;
					Node.Value = StrLexem;
					return Node;
				}
				case 11:
				{
					// Collects raw lexemes with OmitBlank turned off, so blanks are kept. For
					// example, lexemes Order, a blank and Date give the field name "Order Date".
					// It stops on token 12 or at end of input so an unterminated name cannot loop
					// forever.
					string StrValue = "";
					Parser.OmitBlank = false;
					Code = Parser.GetNext(out StrLexem);
					while (Code != 12 && Code != 0)
					{
						StrValue = StrValue + StrLexem;
						Code = Parser.GetNext(out StrLexem);
					}
					// Blank skipping is restored before the lookup, so the parser is back in its
					// normal mode even when FindField fails and the exception below is raised.
					Parser.OmitBlank = true;
					FieldDesc = FindField(StrValue);
					if (FieldDesc == null)
					{
						string format = Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SFieldNotFound);
						object[] Args = new object[1];
						Args[0] = StrValue;
						throw new System.Exception(SysUtils.Format(format, Args));
					}
					Node.NodeType = TExpressionType.ntField;
					Node.FieldDesc = FieldDesc;
					Node.Value = StrValue;
					break;
				}
				case -106:
					Node.NodeType = TExpressionType.ntValue;
					// Wrapping the lexeme in single quotes lets AnsiDequotedStr collapse doubled
					// quote characters inside it, so a lexeme it''s yields the value it's.
					Node.Value = SysUtils.AnsiDequotedStr("'" + StrLexem + "'", '\'');
					break;
				case -105:
					Node.NodeType = TExpressionType.ntValue;
					// Whole numbers stay 64-bit integers and anything else is parsed as a float:
					// 12 becomes long 12, while 1.5 or an out-of-range integer becomes a double.
					if (long.TryParse(StrLexem, out value))
					{
						Node.Value = value;
					}
					else
					{
						Node.Value = (System.Double)(SysUtils.StrToFloat(StrLexem));
					}
					break;
				case 9:
				case 10:
					Node.NodeType = TExpressionType.ntValue;
					// The lexeme of token 9 or 10 is prefixed to the number that must follow, and
					// the result is always a float. For example, a prefix of "-" with "2.5" yields
					// -2.5; anything other than a number after the prefix raises.
					source = StrLexem;
					Code = Parser.GetNext(out StrLexem);
					if (Code == -105)
					{
						Node.Value = (System.Double)(SysUtils.StrToFloat(source + StrLexem));
						break;
					}
					FilterError();
					break;
				case 18:
					// The tokens 18, 20 and 14 are value literals here: Null, true and false.
					Node.NodeType = TExpressionType.ntValue;
					Node.Value = Variants.Null();
					break;
				case 20:
					Node.NodeType = TExpressionType.ntValue;
					Node.Value = true;
					break;
				case 14:
					Node.NodeType = TExpressionType.ntValue;
					Node.Value = false;
					break;
				default:
					FilterError();
					break;
			}
			// Every branch except the dotted-name case advances here, leaving Code on the token
			// after the argument.
			Code = Parser.GetNext(out StrLexem);
			return Node;
		}

		/// <summary>
		/// Replaces the current filter tree with one parsed from Text. Blank or whitespace-only
		/// text leaves no tree, and any error frees the partial tree and rethrows.
		/// </summary>
		internal void CreateFilterExpression(string Text)
		{
			// The old tree is always released first, so a blank text simply removes the filter.
			FreeFilterExpression();
			if (!string.IsNullOrEmpty(SysUtils.Trim(Text)))
			{
				Parser = new TBoolParser(Text);
				try
				{
					Parser.ToBegin();
					Code = Parser.GetNext(out StrLexem);
					FilterExpression = OrExpr();
					// Tokens left over after a complete expression are an error; a stray closing 8
					// without an opener is caught here.
					if (Code != 0)
					{
						FilterError();
					}
				}
				catch (System.Exception)
				{
					// Releases every node allocated so far, so FilterExpression ends up null
					// instead of pointing at a half-built tree.
					FreeFilterExpression();
					throw;
				}
				finally
				{
					// The parser is freed whether parsing succeeded or failed; the tree keeps no
					// reference to it.
					Parser.Free();
				}
			}
		}

		/// <summary>
		/// Frees every node in the allocation chain. FirstAlloc is advanced before each Free, so
		/// the loop never reads NextAlloc from a freed node.
		/// </summary>
		internal void FreeFilterExpression()
		{
			while (FirstAlloc != null)
			{
				TExpressionNode firstAlloc = FirstAlloc;
				FirstAlloc = FirstAlloc.NextAlloc;
				firstAlloc.Free();
			}
			FilterExpression = null;
		}

		internal ushort GetFieldCount()
		{
			return (ushort)FFields.Count;
		}

		/// <summary>
		/// Turning cached updates off discards pending changes through CancelUpdates first. Turning
		/// them on resets the filter item types to unmodified, updated and appended records.
		/// Setting the current value does nothing.
		/// </summary>
		internal void SetCachedUpdates(bool Value)
		{
			if (Value != FCachedUpdates)
			{
				if (FCachedUpdates)
				{
					CancelUpdates();
				}
				FCachedUpdates = Value;
				if (FCachedUpdates)
				{
					FFilterItemTypes = (TItemTypes.isUnmodified | TItemTypes.isUpdated | TItemTypes.isAppended);
				}
			}
		}

		protected internal virtual void InternalPrepare()
		{
		}

		protected internal virtual void InternalUnPrepare()
		{
		}

		protected internal virtual void InternalOpen()
		{
		}

		protected internal virtual void InternalClose()
		{
		}

		/// <summary>
		/// Resets the cursor to an empty state in which BOF and EOF are both true and no records
		/// are counted; Open calls this before InternalOpen.
		/// </summary>
		protected internal virtual void InitData()
		{
			FBOF = true;
			FEOF = true;
			FRecordCount = 0;
			FRecordNoOffset = 0;
		}

		protected internal virtual void FreeData()
		{
			InitData();
		}

		protected internal virtual void InternalInitFields()
		{
		}

		/// <summary>
		/// A blob slot holds a GC handle rather than data. GetField writes the handle into a
		/// pointer-sized unmanaged buffer, and its target is returned, or null when the target is
		/// not a TSharedObject.
		/// </summary>
		protected internal unsafe TSharedObject InternalGetObject(ushort FieldNo, nint RecBuf)
		{
			TSharedObject result;
			bool blank = default(bool);
			nint pointer = Marshal.AllocHGlobal((int)sizeof(nint));
			try
			{
				GetField(FieldNo, RecBuf, pointer, ref blank);
				result = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(pointer)) as TSharedObject);
			}
			finally
			{
				Marshal.FreeHGlobal(pointer);
			}
			return result;
		}

		/// <summary>
		/// Formats an element index in brackets, so index 3 gives "[3]".
		/// </summary>
		protected internal virtual string GetArrayFieldName(TObjectType ObjectType, int ItemIndex)
		{
			string text = "[" + SysUtils.IntToStr(ItemIndex);
			text = text + "]";
			return text;
		}

		/// <summary>
		/// The default is one indicator byte per field; InitFields appends this many bytes after
		/// the field data.
		/// </summary>
		protected internal virtual ushort GetIndicatorSize()
		{
			return FieldCount;
		}

		/// <summary>
		/// Walks up from a child field, building the attribute path relative to the root object
		/// field. A type-17 ancestor's name is joined without a dot. For example, CITY under STREET
		/// under the root ADDR gives "STREET.CITY" with RootField ADDR.
		/// </summary>
		protected internal void GetChildFieldInfo(TFieldDesc Field, ref TFieldDesc RootField, ref string AttrName)
		{
			AttrName = "";
			do
			{
				if (string.IsNullOrEmpty(AttrName))
				{
					AttrName = Field.Name;
				}
				else if (Field.DataType == 17)
				{
					AttrName = Field.Name + AttrName;
				}
				else
				{
					AttrName = Field.Name + "." + AttrName;
				}
				Field = Field.ParentField;
			}
			while (Field.HasParent());
			RootField = Field;
		}

		/// <summary>
		/// A child value is read from the object whose handle sits in the root field's slot. A zero
		/// handle means no object exists, so the child is reported blank without being read.
		/// </summary>
		protected internal void GetChildField(TFieldDesc Field, nint RecBuf, nint Dest, ref bool IsBlank)
		{
			string AttrName = default(string);
			GetChildFieldInfo(Field, ref Field, ref AttrName);
			nint gCHandle = Marshal.ReadIntPtr(RecBuf, Field.Offset);
			if (gCHandle != System.IntPtr.Zero)
			{
				(MemUtils.GetGCHandleTarget(gCHandle) as TDBObject).GetAttributeValue(AttrName, Dest, ref IsBlank);
			}
			else
			{
				IsBlank = true;
			}
		}

		/// <summary>
		/// Writes the value through the root object. When the root slot holds no handle, the write
		/// is silently skipped.
		/// </summary>
		protected internal void PutChildField(TFieldDesc Field, nint RecBuf, nint Source)
		{
			string AttrName = default(string);
			GetChildFieldInfo(Field, ref Field, ref AttrName);
			nint gCHandle = Marshal.ReadIntPtr(RecBuf, Field.Offset);
			if (gCHandle != System.IntPtr.Zero)
			{
				(MemUtils.GetGCHandleTarget(gCHandle) as TDBObject).SetAttributeValue(AttrName, Source);
			}
		}

		/// <summary>
		/// The base returns false, so GetFieldData copies strings as stored; a subclass that
		/// returns true routes them through AddCRString or AddCRUnicode.
		/// </summary>
		protected internal virtual bool NeedConvertEOL()
		{
			bool result = false;
			return result;
		}

		protected internal virtual bool GetEOF()
		{
			return FEOF;
		}

		protected internal virtual bool GetBOF()
		{
			return FBOF;
		}

		/// <summary>
		/// -1 reports that no count or position is known; bookmarks that store this value are
		/// treated as invalid by SetToBookmark and BookmarkValid.
		/// </summary>
		protected internal virtual int GetRecordCount()
		{
			return (int)(-1);
		}

		protected internal virtual int GetRecordNo()
		{
			return (int)(-1);
		}

		protected internal virtual void SetRecordNo(int Value)
		{
		}

		/// <summary>
		/// Base behaviour only fires the assigned callback; subclasses perform the actual change.
		/// </summary>
		protected internal virtual void InternalAppend(nint RecBuf)
		{
			if (FOnAppend != null)
			{
				FOnAppend();
			}
		}

		protected internal virtual void InternalDelete()
		{
			if (FOnDelete != null)
			{
				FOnDelete();
			}
		}

		protected internal virtual void InternalUpdate(nint RecBuf)
		{
			if (FOnUpdate != null)
			{
				FOnUpdate();
			}
		}

		protected internal ushort IndicatorSize
		{
			get
			{
				ushort result = GetIndicatorSize();
				return result;
			}
		}

		/// <summary>
		/// True when any of the three filter sources is set; the flags FilterCaseInsensitive and
		/// FilterNoPartialCompare alone do not count.
		/// </summary>
		protected internal bool Filtered()
		{
			int result;
			if ((FFilterFunc == null && FilterExpression == null) && FFilterMDFunc == null)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result != 0;
		}

		/// <summary>
		/// Text identical to the current value is ignored. On an inactive data set the text is only
		/// stored, and Open parses it later.
		/// </summary>
		protected internal virtual void SetFilterText(string Value)
		{
			if (Value != FFilterText)
			{
				if (Active)
				{
					// Parsing happens before the store, so an invalid text raises and FFilterText
					// keeps its previous value.
					CreateFilterExpression(Value);
				}
				FFilterText = Value;
			}
		}

		protected internal virtual bool GetUpdatesPending()
		{
			bool result = false;
			return result;
		}

		protected internal virtual void SetFilterItemTypes(TItemTypes Value)
		{
			FFilterItemTypes = Value;
		}

		[Browsable(false)]
		public ushort FieldCount
		{
			get
			{
				ushort result = GetFieldCount();
				return result;
			}
		}

		[Browsable(false)]
		public TFieldDescs Fields
		{
			get
			{
				TFieldDescs result = FFields;
				return result;
			}
		}

		[Browsable(false)]
		public bool Bof
		{
			get
			{
				bool result = GetBOF();
				return result;
			}
		}

		[Browsable(false)]
		public bool Eof
		{
			get
			{
				bool result = GetEOF();
				return result;
			}
		}

		/// <summary>
		/// Starts with BOF and EOF both true, automatic field initialization on, and empty strings
		/// stored as null.
		/// </summary>
		public TData()
		{
			FEOF = true;
			FBOF = true;
			FFields = new TFieldDescs();
			FAutoInitFields = true;
			FEnableEmptyStrings = false;
			StringHeap = new TStringHeap();
		}

		/// <summary>
		/// Cleanup runs once: Close releases the open state before the field list and string heap
		/// are freed.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				Destroy();
				Close();
				ClearFields();
				FFields.Free();
				StringHeap.Free();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Opening an active data set does nothing. InitData runs first so the subclass opens on
		/// fresh cursor state.
		/// </summary>
		public virtual void Open()
		{
			if (!Active)
			{
				InitData();
				try
				{
					InternalOpen();
					try
					{
						// The filter is parsed only after the source is open. If parsing fails,
						// the source is closed here, and the outer catch then frees data and nodes
						// before rethrowing.
						CreateFilterExpression(FFilterText);
					}
					catch (System.Exception)
					{
						InternalClose();
						throw;
					}
				}
				catch (System.Exception)
				{
					FreeData();
					FreeFilterExpression();
					throw;
				}
				// Reached only when both opening and parsing succeeded, so Active never reports a
				// half-open state.
				Active = true;
			}
		}

		public virtual void Close()
		{
			try
			{
				if (Active)
				{
					InternalClose();
				}
			}
			finally
			{
				// Runs even when InternalClose throws, so the data set always ends up inactive
				// with its data and filter tree released.
				Active = false;
				FreeData();
				// A prepared data set keeps its field descriptors across Close, so a later Open
				// does not rebuild them.
				if (FAutoInitFields && !Prepared)
				{
					ClearFields();
				}
				FreeFilterExpression();
			}
		}

		public virtual void Prepare()
		{
			InternalPrepare();
			Prepared = true;
		}

		public virtual void UnPrepare()
		{
			// Prepared is cleared before the field list and the subclass state are released; an
			// unprepared data set is left alone.
			if (Prepared)
			{
				Prepared = false;
				if (FAutoInitFields)
				{
					ClearFields();
				}
				InternalUnPrepare();
			}
		}

		public virtual bool IsFullReopen()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Always a full Close followed by Open, so the filter is reparsed and, unless prepared,
		/// the fields are rebuilt.
		/// </summary>
		public virtual void Reopen()
		{
			Close();
			Open();
		}

		public virtual TFieldDesc.bb GetFieldDescType()
		{
			TFieldDesc.bb result = TFieldDesc.bb.jk;
			return result;
		}

		/// <summary>
		/// Rebuilds the field list when AutoInitFields is on, then computes every offset. For
		/// example, non-calculated fields A (size 5) and B (type 25, size 10) give A offset 0, B
		/// offset 6 with one padding byte, and DataSize 16.
		/// </summary>
		public virtual void InitFields()
		{
			// With AutoInitFields off, the existing descriptors are kept and only their offsets
			// and sizes are recomputed.
			if (FAutoInitFields)
			{
				ClearFields();
				InternalInitFields();
				if (FOnGetCachedFields != null)
				{
					FOnGetCachedFields();
				}
				// Duplicate and empty names are resolved only after the subclass and the
				// OnGetCachedFields callback have added all fields.
				MakeUniqueFieldNames(this);
			}
			DataSize = 0;
			CalcDataSize = 0;
			// First pass: non-calculated fields are packed from offset zero in list order.
			for (int i = 0; i < FieldCount; i++)
			{
				if (Fields[i].FieldDescKind != TFieldDescKind.fdkCalculated)
				{
					TFieldDesc Field = Fields[i];
					Field.Offset = DataSize;
					int Padding;
					// Type-25 fields are moved to an even offset: offset & 1 is 1 only for an odd
					// offset, and that byte is added as padding.
					if (Field.DataType == 25)
					{
						int offset = Field.Offset;
						Padding = offset & 1;
						Field.Offset = offset + Padding;
					}
					else
					{
						Padding = 0;
					}
					DataSize = DataSize + Field.Size + Padding;
				}
			}
			// The null-indicator bytes follow the field data directly, which is why GetNull and
			// SetNull address them from DataSize.
			FRecordSize = DataSize + IndicatorSize;
			FRecordSize += (FRecordSize + 1) % 2;
			// Second pass: calculated fields start after the whole record, at FRecordSize, with
			// the same even alignment for type 25.
			for (int i = 0; i < FieldCount; i++)
			{
				if (Fields[i].FieldDescKind == TFieldDescKind.fdkCalculated)
				{
					TFieldDesc Field = Fields[i];
					Field.Offset = FRecordSize + CalcDataSize;
					int Padding;
					if (Field.DataType == 25)
					{
						int offset = Field.Offset;
						Padding = offset & 1;
						Field.Offset = offset + Padding;
					}
					else
					{
						Padding = 0;
					}
					CalcDataSize = CalcDataSize + Field.Size + Padding;
				}
			}
			FCalcRecordSize = CalcDataSize;
			if (FCalcRecordSize > 0)
			{
				FCalcRecordSize += (FCalcRecordSize + 1) % 2;
			}
			// Refreshes FHasComplexFields for the new layout, which InitRecord relies on.
			CheckHasComplexFields();
		}

		public virtual void ExplicitInitFields()
		{
			InitFields();
		}

		public virtual void ClearFields()
		{
			FFields.Clear();
		}

		/// <summary>
		/// FieldNo is 1-based. A zero Dest only reports blankness; otherwise the value is copied
		/// and then optionally trimmed. Child fields are read through their root object.
		/// </summary>
		public void GetField(ushort FieldNo, nint RecBuf, nint Dest, ref bool IsBlank)
		{
			if (FieldNo > FieldCount || FieldNo <= 0)
			{
				Debug.Assert(false, "Assertion failure");
			}
			IsBlank = GetNull(FieldNo, RecBuf);
			TFieldDesc Field = Fields[FieldNo - 1];
			ushort dataType = Field.DataType;
			// Copies data even for a blank field when it is a complex type that keeps an object
			// handle, such as a blob or variant. The caller can then reach the object. Heap
			// strings (dtExtString, dtExtWideString, dtExtVarBytes) are excluded, because their
			// pointer may be zero.
			if (!(Dest == System.IntPtr.Zero) && ((!IsBlank) || (IsComplexFieldType(dataType) && dataType != MemData.dtExtString && dataType != MemData.dtExtWideString && dataType != MemData.dtExtVarBytes)))
			{
				if (Field.HasParent())
				{
					GetChildField(Field, RecBuf, Dest, ref IsBlank);
				}
				else
				{
					GetFieldData(Field, RecBuf, Dest);
				}
				// The child path can set IsBlank again, so trimming is skipped for a child value
				// the object reports as blank.
				if (!IsBlank)
				{
					if (Field.DataType == MemData.dtString || Field.DataType == MemData.dtWideString)
					{
						bool trim;
						int trimLength;
						// Fixed-length strings are trimmed within their declared Length and follow
						// TrimFixedChar; variable strings use -1 and follow TrimVarChar.
						if (Field.Fixed)
						{
							trim = FTrimFixedChar;
							trimLength = Field.Length;
						}
						else
						{
							trim = FTrimVarChar;
							trimLength = -1;
						}
						if (trim)
						{
							if (Field.DataType == MemData.dtString)
							{
								MemUtils.StrTrim(Dest, trimLength);
							}
							else
							{
								MemUtils.StrTrimW(Dest, trimLength);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts a slot's stored form into the form callers expect in Dest. Dates are translated
		/// by GetDateFromBuf, heap values are dereferenced, and other types are copied at
		/// Field.Size.
		/// </summary>
		public virtual void GetFieldData(TFieldDesc Field, nint RecBuf, nint Dest)
		{
			switch (Field.DataType)
			{
				case MemData.dtLongword:
					// Widens an unsigned 32-bit value into 64 bits: stored bytes FF FF FF FF are
					// read as -1 and written as 4294967295, not as a negative number.
					Marshal.WriteInt64(Dest, (long)(ulong)(uint)Marshal.ReadInt32(RecBuf, Field.Offset));
					break;
				case MemData.dtDateTime:
					GetDateFromBuf(RecBuf, Field.Offset, Dest, TDateFormat.dfMSecs);
					break;
				case MemData.dtDate:
					GetDateFromBuf(RecBuf, Field.Offset, Dest, TDateFormat.dfDate);
					break;
				case MemData.dtTime:
					GetDateFromBuf(RecBuf, Field.Offset, Dest, TDateFormat.dfTime);
					break;
				case MemData.dtVariant:
					Debug.Assert(false, "Assertion failure");
					break;
				case MemData.dtFMTBCD:
					// A fixed 34-byte block is copied verbatim, matching the 34 bytes
					// GetFieldAsVariant and PutFieldAsVariant use for this type.
					MemUtils.CopyBuffer((System.IntPtr)((long)RecBuf + (long)Field.Offset), Dest, 34u);
					break;
				case MemData.dtExtString:
					Debug.Assert(Marshal.ReadIntPtr(RecBuf, Field.Offset) != System.IntPtr.Zero);
					if (NeedConvertEOL())
					{
						// The slot stores only a pointer and no length, so the EOL conversion is
						// bounded by a large fixed limit instead of the field size.
						MemData.AddCRString(Marshal.ReadIntPtr(RecBuf, Field.Offset), Dest, 1073741823);
					}
					else
					{
						MemUtils.StrCopy(Dest, Marshal.ReadIntPtr(RecBuf, Field.Offset));
					}
					break;
				case MemData.dtExtWideString:
					Debug.Assert(Marshal.ReadIntPtr(RecBuf, Field.Offset) != System.IntPtr.Zero);
					if (NeedConvertEOL())
					{
						MemData.AddCRUnicode(Marshal.ReadIntPtr(RecBuf, Field.Offset), Dest, 536870911);
					}
					else
					{
						MemUtils.StrCopyW(Dest, Marshal.ReadIntPtr(RecBuf, Field.Offset));
					}
					break;
				case MemData.dtExtVarBytes:
				{
					// The heap buffer starts with a 16-bit length, so length + 2 bytes are copied:
					// a 5-byte value copies 7 bytes.
					nint buffer = Marshal.ReadIntPtr(RecBuf, Field.Offset);
					MemUtils.CopyBuffer(buffer, Dest, (uint)(Marshal.ReadInt16(buffer) + 2));
					break;
				}
				case MemData.dtString:
					if (NeedConvertEOL())
					{
						// Inline strings are bounded by Field.Size, since their bytes lie inside
						// the record.
						MemData.AddCRString(RecBuf + Field.Offset, Dest, Field.Size);
					}
					else
					{
						MemUtils.StrLCopy(Dest, RecBuf + Field.Offset, Field.Size);
					}
					break;
				case MemData.dtWideString:
					if (NeedConvertEOL())
					{
						MemData.AddCRUnicode(RecBuf + Field.Offset, Dest, Field.Size);
					}
					else
					{
						MemUtils.StrLCopyW(Dest, RecBuf + Field.Offset, Field.Size);
					}
					break;
				case MemData.dtBytes:
					// dtBytes copies Length bytes, while the default case copies Size bytes.
					MemUtils.CopyBuffer((System.IntPtr)((long)RecBuf + (long)Field.Offset), Dest, Field.Length);
					break;
				default:
					MemUtils.CopyBuffer((System.IntPtr)((long)RecBuf + (long)Field.Offset), Dest, Field.Size);
					break;
			}
		}

		/// <summary>
		/// Returns a pointer to the field's value in a normalized form and may change DataType.
		/// NativeBuffer is true only when the pointer lies inside RecBuf; otherwise the buffer was
		/// allocated here with AllocHGlobal and is not freed here.
		/// </summary>
		public nint GetFieldBuf(nint RecBuf, TFieldDesc FieldDesc, ref int DataType, ref bool IsBlank, ref bool NativeBuffer)
		{
			NativeBuffer = true;
			int BlobSize;
			nint Buf;
			nint ScratchBuf = System.IntPtr.Zero;
			nint ConvertedBuf = System.IntPtr.Zero;
			try
			{
				if (FieldDesc.ParentField == null)
				{
					// Top-level fields are read in place, without copying.
					Buf = RecBuf + FieldDesc.Offset;
					IsBlank = GetNull(FieldDesc.FieldNo, RecBuf);
				}
				else
				{
					// Child fields have no place in the record, so their value is fetched into a
					// fixed-size scratch buffer.
					ScratchBuf = Marshal.AllocHGlobal(4001);
					Buf = ScratchBuf;
					GetField(FieldDesc.FieldNo, RecBuf, Buf, ref IsBlank);
				}
				if (!IsBlank)
				{
					DataType = FieldDesc.DataType;
					switch (DataType)
					{
						case 6:
						case 7:
						case 8:
							ConvertedBuf = Marshal.AllocHGlobal(8);
							GetDateFromBuf(RecBuf, FieldDesc.Offset, ConvertedBuf, TDateFormat.dfDateTime);
							Buf = ConvertedBuf;
							break;
						case 20:
							// The slot holds a heap-string pointer; it is dereferenced and
							// reported as DataType 1, so callers see a plain zero-terminated
							// string.
							Buf = Marshal.ReadIntPtr(Buf);
							DataType = 1;
							break;
						case 21:
							// Builds a length-prefixed copy: a 4-byte value becomes 6 bytes, with
							// 4 in the first two.
							ConvertedBuf = Marshal.AllocHGlobal(FieldDesc.Length + 2);
							Marshal.WriteInt16(ConvertedBuf, (short)FieldDesc.Length);
							MemUtils.CopyBuffer(Buf, ConvertedBuf + 2, FieldDesc.Length);
							Buf = ConvertedBuf;
							break;
						case 23:
							Buf = Marshal.ReadIntPtr(Buf);
							break;
						case 26:
							// Wide heap strings are dereferenced and reported as type 25, the
							// inline wide-string type.
							Buf = Marshal.ReadIntPtr(Buf);
							DataType = 25;
							break;
						case 27:
							ConvertedBuf = Marshal.AllocHGlobal(8);
							// The stored 64-bit integer is divided by 10000 into a double, so
							// 15000 becomes 1.5.
							Marshal.WriteInt64(ConvertedBuf, BitConverter.DoubleToInt64Bits((double)Marshal.ReadInt64(Buf) / 10000.0));
							Buf = ConvertedBuf;
							break;
						default:
							// A blob's whole content is read into a new buffer with a trailing
							// zero byte and reported as type 1.
							if (IsBlobFieldType((ushort)DataType))
							{
								BlobSize = GetBlobSize(FieldDesc.FieldNo, RecBuf, false, false);
								ConvertedBuf = Marshal.AllocHGlobal(BlobSize + 1);
								ReadBlob(FieldDesc.FieldNo, RecBuf, 0, BlobSize, ConvertedBuf, false, false);
								Marshal.WriteByte(ConvertedBuf, BlobSize, 0);
								DataType = 1;
								Buf = ConvertedBuf;
							}
							break;
					}
				}
			}
			finally
			{
				if (ScratchBuf != System.IntPtr.Zero && ConvertedBuf != System.IntPtr.Zero)
				{
					Marshal.FreeHGlobal(ScratchBuf);
				}
				// Both pointers are zero only when no allocation happened, meaning Buf points into
				// RecBuf.
				NativeBuffer = (ScratchBuf == System.IntPtr.Zero && ConvertedBuf == System.IntPtr.Zero);
			}
			return Buf;
		}

		/// <summary>
		/// A zero Source marks the field null. For top-level fields the data is written first and
		/// then the null flag is cleared; child fields are written through their root object.
		/// </summary>
		public void PutField(ushort FieldNo, nint RecBuf, nint Source)
		{
			if (Source == System.IntPtr.Zero)
			{
				SetNull(FieldNo, RecBuf, true);
				return;
			}
			TFieldDesc Field = Fields[FieldNo - 1];
			if (!Field.HasParent())
			{
				if (!FEnableEmptyStrings)
				{
					ushort dataType = Field.DataType;
					// Unless empty strings are enabled, a string or heap string whose first byte
					// is 0, or a type-25/26 value whose first 16-bit unit is 0, is stored as null.
					if (((dataType == 1 || dataType == 20) && Marshal.ReadByte(Source) == 0) || (dataType >= 25 && dataType < 27 && Marshal.ReadInt16(Source) == 0))
					{
						SetNull(FieldNo, RecBuf, true);
						return;
					}
				}
				PutFieldData(Field, RecBuf, Source);
				SetNull(FieldNo, RecBuf, false);
			}
			else
			{
				PutChildField(Field, RecBuf, Source);
			}
		}

		/// <summary>
		/// Writes Source into the field's slot, converting dates and rounding floats to the field
		/// scale; heap types replace their previous StringHeap buffer.
		/// </summary>
		public virtual void PutFieldData(TFieldDesc Field, nint RecBuf, nint Source)
		{
			switch (Field.DataType)
			{
				case MemData.dtFloat:
				{
					double value = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Source));
					// Rounding to Field.Scale happens before the store, so the record never holds
					// more decimals than the field declares.
					value = MemData.SetScale(value, Field.Scale);
					Marshal.WriteInt64(RecBuf, Field.Offset, BitConverter.DoubleToInt64Bits(value));
					break;
				}
				case MemData.dtDateTime:
					PutDateToBuf(RecBuf, Field.Offset, Source, TDateFormat.dfMSecs);
					break;
				case MemData.dtDate:
					PutDateToBuf(RecBuf, Field.Offset, Source, TDateFormat.dfDate);
					break;
				case MemData.dtTime:
					PutDateToBuf(RecBuf, Field.Offset, Source, TDateFormat.dfTime);
					break;
				case MemData.dtVariant:
					Debug.Assert(false, "Assertion failure");
					break;
				case MemData.dtString:
					MemUtils.StrLCopy(RecBuf + Field.Offset, Source, Field.Size);
					break;
				case MemData.dtWideString:
				{
					MemUtils.StrLCopyW(RecBuf + Field.Offset, Source, Field.Length);
					break;
				}
				case MemData.dtExtString:
					// The slot's previous heap buffer is disposed before the new copy is stored,
					// so replacing a value does not keep the old allocation.
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(RecBuf, Field.Offset));
					Marshal.WriteIntPtr(RecBuf, Field.Offset, StringHeap.AllocStr(Source, false, -1));
					break;
				case MemData.dtExtWideString:
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(RecBuf, Field.Offset));
					Marshal.WriteIntPtr(RecBuf, Field.Offset, StringHeap.AllocWideStr(Source, false, -1));
					break;
				case MemData.dtExtVarBytes:
				{
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(RecBuf, Field.Offset));
					// A zero Source stores a zero pointer; PutField never passes zero here, but
					// direct callers may.
					if (Source != System.IntPtr.Zero)
					{
						int size = Marshal.ReadInt16(Source) + 2;
						nint buffer = StringHeap.NewBuf(size);
						MemUtils.CopyBuffer(Source, buffer, (uint)size);
						Marshal.WriteIntPtr(RecBuf, Field.Offset, buffer);
					}
					else
					{
						Marshal.WriteIntPtr(RecBuf, Field.Offset, System.IntPtr.Zero);
					}
					break;
				}
				case MemData.dtBytes:
					MemUtils.CopyBuffer(Source, (System.IntPtr)((long)RecBuf + (long)Field.Offset), Field.Length);
					break;
				default:
					MemUtils.CopyBuffer(Source, (System.IntPtr)((long)RecBuf + (long)Field.Offset), Field.Size);
					break;
			}
		}

		/// <summary>
		/// A top-level field is null when its indicator byte is 1. With DataSize 16, field 3's byte
		/// is at offset 18. A child field's blankness comes from its root object.
		/// </summary>
		public virtual bool GetNull(ushort FieldNo, nint RecBuf)
		{
			TFieldDesc Field = Fields[FieldNo - 1];
			bool result = default(bool);
			if (!Field.HasParent())
			{
				result = (Marshal.ReadByte(RecBuf, DataSize + FieldNo - 1) == 1);
			}
			else
			{
				GetChildField(Field, RecBuf, System.IntPtr.Zero, ref result);
			}
			return result;
		}

		/// <summary>
		/// Writes 1 or 0 into the indicator byte. A child field instead receives a zero source
		/// through its root object.
		/// </summary>
		public virtual void SetNull(ushort FieldNo, nint RecBuf, bool Value)
		{
			TFieldDesc Field = Fields[FieldNo - 1];
			if (!Field.HasParent())
			{
				Marshal.WriteByte(RecBuf, DataSize + FieldNo - 1, (byte)(Value ? 1 : 0));
				// Marking a blob null also clears its content, so later reads of the object see it
				// empty.
				if (Value && IsBlobFieldType(Field.DataType))
				{
					TBlob tBlob = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf, Field.Offset)) as TBlob;
					if (tBlob != null)
					{
						tBlob.Clear();
					}
				}
			}
			else
			{
				PutChildField(Field, RecBuf, System.IntPtr.Zero);
			}
		}

		/// <summary>
		/// Decides nullness from the blob's content instead of the indicator byte. A non-empty blob
		/// returns false and clears the null flag; non-blob fields and empty blobs return true.
		/// </summary>
		public unsafe bool GetNullByBlob(ushort FieldNo, nint RecBuf)
		{
			TBlob tBlob = null;
			bool result = true;
			if (IsBlobFieldType(Fields[FieldNo - 1].DataType))
			{
				nint pointer = Marshal.AllocHGlobal(sizeof(nint));
				try
				{
					if (Fields[FieldNo - 1].HasParent())
					{
						GetChildField(Fields[FieldNo - 1], RecBuf, pointer, ref result);
					}
					else
					{
						GetFieldData(Fields[FieldNo - 1], RecBuf, pointer);
					}
					tBlob = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(pointer)) as TBlob);
				}
				finally
				{
					Marshal.FreeHGlobal(pointer);
				}
				if (tBlob != null && tBlob.Size != 0)
				{
					result = false;
					SetNull(FieldNo, RecBuf, false);
				}
			}
			return result;
		}

		/// <summary>
		/// Converts the stored value to a variant by DataType. A null field gives Null, and an
		/// unsupported type raises EConvertError. Child values are first fetched into a scratch
		/// buffer freed at the end.
		/// </summary>
		public virtual unsafe void GetFieldAsVariant(ushort FieldNo, nint RecBuf, [Variant] ref object Value)
		{
			long ScaledValue = default(long);
			byte[] array = default(byte[]);
			bool IsBlank = default(bool);
			TBcd Bcd = default(TBcd);
			TSQLTimeStamp TimeStamp = default(TSQLTimeStamp);
			if (GetNull(FieldNo, RecBuf))
			{
				Value = Variants.Null();
				return;
			}
			// Value is set to Unassigned before conversion, so an exception leaves it Unassigned
			// rather than holding a stale value.
			Value = Variants.Unassigned();
			TFieldDesc Field = Fields[FieldNo - 1];
			nint ChildBuf;
			if (!Field.HasParent())
			{
				ChildBuf = System.IntPtr.Zero;
			}
			else
			{
				ChildBuf = Marshal.AllocHGlobal(4000);
			}
			try
			{
				nint dest;
				if (!Field.HasParent())
				{
					dest = RecBuf + Field.Offset;
				}
				else
				{
					dest = ChildBuf;
					GetChildField(Field, RecBuf, dest, ref IsBlank);
				}
				TDateTime Date;
				switch (Field.DataType)
				{
					case 1:
					{
						bool trimFixedChar;
						if (Field.Fixed)
						{
							trimFixedChar = FTrimFixedChar;
						}
						else
						{
							trimFixedChar = FTrimVarChar;
						}
						if (trimFixedChar)
						{
							Value = (SysUtils.TrimRight(Marshal.PtrToStringAnsi(dest)));
						}
						else
						{
							Value = (Marshal.PtrToStringAnsi(dest));
						}
						break;
					}
					case 2:
						// A single byte is read as signed, so 0xFF becomes -1.
						Value = (sbyte)Marshal.ReadByte(dest);
						break;
					case 3:
						Value = Marshal.ReadInt16(dest);
						break;
					case 4:
						Value = Marshal.ReadInt32(dest);
						break;
					case 5:
					case 12:
						Value = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(dest));
						break;
					case 6:
					case 7:
					case 8:
					{
						if (Field.HasParent())
						{
							// Child date values are treated as a millisecond count and converted
							// back to a date-time.
							Date = MemUtils.TimeStampToDateTime(SysUtils.MSecsToTimeStamp((long)System.Math.Round(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(dest)))));
						}
						else
						{
							long ordinal = 0;
							nint ptr = MemUtils.OrdinalToPtr(ref ordinal);
							try
							{
								GetDateFromBuf(dest, 0, ptr, TDateFormat.dfDateTime);
							}
							finally
							{
								MemUtils.PtrToOrdinal(ptr, ref ordinal);
							}
							Date = (TDateTime)BitConverter.Int64BitsToDouble(ordinal);
						}
						Value = (Date);
						break;
					}
					case 9:
						// The 16 bits are read as unsigned: a stored -1 becomes 65535.
						Value = ((ushort)Marshal.ReadInt16(dest));
						break;
					case 10:
						// Any non-zero 16-bit value is true.
						Value = (Marshal.ReadInt16(dest) != 0);
						break;
					case 11:
						Value = Marshal.ReadInt64(dest);
						break;
					case 14:
						Value = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(dest)) as TBlob).AsString;
						break;
					case 19:
						Value = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(dest)) as TVariantObject).Value;
						break;
					case 20:
						Value = (Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(dest)));
						break;
					case 21:
					{
						// A fixed-length byte field yields exactly Field.Length bytes.
						array = new byte[System.Math.Max((int)Field.Length, 0)];
						Marshal.Copy(dest, array, 0, (int)Field.Length);
						Value = (array);
						break;
					}
					case 22:
					{
						// A leading 16-bit length is followed by that many bytes; a length of 3
						// yields a 3-byte array from offset 2.
						int Length = Marshal.ReadInt16(dest);
						array = new byte[System.Math.Max(Length, 0)];
						Marshal.Copy(dest + 2, array, 0, array.Length);
						Value = (array);
						break;
					}
					case 23:
					{
						// The slot holds a heap pointer whose buffer has the same length prefix.
						nint source = Marshal.ReadIntPtr(dest);
						int Length = Marshal.ReadInt16(source);
						array = new byte[System.Math.Max(Length, 0)];
						Marshal.Copy(source + 2, array, 0, array.Length);
						Value = (array);
						break;
					}
					case 24:
						Value = ((uint)Marshal.ReadInt32(dest));
						break;
					case 25:
					{
						bool trimFixedChar;
						if (Field.Fixed)
						{
							trimFixedChar = FTrimFixedChar;
						}
						else
						{
							trimFixedChar = FTrimVarChar;
						}
						if (trimFixedChar)
						{
							Value = SysUtils.TrimRight(Marshal.PtrToStringUni(dest));
						}
						else
						{
							Value = Marshal.PtrToStringUni(dest);
						}
						break;
					}
					case 26:
						Value = (Marshal.PtrToStringUni(Marshal.ReadIntPtr(dest)));
						break;
					case 27:
					{
						ScaledValue = Marshal.ReadInt64(dest);
						// Undoes the scaling by 10000: 25000 becomes 2.5.
						Value = Convert.ToDouble(Convert.ToDouble(ScaledValue) / 10000.0);
						break;
					}
					case 28:
					{
						array = new byte[34];
						Marshal.Copy(dest, array, 0, 34);
						Bcd = TBcd.FromBytes(array);
						// The 34 bytes are normalized before being wrapped as a BCD variant.
						Bcd.Normalize();
						Value = FMTBcd.VarFMTBcdCreate(Bcd);
						break;
					}
					case 29:
						Value = (Marshal.PtrToStringAnsi(dest));
						break;
					case 30:
						Value = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(dest)) as TBlob).AsWideString;
						break;
					case 31:
					{
						array = new byte[sizeof(TSQLTimeStamp)];
						Marshal.Copy(dest, array, 0, sizeof(TSQLTimeStamp));
						TimeStamp = TSQLTimeStamp.FromBytes(array);
						Value = SqlTimSt.VarSQLTimeStampCreate(TimeStamp);
						break;
					}
					default:
						// The message names the unsupported numeric type code.
						throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType) + " " + SysUtils.IntToStr((int)Field.DataType));
				}
			}
			finally
			{
				if (ChildBuf != System.IntPtr.Zero)
				{
					Marshal.FreeHGlobal(ChildBuf);
				}
			}
		}

		/// <summary>
		/// Stores a variant into a top-level slot at RecBuf + Offset, checking the variant type for
		/// each DataType. Null or Empty marks the field null, and any successful store clears the
		/// null flag at the end.
		/// </summary>
		public virtual unsafe void PutFieldAsVariant(ushort FieldNo, nint RecBuf, [Variant][param: In] object Value)
		{
			byte[] array = default(byte[]);
			TBcd Bcd = default(TBcd);
			if (Variants.VarIsNull(Value) || Variants.VarIsEmpty(Value))
			{
				SetNull(FieldNo, RecBuf, true);
				return;
			}
			nint destination = RecBuf + Fields[FieldNo - 1].Offset;
			switch (Fields[FieldNo - 1].DataType)
			{
				case 1:
				{
					string AnsiText = Convert.ToString(Value);
					// Truncates to Size - 1 characters and, as the encoded byte count can exceed the
					// character count for multi-byte code pages, to Size - 1 bytes, keeping one byte
					// for the terminator, which is written at the byte length.
					int MaxLength = Fields[FieldNo - 1].Size - 1;
					if (AnsiText.Length > MaxLength)
					{
						AnsiText = AnsiText.Substring(0, MaxLength);
					}
					array = System.Text.Encoding.Default.GetBytes(AnsiText);
					int ByteCount = System.Math.Min(array.Length, MaxLength);
					Marshal.Copy(array, 0, destination, ByteCount);
					Marshal.WriteByte(destination, ByteCount, 0);
					break;
				}
				case 2:
				{
					int IntValue = Convert.ToInt32(Value);
					ushort size = Fields[FieldNo - 1].Size;
					// The write width follows Field.Size, so with Size 1 the value 300 is stored
					// as 44, its low byte.
					if (size == 1)
					{
						Marshal.WriteByte(destination, (byte)IntValue);
					}
					else if (size == 2)
					{
						Marshal.WriteInt16(destination, (short)IntValue);
					}
					else
					{
						Debug.Assert(false, "Assertion failure");
					}
					break;
				}
				case 3:
				{
					int varType = Variants.VarType(Value);
					// Only the variant type codes listed here are accepted; any other kind raises
					// EConvertError before the slot is touched.
					if (varType == 2 || varType == 3 || (varType >= 16 && varType <= 20))
					{
						Marshal.WriteInt16(destination, Convert.ToInt16(Value));
						break;
					}
					throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
				}
				case 4:
				{
					int varType = Variants.VarType(Value);
					if ((varType >= 2 && varType <= 5) || (varType >= 16 && varType <= 20))
					{
						Marshal.WriteInt32(destination, Convert.ToInt32(Value));
					}
					else if (varType == 8 || varType == 22)
					{
						// String variants are parsed with StrToInt: "42" stores 42, and
						// non-numeric text raises.
						Marshal.WriteInt32(destination, (SysUtils.StrToInt(Convert.ToString(Value))));
					}
					else
					{
						throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
					}
					break;
				}
				case 5:
				case 12:
				{
					int varType = Variants.VarType(Value);
					switch (varType)
					{
						case 2:
						case 3:
						case 16:
						case 17:
						case 18:
						case 19:
						case 20:
							// Integer-like variants are stored without rounding, while float and
							// string variants are rounded to Field.Scale.
							Marshal.WriteInt64(destination, BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value)));
							break;
						case 4:
						case 5:
							Marshal.WriteInt64(destination, BitConverter.DoubleToInt64Bits(MemData.SetScale(Convert.ToDouble(Value), Fields[FieldNo - 1].Scale)));
							break;
						case 8:
						case 22:
							Marshal.WriteInt64(destination, BitConverter.DoubleToInt64Bits(MemData.SetScale(SysUtils.StrToFloat(Convert.ToString(Value)), Fields[FieldNo - 1].Scale)));
							break;
						default:
							throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
					}
					break;
				}
				case 6:
				case 7:
				case 8:
				{
					// The variant's double value is passed with dfDateTime, which copies the 8
					// bytes unchanged.
					long value = BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value));
					nint ptr = MemUtils.OrdinalToPtr(ref value);
					try
					{
						PutDateToBuf(destination, 0, ptr, TDateFormat.dfDateTime);
					}
					finally
					{
						MemUtils.FreeOrdinal(ptr);
					}
					break;
				}
				case 9:
				{
					int varType = Variants.VarType(Value);
					if (varType == 2 || varType == 3 || (varType >= 16 && varType <= 20))
					{
						int IntValue = Convert.ToInt32(Value);
						Marshal.WriteInt16(destination, (short)IntValue);
						break;
					}
					throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
				}
				case 10:
				{
					int varType = Variants.VarType(Value);
					if (varType != 11)
					{
						throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
					}
					// A boolean is stored as 16-bit 1 or 0.
					Marshal.WriteInt16(destination, Convert.ToBoolean(Value) ? ((short)1) : ((short)0));
					break;
				}
				case 11:
				{
					int varType = Variants.VarType(Value);
					if (varType != 20)
					{
						throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
					}
					// Only the single accepted variant type code may be stored; others raise
					// EConvertError.
					Marshal.WriteInt64(destination, Convert.ToInt64(Value));
					break;
				}
				case 13:
				case 14:
					(MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(destination)) as TBlob).AsString = Variants.VarToStr(Value);
					break;
				case 19:
					(MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(destination)) as TVariantObject).Value = Value;
					break;
				case 20:
				{
					// The previous heap buffer is released, then the text goes through a temporary
					// ANSI buffer into a new heap copy, and the temporary is freed.
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(destination));
					string AnsiText = Convert.ToString(Value);
					nint AnsiBuf = Marshal.StringToHGlobalAnsi(AnsiText);
					try
					{
						Marshal.WriteIntPtr(destination, StringHeap.AllocStr(AnsiBuf, false, -1));
					}
					finally
					{
						Marshal.FreeHGlobal(AnsiBuf);
					}
					break;
				}
				case 21:
				{
					Debug.Assert(Variants.VarType(Value) == 8209, "Invalid VType");
					// Count is the high bound plus one, and elements are read from index 0.
					int Count = Variants.VarArrayHighBound(Value, 1) + 1;
					array = new byte[System.Math.Max(Count, 0)];
					for (int i = 0; i < array.Length; i++)
					{
						array[i] = Convert.ToByte(Variants.VarArrayGet(Value, new int[1] { i }));
					}
					Marshal.Copy(array, 0, destination, array.Length);
					break;
				}
				case 22:
				{
					Debug.Assert(Variants.VarType(Value) == 8209, "Invalid VType");
					int Count = Variants.VarArrayHighBound(Value, 1) + 1;
					array = new byte[System.Math.Max(Count, 0)];
					for (int i = 0; i < array.Length; i++)
					{
						array[i] = Convert.ToByte(Variants.VarArrayGet(Value, new int[1] { i }));
					}
					// The length is written as a 16-bit prefix before the bytes: [1, 2, 3] stores
					// 3, then 1, 2, 3.
					Marshal.WriteInt16(destination, (short)array.Length);
					Marshal.Copy(array, 0, destination + 2, array.Length);
					break;
				}
				case 23:
				{
					Debug.Assert(Variants.VarType(Value) == 8209, "Invalid VType");
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(destination));
					// This case honours the array's low bound: bounds 1..3 give Count 3, and
					// element i is written at offset 2 + i - 1 of the new heap buffer.
					ushort Count = (ushort)(Variants.VarArrayHighBound(Value, 1) - Variants.VarArrayLowBound(Value, 1) + 1);
					Marshal.WriteIntPtr(destination, StringHeap.NewBuf(Count + 2));
					Marshal.WriteInt16(Marshal.ReadIntPtr(destination), (short)Count);
					int LowBound = Variants.VarArrayLowBound(Value, 1);
					int HighBound = Variants.VarArrayHighBound(Value, 1);
					int i = LowBound;
					if (HighBound >= i)
					{
						HighBound++;
						do
						{
							Marshal.WriteByte(Marshal.ReadIntPtr(destination) + 2 + i - Variants.VarArrayLowBound(Value, 1), Convert.ToByte(Variants.VarArrayGet(Value, new int[1] { i })));
							i = i + 1;
						}
						while (i != HighBound);
					}
					break;
				}
				case 24:
				{
					int varType = Variants.VarType(Value);
					if (varType == 19)
					{
						// Only variant type code 19 is accepted; its value is cut to the low 32
						// bits.
						Marshal.WriteInt32(destination, (int)(uint)Convert.ToInt64(Value));
						break;
					}
					throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
				}
				case 25:
				{
					string text = Convert.ToString(Value);
					// Half the byte size minus one leaves room for a 2-byte terminator: Size 22
					// allows 10 characters.
					int MaxChars = (Fields[FieldNo - 1].Size >> 1) - 1;
					int TextLength;
					if (text == null)
					{
						TextLength = 0;
					}
					else
					{
						TextLength = text.Length;
					}
					if (TextLength > MaxChars)
					{
						if (text == null)
						{
							text = string.Empty;
						}
						if (MaxChars > text.Length)
						{
							text = text.PadRight(MaxChars);
						}
						else
						{
							text = text.Substring(0, MaxChars);
						}
					}
					array = System.Text.Encoding.Unicode.GetBytes(text);
					Marshal.Copy(array, 0, destination, array?.Length ?? 0);
					// The terminator is written as a 16-bit zero right after the encoded bytes, at
					// the byte length.
					Marshal.WriteInt16(destination, (array?.Length ?? 0), 0);
					break;
				}
				case 26:
				{
					StringHeap.DisposeBuf(Marshal.ReadIntPtr(destination));
					string WideText = Convert.ToString(Value);
					nint WideBuf = Marshal.StringToHGlobalUni(WideText);
					try
					{
						Marshal.WriteIntPtr(destination, StringHeap.AllocWideStr(WideBuf, false, -1));
					}
					finally
					{
						Marshal.FreeHGlobal(WideBuf);
					}
					break;
				}
				case 27:
				{
					double Scaled = Convert.ToDouble(Value);
					Scaled = Scaled * 10000.0;
					// Scales by 10000 and rounds: 1.23456 becomes 12345.6, stored as 12346. The
					// checked cast raises OverflowException instead of wrapping on values outside
					// the long range.
					Marshal.WriteInt64(destination, checked((long)System.Math.Round(Scaled)));
					break;
				}
				case 28:
				{
					Bcd = FMTBcd.VarToBcd(Value);
					Bcd.Normalize();
					array = TBcd.ToBytes(Bcd);
					// The normalized BCD is stored as the same 34-byte block that GetFieldData and
					// GetFieldAsVariant read.
					Marshal.Copy(array, 0, destination, 34);
					break;
				}
				case 29:
				{
					string AnsiText = Variants.VarToStr(Value);
					nint AnsiBuf = Marshal.StringToHGlobalAnsi(AnsiText);
					try
					{
						// The copy is bounded by Field.Size, so longer text is cut.
						MemUtils.StrLCopy(destination, AnsiBuf, Fields[FieldNo - 1].Size);
					}
					finally
					{
						Marshal.FreeHGlobal(AnsiBuf);
					}
					break;
				}
				case 30:
					(MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(destination)) as TBlob).AsWideString = Variants.VarToWideStr(Value);
					break;
				case 31:
				{
					TSQLTimeStamp TimeStamp = SqlTimSt.VarToSQLTimeStamp(Value);
					array = TSQLTimeStamp.ToBytes(TimeStamp);
					Marshal.Copy(array, 0, destination, sizeof(TSQLTimeStamp));
					break;
				}
				default:
					throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotConvertType));
			}
			// Reached only after a successful store; when a branch throws, the null flag keeps its
			// old value.
			SetNull(FieldNo, RecBuf, false);
		}

		/// <summary>
		/// The buffer holds a date-time as a double. dfMSecs writes the millisecond count as a
		/// double, dfDate and dfTime write the 32-bit date or time part of a TTimeStamp, and
		/// dfDateTime copies the value unchanged.
		/// </summary>
		public virtual void GetDateFromBuf(nint Buf, int Offset, nint Date, TDateFormat Format)
		{
			double DateValue = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buf, Offset));
			switch (Format)
			{
				case TDateFormat.dfMSecs:
					DateValue = (double)SysUtils.TimeStampToMSecs(SysUtils.DateTimeToTimeStamp((TDateTime)DateValue));
					Marshal.WriteInt64(Date, BitConverter.DoubleToInt64Bits((DateValue)));
					break;
				case TDateFormat.dfDateTime:
					Marshal.WriteInt64(Date, BitConverter.DoubleToInt64Bits((DateValue)));
					break;
				case TDateFormat.dfTime:
				{
					TTimeStamp Stamp = SysUtils.DateTimeToTimeStamp((TDateTime)DateValue);
					Marshal.WriteInt32(Date, Stamp.Time);
					break;
				}
				case TDateFormat.dfDate:
				{
					TTimeStamp Stamp = SysUtils.DateTimeToTimeStamp((TDateTime)DateValue);
					Marshal.WriteInt32(Date, Stamp.Date);
					break;
				}
			}
		}

		/// <summary>
		/// Reverses GetDateFromBuf. dfDate pairs the day with a time of 0, and dfTime pairs the
		/// time with the fixed day number shown; the result is stored as a date-time double.
		/// </summary>
		public virtual void PutDateToBuf(nint Buf, int Offset, nint Date, TDateFormat Format)
		{
			switch (Format)
			{
				case TDateFormat.dfMSecs:
				{
					TDateTime value = MemUtils.TimeStampToDateTime(SysUtils.MSecsToTimeStamp((long)System.Math.Round(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Date)))));
					Marshal.WriteInt64(Buf, Offset, BitConverter.DoubleToInt64Bits((double)value));
					break;
				}
				case TDateFormat.dfDateTime:
					Marshal.WriteInt64(Buf, Offset, Marshal.ReadInt64(Date));
					break;
				case TDateFormat.dfDate:
				{
					TTimeStamp Stamp;
					Stamp.Date = Marshal.ReadInt32(Date);
					Stamp.Time = 0;
					Marshal.WriteInt64(Buf, Offset, BitConverter.DoubleToInt64Bits((double)MemUtils.TimeStampToDateTime(Stamp)));
					break;
				}
				case TDateFormat.dfTime:
				{
					TTimeStamp Stamp;
					Stamp.Date = 693594;
					Stamp.Time = Marshal.ReadInt32(Date);
					Marshal.WriteInt64(Buf, Offset, BitConverter.DoubleToInt64Bits((double)MemUtils.TimeStampToDateTime(Stamp)));
					break;
				}
			}
		}

		public TFieldDesc FindField(string Name)
		{
			TFieldDesc result = FFields.FindField(Name);
			return result;
		}

		public TFieldDesc FieldByName(string Name)
		{
			TFieldDesc result = FFields.FieldByName(Name);
			return result;
		}

		/// <summary>
		/// Only dtBlob, dtMemo and dtWideMemo count as blobs; these are the types whose slots hold
		/// a TBlob handle.
		/// </summary>
		public virtual bool IsBlobFieldType(ushort DataType)
		{
			bool result;
			if (DataType != MemData.dtBlob && DataType != MemData.dtMemo && DataType != MemData.dtWideMemo)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Complex types keep their value outside the record: variants, the three heap types and
		/// every blob type.
		/// </summary>
		public virtual bool IsComplexFieldType(ushort DataType)
		{
			bool result;
			if (DataType == MemData.dtVariant || DataType == MemData.dtExtString || DataType == MemData.dtExtVarBytes || DataType == MemData.dtExtWideString)
			{
				result = true;
			}
			else
			{
				result = IsBlobFieldType(DataType);
			}
			return result;
		}

		/// <summary>
		/// FieldTypes is a bit set indexed by type code: byte code &gt;&gt; 3, bit code &amp; 7.
		/// Type 25 is tested in byte 3 with mask 2, and codes beyond the array count as absent.
		/// </summary>
		public bool HasFields(byte[] FieldTypes)
		{
			int i;
			for (i = 0; i < FieldCount; i++)
			{
				int dataType = Fields[i].DataType;
				if ((dataType >> 3) < FieldTypes.Length && (FieldTypes[dataType >> 3] & (1 << (dataType & 7))) != 0)
				{
					break;
				}
			}
			bool result = i < FieldCount;
			return result;
		}

		public bool HasBlobFields()
		{
			int i;
			for (i = 0; i < FieldCount && !IsBlobFieldType(Fields[i].DataType); i++)
			{
			}
			bool result = i < FieldCount;
			return result;
		}

		/// <summary>
		/// Besides returning the answer, stores it in FHasComplexFields, so InitRecord and
		/// HasComplexFields reflect the current layout.
		/// </summary>
		public bool CheckHasComplexFields()
		{
			int i;
			for (i = 0; i < FieldCount && !IsComplexFieldType(Fields[i].DataType); i++)
			{
			}
			bool result = i < FieldCount;
			FHasComplexFields = result;
			return result;
		}

		/// <summary>
		/// Allocates RecordSize bytes of unmanaged memory, which is not zeroed; InitRecord prepares
		/// it, and FreeRecBuf releases it.
		/// </summary>
		public nint AllocRecBuf(ref nint RecBuf)
		{
			RecBuf = Marshal.AllocHGlobal(RecordSize);
			nint result = RecBuf;
			return result;
		}

		public void FreeRecBuf(nint RecBuf)
		{
			Marshal.FreeHGlobal(RecBuf);
		}

		/// <summary>
		/// The zero fill runs only when complex fields exist, so their handle and heap slots start
		/// as zero; every field is then marked null.
		/// </summary>
		public void InitRecord(nint RecBuf)
		{
			if (HasComplexFields)
			{
				MemUtils.FillChar(RecBuf, RecordSize, 0);
			}
			int fieldNo = 1;
			int fieldCount = FieldCount;
			if (fieldNo <= fieldCount)
			{
				fieldCount++;
				do
				{
					SetNull((ushort)fieldNo, RecBuf, true);
					fieldNo++;
				}
				while (fieldNo != fieldCount);
			}
		}

		/// <summary>
		/// The buffer is temporary: AppendRecord is expected to have taken what it needs before the
		/// finally block frees it.
		/// </summary>
		public void AppendBlankRecord()
		{
			nint RecBuf = default(nint);
			AllocRecBuf(ref RecBuf);
			try
			{
				InitRecord(RecBuf);
				AppendRecord(RecBuf);
			}
			finally
			{
				FreeRecBuf(RecBuf);
			}
		}

		/// <summary>
		/// Steps must run in this order: the stored record is read into a temporary buffer, fresh
		/// variant objects and zero heap slots are created there, and heap strings and variant
		/// values are copied in from RecBuf. CopyComplexFields needs those destination objects to
		/// exist.
		/// </summary>
		public void EditRecord(nint RecBuf)
		{
			nint StoredRecBuf = default(nint);
			AllocRecBuf(ref StoredRecBuf);
			try
			{
				GetRecord(StoredRecBuf);
				CreateComplexFields(StoredRecBuf, false);
				CopyComplexFields(RecBuf, StoredRecBuf, false);
				PutRecord(StoredRecBuf);
			}
			finally
			{
				FreeRecBuf(StoredRecBuf);
			}
		}

		/// <summary>
		/// Writes RecBuf over the current record and commits each blob's pending changes. It then
		/// frees the complex values of the previous stored copy, except blobs, because WithBlob is
		/// false.
		/// </summary>
		public void PostRecord(nint RecBuf)
		{
			nint StoredRecBuf = default(nint);
			AllocRecBuf(ref StoredRecBuf);
			try
			{
				GetRecord(StoredRecBuf);
				UpdateRecord(RecBuf);
				if (HasBlobFields())
				{
					for (int i = 0; i < FieldCount; i++)
					{
						if (IsBlobFieldType(Fields[i].DataType))
						{
							TBlob tBlob = InternalGetObject(Fields[i].FieldNo, RecBuf) as TBlob;
							if (tBlob != null)
							{
								tBlob.Commit();
							}
						}
					}
				}
				FreeComplexFields(StoredRecBuf, false);
			}
			finally
			{
				FreeRecBuf(StoredRecBuf);
			}
		}

		/// <summary>
		/// Rolls back pending changes in every blob of RecBuf, then releases its non-blob complex
		/// values.
		/// </summary>
		public virtual void CancelRecord(nint RecBuf)
		{
			if (HasBlobFields())
			{
				for (int i = 0; i < FieldCount; i++)
				{
					if (IsBlobFieldType(Fields[i].DataType))
					{
						TBlob tBlob = InternalGetObject(Fields[i].FieldNo, RecBuf) as TBlob;
						if (tBlob != null)
						{
							tBlob.Cancel();
						}
					}
				}
			}
			FreeComplexFields(RecBuf, false);
		}

		public virtual void CreateComplexFields(nint RecBuf, bool WithBlob)
		{
			for (int i = 0; i < FieldCount; i++)
			{
				CreateComplexField(RecBuf, i, WithBlob);
			}
		}

		public virtual void CreateComplexField(nint RecBuf, int FieldIndex, bool WithBlob)
		{
			TFieldDesc Field = Fields[FieldIndex];
			if (Field.FieldDescKind != TFieldDescKind.fdkCalculated)
			{
				TSharedObject tSharedObject;
				switch (Field.DataType)
				{
					case MemData.dtBlob:
					case MemData.dtMemo:
					case MemData.dtWideMemo:
						// Blobs are created only when WithBlob is true. The new blob has rollback
						// enabled, so CancelRecord and PostRecord can cancel or commit it.
						if (WithBlob)
						{
							tSharedObject = new TCompressedBlob(false);
							if (Field.DataType == MemData.dtWideMemo)
							{
								(tSharedObject as TBlob).IsUnicode = true;
							}
							(tSharedObject as TBlob).EnableRollback();
							SetObject((ushort)(FieldIndex + 1), RecBuf, tSharedObject);
						}
						break;
					case MemData.dtVariant:
						tSharedObject = new TVariantObject();
						// Every variant slot gets a new TVariantObject handle, even when the slot
						// already held one.
						Marshal.WriteIntPtr(RecBuf, Field.Offset, tSharedObject.GCHandle);
						break;
					case MemData.dtExtString:
					case MemData.dtExtVarBytes:
					case MemData.dtExtWideString:
						Marshal.WriteIntPtr(RecBuf, Field.Offset, System.IntPtr.Zero);
						break;
				}
			}
		}

		/// <summary>
		/// Releases the out-of-record values of every non-calculated field. Blob objects are
		/// released only when WithBlob is true, and their slot is zeroed when this was the last
		/// reference.
		/// </summary>
		public virtual void FreeComplexFields(nint RecBuf, bool WithBlob)
		{
			for (int i = 0; i < FieldCount; i++)
			{
				TFieldDesc Field = Fields[i];
				if (Field.FieldDescKind != TFieldDescKind.fdkCalculated)
				{
					nint fieldPtr;
					switch (Field.DataType)
					{
						case MemData.dtBlob:
						case MemData.dtMemo:
						case MemData.dtWideMemo:
							if (WithBlob)
							{
								fieldPtr = Marshal.ReadIntPtr(RecBuf, Field.Offset);
								TSharedObject tSharedObject = MemUtils.GetGCHandleTarget(fieldPtr) as TSharedObject;
								// The reference count is read before Free, because afterwards it
								// can no longer tell whether the slot must be cleared.
								bool lastReference = tSharedObject?.RefCount == 1;
								tSharedObject.Free();
								if (lastReference)
								{
									Marshal.WriteIntPtr(RecBuf, Field.Offset, System.IntPtr.Zero);
								}
							}
							break;
						case MemData.dtVariant:
							fieldPtr = Marshal.ReadIntPtr(RecBuf, Field.Offset);
							(MemUtils.GetGCHandleTarget(fieldPtr) as TVariantObject).Free();
							break;
						case MemData.dtExtString:
						case MemData.dtExtVarBytes:
						case MemData.dtExtWideString:
							// While the string heap reports Empty, heap-string slots are left
							// untouched.
							if (!StringHeap.Empty)
							{
								fieldPtr = Marshal.ReadIntPtr(RecBuf, Field.Offset);
								if (fieldPtr != System.IntPtr.Zero && Marshal.ReadInt16(fieldPtr - 2) == 101)
								{
									fieldPtr = System.IntPtr.Zero;
								}
								StringHeap.DisposeBuf(Marshal.ReadIntPtr(RecBuf, Field.Offset));
								Marshal.WriteIntPtr(RecBuf, Field.Offset, fieldPtr);
							}
							break;
					}
				}
			}
		}

		public virtual void CopyComplexFields(nint Source, nint Dest, bool WithBlob)
		{
			// Only WithBlob false is supported; blob fields are not copied here.
			Debug.Assert(!WithBlob);
			for (int i = 0; i < FieldCount; i++)
			{
				switch (Fields[i].DataType)
				{
					case MemData.dtExtString:
					{
						nint sourceBuf = Marshal.ReadIntPtr(Source, Fields[i].Offset);
						// Each heap value gets its own new allocation, so Source and Dest never
						// share a buffer.
						Marshal.WriteIntPtr(Dest, Fields[i].Offset, StringHeap.AllocStr(sourceBuf, false, -1));
						break;
					}
					case MemData.dtExtWideString:
					{
						nint sourceBuf = Marshal.ReadIntPtr(Source, Fields[i].Offset);
						Marshal.WriteIntPtr(Dest, Fields[i].Offset, StringHeap.AllocWideStr(sourceBuf, false, -1));
						break;
					}
					case MemData.dtExtVarBytes:
					{
						nint sourceBuf = Marshal.ReadIntPtr(Source, Fields[i].Offset);
						nint destSlot = Dest + Fields[i].Offset;
						if (sourceBuf == System.IntPtr.Zero)
						{
							Marshal.WriteIntPtr(destSlot, System.IntPtr.Zero);
							break;
						}
						int size = Marshal.ReadInt16(sourceBuf) + 2;
						Marshal.WriteIntPtr(destSlot, StringHeap.NewBuf(size));
						MemUtils.CopyBuffer(sourceBuf, Marshal.ReadIntPtr(destSlot), (uint)size);
						break;
					}
					case MemData.dtVariant:
					{
						(MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Dest, Fields[i].Offset)) as TVariantObject).Value = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Source, Fields[i].Offset)) as TVariantObject).Value;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds one reference to every out-of-record value of a top-level field: heap buffers
		/// through StringHeap.AddRef and objects through TSharedObject.AddRef. Child fields are
		/// skipped because their values live in the parent object.
		/// </summary>
		public virtual void AddRefComplexFields(nint RecBuf)
		{
			for (int i = 0; i < FieldCount; i++)
			{
				int dataType = Fields[i].DataType;
				if (dataType != MemData.dtExtString && dataType != MemData.dtExtVarBytes && dataType != MemData.dtExtWideString)
				{
					if (IsComplexFieldType(Fields[i].DataType) && !Fields[i].HasParent())
					{
						TSharedObject tSharedObject = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf, Fields[i].Offset)) as TSharedObject;
						if (tSharedObject == null)
						{
							Debug.Assert(false, "Shared object for " + Fields[i].Name + "=nil");
						}
						tSharedObject.AddRef();
					}
				}
				else
				{
					StringHeap.AddRef(Marshal.ReadIntPtr(RecBuf, Fields[i].Offset));
				}
			}
		}

		public virtual void SetToBegin()
		{
			FBOF = true;
			FEOF = false;
		}

		public virtual void SetToEnd()
		{
			FEOF = true;
			FBOF = false;
		}

		/// <summary>
		/// A bookmark is just the current record number, so it is -1 when the subclass does not
		/// track positions.
		/// </summary>
		public virtual void GetBookmark(PRecBookmark Bookmark)
		{
			Bookmark.Order = RecordNo;
		}

		public virtual void SetToBookmark(PRecBookmark Bookmark)
		{
			// A -1 bookmark leaves the cursor where it is.
			if (Bookmark.Order != -1)
			{
				SetRecordNo(Bookmark.Order);
			}
		}

		public virtual bool BookmarkValid(PRecBookmark Bookmark)
		{
			bool result;
			if ((nint)Bookmark != System.IntPtr.Zero)
			{
				result = !(Bookmark.Order == -1);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public virtual int CompareBookmarks(PRecBookmark Bookmark1, PRecBookmark Bookmark2)
		{
			// MemDataConsts.RetCodes is indexed by which bookmarks are zero. Only when it yields 2
			// are the orders compared, giving -1, 0 or 1; orders 3 and 5 give -1.
			int result = MemDataConsts.RetCodes[((nint)Bookmark1 == System.IntPtr.Zero) ? 1 : 0, ((nint)Bookmark2 == System.IntPtr.Zero) ? 1 : 0];
			if (result == 2)
			{
				if (Bookmark1.Order >= Bookmark2.Order)
				{
					if (Bookmark1.Order == Bookmark2.Order)
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
				}
				else
				{
					result = -1;
				}
			}
			return result;
		}

		public virtual TItemStatus GetUpdateStatus()
		{
			TItemStatus result = TItemStatus.isUnmodified;
			return result;
		}

		public virtual TUpdateRecAction GetUpdateResult()
		{
			TUpdateRecAction result = TUpdateRecAction.urNone;
			return result;
		}

		public virtual void SetCacheRecBuf(nint NewBuf, nint OldBuf)
		{
		}

		public virtual void ApplyUpdates()
		{
		}

		public virtual void CommitUpdates()
		{
		}

		public virtual void CancelUpdates()
		{
		}

		public virtual void RestoreUpdates()
		{
		}

		public virtual void RevertRecord()
		{
		}

		public virtual void ApplyRecord(TUpdateRecKind UpdateKind, ref TUpdateRecAction Action, bool LastItem)
		{
			// Action is passed by reference, so the callback can change the result that the caller
			// then reads.
			if (FOnApplyRecord != null)
			{
				FOnApplyRecord(UpdateKind, ref Action, LastItem);
			}
		}

		public virtual void GetOldRecord(nint RecBuf)
		{
		}

		public virtual void FilterUpdated()
		{
		}

		/// <summary>
		/// Only blob types may be asked for their object, otherwise SNeedBlobType is raised. A
		/// missing object only triggers a debug assertion, and null is still returned.
		/// </summary>
		public TSharedObject GetObject(ushort FieldNo, nint RecBuf)
		{
			if (!IsBlobFieldType(Fields[FieldNo - 1].DataType))
			{
				throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNeedBlobType));
			}
			TSharedObject tSharedObject = InternalGetObject(FieldNo, RecBuf);
			if (tSharedObject == null)
			{
				Debug.Assert(false, "Object for field " + Fields[FieldNo - 1].Name + "(" + SysUtils.IntToStr(FieldNo) + ") = nil");
			}
			return tSharedObject;
		}

		public void SetObject(ushort FieldNo, nint RecBuf, TSharedObject Obj)
		{
			if (!IsBlobFieldType(Fields[FieldNo - 1].DataType))
			{
				throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNeedBlobType));
			}
			// The handle is written over whatever the slot held before.
			Marshal.WriteIntPtr(RecBuf, Fields[FieldNo - 1].Offset, Obj.GCHandle);
		}

		/// <summary>
		/// Reads Count bytes from Position into Dest and returns the number of bytes written. A
		/// Unicode blob read without TrueUnicode is converted to ANSI, with positions translated by
		/// TranslatePosition.
		/// </summary>
		public int ReadBlob(ushort FieldNo, nint RecBuf, int Position, int Count, nint Dest, [DefaultParameterValue(false)][param: Optional] bool FromRollback, [DefaultParameterValue(false)][param: Optional] bool TrueUnicode)
		{
			TBlob tBlob = GetObject(FieldNo, RecBuf) as TBlob;
			// Rollback reading applies only to this call and is switched off again in the finally
			// block.
			tBlob.UseRollback = FromRollback;
			int result;
			try
			{
				if (!tBlob.FIsUnicode || TrueUnicode)
				{
					result = (int)tBlob.Read((uint)Position, (uint)Count, Dest);
				}
				else
				{
					int position = tBlob.TranslatePosition(Position);
					int cnt;
					if (Count == 0)
					{
						// A Count of 0 means the rest of the blob after the translated position.
						cnt = (int)tBlob.Size - position;
					}
					else
					{
						cnt = tBlob.TranslatePosition(Count);
					}
					nint UnicodeBuf = Marshal.AllocHGlobal(cnt);
					nint AnsiBuf = System.IntPtr.Zero;
					try
					{
						result = (int)tBlob.Read((uint)position, (uint)cnt, UnicodeBuf);
						string Text = Marshal.PtrToStringUni(UnicodeBuf, result / 2);
						// Converted to a character count: 8 bytes read give 4 UTF-16 characters,
						// so 4 ANSI bytes are copied and 4 is returned.
						result = Text?.Length ?? 0;
						AnsiBuf = Marshal.StringToHGlobalAnsi(Text);
						MemUtils.CopyBuffer(AnsiBuf, Dest, (uint)result);
					}
					finally
					{
						Marshal.FreeHGlobal(UnicodeBuf);
						if (AnsiBuf != System.IntPtr.Zero)
						{
							Marshal.FreeHGlobal(AnsiBuf);
						}
					}
				}
			}
			finally
			{
				tBlob.UseRollback = false;
			}
			return result;
		}

		/// <summary>
		/// Writes Count bytes from Source at Position with rollback enabled, then clears the null
		/// flag. For a Unicode blob without TrueUnicode, the ANSI text is widened first.
		/// </summary>
		public void WriteBlob(ushort FieldNo, nint RecBuf, int Position, int Count, nint Source, [DefaultParameterValue(false)][param: Optional] bool TrueUnicode)
		{
			TBlob tBlob = GetObject(FieldNo, RecBuf) as TBlob;
			tBlob.EnableRollback();
			if (!tBlob.FIsUnicode || TrueUnicode)
			{
				tBlob.Write((uint)Position, (uint)Count, Source);
			}
			else
			{
				string text = Marshal.PtrToStringAnsi(Source, Count);
				// Each ANSI character becomes two bytes: "abc" is written as 6 bytes.
				Count = (text?.Length ?? 0) * 2;
				Position = tBlob.TranslatePosition(Position);
				nint wideBuffer = Marshal.StringToHGlobalUni(text);
				try
				{
					tBlob.Write((uint)Position, (uint)Count, wideBuffer);
				}
				finally
				{
					Marshal.FreeHGlobal(wideBuffer);
				}
			}
			SetNull(FieldNo, RecBuf, false);
		}

		/// <summary>
		/// Sizes are translated for a Unicode blob unless TrueUnicode is set; truncating to 0 also
		/// marks the field null.
		/// </summary>
		public void TruncateBlob(ushort FieldNo, nint RecBuf, int Size, [DefaultParameterValue(false)][param: Optional] bool TrueUnicode)
		{
			TBlob tBlob = GetObject(FieldNo, RecBuf) as TBlob;
			tBlob.EnableRollback();
			if (tBlob.FIsUnicode && !TrueUnicode)
			{
				Size = tBlob.TranslatePosition(Size);
			}
			tBlob.Truncate((uint)Size);
			if (Size == 0)
			{
				SetNull(FieldNo, RecBuf, true);
			}
		}

		/// <summary>
		/// A null field reports 0 without touching the blob; a Unicode blob reports its ANSI size
		/// unless TrueUnicode is set.
		/// </summary>
		public int GetBlobSize(ushort FieldNo, nint RecBuf, [DefaultParameterValue(false)][param: Optional] bool FromRollback, [DefaultParameterValue(false)][param: Optional] bool TrueUnicode)
		{
			TBlob tBlob;
			int result;
			if (GetNull(FieldNo, RecBuf))
			{
				result = 0;
				return result;
			}
			tBlob = (GetObject(FieldNo, RecBuf) as TBlob);
			tBlob.UseRollback = FromRollback;
			try
			{
				result = (tBlob.FIsUnicode && !TrueUnicode) ? tBlob.GetSizeAnsi() : ((int)tBlob.Size);
			}
			finally
			{
				tBlob.UseRollback = false;
			}
			return result;
		}

		/// <summary>
		/// The null flag is cleared first, so the field counts as present even when NewSize is 0.
		/// </summary>
		public void SetBlobSize(ushort FieldNo, nint RecBuf, int NewSize, [DefaultParameterValue(false)][param: Optional] bool FromRollback, [DefaultParameterValue(false)][param: Optional] bool TrueUnicode)
		{
			SetNull(FieldNo, RecBuf, false);
			TBlob tBlob = GetObject(FieldNo, RecBuf) as TBlob;
			tBlob.UseRollback = FromRollback;
			try
			{
				if (tBlob.FIsUnicode && !TrueUnicode)
				{
					int sizeAnsi = tBlob.GetSizeAnsi();
					if (NewSize > sizeAnsi)
					{
						// Growing an ANSI-sized view adds two bytes per extra character: an ANSI
						// size of 10 and a NewSize of 13 add 6 bytes.
						tBlob.Size = (uint)((int)tBlob.Size + ((NewSize - sizeAnsi) << 1));
					}
					else
					{
						tBlob.Size = (uint)tBlob.TranslatePosition(NewSize);
					}
				}
				else
				{
					tBlob.Size = (uint)NewSize;
				}
			}
			finally
			{
				tBlob.UseRollback = false;
			}
		}

		[Browsable(false)]
		public int RecordSize
		{
			get
			{
				int result = FRecordSize;
				return result;
			}
		}

		[Browsable(false)]
		public int CalcRecordSize
		{
			get
			{
				int result = FCalcRecordSize;
				return result;
			}
		}

		[Browsable(false)]
		public int RecordCount
		{
			get
			{
				int result = GetRecordCount();
				return result;
			}
		}

		[Browsable(false)]
		public int RecordNo
		{
			get
			{
				int result = GetRecordNo();
				return result;
			}
			set
			{
				SetRecordNo(value);
			}
		}

		[Browsable(false)]
		public bool CachedUpdates
		{
			get
			{
				bool result = FCachedUpdates;
				return result;
			}
			set
			{
				SetCachedUpdates(value);
			}
		}

		[Browsable(false)]
		public bool UpdatesPending
		{
			get
			{
				bool result = GetUpdatesPending();
				return result;
			}
		}

		/// <summary>
		/// Access to the filter delegate is synchronized; the event below stores a single delegate.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TFilterFunc get_FilterFunc()
		{
			TFilterFunc result = FFilterFunc;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_FilterFunc(TFilterFunc Value)
		{
			FFilterFunc = Value;
		}

		[Browsable(false)]
		public event TFilterFunc FilterFunc
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_FilterFunc(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// A remove clears the delegate only when it is the same delegate currently stored.
				if (get_FilterFunc() == value)
				{
					set_FilterFunc(null);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TFilterFunc get_FilterMDFunc()
		{
			TFilterFunc result = FFilterMDFunc;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_FilterMDFunc(TFilterFunc Value)
		{
			FFilterMDFunc = Value;
		}

		[Browsable(false)]
		public event TFilterFunc FilterMDFunc
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_FilterMDFunc(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_FilterMDFunc() == value)
				{
					set_FilterMDFunc(null);
				}
			}
		}

		[Browsable(false)]
		public string FilterText
		{
			get
			{
				string result = FFilterText;
				return result;
			}
			set
			{
				SetFilterText(value);
			}
		}

		[Browsable(false)]
		public bool FilterCaseInsensitive
		{
			get
			{
				bool result = FFilterCaseInsensitive;
				return result;
			}
			set
			{
				FFilterCaseInsensitive = value;
			}
		}

		[Browsable(false)]
		public bool FilterNoPartialCompare
		{
			get
			{
				bool result = FFilterNoPartialCompare;
				return result;
			}
			set
			{
				FFilterNoPartialCompare = value;
			}
		}

		[Browsable(false)]
		public TItemTypes FilterItemTypes
		{
			get
			{
				TItemTypes result = FFilterItemTypes;
				return result;
			}
			set
			{
				SetFilterItemTypes(value);
			}
		}

		[Browsable(false)]
		public bool AutoInitFields
		{
			get
			{
				bool result = FAutoInitFields;
				return result;
			}
			set
			{
				FAutoInitFields = value;
			}
		}

		[Browsable(false)]
		public bool TrimFixedChar
		{
			get
			{
				bool result = FTrimFixedChar;
				return result;
			}
			set
			{
				FTrimFixedChar = value;
			}
		}

		[Browsable(false)]
		public bool TrimVarChar
		{
			get
			{
				bool result = FTrimVarChar;
				return result;
			}
			set
			{
				FTrimVarChar = value;
			}
		}

		[Browsable(false)]
		public bool EnableEmptyStrings
		{
			get
			{
				bool result = FEnableEmptyStrings;
				return result;
			}
			set
			{
				FEnableEmptyStrings = value;
			}
		}

		[Browsable(false)]
		public bool SparseArrays
		{
			get
			{
				bool result = FSparseArrays;
				return result;
			}
			set
			{
				FSparseArrays = value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TOnModifyRecord get_OnAppend()
		{
			TOnModifyRecord result = FOnAppend;
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnAppend(TOnModifyRecord Value)
		{
			FOnAppend = Value;
		}

		[Browsable(false)]
		public event TOnModifyRecord OnAppend
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnAppend(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnAppend() == value)
				{
					set_OnAppend(null);
				}
			}
		}

		/// <summary>
		/// These callbacks are write-only; the base class reads the fields directly.
		/// </summary>
		[Browsable(false)]
		public TOnModifyRecord OnDelete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				FOnDelete = value;
			}
		}

		[Browsable(false)]
		public TOnModifyRecord OnUpdate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				FOnUpdate = value;
			}
		}

		[Browsable(false)]
		public TOnApplyRecord OnApplyRecord
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				FOnApplyRecord = value;
			}
		}

		[Browsable(false)]
		public TOnGetCachedFields OnGetCachedFields
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				FOnGetCachedFields = value;
			}
		}

		[Browsable(false)]
		public TOnGetCachedBuffer OnGetCachedBuffer
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				FOnGetCachedBuffer = value;
			}
		}

		[Browsable(false)]
		public bool HasComplexFields
		{
			get
			{
				bool result = FHasComplexFields;
				return result;
			}
			set
			{
				FHasComplexFields = value;
			}
		}

		/// <summary>
		/// These members forward to TObjectHelper and add no behaviour of their own.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			__na21253d601aa31a4612b438b result = TObjectHelper.ClassType(this);
			return result;
		}

		[TMethod(4u)]
		public static string ClassName(TData.bk Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(TData.bk Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TData.bk Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static System.Type ClassInfo(TData.bk Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(TData.bk Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static MemberInfo MethodAddress(TData.bk Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(TData.bk Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] string AName)
		{
			object result = TObjectHelper.FieldAddress(this, AName);
			return result;
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Renames top-level fields with a reserved or empty name so that names do not repeat.
		/// Fields are sorted with MemData.CompareAlias, an empty name gets an "_n" suffix, and
		/// later fields with the same new name are renamed by RenameDuplicateNames.
		/// </summary>
		private static void MakeUniqueFieldNames([In] TData Self)
		{
			FieldNamesFrame Frame;
			Frame.AFields = new TDAList();
			try
			{
				Frame.AFields.Capacity = Self.FFields.Capacity;
				for (int i = 0; i < Self.FFields.Count; i++)
				{
					if (Self.FFields[i] != null && Self.FFields[i].ParentField == null)
					{
						Frame.AFields.Add(Self.FFields[i]);
					}
				}
				// Sorting places equal names next to each other, which RenameDuplicateNames relies
				// on to stop at the first greater name.
				Frame.AFields.Sort(new TListSortCompare(MemData.CompareAlias));
				int suffixNo = 0;
				for (int index = 0; index < Frame.AFields.Count; index++)
				{
					TFieldDesc fieldDesc = Frame.AFields[index] as TFieldDesc;
					if (fieldDesc.FReserved || string.IsNullOrEmpty(fieldDesc.Name))
					{
						// The previous field's name minus its "_k" suffix is compared with this
						// one. Previous name "ID_1" with suffix 1 keeps 4 - 2 = 2 characters,
						// "ID"; a different name resets the counter.
						if (suffixNo > 1)
						{
							string prevName = (Frame.AFields[index - 1] as TFieldDesc).Name;
							string suffix = SysUtils.IntToStr(suffixNo - 1);
							int count = (prevName?.Length ?? 0) - (1 + (suffix?.Length ?? 0));
							if (prevName == null)
							{
								prevName = string.Empty;
							}
							if (count > prevName.Length)
							{
								prevName = prevName.PadRight(count);
							}
							else
							{
								prevName = prevName.Substring(0, count);
							}
							if (SysUtils.AnsiCompareText(prevName, fieldDesc.Name) != 0)
							{
								suffixNo = 0;
							}
						}
						// The first of a run keeps its name unless it is empty; later ones in the
						// run get "_" plus the counter.
						if (suffixNo != 0 || string.IsNullOrEmpty(fieldDesc.Name))
						{
							fieldDesc.Name = fieldDesc.Name + "_" + SysUtils.IntToStr(suffixNo);
							RenameDuplicateNames(ref Frame, fieldDesc.Name, index + 1);
						}
						suffixNo++;
					}
					else
					{
						suffixNo = 0;
					}
				}
			}
			finally
			{
				Frame.AFields.Free();
			}
		}

		/// <summary>
		/// Scans forward in the sorted list and renames each later field whose name equals
		/// StartName to name_1, name_2 and so on. Each new name is checked recursively against the
		/// fields that follow.
		/// </summary>
		private static void RenameDuplicateNames([In] ref FieldNamesFrame Frame, string StartName, int StartInd)
		{
			int suffixNo = 1;
			for (int index = StartInd; index < Frame.AFields.Count; index++)
			{
				string name = (Frame.AFields[index] as TFieldDesc).Name;
				int compare = MemUtils.AnsiCompareTextS(StartName, name);
				// A greater name means no equal names remain in the sorted list, so the scan
				// stops.
				if (compare < 0)
				{
					break;
				}
				if (compare == 0)
				{
					(Frame.AFields[index] as TFieldDesc).Name = name + "_" + SysUtils.IntToStr(suffixNo);
					suffixNo++;
					RenameDuplicateNames(ref Frame, (Frame.AFields[index] as TFieldDesc).Name, index + 1);
				}
			}
		}

		/// <summary>
		/// Joins a name with the parts that follow each "." lexeme, so a . b . c gives "a.b.c". On
		/// return, Code and StrLexem hold the first token after the name.
		/// </summary>
		private static string ReadDottedName([In] TData Self, string FirstPart)
		{
			string text = FirstPart;
			Self.Code = Self.Parser.GetNext(out Self.StrLexem);
			if (Self.StrLexem == ".")
			{
				do
				{
					Self.Code = Self.Parser.GetNext(out Self.StrLexem);
					// A dot that is not followed by a name ends the name before that dot, and the
					// lexer stays on the token that followed the dot.
					if (Self.Code != -103)
					{
						break;
					}
					text = text + "." + Self.StrLexem;
					Self.Code = Self.Parser.GetNext(out Self.StrLexem);
				}
				while (Self.StrLexem == ".");
			}
			return text;
		}

		/// <summary>
		/// Only variant type codes 8 and 22 count as strings.
		/// </summary>
		private static bool IsStringVariant([Variant][In] object V)
		{
			int result;
			if (Variants.VarType(V) != 8 && Variants.VarType(V) != 22)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result != 0;
		}

		/// <summary>
		/// Matches St against Mask, where '*' or '%' stands for any run and '_' for one character,
		/// compared case-sensitively. For example, "abc" matches "a%c" but not "a_".
		/// </summary>
		internal static bool MatchesMask(string St, string Mask)
		{
			MaskMatchFrame GStruc;
			GStruc.Mask = Mask;
			GStruc.St = St;
			bool result = MatchMask(ref GStruc, 1, 1) == MaskMatchResult.mrTrue;
			return result;
		}

		private static MaskMatchResult MatchMask([In] ref MaskMatchFrame GStruc, int StIndex, int MaskIndex)
		{
			while (true)
			{
				int maskLength = GStruc.Mask?.Length ?? 0;
				int stLength = GStruc.St?.Length ?? 0;
				// Matching continues while mask characters remain and either string characters
				// remain or the mask character is a wildcard that may match nothing.
				if (MaskIndex <= maskLength && (StIndex <= stLength || GStruc.Mask[MaskIndex - 1] == '*' || GStruc.Mask[MaskIndex - 1] == '%'))
				{
					if (GStruc.Mask[MaskIndex - 1] == '*' || GStruc.Mask[MaskIndex - 1] == '%')
					{
						// A trailing wildcard matches whatever remains of the string.
						if (MaskIndex == maskLength)
						{
							return MaskMatchResult.mrTrue;
						}
						// The wildcard first matches zero characters, then widens by one character
						// on each pass of the loop.
						switch (MatchMask(ref GStruc, StIndex, MaskIndex + 1))
						{
							case MaskMatchResult.mrTrue:
								return MaskMatchResult.mrTrue;
							case MaskMatchResult.mrFalse:
								if (StIndex > stLength)
								{
									// The string is used up and the rest of the mask still fails,
									// so longer skips cannot help either.
									return MaskMatchResult.mrEnd;
								}
								StIndex++;
								break;
							case MaskMatchResult.mrEnd:
								return MaskMatchResult.mrEnd;
						}
					}
					else if (GStruc.St[StIndex - 1] == GStruc.Mask[MaskIndex - 1] || GStruc.Mask[MaskIndex - 1] == '_')
					{
						StIndex++;
						MaskIndex++;
					}
					else
					{
						return MaskMatchResult.mrFalse;
					}
				}
				else if (StIndex > stLength)
				{
					// All of the mask used with the string means a match; mask left over means the
					// string is used up, which is reported as mrEnd.
					return (MaskIndex > maskLength) ? MaskMatchResult.mrTrue : MaskMatchResult.mrEnd;
				}
				else
				{
					return MaskMatchResult.mrFalse;
				}
			}
		}

		/// <summary>
		/// Converts a string variant to a date-time in place; any other variant is left unchanged.
		/// </summary>
		private static void StringVariantToDateTime([Variant][In] ref object V)
		{
			if (IsStringVariant(V))
			{
				V = Variants.VarToDateTime(V);
			}
		}
	}
}
