/*
 * A sealed class holding the STrialMsg text constant. Its static constructor calls
 * InitializeLayers, whose body is empty, so first use of the type changes no state.
 */
using System.Security.Cryptography;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScLayers
    {
        public const string STrialMsg = "SecureBridge Trial Edition requires the Delphi IDE";
            
        static ScLayers()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScLayers).TypeHandle);
            InitializeLayers(); 
        }

        public static void InitializeLayers()
        {
        }
    }
}
