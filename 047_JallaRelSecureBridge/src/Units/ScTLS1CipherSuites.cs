/*
 * Orders the static setup of the TLS 1.0 cipher-suite unit. The SSL type constants, the
 * cipher-suite base, and the symmetric-algorithm, HMAC, hash, pseudo-random derivation and
 * Rijndael provider units initialize before its initializer runs.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScTLS1CipherSuites
    {
        static ScTLS1CipherSuites()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScTLS1CipherSuites).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSLTypes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCipherSuites).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHMAC).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHashAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);
            // ScPseudoRandomDeriveBytes also forces ScDeriveBytes, ScExpansionDeriveBytes, SHA-1
            // and MD5, so they run here if nothing earlier triggered them. The ScDeriveBytes call
            // two lines later then finds that constructor already done.
            RuntimeHelpers.RunClassConstructor(typeof(ScPseudoRandomDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScRijndaelCryptoProvider).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDeriveBytes).TypeHandle);

            InitializeTls1CipherSuites();

        }

    #region '   InitializeTls1CipherSuites'
    public static void InitializeTls1CipherSuites()
    {
    }
    #endregion

        private static class Tls1Bindings
        {
            private static TTls1CipherSuites TTls1CipherSuites;
        }
    }
}
