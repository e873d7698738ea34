/*
 * Describes the handler class at runtime: one shared metaclass object records the instance type
 * and the parent class reference. Its factory overrides build new handlers, either without an
 * owner or owned by a given component.
 */
using Borland.Delphi;
using Borland.Vcl;
using IdIOHandler;
using System.Runtime.InteropServices;

namespace ScIndy
{
    public partial class TScIdIOHandler : IdIOHandler.TIdIOHandler
    {
        [ComVisible(false)]
        [global::System.CLSCompliant(false)]
        public partial class MetaTScIdIOHandler : TIdIOHandler.__nc49fb8a179d133e2db82ade7
        {
            public MetaTScIdIOHandler() : base()
            {
                // The instance type handle and the parent reference are set in every new metaclass
                // object, including the shared Instance.
                FInstanceTypeHandle = typeof(TScIdIOHandler).TypeHandle;
                FClassParent = TIdIOHandler.__nc49fb8a179d133e2db82ade7.__nb235c1e93c71e7796b98d39c;
            }
            static MetaTScIdIOHandler()
            {
                // Instance is created before the handler's static constructor is forced to run, so
                // code that runs during that initialization can already find it.
                ScIndy.TScIdIOHandler.MetaTScIdIOHandler.Instance = new TScIdIOHandler.MetaTScIdIOHandler();
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScIndy.TScIdIOHandler).TypeHandle);
            }
            public override object __n44d8890f883820620ec58307()
            {
                object Result = default(object);
                Result = new TScIdIOHandler();
                return Result;
            }
            /// <summary>
            /// The owner is passed to the handler's owner constructor, which hands it to the base
            /// Indy component.
            /// </summary>
            public override object __n44d8890f883820620ec58307(global::System.ComponentModel.Component AOwner)
            {
                object Result = default(object);
                Result = new TScIdIOHandler(AOwner);
                return Result;
            }
        }
    }
}
