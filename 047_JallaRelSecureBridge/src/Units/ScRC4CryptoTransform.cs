/*
 * Ensures the runtime unit, the base crypto transform, the RC4 provider and the
 * symmetric-algorithm type are initialized before the RC4 transform's initializer runs. This forms
 * an initialization cycle with ScRC4CryptoServiceProvider, whose constructor forces this type.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScRC4CryptoTransform
    {
        static ScRC4CryptoTransform()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScRC4CryptoTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScRC4CryptoServiceProvider).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);

            InitializeRC4Transform();

        }

    #region '   InitializeRC4Transform'
    public static void InitializeRC4Transform()
    {
    }
    #endregion

    }
}
