/*
 * Ensures the Delphi System and SysUtils units are initialized before the key-derivation base unit
 * calls its initializer. The expansion, pseudo-random, SSL 3.0 and TLS 1.0 units each force this
 * type from their own constructors.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScDeriveBytes : object
    {
        static ScDeriveBytes()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScDeriveBytes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);

            InitializeDeriveBytes();

        }

    #region '   InitializeDeriveBytes'
    public static void InitializeDeriveBytes()
    {
    }
    #endregion

        private static class DeriveBytesBindings
        {
            private static TDeriveBytes TDeriveBytes;
        }
    }
}
