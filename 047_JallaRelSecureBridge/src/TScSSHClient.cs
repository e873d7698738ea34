/*
 * A component that holds the settings for an SSH client connection and opens or closes that
 * connection through a TSshClientForwarder. The settings are the host, port, user, password,
 * cipher lists, host key algorithms, key storage, options and timeout. Each setter disconnects
 * first, so the next connection always uses the new values. SetConnected is the single entry point
 * for opening and closing: it runs the before/after events, calls DoConnect or DoDisconnect, and
 * reports the change to every client registered through RegisterClient. The server and client keys
 * are looked up by name in the attached KeyStorage. A rejected-then-accepted server key makes the
 * connect step try once more.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScSSHClient")]
    public partial class TScSSHClient : Component, IDisposable, Borland.Vcl.IVclComponent, Borland.Vcl.IPersistent
    {
        /// <summary>
        /// Attached as the OnChanged handler of both cipher lists and the host key algorithm list
        /// in the constructor. Editing any item in those collections therefore closes a live
        /// connection, just as assigning a whole new list does.
        /// </summary>
        internal void OnPropertyChanged([In] object Sender)
        {
            Disconnect();
        }

        /// <summary>
        /// Compares with Equals against the owned collection, then copies items into it with Assign
        /// instead of replacing the reference. The component keeps owning FCiphersClient, and the
        /// OnChanged hook set in the constructor stays attached.
        /// </summary>
        internal void SetCiphersClient([In] TScSSHCiphers Value)
        {
            if (!Equals(Value, FCiphersClient))
            {
                Disconnect();
                FCiphersClient.Assign(Value);
            }
        }

        internal void SetCiphersServer([In] TScSSHCiphers Value)
        {
            if (!Equals(Value, FCiphersServer))
            {
                Disconnect();
                FCiphersServer.Assign(Value);
            }
        }

        /// <summary>
        /// Follows the same pattern as the cipher setters: disconnect, then copy the items into the
        /// owned list with Assign.
        /// </summary>
        internal void SetHostKeyAlgorithms([In] TScSSHHostKeyAlgorithms Value)
        {
            if (!Equals(Value, FHostKeyAlgorithms))
            {
                Disconnect();
                FHostKeyAlgorithms.Assign(Value);
            }
        }

        internal void SetAuthentication([In] AuthenticationType Value)
        {
            if (Value != FAuthentication)
            {
                Disconnect();
                FAuthentication = Value;
            }
        }

        /// <summary>
        /// The comparison runs on the untrimmed value but the stored value is trimmed. For example,
        /// " srv1 " against a stored "srv1" counts as different, so it disconnects and then stores
        /// "srv1" again.
        /// </summary>
        internal void SetHostName([In] string Value)
        {
            if (Borland.Delphi.Units.System.WStrCmp(Value, FHostName) != 0)
            {
                Disconnect();
                FHostName = Borland.Vcl.Units.SysUtils.Trim(Value);
            }
        }

        internal void SetPort([In] int Value)
        {
            if (Value != FPort)
            {
                Disconnect();
                FPort = Value;
            }
        }

        internal void SetUser([In] string Value)
        {
            if (Borland.Delphi.Units.System.WStrCmp(Value, FUser) != 0)
            {
                Disconnect();
                FUser = Borland.Vcl.Units.SysUtils.Trim(Value);
            }
        }

        /// <summary>
        /// The stored password is trimmed like HostName and User, so leading or trailing spaces in
        /// a password never reach the connection parameters.
        /// </summary>
        internal void SetPassword([In] string Value)
        {
            if (Borland.Delphi.Units.System.WStrCmp(Value, FPassword) != 0)
            {
                Disconnect();
                FPassword = Borland.Vcl.Units.SysUtils.Trim(Value);
            }
        }

        /// <summary>
        /// The value is in seconds; DoConnect multiplies it by 1000 and caps the result at the
        /// largest int.
        /// </summary>
        internal void SetTimeout([In] int Value)
        {
            if (Value != FTimeout)
            {
                Disconnect();
                FTimeout = Value;
            }
        }

        internal void SetOptions([In] TScSSHClientOptions Value)
        {
            if (!Equals(Value, FOptions))
            {
                Disconnect();
                FOptions.Assign(Value);
            }
        }

        /// <summary>
        /// Reports whether the list differs from the constructor's default, which is exactly four
        /// entries in this order: Blowfish, CAST-128, AES-128, Triple DES. A list with the same
        /// four in another order counts as non-default. stored_CiphersClient uses this result to
        /// decide whether the property is written out.
        /// </summary>
        internal bool NotDefaultCiphersClient()
        {
            return FCiphersClient.Count != 4 || FCiphersClient.Items[0].Algorithm != TScSymmetricAlgorithm.saBlowfish || FCiphersClient.Items[1].Algorithm != TScSymmetricAlgorithm.saCast128 || FCiphersClient.Items[2].Algorithm != TScSymmetricAlgorithm.saAES128 || FCiphersClient.Items[3].Algorithm != TScSymmetricAlgorithm.saTripleDES;
        }

        internal bool NotDefaultCiphersServer()
        {
            return FCiphersServer.Count != 4 || FCiphersServer.Items[0].Algorithm != TScSymmetricAlgorithm.saBlowfish || FCiphersServer.Items[1].Algorithm != TScSymmetricAlgorithm.saCast128 || FCiphersServer.Items[2].Algorithm != TScSymmetricAlgorithm.saAES128 || FCiphersServer.Items[3].Algorithm != TScSymmetricAlgorithm.saTripleDES;
        }

        /// <summary>
        /// The default host key list is a single RSA entry; any other count or algorithm makes
        /// stored_HostKeyAlgorithms return true.
        /// </summary>
        internal bool NotDefaultHostKeyAlgorithms()
        {
            return FHostKeyAlgorithms.Count != 1 || FHostKeyAlgorithms.Items[0].Algorithm != TScAsymmetricAlgorithm.aaRSA;
        }

        /// <summary>
        /// The name is kept untrimmed. When it is empty, DoConnect looks up the client key under
        /// the User name instead.
        /// </summary>
        internal void SetPrivateKeyName([In] string Value)
        {
            if (Borland.Delphi.Units.System.WStrCmp(Value, FPrivateKeyName) != 0)
            {
                Disconnect();
                FPrivateKeyName = Value;
            }
        }

        internal void SetHostKeyName([In] string Value)
        {
            if (Borland.Delphi.Units.System.WStrCmp(Value, FHostKeyName) != 0)
            {
                Disconnect();
                FHostKeyName = Value;
            }
        }

        /// <summary>
        /// Moves the free-notification registration from the old storage to the new one. If the
        /// attached storage is destroyed, Notification then receives opRemove and clears the
        /// reference. Both calls use ?. because either storage may be null.
        /// </summary>
        internal void SetKeyStorage([In] TScStorage Value)
        {
            if (!Equals(Value, FKeyStorage))
            {
                FKeyStorage?.RemoveFreeNotification(this);
                Disconnect();
                FKeyStorage = Value;
                Value?.FreeNotification(this);
            }
        }

        /// <summary>
        /// Handed to the connection parameters in DoConnect. It forwards the server banner with
        /// this component as the sender, not the internal object that raised it.
        /// </summary>
        internal void DoBanner([In] object Sender, [In] string Banner)
        {
            FOnBanner?.Invoke(this, Banner);
        }

        internal void DoAfterDisconnect([In] object Sender)
        {
            if (FAfterDisconnect != null) FAfterDisconnect.Invoke(this);
        }

        /// <summary>
        /// While the component is being read, SetConnected only records a requested connect in
        /// FStreamedConnected. This runs after loading finishes and performs that deferred connect.
        /// </summary>
        protected internal virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
            try
            {
                if (FStreamedConnected)
                    SetConnected(true);
            }
            catch (Exception e)
            {
                Borland.Delphi.Units.System.LastException = e;
                var LE = e;
                
                // In the designer a connect failure is shown in a dialog and swallowed, so loading
                // the form can continue. At run time the exception is rethrown to the caller.
                if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
                {
                    Borland.Vcl.Units.SysUtils.ShowException(LE, IntPtr.Zero);
                }
                else
                {
                    throw;
                }
                Borland.Delphi.Units.System.LastException = null;
            }
            finally
            {
                // Cleared whether or not the connect succeeded, so a later Loaded never repeats
                // the streamed connect.
                FStreamedConnected = false;
            }
        }
        
        void Borland.Vcl.IVclComponent.Loaded()
        {
            this.Loaded();
        }

        /// <summary>
        /// Clearing through the KeyStorage property goes through SetKeyStorage. That drops the
        /// free-notification registration and disconnects, because the connection may depend on
        /// keys from the storage being removed.
        /// </summary>
        protected internal virtual void Notification([In] Component Component, [In] TOperation Operation)
        {
            if (Equals(Component, FKeyStorage) && Operation == TOperation.opRemove)                    
                KeyStorage = null;                    
            
            TComponentHelper.Notification(this, Component, Operation);
        }
        
        void Borland.Vcl.IVclComponent.Notification(Component Component, TOperation Operation)
        {
            this.Notification(Component, Operation);
        }

        /// <summary>
        /// Connected means a forwarder exists, it has a connection object, and that connection is
        /// not closed. A forwarder whose link has dropped therefore reads as disconnected.
        /// </summary>
        protected internal virtual bool GetConnected()
        {
            return FSshClient != null && FSshClient.Connection != null && !FSshClient.Connection.IsClosed;
        }

        protected internal virtual void SetConnected([In] bool Value)
        {
            // During streaming, only a true value is deferred to Loaded. A streamed false falls
            // through and is compared with the current state like any other call.
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csReading) != 0 && Value)                    
                FStreamedConnected = true;
            else if (Value != GetConnected())
            {
                if (Value)
                {
                    if (get_BeforeConnect() != null)
                    {
                        get_BeforeConnect().Invoke(this);
                    }
                    // Reset before each attempt. DoServerKeyValidate sets it when a handler
                    // accepts the server key during this attempt.
                    FServerPublicKeyChanged = false;
                    try
                    {
                        DoConnect();
                    }
                    catch (Exception e)
                    {
                        // Exceptions of non-Exception types arrive wrapped. The wrapped object is
                        // unwrapped so LastException holds what was originally thrown.
                        object E0 = (e is RuntimeWrappedException) ? ((RuntimeWrappedException)e).WrappedException : e;
                        Borland.Delphi.Units.System.LastException = E0;
                       
                        // When the attempt failed but a server key handler accepted the key during
                        // it, the connect is tried exactly once more. Any other failure, or a
                        // failure of the retry, propagates to the caller. In that case
                        // SendConnectEvent and AfterConnect are not run.
                        if (!GetConnected() && FServerPublicKeyChanged)
                        {
                            DoConnect();
                        }
                        else throw;
                        Borland.Delphi.Units.System.LastException = null;
                    }
                    // Registered clients hear about the connect before the AfterConnect handler
                    // runs.
                    SendConnectEvent(true);

                    if (get_AfterConnect() != null)
                    {
                        get_AfterConnect().Invoke(this);
                    }
                }
                else
                {
                    if (get_BeforeDisconnect() != null)
                    {
                        get_BeforeDisconnect().Invoke(this);
                    }
                    // On disconnect, registered clients are told before the forwarder is freed,
                    // while it still exists.
                    SendConnectEvent(false);
                    DoDisconnect();
                }
            }
        }

        protected internal virtual void DoConnect()
        {
            // A port of 0 is replaced with 22 in the field itself, so Port reads 22 after this
            // connect.
            if (FPort == 0)
                FPort = 22;

            // The key storage is required even for password authentication, because both key
            // lookups below go through it.
            if (KeyStorage == null)
                throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));

            var LconnectionInfo = new TSshConnectionParameter();
            try
            {
                // A fresh parameter object is filled on every connect and freed in the finally
                // block. The forwarder receives values that reflect the properties at this moment.
                LconnectionInfo.Random = ScBridge.Random;
                TScSSHConnectionInfoUtils.SetCiphersClient(TScSSHConnectionInfoUtils.ConnectionInfoRef.Instance, ClientInfo, CiphersClient);
                TScSSHConnectionInfoUtils.SetCiphersServer(TScSSHConnectionInfoUtils.ConnectionInfoRef.Instance, ClientInfo, CiphersServer);
                LconnectionInfo.PreferableHostKeyAlgorithms = HostKeyAlgorithms.AsString;
                LconnectionInfo.AuthenticationType = Authentication;
                LconnectionInfo.UserName = User;
                LconnectionInfo.Password = Password;
                // An empty HostKeyName falls back to HostName. For example, HostName "srv1" with
                // no HostKeyName looks up the server key named "srv1". DoServerKeyValidate uses
                // the same rule when it stores a new key.
                string LHostKeyName = Borland.Delphi.Units.System.WStrCmp(HostKeyName, "") == 0 ? HostName : HostKeyName;
                // An empty PrivateKeyName falls back to User, so user "alice" uses the stored key
                // named "alice" as the client key.
                string LprivateKeyName = Borland.Delphi.Units.System.WStrCmp(PrivateKeyName, "") == 0 ? User : PrivateKeyName;
                
                // FindKey may return nothing for either name; that result is passed on as is.
                LconnectionInfo.ServerKey = KeyStorage.Keys.FindKey(LHostKeyName);
                LconnectionInfo.ClientKey = KeyStorage.Keys.FindKey(LprivateKeyName);

                // Copied to a local because GetRekeyLimitSize takes its argument by reference. The
                // Options value is left untouched whatever the call does to the string.
                string LLimit = Options.RekeyLimit;

                LconnectionInfo.RekeyLimitSize = JallaRel.SecureBridge.Units.ScSSHClient.GetRekeyLimitSize(ref LLimit);
                LconnectionInfo.AliveCountMax = Options.ServerAliveCountMax;
                LconnectionInfo.AliveInterval = Options.ServerAliveInterval;
                LconnectionInfo.BindHost = Options.BindAddress;
                LconnectionInfo.TCPKeepAlive = Options.TCPKeepAlive;
                LconnectionInfo.ClientVersion = Options.get_ClientVersion();
                LconnectionInfo.MsgIgnoreRate = Options.MsgIgnoreRate;
                // These three callbacks route events from the connection back into this component.
                // DoBanner and DoAfterDisconnect re-raise them with this component as the sender.
                // DoServerKeyValidate decides whether an unknown or changed server key is
                // accepted.
                LconnectionInfo.set_OnBanner(new TScBannerEvent(DoBanner));
                LconnectionInfo.set_OnServerKeyValidate(new TScServerKeyValidate(DoServerKeyValidate));
                LconnectionInfo.set_AfterDisconnect(new TNotifyEvent(DoAfterDisconnect));
                LconnectionInfo.ConnectionInfo = FClientInfo;
                // Timeout is in seconds and widened to long before multiplying, so large values
                // cannot overflow. For example, 15 gives 15000 ms. A value of 3,000,000 would be
                // 3,000,000,000 ms, above the int maximum, so it is capped at 2147483647.
                if ((long) Timeout * 1000L > 2147483647L)
                {
                    LconnectionInfo.TimeoutMSec = 2147483647;
                }
                else
                {
                    LconnectionInfo.TimeoutMSec = Timeout * 1000;
                }
                // Any forwarder left from an earlier connection is freed and the field cleared
                // before a new one is built for the current HostName and Port.
                object L_obj = FSshClient;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref L_obj);
                FSshClient = L_obj as TSshClientForwarder;
                FSshClient = new
                    TSshClientForwarder(HostName, Port);
                try
                {
                    // A failed connect frees the new forwarder and sets the field to null before
                    // rethrowing. GetConnected then reports false, which is what the retry check
                    // in SetConnected reads.
                    FSshClient.Connect(LconnectionInfo);
                }
                catch (Exception e)
                {
                    object E0 = (e is RuntimeWrappedException) ? ((RuntimeWrappedException)e).WrappedException : e;
                    Borland.Delphi.Units.System.LastException = E0;
                    
                    object L_obj0 = FSshClient;
                    Borland.Vcl.Units.SysUtils.FreeAndNil(ref L_obj0);
                    FSshClient = L_obj0 as TSshClientForwarder;
                    throw;
                }
            }
            finally
            {
                // Runs on success and failure alike; the parameter object is only needed during
                // Connect.
                LconnectionInfo.Free();
            }
        }

        /// <summary>
        /// Freeing the forwarder is the whole disconnect. FreeAndNil leaves the field null, so
        /// GetConnected reads false afterwards.
        /// </summary>
        protected internal virtual void DoDisconnect()
        {
            object L_obj = FSshClient;
            Borland.Vcl.Units.SysUtils.FreeAndNil(ref L_obj);
            FSshClient = L_obj as TSshClientForwarder;
        }

        protected internal void SendConnectEvent([In] bool Connecting)
        {
            // FClients and FConnectEvents are parallel lists kept in step by RegisterClient and
            // UnRegisterClient. The loop walks from the end, so a handler that unregisters its own
            // client during the call only removes an entry already visited.
            for (var I = FClients.Count - 1; I >= 0; I--)
            {
                if (FConnectEvents[I] != null)
                {
                    TScConnectChangeEvent LEvent = FConnectEvents[I] as TScConnectChangeEvent;
                    LEvent.Invoke(this, Connecting);
                }
            }
        }

        /// <summary>
        /// Appends to both lists at the same index. Registering the same client twice gives two
        /// entries, and it is then notified twice.
        /// </summary>
        protected internal void RegisterClient(object Client, TScConnectChangeEvent Event)
        {
            FClients.Add(Client);
            FConnectEvents.Add(Event);
        }

        /// <summary>
        /// Removes only the first matching entry from both lists. An unknown client is ignored.
        /// </summary>
        protected internal void UnRegisterClient(object Client)
        {
            var Index = FClients.IndexOf(Client);
            if (Index != -1)
            {
                FClients.Delete(Index);
                FConnectEvents.Delete(Index);
            }
        }

        protected internal void DoServerKeyValidate([In] object Sender, [In] TScKey NewServerKey, ref bool Accept)
        {
            // In the designer the user is asked directly. A key is offered for acceptance only
            // when storage has no key under the host key name. Accepting stores the new key under
            // that name so later connects find it through FindKey.
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
            {
                string LHostKeyName = Borland.Delphi.Units.System.WStrCmp(HostKeyName, "") == 0 ? HostName : HostKeyName;

                if (KeyStorage.Keys.FindKey(LHostKeyName) == null && Borland.Vcl.Units.Dialogs.MessageDlg(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SMsgAcceptServerKey"), TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == Borland.Vcl.Units.Controls.mrYes)
                {
                    NewServerKey.KeyName = LHostKeyName;
                    KeyStorage.Keys.Add(NewServerKey);
                    Accept = true;
                }
            }
            else
            {
                // At run time the decision belongs to the OnServerKeyValidate handler. Without a
                // handler, Accept stays at whatever value the caller passed in.
                if (FOnServerKeyValidate != null)
                {
                    FOnServerKeyValidate(this, NewServerKey, ref Accept);
                }
                // Marks that a server key was accepted during this attempt. SetConnected reads the
                // flag to retry once after a failed first attempt.
                if (Accept)
                    FServerPublicKeyChanged = true;
            }
        }

        /// <summary>
        /// Exposes the current forwarder, which is null while disconnected. The setter replaces the
        /// field directly, without freeing the previous object or notifying clients.
        /// </summary>
        protected internal TSshClientForwarder SshClient
        {
            get
            {
                return FSshClient;
            }

            set
            {
                FSshClient = value;
            }
        }

        /// <summary>
        /// Builds the owned lists and option objects and fills in defaults. The cipher lists each
        /// get four entries and the host key list one RSA entry. These must match the checks in the
        /// NotDefault methods, or the stored_ methods will misreport. Port 22 and Timeout 15 match
        /// the DefaultValue attributes on those properties.
        /// </summary>
        public TScSSHClient(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            FClients = new TList();
            FConnectEvents = new TList();
            FOptions = new TScSSHClientOptions(this);
            FCiphersClient = new TScSSHCiphers(this, TScSSHCipherItem.CipherItemTypeInfo.Instance);
            ((TScSSHCipherItem)FCiphersClient.Add()).Algorithm = TScSymmetricAlgorithm.saBlowfish;
            ((TScSSHCipherItem)FCiphersClient.Add()).Algorithm = TScSymmetricAlgorithm.saCast128;
            ((TScSSHCipherItem)FCiphersClient.Add()).Algorithm = TScSymmetricAlgorithm.saAES128;
            ((TScSSHCipherItem)FCiphersClient.Add()).Algorithm = TScSymmetricAlgorithm.saTripleDES;
            // The change hook is attached only after the default items are added. Filling the list
            // here therefore does not trigger OnPropertyChanged and a disconnect.
            FCiphersClient.set_OnChanged(new TNotifyEvent(OnPropertyChanged));
            FCiphersServer = new TScSSHCiphers(this, TScSSHCipherItem.CipherItemTypeInfo.Instance);
            ((TScSSHCipherItem)FCiphersServer.Add()).Algorithm = TScSymmetricAlgorithm.saBlowfish;
            ((TScSSHCipherItem)FCiphersServer.Add()).Algorithm = TScSymmetricAlgorithm.saCast128;
            ((TScSSHCipherItem)FCiphersServer.Add()).Algorithm = TScSymmetricAlgorithm.saAES128;
            ((TScSSHCipherItem)FCiphersServer.Add()).Algorithm = TScSymmetricAlgorithm.saTripleDES;
            FCiphersServer.set_OnChanged(new TNotifyEvent(OnPropertyChanged));
            FHostKeyAlgorithms = new TScSSHHostKeyAlgorithms(this, TScSSHHostKeyAlgorithmItem.HostKeyItemTypeInfo.Instance);
            ((TScSSHHostKeyAlgorithmItem)FHostKeyAlgorithms.Add()).Algorithm = TScAsymmetricAlgorithm.aaRSA;
            FHostKeyAlgorithms.set_OnChanged(new TNotifyEvent(OnPropertyChanged));
            FAuthentication = AuthenticationType.atPassword;
            FPort = 22;
            FTimeout = 15;
            FClientInfo = new TScSSHClientInfo();
        }

        /// <summary>
        /// Guarded by Disposed_ so a second call does nothing. Clients are detached and the
        /// connection closed before the lists and option objects they may reference are freed.
        /// </summary>
        public new virtual void Dispose()
        {
            if (!Disposed_)
            {
                DetachClients(this);
                DoDisconnect();
                FClientInfo.Free();
                FCiphersClient.Free();
                FCiphersServer.Free();
                FHostKeyAlgorithms.Free();
                FClients.Free();
                FConnectEvents.Free();
                FOptions.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Connect and Disconnect are shorthands for setting Connected, so they run the same events
        /// and client notifications.
        /// </summary>
        public void Connect()
        {
            SetConnected(true);
        }

        public void Disconnect()
        {
            SetConnected(false);
        }

        [Browsable(false)]
        public TScSSHClientInfo ClientInfo
        {
            get
            {
                return FClientInfo;
            }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public bool Connected
        {
            get
            {
                return GetConnected();
            }
            set
            {
                SetConnected(value);
            }
        }

        public TScSSHCiphers CiphersClient
        {
            get
            {
                return FCiphersClient;
            }
            set
            {
                SetCiphersClient(value);
            }
        }

        /// <summary>
        /// Stream-storage predicate: the cipher list is written out only when it differs from the
        /// constructor's default.
        /// </summary>
        public bool stored_CiphersClient()
        {
            return NotDefaultCiphersClient();
        }

        public TScSSHCiphers CiphersServer
        {
            get
            {
                return FCiphersServer;
            }
            set
            {
                SetCiphersServer(value);
            }
        }

        public bool stored_CiphersServer()
        {
            return NotDefaultCiphersServer();
        }

        public TScSSHHostKeyAlgorithms HostKeyAlgorithms
        {
            get
            {
                return FHostKeyAlgorithms;
            }
            set
            {
                SetHostKeyAlgorithms(value);
            }
        }

        public bool stored_HostKeyAlgorithms()
        {
            return NotDefaultHostKeyAlgorithms();
        }

        [Browsable(true)]
        [DefaultValue((short)1)]
        public AuthenticationType Authentication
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
        public string HostName
        {
            get
            {
                return FHostName;
            }
            set
            {
                SetHostName(value);
            }
        }

        [DefaultValue(22)]
        [Browsable(true)]
        public int Port
        {
            get
            {
                return FPort;
            }
            set
            {
                SetPort(value);
            }
        }

        [Browsable(true)]
        public string User
        {
            get
            {
                return FUser;
            }
            set
            {
                SetUser(value);
            }
        }

        [Browsable(true)]
        public string Password
        {
            get
            {
                return FPassword;
            }
            set
            {
                SetPassword(value);
            }
        }

        [Browsable(true)]
        [DefaultValue(15)]
        public int Timeout
        {
            get
            {
                return FTimeout;
            }
            set
            {
                SetTimeout(value);
            }
        }

        [Browsable(true)]
        public TScSSHClientOptions Options
        {
            get
            {
                return FOptions;
            }
            set
            {
                SetOptions(value);
            }
        }

        [Browsable(true)]
        public TScStorage KeyStorage
        {
            get
            {
                return FKeyStorage;
            }
            set
            {
                SetKeyStorage(value);
            }
        }

        [Browsable(true)]
        public string PrivateKeyName
        {
            get
            {
                return FPrivateKeyName;
            }
            set
            {
                SetPrivateKeyName(value);
            }
        }

        [Browsable(true)]
        public string HostKeyName
        {
            get
            {
                return FHostKeyName;
            }
            set
            {
                SetHostKeyName(value);
            }
        }

        /// <summary>
        /// The event accessors hold one handler each, not a combined delegate list. Adding a
        /// handler replaces the previous one, and removing clears it whatever handler is passed.
        /// The get and set pairs are synchronized on the instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_AfterConnect()
        {
            return FAfterConnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterConnect(TNotifyEvent Value)
        {
            FAfterConnect = Value;
        }

        public event TNotifyEvent AfterConnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_AfterConnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                set_AfterConnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_BeforeConnect()
        {
            return FBeforeConnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_BeforeConnect(TNotifyEvent Value)
        {
            FBeforeConnect = Value;
        }

        public event TNotifyEvent BeforeConnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_BeforeConnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                set_BeforeConnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_AfterDisconnect()
        {
            return FAfterDisconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterDisconnect(TNotifyEvent Value)
        {
            FAfterDisconnect = Value;
        }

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
                set_AfterDisconnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_BeforeDisconnect()
        {
            return FBeforeDisconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_BeforeDisconnect(TNotifyEvent Value)
        {
            FBeforeDisconnect = Value;
        }

        public event TNotifyEvent BeforeDisconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_BeforeDisconnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                set_BeforeDisconnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScBannerEvent get_OnBanner()
        {
            return FOnBanner;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnBanner(TScBannerEvent Value)
        {
            FOnBanner = Value;
        }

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
                set_OnBanner(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScServerKeyValidate get_OnServerKeyValidate()
        {
            return FOnServerKeyValidate;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnServerKeyValidate(TScServerKeyValidate Value)
        {
            FOnServerKeyValidate = Value;
        }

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
                set_OnServerKeyValidate(null);
            }
        }

        /// <summary>
        /// From here on, nearly every member forwards to TComponentHelper, TPersistentHelper or
        /// TObjectHelper. The explicit interface implementations route the framework's calls to the
        /// matching virtual methods, so overrides in subclasses take effect.
        /// </summary>
        [return: TComponentName]
        protected internal string GetName()
        {
            return TComponentHelper.GetName(this);
        }

        public string Name
        {
            [return: TComponentName]
            get
            {
                return GetName();
            }
            [param: TComponentName]
            set
            {
                SetName(value);
            }
        }

        protected internal virtual void SetName([In] [TComponentName] string NewName)
        {
            TComponentHelper.SetName(this, NewName);
        }

        void Borland.Vcl.IVclComponent.SetName(string NewName)
        {
            this.SetName(NewName);
        }

        public bool stored_Name()
        {
            return TComponentHelper.stored_Name(this);
        }

        [return: Variant]
        protected internal object GetTag()
        {
            return TComponentHelper.GetTag(this);
        }

        [Variant]
        [Browsable(true)]
        public object Tag
        {
            [return: Variant]
            get
            {
                return GetTag();
            }
            [param: Variant]
            set
            {
                SetTag(value);
            }
        }

        protected internal void SetTag([Variant] object Value)
        {
            TComponentHelper.SetTag(this, Value);
        }

        protected internal void ChangeName([In] [TComponentName] string NewName)
        {
            TComponentHelper.ChangeName(this, NewName);
        }

        protected internal virtual void DefineProperties(TFiler Filer)
        {
            TComponentHelper.DefineProperties(this, Filer);
        }

        void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

        protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
        {
            TComponentHelper.GetChildren(this, Proc, Root);
        }

        void Borland.Vcl.IVclComponent.GetChildren(TGetChildProc Proc, Component Root)
        {
            this.GetChildren(Proc, Root);
        }

        protected internal virtual Component GetChildOwner()
        {
            return TComponentHelper.GetChildOwner(this);
        }

        Component Borland.Vcl.IVclComponent.GetChildOwner()
        {
            return this.GetChildOwner();
        }

        protected internal virtual Component GetChildParent()
        {
            return TComponentHelper.GetChildParent(this);
        }

        Component Borland.Vcl.IVclComponent.GetChildParent()
        {
            return this.GetChildParent();
        }

        protected internal virtual MarshalByRefObject GetOwner()
        {
            return TComponentHelper.GetOwner(this);
        }

        MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
        {
            return this.GetOwner();
        }

        protected internal TComponentSite GetSiteObject()
        {
            return TComponentHelper.GetSiteObject(this);
        }

        protected internal void HandleDisposed(object Sender, EventArgs Args)
        {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }

        protected internal virtual void PaletteCreated()
        {
            TComponentHelper.PaletteCreated(this);
        }

        void Borland.Vcl.IVclComponent.PaletteCreated()
        {
            this.PaletteCreated();
        }

        protected internal virtual void ReadState(TReader Reader)
        {
            TComponentHelper.ReadState(this, Reader);
        }

        void Borland.Vcl.IVclComponent.ReadState(TReader Reader)
        {
            this.ReadState(Reader);
        }

        protected internal void SetAncestor(bool Value)
        {
            TComponentHelper.SetAncestor(this, Value);
        }

        protected internal void SetDesigning(bool Value, bool SetChildren = true)
        {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }

        protected internal void SetInline(bool Value)
        {
            TComponentHelper.SetInline(this, Value);
        }

        protected internal void SetDesignInstance(bool Value)
        {
            TComponentHelper.SetDesignInstance(this, Value);
        }

        protected internal virtual void SetChildOrder(Component Child, int Order)
        {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }

        void Borland.Vcl.IVclComponent.SetChildOrder(Component Child, int Order)
        {
            this.SetChildOrder(Child, Order);
        }

        protected internal virtual void Updating()
        {
            TComponentHelper.Updating(this);
        }

        void Borland.Vcl.IVclComponent.Updating()
        {
            this.Updating();
        }

        protected internal virtual void Updated()
        {
            TComponentHelper.Updated(this);
        }

        void Borland.Vcl.IVclComponent.Updated()
        {
            this.Updated();
        }

        protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
        {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }

        void Borland.Vcl.IVclComponent.ValidateRename(Component AComponent, string CurName, string NewName)
        {
            this.ValidateRename(AComponent, CurName, NewName);
        }

        protected internal virtual void ValidateContainer(Component AComponent)
        {
            TComponentHelper.ValidateContainer(this, AComponent);
        }

        void Borland.Vcl.IVclComponent.ValidateContainer(Component AComponent)
        {
            this.ValidateContainer(AComponent);
        }

        protected internal virtual void ValidateInsert(Component AComponent)
        {
            TComponentHelper.ValidateInsert(this, AComponent);
        }

        void Borland.Vcl.IVclComponent.ValidateInsert(Component AComponent)
        {
            this.ValidateInsert(AComponent);
        }

        protected internal virtual void WriteState(TWriter Writer)
        {
            TComponentHelper.WriteState(this, Writer);
        }

        void Borland.Vcl.IVclComponent.WriteState(TWriter Writer)
        {
            this.WriteState(Writer);
        }

        public void DestroyComponents()
        {
            TComponentHelper.DestroyComponents(this);
        }

        public void Destroying()
        {
            TComponentHelper.Destroying(this);
        }

        public virtual bool ExecuteAction(TBasicAction Action)
        {
            return TComponentHelper.ExecuteAction(this, Action);
        }

        public Component FindComponent([In] string AName)
        {
            return TComponentHelper.FindComponent(this, AName);
        }

        public void FreeNotification(Component AComponent)
        {
            TComponentHelper.FreeNotification(this, AComponent);
        }

        public void RemoveFreeNotification(Component AComponent)
        {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }

        public TComponentEnumerator GetEnumerator()
        {
            return TComponentHelper.GetEnumerator(this);
        }

        public virtual Component GetParentComponent()
        {
            return TComponentHelper.GetParentComponent(this);
        }

        public virtual string GetNamePath()
        {
            return TComponentHelper.GetNamePath(this);
        }

        public virtual bool HasParent()
        {
            return TComponentHelper.HasParent(this);
        }

        public void InsertComponent(Component AComponent)
        {
            TComponentHelper.InsertComponent(this, AComponent);
        }

        public void RemoveComponent(Component AComponent)
        {
            TComponentHelper.RemoveComponent(this, AComponent);
        }

        public virtual void SetParentComponent(Component Value)
        {
            TComponentHelper.SetParentComponent(this, Value);
        }

        public void SetSubComponent(bool IsSubComponent)
        {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }

        public virtual bool UpdateAction(TBasicAction Action)
        {
            return TComponentHelper.UpdateAction(this, Action);
        }

        public bool IsImplementorOf([In] [IInterface] object I)
        {
            return TComponentHelper.IsImplementorOf(this, I);
        }

        public bool ReferenceInterface([In] [IInterface] object I, TOperation Operation)
        {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }

        public static void ChangeComponentName(Component Instance, [In] string NewName)
        {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }

        public static void SetComponentParent(Component Instance, Component Parent)
        {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }

        protected internal virtual void AssignTo(MarshalByRefObject Dest)
        {
            TPersistentHelper.AssignTo(this, Dest);
        }

        void Borland.Vcl.IPersistent.AssignTo(MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        public virtual void Assign(MarshalByRefObject Source)
        {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner(this);
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// These static class-level helpers take a ClientClassRef as the class argument and forward
        /// it to TObjectHelper.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(TScSSHClient.ClientClassRef Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(TScSSHClient.ClientClassRef Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(TScSSHClient.ClientClassRef Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(TScSSHClient.ClientClassRef Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(TScSSHClient.ClientClassRef Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(TScSSHClient.ClientClassRef Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(TScSSHClient.ClientClassRef Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Runs the static constructor of the companion ScSSHClient unit class before this type is
        /// used, so that unit's static state exists first. GetRekeyLimitSize lives on that unit
        /// class.
        /// </summary>
        static TScSSHClient()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHClient).TypeHandle);
        }

        /// <summary>
        /// Empties the client list before disposal. Non-channel entries are removed here directly.
        /// For channels the loop clears the channel's Client and relies on that to remove the
        /// channel from FClients, since the loop only ends when the count reaches zero.
        /// </summary>
        private static void DetachClients([In] TScSSHClient Self)
        {
            while (Self.FClients.Count > 0)
            {
                object LClient = Self.FClients[0];
                if (LClient is TScSSHCustomChannel)
                {
                    (LClient as TScSSHCustomChannel).Client = null;
                }
                else
                {
                    Self.FClients.Remove(LClient);
                }
            }
        }

        [CLSCompliant(false)]
        [ComVisible(false)]
        public partial class ClientClassRef : ClassReference
        {
            /// <summary>
            /// A class reference for TScSSHClient, pointing at this type's handle. It lets code
            /// that works with class references create instances through CreateClient.
            /// </summary>
            public ClientClassRef()
            {
                FInstanceTypeHandle = typeof(TScSSHClient).TypeHandle;
            }

            /// <summary>
            /// Creates the single shared Instance and then makes sure the component type's own
            /// static constructor has run.
            /// </summary>
            static ClientClassRef()
            {
                Instance = new ClientClassRef();
                RuntimeHelpers.RunClassConstructor(typeof(TScSSHClient).TypeHandle);
            }
                
            /// <summary>
            /// Creates a new component with the given owner, running the same defaults as calling
            /// the constructor directly.
            /// </summary>
            public virtual object CreateClient(Component AOwner)
            {
                return new TScSSHClient(AOwner);
            }

            protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
            {
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }
    }
}
