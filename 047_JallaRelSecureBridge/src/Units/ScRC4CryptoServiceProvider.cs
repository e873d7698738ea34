/*
 * Runs the class constructors of the runtime units, the cipher and symmetric-algorithm types, the
 * SSH utilities and the RC4 transform before calling the RC4 provider's initializer.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScRC4CryptoServiceProvider
    {
        static ScRC4CryptoServiceProvider()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScRC4CryptoServiceProvider).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransformIntf).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCipher).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);
            // ScRC4CryptoTransform forces this type back from its own constructor. When this one
            // starts first, that inner request returns without waiting because the type is already
            // initializing on this thread, so the transform can observe this type's statics before
            // they are set.
            RuntimeHelpers.RunClassConstructor(typeof(ScRC4CryptoTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);

            InitializeRC4Provider();

        }

    #region '   InitializeRC4Provider'
    public static void InitializeRC4Provider()
    {
    }
    #endregion

        private static class Rc4Bindings
        {
            private static TRC4CryptoServiceProvider TRC4CryptoServiceProvider;
        }
    }
}
