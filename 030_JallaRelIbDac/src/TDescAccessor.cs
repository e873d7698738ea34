/*
 * Gives typed read and write access to the fields of an unmanaged array descriptor block that
 * FDesc points to. FArrayDescType selects one of two fixed byte layouts. Each getter and setter
 * picks an offset for the adGDS6 layout, or a larger one for the other layout, then reads or
 * writes a byte, a 16-bit integer or an ANSI string there through Marshal. The properties and the
 * HighBound indexer only forward to these methods. No offset is checked, so the block must be
 * valid and large enough for the chosen layout whenever a member is called.
 */
#pragma warning disable 109
namespace JallaRel.IbDac
{
  using System;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  using Borland.Delphi;
  using JallaRel.Dac.Units;
  using JallaRel.IbDac.Units;

  [TUnitName("JallaRel.IbDac.IBCArray")]
  public partial class TDescAccessor
  {
    /// <summary>
    /// Address of the descriptor block, stored as given by the constructor or SetDesc; every
    /// accessor adds its offset to it.
    /// </summary>
    public IntPtr FDesc;
    /// <summary>
    /// Selects the layout: adGDS6 uses the compact offsets, and any other value uses the wider
    /// ones.
    /// </summary>
    public TARRAYDESCType FArrayDescType;

    public short GetDescVersion()
    {
      short Result;
      // The adGDS6 layout is treated as having no version field, so 1 is returned without reading
      // memory; the other layout keeps the version as a 16-bit value at offset 0.
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Result = (short)(1);
      }
      else
      {
        Result = Marshal.ReadInt16(FDesc, 0);
      }
      return Result;
    }

    public void SetDescVersion(short Value)
    {
      // Only the adGDS7 layout stores the version, so for any other layout the value is silently
      // dropped.
      if (FArrayDescType == TARRAYDESCType.adGDS7)
      {
        Marshal.WriteInt16(FDesc, 0, Value);
      }
    }

    public string GetColumnName()
    {
      int Offset;
      // The name starts at byte 4 in adGDS6 and at byte 8 otherwise, after the fields before it,
      // and is read up to its zero terminator.
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 4;
      }
      else
      {
        Offset = 8;
      }
      return Marshal.PtrToStringAnsi((IntPtr)((int)FDesc + Offset));
    }

    public void SetColumnName(string Value)
    {
      // A null or empty name leaves the stored name unchanged rather than clearing it.
      if (!String.IsNullOrEmpty(Value))
      {
        int Size;
        int MaxSize;
        int Offset;
        if (FArrayDescType == TARRAYDESCType.adGDS6)
        {
          // The field capacity minus one byte for the terminator: 31 characters in adGDS6, 67
          // otherwise. Longer input is cut, so a 40-character name in adGDS6 keeps only its first
          // 31.
          MaxSize = 31;
          Offset = 4;
        }
        else
        {
          MaxSize = 67;
          Offset = 8;
        }
        Size = Value.Length;
        if (Size > MaxSize)
        {
          Size = MaxSize;
        }

        if (Size > 0)
        {
          IntPtr AnsiStrVal = Marshal.StringToHGlobalAnsi(Value);
          try
          {
            // Copies only Size bytes of the ANSI conversion, so no terminator comes from the
            // source; it is written separately below.
            MemUtils.CopyBuffer(AnsiStrVal, (IntPtr)((int)FDesc + Offset), (uint)Size);
          }
          finally
          {
            // The temporary unmanaged ANSI copy is released even if the copy throws.
            Marshal.FreeHGlobal(AnsiStrVal);
          }

          // The terminator goes right after the copied bytes, at Offset + Size; a 31-character
          // name in adGDS6 puts it at byte 35, the last byte before the relation name at 36.
          Marshal.WriteByte((IntPtr)((int)FDesc + Offset), Size, 0);
        }
      }
    }

    public string GetRelationName()
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // The relation name follows the column name field: 4 + 32 = 36 in adGDS6, 8 + 68 = 76
        // otherwise.
        Offset = 36;
      }
      else
      {
        Offset = 76;
      }
      return Marshal.PtrToStringAnsi((IntPtr)((int)FDesc + Offset));
    }

    public void SetRelationName(string value)
    {
      // Follows the same null, truncation and terminator rules as SetColumnName, applied to the
      // relation name field.
      if (!String.IsNullOrEmpty(value))
      {
        int Size;
        int MaxSize;
        int Offset;
        if (FArrayDescType == TARRAYDESCType.adGDS6)
        {
          MaxSize = 31;
          Offset = 36;
        }
        else
        {
          MaxSize = 67;
          Offset = 76;
        }
        Size = value.Length;
        if (Size > MaxSize)
        {
          Size = MaxSize;
        }

        if (Size > 0)
        {
          IntPtr AnsiStrVal = Marshal.StringToHGlobalAnsi(value);
          try
          {
            MemUtils.CopyBuffer(AnsiStrVal, (IntPtr)((int)FDesc + Offset), (uint)Size);
          }
          finally
          {
            Marshal.FreeHGlobal(AnsiStrVal);
          }

          Marshal.WriteByte((IntPtr)((int)FDesc + Offset), Size, 0);
        }
      }
    }

    public short GetLength()
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // Length is a 16-bit value at byte 2 in adGDS6 and at byte 6 otherwise, between the scale
        // and the column name.
        Offset = 2;
      }
      else
      {
        Offset = 6;
      }
      return Marshal.ReadInt16(FDesc, Offset);
    }

    public void SetLength(short Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 2;
      }
      else
      {
        Offset = 6;
      }
      Marshal.WriteInt16(FDesc, Offset, Value);
    }

    public short GetDimensions()
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // The dimension count sits right after the relation name: 36 + 32 = 68 in adGDS6, 76 + 68
        // = 144 otherwise.
        Offset = 68;
      }
      else
      {
        Offset = 144;
      }
      return Marshal.ReadInt16(FDesc, Offset);
    }

    public void SetDimensions(short Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 68;
      }
      else
      {
        Offset = 144;
      }
      Marshal.WriteInt16(FDesc, Offset, Value);
    }

    public short GetHighBound(int Dimension)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // Bounds start 4 bytes after the dimension count, with one 4-byte entry per dimension.
        // Each entry holds the low bound first and the high bound 2 bytes later, so dimension 1 in
        // adGDS6 gives 68 + 4 + 4 + 2 = 78. Dimension is not checked against Dimensions.
        Offset = 68 + 4 + (Dimension * 4) + 2;
      }
      else
      {
        Offset = 144 + 4 + (Dimension * 4) + 2;
      }
      return Marshal.ReadInt16(FDesc, Offset);
    }

    public void SetHighBound(int Dimension, short Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 68 + 4 + (Dimension * 4) + 2;
      }
      else
      {
        Offset = 144 + 4 + (Dimension * 4) + 2;
      }
      Marshal.WriteInt16(FDesc, Offset, Value);
    }

    public short GetLowBound(int Dimension)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // The low bound is the first half of the same 4-byte entry; dimension 0 in adGDS6 gives
        // 72.
        Offset = 68 + 4 + (Dimension * 4);
      }
      else
      {
        Offset = 144 + 4 + (Dimension * 4);
      }
      return Marshal.ReadInt16(FDesc, Offset);
    }

    public void SetLowBound(int Dimension, short Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 68 + 4 + (Dimension * 4);
      }
      else
      {
        Offset = 144 + 4 + (Dimension * 4);
      }
      Marshal.WriteInt16(FDesc, Offset, Value);
    }

    public byte GetDataType()
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        // The data type is one byte at offset 0 in adGDS6 and at offset 2 otherwise, following the
        // version.
        Offset = 0;
      }
      else
      {
        Offset = 2;
      }
      return Marshal.ReadByte(FDesc, Offset);
    }

    public void SetDataType(byte Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 0;
      }
      else
      {
        Offset = 2;
      }
      Marshal.WriteByte(FDesc, Offset, Value);
    }

    public SByte GetScale()
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 1;
      }
      else
      {
        Offset = 4;
      }
      // The stored byte is reinterpreted as signed, so 0xFE reads back as -2.
      return (SByte)Marshal.ReadByte(FDesc, Offset);
    }

    public void SetScale(SByte Value)
    {
      int Offset;
      if (FArrayDescType == TARRAYDESCType.adGDS6)
      {
        Offset = 1;
      }
      else
      {
        Offset = 4;
      }
      Marshal.WriteByte(FDesc, Offset, (byte)Value);
    }

    protected internal void SetDesc(IntPtr Desc)
    {
      // Points the accessor at another block but keeps the current layout, so the new block must
      // use that same layout.
      FDesc = Desc;
    }

    public TDescAccessor(TARRAYDESCType ArrayDescType, IntPtr Desc) : base()
    {
      FDesc = Desc;
      FArrayDescType = ArrayDescType;
    }

    public void Clear()
    {
      // Zeroes the whole block; the byte count for each layout comes from
      // IBCArray.ARRAYDESC_LENGTH.
      MemUtils.FillChar(FDesc, IBCArray.ARRAYDESC_LENGTH(FArrayDescType), 0);
    }

    [Browsable(false)]
    public short DescVersion
    {
      get
      {
        return GetDescVersion();
      }
      set
      {
        SetDescVersion(value);
      }
    }

    [Browsable(false)]
    public string ColumnName
    {
      get
      {
        return GetColumnName();
      }
      set
      {
        SetColumnName(value);
      }
    }

    [Browsable(false)]
    public string RelationName
    {
      get
      {
        return GetRelationName();
      }
      set
      {
        SetRelationName(value);
      }
    }

    [Browsable(false)]
    public short Length
    {
      get
      {
        return GetLength();
      }
      set
      {
        SetLength(value);
      }
    }

    [Browsable(false)]
    public short Dimensions
    {
      get
      {
        return GetDimensions();
      }
      set
      {
        SetDimensions(value);
      }
    }

    /// <summary>
    /// The default indexer is exposed under the name HighBound; low bounds have no indexer and go
    /// through get_LowBound and set_LowBound instead.
    /// </summary>
    [IndexerName("HighBound")]
    [Browsable(false)]
    public short this[int Dimension]
    {
      get
      {
        return GetHighBound(Dimension);
      }
      set
      {
        SetHighBound(Dimension, value);
      }
    }

    public short get_LowBound(int Dimension)
    {
      return GetLowBound(Dimension);
    }

    public void set_LowBound(int Dimension, short Value)
    {
      SetLowBound(Dimension, Value);
    }

    [Browsable(false)]
    public byte DataType
    {
      get
      {
        return GetDataType();
      }
      set
      {
        SetDataType(value);
      }
    }

    [Browsable(false)]
    public SByte Scale
    {
      get
      {
        return GetScale();
      }
      set
      {
        SetScale(value);
      }
    }

    /// <summary>
    /// The members from here on forward TObject-style operations to TObjectHelper, passing either
    /// this instance or the metaclass Self.
    /// </summary>
    public void Free()
    {
      TObjectHelper.Free(this);
    }

    public TClass ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    [TMethod(4u)]
    public static string ClassName(MetaTDescAccessor Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethod(4u)]
    public static bool ClassNameIs(MetaTDescAccessor Self, [In]string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4u)]
    public static TClass ClassParent(MetaTDescAccessor Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4u)]
    public static Type ClassInfo(MetaTDescAccessor Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4u)]
    public static bool InheritsFrom(MetaTDescAccessor Self, TClass AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4u)]
    public static MemberInfo MethodAddress(MetaTDescAccessor Self, [In]string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4u)]
    public static string MethodName(MetaTDescAccessor Self, MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In]string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }

    static TDescAccessor()
    {
      // Runs IBCArray's static constructor before this type is first used.
      RuntimeHelpers.RunClassConstructor(typeof(IBCArray).TypeHandle);
    }
  }
  #pragma warning restore 109
}
