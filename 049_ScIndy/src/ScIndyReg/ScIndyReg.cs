/*
 * Registers the SSH-tunnelled Indy I/O handler on the "SecureBridge" component palette page by
 * passing its shared metaclass instance. The static constructor first forces the runtime, VCL and
 * ScIndy units to initialize, so that instance already exists when Register reads it.
 * Initialization is empty.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

/// <summary>
/// Unit ScIndyReg 
/// </summary>
namespace ScIndyReg
{
    namespace Units
    {
        public sealed class ScIndyReg
        {
            static ScIndyReg()
            {
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScIndyReg.Units.ScIndyReg).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.Classes).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScIndy.Units.ScIndy).TypeHandle);
                Initialization();
            }
            /// <summary>
            /// Relies on the ScIndy unit having been initialized by this class's static
            /// constructor; that run creates MetaTScIdIOHandler.Instance before it is placed in the
            /// array.
            /// </summary>
            public static void Register()
            {
                Borland.Vcl.Units.Classes.RegisterComponents("SecureBridge", new Borland.Delphi.__na21253d601aa31a4612b438b[]{ global::ScIndy.TScIdIOHandler.MetaTScIdIOHandler.Instance} );
            }
            public static void Initialization()
            {
            }
        }
    }
}
