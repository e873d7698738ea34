/*
 * TIBCParam is a parameter for InterBase-style commands that can hold a blob, an array or ADT
 * object, a fixed-width wide string or a plain value. For array and ADT types, string, variant,
 * null and clear access all go to the held TIBCArray; every other type goes to the TDAParam base.
 * CreateObject builds blob and array objects with zero handles, and DisconnectObject cuts them
 * loose from server handles. The extra type codes it checks for are kept in IBCFieldTypes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;

using Borland.Vcl;
using Borland.Delphi;
using CRField = Borland.Vcl.TField;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  [Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
  public partial class TIBCParam : TDAParam
  {
    /// <summary>
    /// Reading the blob has a side effect: a parameter with no type yet becomes ftBlob. Any other
    /// type, ftMemo included, returns null.
    /// </summary>
    internal TIBCBlob GetAsIbBlob()
    {
      if (DataType == TFieldType.ftUnknown)
        DataType = TFieldType.ftBlob;
      TIBCBlob Result;
      if (DataType == TFieldType.ftBlob)
        Result = (TIBCBlob)(FParamObject);
      else
        Result = null;

      return Result; /* function return */
    }
    /// <summary>
    /// The old object is freed before the type changes, so it is not left attached when Value
    /// replaces it.
    /// </summary>
    internal void SetAsIbBlob(TIBCBlob Value)
    {
      FreeObject();
      DataType = TFieldType.ftBlob;
      ParamObject = Value;
    }
    /// <summary>
    /// An untyped parameter becomes ftIBCArray. ftADT and ftIBCArray both keep their object as a
    /// TIBCArray, so either one returns it.
    /// </summary>
    internal TIBCArray GetAsArray()
    {
      if (DataType == TFieldType.ftUnknown)
        DataType = IBCFieldTypes.ftIBCArray;

      TIBCArray Result;
      if (DataType == TFieldType.ftADT || DataType == IBCFieldTypes.ftIBCArray)
        Result = (TIBCArray)(FParamObject);
      else
        Result = null;

      return Result; /* function return */
    }
    internal void SetAsArray(TIBCArray Value)
    {
      FreeObject();
      // An existing ftADT type is kept. Any other type is replaced by ftIBCArray.
      if (DataType != TFieldType.ftADT && DataType != IBCFieldTypes.ftIBCArray)
        DataType = IBCFieldTypes.ftIBCArray;

      ParamObject = Value;
    }
    /// <summary>
    /// Decides which types keep their value in a parameter object rather than a plain value. The
    /// two range checks depend on the declared order of TFieldType. Of the custom codes,
    /// ftIBCObject and ftIBCArray count as object types and ftIBCFixedWideChar does not.
    /// </summary>
    protected override bool IsObjectDataType(TFieldType DataType)
    {
      bool Result;
      Result = ((DataType >= TFieldType.ftBlob && DataType <= TFieldType.ftMemo) || (DataType >= TFieldType.ftADT && DataType <= TFieldType.ftArray) || DataType == TFieldType.ftTimeStamp || DataType == TFieldType.ftWideMemo);
      if (!Result)
        switch (DataType)
        {
          case IBCFieldTypes.ftIBCObject: Result = true; break;
          case IBCFieldTypes.ftIBCArray: Result = true; break;
        }
      return Result; /* function return */
    }
    /// <summary>
    /// Forwards to the base parameterless overload so TIBCSQL can ask this about a parameter's
    /// current type.
    /// </summary>
    protected internal bool IsObjectDataType()
    {
      return base.IsObjectDataType(); /* function return */
    }
    /// <summary>
    /// Only string and byte types report a size. For example, an ftInteger parameter returns 0
    /// whatever size it stores.
    /// </summary>
    protected override int GetSize()
    {
      int Result;
      if ((DataType == TFieldType.ftString) || (DataType == TFieldType.ftFixedChar) || (DataType == TFieldType.ftWideString) ||
          (DataType == IBCFieldTypes.ftIBCFixedWideChar) || (DataType == TFieldType.ftBytes) || (DataType == TFieldType.ftVarBytes))
      {
        Result = base.GetSize();
      }
      else
        Result = 0;
      return Result; /* function return */
    }
    protected override string GetAsString()
    {
      string Result;
      if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
        Result = ((FParamObject as TIBCArray).AsString);
      else
        Result = base.GetAsString();

      return Result; /* function return */
    }
    /// <summary>
    /// Byte and fixed-char values go through the Value setter instead of base.SetAsString. Fixed
    /// wide char values go through AsWideString.
    /// </summary>
    protected override void SetAsString(string Value)
    {
      switch (DataType)
      {
        case TFieldType.ftBytes:
        case TFieldType.ftVarBytes:
        case TFieldType.ftFixedChar:
          base.Value = Value;
          break;
        default:
          if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
            (FParamObject as TIBCArray).AsString = Value;
          else
            if (DataType == IBCFieldTypes.ftIBCFixedWideChar)
              AsWideString = Value;
            else
              base.SetAsString(Value);
          break;
      }
    }
    [return: Borland.Vcl.Variant]
    protected override object GetAsVariant()
    {
      object Result;
      if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
        Result = ((FParamObject as TIBCArray).Items);
      else
        Result = base.GetAsVariant();

      return Result; /* function return */
    }
    /// <summary>
    /// When this is an object type and the variant reports type code 12, the value is taken as a
    /// TSharedObject. If the cast gives null, EAssertionFailed is raised.
    /// </summary>
    protected override void SetAsVariant([In] [Borland.Vcl.Variant] object Value)
    {
      if (IsObjectDataType() && Borland.Vcl.Units.Variants.VarType(Value) == 12)
      {
        ParamObject = Value as TSharedObject;

        if (ParamObject == null)
          throw new Borland.Vcl.EAssertionFailed("Assertion failure");
      }
      else
        if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
          (FParamObject as TIBCArray).Items = Value;
        else
          base.SetAsVariant(Value);
    }
    protected override bool GetIsNull()
    {
      bool Result;
      if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
        Result = ((FParamObject as TIBCArray).IsNull);
      else
        Result = base.GetIsNull();

      return Result; /* function return */
    }
    /// <summary>
    /// May only run while no object is held. Blob and array objects are created with both handle
    /// arguments set to IntPtr.Zero, and every other type is left to the base.
    /// </summary>
    protected override void CreateObject()
    {
      if (FParamObject != null)
        throw new Borland.Vcl.EAssertionFailed("Assertion failure");
      switch (DataType)
      {
        case TFieldType.ftBlob:
          FParamObject = new TIBCBlob(IntPtr.Zero, IntPtr.Zero);
          break;
        case TFieldType.ftADT:
        case IBCFieldTypes.ftIBCArray:
          FParamObject = new TIBCArray(IntPtr.Zero, IntPtr.Zero);
          break;
        default:
          base.CreateObject();
          break;
      }
    }
    /// <summary>
    /// TIBCParams.Disconnect calls this for every parameter. A blob frees its server blob. An array
    /// loses its descriptor and its ArrayID is set to 0. Other types, and a parameter with no
    /// object, are left untouched.
    /// </summary>
    protected internal void DisconnectObject()
    {
      if (FParamObject != null)
        switch (DataType)
        {
          case TFieldType.ftBlob:
            (FParamObject as TIBCBlob).FreeBlob();
            break;
          case TFieldType.ftADT:
          case IBCFieldTypes.ftIBCArray:
            TIBCArrayUtils.SetArrayDesc(TIBCArrayUtils.@MetaTIBCArrayUtils.@Instance, FParamObject as TIBCArray, IntPtr.Zero);
            (FParamObject as TIBCArray).ArrayID = 0;
            break;
        }
    }
    /// <summary>
    /// Re-exposes the base object so TIBCSQL can read it and bind it to command descriptors.
    /// </summary>
    protected internal TSharedObject ParamObject
    {
      set
      {
        base.ParamObject = value;
      }
      get
      {
        return base.ParamObject; /* property getter */
      }
    }
    public override void Destroy()
    {
      // The Disposed_ flag makes repeated calls free the object and destroy the base only once.
      if (!Disposed_)
      {
        FreeObject();
        base.Destroy();
        Disposed_ = true;
      }
    }
    public override void Clear()
    {
      // An array is marked null in place instead of going through base.Clear, so the array object
      // stays.
      if (DataType == IBCFieldTypes.ftIBCArray || DataType == TFieldType.ftADT)
        (FParamObject as TIBCArray).IsNull = true;
      else
        base.Clear();
    }
    /// <summary>
    /// A fixed-char wide string field gives the parameter ftIBCFixedWideChar. A null value then
    /// clears it and any other value is assigned. Every other field goes to the base.
    /// </summary>
    public override void AssignFieldValue(CRField Field, [In] [Borland.Vcl.Variant] object Value)
    {
      switch (Field.DataType)
      {
        case TFieldType.ftWideString:
          switch ((Field as TStringField).FixedChar)
          {
            case true:
              DataType = IBCFieldTypes.ftIBCFixedWideChar;
              if (Borland.Vcl.Units.Variants.VarIsNull(Value))
                Clear();
              else
                this.Value = Value;
              break;
            case false:
              base.AssignFieldValue(Field, Value);
              break;
          }
          break;
        default:
          base.AssignFieldValue(Field, Value);
          break;
      }
    }
    public void SetBlobData(IntPtr Buffer, int Size)
    {
      // A negative size writes nothing.
      int Len = Size;

      // For example, Size -5 becomes 0, so the blob is set to ftBlob and emptied but gets no
      // bytes.
      if (Len < 0)
        Len = 0;

      // The bytes are written to the blob as they are, not read as text, so non-text data is not
      // changed.
      SetDataType(TFieldType.ftBlob);
      // The blob is cleared before writing at offset 0, so it holds only the new bytes and none of
      // any longer earlier content.
      AsBlobRef.Clear();
      AsBlobRef.Write(0, (uint)Len, Buffer);
    }
    public TIBCParam(TCollection Collection)
      : base(Collection)
    {
    }
    public TIBCParam(TParams AParams, TParamType AParamType)
      : base(AParams, AParamType)
    {
    }
    /// <summary>
    /// Hidden from the designer. Reading it may change DataType, as GetAsIbBlob shows.
    /// </summary>
    [Browsable(false)]
    public TIBCBlob AsIbBlob
    {
      set
      {
        SetAsIbBlob(value);
      }
      get
      {
        return GetAsIbBlob(); /* property getter */
      }
    }
    [Browsable(false)]
    public TIBCArray AsArray
    {
      set
      {
        SetAsArray(value);
      }
      get
      {
        return GetAsArray(); /* property getter */
      }
    }

    /// <summary>
    /// Makes sure the IBC class constructor has run before TIBCParam is first used.
    /// </summary>
    static TIBCParam()
    {
      RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
    }

  }

  /// <summary>
  /// Extra field-type codes cast into TFieldType. The IBC-specific branches in TIBCParam and
  /// TIBCSQL compare against them.
  /// </summary>
  internal static class IBCFieldTypes
  {
    public const TFieldType ftIBCObject = (TFieldType)108;
    public const TFieldType ftIBCFixedWideChar = (TFieldType)109;
    public const TFieldType ftIBCArray = (TFieldType)110;
  }

}
