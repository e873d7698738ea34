/*
 * Runs a background thread that accepts TCP connections on one IPv4 listening socket and hands
 * each one to a newly started accept thread, refusing new connections while too many are starting.
 * PrepareListen must bind and listen before the thread runs, and PrepareClose terminates it and
 * closes the socket. Each accept thread's wrapper is kept in FDoConnectThread, while server
 * connections registered through AddServerConnection sit in FServerConnections and are pruned by
 * ClearClosedConnections. When the accept loop ends, both lists are freed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge {
    internal partial class WrapperThread : TCRThread {
        internal Socket FListenSocket;
        internal int FPort;
        internal TThreadList FDoConnectThread;
        internal TThreadList FServerConnections;
        /// <summary>
        /// Set while a pruning pass runs, so a second caller returns at once instead of pruning
        /// too.
        /// </summary>
        internal bool FIsClear;
        /// <summary>
        /// Raised by StartConnectThread before each accept thread starts and compared against
        /// FMaxStartups; this class only increments it.
        /// </summary>
        protected internal int FCountConnThreads;
        /// <summary>
        /// A value of zero or less is replaced by 20 when the thread starts.
        /// </summary>
        protected internal int FMaxStartups;
        protected internal TScError FOnError;

        protected internal void AddServerConnection(ForwarderClient sshServer)
        {
            this.FServerConnections.Add(sshServer);
        }

        protected internal void ClearClosedConnections()
        {
            // The first lock only tests and sets FIsClear, so only one pruning pass runs at a
            // time; the list is locked again for the pass itself.
            this.FServerConnections.LockList();
            try {
                if (this.FIsClear) {
                    Borland.Delphi.Units.System.LastException = null;
                    return;
                }
                this.FIsClear = true;
            }
            finally {
                this.FServerConnections.UnlockList();
            }

            TList list = this.FServerConnections.LockList();
            try {
                // Walks from the end so Delete never shifts an entry not yet visited: with three
                // entries and index 1 closed, removing it leaves index 0 where it was.
                for (int index = list.Count - 1; index >= 0; index--) {
                    ForwarderClient client = list[index] as ForwarderClient;
                    if (client.Connection == null || client.Connection.IsClosed) {
                        client.Free();
                        list.Delete(index);
                    }
                }
            }
            finally {
                // Cleared in the finally block so a failed Free cannot leave later pruning
                // blocked.
                this.FIsClear = false;
                this.FServerConnections.UnlockList();
            }
        }

        protected internal void PrepareListen([In] string ListenAddress, [In] int Port, bool TCPKeepAlive)
        {
            string address;
            int keepAlive;
            this.FPort = Port;
            if (string.IsNullOrEmpty(ListenAddress)) {
                address = "0.0.0.0";
            }
            else {
                address = ListenAddress;
            }
            if (this.FListenSocket != null) {
                Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHServer.pas", 619);
            }
            this.FListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            ScSSHSocket.BindSocket(this.FListenSocket, address, Port);
            // Converts the flag to the 1 or 0 integer that SetSocketOption takes for KeepAlive.
            keepAlive = !TCPKeepAlive ? 0 : 1;
            this.FListenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, keepAlive);
            this.FListenSocket.Listen(5);
        }

        protected internal void PrepareClose()
        {
            if (this.FListenSocket == null) {
                Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHServer.pas", 636);
            }
            this.Terminate();
            this.FListenSocket.Close();
        }

        protected internal override void InternalExecute()
        {
            if (this.FListenSocket == null) {
                Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHServer.pas", 708);
            }
            if (this.FMaxStartups <= 0) {
                this.FMaxStartups = 20;
            }
            try {
                while (!this.Terminated) {
                    // Poll with -1 waits with no timeout. Terminated is checked again after waking
                    // so a shutdown does not accept one last connection.
                    if (!this.FListenSocket.Poll(-1, SelectMode.SelectRead) || this.Terminated) {
                        continue;
                    }
                    try {
                        Socket socket = this.FListenSocket.Accept();
                        // At the cap the connection is accepted only to be closed, so the client
                        // is refused instead of left waiting in the backlog.
                        if (this.FCountConnThreads >= this.FMaxStartups) {
                            try {
                                socket.Close();
                            }
                            finally {
                                TObjectHelper.Free(socket);
                            }
                        }
                        else {
                            StartConnectThread(this, socket);
                        }
                    }
                    catch (Exception ex) {
                        Borland.Delphi.Units.System.LastException = ex;
                        if (this.FOnError != null) {
                            this.FOnError(this, ex);
                        }
                        Borland.Delphi.Units.System.LastException = null;
                    }
                }
                this.FListenSocket.Close();
            }
            finally {
                // Runs even if the loop exits with an exception, so started threads and server
                // connections are always freed.
                FreeConnectThreads(this);
                FreeServerConnections(this);
            }
        }

        public WrapperThread(TCRThreadWrapper Owner) : base(Owner)
        {
            this.FConnParam = new TSshConnectionParameter();
            this.FDoConnectThread = new TThreadList();
            this.FServerConnections = new TThreadList();
        }

        public override void Destroy()
        {
            // Disposed_ makes repeated calls no-ops.
            if (!this.Disposed_) {
                this.FConnParam.Free();
                this.FDoConnectThread.Free();
                this.FServerConnections.Free();
                TObjectHelper.Free(this.FListenSocket);
                base.Destroy();
                this.Disposed_ = true;
            }
        }

        static WrapperThread()
        {
            // Forces ScSSHServer's static constructor to run before this type is used.
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHServer).TypeHandle);
        }

        private static void StartConnectThread([In] WrapperThread Self, Socket Socket)
        {
            ServerAcceptThread acceptThread;
            // Counted before the thread is created, so the cap check in InternalExecute covers
            // threads still being set up.
            Windows.InterlockedIncrement(ref Self.FCountConnThreads);
            TSSHThreadWrapper wrapper = new TSSHThreadWrapper(ServerAcceptThread.ServerAcceptThreadFactory.Create, true);
            try {
                acceptThread = wrapper.Thread as ServerAcceptThread;
                // Fields are set before Resume, so the thread reads them already filled in.
                acceptThread.FParent = Self;
                acceptThread.FSocket = Socket;
                acceptThread.FHost = Dns.GetHostName();
                acceptThread.FPort = Self.FPort;
                wrapper.Resume();
            }
            catch (Exception ex) {
                Borland.Delphi.Units.System.LastException = ex;
                // On failure the wrapper is freed and the exception rethrown to InternalExecute's
                // handler, so nothing is added to FDoConnectThread.
                wrapper.Free();
                throw;
            }
            Self.FDoConnectThread.Add(wrapper);
        }

        private static void FreeConnectThreads([In] WrapperThread Self)
        {
            TList list = Self.FDoConnectThread.LockList();
            try {
                for (int index = list.Count - 1; index >= 0; index--) {
                    TObjectHelper.Free(list[index]);
                }
                list.Clear();
            }
            finally {
                Self.FDoConnectThread.UnlockList();
            }
        }

        private static void FreeServerConnections([In] WrapperThread Self)
        {
            TList list = Self.FServerConnections.LockList();
            try {
                for (int index = list.Count - 1; index >= 0; index--) {
                    // Each free is guarded separately, so one failing connection is reported and
                    // the rest are still freed.
                    try {
                        TObjectHelper.Free(list[index]);
                    }
                    catch (Exception ex) {
                        Borland.Delphi.Units.System.LastException = ex;
                        if (Self.FOnError != null) {
                            Self.FOnError(Self, ex);
                        }
                        Borland.Delphi.Units.System.LastException = null;
                    }
                }
                list.Clear();
            }
            finally {
                Self.FServerConnections.UnlockList();
            }
        }
    }
}
