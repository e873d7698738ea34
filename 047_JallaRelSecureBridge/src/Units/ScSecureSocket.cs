/*
 * A sealed class whose static constructor calls InitializeSecureSocket on first use of the type.
 * Its body is empty, so loading the class changes no state.
 */
using System.Net.Sockets;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSecureSocket
    {
        static ScSecureSocket()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSecureSocket).TypeHandle);
            InitializeSecureSocket(); 
        }

        public static void InitializeSecureSocket()
        {
        }
    }
}
