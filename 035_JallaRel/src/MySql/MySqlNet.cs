using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JallaRel.MySql
{
	public class MySqlNet
	{
		private const int HEADER_LENGTH = 4;
		private const int BufferSize = 8192;
		public const int MaxAllowedPacket = 1073741824;
		private const int MaxPacketSize = 16777215;
		public const int NullLength = -1;

		readonly MemoryStream buffer;
		byte[] tempBuf;
		internal StreamBase wrapper;
		byte packetSequenceNumber;

		public MySqlNet()
		{
			// Room for one BufferSize payload plus the 4-byte header so WriteBytes can fill up to
			// BufferSize before flushing.
			buffer = new MemoryStream(BufferSize + HEADER_LENGTH);
			tempBuf = new byte[4];
		}

		public void Close()
		{
			if (buffer != null)
				buffer.Close();
			if (this.wrapper != null)
			{
				try
				{
					this.wrapper.Close();
				}
				finally
				{
					this.wrapper = null;
				}
			}
		}

		public void Send()
		{
			// the length of a packet is the total length in the buffer 
			// minus 4 (since the length does not include the header)
			int len = (int)buffer.Length - 4;
			if (len > 0)
			{
				byte[] buf = buffer.GetBuffer();
				// The header is a 3-byte little-endian length plus a 1-byte sequence number, e.g.
				// len 300 gives 2C 01 00 n.
				buf[0] = (byte)len;
				buf[1] = (byte)(len >> 8);
				buf[2] = (byte)(len >> 16);
				buf[3] = packetSequenceNumber++;

				if (wrapper.Write(buf, 0, len + 4) != len + 4)
					throw new MySqlException(2013);
			}
		}

		private int wrap_get_len()
		{
			tempBuf[0]=0;
			tempBuf[1]=0;
			tempBuf[2]=0;
			tempBuf[3]=0;

			if (wrapper.Read(tempBuf, 0, 4) != 4)
				throw new MySqlException(2013);

			// Each packet in one exchange must carry the next sequence number; the counter
			// advances on both send and receive and NewCommand resets it to 0.
			int packetSequenceId = packetSequenceNumber++;
			if (packetSequenceId != tempBuf[3])
			{
				throw new MySqlException(
					1156, 
					String.Format("Net packets out of order: received[{0}], expected[{1}]", tempBuf[3], packetSequenceId) );
			}

			// The sequence byte is zeroed so the 4 bytes read as a 32-bit length limited to 3
			// bytes.
			tempBuf[3]=0;

			return BitConverter.ToInt32(tempBuf, 0);
		}

		/// <summary>
		/// Receive a packet, joining the parts of a packet larger than 16MB
		/// </summary>
		public void Receive()
		{
			buffer.Position=0;
			int retLen = 0;
			int lenData = 0;
			byte[] buf;
			do
			{
				lenData = wrap_get_len();
				// Written as a subtraction so the running total is checked against
				// MaxAllowedPacket without adding and overflowing.
				if (lenData > MaxAllowedPacket - retLen)
					throw new MySqlException(1153, "Packet is larger than the maximum allowed packet size");
				buffer.SetLength( retLen+lenData );
				buf = buffer.GetBuffer();
				if (wrapper.Read(buf, retLen, lenData) != lenData) 
					throw new MySqlException(2013);
				retLen += lenData;
			} 
			while (lenData == MaxPacketSize);

			// 255 in the first byte marks an error packet; ReadError reads it from Position, which
			// Receive leaves at 0.
			if (buf[0] == 255)
				ReadError();
		}

		/// <summary>
		/// Receive a packet into an own buffer of a size as necessary, 
		/// but not more than the max packet size
		/// </summary>
		/// <returns>The buffer with the data</returns>
		public byte[] ReceiveBuffer()
		{
			int len = wrap_get_len();
			// A full-size part means the data continues in more packets, which this single-buffer
			// read cannot join.
			if (len == MaxPacketSize)
				throw new ArgumentException("Cannot retrieve huge data in FetchAll mode");

			byte[] buf = new byte[ (int)checked((uint)len) ];

			if (wrapper.Read(buf, 0, len) != len) 
				throw new MySqlException(2013);

			// in the case of an error we need to do some special processing
			if (buf[0] == 255)
			{
				// we fill the old buffer with the contents we've read
				buffer.Position=0;
				buffer.SetLength(len);
				// ReadError parses the shared buffer, so the error packet is copied there before
				// it is called.
				System.Buffer.BlockCopy(buf, 0, buffer.GetBuffer(), 0, len);
				ReadError();
			}

			return buf;
		}

		/// <summary>
		/// Receive a packet and skip it, reading it in chunks
		/// </summary>
		/// <param name="buf">Buffer to use for reading</param>
		/// <param name="length">Max buffer size to read</param>
		/// <param name="firstPacket">Return first byte?</param>
		/// <returns>Bytes skipped</returns>
		public int SkipBuffer(byte[] buf, int length, bool firstPacket)
		{
			int packetLength = wrap_get_len();

			int readCount = 0;
			byte firstByte = 0;
			while (packetLength != readCount)
			{
				int bytesToRead = Math.Min(packetLength - readCount, length);
				int result = wrapper.Read(buf, 0, bytesToRead);
				if (result != bytesToRead) 
					throw new MySqlException(2013);
				// Only the first chunk of the packet is checked for an error marker.
				if (readCount == 0)
				{
					// in the case of an error we need to do some special processing
					if (firstPacket && buf[0] == 255)
					{
						// we fill the old buffer with the contents we've read
						buffer.Position=0;
						buffer.SetLength(length);
						System.Buffer.BlockCopy(buf, 0, buffer.GetBuffer(), 0, length);
						ReadError();
					}
					firstByte = buf[0];
				}
				readCount += result;
			}

			// only the first byte is kept, and only when it was requested
			buf[0] = firstPacket ? firstByte : (byte)0;
			return packetLength;
		}

		#region Packet Properties

		public byte[] Buffer
		{
			get { return buffer.GetBuffer(); }
		}

		public int Length
		{
			get { return (int)buffer.Length; }
			set { buffer.SetLength(value); }
		}

		public int Position
		{
			get { return (int)buffer.Position; }
			set { buffer.Position = value; }
		}

		#endregion

		#region Post / Read Packets

		public void Clear()
		{
			// Position and Length start past the 4 header bytes so writes land after the header
			// that Send fills in.
			buffer.Position = HEADER_LENGTH;
			buffer.SetLength(HEADER_LENGTH);
		}

		public void NewCommand()
		{
			packetSequenceNumber = 0;
			Clear();
		}

		/// <summary>
		/// Writes a byte[] to the packet
		/// </summary>
		/// <remarks>
		/// This method must handle packets larger than the 16M max packet
		/// size.
		/// </remarks>
		public void WriteBytes(byte[] buf, int offset, int count)
		{
			// size is the payload after this write; the loop runs while bytes remain to place.
			int size = (int)buffer.Length + count - 4;
			int len;
			byte[] bufToWrite = null;
			while (size > 0)
			{
				if (buffer.Length < BufferSize)
				{
					int bytesToWrite = Math.Min(BufferSize - (int)buffer.Length, count);
					buffer.Write(buf, offset, bytesToWrite);
					offset += bytesToWrite;
					count -= bytesToWrite;
				}
				if (count > 0)
				{
					int totalLength = (int)buffer.Length - HEADER_LENGTH;
					bufToWrite = buffer.GetBuffer();
					// The header announces the buffered bytes plus the bytes written straight from
					// buf, so one packet can exceed the buffer. With MaxPacketSize 16777215,
					// BufferSize 8192 and a full buffer of 8188 payload bytes, the packet totals
					// 8188 + 16769027 = 16777215.
					int sendLength = totalLength + Math.Min(MaxPacketSize - BufferSize + HEADER_LENGTH, count);
					bufToWrite[0] = (byte)sendLength;
					bufToWrite[1] = (byte)(sendLength >> 8);
					bufToWrite[2] = (byte)(sendLength >> 16);
					bufToWrite[3] = packetSequenceNumber++;

					if (wrapper.Write(bufToWrite, 0, totalLength + 4) != totalLength + 4)
						throw new MySqlException(2013);
					// After the large direct write the buffer is reset to an empty header for the
					// rest of the data.
					Clear();
					len = Math.Min(MaxPacketSize - BufferSize + HEADER_LENGTH, count);
					if (wrapper.Write(buf, offset, len) != len)
						throw new MySqlException(2013);
					offset += len;
					count -= len;
				}
				size = count;
			}
		}

		public void WriteBytes(byte[] buf)
		{
			WriteBytes(buf, 0, buf.Length);
		}

		public void WriteByte(byte value)
		{
			buffer.WriteByte(value);
		}

		public void WriteBool(bool value)
		{
			if (value)
				buffer.WriteByte(1);
			else
				buffer.WriteByte(0);
		}

		public void WriteInt16(int value)
		{
            buffer.WriteByte((byte)value);
            buffer.WriteByte((byte)(value >> 8));
		}

		public void WriteInt24(int value)
		{
            buffer.WriteByte((byte)value);
            buffer.WriteByte((byte)(value >> 8));
            buffer.WriteByte((byte)(value >> 16));
		}

		public void WriteInt32(int value)
		{
            buffer.WriteByte((byte)value);
            buffer.WriteByte((byte)(value >> 8));
            buffer.WriteByte((byte)(value >> 16));
            buffer.WriteByte((byte)(value >> 24));
		}

		public void WriteInt64(long value)
		{
            buffer.Write(BitConverter.GetBytes(value), 0, 8);
		}

		public void WriteDouble(double value)
		{
            buffer.Write(BitConverter.GetBytes(value), 0, 8);
		}

		public void WriteString( string value )
		{
			// The string is followed by a zero terminator; the length counts the encoded bytes.
			int newLength = Length + Encoding.Default.GetByteCount(value) + 1;
			Length = newLength;

			byte[] buf = buffer.GetBuffer();
			Encoding.Default.GetBytes(value, 0, value.Length, buf, Position);
			buf[newLength - 1] = 0;
			Position = newLength;
		}

		public void WriteFieldLength(int length)
		{
			// Length-encoded integer: below 251 a single byte; 251 is kept for NULL and 255 for
			// errors, so larger values take a 252/253/254 prefix and 2, 3 or 8 bytes.
			if (length < 251)
			{
				WriteByte((byte)length);
				return;
			}

			if (length < 65536)
			{
				WriteByte((byte)252);
				WriteInt16(length);
				return;
			}

			if (length < 16777216)
			{
				WriteByte((byte)253);
				WriteInt24(length);
				return;
			}

			WriteByte((byte)254);
			WriteInt64(length);
		}

		public void Fill(byte pattern, int count)
		{
			for (int i = 0; i < count; i++)
				WriteByte(pattern);
		}

		public void ReadBytes(byte[] buf, int offset, int count)
		{
			buffer.Read(buf, offset, count);
		}

		public byte ReadByte()
		{
			return (byte)buffer.ReadByte();
		}

		public short ReadInt16()
		{
			return (short)(buffer.ReadByte() | 
				(buffer.ReadByte() << 8));
		}

		public int ReadUInt16()
		{
			return buffer.ReadByte() | 
				(buffer.ReadByte() << 8);
		}

		public int ReadInt24()
		{
			return buffer.ReadByte() | 
				(buffer.ReadByte() << 8) |
				(buffer.ReadByte() << 16);
		}

		public int ReadInt32()
		{
			return buffer.ReadByte() | 
				(buffer.ReadByte() << 8) |
				(buffer.ReadByte() << 16) |
				(buffer.ReadByte() << 24);
		}

		public long ReadInt64()
		{
			return (long)buffer.ReadByte() | 
				((long)buffer.ReadByte() << 8) |
				((long)buffer.ReadByte() << 16) |
				((long)buffer.ReadByte() << 24) |
				((long)buffer.ReadByte() << 32) | 
				((long)buffer.ReadByte() << 40) |
				((long)buffer.ReadByte() << 48) |
				((long)buffer.ReadByte() << 56);
		}

		public string ReadString(int length)
		{
			int start = Position;
			Position += length;
			return Encoding.Default.GetString(buffer.GetBuffer(), start, length);
		}

		/// <summary>
		/// Reads up to a zero byte and moves past it; without one it takes everything to the end.
		/// </summary>
		public string ReadString()
		{
			byte[] buf = buffer.GetBuffer();
			int start = Position;
			int len = Length;

			for (int pos = start; pos < len; pos++)
			{
				if (buf[pos] == 0)
				{
					Position = pos + 1;
					return Encoding.Default.GetString(buf, start, pos - start);
				}
			}

			Position = len;
			return Encoding.Default.GetString(buf, start, len - start);
		}

		public void ReadError()
		{
			if (ReadByte() != 255)
				return;

			int errno = ReadInt16();
			string msg = ReadString();
			throw new MySqlException(errno, msg);
		}

		public long ReadFieldLength()
		{
			int c = (int)ReadByte();
			switch (c)
			{
				// 251 stands for NULL, matching NullLength.
				case 251: return -1;
				case 252: return (long)ReadUInt16();
				case 253: return (long)ReadInt24();
				case 254: return (long)ReadInt64();
				case 255: throw new ArgumentException(); // the 0xff is a err packet
			} 
				
			return c;
		}
		#endregion
	}
}
