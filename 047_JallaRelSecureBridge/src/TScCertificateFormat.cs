/*
 * Declares the enumerations and event delegate types shared by the certificate, SSH, SSL, thread
 * and cipher code. The plain enums number their members from 0 in declaration order, so the first
 * member is what a new field of that type holds; all enums but TScKeyUsageFlags are byte-sized.
 * Each [Flags] enum is the set form of the plain enum named in its TSetElementType attribute, and
 * where that element enum is declared here, every flag equals 1 shifted left by the element's
 * ordinal, so a set is a bit mask of ordinals. Delegates fix event handler signatures; their ref
 * parameters let a handler's assignment reach the code raising the event.
 */
using System;
using System.Runtime;

using Borland.Delphi;

using System.Net;

namespace JallaRel.SecureBridge 
{
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
  public enum TScCertificateFormat : byte
    {
        cfCER,
        cfPEM
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public enum TScUserAuthentication : byte
    {
        uaPublicKey,
        uaPassword,
        uaOSAuthentication
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public enum TScSignAlgorithm : byte
    {
        saSHA1,
        saMD5,
        saHMAC,
        saSSL3_SHAMD5
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScAfterChannelDisconnect(System.Object Sender, 
      TScSSHChannelInfo ChannelInfo);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScAfterShellDisconnect(System.Object Sender, 
      TScSSHClientInfo ClientInfo);

    /// <summary>
    /// Set form of TScSymmetricAlgorithm: {saTripleDES, saAES128} is 1 | 4 = 5.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScSSHUtil")][TSetElementType(typeof(TScSymmetricAlgorithm))] 
    public enum TScSymmetricAlgorithms : byte
    {
        saTripleDES = 1,
        saBlowfish = 2,
        /// <summary>
        /// Same-named members differ by type: saAES128 is 4 here but 2 in TScSymmetricAlgorithm, so
        /// set and element values must not be mixed.
        /// </summary>
        saAES128 = 4,
        saCast128 = 8
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScAsyncError(System.Object Sender, Exception E);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScAsyncReceive(System.Object Sender);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScBannerEvent(System.Object Sender, string Banner);

    /// <summary>
    /// Direct is passed by reference, so a value the handler assigns is seen by the code raising
    /// the event.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScBeforeChannelConnect(System.Object Sender, TScSSHChannelInfo ChannelInfo, 
      ref bool Direct);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScBeforeShellConnect(System.Object Sender, TScSSHClientInfo ClientInfo);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScChannelError(System.Object Sender, TScSSHChannelInfo ChannelInfo, Exception E);

    /// <summary>
    /// The handler receives the password text, and Accept is by reference so its assigned value
    /// reaches the caller.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScCheckUserPass(object Sender, TScSSHClientInfo ClientInfo, string Password, ref bool Accept);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScClientError(System.Object Sender, TScSSHClientInfo ClientInfo, Exception E);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScClientEvent(System.Object Sender, TScSSHClientInfo ClientInfo);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScConnectChangeEvent(System.Object Sender, bool Connecting);

    /// <summary>
    /// Offset and Count select which bytes of Buffer the event concerns.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScData(System.Object Sender, TScSSHChannelInfo ChannelInfo, byte[] Buffer, int Offset,
      int Count);

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScError(System.Object Sender, Exception E);

    /// <summary>
    /// Uses ushort because kfNone is bit 9 (512), beyond a byte; kfNone is a flag of its own, so an
    /// empty mask 0 differs from a mask holding kfNone.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScBridge")][TSetElementType(typeof(TScKeyUsageFlag))] 
    public enum TScKeyUsageFlags : ushort
    {
        kfCrlSign = 1,
        kfDataEncipherment = 2,
        kfDecipherOnly = 4,
        kfDigitalSignature = 8,
        kfEncipherOnly = 16,
        kfKeyAgreement = 32,
        kfKeyCertSign = 64,
        kfKeyEncipherment = 128,
        kfNonRepudiation = 256,
        kfNone = 512
    }

    /// <summary>
    /// Element enum of TScKeyUsageFlags; ordinals 0 to 9 match bits 1 to 512.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public enum TScKeyUsageFlag : byte
    {
        kfCrlSign,
        kfDataEncipherment,
        kfDecipherOnly,
        kfDigitalSignature,
        kfEncipherOnly,
        kfKeyAgreement,
        kfKeyCertSign,
        kfKeyEncipherment,
        kfNonRepudiation,
        kfNone
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public enum TScKeyFormat : byte
    {
        /// <summary>
        /// kfDefault is 0, so a new TScKeyFormat field holds it.
        /// </summary>
        kfDefault,
        kfDER,
        kfPKCS8,
        kfPKCS8enc,
        kfIETF
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public delegate void TScSocketEvent(System.Object Sender, IPEndPoint SockAddr);

    [TUnitName("JallaRel.SecureBridge.ScCryptoAPIStorage")]
    public enum TScCertLocation : byte
    {
        clCurrentUser,
        clCurrentUserGroupPolicy,
        clLocalMachine,
        clLocalMachineEnterprise,
        clLocalMachineGroupPolicy,
        clCurrentService,
        clServices,
        clUsers
    }

    [TUnitName("JallaRel.SecureBridge.ScCryptoAPIStorage")]
    public enum TScCertProviderType : byte
    {
        ptMemory,
        ptFile,
        ptRegistry,
        ptSystem,
        ptSystemRegistry,
        ptPhysical,
        cptCurrentUserStore,
        cptLocalSystemStore
    }

    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public enum TScHashAlgorithm : byte
    {
        haSHA1,
        haMD5
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TScSSLProtocol : byte
    {
        spSsl3,
        spTls1
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TScSSLCompressionAlgorithm : byte
    {
        caNULL_COMPRESSION
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TScSSLCipherAlgorithm : byte
    {
        /// <summary>
        /// caNone is 0, so a new TScSSLCipherAlgorithm field holds it.
        /// </summary>
        caNone,
        caRSA_RC4_40_MD5,
        caRSA_RC4_128_MD5,
        caRSA_RC4_128_SHA,
        caRSA_DES_56_SHA,
        caRSA_3DES_168_SHA,
        caRSA_DES_40_SHA,
        caRSA_AES_128_SHA,
        caRSA_AES_256_SHA
    }

    /// <summary>
    /// Bits 1, 2 and 4 match ordinals 0, 1 and 2 of TScUserAuthentication.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScBridge")][TSetElementType(typeof(TScUserAuthentication))] 
    public enum TScUserAuthentications : byte
    {
        uaPublicKey = 1,
        uaPassword = 2,
        uaOSAuthentication = 4
    }

    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public enum TScAsymmetricAlgorithm : byte
    {
        aaDSA,
        aaRSA
    }

    /// <summary>
    /// Element enum of TScSymmetricAlgorithms; ordinal n maps to flag 1 &lt;&lt; n, so saCast128 at
    /// 3 becomes 8.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public enum TScSymmetricAlgorithm : byte
    {
        saTripleDES,
        saBlowfish,
        saAES128,
        saCast128
    }

    /// <summary>
    /// aaDSA at ordinal 0 is bit 1 and aaRSA at ordinal 1 is bit 2.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScSSHUtil")][TSetElementType(typeof(TScAsymmetricAlgorithm))] 
    public enum TScAsymmetricAlgorithms : byte
    {
        aaDSA = 1,
        aaRSA = 2
    }

    /// <summary>
    /// haSHA1 at ordinal 0 is bit 1 and haMD5 at ordinal 1 is bit 2.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScSSHUtil")][TSetElementType(typeof(TScHashAlgorithm))] 
    public enum TScHashAlgorithms : byte
    {
        haSHA1 = 1,
        haMD5 = 2
    }

    /// <summary>
    /// spSsl3 at ordinal 0 is bit 1 and spTls1 at ordinal 1 is bit 2.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScSSLTypes")][TSetElementType(typeof(TScSSLProtocol))] 
    public enum TScSSLProtocols : byte
    {
        spSsl3 = 1,
        spTls1 = 2
    }

    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScSSHUtil")][TSetElementType(typeof(AuthenticationType))] 
    public enum TScSSHAuthentications : byte
    {
        atPublicKey = 1,
        atPassword = 2
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TSslStatus : byte
    {
        ssOK,
        ssContinueNeeded,
        ssMessageIncomplete,
        ssClose
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TConnectionEnd : byte
    {
        ceServer,
        ceClient
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TCredentialVerification : byte
    {
        cvManual,
        cvAuto,
        cvAutoWithoutCName,
        cvNone
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TControlType : byte
    {
        ctShutdown,
        ctRenegotiate,
        ctClientHello
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TDataType : byte
    {
        dtApplicationData,
        dtProtocolData
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum THashUpdate : byte
    {
        huLocal,
        huRemote,
        huLocalRemote,
        huAll
    }

    [TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
    public enum TMessageType : byte
    {
        mtPlainText,
        mtEncrypted
    }

    [TUnitName("JallaRel.SecureBridge.ScThread")]
    public delegate void TCRThreadEvent(System.Object Sender, System.Object Event);

    /// <summary>
    /// Fail is by reference, so the handler can change it for the code raising the event.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScThread")]
    public delegate void TCRThreadExceptionEvent(System.Object Sender, Exception E, ref bool Fail);

    [TUnitName("JallaRel.SecureBridge.ScThread")]
    public delegate void TCRThreadTerminateEvent(System.Object Sender);

    [TUnitName("JallaRel.SecureBridge.ScVirtualSocket")]
    public delegate void TCertRequestEventHandler(TVirtualSocket SSocket, TScDistinguishedNameList Acceptable, 
      TRequestEventArgs E);

    /// <summary>
    /// Set form of TPAction: paEncode at ordinal 0 is 1, up to paWipe at ordinal 4, which is 16.
    /// </summary>
    [Serializable] [Flags()] [TUnitName("JallaRel.SecureBridge.ScDECUtil")][TSetElementType(typeof(TPAction))] 
    public enum TPActions : byte
    {
        paEncode = 1,
        paDecode = 2,
        paScramble = 4,
        paCalc = 8,
        paWipe = 16
    }

    [TUnitName("JallaRel.SecureBridge.ScSymmetricAlgorithm")]
    public enum TPaddingMode : byte
    {
        /// <summary>
        /// pmNone is 0, so a new TPaddingMode field holds it.
        /// </summary>
        pmNone,
        pmPKCS7,
        pmZeros
    }

    [TUnitName("JallaRel.SecureBridge.ScSymmetricAlgorithm")]
    public enum TCipherMode : byte
    {
        /// <summary>
        /// cmCBC is 0, so a new TCipherMode field holds it.
        /// </summary>
        cmCBC,
        cmECB
    }

    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public enum TScSavingFormat : byte
    {
        sfSecureBridge,
        sfCryptoAPI
    }

    /// <summary>
    /// Element enum of TPActions; ordinal n maps to bit 1 &lt;&lt; n.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScDECUtil")]
    public enum TPAction : byte
    {
        paEncode,
        paDecode,
        paScramble,
        paCalc,
        paWipe
    }
}
