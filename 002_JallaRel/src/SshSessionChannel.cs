internal partial class SshSessionChannel : LogTarget
{
	protected int initialWindow;
	protected int remoteWindow;
	protected int packetSize;
	protected int mode;
	private PacketBuffer writer;

	public SshSessionChannel(ConnectionContext context, IStreamWriter output, TransferMode transfer) : base(context, output, transfer)
	{
		// Both window counters start at the configured maximum packet size, and that size is also
		// the amount added by each window adjustment.
		remoteWindow = initialWindow = context.GetSettings().GetMaxPacketSize();
		// Unbuffered and Streamed map to mode 1, Buffered to 3 and anything else to 0.
		// ProcessMessage only checks for mode 1.
		switch(transfer)
		{
			default:
				mode = 0;
				break;
			case TransferMode.Unbuffered:
			case TransferMode.Streamed:
				mode = 1;
				break;
			case TransferMode.Buffered:
				mode = 3;
				break;
		}
		writer = new PacketBuffer();
	}

	/// <summary>
	/// This constructor always uses mode 0, so incoming messages are handled in the shared switch
	/// whatever the transfer mode is.
	/// </summary>
	public SshSessionChannel(ConnectionContext context, IStreamWriter output, TransferMode transfer, int localChannelID, int packetSize) : base(context, output, transfer)
	{
		remoteWindow = initialWindow = context.GetSettings().GetMaxPacketSize();
		this.localChannelID = localChannelID;
		this.packetSize = packetSize;
		mode = 0;
		writer = new PacketBuffer();
	}
	/// <summary>
	/// All senders reuse one buffer. WritePacket resets it after sending, so each packet starts
	/// empty.
	/// </summary>
	public override void SendData(byte[] data)
	{
		writer.Write(MessageType.ChannelData);
		writer.Write(localChannelID);
		writer.Write(data);
		WritePacket(writer);
	}

	public override void SendDataRange(byte[] data, int offset, int length)
	{
		writer.Write(MessageType.ChannelData);
		writer.Write(localChannelID);
		writer.Write(data, offset, length);
		WritePacket(writer);
	}

	public override void SendEof()
	{
		// Once the cipher is closed, EOF and close are silently skipped rather than written.
		if(packetCipher.IsClosed())
			return;
		writer.Write(MessageType.ChannelEof);
		writer.Write(localChannelID);
		WritePacket(writer);
	}

	public override void SendClose()
	{
		if(packetCipher.IsClosed())
			return;
		writer.Write(MessageType.ChannelClose);
		writer.Write(localChannelID);
		WritePacket(writer);
	}

	public void SendEnvironment(string command, string env)
	{
		writer.Write(MessageType.ChannelRequest);
		writer.Write(localChannelID);
		writer.Write("env");
		((IPacketBuffer)writer).Write(false);
		writer.Write(command);
		writer.Write(env);
		WritePacket(writer);
	}

	public void SendBreak(int breakLength) 
	{
		writer.Write(MessageType.ChannelRequest);
		writer.Write(localChannelID);
		writer.Write("break");
		((IPacketBuffer)writer).Write(true);
		writer.Write(breakLength);
		WritePacket(writer);
	}
	internal void ProcessMessage(IStreamWriter output, MessageType code, int dataRemaining, PacketReader readBuffer)
	{
		// Received data is charged against the window. When the window drops to the initial size
		// or below, adjustments of initialWindow are sent until it is above that size again.
		// Example: 32768 minus 1000 gives 31768, so one adjust of 32768 is sent and the window
		// becomes 64536.
		remoteWindow -= dataRemaining;
		if (remoteWindow <= initialWindow)
		{
			PacketBuffer writer1 = new PacketBuffer();
			while (remoteWindow <= initialWindow)
			{
				writer1.Write(MessageType.ChannelWindowAdjust);
				writer1.Write(localChannelID);
				writer1.Write(initialWindow);
				WritePacket(writer1.ToArray());
				remoteWindow += initialWindow;
			}
		}
		// A window adjust carries only its increment, which is read and discarded.
		if (code == MessageType.ChannelWindowAdjust)
		{
			readBuffer.ReadInt32();
			return;
		}
		// In mode 1, Streamed and Unbuffered go to their own handlers. Any other transfer mode
		// drops the message.
		if (mode == 1)
		{
			if (transferMode == TransferMode.Streamed)
			{
				ProcessStreamedMessage(output, code, readBuffer);
				return;
			}
			if (transferMode == TransferMode.Unbuffered)
			{
				ProcessUnbufferedMessage(output, code, readBuffer);
				return;
			}
			return;
		}
		switch (code)
		{
		case MessageType.ChannelData:
		{
			int num1 = readBuffer.ReadInt32();
			// The declared length is checked against the unread bytes before the payload is copied
			// to output.
			if (num1 < 0 || num1 > readBuffer.GetRemaining())
				throw new System.IO.IOException("Invalid channel data length");
			output.WriteBlock(readBuffer.GetData(), readBuffer.GetOffset(), num1);
			break;
		}
		case MessageType.ChannelExtendedData:
		{
			int num2 = readBuffer.ReadInt32();
			byte[] data = readBuffer.ReadByteString();
			output.WriteIndexed(num2, data);
			break;
		}
		case MessageType.ChannelEof:
			output.Commit();
			break;
		case MessageType.ChannelClose:
			// Close unregisters the channel and resets the output.
			packetCipher.UnregisterChannel(channelNumber);
			output.Reset();
			break;
		case MessageType.ChannelRequest:
		{
			string request = MacVerifier.GetString(readBuffer.ReadByteString());
			bool wantReply = readBuffer.ReadBoolean();
			// exit-status is consumed without a reply, even when a reply was requested.
			if (request == "exit-status")
			{
				readBuffer.ReadInt32();
				return;
			}
			if (wantReply)
			{
				PacketBuffer reply = new PacketBuffer();
				((IPacketBuffer)reply).Write((byte)100);
				reply.Write(localChannelID);
				WritePacket(reply.ToArray());
			}
			break;
		}
		case MessageType.ChannelSuccess:
		case MessageType.ChannelFailure:
			output.WriteTagged((byte)code, readBuffer.GetData(), readBuffer.GetOffset(), readBuffer.GetRemaining());
			break;
		default:
			output.WriteTagged((byte)code, readBuffer.GetData(), readBuffer.GetOffset(), readBuffer.GetRemaining());
			break;
		}
	}

	private void WritePacket(PacketBuffer writer)
	{
		((LogRouter)(object)packetCipher).WritePacket(writer.ToArray());
		// Reset keeps the shared buffer clean for the next message.
		writer.Reset();
	}

	private void WritePacket(byte[] packet)
	{
		((LogRouter)(object)packetCipher).WritePacket(packet);
	}
}
