using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JallaRel.Common;
using System.Threading;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// The message stream of one server connection: writes are gathered and sent by SendMessage,
	/// reads come through a buffer.
	/// </summary>
	internal class ProtocolStream
	{
		private TcpClient socket;
		private Stream input;
		private NetworkStream network;
		private MemoryStream output = new MemoryStream();
		private Encoding encoding;
		private bool closed;
		private bool asynchronous;

		public ProtocolStream(string host, int port, int timeoutSeconds, Encoding encoding)
		{
			socket = new TcpClient();
			IAsyncResult connecting = socket.BeginConnect(host, port, null, null);
			if (!connecting.AsyncWaitHandle.WaitOne(timeoutSeconds > 0 ? timeoutSeconds * 1000 : -1))
			{
				socket.Close();
				throw new PgSqlException(ErrorMessages.GetString("ConnectionTimeout", host, port));
			}
			socket.EndConnect(connecting);
			socket.NoDelay = true;
			network = socket.GetStream();
			input = new BufferedStream(network, 8192);
			this.encoding = encoding;
		}

		public Encoding Encoding
		{
			get { return encoding; }
			set { encoding = value; }
		}

		public bool IsClosed
		{
			get { return closed; }
		}

		public void Close()
		{
			closed = true;
			socket.Close();
		}

		private void ReadFully(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = Receive(delegate { return input.Read(buffer, offset, count); });
				if (n <= 0)
				{
					closed = true;
					throw new PgSqlException(ErrorMessages.GetString("ConnectionLost"));
				}
				offset += n;
				count -= n;
			}
		}

		private delegate int Reading();

		// A read that fails (a timeout, a reset) leaves the stream unusable: it is closed.
		private int Receive(Reading read)
		{
			try
			{
				return read();
			}
			catch (IOException e)
			{
				Close();
				throw new PgSqlException(ErrorMessages.GetString("ConnectionLost"), e);
			}
		}

		public char ReadMessageType()
		{
			int b = Receive(delegate { return input.ReadByte(); });
			if (b < 0)
			{
				closed = true;
				throw new PgSqlException(ErrorMessages.GetString("ConnectionLost"));
			}
			return (char)b;
		}

		public int ReadInt32()
		{
			byte[] buffer = new byte[4];
			ReadFully(buffer, 0, 4);
			return BigEndianReader.ReadInt32(buffer, 0);
		}

		public short ReadInt16()
		{
			byte[] buffer = new byte[2];
			ReadFully(buffer, 0, 2);
			return (short)((buffer[0] << 8) | buffer[1]);
		}

		public string ReadString()
		{
			MemoryStream text = new MemoryStream();
			char c;
			while ((c = ReadMessageType()) != '\0')
				text.WriteByte((byte)c);
			return encoding.GetString(text.GetBuffer(), 0, (int)text.Length);
		}

		public byte[] ReadBytes(int count)
		{
			byte[] buffer = new byte[count];
			ReadFully(buffer, 0, count);
			return buffer;
		}

		public void WriteMessageType(char type)
		{
			output.WriteByte((byte)type);
		}

		public void WriteInt32(int value)
		{
			output.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value)), 0, 4);
		}

		public void WriteInt16(short value)
		{
			output.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value)), 0, 2);
		}

		public void WriteString(string value)
		{
			WriteBytes(encoding.GetBytes(value));
			output.WriteByte(0);
		}

		public void WriteBytes(byte[] value)
		{
			output.Write(value, 0, value.Length);
		}

		public void SendMessage()
		{
			if (output.Length == 0)
				return;
			try
			{
				network.Write(output.GetBuffer(), 0, (int)output.Length);
			}
			catch (IOException e)
			{
				closed = true;
				throw new PgSqlException(ErrorMessages.GetString("ConnectionLost"), e);
			}
			finally
			{
				output.SetLength(0);
			}
		}

		/// <summary>Queues bytes already framed as messages (the loader's copy data); Flush sends them.</summary>
		public void Write(byte[] data)
		{
			WriteBytes(data);
		}

		public void Flush()
		{
			SendMessage();
		}

		public void SetAsynchronous(bool value) { asynchronous = value; }
		public void ReadFully(byte[] buffer) { ReadFully(buffer, 0, buffer.Length); }

		/// <summary>The read timeout in milliseconds; 0 waits without end.</summary>
		public void SetReadTimeout(int milliseconds)
		{
			network.ReadTimeout = milliseconds > 0 ? milliseconds : Timeout.Infinite;
		}
	}

	/// <summary>The stream as the sign-in code (PgSqlMessageProcessor) names it.</summary>
	internal sealed class PgSqlMessageStream : ProtocolStream
	{
		public PgSqlMessageStream(string host, int port, int timeoutSeconds, Encoding encoding)
			: base(host, port, timeoutSeconds, encoding)
		{
		}
	}
}
