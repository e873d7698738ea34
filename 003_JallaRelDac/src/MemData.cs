/*
 * Provides the in-memory pieces of the data-access layer: a pooled heap for zero-terminated byte
 * and wide strings, field descriptors, and reference-counted shared objects. TStringHeap carves
 * buffers of up to 2000 bytes from chained 16380-byte unmanaged blocks. It keeps released buffers
 * in 250 per-size free lists for reuse and gives larger requests their own allocation. Every
 * buffer carries a 4-byte size and a 2-byte counter just before the returned pointer, which AddRef
 * and DisposeBuf adjust. TFieldDesc holds column metadata and keeps a counted reference to a
 * TObjectType, which is a TSharedObject owning a list of attributes. TSharedObject's Free
 * decrements its count, and passes the object to TObjectHelper.Free only when the count is 1.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Dac {
    //
    // TStringHeap
    //
    public partial class TStringHeap : IDisposable {

		/// <summary>
		/// Starts with no blocks, so the first small request allocates one; no critical section
		/// exists until ThreadSafety is set.
		/// </summary>
		public TStringHeap() {
			FRoot = (PBlock)IntPtr.Zero;
			FEmpty = true;
			FSysGetMem = false;
			FThreadSafety = false;
			FThreadSafetyCS = null;
		}

		/// <summary>
		/// Clear releases all blocks before the lock is freed; Disposed_ makes a second call do
		/// nothing.
		/// </summary>
		public virtual void Dispose() {
			if (!Disposed_) {
				Clear();
				FThreadSafetyCS?.Free();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Returns a pointer to Size usable bytes preceded by the size word and counter, or
		/// IntPtr.Zero when Size is zero or negative. Sizes round up to a multiple of 8: Size 13
		/// gives divSize 2, so a free 16-byte buffer from FSmallTab[1] is reused, or else 16 + 6 =
		/// 22 bytes are carved from the current block.
		/// </summary>
		public unsafe IntPtr NewBuf(int Size) {
			if (Size <= 0) {
				return IntPtr.Zero;
			}

			if (FThreadSafetyCS != null) {
				FThreadSafetyCS.Acquire();
			}
			try {
				FEmpty = false;
				// Number of 8-byte units, rounded up; it selects the free list and the rounded
				// size.
				int divSize = (Size + 8 - 1) / 8;
				IntPtr result;
				if (UseSmallTabs(divSize)) {
					result = FSmallTab[divSize - 1];
					// Reuse pops the list head, whose first pointer-sized bytes hold the next free
					// buffer. DisposeBuf left the counter at 100, so adding one restores 101.
					if (result != IntPtr.Zero) {
						FSmallTab[divSize - 1] = Marshal.ReadIntPtr(result);
						IntPtr temp = (IntPtr)((long)result - 2);
						Marshal.WriteInt16(temp, (short)(Marshal.ReadInt16(temp) + 1));
						return result;
					}
					// The rounded size is recorded so DisposeBuf later files the buffer under the
					// same list.
					Size = divSize << 3;
					// First small request after construction or Clear starts a block: a Next link
					// header followed by 16380 bytes of space.
					if ((nint)FRoot == IntPtr.Zero) {
						FRoot = (PBlock)Marshal.AllocHGlobal(16380 + sizeof(PBlock));
						FRoot.Next = (PBlock)IntPtr.Zero;
						FFree = 16380;
					} else if (FFree < Size + 4 + 2) {
						IntPtr temp = (IntPtr)((long)(nint)FRoot + sizeof(PBlock) + 16380 - FFree);
						divSize = (FFree - 4 - 2) / 8;
						Marshal.WriteInt32(temp, divSize << 3);
						temp = (IntPtr)((long)temp + 4);
						Marshal.WriteInt16(temp, (short)101);
						temp = (IntPtr)((long)temp + 2);
						int zero_based = divSize;
						Marshal.WriteIntPtr(temp, FSmallTab[zero_based - 1]);
						FSmallTab[zero_based - 1] = temp;
						PBlock tempRoot = FRoot;
						FRoot = (PBlock)Marshal.AllocHGlobal(16380 + sizeof(PBlock));
						FRoot.Next = tempRoot;
						FFree = 16380;
					}
					// The next free byte lies 16380 - FFree bytes past the block header.
					result = (IntPtr)((long)(nint)FRoot + sizeof(PBlock) + 16380 - FFree);
					Marshal.WriteInt32(result, Size);
					FFree -= Size + 4 + 2;
					// 14 bytes is the smallest unit a later request can use (8 data plus 6
					// prefix). A smaller tail is therefore folded into this buffer's size, rounded
					// down to 8, and a fresh block is started. With FFree 30 and Size 16, FFree
					// drops to 8 and the recorded size becomes 24.
					if (FFree < 14) {
						Marshal.WriteInt32(result, Marshal.ReadInt32(result) + (FFree & -8));
						PBlock tempRoot = FRoot;
						FRoot = (PBlock)Marshal.AllocHGlobal(16380 + sizeof(PBlock));
						FRoot.Next = tempRoot;
						FFree = 16380;
					}
					// Step past the size word to the counter slot written below.
					result = (IntPtr)((long)result + 4);
				} else {
					// Requests above 2000 bytes get their own unmanaged allocation with the same
					// 6-byte prefix; SysGetMem records that one exists.
					result = Marshal.AllocHGlobal(Size + 2 + 4);
					Marshal.WriteInt32(result, Size);
					result = (IntPtr)((long)result + 4);
					FSysGetMem = true;
				}
				// The counter starts at 101. DisposeBuf asserts on lower values and releases the
				// buffer when it reads exactly 101.
				Marshal.WriteInt16(result, (short)101);
				result = (IntPtr)((long)result + 2);

				return result;
			} finally {
				if (FThreadSafetyCS != null) {
					FThreadSafetyCS.Release();
				}
			}
		}

		/// <summary>
		/// Copies a byte string into a new heap buffer with a trailing zero byte. Len -1 means
		/// measure with StrLen, and Trim drops trailing spaces (byte 32). For "ab  " with Trim, Len
		/// goes from 4 to 2 and NewBuf(3) returns an 8-byte unit. A null Str gives IntPtr.Zero.
		/// </summary>
		public IntPtr AllocStr(IntPtr Str, bool Trim = false, int Len = -1) {
			if (Str == IntPtr.Zero) { 
				return IntPtr.Zero;
			}

			if (Len == -1) {
				Len = (int)MemUtils.StrLen(Str);
			}

			if (Trim) {
				for (IntPtr i = (IntPtr)((long)Str + Len - 1); Len > 0 && Marshal.ReadByte(i) == 32; i = (IntPtr)((long)i - 1), Len--) {}
			}

			// Len 0 still asks for one byte, so a blank string yields a non-null empty buffer.
			IntPtr newStr = NewBuf(Len + 1);
			MemUtils.CopyBuffer(Str, newStr, (uint)Len);
			Marshal.WriteByte(newStr, (int)Len, 0);
			return newStr;
		}

		/// <summary>
		/// Works like AllocStr for 2-byte characters. Len counts characters, so byte counts are Len
		/// shifted left by one and the terminator is a zero 16-bit value.
		/// </summary>
		public IntPtr AllocWideStr(IntPtr Str, bool Trim = false, int Len = -1) {
			if (Str == IntPtr.Zero) { 
				return IntPtr.Zero;
			}

			if (Len == -1) {
				Len = (int)MemUtils.StrLenW(Str);
			}

			if (Trim) {
				for (IntPtr i = (IntPtr)((long)Str + ((Len - 1) << 1)); Len > 0 && Marshal.ReadInt16(i) == 32; i = (IntPtr)((long)i - 2), Len--) {}
			}

			IntPtr newStr = NewBuf((Len + 1) << 1);
			MemUtils.CopyBuffer(Str, newStr, (uint)(Len << 1));
			Marshal.WriteInt16(newStr, Len << 1, 0);
			return newStr;
		}

		/// <summary>
		/// Copies Str into a fresh buffer before releasing the old one. The order matters because
		/// DisposeBuf may write a free-list link over the string's first bytes. Str must come from
		/// this heap, since DisposeBuf reads the prefix before it.
		/// </summary>
		public IntPtr ReAllocStr(IntPtr Str, bool Trim = false) {
			IntPtr result = AllocStr(Str, Trim, -1);
			DisposeBuf(Str);
			return result;
		}

		/// <summary>
		/// Wide-string counterpart of ReAllocStr, with the same copy-then-release order.
		/// </summary>
		public IntPtr ReAllocWideStr(IntPtr Str, bool Trim = false) {
			IntPtr result = AllocWideStr(Str, Trim, -1);
			DisposeBuf(Str);
			return result;
		}

		/// <summary>
		/// Drops one reference to a buffer from NewBuf, and ignores null. Above 101 the counter is
		/// only decremented. At 101 it becomes 100 and the buffer is released: units up to 250 go
		/// onto their free list, with block memory kept until Clear, and larger ones go to
		/// FreeHGlobal from the start of their prefix.
		/// </summary>
		public void DisposeBuf(IntPtr Buf) {
			if (Buf != IntPtr.Zero) {
				if (FThreadSafetyCS != null) {
					FThreadSafetyCS.Acquire();
				}
				try {
					IntPtr info = (IntPtr)((long)Buf - 2);
					var refCount = (ushort)(uint)Marshal.ReadInt16(info);
					if (refCount < 101) {
						DelphiSystem.Assert("DisposeBuf failed", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 7619);
					}
					if (refCount == 101) {
						Marshal.WriteInt16(info, (short)(refCount - 1));
						// The size word sits 4 bytes before the counter. For small units it is
						// already a multiple of 8, so divSize matches the list NewBuf used.
						int blockSize = Marshal.ReadInt32((IntPtr)((long)info - 4));
						int divSize = (blockSize + 8 - 1) / 8;
						if (divSize == 0) {
							DelphiSystem.Assert("SmallTab in DisposeBuf failed", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 7624);
						}
						if (UseSmallTabs(divSize)) {
							int zeroBasedDivSize = divSize;
							// The current list head is stored in the buffer's first bytes, making
							// this buffer the new head.
							Marshal.WriteIntPtr(Buf, FSmallTab[zeroBasedDivSize - 1]);
							FSmallTab[zeroBasedDivSize - 1] = Buf;
						} else {
							Marshal.FreeHGlobal((IntPtr)((long)info - 4));
						}
					} else {
						Marshal.WriteInt16(info, (short)(refCount - 1));
					}
				} finally {
					if (FThreadSafetyCS != null) {
						FThreadSafetyCS.Release();
					}
				}
			}
		}

		/// <summary>
		/// Raises the counter so one more DisposeBuf is needed before release. Two AddRef calls
		/// take it from 101 to 103, and a third DisposeBuf then releases it.
		/// </summary>
		public void AddRef(IntPtr Buf) {
			if (Buf != IntPtr.Zero) {
				IntPtr info = (IntPtr)((long)Buf - 2);
				var refCount = (ushort)(uint)Marshal.ReadInt16(info);
				if (refCount < 101) {
					DelphiSystem.Assert("AddRefStr failed", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 7655);
				}
				Marshal.WriteInt16(info, (short)(refCount + 1));
			}
		}

		/// <summary>
		/// Frees every block in the chain and empties all free lists, so every pointer handed out
		/// from blocks becomes invalid. Separately allocated large buffers are not in the chain and
		/// are not released here. Does nothing if no buffer was made since the last Clear.
		/// </summary>
		public void Clear() {
			if (!Empty) {
				if (FThreadSafetyCS != null) {
					FThreadSafetyCS.Acquire();
				}
				try {
					PBlock block = FRoot;
					while ((nint)block != IntPtr.Zero) {
						PBlock freed = block;
						block = block.Next;
						Marshal.FreeHGlobal((IntPtr)freed);
					}
					FRoot = (PBlock)IntPtr.Zero;
					FFree = 16380;

					// Resets all 250 free lists, whose entries pointed into the blocks just freed.
					int i = 1;
					do {
						FSmallTab[i - 1] = IntPtr.Zero;
						i++;
					} while (i != 251);
					FEmpty = true;
					FSysGetMem = false;
				} finally {
					if (FThreadSafetyCS != null) {
						FThreadSafetyCS.Release();
					}
				}
			}
		}

		/// <summary>
		/// Creates the critical section when turned on and frees it when turned off. NewBuf,
		/// DisposeBuf and Clear lock only while it exists. Setting the current value does nothing.
		/// </summary>
		internal void SetThreadSafety([In] bool Value) {
			if (Value != FThreadSafety) {
				FThreadSafety = Value;
				if (Value) {
					if (FThreadSafetyCS != null) {
						DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 7409);
					}
					FThreadSafetyCS = new TCriticalSection();
				} else {
					FThreadSafetyCS.Free();
					FThreadSafetyCS = null;
				}
			}
		}

		/// <summary>
		/// Units up to 250 (2000 bytes) use blocks and free lists; larger sizes are allocated
		/// separately.
		/// </summary>
		internal bool UseSmallTabs(int divSize) {
			return divSize <= 250;
		}

		/// <summary>
		/// Unused bytes left in the head block FRoot.
		/// </summary>
		internal int FFree;

		/// <summary>
		/// Head of the singly linked chain of blocks; new blocks are pushed in front.
		/// </summary>
		internal PBlock FRoot;

		/// <summary>
		/// Stays true until NewBuf is called with a positive size; Clear resets it.
		/// </summary>
		internal bool FEmpty;

		internal bool FSysGetMem;

		internal bool FThreadSafety;

		internal TCriticalSection FThreadSafetyCS;

		protected internal bool Disposed_;

		/// <summary>
		/// Free-list heads: entry k holds released buffers of (k + 1) * 8 bytes.
		/// </summary>
		internal IntPtr[] FSmallTab = new IntPtr[250];

		//
		// TStringHeap Properties
		//
		[Browsable(false)]
		public bool Empty {
			get {
				return FEmpty;
			}
		}

		[Browsable(false)]
		public bool SysGetMem {
			get {
				return FSysGetMem;
			}
		}

		[Browsable(false)]
		public bool ThreadSafety {
			get {
				return FThreadSafety;
			}
			[param: In]
			set {
				SetThreadSafety(value);
			}
		}

		//
		// TStringHeap Methods
		//
		public void Free() {
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(TClass))]
		public TClass ClassType() {
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These class-level helpers cast the metaclass to TClass and forward to TObjectHelper.
		/// </summary>
		[TMethod(MethodKind.ClassProcedure)]
		public static string ClassName(TStringHeap.MetaTStringHeap Self) {
			return TObjectHelper.ClassName((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool ClassNameIs(TStringHeap.MetaTStringHeap Self, [In] string Name) {
			return TObjectHelper.ClassNameIs((TClass)Self, Name);
		}

		[TMethod(MethodKind.ClassProcedure)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(TStringHeap.MetaTStringHeap Self) {
			return TObjectHelper.ClassParent((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static Type ClassInfo(TStringHeap.MetaTStringHeap Self) {
			return TObjectHelper.ClassInfo((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool InheritsFrom(TStringHeap.MetaTStringHeap Self, TClass AClass) {
			return TObjectHelper.InheritsFrom((TClass)Self, AClass);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static MemberInfo MethodAddress(TStringHeap.MetaTStringHeap Self, [In] string AName) {
			return TObjectHelper.MethodAddress((TClass)Self, AName);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static string MethodName(TStringHeap.MetaTStringHeap Self, MemberInfo ACode) {
			return TObjectHelper.MethodName((TClass)Self, ACode);
		}

		public object FieldAddress([In] string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Runs MemData's static constructor before this type is used, so its static state is set
		/// up first.
		/// </summary>
		static TStringHeap() {
			RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
		}
    }

    //
    // TFieldTypeSet
    //
    [TSetElementType(typeof(byte))]
    public class TFieldTypeSet : TUniqueTypeModifier {

		public TFieldTypeSet() {
		}
    }

    //
    // TFieldDesc
    //
    public partial class TFieldDesc : IDisposable {
		//
		// TFieldDesc Properties
		//
		[Browsable(false)]
		public string Name {
			get {
				return FName;
			}
			set {
				FName = value;
			}
		}

		[Browsable(false)]
		public string ActualName {
			get {
				return FActualName;
			}
			set {
				FActualName = value;
			}
		}

		[Browsable(false)]
		public ushort DataType {
			get {
				return FDataType;
			}
			set {
				FDataType = value;
			}
		}

		[Browsable(false)]
		public ushort SubDataType {
			get {
				return FSubDataType;
			}
			set {
				FSubDataType = value;
			}
		}

		[Browsable(false)]
		public ushort Length {
			get {
				return FLength;
			}
			set {
				FLength = value;
			}
		}

		[Browsable(false)]
		public ushort Scale {
			get {
				return FScale;
			}
			set {
				FScale = value;
			}
		}

		[Browsable(false)]
		public ushort FieldNo {
			get {
				return FFieldNo;
			}
			set {
				FFieldNo = value;
			}
		}

		[Browsable(false)]
		public ushort ActualFieldNo {
			get {
				return FActualFieldNo;
			}
			set {
				FActualFieldNo = value;
			}
		}

		[Browsable(false)]
		public ushort Size {
			get {
				return FSize;
			}
			set {
				FSize = value;
			}
		}

		[Browsable(false)]
		public int Offset {
			get {
				return FOffset;
			}
			set {
				FOffset = value;
			}
		}

		[Browsable(false)]
		public int DataOffset {
			get {
				return FDataOffset;
			}
			set {
				FDataOffset = value;
			}
		}

		[Browsable(false)]
		public bool Required {
			get {
				return FRequired;
			}
			set {
				FRequired = value;
			}
		}

		[Browsable(false)]
		public bool ReadOnly {
			get {
				return FReadOnly;
			}
			set {
				FReadOnly = value;
			}
		}

		[Browsable(false)]
		public bool IsKey {
			get {
				return FIsKey;
			}
			set {
				FIsKey = value;
			}
		}

		[Browsable(false)]
		public bool Fixed {
			get {
				return FFixed;
			}
			set {
				FFixed = value;
			}
		}

		[Browsable(false)]
		public bool Hidden {
			get {
				return FHidden;
			}
			set {
				FHidden = value;
			}
		}

		/// <summary>
		/// Setting goes through SetObjectType, which keeps the reference counts of the old and new
		/// type balanced.
		/// </summary>
		[Browsable(false)]
		public TObjectType ObjectType {
			get {
				return FObjectType;
			}
			set {
				SetObjectType(value);
			}
		}

		/// <summary>
		/// A plain reference that is not counted; HasParent tests it.
		/// </summary>
		[Browsable(false)]
		public TFieldDesc ParentField {
			get {
				return FParentField;
			}
			set {
				FParentField = value;
			}
		}

		[Browsable(false)]
		public bool HiddenObject {
			get {
				return FHiddenObject;
			}
			set {
				FHiddenObject = value;
			}
		}

		[Browsable(false)]
		public IntPtr Handle {
			get {
				return FHandle;
			}
			set {
				FHandle = value;
			}
		}

		[Browsable(false)]
		public TFieldDescKind FieldDescKind {
			get {
				return FFieldDescKind;
			}
			set {
				FFieldDescKind = value;
			}
		}

		public TFieldDesc() {
		}

		/// <summary>
		/// Releases the counted reference to ObjectType taken by SetObjectType.
		/// </summary>
		public virtual void Dispose() {
			if (!Disposed_) {
				if (FObjectType != null) {
					FObjectType.Release();
				}
				Disposed_ = true;
			}
		}

		public bool HasParent() {
			return FParentField != null;
		}

		/// <summary>
		/// Copies name, actual name, data type, length, scale, size, offset, required and field
		/// number. Other fields, including ObjectType and ParentField, keep their current values.
		/// </summary>
		public void Assign(TFieldDesc FieldDesc) {
			Name = FieldDesc.Name;
			ActualName = FieldDesc.ActualName;
			DataType = FieldDesc.DataType;
			Length = FieldDesc.Length;
			Scale = FieldDesc.Scale;
			Size = FieldDesc.Size;
			Offset = FieldDesc.Offset;
			Required = FieldDesc.Required;
			FieldNo = FieldDesc.FieldNo;
		}

		/// <summary>
		/// Releases the old type before storing the new one, then adds a reference to the new one.
		/// The equality check matters: re-assigning the same type would release it first, and at a
		/// count of 1 that would pass it to TObjectHelper.Free.
		/// </summary>
		protected internal void SetObjectType(TObjectType Value) {
			if (!Equals(Value, FObjectType)) {
				if (FObjectType != null) {
					FObjectType.Release();
				}
				FObjectType = Value;
				if (FObjectType != null) {
					FObjectType.AddRef();
				}
			}
		}

		protected internal string FName;

		protected internal string FActualName;

		protected internal ushort FDataType;

		protected internal ushort FSubDataType;

		protected internal ushort FLength;

		protected internal ushort FScale;

		protected internal ushort FFieldNo;

		protected internal ushort FActualFieldNo;

		protected internal ushort FSize;

		protected internal int FOffset;

		protected internal int FDataOffset;

		protected internal bool FRequired;

		protected internal bool FReadOnly;

		protected internal bool FIsKey;

		protected internal bool FFixed;

		protected internal bool FHidden;

		protected internal TObjectType FObjectType;

		protected internal TFieldDesc FParentField;

		protected internal bool FHiddenObject;

		protected internal IntPtr FHandle;

		protected internal bool FReserved;

		protected internal TFieldDescKind FFieldDescKind;

		protected internal bool Disposed_;

		//
		// TFieldDesc Methods
		//
		public void Free() {
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(TClass))]
		public TClass ClassType() {
			return TObjectHelper.ClassType(this);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static string ClassName(TFieldDesc.MetaTFieldDesc Self) {
			return TObjectHelper.ClassName((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool ClassNameIs(TFieldDesc.MetaTFieldDesc Self, [In] string Name) {
			return TObjectHelper.ClassNameIs((TClass)Self, Name);
		}

		[TMethod(MethodKind.ClassProcedure)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(TFieldDesc.MetaTFieldDesc Self) {
			return TObjectHelper.ClassParent((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static Type ClassInfo(TFieldDesc.MetaTFieldDesc Self) {
			return TObjectHelper.ClassInfo((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool InheritsFrom(TFieldDesc.MetaTFieldDesc Self, TClass AClass) {
			return TObjectHelper.InheritsFrom((TClass)Self, AClass);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static MemberInfo MethodAddress(TFieldDesc.MetaTFieldDesc Self, [In] string AName) {
			return TObjectHelper.MethodAddress((TClass)Self, AName);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static string MethodName(TFieldDesc.MetaTFieldDesc Self, MemberInfo ACode) {
			return TObjectHelper.MethodName((TClass)Self, ACode);
		}

		public object FieldAddress([In] string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Same MemData static initialisation as the other types here.
		/// </summary>
		static TFieldDesc() {
			RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
		}
    }

    //
    // TObjectType
    //
    public partial class TObjectType : TSharedObject {
		//
		// TObjectType Properties
		//
		[Browsable(false)]
		public string Name {
			get {
				return FName;
			}
		}

		[Browsable(false)]
		public ushort DataType {
			get {
				return FDataType;
			}
		}

		[Browsable(false)]
		public int Size {
			get {
				return FSize;
			}
		}

		[Browsable(false)]
		public int AttributeCount {
			get {
				return GetAttributeCount();
			}
		}

		/// <summary>
		/// Index goes straight to the list; an item that is not a TAttribute reads as null.
		/// </summary>
		[IndexerName("Attributes")]
		[Browsable(false)]
		public TAttribute this [int Index] {
			get {
				return GetAttributes(Index);
			}
		}

		/// <summary>
		/// The base constructor has already set the count to 1. The attribute list belongs to this
		/// object.
		/// </summary>
		public TObjectType() {
			FAttributes = new TDAList();
		}

		/// <summary>
		/// Frees each attribute and then the list before the base Dispose; Disposed_ stops a
		/// repeat.
		/// </summary>
		public override void Dispose() {
			if (!Disposed_) {
				ClearAttributes();
				FAttributes.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// When FindAttribute finds no match, throws an Exception with a formatted resource message
		/// instead of returning null.
		/// </summary>
		public TAttribute AttributeByName(string Name) {
			TAttribute attribute = FindAttribute(Name);
			if (attribute == null) {
				string msg = SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SAttributeNotFount), new object[] { Name });
				throw new Exception(msg);
			}
			return attribute;
		}

		internal TAttribute GetAttributes(int Index) {
			return FAttributes[Index] as TAttribute;
		}

		internal int GetAttributeCount() {
			return FAttributes.Count;
		}

		/// <summary>
		/// Frees each attribute in index order, then empties the list. An empty list skips the
		/// loop.
		/// </summary>
		protected internal void ClearAttributes() {
			int i = 0;
			int upperBound = FAttributes.Count - 1;
			if (upperBound >= i) {
				// Turns the last index into an exclusive bound for the do-while test.
				upperBound++;
				do {
					(FAttributes[i] as TAttribute).Free();
					i++;
				} while (i != upperBound);
			}
			FAttributes.Clear();
		}

		protected internal string FName;

		protected internal ushort FDataType;

		protected internal int FSize;

		protected internal TDAList FAttributes;

		static TObjectType() {
			RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
		}
    }

    //
    // TSharedObject
    //
    public partial class TSharedObject : IDisposable {
		//
		// TSharedObject Properties
		//
		[Browsable(false)]
		public int RefCount {
			get {
				return FRefCount;
			}
		}

		[Browsable(false)]
		public IntPtr GCHandle {
			get {
				return GetGCHandle();
			}
		}

		/// <summary>
		/// Every new object starts with a count of 1, held by its creator.
		/// </summary>
		public TSharedObject() {
			AddRef();
		}

		/// <summary>
		/// Sets the count to 0 after Destroy, so CheckValid throws afterwards.
		/// </summary>
		public virtual void Dispose() {
			if (!Disposed_) {
				Destroy();
				FRefCount = 0;
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Drops one reference. At a count of 1 it frees the cached GC handle and passes the object
		/// to TObjectHelper.Free without decrementing; above 1 it only decrements. A count of 0 or
		/// less asserts. After one AddRef the count is 2: the first Free leaves 1, and the second
		/// hands the object to TObjectHelper.Free.
		/// </summary>
		public void Free() {
			if (this != null) {
				if (FRefCount <= 0) {
					DelphiSystem.Assert(string.Concat(ClassName(DelphiSystem.GetMetaFromObject(this) as MetaTSharedObject), ".Free RefCount = ", SysUtils.IntToStr(FRefCount)), "D:\\Projects\\Delphi\\Dac\\Source\\MemData.pas", 7688);
				}
				if (FRefCount == 1) {
					if (FGCHandle != IntPtr.Zero) {
						MemUtils.FreeGCHandle(FGCHandle);
					}
					TObjectHelper.Free(this);
				} else {
					FRefCount--;
				}
			}
		}

		/// <summary>
		/// Rejects only a count of 0, the state that Dispose leaves.
		/// </summary>
		public void CheckValid() {
			if (FRefCount == 0) {
				throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SInvalidSharedObject));
			}
		}

		public void AddRef() {
			FRefCount++;
		}

		/// <summary>
		/// Same as Free, paired with AddRef.
		/// </summary>
		public void Release() {
			Free();
		}

		public virtual void Disconnect() {
		}

		/// <summary>
		/// Allocates the handle on first request and returns the cached one afterwards. Free
		/// releases it with the last reference.
		/// </summary>
		protected internal IntPtr GetGCHandle() {
			if (FGCHandle == IntPtr.Zero) {
				FGCHandle = MemUtils.AllocGCHandle(this, false);
			}
			IntPtr result = FGCHandle;
			return result;
		}

		protected internal int FRefCount;

		protected internal IntPtr FGCHandle;

		protected internal bool Disposed_;

		//
		// TSharedObject Methods
		[return: TAliasType(typeof(TClass))]
		public TClass ClassType() {
			return TObjectHelper.ClassType(this);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static string ClassName(TSharedObject.MetaTSharedObject Self) {
			return TObjectHelper.ClassName((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool ClassNameIs(TSharedObject.MetaTSharedObject Self, [In] string Name) {
			return TObjectHelper.ClassNameIs((TClass)Self, Name);
		}

		[TMethod(MethodKind.ClassProcedure)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(TSharedObject.MetaTSharedObject Self) {
			return TObjectHelper.ClassParent((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static Type ClassInfo(TSharedObject.MetaTSharedObject Self) {
			return TObjectHelper.ClassInfo((TClass)Self);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static bool InheritsFrom(TSharedObject.MetaTSharedObject Self, TClass AClass) {
			return TObjectHelper.InheritsFrom((TClass)Self, AClass);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static MemberInfo MethodAddress(TSharedObject.MetaTSharedObject Self, [In] string AName) {
			return TObjectHelper.MethodAddress((TClass)Self, AName);
		}

		[TMethod(MethodKind.ClassProcedure)]
		public static string MethodName(TSharedObject.MetaTSharedObject Self, MemberInfo ACode) {
			return TObjectHelper.MethodName((TClass)Self, ACode);
		}

		public object FieldAddress([In] string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}

		static TSharedObject() {
			RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
		}
    }
}
