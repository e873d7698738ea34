/*
 * Implements a database connection component on top of an OLE DB connection. It keeps login,
 * timeout and option settings and moves them three ways: into OLE DB properties, into a
 * connection-parameters record, and to and from a connect string. InitConnectStringOptions sets
 * the defaults and ProcessConnectStringParam applies one named value. SetConnectString then turns
 * an integrated-security flag into Windows authentication, and GetConnectString writes the same
 * settings back out. Settings changed while an interface connection exists are pushed to it at
 * once. The server session id is cached after one query and forgotten on disconnect, and most
 * public members forward to the base class under a lock on the instance.
 */
namespace JallaRel.Sdac
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Borland.Vcl;
	
	using JallaRel.Dac;

  [Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
	public partial class TMSConnection : TCustomMSConnection
	{
		/// <summary>
		/// Backing field for Authentication. It is written only through SetAuthentication, so a
		/// change also disconnects and reaches the interface connection.
		/// </summary>
		protected internal TMSAuthentication FAuthentication;
		
		protected internal int FConnectionTimeout;
		
		/// <summary>
		/// Holds at most one handler. The OnInfoMessage event's add replaces it instead of
		/// combining delegates.
		/// </summary>
		protected internal TMSConnectionInfoMessageEvent FOnInfoMessage;

		/// <summary>
		/// Set by ProcessConnectStringParam and cleared by InitConnectStringOptions.
		/// SetConnectString reads it after parsing to choose Windows authentication.
		/// </summary>
		protected internal bool FIntegratedSecuritySSPI;
		
		/// <summary>
		/// Holds -1 whenever no session id is cached, as set by the constructor and by
		/// DoDisconnect.
		/// </summary>
		protected internal int FSPID;

		protected override void SetIConnection(TCRConnection Value)
		{
			base.SetIConnection(Value);
			// The new connection is treated as a TOLEDBConnection, and its info-message callback
			// is routed to DoInfoMessage. This lets server messages reach both the SQL monitor and
			// OnInfoMessage.
			if (FIConnection != null)
			  (FIConnection as TOLEDBConnection).set_OnInfoMessage(DoInfoMessage);
		}
		
		/// <summary>
		/// Copies only eight settings from Options and Authentication into the record.
		/// InitialFileName, MultipleActiveResultSets, FailoverPartner, TrustServerCertificate and
		/// ConnectionTimeout are not copied here, unlike in FillConnectionProps.
		/// </summary>
		protected internal override void FillConnectionParameters(ref TMSConnectionParameters ConnectionParameters)
		{
			base.FillConnectionParameters(ref ConnectionParameters);
			
			ConnectionParameters.Language = Options.Language;
			ConnectionParameters.PersistSecurityInfo = Options.PersistSecurityInfo;
			ConnectionParameters.AutoTranslate = Options.AutoTranslate;
			ConnectionParameters.Authentication = Authentication;
			ConnectionParameters.NetworkLibrary = Options.NetworkLibrary;
			ConnectionParameters.ApplicationName = Options.ApplicationName;
			ConnectionParameters.WorkstationID = Options.WorkstationID;
			ConnectionParameters.PacketSize = Options.PacketSize;
		}
		
		protected internal override void FillConnectionProps(TOLEDBConnection OLEDBConnection)
		{
			base.FillConnectionProps(OLEDBConnection);
			
			// The same property ids are written by SetAuthentication and SetConnectionTimeout when
			// a value changes later, so both paths must stay in step.
			OLEDBConnection.SetProp(1002, (int)FAuthentication);
			OLEDBConnection.SetProp(1014, FConnectionTimeout);
			// Options can be absent at this point, so only the two plain fields are sent without
			// it.
			if (FOptions != null)
			{
				OLEDBConnection.SetProp(1017, Options.FLanguage);
				OLEDBConnection.SetProp(1030, Options.FPersistSecurityInfo);
				OLEDBConnection.SetProp(1026, Options.FAutoTranslate);
				OLEDBConnection.SetProp(1019, Options.FNetworkLibrary);
				OLEDBConnection.SetProp(1023, Options.FApplicationName);
				OLEDBConnection.SetProp(1024, Options.FWorkstationID);
				OLEDBConnection.SetProp(1020, Options.FPacketSize);
				OLEDBConnection.SetProp(1031, Options.FInitialFileName);
				OLEDBConnection.SetProp(1032, Options.FMultipleActiveResultSets);
				OLEDBConnection.SetProp(1040, Options.FFailoverPartner);
				OLEDBConnection.SetProp(1043, Options.FTrustServerCertificate);
			}
		}
		
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			
			// Assignment goes through the target's properties, so its setters run. A differing
			// Authentication disconnects the target first.
			if (Dest is TMSConnection)
			{
				(Dest as TMSConnection).Authentication = Authentication;
				(Dest as TMSConnection).ConnectionTimeout = ConnectionTimeout;
			}
		}
		
		/// <summary>
		/// GetOptions casts FOptions to TMSConnectionOptions, and it relies on this factory having
		/// created that type.
		/// </summary>
		protected override TDAConnectionOptions CreateOptions()
		{
			var result =  new TMSConnectionOptions(this);
			return result;
		}
		
		protected internal TMSConnectionOptions GetOptions()
		{
			var result =  (TMSConnectionOptions)FOptions;
			return result;
		}
		
		protected internal void SetOptions(TMSConnectionOptions Value)
		{
			// Copies values into the existing options object instead of replacing it, so the
			// instance this connection owns stays the same.
			FOptions.Assign(Value);
		}
		
		protected internal void SetAuthentication([In] TMSAuthentication Value)
		{
			// Setting the current value again does nothing; in particular, it does not disconnect.
			if (FAuthentication != Value)
			{
			  // Unlike a timeout change, an authentication change always drops an open connection
			  // before the new value is stored and pushed.
			  Disconnect();
				FAuthentication = Value;
				if (FIConnection != null)
				  FIConnection.SetProp(1002, (int)Value);
			}
		}
		
		protected internal void SetConnectionTimeout([In] int Value)
		{
			// No disconnect happens here. The new timeout goes straight to an existing interface
			// connection.
			if (FConnectionTimeout != Value)
			{
				FConnectionTimeout = Value;
				if (FIConnection != null)
				  FIConnection.SetProp(1014, Value);
			}
		}
		
		protected override bool NeedPrompt()
		{
			bool result = false;
			// Windows authentication never asks for a login prompt. Every other mode defers to the
			// base rule.
			if (Authentication != TMSAuthentication.auWindows)
				result = base.NeedPrompt();
			return result;
		}
		
		protected override string GetConnectString()
		{
			string result = base.GetConnectString();
			// The last argument of each call is the default that InitConnectStringOptions assigns:
			// 15, an empty string, False, True or 4096.
			AddConnectStringParam(ref result, "Connect Timeout", Borland.Vcl.Units.SysUtils.IntToStr(ConnectionTimeout), Borland.Vcl.Units.SysUtils.IntToStr(15));
			AddConnectStringParam(ref result, "Current Language", Options.Language, "");
			AddConnectStringParam(ref result, "Persist Security Info", Borland.Vcl.Units.SysUtils.BoolToStr(Options.PersistSecurityInfo, true), "False");
			AddConnectStringParam(ref result, "Auto Translate", Borland.Vcl.Units.SysUtils.BoolToStr(Options.AutoTranslate, true), "True");
			AddConnectStringParam(ref result, "Network Library", Options.NetworkLibrary, "");
			AddConnectStringParam(ref result, "Application Name", Options.ApplicationName, "");
			AddConnectStringParam(ref result, "Workstation ID", Options.WorkstationID, "");
			AddConnectStringParam(ref result, "Packet Size", Borland.Vcl.Units.SysUtils.IntToStr(Options.PacketSize), Borland.Vcl.Units.SysUtils.IntToStr(4096));
			// AttachDBFileName and Failover Partner are written only when non-empty, so an empty
			// value leaves no key at all.
			if (!string.IsNullOrEmpty(Options.InitialFileName))
			  AddConnectStringParam(ref result, "AttachDBFileName", Options.InitialFileName, "");
			AddConnectStringParam(ref result, "MultipleActiveResultSets", Borland.Vcl.Units.SysUtils.BoolToStr(Options.MultipleActiveResultSets, true), "False");
			if (!string.IsNullOrEmpty(Options.FailoverPartner))
			  AddConnectStringParam(ref result, "Failover Partner", Options.FailoverPartner, "");
			AddConnectStringParam(ref result, "TrustServerCertificate", Borland.Vcl.Units.SysUtils.BoolToStr(Options.FTrustServerCertificate, true), "False");
			// This trailing pair is what ProcessConnectStringParam reads back as SSPI.
			// SetConnectString then turns it into auWindows, so Windows authentication survives a
			// round trip.
			if (Authentication == TMSAuthentication.auWindows)
				result = result + ";Integrated Security=SSPI";
			return result;
		}
		
		protected internal override void ProcessConnectStringParam([In] string paramName,[In] string paramValue)
		{
			if (RecognizedParameter(new string[2] {"Integrated Security", "Trusted_Connection"}, paramName))
			{
				// The literal SSPI sets the flag. Any other value must parse as a boolean, so
				// "True" sets it, "False" clears it, and "abc" raises "Bad parameter value -
				// Integrated Security=abc".
				if (paramValue == "SSPI")
					FIntegratedSecuritySSPI = true;
				else
				if (!Borland.Vcl.Units.SysUtils.TryStrToBool(paramValue, out FIntegratedSecuritySSPI))
					throw new System.Exception(Borland.Vcl.Units.SysUtils.Format("Bad parameter value - %s=%s", new object[2] {paramName, paramValue}));
			}
			else
			if (RecognizedParameter(new string[3] {"Connect Timeout", "ConnectTimeout", "Timeout"}, paramName))
				ConnectionTimeout = Borland.Vcl.Units.SysUtils.StrToInt(paramValue);
			else
			if (RecognizedParameter(new string[2] {"Current Language", "Language"}, paramName))
				Options.Language = paramValue;
			else
			if (RecognizedParameter(new string[2] {"PersistSecurityInfo", "Persist Security Info"}, paramName))
				Options.PersistSecurityInfo = Borland.Vcl.Units.SysUtils.StrToBool(paramValue);
			else
			if (RecognizedParameter(new string[2] {"AutoTranslate", "Auto Translate"}, paramName))
				Options.AutoTranslate = Borland.Vcl.Units.SysUtils.StrToBool(paramValue);
			else
			if (RecognizedParameter(new string[4] {"Network Library", "Network", "NetworkLibrary", "NetLibrary"}, paramName))
				Options.NetworkLibrary = paramValue;
			else
			if (RecognizedParameter(new string[3] {"ApplicationName", "Application Name", "AppName"}, paramName))
				Options.ApplicationName = paramValue;
			else
			if (RecognizedParameter(new string[3] {"WorkstationID", "Workstation ID", "WSID"}, paramName))
				Options.WorkstationID = paramValue;
			else
			if (RecognizedParameter(new string[2] {"Packet Size", "PacketSize"}, paramName))
				Options.PacketSize = Borland.Vcl.Units.SysUtils.StrToInt(paramValue);
			else
			if (RecognizedParameter(new string[3] {"AttachDBFileName", "InitialFileName", "InitFileName"}, paramName))
				Options.InitialFileName = paramValue;
			else
			if (RecognizedParameter(new string[4] {"MultipleActiveResultSets", "Multiple Active Result Sets", "MARS Connection", "MARS"}, paramName))
				Options.MultipleActiveResultSets = Borland.Vcl.Units.SysUtils.StrToBool(paramValue);
			else
			if (RecognizedParameter(new string[3] {"FailoverPartner", "Failover Partner", "Failover_Partner"}, paramName))
				Options.FailoverPartner = paramValue;
			else
			if (RecognizedParameter(new string[2] {"TrustServerCertificate", "Trust Server Certificate"}, paramName))
				Options.TrustServerCertificate = Borland.Vcl.Units.SysUtils.StrToBool(paramValue);
			else
			  base.ProcessConnectStringParam(paramName, paramValue);
		}
		
		protected internal override void InitConnectStringOptions()
		{
			// These defaults mirror the values GetConnectString passes as defaults. A change to
			// one side needs the same change on the other.
			base.InitConnectStringOptions();
			
			Options.Language = "";
			Options.PersistSecurityInfo = false;
			Options.AutoTranslate = true;
			Options.NetworkLibrary = "";
			Options.ApplicationName = "";
			Options.WorkstationID = "";
			Options.PacketSize = 4096;
			ConnectionTimeout = 15;
			Options.InitialFileName = "";
			Options.MultipleActiveResultSets = false;
			Options.FailoverPartner = "";
			Options.TrustServerCertificate = false;
			// Resets to server authentication. Only an integrated-security value parsed later and
			// applied by SetConnectString switches it back to Windows.
			Authentication = TMSAuthentication.auServer;
			FIntegratedSecuritySSPI = false;
		}

    protected override void SetConnectString(string Value)
    {
      base.SetConnectString(Value);

      // Runs after base processing has returned, and only switches Authentication when the flag is
      // true. A false flag leaves the mode already set.
      if (FIntegratedSecuritySSPI)
        Authentication = TMSAuthentication.auWindows;
    }

    protected internal void DoInfoMessage(EMSError E)
    {
      // The SQL monitor receives every message, whether or not a handler is assigned.
      TMSSQLMonitor.InfoMessage(SQLMonitorClass(), this, E.Message);
      if (FOnInfoMessage != null)
        FOnInfoMessage(this, E);
    }
    
    /// <summary>
    /// Reads the session id through the SPID property. The query returns it through the Result
    /// parameter and is converted to int.
    /// </summary>
    protected internal int GetSPID()
    {
      // A value of -1 means the session id has not been fetched yet. The first read runs one query
      // and caches the result, and later reads do not touch the server until the session ends.
      if (FSPID == -1)
        FSPID = System.Convert.ToInt32(ExecSQL("SET :Result = @@SPID", new object[0]));
      return FSPID;
    }

    protected override void DoDisconnect()
    {
      base.DoDisconnect();
      // Putting the sentinel back ties the cache to one session. Without it, a reconnect would
      // report the previous session's id.
      FSPID = -1;
    }
		
    protected internal int SPID
    {
      get
      {
        return GetSPID();
      }
    }

		public TMSConnection(Component Owner)
		: base(Owner)
		{
			// Assigned through the properties so the setters run. FSPID starts at -1 so that the
			// first SPID read queries the server.
			Authentication = TMSAuthentication.auServer;
			ConnectionTimeout = 15;
			FSPID = -1;
		}
		
		/// <summary>
		/// Changes the login password by reconnecting with the old password handed to the
		/// connection under property 1038 and Password set to the new one. The previous connected
		/// state and login prompt setting are restored afterwards.
		/// </summary>
		public void ChangePassword(string NewPassword)
		{
			bool LWasConnected = Connected;
			bool LCustomConnected;
			string vOldPassword = Password;
			LCustomConnected = LoginPrompt;
			try
			{
        // When disconnected, the interface connection is only created, so SetProp has a target.
        // When connected, it disconnects so that Connect runs a fresh login.
        if (!Connected)
          CreateIConnection();
        else
          Disconnect();
				// Turned off so that the reconnect cannot show a login dialog. The finally block
				// restores the saved value.
				LoginPrompt = false;
				if (FIConnection == null)
				  throw new EAssertionFailed("Assertion failure");
				FIConnection.SetProp(1038, Password);
				Password = NewPassword;
        
				try
				{
          Connect();
				}
				catch (System.Exception)
				{
					// On a failed login, Password goes back to the old value before the exception
					// propagates, so the component keeps credentials that still work.
					Password = vOldPassword;
					throw;
				}
			}
			finally
			{
				if (FIConnection == null)
				  throw new EAssertionFailed("Assertion failure");
				// The old-password property is always cleared, whether or not the change
				// succeeded.
				FIConnection.SetProp(1038, "");
				LoginPrompt = LCustomConnected;
				// For example, a call made while disconnected ends disconnected again, but with
				// Password now holding the new value if Connect succeeded.
				if (!LWasConnected)
					Disconnect();
			}
		}

		[Browsable(true)]
    public string Database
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
		
		[Browsable(true)]
		[DefaultValue((short)0)]
		public TIsolationLevel IsolationLevel
		{
			get
			{
				return base.IsolationLevel;
			}
			set
			{
				base.IsolationLevel = value;
			}
		}
		
		[Browsable(true)]
		[DefaultValue((short)1)]
		public TMSAuthentication Authentication
		{
			get
			{
				return FAuthentication;
			}
			set
			{
				SetAuthentication(value);
			}
		}

		[Browsable(true)]
		[DefaultValue(15)]
		public int ConnectionTimeout
		{
			get
			{
				return FConnectionTimeout;
			}
			set
			{
				SetConnectionTimeout(value);
			}
		}
		
		[Browsable(true)]
		public TMSConnectionOptions Options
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
		
		[Browsable(true)]
		public TPoolingOptions PoolingOptions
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
		
		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool Pooling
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
		public string Username
		{
			get
			{
				return base.Username;
			}
			set
			{
				base.Username = value;
			}
		}
		
		[Browsable(true)]
		public string Password
		{
			get
			{
				return base.Password;
			}
			set
			{
				base.Password = value;
			}
		}
		
		[Browsable(true)]
		public string Server
		{
			get
			{
				return base.Server;
			}
			set
			{
				base.Server = value;
			}
		}
		
		public bool get_Connected()
		{
      return base.Connected;
		}

		public void set_Connected(bool Value)
		{
			base.Connected = Value;
		}

    public bool stored_Connected()
    {
      return IsConnectedStored();
    }

    public event TNotifyEvent AfterConnect
    {
      add
      {
        // Instance methods marked Synchronized lock the same instance, so this add/remove and the
        // get/set pair below are serialized against each other.
        lock (this)
        {
          base.AfterConnect += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.AfterConnect -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_AfterConnect()
    {
      return base.get_AfterConnect();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_AfterConnect(TNotifyEvent Value)
    {
      base.set_AfterConnect(Value);
    }
    
    public event TNotifyEvent BeforeConnect
    {
      add
      {
        lock (this)
        {
          base.BeforeConnect += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.BeforeConnect -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_BeforeConnect()
    {
      return base.get_BeforeConnect();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_BeforeConnect(TNotifyEvent Value)
    {
      base.set_BeforeConnect(Value);
    }
    
    public event TNotifyEvent AfterDisconnect
    {
      add
      {
        lock (this)
        {
          base.AfterDisconnect += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.AfterDisconnect -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_AfterDisconnect()
    {
      return base.get_AfterDisconnect();
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_AfterDisconnect(TNotifyEvent Value)
    {
      base.set_AfterDisconnect(Value);
    }
    
    public event TNotifyEvent BeforeDisconnect
    {
      add
      {
        lock (this)
        {
          base.BeforeDisconnect += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.BeforeDisconnect -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_BeforeDisconnect()
    {
      return base.get_BeforeDisconnect();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_BeforeDisconnect(TNotifyEvent Value)
    {
      base.set_BeforeDisconnect(Value);
    }
    
    public event TLoginEvent OnLogin
    {
      add
      {
        lock (this)
        {
          base.OnLogin += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.OnLogin -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TLoginEvent get_OnLogin()
    {
      return base.get_OnLogin();
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnLogin(TLoginEvent Value)
    {
      base.set_OnLogin(Value);
    }
    
    public event TDAConnectionErrorEvent OnError
    {
      add
      {
        lock (this)
        {
          base.OnError += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.OnError -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TDAConnectionErrorEvent get_OnError()
    {
      return base.get_OnError();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnError(TDAConnectionErrorEvent Value)
    {
      base.set_OnError(Value);
    }

    [Browsable(true)]
    public TCustomConnectDialog ConnectDialog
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
		public bool LoginPrompt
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

    public string get_ConnectString()
    {
      return base.ConnectString;
    }

    public void set_ConnectString(string Value)
    {
      base.ConnectString = Value;
    }

    public bool stored_ConnectString()
    {
      return base.stored_ConnectString();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMSConnectionInfoMessageEvent get_OnInfoMessage()
    {
      return FOnInfoMessage;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnInfoMessage(TMSConnectionInfoMessageEvent Value)
    {
			FOnInfoMessage = Value;
    }

    public event TMSConnectionInfoMessageEvent OnInfoMessage
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        // Adding a handler replaces any handler already stored, so only the last one added is
        // called.
        set_OnInfoMessage(value);
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        // Removing clears the handler only when the same delegate is passed in. Any other delegate
        // leaves it in place.
        if (FOnInfoMessage == value)
          set_OnInfoMessage(null);
      }
    }
    
    public event TConnectionLostEvent OnConnectionLost
    {
      add
      {
        lock (this)
        {
          base.OnConnectionLost += value;
        }
      }

      remove
      {
        lock (this)
        {
          base.OnConnectionLost -= value;
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TConnectionLostEvent get_OnConnectionLost()
    {
      return base.get_OnConnectionLost();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnConnectionLost(TConnectionLostEvent Value)
    {
      base.set_OnConnectionLost(Value);
    }
    
    static TMSConnection()
    {
      // Forces the static initializer of the unit class to run before this type is first used.
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
    }
	}
}
