/*
 * Orders the static setup of the SSL 3.0 algorithm unit. The SSL type constants, the cipher-suite
 * base, the derivation base, and the SHA-1, MD5, hash, HMAC and symmetric-algorithm units
 * initialize before its initializer runs.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScSSL3Algorithms
    {
        static ScSSL3Algorithms()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScSSL3Algorithms).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            // ScSSLTypes forces only the two runtime units, so this call pulls in nothing further.
            // Its const values are compiled into callers and need no initialization.
            RuntimeHelpers.RunClassConstructor(typeof(ScSSLTypes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCipherSuites).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSHA1).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScMD5).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHashAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHMAC).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);

            InitializeSsl3Algorithms();

        }

    #region '   InitializeSsl3Algorithms'
    public static void InitializeSsl3Algorithms()
    {
    }
    #endregion

        /// <summary>
        /// Each field shares its type's name, which C# resolves by context.
        /// </summary>
        private static class Ssl3Bindings
        {
            private static TSsl3DeriveBytes TSsl3DeriveBytes;
            private static TSsl3RecordMAC TSsl3RecordMAC;
            private static TSsl3HandshakeMac TSsl3HandshakeMac;
            private static TSsl3CipherSuites TSsl3CipherSuites;
        }
    }
}
