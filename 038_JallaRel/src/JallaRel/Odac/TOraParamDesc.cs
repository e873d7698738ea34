/*
 * Describes one bound parameter whose values live in unmanaged memory. A value buffer holds
 * FLength slots of FValueSize bytes each, and an array of 16-bit indicators sits beside it, one
 * per slot. The typed setters choose the data type, call AllocBuffer lazily, write into slot
 * Index-1 and clear that slot's indicator. The getters read a value back only when its indicator
 * is non-negative and the type matches. Number and timestamp kinds keep their values in shared
 * objects in FData, either one object or a 1-based variant array, and SyncIndicator copies their
 * state into the flat buffers. Changing the type, the length or a string size calls FreeBuffer, so
 * the next access allocates again with the new layout.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
namespace JallaRel.Odac;

/// <summary>
/// A description of a parameter.
/// </summary>
[Borland.Delphi.TUnitName("JallaRel.Odac.OraClasses")]
public partial class TOraParamDesc : JallaRel.Dac.TParamDesc
{
  /// <summary>
  /// Type codes compared against FDataType; they decide the slot size in AllocBuffer and which
  /// branch each getter, setter, FreeBuffer and SyncIndicator takes.
  /// </summary>
  private const ushort dtUnknown = 0;
  private const ushort dtString = 1;
  private const ushort dtInteger = 4;
  private const ushort dtFloat = 5;
  private const ushort dtDateTime = 8;
  private const ushort dtBoolean = 10;
  private const ushort dtLargeint = 11;
  private const ushort dtBlob = 13;
  private const ushort dtMemo = 14;
  private const ushort dtObject = 15;
  private const ushort dtReference = 16;
  private const ushort dtArray = 17;
  private const ushort dtTable = 18;
  private const ushort dtBytes = 21;
  private const ushort dtVarBytes = 22;
  private const ushort dtWideString = 25;
  private const ushort dtCurrency = 27;
  private const ushort dtFMTBCD = 28;
  private const ushort dtWideMemo = 30;
  private const ushort dtSQLTimeStamp = 31;
  private const ushort dtCursor = 101;
  private const ushort dtOraBlob = 102;
  private const ushort dtOraClob = 103;
  private const ushort dtBFile = 104;
  private const ushort dtCFile = 105;
  private const ushort dtLabel = 106;
  private const ushort dtFixedChar = 107;
  private const ushort dtTimeStamp = 109;
  private const ushort dtTimeStampTZ = 110;
  private const ushort dtTimeStampLTZ = 111;
  private const ushort dtIntervalYM = 112;
  private const ushort dtIntervalDS = 113;
  private const ushort dtNumber = 115;
  private const ushort dtXML = 116;
  private const ushort dtFixedWideChar = 117;

  /// <summary>
  /// Variant type codes: SetValue uses three of them to recognise byte-array and string input, and
  /// the rest set the element type of the variant arrays built here.
  /// </summary>
  private const ushort varOleStr = 8;
  private const ushort varVariant = 12;
  private const ushort varByte = 17;
  private const ushort varChar = 22;
  private const ushort varByteArray = 8209;

  /// <summary>
  /// Start of the unmanaged value buffer, FValueSize * FLength bytes, zeroed when allocated; the
  /// slot for 1-based Index starts at (Index-1)*FValueSize. It is IntPtr.Zero when no buffer
  /// exists.
  /// </summary>
  internal IntPtr FValue;
  internal int FValueSize;
  /// <summary>
  /// A 4-byte unmanaged cell that lives from the constructor until Destroy; it is only reached
  /// through ActualLength.
  /// </summary>
  internal IntPtr FActualLengthPtr;
  /// <summary>
  /// A 2-byte indicator cell owned by this object and used for scalars; FIndicator points here
  /// unless a table indicator array or a shared object's indicator replaces it.
  /// </summary>
  internal IntPtr FDefIndicator;
  internal IntPtr FIndicator;
  internal bool FTable;
  /// <summary>
  /// Element count: 1 means scalar, more than 1 means array binding with 1-based indexes; the
  /// constructor sets it to 1.
  /// </summary>
  internal int FLength;
  /// <summary>
  /// Bind handle and buffer size, both reset by ClearBindData whenever the buffers are freed.
  /// </summary>
  internal IntPtr FHandle;
  internal int FBindBufferSize;
  internal int FBlobPiece;
  internal bool FQuotedName;
  /// <summary>
  /// Character length of the last string written when FLength is 1, or the longest written for
  /// arrays; it is set to 0 whenever an element is set to null.
  /// </summary>
  internal int FLen;
  /// <summary>
  /// True only while FIndicator points to an array allocated by AllocBuffer, which FreeBuffer must
  /// then release.
  /// </summary>
  internal bool FTableIndicator;
  internal bool FHasDefault;
  /// <summary>
  /// Makes AllocBuffer run once per layout; FreeBuffer clears it and SetObject sets it.
  /// </summary>
  internal bool FBufferAllocated;
  internal bool FIsResult;

  /// <summary>
  /// Reads the 32-bit value straight from the unmanaged cell, so it sees whatever was last written
  /// there through FActualLengthPtr.
  /// </summary>
  internal int GetActualLength()
  {
    int Result = default;
    Result = Marshal.ReadInt32(FActualLengthPtr);
    return Result;
  }

  internal void SetActualLength(int Value)
  {
    Marshal.WriteInt32(FActualLengthPtr, Value);
  }

  internal int ActualLength
  {
    get
    {
      int Result = default;
      Result = GetActualLength();
      return Result;
    }
    set => SetActualLength(value);
  }

  /// <summary>
  /// Sizes, allocates and initialises the value buffer, the indicators and any per-element objects
  /// for the current type, size and length. Example: dtString with FSize 10 gives 11-byte slots, so
  /// FLength 3 allocates 33 bytes. Every setter calls this first, so it must be cheap to repeat.
  /// </summary>
  protected internal void AllocBuffer()
  {
    TSharedObject Obj = default;
    int i = default, res;
    // Returning early makes repeat calls harmless and leaves a parameter of unknown type without
    // any buffer.
    if (FBufferAllocated || FDataType == dtUnknown)
      return;
    switch (FDataType)
    {
      // Adds one byte for the terminating zero that SetItemAsString writes; a size below 1 still
      // gets 2 bytes.
      case dtString:
      case dtFixedChar:
        if (FSize >= 1)
          FValueSize = FSize + 1;
        else
          FValueSize = 2;
        break;
      // Two bytes per character plus a 2-byte terminator: FSize 10 gives (10+1)<<1 = 22 bytes.
      case dtWideString:
      case dtFixedWideChar:
        if (FSize >= 1)
          FValueSize = (FSize + 1) << 1;
        else
          FValueSize = 4;
        break;
      case dtInteger:
        FValueSize = 4;
        break;
      case dtFloat:
        FValueSize = 8;
        break;
      // Seven bytes per element, read and written by OraDateToDateTime and DateTimeToOraDate.
      case dtDateTime:
        FValueSize = 7;
        break;
      case dtBoolean:
        FValueSize = 4;
        break;
      // Cursors, LOBs, files, labels, references and object types keep no flat buffer; their value
      // is the object held in FData.
      case dtCursor:
        FValueSize = 0;
        break;
      case dtBlob:
      case dtMemo:
      case dtWideMemo:
      case dtOraBlob:
      case dtOraClob:
      case dtBFile:
      case dtCFile:
        FValueSize = 0;
        break;
      case dtLabel:
        FValueSize = 0;
        break;
      case dtReference:
        FValueSize = 0;
        break;
      case dtObject:
      case dtArray:
      case dtTable:
      case dtXML:
        FValueSize = 0;
        break;
      // For arrays each slot holds a pointer-sized handle that SyncIndicator writes; a scalar
      // keeps it inside its own object, so it needs no slot.
      case dtSQLTimeStamp:
      case dtTimeStamp:
      case dtTimeStampTZ:
      case dtTimeStampLTZ:
      case dtIntervalYM:
      case dtIntervalDS:
        if (FLength > 1)
          FValueSize = Marshal.SizeOf(typeof(IntPtr));
        else
          FValueSize = 0;
        break;
      // Two extra bytes hold the length prefix that GetItemAsVariant reads before the data bytes
      // at offset 2.
      case dtBytes:
      case dtVarBytes:
        FValueSize = FSize + 2;
        break;
      // Array elements get 22-byte slots into which SyncIndicator copies each TOraNumber's buffer;
      // a scalar uses the number object's own storage.
      case dtLargeint:
      case dtCurrency:
      case dtFMTBCD:
      case dtNumber:
        if (FLength > 1)
          FValueSize = 22;
        else
          FValueSize = 0;
        break;
      // Any code not listed fails an assertion carrying the SUnknownDataType message.
      default:
        Borland.Delphi.Units.System.Assert(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"), "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4085);
        break;
    }

    if (FValueSize > 0)
    {
      FValue = Marshal.AllocHGlobal(FValueSize * FLength);
      JallaRel.Dac.Units.MemUtils.FillChar(FValue, (FValueSize * FLength), (byte)0);
    }

    // Arrays of object-backed numeric, timestamp and interval types need a 1..FLength variant
    // array in FData to hold one object per element.
    if (FLength > 1)
    {
      switch (FDataType)
      {
        case dtLargeint:
        case dtCurrency:
        case dtFMTBCD:
        case dtSQLTimeStamp:
        case dtTimeStamp:
        case dtTimeStampTZ:
        case dtTimeStampLTZ:
        case dtIntervalYM:
        case dtIntervalDS:
        case dtNumber:
          FData = Borland.Vcl.Units.Variants.VarArrayCreate(new[] { 1, FLength }, varVariant);
          break;
      }
    }

    // Each element gets a 2-byte indicator, and filling every byte with 255 makes each short -1,
    // so all elements start as null; a scalar resets its default cell to -1 instead.
    if (FLength > 1)
    {
      FIndicator = Marshal.AllocHGlobal(2 * FLength);
      JallaRel.Dac.Units.MemUtils.FillChar(FIndicator, (2 * FLength), (byte)(255));
      FTableIndicator = true;
    }
    else
    {
      Marshal.WriteInt16(FDefIndicator, -1);
    }

    // Marked allocated before objects are created, so the AllocBuffer call inside SetItemAsObject
    // returns at once instead of re-entering.
    FBufferAllocated = true;
    // Only these four types get objects created in advance; timestamp, interval and dtNumber
    // arrays start with empty elements.
    if ((FDataType == dtLargeint) || (FDataType == dtCurrency) || (FDataType == dtFMTBCD) || (FDataType == dtSQLTimeStamp))
    {
      if (FLength > 1)
      {
        i = FLength;
        for (res = 1; res <= i; res++)
        {
          if (FDataType == dtSQLTimeStamp)
            Obj = new TOraTimeStamp(FDataType);
          else
            Obj = new TOraNumber();
          SetItemAsObject(res, Obj);
        }
      }
      else
      {
        if (FDataType == dtSQLTimeStamp)
          Obj = new TOraTimeStamp(FDataType);
        else
          Obj = new TOraNumber();
        // SetObject takes its own reference through AddRef, so releasing the creation reference
        // leaves FData holding the only one.
        try
        {
          SetObject(Obj);
        }
        finally
        {
          Obj.Release();
        }
      }
    }
  }

  /// <summary>
  /// Frees, in order: element objects, the value buffer, any remaining element objects, the
  /// indicator array and the scalar object, then clears the bind data. Each step checks its own
  /// condition, so a call with nothing allocated only resets FIndicator, the bind fields and the
  /// flag.
  /// </summary>
  protected internal void FreeBuffer()
  {
    switch (DataType)
    {
      case dtLargeint:
      case dtCurrency:
      case dtFMTBCD:
      case dtSQLTimeStamp:
        if (FLength > 1)
          FreeItems(this);
        break;
    }

    if ((FValueSize > 0) && (FValue != IntPtr.Zero))
    {
      Marshal.FreeHGlobal(FValue);
      FValue = IntPtr.Zero;
    }

    {
      // Element objects of these types are freed only if FData still holds an array, because
      // SetObject may have replaced it.
      if (FLength > 1 && Borland.Vcl.Units.Variants.VarIsArray(FData))
      {
        switch (FDataType)
        {
          case dtTimeStamp:
          case dtTimeStampTZ:
          case dtTimeStampLTZ:
          case dtIntervalYM:
          case dtIntervalDS:
          case dtNumber:
            FreeItems(this);
            break;
        }
      }
    }

    if (FTableIndicator)
    {
      Marshal.FreeHGlobal(FIndicator);
      FTableIndicator = false;
    }

    // FIndicator may point into the array just freed or into a shared object's indicator, so it
    // goes back to the owned default cell.
    FIndicator = FDefIndicator;
    // Frees a scalar object held in FData and leaves FData Unassigned.
    if (GetObject() != null)
    {
      GetObject().Free();
      FData = Borland.Vcl.Units.Variants.Unassigned();
    }

    ClearBindData();
    FBufferAllocated = false;
  }

  /// <summary>
  /// Indexes are 1-based: with FLength 3, only 1, 2 and 3 pass; anything else throws ERangeError
  /// with the SInvalidIndex message.
  /// </summary>
  protected internal void CheckRange(int Index)
  {
    if ((1 > Index) || (Index > FLength))
      throw new Borland.Delphi.ERangeError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SInvalidIndex"));
  }

  /// <summary>
  /// These four properties widen access to the base class members; each getter and setter forwards
  /// to base unchanged.
  /// </summary>
  protected internal string Name
  {
    get
    {
      string Result = default;
      Result = base.Name;
      return Result;
    }
    set => base.Name = value;
  }

  protected internal ushort DataType
  {
    get
    {
      ushort Result = default;
      Result = base.DataType;
      return Result;
    }
    set => base.DataType = value;
  }

  protected internal JallaRel.Dac.TParamDirection ParamType
  {
    get
    {
      JallaRel.Dac.TParamDirection Result = default;
      Result = base.ParamType;
      return Result;
    }
    set => base.ParamType = value;
  }

  protected internal int Size
  {
    get
    {
      int Result = default;
      Result = base.Size;
      return Result;
    }
    set => base.Size = value;
  }

  /// <summary>
  /// Forgets the bind handle and bind buffer size.
  /// </summary>
  protected internal void ClearBindData()
  {
    FHandle = IntPtr.Zero;
    FBindBufferSize = 0;
  }

  /// <summary>
  /// Allocates the actual-length cell, set to 0, and the default indicator, set to -1, so a new
  /// parameter reads as a null scalar until a value is set.
  /// </summary>
  public TOraParamDesc() : base()
  {
    FActualLengthPtr = Marshal.AllocHGlobal(4);
    Marshal.WriteInt32(FActualLengthPtr, 0);
    FDefIndicator = Marshal.AllocHGlobal(2);
    Marshal.WriteInt16(FDefIndicator, -1);
    FIndicator = FDefIndicator;
    FLength = 1;
  }

  /// <summary>
  /// Disposed_ makes repeat calls do nothing. FreeBuffer runs first because it frees owned objects
  /// and resets FIndicator to the default cell, and only then are the two constructor cells
  /// released.
  /// </summary>
  public override void Destroy()
  {
    if (!Disposed_)
    {
      FreeBuffer();
      Marshal.FreeHGlobal(FDefIndicator);
      Marshal.FreeHGlobal(FActualLengthPtr);
      base.Destroy();
      Disposed_ = true;
    }
  }

  /// <summary>
  /// Setting the same type keeps the buffers; any change frees them so AllocBuffer can size them
  /// for the new type.
  /// </summary>
  public override void SetDataType(ushort Value)
  {
    if (Value != FDataType)
    {
      FreeBuffer();
      FDataType = Value;
    }
  }

  /// <summary>
  /// Only the string and byte types derive their slot size from FSize, so only they drop the
  /// buffer; other types just store the value.
  /// </summary>
  public override void SetSize(int Value)
  {
    if (Value != FSize)
    {
      switch (FDataType)
      {
        case dtString:
        case dtBytes:
        case dtVarBytes:
        case dtWideString:
        case dtFixedChar:
        case dtFixedWideChar:
          FreeBuffer();
          break;
      }
      FSize = Value;
    }
  }

  public void SetTable(bool Value)
  {
    FTable = Value;
  }

  /// <summary>
  /// A new element count changes the total buffer size and the indicator layout, so the buffers are
  /// freed first.
  /// </summary>
  public void SetLength(int Value)
  {
    if (Value != FLength)
    {
      FreeBuffer();
      FLength = Value;
    }
  }

  public void SetHasDefault(bool Value)
  {
    FHasDefault = Value;
  }

  public void SetIsResult(bool Value)
  {
    FIsResult = Value;
  }

  public bool GetTable()
  {
    bool Result = default;
    Result = FTable;
    return Result;
  }

  public int GetLength()
  {
    int Result = default;
    Result = FLength;
    return Result;
  }

  public bool GetHasDefault()
  {
    bool Result = default;
    Result = FHasDefault;
    return Result;
  }

  public bool GetIsResult()
  {
    bool Result = default;
    Result = FIsResult;
    return Result;
  }

  /// <summary>
  /// Cursors always report 0 (not null) without a range check. Other types read the short at
  /// (Index-1)*2, so Index 3 reads offset 4 of the indicator memory.
  /// </summary>
  public short GetIndicator(int Index)
  {
    short Result = default;
    if (FDataType == dtCursor)
    {
      Result = 0;
    }
    else
    {
      CheckRange(Index);
      Result = Marshal.ReadInt16(FIndicator, ((Index - 1) << 1));
    }

    return Result;
  }

  /// <summary>
  /// Writes through FIndicator, which may be the default cell, the table array, or a shared
  /// object's indicator after SetObject.
  /// </summary>
  public void SetIndicator(int Index, short Value)
  {
    CheckRange(Index);
    Marshal.WriteInt16(FIndicator, ((Index - 1) << 1), Value);
  }

  /// <summary>
  /// These raw pointers stay valid only until the next FreeBuffer; after it they are zero or point
  /// to other memory.
  /// </summary>
  public IntPtr ValuePtr()
  {
    IntPtr Result = default;
    Result = FValue;
    return Result;
  }

  public int GetValueSize()
  {
    int Result = default;
    Result = FValueSize;
    return Result;
  }

  public IntPtr IndicatorPtr()
  {
    IntPtr Result = default;
    Result = FIndicator;
    return Result;
  }

  /// <summary>
  /// Brings the flat buffers and indicators up to date with the objects before binding. For arrays
  /// it copies or points each element object's data into its slot and copies the object's
  /// indicator. For scalars it works out the indicator from the object in FData.
  /// </summary>
  public void SyncIndicator()
  {
    TOraTimeStamp ts = default;
    TOraInterval Int = default;
    TOraNumber Number = default;
    int i = default, res;
    short I;
    if (FLength > 1)
    {
      switch (FDataType)
      {
        case dtLargeint:
        case dtCurrency:
        case dtFMTBCD:
        case dtSQLTimeStamp:
        case dtTimeStamp:
        case dtTimeStampTZ:
        case dtTimeStampLTZ:
        case dtIntervalYM:
        case dtIntervalDS:
        case dtNumber:
          i = FLength;
          for (res = 1; res <= i; res++)
          {
            switch (FDataType)
            {
              case dtLargeint:
              case dtCurrency:
              case dtFMTBCD:
              case dtNumber:
                Number = GetItemAsObject(res) as TOraNumber;
                if (Number != null)
                {
                  // Copies FValueSize bytes of the number into its slot: element 3 with 22-byte
                  // slots lands at offset 44.
                  JallaRel.Dac.Units.MemUtils.CopyBuffer(Number.OCINumberPtr, (IntPtr)((int)FValue + ((res - 1) * FValueSize)), (uint)FValueSize);
                  // For every numeric type except dtNumber, the object is then pointed at the
                  // slot, so later writes through it go straight into the bind buffer.
                  if (FDataType != dtNumber)
                    Number.OCINumberPtr = (IntPtr)((int)FValue + ((res - 1) * FValueSize));
                  SetIndicator(res, Marshal.ReadInt16(Number.FIndicator));
                }
                else
                {
                  // An element with no object is bound as null.
                  SetIndicator(res, (short)(-1));
                }
                break;
              case dtSQLTimeStamp:
              case dtTimeStamp:
              case dtTimeStampTZ:
              case dtTimeStampLTZ:
                ts = GetItemAsObject(res) as TOraTimeStamp;
                if (ts != null)
                {
                  // Stores the object's handle value as a 32-bit integer in the slot; for
                  // dtSQLTimeStamp the object's OCIDateTime is then set to the slot address.
                  Marshal.WriteInt32(FValue, ((res - 1) * FValueSize), (int)ts.OCIDateTime);
                  if (FDataType == dtSQLTimeStamp)
                    ts.OCIDateTime = (IntPtr)((int)FValue + ((res - 1) * FValueSize));
                  SetIndicator(res, Marshal.ReadInt16(ts.FIndicator));
                }
                else
                {
                  SetIndicator(res, (short)(-1));
                }
                break;
              case dtIntervalYM:
              case dtIntervalDS:
                Int = GetItemAsObject(res) as TOraInterval;
                if (Int != null)
                {
                  Marshal.WriteInt32(FValue, ((res - 1) * FValueSize), (int)Int.OCIInterval);
                  SetIndicator(res, Marshal.ReadInt16(Int.FIndicator));
                }
                else
                {
                  SetIndicator(res, (short)(-1));
                }
                break;
            }
          }

          break;
      }
    }
    else
    {
      // Scalar case. Number and timestamp types reach the default branch further down and return,
      // because SetObject already pointed FIndicator at their object's indicator.
      switch (FDataType)
      {
        case dtLargeint:
        case dtBlob:
        case dtMemo:
        case dtObject:
        case dtReference:
        case dtArray:
        case dtTable:
        case dtCurrency:
        case dtFMTBCD:
        case dtWideMemo:
        case dtSQLTimeStamp:
        case dtCursor:
        case dtOraBlob:
        case dtOraClob:
        case dtBFile:
        case dtCFile:
        case dtTimeStamp:
        case dtTimeStampTZ:
        case dtTimeStampLTZ:
        case dtIntervalYM:
        case dtIntervalDS:
        case dtNumber:
        case dtXML:
          // An array left in FData means no single object was set, so the indicator is left as it
          // is.
          if (Borland.Vcl.Units.Variants.VarIsArray(FData))
            return;
          // The rules below mark the value null when there is no object, when a blob has size 0,
          // when a file has an empty directory and name, or when an object has a zero instance;
          // cursors are always non-null.
          if (FData == null)
            I = (short)(-1);
          else
          {
            switch (FDataType)
            {
              case dtBlob:
              case dtMemo:
              case dtWideMemo:
              case dtOraBlob:
              case dtOraClob:
                if (((TBlob)(FData)).Size == 0)
                  I = (short)(-1);
                else
                  I = 0;
                break;
              case dtBFile:
              case dtCFile:
                if ((Borland.Delphi.Units.System.WStrCmp(((TOraFile)(FData)).FileDir, "") == 0) && (Borland.Delphi.Units.System.WStrCmp(((TOraFile)(FData)).FileName, "") == 0))
                  I = (short)(-1);
                else
                  I = 0;
                break;
              case dtObject:
              case dtReference:
              case dtArray:
              case dtTable:
              case dtXML:
                if (((TOraObject)(FData)).Instance == IntPtr.Zero)
                  I = (short)(-1);
                else
                  I = 0;
                break;
              case dtCursor:
                I = 0;
                break;
              default:
                return;
            }
          }

          break;
        default:
          // Plain scalar types are marked null only when no value buffer exists; otherwise the
          // indicator set by the setters stays.
          if (FValue == IntPtr.Zero)
            I = (short)(-1);
          else
            return;
          break;
      }

      // The indicator worked out above always goes to element 1, since this branch runs only for
      // FLength 1.
      SetIndicator(1, I);
    }
  }

  /// <summary>
  /// Returns the default value for a null element or a different type; GetItemNull does the range
  /// check through GetIndicator.
  /// </summary>
  public Borland.Delphi.TDateTime GetItemAsDateTime(int Index)
  {
    Borland.Delphi.TDateTime Result = default;
    IntPtr OraDate = default;
    if ((!GetItemNull(Index)) && (FDataType == dtDateTime))
    {
      OraDate = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
      Result = JallaRel.Odac.Units.OraClasses.OraDateToDateTime(OraDate);
    }
    else
      Result = default;
    return Result;
  }

  /// <summary>
  /// Each flat setter follows the same pattern: check the range, assign FDataType directly, call
  /// AllocBuffer, write the slot, then clear the null flag. Going around SetDataType means an
  /// existing buffer is not released.
  /// </summary>
  public void SetItemAsDateTime(int Index, Borland.Delphi.TDateTime Value)
  {
    IntPtr OraDate = default;
    CheckRange(Index);
    FDataType = dtDateTime;
    AllocBuffer();
    OraDate = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
    JallaRel.Odac.Units.OraClasses.DateTimeToOraDate(Value, OraDate);
    SetItemNull(Index, false);
  }

  /// <summary>
  /// Reads the slot's 64 bits and reinterprets them as a double, the reverse of SetItemAsFloat.
  /// </summary>
  public double GetItemAsFloat(int Index)
  {
    double Result = default;
    if ((!GetItemNull(Index)) && (FDataType == dtFloat))
      Result = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(FValue, ((Index - 1) * FValueSize)));
    else
      Result = 0;
    return Result;
  }

  public void SetItemAsFloat(int Index, double Value)
  {
    CheckRange(Index);
    FDataType = dtFloat;
    AllocBuffer();
    Marshal.WriteInt64(FValue, ((Index - 1) * FValueSize), BitConverter.DoubleToInt64Bits(Value));
    SetItemNull(Index, false);
  }

  public int GetItemAsInteger(int Index)
  {
    int Result = default;
    if ((!GetItemNull(Index)) && (FDataType == dtInteger))
      Result = Marshal.ReadInt32(FValue, ((Index - 1) * FValueSize));
    else
      Result = 0;
    return Result;
  }

  public void SetItemAsInteger(int Index, int Value)
  {
    CheckRange(Index);
    FDataType = dtInteger;
    AllocBuffer();
    Marshal.WriteInt32(FValue, ((Index - 1) * FValueSize), Value);
    SetItemNull(Index, false);
  }

  /// <summary>
  /// Currency goes through the string form of the TOraNumber: for arrays the element's object, for
  /// scalars the object in FData.
  /// </summary>
  public Borland.Delphi.Currency GetItemAsCurrency(int Index)
  {
    Borland.Delphi.Currency Result = default;
    if ((!GetItemNull(Index)) && (FDataType == dtCurrency))
    {
      if (GetLength() > 1)
        Result = Borland.Vcl.Units.SysUtils.StrToCurr(((TOraNumber)(GetItemAsObject(Index))).AsString);
      else
        Result = Borland.Vcl.Units.SysUtils.StrToCurr(GetAsNumber().AsString);
    }
    else
      Result = default;
    return Result;
  }

  /// <summary>
  /// No SetItemNull call follows here: the number object's indicator is used directly for scalars
  /// (through SetObject) and is copied by SyncIndicator for arrays.
  /// </summary>
  public void SetItemAsCurrency(int Index, Borland.Delphi.Currency Value)
  {
    TOraNumber Number = default;
    CheckRange(Index);
    FDataType = dtCurrency;
    AllocBuffer();
    if (GetLength() > 1)
      Number = GetItemAsObject(Index) as TOraNumber;
    else
      Number = GetAsNumber();
    if (Number == null)
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4510);
    Number.AsString = Borland.Vcl.Units.SysUtils.CurrToStr(Value);
  }

  /// <summary>
  /// Null or non-dtLargeint elements read as 0; otherwise the value comes from the element's or the
  /// scalar's TOraNumber.
  /// </summary>
  public long GetItemAsLargeInt(int Index)
  {
    long Result = default;
    if ((!GetItemNull(Index)) && (FDataType == dtLargeint))
    {
      if (GetLength() > 1)
        Result = ((TOraNumber)(GetItemAsObject(Index))).AsLargeInt;
      else
        Result = GetAsNumber().AsLargeInt;
    }
    else
      Result = 0L;
    return Result;
  }

  /// <summary>
  /// Same pattern as SetItemAsCurrency, writing the value through the number object's AsLargeInt.
  /// </summary>
  public void SetItemAsLargeInt(int Index, long Value)
  {
    TOraNumber Number = default;
    CheckRange(Index);
    FDataType = dtLargeint;
    AllocBuffer();
    if (GetLength() > 1)
      Number = GetItemAsObject(Index) as TOraNumber;
    else
      Number = GetAsNumber();
    if (Number == null)
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4540);
    Number.AsLargeInt = Value;
  }

  /// <summary>
  /// The BCD value goes into the element's or the scalar's TOraNumber through AsBCD; the null state
  /// follows that object as for currency.
  /// </summary>
  public void SetItemAsBcd(int Index, [System.Runtime.InteropServices.In()] Borland.Vcl.TBcd Value)
  {
    TOraNumber Number = default;
    CheckRange(Index);
    FDataType = dtFMTBCD;
    AllocBuffer();
    if (GetLength() > 1)
      Number = GetItemAsObject(Index) as TOraNumber;
    else
      Number = GetAsNumber();
    if (Number == null)
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4569);
    Number.AsBCD = Value;
  }

  /// <summary>
  /// A null element or another type yields NullSQLTimeStamp instead of leaving Value unchanged.
  /// </summary>
  public void GetItemAsSQLTimeStamp(int Index, ref Borland.Vcl.TSQLTimeStamp Value)
  {
    TOraTimeStamp ts = default;
    if ((!GetItemNull(Index)) && (FDataType == dtSQLTimeStamp))
    {
      if (GetLength() > 1)
        ts = GetItemAsObject(Index) as TOraTimeStamp;
      else
        ts = GetAsTimeStamp();
      JallaRel.Odac.Units.OraClasses.OraTimeStampToSQLTimeStamp(ts, ref Value);
    }
    else
      Value = Borland.Vcl.Units.SqlTimSt.NullSQLTimeStamp;
  }

  /// <summary>
  /// The timestamp object is pre-created by AllocBuffer, so it is only missing if FData was
  /// replaced, which the assertion catches.
  /// </summary>
  public void SetItemAsSQLTimeStamp(int Index, [System.Runtime.InteropServices.In()] Borland.Vcl.TSQLTimeStamp Value)
  {
    TOraTimeStamp ts = default;
    CheckRange(Index);
    FDataType = dtSQLTimeStamp;
    AllocBuffer();
    if (GetLength() > 1)
      ts = GetItemAsObject(Index) as TOraTimeStamp;
    else
      ts = GetAsTimeStamp();
    if (ts == null)
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4601);
    JallaRel.Odac.Units.OraClasses.SQLTimeStampToOraTimeStamp(ts, Value);
  }

  /// <summary>
  /// Narrow slots are read in place. Wide slots are first copied to a temporary ANSI string, which
  /// the finally block frees. With FConvertEOL, AddCRString fills a scratch buffer twice the source
  /// length and returns the length used.
  /// </summary>
  public string GetItemAsString(int Index)
  {
    string Result = default;
    int len = default;
    IntPtr p = default;
    bool ownsBuffer = false;
    if (!GetItemNull(Index))
    {
      switch (FDataType)
      {
        case dtString:
        case dtFixedChar:
          p = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
          break;
        case dtWideString:
        case dtFixedWideChar:
          p = Marshal.StringToHGlobalAnsi(Marshal.PtrToStringUni((IntPtr)((int)FValue + ((Index - 1) * FValueSize))));
          ownsBuffer = true;
          break;
        default:
          Result = "";
          return Result;
      }

      try
      {
        if (FConvertEOL)
        {
          IntPtr Temp = JallaRel.Dac.Units.MemUtils.AllocString(ref Result, (int)(JallaRel.Dac.Units.MemUtils.StrLen(p) << 1));
          try
          {
            len = JallaRel.Dac.Units.MemData.AddCRString(p, Temp, (int)(JallaRel.Dac.Units.MemUtils.StrLen(p)));
            Result = Marshal.PtrToStringAnsi(Temp, len);
          }
          finally
          {
            JallaRel.Dac.Units.MemUtils.FreeString(Temp);
          }
        }
        else
          Result = Marshal.PtrToStringAnsi(p);
      }
      finally
      {
        if (ownsBuffer)
          Marshal.FreeHGlobal(p);
      }
    }
    else
      Result = "";

    return Result;
  }

  /// <summary>
  /// Keeps dtFixedChar, otherwise forces dtString. The text is truncated to FValueSize-1
  /// characters: FSize 10 gives 11-byte slots and at most 10 characters. An empty Value marks the
  /// element null instead of storing it.
  /// </summary>
  public void SetItemAsString(int Index, string Value)
  {
    int len = default;
    IntPtr p = default, Str = default;
    CheckRange(Index);
    if (FDataType != dtFixedChar)
      FDataType = dtString;
    AllocBuffer();
    p = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
    if (Borland.Delphi.Units.System.WStrCmp(Value, "") != 0)
    {
      len = Value != null ? Value.Length : 0;
      if (len > (FValueSize - 1))
        len = FValueSize - 1;
      Str = Marshal.StringToHGlobalAnsi(Value);
      try
      {
        // With FConvertEOL, RemoveCRString copies from the ANSI copy into the slot and returns the
        // length it wrote, which replaces the truncated length.
        if (FConvertEOL)
          len = JallaRel.Dac.Units.MemData.RemoveCRString(Str, p, len, Value != null ? Value.Length : 0);
        else
          JallaRel.Dac.Units.MemUtils.CopyBuffer(Str, p, (uint)(len));
      }
      finally
      {
        Marshal.FreeHGlobal(Str);
      }

      // A scalar records the latest length, while an array keeps the largest length seen across
      // its elements.
      if ((FLength == 1) || (len > FLen))
        FLen = len;
      // Terminates the string at len; the extra slot byte from AllocBuffer leaves room for this
      // zero.
      Marshal.WriteByte(p, len, (byte)(0));
      SetItemNull(Index, false);
    }
    else
      SetItemNull(Index, true);
  }

  /// <summary>
  /// Unlike the other getters it does not check the null flag; SetItemNull leaves a zero
  /// terminator, so a null wide slot reads as an empty string.
  /// </summary>
  public string GetItemAsWideString(int Index)
  {
    string Result = default;
    IntPtr Temp = default, p = default;
    int len = default;
    switch (FDataType)
    {
      case dtString:
      case dtFixedChar:
        Result = GetItemAsString(Index);
        break;
      case dtWideString:
      case dtFixedWideChar:
        p = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
        if (FConvertEOL)
        {
          // The scratch buffer gets four bytes per source character, room for every character to
          // gain a companion when AddCRUnicode expands the line ends.
          Temp = Marshal.AllocHGlobal(Marshal.PtrToStringUni(p).Length << 2);
          try
          {
            len = JallaRel.Dac.Units.MemData.AddCRUnicode(p, Temp, Marshal.PtrToStringUni(p).Length);
            Result = Marshal.PtrToStringUni(Temp, len);
          }
          finally
          {
            Marshal.FreeHGlobal(Temp);
          }
        }
        else
          Result = Marshal.PtrToStringUni(p);
        break;
      default:
        Result = "";
        break;
    }

    return Result;
  }

  /// <summary>
  /// Keeps dtFixedWideChar, otherwise forces dtWideString. Two bytes are kept for the terminator,
  /// so 22-byte slots (FSize 10) take at most 10 characters.
  /// </summary>
  public void SetItemAsWideString(int Index, string Value)
  {
    int len = default;
    IntPtr p = default, Str = default;
    CheckRange(Index);
    if (FDataType != dtFixedWideChar)
      FDataType = dtWideString;
    AllocBuffer();
    p = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
    if (Borland.Delphi.Units.System.WStrCmp(Value, "") != 0)
    {
      len = Value != null ? Value.Length : 0;
      if ((len << 1) > (FValueSize - 2))
        len = (FValueSize - 2) / 2;
      Str = Marshal.StringToHGlobalUni(Value);
      try
      {
        if (FConvertEOL)
          len = JallaRel.Dac.Units.MemData.RemoveCRUnicode(Str, p, len, Value != null ? Value.Length : 0);
        else
          JallaRel.Dac.Units.MemUtils.CopyBuffer(Str, p, (uint)(len << 1));
      }
      finally
      {
        Marshal.FreeHGlobal(Str);
      }

      if ((FLength == 1) || (len > FLen))
        FLen = len;
      // Writes a 2-byte zero terminator right after len characters.
      Marshal.WriteInt16(p, len << 1, (short)0);
      SetItemNull(Index, false);
    }
    else
      SetItemNull(Index, true);
  }

  /// <summary>
  /// Booleans are stored as a 32-bit integer, 1 or 0, and any non-zero value reads back as true.
  /// </summary>
  public bool GetItemAsBoolean(int Index)
  {
    bool Result = default;
    if ((!GetItemNull(Index)) && (FDataType == dtBoolean))
      Result = Marshal.ReadInt32(FValue, ((Index - 1) * FValueSize)) != 0;
    else
      Result = false;
    return Result;
  }

  public void SetItemAsBoolean(int Index, bool Value)
  {
    CheckRange(Index);
    FDataType = dtBoolean;
    AllocBuffer();
    Marshal.WriteInt32(FValue, ((Index - 1) * FValueSize), Value ? 1 : 0);
    SetItemNull(Index, false);
  }

  /// <summary>
  /// AllocBuffer creates the variant array for array types; the object is stored at Index without a
  /// reference count change or range check.
  /// </summary>
  public void SetItemAsObject(int Index, JallaRel.Dac.TSharedObject Value)
  {
    AllocBuffer();
    Borland.Vcl.VariantHelper.set_Items(FData, new[] { Index }, Value);
  }

  /// <summary>
  /// Asserts that FData is an array and that the element is either null or a TSharedObject;
  /// otherwise the result is null.
  /// </summary>
  public TSharedObject GetItemAsObject(int Index)
  {
    TSharedObject Result = default;
    object Obj = default;
    if (!((Borland.Vcl.Units.Variants.VarIsArray(FData))))
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4783);
    Obj = Borland.Vcl.VariantHelper.get_Items(FData, new[] { Index });
    if (!((Obj == null) || (Obj is TSharedObject)))
      Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 4786);
    Result = Obj as TSharedObject;
    return Result;
  }

  /// <summary>
  /// Turns one element into a variant according to FDataType. A null dtString reads as an empty
  /// string, while other null types read as Null.
  /// </summary>
  [return: Borland.Vcl.Variant()]
  public object GetItemAsVariant(int Index)
  {
    object Result = default;
    Borland.Vcl.TBcd Bcd = default;
    ushort I = default;
    int j = default;
    Borland.Vcl.TSQLTimeStamp SQLTimeStamp = default;
    Bcd.__Initialize__();
    CheckRange(Index);
    if (GetItemNull(Index))
    {
      if (FDataType == dtString)
        Result = "";
      else
        Result = Borland.Vcl.Units.Variants.Null();
    }
    else
    {
      switch (FDataType)
      {
        case dtUnknown:
          Result = Borland.Vcl.Units.Variants.Unassigned();
          break;
        case dtString:
        case dtFixedChar:
          Result = GetItemAsString(Index);
          break;
        case dtInteger:
          Result = GetItemAsInteger(Index);
          break;
        case dtFloat:
          Result = GetItemAsFloat(Index);
          break;
        case dtDateTime:
          Result = GetItemAsDateTime(Index);
          break;
        case dtBoolean:
          Result = GetItemAsBoolean(Index);
          break;
        case dtLargeint:
          Result = GetItemAsLargeInt(Index);
          break;
        case dtBlob:
        case dtMemo:
        case dtWideMemo:
          if (((TBlob)(FData)).IsUnicode)
            Result = ((TBlob)(FData)).AsWideString;
          else
            Result = ((TBlob)(FData)).AsString;
          break;
        case dtBytes:
        case dtVarBytes:
          // Byte slots start with a 16-bit length: a prefix of 3 builds a byte array 0..2 filled
          // from slot offsets 2, 3 and 4.
          I = ((ushort)(Marshal.ReadInt16(((IntPtr)((int)FValue + ((Index - 1) * FValueSize))))));
          Result = Borland.Vcl.Units.Variants.VarArrayCreate(new[] { 0, I - 1 }, varByte);
          for (j = 0; j <= I - 1; j++)
            Borland.Vcl.VariantHelper.set_Items(Result, new[] { j }, Marshal.ReadByte(((IntPtr)((int)FValue + ((Index - 1) * FValueSize))), 2 + j));
          break;
        case dtWideString:
        case dtFixedWideChar:
          Result = GetItemAsWideString(Index);
          break;
        case dtCurrency:
          Result = GetItemAsCurrency(Index);
          break;
        case dtFMTBCD:
          GetItemAsBcd(Index, ref Bcd);
          Borland.Vcl.Units.FMTBcd.VarFMTBcdCreate(ref Result, Bcd);
          break;
        case dtSQLTimeStamp:
          GetItemAsSQLTimeStamp(Index, ref SQLTimeStamp);
          Result = Borland.Vcl.Units.SqlTimSt.VarSQLTimeStampCreate(SQLTimeStamp);
          break;
        default:
          Result = Borland.Vcl.Units.Variants.Null();
          break;
      }
    }

    return Result;
  }

  /// <summary>
  /// Arrays come back as a 1..FLength variant array of element variants; scalars come back as
  /// element 1 alone.
  /// </summary>
  [return: Borland.Vcl.Variant()]
  public override object GetValue()
  {
    object Result = default;
    int i = default, res;
    if (FLength > 1)
    {
      Result = Borland.Vcl.Units.Variants.VarArrayCreate(new[] { 1, FLength }, varVariant);
      i = FLength;
      for (res = 1; res <= i; res++)
        Borland.Vcl.VariantHelper.set_Items(Result, new[] { res }, GetItemAsVariant(res));
    }
    else
      Result = GetItemAsVariant(1);
    return Result;
  }

  public override void SetValue([System.Runtime.InteropServices.In()][Borland.Vcl.Variant()] object Value)
  {
    int i = default, res;
    // Byte parameters take a byte array or a string whole into element 1, so it is not split into
    // elements.
    if (((FDataType == dtBytes) || (FDataType == dtVarBytes)) && ((Borland.Vcl.Units.Variants.VarType(Value) == varByteArray) || (Borland.Vcl.Units.Variants.VarType(Value) == varOleStr) || (Borland.Vcl.Units.Variants.VarType(Value) == varChar)))
    {
      SetItemAsVariant(1, Value);
      return;
    }

    // The length becomes the array's high bound, so bounds 1..3 give three elements, filled from
    // low bound to high bound.
    if (Borland.Vcl.Units.Variants.VarIsArray(Value))
    {
      SetLength(Borland.Vcl.Units.Variants.VarArrayHighBound(Value, 1));
      i = Borland.Vcl.Units.Variants.VarArrayHighBound(Value, 1);
      for (res = Borland.Vcl.Units.Variants.VarArrayLowBound(Value, 1); res <= i; res++)
        SetItemAsVariant(res, Borland.Vcl.VariantHelper.get_Items(Value, new[] { res }));
    }
    else
      SetItemAsVariant(1, Value);
  }

  /// <summary>
  /// Each typed view returns FData cast to its type, or null when FData holds something else.
  /// </summary>
  public TBlob GetAsBlobRef()
  {
    TBlob Result = default;
    Result = FData as TBlob;
    return Result;
  }

  public TOraCursor GetAsCursor()
  {
    TOraCursor Result = default;
    Result = FData as TOraCursor;
    return Result;
  }

  public TOraLob GetAsOraBlob()
  {
    TOraLob Result = default;
    Result = FData as TOraLob;
    return Result;
  }

  public TOraFile GetAsBFile()
  {
    TOraFile Result = default;
    Result = FData as TOraFile;
    return Result;
  }

  public TOraTimeStamp GetAsTimeStamp()
  {
    TOraTimeStamp Result = default;
    Result = FData as TOraTimeStamp;
    return Result;
  }

  public TOraInterval GetAsInterval()
  {
    TOraInterval Result = default;
    Result = FData as TOraInterval;
    return Result;
  }

  public TOraNumber GetAsNumber()
  {
    TOraNumber Result = default;
    Result = FData as TOraNumber;
    return Result;
  }

  public override JallaRel.Dac.TSharedObject GetObject()
  {
    JallaRel.Dac.TSharedObject Result = default;
    if ((FData is JallaRel.Dac.TSharedObject))
      Result = FData as TSharedObject;
    else
      Result = null;
    return Result;
  }

  /// <summary>
  /// Does nothing when Value is already held. Otherwise it frees the current buffers, keeps a
  /// reference to Value and, for number, timestamp and interval types, points FIndicator at the
  /// object's own indicator so both share the null state. Marking the buffers allocated stops
  /// AllocBuffer from overwriting FData.
  /// </summary>
  public override void SetObject(JallaRel.Dac.TSharedObject Value)
  {
    if (!(object.Equals(Value, GetObject())))
    {
      FreeBuffer();
      FData = Value;
      if (Value != null)
      {
        Value.AddRef();
        switch (FDataType)
        {
          case dtLargeint:
          case dtCurrency:
          case dtFMTBCD:
          case dtNumber:
            FIndicator = ((TOraNumber)(Value)).FIndicator;
            break;
          case dtSQLTimeStamp:
          case dtTimeStamp:
          case dtTimeStampTZ:
          case dtTimeStampLTZ:
            FIndicator = ((TOraTimeStamp)(Value)).FIndicator;
            break;
          case dtIntervalYM:
          case dtIntervalDS:
            FIndicator = ((TOraInterval)(Value)).FIndicator;
            break;
        }
      }

      FBufferAllocated = true;
    }
  }

  /// <summary>
  /// Scalar null access goes through element 1.
  /// </summary>
  public override bool GetNull()
  {
    bool Result = default;
    Result = GetItemNull(1);
    return Result;
  }

  public override void SetNull([System.Runtime.InteropServices.In()] bool Value)
  {
    SetItemNull(1, Value);
  }

  /// <summary>
  /// Any negative indicator counts as null, and 0 or positive counts as present.
  /// </summary>
  public bool GetItemNull(int Index)
  {
    bool Result = default;
    Result = GetIndicator(Index) < 0;
    return Result;
  }

  /// <summary>
  /// Setting null writes -1, resets FLen and clears the slot so strings read empty and numbers read
  /// zero; blobs are cleared and objects are flagged IsNull. Clearing null only writes 0 and leaves
  /// the slot contents unchanged.
  /// </summary>
  public void SetItemNull(int Index, bool Value)
  {
    IntPtr P = default;
    AllocBuffer();
    if (Value)
    {
      SetIndicator(Index, (short)(-1));
      FLen = 0;
      switch (FDataType)
      {
        case dtString:
        case dtFixedChar:
          Marshal.WriteByte(FValue, ((Index - 1) * FValueSize), 0);
          break;
        case dtWideString:
        case dtFixedWideChar:
          Marshal.WriteInt16(FValue, ((Index - 1) * FValueSize), 0);
          break;
        case dtInteger:
          Marshal.WriteInt32(FValue, ((Index - 1) * FValueSize), 0);
          break;
        case dtFloat:
          Marshal.WriteInt64(FValue, ((Index - 1) * FValueSize), (long)(0));
          break;
        case dtDateTime:
          P = (IntPtr)((int)FValue + ((Index - 1) * FValueSize));
          JallaRel.Dac.Units.MemUtils.FillChar(P, FValueSize, (byte)0);
          break;
        case dtBlob:
        case dtMemo:
        case dtWideMemo:
        case dtOraBlob:
        case dtOraClob:
          ((TBlob)(FData)).Clear();
          break;
        case dtBytes:
        case dtVarBytes:
          Marshal.WriteInt16(FValue, ((Index - 1) * FValueSize), 0);
          break;
        case dtObject:
        case dtReference:
        case dtArray:
        case dtTable:
        case dtXML:
          ((TOraObject)(FData)).IsNull = true;
          break;
      }
    }
    else
      SetIndicator(Index, 0);
  }

  /// <summary>
  /// Runs the OraClasses static constructor before this type is used, so its static state is
  /// already set.
  /// </summary>
  static TOraParamDesc()
  {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle);
  }

  /// <summary>
  /// Frees each non-null element from 1 to the array's high bound, then leaves FData Unassigned so
  /// later checks no longer see an array.
  /// </summary>
  private static void FreeItems([System.Runtime.InteropServices.In()] TOraParamDesc Self)
  {
    JallaRel.Dac.TSharedObject item = default;
    int j = default, jj;
    j = Borland.Vcl.Units.Variants.VarArrayHighBound(Self.FData, 1);
    for (jj = 1; jj <= j; jj++)
    {
      item = Borland.Vcl.VariantHelper.get_Items(Self.FData, new[] { jj }) as JallaRel.Dac.TSharedObject;
      if (item != null)
        item.Free();
    }

    Self.FData = Borland.Vcl.Units.Variants.Unassigned();
  }
}
