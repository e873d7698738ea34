/*
 * Forces the class constructors of the runtime, VCL, Indy and SecureBridge units that the handler
 * relies on to run in a fixed order before this unit's own, then calls Initialization. This gives
 * those units a known setup order before any handler code uses them. Initialization is empty, so
 * loading this unit does nothing else.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace ScIndy
{
    namespace Units
    {
        public sealed class ScIndy
        {
            static ScIndy()
            {
                // This names the class whose constructor is already running on this thread, so the
                // runtime returns at once; the calls after it do the real work.
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScIndy.Units.ScIndy).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.Classes).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdGlobal.Units.IdGlobal).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdComponent.Units.IdComponent).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdIOHandler.Units.IdIOHandler).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScSSHClient).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScSSHChannel).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdResourceStringsCore.Units.IdResourceStringsCore).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdExceptionCore.Units.IdExceptionCore).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.SysUtils).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScConsts).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScUtils).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScSSHUtil).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdBuffer.Units.IdBuffer).TypeHandle);
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::IdIntercept.Units.IdIntercept).TypeHandle);
                // Runs only after every listed unit has been initialized, so any setup added to
                // Initialization can rely on all of them.
                Initialization();
            }
            public static void Initialization()
            {
            }
        }
    }
}
