/*
 * Runs the class constructors of the runtime units and of the cipher, symmetric-algorithm and DES
 * transform types the DES provider relies on, then calls its initializer.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScDESCryptoServiceProvider
    {
        static ScDESCryptoServiceProvider()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScDESCryptoServiceProvider).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransformIntf).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCipher).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);
            // ScDESCryptoTransform forces this type back from its own class constructor. When this
            // type starts first, that inner request returns without waiting, so the transform can
            // see this type's statics before they are set.
            RuntimeHelpers.RunClassConstructor(typeof(ScDESCryptoTransform).TypeHandle);

            InitializeDesProvider();

        }

    #region '   InitializeDesProvider'
    public static void InitializeDesProvider()
    {
    }
    #endregion

        private static class DesBindings
        {
            private static TDESCryptoServiceProvider TDESCryptoServiceProvider;
        }
    }
}
