/*
 * Orders the static setup of the expansion key-derivation unit. The runtime units, the derivation
 * base and the hash, HMAC, SSH utility and cipher utility types initialize before its initializer
 * is called.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScExpansionDeriveBytes
    {
        static ScExpansionDeriveBytes()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScExpansionDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            // ScDeriveBytes is forced ahead of the hash and HMAC units, so the base derivation
            // unit is ready first. The order of these calls sets the order of the class
            // constructors only for those that have not already run.
            RuntimeHelpers.RunClassConstructor(typeof(ScDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHashAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHMAC).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);

            InitializeExpansionDeriveBytes();

        }

    #region '   InitializeExpansionDeriveBytes'
    public static void InitializeExpansionDeriveBytes()
    {
    }
    #endregion

        private static class ExpansionBindings
        {
            private static TExpansionDeriveBytes TExpansionDeriveBytes;
        }
    }
}
