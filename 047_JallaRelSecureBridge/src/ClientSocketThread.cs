/*
 * Declares a thread type whose only added state is a socket field, reachable from its assembly and
 * subclasses.
 */
using System.Net.Sockets;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge {
    class ClientSocketThread : TCRThread {
        protected internal Socket FFromClientSocket;
        public ClientSocketThread(TCRThreadWrapper Owner) : base(Owner) {
        }
    }
}
