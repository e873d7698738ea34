/*
 * Serves the SSH protocol over a TCP socket that is supplied ready-made, reusing the
 * TSshClientForwarder fields for the socket and the connection. The constructor pairs a new
 * TScSSHClient with this forwarder. Connect fills that client's connection info from the
 * parameters and from the socket's remote end point, then starts a server-side SSH2 connection.
 * OpenStream forwards ports over that connection. Dispose removes the pairing before the base
 * Dispose runs Clear, which frees the client.
 */
using System;
using System.Net.Sockets;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge
{
    internal class ForwarderClient : TSshClientForwarder
    {
        internal object FClient;
        /// <summary>
        /// The socket is kept exactly as given and no connect is made here, which is why Connect
        /// later requires it to be non-null.
        /// </summary>
        public ForwarderClient(System.Net.Sockets.Socket Socket, [System.Runtime.InteropServices.In] string SshHost, [System.Runtime.InteropServices.In] int SshPort) : base(SshHost, SshPort) {
            FSocket = Socket;
            FClient = new TScSSHClient(null);
            TScClientUtils.SetSshClient(TScClientUtils.ClientClass.us, (FClient as TScSSHClient), this);
        }
        public override void Dispose() {
            if (!(Disposed_ )) {
                // Unregisters while FClient still exists, because base.Dispose calls the
                // overridden Clear, which frees it.
                TScClientUtils.SetSshClient(TScClientUtils.ClientClass.us, (FClient as TScSSHClient), null);
                base.Dispose();
                Disposed_ = true;
            }
        }
        public override void Clear() {
            base.Clear();
            TObjectHelper.Free((object)FClient);
        }
        public override void Connect(TSshConnectionParameter cp) {
            if (FSshPort == 0) {
                FSshPort = 22;
            }
            if (string.IsNullOrEmpty(FSshHost)) {
                FSshHost = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SSH_LOCAL_HOST);
            }
            if (FSocket == null) {
                throw new InvalidOperationException("Assertion failure");
            }
            // The same cp.ServerCiphers list is written as both the client and the server cipher
            // set of ClientInfo.
            TScSSHConnectionInfoUtils.SetCiphersClient(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, (FClient as TScSSHClient).ClientInfo, cp.ServerCiphers);
            TScSSHConnectionInfoUtils.SetCiphersServer(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, (FClient as TScSSHClient).ClientInfo, cp.ServerCiphers);
            TScSSHConnectionInfoUtils.SetSockAddr(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, (FClient as TScSSHClient).ClientInfo, FSocket.RemoteEndPoint as System.Net.IPEndPoint);
            cp.ConnectionInfo = (FClient as TScSSHClient).ClientInfo;
            ConnEventHandlerImpl eh__ = new ConnEventHandlerImpl(cp);
            eh__.FServerForwarder = this;
            FConn = TSsh2ServerConnection.ServerConnect(TSsh2ServerConnection.ServerConnectContext.vh, cp, eh__, FSocket);
            // Socket closure goes to the handler's AfterDisconnect rather than cp's, and that
            // handler holds a reference back to this forwarder.
            FConn.SSHSocket.set_OnClosed(new TNotifyEvent(eh__.AfterDisconnect));
        }
        public override TSshChannel OpenStream([System.Runtime.InteropServices.In] string RemoteHost, [System.Runtime.InteropServices.In] int RemotePort) {
            if (string.IsNullOrEmpty(RemoteHost)) {
                throw new EScError(ScConsts.SErrHostname);
            }
            // Only a null connection is rejected here; a connection that exists but is closed is
            // passed on to ForwardedPort.
            if (FConn == null) {
                throw new EScError(ScConsts.SErrConnection);
            }
            TCustomStreamEventHandler h = new TStreamEventHandler();
            return FConn.ForwardedPort(h, RemoteHost, RemotePort, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SSH_LOCAL_HOST), 4000);
        }
    }
}
