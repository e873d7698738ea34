/*
 * A sealed class whose static constructor calls InitializeClientHandshake on first use of the
 * type. That method's body is empty, so loading the class sets up no state.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScClientHandshakeLayer
    {
        static ScClientHandshakeLayer()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScClientHandshakeLayer).TypeHandle);
            InitializeClientHandshake(); 
        }

        public static void InitializeClientHandshake()
        {
        }
    }
}
