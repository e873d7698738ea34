/*
 * Configures a database connection for the "ssce:" engine and keeps its settings in step between
 * the component, the connect string and a live connection object. Four engine settings (init mode,
 * lock timeout, lock escalation, commit mode) live in fields. Their setters refuse changes while
 * the connection is active, and they push new values to the underlying connection through SetProp.
 * GetConnectString writes the options out as "ssce:" keys, and InitConnectStringOptions and
 * ProcessConnectStringParam reset and read them back. The remaining members re-publish base
 * properties, events and Delphi-style accessor methods, most of them unchanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System.Runtime.CompilerServices;
using JallaRel.Sdac.Units;
using Borland.Vcl.Units;
using SysUtils = Borland.Vcl.Units.SysUtils;

namespace JallaRel.Sdac
{
[TUnitNameAttribute("JallaRel.Sdac.MSCompactConnection")]
public partial class TMSCompactConnection : TCustomMSConnection
{
  #region Constructor

  /// <summary>
  /// Backing values for the four engine settings. They are held even when no connection object
  /// exists, and the setters below forward them to one when it does.
  /// </summary>
  internal TMSInitMode FInitMode;
  internal TCompactCommitMode FTransactionCommitMode;
  internal int FLockTimeout;
  internal int FLockEscalation;

  /// <summary>
  /// The constructor starts with read/write mode, a lock timeout of 2000, a lock escalation of 100
  /// and asynchronous commit. The timeout and escalation values match the DefaultValue attributes
  /// on their properties.
  /// </summary>
  public TMSCompactConnection(Component Owner) : base(Owner)
  {
    FInitMode = TMSInitMode.imReadWrite;
    FLockTimeout = 2000;
    FLockEscalation = 100;
    FTransactionCommitMode = TCompactCommitMode.cmAsynchCommit;
  }
  #endregion

  #region Events

  /// <summary>
  /// These events only forward to the base events. Because of MethodImplOptions.Synchronized, each
  /// add and remove locks on this instance, which serializes them with the synchronized get_/set_
  /// accessors further down.
  /// </summary>
  new public event TNotifyEvent AfterConnect
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.AfterConnect += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.AfterConnect -= value; }
  }

  new public event TNotifyEvent BeforeConnect
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.BeforeConnect += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.BeforeConnect -= value; }
  }

  new public event TNotifyEvent AfterDisconnect
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.AfterDisconnect += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.AfterDisconnect -= value; }
  }

  new public event TNotifyEvent BeforeDisconnect
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.BeforeDisconnect += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.BeforeDisconnect -= value; }
  }

  new public event TLoginEvent OnLogin
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.OnLogin += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.OnLogin -= value; }
  }

  new public event TDAConnectionErrorEvent OnError
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.OnError += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.OnError -= value; }
  }

  new public event TConnectionLostEvent OnConnectionLost
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { base.OnConnectionLost += value; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { base.OnConnectionLost -= value; }
  }

  #endregion

  /// <summary>
  /// This override makes the options object for this connection a TMSCompactConnectionOptions,
  /// which GetOptions relies on when it casts FOptions.
  /// </summary>
  protected override TDAConnectionOptions CreateOptions()
  {
    return new TMSCompactConnectionOptions(this);
  }

  protected internal TMSCompactConnectionOptions GetOptions()
  {
    return (TMSCompactConnectionOptions)FOptions;
  }

  /// <summary>
  /// The values are copied into the existing options object and FOptions is not replaced, so
  /// earlier references to Options remain the live object.
  /// </summary>
  protected internal void SetOptions(TMSCompactConnectionOptions Value)
  {
    FOptions.Assign(Value);
  }

  /// <summary>
  /// The base settings are copied first. The four compact settings then go through the target's
  /// property setters, so a connected target fails CheckInactive whenever one of those values
  /// differs.
  /// </summary>
  protected override void AssignTo(MarshalByRefObject Dest)
  {
    base.AssignTo(Dest);
    if (Dest is TMSCompactConnection)
    {
      (Dest as TMSCompactConnection).InitMode = InitMode;
      (Dest as TMSCompactConnection).LockTimeout = LockTimeout;
      (Dest as TMSCompactConnection).LockEscalation = LockEscalation;
      (Dest as TMSCompactConnection).TransactionCommitMode = TransactionCommitMode;
    }
  }

  /// <summary>
  /// All four setters follow one pattern. An unchanged value returns at once, with no error even
  /// while connected. Otherwise CheckInactive runs before the field changes, and if a connection
  /// object exists the value is sent through SetProp under its numeric id. Example: assigning the
  /// current InitMode on an open connection does nothing, but assigning a new mode is rejected by
  /// CheckInactive.
  /// </summary>
  protected internal void SetInitMode([In] TMSInitMode Value)
  {
    if (FInitMode != Value)
    {
      CheckInactive();
      FInitMode = Value;
      // The enum is sent as its ordinal, narrowed to byte and then widened to the int that SetProp
      // takes.
      if (IConnection() != null)
        IConnection().SetProp(1054, (int)(byte)Value);
    }
  }

  protected internal void SetLockTimeout([In] int Value)
  {
    if (FLockTimeout != Value)
    {
      CheckInactive();
      FLockTimeout = Value;
      // Id 1052 carries the lock timeout. The setters below use 1053 for escalation and 1051 for
      // commit mode, and the one above uses 1054 for init mode.
      if (IConnection() != null)
        IConnection().SetProp(1052, Value);
    }
  }

  protected internal void SetLockEscalation([In] int Value)
  {
    if (FLockEscalation != Value)
    {
      CheckInactive();
      FLockEscalation = Value;
      if (IConnection() != null)
        IConnection().SetProp(1053, Value);
    }
  }

  protected internal void SetTransactionCommitMode([In] TCompactCommitMode Value)
  {
    if (FTransactionCommitMode != Value)
    {
      CheckInactive();
      FTransactionCommitMode = Value;
      if (IConnection() != null)
        IConnection().SetProp(1051, (int)(byte)Value);
    }
  }

  /// <summary>
  /// Starts from the base connect string and adds each "ssce:" key with its current value and its
  /// default value. For example, a MaxBufferSize of 1024 is passed as "1024" against the default
  /// "640". This method writes Options.DefaultLockTimeout and DefaultLockEscalation; the
  /// LockTimeout and LockEscalation fields reach the connection only through SetProp.
  /// </summary>
  protected override string GetConnectString()
  {
    string Result = base.GetConnectString();

    // BoolToStr with true produces text, so both the value and its default "False" are words
    // rather than numbers.
    AddConnectStringParam(ref Result, "ssce: encrypt database", SysUtils.BoolToStr(Options.Encrypt, true), "False");
    AddConnectStringParam(ref Result, "ssce: max buffer size", SysUtils.IntToStr(Options.MaxBufferSize), SysUtils.IntToStr(640));
    AddConnectStringParam(ref Result, "ssce: max database size", SysUtils.IntToStr(Options.MaxDatabaseSize), SysUtils.IntToStr(128));
    AddConnectStringParam(ref Result, "ssce: mode", MSCompactConnection.InitModeToStr(InitMode), MSCompactConnection.InitModeToStr(TMSInitMode.imReadWrite));
    AddConnectStringParam(ref Result, "ssce: default lock timeout", SysUtils.IntToStr(Options.DefaultLockTimeout), SysUtils.IntToStr(2000));
    AddConnectStringParam(ref Result, "ssce: default lock escalation", SysUtils.IntToStr(Options.DefaultLockEscalation), SysUtils.IntToStr(100));
    AddConnectStringParam(ref Result, "ssce: flush interval", SysUtils.IntToStr(Options.FlushInterval), SysUtils.IntToStr(10));
    AddConnectStringParam(ref Result, "ssce: autoshrink threshold", SysUtils.IntToStr(Options.AutoShrinkThreshold), SysUtils.IntToStr(60));
    // The temp directory is the only key passed as raw text, with an empty string as its default.
    AddConnectStringParam(ref Result, "ssce: temp file directory", Options.TempFileDirectory, string.Empty);
    AddConnectStringParam(ref Result, "ssce: temp file max size", SysUtils.IntToStr(Options.TempFileMaxSize), SysUtils.IntToStr(128));
    return Result;
  }

  /// <summary>
  /// Clears the credentials, server and database and resets every "ssce:" option to the defaults
  /// that GetConnectString passes, so the two methods stay in step. InitMode is assigned through
  /// SetInitMode, so unless the mode is already read/write, this runs only while the connection is
  /// inactive.
  /// </summary>
  protected internal override void InitConnectStringOptions()
  {
    Username = string.Empty;
    Password = string.Empty;
    Server = string.Empty;
    Database = string.Empty;
    Options.Encrypt = false;
    Options.MaxBufferSize = 640;
    Options.MaxDatabaseSize = 128;
    InitMode = TMSInitMode.imReadWrite;
    Options.DefaultLockTimeout = 2000;
    Options.DefaultLockEscalation = 100;
    Options.FlushInterval = 10;
    Options.AutoShrinkThreshold = 60;
    Options.TempFileDirectory = string.Empty;
    Options.TempFileMaxSize = 128;
  }

  /// <summary>
  /// Matches the incoming key against each "ssce:" name and stores the value; unmatched keys fall
  /// through to the base class. Example: "ssce: max buffer size" with "1024" sets
  /// Options.MaxBufferSize to 1024. Numeric values go through StrToInt, so non-numeric text fails
  /// inside that call.
  /// </summary>
  protected internal override void ProcessConnectStringParam([In] string paramName, [In] string paramValue)
  {
    // Filled by StrToInitMode and used only when that call reports success.
    TMSInitMode newInitMode = default(TMSInitMode);

    // The password key sets Password directly; this method handles no user-name key.
    if (RecognizedParameter(new string[]{"ssce: database password"}, paramName))
      Password = paramValue;
    else
      if (RecognizedParameter(new string[]{"ssce: encrypt database"}, paramName))
        Options.Encrypt = SysUtils.StrToBool(paramValue);
      else
        if (RecognizedParameter(new string[]{"ssce: max buffer size"}, paramName))
          Options.MaxBufferSize = SysUtils.StrToInt(paramValue);
        else
          if (RecognizedParameter(new string[]{"ssce: max database size"}, paramName))
            Options.MaxDatabaseSize = SysUtils.StrToInt(paramValue);
          else
            if (RecognizedParameter(new string[]{"ssce: mode"}, paramName))
            {
              // A mode that cannot be parsed raises "Bad parameter value - name=value" rather than
              // keeping the old mode. A valid mode goes through SetInitMode and its inactive
              // check.
              if (!MSCompactConnection.StrToInitMode(paramValue, ref newInitMode))
                throw new System.Exception(SysUtils.Format("Bad parameter value - %s=%s", new object[]{paramName, paramValue}));
              InitMode = newInitMode;
            }
            else
              if (RecognizedParameter(new string[]{"ssce: default lock timeout"}, paramName))
                Options.DefaultLockTimeout = SysUtils.StrToInt(paramValue);
              else
                if (RecognizedParameter(new string[]{"ssce: default lock escalation"}, paramName))
                  Options.DefaultLockEscalation = SysUtils.StrToInt(paramValue);
                else
                  if (RecognizedParameter(new string[]{"ssce: flush interval"}, paramName))
                    Options.FlushInterval = SysUtils.StrToInt(paramValue);
                  else
                    if (RecognizedParameter(new string[]{"ssce: autoshrink threshold"}, paramName))
                      Options.AutoShrinkThreshold = SysUtils.StrToInt(paramValue);
                    else
                      if (RecognizedParameter(new string[]{"ssce: temp file directory"}, paramName))
                        Options.TempFileDirectory = paramValue;
                      else
                        if (RecognizedParameter(new string[]{"ssce: temp file max size"}, paramName))
                          Options.TempFileMaxSize = SysUtils.StrToInt(paramValue);
                        else
                          base.ProcessConnectStringParam(paramName, paramValue);
  }

  /// <summary>
  /// This property and the redeclared members after it forward to the base, adding Browsable(true)
  /// so they appear in the designer.
  /// </summary>
  [Browsable(true)]
  new public string Database
  {
    get
    {
      return base.Database;
    }
    set
    {
      base.Database = value;
    }
  }

  /// <summary>
  /// DefaultValue only tells the designer which value to leave unstored; it does not initialize the
  /// property.
  /// </summary>
  [Browsable(true)]
  [DefaultValue((short)(0))]
  new public TIsolationLevel IsolationLevel
  {
    get
    {
      return base.IsolationLevel;
    }
    [param: In]
    set
    {
      base.IsolationLevel = value;
    }
  }

  [Browsable(true)]
  public TMSCompactConnectionOptions Options
  {
    get
    {
      return GetOptions();
    }
    set
    {
      SetOptions(value);
    }
  }

  /// <summary>
  /// InitMode, LockTimeout, LockEscalation and TransactionCommitMode read their fields directly but
  /// write through the Set* methods, so changing them needs an inactive connection.
  /// </summary>
  [Browsable(true)]
  [DefaultValue((short)(1))]
  public TMSInitMode InitMode
  {
    get
    {
      return FInitMode;
    }
    [param: In]
    set
    {
      SetInitMode(value);
    }
  }

  [DefaultValue(2000)]
  [Browsable(true)]
  public int LockTimeout
  {
    get
    {
      return FLockTimeout;
    }
    [param: In]
    set
    {
      SetLockTimeout(value);
    }
  }

  [Browsable(true)]
  [DefaultValue(100)]
  public int LockEscalation
  {
    get
    {
      return FLockEscalation;
    }
    [param: In]
    set
    {
      SetLockEscalation(value);
    }
  }

  [DefaultValue((short)(0))]
  [Browsable(true)]
  public TCompactCommitMode TransactionCommitMode
  {
    get
    {
      return FTransactionCommitMode;
    }
    [param: In]
    set
    {
      SetTransactionCommitMode(value);
    }
  }

  [Browsable(true)]
  new public TPoolingOptions PoolingOptions
  {
    get
    {
      return base.PoolingOptions;
    }
    set
    {
      base.PoolingOptions = value;
    }
  }

  [DefaultValue((short)(0))]
  [Browsable(true)]
  new public bool Pooling
  {
    get
    {
      return base.Pooling;
    }
    set
    {
      base.Pooling = value;
    }
  }

  [Browsable(true)]
  new public string Password
  {
    get
    {
      return base.Password;
    }
    [param: In]
    set
    {
      base.Password = value;
    }
  }

  /// <summary>
  /// Accessor methods that mirror Connected. stored_Connected defers to IsConnectedStored to decide
  /// whether Connected is persisted.
  /// </summary>
  new public bool get_Connected()
  {
    return base.Connected;
  }

  new public void set_Connected(bool Value)
  {
    base.Connected = Value;
  }

  new public bool stored_Connected()
  {
    return IsConnectedStored();
  }

  /// <summary>
  /// Synchronized like the event add and remove accessors above, so reading or replacing a handler
  /// takes the same lock on this instance.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TNotifyEvent get_AfterConnect()
  {
    return base.get_AfterConnect();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_AfterConnect(TNotifyEvent Value)
  {
    base.set_AfterConnect(Value);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TNotifyEvent get_BeforeConnect()
  {
    return base.get_BeforeConnect();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_BeforeConnect(TNotifyEvent Value)
  {
    base.set_BeforeConnect(Value);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TNotifyEvent get_AfterDisconnect()
  {
    return base.get_AfterDisconnect();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_AfterDisconnect(TNotifyEvent Value)
  {
    base.set_AfterDisconnect(Value);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TNotifyEvent get_BeforeDisconnect()
  {
    return base.get_BeforeDisconnect();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_BeforeDisconnect(TNotifyEvent Value)
  {
    base.set_BeforeDisconnect(Value);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TLoginEvent get_OnLogin()
  {
    return base.get_OnLogin();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_OnLogin(TLoginEvent Value)
  {
    base.set_OnLogin(Value);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TDAConnectionErrorEvent get_OnError()
  {
    return base.get_OnError();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_OnError(TDAConnectionErrorEvent Value)
  {
    base.set_OnError(Value);
  }

  [Browsable(true)]
  new public TCustomConnectDialog ConnectDialog
  {
    get
    {
      return base.ConnectDialog;
    }
    set
    {
      base.ConnectDialog = value;
    }
  }

  [Browsable(true)]
  [DefaultValue((short)(-1))]
  new public bool LoginPrompt
  {
    get
    {
      return base.LoginPrompt;
    }
    set
    {
      base.LoginPrompt = value;
    }
  }

  /// <summary>
  /// Plain pass-throughs to the base ConnectString. stored_ConnectString reuses the base decision
  /// on whether the string is persisted.
  /// </summary>
  new public string get_ConnectString()
  {
    return base.ConnectString;
  }

  new public void set_ConnectString(string Value)
  {
    base.ConnectString = Value;
  }

  new public bool stored_ConnectString()
  {
    return base.stored_ConnectString();
  }

  /// <summary>
  /// Takes the same per-instance lock as the OnConnectionLost add and remove accessors.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  new public TConnectionLostEvent get_OnConnectionLost()
  {
    return base.get_OnConnectionLost();
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  new public void set_OnConnectionLost(TConnectionLostEvent Value)
  {
    base.set_OnConnectionLost(Value);
  }
}

}
