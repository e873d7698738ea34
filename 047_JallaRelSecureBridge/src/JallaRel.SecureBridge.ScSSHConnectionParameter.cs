/*
 * Holds the settings and event handlers for one SSH connection: protocol, authentication, terminal
 * size, packet and window sizes, rekey and keep-alive limits, timeouts, keys, and a server cipher
 * list. The constructor fills in the defaults, and most properties store their values without
 * checks. Two setters do more: host keys must match the algorithm slot they are stored under, and
 * server ciphers are copied into a collection this object creates itself. AssignTo copies the
 * whole state into another instance. The persistence, class-reference and disposal members forward
 * to the framework helper objects.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSHConnectionParameter")]
	public partial class TSshConnectionParameter : System.MarshalByRefObject, System.IDisposable, Borland.Vcl.IPersistent
	{
		/// <summary>
		/// Reads the host key slot by using the enum's byte value as the array index. The array has
		/// two slots, so only index values 0 and 1 are valid; any other value raises
		/// IndexOutOfRangeException.
		/// </summary>
		internal TScKey GetHostKeys(TScAsymmetricAlgorithm Index)
		{
			return _HostKeys[(byte)Index];
		}

		/// <summary>
		/// Stores a host key under the algorithm slot it claims to belong to. Null is accepted and
		/// simply empties the slot.
		/// </summary>
		internal void SetHostKeys(TScAsymmetricAlgorithm Index, TScKey Value)
		{
			if (Value != null)
			{
				// Ready is set before the algorithm check. A key that then fails the check is
				// still left marked Ready, even though it is not stored.
				Value.Ready = true;
				// A key whose own Algorithm differs from the slot index is rejected. The exception
				// text is built from the key's name and the SSH2 name of the requested algorithm,
				// and the slot keeps its previous key.
				if (Value.Algorithm != Index)
					throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SBadKeyAlgorithm"), new object[] {Value.KeyName, CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.ClassRef, Index)});
			}
			// Only reached when Value is null or its algorithm matched, so each filled slot holds
			// a key of that slot's algorithm.
			_HostKeys[(byte)Index] = Value;
		}

		/// <summary>
		/// Copies the items of Value into the collection this object already owns, instead of
		/// replacing the reference. The owned collection therefore stays the one that Dispose
		/// frees.
		/// </summary>
		internal void SetServerCiphers(TScSSHCiphers Value)
		{
			// The reference comparison skips self-assignment, for example when the caller passes
			// back the object's own ServerCiphers.
			if (((TScCollection)(_ServerCiphers)) != (TScCollection)(Value))
			{
				((TScCollection) (_ServerCiphers)).Assign((TScCollection)(Value));
			}
		}

		/// <summary>
		/// Copies every setting, key reference and event handler into another instance, so that it
		/// behaves the same on its next connection. Scalar and string fields are copied by value.
		/// Keys, the random source, the server object, the connection info and the handlers are
		/// copied by reference, so both instances share those objects afterwards.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			// The member-by-member copy runs only when Dest passes the IsClass check against this
			// type's class reference. For other destinations, the shared persistence helper
			// decides what happens.
			if (JallaRel.SecureBridge.Units.ScUtils.IsClass(Dest, SshConnectionParameterClass.ClassRef))
			{
				((TSshConnectionParameter)(Dest))._Random = _Random;
				((TSshConnectionParameter)(Dest))._HostkeyAlgorithms = _HostkeyAlgorithms;
				((TSshConnectionParameter)(Dest))._AuthType = _AuthType;
				((TSshConnectionParameter)(Dest))._ServerAuthType = _ServerAuthType;
				((TSshConnectionParameter)(Dest))._BindHost = _BindHost;
				((TSshConnectionParameter)(Dest))._Width = _Width;
				((TSshConnectionParameter)(Dest))._Height = _Height;
				((TSshConnectionParameter)(Dest))._PixelWidth = _PixelWidth;
				((TSshConnectionParameter)(Dest))._PixelHeight = _PixelHeight;
				((TSshConnectionParameter)(Dest))._MaxPacketSize = _MaxPacketSize;
				((TSshConnectionParameter)(Dest))._Password = _Password;
				((TSshConnectionParameter)(Dest))._Protocol = _Protocol;
				((TSshConnectionParameter)(Dest))._TerminalName = _TerminalName;
				((TSshConnectionParameter)(Dest))._UserName = _UserName;
				((TSshConnectionParameter)(Dest))._WindowSize = _WindowSize;
				((TSshConnectionParameter)(Dest))._CheckMACError = _CheckMACError;
				((TSshConnectionParameter)(Dest))._Ssh1VersionEOL = _Ssh1VersionEOL;
				((TSshConnectionParameter)(Dest))._RekeyLimitSize = _RekeyLimitSize;
				((TSshConnectionParameter)(Dest))._AliveCountMax = _AliveCountMax;
				((TSshConnectionParameter)(Dest))._AliveInterval = _AliveInterval;
				((TSshConnectionParameter)(Dest))._TCPKeepAlive = _TCPKeepAlive;
				((TSshConnectionParameter)(Dest))._TimeoutMSec = _TimeoutMSec;
				((TSshConnectionParameter)(Dest))._Banner = _Banner;
				((TSshConnectionParameter)(Dest))._OnBanner = _OnBanner;
				((TSshConnectionParameter)(Dest))._OnServerKeyValidate = _OnServerKeyValidate;
				((TSshConnectionParameter)(Dest))._ClientKey = _ClientKey;
				((TSshConnectionParameter)(Dest))._serverKey = _serverKey;
				// Copies both host-key slots element by element into Dest's own array; the key
				// objects are shared, not the array. ServerCiphers is assigned below through its
				// property, so Dest keeps its own collection instance and receives copies of the
				// items.
				Array.Copy(_HostKeys, ((TSshConnectionParameter)(Dest))._HostKeys, 2);
				((TSshConnectionParameter)(Dest))._ClientVersion = _ClientVersion;
				((TSshConnectionParameter)(Dest))._SSHServer = _SSHServer;
				((TSshConnectionParameter)(Dest)).ServerCiphers = ServerCiphers;
				((TSshConnectionParameter)(Dest))._ConnectionInfo = _ConnectionInfo;
				((TSshConnectionParameter)(Dest))._AfterDisconnect = _AfterDisconnect;
				((TSshConnectionParameter)(Dest))._AfterClientConnect = _AfterClientConnect;
				((TSshConnectionParameter)(Dest))._AfterClientDisconnect = _AfterClientDisconnect;
				((TSshConnectionParameter)(Dest))._OnClientError = _OnClientError;
				((TSshConnectionParameter)(Dest))._BeforeChannelConnect = _BeforeChannelConnect;
				((TSshConnectionParameter)(Dest))._AfterChannelDisconnect = _AfterChannelDisconnect;
				((TSshConnectionParameter)(Dest))._OnChannelError = _OnChannelError;
				((TSshConnectionParameter)(Dest))._OnDataFromClient = _OnDataFromClient;
				((TSshConnectionParameter)(Dest))._OnDataToClient = _OnDataToClient;
				((TSshConnectionParameter)(Dest))._BeforeShellConnect = _BeforeShellConnect;
				((TSshConnectionParameter)(Dest))._AfterShellDisconnect = _AfterShellDisconnect;
				((TSshConnectionParameter)(Dest))._MsgIgnoreRate = _MsgIgnoreRate;
			}
			else
			{
				// Falls back to the generic persistence helper for destinations that are not of
				// this class.
				Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
			}
		}

		/// <summary>
		/// Explicit interface member that routes IPersistent callers to the virtual AssignTo, so
		/// overrides in subclasses are honoured.
		/// </summary>
		void Borland.Vcl.IPersistent.AssignTo(System.MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}
		/// <summary>
		/// The defaults set here are also what CreateInstance on the class reference produces.
		/// </summary>
		public TSshConnectionParameter() : base()
		{
			// Allocates the two host-key slots first, so that the indexer and AssignTo never see a
			// null array.
			_HostKeys = new TScKey[2];
			// Runs the persistence helper's per-instance setup before any field defaults are
			// applied.
			Borland.Vcl.TPersistentHelper.Create(this);
			_Protocol = SSHProtocol.pSSH2;
			_AuthType = AuthenticationType.atPassword;
			_TerminalName = "vt100";
			_Width = 80;
			_Height = 25;
			_PixelWidth = 640;
			_PixelHeight = 480;
			_HostkeyAlgorithms = "";
			_MaxPacketSize = 32768;
			// Derived from the packet size that was just set: 4 × 32768 = 131072. If the two lines
			// were swapped, WindowSize would be 0. Setting MaxPacketSize later does not change
			// WindowSize.
			_WindowSize = 4 * _MaxPacketSize;
			_CheckMACError = true;
			_Ssh1VersionEOL = "\n";
			// The value is 2^30, written out as a literal.
			_RekeyLimitSize = 1073741824;
			_AliveCountMax = 3;
			_AliveInterval = 0;
			// The value is in milliseconds, as the property name states, so the default is one
			// second.
			_TimeoutMSec = 1000;
			// The cipher collection is created with this instance as its owner and
			// TScSSHCipherItem as its item class. No setter replaces it, so it exists for the
			// whole life of the object and is released only by Dispose.
			_ServerCiphers = new TScSSHCiphers(this, TScSSHCipherItem.CipherItemTypeInfo.ClassRef);
		}

		/// <summary>
		/// The Disposed_ flag makes repeated calls harmless: the password is cleared and the cipher
		/// collection freed once only. Nothing else is released here, so shared keys and handlers
		/// stay with their other holders.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				// Replaces the stored password string with an empty one, so the disposed object no
				// longer holds a reference to it.
				_Password = "";
				((Borland.Vcl.TCollection)_ServerCiphers).Free();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Browsable(false) hides this property, and every property below marked the same way, from
		/// design-time property grids; code can still read and write it.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public SSHProtocol Protocol
		{
			get
			{
				return _Protocol;
			}

			set
			{
				_Protocol = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string PreferableHostKeyAlgorithms
		{
			get
			{
				return _HostkeyAlgorithms;
			}

			set
			{
				_HostkeyAlgorithms = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public AuthenticationType AuthenticationType
		{
			get
			{
				return _AuthType;
			}

			set
			{
				_AuthType = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScSSHAuthentications ServerAuthenticationsType
		{
			get
			{
				return _ServerAuthType;
			}

			set
			{
				_ServerAuthType = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string BindHost
		{
			get
			{
				return _BindHost;
			}

			set
			{
				_BindHost = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string UserName
		{
			get
			{
				return _UserName;
			}

			set
			{
				_UserName = value;
			}
		}

		/// <summary>
		/// The setter stores the string as given. It is copied to other instances by AssignTo and
		/// replaced with an empty string by Dispose.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string Password
		{
			get
			{
				return _Password;
			}

			set
			{
				_Password = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string TerminalName
		{
			get
			{
				return _TerminalName;
			}

			set
			{
				_TerminalName = value;
			}
		}

		/// <summary>
		/// The four terminal size properties are plain fields with no range check. Their defaults
		/// are 80 × 25 characters and 640 × 480 pixels.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int TerminalWidth
		{
			get
			{
				return _Width;
			}

			set
			{
				_Width = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int TerminalHeight
		{
			get
			{
				return _Height;
			}

			set
			{
				_Height = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int TerminalPixelWidth
		{
			get
			{
				return _PixelWidth;
			}

			set
			{
				_PixelWidth = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int TerminalPixelHeight
		{
			get
			{
				return _PixelHeight;
			}

			set
			{
				_PixelHeight = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScRandom Random
		{
			get
			{
				return _Random;
			}

			set
			{
				_Random = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool CheckMACError
		{
			get
			{
				return _CheckMACError;
			}

			set
			{
				_CheckMACError = value;
			}
		}

		/// <summary>
		/// WindowSize is independent of MaxPacketSize once constructed. Changing one does not
		/// rescale the other.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int WindowSize
		{
			get
			{
				return _WindowSize;
			}

			set
			{
				_WindowSize = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int MaxPacketSize
		{
			get
			{
				return _MaxPacketSize;
			}

			set
			{
				_MaxPacketSize = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string SSH1VersionEOL
		{
			get
			{
				return _Ssh1VersionEOL;
			}

			set
			{
				_Ssh1VersionEOL = value;
			}
		}

		/// <summary>
		/// The value is a 64-bit long, so limits above int.MaxValue can be stored.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public long RekeyLimitSize
		{
			get
			{
				return _RekeyLimitSize;
			}

			set
			{
				_RekeyLimitSize = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int AliveCountMax
		{
			get
			{
				return _AliveCountMax;
			}

			set
			{
				_AliveCountMax = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int AliveInterval
		{
			get
			{
				return _AliveInterval;
			}

			set
			{
				_AliveInterval = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool TCPKeepAlive
		{
			get
			{
				return _TCPKeepAlive;
			}

			set
			{
				_TCPKeepAlive = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int TimeoutMSec
		{
			get
			{
				return _TimeoutMSec;
			}

			set
			{
				_TimeoutMSec = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string Banner
		{
			get
			{
				return _Banner;
			}

			set
			{
				_Banner = value;
			}
		}

		/// <summary>
		/// Each event below keeps a single handler in one field rather than a multicast list. The
		/// get_ and set_ accessors are Synchronized, which locks on this instance, and add and
		/// remove call them while already holding the same reentrant lock.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScBannerEvent get_OnBanner()
		{
			return _OnBanner;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnBanner(TScBannerEvent Value)
		{
			_OnBanner = Value;
		}

		/// <summary>
		/// Adding a handler replaces any earlier one instead of chaining it.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public event TScBannerEvent OnBanner
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnBanner(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Remove clears the slot only if the given delegate equals the stored one;
				// removing any other delegate leaves the current handler in place.
				if (get_OnBanner() == value)
					set_OnBanner(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScServerKeyValidate get_OnServerKeyValidate()
		{
			return _OnServerKeyValidate;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnServerKeyValidate(TScServerKeyValidate Value)
		{
			_OnServerKeyValidate = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScServerKeyValidate OnServerKeyValidate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnServerKeyValidate(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnServerKeyValidate() == value)
					set_OnServerKeyValidate(null);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScKey ClientKey
		{
			get
			{
				return _ClientKey;
			}

			set
			{
				_ClientKey = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScKey ServerKey
		{
			get
			{
				return _serverKey;
			}

			set
			{
				_serverKey = value;
			}
		}

		/// <summary>
		/// The indexer is exposed to other .NET languages under the name HostKeys, and it goes
		/// through the validating Get/SetHostKeys pair.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("HostKeys")]
		[System.ComponentModel.Browsable(false)]
		public TScKey this[TScAsymmetricAlgorithm Index]
		{
			get
			{
				return GetHostKeys(Index);
			}

			set
			{
				SetHostKeys(Index, value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string ClientVersion
		{
			get
			{
				return _ClientVersion;
			}

			set
			{
				_ClientVersion = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScSSHServer SSHServer
		{
			get
			{
				return _SSHServer;
			}

			set
			{
				_SSHServer = value;
			}
		}

		/// <summary>
		/// Getting returns the owned collection itself, so callers can edit the ciphers in place.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public TScSSHCiphers ServerCiphers
		{
			get
			{
				return _ServerCiphers;
			}

			// Assignment copies items rather than storing the reference; see SetServerCiphers.
			set
			{
				SetServerCiphers(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public TScSSHClientInfo ConnectionInfo
		{
			get
			{
				return _ConnectionInfo;
			}

			set
			{
				_ConnectionInfo = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int MsgIgnoreRate
		{
			get
			{
				return _MsgIgnoreRate;
			}

			set
			{
				_MsgIgnoreRate = value;
			}
		}

		/// <summary>
		/// Like every event pair in this class, AfterDisconnect holds one handler: adding replaces
		/// it, and removing clears it only on an exact match.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterDisconnect()
		{
			return _AfterDisconnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterDisconnect(TNotifyEvent Value)
		{
			_AfterDisconnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TNotifyEvent AfterDisconnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_AfterDisconnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_AfterDisconnect() == value)
					set_AfterDisconnect(null);
			}
		}

		/// <summary>
		/// The client connect and disconnect events share the TScClientEvent delegate type but use
		/// separate fields, so a handler set on one does not fire for the other.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScClientEvent get_AfterClientConnect()
		{
			return _AfterClientConnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterClientConnect(TScClientEvent Value)
		{
			_AfterClientConnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScClientEvent AfterClientConnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_AfterClientConnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_AfterClientConnect() == value)
					set_AfterClientConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScClientEvent get_AfterClientDisconnect()
		{
			return _AfterClientDisconnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterClientDisconnect(TScClientEvent Value)
		{
			_AfterClientDisconnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScClientEvent AfterClientDisconnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_AfterClientDisconnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_AfterClientDisconnect() == value)
					set_AfterClientDisconnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScClientError get_OnClientError()
		{
			return _OnClientError;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnClientError(TScClientError Value)
		{
			_OnClientError = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScClientError OnClientError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnClientError(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnClientError() == value)
					set_OnClientError(null);
			}
		}

		/// <summary>
		/// The channel events use the same single-handler, lock-on-this pattern as the events
		/// above, with their own delegate types.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScBeforeChannelConnect get_BeforeChannelConnect()
		{
			return _BeforeChannelConnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeChannelConnect(TScBeforeChannelConnect Value)
		{
			_BeforeChannelConnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScBeforeChannelConnect BeforeChannelConnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_BeforeChannelConnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_BeforeChannelConnect() == value)
					set_BeforeChannelConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAfterChannelDisconnect get_AfterChannelDisconnect()
		{
			return _AfterChannelDisconnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterChannelDisconnect(TScAfterChannelDisconnect Value)
		{
			_AfterChannelDisconnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScAfterChannelDisconnect AfterChannelDisconnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_AfterChannelDisconnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_AfterChannelDisconnect() == value)
					set_AfterChannelDisconnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScChannelError get_OnChannelError()
		{
			return _OnChannelError;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnChannelError(TScChannelError Value)
		{
			_OnChannelError = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScChannelError OnChannelError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnChannelError(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnChannelError() == value)
					set_OnChannelError(null);
			}
		}

		/// <summary>
		/// OnDataFromClient and OnDataToClient share the TScData delegate type but are stored
		/// separately. AssignTo copies both handlers to the destination.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScData get_OnDataFromClient()
		{
			return _OnDataFromClient;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDataFromClient(TScData Value)
		{
			_OnDataFromClient = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScData OnDataFromClient
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnDataFromClient(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnDataFromClient() == value)
					set_OnDataFromClient(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScData get_OnDataToClient()
		{
			return _OnDataToClient;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDataToClient(TScData Value)
		{
			_OnDataToClient = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScData OnDataToClient
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnDataToClient(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_OnDataToClient() == value)
					set_OnDataToClient(null);
			}
		}

		/// <summary>
		/// The shell events follow the same single-slot pattern and are the last handlers that
		/// AssignTo copies.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScBeforeShellConnect get_BeforeShellConnect()
		{
			return _BeforeShellConnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeShellConnect(TScBeforeShellConnect Value)
		{
			_BeforeShellConnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScBeforeShellConnect BeforeShellConnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_BeforeShellConnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_BeforeShellConnect() == value)
					set_BeforeShellConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAfterShellDisconnect get_AfterShellDisconnect()
		{
			return _AfterShellDisconnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterShellDisconnect(TScAfterShellDisconnect Value)
		{
			_AfterShellDisconnect = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TScAfterShellDisconnect AfterShellDisconnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_AfterShellDisconnect(value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (get_AfterShellDisconnect() == value)
					set_AfterShellDisconnect(null);
			}
		}

		/// <summary>
		/// Adds no custom streamed properties and only forwards to the helper; subclasses can
		/// override it to add their own.
		/// </summary>
		protected internal virtual void DefineProperties(TFiler Filer)
		{
			Borland.Vcl.TPersistentHelper.DefineProperties(this, Filer);
		}

		/// <summary>
		/// Explicit interface member, so streaming code that calls through IPersistent reaches the
		/// virtual override.
		/// </summary>
		void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		/// <summary>
		/// Ownership is resolved by the persistence helper rather than by a stored field in this
		/// class.
		/// </summary>
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			System.MarshalByRefObject result = default(System.MarshalByRefObject);
			result = Borland.Vcl.TPersistentHelper.GetOwner(this);
			return result;
		}

		/// <summary>
		/// Explicit interface form of GetOwner, forwarding to the virtual method so that overrides
		/// apply.
		/// </summary>
		System.MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
		{
			System.MarshalByRefObject result = default(System.MarshalByRefObject);
			result = this.GetOwner();
			return result;
		}

		/// <summary>
		/// Copying is handed to the persistence helper with this instance as the target and Source
		/// as the origin.
		/// </summary>
		public virtual void Assign(System.MarshalByRefObject Source)
		{
			Borland.Vcl.TPersistentHelper.Assign(this, Source);
		}

		/// <summary>
		/// Both this and GetRootDesigner hand their work to the persistence helper with this
		/// instance.
		/// </summary>
		public virtual string GetNamePath()
		{
			return Borland.Vcl.TPersistentHelper.GetNamePath(this);
		}

		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
			return Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
		}

		/// <summary>
		/// Frees through the object helper. This is separate from Dispose, which is the member that
		/// clears the password and frees the cipher collection.
		/// </summary>
		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free(this);
		}

		/// <summary>
		/// Returns the class reference for the runtime type of this instance, as resolved by the
		/// object helper.
		/// </summary>
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
		public ClassReference ClassType()
		{
			ClassReference result = default(ClassReference);
			result = Borland.Delphi.TObjectHelper.ClassType(this);
			return result;
		}

		/// <summary>
		/// The static members from here on take a class reference in place of an instance. Each
		/// casts that reference to ClassReference and forwards the call to the object helper.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string ClassName(SshConnectionParameterClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName((ClassReference)(Self));
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool ClassNameIs(SshConnectionParameterClass Self, [System.Runtime.InteropServices.In] string Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs((ClassReference)(Self), Name);
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
		public static ClassReference ClassParent(SshConnectionParameterClass Self)
		{
			ClassReference result = default(ClassReference);
			result = Borland.Delphi.TObjectHelper.ClassParent((ClassReference)(Self));
			return result;
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Type ClassInfo(SshConnectionParameterClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo((ClassReference)(Self));
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool InheritsFrom(SshConnectionParameterClass Self, Borland.Delphi.ClassReference AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom((ClassReference)(Self), AClass);
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Reflection.MemberInfo MethodAddress(SshConnectionParameterClass Self, [System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress((ClassReference)(Self), AName);
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string MethodName(SshConnectionParameterClass Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName((ClassReference)(Self), ACode);
		}

		/// <summary>
		/// The name lookup is done by the object helper against this instance.
		/// </summary>
		public object FieldAddress([System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Forces the class constructor of the unit type to run before this class is first used, so
		/// that static state from that unit is ready.
		/// </summary>
		static TSshConnectionParameter()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHConnectionParameter).TypeHandle);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class SshConnectionParameterClass : Borland.Delphi.ClassReference
		{
			
			/// <summary>
			/// Each class reference records the type handle of the class it describes. This lets
			/// the framework tie the reference back to this class.
			/// </summary>
			public SshConnectionParameterClass() : base()
			{
				FInstanceTypeHandle = typeof(TSshConnectionParameter).TypeHandle;
			}
			
			/// <summary>
			/// Creates the shared ClassRef singleton first, then makes sure the outer class's
			/// static constructor has run. ClassRef is therefore set before IsClass checks in
			/// AssignTo can use it.
			/// </summary>
			static SshConnectionParameterClass()
			{
				ClassRef = new SshConnectionParameterClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSshConnectionParameter).TypeHandle);
			}

			/// <summary>
			/// Builds a new instance through the parameterless constructor, so it starts from the
			/// same defaults as one created directly.
			/// </summary>
			public virtual object CreateInstance()
			{
				object result = default(object);
				result = new TSshConnectionParameter();
				return result;
			}
		}
	}
}
