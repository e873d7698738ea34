/*
 * A sealed class whose static constructor calls InitializeSecurityOptions on first use. That
 * method is empty, so loading the type sets up nothing.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSecurityOptions
    {
        static ScSecurityOptions()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSecurityOptions).TypeHandle);
            InitializeSecurityOptions(); 
        }

        public static void InitializeSecurityOptions()
        {
        }
    }
}
