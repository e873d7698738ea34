/*
 * Maps column definitions between a VCL field type and a coarser five-way column data type, and
 * provides static helpers that read and write a loader's design-create flag and resolve its
 * connection. DataType has no storage of its own: reading it converts FFieldType through
 * GetDataType, and writing it picks a representative field type in SetDataType, so the two
 * properties never disagree. The Utils class takes a metaclass argument plus the target loader on
 * each static call, and its object helpers forward to TObjectHelper. Both static constructors
 * first run the DALoader unit's class constructor, so unit initialisation precedes any use of
 * these types.
 */
using JallaRel.Dac.Units;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Dac
{
  [TUnitName("JallaRel.Dac.DALoader")]
  public partial class TDAColumn : TCollectionItem
  {
    internal string FName;
    internal TFieldType FFieldType = default(TFieldType);
    
    static TDAColumn()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DALoader).TypeHandle);
    }
    
    protected internal virtual TDAColumnDataType GetDataType()
    {
      TDAColumnDataType result;
      // The mapping is many-to-one and loses detail: ftCurrency and ftBCD both report ctFloat,
      // while ftTimeStamp and ftGuid report ctString rather than ctDate.
      switch (FieldType)
      {
        case TFieldType.ftString:
        case TFieldType.ftMemo:
        case TFieldType.ftFmtMemo:
        case TFieldType.ftFixedChar:
        case TFieldType.ftWideString:
        case TFieldType.ftGuid:
        case TFieldType.ftTimeStamp:
        case TFieldType.ftWideMemo:
          result = TDAColumnDataType.ctString;
          break;
        case TFieldType.ftSmallint:
        case TFieldType.ftInteger:
        case TFieldType.ftWord:
        case TFieldType.ftAutoInc:
          result = TDAColumnDataType.ctInteger;
          break;
        case TFieldType.ftLargeint:
          // ftLargeint alone yields ctUInteger, and SetDataType(ctUInteger) maps back to
          // ftLargeint, so this pair round-trips exactly.
          result = TDAColumnDataType.ctUInteger;
          break;
        case TFieldType.ftFloat:
        case TFieldType.ftCurrency:
        case TFieldType.ftBCD:
        case TFieldType.ftFMTBcd:
          result = TDAColumnDataType.ctFloat;
          break;
        case TFieldType.ftDate:
        case TFieldType.ftTime:
        case TFieldType.ftDateTime:
          result = TDAColumnDataType.ctDate;
          break;
        default:
          // Any field type not listed, for example ftBoolean or ftBlob, falls back to ctString.
          result = TDAColumnDataType.ctString;
          break;
      }
      return result;
    }
    
    protected internal virtual void SetDataType(TDAColumnDataType Value)
    {
      // Each data type picks one representative field type, so a round trip can change the field
      // type: ftCurrency read as ctFloat and written back becomes ftFloat. A value outside the
      // five cases leaves FieldType unchanged.
      switch (Value)
      {
        case TDAColumnDataType.ctString:
          FieldType = TFieldType.ftString;
          break;
        case TDAColumnDataType.ctDate:
          FieldType = TFieldType.ftDateTime;
          break;
        case TDAColumnDataType.ctInteger:
          FieldType = TFieldType.ftInteger;
          break;
        case TDAColumnDataType.ctUInteger:
          FieldType = TFieldType.ftLargeint;
          break;
        case TDAColumnDataType.ctFloat:
          FieldType = TFieldType.ftFloat;
          break;
      }
    }
    
    protected internal virtual void SetFieldType(TFieldType Value)
    {
      // Stores the value without validation, so any TFieldType is accepted, including ones that
      // GetDataType can only report as ctString.
      FFieldType = Value;
    }
    
    public TDAColumnDataType DataType
    {
      get
      {
        TDAColumnDataType result;
        result = GetDataType();
        return result;
      }
      set
      {
        SetDataType(value);
      }
    }
    
    protected internal override string GetDisplayName()
    {
      string result;
      // Returns FName as is, so an unnamed column shows an empty display name in collection
      // editors.
      result = FName;
      return result;
    }
    
    public TDAColumn(TCollection Collection) : base(Collection)
    {
      // Matches the DefaultValue attribute on FieldType, so designers treat a new column's
      // ftString as the default and do not persist it.
      FFieldType = TFieldType.ftString;
    }
    
    [Browsable(true)]
    public string Name
    {
      get
      {
        string result;
        result = FName;
        return result;
      }
      set
      {
        FName = value;
      }
    }
    
    [Browsable(true)]
    [DefaultValue(TFieldType.ftString)]
    public TFieldType FieldType
    {
      get
      {
        TFieldType result;
        result = FFieldType;
        return result;
      }
      set
      {
        SetFieldType(value);
      }
    }
  }
  
  [TUnitName("JallaRel.Dac.DALoader")]
  public partial class TDALoaderUtils
  {
    [TMethod(4u)]
    public static void SetDesignCreate(TDALoaderUtils.MetaClass Self, TDALoader Obj, bool Value)
    {
      // Writes the loader's FDesignCreate field directly; the Self metaclass argument is not used.
      Obj.FDesignCreate = Value;
    }
    
    [TMethod(4u)]
    public static bool GetDesignCreate(TDALoaderUtils.MetaClass Self, TDALoader Obj)
    {
      bool result;
      result = Obj.FDesignCreate;
      return result;
    }
    
    [TMethod(4u)]
    public static TCustomDAConnection UsedConnection(TDALoaderUtils.MetaClass Self, TDALoader Obj)
    {
      TCustomDAConnection result;
      // Delegates to the loader's own UsedConnection and returns its result unchanged, with no
      // extra checks here.
      result = Obj.UsedConnection();
      return result;
    }
    
    public void Free()
    {
      // Forwards to TObjectHelper, the same way TCRServerEnumerator provides its object methods.
      TObjectHelper.Free(this);
    }
    
    [return:TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public __na21253d601aa31a4612b438b ClassType()
    {
      return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(TDALoaderUtils.MetaClass Self)
    {
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(TDALoaderUtils.MetaClass Self, [In]string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return:TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(TDALoaderUtils.MetaClass Self)
    {
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static Type ClassInfo(TDALoaderUtils.MetaClass Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(TDALoaderUtils.MetaClass Self, __na21253d601aa31a4612b438b AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static MemberInfo MethodAddress(TDALoaderUtils.MetaClass Self, [In]string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(TDALoaderUtils.MetaClass Self, MemberInfo ACode)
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
    
    static TDALoaderUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DALoader).TypeHandle);
    }
    
    public TDALoaderUtils()
    {
    }
  }
}
