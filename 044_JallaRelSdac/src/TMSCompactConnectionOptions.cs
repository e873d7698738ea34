/*
 * Holds the connection options for the compact provider. It fixes the provider, keeps eight engine
 * settings with their defaults, and redeclares several inherited options with compact-specific
 * designer defaults. Each setter for the eight settings ignores an unchanged value. Otherwise it
 * calls CheckInactive on the owning connection, stores the value and, when the owner already has
 * an internal connection object, forwards the value to it through SetProp under its own numeric
 * key. AssignTo copies these settings through the public properties, so the target goes through
 * the same setter path. The property getters read the backing fields directly.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
  [TUnitName("JallaRel.Sdac.MSCompactConnection")]
  public partial class TMSCompactConnectionOptions : TCustomMSConnectionOptions
  {
    /// <summary>
    /// Backing fields for the public properties below. Writing a field directly skips the
    /// CheckInactive call and the SetProp forwarding that the Set methods perform.
    /// </summary>
    protected internal int FMaxDatabaseSize;
    protected internal int FMaxBufferSize;
    protected internal string FTempFileDirectory;
    protected internal int FTempFileMaxSize;
    protected internal int FDefaultLockEscalation;
    protected internal int FDefaultLockTimeout;
    protected internal int FAutoShrinkThreshold;
    protected internal int FFlushInterval;
    /// <summary>
    /// Only prCompact is accepted. Any other provider raises a database error through
    /// DatabaseError, and the base setter is not reached.
    /// </summary>
    protected internal override void SetProvider([In] TOLEDBProvider Value)
    {
      if (Value != TOLEDBProvider.prCompact)
      {
        Borland.Vcl.Units.Db.DatabaseError("Wrong provider name", (Component)null);
      }
      else
      {
        base.SetProvider(Value);
      }
    }

    /// <summary>
    /// The equality test comes first, so assigning the current value again (for example from
    /// AssignTo or the designer) never reaches CheckInactive. CheckInactive runs before the field
    /// is written.
    /// </summary>
    protected internal void SetMaxDatabaseSize([In] int Value)
    {
      if (FMaxDatabaseSize != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FMaxDatabaseSize = Value;
        // With no internal connection object yet, only the field keeps the value.
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1039, Value);
        }
      }
    }

    /// <summary>
    /// Uses the same pattern as SetMaxDatabaseSize, with its own SetProp key.
    /// </summary>
    protected internal void SetMaxBufferSize([In] int Value)
    {
      if (FMaxBufferSize != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FMaxBufferSize = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1049, Value);
        }
      }
    }

    protected internal void SetTempFileDirectory([In] string Value)
    {
      // Null and "" compare as equal here, so replacing null with "" (or the reverse) is treated
      // as no change and nothing is forwarded.
      if ((FTempFileDirectory ?? "") != (Value ?? ""))
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FTempFileDirectory = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1044, Value);
        }
      }
    }

    /// <summary>
    /// Uses the same compare, check, store and forward pattern as the other setters.
    /// </summary>
    protected internal void SetTempFileMaxSize([In] int Value)
    {
      if (FTempFileMaxSize != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FTempFileMaxSize = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1045, Value);
        }
      }
    }

    protected internal void SetDefaultLockEscalation([In] int Value)
    {
      if (FDefaultLockEscalation != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FDefaultLockEscalation = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1046, Value);
        }
      }
    }

    protected internal void SetDefaultLockTimeout([In] int Value)
    {
      if (FDefaultLockTimeout != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FDefaultLockTimeout = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1047, Value);
        }
      }
    }

    protected internal void SetAutoShrinkThreshold([In] int Value)
    {
      if (FAutoShrinkThreshold != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FAutoShrinkThreshold = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1048, Value);
        }
      }
    }

    protected internal void SetFlushInterval([In] int Value)
    {
      if (FFlushInterval != Value)
      {
        (FOwner as TMSCompactConnection).CheckInactive();
        FFlushInterval = Value;
        if ((FOwner as TMSCompactConnection).IConnection() != null)
        {
          (FOwner as TMSCompactConnection).IConnection().SetProp(1050, Value);
        }
      }
    }

    /// <summary>
    /// The base class copies the inherited options first. The eight compact settings are copied
    /// only when Dest is also a compact options object, and they go through Dest's properties, so
    /// each changed value runs the target's CheckInactive and SetProp path.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
      if (Dest is TMSCompactConnectionOptions)
      {
        (Dest as TMSCompactConnectionOptions).MaxDatabaseSize = MaxDatabaseSize;
        (Dest as TMSCompactConnectionOptions).MaxBufferSize = MaxBufferSize;
        (Dest as TMSCompactConnectionOptions).TempFileDirectory = TempFileDirectory;
        (Dest as TMSCompactConnectionOptions).TempFileMaxSize = TempFileMaxSize;
        (Dest as TMSCompactConnectionOptions).DefaultLockEscalation = DefaultLockEscalation;
        (Dest as TMSCompactConnectionOptions).DefaultLockTimeout = DefaultLockTimeout;
        (Dest as TMSCompactConnectionOptions).AutoShrinkThreshold = AutoShrinkThreshold;
        (Dest as TMSCompactConnectionOptions).FlushInterval = FlushInterval;
      }
    }

    /// <summary>
    /// The defaults set here (128, 640, 128, 100, 2000, 60, 10) match the DefaultValue attributes
    /// on the properties. The fields are written directly, so construction calls neither
    /// CheckInactive nor SetProp.
    /// </summary>
    public TMSCompactConnectionOptions(TMSCompactConnection Owner) : base(Owner)
    {
      Provider = TOLEDBProvider.prCompact;
      FMaxDatabaseSize = 128;
      FMaxBufferSize = 640;
      FTempFileDirectory = "";
      FTempFileMaxSize = 128;
      FDefaultLockEscalation = 100;
      FDefaultLockTimeout = 2000;
      FAutoShrinkThreshold = 60;
      FFlushInterval = 10;
    }

    /// <summary>
    /// This property and the other redeclared inherited properties only pass through to the base.
    /// They exist to attach the DefaultValue and Browsable attributes that apply to this provider.
    /// </summary>
    [DefaultValue(true)]
    [Browsable(true)]
    public new bool QuotedIdentifier
    {
      get
      {
        return base.QuotedIdentifier;
      }
      [param: In]
      set
      {
        base.QuotedIdentifier = value;
      }
    }

    [DefaultValue(TDANumericType.ntFloat)]
    [Browsable(true)]
    public new TDANumericType NumericType
    {
      get
      {
        return base.NumericType;
      }
      set
      {
        base.NumericType = value;
      }
    }

    [Browsable(true)]
    [DefaultValue(false)]
    public new bool Encrypt
    {
      get
      {
        return base.Encrypt;
      }
      [param: In]
      set
      {
        base.Encrypt = value;
      }
    }

    [Browsable(true)]
    [DefaultValue(128)]
    public int MaxDatabaseSize
    {
      get
      {
        return FMaxDatabaseSize;
      }
      [param: In]
      set
      {
        SetMaxDatabaseSize(value);
      }
    }

    [DefaultValue(640)]
    [Browsable(true)]
    public int MaxBufferSize
    {
      get
      {
        return FMaxBufferSize;
      }
      [param: In]
      set
      {
        SetMaxBufferSize(value);
      }
    }

    /// <summary>
    /// Unlike the integer settings, this property has no DefaultValue attribute. Its initial value
    /// is "".
    /// </summary>
    [Browsable(true)]
    public string TempFileDirectory
    {
      get
      {
        return FTempFileDirectory;
      }
      [param: In]
      set
      {
        SetTempFileDirectory(value);
      }
    }

    [Browsable(true)]
    [DefaultValue(128)]
    public int TempFileMaxSize
    {
      get
      {
        return FTempFileMaxSize;
      }
      [param: In]
      set
      {
        SetTempFileMaxSize(value);
      }
    }

    [DefaultValue(100)]
    [Browsable(true)]
    public int DefaultLockEscalation
    {
      get
      {
        return FDefaultLockEscalation;
      }
      [param: In]
      set
      {
        SetDefaultLockEscalation(value);
      }
    }

    [Browsable(true)]
    [DefaultValue(2000)]
    public int DefaultLockTimeout
    {
      get
      {
        return FDefaultLockTimeout;
      }
      [param: In]
      set
      {
        SetDefaultLockTimeout(value);
      }
    }

    [DefaultValue(60)]
    [Browsable(true)]
    public int AutoShrinkThreshold
    {
      get
      {
        return FAutoShrinkThreshold;
      }
      [param: In]
      set
      {
        SetAutoShrinkThreshold(value);
      }
    }

    [DefaultValue(10)]
    [Browsable(true)]
    public int FlushInterval
    {
      get
      {
        return FFlushInterval;
      }
      [param: In]
      set
      {
        SetFlushInterval(value);
      }
    }

    [DefaultValue(true)]
    [Browsable(true)]
    public new bool KeepDesignConnected
    {
      get
      {
        return base.KeepDesignConnected;
      }
      set
      {
        base.KeepDesignConnected = value;
      }
    }

    [Browsable(true)]
    [DefaultValue(false)]
    public new bool DisconnectedMode
    {
      get
      {
        return base.DisconnectedMode;
      }
      set
      {
        base.DisconnectedMode = value;
      }
    }

    [DefaultValue(false)]
    [Browsable(true)]
    public new bool LocalFailover
    {
      get
      {
        return base.LocalFailover;
      }
      set
      {
        base.LocalFailover = value;
      }
    }

    /// <summary>
    /// Runs the static constructor of MSCompactConnection before this type is first used.
    /// </summary>
    static TMSCompactConnectionOptions()
    {
      RuntimeHelpers.RunClassConstructor(typeof(MSCompactConnection).TypeHandle);
    }
  }
}
