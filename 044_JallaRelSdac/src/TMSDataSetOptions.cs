/*
 * Keeps the per-dataset options of a TCustomMSDataSet and pushes changes to its owner as they are
 * set. Several setters first ask the owner to CheckInactive, then store the value, then forward it
 * to the owner's record set through numbered SetProp calls or rebuild owner state. AutoRefresh and
 * AutoRefreshInterval drive the owner's refresh timer. AssignTo copies every option through the
 * public properties, so the target's own setter side effects run. The many `new` properties
 * redeclare base options only to attach designer attributes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac;

#pragma warning disable 1591

namespace JallaRel.Sdac
{
  public partial class TMSDataSetOptions: TDADataSetOptions
  {
    /// <summary>
    /// Backing fields for the options; most are written only through the setters below so owner
    /// side effects stay in step with the stored value.
    /// </summary>
    internal bool FEnableBCD;
    internal bool FUniqueRecords;
    internal bool FCursorUpdate;
    internal bool FQueryIdentity;
    internal bool FCheckRowVersion;
    internal bool FDMLRefresh;
    internal bool FAutoRefresh;
    internal int FAutoRefreshInterval;
    internal bool FDefaultValues;
    internal bool FNonBlocking;
    internal bool FReflectChangeNotify;

    /// <summary>
    /// Each owner-touching setter casts FOwner with `as`; if the owner is not a TCustomMSDataSet
    /// the cast gives null and the call throws NullReferenceException.
    /// </summary>
    internal void SetEnableBCD(bool Value) 
    {
      // Unchanged values return early, so setting the current value never calls the owner.
      if (FEnableBCD != Value) 
      {
        (FOwner as TCustomMSDataSet).CheckInactive();
        // Stored only after CheckInactive returns and before SetNumericType runs, so the owner
        // rebuilds its numeric handling from the new value.
        FEnableBCD = Value;
        (FOwner as TCustomMSDataSet).SetNumericType();
      }
    }

    /// <summary>
    /// Field definitions are marked not updated so they are built again with the new record-set
    /// properties.
    /// </summary>
    internal void SetUniqueRecords(bool Value) 
    {
      if (FUniqueRecords != Value) 
      {
        (FOwner as TCustomMSDataSet).CheckInactive();
        (FOwner as TCustomMSDataSet).FieldDefs.Updated = false;
        FUniqueRecords = Value;
        (FOwner as TCustomMSDataSet).FIRecordSet.SetProp(1008, VariantHelper.op_Implicit(FUniqueRecords));
        (FOwner as TCustomMSDataSet).FIRecordSet.SetProp(1010, VariantHelper.op_Implicit(FUniqueRecords || !FOwner.ReadOnly));
        FOwner.FieldDefs.Updated = false;
      }
    }

    /// <summary>
    /// Same guard-then-store order as the other setters; the new value is forwarded as record-set
    /// property 1012.
    /// </summary>
    internal void SetCursorUpdate(bool Value) 
    {
      if (FCursorUpdate != Value) 
      {
        (FOwner as TCustomMSDataSet).CheckInactive();
        (FOwner as TCustomMSDataSet).FieldDefs.Updated = false;
        FCursorUpdate = Value;
        (FOwner as TCustomMSDataSet).FIRecordSet.SetProp(1012, VariantHelper.op_Implicit(FCursorUpdate));
      }
    }

    /// <summary>
    /// AllFieldsEditable is stored inverted in the base SetFieldsReadOnly flag, so the getter and
    /// setter both negate.
    /// </summary>
    internal bool GetAllFieldsEditable() 
    {
      return !(base.SetFieldsReadOnly);
    }

    internal void SetAllFieldsEditable([In] bool Value) 
    {
      base.SetFieldsReadOnly = !(Value);
    }

    /// <summary>
    /// Unlike the other owner-touching setters there is no CheckInactive here, so auto refresh can
    /// be switched while the dataset is open.
    /// </summary>
    internal void SetAutoRefresh(bool Value) 
    {
      if (FAutoRefresh != Value) 
      {
        FAutoRefresh = Value;
        // The timer is only touched when bit 16 of the owner's component state is clear; otherwise
        // just the flag changes and the timer is left as it was.
        if (((int)TComponentHelper.get_ComponentState(FOwner) & 16) == 0) 
        {
          (FOwner as TCustomMSDataSet).ChecktAutoRefreshTimer(Value);
        }
      }
    }

    /// <summary>
    /// The timer is stopped, the interval written, then the timer restarted only if AutoRefresh is
    /// on, so a running timer picks up the new interval; this path does not test the component
    /// state.
    /// </summary>
    internal void SetAutoRefreshInterval(int Value) 
    {
      if (FAutoRefreshInterval != Value) 
      {
        (FOwner as TCustomMSDataSet).ChecktAutoRefreshTimer(false);
        // No range check: zero or negative intervals are stored as given.
        FAutoRefreshInterval = Value;
        (FOwner as TCustomMSDataSet).ChecktAutoRefreshTimer(FAutoRefresh);
      }
    }

    internal void SetNonBlocking(bool Value) 
    {
      if (FNonBlocking != Value) 
      {
        (FOwner as TCustomMSDataSet).CheckInactive();
        FNonBlocking = Value;
        (FOwner as TCustomMSDataSet).FIRecordSet.SetProp(1037, VariantHelper.op_Implicit(FNonBlocking));
      }
    }

    /// <summary>
    /// Stores the flag with no change test and no call to the owner.
    /// </summary>
    internal void SetReflectChangeNotify([In] bool Value) 
    {
      FReflectChangeNotify = Value;
    }

    /// <summary>
    /// Base options are copied first; the extra options are copied only when the target is also a
    /// TMSDataSetOptions.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
      // Assignment goes through the target's public properties, so the target's owner must pass
      // its own CheckInactive and its timer and record set are updated as on a direct set.
      if (Dest is TMSDataSetOptions)
      {
        (Dest as TMSDataSetOptions).LongStrings = LongStrings;
        (Dest as TMSDataSetOptions).EnableBCD = EnableBCD;
        (Dest as TMSDataSetOptions).UniqueRecords = UniqueRecords;
        (Dest as TMSDataSetOptions).AllFieldsEditable = AllFieldsEditable;
        (Dest as TMSDataSetOptions).CursorUpdate = CursorUpdate;
        (Dest as TMSDataSetOptions).FullRefresh = FullRefresh;
        (Dest as TMSDataSetOptions).DMLRefresh = DMLRefresh;
        (Dest as TMSDataSetOptions).AutoRefresh = AutoRefresh;
        (Dest as TMSDataSetOptions).AutoRefreshInterval = AutoRefreshInterval;
        (Dest as TMSDataSetOptions).ReflectChangeNotify = ReflectChangeNotify;
        (Dest as TMSDataSetOptions).QueryIdentity = QueryIdentity;
        (Dest as TMSDataSetOptions).CheckRowVersion = CheckRowVersion;
        (Dest as TMSDataSetOptions).DefaultValues = DefaultValues;
        (Dest as TMSDataSetOptions).NonBlocking = NonBlocking;
      }
    }

    /// <summary>
    /// Options that need no owner call are written straight to their fields, so the timer and
    /// record set are not touched during construction.
    /// </summary>
    public TMSDataSetOptions(TCustomDADataSet Owner)
            : base(Owner)
    {
      LongStrings = true;
      RequiredFields = false;
      // FEnableBCD and FUniqueRecords start false, so these two setters return early without
      // calling the owner.
      EnableBCD = false;
      UniqueRecords = false;
      // FCursorUpdate starts false, so this setter does run: the owner must already be usable for
      // CheckInactive and have its FIRecordSet when the options object is built.
      CursorUpdate = true;
      QueryIdentity = true;
      CheckRowVersion = false;
      FullRefresh = false;
      DMLRefresh = false;
      // Written to the fields rather than through the properties, so no timer is started or
      // stopped here; the 60 matches the DefaultValue on AutoRefreshInterval.
      FAutoRefresh = false;
      FAutoRefreshInterval = 60;
      FDefaultValues = false;
      FNonBlocking = false;
    }

    public bool AllFieldsEditable 
    {
      get
      {
        return GetAllFieldsEditable();
      }
      [param: In]
      set
      {
        SetAllFieldsEditable(value);
      }
    }

    /// <summary>
    /// Always returns false for AllFieldsEditable, whatever its current value.
    /// </summary>
    public bool stored_AllFieldsEditable() 
    {
      return false;
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool EnableBCD 
    {
      get
      {
        return FEnableBCD;
      }
      set
      {
        SetEnableBCD(value);
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool UniqueRecords 
    {
      get
      {
        return FUniqueRecords;
      }
      set
      {
        SetUniqueRecords(value);
      }
    }

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    public bool CursorUpdate 
    {
      get
      {
        return FCursorUpdate;
      }
      set
      {
        SetCursorUpdate(value);
      }
    }

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    public bool QueryIdentity 
    {
      get
      {
        return FQueryIdentity;
      }
      // QueryIdentity, CheckRowVersion, DMLRefresh and DefaultValues are plain stores with no
      // owner check, so they may change while the dataset is active.
      set
      {
        FQueryIdentity = value;
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool CheckRowVersion 
    {
      get
      {
        return FCheckRowVersion;
      }
      set
      {
        FCheckRowVersion = value;
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool FullRefresh 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool DMLRefresh 
    {
      get
      {
        return FDMLRefresh;
      }
      set
      {
        FDMLRefresh = value;
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool AutoRefresh 
    {
      get
      {
        return FAutoRefresh;
      }
      set
      {
        SetAutoRefresh(value);
      }
    }

    [DefaultValue(60)]
    [Browsable(true)]
    public int AutoRefreshInterval 
    {
      get
      {
        return FAutoRefreshInterval;
      }
      set
      {
        SetAutoRefreshInterval(value);
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool NonBlocking 
    {
      get
      {
        return FNonBlocking;
      }
      set
      {
        SetNonBlocking(value);
      }
    }

    /// <summary>
    /// Not set in the constructor, so it keeps the field's initial false until assigned.
    /// </summary>
    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    public bool ReflectChangeNotify 
    {
      get
      {
        return FReflectChangeNotify;
      }
      [param: In]
      set
      {
        SetReflectChangeNotify(value);
      }
    }

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    new public bool LongStrings 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool RequiredFields 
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

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    new public bool StrictUpdate 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool NumberRange 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool ReturnParams 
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

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    new public bool TrimFixedChar 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool TrimVarChar 
    {
      get
      {
        return base.TrimVarChar;
      }
      set
      {
        base.TrimVarChar = value;
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool QueryRecCount 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool AutoPrepare 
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

    [DefaultValue(((short)(-1)))]
    [Browsable(true)]
    new public bool RemoveOnRefresh 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool FlatBuffers 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool QuoteNames 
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

    [DefaultValue(0)]
    [Browsable(true)]
    new public int DetailDelay 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool LocalMasterDetail 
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

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool CacheCalcFields 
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

    [DefaultValue(1)]
    [Browsable(true)]
    new public int UpdateBatchSize 
    {
      get
      {
        return base.UpdateBatchSize;
      }
      set
      {
        base.UpdateBatchSize = value;
      }
    }

    [DefaultValue(((short)(0)))]
    [Browsable(true)]
    new public bool UpdateAllFields 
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
  }
}
