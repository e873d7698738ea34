/*
 * A sealed class whose static constructor calls InitializeTls1ClientHandshake on first use of the
 * type. That method is empty, so nothing gets prepared.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScTLS1ClientHandshakeLayer
    {
        static ScTLS1ClientHandshakeLayer()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScTLS1ClientHandshakeLayer).TypeHandle);
            InitializeTls1ClientHandshake(); 
        }

        public static void InitializeTls1ClientHandshake()
        {
        }
    }
}
