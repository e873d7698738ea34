/*
 * Declares class references for the service-context, parent, error, statement, bind and define
 * handles. NetParentHandle's reference ba sits between NetHandle's ay and NetServiceContext's az,
 * so a service context's FClassParent chain runs az.kz -> ba.la -> ay.ky, following class
 * inheritance. Each static constructor sets its shared field and then forces its outer class's
 * static constructor. Each factory takes a parent NetHandle and returns the matching handle type
 * as object.
 */
using Borland.Delphi;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal partial class NetServiceContext : NetParentHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class az : NetParentHandle.ba {
            static az()
            {
                kz = new NetServiceContext.az();
                RuntimeHelpers.RunClassConstructor(typeof(NetServiceContext).TypeHandle);
            }
            /// <summary>
            /// Constructing az runs ay() and ba() first, and each stores its own outer type handle.
            /// This body runs last and sets NetServiceContext's handle, so that is the value kz
            /// keeps.
            /// </summary>
            public az()
            {
                FInstanceTypeHandle = typeof(NetServiceContext).TypeHandle;
                // Reading NetParentHandle.ba.la runs ba's static constructor if it has not run
                // yet, so la is assigned before it is stored here.
                FClassParent = NetParentHandle.ba.la;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                object result = new NetServiceContext(Parent);
                return result;
            }
        }
    }

    internal partial class NetParentHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ba : NetHandle.ay {
            /// <summary>
            /// la is shared by every reference derived from ba, including az and the session and
            /// server references.
            /// </summary>
            static ba()
            {
                la = new NetParentHandle.ba();
                RuntimeHelpers.RunClassConstructor(typeof(NetParentHandle).TypeHandle);
            }
            public ba()
            {
                FInstanceTypeHandle = typeof(NetParentHandle).TypeHandle;
                FClassParent = NetHandle.ay.ky;
            }
            /// <summary>
            /// Same parent-handle factory shape as NetHandle's, returning a new NetParentHandle as
            /// object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                object result = new NetParentHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetErrorHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bb : NetHandle.ay {
            static bb()
            {
                lb = new NetErrorHandle.bb();
                RuntimeHelpers.RunClassConstructor(typeof(NetErrorHandle).TypeHandle);
            }
            /// <summary>
            /// The error, statement, bind and define references are siblings. Each links straight
            /// to NetHandle.ay.ky rather than going through NetParentHandle's reference.
            /// </summary>
            public bb()
            {
                FInstanceTypeHandle = typeof(NetErrorHandle).TypeHandle;
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetErrorHandle under Parent.
                object result = new NetErrorHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetStatementHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bc : NetHandle.ay {
            static bc()
            {
                lc = new NetStatementHandle.bc();
                RuntimeHelpers.RunClassConstructor(typeof(NetStatementHandle).TypeHandle);
            }
            public bc()
            {
                FInstanceTypeHandle = typeof(NetStatementHandle).TypeHandle;
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetStatementHandle under Parent.
                object result = new NetStatementHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetBindHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bd : NetHandle.ay {
            static bd()
            {
                ld = new NetBindHandle.bd();
                RuntimeHelpers.RunClassConstructor(typeof(NetBindHandle).TypeHandle);
            }
            public bd()
            {
                FInstanceTypeHandle = typeof(NetBindHandle).TypeHandle;
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetBindHandle under Parent.
                object result = new NetBindHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetDefineHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class be : NetHandle.ay {
            static be()
            {
                le = new NetDefineHandle.be();
                RuntimeHelpers.RunClassConstructor(typeof(NetDefineHandle).TypeHandle);
            }
            public be()
            {
                FInstanceTypeHandle = typeof(NetDefineHandle).TypeHandle;
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetDefineHandle under Parent.
                object result = new NetDefineHandle(Parent);
                return result;
            }
        }
    }
}
