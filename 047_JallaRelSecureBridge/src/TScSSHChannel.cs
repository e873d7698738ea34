/*
 * Implements an SSH channel component that works in one of three modes, chosen by Direct and
 * Remote. In the first, a direct stream to DestHost:DestPort is opened through the attached
 * client. In the second, a local listener on SourcePort runs in a ReceiveThread. In the third, a
 * forwarded port is requested from the SSH client. DoConnect dispatches to Connect, ListenLocal or
 * ListenRemote, and DoDisconnect and GetConnected branch the same way, each mode keeping its own
 * state in FStream, FListenThread or FRemoteConnected. Each settings setter disconnects the
 * channel before storing a change, and the stream, read, write and count members throw EScError
 * unless the channel is direct.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    /// <summary>
    /// The channel component which acts as the channel of your SSH application. 
    /// </summary>
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSSHChannel")]
    public partial class TScSSHChannel : TScSSHCustomChannel
    {
        /// <summary>
        /// The six setters share one rule. An unchanged value is ignored, and a changed one first
        /// calls SetConnected(false) and only then is stored, so an open channel is not left
        /// running on the old value. DoConnect reads the stored value on the next connect.
        /// </summary>
        internal void SetSourcePort([param: In] Int32 Value)
        {
            if (Value != FSourcePort)
            {
                SetConnected(false);
                FSourcePort = Value;
            }
        }

        internal void SetDestHost([param: In] String Value)
        {
            // The change is applied only when the comparison call returns nonzero for the new and
            // current host values; a zero result leaves the channel and FDestHost as they are.
            if (Borland.Delphi.Units.System.@__n5c13c701d68c16d38d30a747(Value, FDestHost) != 0)
            {
                SetConnected(false);
                FDestHost = Value;
            }
        }

        internal void SetDestPort([param: In] Int32 Value)
        {
            if (Value != FDestPort)
            {
                SetConnected(false);
                FDestPort = Value;
            }
        }

        internal void SetGatewayPorts([param: In] Boolean Value)
        {
            if (Value != FGatewayPorts)
            {
                SetConnected(false);
                FGatewayPorts = Value;
            }
        }

        internal void SetRemote([param: In] Boolean Value)
        {
            if (Value != FRemote)
            {
                SetConnected(false);
                FRemote = Value;
            }
        }

        internal void SetDirect([param: In] Boolean Value)
        {
            if (Value != FDirect)
            {
                SetConnected(false);
                FDirect = Value;
            }
        }

        /// <summary>
        /// Creates the stream wrapper on first use and returns the same cached FSSHStream
        /// afterwards. It exists only in direct mode; otherwise EScError is thrown before anything
        /// is created.
        /// </summary>
        internal TScSSHStream GetSSHStream()
        {
            TScSSHStream Result;
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            if (FSSHStream == null)
                FSSHStream = new TScSSHStream(this);
            Result = FSSHStream;
            return Result;
        }

        /// <summary>
        /// Relays the socket event to the handler with this channel as sender, not the Sender
        /// passed in; with no handler assigned the call does nothing.
        /// </summary>
        internal void DoSocketConnect(Object Sender, [param: In] System.Net.IPEndPoint SockAddr)
        {
            if (FOnSocketConnect != null)
                FOnSocketConnect(this, SockAddr);
        }

        internal void DoSocketDisconnect(Object Sender, [param: In] System.Net.IPEndPoint SockAddr)
        {
            if (FOnSocketDisconnect != null)
                FOnSocketDisconnect(this, SockAddr);
        }

        /// <summary>
        /// When Dest is a TScSSHChannel, the six settings are written straight into its fields,
        /// which bypasses the setters and so does not disconnect Dest. base.AssignTo then copies
        /// the inherited state for any destination type.
        /// </summary>
        protected internal override void AssignTo(System.MarshalByRefObject Dest)
        {
            if (JallaRel.SecureBridge.Units.ScUtils.IsClass(Dest, TScSSHChannel.ChannelFactory.Instance))
            {
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FSourcePort = FSourcePort;
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FDestHost = FDestHost;
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FDestPort = FDestPort;
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FRemote = FRemote;
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FDirect = FDirect;
                ((global::JallaRel.SecureBridge.TScSSHChannel)(object)Dest).FGatewayPorts = FGatewayPorts;
            }
            base.AssignTo(Dest);
        }

        /// <summary>
        /// base.DoConnect runs first, then the mode decides the work. Direct takes precedence, so
        /// Remote is only consulted when Direct is false: false listens locally, true asks the
        /// server to forward a port.
        /// </summary>
        protected internal override void DoConnect()
        {
            base.DoConnect();
            if (Direct)
                Connect(this);
            else if (!Remote)
                ListenLocal(this);
            else
                ListenRemote(this);
        }

        /// <summary>
        /// Undoes what DoConnect set up for the current mode. Direct mode leaves the work to
        /// base.DoDisconnect, while the two listening modes tear down their own state and then
        /// raise DoAfterChannelDisconnect themselves.
        /// </summary>
        protected internal override void DoDisconnect()
        {
            if (Direct)
                base.DoDisconnect();
            else
            {
                TSshClientForwarder Client;
                if (!Remote)
                {
                    if (FListenThread != null)
                    {
                        // The thread is flagged to terminate and its listening socket closed
                        // before the wrapper is freed. FreeAndNil goes through a local object
                        // because a ref argument must match its type exactly, and the nulled
                        // result is written back so GetConnected then reports false.
                        FListenThread.Thread.Terminate();
                        ((global::JallaRel.SecureBridge.ReceiveThread)FListenThread.Thread).FListenSocket.Close();
                        object obj = FListenThread;
                        SysUtils.FreeAndNil(ref obj);
                        FListenThread = (TSSHThreadWrapper)obj;
                    }
                }
                else
                {
                    if (FRemoteConnected)
                    {
                        // The flag is cleared before cancelling, so the channel reads as
                        // disconnected even when no client is attached or the lookup returns null
                        // and no cancel is sent.
                        FRemoteConnected = false;
                        if (this.Client != null)
                        {
                            // The forward is cancelled by the client's HostName and SourcePort,
                            // the same port ListenRemote asked the server to forward.
                            Client = TScClientUtils.GetSshClient(TScClientUtils.ClientClass.Instance, this.Client);
                            if (Client != null)
                                Client.CancelForwardedPort(this.Client.HostName, SourcePort);
                        }
                    }
                }
                DoAfterChannelDisconnect(this);
            }
        }

        /// <summary>
        /// Connected is derived per mode. A direct channel needs a stream that is not closed. A
        /// local listener needs a wrapper whose thread is neither suspended nor terminated. A
        /// remote forward relies on the flag set by ListenRemote. For example, a local channel
        /// whose wrapper exists but whose thread has not yet been resumed reads as disconnected.
        /// </summary>
        protected internal override bool GetConnected()
        {
            Boolean Result;
            if (Direct)
                Result = ((FStream != null) && (!FStream.IsClosed));
            else
            {
                if (!Remote)
                    Result = ((FListenThread != null) && (!FListenThread.Thread.Suspended) &&
                        !((global::JallaRel.SecureBridge.ReceiveThread)FListenThread.Thread).Terminated());
                else
                    Result = FRemoteConnected;
            }
            return Result;
        }

        /// <summary>
        /// ReadAllBuffer, GetInCount, GetOutCount, ReadBuffer and WriteBuffer all guard the same
        /// way: outside direct mode there is no stream to move bytes through, so they throw
        /// EScError before reaching the base implementation.
        /// </summary>
        protected internal override int ReadAllBuffer(ref Byte[] Buffer)
        {
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            return base.ReadAllBuffer(ref Buffer);
        }

        protected internal override int GetInCount()
        {
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            return base.GetInCount();
        }

        protected internal override int GetOutCount()
        {
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            return base.GetOutCount();
        }

        /// <summary>
        /// Prefers the channel error handler, which also receives the stream's ChannelInfo, so
        /// FStream and its ChannelInfo are checked before that call. Without that handler it falls
        /// back to OnError, and with neither assigned the exception is not passed anywhere.
        /// </summary>
        protected internal void DoError(Object Sender, System.Exception E)
        {
            if (FOnChannelError != null)
            {
                if (FStream == null)
                    Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure",
                        "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1077);
                if (FStream.ChannelInfo == null)
                    Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure",
                        "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1078);
                FOnChannelError(this, FStream.ChannelInfo, E);
            } else
            {
                if (FOnError != null)
                    FOnError(this, E);
            }
        }

        public override int ReadBuffer(ref Byte[] Buffer, [param: In] Int32 Offset, [param: In] Int32 Count)
        {
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            return base.ReadBuffer(ref Buffer, Offset, Count);
        }

        public override int WriteBuffer([param: In] Byte[] Buffer, [param: In] Int32 Offset, [param: In] Int32 Count)
        {
            if (!Direct)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SNotDirectChannel"));
            return base.WriteBuffer(Buffer, Offset, Count);
        }

        /// <summary>
        /// Reads through GetSSHStream, so reading it on a non-direct channel throws.
        /// </summary>
        [Browsable(false)]
        public TScSSHStream SSHStream
        {
            get
            {
                return GetSSHStream();
            }
        }

        /// <summary>
        /// In local mode, this is the port the listener binds. In remote mode, it is the port the
        /// server is asked to forward and later to cancel.
        /// </summary>
        [DefaultValue(0)]
        [Browsable(true)]
        public Int32 SourcePort
        {
            get
            {
                return FSourcePort;
            }
            [param: In]
            set
            {
                SetSourcePort(value);
            }
        }

        /// <summary>
        /// This is the target host for a direct stream and for the remote forward; local listening
        /// does not read it here.
        /// </summary>
        [Browsable(true)]
        public String DestHost
        {
            get
            {
                return FDestHost;
            }
            [param: In]
            set
            {
                SetDestHost(value);
            }
        }

        /// <summary>
        /// This is the target port paired with DestHost in Connect and ListenRemote.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(0)]
        public Int32 DestPort
        {
            get
            {
                return FDestPort;
            }
            [param: In]
            set
            {
                SetDestPort(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public Boolean GatewayPorts
        {
            get
            {
                return FGatewayPorts;
            }
            [param: In]
            set
            {
                SetGatewayPorts(value);
            }
        }

        /// <summary>
        /// Selects local listening (false) or server-side forwarding (true); ignored while Direct
        /// is true.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]
        public Boolean Remote
        {
            get
            {
                return FRemote;
            }
            [param: In]
            set
            {
                SetRemote(value);
            }
        }

        /// <summary>
        /// True makes the channel a byte stream to DestHost:DestPort and is the only mode in which
        /// reads, writes and SSHStream work.
        /// </summary>
        [DefaultValue((short)0)]
        [Browsable(true)]
        public Boolean Direct
        {
            get
            {
                return FDirect;
            }
            [param: In]
            set
            {
                SetDirect(value);
            }
        }

        /// <summary>
        /// Redeclared only to attach designer attributes; reads and writes pass straight to the
        /// inherited property.
        /// </summary>
        [DefaultValue((short)0)]
        [Browsable(true)]
        public new Boolean Connected
        {
            get
            {
                return base.Connected;
            }
            set
            {
                base.Connected = value;
            }
        }

        /// <summary>
        /// The value is in seconds. Connect multiplies it by 1000 for the stream timeout in
        /// milliseconds, and ListenRemote passes the same product to ListenForwardedPort; for
        /// example, 30 becomes 30000.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        public new Int32 Timeout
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
        /// The OnConnect and OnDisconnect accessors and events only forward to the inherited
        /// members. They are redeclared with MethodImplOptions.Synchronized, which locks on the
        /// instance for each call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public new Borland.Vcl.TNotifyEvent get_OnConnect()
        {
            return base.get_OnConnect();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public new void set_OnConnect(Borland.Vcl.TNotifyEvent Value)
        {
            base.set_OnConnect(Value);
        }

        public new event Borland.Vcl.TNotifyEvent OnConnect
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            add
            {
                base.OnConnect += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            remove
            {
                base.OnConnect -= value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public new Borland.Vcl.TNotifyEvent get_OnDisconnect()
        {
            return base.get_OnDisconnect();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public new void set_OnDisconnect(Borland.Vcl.TNotifyEvent Value)
        {
            base.set_OnDisconnect(Value);
        }

        public new event Borland.Vcl.TNotifyEvent OnDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            add
            {
                base.OnDisconnect += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            remove
            {
                base.OnDisconnect -= value;
            }
        }

        /// <summary>
        /// OnError keeps one handler in FOnError rather than a list. Adding stores the value in
        /// place of any earlier one, and removing clears it only when the given handler is the one
        /// stored. OnSocketConnect and OnSocketDisconnect follow the same single-slot rule.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public TScError get_OnError()
        {
            return FOnError;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public void set_OnError(TScError Value)
        {
            FOnError = Value;
        }

        public event TScError OnError
        {
            [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            add
            {
                FOnError = value;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            remove
            {
                if (FOnError == value)
                    set_OnError(null);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public TScSocketEvent get_OnSocketConnect()
        {
            return FOnSocketConnect;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public void set_OnSocketConnect(TScSocketEvent Value)
        {
            FOnSocketConnect = Value;
        }

        public event TScSocketEvent OnSocketConnect
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            add
            {
                set_OnSocketConnect(value);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            remove
            {
                if (FOnSocketConnect == value)
                    set_OnSocketConnect(null);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public TScSocketEvent get_OnSocketDisconnect()
        {
            return FOnSocketDisconnect;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public void set_OnSocketDisconnect(TScSocketEvent Value)
        {
            FOnSocketDisconnect = Value;
        }

        public event TScSocketEvent OnSocketDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            add
            {
                set_OnSocketDisconnect(value);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
            ]
            remove
            {
                if (FOnSocketDisconnect == value)
                    set_OnSocketDisconnect(null);
            }
        }

        /// <summary>
        /// Runs the ScSSHChannel unit's class constructor before this type is used.
        /// </summary>
        static TScSSHChannel()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHChannel).TypeHandle);
        }

        public TScSSHChannel(System.ComponentModel.Component AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// Opens a direct stream through the SSH client attached to the channel. The old stream is
        /// freed, and the new one is hooked to DoAfterChannelDisconnect and linked to its
        /// ChannelInfo. All of this happens before the ready wait begins, so the stream is wired to
        /// this channel before StartNonBlocking is reached.
        /// </summary>
        private static void Connect([param: In] TScSSHChannel Self)
        {
            TSshClientForwarder Client = TScClientUtils.GetSshClient(TScClientUtils.ClientClass.Instance, Self.Client);
            // With no usable client there is nothing to open a stream on, so EScError is thrown
            // before the existing stream is touched.
            if (Client == null)
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SConnNotDefined"));
            object obj = Self.FStream;
            SysUtils.FreeAndNil(ref obj);
            Self.FStream = (TSshChannel)obj;
            Self.FStream = Client.OpenStream(Self.FDestHost, Self.FDestPort);
            Self.FStream.set_OnDisconnect(new Borland.Vcl.TNotifyEvent(Self.DoAfterChannelDisconnect));
            TScSSHChannelInfoUtils.SetStream(TScSSHChannelInfoUtils.ChannelInfoRef.Instance, Self.FStream.ChannelInfo, Self);
            // The product is computed in 64 bits and clamped. A Timeout of 3000000 gives
            // 3,000,000,000, above Int32.MaxValue (2147483647), so the stream gets Int32.MaxValue;
            // a Timeout of 60 simply gives 60000.
            if (Self.Timeout * 1000L > Int32.MaxValue)
                Self.FStream.Timeout = Int32.MaxValue;
            else
                Self.FStream.Timeout = Self.Timeout * 1000;
            // If the stream does not report ready within that many milliseconds, EScError is
            // thrown and StartNonBlocking is not reached; FStream still refers to the stream that
            // timed out.
            if (!Self.FStream.EventReceiver.WaitForReady(Self.FStream.Timeout))
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SConnectTimeout"));
            Self.StartNonBlocking();
        }

        /// <summary>
        /// Replaces any previous listener thread with a new one, binds it, hands it the channel,
        /// and resumes it. Listen and FChannel are set before Resume so the thread has its socket
        /// and its channel when it starts running.
        /// </summary>
        private static void ListenLocal([param: In] TScSSHChannel Self)
        {
            String Host;
            object obj = Self.FListenThread;
            SysUtils.FreeAndNil(ref obj);
            Self.FListenThread = (TSSHThreadWrapper)obj;
            Self.FListenThread = new TSSHThreadWrapper(global::JallaRel.SecureBridge.ReceiveThread.ReceiveThreadFactory.Instance, true);
            // The bind address is chosen here: all interfaces when GatewayPorts is true, otherwise
            // the ScConsts local host value.
            if (Self.GatewayPorts)
                Host = "0.0.0.0";
            else
                Host = Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SSH_LOCAL_HOST");
            ((global::JallaRel.SecureBridge.ReceiveThread)Self.FListenThread.Thread).Listen(Host, Self.SourcePort);
            ((global::JallaRel.SecureBridge.ReceiveThread)Self.FListenThread.Thread).FChannel = Self;
            // After Resume, the caller is held in the loop until GetConnected sees the thread
            // running, meaning the wrapper exists and its thread is neither suspended nor
            // terminated.
            Self.FListenThread.Resume();
            while (!Self.GetConnected())
            {
            }
        }

        /// <summary>
        /// Asks the SSH client to forward SourcePort on all server interfaces to DestHost:DestPort,
        /// waiting up to Timeout * 1000 milliseconds. FRemoteConnected is set only after the
        /// request succeeds, so a failed request throws EScError and the channel keeps reading as
        /// disconnected.
        /// </summary>
        private static void ListenRemote([param: In] TScSSHChannel Self)
        {
            TSshClientForwarder Client = TScClientUtils.GetSshClient(TScClientUtils.ClientClass.Instance, Self.Client);
            if (Client == null)
                Borland.Delphi.Units.System.@__na9e2653a6652c9751c5e0669("Assertion failure",
                    "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 915);
            if (!Client.ListenForwardedPort("0.0.0.0", Self.SourcePort, Self.DestHost, Self.DestPort, Self.Timeout * 1000))
                throw new EScError(Borland.Delphi.Units.System.@__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts),
                    "JallaRel.SecureBridge.ScConsts:SCannotListenPF"));
            Self.FRemoteConnected = true;
        }

        /// <summary>
        /// This is the class reference object for TScSSHChannel. It records the instance type and
        /// the parent class reference, and its shared Instance is what AssignTo passes to IsClass.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class ChannelFactory : TScSSHCustomChannel.ChannelClass
        {
            public static new ChannelFactory Instance;

            public ChannelFactory()
            {
                FInstanceTypeHandle = typeof(TScSSHChannel).TypeHandle;
                FClassParent = TScSSHCustomChannel.ChannelClass.Instance;
            }

            /// <summary>
            /// The shared Instance is built first, then the channel type's own static constructor
            /// is run.
            /// </summary>
            static ChannelFactory()
            {
                Instance = new ChannelFactory();
                RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.TScSSHChannel).TypeHandle);
            }

            /// <summary>
            /// Creates a channel owned by AOwner, so creation through the class reference yields a
            /// TScSSHChannel.
            /// </summary>
            public override Object CreateInstance(System.ComponentModel.Component AOwner)
            {
                return new TScSSHChannel(AOwner);
            }
        }
    }

}
