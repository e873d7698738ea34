/*
 * Defines the root class reference ay for the NetHandle family. The references for the parent,
 * error, statement, bind, define, transaction and descriptor handles link their FClassParent
 * directly to its shared instance ky.
 */
using Borland.Delphi;
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal partial class NetHandle : IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ay : Borland.Delphi.__na21253d601aa31a4612b438b {
            static ay()
            {
                ky = new NetHandle.ay();
                RuntimeHelpers.RunClassConstructor(typeof(NetHandle).TypeHandle);
            }
            public ay()
            {
                FInstanceTypeHandle = typeof(NetHandle).TypeHandle;
            }
            /// <summary>
            /// Each handle is built around a Parent handle, which is forwarded unchanged to
            /// NetHandle's constructor.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (NetHandle Parent)
            {
                object result = new NetHandle(Parent);
                return result;
            }
        }
    }
}
