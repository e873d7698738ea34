/*
 * A sealed class whose static constructor runs InitializeSslClient the first time the type is
 * used. That method has an empty body, so nothing is initialized.
 */
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using System.Security.Cryptography.X509Certificates;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSSLClient
    {
        static ScSSLClient()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSSLClient).TypeHandle);
            InitializeSslClient(); 
        }

        public static void InitializeSslClient()
        {
        }
    }
}
