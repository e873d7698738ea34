/*
 * A sealed class whose static constructor calls InitializeSocketController when the type is first
 * touched. Its body is empty, so no state results.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSocketController
    {
        static ScSocketController()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSocketController).TypeHandle);
            InitializeSocketController(); 
        }

        public static void InitializeSocketController()
        {
        }
    }
}
