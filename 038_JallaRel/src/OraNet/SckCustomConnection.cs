/*
 * Builds the class-reference tree for descriptors and for session and server handles.
 * NetDescriptor's bq hangs off NetHandle.ay.ky. The parameter, LOB-locator, typed, row-id and
 * date-time descriptor references hang off bq.lq. The timestamp and interval references hang off
 * NetDateTimeDescriptor.bt.lt, and the session and server references hang off
 * NetParentHandle.ba.la. A timestamp's chain therefore runs bx.lx -> bt.lt -> bq.lq -> ay.ky, four
 * levels deep. Each static constructor assigns its shared field and forces the outer class's
 * static constructor, and each factory forwards its arguments to the outer constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal partial class NetParamDescriptor : NetDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bp : NetDescriptor.bq {
            /// <summary>
            /// lp is assigned first, so it is already set while NetParamDescriptor's static
            /// constructor runs through the call below.
            /// </summary>
            static bp()
            {
                lp = new NetParamDescriptor.bp();
                RuntimeHelpers.RunClassConstructor(typeof(NetParamDescriptor).TypeHandle);
            }
            public bp()
            {
                FInstanceTypeHandle = typeof(NetParamDescriptor).TypeHandle;
                // The parent is NetDescriptor.bq.lq rather than NetHandle's reference, which puts
                // this reference one level below the plain handle references.
                FClassParent = NetDescriptor.bq.lq;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                object result = new NetParamDescriptor(Parent);
                return result;
            }
        }
    }

    internal partial class NetDescriptor : NetHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bq : NetHandle.ay {
            /// <summary>
            /// lq is the parent that the parameter, LOB-locator, typed, date-time and row-id
            /// references read in their constructors.
            /// </summary>
            static bq()
            {
                lq = new NetDescriptor.bq();
                RuntimeHelpers.RunClassConstructor(typeof(NetDescriptor).TypeHandle);
            }
            public bq()
            {
                FInstanceTypeHandle = typeof(NetDescriptor).TypeHandle;
                // Links NetDescriptor's reference directly to NetHandle's shared reference ky.
                FClassParent = NetHandle.ay.ky;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetDescriptor under Parent.
                object result = new NetDescriptor(Parent);
                return result;
            }
        }
    }

    internal partial class NetLobLocator : NetDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class br : NetDescriptor.bq {
            static br()
            {
                lr = new NetLobLocator.br();
                RuntimeHelpers.RunClassConstructor(typeof(NetLobLocator).TypeHandle);
            }
            public br()
            {
                FInstanceTypeHandle = typeof(NetLobLocator).TypeHandle;
                FClassParent = NetDescriptor.bq.lq;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetLobLocator under Parent.
                object result = new NetLobLocator(Parent);
                return result;
            }
        }
    }

    internal partial class NetTypedDescriptor : NetDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bs : NetDescriptor.bq {
            static bs()
            {
                ls = new NetTypedDescriptor.bs();
                RuntimeHelpers.RunClassConstructor(typeof(NetTypedDescriptor).TypeHandle);
            }
            public bs()
            {
                FInstanceTypeHandle = typeof(NetTypedDescriptor).TypeHandle;
                FClassParent = NetDescriptor.bq.lq;
            }
            /// <summary>
            /// The typed descriptor is the only factory in this file that takes DescriptorType
            /// besides Parent. The value is passed through as an unsigned 32-bit number with no
            /// range check here.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent, uint DescriptorType)
            {
                object result = new NetTypedDescriptor(Parent, DescriptorType);
                return result;
            }
        }
    }

    internal abstract partial class NetDateTimeDescriptor : NetDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bt : NetDescriptor.bq {
            static bt()
            {
                lt = new NetDateTimeDescriptor.bt();
                RuntimeHelpers.RunClassConstructor(typeof(NetDateTimeDescriptor).TypeHandle);
            }
            /// <summary>
            /// bt sits between bq and the timestamp and interval references, which both read lt as
            /// their FClassParent.
            /// </summary>
            public bt()
            {
                FInstanceTypeHandle = typeof(NetDateTimeDescriptor).TypeHandle;
                FClassParent = NetDescriptor.bq.lq;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                object result = Activator.CreateInstance(typeof(NetDateTimeDescriptor), Parent);
                return result;
            }
        }
    }

    internal partial class NetSessionHandle : NetParentHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bu : NetParentHandle.ba {
            static bu()
            {
                lu = new NetSessionHandle.bu();
                RuntimeHelpers.RunClassConstructor(typeof(NetSessionHandle).TypeHandle);
            }
            /// <summary>
            /// NetSessionHandle's reference links to NetParentHandle.ba.la, the same parent that
            /// NetServiceContext's az uses.
            /// </summary>
            public bu()
            {
                FInstanceTypeHandle = typeof(NetSessionHandle).TypeHandle;
                FClassParent = NetParentHandle.ba.la;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetSessionHandle under Parent.
                object result = new NetSessionHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetServerHandle : NetParentHandle {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bv : NetParentHandle.ba {
            static bv()
            {
                lv = new NetServerHandle.bv();
                RuntimeHelpers.RunClassConstructor(typeof(NetServerHandle).TypeHandle);
            }
            public bv()
            {
                FInstanceTypeHandle = typeof(NetServerHandle).TypeHandle;
                // NetServerHandle's reference is a sibling of the session reference under ba.la.
                FClassParent = NetParentHandle.ba.la;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetServerHandle under Parent.
                object result = new NetServerHandle(Parent);
                return result;
            }
        }
    }

    internal partial class NetRowIdDescriptor : NetDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bw : NetDescriptor.bq {
            static bw()
            {
                lw = new NetRowIdDescriptor.bw();
                RuntimeHelpers.RunClassConstructor(typeof(NetRowIdDescriptor).TypeHandle);
            }
            public bw()
            {
                FInstanceTypeHandle = typeof(NetRowIdDescriptor).TypeHandle;
                FClassParent = NetDescriptor.bq.lq;
            }
            /// <summary>
            /// Unlike the other descriptor factories, this one takes no Parent and calls
            /// NetRowIdDescriptor's parameterless constructor.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new NetRowIdDescriptor();
                return result;
            }
        }
    }

    internal partial class NetTimestampDescriptor : NetDateTimeDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bx : NetDateTimeDescriptor.bt {
            static bx()
            {
                lx = new NetTimestampDescriptor.bx();
                RuntimeHelpers.RunClassConstructor(typeof(NetTimestampDescriptor).TypeHandle);
            }
            /// <summary>
            /// The base constructors ay(), bq() and bt() run in that order before this body. Each
            /// stores its own handle, and this body sets the final value to
            /// NetTimestampDescriptor's handle.
            /// </summary>
            public bx()
            {
                FInstanceTypeHandle = typeof(NetTimestampDescriptor).TypeHandle;
                FClassParent = NetDateTimeDescriptor.bt.lt;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetTimestampDescriptor under Parent.
                object result = new NetTimestampDescriptor(Parent);
                return result;
            }
        }
    }

    internal partial class NetIntervalDescriptor : NetDateTimeDescriptor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bz : NetDateTimeDescriptor.bt {
            /// <summary>
            /// The shared field for this reference is ly. Code that needs the interval reference
            /// reads NetIntervalDescriptor.bz.ly.
            /// </summary>
            static bz()
            {
                ly = new NetIntervalDescriptor.bz();
                RuntimeHelpers.RunClassConstructor(typeof(NetIntervalDescriptor).TypeHandle);
            }
            public bz()
            {
                FInstanceTypeHandle = typeof(NetIntervalDescriptor).TypeHandle;
                // The parent is NetDateTimeDescriptor's shared reference lt, the same parent that
                // the timestamp reference uses.
                FClassParent = NetDateTimeDescriptor.bt.lt;
            }
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                // Builds a NetIntervalDescriptor under Parent and returns it as object.
                object result = new NetIntervalDescriptor(Parent);
                return result;
            }
        }
    }
}
