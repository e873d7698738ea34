/*
 * Frames the byte stream of a length-prefixed, sequence-numbered packet protocol over the
 * PacketStream in transport, with optional zlib compression. Outgoing bytes collect in
 * m_uncompressedPacketBuffer after an 11-byte reserved area. FinishPacket writes the 4-byte packet
 * header into that area, and SendPacket can put the 7-byte compressed header in front of it
 * without copying the payload. Incoming payloads are read into the same stream from offset 0, with
 * continuation parts joined together. The ReadXxx methods then parse from Position. In compressed
 * mode, Read takes inflated bytes from m_compressedPacketBuffer. Two sequence counters are shared
 * by both directions. ResetBuffers must run before writing so the reserved area exists.
 */
using System;
using System.IO;
using System.Text;
using JallaRel.Common;
using JallaRel.Common.ZLib;

namespace JallaRel.MySql
{
	internal class PacketBuffer
	{
		private const int BufferSize = 8192;
		/// <summary>
		/// ReadPacket rejects a logical payload whose parts add up to more than 1 &lt;&lt; 30
		/// bytes.
		/// </summary>
		public const int MaxAllowedPacketSize = 1 << 30;
		/// <summary>
		/// The largest value a 3-byte length field holds, 16,777,215. A part of exactly this size
		/// means another part continues the same payload.
		/// </summary>
		private const int MaxPacketWithoutHeaderSize = (1 << 24) - 1;
		public const int UnknownLength = -1;
		private const int HeaderSize = 3;
		/// <summary>
		/// Payloads of 50 bytes or fewer are sent without trying to deflate them.
		/// </summary>
		private const int MinCompressLength = 50;
		private const int MaxPacketSize = (1 << 24) - 5;
		/// <summary>
		/// A plain header is 3 little-endian length bytes plus one sequence byte. A compressed
		/// header adds 3 bytes of uncompressed length, giving 7.
		/// </summary>
		private const int PacketHeaderLength = 4;
		private const int CompressedHeaderLength = 7;
		/// <summary>
		/// The sum of the two header lengths, 7 + 4 = 11. The outgoing stream keeps bytes 0..6 for
		/// a compressed header and 7..10 for the plain header, and the payload starts at byte 11.
		/// </summary>
		private const int ReservedHeaderLength = 11;

		/// <summary>
		/// A payload whose first byte is 255 is an error packet, parsed by CheckForError.
		/// </summary>
		private const byte ErrorMarker = 255;
		private const int ErrorPacketsOutOfOrder = 1156;
		private const int ErrorUncompress = 1157;
		private const int ErrorServerLost = 2013;

		/// <summary>
		/// useUtf8 picks UTF-8 or Encoding.Default for ReadString and ReadStringNul. Only those
		/// read methods consult it.
		/// </summary>
		public PacketBuffer(bool useUtf8)
		{
			this.useUtf8 = useUtf8;

			m_headerBuffer = new byte[PacketHeaderLength];
			m_packetHeader = new byte[ReservedHeaderLength];
			// The initial capacity fits one 8 KB chunk plus the reserved header area.
			m_uncompressedPacketBuffer = new MemoryStream(BufferSize + ReservedHeaderLength);
			m_compressedPacketBuffer = new MemoryStream();
		}

		/// <summary>
		/// Releases both streams and the transport. transport is set to null in a finally block, so
		/// it is cleared even when Close throws. After this call, any method that touches the
		/// streams fails on null.
		/// </summary>
		public void Close2()
		{
			if (m_uncompressedPacketBuffer != null)
			{
				m_uncompressedPacketBuffer.Close();
				m_uncompressedPacketBuffer = null;
			}

			if (m_compressedPacketBuffer != null)
			{
				m_compressedPacketBuffer.Close();
				m_compressedPacketBuffer = null;
			}

			if (transport != null)
			{
				try
				{
					transport.Close();
				}
				finally
				{
					transport = null;
				}
			}
		}

		/// <summary>
		/// Sends everything written since ResetBuffers as one packet, writing its header in place.
		/// For example, with 20 payload bytes the stream length is 31: bytes 7..9 become 20,0,0,
		/// byte 10 takes the next sequence number, and 24 bytes are sent from offset 7. A stream
		/// holding only the reserved area sends nothing. The buffer is not reset here.
		/// </summary>
		public void FinishPacket()
		{
			if (m_uncompressedPacketBuffer.Length > ReservedHeaderLength)
			{
				// set the packet size right now
				byte[] buffer = m_uncompressedPacketBuffer.GetBuffer();
				int length = (int) m_uncompressedPacketBuffer.Length - ReservedHeaderLength;
				buffer[CompressedHeaderLength] = (byte) length;
				buffer[CompressedHeaderLength + 1] = (byte) (length >> 8);
				buffer[CompressedHeaderLength + 2] = (byte) (length >> 16);
				buffer[CompressedHeaderLength + 3] = m_nextPacketSeq++;
				SendPacket(buffer, CompressedHeaderLength, 
					length + PacketHeaderLength);
			}

			// a compressed connection continues with the compressed packet sequence
			if (m_is_synchronized)
				m_nextPacketSeq = m_next_packet_number;
		}

		/// <summary>
		/// Sends the pending packet numbered 0, then restores the counter that was current before.
		/// That counter is the compressed one in compressed mode, so later packets keep their
		/// numbering.
		/// </summary>
		public void FlushAndResetSequence()
		{
			// store the previous packet number
			byte nextPacketSeq = m_is_synchronized ? m_next_packet_number : m_nextPacketSeq;

			// set it to 0
			m_nextPacketSeq = m_next_packet_number = 0;

			// flush the packet
			this.FinishPacket();

			// restore the packet number
			m_nextPacketSeq = m_next_packet_number = nextPacketSeq;
		}

		#region Reading

		/// <summary>
		/// Reads a 4-byte header through Read, so in compressed mode it comes from inflated data,
		/// and returns the payload length. In plain mode it also checks the sequence byte.
		/// </summary>
		private int ReadPacketHeader()
		{
			byte[] headerBuffer = m_headerBuffer;

			this.Read(headerBuffer, 0, PacketHeaderLength);

			if (!m_is_synchronized)
			{
				// The counter is advanced first and the received byte is compared with the value
				// before the increment. For example, if the counter was 255 it becomes 0, and the
				// expected value is the int -1, which no byte equals; the second condition then
				// accepts 255.
				m_nextPacketSeq++;
				m_next_packet_number = m_nextPacketSeq;

				// a sequence number that wrapped around is accepted
				if (headerBuffer[3] != m_nextPacketSeq - 1 &&
					(headerBuffer[3] != 255 || m_nextPacketSeq != 0))
				{
					throw new MySqlException(ErrorPacketsOutOfOrder,
						String.Format("Net packets out of order: received[{0}], expected[{1}]",
					    headerBuffer[3], m_nextPacketSeq - 1));
				}
			}

			// With the sequence byte cleared, the four bytes read as an Int32 give only the 3-byte
			// length. For example, 10 00 00 07 gives 16.
			headerBuffer[3] = (byte) 0;
			return BitConverter.ToInt32(headerBuffer, 0);
		}

		/// <summary>
		/// Reads a 7-byte compressed header straight from transport. Unlike the other overload, it
		/// compares the sequence byte before advancing the counter. It advances both counters even
		/// when it is about to throw on a mismatch.
		/// </summary>
		private void ReadPacketHeader(out int uncompressedLength,
			out int compressedLength)
		{
			if (transport == null)
			{
				throw new InvalidOperationException("IO subsystem is not accessible.");
			}

			// 4 byte header + 3 byte uncompressed length
			byte[] headerBuffer = m_packetHeader;

			// read 3 byte compressed length, one byte packet number and 3 byte uncompressed length
			int bytesRead = transport.Receive(headerBuffer, 0, 
				CompressedHeaderLength);
			// A short header read is treated as a lost server.
			if (bytesRead != CompressedHeaderLength)
				throw new MySqlException(ErrorServerLost);

			// check to make sure the packets are in the proper sequence
			byte expectedSeq = m_nextPacketSeq;
			bool outOfOrder = headerBuffer[3] != expectedSeq;
			m_next_packet_number = m_nextPacketSeq = (byte) (m_nextPacketSeq + 1);
			if (outOfOrder)
				throw new MySqlException(ErrorPacketsOutOfOrder,
					String.Format("Net packets out of order: received[{0}], expected[{1}]",
					headerBuffer[3], expectedSeq));

			// reset the packet sequence field so it is not read as part of the length
			headerBuffer[3] = (byte) 0;

			// for compressed headers, the uncompressed length is in the 5th, 6th and 7th bytes
			uncompressedLength = headerBuffer[4] +
				(headerBuffer[5] << 8) +
				(headerBuffer[6] << 16);
			// Bytes 0..2 give the compressed length. An uncompressed length of 0 means the payload
			// follows without compression, as Read handles. For example, 20 00 00 03 40 00 00
			// gives 32 compressed and 64 uncompressed bytes.
			compressedLength = BitConverter.ToInt32(headerBuffer, 0);
		}

		/// <summary>
		/// Reads one logical payload into the stream from offset 0 and leaves Position at 0 for the
		/// parsing methods. It keeps appending parts while each part is exactly 16,777,215 bytes.
		/// For example, 20,000,000 bytes arrive as 16,777,215 + 3,222,785. A payload of exactly
		/// 16,777,215 bytes ends only at a following zero-length part.
		/// </summary>
		public void ReadPacket()
		{
			m_uncompressedPacketBuffer.Position = 0;
			int totalBytes = 0;
			int bytesLeft = 0;
			byte[] buffer;
			do
			{
				bytesLeft = ReadPacketHeader();
				// The bound is checked by subtraction so that totalBytes + bytesLeft cannot
				// overflow int.
				if (bytesLeft > MaxAllowedPacketSize - totalBytes)
					throw new MySqlException(ErrorServerLost);
				// SetLength may reallocate the stream's array, so GetBuffer is taken again after
				// it each time.
				m_uncompressedPacketBuffer.SetLength(totalBytes + bytesLeft);
				buffer = m_uncompressedPacketBuffer.GetBuffer();
				Read(buffer, totalBytes, bytesLeft);
				totalBytes += bytesLeft;
			} while (bytesLeft == MaxPacketWithoutHeaderSize);

			// see if we got an error packet
			if (buffer[0] == ErrorMarker)
				CheckForError();
		}

		/// <summary>
		/// Returns one payload in a new array instead of the shared stream. A payload that would
		/// continue into another part is rejected, because only one part is read.
		/// </summary>
		public byte[] ReadFullPayload()
		{
			int bytesLeft = ReadPacketHeader();
			if (bytesLeft == MaxPacketWithoutHeaderSize)
				throw new ArgumentException("Cannot retrieve huge data in FetchAll mode");

			byte[] dataBuffer = new byte[bytesLeft];
			Read(dataBuffer, 0, bytesLeft);

			// see if we got an error packet
			if (dataBuffer[0] == ErrorMarker)
			{
				// The error payload is copied into the stream because CheckForError only parses
				// the stream.
				m_uncompressedPacketBuffer.Position = 0;
				m_uncompressedPacketBuffer.SetLength(bytesLeft);
				System.Buffer.BlockCopy(dataBuffer, 0, 
					m_uncompressedPacketBuffer.GetBuffer(), 0, bytesLeft);
				CheckForError();
			}

			return dataBuffer;
		}

		/// <summary>
		/// This is the stream's internal array. It is replaced when the stream grows, and only the
		/// first Length bytes are payload.
		/// </summary>
		public byte[] Buffer
		{
			get { return m_uncompressedPacketBuffer.GetBuffer(); }
		}

		public int Length
		{
			get { return (int) m_uncompressedPacketBuffer.Length; }
		}

		public void SetLength2(int value)
		{
			m_uncompressedPacketBuffer.SetLength(value);
		}

		/// <summary>
		/// Switches both directions between plain and compressed framing. It must match what the
		/// connection has agreed on.
		/// </summary>
		public bool Compressed
		{
			get { return m_is_synchronized; }
			set { m_is_synchronized = value; }
		}

		public int Position
		{
			get { return (int) m_uncompressedPacketBuffer.Position; }
			set { m_uncompressedPacketBuffer.Position = value; }
		}

		/// <summary>
		/// When true, CheckForError splits a '#'-prefixed message into a 5-character state and the
		/// text.
		/// </summary>
		public bool SqlStateEnabled
		{
			set { m_use_sql_mode_errors = value; }
		}

		/// <summary>
		/// Sets the outgoing stream to just the reserved area, with Position 11, so writers append
		/// the payload after it. It also drops any inflated bytes that have not been read yet.
		/// </summary>
		public void ResetBuffers()
		{
			m_uncompressedPacketBuffer.Position = ReservedHeaderLength;
			m_uncompressedPacketBuffer.SetLength(ReservedHeaderLength);
			
			m_compressedPacketBuffer.Position = 0;
			m_compressedPacketBuffer.SetLength(0);
		}

		public void ResetSequence()
		{
			m_nextPacketSeq = 0;
			m_next_packet_number = 0;
			ResetBuffers();
		}

		public void ReadBytes(byte[] buffer, int offset, int count)
		{
			m_uncompressedPacketBuffer.Read(buffer, offset, count);
		}

		/// <summary>
		/// At the end of the stream ReadByte returns -1, which this cast turns into 255.
		/// </summary>
		public byte ReadUInt8()
		{
			return (byte) m_uncompressedPacketBuffer.ReadByte();
		}

		/// <summary>
		/// The value is little-endian: bytes 0x15 0x04 give 0x0415, which is 1045. The cast to
		/// short makes values from 0x8000 up negative, while ReadUInt16 keeps them positive.
		/// </summary>
		public short ReadInt16()
		{
			return (short) (m_uncompressedPacketBuffer.ReadByte() | (((int) m_uncompressedPacketBuffer.ReadByte()) << 8));
		}

		public int ReadUInt16()
		{
			return (int) m_uncompressedPacketBuffer.ReadByte() | (((int) m_uncompressedPacketBuffer.ReadByte()) << 8);
		}

		public int ReadUInt24()
		{
			return (int) m_uncompressedPacketBuffer.ReadByte() |
				(((int) m_uncompressedPacketBuffer.ReadByte()) << 8) |
				(((int) m_uncompressedPacketBuffer.ReadByte()) << 16);
		}

		public int ReadInt32()
		{
			return (int) m_uncompressedPacketBuffer.ReadByte() |
				(((int) m_uncompressedPacketBuffer.ReadByte()) << 8) |
				(((int) m_uncompressedPacketBuffer.ReadByte()) << 16) |
				(((int) m_uncompressedPacketBuffer.ReadByte()) << 24);
		}

		public long ReadInt64()
		{
			return (long) m_uncompressedPacketBuffer.ReadByte() |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 8) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 16) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 24) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 32) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 40) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 48) |
				(((long) m_uncompressedPacketBuffer.ReadByte()) << 56);
		}

		/// <summary>
		/// Decodes count bytes starting at Position and moves past them. The count is not checked
		/// against Length.
		/// </summary>
		public string ReadString(int count)
		{
			int startPos = (int) m_uncompressedPacketBuffer.Position;
			Position += count;

			Encoding encoding = useUtf8 ? Encoding.UTF8 : Encoding.Default;
			return encoding.GetString(
				m_uncompressedPacketBuffer.GetBuffer(), startPos, count);
		}

		/// <summary>
		/// Scans from Position for a zero byte and returns the text before it, leaving Position
		/// just past the zero. For example, 'a','b',0 at offsets 5..7 gives "ab" and Position 8.
		/// Without a terminator it returns the rest of the payload and sets Position to Length.
		/// </summary>
		public string ReadStringNul()
		{
			byte[] buffer = m_uncompressedPacketBuffer.GetBuffer();
			int startPos = (int) m_uncompressedPacketBuffer.Position;
			int length = (int) m_uncompressedPacketBuffer.Length;
			Encoding encoding = useUtf8 ? Encoding.UTF8 : Encoding.Default;

			for (int i = startPos; i < length; i++)
			{
				if (buffer[i] == 0)
				{
					Position = i + 1;
					return encoding.GetString(buffer,
				                          startPos, i - startPos);
				}
			}

			Position = length;
			return encoding.GetString(buffer, startPos, length - startPos);
		}

		/// <summary>
		/// Always consumes the first byte, so a payload that is not an error is left one byte
		/// further on. For an error, it reads a 2-byte code and a text. With states enabled,
		/// "#ABCDEtext" gives state "ABCDE" and message "text".
		/// </summary>
		public void CheckForError()
		{
			if (ReadUInt8() == ErrorMarker)
			{
				int errorCode = ReadInt16();
				string message = ReadStringNul();
				if (m_use_sql_mode_errors && message.Length > 0 && message[0] == '#')
				{
					string sqlState = message.Substring(1, 5);
					message = message.Substring(6, message.Length - 6);
					throw new MySqlException(errorCode, message, sqlState);
				}
				throw new MySqlException(errorCode, message);
			}
		}

		/// <summary>
		/// Reads a length encoded integer from the packet
		/// </summary>
		public long ReadLengthEncodedInt()
		{
			// The first byte below 251 is the value itself. 252, 253 and 254 announce a 2-, 3- or
			// 8-byte little-endian value; for example, FC 2C 01 gives 300. 251 returns -1 as a
			// marker, and 255 is rejected.
			int buf = ReadUInt8();
			switch(buf) 
			{
				case( 251 ):
					return -1;
				case( 252 ):
					return ReadUInt16();
				case( 253 ):
					return ReadUInt24();
				case( 254 ):
					return ReadInt64();
				case ( 255 ):
					throw new ArgumentException("Invalid field length byte.");
			}
			return buf;
		}

		#endregion

		#region Writing

		/// <summary>
		/// In plain mode, this sends full 16,777,215-byte packets while buffered plus new bytes
		/// exceed one packet, then buffers the rest for FinishPacket. For example, with 100 bytes
		/// buffered and 20,000,000 new bytes, it sends 104 header-and-buffered bytes, then
		/// 16,777,115 data bytes, and buffers the remaining 3,222,885. In compressed mode it never
		/// splits and buffers everything.
		/// </summary>
		public void WriteSplitData(byte[] data, int offset, int count)
		{
			while (!m_is_synchronized &&
				m_uncompressedPacketBuffer.Length - ReservedHeaderLength + count > MaxPacketWithoutHeaderSize)
			{
				if (m_uncompressedPacketBuffer.Length > ReservedHeaderLength)
				{
					// complete a full packet from the buffered bytes and the start of the data
					byte[] buffer = m_uncompressedPacketBuffer.GetBuffer();
					buffer[CompressedHeaderLength] = 255;
					buffer[CompressedHeaderLength + 1] = 255;
					buffer[CompressedHeaderLength + 2] = 255;
					buffer[CompressedHeaderLength + 3] = m_nextPacketSeq++;
					SendPacket(buffer, CompressedHeaderLength,
						(int) m_uncompressedPacketBuffer.Length - CompressedHeaderLength);

					int bytesToSend = Math.Min(MaxPacketWithoutHeaderSize -
						(int) m_uncompressedPacketBuffer.Length + ReservedHeaderLength, count);
					SendPacket(data, offset, bytesToSend);
					offset += bytesToSend;
					count -= bytesToSend;
					m_uncompressedPacketBuffer.SetLength(ReservedHeaderLength);
				}
				else
				{
					// the four bytes before the data take the packet header
					data[offset - PacketHeaderLength] = 255;
					data[offset - PacketHeaderLength + 1] = 255;
					data[offset - PacketHeaderLength + 2] = 255;
					data[offset - PacketHeaderLength + 3] = m_nextPacketSeq++;
					SendPacket(data, offset - PacketHeaderLength,
						MaxPacketWithoutHeaderSize + PacketHeaderLength);
					offset += MaxPacketWithoutHeaderSize;
					count -= MaxPacketWithoutHeaderSize;
				}
			}

			if (count > 0)
				m_uncompressedPacketBuffer.Write(data, offset, count);
		}

		/// <summary>
		/// Appends data to the stream up to about one BufferSize chunk. When more remains, it sends
		/// the buffered bytes as the start of a packet whose header also counts the next chunk of
		/// data. That chunk is then sent straight from data without copying, and the loop repeats
		/// for what is left.
		/// </summary>
		public void WriteData(byte[] data, int offset, int count)
		{
			int bytesLeft = (int) m_uncompressedPacketBuffer.Length + count - ReservedHeaderLength;
			int bytesToCopy = 0;
			int length;
			byte[] buffer = null;
			for (; bytesLeft > 0; bytesLeft = count)
			{
				if (m_uncompressedPacketBuffer.Length < BufferSize + ReservedHeaderLength)
				{
					bytesToCopy = Math.Min(BufferSize - (int) m_uncompressedPacketBuffer.Length +
						CompressedHeaderLength, count);
					m_uncompressedPacketBuffer.Write(data, offset, bytesToCopy);
					offset += bytesToCopy;
					count -= bytesToCopy;
				}

				if (count > 0)
				{
					// the buffered bytes open a packet that the rest of the data completes
					length = (int) m_uncompressedPacketBuffer.Length - ReservedHeaderLength;
					buffer = m_uncompressedPacketBuffer.GetBuffer();
					int packetLength = length +
						Math.Min(MaxPacketWithoutHeaderSize - BufferSize + PacketHeaderLength, count);
					buffer[CompressedHeaderLength] = (byte) packetLength;
					buffer[CompressedHeaderLength + 1] = (byte) (packetLength >> 8);
					buffer[CompressedHeaderLength + 2] = (byte) (packetLength >> 16);
					buffer[CompressedHeaderLength + 3] = m_nextPacketSeq++;
					SendPacket(buffer, CompressedHeaderLength, length + PacketHeaderLength);
					// After the send, the stream holds only the reserved area again, so the next
					// round starts a fresh packet.
					ResetBuffers();

					length = Math.Min(MaxPacketWithoutHeaderSize - BufferSize + PacketHeaderLength, count);
					SendPacket(data, offset, length);
					offset += length;
					count -= length;
				}
			}
		}

		public void WriteBytes(byte[] data)
		{
			WriteData(data, 0, data.Length);
		}

		/// <summary>
		/// Like the other typed writers, this writes at Position with no packet-size check.
		/// Splitting happens only in WriteSplitData and WriteData.
		/// </summary>
		public void WriteByte2(byte value)
		{
			m_uncompressedPacketBuffer.WriteByte(value);
		}

		public void WriteBool(bool value)
		{
			if (value)
			{
				m_uncompressedPacketBuffer.WriteByte((byte) 1);
				return;
			}
			m_uncompressedPacketBuffer.WriteByte((byte) 0);
		}

		/// <summary>
		/// The low byte is written first, matching ReadInt16 and ReadUInt16.
		/// </summary>
		public void WriteInt16(int value)
		{
			m_uncompressedPacketBuffer.WriteByte((byte) value);
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 8));
		}

		public void WriteInt24(int value)
		{
			m_uncompressedPacketBuffer.WriteByte((byte) value);
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 8));
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 16));
		}

		public void WriteInt32(int value)
		{
			m_uncompressedPacketBuffer.WriteByte((byte) value);
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 8));
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 16));
			m_uncompressedPacketBuffer.WriteByte((byte) (value >> 24));
		}

		/// <summary>
		/// BitConverter uses the machine's byte order, unlike the shift-based writers, which are
		/// always little-endian.
		/// </summary>
		public void WriteInt64(long value)
		{
			m_uncompressedPacketBuffer.Write(BitConverter.GetBytes(value), 0, 8);
		}

		public void WriteDouble(double value)
		{
			m_uncompressedPacketBuffer.Write(BitConverter.GetBytes(value), 0, 8);
		}

		/// <summary>
		/// Grows the length first, then encodes straight into the array at Position, so Position
		/// must equal Length. For example, "abc" at 11 fills bytes 11..13, puts the terminator at
		/// 14, and leaves Position at 15.
		/// </summary>
		public void WriteStringNul(string value)
		{
			int end = Length + Encoding.Default.GetByteCount(value) + 1;
			SetLength2(end);
			byte[] buffer = m_uncompressedPacketBuffer.GetBuffer();
			Encoding.Default.GetBytes(value, 0, value.Length, buffer, Position);
			buffer[end - 1] = 0;
			Position = end;
		}

		/// <summary>
		/// This is the inverse of ReadLengthEncodedInt. 300 becomes FC 2C 01, 70,000 becomes 253
		/// plus 3 bytes, and values of 16,777,216 or more become 254 plus 8 bytes.
		/// </summary>
		public void WriteLengthEncodedInt(int value)
		{
			if (value < 251)
			{
				WriteByte2((byte) value);
				return;
			}

			if (value < 65536)
			{
				WriteByte2((byte) 252);
				WriteInt16(value);
				return;
			}

			if (value < 16777216)
			{
				WriteByte2((byte) 253);
				WriteInt24(value);
				return;
			}

			WriteByte2((byte) 254);
			WriteInt64((long) value);
		}

		public void WriteFill(byte value, int count)
		{
			byte[] fill = new byte[count];
			for (int i = 0; i < count; i++)
				fill[i] = value;
			m_uncompressedPacketBuffer.Write(fill, 0, fill.Length);
		}

		/// <summary>
		/// Deflates at level 9 into a stream whose first copyOffset bytes stay free for the
		/// caller's header. It returns that stream's internal array, and compressedSize counts only
		/// the deflated bytes. When the output would be larger than the input, it returns null and
		/// 0 so the caller sends the data raw.
		/// </summary>
		private static byte[] CompressBuffer(byte[] uncompressed, 
			int index, int count, int copyOffset, out int compressedSize)
		{
			Utils.CheckArgumentNull(uncompressed, "uncompressed");

			ZDeflater deflater = new ZDeflater(9);
			deflater.Init();
			MemoryStream compressedStream = new MemoryStream(copyOffset);
			compressedStream.Position = copyOffset;
			ZDeflateStream zstream = new ZDeflateStream(compressedStream, deflater);

			zstream.Write(uncompressed, index, count);
			zstream.Flush();
			zstream.Finish();

			compressedSize = (int) compressedStream.Length - copyOffset;
			if (compressedSize > count)
			{
				compressedSize = 0;
				return null;
			}

			return compressedStream.GetBuffer();
		}

		/// <summary>
		/// Inflates exactly expandedSize bytes into uncompressedStream's array, starting at its
		/// Position. The caller must already have set the stream length, and must move Position
		/// forward itself. Running out of input early throws ErrorUncompress with the counts
		/// reached.
		/// </summary>
		private static void ExpandBuffer(byte[] compressed, 
			MemoryStream uncompressedStream, int expandedSize)
		{
			Utils.CheckArgumentNull(compressed, "compressed");

			ZInflater inflater = new ZInflater();
			inflater.Init();
			MemoryStream compressedStream =
				new MemoryStream(compressed, 0, compressed.Length);
			ZInflateStream zstream = new ZInflateStream(compressedStream, inflater);
			zstream.Flush();

			// read the expanded bytes into the buffer of the uncompressedStream
			int count = 0;
			int offset = (int) uncompressedStream.Position;
			while (count != expandedSize)
			{
				int bytesRead = zstream.Read(uncompressedStream.GetBuffer(), offset,
					expandedSize - count);
				if (bytesRead == 0)
				{
					throw new MySqlException(
						ErrorUncompress,
						String.Format(
							"Couldn't uncompress communication packet: {0} bytes expected, {1} bytes received.",
						    expandedSize, count));
				}
				count += bytesRead;
				offset += bytesRead;
			}
		}

		/// <summary>
		/// Plain mode passes the bytes on unchanged. Compressed mode wraps them in a 7-byte header
		/// numbered by m_next_packet_number, while FinishPacket's inner header uses
		/// m_nextPacketSeq. A short transfer throws ErrorServerLost.
		/// </summary>
		public void SendPacket(byte[] buffer, int index, int count)
		{
			if (m_is_synchronized)
			{
				int headerLength = CompressedHeaderLength;
				int compressedSize = 0;
				int packetStart = 0;
				byte[] packet = null;
				byte[] savedHeader = null;

				if (count > MinCompressLength)
					packet = CompressBuffer(buffer, index, count, headerLength, out compressedSize);

				// Data is sent raw when it is too small to compress or would not shrink, and the
				// uncompressed-length field is set to 0. For example, 20 bytes at index 7 are sent
				// as 27 bytes from offset 0, with bytes 4..6 zeroed.
				if (compressedSize == 0)
				{
					// send the data uncompressed, using the bytes before it for the header when possible
					if (index >= headerLength)
					{
						// The 7 bytes before the payload are borrowed for the header and copied
						// back afterwards, so the caller's buffer is unchanged. The scratch array
						// is shared with ReadPacketHeader(out, out).
						savedHeader = m_packetHeader;
						System.Buffer.BlockCopy(buffer, index - headerLength, savedHeader, 0, headerLength);
						packet = buffer;
						packetStart = index - headerLength;
					}
					else
					{
						packet = new byte[headerLength + count];
						System.Buffer.BlockCopy(buffer, index, packet, headerLength, count);
					}
					packet[packetStart + 4] = 0;
					packet[packetStart + 5] = 0;
					packet[packetStart + 6] = 0;
					compressedSize = count;
				}
				else
				{
					packet[packetStart + 4] = (byte) count;
					packet[packetStart + 5] = (byte) (count >> 8);
					packet[packetStart + 6] = (byte) (count >> 16);
				}

				packet[packetStart] = (byte) compressedSize;
				packet[packetStart + 1] = (byte) (compressedSize >> 8);
				packet[packetStart + 2] = (byte) (compressedSize >> 16);
				packet[packetStart + 3] = m_next_packet_number++;
				if (transport.Read(packet, packetStart, compressedSize + headerLength) !=
					compressedSize + headerLength)
				{
					throw new MySqlException(ErrorServerLost);
				}

				if (savedHeader != null)
					System.Buffer.BlockCopy(savedHeader, 0, buffer, index - headerLength, headerLength);
			}
			else
			{
				if (transport.Read(buffer, index, count) != count)
				{
					throw new MySqlException(ErrorServerLost);
				}
			}
		}

		/// <summary>
		/// Fills exactly count bytes. Plain mode reads straight from transport. Compressed mode
		/// first drains inflated bytes left from earlier packets. It then refills by reading
		/// compressed packets, while each declares a full 16,777,215-byte uncompressed part, and
		/// inflates or copies them before handing the bytes out.
		/// </summary>
		private void Read(byte[] buffer, int offset, int count)
		{
			if (m_is_synchronized)
			{
				int bytesLeftInStream = (int) (m_compressedPacketBuffer.Length -
					m_compressedPacketBuffer.Position);

				if (bytesLeftInStream > count)
					bytesLeftInStream = count;

				if (m_compressedPacketBuffer.Length > m_compressedPacketBuffer.Position)
				{
					m_compressedPacketBuffer.Read(buffer, offset, bytesLeftInStream);
					count -= bytesLeftInStream;
					offset += bytesLeftInStream;
				}

				int bytesRead = 0;
				while (count > 0)
				{
					m_compressedPacketBuffer.Position = 0;
					m_compressedPacketBuffer.SetLength(0);

					int uncompressedLength, compressedLength;
					byte[] compressedBytes = null;
					do
					{
						ReadPacketHeader(out uncompressedLength, out compressedLength);
						if (uncompressedLength > 0)
						{
							if (compressedBytes == null || compressedBytes.Length < compressedLength)
							{
								compressedBytes = new byte[compressedLength];
							}

							// read the compressed bytes
							if (transport.Receive(compressedBytes, 0, compressedLength) !=
								compressedLength)
								throw new MySqlException(ErrorServerLost);

							// set the length of the stream that will receive the uncompressed bytes
							m_compressedPacketBuffer.SetLength(m_compressedPacketBuffer.Position + uncompressedLength);
							// now expand the compressed data into the stream
							ExpandBuffer(compressedBytes, m_compressedPacketBuffer, uncompressedLength);
							// now set the position to the end of the uncompressed bytes
							m_compressedPacketBuffer.Position += uncompressedLength;
						}
						else
						{
							// we're not compressed so just read it into the stream
							m_compressedPacketBuffer.SetLength(
								m_compressedPacketBuffer.Position + compressedLength);

							if (transport.Receive(m_compressedPacketBuffer.GetBuffer(),
								(int) m_compressedPacketBuffer.Position,
								compressedLength) != compressedLength)
								throw new MySqlException(ErrorServerLost);
						}
					} while (uncompressedLength == MaxPacketWithoutHeaderSize);

					// now move the bytes out
					m_compressedPacketBuffer.Position = 0;
					bytesRead = (int) Math.Min(count, m_compressedPacketBuffer.Length);
					m_compressedPacketBuffer.Read(buffer, offset, bytesRead);
					m_compressedPacketBuffer.Position = count;
					if (count >= m_compressedPacketBuffer.Length)
					{
						m_compressedPacketBuffer.Position = 0;
						m_compressedPacketBuffer.SetLength(0);
					}

					offset += bytesRead;
					count -= bytesRead;
				}
			}
			else
			{
				if (transport.Receive(buffer, offset, count) != count)
					throw new MySqlException(ErrorServerLost);
			}

			return;
		}

		/// <summary>
		/// Copies one payload into the caller's buffer, keeping at most buffer.Length bytes. The
		/// rest is read into the shared stream and discarded, which overwrites its contents. For
		/// example, a 100-byte packet into a 40-byte buffer stores 40 bytes, discards 40 and then
		/// 20, and returns 40.
		/// </summary>
		public int ReadPacketInto(byte[] buffer)
		{
			int packetLength = ReadPacketHeader();
			int bytesToRead = Math.Min(packetLength, buffer.Length);
			Read(buffer, 0, bytesToRead);
			int bytesRead = bytesToRead;

			// now skip the rest of the data
			packetLength -= bytesRead;
			if (packetLength > 0)
			{
				if (m_uncompressedPacketBuffer.Length < Math.Min(buffer.Length, packetLength))
				{
					m_uncompressedPacketBuffer.SetLength(
						Math.Min(buffer.Length, packetLength));
				}

				do
				{
					bytesToRead = Math.Min((int) m_uncompressedPacketBuffer.Length, packetLength);
					Read(m_uncompressedPacketBuffer.GetBuffer(), 0, bytesToRead);
					packetLength -= bytesToRead;
				} while (bytesToRead == m_uncompressedPacketBuffer.Length && packetLength > 0);
				bytesToRead = buffer.Length;
				if (buffer[0] == ErrorMarker)
				{
					LoadErrorPacket(buffer, buffer.Length);
				}
			}
			else
			{
				if (buffer[0] == ErrorMarker)
				{
					LoadErrorPacket(buffer, bytesToRead);
				}
			}

			return bytesToRead;
		}

		/// <summary>
		/// Puts the error bytes at the start of the stream so CheckForError can parse and throw.
		/// </summary>
		private void LoadErrorPacket(byte[] packetBuffer, int length)
		{
			m_uncompressedPacketBuffer.Position = 0;
			m_uncompressedPacketBuffer.SetLength(length);
			System.Buffer.BlockCopy(packetBuffer, 0, 
				m_uncompressedPacketBuffer.GetBuffer(), 0, length);
			CheckForError();
		}

		/// <summary>
		/// Only capacities above 16 MiB plus 10 bytes trigger a replacement. The new streams are
		/// empty, without the reserved area, so ResetBuffers must run before the next write.
		/// </summary>
		public void TrimBuffers()
		{
			// huge streams are replaced so that their memory is released
			if (m_uncompressedPacketBuffer != null && 
				m_uncompressedPacketBuffer.Capacity > (1 << 24) + 10)
			{
				m_uncompressedPacketBuffer.Close();
				m_uncompressedPacketBuffer = new MemoryStream(BufferSize + ReservedHeaderLength);
			}

			if (m_compressedPacketBuffer != null && 
				m_compressedPacketBuffer.Capacity > (1 << 24) + 10)
			{
				m_compressedPacketBuffer.Close();
				m_compressedPacketBuffer = new MemoryStream();
			}
		}

		#endregion

		/// <summary>
		/// The backing field for Compressed. It decides the framing in Read, SendPacket,
		/// FinishPacket, FlushAndResetSequence and WriteSplitData.
		/// </summary>
		private bool m_is_synchronized;
		private bool m_use_sql_mode_errors;
		internal PacketStream transport;

		/// <summary>
		/// Holds either the outgoing packet behind its reserved area or the last incoming payload
		/// from offset 0. A read therefore replaces any unsent writes.
		/// </summary>
		private MemoryStream m_uncompressedPacketBuffer;
		/// <summary>
		/// Holds inflated incoming bytes that Read has not handed out yet.
		/// </summary>
		private MemoryStream m_compressedPacketBuffer;
		private readonly byte[] m_headerBuffer;
		private readonly byte[] m_packetHeader;

		/// <summary>
		/// The sequence for plain 4-byte headers, also checked on plain-mode reads.
		/// m_next_packet_number numbers compressed headers. Both counters wrap as bytes after 255.
		/// </summary>
		private byte m_nextPacketSeq;
		private byte m_next_packet_number;
		internal readonly bool useUtf8;
	}
}
