/*
 * Carries out the server side of an SSH2 Diffie-Hellman key exchange with SHA-1 hashing. Incoming
 * client packets drive the exchange, either in strict order through SynchronousKexExchange or one
 * packet at a time through AsyncProcessPacket, which uses FStatus to decide the next step.
 * SendKEXDHREPLY derives the server secret, the server public value, the shared secret and the
 * exchange hash, signs the hash with the host key and sends the reply. The base class negotiates
 * algorithms and builds ciphers as the client would, so the overrides swap arguments and
 * directions to give the server view.
 */
namespace JallaRel.SecureBridge {
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge.Units;
    
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2ServerConnection")]
    public partial class TKeyExchangerServer : TKeyExchanger {
        
        /// <summary>
        /// Builds and sends the KEXDH reply; PublicValue must already hold the client's value e
        /// before this is called.
        /// </summary>
        internal void SendKEXDHREPLY() {
            TSSH2DataStream hashStream;
            TSSH2DataStream reply;
            TSSH2DataStream signatureStream;
            TScKey hostKey;
            TSHA1CryptoServiceProvider sha1;
            byte[] randomBytes = default(byte[]);
            RBigInteger generator = default(RBigInteger);
            generator.__Initialize__();
            RBigInteger serverPublic = default(RBigInteger);
            serverPublic.__Initialize__();
            byte[] hostKeyData = default(byte[]);
            TSshConnectionInfo clientInfo;
            TSshConnectionInfo serverInfo;
            byte[] oldRandom = randomBytes;
            byte[] newRandom = new byte[32];
            byte[] randomTarget = newRandom;
            if ((oldRandom != null)) {
                int randomCount;
                if (((randomCount = oldRandom.Length) > 32)) {
                    randomCount = 32;
                }
                if ((randomCount > 0)) {
                    System.Array.Copy(oldRandom, randomTarget, randomCount);
                }
            }
            randomBytes = newRandom;
            // Fills all 32 bytes with fresh randomness, which becomes the server secret y; the
            // copy loop above has no effect because randomBytes starts out null.
            this.FParam.Random.Random(ref randomBytes, 0, randomBytes != null ? randomBytes.Length : 0);
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref this.ServerSecret, randomBytes);
            // With generator g = 2, f = 2^y mod DH_PRIME is the value sent to the client and K =
            // e^y mod DH_PRIME is the shared secret. Both sides arrive at the same K because e =
            // 2^x mod p, so e^y = 2^(xy) mod p.
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref generator, 2ul);
            serverPublic = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, generator, this.ServerSecret, ScSSH2Connection.DH_PRIME);
            serverPublic.CloneData();
            this.SharedSecret = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, this.PublicValue, this.ServerSecret, ScSSH2Connection.DH_PRIME);
            this.SharedSecret.CloneData();
            signatureStream = null;
            hashStream = null;
            byte[] oldKeyData = hostKeyData;
            byte[] emptyKeyData = new byte[0];
            byte[] keyDataTarget = emptyKeyData;
            if ((oldKeyData != null)) {
                int keyDataCount;
                if (((keyDataCount = oldKeyData.Length) > 0)) {
                    keyDataCount = 0;
                }
                if ((keyDataCount > 0)) {
                    System.Array.Copy(oldKeyData, keyDataTarget, keyDataCount);
                }
            }
            hostKeyData = emptyKeyData;
            reply = new TSSH2DataStream();
            try {
                // The host key is looked up by the negotiated algorithm. A missing key and a key
                // whose Algorithm differs from the negotiated one both fail with the same SNotKeys
                // error.
                hostKey = this.FParam[this.FParam.ConnectionInfo.HostKeyAlgorithm];
                if ((hostKey == null)) {
                    throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotKeys"));
                }
                hostKey.Ready = true;
                if ((hostKey.Algorithm != this.FParam.ConnectionInfo.HostKeyAlgorithm)) {
                    throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotKeys"));
                }
                // Reply layout: message type 31 (the SSH KEXDH reply), the host key blob as a
                // string, f, then the signature blob as a string.
                reply.WritePacketType(31);
                hostKeyData = TScKeyUtils.GetSSHKeyData(TScKeyUtils.KeyUtilsFactory.Instance, hostKey);
                reply.WriteAsString(hostKeyData);
                reply.Write(serverPublic);
                hashStream = new TSSH2DataStream();
                // The hash order is fixed by the protocol: client version, server version, client
                // KEXINIT, server KEXINIT, host key, e, f, K. The base class keeps the peer's
                // KEXINIT in FServerKEXINITPayload and its own in FClientKEXINITPayload, so on the
                // server the client's payload is FServerKEXINITPayload and is written first.
                clientInfo = this.FCon.ConnectionInfo;
                hashStream.Write(clientInfo.ClientVersionString);
                serverInfo = this.FCon.ConnectionInfo;
                hashStream.Write(serverInfo.ServerVersionString);
                hashStream.WriteAsString(this.FServerKEXINITPayload);
                hashStream.WriteAsString(this.FClientKEXINITPayload);
                hashStream.WriteAsString(hostKeyData);
                hashStream.Write(this.PublicValue);
                hashStream.Write(serverPublic);
                hashStream.Write(this.SharedSecret);
                sha1 = new TSHA1CryptoServiceProvider();
                try {
                    this.FHash = sha1.ComputeHash(hashStream.ToByteArray());
                }
                finally {
                    sha1.Free();
                }
                signatureStream = new TSSH2DataStream();
                // The signature blob is the SSH name of the host key algorithm followed by the
                // signature over the exchange hash as a string.
                signatureStream.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, this.FParam.ConnectionInfo.HostKeyAlgorithm));
                signatureStream.WriteAsString(hostKey.Sign(this.FHash));
                reply.WriteAsString(signatureStream.ToByteArray());
                // The status is set before the packet is sent, so in asynchronous mode the next
                // client packet is treated as NEWKEYS.
                this.FStatus = Status.sWAIT_NEWKEYS;
                this.FCon.TransmitPacket(reply.Data, 0, reply.DataLength);
                // Only the first exchange sets the session ID; later exchanges on the same
                // connection keep it and only change FHash.
                if ((this.FSessionID == null)) {
                    this.FSessionID = this.FHash;
                }
            }
            finally {
                if ((hashStream != null)) {
                    hashStream.Free();
                }
                if ((signatureStream != null)) {
                    signatureStream.Free();
                }
                reply.Free();
            }
        }
        
        /// <summary>
        /// Main and secondary lists are swapped before the base decides. The base prefers the list
        /// it gets first, so this hands the base's preferred position to the other side's list, as
        /// the base expects when acting as a client.
        /// </summary>
        protected internal override TScAsymmetricAlgorithm DecideHostKeyAlgorithm([System.Runtime.InteropServices.InAttribute()] string MainAlg, [System.Runtime.InteropServices.InAttribute()] string SecondaryAlg) {
            return base.DecideHostKeyAlgorithm(SecondaryAlg, MainAlg);
        }
        
        protected internal override TScSymmetricAlgorithm DecideCipherAlgorithm([System.Runtime.InteropServices.InAttribute()] string MainAlg, [System.Runtime.InteropServices.InAttribute()] string SecondaryAlg) {
            return base.DecideCipherAlgorithm(SecondaryAlg, MainAlg);
        }
        
        protected internal override TScHashAlgorithm DecideMacAlgorithm([System.Runtime.InteropServices.InAttribute()] string MainAlg, [System.Runtime.InteropServices.InAttribute()] string SecondaryAlg) {
            return base.DecideMacAlgorithm(SecondaryAlg, MainAlg);
        }
        
        /// <summary>
        /// Encrypt and decrypt are swapped: the server's outgoing direction uses what the base
        /// builds for its incoming side, so the server's receiving keys match the client's sending
        /// keys.
        /// </summary>
        protected internal override void CreateEncAlg(ref TSymmetricAlgorithm Cipher, ref HashTransform Mac) {
            base.CreateDecAlg(ref Cipher, ref Mac);
        }
        
        protected internal override void CreateDecAlg(ref TSymmetricAlgorithm Cipher, ref HashTransform Mac) {
            base.CreateEncAlg(ref Cipher, ref Mac);
        }
        
        /// <summary>
        /// Runs the whole exchange in the order the server expects: send KEXINIT, read the client's
        /// KEXINIT, read KEXDH_INIT, send the reply, read NEWKEYS, then send NEWKEYS. Any exception
        /// along the way is swallowed and gives false.
        /// </summary>
        public override bool SynchronousKexExchange() {
            bool result;
            TSsh2Packet packet = null;
            try {
                try {
                    this.SendKEXINIT();
                    packet = this.FCon.ReceivePacket();
                    this.ProcessKEXINIT(packet);
                    object obj = packet;
                    // FreeAndNil clears obj, so packet becomes null and the finally block does not
                    // free the same packet twice.
                    SysUtils.FreeAndNil(ref obj);
                    packet = obj as TSsh2Packet;
                    packet = this.FCon.ReceivePacket();
                    this.ProcessKEXDHINIT(packet);
                    object obj2 = packet;
                    SysUtils.FreeAndNil(ref obj2);
                    packet = obj2 as TSsh2Packet;
                    this.SendKEXDHREPLY();
                    packet = this.FCon.ReceivePacket();
                    this.ProcessNEWKEYS(packet);
                    object obj3 = packet;
                    SysUtils.FreeAndNil(ref obj3);
                    packet = obj3 as TSsh2Packet;
                    this.SendNEWKEYS();
                    result = true;
                }
                catch (Exception E) {
                    object exception = ((E is System.Runtime.CompilerServices.RuntimeWrappedException)
                                ? ((System.Runtime.CompilerServices.RuntimeWrappedException)(E)).WrappedException
                                : E);
                    Borland.Delphi.Units.System.LastException = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(exception);
                    // The error itself is dropped; callers see only false.
                    result = false;
                    Borland.Delphi.Units.System.LastException = null;
                }
            }
            finally {
                if ((packet != null)) {
                    packet.Free();
                }
            }
            return result;
        }
        
        /// <summary>
        /// Handles one client packet according to FStatus; a status not listed here leaves the
        /// packet unprocessed.
        /// </summary>
        public override void AsyncProcessPacket(TSsh2Packet Packet) {
            switch (this.FStatus) {
                // The client started the exchange, so the server reads the client's KEXINIT and
                // then answers with its own.
                case Status.sINITIAL:
                    this.ProcessKEXINIT(Packet);
                    this.SendKEXINIT();
                    this.FStatus = Status.sWAIT_KEXDH_REPLY;
                    break;
                // The server's KEXINIT has already gone out, so only the client's KEXINIT is read.
                case Status.sWAIT_KEXINIT:
                    this.ProcessKEXINIT(Packet);
                    this.FStatus = Status.sWAIT_KEXDH_REPLY;
                    break;
                // On the server this status waits for the client's KEXDH_INIT, which is then
                // answered at once.
                case Status.sWAIT_KEXDH_REPLY:
                    this.ProcessKEXDHINIT(Packet);
                    this.SendKEXDHREPLY();
                    break;
                // The server sends its NEWKEYS before it processes the client's, which is the
                // reverse of the order in SynchronousKexExchange.
                case Status.sWAIT_NEWKEYS:
                    this.SendNEWKEYS();
                    this.ProcessNEWKEYS(Packet);
                    break;
            }
        }
        
        static TKeyExchangerServer() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSH2ServerConnection).TypeHandle);
        }
        
        public   TKeyExchangerServer(TSsh2Connection con, [System.Runtime.InteropServices.InAttribute()] byte[] SessionID) : 
                base(con, SessionID) {
        }
    }
}
