using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	// The MemData unit's types that the record, blob and string-heap engines use and no file declared:
	// the record-list and piece-header layouts, the filter expression tree, the update enums and the
	// event signatures, plus the class references (metaclasses) the files spell.


	public delegate void StartWaitProc();
	public delegate void StopWaitProc();
	public delegate string ApplicationTitleProc();

	/// <summary>A node of a parsed Filter expression (TData.OrExpr ... Argument build the tree).</summary>
	public class TExpressionNode
	{
		public TExpressionNode NextAlloc;
		public TExpressionNode LeftOperand;
		public TExpressionNode RightOperand;
		public TExpressionNode NextOperand;
		public TExpressionType NodeType;
		public TFieldDesc FieldDesc;
		public object Value;
		public void Free() { }
	}

	/// <summary>Tokenizer of filter expressions: the common parser over the boolean lexem tables of MemData.</summary>
	public class TBoolParser : TParser
	{
		public TBoolParser([In] string Text) : base(Text) { }
		protected internal override void InitParser()
		{
			base.InitParser();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
			FSymbolLexems = MemData.BoolSymbolLexems;
			FKeywordLexems = MemData.BoolKeywordLexems;
			FSymbolCodes = true;
		}
	}

	/// <summary>The list the units keep their objects in (a TList that does not own its items).</summary>
	public partial class TDAList : TList
	{
		public partial class ax : __na21253d601aa31a4612b438b { }
	}

	/// <summary>The field descriptors of a TData, by index and by name.</summary>
	public class TFieldDescs : TDAList
	{
		public new TFieldDesc this[int Index] { get => (TFieldDesc)get_Items(Index); set => set_Items(Index, value); }
		public TFieldDesc FindField(string Name)
		{
			for (int i = 0; i < Count; i++)
				if (this[i] != null && string.Equals(this[i].Name, Name, StringComparison.OrdinalIgnoreCase)) return this[i];
			return null;
		}
		public TFieldDesc FieldByName(string Name) =>
			FindField(Name) ?? throw new Exception(Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SFieldNotFound), new object[] { Name }));
	}

	/// <summary>An attribute of an object type.</summary>
	public class TAttribute : IDisposable
	{
		public string Name;
		public ushort DataType;
		public int Size;
		public int Offset;
		public TObjectType ObjectType;
		public int AttributeNo, Length, Scale, DataSize, IndicatorOffset;
		public bool Fixed;
		public TObjectType Owner;
		public void Free() => Dispose();
		public virtual void Dispose() { }
	}

	public partial class TObjectType
	{
		public TAttribute FindAttribute(string Name)
		{
			for (int i = 0; i < FAttributes.Count; i++)
				if (FAttributes[i] is TAttribute a && string.Equals(a.Name, Name, StringComparison.OrdinalIgnoreCase)) return a;
			return null;
		}
	}

	/// <summary>Header of a blob piece; the piece's data follows it in the same allocation.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct TPieceHeader
	{
		public int Blob;
		public uint Size;
		public uint Used;
		public int Reserved;
		public nint Prev;
		public nint Next;
	}

	/// <summary>Pointer to a TPieceHeader in unmanaged memory.</summary>
	public unsafe struct PPieceHeader
	{
		readonly TPieceHeader* p;
		PPieceHeader(TPieceHeader* p) { this.p = p; }
		public static explicit operator PPieceHeader(IntPtr v) => new PPieceHeader((TPieceHeader*)v);
		public static explicit operator IntPtr(PPieceHeader v) => (IntPtr)v.p;
		public static explicit operator long(PPieceHeader v) => (long)v.p;
		public static explicit operator int(PPieceHeader v) => (int)(long)v.p;
		public static bool op_Equality(PPieceHeader a, PPieceHeader b) => a.p == b.p;
		public override bool Equals(object o) => o is PPieceHeader h && h.p == p;
		public override int GetHashCode() => ((IntPtr)p).GetHashCode();
		public int Blob { get => p->Blob; set => p->Blob = value; }
		public uint Size { get => p->Size; set => p->Size = value; }
		public uint Used { get => p->Used; set => p->Used = value; }
		public PPieceHeader Prev { get => new PPieceHeader((TPieceHeader*)p->Prev); set => p->Prev = (nint)value.p; }
		public PPieceHeader Next { get => new PPieceHeader((TPieceHeader*)p->Next); set => p->Next = (nint)value.p; }
	}

	/// <summary>Pointer to a string-heap block; a block starts with the pointer to the next one.</summary>
	public unsafe struct PBlock
	{
		readonly nint p;
		PBlock(nint p) { this.p = p; }
		public static explicit operator PBlock(IntPtr v) => new PBlock(v);
		public static explicit operator nint(PBlock v) => v.p;
		public PBlock Next { get => new PBlock(Marshal.ReadIntPtr(p)); set => Marshal.WriteIntPtr(p, value.p); }
	}

	/// <summary>A record bookmark: the refresh iteration it was taken in, the item and the record number.</summary>
	public class PRecBookmark
	{
		public int RefreshIteration;
		public nint Item;
		public int Order = -1;
		public static explicit operator nint(PRecBookmark b) => b == null ? IntPtr.Zero : (nint)1;
	}

	/// <summary>A Variant field's value, kept in the record buffer through its GC handle.</summary>
	public class TVariantObject : TSharedObject
	{
		public object Value;
	}

	/// <summary>A blob that may hold its data compressed; kept uncompressed here (no compressor is set).</summary>
	public partial class TCompressedBlob : TBlob
	{
		public TCompressedBlob([DefaultParameterValue(false)] bool IsUnicode) : base(IsUnicode) { }
	}

	/// <summary>An object-type value (a row of an object type) whose attributes child fields read and write.</summary>
	public abstract partial class TDBObject : TSharedObject
	{
		protected internal TObjectType FObjectType;
		public TObjectType ObjectType { get => FObjectType; set => SetObjectType(value); }
		protected internal virtual void SetObjectType(TObjectType Value)
		{
			if (Value == FObjectType) return;
			FObjectType?.Release();
			FObjectType = Value;
			FObjectType?.AddRef();
		}
		public abstract void GetAttributeValue(string Name, nint Dest, ref bool IsBlank);
		public abstract void SetAttributeValue(string Name, nint Source);
	}

	/// <summary>State of a piece-by-piece copy of a blob (used when converting line ends and character sizes).</summary>
	public struct TDuplicatePieceState
	{
		public PPieceHeader FirstPiece, LastPiece, DestPiece;
		public IntPtr Source, SourceStart, Dest, DestEnd;
		public uint Used;
	}
	public struct TDuplicatePieceState1
	{
		public PPieceHeader FirstPiece, LastPiece, DestPiece;
		public IntPtr Source, SourceStart, Dest, DestEnd;
		public uint Used;
	}
	public struct TDuplicatePieceState2
	{
		public PPieceHeader FirstPiece, LastPiece, DestPiece;
		public IntPtr Source, SourceStart, Dest, DestEnd;
		public uint Used;
	}
	public struct TDuplicatePieceState3
	{
		public PPieceHeader FirstPiece, LastPiece, DestPiece;
		public IntPtr Source, SourceStart, Dest, DestEnd;
		public uint Used;
	}

	public partial class TStringHeap
	{
		public class MetaTStringHeap : __na21253d601aa31a4612b438b { public MetaTStringHeap() : base(typeof(TStringHeap)) { } }
	}
	public partial class TSharedObject
	{
		public class MetaTSharedObject : __na21253d601aa31a4612b438b { public MetaTSharedObject() : base(typeof(TSharedObject)) { } }
	}
	public partial class TFieldDesc
	{
		public class MetaTFieldDesc : __na21253d601aa31a4612b438b { public MetaTFieldDesc() : base(typeof(TFieldDesc)) { } }
		/// <summary>Class reference of TFieldDesc that TData creates its field descriptors through.</summary>
		public partial class bb : MetaTFieldDesc
		{
			public static bb jk = new bb();
			public virtual TFieldDesc Create() => new TFieldDesc();
		}
	}
	public partial class TData
	{
		public class bk : __na21253d601aa31a4612b438b { }
		internal struct FieldNamesFrame { public TDAList AFields; }
		internal struct MaskMatchFrame { public string Mask; public string St; }
	}
	public partial class TBlob
	{
		protected internal bool FModified;
		public bool Modified { get => FModified; set => FModified = value; }
		public class BlobMetaclass : TSharedObject.MetaTSharedObject { public static BlobMetaclass Instance = new BlobMetaclass(); }
	}
	public partial class TBlobUtils
	{
		public class MetaClass : __na21253d601aa31a4612b438b { public static MetaClass Instance = new MetaClass(); }
	}
	/// <summary>Class reference of TCRBlobData; its pieces are allocated through it.</summary>
	public class TCRBlobDataClass : TSharedObject.MetaTSharedObject { }
	public partial class TCRBlobData
	{
		/// <summary>Size in characters of the Unicode (two bytes a character) data.</summary>
		public uint GetSizeAnsi() => GetSize() / 2;
		/// <summary>Byte position of a character position in the Unicode data.</summary>
		public uint TranslatePosition(int Position) => (uint)Position * 2;
		public static class AllocMode { public static readonly TCRBlobDataClass Instance = new TCRBlobDataClass(); }
	}
}
