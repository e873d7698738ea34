/*
 * Implements one SSH version 2 channel over a shared connection. Outgoing channel messages are
 * built in a reusable write stream and handed to the connection, and ProcessPacket dispatches
 * incoming channel messages to an event receiver. Session and local-to-remote forwarding channels
 * opened here start in negotiation, so ProcessPacket routes their first message to
 * EstablishSession or ReceivePortForwardingResponse; channels opened by the peer start
 * established. Flow control uses two windows: Transmit spends the send window and blocks on an
 * event when it runs out, while ProcessPacket refills it from window-adjust messages and tops up
 * the receive window by sending adjustments.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

using Borland.Vcl;
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using JallaRel.SecureBridge;

namespace JallaRel.SecureBridge
{
	// TSsh2Channel
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSH2Channel")]
	public partial class TSsh2Channel : TSshChannel, IDisposable
	{
		/// <summary>
		/// Bytes the peer may still send before it needs an adjustment; starts at the connection's
		/// WindowSize and ProcessPacket reduces it by each incoming packet's data length.
		/// </summary>
		internal int FRecvWindowSize;            // [out] (in bytes)
		/// <summary>
		/// Grows on window-adjust messages and shrinks after each chunk Transmit sends; stays zero
		/// on a locally opened channel until the peer confirms it.
		/// </summary>
		internal int FSendWindowSize;            // [in] how many bytes we can send
		/// <summary>
		/// Upper bound on the data carried by one outgoing data message, taken from the peer's open
		/// or confirmation.
		/// </summary>
		internal int FSendMaxPacketSize;         // [in]
		/// <summary>
		/// Set by the constructors from the channel type: Session and ForwardedLocalToRemote start
		/// at 1, Shell at 3, other types and peer-opened channels at 0.
		/// </summary>
		internal int FNegotiationStatus;
		// 0 - Session established
		// 1 - Negotiation in progress
		// 3 - Session is not established yet       

		internal TSSH2DataStream FWriteStream;
		/// <summary>
		/// Signalled when the send window may have grown; Transmit waits on it and resets it
		/// itself, because a manual-reset event stays signalled otherwise.
		/// </summary>
		internal ManualResetEvent FNewWindowAdjust;       // New window dimension received

		internal TCriticalSection FLockChannel;

		/// <summary>
		/// Sends the stream's first DataLength bytes through the connection, which must be a
		/// TSsh2Connection, then clears the stream for the next message.
		/// </summary>
		internal void TransmitPacket(TSSH2DataStream Stream)
		{
			if (FConnection != null)
				((TSsh2Connection)FConnection).TransmitPacket(Stream.Data, 0, Stream.DataLength);
			else
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SConnNotDefined"));

			Stream.Clear();
		}

		/// <summary>
		/// Handles the peer's answer to a forwarding open. On confirmation it stores the peer's
		/// channel id, initial send window and packet limit, marks the session established,
		/// notifies the receiver and signals the window event so a waiting Transmit can proceed. A
		/// refusal or any other message type is reported to the receiver and closes the channel.
		/// </summary>
		internal void ReceivePortForwardingResponse(ISSHChannelEventReceiver Receiver, int pt, TSSH2DataReader Reader)
		{
			// Only valid while negotiation is in progress (status 1); otherwise nothing is read
			// from the message.
			if (FNegotiationStatus != 1)
			{
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Channel.pas", 457);
				return;
			}

			switch (pt)
			{
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_OPEN_CONFIRMATION:
					FRemoteID = Reader.ReadInt32();
					FSendWindowSize = Reader.ReadInt32();
					FSendMaxPacketSize = Reader.ReadInt32();

					FNegotiationStatus = 0;
					Receiver.OnChannelReady();

					FNewWindowAdjust.Set();
					break;
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_OPEN_FAILURE:
					{
						Reader.ReadInt32();    // reason code
						// The failure description is decoded as ASCII and becomes the receiver's
						// error text.
						string data = Encoding.ASCII.GetString(Reader.ReadString());
						Receiver.OnChannelError(null, data);
						Close();
						break;
					}
				default:
					Receiver.OnChannelError(null, Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SChannelFailed"), pt));
					Close();
					break;
			}
		}

		/// <summary>
		/// Same handling as ReceivePortForwardingResponse for a session channel, except that the
		/// window event is not signalled on confirmation.
		/// </summary>
		internal void EstablishSession(ISSHChannelEventReceiver Receiver, int pt, TSSH2DataReader Reader)
		{
			if (FNegotiationStatus != 1)
			{
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Channel.pas", 491);
				return;
			}

			switch (pt)
			{
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_OPEN_CONFIRMATION:
					FRemoteID = Reader.ReadInt32();
					FSendWindowSize = Reader.ReadInt32();
					FSendMaxPacketSize = Reader.ReadInt32();

					FNegotiationStatus = 0;
					Receiver.OnChannelReady();
					break;
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_OPEN_FAILURE:
					{
						Reader.ReadInt32();    // reason code
						string data = Encoding.ASCII.GetString(Reader.ReadString());
						Receiver.OnChannelError(null, data);
						Close();
						break;
					}
				default:
					Receiver.OnChannelError(null, Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SChannelFailed"), pt));
					Close();
					break;
			}
		}

		/// <summary>
		/// Creates a channel opened from this side towards ToHost and ToPort; the send window,
		/// packet limit and remote id stay zero until the peer's confirmation fills them in.
		/// </summary>
		public TSsh2Channel(TSshConnection con, ISSHChannelEventReceiver r, [In] string ToHost, [In] int ToPort, JallaRel.SecureBridge.ChannelType chType)
			: base(con, r, chType)
		{
			FRecvWindowSize = con.Param.WindowSize;
			FSendWindowSize = 0;
			FSendMaxPacketSize = 0;
			FRemoteID = 0;

			FNewWindowAdjust = new ManualResetEvent(false);
			FLockChannel = new TCriticalSection();

			if (chType == JallaRel.SecureBridge.ChannelType.Shell)
				FNegotiationStatus = 3;
			else if (chType == JallaRel.SecureBridge.ChannelType.ForwardedLocalToRemote)
				FNegotiationStatus = 1;
			else if (chType == JallaRel.SecureBridge.ChannelType.Session)
				FNegotiationStatus = 1;
			else
				FNegotiationStatus = 0;

			FWriteStream = new TSSH2DataStream();

			FChannelInfo = new TScSSHChannelInfo(con.Param.ConnectionInfo, ToHost, ToPort);
			FTerminalInfo = new TScTerminalInfo();

			// When a BeforeChannelConnect handler is set, the channel info is passed to SetRemote
			// with true and then to the handler, together with a Cancel flag that starts false.
			if (con.Param.get_BeforeChannelConnect() != null)
			{
				bool Cancel = false;
				TScSSHChannelInfoUtils.SetRemote(TScSSHChannelInfoUtils.ChannelInfoRef.tj, FChannelInfo, true);
				con.Param.get_BeforeChannelConnect()(this, FChannelInfo, ref Cancel);
			}
		}

		/// <summary>
		/// Creates a channel the peer opened, so its id, packet limit and initial send window come
		/// from the peer's open message and no negotiation follows.
		/// </summary>
		public TSsh2Channel(TSshConnection con, ISSHChannelEventReceiver r, TScSSHChannelInfo ci, JallaRel.SecureBridge.ChannelType chType, int Remote_Id, int MaxPacketSize, int InitWindowSize)
			: base(con, r, chType)
		{
			FRecvWindowSize = con.Param.WindowSize;
			FNewWindowAdjust = new ManualResetEvent(false);
			FLockChannel = new TCriticalSection();

			// Only ForwardedRemoteToLocal and Session channels are expected to be opened by the
			// peer.
			if ((chType != JallaRel.SecureBridge.ChannelType.ForwardedRemoteToLocal) && (chType != JallaRel.SecureBridge.ChannelType.Session))
			{
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Channel.pas", 112);
			}

			FNegotiationStatus = 0;
			FRemoteID = Remote_Id;
			FSendWindowSize = InitWindowSize;
			FSendMaxPacketSize = MaxPacketSize;

			FWriteStream = new TSSH2DataStream();

			FChannelInfo = ci;

			FTerminalInfo = new TScTerminalInfo();
		}

		#region IDisposable Members

		/// <summary>
		/// Lets Dispose run its body once; later calls do nothing.
		/// </summary>
		protected internal bool Disposed_;

		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				// Detaches from the connection and removes the channel from its registry by local
				// id before the stream, event, info objects and lock are freed.
				BelongToConnection = false;
				if (FConnection != null)
					FConnection.UnregisterChannel(FLocalID, false);

				FWriteStream.Free();
				TObjectHelper.Free(FNewWindowAdjust);

				FChannelInfo.Free();
				FTerminalInfo.Free();
				FLockChannel.Free();
				Disposed_ = true;
			}
		}

		#endregion

		/// <summary>
		/// Sends length bytes from offset as data messages and returns how many went out. Each
		/// chunk is the smallest of the packet limit, the send window and what is left: with a
		/// 32768 limit, a 50000 window and 100000 bytes it sends 32768, then 17232, then waits for
		/// more window. Returns 0 when the channel is closed or length is not positive.
		/// </summary>
		public override int Transmit([In] byte[] Data, int offset, int length)
		{
			int tmp;
			int res = 0;

			if (!IsClosed && (length > res))
			{
				do
				{
					// With no window left it waits up to Timeout for a window signal and throws on
					// timeout; after each wake-up the event is reset and the window checked again.
					while (FSendWindowSize <= 0)
					{
						if (!FNewWindowAdjust.WaitOne(Timeout, false))
							throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:STimeoutSession"));
						else
							FNewWindowAdjust.Reset();
					}

					tmp = Math.Min(FSendMaxPacketSize, FSendWindowSize);
					tmp = Math.Min(tmp, length - res);

					FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_DATA);
					FWriteStream.Write(FRemoteID);
					FWriteStream.WriteAsString(Data, offset + res, tmp);

					try
					{
						TransmitPacket(FWriteStream);
					}
					catch (SocketException)
					{
						// A socket error ends the loop, so the result counts only the chunks sent
						// before it.
						break;
					}

					res += tmp;

					// The decrement is locked because ProcessPacket adds to the same field when
					// window adjustments arrive.
					ScUtils.Lock(FLockChannel);
					FSendWindowSize -= tmp;
					ScUtils.Unlock(FLockChannel);

				}
				while (length > res);
			}

			return res;
		}

		/// <summary>
		/// Tells the peer no more data will follow; does nothing once the channel is closed.
		/// </summary>
		public override void SendEOF()
		{
			if (!IsClosed)
			{
				FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_EOF);
				FWriteStream.Write(FRemoteID);
				TransmitPacket(FWriteStream);
			}
		}

		/// <summary>
		/// Sends a close message at most once; the channel is marked closed and the event receiver
		/// closed in the finally block, so this holds even when sending throws.
		/// </summary>
		public override void Close()
		{
			ScUtils.Lock(FLockChannel);
			try
			{
				if (IsClosed)
					return;

				try
				{
					FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_CLOSE);
					FWriteStream.Write(FRemoteID);
					TransmitPacket(FWriteStream);
				}
				finally
				{
					FClosed = true;
					EventReceiver.Close();
				}
			}
			finally
			{
				ScUtils.Unlock(FLockChannel);
			}
		}

		/// <summary>
		/// Each request below writes the request name, a want-reply flag and then its own fields,
		/// addressed to the peer's channel id.
		/// </summary>
		public void SendEnvironmentVariable([In] string Name, [In] string Value)
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("env");
			FWriteStream.Write(false);       // No reply

			FWriteStream.Write(Name);
			FWriteStream.Write(Value);

			TransmitPacket(FWriteStream);
		}

		/// <summary>
		/// Asks for a reply, with Time written as the break length.
		/// </summary>
		public void SendBreak(int Time)
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("break");
			FWriteStream.Write(true);       // Want reply

			FWriteStream.Write(Time);

			TransmitPacket(FWriteStream);
		}

		public void SendAlive()
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SKeepaliveCom"));
			FWriteStream.Write(true);       // Want reply

			TransmitPacket(FWriteStream);
		}

		/// <summary>
		/// Requests a pseudo terminal of the given type and size; the terminal modes go out as an
		/// empty string.
		/// </summary>
		public void SendTerminalReq(TScTerminalInfo TerminalInfo)
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("pty-req");
			FWriteStream.Write(false);       // No reply

			FWriteStream.Write(TerminalInfo.TerminalType);
			FWriteStream.Write(TerminalInfo.Rows);
			FWriteStream.Write(TerminalInfo.Cols);
			FWriteStream.Write(TerminalInfo.Width);
			FWriteStream.Write(TerminalInfo.Height);
			FWriteStream.Write("");       // No terminal modes

			TransmitPacket(FWriteStream);
		}

		public void SendShell()
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("shell");
			FWriteStream.Write(false);       // No reply

			TransmitPacket(FWriteStream);
		}

		public void SendExec([In] string Command)
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("exec");
			FWriteStream.Write(false);       // No reply

			FWriteStream.Write(Command);

			TransmitPacket(FWriteStream);
		}

		public void SendExitStatus(int Status)
		{
			FWriteStream.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST);
			FWriteStream.Write(FRemoteID);
			FWriteStream.Write("exit-status");
			FWriteStream.Write(false);       // No reply

			FWriteStream.Write(Status);
			TransmitPacket(FWriteStream);
		}

		/// <summary>
		/// Handles one incoming channel message of type pt from a reader positioned after the
		/// recipient channel id. Data_Length is charged against the receive window first, whatever
		/// the type.
		/// </summary>
		public void ProcessPacket(ISSHChannelEventReceiver Receiver, int pt, int Data_Length, TSSH2DataReader re)
		{
			string stype;
			string s;
			byte reply_code;
			TSSH2DataStream Reply;

			FRecvWindowSize -= Data_Length;

			// While negotiating, forwarding and session channels hand the message to their
			// negotiation method and set pt to 0 so the switch skips it; a Shell channel at status
			// 3 matches neither branch and goes on to the switch.
			if (FNegotiationStatus != 0)
			{
				if (FType == JallaRel.SecureBridge.ChannelType.ForwardedLocalToRemote)
				{
					ReceivePortForwardingResponse(Receiver, pt, re);
					pt = 0;
				}
				else if (FType == JallaRel.SecureBridge.ChannelType.Session)
				{
					EstablishSession(Receiver, pt, re);
					pt = 0;
				}
			}

			// Sends window adjustments of WindowSize each until the receive window is positive;
			// with WindowSize 32768 and a window of -40000, two are sent, leaving 25536.
			if (FRecvWindowSize <= 0)
			{
				Reply = new TSSH2DataStream();
				try
				{
					while (FRecvWindowSize <= 0)
					{
						Reply.WritePacketType((byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_WINDOW_ADJUST);
						Reply.Write(FRemoteID);
						Reply.Write(FConnection.Param.WindowSize);

						TransmitPacket(Reply);

						FRecvWindowSize += FConnection.Param.WindowSize;
					}
				}
				finally
				{
					Reply.Free();
				}
			}

			switch (pt)
			{
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_WINDOW_ADJUST:
					{
						ScUtils.Lock(FLockChannel);
						try
						{
							// The added amount is applied under the lock, then the event wakes any
							// Transmit waiting for window.
							FSendWindowSize += re.ReadInt32();
						}
						finally
						{
							ScUtils.Unlock(FLockChannel);
						}
						FNewWindowAdjust.Set();
						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_DATA:
					{
						int LData = re.ReadInt32();
						// LData is the data length; the receiver gets the reader's buffer starting
						// at its current offset.
						Receiver.OnData(re.Image, re.Offset, LData);
						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_EXTENDED_DATA:
					{
						Receiver.OnExtendedData(re.ReadInt32(), re.ReadString());
						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_REQUEST:
					{
						stype = Encoding.ASCII.GetString(re.ReadString());
						bool reply = re.ReadBool();
						// Requests are refused by default; only pty-req, and shell or exec on
						// Session channels, are answered with success.
						reply_code = (byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_FAILURE;

						if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(stype, "env") == 0)
						{
							// The name and value are read and the request refused: a peer's variable must
							// not be set in this whole process, and the session's process takes its
							// environment from the user's profile, not from this process.
							re.ReadString();
							re.ReadString();
						}
						else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(stype, "pty-req") == 0)
						{
							// The terminal settings are kept for a later shell or exec request;
							// the trailing mode string is left unread.
							FTerminalInfo.TerminalType = Encoding.ASCII.GetString(re.ReadString());
							FTerminalInfo.Rows = re.ReadInt32();
							FTerminalInfo.Cols = re.ReadInt32();
							FTerminalInfo.Width = re.ReadInt32();
							FTerminalInfo.Height = re.ReadInt32();

							reply_code = (byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_SUCCESS;
						}
						else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(stype, "exit-status") == 0)
							re.ReadInt32();
						else if (FType == JallaRel.SecureBridge.ChannelType.Session)
						{
							if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(stype, "shell") == 0)
							{
								// A shell request starts a session with no command through the
								// connection's event receiver, with the connection's user name and
								// password; the channel then stops belonging to the connection.
								Connection.EventReceiver.EstablishSession(this, FTerminalInfo,
										Connection.Param.UserName, Connection.Param.Password, "");
								BelongToConnection = false;

								reply_code = (byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_SUCCESS;
							}
							else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(stype, "exec") == 0)
							{
								// Exec works the same way but passes the command text read from
								// the request.
								s = Encoding.ASCII.GetString(re.ReadString());
								Connection.EventReceiver.EstablishSession(this, FTerminalInfo,
										Connection.Param.UserName, Connection.Param.Password, s);
								BelongToConnection = false;

								reply_code = (byte)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_SUCCESS;
							}
						}

						// A reply carrying the chosen code and the peer's channel id is sent only
						// when the peer asked for one.
						if (reply != false)
						{
							Reply = new TSSH2DataStream();
							try
							{
								Reply.Write(reply_code);
								Reply.Write(FRemoteID);
								TransmitPacket(Reply);
							}
							finally
							{
								Reply.Free();
							}
						}

						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_EOF:
					{
						Receiver.OnChannelEOF();
						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_CLOSE:
					{
						// Close sends this side's close unless already closed; the channel is then
						// removed from the connection and the receiver told.
						Close();
						if (FConnection != null)
							FConnection.UnregisterChannel(FLocalID, false);

						Receiver.OnChannelClosed();
						break;
					}
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_SUCCESS:
				case (int)JallaRel.SecureBridge.SSHPacketType.SSH2_MSG_CHANNEL_FAILURE:
					{
						// Both outcomes go to one receiver call, with pt telling them apart and
						// the rest of the message as payload.
						Receiver.OnChannelSuccess((byte)pt, re.Image, re.Offset, re.Rest);
						break;
					}
				default:
					// pt is 0 only after a negotiation message, which must not reach the receiver
					// a second time.
					if (pt != 0)
						Receiver.OnMiscPacket((byte)pt, re.Image, re.Offset, re.Rest);
					break;
			}
		}
	}
}
