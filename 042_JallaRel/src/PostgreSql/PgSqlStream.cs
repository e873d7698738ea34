/*
 * Wraps a TCP connection to the given host and port, opened as soon as the object is built. It
 * reads and writes big-endian 16- and 32-bit integers, single-byte characters, zero-terminated or
 * fixed-length strings, and raw bytes. Strings use the settable Encoding, which is ASCII by
 * default. WriteMsg passes this object to the message so the message can write itself, and every
 * write is skipped when the network stream cannot write.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace JallaRel.PostgreSql
{
	internal class PgSqlStream
	{
		public PgSqlStream(String host, Int32 port)
			: this(host, port, Encoding.ASCII)
		{
		}
		// Internal vars
		private TcpClient socket = null;
		private NetworkStream stream = null;

		private Encoding encoding = null;

		private PgSqlStream(String host, Int32 port, Encoding encoding)
		{
			socket = new TcpClient(host, port);
			stream = socket.GetStream();
			this.encoding = encoding;
		}

		~PgSqlStream()
		{
			Close();
		}

		public Encoding Encoding
		{
			get { return encoding; }
			set { encoding = value; }
		}

		public void Close()
		{
			if (socket != null)
			{
				socket.Close();
			}
		}

		// Read Methods

		private void ReadFully(Byte[] buffer, Int32 count)
		{
			int read = 0;
			// NetworkStream.Read may return fewer bytes than asked, so this loops until count
			// bytes arrive. A zero return means the peer closed, which becomes
			// EndOfStreamException rather than a short buffer.
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				read += n;
			}
		}

		public Int32 ReadInt32()
		{
			Byte[] buffer = new Byte[4];
			ReadFully(buffer, 4);
			// Bytes arrive most significant first: 00 00 01 02 reads as 258 on a little-endian
			// host after NetworkToHostOrder.
			return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, 0));
		}

		public Int16 ReadInt16()
		{
			Byte[] buffer = new Byte[2];
			ReadFully(buffer, 2);
			return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(buffer, 0));
		}

		public Char ReadChar()
		{
			return (Char)stream.ReadByte();
		}

		public String ReadString()
		{
			Byte[] buffer = new Byte[512];
			int read = stream.ReadByte();
			Int32 bufferPosition = 0;
			// Reads byte by byte until a zero terminator or end of stream, and the terminator is
			// consumed but not returned. The 512-byte buffer doubles when full, so a 600-byte
			// string grows it to 1024.
			while (read != 0 && read != -1)
			{
				if (bufferPosition >= buffer.Length)
				{
					Byte[] newBuffer = new Byte[buffer.Length * 2];
					buffer.CopyTo(newBuffer, 0);
					buffer = newBuffer;
				}
				buffer[bufferPosition] = (Byte)read;
				bufferPosition++;
				read = stream.ReadByte();
			}
			return encoding.GetString(buffer, 0, bufferPosition);
		}

		public String ReadString(Int32 length)
		{
			Byte[] buffer = new Byte[length];
			ReadFully(buffer, length);
			return encoding.GetString(buffer, 0, length);
		}

		public void ReadBytes(Byte[] buffer)
		{
			ReadFully(buffer, buffer.Length);
		}

		// Write Methods
		public void WriteMsg(PgSqlClientMsg msg)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			msg.WriteToStream(this);
		}

		public void WriteString(String val)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			// The appended zero terminator lets ReadString() on the other side find the end.
			String toWrite = val + '\0';
			Byte[] bytes = encoding.GetBytes(toWrite);
			stream.Write(bytes, 0, encoding.GetByteCount(toWrite));
		}

		public void WriteString(String val, Int32 length)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			// Pads with zero characters up to length, and a longer value is written whole.
			String toWrite = val.PadRight(length, '\0');
			stream.Write(encoding.GetBytes(toWrite), 0, encoding.GetByteCount(toWrite));
		}

		public void WriteInt32(Int32 val)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			// Sends the most significant byte first, mirroring ReadInt32.
			stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(val)), 0, 4);
		}

		public void WriteInt16(Int16 val)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(val)), 0, 2);
		}

		public void WriteChar(Char val)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			// Only the low byte of the character is written.
			stream.WriteByte((Byte)val);
		}

		public void WriteBytes(Byte[] val)
		{
			if (!stream.CanWrite)
			{
				return;
			}
			stream.Write(val, 0, val.Length);
		}
	}
}
