/*
 * Frames logical packets for the wire and reads them back, optionally through a compressed layer.
 * Outgoing data is built in dataStream after an 11-byte reserved prefix. FinishPacket or
 * WritePacket fills the last four prefix bytes with a 3-byte length and a sequence number, and
 * SendPacket either writes the bytes directly or wraps them in a 7-byte compressed frame. Incoming
 * packets pass through ReadHeader and ReadFromWire, which in compressed mode inflate whole frames
 * into inflatedStream and hand bytes out from there. The typed Read and Write helpers work at
 * dataStream's current position, and the sequence counters are shared by sending and receiving, so
 * each header sent or read advances the same state.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Text;

// this class handles the transfer of logical packets to and from the server.
// It also handles transfering large packets in various sized chunks.
internal class PacketStream
{
    private const int HeaderSize = 4; // stream + packet headers
    private const int BufferChunkSize = 8192; // 8*1024
    public const int MaxDataLength = 1073741824; // 1 gig
    /// <summary>
    /// This is the largest value a 3-byte length can hold. A piece of exactly this length means the
    /// logical packet continues in the next piece, and ReadPacket and ReadFromWire loop on that.
    /// </summary>
    private const int MaxPacketSize = 16777215; // 16 MB - 1 byte
    public const int UnknownLength = -1;
    private const int DefaultTimeout = 3;
    private const int MinCompressLength = 50;		// min size to compress
    private const int MaxCompressedPacketSize = 16777211;
    /// <summary>
    /// dataStream reserves this many leading bytes: seven for a compressed frame header, followed
    /// by the 4-byte packet header at offsets 7 to 10. This lets SendPacket build the compressed
    /// frame in the same array.
    /// </summary>
    private const int PacketOffset = 11;
    private const int CompressedHeaderSize = 7;
    private readonly byte[] headerBuffer; // buffer for packet headers
    /// <summary>
    /// Used as the 7-byte header buffer by ReadCompressedHeader and also as SendPacket's save area
    /// for the bytes it borrows in front of the payload.
    /// </summary>
    private readonly byte[] compressedHeaderBuffer;
    internal Channel Transport; // the channel our connection lives on
    /// <summary>
    /// Sequence number for the next uncompressed packet header. It changes with every header sent
    /// or read and wraps at 256 because it is a byte.
    /// </summary>
    private byte sequence;
    /// <summary>
    /// ReadHeader and ReadCompressedHeader keep this equal to sequence after each read. SendPacket
    /// advances it for each compressed frame, and FinishPacket copies it back into sequence.
    /// </summary>
    private byte compressedSequence;
    private bool compressed; // if true, then we are using the compressed protocol
    private bool extendedErrors;
    private System.IO.MemoryStream dataStream; // stream for reading from the wire
    /// <summary>
    /// The bytes between Position and Length are decompressed data not yet handed to a caller.
    /// </summary>
    private System.IO.MemoryStream inflatedStream; // stream for leftover compressed bytes

    public void CloseStreams()
    {
        if (dataStream != null)
        {
            dataStream.Close();
            dataStream = null;
        }
        if (inflatedStream != null)
        {
            inflatedStream.Close();
            inflatedStream = null;
        }

        if (Transport != null)
        {
            // Transport is cleared in finally, so even a Close that throws leaves the field null
            // and a second call will not close the channel again.
            try
            {
                Transport.Close();
            }
            finally
            {
                Transport = null;
            }
        }
    }

    public void FinishPacket()
    {
        // send the buffered packet with its header
        if (dataStream.Length > 11)
        {
            // Nothing is sent when only the reserved prefix is present. For example, after 20
            // payload bytes Length is 31 and length is 20: bytes 7 to 9 become 20, 0, 0, and 24
            // bytes starting at offset 7 go out.
            byte[] buffer = dataStream.GetBuffer();
            int length = (int)dataStream.Length - 11;	// number of bytes we are sending					
            buffer[7] = (byte)(length);
            buffer[8] = (byte)(length >> 8);
            buffer[9] = (byte)(length >> 16);
            buffer[10] = sequence++;
            SendPacket(buffer, 7, length + 4);
        }
        // SendPacket has just advanced compressedSequence, so in compressed mode the next packet
        // number follows the frame counter.
        if (compressed)
            sequence = compressedSequence;
    }

    public void ResetSequences()
    {
        // Sends any pending packet numbered from zero, then restores the counter that was in
        // effect into both counters (the compressed counter in compressed mode).
        byte saved = compressed ? compressedSequence : sequence;
        compressedSequence = sequence = 0;
        FinishPacket();
        sequence = compressedSequence = saved;
    }

    private int ReadHeader()
    {
        byte[] header = headerBuffer;
        ReadFromWire(header, 0, 4);

        // check for out of order packets unless the compressed protocol is used
        if (!compressed)
        {
            sequence++;  // this is the atual sequence number for this packet
            compressedSequence = sequence;
            // After the increment, sequence - 1 is the number this packet must carry, and the byte
            // cast makes a sequence of 0 expect 255.
            if ((header[3] != (byte)(sequence - 1)) && !(header[3] == 255 && sequence == 0))
            {
                throw new MySqlException(
                    1156,
                    String.Format("Net packets out of order: received[{0}], expected[{1}]",
                    header[3], sequence - 1)
                    );
            }
        }
        header[3] = 0;	// clear the packet nr so int conversion will work

        // With byte 3 cleared, the four bytes read as a 3-byte length. On a little-endian host, 2C
        // 01 00 gives 300.
        int length = BitConverter.ToInt32(header, 0);
        return length;
    }

    private void ReadCompressedHeader(out int uncompressedLength, out int compressedLength)
    {
        if (Transport == null)
            throw new InvalidOperationException("IO subsystem is not accessible.");

        byte[] header = compressedHeaderBuffer;	// buffer to read stream header into
        // The frame header has a 3-byte compressed length, a sequence byte and a 3-byte
        // uncompressed length. Any short read throws.
        int read = Transport.Read(header, 0, 7);
        if (read != 7)
            throw new MySqlException(2013);
        byte expected = sequence;
        compressedSequence = sequence = (byte)(sequence + 1);
        if ((header[3] != expected))
            throw new MySqlException(
                1156,
                String.Format("Net packets out of order: received[{0}], expected[{1}]",
                header[3], expected));
        header[3] = 0;	// clear the packet nr so int conversion will work

        // For example, bytes 4 to 6 of 00 10 00 give 4096. Zero means the payload was sent raw,
        // and ReadFromWire handles that case separately.
        uncompressedLength = (int)header[4] + ((int)header[5] << 8) + ((int)header[6] << 16);
        compressedLength = BitConverter.ToInt32(header, 0);
    }

    public void ReadPacket()
    {
        // make sure we are at the begining of the stream
        dataStream.Position = 0;

        // The position stays at 0 through the loop, because ReadFromWire writes into the buffer
        // directly. CheckForError therefore reads the packet from its first byte.
        int offset = 0;
        int length;

        byte[] buffer;

        // Pieces are appended at offset. A 16777215-byte piece followed by a 10-byte piece gives a
        // 16777225-byte packet, and the size check compares against the room still left, so offset
        // plus length cannot pass MaxDataLength.
        do
        {
            length = ReadHeader();

            if (length > MaxDataLength - offset)
                throw new MySqlException(
                    1153, "Got a packet bigger than the maximum data length.");

            // The stream is grown before GetBuffer is called, because growing can replace the
            // underlying array. That is also why buffer is fetched again on each pass.
            dataStream.SetLength(offset + length);
            buffer = GetBuffer();
            ReadFromWire(buffer, offset, length);
            offset += length;
        } while (length == 16777215);

        // check to see if it is an error packet and pass it off.
        if (buffer[0] == 255)
            CheckForError();
    }

    public byte[] FetchAll()
    {
        // Only single-piece packets are handled here. A length of MaxPacketSize signals
        // continuation pieces and is rejected.
        int length = ReadHeader();

        // if this is a large packet we will not be able to use
        // buffer, so just allocate our own byte array and return it
        if (length == MaxPacketSize)
            throw new ArgumentException("Cannot retrieve huge data in FetchAll mode");

        // Reads into a fresh array instead of dataStream. An error packet is copied into
        // dataStream at position 0 only so that CheckForError can parse it and throw.
        byte[] result = new byte[length];
        ReadFromWire(result, 0, length);
        // check to see if it is an error packet and pass it off.
        if (result[0] == 255)
        {
            dataStream.Position = 0;
            dataStream.SetLength(length);
            Buffer.BlockCopy(result, 0, GetBuffer(), 0, length);
            CheckForError();
        }
        return result;
    }


    /// <summary>
    /// Returns the whole underlying array, which can be longer than GetLength, so callers bound
    /// their reads by GetLength.
    /// </summary>
    public byte[] GetBuffer()
    {
        return dataStream.GetBuffer();
    }

    public int GetLength()
    {
        return (int)dataStream.Length;
    }

    public void SetLength2(int length)
    {
        dataStream.SetLength(length);
    }

    public bool IsCompressed()
    {
        return compressed;
    }

    public void SetCompressed(bool value)
    {
        compressed = value;
    }

    public int GetPosition()
    {
        return (int)dataStream.Position;
    }

    public void SetPosition(int position)
    {
        dataStream.Position = position;
    }

    public void ResetBuffers()
    {
        // Keeps the 11-byte reserved prefix so that the next writes land after it, and drops any
        // leftover decompressed bytes.
        dataStream.Position = 11L;
        dataStream.SetLength(11);
        inflatedStream.Position = 0;
        inflatedStream.SetLength(0);
    }

    public void Reset()
    {
        sequence = 0;
        compressedSequence = 0;
        ResetBuffers();
    }

    public void WritePacket(byte[] data, int offset, int count)
    {
        // remaining counts the payload already buffered plus the new bytes. The loop runs until
        // every byte is either buffered or sent.
        int remaining = (int)dataStream.Length + count - 11;
        int written = 0;

        while (remaining > 0)
        {
            // For example, with Length 11 and count 100, written is min(8192 - 11 + 7, 100), which
            // is 100, so everything is buffered and nothing is sent yet.
            if (dataStream.Length < BufferChunkSize + PacketOffset)
            {
                written = Math.Min((BufferChunkSize - (int)dataStream.Length) + 7, count);
                dataStream.Write(data, offset, written);
                offset += written;
                count -= written;
            }

            // if we have more to write, then we need to create a new packet
            if (count > 0)
            {
                // When data is left over, the header at bytes 7 to 10 announces the buffered bytes
                // plus the next chunk as one packet. The buffered part goes out with that header,
                // and the chunk is then sent straight from data without copying.
                int length = (int)dataStream.Length - 11;
                byte[] buffer = dataStream.GetBuffer();
                int total = length + Math.Min(16769027, count);

                buffer[7] = (byte)(total);
                buffer[8] = (byte)((total) >> 8);
                buffer[9] = (byte)((total) >> 16);
                buffer[10] = sequence++;
                SendPacket(buffer, 7, length + 4);
                ResetBuffers();

                length = Math.Min(16769027, count);

                SendPacket(data, offset, length);
                offset += length;
                count -= length;
            }
            // Any bytes still left go round the loop again and first refill the buffer that was
            // just reset.
            remaining = count;
        }
    }

    public void WriteAll(byte[] data)
    {
        WritePacket(data, 0, data.Length);
    }

    public void WriteByte2(byte value)
    {
        dataStream.WriteByte(value);
    }

    public void WriteBool(bool value)
    {
        if (value)
            dataStream.WriteByte(1);
        else
            dataStream.WriteByte(0);
    }

    /// <summary>
    /// The integer writers put the lowest byte first. WriteInt16 and WriteInt24 keep only the low
    /// two or three bytes of value.
    /// </summary>
    public void WriteInt16(int value)
    {
        dataStream.WriteByte((byte)value);
        dataStream.WriteByte((byte)(value >> 8));
    }
    public void WriteInt24(int value)
    {
        dataStream.WriteByte((byte)value);
        dataStream.WriteByte((byte)(value >> 8));
        dataStream.WriteByte((byte)(value >> 16));
    }

    public void WriteInt32(int value)
    {
        dataStream.WriteByte((byte)value);
        dataStream.WriteByte((byte)(value >> 8));
        dataStream.WriteByte((byte)(value >> 16));
        dataStream.WriteByte((byte)(value >> 24));
    }

    public void WriteInt64(long value)
    {
        // BitConverter emits the host's byte order, which matches the byte-by-byte writers above
        // on little-endian hosts.
        dataStream.Write(BitConverter.GetBytes(value), 0, 8);
    }

    public void WriteDouble(double value)
    {
        dataStream.Write(BitConverter.GetBytes(value), 0, 8);
    }

    public void WriteString(string value)
    {
        // Grows the stream first so that GetBuffer returns an array large enough, encodes at the
        // current position, then adds a zero terminator. For example, "abc" at position 20 sets
        // the length to 24 and fills bytes 20 to 23.
        int end = GetLength() + Encoding.Default.GetByteCount(value) + 1;
        SetLength2(end);
        byte[] bytes = GetBuffer();
        Encoding.Default.GetBytes(value, 0, value.Length, bytes, GetPosition());
        bytes[end - 1] = 0;	// null-terminated
        SetPosition(end);
    }

    public void WriteLengthEncodedInt(int value)
    {
        // Values below 251 take one byte. The prefixes 252, 253 and 254 introduce 2-, 3- and
        // 8-byte forms, so 300 becomes FC 2C 01 and 70000 becomes FD 70 11 01.
        if (value < 251)
        {
            WriteByte2((byte)value);
            return;
        }
        if (value < 65536)
        {
            WriteByte2((byte)252);
            WriteInt16(value);
            return;
        }
        if (value < 16777216)
        {
            WriteByte2((byte)253);
            WriteInt24(value);
            return;
        }
        WriteByte2((byte)254);
        WriteInt64((long)value);
        return;
    }

    // fills the packet with count bytes of value
    public void WriteFill(byte value, int count)
    {
        for (int i = 0; i < count; i++)
            WriteByte2(value);
    }

    // reads a stream of bytes from the stream
    public void ReadBytes(byte[] buffer, int offset, int count)
    {
        // Reads bytes already held in dataStream, not from the wire.
        dataStream.Read(buffer, offset, count);
    }

    public byte ReadByte2()
    {
        // At the end of the stream ReadByte returns -1, which this cast turns into 255.
        return (byte)dataStream.ReadByte();
    }

    /// <summary>
    /// The short cast sign-extends the value, whereas ReadUInt16 returns a value from 0 to 65535.
    /// </summary>
    public short ReadInt16()
    {
        return (short)(dataStream.ReadByte() | (dataStream.ReadByte() << 8));
    }

    public int ReadUInt16()
    {
        return dataStream.ReadByte() | (dataStream.ReadByte() << 8);
    }

    public int ReadInt24()
    {
        return dataStream.ReadByte() | (dataStream.ReadByte() << 8) | (dataStream.ReadByte() << 16);
    }

    public int ReadInt32()
    {
        return dataStream.ReadByte() | (dataStream.ReadByte() << 8) | (dataStream.ReadByte() << 16) | (dataStream.ReadByte() << 24);
    }

    public long ReadInt64()
    {
        // The low four bytes go through uint so that their top bit is not sign-extended into the
        // upper half.
        return (long)(uint)(dataStream.ReadByte() | (dataStream.ReadByte() << 8) | (dataStream.ReadByte() << 16) | (dataStream.ReadByte() << 24)) |
                ((long)dataStream.ReadByte() << 32) | ((long)dataStream.ReadByte() << 40) |
                ((long)dataStream.ReadByte() << 48) | ((long)dataStream.ReadByte() << 56);
    }

    // reads length bytes from our stream and returns it as a string
    public string ReadFixedString(int length)
    {
        // Moves the position past the field, then decodes length bytes starting at the old
        // position.
        int start = GetPosition();
        SetPosition(GetPosition() + length);
        return Encoding.Default.GetString(dataStream.GetBuffer(), start, length);
    }

    // reads bytes from our stream until a null character is encoutered
    public string ReadNullTerminatedString()
    {
        byte[] buffer = GetBuffer();
        int start = GetPosition();
        int end = GetLength();

        // For example, the bytes 'a', 'b', 0 starting at 10 return "ab" and leave the position at
        // 13.
        for (int i = start; i < end; i++)
        {
            if (buffer[i] == 0)
            {
                SetPosition(i + 1);
                return Encoding.Default.GetString(buffer, start, i - start);
            }
        }
        // didn't find a null character so just skip to the end of the buffer
        SetPosition(end);
        return Encoding.Default.GetString(buffer, start, end - start);
    }

    // if this is an error packet, throw it as an exception
    public void CheckForError()
    {
        // Reads from the current position, so callers first put an error packet at position 0. The
        // layout is a marker byte, a 2-byte code, then the message.
        if (ReadByte2() == 0xff)
        {
            int code = ReadInt16();
            string message = ReadNullTerminatedString();
            // With extended errors, a message starting with '#' carries a 5-character state right
            // after it. For example, "#ABCDEtext" gives state ABCDE and message text.
            if (extendedErrors && message[0] == '#')
            {
                string state = message.Substring(1, 5);
                message = message.Substring(6, message.Length - 6);
                throw new MySqlException(code, message, state);
            }
            else
                throw new MySqlException(code, message);
        }
    }

    // reads a length encoded integer
    public long ReadLengthEncodedInt()
    {
        // Mirrors WriteLengthEncodedInt: 251 returns -1, 252 to 254 select 2-, 3- or 8-byte
        // values, and 0 to 250 are the value itself.
        int value = ReadByte2();
        switch (value)
        {
            case 251:
                return -1;
            case 252:
                return (long)ReadUInt16();
            case 253:
                return (long)ReadInt24();
            case 254:
                return ReadInt64();
            case 255:
                throw new ArgumentException("Invalid field length byte.");
        }
        return value;
    }

    // tries to read packets from our compressed stream
    private byte[] ReadCompressedPacket(bool append)
    {
        byte[] result = null;
        byte[] buffer = inflatedStream.GetBuffer();
        int position = (int)inflatedStream.Position;

        if (position + 4 > inflatedStream.Length)
            throw new MySqlException(
                2013, "Decompression error: invalid packet header.");

        // Parses one packet with a 4-byte header at inflatedStream's position. The 3-byte length
        // must be at least 1 and must fit within the inflated data, otherwise the packet is
        // rejected.
        int length = buffer[position + 0] + (buffer[position + 1] << 8) + (buffer[position + 2] << 16);

        if (length < 1 || (long)position + 4 + length > inflatedStream.Length)
            throw new MySqlException(
                2013, "Decompression error: invalid packet header.");

        // With append, the payload is added to dataStream and null is returned. Otherwise a copy
        // of the payload is returned.
        if (append)
        {
            dataStream.Write(buffer, position + 4, length);
            SetLength2(GetLength() + length);
        }
        else
        {
            result = new byte[length];
            Buffer.BlockCopy(buffer, position + 4, result, 0, length);
        }
        // A payload starting with 255 is rewritten at dataStream position 0 so that CheckForError
        // throws it.
        if (buffer[position + 4] == 255)
        {
            dataStream.Position = 0;
            dataStream.Write(buffer, position + 4, length);
            CheckForError();
        }

        // If the packet ends exactly at the end of the inflated data, the position rewinds to 0.
        // Otherwise it moves past this packet.
        if ((position + 4) + length == inflatedStream.Length)
            inflatedStream.Position = 0;
        else
            inflatedStream.Position += 4 + length;

        return result;
    }

    private static byte[] CompressPacket(byte[] uncompressed, int offset, int count, int headerSize, out int compressedLength)
    {
        ArgumentChecker.CheckNull(uncompressed, "uncompressed");

        Deflater deflater = new Deflater(9);
        deflater.Reset();

        // The output reserves headerSize leading bytes so that SendPacket can fill in the frame
        // header in the same array.
        MemoryStream output = new MemoryStream(headerSize);
        output.Position = headerSize;

        CompressStream stream = new CompressStream(output, deflater);
        stream.Write(uncompressed, offset, count);
        stream.Flush();
        stream.Finish();

        compressedLength = (int)output.Length - headerSize;
        // If the compressed form is larger than the input, this returns null with a length of 0,
        // and SendPacket then sends the payload raw.
        if (compressedLength > count)
        {
            compressedLength = 0;
            return null;
        }
        return output.GetBuffer();
    }

    private static void DecompressPacket(byte[] compressed, MemoryStream output, int length)
    {
        ArgumentChecker.CheckNull(compressed, "compressed");

        Inflater inflater = new Inflater();
        inflater.Reset();

        MemoryStream input = new MemoryStream(compressed, 0, compressed.Length);
        InflateStream stream = new InflateStream(input, inflater);
        stream.Flush();

        int total = 0;
        // Inflated bytes go straight into output's buffer from its current position, so the caller
        // sizes output with SetLength beforehand. A read of zero before length bytes have arrived
        // throws.
        int position = (int)output.Position;
        while (total != length)
        {
            int read = stream.Read(output.GetBuffer(), position, length - total);
            if (read == 0)
                throw new MySqlException(
                    1157, String.Format("Couldn't uncompress communication packet: {0} bytes expected, {1} bytes received.", length, total));
            total += read;
            position += read;
        }
    }

    // write socket packet to wire
    public void SendPacket(byte[] data, int offset, int count)
    {
        if (compressed)
        {
            int headerSize = 7; // use this for our compression packet header size
            int compressedLength = 0;
            int start = 0;
            byte[] packet = null;
            byte[] saved = null;

            // Only payloads longer than 50 bytes are tried for compression.
            if (count > 50)
                packet = CompressPacket(data, offset, count, headerSize, out compressedLength);

            // A raw frame has 0 in bytes 4 to 6 and carries the payload unchanged.
            if (compressedLength == 0)
            {
                // if we are negative then we do not have room to move the
                // memory around, so use the temp buffer
                if (offset >= headerSize)
                {
                    // Borrows the seven bytes in front of the payload for the header and saves
                    // them first. With FinishPacket's prefix this means offset 7, so the frame
                    // goes out without copying, and the saved bytes are put back after the write.
                    saved = compressedHeaderBuffer;
                    Buffer.BlockCopy(data, offset - headerSize, saved, 0, headerSize);
                    packet = data;
                    start = offset - headerSize;
                }
                else
                {
                    // When there is no room in front of the payload, a new array with a 7-byte gap
                    // is built instead.
                    packet = new byte[headerSize + count];
                    Buffer.BlockCopy(data, offset, packet, headerSize, count);
                }
                packet[start + 4] = 0;
                packet[start + 5] = 0;
                packet[start + 6] = 0;
                compressedLength = count;
            }
            else
            {
                // A compressed frame records the original count in bytes 4 to 6, so 5000 becomes
                // 88 13 00.
                packet[start + 4] = (byte)(count);
                packet[start + 5] = (byte)((count) >> 8);
                packet[start + 6] = (byte)((count) >> 16);
            }

            packet[start] = (byte)(compressedLength);		// pkt length
            packet[start + 1] = (byte)(compressedLength >> 8);
            packet[start + 2] = (byte)(compressedLength >> 16);
            packet[start + 3] = compressedSequence++;

            if (Transport.Write(packet, start, compressedLength + headerSize) != (compressedLength + headerSize))
                throw new MySqlException(2013);

            // swap the buffers back
            if (saved != null)
                Buffer.BlockCopy(saved, 0, data, offset - headerSize, headerSize);
        }
        else
        {
            if (Transport.Write(data, offset, count) != count)
                throw new MySqlException(2013);
        }
    }

    // reads count bytes from the wire, decompressing them if needed
    private void ReadFromWire(byte[] buffer, int offset, int count)
    {
        if (compressed)
        {
            // Leftover inflated bytes are served first. With 10 left and count 4, all four come
            // from inflatedStream and nothing is read from the wire.
            int length = (int)(inflatedStream.Length - inflatedStream.Position);
            if (length > count) length = count;

            if (inflatedStream.Length > inflatedStream.Position)
            {
                inflatedStream.Read(buffer, offset, length);
                count -= length;
                offset += length;
            }
            int read = 0;
            while (count > 0)
            {
                // Once the leftovers are used up, the inflated buffer is emptied and frames are
                // read until one shorter than MaxPacketSize ends the run.
                inflatedStream.Position = 0;
                inflatedStream.SetLength(0);
                int compressedLength;
                byte[] compressedData = null;
                do
                {
                    ReadCompressedHeader(out length, out compressedLength);
                    // A nonzero uncompressed length means the payload is deflated and is inflated
                    // into inflatedStream. Zero means the raw bytes are read in at the current
                    // position.
                    if (length > 0)
                    {
                        if (compressedData == null || compressedData.Length < compressedLength)
                            compressedData = new byte[compressedLength];
                        if (Transport.Read(compressedData, 0, compressedLength) != compressedLength)
                            throw new MySqlException(2013);
                        inflatedStream.SetLength(length);
                        DecompressPacket(compressedData, inflatedStream, length);
                        inflatedStream.Position = length;
                    }
                    else
                    {
                        inflatedStream.SetLength((int)inflatedStream.Position + compressedLength);
                        if (Transport.Read(inflatedStream.GetBuffer(), (int)inflatedStream.Position, compressedLength) != compressedLength)
                            throw new MySqlException(2013);
                    }
                } while (length == MaxPacketSize);
                // Copies up to count bytes to the caller. When count covers everything inflated,
                // the stream is emptied.
                inflatedStream.Position = 0;
                read = (int)Math.Min(count, inflatedStream.Length);
                inflatedStream.Read(buffer, offset, read);
                inflatedStream.Position = count;
                if (count >= inflatedStream.Length)
                {
                    inflatedStream.Position = 0;
                    inflatedStream.SetLength(0);
                }
                offset += read;
                count -= read;
            }
        }
        else
        {
            // Uncompressed mode reads exactly count bytes from the channel, and a short read
            // throws.
            if (Transport.Read(buffer, offset, count) != count)
                throw new MySqlException(2013);
        }
    }

    // reads up a an entire logical packet from the wire
    public int ReadResponse(byte[] buffer, int bufferSize, bool checkError)
    {
        int length = ReadHeader();
        int total = 0; // total bytes read so far

        int read;
        byte first = 0;
        while (length != total)
        {
            // Chunks of at most bufferSize overwrite one another in the same buffer. A 20000-byte
            // packet with a bufferSize of 8192 takes reads of 8192, 8192 and 3616.
            int chunk = Math.Min(length - total, bufferSize);
            ReadFromWire(buffer, 0, chunk);
            read = chunk;
            if (read != chunk)
                throw new MySqlException(2013);

            if (total == 0)
            {
                first = buffer[0];
                // For an error packet, the first bufferSize bytes are copied to dataStream at
                // position 0 so that CheckForError can throw.
                if (checkError && buffer[0] == 255)
                {
                    dataStream.Position = 0;
                    dataStream.SetLength(bufferSize);
                    Buffer.BlockCopy(buffer, 0, dataStream.GetBuffer(), 0, bufferSize);
                    CheckForError();
                }
            }

            total += read;
        }
        // Later chunks overwrote buffer[0], so the packet's first byte is put back when checkError
        // is set and 0 is stored otherwise. The return value is the packet length.
        buffer[0] = checkError ? first : (byte)0;
        return length;
    }

    public void TrimBuffers()
    {
        // A stream whose capacity grew past one full packet plus the prefix is replaced with a
        // small one to free the memory.
        if ((dataStream != null) && (dataStream.Capacity > MaxPacketSize + PacketOffset))
        {
            dataStream.Close();
            dataStream = new MemoryStream(BufferChunkSize + PacketOffset);
        }
        if ((inflatedStream != null) && (inflatedStream.Capacity > MaxPacketSize + PacketOffset))
        {
            inflatedStream.Close();
            inflatedStream = new MemoryStream();
        }
    }

    public void SetExtendedErrors(bool value)
    {
        extendedErrors = value;
    }
}
