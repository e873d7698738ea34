/*
 * Forces initialization of the runtime units, the derivation base, the expansion derivation unit
 * and the SHA-1 and MD5 units before the pseudo-random derivation initializer runs.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScPseudoRandomDeriveBytes
    {
        static ScPseudoRandomDeriveBytes()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScPseudoRandomDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDeriveBytes).TypeHandle);
            // ScExpansionDeriveBytes forces ScDeriveBytes as well, but the call on the line above
            // has already run it. A class constructor runs at most once, so the repeat is a no-op.
            RuntimeHelpers.RunClassConstructor(typeof(ScExpansionDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSHA1).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScMD5).TypeHandle);

            InitializePseudoRandomDeriveBytes();

        }

    #region '   InitializePseudoRandomDeriveBytes'
    public static void InitializePseudoRandomDeriveBytes()
    {
    }
    #endregion

        private static class PseudoRandomBindings
        {
            private static TPseudoRandomDeriveBytes TPseudoRandomDeriveBytes;
        }
    }
}
