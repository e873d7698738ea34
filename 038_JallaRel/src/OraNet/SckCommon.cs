/*
 * Holds class references for the network layer's exception types, for ObjectReference and for
 * NetTransactionHandle. The exception references derive from the root reference type and set no
 * parent link, even though ESocketError derives from SocketException. NetTransactionHandle's
 * reference bn is the only one in this file that links to NetHandle.ay.ky. Each factory overload
 * matches a constructor of its outer class: EInternalError offers no-argument, message and
 * message-plus-inner-exception forms, and ESocketError offers a parameterless form and an
 * error-code form.
 */
using Borland.Delphi;
using Borland.Vcl;
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal partial class SocketOperationError : Exception {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bj : Borland.Delphi.__na21253d601aa31a4612b438b {
            /// <summary>
            /// lj is assigned before SocketOperationError's static constructor is forced, so lj is
            /// already set while that constructor runs.
            /// </summary>
            static bj()
            {
                lj = new SocketOperationError.bj();
                RuntimeHelpers.RunClassConstructor(typeof(SocketOperationError).TypeHandle);
            }
            public bj()
            {
                FInstanceTypeHandle = typeof(SocketOperationError).TypeHandle;
            }
            /// <summary>
            /// Code and Message are passed unchanged into SocketOperationError.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (int Code, string Message)
            {
                object result = new SocketOperationError(Code, Message);
                return result;
            }
        }
    }

    internal partial class EInternalError : Exception {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bk : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bk()
            {
                lk = new EInternalError.bk();
                RuntimeHelpers.RunClassConstructor(typeof(EInternalError).TypeHandle);
            }
            public bk()
            {
                FInstanceTypeHandle = typeof(EInternalError).TypeHandle;
            }
            /// <summary>
            /// Returns an EInternalError built with its parameterless constructor.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new EInternalError();
                return result;
            }
            /// <summary>
            /// Passes message alone to EInternalError.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (string message)
            {
                object result = new EInternalError(message);
                return result;
            }
            /// <summary>
            /// Passes innerException along, so the wrapped exception stays reachable from the new
            /// EInternalError.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (string message, Exception innerException)
            {
                object result = new EInternalError(message, innerException);
                return result;
            }
        }
    }

    internal partial class NetProtocolError : Exception {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bl : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bl()
            {
                ll = new NetProtocolError.bl();
                RuntimeHelpers.RunClassConstructor(typeof(NetProtocolError).TypeHandle);
            }
            public bl()
            {
                FInstanceTypeHandle = typeof(NetProtocolError).TypeHandle;
            }
            /// <summary>
            /// Code and Message are passed unchanged into NetProtocolError.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (int Code, string Message)
            {
                object result = new NetProtocolError(Code, Message);
                return result;
            }
        }
    }

    internal partial class ObjectReference {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bm : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bm()
            {
                lm = new ObjectReference.bm();
                RuntimeHelpers.RunClassConstructor(typeof(ObjectReference).TypeHandle);
            }
            public bm()
            {
                FInstanceTypeHandle = typeof(ObjectReference).TypeHandle;
            }
            /// <summary>
            /// Ref can be any object. The factory wraps it in a new ObjectReference without any
            /// checks.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (object Ref)
            {
                object result = new ObjectReference(Ref);
                return result;
            }
        }
    }

    internal partial class NetTransactionHandle : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bn : NetHandle.ay {
            static bn()
            {
                ln = new NetTransactionHandle.bn();
                RuntimeHelpers.RunClassConstructor(typeof(NetTransactionHandle).TypeHandle);
            }
            public bn()
            {
                FInstanceTypeHandle = typeof(NetTransactionHandle).TypeHandle;
                // This is the one reference in this file with a parent link, NetHandle's shared
                // reference ky.
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetTransactionHandle under Parent.
                object result = new NetTransactionHandle(Parent);
                return result;
            }
        }
    }

    internal partial class ESocketError : SocketException {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bo : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bo()
            {
                lo = new ESocketError.bo();
                RuntimeHelpers.RunClassConstructor(typeof(ESocketError).TypeHandle);
            }
            public bo()
            {
                FInstanceTypeHandle = typeof(ESocketError).TypeHandle;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new ESocketError();
                return result;
            }
            /// <summary>
            /// Hands errorCode to ESocketError's constructor. The overload above calls the
            /// parameterless constructor instead.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (int errorCode)
            {
                object result = new ESocketError(errorCode);
                return result;
            }
        }
    }
}
