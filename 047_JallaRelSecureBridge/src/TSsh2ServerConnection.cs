/*
 * Server side of an SSH2 connection: the version exchange, the service request and user
 * authentication. ServerConnect exchanges version lines on the raw socket, creates the connection,
 * passes it any bytes that arrived after the client's version line and then runs DoConnect.
 * UserAuthentication first accepts the ssh-userauth service request and then handles up to three
 * authentication requests through HandleUserAuth. Each request is a none, password or public key
 * attempt; password and key checks are passed to the configured SSHServer, and the reply is sent
 * through SendAuthSuccess or SendAuthFailure.
 */
namespace JallaRel.SecureBridge {
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge.Units;
    using System.Net.Sockets;
    
    
    /// <summary>
    /// Represents an SSH server connection.
    /// </summary>
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2ServerConnection")]
    public partial class TSsh2ServerConnection : TSsh2Connection {
        
        /// <summary>
        /// Allows three requests: fail, fail, success returns arSuccess after three calls, while
        /// three failures return the last arFailure.
        /// </summary>
        protected internal override AuthenticationResult UserAuthentication() {
            HandleServiceRequest(this);
            int attempts = 0;
            AuthenticationResult result;
            do {
                result = HandleUserAuth(this);
                attempts++;
            }
            while ((result != AuthenticationResult.arSuccess) && (attempts < 3));
            return result;
        }
        
        /// <summary>
        /// Passes socket errors to the OnClientError callback in Param, together with the
        /// connection info, if a callback is set.
        /// </summary>
        protected internal void OnClientError(object Sender, System.Exception E) {
            if ((Param.get_OnClientError() != null)) {
                Param.get_OnClientError()(Sender, Param.ConnectionInfo, E);
            }
        }
        
        /// <summary>
        /// Disposed_ makes repeated calls do nothing; the event receiver's threads are cleared
        /// before the base connection is torn down.
        /// </summary>
        public override void Dispose() {
            if ((this.Disposed_ == false)) {
                this.EventReceiver.ClearThreads();
                base.Dispose();
                this.Disposed_ = true;
            }
        }
        
        public   TSsh2ServerConnection(System.Net.Sockets.Socket Sock, TSshConnectionParameter Param, ISSHConnectionEventReceiver r, [System.Runtime.InteropServices.InAttribute()] string ServerVersion, [System.Runtime.InteropServices.InAttribute()] string ClientVersion) : 
                base(Sock, Param, r, ServerVersion, ClientVersion) {
            // These two settings make the base connection run the key exchange with
            // TKeyExchangerServer and act as the server side.
            FKeyExchangerClass = TKeyExchangerServer.KeyExchangerRegistry.Instance;
            FConnectionSide = ConnectionSide.csServer;
        }
        
        /// <summary>
        /// Sets up a full server connection on an accepted socket and returns it authenticated, or
        /// frees what it created and rethrows.
        /// </summary>
        [TMethodAttribute(4)]
        public static TSsh2ServerConnection ServerConnect(TSsh2ServerConnection.ServerConnectContext Self, TSshConnectionParameter Param, ISSHConnectionEventReceiver Receiver, System.Net.Sockets.Socket Underlying_Socket) {
            TServerProtocolNegotiationHandler handler;
            TPlainSocket socket;
            TSsh2ServerConnection connection = default(TSsh2ServerConnection);
            handler = new TServerProtocolNegotiationHandler(Param, Underlying_Socket);
            socket = new TPlainSocket(Underlying_Socket, handler);
            TSsh2ServerConnection result;
            try {
                // Reading starts before the version is sent, so a client reply that arrives
                // quickly is caught by the negotiation handler.
                socket.RepeatAsyncRead();
                TSshConnection.SendMyVersion(Self, socket, Param, TSshUtil.ServerVersionString(TSshUtil.SshUtilFactory.Instance, Param.Protocol));
                // Waits up to TimeoutMSec for the client's version line; any state other than zero
                // is treated as failure and reported with the handler's message.
                handler.Wait(Param.TimeoutMSec);
                if ((((byte)(handler.State)) != 0)) {
                    throw new EScError(handler.ErrorMessage);
                }
                TScSSHConnectionInfoUtils.SetVersion(TScSSHConnectionInfoUtils.ConnectionInfoRef.Instance, Param.ConnectionInfo, handler.Version);
                // The connection gets the server's version string and the client's verified
                // version, both needed later for the key exchange hash.
                connection = new TSsh2ServerConnection(socket.Socket, Param, Receiver, TSshUtil.ServerVersionString(TSshUtil.SshUtilFactory.Instance, Param.Protocol), handler.Version);
                socket.set_OnError(new TScError(connection.OnClientError));
                TSsh2DataHandler dataHandler = connection.DataHandler;
                byte[] data = handler.Data;
                int offset = 0;
                byte[] received = handler.Data;
                // Bytes that came in the same read as the version line are passed to the packet
                // handler first, so a packet sent right after the version line is not lost.
                dataHandler.OnData(data, offset, ((received != null) 
                            ? received.Length
                            : 0));
                // Later reads go straight to the connection's packet handler from here on.
                socket.SetHandler(connection.DataHandler);
                // DoConnect runs the key exchange and authentication; arFailure is turned into an
                // SAuthFailed error.
                if ((connection.DoConnect(socket) == AuthenticationResult.arFailure)) {
                    throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SAuthFailed"));
                }
                result = connection;
            }
            catch (System.Exception ex) {
                object exception = ((ex is System.Runtime.CompilerServices.RuntimeWrappedException)
                            ? ((System.Runtime.CompilerServices.RuntimeWrappedException)(ex)).WrappedException
                            : ex);
                Borland.Delphi.Units.System.LastException = exception;
                socket.Free();
                connection.Free();
                throw;
            }
            return result;
        }
        
        static TSsh2ServerConnection() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSH2ServerConnection).TypeHandle);
        }
        
        /// <summary>
        /// Reads one packet, which must be a service request (type 5) for the service named by
        /// Sssh_userauth, and answers with a service accept (type 6) that echoes the name.
        /// </summary>
        private static void HandleServiceRequest([System.Runtime.InteropServices.InAttribute()] TSsh2ServerConnection Self) {
            TSSH2DataStream response = null;
            TSSH2DataReader reader = null;
            try {
                int packetType;
                TSsh2Packet packet = Self.ReceivePacket();
                string serviceName;
                byte[] packetData;
                try {
                    // The data is taken out before the packet is freed, so the reader does not
                    // depend on the packet.
                    packetData = packet.Data;
                }
                finally {
                    packet.Free();
                }
                reader = new TSSH2DataReader(packetData);
                packetType = reader.ReadPacketType();
                if ((packetType != 5)) {
                    EScError.EScErrorFactory errorClass = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SServiceReqFailed");
                    object[] args = new object[1];
                    args[0] = packetType;
                    throw EScError.CreateFmt(errorClass, message, args);
                }
                serviceName = System.Text.Encoding.ASCII.GetString(reader.ReadString());
                // A wrong service name gives the same SServiceReqFailed error, still formatted
                // with the packet type.
                if ((Borland.Delphi.Units.System.CompareStr(serviceName, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Sssh_userauth")) != 0)) {
                    EScError.EScErrorFactory errorClass = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SServiceReqFailed");
                    object[] args = new object[1];
                    args[0] = packetType;
                    throw EScError.CreateFmt(errorClass, message, args);
                }
                response = new TSSH2DataStream();
                response.WritePacketType(6);
                response.Write(serviceName);
                Self.TransmitPacket(response.Data, 0, response.DataLength);
            }
            finally {
                response.Free();
                reader.Free();
            }
        }
        
        /// <summary>
        /// Checks a public key login: rebuilds the data the client must have signed, checks that
        /// the key blob and the signature blob both name Algo, verifies the signature and lets
        /// SSHServer accept the key. Returns false on any mismatch.
        /// </summary>
        private static bool VerifyPublicKeyAuth([System.Runtime.InteropServices.InAttribute()] TSsh2ServerConnection Self, [System.Runtime.InteropServices.InAttribute()] string UserName, [System.Runtime.InteropServices.InAttribute()] string ServiceName, [System.Runtime.InteropServices.InAttribute()] string Algo, [System.Runtime.InteropServices.InAttribute()] byte[] K_S, [System.Runtime.InteropServices.InAttribute()] byte[] Signature) {
            byte[] signatureBlob = default(byte[]);
            TSSH2DataStream stream = new TSSH2DataStream();
            TSSH2DataReader signatureReader;
            TSSH2DataReader keyReader;
            TScKey key;
            bool accepted;
            string algorithmName;
            byte[] signedData;
            try {
                // Signed data order: session ID, type 50, user name, service, the Spublickey
                // method name, true, the algorithm and the key blob. A change in order or content
                // makes every valid signature fail.
                stream.WriteAsString(Self.FSessionID);
                stream.WritePacketType(50);
                stream.Write(UserName);
                stream.Write(ServiceName);
                stream.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Spublickey"));
                stream.Write(true);
                stream.Write(Algo);
                stream.WriteAsString(K_S);
                signedData = stream.ToByteArray();
            }
            finally {
                stream.Free();
            }
            byte[] oldSignature = signatureBlob;
            byte[] emptySignature = new byte[0];
            byte[] copyTarget = emptySignature;
            if ((oldSignature != null)) {
                int copyCount;
                if (((copyCount = oldSignature.Length) > 0)) {
                    copyCount = 0;
                }
                if ((copyCount > 0)) {
                    System.Array.Copy(oldSignature, copyTarget, copyCount);
                }
            }
            signatureBlob = emptySignature;
            keyReader = null;
            signatureReader = null;
            try {
                keyReader = new TSSH2DataReader(K_S);
                algorithmName = System.Text.Encoding.ASCII.GetString(keyReader.ReadString());
                // A key blob whose algorithm name differs from the one requested is rejected
                // before any signature work.
                if ((Borland.Delphi.Units.System.CompareStr(algorithmName, Algo) != 0)) {
                    accepted = false;
                    Borland.Delphi.Units.System.LastException = null;
                    return accepted;
                }
                signatureReader = new TSSH2DataReader(Signature);
                algorithmName = System.Text.Encoding.ASCII.GetString(signatureReader.ReadString());
                if ((Borland.Delphi.Units.System.CompareStr(algorithmName, Algo) != 0)) {
                    accepted = false;
                    Borland.Delphi.Units.System.LastException = null;
                    return accepted;
                }
                // The signature blob is its algorithm name followed by the raw signature bytes;
                // only those bytes are checked.
                signatureBlob = signatureReader.ReadString();
                if ((signatureReader.Rest != 0)) {
                    Borland.Delphi.Units.System.Assert(@"Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScSSH2ServerConnection.pas", 225);
                }
            }
            finally {
                keyReader.Free();
                signatureReader.Free();
            }
            // VerifyPublicKey is given the key blob, the signature bytes and the signed data and
            // returns the key that is passed to CheckUserKey and then freed.
            key = TKeyExchanger.VerifyPublicKey(TKeyExchanger.KeyExchangerClass.Instance, K_S, signatureBlob, signedData);
            try {
                accepted = false;
                // Without an SSHServer no key is accepted.
                if ((Self.Param.SSHServer != null)) {
                    TScSSHServerUtils.CheckUserKey(TScSSHServerUtils.ServerUtilsContext.Instance, Self.Param.SSHServer, Self.Param.ConnectionInfo, key, ref accepted);
                }
            }
            finally {
                key.Free();
            }
            return accepted;
        }
        
        /// <summary>
        /// Handles one authentication request and returns its result after sending the matching
        /// success or failure reply.
        /// </summary>
        private static AuthenticationResult HandleUserAuth([System.Runtime.InteropServices.InAttribute()] TSsh2ServerConnection Self) {
            byte[] keyBlob = default(byte[]);
            byte[] signature = default(byte[]);
            bool passwordAccepted = default(bool);
            TSSH2DataReader reader;
            TSSH2DataStream response;
            TSsh2Packet packet;
            AuthenticationResult result;
            int packetType;
            string serviceName;
            string methodName;
            string algorithm;
            bool flag;
            byte[] oldKeyBlob = keyBlob;
            byte[] emptyKeyBlob = new byte[0];
            byte[] keyBlobTarget = emptyKeyBlob;
            int keyBlobCount;
            if ((oldKeyBlob != null)) {
                if (((keyBlobCount = oldKeyBlob.Length) > 0)) {
                    keyBlobCount = 0;
                }
                if ((keyBlobCount > 0)) {
                    System.Array.Copy(oldKeyBlob, keyBlobTarget, keyBlobCount);
                }
            }
            keyBlob = emptyKeyBlob;
            byte[] oldSignature = signature;
            byte[] emptySignature = new byte[0];
            byte[] signatureTarget = emptySignature;
            if ((oldSignature != null)) {
                int signatureCount;
                if (((signatureCount = oldSignature.Length) > 0)) {
                    signatureCount = 0;
                }
                if ((signatureCount > 0)) {
                    System.Array.Copy(oldSignature, signatureTarget, signatureCount);
                }
            }
            signature = emptySignature;
            // The packet is freed right after the reader is built over its data.
            packet = Self.ReceivePacket();
            try {
                reader = new TSSH2DataReader(packet.Data);
            }
            finally {
                packet.Free();
            }
            response = new TSSH2DataStream();
            try {
                packetType = reader.ReadPacketType();
                // Anything other than an authentication request (type 50) counts as a failed
                // attempt rather than an error.
                if ((packetType != 50)) {
                    result = SendAuthFailure(Self, response);
                    Borland.Delphi.Units.System.LastException = null;
                    return result;
                }
                // The user name is read as UTF-8 and stored in the connection info before the
                // service is checked, so it is kept even when the request then fails.
                Self.Param.UserName = System.Text.Encoding.UTF8.GetString(reader.ReadString());
                serviceName = System.Text.Encoding.ASCII.GetString(reader.ReadString());
                methodName = System.Text.Encoding.ASCII.GetString(reader.ReadString());
                TScSSHConnectionInfoUtils.SetUser(TScSSHConnectionInfoUtils.ConnectionInfoRef.Instance, Self.Param.ConnectionInfo, Self.Param.UserName);
                // Only requests for the service named by Sssh_connection are served.
                if ((Borland.Delphi.Units.System.CompareStr(serviceName, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Sssh_connection")) != 0)) {
                    result = SendAuthFailure(Self, response);
                    Borland.Delphi.Units.System.LastException = null;
                    return result;
                }
                // A none request gets a banner (type 53) with Param.Banner and an empty language
                // tag, then a failure reply that lists the methods the client may use.
                if ((Borland.Delphi.Units.System.CompareStr(methodName, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNone")) == 0)) {
                    response.WritePacketType(53);
                    response.Write(Self.Param.Banner);
                    response.Write("");
                    Self.TransmitPacket(response.Data, 0, response.DataLength);
                    // SendAuthFailure writes into the stream it is given, so the banner bytes must
                    // be cleared first or they would be sent again inside the failure packet.
                    response.Clear();
                    result = SendAuthFailure(Self, response);
                }
                else {
                    // Password login is considered only if atPassword is set in
                    // ServerAuthenticationsType; otherwise it falls to the final failure branch.
                    if (((Borland.Delphi.Units.System.CompareStr(methodName, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Spassword")) == 0) 
                                && ((Self.Param.ServerAuthenticationsType & TScSSHAuthentications.atPassword) 
                                != 0))) {
                        flag = reader.ReadBool();
                        Self.Param.Password = System.Text.Encoding.ASCII.GetString(reader.ReadString());
                        if ((Self.Param.SSHServer != null)) {
                            TScSSHServerUtils.CheckUserPass(TScSSHServerUtils.ServerUtilsContext.Instance, Self.Param.SSHServer, Self.Param.ConnectionInfo, Self.Param.Password, ref passwordAccepted);
                        }
                        else {
                            passwordAccepted = false;
                        }
                        // A true flag, which in SSH marks a password change request, always fails,
                        // even with a correct password.
                        if (((flag == false) 
                                    && (passwordAccepted == true))) {
                            result = SendAuthSuccess(Self, response);
                        }
                        else {
                            result = SendAuthFailure(Self, response);
                        }
                    }
                    else {
                        if (((Borland.Delphi.Units.System.CompareStr(methodName, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Spublickey")) == 0) 
                                    && ((Self.Param.ServerAuthenticationsType & TScSSHAuthentications.atPublicKey) 
                                    != 0))) {
                            flag = reader.ReadBool();
                            // A public key request without a signature, with the flag false, is
                            // answered with failure rather than with an indication that the key
                            // would be accepted.
                            if ((flag == false)) {
                                result = SendAuthFailure(Self, response);
                                Borland.Delphi.Units.System.LastException = null;
                                return result;
                            }
                            algorithm = System.Text.Encoding.ASCII.GetString(reader.ReadString());
                            keyBlob = reader.ReadString();
                            signature = reader.ReadString();
                            if ((reader.Rest != 0)) {
                                Borland.Delphi.Units.System.Assert(@"Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScSSH2ServerConnection.pas", 334);
                            }
                            if (VerifyPublicKeyAuth(Self, Self.Param.UserName, serviceName, algorithm, keyBlob, signature)) {
                                result = SendAuthSuccess(Self, response);
                            }
                            else {
                                result = SendAuthFailure(Self, response);
                            }
                        }
                        else {
                            // Unknown methods and methods not enabled in ServerAuthenticationsType
                            // end here.
                            result = SendAuthFailure(Self, response);
                        }
                    }
                }
            }
            finally {
                reader.Free();
                response.Free();
            }
            return result;
        }
        
        /// <summary>
        /// Sends an authentication failure (type 51) whose list of methods the client may try is
        /// the Spassword string, with the partial-success flag false.
        /// </summary>
        private static AuthenticationResult SendAuthFailure([System.Runtime.InteropServices.InAttribute()] TSsh2ServerConnection Self, TSSH2DataStream Write) {
            Write.WritePacketType(51);
            Write.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:Spassword"));
            Write.Write(false);
            Self.TransmitPacket(Write.Data, 0, Write.DataLength);
            return AuthenticationResult.arFailure;
        }
        
        private static AuthenticationResult SendAuthSuccess([System.Runtime.InteropServices.InAttribute()] TSsh2ServerConnection Self, TSSH2DataStream Write) {
            // The packet handler is switched to the callback handler before the success message
            // (type 52) goes out, so it is already in place for whatever the client sends next.
            Self.DataHandler.Handler = new TCallbackSsh2PacketHandler(Self);
            Write.WritePacketType(52);
            Self.TransmitPacket(Write.Data, 0, Write.DataLength);
            return AuthenticationResult.arSuccess;
        }
    }
}
