/*
 * A sealed class whose static constructor calls InitializeSsl3ClientHandshake on first use of the
 * type. That method is empty, so no state is prepared.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSSL3ClientHandshakeLayer
    {
        static ScSSL3ClientHandshakeLayer()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSSL3ClientHandshakeLayer).TypeHandle);
            InitializeSsl3ClientHandshake(); 
        }

        public static void InitializeSsl3ClientHandshake()
        {
        }
    }
}
