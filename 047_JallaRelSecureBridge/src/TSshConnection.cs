/*
 * Holds what SSH connections share: the socket stream, a copy of the parameters, the event
 * receiver and a table of open channels, with subclasses supplying the protocol work through the
 * abstract members. Channels enter the table through RegisterChannel, which hands out increasing
 * local IDs under FLockChannel, and leave it through UnregisterChannel, which optionally closes
 * the channel, notifies listeners and frees the entry. Connect is the entry point: it reads the
 * peer's version over a plain socket, builds a TSsh2Connection, moves the socket's reads to that
 * connection's data handler, sends the local version and runs DoConnect. A failure anywhere in
 * that sequence frees what was built and rethrows.
 */
namespace JallaRel.SecureBridge
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge.Units;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    [Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScChannel")]
    public abstract partial class TSshConnection : IDisposable
    {
        internal bool FAutoDisconnect;
        /// <summary>
        /// Maps the decimal string of a local channel ID to its TChannelEntry; ID 7 is stored under
        /// key "7".
        /// </summary>
        internal Hashtable FChannel_Entries;
        /// <summary>
        /// Last ID handed out; starts at 0, so the first channel gets 1.
        /// </summary>
        internal int FChannel_Sequence;
        /// <summary>
        /// Guards FChannel_Entries in RegisterChannel and UnregisterChannel.
        /// </summary>
        protected internal TCriticalSection FLockChannel;
        protected internal TCriticalSection FLockObject;
        /// <summary>
        /// Set to true by the constructor.
        /// </summary>
        protected internal bool FClosed;
        protected internal ISSHConnectionEventReceiver FEventReceiver;
        protected internal byte[] FSessionID;
        protected internal TAbstractSSHSocket FStream;
        protected internal ICryptoTransform FEncCipher;
        protected internal TSshConnectionInfo FConInfo;
        protected internal ConnectionSide FConnectionSide;
        protected internal bool Disposed_;

        protected internal abstract TSsh2DataHandler GetDataHandler();
        protected internal abstract AuthenticationResult DoConnect(TAbstractSSHSocket Target);
        public abstract void Disconnect([In] string msg);
        public abstract TSshChannel ForwardPort(ISSHChannelEventReceiver Receiver, [In] string Remote_Host, [In] int Remote_Port, [In] string Originator_Host, [In] int Originator_Port);
        public abstract TSshChannel ForwardedPort(ISSHChannelEventReceiver Receiver, [In] string From_Host, [In] int From_Port, [In] string Originator_Host, [In] int Originator_Port);
        public abstract void ListenForwardedPort([In] string Allowed_Host, [In] int Bind_Port);
        public abstract TSshChannel OpenSession(ISSHChannelEventReceiver Receiver);
        public abstract void CancelForwardedPort([In] string Host, [In] int Port);
        public abstract void Close();
        public abstract void SendIgnorableData([In] string msg);
        public abstract void SendIgnorableData([In] byte[] msg, int offset, int length);

        /// <summary>
        /// Reports false when the connection is flagged closed, without touching FStream; otherwise
        /// asks the stream.
        /// </summary>
        internal bool GetAvailable()
        {
            bool Result;
            if (FClosed)
                Result = false;
            else
                Result = FStream.DataAvailable;
            return Result;
        }

        /// <summary>
        /// Every call advances the counter, so even reading the ChannelSequence property uses up an
        /// ID. RegisterChannel calls it while holding FLockChannel, but the increment takes no lock
        /// of its own.
        /// </summary>
        internal int GetChannelSequence()
        {
            FChannel_Sequence = FChannel_Sequence + 1;
            return FChannel_Sequence;
        }

        internal int GetChannelCount()
        {
            return FChannel_Entries.Count;
        }

        /// <summary>
        /// True when there is no stream, when the connection is flagged closed, or when the stream
        /// reports closed.
        /// </summary>
        internal bool GetClosed()
        {
            bool Result;
            if (FStream == null)
                Result = true;
            else
            {
                if (!FClosed && !FStream.Closed)
                    return false;
                else
                    return true;
            }
            return Result;
        }

        /// <summary>
        /// Returns null for an unknown ID; takes no lock.
        /// </summary>
        protected internal TChannelEntry GetChannelEntry(int ID)
        {
            return FChannel_Entries[SysUtils.IntToStr(ID)] as TChannelEntry;
        }

        /// <summary>
        /// A fresh enumerator is taken on each pass because UnregisterChannel removes the entry,
        /// and a Hashtable enumerator cannot continue after the table changes. Each pass closes and
        /// removes one channel until the table is empty; an exception from a channel's Close, other
        /// than a socket error, ends the loop early.
        /// </summary>
        protected internal void UnregisterAllChannels()
        {
            while (true)
            {
                IDictionaryEnumerator ie = FChannel_Entries.GetEnumerator();
                if (ie.MoveNext())
                    UnregisterChannel(SysUtils.StrToInt(ie.Key as string), true);
                else
                    break;
            }
        }

        [TMethod(4u)]
        protected internal static void SendMyVersion(SshConnectionClass Self, TAbstractSSHSocket Stream, TSshConnectionParameter Param, string Vers)
        {
            // SSH1 uses the parameter's own line ending and every other protocol uses CR LF, so
            // "SSH-2.0-x" is sent as "SSH-2.0-x\r\n".
            if (Param.Protocol == SSHProtocol.SSH1)
                Vers += Param.SSH1VersionEOL;
            else
                Vers += "\r\n";
            // Encoding.Default means characters outside ASCII are encoded according to the
            // platform default.
            byte[] data = Encoding.Default.GetBytes(Vers);
            Stream.Write(data, 0, data != null ? data.Length : 0);
        }

        /// <summary>
        /// Fills a new parameter object from Param through Assign instead of keeping the caller's
        /// instance.
        /// </summary>
        public TSshConnection(TSshConnectionParameter Param, ISSHConnectionEventReceiver Receiver)
        {
            FLockObject = new TCriticalSection();
            FLockChannel = new TCriticalSection();
            FChannel_Entries = new Hashtable();
            FParam = new TSshConnectionParameter();
            FParam.Assign(Param);
            FEventReceiver = Receiver;
            FAutoDisconnect = true;
            FChannel_Sequence = 0;
            FClosed = true;
        }

        /// <summary>
        /// Frees the locks, parameter object, channel table, event receiver and stream, and also
        /// clears the receiver reference; Disposed_ turns a second call into a no-op.
        /// </summary>
        virtual public void Dispose()
        {
            if (!Disposed_)
            {
                FLockObject.Free();
                FLockChannel.Free();
                FParam.Free();
                TObjectHelper.Free(FChannel_Entries);
                TObjectHelper.Free(FEventReceiver);
                FEventReceiver = null;
                TObjectHelper.Free(FStream);
                Disposed_ = true;
            }
        }

        /// <summary>
        /// The ID comes from ChannelSequence while FLockChannel is held, so two concurrent
        /// registrations get different IDs; Hashtable.Add throws if the key already exists.
        /// </summary>
        public int RegisterChannel(TSshChannel ch, ISSHChannelEventReceiver r)
        {
            TChannelEntry e;
            ScUtils.Lock(FLockChannel);
            try
            {
                e = new TChannelEntry(ChannelSequence, ch);
                FChannel_Entries.Add(SysUtils.IntToStr(e.LocalID), e);
            }
            finally
            {
                ScUtils.Unlock(FLockChannel);
            }
            return e.LocalID;
        }

        /// <summary>
        /// Static so it can build the concrete connection; Self is used only to call SendMyVersion.
        /// </summary>
        [TMethod(4u)]
        public static TSshConnection Connect(SshConnectionClass Self, TSshConnectionParameter Param, ISSHConnectionEventReceiver Receiver, Socket Underlying_Socket)
        {
            TPlainSocket stream;
            TProtocolNegotiationHandler pnh;
            TSshConnection result = null;
            pnh = new TProtocolNegotiationHandler(Param, Underlying_Socket);
            stream = new TPlainSocket(Underlying_Socket, pnh);
            try
            {
                // Reading starts before the wait so the negotiation handler can receive the peer's
                // data while Wait blocks.
                stream.RepeatAsyncRead();
                pnh.Wait(Param.TimeoutMSec);
                // Any state other than rsReady after the wait fails the connect with the handler's
                // ErrorMessage.
                if (pnh.State != ReceiverState.rsReady)
                    throw new EScError(pnh.ErrorMessage);
                // Records the negotiated peer version in Param.ConnectionInfo before the
                // connection object is built.
                TScSSHConnectionInfoUtils.SetVersion(TScSSHConnectionInfoUtils.ConnectionInfoRef.Instance, Param.ConnectionInfo, pnh.Version);
                result = new TSsh2Connection(stream.Socket, Param, Receiver, pnh.Version, Param.ClientVersion);
                // Switches the socket's handler from pnh to the new connection's data handler
                // before anything more is sent or DoConnect runs.
                stream.SetHandler(result.DataHandler);
                SendMyVersion(Self, stream, Param, Param.ClientVersion);
                // Only arFailure throws here; any other result returns the connected object.
                if (result.DoConnect(stream) == AuthenticationResult.arFailure)
                    throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SAuthFailed"));
                else
                    return result;
            }
            catch (Exception E)
            {
                // Also reached by the authentication failure above: the stream and any connection
                // already built are freed, and throw rethrows the original exception with its
                // stack trace.
                stream.Free();
                if (result != null)
                    result.Free();
                throw;
            }
        }

        /// <summary>
        /// Under FLockChannel; an unknown ID does nothing. With Close set, the channel's own Close
        /// runs first, then listeners are notified, the channel is detached and possibly freed, and
        /// the entry is removed and freed.
        /// </summary>
        public void UnregisterChannel(int ID, [DefaultParameterValue(false)] bool Close)
        {
            ScUtils.Lock(FLockChannel);
            try
            {
                TChannelEntry e = FChannel_Entries[SysUtils.IntToStr(ID)] as TChannelEntry;
                if (e != null)
                {
                    if (Close)
                    {
                        try
                        {
                            e.Channel.Close();
                        }
                        catch (Exception E)
                        {
                            // Compares class names, so only an exception whose class name matches
                            // SocketException is swallowed; anything else propagates once the
                            // finally releases the lock.
                            if (Borland.Delphi.Units.System.CompareStrings(TObjectHelper.ClassName(Borland.Delphi.Units.System.ClassTypeOf(E)), SocketException.ClassName(SocketException.SocketExceptionFactory.Instance)) != 0)
                                throw;
                        }
                    }
                    // Listeners run before the channel is detached or freed, so they can still
                    // read its ChannelInfo.
                    EventReceiver.AfterChannelClosed(this, e.Channel.ChannelInfo);
                    if (e.Channel.get_OnDisconnect() != null)
                        e.Channel.get_OnDisconnect()(this);
                    // After this the channel's IsClosed reports true even if its own FClosed flag
                    // is false.
                    e.Channel.FConnection = null;
                    if (e.Channel.BelongToConnection)
                        e.Channel.Free();
                    // The key is the same decimal string that RegisterChannel used.
                    FChannel_Entries.Remove(SysUtils.IntToStr(ID));
                    e.Free();
                }
            }
            finally
            {
                ScUtils.Unlock(FLockChannel);
            }
        }

        [Browsable(false)]
        public TSshConnectionParameter Param
        {
            get
            {
                return FParam;
            }
        }

        [Browsable(false)]
        public ISSHConnectionEventReceiver EventReceiver
        {
            get
            {
                return FEventReceiver;
            }
        }

        [Browsable(false)]
        public bool IsClosed
        {
            get
            {
                return GetClosed();
            }
        }

        [Browsable(false)]
        public bool AutoDisconnect
        {
            get
            {
                return FAutoDisconnect;
            }
            set
            {
                FAutoDisconnect = value;
            }
        }

        [Browsable(false)]
        public TSshConnectionInfo ConnectionInfo
        {
            get
            {
                return FConInfo;
            }
        }

        [Browsable(false)]
        public TSsh2DataHandler DataHandler
        {
            get
            {
                return GetDataHandler();
            }
        }

        [Browsable(false)]
        public bool Available
        {
            get
            {
                return GetAvailable();
            }
        }

        [Browsable(false)]
        public int ChannelCount
        {
            get
            {
                return GetChannelCount();
            }
        }

        [Browsable(false)]
        public int ChannelSequence
        {
            get
            {
                return GetChannelSequence();
            }
        }

        [Browsable(false)]
        public TAbstractSSHSocket SSHSocket
        {
            get
            {
                return FStream;
            }
        }

        /// <summary>
        /// This and the following members forward to TObjectHelper; the static ones take the class
        /// reference as Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(SshConnectionClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(SshConnectionClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(SshConnectionClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(SshConnectionClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(SshConnectionClass Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(SshConnectionClass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(SshConnectionClass Self, MemberInfo ACode)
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

        static TSshConnection()
        {
            // Forces the ScChannel type initializer to run before this class is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
        }
    }
}
