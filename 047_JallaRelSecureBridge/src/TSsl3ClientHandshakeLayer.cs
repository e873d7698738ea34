/*
 * Handles the SSL 3.0 side of the client handshake: it derives the master secret, builds the
 * client's Finished message and checks the server's. Both Finished paths seed an MD5 and a SHA-1
 * handshake MAC with a running handshake hash and FMasterSecret. Each then feeds four sender bytes
 * and joins the 16-byte and 20-byte digests into 36 bytes. Building uses the local hashes and
 * client senders, and verifying uses the remote hashes and server senders.
 */
using System;
using Borland.Delphi.System;

namespace JallaRel.SecureBridge 
{
public class TSsl3ClientHandshakeLayer : TClientHandshakeLayer {
    protected internal override byte[] GenerateMasterSecret(byte[] Premaster, byte[] ClientRandom, byte[] ServerRandom)
    {
        byte[] result;
        // Delegates to the shared cipher-suite helper and passes its singleton's wi member through
        // unchanged.
        result = TSsl3CipherSuites.GenerateMasterSecret(TSsl3CipherSuites.ObjectInstance.wi, Premaster, ClientRandom, ServerRandom);
        return result;
    }

    protected internal override byte[] GetFinishedMessage() {
        byte[] result;
        THandshakeMessage fin;
        TSsl3HandshakeMac md5hmac = null;
        TSsl3HandshakeMac shaHmac = null;
        byte[] b;
        // The 36 bytes hold the MD5 digest at offsets 0 to 15 and the SHA-1 digest at 16 to 35,
        // and type 20 marks a Finished handshake message.
        b = new byte[36];
        fin = new THandshakeMessage(20, b);
        try {
            md5hmac = new TSsl3HandshakeMac(TScHashAlgorithm.haMD5, FLocalMD5Hash, FMasterSecret);
            shaHmac = new TSsl3HandshakeMac(TScHashAlgorithm.haSHA1, FLocalSHA1Hash, FMasterSecret);
            // Only the first four bytes of the sender block go into each MAC.
            b = ClientFinishedSenders.FinalBlock;
            md5hmac.TransformFinalBlock(b, 0, 4);
            shaHmac.TransformFinalBlock(b, 0, 4);
            Buffer.BlockCopy(md5hmac.Hash, 0, fin.Fragment, 0, 16);
            Buffer.BlockCopy(shaHmac.Hash, 0, fin.Fragment, 16, 20);
            result = fin.ToBytes();
        } finally {
            // The finally frees the message and both MACs even if hashing throws, and result is
            // already serialized by then.
            fin.Free();
            md5hmac.Free();
            shaHmac.Free();
        }
        return result;
    }

    protected internal override void VerifyFinishedMessage(byte[] PeerFinished) {
        // A null or wrong-sized peer message is rejected before any MAC is built, which also keeps
        // the comparison loop in bounds.
        if ((((PeerFinished != null) ? PeerFinished.Length : 0)) != 36) {
            throw new EScError(__ResStringDecoder.Decode("JallaRel.SecureBridge.ScConsts:SServerHelloDoneMessageInvalid"));
        }
        int i;
        TSsl3HandshakeMac md5hmac = null;
        TSsl3HandshakeMac shaHmac = null;
        byte[] b;
        byte[] verifyData = null;
        try {
            md5hmac = new TSsl3HandshakeMac(TScHashAlgorithm.haMD5, FRemoteMD5Hash, FMasterSecret);
            shaHmac = new TSsl3HandshakeMac(TScHashAlgorithm.haSHA1, FRemoteSHA1Hash, FMasterSecret);
            verifyData = new byte[36];
            b = ServerFinishedSenders.FinalBlock;
            md5hmac.TransformFinalBlock(b, 0, 4);
            shaHmac.TransformFinalBlock(b, 0, 4);
            Buffer.BlockCopy(md5hmac.Hash, 0, verifyData, 0, 16);
            Buffer.BlockCopy(shaHmac.Hash, 0, verifyData, 16, 20);
        } finally {
            md5hmac.Free();
            shaHmac.Free();
        }
        int length = (verifyData != null) ? verifyData.Length : 0;
        // The loop compares all 36 bytes and throws at the first byte that differs. A full match
        // returns without a value.
        for (i = 0; i < length; i++) {
            if (verifyData[i] != PeerFinished[i]) {
                throw new EScError(__ResStringDecoder.Decode("JallaRel.SecureBridge.ScConsts:SHashVerificationNotCorrespond"));
            }
        }
    }

    public override TScSSLProtocol GetProtocol() {
        TScSSLProtocol result;
        result = TScSSLProtocol.spSsl3;
        return result;
    }

    public override TProtocolVersion GetVersion() {
        TProtocolVersion result;
        result.Major = 3;
        result.Minor = 0;
        return result;
    }
    public TSsl3ClientHandshakeLayer(TRecordLayer RecordLayer, TSecurityOptions Options) : base(RecordLayer, Options)
    {
    }

    public TSsl3ClientHandshakeLayer(THandshakeLayer HandshakeLayer) : base(HandshakeLayer)
    {
    }

    public TSsl3ClientHandshakeLayer()
    {
    }
}
}
