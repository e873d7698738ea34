/*
 * A sealed class whose static constructor calls InitializeVirtualSocket on first use of the type.
 * Its body is empty, so loading the class sets no state.
 */
using System.Net.Sockets;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScVirtualSocket
    {
        static ScVirtualSocket()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScVirtualSocket).TypeHandle);
            InitializeVirtualSocket(); 
        }

        public static void InitializeVirtualSocket()
        {
        }
    }
}
