/*
 * Runs the client side of an SSH version 2 connection over a socket. DoConnect does a synchronous
 * key exchange, requests the user-auth service and authenticates; on success the data handler
 * switches from a synchronized queue, which ReceivePacket polls, to a callback handler that feeds
 * AsyncReceivePacket and ProcessPacket. Outgoing messages are built as TSSH2DataStream payloads
 * and sent through TransmitPacket. That path pads, MACs and encrypts each packet under
 * FLockObject, advances the sequence number and counts bytes toward a rekey. ProcessPacket
 * dispatches incoming disconnect, global-request, channel-open and channel messages, and passes
 * key-exchange traffic to an async exchanger that installs new keys via RefreshSendKeys and
 * RefreshRecvKeys.
 */
using JallaRel.SecureBridge.Units;

using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using Convert = System.Convert;
using Math = System.Math;

namespace JallaRel.SecureBridge
{
	/// <summary>
	/// Provides an SSHv2 protocol implementation.
	/// </summary>
	[TUnitName("JallaRel.SecureBridge.ScSSH2Connection")]
	public partial class TSsh2Connection 
		: TSshConnection
	{
		/// <summary>
		/// Outgoing packet sequence number fed into the MAC. NextSequenceNumber returns it and then
		/// increments it once per built packet, whether or not a MAC is active. Nothing shown
		/// resets it.
		/// </summary>
		internal int FSequence;
		
		/// <summary>
		/// MAC for outgoing packets. While it is null, BuildPacket reserves no MAC bytes and skips
		/// hashing.
		/// </summary>
		internal HashTransform FMAC;
		
		/// <summary>
		/// Owns the socket and the current packet handler: a TSynchronizedSsh2PacketHandler during
		/// connect and authentication, then a TCallbackSsh2PacketHandler once authentication
		/// succeeds.
		/// </summary>
		internal TSsh2DataHandler FDataHandler;

		/// <summary>
		/// Set by ListenForwardedPort so that the next SSH request-success or request-failure reply
		/// (81/82) goes to OnSuccessRequest or OnFailureRequest rather than being taken as a
		/// keepalive reply.
		/// </summary>
		internal bool FWaitingForPortForwardingResponse;

		/// <summary>
		/// Non-null only while a key re-exchange is in progress. ProcessPacket then sends every
		/// message it does not otherwise claim to this exchanger. RefreshRecvKeys frees it.
		/// </summary>
		internal TKeyExchanger FAsyncKeyExchanger;

		/// <summary>
		/// Payload bytes sent since the last rekey. AddData accumulates it and resets it to 0 when
		/// it triggers a re-exchange.
		/// </summary>
		internal long FAllData;

		/// <summary>
		/// Keepalive ticks since the last reply. OnTimer increments it and ResetAliveCount clears
		/// it.
		/// </summary>
		internal int FServerAliveCount;

		/// <summary>
		/// Unsignaled while AsyncReceivePacket is processing a packet, so Dispose can wait for
		/// in-flight processing before it frees state.
		/// </summary>
		internal ManualResetEvent FEvCanClose;

		/// <summary>
		/// Hidden window whose timer (id 1) delivers the keepalive ticks.
		/// </summary>
		internal System.IntPtr FWindowHandle;
		
		#region WndProc

		/// <summary>
		/// Message 275 is the Windows WM_TIMER message. Exceptions from OnTimer are passed to the
		/// application's exception handler, or shown, so they never escape the window procedure.
		/// All other messages go to DefWindowProc.
		/// </summary>
		internal void WndProc(ref TMessage Msg)
		{
			if (Msg.Msg == 275) {
				try {
					OnTimer(this);
				}
				catch (Exception e) {
					Exception cur = e;
					if (Classes.ApplicationHandleException != null) {
						Classes.ApplicationHandleException.Invoke(cur);
					}
					else {
						SysUtils.ShowException(cur, System.IntPtr.Zero);
					}
				}
			}
			else {
				Msg.Result = Windows.DefWindowProc(FWindowHandle, (uint)Msg.Msg, Msg.WParam, Msg.LParam);
			}
		}

		#endregion

		/// <summary>
		/// Reads authentication replies until a terminal one arrives. Banners (53) go to OnBanner
		/// and the loop continues. Failure (51) returns arFailure. Success (52) installs the
		/// callback handler, so later packets arrive asynchronously. An info request (60) passes
		/// its prompts to OnAuthenticationPrompt and returns arPrompt. Any other type throws a
		/// protocol error.
		/// </summary>
		internal AuthenticationResult ProcessAuthenticationResponse()
		{
			AuthenticationResult Result = default(AuthenticationResult);
			string ErrorMessage;
			string Banner;

			while (true) {
				// The payload bytes are taken and the packet freed before parsing, so the reader
				// works only on the byte array.
				TSsh2Packet Packet = ReceivePacket();
				byte[] Data;
				try {
					Data = Packet.Data;
				}
				finally {
					Packet.Free();
				}
				TSSH2DataReader Reader = new TSSH2DataReader(Data);
				try {
					int PacketType = Reader.ReadPacketType();
					if (PacketType == 51) {
						ErrorMessage = Encoding.ASCII.GetString(Reader.ReadString());
						Result = AuthenticationResult.arFailure;
						break;
					}
					else if (PacketType == 53) {
						Banner = Encoding.UTF8.GetString(Reader.ReadString());
						if ((Param.get_OnBanner()) != null) {
							Param.get_OnBanner()(this, Banner);
						}
					}
					else if (PacketType == 52) {
						FDataHandler.Handler = new TCallbackSsh2PacketHandler(this);
						Result = AuthenticationResult.arSuccess;
						break;
					}
					else if (PacketType == 60) {
						int NumberOfPrompts;
						string[] Prompts = null;

						// The first string of the info request is passed on as Banner; the next
						// two strings are read only to advance the reader.
						Banner = Encoding.UTF8.GetString(Reader.ReadString());
						Reader.ReadString();
						Reader.ReadString();
						NumberOfPrompts = Reader.ReadInt32();
						string[] rtmp_Prompts = Prompts;
						int rtmp_NumberOfPrompts = NumberOfPrompts;
						int rtmp_Length;
						// Sizes the prompt array to the declared count, clamped at 0. A negative
						// count gives an empty array and the loop below never runs. For example, a
						// count of 2 gives a two-slot array filled at i = 0 and 1.
						if (NumberOfPrompts < 0) {
							rtmp_NumberOfPrompts = 0;
						}
						string[] rtmp_List = new string[rtmp_NumberOfPrompts];
						string[] rtmp_List_Dest = rtmp_List;
						if ((NumberOfPrompts > 0) && (rtmp_Prompts != null)) {
							if ((rtmp_Length = rtmp_Prompts.Length) > NumberOfPrompts) {
								rtmp_Length = NumberOfPrompts;
							}
							if (rtmp_Length > 0) {
								Array.Copy(rtmp_Prompts, rtmp_List_Dest, rtmp_Length);
							}
						}
						Prompts = rtmp_List;
						int UpperBound2 = NumberOfPrompts - 1;
						int i;
						for (i = 0; i <= UpperBound2; i++) {
							Prompts[i] = Encoding.UTF8.GetString(Reader.ReadString());
							// Each prompt's echo flag is read only to reach the next prompt; it is
							// not passed on.
							Reader.ReadBool();
						}
						EventReceiver.OnAuthenticationPrompt(Prompts);
						Result = AuthenticationResult.arPrompt;
						break;
					}
					else {
						throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScConsts.SProtocolErrPT, new object[] { PacketType });
					}
				}
				finally {
					Reader.Free();
				}
			}

			return Result;
		}

		/// <summary>
		/// Handles an incoming SSH channel-open (90). The type byte has already been consumed. The
		/// peer's channel number, maximum packet size and initial window come first. Forwarding
		/// opens ask the receiver for a decision. Session opens are accepted only on the server
		/// side. Every other type is refused with reason code 1, and any exception refuses with
		/// code 2.
		/// </summary>
		internal void ProcessPortForwardingRequest(ISSHConnectionEventReceiver Receiver, TSSH2DataReader Reader)
		{
			TSsh2Channel Channel;
			string RequestType;
			int ChannelNumber;
			TPortForwardingCheckResult Result_ = default(TPortForwardingCheckResult);
			int RecvWindowSize;
			
			RequestType = Encoding.ASCII.GetString(Reader.ReadString());
			ChannelNumber = Reader.ReadInt32();
			int MaxPacketsize = Reader.ReadInt32();
			RecvWindowSize = Reader.ReadInt32();
			Channel = null;

			try {
				if (string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sdirect_tcpip)) == 0 || string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sforwarded_tcpip)) == 0) {
					string RemoteHost;
					int RemotePort;
					string LocalHost;
					int LocalPort;

					// Field order is the connected host and port, then the originator host and
					// port. They are passed to the receiver in that order as remote and local.
					RemoteHost = Encoding.ASCII.GetString(Reader.ReadString());
					RemotePort = Reader.ReadInt32();
					LocalHost = Encoding.ASCII.GetString(Reader.ReadString());
					LocalPort = Reader.ReadInt32();
					Result_ = Receiver.CheckPortForwardingRequest(string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sforwarded_tcpip)) == 0, RemoteHost, RemotePort, LocalHost, LocalPort);
					try {
						if (Result_.Allowed) {
							// The channel keeps the peer's window and packet size for sending. The
							// confirmation advertises this side's own FParam sizes.
							Channel = new TSsh2Channel(this, Result_.Channel, Result_.ChannelInfo, ChannelType.ctForwardedRemoteToLocal, ChannelNumber, RecvWindowSize, MaxPacketsize);
							Result_.Channel.OnChannelReady();
							SendChannelOpenConfirmation(this, ChannelNumber, Channel.LocalChannelID, FParam.WindowSize, FParam.MaxPacketSize);
							Receiver.EstablishPortForwarding(string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sforwarded_tcpip)) == 0, LocalPort, Result_.Channel, Channel);
						}
						else {
							SendChannelOpenFailure(this, ChannelNumber, Result_.Reason_Code, Result_.Reason_Message);
						}
					}
					finally {
						// The check result is freed whether the open was accepted or refused.
						Result_.Free();
					}
				}
				else if (string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Ssession)) == 0 && FConnectionSide == ConnectionSide.csServer) {
					TCustomStreamEventHandler EventHandler;
					TScSSHChannelInfo ChannelInfo;
					
					EventHandler = new TStreamEventHandler();
					ChannelInfo = new TScSSHChannelInfo(FParam.ConnectionInfo, "", 0);
					// Marks the new channel info as a session before the channel is built from it.
					TScSSHChannelInfoUtils.SetSession(TScSSHChannelInfoUtils.ChannelInfoRef.Instance, ChannelInfo, true);
					Channel = new TSsh2Channel(this, EventHandler, ChannelInfo, ChannelType.ctSecsh, ChannelNumber, RecvWindowSize, MaxPacketsize);
					Channel.BelongToConnection = true;
					EventHandler.OnChannelReady();
					SendChannelOpenConfirmation(this, ChannelNumber, Channel.LocalChannelID, FParam.WindowSize, FParam.MaxPacketSize);
				}
				else {
					SendChannelOpenFailure(this, ChannelNumber, 1, "");
				}
			}
			catch (Exception cur) {
				SendChannelOpenFailure(this, ChannelNumber, /* SSH_OPEN_CONNECT_FAILED */ 2, "");
				Channel.Free();
			}
		}

		/// <summary>
		/// Handles an SSH global request (80) for tcpip-forward or cancel-tcpip-forward. The reply
		/// is success (81) or failure (82), and unknown request names get 82. A reply is always
		/// built but is transmitted only when the peer set want_reply.
		/// </summary>
		internal void ProcessRemotePortForwardingRequest(ISSHConnectionEventReceiver Receiver, TSSH2DataReader Reader)
		{
			string RequestType;
			bool WantReply;
			TPortForwardingCheckResult Result_ = default(TPortForwardingCheckResult);
			string BindHost;
			int BindPort;

			RequestType = Encoding.ASCII.GetString(Reader.ReadString());
			WantReply = Reader.ReadBool();
			Result_ = null;
			TSSH2DataStream Packet = new TSSH2DataStream();
			try {
				if (string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Stcpip_forward)) == 0) {
					BindHost = Encoding.ASCII.GetString(Reader.ReadString());
					BindPort = Reader.ReadInt32();
					Result_ = Receiver.CheckRemotePortForwardingRequest(BindHost, BindPort);
					if (Result_.Allowed) {
						Packet.WritePacketType(81);
						Receiver.EstablishRemotePortForwarding(BindHost, BindPort);
					}
					else {
						Packet.WritePacketType(82);
					}
				}
				else if (string.CompareOrdinal(RequestType, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Scancel_tcpip_forward)) == 0) {
					BindHost = Encoding.ASCII.GetString(Reader.ReadString());
					BindPort = Reader.ReadInt32();
					if (Receiver.CheckCancelRemotePortForwardingRequest(BindHost, BindPort)) {
						Packet.WritePacketType(81);
						Receiver.CancelRemotePortForwarding(BindHost, BindPort);
					}
					else {
						Packet.WritePacketType(82);
					}
				}
				else {
					Packet.WritePacketType(82);
				}
				if (WantReply) {
					TransmitPacket(Packet.Data, 0, Packet.DataLength);
				}
			}
			finally {
				Packet.Free();
				Result_.Free();
			}
		}

		/// <summary>
		/// Dispatches one packet received after authentication. It returns true when the packet was
		/// handled, and false for a disconnect or an unrecognized type. The order of the tests
		/// matters: a pending port-forwarding reply is claimed before the keepalive branch, and
		/// while an async key exchange runs, everything not claimed earlier goes to the exchanger,
		/// including KEXINIT (20).
		/// </summary>
		internal bool ProcessPacket(TSsh2Packet Packet)
		{	
			int PacketType;
			bool Result;

			TSSH2DataReader Reader = new TSSH2DataReader(Packet.Data);
			try {
				PacketType = Reader.ReadPacketType();

				if (PacketType == 1) {
					// Only the disconnect reason code is read, and it is discarded. The connection
					// is then marked closed locally.
					Reader.ReadInt32();
					PrepareConnectionClose();
					Result = false;
				}
				else if (FWaitingForPortForwardingResponse && (PacketType == 81 || PacketType == 82)) {
					if (PacketType == 81)
						FEventReceiver.OnSuccessRequest((byte)PacketType, Reader.Image);
					else if (PacketType == 82)
						FEventReceiver.OnFailureRequest((byte)PacketType, Reader.Image);
					FWaitingForPortForwardingResponse = false;
					Result = true;
				}
				else if (PacketType == 90) {
					ProcessPortForwardingRequest(EventReceiver, Reader);
					Result = true;
				}
				else if (PacketType == 80) {
					ProcessRemotePortForwardingRequest(EventReceiver, Reader);
					Result = true;
				}
				else if (PacketType >= 91 && PacketType <= 100) {
					TChannelEntry channel;
					int ChannelNumber = Reader.ReadInt32();
					// The lookup and dispatch run under FLockChannel so channel registration
					// cannot change mid-dispatch. Unknown channel numbers are dropped silently.
					ScUtils.Lock(FLockChannel);
					try {
						channel = GetChannelEntry(ChannelNumber);
						if (channel != null)
							((TSsh2Channel)channel.Channel).ProcessPacket(channel.Channel.EventReceiver, PacketType, 5 + Reader.Rest, Reader);
					}
					finally {
						ScUtils.Unlock(FLockChannel);
					}
					Result = true;
				}
				else if (PacketType == 2) {
					FEventReceiver.OnIgnoreMessage(Reader.ReadString());
					Result = true;
				}
				else if (FAsyncKeyExchanger != null) {
					FAsyncKeyExchanger.AsyncProcessPacket(Packet);
					Result = true;
				}
				else if (PacketType == 20) {
					// A KEXINIT from the peer starts a re-exchange using the current session ID.
					FAsyncKeyExchanger = FKeyExchangerClass.Create(this, FSessionID) as TKeyExchanger;
					FAsyncKeyExchanger.AsyncProcessPacket(Packet);
					Result = true;
				}
				else if (PacketType == 81 || PacketType == 82) {
					ResetAliveCount();
					FEventReceiver.OnUnknownMessage((byte)PacketType, Reader.Image);
					Result = false;
				}
				else {
					FEventReceiver.OnUnknownMessage((byte)PacketType, Reader.Image);
					Result = false;
				}
			}
			finally {
				Reader.Free();
			}

			return Result;
		}

		/// <summary>
		/// Each tick either sends a keepalive or, once the count exceeds AliveCountMax,
		/// disconnects. For example, with AliveCountMax 3 and no replies, ticks 1 to 3 send
		/// keepalives and tick 4 disconnects.
		/// </summary>
		internal void OnTimer(object Sender)
		{
			FServerAliveCount++;
			if (FServerAliveCount > Param.AliveCountMax) {
				Disconnect(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.STimeoutSession));
				ResetAliveCount();
			}
			else {
				SendAlive();
			}
		}

		internal void ResetAliveCount()
		{
			FServerAliveCount = 0;
		}

		/// <summary>
		/// Triggers a re-exchange once the sent bytes reach RekeyLimitSize; a limit of 0 or less
		/// disables this. For example, with a limit of 1000, sends of 600 and then 500 reach 1100,
		/// so the count drops to 0 and ReexchangeKeys runs.
		/// </summary>
		protected internal void AddData(long Value)
		{
			FAllData += Value;
			if (Param.RekeyLimitSize > 0 && FAllData >= Param.RekeyLimitSize) {
				FAllData = 0;
				ReexchangeKeys();
			}
		}

		protected internal override TSsh2DataHandler GetDataHandler()
		{
			TSsh2DataHandler Result = FDataHandler;
			return Result;
		}

		/// <summary>
		/// The first key exchange runs synchronously with no session ID. If it fails, the stream is
		/// closed and arFailure is returned without authenticating. FClosed is cleared only after
		/// authentication returns. On any exception FStream is cleared and the exception is
		/// rethrown.
		/// </summary>
		protected internal override AuthenticationResult DoConnect(TAbstractSSHSocket s)
		{
			AuthenticationResult Result = default(AuthenticationResult);
			
			try {
				FStream = s;
				Debug.Assert(FStream != null);
				TKeyExchanger KeyExchanger = FKeyExchangerClass.Create(this, null) as TKeyExchanger;
				try {
					if (!KeyExchanger.SynchronousKexExchange()) {
						FStream.Close();
						FStream = null;
						Result = AuthenticationResult.arFailure;
						return Result;
					}
				}
				finally {
					KeyExchanger.Free();
				}
				Result = UserAuthentication();
				FClosed = false;
				EventReceiver.AfterConnect(this);
				FreeConnectionParam(this);
			}
			catch (Exception E) {
				FStream = null;
				throw;
			}

			return Result;
		}

		protected internal void AsyncReceivePacket(TSsh2Packet Packet)
		{
			// Resetting before processing makes Dispose block until this packet is done; the
			// finally block always signals the event again.
			FEvCanClose.Reset();
			try {
				ProcessPacket(Packet);
			}
			catch (Exception E) {
				// Errors raised after the connection has closed are swallowed rather than
				// reported.
				if (!FClosed) {
					FEventReceiver.OnError(this, E);
				}
			}
			finally {
				FEvCanClose.Set();
			}
		}

		/// <summary>
		/// Authenticates with the "none" method first. If that is not accepted, including when it
		/// returns a prompt, the configured method follows; a failure there throws inside
		/// SendUserAuthRequest.
		/// </summary>
		protected internal virtual AuthenticationResult UserAuthentication()
		{
			AuthenticationResult Result;
			
			RequestService(this, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sssh_userauth));
			Result = SendUserAuthRequest(this, true);
			if (Result != AuthenticationResult.arSuccess)
				Result = SendUserAuthRequest(this, false);

			return Result;
		}

		/// <summary>
		/// Stops the keepalive timer, drops all channels and sets FClosed. Close and Disconnect
		/// test FClosed, so their work runs only once.
		/// </summary>
		protected internal void PrepareConnectionClose()
		{
			Windows.KillTimer(FWindowHandle, 1);
			UnregisterAllChannels();
			FClosed = true;
		}

		/// <summary>
		/// Starts as the client side. The close event begins signaled so Dispose does not block if
		/// no packet was ever processed. The synchronized handler serves the blocking receives used
		/// during connect and authentication.
		/// </summary>
		public TSsh2Connection(System.Net.Sockets.Socket Sock, TSshConnectionParameter Param, ISSHConnectionEventReceiver r, string ServerVersion, string ClientVersion) : base(Param, r)
		{
			FConInfo.ServerVersionString = ServerVersion;
			FConInfo.ClientVersionString = ClientVersion;
			FConnectionSide = ConnectionSide.csClient;
			FKeyExchangerClass = TKeyExchanger.KeyExchangerClass.Instance;
			FAsyncKeyExchanger = null;

			FEvCanClose = new ManualResetEvent(true);

			FDataHandler = new TSsh2DataHandler(null, Sock);
			FDataHandler.Handler = new TSynchronizedSsh2PacketHandler();

			FWindowHandle = WinUtils.AllocateHWnd(new TWndMethod(WndProc));
		}

		/// <summary>
		/// Errors from Close are ignored during disposal. Waiting on FEvCanClose ensures an
		/// in-flight AsyncReceivePacket has finished before the event, the exchanger and the window
		/// are freed.
		/// </summary>
		public override void Dispose()
		{
			if (!Disposed_) {
				try {
					Close();
				}
				catch (Exception Ex) {
				}

				FEvCanClose.WaitOne();
				TObjectHelper.Free(FEvCanClose);
				object c = FAsyncKeyExchanger; SysUtils.FreeAndNil(ref c); FAsyncKeyExchanger = c as TKeyExchanger;
				FMAC = null;

				Windows.KillTimer(FWindowHandle, 1);
				WinUtils.DeallocateHWnd(FWindowHandle);
				FWindowHandle = System.IntPtr.Zero;
				base.Dispose();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Sends an SSH info response (61) with the answer count and each answer; a null Input is
		/// sent as zero answers. On failure it sends a fresh keyboard-interactive auth request with
		/// empty language and submethod strings and returns that outcome, which may be another
		/// prompt.
		/// </summary>
		public AuthenticationResult DoKeyboardInteractiveAuth(params string[] Input)
		{
			if (Input != null)
				Input = (string[])Input.Clone();

			TSSH2DataStream Packet = null;
			TSSH2DataStream Request = null;
			AuthenticationResult Result;
			
			try {
				Packet = new TSSH2DataStream();
				Packet.WritePacketType(61);
				Packet.Write(Input != null ? Input.Length : 0);
				int UpperBound = (Input != null ? Input.Length : 0) - 1;
				int i;
				for (i = 0; i <= UpperBound; i++) {
					Packet.Write(Input[i]);
				}
				TransmitPacket(Packet.Data, 0, Packet.DataLength);

				Result = ProcessAuthenticationResponse();
				if (Result == AuthenticationResult.arFailure) {
					Request = new TSSH2DataStream();
					Request.WritePacketType(50);
					Request.Write(FParam.UserName);
					Request.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sssh_connection));
					Request.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Skeyboard_interactive));
					Request.Write("");
					Request.Write("");
					
					TransmitPacket(Request.Data, 0, Request.DataLength);
					Result = ProcessAuthenticationResponse();
				}
			}
			finally {
				Packet.Free();
				Request.Free();
			}

			return Result;
		}

		public override TSshChannel ForwardPort(ISSHChannelEventReceiver Receiver, string Remote_Host, int Remote_Port, string Originator_Host, int Originator_Port)
		{
			// Each channel-opening and listening method first requires a global atom with this
			// fixed name to exist, and throws otherwise.
			if (Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED") == 0) {
				throw new Exception("SecureBridge Trial Edition requires the Delphi IDE");
			}
			// The channel is created before the request is sent because its LocalChannelID goes
			// into the request. If the send fails, the channel is freed and the exception
			// rethrown.
			TSshChannel Result = new TSsh2Channel(this, Receiver, Remote_Host, Remote_Port, ChannelType.ctPortForwarding);
			try {
				TSSH2DataStream Data = new TSSH2DataStream();
				try {
					// A direct-tcpip open carries the target host and port followed by the
					// originator host and port, after this side's window and maximum packet size.
					Data.WritePacketType(90);
					Data.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sdirect_tcpip));
					Data.Write(Result.LocalChannelID);
					Data.Write(FParam.WindowSize);
					Data.Write(FParam.MaxPacketSize);
					Data.Write(Remote_Host);
					Data.Write(Remote_Port);
					Data.Write(Originator_Host);
					Data.Write(Originator_Port);
					TransmitPacket(Data.Data, 0, Data.DataLength);
				}
				finally {
					Data.Free();
				}
			}
			catch (Exception E) {
				Result.Free();
				throw;
			}
			return Result;
		}

		public override TSshChannel ForwardedPort(ISSHChannelEventReceiver Receiver, string From_Host, int From_Port, string Originator_Host, int Originator_Port)
		{
			if (Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED") == 0) {
				throw new Exception("SecureBridge Trial Edition requires the Delphi IDE");
			}
			TSshChannel Result = new TSsh2Channel(this, Receiver, "", 0, ChannelType.ctPortForwarding);
			try {
				TSSH2DataStream Data = new TSSH2DataStream();
				try {
					Data.WritePacketType(90);
					// Same layout as ForwardPort, but with forwarded-tcpip and the forwarded-from
					// address. The channel is created with an empty host and port 0.
					Data.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sforwarded_tcpip));
					Data.Write(Result.LocalChannelID);
					Data.Write(FParam.WindowSize);
					Data.Write(FParam.MaxPacketSize);
					Data.Write(From_Host);
					Data.Write(From_Port);
					Data.Write(Originator_Host);
					Data.Write(Originator_Port);
					TransmitPacket(Data.Data, 0, Data.DataLength);
				}
				finally {
					Data.Free();
				}
			}
			catch (Exception E) {
				Result.Free();
				throw;
			}
			return Result;
		}

		public override void ListenForwardedPort(string Allowed_Host, int Bind_Port)
		{
			if (Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED") == 0) {
				throw new Exception("SecureBridge Trial Edition requires the Delphi IDE");
			}
			TSSH2DataStream Data = new TSSH2DataStream();
			try {
				Data.WritePacketType(80);
				Data.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Stcpip_forward));
				Data.Write(true);
				Data.Write(Allowed_Host);
				Data.Write(Bind_Port);
				// The flag is set before transmitting so that a reply processed on the receive
				// path right away is routed to the forwarding callbacks.
				FWaitingForPortForwardingResponse = true;
				TransmitPacket(Data.Data, 0, Data.DataLength);
			}
			finally {
				Data.Free();
			}
		}

		public override void CancelForwardedPort(string Host, int Port)
		{
			TSSH2DataStream Data = new TSSH2DataStream();
			try {
				Data.WritePacketType(80);
				Data.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Scancel_tcpip_forward));
				// want_reply is set to true in this cancel request.
				Data.Write(true);
				Data.Write(Host);
				Data.Write(Port);
				TransmitPacket(Data.Data, 0, Data.DataLength);
			}
			finally {
				Data.Free();
			}
		}

		public override TSshChannel OpenSession(ISSHChannelEventReceiver Receiver)
		{
			if (Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED") == 0) {
				throw new Exception("SecureBridge Trial Edition requires the Delphi IDE");
			}
			// A session open carries only the channel number, window size and maximum packet size.
			TSshChannel Result = new TSsh2Channel(this, Receiver, "", 0, ChannelType.ctSecsh);
			try {
				TSSH2DataStream Data = new TSSH2DataStream();
				try {
					Data.WritePacketType(90);
					Data.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Ssession));
					Data.Write(Result.LocalChannelID);
					Data.Write(FParam.WindowSize);
					Data.Write(FParam.MaxPacketSize);
					TransmitPacket(Data.Data, 0, Data.DataLength);
				}
				finally {
					Data.Free();
				}
			}
			catch (Exception E) {
				Result.Free();
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Writes one packet. If the stream is already closed it does nothing and counts nothing.
		/// Building and writing happen under FLockObject, so sequence numbers and cipher state
		/// advance in the same order the packets reach the stream. Byte counting, which may start a
		/// rekey, happens after the lock is released.
		/// </summary>
		public void InternalTransmitPacket(byte[] Payload, int Offset, int Length)
		{
			PayloadSegment C;
			C.Length = Length;
			C.Offset = Offset;
			C.Payload = Payload;
			Debug.Assert(FStream != null);
			if (!FStream.Closed) {
				ScUtils.Lock(FLockObject);
				try {
					TSsh2Packet p = BuildPacket(ref C, this);
					try {
						p.WriteTo(FStream, FEncCipher);
					}
					finally {
						p.Free();
					}
				}
				finally {
					ScUtils.Unlock(FLockObject);
				}
				AddData(C.Length);
			}
		}
		
		// This routine is the same as InternalTransmitPacket, except that
		// additional (ignorable) data may be sent along with the real data.
		public void TransmitPacket(byte[] Payload, int Offset, int Length)
		{
			byte[] RandomValue = null;

			InternalTransmitPacket(Payload, Offset, Length);
			// Ignorable messages are considered only once encryption is active and MsgIgnoreRate
			// is positive.
			if (FParam.MsgIgnoreRate > 0 && FEncCipher != null) {
				byte[] rtmp_RandomValue = RandomValue;
				byte[] rtmp_RandomValue_Dest = new byte[1];
				if (rtmp_RandomValue != null) {
					int rtmp_Length;
					if ((rtmp_Length = rtmp_RandomValue.Length) > 1) {
						rtmp_Length = 1;
					}
					if (rtmp_Length > 0) {
						Array.Copy(rtmp_RandomValue, rtmp_RandomValue_Dest, rtmp_Length);
					}
				}
				RandomValue = rtmp_RandomValue_Dest;
				FParam.Random.Random(ref RandomValue, 0, 1);
				// One random byte mod 101 gives a value from 0 to 100. For example, a byte of 200
				// gives 99, which a rate of 10 skips, while a byte of 5 sends the ignorable copy.
				RandomValue[0] = Convert.ToByte(RandomValue[0] % 101u);	// percentage
				if (RandomValue[0] <= FParam.MsgIgnoreRate) {
					SendIgnorableData(Payload, Offset, Length);
				}
			}
		}

		/// <summary>
		/// Blocking receive used before the callback handler is installed; it requires
		/// FDataHandler.Handler to be the synchronized handler. If the queue is empty it waits up
		/// to TimeoutMSec. It throws on a handler error, a closed socket or a still-empty queue.
		/// Ignore (2) and debug (4) messages are reported, freed and skipped. Any other packet is
		/// returned, and the caller owns it.
		/// </summary>
		public TSsh2Packet ReceivePacket()
		{
			TSynchronizedSsh2PacketHandler Handler;
			TSSH2DataReader Reader;
			int PacketType;
			TSsh2Packet Result = default(TSsh2Packet);
			
			while (true) {
				Result = null;
				Handler = FDataHandler.Handler as TSynchronizedSsh2PacketHandler;
				if (!(Handler.HasPacket)) {
					Handler.Wait(Param.TimeoutMSec);
					if (Handler.State == ReceiverState.rsError) {
						throw new EScError(Handler.ErrorMessage);
					}
					if (Handler.State == ReceiverState.rsClosed) {
						throw new EScError(ScConsts.SSocketClosed);
					}
				}
				Result = Handler.PopPacket();
				if (Result == null) {
					throw new EScError(ScConsts.SNoPacket);
				}
				try {
					Reader = new TSSH2DataReader(Result.Data);
					try {
						PacketType = Reader.ReadPacketType();
						if (PacketType == 2) {
							if (FEventReceiver != null) {
								FEventReceiver.OnIgnoreMessage(Reader.ReadString());
							}
							object rtmp_Result = Result;
							SysUtils.FreeAndNil(ref rtmp_Result);
							Result = rtmp_Result as TSsh2Packet;
						}
						else if (PacketType == 4) {
							bool DisplayToUser = Reader.ReadBool();
							if (FEventReceiver != null) {
								FEventReceiver.OnDebugMessage(DisplayToUser, Reader.ReadString());
							}
							object rtmp_Result = Result;
							SysUtils.FreeAndNil(ref rtmp_Result);
							Result = rtmp_Result as TSsh2Packet;
						}
						else {
							break;
						}
					}
					finally {
						Reader.Free();
					}
				}
				catch (Exception E) {
					// On a parse failure the packet is freed before the exception propagates, so
					// the caller never receives it.
					object rtmp_Result = Result;
					SysUtils.FreeAndNil(ref rtmp_Result);
					Result = rtmp_Result as TSsh2Packet;
					throw;
				}
			}
			return Result;
		}

		/// <summary>
		/// Marks the connection closed first, then sends an SSH disconnect (1) with reason code 0,
		/// the message and an empty language tag, and flushes and closes the stream. It uses
		/// InternalTransmitPacket, so no ignorable message follows. Unlike Close it does not raise
		/// OnConnectionClosed.
		/// </summary>
		public override void Disconnect(string msg)
		{
			if (!FClosed) {
				PrepareConnectionClose();
				TSSH2DataStream Packet = new TSSH2DataStream();
				try {
					Packet.WritePacketType(1);
					Packet.Write((byte)0);
					Packet.Write(msg);
					Packet.Write("");
					InternalTransmitPacket(Packet.Data, 0, Packet.DataLength);
				}
				finally {
					Packet.Free();
				}
				Debug.Assert(FStream != null);
				FStream.Flush();
				FStream.Close();
			}
		}

		/// <summary>
		/// Closes without sending a disconnect message and raises OnConnectionClosed. Repeat calls
		/// do nothing because FClosed is already set.
		/// </summary>
		public override void Close()
		{
			if (!FClosed) {
				PrepareConnectionClose();
				FEventReceiver.OnConnectionClosed();
				Debug.Assert(FStream != null);
				FStream.Close();
			}
		}
		
		public override void SendIgnorableData(string msg)
		{
			TSSH2DataStream Packet = new TSSH2DataStream();
			try {
				Packet.WritePacketType(2);
				Packet.Write(msg);
				InternalTransmitPacket(Packet.Data, 0, Packet.DataLength);
			}
			finally {
				Packet.Free();
			}
		}

		/// <summary>
		/// The byte range is sent as one SSH string inside an ignore message (2).
		/// </summary>
		public override void SendIgnorableData(byte[] msg, int offset, int length)
		{
			TSSH2DataStream Packet = new TSSH2DataStream();
			try {
				Packet.WritePacketType(2);
				Packet.WriteAsString(msg, offset, length);
				InternalTransmitPacket(Packet.Data, 0, Packet.DataLength);
			}
			finally {
				Packet.Free();
			}
		}

		/// <summary>
		/// Sends a global request with want_reply true, so the peer answers with 81 or 82, which
		/// resets the alive count in ProcessPacket.
		/// </summary>
		public void SendAlive()
		{
			TSSH2DataStream Packet = new TSSH2DataStream();
			try {
				Packet.WritePacketType(80);
				Packet.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SKeepaliveCom));
				Packet.Write(true);
				InternalTransmitPacket(Packet.Data, 0, Packet.DataLength);
			}
			finally {
				Packet.Free();
			}
		}

		public void ReexchangeKeys()
		{
			// If a re-exchange is already under way its exchanger is reused instead of a second
			// one being created.
			if (FAsyncKeyExchanger == null) {
				FAsyncKeyExchanger = FKeyExchangerClass.Create(this, FSessionID) as TKeyExchanger;
			}
			FAsyncKeyExchanger.AsyncStartReexchange();
		}

		/// <summary>
		/// Replaces FSessionID with a new array the length of SessionID and copies it in; a null
		/// SessionID leaves an empty array. The new cipher and MAC take effect in the next
		/// BuildPacket.
		/// </summary>
		public void RefreshSendKeys(byte[] SessionID, ICryptoTransform tc, HashTransform tm)
		{
			int Len = SessionID != null ? SessionID.Length : 0;

			byte[] rtmp_FSessionID = FSessionID;
			int rtmp_Len = Len;
			int rtmp_Length;
			if (Len < 0) {
				rtmp_Len = 0;
			}
			byte[] rtmp_FSessionID_Dest = new byte[rtmp_Len];
			if ((Len > 0) && (rtmp_FSessionID != null)) {
				if ((rtmp_Length = rtmp_FSessionID.Length) > Len) {
					rtmp_Length = Len;
				}
				if (rtmp_Length > 0) {
					Array.Copy(rtmp_FSessionID, rtmp_FSessionID_Dest, rtmp_Length);
				}
			}
			FSessionID = rtmp_FSessionID_Dest;
			Buffer.BlockCopy(SessionID, 0, FSessionID, 0, Len);
			FEncCipher = tc;
			FMAC = tm;
		}

		public void RefreshRecvKeys(ICryptoTransform rc, HashTransform rm)
		{
			// With CheckMACError off, the receive side decrypts but is given no MAC to verify.
			if (FParam.CheckMACError) {
				FDataHandler.SetCipher(rc, rm);
			}
			else {
				FDataHandler.SetCipher(rc, null);
			}
			// Freeing the exchanger ends the re-exchange, so ProcessPacket stops routing unclaimed
			// packets to it.
			object c = FAsyncKeyExchanger; SysUtils.FreeAndNil(ref c); FAsyncKeyExchanger = c as TKeyExchanger;
		}

		/// <summary>
		/// Sends a service request (5) and expects a service accept (6) naming the same service.
		/// Any other reply type, or a different name, throws.
		/// </summary>
		private static void RequestService([In]TSsh2Connection Self, [In]string ServiceName)
		{
			TSSH2DataStream Packet;
			TSSH2DataReader Reader = null;
			string NewServiceName;

			Packet = new TSSH2DataStream();
			try {
				Packet.WritePacketType(5);
				Packet.Write(ServiceName);
				Self.TransmitPacket(Packet.Data, 0, Packet.DataLength);
				TSsh2Packet Packet2 = Self.ReceivePacket();
				byte[] Data2;
				try {
					Data2 = Packet2.Data;
				}
				finally {
					Packet2.Free();
				}
				Reader = new TSSH2DataReader(Data2);
				int PacketType = Reader.ReadPacketType();
				if (PacketType != 6) {
					throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScConsts.SSEstablishmentFailed, new object[] { PacketType });
				}
				NewServiceName = Encoding.ASCII.GetString(Reader.ReadString());
			}
			finally {
				Packet.Free();
				Reader.Free();
			}
			if (string.CompareOrdinal(ServiceName, NewServiceName) != 0) {
				throw new EScError(ScConsts.SProtocolErr);
			}
		}

		/// <summary>
		/// Sends one user-auth request (50). When First is true it uses the "none" method.
		/// Otherwise it uses the password method, or the public-key method when AuthenticationType
		/// is not password. A failure on the first call is returned; a failure on the second throws
		/// SAuthFailed.
		/// </summary>
		private static AuthenticationResult SendUserAuthRequest([In]TSsh2Connection Self, bool First)
		{
			TSSH2DataStream Packet;
			TSSH2DataStream SendData = null;
			TSSH2DataStream Signstr = null;
			string ConnectionService = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Sssh_connection);
			AuthenticationResult Result;
		
			Packet = new TSSH2DataStream();
			try {
				Packet.WritePacketType(50);
				Packet.Write(Self.FParam.UserName);
				Packet.Write(ConnectionService);
				if (First) {
					Packet.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SNone));
				}
				else if (Self.FParam.AuthenticationType == AuthenticationType.atPassword) {
					Packet.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Spassword));
					Packet.Write(false);
					Packet.Write(Self.FParam.Password);
				}
				else {
					if (Self.FParam.ClientKey == null) {
						throw new EScError(ScConsts.SKeyNotFound);
					}
					// The signed blob is the session ID as an SSH string followed by the same
					// request fields with has-signature true. The packet then carries the
					// algorithm name, the key blob and the signature wrapped with its algorithm
					// name.
					Self.FParam.ClientKey.Ready = true;
					SendData = new TSSH2DataStream();
					SendData.WriteAsString(Self.FSessionID);
					SendData.WritePacketType(50);
					SendData.Write(Self.FParam.UserName);
					SendData.Write(ConnectionService);
					SendData.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Spublickey));
					SendData.Write(true);
					SendData.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, Self.FParam.ClientKey.Algorithm));
					SendData.WriteAsString(TScKeyUtils.GetSSHKeyData(TScKeyUtils.KeyUtilsFactory.Instance, Self.FParam.ClientKey));
					Signstr = new TSSH2DataStream();
					Signstr.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, Self.FParam.ClientKey.Algorithm));
					Signstr.WriteAsString(Self.FParam.ClientKey.Sign(SendData.ToByteArray()));
					Packet.Write(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.Spublickey));
					Packet.Write(true);
					Packet.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, Self.FParam.ClientKey.Algorithm));
					Packet.WriteAsString(TScKeyUtils.GetSSHKeyData(TScKeyUtils.KeyUtilsFactory.Instance, Self.FParam.ClientKey));
					Packet.WriteAsString(Signstr.ToByteArray());
				}
				Self.TransmitPacket(Packet.Data, 0, Packet.DataLength);
			}
			finally {
				Packet.Free();
				SendData.Free();
				Signstr.Free();
			}
			Result = Self.ProcessAuthenticationResponse();
			if (Result == AuthenticationResult.arFailure && First == false) {
				throw new EScError(ScConsts.SAuthFailed);
			}

			return Result;
		}

		/// <summary>
		/// Channel open failure (92): recipient channel, reason code, description and an empty
		/// language tag.
		/// </summary>
		private static void SendChannelOpenFailure([In]TSsh2Connection Self, int RemoteChannelID, int code, string description)
		{
			TSSH2DataStream Data;
			
			Data = new TSSH2DataStream();
			try {
				Data.WritePacketType(92);
				Data.Write(RemoteChannelID);
				Data.Write(code);
				Data.Write(description);
				Data.Write("");
				Self.TransmitPacket(Data.Data, 0, Data.DataLength);
			}
			finally {
				Data.Free();
			}
		}
		
		/// <summary>
		/// Channel open confirmation (91): the peer's channel, this side's channel, then the window
		/// and packet size being advertised.
		/// </summary>
		private static void SendChannelOpenConfirmation([In]TSsh2Connection Self, int RemoteChannelID, int LocalChannelID, int WindowSize, int MaxPacketSize)
		{
			TSSH2DataStream Data;
			
			Data = new TSSH2DataStream();
			try {
				Data.WritePacketType(91);
				Data.Write(RemoteChannelID);
				Data.Write(LocalChannelID);
				Data.Write(WindowSize);
				Data.Write(MaxPacketSize);
				Self.TransmitPacket(Data.Data, 0, Data.DataLength);
			}
			finally {
				Data.Free();
			}
		}

		/// <summary>
		/// Block size is 8 before any cipher is set, otherwise the cipher's output block size. The
		/// MAC length is 0 while FMAC is null. A sequence number is consumed for every packet, even
		/// without a MAC, so numbering stays in step with the peer. Callers hold FLockObject.
		/// </summary>
		private static TSsh2Packet BuildPacket([In]ref PayloadSegment C, [In]TSsh2Connection Self)
		{
			int Size;
			if (Self.FEncCipher == null) {
				Size = 8;
			}
			else {
				Size = Self.FEncCipher.OutputBlockSize;
			}
			int MACSize;
			if (Self.FMAC == null) {
				MACSize = 0;
			}
			else {
				MACSize = Self.FMAC.Size;
			}
			TSsh2Packet Result = TSsh2Packet.FromPlainPayload(TSsh2Packet.PacketClassRef.Instance, C.Payload, C.Offset, C.Length, Size, MACSize, Self.FParam.Random);
			int SeqNum = NextSequenceNumber(Self);
			try {
				if (!(Self.FMAC == null)) {
					Result.CalcHash(Self.FMAC, SeqNum);
				}
			}
			catch (Exception E) {
				object c = Result; SysUtils.FreeAndNil(ref c); Result = c as TSsh2Packet;
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Returns the current number and then increments it, so the first packet uses the value
		/// FSequence started with.
		/// </summary>
		private static int NextSequenceNumber([In]TSsh2Connection Self)
		{
			int Result = Self.FSequence;
			Self.FSequence = Self.FSequence + 1;
			return Result;
		}
	}
}
