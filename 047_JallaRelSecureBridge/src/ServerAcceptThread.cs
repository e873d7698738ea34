/*
 * Opens one forwarded connection on a worker thread and reports the outcome to the parent
 * WrapperThread. InternalExecute builds a ForwarderClient from the accepted socket and the target
 * host and port, connects it with the parent's connection parameters, hands it to the parent and
 * then asks the parent to drop closed connections. The parent's FCountConnThreads counter is
 * decremented once per run on every path. Any failure is routed to the parent's FOnError handler,
 * if one is assigned, instead of leaving the thread.
 */
namespace JallaRel.SecureBridge {
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.SecureBridge.Units;
    
    
    internal partial class ServerAcceptThread : TCRThread {
        
        /// <summary>
        /// Owner of the connection list, the connection parameters, the thread counter and the
        /// error handler that this thread uses.
        /// </summary>
        protected internal WrapperThread FParent;
        
        protected internal System.Net.Sockets.Socket FSocket;
        
        protected internal string FHost;
        
        protected internal int FPort;
        
        /// <summary>
        /// Runs once per accepted socket; it never rethrows, so an error ends here after FOnError
        /// has seen it.
        /// </summary>
        protected internal override void InternalExecute() {
            try {
                try {
                    ForwarderClient client = new ForwarderClient(this.FSocket, this.FHost, this.FPort);
                    try {
                        client.Connect(this.FParent.FConnParam);
                        this.FParent.AddServerConnection(client);
                    }
                    catch (Exception E) {
                        // On a failed connect the client has not been handed to the parent, so it
                        // is freed here before the error is passed on to the outer handler.
                        object exception = ((E is System.Runtime.CompilerServices.RuntimeWrappedException)
                                    ? ((System.Runtime.CompilerServices.RuntimeWrappedException)(E)).WrappedException
                                    : E);
                        Borland.Delphi.Units.System.LastException = exception;
                        client.Free();
                        throw;
                    }
                    // Reached only after a successful connect and registration.
                    this.FParent.ClearClosedConnections();
                }
                finally {
                    // In a finally block so the counter drops even when the connect throws.
                    Borland.Vcl.Units.Windows.InterlockedDecrement(ref this.FParent.FCountConnThreads);
                }
            }
            catch (Exception E) {
                // LastException is set only while FOnError runs and is cleared afterwards.
                Borland.Delphi.Units.System.LastException = E;
                if ((this.FParent.FOnError != null)) {
                    this.FParent.FOnError(this, E);
                }
                Borland.Delphi.Units.System.LastException = null;
            }
        }
        
        /// <summary>
        /// Forces the ScSSHServer unit type's initializer to run before this class is used.
        /// </summary>
        static ServerAcceptThread() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
        }
        
        public   ServerAcceptThread(TCRThreadWrapper Owner) : 
                base(Owner) {
        }
    }
}
