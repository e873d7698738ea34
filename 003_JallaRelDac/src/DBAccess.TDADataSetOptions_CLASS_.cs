/*
 * Holds the option flags of one TCustomDADataSet and passes most changes straight on to that
 * owner: its field definitions, its data, its record set, its detail timer or its SQL. Plain flags
 * live only in private fields. Setters for options that reshape the record set call the owner's
 * CheckInactive first, so they are meant to be changed while the dataset is closed. The owner
 * reference is set in the constructor before any setter runs, and every forwarding setter relies
 * on it. The remaining members forward persistence and class queries to the TPersistentHelper and
 * TObjectHelper routines.
 */
#pragma warning disable 1591

namespace JallaRel.Dac {
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDADataSetOptions : MarshalByRefObject, __n55dcf512b8b3d981086a5e3e
	{
		/// <summary>
		/// Only acts on a real change. The flag is mirrored into the owner's FLocalConstraints, and
		/// the field definitions are marked stale; when the dataset is open they are rebuilt at
		/// once so the required state shows without reopening.
		/// </summary>
		internal void SetRequiredFields(bool Value) {
			if (FRequiredFields != Value) {
				FRequiredFields = Value;
				FOwner.FLocalConstraints = FRequiredFields;

				FOwner.FieldDefs.Updated = false;
				if( FOwner.Active )
					FOwner.FieldDefs.Update();
			}
		}

		/// <summary>
		/// No change check, so every assignment, including the same value, is pushed to the owner
		/// again.
		/// </summary>
		internal void SetNumberRange(bool Value) {
			FNumberRange = Value;
			FOwner.FNumberRange = FNumberRange;
		}
		
		/// <summary>
		/// Writes straight into the owner's Data object; like TrimVarChar it has no change check
		/// and no activity check.
		/// </summary>
		internal void SetTrimFixedChar(bool Value) {
			FTrimFixedChar = Value;
			FOwner.Data.TrimFixedChar = FTrimFixedChar;
		}
		
		internal void SetTrimVarChar(bool Value) {
			FTrimVarChar = Value;
			FOwner.Data.TrimVarChar = FTrimVarChar;
		}
		
		/// <summary>
		/// CheckInactive runs before any field changes. The field definitions are only marked stale
		/// and not rebuilt here, because the dataset is closed at this point.
		/// </summary>
		internal void SetLongStrings(bool Value) {
			FOwner.CheckInactive();
			FLongStrings = Value;
			FOwner.FIRecordSet.SetProp( 25, FLongStrings );

			FOwner.FieldDefs.Updated = false;
		}
		
		/// <summary>
		/// UnPrepare on the owner runs before the flag flips, and only when the value really
		/// changes.
		/// </summary>
		internal void SetAutoPrepare(bool Value) {
			if( FAutoPrepare != Value ) {
				FOwner.UnPrepare();

				FAutoPrepare = Value;
			}
		}
		
		/// <summary>
		/// Like LongStrings, this checks activity on every call, even when the value is unchanged.
		/// </summary>
		internal void SetFlatBuffers([In] bool Value) {
			FOwner.CheckInactive();
			FFlatBuffers = Value;
			FOwner.FIRecordSet.SetProp( 27, FFlatBuffers );
		}
    
    /// <summary>
    /// CheckRefreshDetailTimer is called before Interval is set, so the owner's timer is expected
    /// to exist by then. The int is cast to uint, so a negative value wraps; for example, -1
    /// becomes 4294967295.
    /// </summary>
    internal void SetDetailDelay(int Value)
    {
      FDetailDelay = Value;
      FOwner.CheckRefreshDetailTimer();
      FOwner.FDetailRefreshTimer.Interval = (uint)(Value);
    }

    internal void SetLocalMasterDetail(bool Value)
    {
      if (Value != FLocalMasterDetail)
      {
        FOwner.CheckInactive();
        FLocalMasterDetail = Value;
        if (FLocalMasterDetail)
          FOwner.FIRecordSet.FilterMDFunc = FOwner.LocalDetailFilter;
        else
          FOwner.FIRecordSet.FilterMDFunc = null;
        // The SQL is rebuilt either way, so turning the option off brings the master-detail
        // condition back into the query.
        FOwner.AssembleSQL();
      }
    }

		/// <summary>
		/// No field of its own: the value lives on the owner as FCacheCalcFields.
		/// </summary>
		internal bool GetCacheCalcFields() {
			bool Result = FOwner.FCacheCalcFields;
			return Result;
		}
		
		/// <summary>
		/// Compares through the CacheCalcFields property, so the check reads the owner's field. The
		/// activity check applies only to a real change.
		/// </summary>
		internal void SetCacheCalcFields(bool Value) {
			if( Value != CacheCalcFields ) {
				FOwner.CheckInactive();
				FOwner.FCacheCalcFields = Value;
			}
		}
    
    /// <summary>
    /// Copies through the public setters, so the destination's side effects run, including
    /// CheckInactive on the destination's owner for LongStrings and FlatBuffers on every call.
    /// PrepareUpdateSQL, RemoveOnRefresh, UpdateBatchSize and FieldsOrigin are not copied. Any
    /// other destination type goes to the helper.
    /// </summary>
    protected internal virtual void AssignTo(MarshalByRefObject Dest) {
      if (Dest is TDADataSetOptions) {
        (Dest as TDADataSetOptions).RequiredFields = RequiredFields;
        (Dest as TDADataSetOptions).StrictUpdate = StrictUpdate;
        (Dest as TDADataSetOptions).NumberRange = NumberRange;
        (Dest as TDADataSetOptions).QueryRecCount = QueryRecCount;
        (Dest as TDADataSetOptions).AutoPrepare = AutoPrepare;
        (Dest as TDADataSetOptions).ReturnParams = ReturnParams;
        (Dest as TDADataSetOptions).TrimFixedChar = TrimFixedChar;
        (Dest as TDADataSetOptions).TrimVarChar = TrimVarChar;
        (Dest as TDADataSetOptions).LongStrings = LongStrings;
        (Dest as TDADataSetOptions).FlatBuffers = FlatBuffers;
        (Dest as TDADataSetOptions).DetailDelay = DetailDelay;
        (Dest as TDADataSetOptions).SetFieldsReadOnly = SetFieldsReadOnly;
        (Dest as TDADataSetOptions).QuoteNames = QuoteNames;
        (Dest as TDADataSetOptions).LocalMasterDetail = LocalMasterDetail;
				(Dest as TDADataSetOptions).CacheCalcFields = CacheCalcFields;
        (Dest as TDADataSetOptions).FullRefresh = FullRefresh;
        (Dest as TDADataSetOptions).UpdateAllFields = UpdateAllFields;
      }
      else
        TPersistentHelper.AssignTo(this, Dest);
    }

    /// <summary>
    /// The interface call goes through the virtual method, so overrides in derived classes take
    /// effect.
    /// </summary>
    void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) {
      this.AssignTo(Dest);
    }

    protected internal bool FullRefresh {
      get {
        bool Result = FFullRefresh;
        return Result;
      }
      set {
        FFullRefresh = value;
      }
    }
    
    protected internal bool TrimVarChar
    {
      get
      {
        bool Result = FTrimVarChar;
        return Result;
      }
      set
      {
        this.SetTrimVarChar(value);
      }
    }

    protected internal bool PrepareUpdateSQL
    {
      get
      {
        bool Result = FPrepareUpdateSQL;
        return Result;
      }
      set
      {
        FPrepareUpdateSQL = value;
      }
    }

    /// <summary>
    /// FOwner must be set first, since the setters called below use it. LongStrings and FlatBuffers
    /// check activity, so the owner must be inactive while it builds its options. FDetailDelay is
    /// written directly, so the timer is not touched during construction.
    /// </summary>
    public TDADataSetOptions(TCustomDADataSet Owner) {
      TPersistentHelper.Create(this);
			FOwner = Owner;
      RequiredFields = true;
      StrictUpdate = true;
      TrimFixedChar = true;
      LongStrings = true;
      FlatBuffers = false;
      RemoveOnRefresh = true;
      FDetailDelay = 0;
      UpdateBatchSize = 1;
    }

    [Browsable(false)]
    public bool SetFieldsReadOnly {
      get {
        bool Result = FSetFieldsReadOnly;
        return Result;
      }
      set {
        FSetFieldsReadOnly = value;
      }
    }

    [Browsable(false)]
    public bool RequiredFields {
      get {
        bool Result = FRequiredFields;
        return Result;
      }
      set {
        SetRequiredFields(value);
      }
    }

    [Browsable(false)]
    public bool StrictUpdate {
      get {
        bool Result = FStrictUpdate;
        return Result;
      }
      set {
        FStrictUpdate = value;
      }
    }

    [Browsable(false)]
    public bool NumberRange {
      get {
        bool Result = FNumberRange;
        return Result;
      }
      set {
        SetNumberRange(value);
      }
    }

    [Browsable(false)]
    public bool QueryRecCount {
      get {
        bool Result = FQueryRecCount;
        return Result;
      }
      set {
        FQueryRecCount = value;
      }
    }

    [Browsable(false)]
    public bool AutoPrepare {
      get {
        bool Result = FAutoPrepare;
        return Result;
      }
      set {
        SetAutoPrepare(value);
      }
    }

    [Browsable(false)]
    public bool ReturnParams {
      get {
        bool Result = FReturnParams;
        return Result;
      }
      set {
        FReturnParams = value;
      }
    }

    [Browsable(false)]
    public bool TrimFixedChar {
      get {
        bool Result = FTrimFixedChar;
        return Result;
      }
      set {
        SetTrimFixedChar(value);
      }
    }

    [Browsable(false)]
    public bool LongStrings {
      get {
        bool Result = FLongStrings;
        return Result;
      }
      set {
        SetLongStrings(value);
      }
    }

    [Browsable(false)]
    public bool FlatBuffers {
      get {
        bool Result = FFlatBuffers;
        return Result;
      }
      [param: In]
      set {
        SetFlatBuffers(value);
      }
    }

    [Browsable(false)]
    public bool RemoveOnRefresh {
      get {
        bool Result = FRemoveOnRefresh;
        return Result;
      }
      set {
        FRemoveOnRefresh = value;
      }
    }

    [Browsable(false)]
    public bool QuoteNames {
      get {
        bool Result = FQuoteNames;
        return Result;
      }
      set {
        FQuoteNames = value;
      }
    }

    [Browsable(false)]
    public int DetailDelay {
      get {
        int Result = FDetailDelay;
        return Result;
      }
      set {
        SetDetailDelay(value);
      }
    }

    [Browsable(false)]
    public bool LocalMasterDetail {
      get {
        bool Result = FLocalMasterDetail;
        return Result;
      }
      set {
        SetLocalMasterDetail(value);
      }
    }

    [Browsable(false)]
    public bool CacheCalcFields {
      get {
        bool Result = GetCacheCalcFields();
        return Result;
      }
      set {
        SetCacheCalcFields(value);
      }
    }

    public bool get_FieldsOrigin() {
      bool Result = FFieldsOrigin;
      return Result;
    }

    public void set_FieldsOrigin(bool Value) {
      FFieldsOrigin = Value;
    }

    /// <summary>
    /// Always returns false, whatever FieldsOrigin holds.
    /// </summary>
    public bool stored_FieldsOrigin() {
      bool Result = false;
      return Result;
    }

    [Browsable(false)]
    public int UpdateBatchSize {
      get {
        int Result = FUpdateBatchSize;
        return Result;
      }
      set {
        FUpdateBatchSize = value;
      }
    }

    [Browsable(false)]
    public bool UpdateAllFields {
      get {
        bool Result = FUpdateAllFields;
        return Result;
      }
      set {
        FUpdateAllFields = value;
      }
    }

    /// <summary>
    /// Adds nothing of its own and leaves the work to the helper.
    /// </summary>
    protected internal virtual void DefineProperties(TFiler Filer) {
      TPersistentHelper.DefineProperties(this, Filer);
    }

    /// <summary>
    /// Like AssignTo, this routes the interface call through the virtual method.
    /// </summary>
    void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) {
      this.DefineProperties(Filer);
    }

    protected internal virtual MarshalByRefObject GetOwner() {
      MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
      return Result;
    }

    MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner() {
      return this.GetOwner();
    }

    /// <summary>
    /// Hands the work to the helper, which may call back into AssignTo on this or the source
    /// object.
    /// </summary>
    public virtual void Assign(MarshalByRefObject Source) {
      TPersistentHelper.Assign(this, Source);
    }

    public virtual string GetNamePath() {
      string Result = TPersistentHelper.GetNamePath(this);
      return Result;
    }

    public virtual IDesignerNotify GetRootDesigner() {
      IDesignerNotify Result = TPersistentHelper.GetRootDesigner(this);
      return Result;
    }

    public void Free() {
      TObjectHelper.Free((object)this);
    }

    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public __na21253d601aa31a4612b438b ClassType() {
      Borland.Delphi.__na21253d601aa31a4612b438b Result = TObjectHelper.ClassType((object)this);
      return Result;
    }

    [TMethod(0x4)]
    public static string ClassName(de Self) {
      string Result = TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
      return Result;
    }

    [TMethod(0x4)]
    public static bool ClassNameIs(de Self, [In] string Name) {
      bool Result = TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b)Self, Name);
      return Result;
    }

    [TMethod(0x4)]
    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(de Self) {
      Borland.Delphi.__na21253d601aa31a4612b438b Result = TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
      return Result;
    }

    [TMethod(0x4)]
    public static Type ClassInfo(de Self) {
      Type Result = TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
      return Result;
    }

    [TMethod(0x4)]
    public static bool InheritsFrom(de Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass) {
      bool Result = TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AClass);
      return Result;
    }

    [TMethod(0x4)]
    public static MemberInfo MethodAddress(de Self, [In] string AName) {
      MemberInfo Result = TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AName);
      return Result;
    }

    [TMethod(0x4)]
    public static string MethodName(de Self, MemberInfo ACode) {
      string Result = TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b)Self, ACode);
      return Result;
    }

    public object FieldAddress([In] string AName) {
      object Result = TObjectHelper.FieldAddress((object)this, AName);
      return Result;
    }

    public void Dispatch(ref object Message) {
      TObjectHelper.Dispatch((object)this, ref Message);
    }

		[CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class de : __na21253d601aa31a4612b438b
    {
      /// <summary>
      /// Each instance records TDADataSetOptions as the type it stands for.
      /// </summary>
      public de() {
        FInstanceTypeHandle = typeof(TDADataSetOptions).TypeHandle;
      }

      /// <summary>
      /// Builds the single shared instance ky and forces the TDADataSetOptions static constructor
      /// to run, so unit setup happens before the class reference is used.
      /// </summary>
      static de() {
        ky = new de();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDADataSetOptions).TypeHandle);
      }

      /// <summary>
      /// Builds a fresh options object for the given owner, with the same needs as the public
      /// constructor.
      /// </summary>
      public virtual object Create(TCustomDADataSet Owner) {
        object Result = new TDADataSetOptions(Owner);
        return Result;
      }
    }

    /// <summary>
    /// Runs the DBAccess unit's class constructor before any use of this class.
    /// </summary>
    static TDADataSetOptions() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.DBAccess).TypeHandle);
    }
  }
}

#pragma warning restore 1591
