/*
 * Exposes the elements of an OCI collection as typed, indexed get and set methods. Each item
 * getter calls CheckAlloc(true) and fetches the element with OCICollGetElem. It reads the
 * existence flag and the 16-bit null indicator before converting the element memory, and the value
 * getters return 0, an empty string or IntPtr.Zero for a missing or null element. Each item setter
 * calls CheckIndex, which grows the collection through Size, SetSize, InsertItem and AppendItem
 * until the index exists, then copies a converted buffer in with OCICollAssignElem. Object and
 * reference elements get child wrappers cached by index in FObjects, and ChildAlloc rebinds such a
 * child to its element memory.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Odac
{
	public partial class TOraArray : TOraObject
	{
		/// <summary>
		/// Exposed as an indexer named ItemExists, so reading this[i] only reports whether element
		/// i exists and never returns the element itself.
		/// </summary>
		[IndexerName("ItemExists")]
		[Browsable(false)]
		public bool this[int Index] => GetItemExists(Index);
		/// <summary>
		/// Accessor-style get_/set_ pairs, each forwarding unchanged to the internal method of the
		/// same item kind below.
		/// </summary>
		[SpecialName] public bool get_ItemIsNull(int Index) => GetItemIsNull(Index);
		[SpecialName] public void set_ItemIsNull(int Index, bool Value) => SetItemIsNull(Index, Value);
		[SpecialName] public IntPtr get_ItemAsOCIString(int Index) => GetItemAsOCIString(Index);
		[SpecialName] public void set_ItemAsOCIString(int Index, IntPtr Value) => SetItemAsOCIString(Index, Value);
		[SpecialName] public TDateTime get_ItemAsDateTime(int Index) => GetItemAsDateTime(Index);
		[SpecialName] public void set_ItemAsDateTime(int Index, TDateTime Value) => SetItemAsDateTime(Index, Value);
		[SpecialName] public double get_ItemAsFloat(int Index) => GetItemAsFloat(Index);
		[SpecialName] public void set_ItemAsFloat(int Index, double Value) => SetItemAsFloat(Index, Value);
		[SpecialName] public int get_ItemAsInteger(int Index) => GetItemAsInteger(Index);
		[SpecialName] public void set_ItemAsInteger(int Index, int Value) => SetItemAsInteger(Index, Value);
		[SpecialName] public long get_ItemAsLargeInt(int Index) => GetItemAsLargeInt(Index);
		[SpecialName] public void set_ItemAsLargeInt(int Index, long Value) => SetItemAsLargeInt(Index, Value);
		[SpecialName] public String get_ItemAsString(int Index) => GetItemAsString(Index);
		[SpecialName] public void set_ItemAsString(int Index, string Value) => SetItemAsString(Index, Value);
		[SpecialName] public TOraObject get_ItemAsObject(int Index) => GetItemAsObject(Index);
		[SpecialName] public void set_ItemAsObject(int Index, TOraObject Value) => SetItemAsObject(Index, Value);
		[SpecialName] public TOraRef get_ItemAsRef(int Index) => GetItemAsRef(Index);
		[SpecialName] public void set_ItemAsRef(int Index, TOraRef Value) => SetItemAsRef(Index, Value);

		/// <summary>
		/// Writing Size grows the collection with null elements or trims it from the end; see
		/// SetSize.
		/// </summary>
		[Browsable(false)]
		public int Size
		{
			get => GetSize();
			set => SetSize(value);
		}

		[Browsable(false)]
		public int MaxSize => GetMaxSize();

		[Browsable(false)]
		public ushort ItemType => GetItemType();

		/// <summary>
		/// Growing appends null items up to index Value - 1, and shrinking trims the difference
		/// from the tail. For example, size 3 set to 5 appends indices 3 and 4, while size 5 set to
		/// 2 trims 3 elements.
		/// </summary>
		internal void SetSize(int Value)
		{
			CheckAlloc(true);
			int curSize = Size;
			if (Value > curSize)
				InsertItem(Value - 1);
			else
				OraCall.Check(OraCall.OCICollTrim(FOCIEnv, FOCIError, curSize - Value, Instance), IntPtr.Zero);
		}

		/// <summary>
		/// The OCICollMax result is returned directly, with no error handle and no Check wrapper.
		/// </summary>
		internal int GetMaxSize()
		{
			CheckAlloc(true);
			int Result = OraCall.OCICollMax(FOCIEnv, Instance);
			return Result;
		}

		/// <summary>
		/// CheckType runs first so that only collection types get here; the element type is then
		/// the data type of the type's first attribute.
		/// </summary>
		internal UInt16 GetItemType()
		{
			CheckType();
			UInt16 Result = ObjectType[0].DataType;
			return Result;
		}

		/// <summary>
		/// Uses only the Exists flag from OCICollGetElem, so an element that is present but null
		/// still counts as existing.
		/// </summary>
		internal bool GetItemExists(int Index)
		{
			CheckAlloc(true);
			bool Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index, ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			Result = Exists == 1;
			return Result;
		}

		/// <summary>
		/// A missing element reports false rather than null; otherwise any nonzero value in the
		/// element's indicator means null.
		/// </summary>
		internal bool GetItemIsNull(int Index)
		{
			CheckAlloc(true);
			bool Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index, ref Exists,
			  ref Elem, ref ElemInd), IntPtr.Zero);
			if (Exists == 1)
				Result = Marshal.ReadInt16(ElemInd) != 0;
			else
				Result = false;
			return Result;
		}

		/// <summary>
		/// CheckIndex grows the collection first so OCICollGetElem is sure to find the element. The
		/// indicator is then set in place to -1 or 0, and the element is reassigned with it so the
		/// collection records the change.
		/// </summary>
		internal void SetItemIsNull(int Index, bool Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			if (Value)
				Marshal.WriteInt16(ElemInd, -1);
			else
				Marshal.WriteInt16(ElemInd, 0);
			OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index,
			  Elem, ElemInd, Instance), IntPtr.Zero);
		}

		/// <summary>
		/// Elem points at the slot holding the OCIString pointer, so the pointer is read from
		/// there; a null or missing element yields IntPtr.Zero.
		/// </summary>
		internal IntPtr GetItemAsOCIString(int Index)
		{
			CheckAlloc(true);
			IntPtr Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
				Result = Marshal.ReadIntPtr(Elem);
			else
				Result = IntPtr.Zero;
			return Result;
		}

		/// <summary>
		/// Value is passed straight to OCICollAssignElem as the element, with the not-null
		/// indicator, and this object's own indicator is then cleared to 0.
		/// </summary>
		internal void SetItemAsOCIString(int Index, IntPtr Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index,
			  Value, OraObjects.NotNullInd, Instance), IntPtr.Zero);
			Marshal.WriteInt16(Indicator, 0);
		}


		/// <summary>
		/// Only type code 8 converts. Its element layout is a 16-bit year at offset 0, then month,
		/// day, hour, minute and second as single bytes at offsets 2 to 6.
		/// </summary>
		internal TDateTime GetItemAsDateTime(int Index)
		{
			CheckAlloc(true);
			TDateTime Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
			{
				TDateTime time;
				switch (ItemType)
				{
					case 8:
						Result = SysUtils.EncodeDate((ushort)Marshal.ReadInt16(Elem),
						  (ushort)Marshal.ReadByte(Elem, 2),
						  (ushort)Marshal.ReadByte(Elem, 3));
						time = SysUtils.EncodeTime((ushort)Marshal.ReadByte(Elem, 4),
						  (ushort)Marshal.ReadByte(Elem, 5),
						  (ushort)Marshal.ReadByte(Elem, 6), 0);
						// The time part has to follow the sign of the date part. A date of -1.0
						// with a time of 0.5 gives -1.5, not -0.5.
						if (Result < 0)
							Result -= time;
						else
							Result += time;
						break;
					default:
						throw new EConvertError("Cannot convert type to Date");
				}
			}
			else
				Result = 0;
			return Result;
		}

		/// <summary>
		/// Value is split into parts and written into an unmanaged buffer of sizeof(OCIDate).
		/// OCICollAssignElem copies that buffer into the collection, so the finally block can free
		/// it.
		/// </summary>
		internal unsafe void SetItemAsDateTime(int Index, TDateTime Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			IntPtr Elem = Marshal.AllocHGlobal(sizeof(OCIDate));
			try
			{
				UInt16 Year = 0, Month = 0, Day = 0, Hour = 0, Min = 0, Sec = 0, MSec = 0;
				switch (ItemType)
				{
					case 8:
						SysUtils.DecodeDate(Value, out Year, out Month, out Day);
						SysUtils.DecodeTime(Value, out Hour, out Min, out Sec, out MSec);
						Marshal.WriteInt16(Elem, (short)Year);
						Marshal.WriteInt16(Elem, 2, (short)Month);
						Marshal.WriteInt16(Elem, 3, (short)Day);
						Marshal.WriteInt16(Elem, 4, (short)Hour);
						Marshal.WriteInt16(Elem, 5, (short)Min);
						Marshal.WriteInt16(Elem, 6, (short)Sec);
						break;
					default:
						throw new EConvertError("Cannot convert type to Float");
				}
				OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index,
				  Elem, OraObjects.NotNullInd, Instance), IntPtr.Zero);
			}
			finally
			{
				Marshal.FreeHGlobal(Elem);
			}
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// Type codes 4, 5 and 11 convert through OCINumberToReal into an 8-byte double; any other
		/// type code throws EConvertError.
		/// </summary>
		internal double GetItemAsFloat(int Index)
		{
			CheckAlloc(true);
			double Result = 0;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						OraCall.Check(OraCall.OCINumberToReal(FOCIError, Elem, sizeof(double), ref Result), IntPtr.Zero);
						break;
					default: throw new EConvertError("Cannot convert type to Float");
				}
			else
				Result = 0;
			return Result;
		}

		internal void SetItemAsFloat(int Index, double Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			// A 22-byte scratch buffer receives the converted number. The buffer is copied into
			// the collection by OCICollAssignElem and then freed in finally.
			IntPtr Elem = Marshal.AllocHGlobal(22);
			try
			{
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						OraCall.Check(OraCall.OCINumberFromReal(FOCIError, ref Value, sizeof(double), Elem), IntPtr.Zero);
						break;
					default: throw new EConvertError("Cannot convert type to Float");
				}
				OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index,
				  Elem, OraObjects.NotNullInd, Instance), IntPtr.Zero);
				Marshal.WriteInt16(Indicator, 0);
			}
			finally
			{
				Marshal.FreeHGlobal(Elem);
			}
		}

		/// <summary>
		/// Value starts at 0 and the conversion asks for four signed bytes, so the cast to int
		/// keeps exactly what OCINumberToInt wrote.
		/// </summary>
		internal Int32 GetItemAsInteger(int Index)
		{
			CheckAlloc(true);
			int Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			long Value = 0;
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						OraCall.Check(OraCall.OCINumberToInt(FOCIError, Elem, sizeof(int), 2 /*OCI_NUMBER_SIGNED*/, ref Value), IntPtr.Zero);
						Result = (int)Value;
						break;
					default: throw new EConvertError("Cannot convert type to Integer");
				}
			else
				Result = 0;
			return Result;
		}

		/// <summary>
		/// The int is widened into a long only because OCINumberFromInt takes the value by
		/// reference; only sizeof(int) bytes are read from it.
		/// </summary>
		internal void SetItemAsInteger(int Index, int Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			IntPtr Elem = Marshal.AllocHGlobal(22);
			try
			{
				long Val;
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						Val = Value;
						OraCall.Check(OraCall.OCINumberFromInt(FOCIError, ref Val, sizeof(int), 2 /*OCI_NUMBER_SIGNED*/, Elem), IntPtr.Zero);
						break;
					default: throw new EConvertError("Cannot convert type to Integer");
				}
				OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index,
				  Elem, OraObjects.NotNullInd, Instance), IntPtr.Zero);
			}
			finally
			{
				Marshal.FreeHGlobal(Elem);
			}
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// Same path as GetItemAsInteger, but an 8-byte signed conversion fills the whole long.
		/// </summary>
		internal long GetItemAsLargeInt(int Index)
		{
			CheckAlloc(true);
			long Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			long Value = 0;
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						OraCall.Check(OraCall.OCINumberToInt(FOCIError, Elem, sizeof(long), 2 /*OCI_NUMBER_SIGNED*/, ref Value), IntPtr.Zero);
						Result = Value;
						break;
					default: throw new EConvertError("Cannot convert type to Integer");
				}
			else
				Result = 0;
			return Result;
		}

		internal void SetItemAsLargeInt(int Index, long Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			IntPtr Elem = Marshal.AllocHGlobal(22);
			try
			{
				switch (ItemType)
				{
					case 4:
					case 5:
					case 11:
						OraCall.Check(OraCall.OCINumberFromInt(FOCIError, ref Value, sizeof(long), 2 /*OCI_NUMBER_SIGNED*/, Elem), IntPtr.Zero);
						break;
					default: throw new EConvertError("Cannot convert type to Integer");
				}
				OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Elem, OraObjects.NotNullInd, Instance), IntPtr.Zero);
			}
			finally
			{
				Marshal.FreeHGlobal(Elem);
			}
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// Only type code 1 converts. The slot holds an OCIString pointer, OCIStringPtr yields its
		/// character buffer, and that buffer is read as an ANSI string.
		/// </summary>
		internal String GetItemAsString(int Index)
		{
			CheckAlloc(true);
			String Result;
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
			if (Exists == 1 && Marshal.ReadInt16(ElemInd) == 0)
				switch (ItemType)
				{
					case 1:
						Result = Marshal.PtrToStringAnsi(OraCall.OCIStringPtr(FOCIEnv, Marshal.ReadIntPtr(Elem)));
						break;
					default: throw new EConvertError("Cannot convert type to String");
				}
			else
				Result = "";
			return Result;
		}

		/// <summary>
		/// The existing element's OCIString is edited in place, then assigned back by reading the
		/// string pointer stored in Elem.
		/// </summary>
		internal void SetItemAsString(int Index, string Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			IntPtr Elem = IntPtr.Zero, ElemInd = IntPtr.Zero;
			switch (ItemType)
			{
				case 1:
					int Exists = 0;
					OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index, ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
					if (Exists != 1)
						DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 3716);
					// A null Value is treated as empty: the string is resized to 1 and 0
					// characters are assigned.
					OraCall.Check(OraCall.OCIStringResize(FOCIEnv, FOCIError, Value == null ? 1u : (uint)Value.Length + 1u, Elem), IntPtr.Zero);
					OraCall.Check(OraCall.OCIStringAssignText(FOCIEnv, FOCIError, Value, Value == null ? 0u : (uint)Value.Length, Elem), IntPtr.Zero);
					break;
				default: throw new EConvertError("Cannot convert type to String");
			}
			OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Marshal.ReadIntPtr(Elem), OraObjects.NotNullInd, Instance), IntPtr.Zero);
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// Any missing elements up to Index are appended first, each one null. A wrapper is then
		/// returned from the FObjects cache, or created there and bound to the element's memory.
		/// </summary>
		internal TOraObject GetItemAsObject(int Index)
		{
			CheckAlloc(true);
			TOraObject Result;
			if (ItemType != 15)
				throw new EConvertError("Cannot convert type to Object");
			int Count = 0;
			OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Instance, ref Count), IntPtr.Zero);
			TAttribute Attr = ObjectType[0];
			if (Attr == null)
				OraError.RaiseError("Invalid attribute name");
			// Count 2 with Index 4 appends elements 2, 3 and 4. Each temporary buffer is freed
			// right after OCICollAppend, which copies it.
			if (Index >= Count)
			{
				for (int i = Count; i <= Index; i++)
				{
					IntPtr Elem;
					switch (Attr.DataType)
					{
						case 15:
							Elem = Marshal.AllocHGlobal((int)((TOraType)Attr.ObjectType).DataSize);
							break;
						default: throw new EConvertError("Cannot convert type to Object");
					}
					OraCall.Check(OraCall.OCICollAppend(FOCIEnv, FOCIError, Elem, OraObjects.NullIndStruct, Instance), IntPtr.Zero);
					if (Attr.DataType == 15)
						Marshal.FreeHGlobal(Elem);
				}
			}
			Marshal.WriteInt16(Indicator, 0);
			IntPtr NTElem = IntPtr.Zero, NTElemInd = IntPtr.Zero;
			int Exists2 = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists2, ref NTElem, ref NTElemInd), IntPtr.Zero);
			// The "as" cast yields null when the cached entry is absent or of another kind, and in
			// that case a new wrapper replaces it.
			if (FObjects != null && Index < FObjects.Count)
				Result = FObjects.get_Items(Index) as TOraObject;
			else
				Result = null;
			if (Result == null)
			{
				if (FObjects == null)
					FObjects = new TList();
				switch (ItemType)
				{
					case 15:
						Result = new TOraObject(null);
						break;
					default: throw new EConvertError("Cannot convert type to Object");
				}
				Result.FOwner = this;
				Result.ObjectType = ObjectType[0].ObjectType as TOraType;
				Result.OCISvcCtx = FSvcCtx;
				// FObjects is padded with nulls so that set_Items(Index) has a slot to write.
				while (Index >= FObjects.Count)
					FObjects.Add(null);
				FObjects.set_Items(Index, Result);
			}
			// The wrapper points directly at the collection's element and indicator memory rather
			// than holding a copy.
			if (Exists2 == 1)
			{
				Result.Instance = NTElem;
				Result.Indicator = NTElemInd;
			}
			return Result;
		}

		internal void SetItemAsObject(int Index, TOraObject Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			switch (ItemType)
			{
				case 15:
					OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Value.Instance, Value.Indicator, Instance), IntPtr.Zero);
					break;
				default: throw new EConvertError("Cannot convert type to Integer");
			}
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// Mirrors GetItemAsObject for type code 16. The cached wrapper's OCIRef is refreshed from
		/// the pointer stored in the element slot.
		/// </summary>
		internal TOraRef GetItemAsRef(int Index)
		{
			CheckAlloc(true);
			TOraRef Result;
			if (ItemType != 16)
				throw new EConvertError("Cannot convert type to Reference");
			int Count = 0;
			OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Instance, ref Count), IntPtr.Zero);
			TAttribute Attr = ObjectType[0];
			if (Attr == null)
				OraError.RaiseError("Invalid attribute name");
			if (Index >= Count)
			{
				for (int i = Count; i <= Index; i++)
				{
					IntPtr Elem;
					switch (Attr.DataType)
					{
						case 16:
							Elem = Marshal.AllocHGlobal((int)((TOraType)Attr.ObjectType).DataSize);
							break;
						default: throw new EConvertError("Cannot convert type to Reference");
					}
					OraCall.Check(OraCall.OCICollAppend(FOCIEnv, FOCIError, Elem, OraObjects.NullIndStruct, Instance), IntPtr.Zero);
					if (Attr.DataType == 16)
						Marshal.FreeHGlobal(Elem);
				}
			}
			Marshal.WriteInt16(Indicator, 0);
			IntPtr Elem2 = IntPtr.Zero, ElemInd = IntPtr.Zero;
			int Exists = 0;
			OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, Index,
			  ref Exists, ref Elem2, ref ElemInd), IntPtr.Zero);
			if (FObjects != null && Index < FObjects.Count)
				Result = FObjects.get_Items(Index) as TOraRef;
			else
				Result = null;
			if (Result == null)
			{
				if (FObjects == null)
					FObjects = new TList();
				switch (ItemType)
				{
					case 16:
						Result = new TOraRef(null);
						break;
					default: throw new EConvertError("Cannot convert type to Reference");
				}
				Result.FOwner = this;
				Result.ObjectType = ObjectType[0].ObjectType as TOraType;
				Result.OCISvcCtx = FSvcCtx;
				while (Index >= FObjects.Count)
					FObjects.Add(null);
				FObjects.set_Items(Index, Result);
			}
			if (Exists == 1)
				Result.OCIRef = Marshal.ReadIntPtr(Elem2);
			return Result;
		}

		/// <summary>
		/// Value is dereferenced, so a null reference throws before any OCI call; only Value.OCIRef
		/// is copied, with the not-null indicator.
		/// </summary>
		internal void SetItemAsRef(int Index, TOraRef Value)
		{
			CheckAlloc(true);
			CheckIndex(Index);
			switch (ItemType)
			{
				case 16:
					OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Value.OCIRef,
					  OraObjects.NotNullInd, Instance), IntPtr.Zero);
					break;
				default: throw new EConvertError("Cannot convert type to Reference");
			}
			Marshal.WriteInt16(Indicator, 0);
		}

		/// <summary>
		/// After the base checks, only data types 17 and 18 are accepted; any other type raises an
		/// error.
		/// </summary>
		protected internal override void CheckType()
		{
			base.CheckType();
			switch (FObjectType.DataType)
			{
				case 17:
				case 18:
					break;
				default:
					OraError.RaiseError("Type of object must be Array");
					break;
			}
		}

		/// <summary>
		/// Only a too-large index grows the collection, to Index + 1 elements; index 5 on size 3
		/// appends indices 3, 4 and 5. Negative indexes are not checked here.
		/// </summary>
		protected internal void CheckIndex(int Index)
		{
			if (Index >= Size)
				Size = Index + 1;
		}

		/// <summary>
		/// Finds every cached position holding Child, makes sure the collection has an element
		/// there, and rebinds Child's Instance and Indicator to that element's memory.
		/// </summary>
		protected internal override void ChildAlloc(TOraObject Child)
		{
			int Count = FObjects.Count;
			for (int i = 0; i < Count; i++)
			{
				if (object.Equals(Child, FObjects.get_Items(i)))
				{
					InsertItem(i);
					int Exists = 0;
					IntPtr Number = IntPtr.Zero, NumberInd = IntPtr.Zero;
					OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Instance, i,
					  ref Exists, ref Number, ref NumberInd), IntPtr.Zero);
					if (Exists == 1)
					{
						Child.Instance = Number;
						Child.Indicator = NumberInd;
					}
				}
			}
		}

		/// <summary>
		/// Virtual, so a subclass can report its size some other way; this version returns
		/// OCICollSize.
		/// </summary>
		protected internal virtual int GetSize()
		{
			CheckAlloc(true);
			int Result = 0;
			OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Instance, ref Result), IntPtr.Zero);
			return Result;
		}

		public TOraArray(TOraType ObjectType = null)
			: base(ObjectType) { }

		/// <summary>
		/// FreeObjects runs before the trim, then all GetSize() elements are removed from the end,
		/// leaving size 0.
		/// </summary>
		public void Clear()
		{
			CheckAlloc(true);
			FreeObjects();
			OraCall.Check(OraCall.OCICollTrim(FOCIEnv, FOCIError, GetSize(), Instance), IntPtr.Zero);
		}

		/// <summary>
		/// Appends one null element and returns its index; size 3 becomes 4 and the call returns 3.
		/// The appended value comes from a shared template picked by ItemType, and NullIndStruct
		/// marks the new element null.
		/// </summary>
		public int AppendItem()
		{
			CheckAlloc(true);
			TOraObject LObj = null;
			int Result;
			IntPtr i;
			switch (ItemType)
			{
				case 8:
					i = OraObjects.NullOCIDate;
					break;
				case 4:
				case 5:
				case 11:
					i = OraObjects.NullOCINumber;
					break;
				// The shared template string is reset to a single "\0" character. The pointer it
				// holds is then read out, because the collection expects the OCIString pointer
				// itself.
				case 1:
					i = OraObjects.NullOCIString;
					OraCall.Check(OraCall.OCIStringResize(FOCIEnv, FOCIError, 1, i), IntPtr.Zero);
					OraCall.Check(OraCall.OCIStringAssignText(FOCIEnv, FOCIError, "\0", 1, i),
					  IntPtr.Zero);
					i = Marshal.ReadIntPtr(i);
					break;
				// A temporary object supplies an instance buffer of the right type. It is freed in
				// the finally block once the append has copied the buffer.
				case 15:
					LObj = new TOraObject((TOraType)ObjectType[0].ObjectType);
					i = LObj.Instance;
					break;
				default:
					i = IntPtr.Zero;
					DelphiSystem.Assert(DelphiSystem.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 3341);
					break;
			}
			try
			{
				OraCall.Check(OraCall.OCICollAppend(FOCIEnv, FOCIError, i, OraObjects.NullIndStruct, Instance),
				  IntPtr.Zero);
			}
			finally
			{
				if (ItemType == 15)
					LObj.Free();
			}
			int Count = 0;
			OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Instance, ref Count), IntPtr.Zero);
			Result = Count - 1;
			return Result;
		}

		/// <summary>
		/// Appends null items from the current size up to Index, so inserting never shifts existing
		/// elements; an Index below Size adds nothing.
		/// </summary>
		public void InsertItem(int Index)
		{
			int Count = Size;
			for (int i = Count; i <= Index; i++)
				AppendItem();
		}

		/// <summary>
		/// Another array is copied element by element through OCICollAssign; any other source falls
		/// back to the base assignment.
		/// </summary>
		public override void Assign(TOraObject Source)
		{
			if (Source is TOraArray)
			{
				CheckAlloc(true);
				OraCall.Check(OraCall.OCICollAssign(FOCIEnv, FOCIError, Source.Instance, Instance), IntPtr.Zero);
			}
			else
				base.Assign(Source);
		}
	}
}
