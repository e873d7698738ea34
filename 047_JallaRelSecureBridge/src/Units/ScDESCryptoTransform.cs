/*
 * Makes the runtime unit, the base crypto transform and the DES provider initialize before this
 * transform's initializer runs. This closes a cycle with ScDESCryptoServiceProvider, whose
 * constructor forces this type in turn.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScDESCryptoTransform
    {
        static ScDESCryptoTransform()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScDESCryptoTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDESCryptoServiceProvider).TypeHandle);

            InitializeDesTransform();

        }

    #region '   InitializeDesTransform'
    public static void InitializeDesTransform()
    {
    }
    #endregion

    }
}
