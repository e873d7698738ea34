/*
 * Provides the IBC-specific pieces that plug into the generic Dac data access classes.
 * TIBCDataSetOptions keeps boolean options for its owning dataset; most setters store the value in
 * a field and pass it to the owner's FIRecordSet or FICommand through SetProp with a numeric code,
 * and some first require the dataset to be inactive. TIBCConnectionParameters holds connection
 * settings, copies them onto another instance and compares them. TIBCUpdateSQL gives the base
 * class the IBC dataset and SQL metaclasses. TIBCDbKeyField shows a byte field as hexadecimal
 * text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.IbDac
{
  [TUnitNameAttribute("JallaRel.IbDac.IBC")]
  public partial class TIBCDataSetOptions : Dac.TDADataSetOptions 
  {
    /// <summary>
    /// Each code names one option in the SetProp calls below. FAutoClose, FFieldsAsString,
    /// FDeferredBlobRead, FComplexArrayFields, FDeferredArrayRead and FBooleanDomainFields go to
    /// the owner's record set, while FCacheBlobs, FStreamedBlobs and FCacheArrays go to its
    /// command.
    /// </summary>
    private const int prAutoClose = 80;
    private const int prFieldsAsString = 90;
    private const int prDeferredBlobRead = 91;
    private const int prStreamedBlobs = 92;
    private const int prCacheBlobs = 93;
    private const int prComplexArrayFields = 94;
    private const int prCacheArrays = 95;
    private const int prDeferredArrayRead = 96;
    private const int prBooleanDomain = 97;

    /// <summary>
    /// These backing fields are what the getters return. FDefaultValues is the only one that is
    /// stored locally and never passed to the owner.
    /// </summary>
    internal bool FFieldsAsString;
    internal bool FDefaultValues;
    internal bool FAutoClose;
    internal bool FDeferredBlobRead;
    internal bool FCacheBlobs;
    internal bool FStreamedBlobs;
    internal bool FComplexArrayFields;
    internal bool FDeferredArrayRead;
    internal bool FCacheArrays;
    internal bool FBooleanDomainFields;
    /// <summary>
    /// Stores the value first, then forwards it. The cast assumes FOwner is a TCustomIBCDataSet:
    /// any other type makes it throw InvalidCastException.
    /// </summary>
    internal void SetAutoClose([In] bool Value) 
    {
      FAutoClose = Value;
      ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prAutoClose, 
        FAutoClose);
    }

    internal void SetFieldsAsString([In] bool Value) 
    {
      FFieldsAsString = Value;
      ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prFieldsAsString, 
        FFieldsAsString);
    }

    internal void SetDeferredBlobRead(bool Value) 
    {
      FDeferredBlobRead = Value;
      ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prDeferredBlobRead, 
        FDeferredBlobRead);
    }

    /// <summary>
    /// CheckInactive runs before the field changes, so if it throws, the stored value stays as it
    /// was. There is no equality test, so the check also runs when the value is unchanged,
    /// including the constructor's call.
    /// </summary>
    internal void SetCacheBlobs(bool Value) 
    {
      ((TCustomIBCDataSet)FOwner).CheckInactive();
      FCacheBlobs = Value;
      ((TCustomIBCDataSet)FOwner).FICommand.SetProp(prCacheBlobs, 
        FCacheBlobs);
    }

    internal void SetStreamedBlobs(bool Value) 
    {
      FStreamedBlobs = Value;
      ((TCustomIBCDataSet)FOwner).FICommand.SetProp(prStreamedBlobs, 
        FStreamedBlobs);
    }

    /// <summary>
    /// Setting the current value again does nothing. A real change first checks that the dataset is
    /// inactive and unprepares it, and only then stores and forwards the flag. For example, the
    /// constructor's move from the initial false to true runs both CheckInactive and UnPrepare on
    /// the owner.
    /// </summary>
    internal void SetComplexArrayFields(bool Value) 
    {
      if (Value != FComplexArrayFields) {
        ((TCustomIBCDataSet)FOwner).CheckInactive();
        ((TCustomIBCDataSet)FOwner).UnPrepare();
        FComplexArrayFields = Value;
        ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prComplexArrayFields, 
          FComplexArrayFields);
      }
    }

    internal void SetDeferredArrayRead(bool Value) 
    {
      FDeferredArrayRead = Value;
      ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prDeferredArrayRead, 
        FDeferredArrayRead);
    }

    /// <summary>
    /// A real change requires an inactive dataset before the field and the command property are
    /// updated. Setting the same value again is a no-op.
    /// </summary>
    internal void SetCacheArrays(bool Value) 
    {
      if (Value != FCacheArrays) {
        ((TCustomIBCDataSet)FOwner).CheckInactive();
        FCacheArrays = Value;
        ((TCustomIBCDataSet)FOwner).FICommand.SetProp(prCacheArrays, 
          FCacheArrays);
      }
    }

    /// <summary>
    /// Forwards the value before storing it, unlike the other setters. If CheckInactive or SetProp
    /// throws, FBooleanDomainFields keeps its old value.
    /// </summary>
    internal void SetBooleanDomainFields(bool Value) 
    {
      if (Value != FBooleanDomainFields) {
        ((TCustomIBCDataSet)FOwner).CheckInactive();
        ((TCustomIBCDataSet)FOwner).FIRecordSet.SetProp(prBooleanDomain, 
          Value);
        FBooleanDomainFields = Value;
      }
    }

    /// <summary>
    /// The base options are copied first. The IBC options are then assigned through Dest's property
    /// setters, so Dest's own checks, UnPrepare call and SetProp forwarding all run against Dest's
    /// owner.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest) 
    {
      base.AssignTo(Dest);
      if (Dest is TIBCDataSetOptions) {
        ((TIBCDataSetOptions)Dest).AutoClose = AutoClose;
        ((TIBCDataSetOptions)Dest).FieldsOrigin = FieldsOrigin;
        ((TIBCDataSetOptions)Dest).DefaultValues = DefaultValues;
        ((TIBCDataSetOptions)Dest).FieldsAsString = FieldsAsString;
        ((TIBCDataSetOptions)Dest).CacheBlobs = CacheBlobs;
        ((TIBCDataSetOptions)Dest).StreamedBlobs = StreamedBlobs;
        ((TIBCDataSetOptions)Dest).DeferredBlobRead = DeferredBlobRead;
        ((TIBCDataSetOptions)Dest).CacheArrays = CacheArrays;
        ((TIBCDataSetOptions)Dest).DeferredArrayRead = DeferredArrayRead;
        ((TIBCDataSetOptions)Dest).ComplexArrayFields = ComplexArrayFields;
      }
    }

    /// <summary>
    /// The four options are set through their setters, so the owner's record set and command
    /// receive the values while the options are being constructed. These values match the
    /// DefaultValue(true) attributes below.
    /// </summary>
    public TIBCDataSetOptions(Dac.TCustomDADataSet Owner) :
      base(Owner) 
    {
      CacheBlobs = true;
      CacheArrays = true;
      DeferredArrayRead = true;
      ComplexArrayFields = true;
      PrepareUpdateSQL = true;
    }

    /// <summary>
    /// DefaultValue only tells the designer which value need not be saved; it assigns nothing. The
    /// initial value of a true default comes from the constructor.
    /// </summary>
    [DefaultValue(false), Browsable(true)]
    public bool AutoClose 
    {
      get
      {
        return FAutoClose;
      }
      [param: In]
      set
      {
        SetAutoClose(value);
      }
    }

    /// <summary>
    /// Only stored here; nothing is sent to the owner's record set or command.
    /// </summary>
    [DefaultValue(false), Browsable(true)]
    public bool DefaultValues 
    {
      get
      {
        return FDefaultValues;
      }
      set
      {
        FDefaultValues = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public bool FieldsAsString 
    {
      get
      {
        return FFieldsAsString;
      }
      [param: In]
      set
      {
        SetFieldsAsString(value);
      }
    }

    [DefaultValue(false), Browsable(true)]
    public bool DeferredBlobRead 
    {
      get
      {
        return FDeferredBlobRead;
      }
      set
      {
        SetDeferredBlobRead(value);
      }
    }

    [DefaultValue(true), Browsable(true)]
    public bool CacheBlobs 
    {
      get
      {
        return FCacheBlobs;
      }
      set
      {
        SetCacheBlobs(value);
      }
    }

    [DefaultValue(false), Browsable(true)]
    public bool StreamedBlobs 
    {
      get
      {
        return FStreamedBlobs;
      }
      set
      {
        SetStreamedBlobs(value);
      }
    }

    [Browsable(true), DefaultValue(true)]
    public bool ComplexArrayFields 
    {
      get
      {
        return FComplexArrayFields;
      }
      set
      {
        SetComplexArrayFields(value);
      }
    }

    [DefaultValue(true), Browsable(true)]
    public bool DeferredArrayRead 
    {
      get
      {
        return FDeferredArrayRead;
      }
      set
      {
        SetDeferredArrayRead(value);
      }
    }

    [DefaultValue(true), Browsable(true)]
    public bool CacheArrays 
    {
      get
      {
        return FCacheArrays;
      }
      set
      {
        SetCacheArrays(value);
      }
    }

    [DefaultValue(false), Browsable(true)]
    public bool BooleanDomainFields 
    {
      get
      {
        return FBooleanDomainFields;
      }
      set
      {
        SetBooleanDomainFields(value);
      }
    }

    /// <summary>
    /// Re-declared with new so the designer attributes can be attached. The getter and setter pass
    /// straight through to the base property.
    /// </summary>
    [DefaultValue(false), Browsable(true)]
    public new bool SetFieldsReadOnly 
    {
      get
      {
        return base.SetFieldsReadOnly;
      }
      set
      {
        base.SetFieldsReadOnly = value;
      }
    }

    [DefaultValue(true), Browsable(true)]
    public new bool RequiredFields 
    {
      get
      {
        return base.RequiredFields;
      }
      set
      {
        base.RequiredFields = value;
      }
    }

    /// <summary>
    /// Declared without designer attributes. stored_FieldsOrigin below reports its current value.
    /// </summary>
    public new bool FieldsOrigin 
    {
      get
      {
        return base.FieldsOrigin;
      }
      set
      {
        base.FieldsOrigin = value;
      }
    }

    /// <summary>
    /// Returns true exactly when FieldsOrigin is true.
    /// </summary>
    public new bool stored_FieldsOrigin() 
    {
      return FieldsOrigin;
    }

    [DefaultValue(true), Browsable(true)]
    public new bool StrictUpdate 
    {
      get
      {
        return base.StrictUpdate;
      }
      set
      {
        base.StrictUpdate = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool NumberRange 
    {
      get
      {
        return base.NumberRange;
      }
      set
      {
        base.NumberRange = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool QueryRecCount 
    {
      get
      {
        return base.QueryRecCount;
      }
      set
      {
        base.QueryRecCount = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool AutoPrepare 
    {
      get
      {
        return base.AutoPrepare;
      }
      set
      {
        base.AutoPrepare = value;
      }
    }

    [DefaultValue(true), Browsable(true)]
    public new bool TrimFixedChar 
    {
      get
      {
        return base.TrimFixedChar;
      }
      set
      {
        base.TrimFixedChar = value;
      }
    }

    [DefaultValue(true), Browsable(true)]
    public new bool LongStrings 
    {
      get
      {
        return base.LongStrings;
      }
      set
      {
        base.LongStrings = value;
      }
    }

    [Browsable(true), DefaultValue(true)]
    public new bool RemoveOnRefresh 
    {
      get
      {
        return base.RemoveOnRefresh;
      }
      set
      {
        base.RemoveOnRefresh = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool FlatBuffers 
    {
      get
      {
        return base.FlatBuffers;
      }
      [param: In]
      set
      {
        base.FlatBuffers = value;
      }
    }

    /// <summary>
    /// The one integer option here. Its default is 0, and it is passed through unchanged to the
    /// base.
    /// </summary>
    [DefaultValue(0), Browsable(true)]
    public new int DetailDelay 
    {
      get
      {
        return base.DetailDelay;
      }
      set
      {
        base.DetailDelay = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool LocalMasterDetail 
    {
      get
      {
        return base.LocalMasterDetail;
      }
      set
      {
        base.LocalMasterDetail = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool CacheCalcFields 
    {
      get
      {
        return base.CacheCalcFields;
      }
      set
      {
        base.CacheCalcFields = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool FullRefresh 
    {
      get
      {
        return base.FullRefresh;
      }
      set
      {
        base.FullRefresh = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool QuoteNames 
    {
      get
      {
        return base.QuoteNames;
      }
      set
      {
        base.QuoteNames = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool ReturnParams 
    {
      get
      {
        return base.ReturnParams;
      }
      set
      {
        base.ReturnParams = value;
      }
    }

    [DefaultValue(false), Browsable(true)]
    public new bool UpdateAllFields 
    {
      get
      {
        return base.UpdateAllFields;
      }
      set
      {
        base.UpdateAllFields = value;
      }
    }

    /// <summary>
    /// Forces the class constructor of Units.IBC to run before this type is first used.
    /// </summary>
    static TIBCDataSetOptions()
    {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }

  }

  [TUnitNameAttribute("JallaRel.IbDac.IBCConnectionPool")]
  public partial class TIBCConnectionParameters : Dac.TCRConnectionParameters, IDisposable 
  {
    /// <summary>
    /// Connection settings compared by Equals and copied by AssignTo. DBParams is created in the
    /// constructor and freed in Dispose.
    /// </summary>
    public string Database;
    public TStringList DBParams;
    public string Charset;
    public int SQLDialect;
    public bool UseUnicode;
    public string Role;
    /// <summary>
    /// Set by Dispose so that later calls skip freeing DBParams again.
    /// </summary>
    protected internal bool Disposed_;
    /// <summary>
    /// Subclass fields are copied before the base ones. DBParams.Assign fills the list Dest already
    /// owns rather than handing Dest this instance's list.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest) 
    {
      if (Dest is TIBCConnectionParameters) {
        ((TIBCConnectionParameters)Dest).DBParams.Assign(DBParams);
        ((TIBCConnectionParameters)Dest).Database = Database;
        ((TIBCConnectionParameters)Dest).Charset = Charset;
        ((TIBCConnectionParameters)Dest).SQLDialect = SQLDialect;
        ((TIBCConnectionParameters)Dest).UseUnicode = UseUnicode;
        ((TIBCConnectionParameters)Dest).Role = Role;
      }
      base.AssignTo(Dest);
    }

    /// <summary>
    /// DBParams is never null after construction until Dispose frees it.
    /// </summary>
    public TIBCConnectionParameters() 
    {
      DBParams = new TStringList();
    }

    /// <summary>
    /// Repeated calls are harmless: only the first one frees DBParams. The field itself is not
    /// cleared afterwards.
    /// </summary>
    public virtual void Dispose() 
    {
      if (!Disposed_) {
        TObjectHelper.Free(DBParams);
        Disposed_ = true;
      }
    }

    /// <summary>
    /// When the base comparison fails or Obj is not a TIBCConnectionParameters, the base result is
    /// returned as is. Database and Charset ignore case, so "Db1" equals "DB1", while Role is
    /// compared ordinally, so "admin" differs from "ADMIN". DBParams is compared by
    /// CompareParamLists.
    /// </summary>
    public override bool Equals(Dac.TCRConnectionParameters Obj) 
    {
      bool Result = base.Equals(Obj);
      if (Result && Obj is TIBCConnectionParameters) {
        TIBCConnectionParameters its = (TIBCConnectionParameters)Obj;
        Result = ((Borland.Vcl.Units.SysUtils.AnsiCompareText(Database, its.Database) == 
          0) && (Borland.Vcl.Units.SysUtils.AnsiCompareText(Charset, its.Charset) == 0) && 
          (SQLDialect == its.SQLDialect) && (UseUnicode == its.UseUnicode) &&
          (string.CompareOrdinal(Role, its.Role) == 0) && 
          (Units.IBCConnectionPool.CompareParamLists(DBParams, its.DBParams)));
      }
      return Result;
    }

    /// <summary>
    /// Forces the class constructor of Units.IBCConnectionPool to run before this type is first
    /// used.
    /// </summary>
    static TIBCConnectionParameters()
    {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBCConnectionPool).TypeHandle);
    }

  }

  [TUnitNameAttribute("JallaRel.IbDac.IBC")]
  public partial class TIBCUpdateSQL : Dac.TCustomDAUpdateSQL 
  {
    /// <summary>
    /// Hands the base class the TCustomIBCDataSet metaclass singleton as its dataset class.
    /// </summary>
    protected override Dac.TCustomDADataSet.MetaTCustomDADataSet 
      DataSetClass() 
    {
      Dac.TCustomDADataSet.MetaTCustomDADataSet Result = 
        TCustomIBCDataSet.MetaTCustomIBCDataSet.Instance;
      return Result;
    }

    /// <summary>
    /// Hands the base class the TIBCSQL metaclass singleton as its SQL class.
    /// </summary>
    protected override Dac.TCustomDASQL.MetaTCustomDASQL 
      SQLClass() 
    {
      Dac.TCustomDASQL.MetaTCustomDASQL Result = 
        TIBCSQL.MetaTIBCSQL.Instance;
      return Result;
    }

    static TIBCUpdateSQL()
    {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }

    public TIBCUpdateSQL(System.ComponentModel.Component Owner) :
      base(Owner) 
    {
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.IBC")]
  public partial class TIBCDbKeyField : TBytesField 
  {
    /// <summary>
    /// DisplayText is ignored, so display text and edit text are the same hex string.
    /// </summary>
    protected internal override void GetText(ref string Text, 
      bool DisplayText) 
    {
      Text = GetAsString();
    }

    /// <summary>
    /// Returns an empty string for a null field. Otherwise the bytes are copied into unmanaged
    /// memory and read in 4-byte groups, each formatted as 8 hex digits. Size / 4 rounds down: Size
    /// 8 gives two groups (16 digits), while Size 6 gives one group, and its last 2 bytes are not
    /// shown. ReadInt32 uses native byte order, so on little-endian machines bytes 01 02 03 04
    /// appear as "04030201".
    /// </summary>
    protected internal override string GetAsString() 
    {
      int i;
      int j;
      StringBuilder hexText;
      var Result = "";
      if (!base.IsNull) {
        IntPtr keyBuffer = Marshal.AllocHGlobal(base.Size + 1);
        // The capacity of two characters per byte fits the longest possible output.
        hexText = new StringBuilder(base.Size << 1);
        try	{
          base.GetData(keyBuffer, true);
          IntPtr groupPtr = keyBuffer;
          j = base.Size / 4;
          for (i = 1; i <= j; i++) {
            hexText.Append(
              Borland.Vcl.Units.SysUtils.IntToHex(Marshal.ReadInt32(groupPtr), 8));
            // Advances the pointer using 64-bit arithmetic, so addresses above 32 bits are kept
            // whole.
            groupPtr = new IntPtr(groupPtr.ToInt64() + 4);
          }
          Result = hexText.ToString();
        }
        finally {
          Marshal.FreeHGlobal(keyBuffer);
          TObjectHelper.Free(hexText);
        }
      }
      return Result;
    }

    /// <summary>
    /// Sets the field's data type to ftBytes when it is created.
    /// </summary>
    public TIBCDbKeyField(System.ComponentModel.Component Owner) :
      base(Owner) 
    {
      SetDataType(TFieldType.ftBytes);
    }

    /// <summary>
    /// Forces the class constructor of Units.IBC to run before this type is first used.
    /// </summary>
    static TIBCDbKeyField()
    {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }

  }
}
