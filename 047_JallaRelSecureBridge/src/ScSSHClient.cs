/*
 * Defines persistent component types for SSH: client options, a shell channel, a tunnel stream
 * handler, and RC4 and DES encrypt and decrypt transforms. Each option setter on
 * TScSSHClientOptions disconnects the owning TScSSHClient before storing the new value.
 * TScSSHShell opens a session through the client's SSH forwarder and sends its requests in a fixed
 * order: terminal, then environment, then shell or exec. It then either collects command output
 * synchronously or leaves reading to non-blocking mode. Every type has a nested meta class whose
 * static constructor builds one shared instance and whose CreateInstance constructs the type.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Math = System.Math;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    /// <summary>
    ///  Type TScSSHClientOptions
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHClient")]
    public partial class TScSSHClientOptions : MarshalByRefObject, IPersistent
    {
        /// <summary>
        /// Compares the raw incoming Value with FRekeyLimit, and acts only when that call returns
        /// nonzero. The value is trimmed and upper-cased, then passed by reference to
        /// GetRekeyLimitSize, which can rewrite it before it is stored. The client is disconnected
        /// before the new limit is stored.
        /// </summary>
        internal void SetRekeyLimit(string Value)
        {
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, FRekeyLimit) != 0)
            {
                Value = SysUtils.UpperCase(SysUtils.Trim(Value));
                ScSSHClient.GetRekeyLimitSize(ref Value);
                FClient.Disconnect();
                FRekeyLimit = Value;
            }
        }

        /// <summary>
        /// Disconnects only on a real change, so assigning the same count again leaves a live
        /// connection alone.
        /// </summary>
        internal void SetServerAliveCountMax([In] int Value)
        {
            if (Value != FServerAliveCountMax)
            {
                FClient.Disconnect();
                FServerAliveCountMax = Value;
            }
        }

        /// <summary>
        /// Same pattern as the count setter: an unchanged value is a no-op, and a changed value
        /// drops the connection before it is stored.
        /// </summary>
        internal void SetServerAliveInterval([In] int Value)
        {
            if (Value != FServerAliveInterval)
            {
                FClient.Disconnect();
                FServerAliveInterval = Value;
            }
        }

        /// <summary>
        /// The comparison uses the untrimmed Value, but the stored address is trimmed.
        /// </summary>
        internal void SetBindAddress([In] string Value)
        {
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, FBindAddress) != 0)
            {
                FClient.Disconnect();
                FBindAddress = SysUtils.Trim(Value);
            }
        }

        /// <summary>
        /// Toggling keep-alive disconnects first, then stores the flag.
        /// </summary>
        internal void SetTCPKeepAlive([In] bool Value)
        {
            if (Value != FTCPKeepAlive)
            {
                FClient.Disconnect();
                FTCPKeepAlive = Value;
            }
        }

        /// <summary>
        /// Stored exactly as given, with no trimming, unlike BindAddress.
        /// </summary>
        internal void SetClientVersion([In] string Value)
        {
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, FClientVersion) != 0)
            {
                FClient.Disconnect();
                FClientVersion = Value;
            }
        }

        /// <summary>
        /// Returns true when the comparison call between FClientVersion and the SSH2 default
        /// version string returns nonzero. stored_ClientVersion reports this result.
        /// </summary>
        internal bool NotDefaultVersion()
        {
            bool result;
            result = !(Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FClientVersion, TSshUtil.ClientVersionString(TSshUtil.SshUtilFactory.pg, SSHProtocol.pSSH2)) == 0);
            return result;
        }

        /// <summary>
        /// The stored rate is folded into 0..100 by taking the absolute value modulo 101. For
        /// example, -250 becomes 250 % 101 = 48, and 100 stays 100. The change check is made
        /// against the raw Value, so passing 101 when the stored rate is 0 still disconnects and
        /// stores 0.
        /// </summary>
        internal void SetMsgIgnoreRate([In] int Value)
        {
            if (Value != FMsgIgnoreRate)
            {
                FClient.Disconnect();
                FMsgIgnoreRate = System.Math.Abs(Value) % 101;
            }
        }

        /// <summary>
        /// When Dest is an options object, the seven option fields are written directly, bypassing
        /// the setters. Dest's client is therefore not disconnected, and Dest keeps its own
        /// FClient. Any other target falls back to the generic persistent assignment.
        /// </summary>
        protected internal virtual void AssignTo(MarshalByRefObject Dest)
        {
            if (ScUtils.IsClass(Dest, ClientOptionsMeta.ur))
            {
                ((object)Dest as TScSSHClientOptions).FRekeyLimit = this.FRekeyLimit;
                ((object)Dest as TScSSHClientOptions).FServerAliveCountMax = this.FServerAliveCountMax;
                ((object)Dest as TScSSHClientOptions).FServerAliveInterval = this.FServerAliveInterval;
                ((object)Dest as TScSSHClientOptions).FBindAddress = this.FBindAddress;
                ((object)Dest as TScSSHClientOptions).FTCPKeepAlive = this.FTCPKeepAlive;
                ((object)Dest as TScSSHClientOptions).FClientVersion = this.FClientVersion;
                ((object)Dest as TScSSHClientOptions).FMsgIgnoreRate = this.FMsgIgnoreRate;
            }
            else
            {
                TPersistentHelper.AssignTo((MarshalByRefObject)this, Dest);
            }
        }

        /// <summary>
        /// The explicit interface member routes to the virtual AssignTo, so overrides also apply
        /// through IPersistent.
        /// </summary>
        void IPersistent.AssignTo(MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        /// <summary>
        /// The defaults set here match the DefaultValue attributes on the properties: count max 3,
        /// interval 0, keep-alive off. The client version starts as the SSH2 default string.
        /// FRekeyLimit, FBindAddress and FMsgIgnoreRate are not assigned here.
        /// </summary>
        public TScSSHClientOptions(TScSSHClient Client)
        {
            TPersistentHelper.Create((MarshalByRefObject)this);
            FClient = Client;
            FServerAliveCountMax = 3;
            FServerAliveInterval = 0;
            FTCPKeepAlive = false;
            FClientVersion = TSshUtil.ClientVersionString(TSshUtil.SshUtilFactory.pg, SSHProtocol.pSSH2);
        }
        [Browsable(true)]

        public string RekeyLimit
        {
            get
            {
                return FRekeyLimit;
            }
            set
            {
                SetRekeyLimit(value);
            }
        }
        /// <summary>
        /// Every property setter goes through its Set method, so any change disconnects the client.
        /// </summary>
        [DefaultValue(3)]
        [Browsable(true)]

        public int ServerAliveCountMax
        {
            get
            {
                return FServerAliveCountMax;
            }
            [param: In]
            set
            {
                SetServerAliveCountMax(value);
            }
        }
        [DefaultValue(0)]
        [Browsable(true)]

        public int ServerAliveInterval
        {
            get
            {
                return FServerAliveInterval;
            }
            [param: In]
            set
            {
                SetServerAliveInterval(value);
            }
        }
        [Browsable(true)]

        public string BindAddress
        {
            get
            {
                return FBindAddress;
            }
            [param: In]
            set
            {
                SetBindAddress(value);
            }
        }
        [Browsable(true)]
        [DefaultValue((short)0)]

        public bool TCPKeepAlive
        {
            get
            {
                return FTCPKeepAlive;
            }
            [param: In]
            set
            {
                SetTCPKeepAlive(value);
            }
        }

        /// <summary>
        /// ClientVersion is exposed as explicit get_ and set_ methods rather than a property.
        /// stored_ClientVersion reports whether it differs from the default.
        /// </summary>
        [SpecialName]
        public string get_ClientVersion()
        {
            return FClientVersion;
        }

        [SpecialName]
        public void set_ClientVersion([In] string Value)
        {
            SetClientVersion(Value);
        }

        public bool stored_ClientVersion()
        {
            return NotDefaultVersion();
        }
        [DefaultValue(0)]
        [Browsable(true)]

        public int MsgIgnoreRate
        {
            get
            {
                return FMsgIgnoreRate;
            }
            [param: In]
            set
            {
                SetMsgIgnoreRate(value);
            }
        }

        /// <summary>
        /// Adds no properties of its own and defers to the persistent helper.
        /// </summary>
        protected internal virtual void DefineProperties(TFiler Filer)
        {
            TPersistentHelper.DefineProperties((MarshalByRefObject)this, Filer);
        }
        void IPersistent.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

        protected internal virtual MarshalByRefObject GetOwner()
        {
            return TPersistentHelper.GetOwner((MarshalByRefObject)this);
        }
        MarshalByRefObject IPersistent.GetOwner()
        {
            return this.GetOwner();
        }

        public virtual void Assign(MarshalByRefObject @Source)
        {
            TPersistentHelper.Assign((MarshalByRefObject)this, @Source);
        }

        public virtual string GetNamePath()
        {
            return TPersistentHelper.GetNamePath((MarshalByRefObject)this);
        }

        public virtual IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner((MarshalByRefObject)this);
        }

        /// <summary>
        /// The remaining members forward to the shared object and persistent helpers with this
        /// instance or the meta class as Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free((object)this);
        }

        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType((object)this);
        }

        [TMethodAttribute(4u)]
        public static string ClassName(ClientOptionsMeta Self)
        {
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static bool ClassNameIs(ClientOptionsMeta Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(ClientOptionsMeta Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static Type ClassInfo(ClientOptionsMeta Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethodAttribute(4u)]
        public static bool InheritsFrom(ClientOptionsMeta Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(ClientOptionsMeta Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethodAttribute(4u)]
        public static string MethodName(ClientOptionsMeta Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress((object)this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch((object)this, ref Message);
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ClientOptionsMeta : ClassReference
        {
            /// <summary>
            /// Records the type handle of TScSSHClientOptions so the helper methods can resolve the
            /// described class.
            /// </summary>
            public ClientOptionsMeta()
            {
                FInstanceTypeHandle = (typeof(TScSSHClientOptions).TypeHandle);
            }
            /// <summary>
            /// Builds the single instance kept in ur, which AssignTo uses for its class check. It
            /// then forces TScSSHClientOptions' static constructor to run.
            /// </summary>
            static ClientOptionsMeta()
            {
                ur = new ClientOptionsMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TScSSHClientOptions).TypeHandle);
            }

            public virtual object CreateInstance(TScSSHClient Client)
            {
                return new TScSSHClientOptions(Client);
            }
        }
    }

    /// <summary>
    ///  Type TScSSHShell
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSHChannel")]
    public partial class TScSSHShell : TScSSHCustomChannel
    {
        /// <summary>
        /// Uses Value.Equals against the current list. When they differ, the channel is closed
        /// before the entries are copied in, so a new environment only reaches the server on the
        /// next connect.
        /// </summary>
        internal void SetEnvironment([In] TStrings Value)
        {
            if (!Value.Equals(FEnvironment))
            {
                SetConnected(false);
                FEnvironment.Assign(Value);
            }
        }
        /// <summary>
        /// Copies the environment list only when Dest is a shell, then always lets the base class
        /// copy the common channel settings.
        /// </summary>
        protected internal override void AssignTo(MarshalByRefObject Dest)
        {
            if (ScUtils.IsClass(Dest, ShellMeta.vm))
            {
                ((object)Dest as TScSSHShell).FEnvironment.Assign(FEnvironment);
            }
            base.AssignTo(Dest);
        }

        /// <summary>
        /// The order matters: base setup, then getting the SSH client, freeing any old channel,
        /// opening a session, hooking disconnect, setting the timeout, and waiting for ready. Only
        /// after all that are the terminal request, environment variables and shell request sent,
        /// before non-blocking mode starts. A missing client or a readiness wait that fails raises
        /// EScError.
        /// </summary>
        protected internal override void DoConnect()
        {
            base.DoConnect();
            int I;
            int SepPos;
            int Last;
            TSshClientForwarder SshClient;
            string Name;
            string VarName;
            string VarValue;
            object OldStream;
            SshClient = TScClientUtils.GetSshClient(TScClientUtils.ClientClass.us, Client);
            if (SshClient == null)
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SConnNotDefined"));
            }
            // FreeAndNil needs an object reference, so the old channel goes through OldStream, and
            // the resulting reference is written back to FStream. The result is then replaced by
            // the new session.
            OldStream = FStream;
            SysUtils.FreeAndNil(ref OldStream);
            FStream = OldStream as TSshChannel;
            FStream = SshClient.OpenSession();
            // Routing channel disconnect to DoAfterChannelDisconnect lets the component react when
            // the server closes the channel.
            FStream.set_OnDisconnect(new TNotifyEvent(DoAfterChannelDisconnect));
            TScSSHChannelInfoUtils.SetStream(TScSSHChannelInfoUtils.ChannelInfoRef.tj, FStream.ChannelInfo, this);
            // Timeout is scaled by 1000 in 64-bit arithmetic so that it cannot overflow. For
            // example, 30 gives 30000, while 3000000 gives 3000000000, which exceeds
            // Int32.MaxValue and is clamped to 2147483647.
            if (Timeout * 1000L > 2147483647L)
            {
                FStream.Timeout = 0x7FFFFFFF;
            }
            else
            {
                FStream.Timeout = Timeout * 1000;
            }
            if (!FStream.EventReceiver.WaitForReady(FStream.Timeout))
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SConnectTimeout"));
            }
            ((TSsh2Channel)FStream).SendTerminalReq(FTerminalInfo);
            I = 0;
            Last = Environment.Count - 1;
            if (I <= Last)
            {
                Last++;
                do
                {
                    Name = Environment.get_Strings(I);
                    // Pos gives the 1-based position of the first '=', or 0 if there is none. For
                    // "LANG=C" it gives 5, so the name is taken from range 1..4 and the value from
                    // 6 onward, both trimmed. A line without '=' becomes a name with an empty
                    // value.
                    SepPos = Borland.Delphi.Units.System.Pos("=", Name);
                    if ((SepPos > 0))
                    {
                        VarName = SysUtils.Trim(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Name, 1, SepPos - 1));
                        VarValue = SysUtils.Trim(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Name, SepPos + 1, Name?.Length ?? 0));
                    }
                    else
                    {
                        VarName = SysUtils.Trim(Name);
                        VarValue = "";
                    }
                    // A variable is sent only when the check on its trimmed name passes.
                    if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(VarName, "") != 0)
                    {
                        ((TSsh2Channel)FStream).SendEnvironmentVariable(VarName, VarValue);
                    }
                    I = I + 1;
                } while (!(I == Last));
            }
            // ExecuteCommand sets FExecutingCommand so that the channel is left without a shell
            // request and can receive an exec request instead.
            if (!FExecutingCommand)
            {
                ((TSsh2Channel)FStream).SendShell();
            }
            StartNonBlocking();
        }

        /// <summary>
        /// Reports connected only when a channel exists and is not closed.
        /// </summary>
        protected internal override bool GetConnected()
        {
            return !(FStream == null || FStream.IsClosed);
        }

        public TScSSHShell(Component AOwner)
            : base(AOwner)
        {
            FEnvironment = new TStringList();
            FTerminalInfo = new TScTerminalInfo();
        }

        /// <summary>
        /// Disposed_ guards against a second call freeing the list and terminal info twice. The
        /// owned objects are freed before the base dispose runs.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                FEnvironment.Free();
                FTerminalInfo.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Closes any current channel, then reconnects with FExecutingCommand set so that DoConnect
        /// skips the shell request. The finally block clears the flag even if connecting throws.
        /// </summary>
        public string ExecuteCommand([In] string Command)
        {
            string result;
            byte[] Buffer;
            int Len;
            MemoryStream Output;
            SetConnected(false);
            FExecutingCommand = true;
            try
            {
                DoConnect();
            }
            finally
            {
                FExecutingCommand = false;
            }
            ((TSsh2Channel)FStream).SendExec(Command);
            // In non-blocking mode the empty string is returned at once, and the output must be
            // read through the channel's non-blocking path.
            if (NonBlocking)
            {
                result = "";
            }
            else
            {
                // Reads while the channel is open or still has readable data, so data that arrives
                // after the close is still drained. ReadAllBuffer receives the buffer by reference
                // and returns the byte count to append. The 50 ms sleep spaces out polling.
                Buffer = new byte[1024];
                Output = new MemoryStream(0);
                try
                {
                    while (!FStream.IsClosed || Readable(1, 0x7FFFFFFF))
                    {
                        Len = ReadAllBuffer(ref Buffer);
                        Output.Write(Buffer, 0, Len);
                        SysUtils.Sleep(50);
                    }
                    // Decoding with ASCII turns each byte above 127 into '?'.
                    result = Encoding.ASCII.GetString(Output.ToArray());
                }
                finally
                {
                    TObjectHelper.Free((object)Output);
                }
            }
            return result;
        }
        [Browsable(true)]

        public TStrings Environment
        {
            get
            {
                return FEnvironment;
            }
            [param: In]
            set
            {
                SetEnvironment(value);
            }
        }
        /// <summary>
        /// Redeclared only to attach designer attributes. Reads and writes go straight to the base
        /// channel.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]

        public bool @Connected
        {
            get
            {
                bool result = base.Connected;
                return result;
            }
            set
            {
                base.Connected = value;
            }
        }
        /// <summary>
        /// Timeout forwards to the base value that DoConnect scales by 1000 before passing it to
        /// the channel.
        /// </summary>
        [DefaultValue(1)]
        [Browsable(true)]

        public int Timeout
        {
            get
            {
                return base.Timeout;
            }
            [param: In]
            set
            {
                base.Timeout = value;
            }
        }
        /// <summary>
        /// These accessors are synchronized, so they lock on this instance while forwarding to the
        /// base event storage.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]

        public new TNotifyEvent get_OnConnect()
        {
            return base.get_OnConnect();
        }
        [MethodImpl(MethodImplOptions.Synchronized)]

        public new void set_OnConnect(TNotifyEvent Value)
        {
            base.set_OnConnect(Value);
        }

        public event TNotifyEvent OnConnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                base.OnConnect += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                base.OnConnect -= value;
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]

        public new TNotifyEvent get_OnDisconnect()
        {
            return base.get_OnDisconnect();
        }
        [MethodImpl(MethodImplOptions.Synchronized)]

        public new void set_OnDisconnect(TNotifyEvent Value)
        {
            base.set_OnDisconnect(Value);
        }

        public event TNotifyEvent OnDisconnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                base.OnDisconnect += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                base.OnDisconnect -= value;
            }
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ShellMeta : ChannelClass
        {
            /// <summary>
            /// Links the shell's meta class to the base channel meta class as its parent.
            /// </summary>
            public ShellMeta()
            {
                FInstanceTypeHandle = (typeof(TScSSHShell).TypeHandle);
                FClassParent = ChannelClass.up;
            }
            /// <summary>
            /// Builds the single instance kept in vm, which AssignTo uses to check whether a target
            /// is a shell.
            /// </summary>
            static ShellMeta()
            {
                vm = new ShellMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TScSSHShell).TypeHandle);
            }

            public override object CreateInstance(Component AOwner)
            {
                return new TScSSHShell(AOwner);
            }
        }
    }

    /// <summary>
    ///  Type TTunnelStreamEventHandler
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScChannel")]
    public partial class TTunnelStreamEventHandler : TCustomStreamEventHandler
    {
        public TTunnelStreamEventHandler(Socket @wrSocket)
        {
        }

        /// <summary>
        /// Disposed_ makes a repeated Dispose a no-op.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                base.Dispose();
                Disposed_ = true;
            }
        }

        public override void OnData([In] byte[] Data, int Offset, int Length)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class TunnelStreamEventHandlerMeta : CustomStreamEventHandlerClass
        {
            /// <summary>
            /// Registers this handler's type and sets the custom stream handler meta class as its
            /// parent.
            /// </summary>
            public TunnelStreamEventHandlerMeta()
            {
                FInstanceTypeHandle = (typeof(TTunnelStreamEventHandler).TypeHandle);
                FClassParent = CustomStreamEventHandlerClass.Instance2;
            }
            static TunnelStreamEventHandlerMeta()
            {
                vn = new TunnelStreamEventHandlerMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TTunnelStreamEventHandler).TypeHandle);
            }

            public virtual object CreateInstance(Socket @wrSocket)
            {
                return new TTunnelStreamEventHandler(wrSocket);
            }
        }
    }

    /// <summary>
    ///  Type TRC4Encryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScRC4CryptoTransform")]
    public partial class TRC4Encryptor : TBaseEncryptor
    {
        /// <summary>
        /// An input and output block size of 1 means this transform works on single bytes.
        /// </summary>
        protected internal override int Get_InputBlockSize()
        {
            return 1;
        }

        protected internal override int Get_OutputBlockSize()
        {
            return 1;
        }
        /// <summary>
        /// Forces the provider's mode to ECB whenever this encryptor is built. This changes the
        /// shared Cipher object passed in.
        /// </summary>
        public TRC4Encryptor(TRC4CryptoServiceProvider @Cipher)
            : base(Cipher)
        {
            Cipher.Mode = TCipherMode.cmECB;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class RC4EncryptorMeta : EncryptorMetaclass
        {
            public RC4EncryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TRC4Encryptor).TypeHandle);
                FClassParent = EncryptorMetaclass.py;
            }
            static RC4EncryptorMeta()
            {
                vq = new RC4EncryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TRC4Encryptor).TypeHandle);
            }

            public virtual object CreateInstance(TRC4CryptoServiceProvider @Cipher)
            {
                return new TRC4Encryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TRC4Decryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScRC4CryptoTransform")]
    public partial class TRC4Decryptor : TBaseDecryptor
    {
        /// <summary>
        /// Like the encryptor, this decryptor works on single bytes.
        /// </summary>
        protected internal override int Get_InputBlockSize()
        {
            return 1;
        }

        protected internal override int Get_OutputBlockSize()
        {
            return 1;
        }
        /// <summary>
        /// Sets the provider's mode to ECB as the encryptor does, changing the shared Cipher
        /// object.
        /// </summary>
        public TRC4Decryptor(TRC4CryptoServiceProvider @Cipher)
            : base(Cipher)
        {
            Cipher.Mode = TCipherMode.cmECB;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class RC4DecryptorMeta : BaseDecryptorFactory
        {
            public RC4DecryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TRC4Decryptor).TypeHandle);
                FClassParent = BaseDecryptorFactory.pz;
            }
            static RC4DecryptorMeta()
            {
                vs = new RC4DecryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TRC4Decryptor).TypeHandle);
            }

            public virtual object CreateInstance(TRC4CryptoServiceProvider @Cipher)
            {
                return new TRC4Decryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TRC4CBCEncryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScRC4CryptoTransform")]
    public partial class TRC4CBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// Derives from the CBC base but still declares 1-byte input and output blocks.
        /// </summary>
        protected internal override int Get_InputBlockSize()
        {
            return 1;
        }

        protected internal override int Get_OutputBlockSize()
        {
            return 1;
        }
        /// <summary>
        /// Unlike the non-CBC RC4 classes, this constructor leaves the cipher mode as the base
        /// class sets it.
        /// </summary>
        public TRC4CBCEncryptor(TRC4CryptoServiceProvider @Cipher)
            : base(Cipher)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class RC4CBCEncryptorMeta : BaseCBCEncryptorFactory
        {
            public RC4CBCEncryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TRC4CBCEncryptor).TypeHandle);
                FClassParent = BaseCBCEncryptorFactory.qa;
            }
            static RC4CBCEncryptorMeta()
            {
                vt = new RC4CBCEncryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TRC4CBCEncryptor).TypeHandle);
            }

            public virtual object CreateInstance(TRC4CryptoServiceProvider @Cipher)
            {
                return new TRC4CBCEncryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TRC4CBCDecryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScRC4CryptoTransform")]
    public partial class TRC4CBCDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// Uses the same 1-byte block sizes as the CBC encryptor.
        /// </summary>
        protected internal override int Get_InputBlockSize()
        {
            return 1;
        }

        protected internal override int Get_OutputBlockSize()
        {
            return 1;
        }
        /// <summary>
        /// Leaves the mode untouched and relies on the base CBC decryptor.
        /// </summary>
        public TRC4CBCDecryptor(TRC4CryptoServiceProvider @Cipher)
            : base(Cipher)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class RC4CBCDecryptorMeta : BaseCBCDecryptorFactory
        {
            public RC4CBCDecryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TRC4CBCDecryptor).TypeHandle);
                FClassParent = BaseCBCDecryptorFactory.qb;
            }
            static RC4CBCDecryptorMeta()
            {
                vu = new RC4CBCDecryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TRC4CBCDecryptor).TypeHandle);
            }

            public virtual object CreateInstance(TRC4CryptoServiceProvider @Cipher)
            {
                return new TRC4CBCDecryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TDESEncryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScDESCryptoTransform")]
    public partial class TDESEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// Declares no block sizes, so the base CBC encryptor's sizes apply. The only work is
        /// passing the DES provider to the base.
        /// </summary>
        public TDESEncryptor(TDESCryptoServiceProvider @Cipher)
            : base(Cipher)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class DESEncryptorMeta : BaseCBCEncryptorFactory
        {
            public DESEncryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TDESEncryptor).TypeHandle);
                // Registers the CBC encryptor meta class as this meta class's parent, matching the
                // base class.
                FClassParent = BaseCBCEncryptorFactory.qa;
            }
            static DESEncryptorMeta()
            {
                vv = new DESEncryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TDESEncryptor).TypeHandle);
            }

            public virtual object CreateInstance(TDESCryptoServiceProvider @Cipher)
            {
                return new TDESEncryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TDESDecryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScDESCryptoTransform")]
    public partial class TDESDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// Passes the DES provider to the base CBC decryptor and adds nothing else.
        /// </summary>
        public TDESDecryptor(TDESCryptoServiceProvider @Cipher)
            : base(Cipher)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class DESDecryptorMeta : BaseCBCDecryptorFactory
        {
            public DESDecryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TDESDecryptor).TypeHandle);
                FClassParent = BaseCBCDecryptorFactory.qb;
            }
            static DESDecryptorMeta()
            {
                vx = new DESDecryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TDESDecryptor).TypeHandle);
            }

            public virtual object CreateInstance(TDESCryptoServiceProvider @Cipher)
            {
                return new TDESDecryptor(Cipher);
            }
        }
    }

    /// <summary>
    ///  Type TDESCBCEncryptor
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScDESCryptoTransform")]
    public partial class TDESCBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// Like TDESEncryptor, this encryptor adds only a constructor over the base CBC encryptor.
        /// </summary>
        public TDESCBCEncryptor(TDESCryptoServiceProvider @Cipher)
            : base(Cipher)
        {
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class DESCBCEncryptorMeta : BaseCBCEncryptorFactory
        {
            public DESCBCEncryptorMeta()
            {
                FInstanceTypeHandle = (typeof(TDESCBCEncryptor).TypeHandle);
                FClassParent = BaseCBCEncryptorFactory.qa;
            }
            /// <summary>
            /// Builds the single instance kept in vy and runs TDESCBCEncryptor's static
            /// constructor.
            /// </summary>
            static DESCBCEncryptorMeta()
            {
                vy = new DESCBCEncryptorMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TDESCBCEncryptor).TypeHandle);
            }

            public virtual object CreateInstance(TDESCryptoServiceProvider @Cipher)
            {
                return new TDESCBCEncryptor(Cipher);
            }
        }
    }
}
