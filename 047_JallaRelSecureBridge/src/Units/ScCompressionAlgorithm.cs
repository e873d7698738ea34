/*
 * A sealed class whose static constructor calls InitializeCompressionAlgorithm when the type is
 * first used. Its body is empty, so no state is set up.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScCompressionAlgorithm
    {
        static ScCompressionAlgorithm()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScCompressionAlgorithm).TypeHandle);
            InitializeCompressionAlgorithm(); 
        }

        public static void InitializeCompressionAlgorithm()
        {
        }
    }
}
