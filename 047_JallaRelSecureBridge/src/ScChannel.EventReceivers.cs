/*
 * Declares the callback contracts through which SSH channel and connection code report events to
 * their consumers, plus the ReceiverState enumeration. A channel receiver is given data, extended
 * data, EOF, close, error, ready, success and miscellaneous packets, and exposes Ready,
 * Disconnected and a receive buffer. The connection receiver is given connection-level messages,
 * connect and disconnect notifications, authentication prompts and calls that set up, register and
 * cancel local and remote port forwarding.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [Guid("0BB00733-065C-4968-926D-B906E2B37048")]
    [TUnitName("JallaRel.SecureBridge.ScChannel")]
    public interface ISSHChannelEventReceiver
    {
        void OnData([In] byte[] data, int offset, int length);
        void OnExtendedData(int eType, [In] byte[] Data);
        void OnChannelClosed();
        void OnChannelEOF();
        void OnChannelError(Exception Error, [In] string msg);
        void OnChannelReady();
        void OnMiscPacket(byte Packet_Type, [In] byte[] data, int offset, int length);
        void OnChannelSuccess(byte Packet_Type, [In] byte[] data, int offset, int length);
        /// <summary>
        /// Takes the timeout in milliseconds and reports the outcome as a bool.
        /// </summary>
        bool WaitForReady(int MillisecondsTimeout);
        void Close();
        [Browsable(false)]
        bool Ready { get; }
        [Browsable(false)]
        bool Disconnected { get; }
        [Browsable(false)]
        TReceiveBuffer Buffer { get; }
    }

    [TUnitName("JallaRel.SecureBridge.ScChannel")]
    [Guid("20453DEA-60FB-4A25-A048-EC73031C8928")]
    public partial interface ISSHConnectionEventReceiver
    {
        void OnDebugMessage(bool Always_Display, [In] byte[] msg);
        void OnIgnoreMessage([In] byte[] msg);
        void OnUnknownMessage(byte mType, [In] byte[] Data);
        void OnSuccessRequest(byte mType, [In] byte[] Data);
        void OnFailureRequest(byte mType, [In] byte[] Data);
        void OnError(System.Object Sender, Exception Error);
        void OnConnectionClosed();
        void AfterConnect(System.Object Sender);
        void AfterDisconnect(System.Object Sender);
        void AfterChannelClosed(System.Object Sender, System.Object ChannelInfo);
        /// <summary>
        /// params lets a caller pass the prompts either as separate arguments or as one array.
        /// </summary>
        void OnAuthenticationPrompt(params string[] Prompts);
        bool CheckCancelRemotePortForwardingRequest([In] string Host, [In] int Port);
        void EstablishPortForwarding(bool Remote, int Listen_Port, JallaRel.SecureBridge.ISSHChannelEventReceiver Receiver,
            JallaRel.SecureBridge.TSshChannel Channel);
        void EstablishRemotePortForwarding([In] string Listen_Host, [In] int Listen_Port);
        void CancelRemotePortForwarding([In] string Listen_Host, [In] int Listen_Port);
        void RegisterCheckRemotePortForwarding(System.Object Client);
        void UnRegisterCheckRemotePortForwarding(System.Object Client);
        void RegisterRemotePortForwarding(JallaRel.SecureBridge.TForwardedPort NewObj);
        void UnRegisterRemotePortForwarding(JallaRel.SecureBridge.TForwardedPort Obj);
        void ClearThreads();
    }

    [TUnitName("JallaRel.SecureBridge.ScSSH2Packet")]
    public enum ReceiverState : byte
    {
        /// <summary>
        /// Byte-sized, with values in declaration order: rsReady 0, rsClosed 1, rsError 2.
        /// </summary>
        rsReady,
        rsClosed,
        rsError
    }
}
