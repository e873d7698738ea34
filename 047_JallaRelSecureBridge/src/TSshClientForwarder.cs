/*
 * Opens an IPv4 TCP socket to an SSH host, runs the SSH2 client handshake on it, and then hands
 * out channels, sessions and remote port forwardings over the resulting TSshConnection. Connect
 * must succeed before OpenStream, OpenSession, ListenForwardedPort or CancelForwardedPort, each of
 * which throws EScError when FConn is null. The instance owns FSocket and FConn: Clear frees the
 * connection first and then the socket, and Dispose runs Clear once, guarded by Disposed_. The
 * remaining members pass Delphi-style class and object queries to TObjectHelper.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge
{
    /// <summary>
    /// TSshClientForwarder establishes connections and allows to forward TCP connections.
    /// </summary>
    public partial class TSshClientForwarder : System.IDisposable
    {
        protected internal string FSshHost;
        /// <summary>
        /// Zero means unset; Connect replaces it with 22.
        /// </summary>
        protected internal int FSshPort;
        protected internal TSshConnection FConn;
        protected internal System.Net.Sockets.Socket FSocket;
        /// <summary>
        /// Set once Dispose has run Clear, so later Dispose calls return at once.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// Create a new instance of TSshClientForwarder.
        /// </summary>
        /// <param name="SshHost"> A Hostname of SSH server. </param>
        /// <param name="SshPort"> A port on which SSH server is running. </param>
        public TSshClientForwarder(string SshHost, int SshPort) {
            FSshHost = SshHost;
            FSshPort = SshPort;
        }
        
        /// <summary>
        /// Destroys this instance of TSshClientForwarder.
        /// </summary>
        public virtual void Dispose() {
            if (Disposed_) {
                return;
            }
            Clear();
            Disposed_ = true;
        }

        /// <summary>
        /// Close the connection and free resources.
        /// </summary>
        public virtual void Clear() {
            // FreeAndNil takes an object by reference, so each field goes through a local and is
            // written back, which leaves it null.
            object o = FConn;
            SysUtils.FreeAndNil(ref o);
            FConn = o as TSshConnection;
            o = FSocket;
            SysUtils.FreeAndNil(ref o);
            FSocket = o as System.Net.Sockets.Socket;
        }

        /// <summary>
        /// Establish an SSH connection.
        /// </summary>
        public virtual void Connect(TSshConnectionParameter cp) {
            // The user name is checked before any socket is created, so a missing name leaves
            // nothing to free.
            if (string.IsNullOrEmpty(cp.UserName)) {
                throw new EScError(ScConsts.SNotUser);
            }
            else
            {
                if (FSshPort == 0) {
                    FSshPort = 22;
                }
                if (string.IsNullOrEmpty(FSshHost)) {
                    FSshHost = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SSH_LOCAL_HOST);
                }
            }
            
            // InterNetwork limits the socket to IPv4 addresses.
            FSocket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try {
                if (!string.IsNullOrEmpty(cp.BindHost))
                    JallaRel.SecureBridge.Units.ScSSHSocket.BindSocket(FSocket, cp.BindHost, 0);
                JallaRel.SecureBridge.Units.ScSSHSocket.ConnectSocket(FSocket, FSshHost, FSshPort);
                // Socket options are set after the TCP connect and before the SSH handshake, and
                // the user and remote end point are recorded in cp.ConnectionInfo ahead of that
                // handshake.
                FSocket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.KeepAlive, (cp.TCPKeepAlive ? 1 : 0));
                TScSSHConnectionInfoUtils.SetUser(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, cp.ConnectionInfo, cp.UserName);
                TScSSHConnectionInfoUtils.SetSockAddr(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, cp.ConnectionInfo, FSocket.RemoteEndPoint as System.Net.IPEndPoint);
                FConn = TSshConnection.Connect(TSsh2Connection.Ssh2ConnectionFactory.uf, cp, new TConnEventHandler(cp), FSocket);
                // Closure of the underlying SSH socket is routed to the AfterDisconnect event
                // taken from cp.
                FConn.SSHSocket.set_OnClosed(cp.get_AfterDisconnect());
            }
            catch (Exception) {
                // Any failure after the socket exists frees it and nulls FSocket before
                // rethrowing; FConn is not reset here.
                object o = FSocket;
                SysUtils.FreeAndNil(ref o);
                FSocket = o as System.Net.Sockets.Socket;
                throw;
            }
        }

        /// <summary>
        /// Open a channel to send and receive data via SSH tunnel.
        /// </summary>
        public virtual TSshChannel OpenStream(string RemoteHost, int RemotePort) {
            if (string.IsNullOrEmpty(RemoteHost)) {
                throw new EScError(ScConsts.SErrHostname);
            }
            // Unlike CancelForwardedPort, this also rejects a connection that exists but is
            // already closed.
            if (FConn == null || FConn.IsClosed) {
                throw new EScError(ScConsts.SErrConnection);
            }

            TCustomStreamEventHandler h = new TStreamEventHandler();
            // The originator host passed to ForwardPort is the same resource string that serves as
            // the default SSH host.
            return FConn.ForwardPort(h, RemoteHost, RemotePort, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SSH_LOCAL_HOST), 4000);
        }

        /// <summary>
        /// Register a request on remote port forwarding.
        /// </summary>
        /// <returns>True if the forwarding was setup on the server successfuly</returns>
        public bool ListenForwardedPort(string ListenHost, int ListenPort, string ToHost, int ToPort, int MillisecondsTimeout) {
            if (string.IsNullOrEmpty(ListenHost)) {
                throw new EScError(ScConsts.SErrHostname);
            }
            if (FConn == null || FConn.IsClosed) {
                throw new EScError(ScConsts.SErrConnection);
            }
        
            // The helper carries the port being checked, a wait handle, and the granted flag that
            // is read back after the wait.
            TForwardedPortListenCheck Helper = new TForwardedPortListenCheck(false);
            bool Result;
            try
            {
                Helper.FPort = ListenPort;
                // The helper is registered before the request is sent, so a reply that arrives at
                // once is not missed.
                FConn.EventReceiver.RegisterCheckRemotePortForwarding(Helper);
                
                FConn.ListenForwardedPort(ListenHost, ListenPort);
                // The WaitOne result is ignored: after a timeout, the method returns whatever
                // FCanListenForwardedPort holds at that moment.
                Helper.FEvent.WaitOne(MillisecondsTimeout, false);
                Result = Helper.FCanListenForwardedPort;
                if (Result)
                {
                    // A mapping from ListenPort to ToHost:ToPort is registered only when the
                    // server granted the request.
                    TForwardedPort FW = new TForwardedPort();
                    FW.ListenPort = ListenPort;
                    FW.ToHost = ToHost;
                    FW.ToPort = ToPort;
                    FConn.EventReceiver.RegisterRemotePortForwarding(FW);
                }
            }
            finally 
            {
                // Runs even when the request throws, so the helper never stays registered with the
                // event receiver.
                FConn.EventReceiver.UnRegisterCheckRemotePortForwarding(Helper);
                Helper.Free();
            }
            return Result;
        }

        /// <summary>
        /// Send a request to SSH server to cancel port forwarding.
        /// </summary>
        public void CancelForwardedPort(string Host, int Port) {
            if (string.IsNullOrEmpty(Host)) {
                throw new EScError(ScConsts.SErrHostname);
            }
            if (FConn == null) {
                throw new EScError(ScConsts.SErrConnection);
            }
        
            // The cancel request goes to the server before the local mapping for Port is removed;
            // Host is used only in the server request.
            FConn.CancelForwardedPort(Host, Port);
            TForwardedPort FW = default(TForwardedPort);
            FW.ListenPort = Port;
            FConn.EventReceiver.UnRegisterRemotePortForwarding(FW);
        }

        /// <summary>
        /// Establish a connection to send data via SSH tunnel
        /// </summary>
        public TSshChannel OpenSession() {
            // A session needs an open connection, and the returned channel gets a fresh
            // TStreamEventHandler, as in OpenStream.
            if (FConn == null || FConn.IsClosed) {
                throw new EScError(ScConsts.SErrConnection);
            }
            TCustomStreamEventHandler h = new TStreamEventHandler();
            return FConn.OpenSession(h);
        }

        /// <summary>
        /// Reference to the SSH connection employed by the TSshClientForwarder.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TSshConnection Connection {
            get {
                return FConn;
            }
        }

        public void Free() {
            TObjectHelper.Free(this );
        }

        public ClassReference ClassType() {
            return TObjectHelper.ClassType(this );
        }

        /// <summary>
        /// These static members take a ClassPointer as Self and cast it to ClassReference for
        /// TObjectHelper.
        /// </summary>
        [TMethod(4)]
        public static string ClassName(ClassPointer Self) {
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethod(4)]
        public static bool ClassNameIs(ClassPointer Self, string Name) {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethod(4)]
        public static ClassReference ClassParent(ClassPointer Self) {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethod(4)]
        public static System.Type ClassInfo(ClassPointer Self) {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethod(4)]
        public static bool InheritsFrom(ClassPointer Self, ClassReference AClass) {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethod(4)]
        public static MemberInfo MethodAddress(ClassPointer Self, string AName) {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethod(4)]
        public static string MethodName(ClassPointer Self, MemberInfo ACode) {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        /// <summary>
        /// The instance counterparts pass this directly to TObjectHelper.
        /// </summary>
        public object FieldAddress(string AName) {
            return TObjectHelper.FieldAddress(this , AName);
        }

        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this , ref Message);
        }
    }
}
