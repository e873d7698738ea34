/*
 * Provides class references for the socket layer: SocketBase, its TcpSocket subclass and
 * ConnectThread. TcpSocket's reference bh links to SocketBase's shared instance bg.lg, while
 * ConnectThread's bi links to the base thread reference. Static constructors set the shared
 * instance and force the outer type's static constructor, and factories construct the outer type.
 */
using Borland.Delphi;
using Borland.Vcl;
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal abstract partial class SocketBase {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bg : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bg()
            {
                lg = new SocketBase.bg();
                RuntimeHelpers.RunClassConstructor(typeof(SocketBase).TypeHandle);
            }
            /// <summary>
            /// bg is the root for the socket references and stores only SocketBase's type handle.
            /// </summary>
            public bg()
            {
                FInstanceTypeHandle = typeof(SocketBase).TypeHandle;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = Activator.CreateInstance(typeof(SocketBase), true);
                return result;
            }
        }
    }

    internal partial class TcpSocket : SocketBase, IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bh : SocketBase.bg {
            static bh()
            {
                lh = new TcpSocket.bh();
                RuntimeHelpers.RunClassConstructor(typeof(TcpSocket).TypeHandle);
            }
            /// <summary>
            /// bh's base constructor bg() runs first and stores SocketBase's handle. This body
            /// replaces it with TcpSocket's handle and sets the parent to lg.
            /// </summary>
            public bh()
            {
                FInstanceTypeHandle = typeof(TcpSocket).TypeHandle;
                FClassParent = SocketBase.bg.lg;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new TcpSocket();
                return result;
            }
        }
    }

    internal partial class ConnectThread : TThread {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bi : TThread.__n91075248e8f09c5a3bfe1d5a {
            static bi()
            {
                li = new ConnectThread.bi();
                RuntimeHelpers.RunClassConstructor(typeof(ConnectThread).TypeHandle);
            }
            public bi()
            {
                FInstanceTypeHandle = typeof(ConnectThread).TypeHandle;
                FClassParent = TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// The socket, host and port are forwarded as given to ConnectThread's constructor.
            /// Port is a 16-bit unsigned value, so it ranges from 0 to 65535.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (SocketBase Socket, [In] string Host, UInt16 Port)
            {
                object result = new ConnectThread(Socket, Host, Port);
                return result;
            }
        }
    }
}
