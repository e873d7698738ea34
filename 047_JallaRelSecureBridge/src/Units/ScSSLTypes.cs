/*
 * Defines numeric and text constants shared by the SSL and TLS units. These cover protocol version
 * flags, cipher-algorithm bit flags and their names, and connection option flags. They also
 * include the record content, alert level, handshake message and alert description codes. Every
 * value is a const, so callers compile the numbers into their own code, and the class constructor
 * only forces the runtime units and calls an initializer.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScSSLTypes
    {
        /// <summary>
        /// Version values are powers of two, so they combine with bitwise OR. For example, Ssl3
        /// plus Tls1 is 2 | 4 = 6, and svNone, which is 0, is the empty set.
        /// </summary>
        public const int svNone = 0;
        public const int svSsl3 = 2;
        public const int svTls1 = 4;
        public const int saNONE = 0;
        /// <summary>
        /// Each cipher algorithm takes its own bit, from 1 up to 0x100, so a set of algorithms is
        /// their bitwise OR and membership is tested with &amp;.
        /// </summary>
        public const int saRSA_RC4_40_MD5 = 1;
        public const int saRSA_RC4_128_MD5 = 2;
        public const int saRSA_RC4_128_SHA = 4;
        public const int saRSA_RC2_40_MD5 = 8;
        public const int saRSA_DES_56_SHA = 0x10;
        public const int saRSA_3DES_168_SHA = 0x20;
        public const int saRSA_DES_40_SHA = 0x40;
        public const int saRSA_AES_128_SHA = 0x80;
        public const int saRSA_AES_256_SHA = 0x100;
        /// <summary>
        /// Compression sits at bit 20, well above the cipher bits, so both fit in one int.
        /// </summary>
        public const int saNULL_COMPRESSION = 0x100000;
        /// <summary>
        /// Worked out, 2 | 4 | 0x20 | 0x80 | 0x100 = 0x1A6, and adding 0x100000 gives 0x1001A6
        /// (1048998). RC4_40, RC2_40, DES_56 and DES_40 are not included.
        /// </summary>
        public const int saSECURE_CIPHERS = (((((saRSA_RC4_128_MD5 | saRSA_RC4_128_SHA) 
            | saRSA_3DES_168_SHA) | saRSA_AES_128_SHA) | saRSA_AES_256_SHA) | saNULL_COMPRESSION);
        /// <summary>
        /// 0x7FFFFFFF sets every bit except the sign bit, so it contains each sa flag above,
        /// including NULL_COMPRESSION.
        /// </summary>
        public const int saALL = 0x7fffffff;
        /// <summary>
        /// Each string equals its constant's name, giving a text form for each algorithm.
        /// </summary>
        public const string NONE = "NONE";
        public const string RSA_RC4_40_MD5 = "RSA_RC4_40_MD5";
        public const string RSA_RC4_128_MD5 = "RSA_RC4_128_MD5";
        public const string RSA_RC4_128_SHA = "RSA_RC4_128_SHA";
        public const string RSA_DES_56_SHA = "RSA_DES_56_SHA";
        public const string RSA_3DES_168_SHA = "RSA_3DES_168_SHA";
        public const string RSA_DES_40_SHA = "RSA_DES_40_SHA";
        public const string RSA_AES_128_SHA = "RSA_AES_128_SHA";
        public const string RSA_AES_256_SHA = "RSA_AES_256_SHA";
        /// <summary>
        /// 0 means no option, and each of the other three options takes its own bit so they combine
        /// with bitwise OR.
        /// </summary>
        public const int sfDefault = 0x00000000;
        public const int sfMutualAuthentication = 0x00000001;
        public const int sfDontSendEmptyRecord = 0x00000002;
        public const int sfIgnoreMaxProtocol = 0x00000004;
        /// <summary>
        /// Record content type numbers 20 to 23, as carried in the SSL 3.0/TLS record header.
        /// </summary>
        public const byte ctChangeCipherSpec = 20;
        public const byte ctAlert = 21;
        public const byte ctHandshake = 22;
        public const byte ctApplicationData = 23;
        public const byte alWarning = 1;
        public const byte alFatal = 2;
        public const byte htHelloRequest = 0;
        public const byte htClientHello = 1;
        public const byte htServerHello = 2;
        public const byte htCertificate = 11;
        public const byte htServerKeyExchange = 12;
        public const byte htCertificateRequest = 13;
        public const byte htServerHelloDone = 14;
        public const byte htCertificateVerify = 15;
        public const byte htClientKeyExchange = 16;
        public const byte htFinished = 20;
        /// <summary>
        /// 253, 254 and 255 sit at the top of the byte range, well clear of the message numbers 0
        /// to 20 above.
        /// </summary>
        public const byte htShuttingDown = 253;
        public const byte htChangeCipherSpec = 254;
        public const byte htNothing = 255;
        /// <summary>
        /// Alert description codes. Each is sent after an alert level byte, which is alWarning or
        /// alFatal.
        /// </summary>
        public const byte adCloseNotify = 0;
        public const byte adUnexpectedMessage = 10;
        public const byte adBadRecordMac = 20;
        public const byte adDecryptionFailed = 21;
        public const byte adRecordOverflow = 22;
        public const byte adDecompressionFailure = 30;
        public const byte adHandshakeFailure = 40;
        public const byte adBadCertificate = 42;
        public const byte adUnsupportedCertificate = 43;
        public const byte adCertificateRevoked = 44;
        public const byte adCertificateExpired = 45;
        public const byte adCertificateUnknown = 46;
        public const byte adIllegalParameter = 47;
        public const byte adUnknownCa = 48;
        public const byte adAccessDenied = 49;
        public const byte adDecodeError = 50;
        public const byte adDecryptError = 51;
        public const byte adExportRestriction = 60;
        public const byte adProtocolVersion = 70;
        public const byte adInsufficientSecurity = 71;
        public const byte adInternalError = 80;
        public const byte adUserCanceled = 90;
        public const byte adNoRenegotiation = 100;

        static ScSSLTypes()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScSSLTypes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);

            InitializeSslTypes();

        }

    #region '   InitializeSslTypes'
    public static void InitializeSslTypes()
    {
    }
    #endregion

        private static class ProtocolTypeBindings
        {
            private static TScSSLCipherAlgorithm TScSSLCipherAlgorithm;
            private static TScSSLCompressionAlgorithm TScSSLCompressionAlgorithm;
            private static TScSSLProtocol TScSSLProtocol;
            private static TScSSLProtocols TScSSLProtocols;
            private static TControlType TControlType;
            private static TDataType TDataType;
            private static TSslStatus TSslStatus;
            private static TConnectionEnd TConnectionEnd;
            private static TCredentialVerification TCredentialVerification;
            private static TMessageType TMessageType;
            private static THashUpdate THashUpdate;
            private static TProtocolVersion TProtocolVersion;
            private static TProtocolVersionClass TProtocolVersionClass;
            private static TSslHandshakeStatus TSslHandshakeStatus;
            private static TSslRecordStatus TSslRecordStatus;
            private static TVerifyEventArgs TVerifyEventArgs;
        }
    }
}
