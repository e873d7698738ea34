/*
 * Runs the server side of SSH sessions and port forwarding by pairing channels with local shells,
 * sockets and user callbacks. MonitorThread pumps data read from a channel into a shell process,
 * echoing it back to the channel, and closes the shell when it stops. ConnEventHandlerImpl answers
 * connection, channel and forwarding events by raising the callbacks held in FParam. It opens an
 * outgoing socket in CheckPortForwardingRequest and keeps it in FNewSocket, and
 * EstablishPortForwarding then takes that socket to build a flow. Remote forwardings are kept as
 * connected channels in a locked list until they are cancelled or cleared.
 */
using System;
using System.Runtime.InteropServices;
namespace JallaRel.SecureBridge
{
    internal partial class MonitorThread : TCRThread
    {
        /// <summary>
        /// The shell process that receives channel data; InternalExecute always closes it on exit.
        /// </summary>
        protected internal ProcessLauncher FShell;
        /// <summary>
        /// Loops until terminated: reads from FChannel, echoes the bytes back to the channel, then
        /// writes them to FShell; any failure is passed to FChannel.DoError instead of escaping the
        /// thread.
        /// </summary>
        protected internal override void InternalExecute()
        {
            // Both FChannel and FShell must be assigned before the thread runs.
            if (FChannel == null || FShell == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 1785);
            }
            uint readCount, writtenCount;
            Exception error;
            byte[] buffer = default;
            try
            {
                try
                {
                    byte[] oldBuffer = buffer;
                    byte[] newBuffer = new byte[16384];
                    byte[] target = newBuffer;
                    if (oldBuffer != null)
                    {
                        int copyLength;
                        if ((copyLength = oldBuffer.Length) > 16384)
                        {
                            copyLength = 16384;
                        }
                        if (copyLength > 0)
                        {
                            Array.Copy((Array) oldBuffer, (Array) target, copyLength);
                        }
                    }
                    // The working buffer holds 16384 bytes, which bounds a single read and the
                    // room left for an added line feed.
                    buffer = newBuffer;
                    while (!base.Terminated)
                    {
                        readCount = (uint) FChannel.ReadAllBuffer(ref buffer);
                        if (readCount > 0u)
                        {
                            // A read ending in carriage return (13) gets a line feed (10) appended
                            // when there is room. Example: 5 bytes ending in 13 set buffer[5] = 10
                            // and readCount to 6, so both writes send 6 bytes. A full 16384-byte
                            // read ending in 13 is sent unchanged.
                            if (buffer[(int) (readCount - 1u)] == 13 && readCount < (uint) buffer.Length)
                            {
                                buffer[(int) readCount] = 10;
                                readCount++;
                            }
                            // A short write to either the channel or the shell raises an error,
                            // which ends the loop through the catch below.
                            writtenCount = (uint) FChannel.WriteBuffer(buffer, 0, (int) readCount);
                            if (readCount != writtenCount)
                            {
                                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof (JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCannotSendData"));
                            }
                            writtenCount = FShell.Write(buffer, (int) readCount);
                            if (readCount != writtenCount)
                            {
                                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof (JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SErrorWritingShell"));
                            }
                        }
                        else if (!FChannel.Connected)
                        {
                            base.Terminate();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // LastException is set only while DoError runs, so handlers can read it, and
                    // is then cleared.
                    Borland.Delphi.Units.System.LastException = ex;
                    error = ex;
                    FChannel.DoError(this, error);
                    Borland.Delphi.Units.System.LastException = null;
                }
            }
            finally
            {
                // The shell is closed on every exit path, including after an error has been
                // reported.
                FShell.Close();
            }
        }
        static MonitorThread()
        {
            // Forces the static initialisation of ScSSHChannel before any MonitorThread is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScSSHChannel).TypeHandle);
        }
        public MonitorThread(TCRThreadWrapper Owner) : base(Owner)
        {
        }
    }
    internal partial class ConnEventHandlerImpl : TConnEventHandler
    {
        /// <summary>
        /// Supplies the client and connection that EstablishRemotePortForwarding binds its channels
        /// to.
        /// </summary>
        internal ForwarderClient FServerForwarder;
        /// <summary>
        /// Holds the connected TScSSHChannel objects made by EstablishRemotePortForwarding; every
        /// access locks the list.
        /// </summary>
        internal Borland.Vcl.TThreadList FPortForwardingThreads;
        public ConnEventHandlerImpl(TSshConnectionParameter Param) : base(Param)
        {
            FPortForwardingThreads = new Borland.Vcl.TThreadList();
        }
        public override void Dispose()
        {
            // The Disposed_ flag makes a second Dispose a no-op. ClearThreads frees the channels
            // before the list itself is freed.
            if (!Disposed_)
            {
                ClearThreads();
                FPortForwardingThreads.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }
        public override void OnError(object Sender, Exception Error)
        {
            if (FParam.get_OnClientError() != null)
            {
                FParam.get_OnClientError()(Sender, FParam.ConnectionInfo, Error);
            }
        }
        public override void AfterConnect(object Sender)
        {
            if (FParam.get_AfterClientConnect() != null)
            {
                FParam.get_AfterClientConnect()(Sender, FParam.ConnectionInfo);
            }
        }
        public override void AfterDisconnect(object Sender)
        {
            if (FParam.get_AfterClientDisconnect() != null)
            {
                FParam.get_AfterClientDisconnect()(Sender, FParam.ConnectionInfo);
            }
        }
        public override void AfterChannelClosed(object Sender, object ChannelInfo)
        {
            bool isSession = true;
            // Session channels raise AfterShellDisconnect with the channel's client; all other
            // channels raise AfterChannelDisconnect with the channel info.
            if (TScSSHChannelInfoUtils.GetSession(TScSSHChannelInfoUtils.ChannelInfoRef.tj, ChannelInfo as TScSSHChannelInfo) == isSession)
            {
                if (FParam.get_AfterShellDisconnect() != null)
                {
                    FParam.get_AfterShellDisconnect()(Sender, (ChannelInfo as TScSSHChannelInfo).Client);
                }
            }
            else
            {
                if (FParam.get_AfterChannelDisconnect() != null)
                {
                    FParam.get_AfterChannelDisconnect()(Sender, ChannelInfo as TScSSHChannelInfo);
                }
            }
        }
        public override TPortForwardingCheckResult CheckPortForwardingRequest([System.Runtime.InteropServices.In] bool Remote, [System.Runtime.InteropServices.In] string Remote_Host, [System.Runtime.InteropServices.In] int Remote_Port, [System.Runtime.InteropServices.In] string Originator_IP, [System.Runtime.InteropServices.In] int Originator_Port)
        {
            TScSSHChannelInfo channelInfo;
            TPortForwardingCheckResult result = null;
            channelInfo = null;
            // Reset first so that EstablishPortForwarding never reuses a socket left over from an
            // earlier request.
            FNewSocket = null;
            try
            {
                channelInfo = new TScSSHChannelInfo(FParam.ConnectionInfo, Remote_Host, Remote_Port);
                TCustomStreamEventHandler handler;
                bool direct = false;
                if (FParam.get_BeforeChannelConnect() != null)
                {
                    // The BeforeChannelConnect callback may set direct to true. Then no outgoing
                    // socket is opened, and the forwarding later becomes a channel-only flow.
                    FParam.get_BeforeChannelConnect().Invoke(this, channelInfo, ref direct);
                }
                // The info is always recorded as not remote, whatever the Remote argument says.
                TScSSHChannelInfoUtils.SetRemote(TScSSHChannelInfoUtils.ChannelInfoRef.tj, channelInfo, false);
                TScSSHChannelInfoUtils.SetDirect(TScSSHChannelInfoUtils.ChannelInfoRef.tj, channelInfo, direct);
                if (!direct)
                {
                    // Opens an IPv4 TCP connection to the requested host and port. A failure
                    // raises an exception into the catch, which discards the partial state.
                    FNewSocket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                    JallaRel.SecureBridge.Units.ScSSHSocket.ConnectSocket(FNewSocket, Remote_Host, Remote_Port);
                }
                result = new TPortForwardingCheckResult(true);
                handler = new TStreamEventHandler();
                result.Channel = handler;
                result.ChannelInfo = channelInfo;
            }
            catch (Exception ex)
            {
                // Unwraps non-Exception throw values so that LastException always holds the real
                // error.
                Exception error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception) ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
                Borland.Delphi.Units.System.LastException = error;
                // FreeAndNil takes an object by reference, so the socket goes through a local, and
                // the null written back clears FNewSocket.
                object socket = FNewSocket;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref socket);
                FNewSocket = socket as System.Net.Sockets.Socket;
                channelInfo.Free();
                result.Free();
                throw;
            }
            return result;
        }
        public override TPortForwardingCheckResult CheckRemotePortForwardingRequest([System.Runtime.InteropServices.In] string Host, [System.Runtime.InteropServices.In] int Port)
        {
            // Every remote forwarding request is accepted, with no check on host or port.
            return new TPortForwardingCheckResult(true);
        }
        public override bool CheckCancelRemotePortForwardingRequest([System.Runtime.InteropServices.In] string Host, [System.Runtime.InteropServices.In] int Port)
        {
            return true;
        }
        /// <summary>
        /// Wraps the channel, copies the data and error callbacks from FParam onto it, and then
        /// builds the flow. On failure the wrapper and any pending socket are freed and the error
        /// is rethrown.
        /// </summary>
        public override void EstablishPortForwarding(bool Remote, int Listen_Port, ISSHChannelEventReceiver Receiver, TSshChannel Channel)
        {
            TScSSHChannel sshChannel = NewSSHChannel(Channel) as TScSSHChannel;
            try
            {
                Channel.set_OnDataFromClient(FParam.get_OnDataFromClient());
                Channel.set_OnDataToClient(FParam.get_OnDataToClient());
                TScSSHChannelUtils.SetOnChannelError(TScSSHChannelUtils.SshChannelUtilsFactory.vf, sshChannel, FParam.get_OnChannelError());
            }
            catch (Exception ex)
            {
                Exception error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception) ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
                Borland.Delphi.Units.System.LastException = error;
                sshChannel.Free();
                object socket = FNewSocket;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref socket);
                FNewSocket = socket as System.Net.Sockets.Socket;
                throw;
            }
            // A socket left in FNewSocket by CheckPortForwardingRequest is joined to the channel.
            // A null one, which is the direct case, gives a channel-only flow.
            if (FNewSocket != null)
            {
                (FListFlows as TListRWFlows).CreateFlow(FNewSocket, sshChannel);
            }
            else
            {
                (FListFlows as TListRWFlows).CreateChannelFlow(sshChannel);
            }
        }
        public override void EstablishRemotePortForwarding([System.Runtime.InteropServices.In] string Listen_Host, [System.Runtime.InteropServices.In] int Listen_Port)
        {
            // The channel is made with no owner, runs on FServerForwarder's client, and forwards
            // Listen_Host:Listen_Port back through it.
            TScSSHChannel sshChannel = new TScSSHChannel(null);
            try
            {
                sshChannel.set_OnError(new TScError(OnError));
                TScSSHChannelUtils.SetOnChannelError(TScSSHChannelUtils.SshChannelUtilsFactory.vf, sshChannel, FParam.get_OnChannelError());
                sshChannel.DestHost = Listen_Host;
                sshChannel.DestPort = Listen_Port;
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Listen_Host, "0.0.0.0") == 0)
                {
                    sshChannel.GatewayPorts = true;
                }
                sshChannel.SourcePort = Listen_Port;
                // Integer division turns milliseconds into seconds: 15000 gives 15, 1500 gives 1,
                // and anything under 1000 gives 0.
                sshChannel.Timeout = FParam.TimeoutMSec / 1000;
                sshChannel.Client = (TScSSHClient) FServerForwarder.FClient;
                // Blocks until the forwarder has an open connection, because Connect needs one.
                while (FServerForwarder.Connection == null || FServerForwarder.Connection.IsClosed)
                {
                }
                sshChannel.Connect();
            }
            catch (Exception ex)
            {
                Exception error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception) ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
                {
                    Borland.Delphi.Units.System.LastException = error;
                    sshChannel.Free();
                    throw;
                }
            }
            // Only channels that connected successfully are stored, so CancelRemotePortForwarding
            // can later find them by SourcePort.
            FPortForwardingThreads.Add(sshChannel);
        }
        public override void CancelRemotePortForwarding([System.Runtime.InteropServices.In] string Listen_Host, [System.Runtime.InteropServices.In] int Listen_Port)
        {
            // Matches on Listen_Port alone and removes every channel whose SourcePort equals it.
            int index;
            Borland.Vcl.TList list = FPortForwardingThreads.LockList();
            try
            {
                // Walking from the end means Delete never shifts an entry that has not been
                // visited yet. An empty list gives index -1 and skips the loop.
                index = list.Count - 1;
                if (index >= 0)
                {
                    do
                    {
                        if ((list[index] as TScSSHChannel).SourcePort == Listen_Port)
                        {
                            try
                            {
                                (list[index] as TScSSHChannel).Disconnect();
                            }
                            finally
                            {
                                // The channel is freed and removed even if Disconnect throws.
                                Borland.Delphi.TObjectHelper.Free(list[index] as TScSSHChannel);
                                list.Delete(index);
                            }
                        }
                        index--;
                    }
                    while (index != -1);
                }
            }
            finally
            {
                FPortForwardingThreads.UnlockList();
            }
        }
        public override void EstablishSession(TSshChannel Channel, TScTerminalInfo TerminalInfo, [System.Runtime.InteropServices.In] string Username, [System.Runtime.InteropServices.In] string Password, [System.Runtime.InteropServices.In] string Command)
        {
            // BeforeShellConnect fires before the channel wrapper is created.
            if (FParam.get_BeforeShellConnect() != null)
            {
                FParam.get_BeforeShellConnect()(this, FParam.ConnectionInfo);
            }
            TScSSHChannel sshChannel = NewSSHChannel(Channel) as TScSSHChannel;
            try
            {
                TScSSHChannelUtils.SetOnChannelError(TScSSHChannelUtils.SshChannelUtilsFactory.vf, sshChannel, FParam.get_OnChannelError());
            }
            catch (Exception ex)
            {
                Exception error = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception) ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
                Borland.Delphi.Units.System.LastException = error;
                sshChannel.Free();
                throw;
            }
            (FListFlows as TListRWFlows).CreateSessionFlow(sshChannel, TerminalInfo, Username, Password, Command);
        }
        /// <summary>
        /// Frees every stored forwarding channel under the list lock, last to first, and then runs
        /// the base cleanup.
        /// </summary>
        public override void ClearThreads()
        {
            int index;
            Borland.Vcl.TList list = FPortForwardingThreads.LockList();
            try
            {
                index = list.Count - 1;
                if (index >= 0)
                {
                    do
                    {
                        Borland.Delphi.TObjectHelper.Free(list[index]);
                        list.Delete(index);
                        index--;
                    }
                    while (index != -1);
                }
            }
            finally
            {
                FPortForwardingThreads.UnlockList();
            }
            base.ClearThreads();
        }
        static ConnEventHandlerImpl()
        {
            // Forces the static initialisation of ScSSHServer before any ConnEventHandlerImpl is
            // used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
        }
    }
}
