/*
 * Holds one parameter's value in unmanaged memory. AllocBuffer sizes a value buffer from the data
 * type code and size, adds an optional internal buffer, and uses a 2-byte indicator in which -1
 * means null. SetDataType and SetSize free and reallocate these buffers when the type or size
 * changes, which also resets the value to null. Each typed setter first switches the type, then
 * writes raw bytes into FValue and clears the indicator through SetNull(false). Getters read back
 * only when the value is not null and the type matches. Blob and array types keep their data in
 * FData instead, and SyncIndicator derives the indicator from it.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.IbDac;

[TUnitName("JallaRel.IbDac.IBCClasses")]
public partial class TIBCParamDesc : TParamDesc
{
	/// <summary>
	/// Unmanaged value buffer of FSize plus FAddSize bytes; it stays zero when both sizes are zero,
	/// as for types 13, 14, 17 and 30.
	/// </summary>
	internal IntPtr FValue;

	/// <summary>
	/// Secondary 8-byte buffer, allocated only for types 6, 7, 8 and 28; InternalValuePtr returns
	/// it in preference to FValue.
	/// </summary>
	internal IntPtr FInternalValue;

	internal int FInternalSize;

	/// <summary>
	/// Two-byte indicator allocated by the constructor and freed only in Destroy; -1 marks null and
	/// 0 marks a value.
	/// </summary>
	internal IntPtr FIndicator;

	/// <summary>
	/// Length of the current string value: counted in bytes after SetAsString, and in characters
	/// for type 25.
	/// </summary>
	internal int FLen;

	internal int FPrecision;

	internal int FScale;

	/// <summary>
	/// Extra bytes past FSize that AllocBuffer reserves per type; FreeBuffer tests FSize plus
	/// FAddSize to decide whether FValue was allocated.
	/// </summary>
	internal int FAddSize;

	/// <summary>
	/// Fixed-width types overwrite FSize, while string and binary types keep the caller's FSize and
	/// add FAddSize. Call it only after FreeBuffer, because it replaces FValue and FInternalValue
	/// without freeing them.
	/// </summary>
	protected internal unsafe void AllocBuffer()
	{
		FInternalSize = 0;
		FAddSize = 0;
		// For example, type 22 with FSize 100 gets FAddSize 3 and a 103-byte buffer.
		switch (FDataType)
		{
		case 1:
			// FSize counts characters; their ANSI bytes (UTF-8 under Mono) take up to 3 each.
			FAddSize = FSize * 2 + 3;
			break;
		case 25:
			FAddSize = 4;
			break;
		case 102:
			FAddSize = 1;
			break;
		case 103:
			FAddSize = 2;
			break;
		case 21:
			FAddSize = 1;
			break;
		case 22:
			FAddSize = 3;
			break;
		case 3:
			FSize = 2;
			break;
		case 4:
			FSize = 4;
			break;
		case 6:
		case 7:
		case 8:
			FSize = sizeof(TDateTime);
			FInternalSize = 8;
			break;
		case 5:
			FSize = 8;
			break;
		case 10:
			FSize = 2;
			break;
		case 11:
			FSize = 8;
			break;
		case 12:
		case 27:
			FSize = sizeof(Currency);
			break;
		case 28:
			FSize = 34;
			FInternalSize = 8;
			break;
		case 13:
		case 14:
		case 17:
		case 30:
			FSize = 0;
			break;
		// Type 0 keeps the current FSize, so a buffer is still allocated when FSize is positive.
		case 0:
			break;
		default:
			// Any other code reaches the unknown-data-type assertion, and FSize is left unchanged.
			Borland.Delphi.Units.System._Assert(Borland.Delphi.Units.System.LoadResString(typeof(Dac.Units.DAConsts), Dac.Units.DAConsts.SUnknownDataType), "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 4207);
			break;
		}
		if (FSize > 0 || FAddSize > 0)
		{
			// The value buffer is FSize plus FAddSize bytes and zero-filled, so string types keep
			// room for a length prefix and terminator; for example type 1 with FSize 10 allocates
			// 33 bytes.
			FValue = Marshal.AllocHGlobal(FSize + FAddSize);
			MemUtils.FillChar(FValue, FSize + FAddSize, 0);
		}
		if (FInternalSize > 0)
		{
			FInternalValue = Marshal.AllocHGlobal(FInternalSize);
			MemUtils.FillChar(FInternalValue, FInternalSize, 0);
		}
		// A new buffer holds no value yet, so the indicator goes back to null.
		Marshal.WriteInt16(FIndicator, -1);
	}

	/// <summary>
	/// Zeroes both pointers after freeing them, so a later FreeBuffer or Destroy cannot free the
	/// same block twice.
	/// </summary>
	protected internal void FreeBuffer()
	{
		if (FSize + FAddSize > 0 && FValue != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(FValue);
		}
		FValue = IntPtr.Zero;
		if (FInternalSize > 0 && FInternalValue != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(FInternalValue);
			FInternalSize = 0;
		}
		FInternalValue = IntPtr.Zero;
	}

	/// <summary>
	/// Redeclares the base member with new and forwards both get and set to it; the three
	/// properties below follow the same pattern.
	/// </summary>
	protected internal new string Name
	{
		get
		{
			return base.Name;
		}
		set
		{
			base.Name = value;
		}
	}

	protected internal new ushort DataType
	{
		get
		{
			return base.DataType;
		}
		set
		{
			base.DataType = value;
		}
	}

	protected internal new TParamDirection ParamType
	{
		get
		{
			return base.ParamType;
		}
		set
		{
			base.ParamType = value;
		}
	}

	protected internal new int Size
	{
		get
		{
			return base.Size;
		}
		set
		{
			base.Size = value;
		}
	}

	/// <summary>
	/// The indicator exists and reads null before any type is set; FValue stays zero until
	/// SetDataType or SetSize allocates it.
	/// </summary>
	public TIBCParamDesc()
	{
		FIndicator = Marshal.AllocHGlobal(2);
		Marshal.WriteInt16(FIndicator, -1);
	}

	/// <summary>
	/// Disposed_ makes a repeated Destroy a no-op. The buffers are freed before the indicator.
	/// </summary>
	public override void Destroy()
	{
		if (!Disposed_)
		{
			FreeBuffer();
			Marshal.FreeHGlobal(FIndicator);
			base.Destroy();
			Disposed_ = true;
		}
	}

	/// <summary>
	/// Setting the same type keeps the stored value. A different type discards it, because
	/// AllocBuffer marks the new buffer null.
	/// </summary>
	public override void SetDataType(ushort Value)
	{
		if (Value != FDataType)
		{
			FreeBuffer();
			FDataType = Value;
			AllocBuffer();
		}
	}

	/// <summary>
	/// Only types 1, 21, 22, 25, 102 and 103 accept a size, since AllocBuffer fixes the size of
	/// every other type. A changed size clears the value.
	/// </summary>
	public override void SetSize(int Value)
	{
		switch (FDataType)
		{
		case 1:
		case 21:
		case 22:
		case 25:
		case 102:
		case 103:
			if (Value != FSize)
			{
				FreeBuffer();
				FSize = Value;
				AllocBuffer();
			}
			break;
		}
	}

	public IntPtr ValuePtr()
	{
		return FValue;
	}

	/// <summary>
	/// Types 1 and 25 copy a terminated string and clip FLen to FSize - 1; for example, FSize 10
	/// with a 15-character Buf gives FLen 9. Other types copy GetSize bytes unchanged.
	/// </summary>
	public void SetValuePtr(IntPtr Buf)
	{
		if (GetDataType() == 13 || GetDataType() == 17)
		{
			IBCError.RaiseError(IBCConsts.TIBCConsts.SParamIsNotStorable);
		}
		switch (FDataType)
		{
		case 1:
			MemUtils.StrLCopy(FValue, Buf, (uint)GetSize());
			if (Buf == IntPtr.Zero)
			{
				FLen = 0;
			}
			else
			{
				FLen = (int)MemUtils.StrLen(Buf);
			}
			if (FLen > FSize - 1)
			{
				FLen = FSize - 1;
			}
			break;
		case 25:
			MemUtils.StrLCopyW(FValue, Buf, (uint)GetSize());
			if (Buf == IntPtr.Zero)
			{
				FLen = 0;
			}
			else
			{
				FLen = (int)MemUtils.StrLenW(Buf);
			}
			if (FLen > FSize - 1)
			{
				FLen = FSize - 1;
			}
			break;
		default:
			MemUtils.CopyBuffer(Buf, FValue, (uint)GetSize());
			break;
		}
	}

	public IntPtr InternalValuePtr()
	{
		IntPtr result;
		if (FInternalValue == IntPtr.Zero)
		{
			result = FValue;
		}
		else
		{
			result = FInternalValue;
		}
		return result;
	}

	public IntPtr IndicatorPtr()
	{
		return FIndicator;
	}

	/// <summary>
	/// Blob and array types get -1 when FData is null, an empty blob or a null array, and 0
	/// otherwise. A variant-array FData leaves the indicator as it is. Other types are only ever
	/// set to null here, when FValue is zero.
	/// </summary>
	public void SyncIndicator()
	{
		short value;
		switch (FDataType)
		{
		case 13:
		case 14:
		case 17:
		case 30:
			if (Variants.VarIsArray((object)FData))
			{
				return;
			}
			if ((object)FData == null)
			{
				value = -1;
			}
			else
			{
				switch (FDataType)
				{
				case 13:
				case 14:
				case 30:
					if ((FData as TBlob).Size == 0u)
					{
						value = -1;
					}
					else
					{
						value = 0;
					}
					break;
				case 17:
					if ((FData as TIBCArray).IsNull)
					{
						value = -1;
					}
					else
					{
						value = 0;
					}
					break;
				default:
					return;
				}
			}
			break;
		default:
			if (FValue != IntPtr.Zero)
			{
				return;
			}
			value = -1;
			break;
		}
		Marshal.WriteInt16(FIndicator, value);
	}

	/// <summary>
	/// Like the other typed getters, it returns 0 instead of converting when the value is null or
	/// the stored type differs.
	/// </summary>
	public double GetAsFloat()
	{
		double result;
		if (!GetNull() && FDataType == 5)
		{
			result = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(FValue));
		}
		else
		{
			result = 0.0;
		}
		return result;
	}

	public void SetAsFloat(double Value)
	{
		// Switching to type 5 first guarantees an 8-byte FValue before the write.
		SetDataType(5);
		Marshal.WriteInt64(FValue, BitConverter.DoubleToInt64Bits(Value));
		SetNull(Value: false);
	}

	public string GetAsString()
	{
		string result = Marshal.PtrToStringAnsi(FDataType switch
		{
			// An output VARCHAR is read back after its 2-byte length; other values start at 0.
			1 => (GetParamType() == TParamDirection.pdOutput) ? FValue + 2 : FValue, 
			102 => FValue, 
			_ => IntPtr.Zero, 
		});
		return result;
	}

	/// <summary>
	/// The string is cut to FSize characters, converted to ANSI, and FLen is re-measured in bytes.
	/// An empty string stores a non-null empty value. When FSize is 0, nothing is written and the
	/// indicator keeps its state.
	/// </summary>
	public void SetAsString(string Value)
	{
		SetDataType(1);
		if (!string.IsNullOrEmpty(Value))
		{
			FLen = (Value?.Length).GetValueOrDefault();
			if (FLen > FSize)
			{
				FLen = FSize;
			}
			if (FLen > 0)
			{
				IntPtr ansiValue = Marshal.StringToHGlobalAnsi(Value.Substring(0, FLen));
				FLen = MemUtils.StrLen(ansiValue);
				MemUtils.CopyBuffer(ansiValue, FValue, (uint)FLen);
				Marshal.FreeHGlobal(ansiValue);
				// The terminator is written at offset FLen (bytes), inside the extra bytes AllocBuffer
				// reserves for type 1.
				Marshal.WriteByte(FValue, FLen, 0);
				SetNull(Value: false);
			}
		}
		else
		{
			if (FValue != IntPtr.Zero)
			{
				Marshal.WriteByte(FValue, 0, 0);
			}
			SetNull(Value: false);
		}
	}

	/// <summary>
	/// With FConvertEOL set, a buffer of FLen * 4 bytes, two characters per source character,
	/// receives the AddCRUnicode output. Its returned length bounds the result.
	/// </summary>
	public string GetAsWideString()
	{
		int length;
		string result;
		switch (FDataType)
		{
		case 1:
			result = GetAsString();
			break;
		case 25:
		case 103:
		{
			nint pSrc = ((FDataType != 25 || GetParamType() != TParamDirection.pdOutput) ? FValue : FValue + 2);
			if (FConvertEOL)
			{
				nint hGlobal = Marshal.AllocHGlobal(FLen << 2);
				try
				{
					length = MemData.AddCRUnicode(pSrc, hGlobal, FLen);
					result = Marshal.PtrToStringUni(hGlobal, length);
				}
				finally
				{
					Marshal.FreeHGlobal(hGlobal);
				}
			}
			else
			{
				result = Marshal.PtrToStringUni(pSrc);
			}
			break;
		}
		default:
			result = "";
			break;
		}
		return result;
	}

	/// <summary>
	/// FSize is treated as bytes here, so FLen is capped at FSize / 2 characters; for example,
	/// FSize 20 and a 15-character string gives FLen 10. The two-byte terminator at offset FLen * 2
	/// falls within the 4 extra bytes. An empty string sets null.
	/// </summary>
	public void SetAsWideString(string Value)
	{
		SetDataType(25);
		if (!string.IsNullOrEmpty(Value))
		{
			FLen = (Value?.Length).GetValueOrDefault();
			if (FLen << 1 > FSize)
			{
				FLen = (int)((uint)FSize >> 1);
			}
			nint wideValue = Marshal.StringToHGlobalUni(Value);
			if (FConvertEOL)
			{
				MemData.RemoveCRUnicode(wideValue, FValue, FLen, (Value?.Length).GetValueOrDefault());
			}
			else
			{
				MemUtils.CopyBuffer(wideValue, FValue, (uint)(FLen << 1));
			}
			Marshal.FreeHGlobal(wideValue);
			Marshal.WriteInt16(FValue, FLen << 1, 0);
			SetNull(Value: false);
		}
		else
		{
			SetNull(Value: true);
		}
	}

	public int GetAsinteger()
	{
		int result;
		if (!GetNull() && FDataType == 4)
		{
			result = Marshal.ReadInt32(FValue);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public void SetAsInteger(int Value)
	{
		SetDataType(4);
		Marshal.WriteInt32(FValue, Value);
		SetNull(Value: false);
	}

	public TDateTime GetAsDateTime()
	{
		TDateTime result;
		if (!GetNull())
		{
			switch (FDataType)
			{
			default:
				result = (TDateTime)0.0;
				break;
			case 6:
			case 7:
			case 8:
				result = (TDateTime)BitConverter.Int64BitsToDouble(Marshal.ReadInt64(FValue));
				break;
			}
		}
		else
		{
			result = (TDateTime)0.0;
		}
		return result;
	}

	/// <summary>
	/// Writes 8 bytes under whatever type is current, so a type 6, 7 or 8 buffer has to be in place
	/// first.
	/// </summary>
	public void SetAsDateTime(TDateTime Value)
	{
		Marshal.WriteInt64(FValue, BitConverter.DoubleToInt64Bits((double)Value));
		SetNull(Value: false);
	}

	/// <summary>
	/// Stored as a 16-bit value; only exactly 1 reads as true.
	/// </summary>
	public bool GetAsBoolean()
	{
		bool result;
		if (!GetNull() && FDataType == 10)
		{
			result = Marshal.ReadInt16(FValue) == 1;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void SetAsBoolean(bool Value)
	{
		SetDataType(10);
		if (Value)
		{
			Marshal.WriteInt16(FValue, 1);
		}
		else
		{
			Marshal.WriteInt16(FValue, 0);
		}
		SetNull(Value: false);
	}

	public short GetAsSmallInt()
	{
		short result;
		if (!GetNull() && FDataType == 3)
		{
			result = Marshal.ReadInt16(FValue);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public void SetAsSmallInt(short Value)
	{
		SetDataType(3);
		Marshal.WriteInt16(FValue, Value);
		SetNull(Value: false);
	}

	public long GetAsInt64()
	{
		long result;
		if (!GetNull() && FDataType == 11)
		{
			result = Marshal.ReadInt64(FValue);
		}
		else
		{
			result = 0L;
		}
		return result;
	}

	public void SetAsInt64(long Value)
	{
		SetDataType(11);
		Marshal.WriteInt64(FValue, Value);
		SetNull(Value: false);
	}

	/// <summary>
	/// Types 12 and 27 hold the 64-bit scaled integer produced by ToOACurrency.
	/// </summary>
	public Currency GetAsCurr()
	{
		Currency result;
		if (!GetNull() && (FDataType == 12 || FDataType == 27))
		{
			result = Currency.FromOACurrency(Marshal.ReadInt64(FValue));
		}
		else
		{
			result = (Currency)0L;
		}
		return result;
	}

	public void SetAsCurr(Currency Value)
	{
		SetDataType(12);
		Marshal.WriteInt64(FValue, Value.ToOACurrency());
		SetNull(Value: false);
	}

	/// <summary>
	/// The 34 bytes copied match the FSize that AllocBuffer fixes for type 28.
	/// </summary>
	public TBcd GetAsFmtBCD()
	{
		TBcd result;
		if (!GetNull() && FDataType == 28)
		{
			byte[] bcdBytes = new byte[34];
			Marshal.Copy(FValue, bcdBytes, 0, 34);
			result = TBcd.FromBytes(bcdBytes);
		}
		else
		{
			result = FMTBcd.NullBcd;
		}
		return result;
	}

	public void SetAsFmtBCD(TBcd Value)
	{
		SetDataType(28);
		byte[] bcdBytes = TBcd.ToBytes(Value);
		Marshal.Copy(bcdBytes, 0, FValue, bcdBytes?.Length ?? 0);
		SetNull(Value: false);
	}

	public TIBCBlob GetAsIbBlob()
	{
		return FData as TIBCBlob;
	}

	public TIBCArray GetAsArray()
	{
		return FData as TIBCArray;
	}

	/// <summary>
	/// A null type 1 returns an empty string rather than Null. Type 21 copies Size bytes into a
	/// byte array. Type 22 reads a 16-bit length prefix first; for example, prefix 3 fills indices
	/// 0 to 2 from bytes 2 to 4.
	/// </summary>
	[return: Variant]
	public object GetAsVariant()
	{
		object result = default(object);
		if (GetNull())
		{
			if (FDataType == 1)
			{
				result = "";
			}
			else
			{
				result = Variants.Null();
			}
		}
		else
		{
			switch (FDataType)
			{
			default:
				result = Variants.Null();
				break;
			case 0:
				result = Variants.Unassigned();
				break;
			case 1:
			case 102:
				result = GetAsString();
				break;
			case 3:
				result = GetAsSmallInt();
				break;
			case 4:
				result = GetAsinteger();
				break;
			case 5:
				result = GetAsFloat();
				break;
			case 6:
			case 7:
			case 8:
				result = GetAsDateTime();
				break;
			case 10:
				result = GetAsBoolean();
				break;
			case 11:
				result = GetAsInt64();
				break;
			case 12:
			case 27:
				result = GetAsCurr();
				break;
			case 21:
			{
				int[] bounds = new int[2]
				{
					0,
					Size - 1
				};
				result = Variants.VarArrayCreate(bounds, Variants.varByte);
				int upper = Size - 1;
				int i = 0;
				if (upper >= i)
				{
					// The bound is raised by one, so the do-while runs from i through the original
					// upper bound inclusive.
					upper++;
					do
					{
						Borland.Vcl.VariantHelper.set_Items(result, new int[1] { i }, Marshal.ReadByte(FValue, i));
					}
					while (++i != upper);
				}
				break;
			}
			case 22:
			{
				ushort length = (ushort)Marshal.ReadInt16(FValue);
				int[] bounds = new int[2]
				{
					0,
					length - 1
				};
				result = Variants.VarArrayCreate(bounds, Variants.varByte);
				int upper = length - 1;
				int i = 0;
				if (upper >= i)
				{
					upper++;
					do
					{
						Borland.Vcl.VariantHelper.set_Items(result, new int[1] { i }, Marshal.ReadByte(FValue, 2 + i));
					}
					while (++i != upper);
				}
				break;
			}
			case 25:
			case 103:
				result = GetAsWideString();
				break;
			case 28:
				FMTBcd.VarFMTBcdCreate(ref result, GetAsFmtBCD());
				break;
			}
		}
		return result;
	}

	[return: Variant]
	public override object GetValue()
	{
		return GetAsVariant();
	}

	public override void SetValue([In][Variant] object Value)
	{
		SetAsVariant(Value);
	}

	/// <summary>
	/// Only exactly -1 counts as null; any other indicator value reads as not null.
	/// </summary>
	public override bool GetNull()
	{
		bool result;
		if (Marshal.ReadInt16(FIndicator) == -1)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Clearing resets FLen and zeroes the start of the value buffer for each type, while blobs and
	/// arrays are cleared through FData. Setting false only writes 0 to the indicator and leaves
	/// the value bytes untouched.
	/// </summary>
	public override void SetNull([In] bool Value)
	{
		if (Value == true)
		{
			Marshal.WriteInt16(FIndicator, -1);
			FLen = 0;
			switch (FDataType)
			{
			case 1:
			case 102:
				Marshal.WriteByte(FValue, 0);
				break;
			case 25:
			case 103:
				Marshal.WriteInt16(FValue, 0);
				break;
			case 4:
				Marshal.WriteInt32(FValue, 0);
				break;
			case 5:
				Marshal.WriteInt64(FValue, 0L);
				break;
			case 10:
				Marshal.WriteInt16(FValue, 0);
				break;
			case 3:
				Marshal.WriteInt16(FValue, 0);
				break;
			case 11:
				Marshal.WriteInt64(FValue, 0L);
				break;
			case 12:
			case 27:
				Marshal.WriteInt64(FValue, 0L);
				break;
			case 28:
				MemUtils.FillChar(FValue, FSize, 0);
				break;
			case 6:
			case 7:
			case 8:
				MemUtils.FillChar(FValue, FSize, 0);
				break;
			case 13:
			case 14:
			case 30:
				(FData as TBlob).Clear();
				break;
			case 21:
			case 22:
				Marshal.WriteInt16(FValue, 0);
				break;
			case 17:
				(FData as TIBCArray).ClearArray();
				break;
			}
		}
		else
		{
			Marshal.WriteInt16(FIndicator, 0);
		}
	}

	[Browsable(false)]
	public int Precision
	{
		get
		{
			return FPrecision;
		}
		set
		{
			FPrecision = value;
		}
	}

	[Browsable(false)]
	public int Scale
	{
		get
		{
			return FScale;
		}
		set
		{
			FScale = value;
		}
	}

	/// <summary>
	/// Forces the IBCClasses unit's class constructor to run before this type is first used.
	/// </summary>
	static TIBCParamDesc()
	{
		RuntimeHelpers.RunClassConstructor(typeof(Units.IBCClasses).TypeHandle);
	}
}
