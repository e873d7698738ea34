/*
 * Holds the settings of an owning TIBCConnection and keeps them in step with that owner's live
 * interface connection. Most getters read the value from FIConnection by a numeric property id
 * when that interface exists, and fall back to the cached field when it does not. Each setter
 * updates the field and, when FIConnection exists, pushes the value through SetProp with the same
 * id. Protocol, Charset, CharLength and UseUnicode disconnect the owner first when their value
 * changes, while Role, EnableBCD and EnableFMTBCD never disconnect. AssignTo copies all of these
 * settings through the public properties, so the same side effects run on the destination.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.IbDac
{
  [TUnitName("JallaRel.IbDac.IBC")]
  public partial class TIBCConnectionOptions : TDAConnectionOptions
  {
    /// <summary>
    /// These cached values are the only source for Protocol and UseUnicode. For the other settings
    /// they are used only while the owner has no FIConnection.
    /// </summary>
    internal TIBCProtocol FProtocol;
    internal string FCharset;
    internal TIBCCharLength FCharLength;
    internal string FRole;
    internal bool FEnableBCD;
    internal bool FEnableFMTBCD;
    internal bool FUseUnicode;
		
    /// <summary>
    /// Only a real change does anything here. FProtocol is set before GetFullServerName is called,
    /// so the rebuilt database string is made with the new protocol.
    /// </summary>
    internal void SetProtocol([In] TIBCProtocol Value)
    {
      if (this.FProtocol != Value)
      {
        // The owner is disconnected before any field changes, so the switch never happens under an
        // open connection.
        this.FOwner.Disconnect();
        this.FProtocol = Value;
        int i = ((TIBCConnection)FOwner).GetDBNamePos();
        // A position of zero or less leaves FDatabase as it is. Otherwise FDatabase becomes the
        // full server name joined to what the helper returns for the old FDatabase, starting at
        // position i with Int32.MaxValue as its bound.
        if (i > 0)
        {
          ((TIBCConnection)FOwner).FDatabase = ((TIBCConnection)FOwner).GetFullServerName() + Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(((TIBCConnection)FOwner).FDatabase, i, Int32.MaxValue);
        }
      }
    }
    
    internal string GetCharset()
    {
      string Result;
      Object Value = default(Object);
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.GetProp(50, ref Value);
        Result = Convert.ToString(Value);
      }
      else
      {
        Result = this.FCharset;
      }
      return Result;
    }
    
    internal void SetCharset([In] string Value)
    {
      // Only a non-zero result from this helper disconnects the owner and stores the new value. An
      // equal value keeps the connection open.
      if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FCharset, Value) != 0)
      {
        ((TIBCConnection)FOwner).Disconnect();
        this.FCharset = Value;
      }
      // This push runs whether or not the value changed, so an existing FIConnection is sent the
      // charset again on every assignment.
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(50, VariantHelper.op_Implicit(Value));
      }
    }
    
    internal TIBCCharLength GetCharLength()
    {
      TIBCCharLength Result;
      Object Value = default(Object);
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.GetProp(59, ref Value);
        // The variant is narrowed to a byte before it is cast to the enum, so the stored value has
        // to fit in a byte.
        Result = (TIBCCharLength)(byte)VariantHelper.op_Implicit(Value);
      }
      else
      {
        Result = this.FCharLength;
      }
      return Result;
    }
    
    internal void SetCharLength([In] TIBCCharLength Value)
    {
      if (this.FCharLength != Value)
      {
        ((TIBCConnection)FOwner).Disconnect();
        this.FCharLength = Value;
      }
      // As with Charset, the value is forwarded to FIConnection even when it was unchanged and no
      // disconnect took place.
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(59, VariantHelper.op_Implicit((byte)Value));
      }
    }
    
    internal string GetRole()
    {
      string Result;
      Object Value = default(Object);
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.GetProp(55, ref Value);
        Result = Convert.ToString(Value);
      }
      else
      {
        Result = this.FRole;
      }
      return Result;
    }
    
    /// <summary>
    /// Unlike the charset setters, Role is not compared with the old value and never disconnects
    /// the owner. The setter only stores the value and forwards it to a live FIConnection.
    /// </summary>
    internal void SetRole([In] string Value)
    {
      this.FRole = Value;
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(55, VariantHelper.op_Implicit(Value));
      }
    }
    
    internal bool GetEnableBCD()
    {
      bool Result;
      Object Value = default(Object);
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.GetProp(52, ref Value);
        Result = Convert.ToBoolean(Value);
      }
      else
      {
        Result = this.FEnableBCD;
      }
      return Result;
    }
    
    /// <summary>
    /// Same store-and-forward pattern as SetRole, so toggling EnableBCD keeps an open connection
    /// open.
    /// </summary>
    internal void SetEnableBCD([In] bool Value)
    {
      this.FEnableBCD = Value;
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(52, VariantHelper.op_Implicit(Value));
      }
    }
    
    /// <summary>
    /// UseUnicode disconnects on change like Charset, but its public getter reads only FUseUnicode
    /// and never the live connection.
    /// </summary>
    internal void SetUseUnicode([In] bool Value)
    {
      if (this.FUseUnicode != Value)
      {
        ((TIBCConnection)FOwner).Disconnect();
        this.FUseUnicode = Value;
      }
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(54, VariantHelper.op_Implicit(Value));
      }
    }
    
    internal bool GetEnableFMTBCD()
    {
      bool Result;
      Object Value = default(Object);
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.GetProp(53, ref Value);
        Result = Convert.ToBoolean(Value);
      }
      else
      {
        Result = this.FEnableFMTBCD;
      }
      return Result;
    }
    
    internal void SetEnableFMTBCD([In] bool Value)
    {
      this.FEnableFMTBCD = Value;
      if (((TIBCConnection)FOwner).FIConnection != null)
      {
        ((TIBCConnection)FOwner).FIConnection.SetProp(53, VariantHelper.op_Implicit(Value));
      }
    }
    
    /// <summary>
    /// Base settings are copied first, and the IBC-specific ones only when Dest is also a
    /// TIBCConnectionOptions. Each value is read through this object's getters, so it may come from
    /// this owner's live FIConnection. It is written through Dest's setters, so a differing
    /// Protocol, Charset, CharLength or UseUnicode disconnects Dest's owner.
    /// </summary>
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
      if (Dest is TIBCConnectionOptions)
      {
        ((TIBCConnectionOptions)Dest).Protocol = this.Protocol;
        ((TIBCConnectionOptions)Dest).Charset = this.Charset;
        ((TIBCConnectionOptions)Dest).CharLength = this.CharLength;
        ((TIBCConnectionOptions)Dest).Role = this.Role;
        ((TIBCConnectionOptions)Dest).EnableBCD = this.EnableBCD;
        ((TIBCConnectionOptions)Dest).UseUnicode = this.UseUnicode;
        ((TIBCConnectionOptions)Dest).EnableFMTBCD = this.EnableFMTBCD;
      }
    }
    
    protected override void SetDisconnectedMode(bool Value)
    {
      base.SetDisconnectedMode(Value);
    }
    
    /// <summary>
    /// Protocol starts as TCP. The other fields keep their type defaults: null strings, false flags
    /// and a zero CharLength.
    /// </summary>
    public TIBCConnectionOptions(TCustomDAConnection Owner) : base(Owner)
    {
      this.FProtocol = TIBCProtocol.TCP;
    }
    
    static TIBCConnectionOptions()
    {
      // Makes the IBC unit class run its type initializer before this type is used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public TIBCProtocol Protocol
    {
      get
      {
        return this.FProtocol;
      }
      
      [param: In]
      set
      {
        SetProtocol(value);
      }
    }
    
    [Browsable(true)]
    public string Charset
    {
      get
      {
        return GetCharset();
      }
      
      [param: In]
      set
      {
        SetCharset(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public TIBCCharLength CharLength
    {
      get
      {
        return GetCharLength();
      }
      
      [param: In]
      set
      {
        SetCharLength(value);
      }
    }
    
    [Browsable(true)]
    public string Role
    {
      get
      {
        return GetRole();
      }
      
      [param: In]
      set
      {
        SetRole(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool EnableBCD
    {
      get
      {
        return GetEnableBCD();
      }
      
      [param: In]
      set
      {
        SetEnableBCD(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool UseUnicode
    {
      get
      {
        return this.FUseUnicode;
      }
      
      [param: In]
      set
      {
        SetUseUnicode(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool EnableFMTBCD
    {
      get
      {
        return GetEnableFMTBCD();
      }
      
      [param: In]
      set
      {
        SetEnableFMTBCD(value);
      }
    }
    
    /// <summary>
    /// KeepDesignConnected, DisconnectedMode and LocalFailover redeclare base properties with
    /// Browsable and DefaultValue attributes. Their getters and setters pass straight through to
    /// the base, so any side effects come from there.
    /// </summary>
    [Browsable(true)]
    [DefaultValue((short)(-1))]
    public bool KeepDesignConnected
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
    [DefaultValue((short)0)]
    public bool DisconnectedMode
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
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool LocalFailover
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
  }
}
