// The connection and stream event handlers the SSH layer creates (TConnEventHandler, TStreamEventHandler) and the
// requests its connection asks of them, declared nowhere in the part: written from their callers.
using System;
using System.Runtime.InteropServices;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    public partial interface ISSHConnectionEventReceiver
    {
        TPortForwardingCheckResult CheckPortForwardingRequest([In] bool Remote, [In] string Remote_Host, [In] int Remote_Port, [In] string Originator_IP, [In] int Originator_Port);
        TPortForwardingCheckResult CheckRemotePortForwardingRequest([In] string Host, [In] int Port);
        void EstablishSession(TSshChannel Channel, TScTerminalInfo TerminalInfo, [In] string Username, [In] string Password, [In] string Command);
    }

    /// <summary>
    /// The events of one SSH connection. This base (the client's) takes the settings it was opened with, ignores the
    /// messages and denies every forwarding and session request; the server's handler overrides what it serves.
    /// </summary>
    public class TConnEventHandler : ISSHConnectionEventReceiver, IDisposable
    {
        internal TSshConnectionParameter FParam;
        protected internal bool Disposed_;

        public TConnEventHandler(TSshConnectionParameter Param)
        {
            FParam = Param;
        }

        public virtual void Dispose()
        {
            Disposed_ = true;
        }

        public virtual void OnDebugMessage(bool Always_Display, [In] byte[] msg) { }
        public virtual void OnIgnoreMessage([In] byte[] msg) { }
        public virtual void OnUnknownMessage(byte mType, [In] byte[] Data) { }
        public virtual void OnSuccessRequest(byte mType, [In] byte[] Data) { }
        public virtual void OnFailureRequest(byte mType, [In] byte[] Data) { }
        public virtual void OnError(object Sender, Exception Error) { }
        public virtual void OnConnectionClosed() { }
        public virtual void AfterConnect(object Sender) { }
        public virtual void AfterDisconnect(object Sender) { }
        public virtual void AfterChannelClosed(object Sender, object ChannelInfo) { }
        public virtual void OnAuthenticationPrompt(params string[] Prompts) { }
        public virtual bool CheckCancelRemotePortForwardingRequest([In] string Host, [In] int Port) { return false; }
        public virtual TPortForwardingCheckResult CheckPortForwardingRequest([In] bool Remote, [In] string Remote_Host, [In] int Remote_Port, [In] string Originator_IP, [In] int Originator_Port)
        {
            return new TPortForwardingCheckResult(false);
        }
        public virtual TPortForwardingCheckResult CheckRemotePortForwardingRequest([In] string Host, [In] int Port)
        {
            return new TPortForwardingCheckResult(false);
        }
        public virtual void EstablishPortForwarding(bool Remote, int Listen_Port, ISSHChannelEventReceiver Receiver, TSshChannel Channel) { }
        public virtual void EstablishRemotePortForwarding([In] string Listen_Host, [In] int Listen_Port) { }
        public virtual void CancelRemotePortForwarding([In] string Listen_Host, [In] int Listen_Port) { }
        public virtual void EstablishSession(TSshChannel Channel, TScTerminalInfo TerminalInfo, [In] string Username, [In] string Password, [In] string Command) { }
        public virtual void RegisterCheckRemotePortForwarding(object Client) { }
        public virtual void UnRegisterCheckRemotePortForwarding(object Client) { }
        public virtual void RegisterRemotePortForwarding(TForwardedPort NewObj) { }
        public virtual void UnRegisterRemotePortForwarding(TForwardedPort Obj) { }
        public virtual void ClearThreads() { }

        public void Free()
        {
            Dispose();
        }
    }

    /// <summary>A channel's stream handler: the data it receives waits in its buffer until the channel reads it.</summary>
    public class TStreamEventHandler : TCustomStreamEventHandler, ISSHChannelEventReceiver
    {
        internal TReceiveBuffer FBuffer;

        public TStreamEventHandler()
        {
            FBuffer = new TReceiveBuffer(0, (int)ScChannel.RECV_CHUNK_SIZE);
        }

        public override void Dispose()
        {
            if (!Disposed_)
            {
                FBuffer.Free();
                base.Dispose();
            }
        }

        TReceiveBuffer ISSHChannelEventReceiver.Buffer { get { return FBuffer; } }

        public override void OnData([In] byte[] Data, int Offset, int Length)
        {
            FBuffer.Write(Data, Offset, Length);
        }
    }
}
