/*
 * Decodes values from a PacketStream: bytes, integers whose width and byte order depend on
 * per-kind flags from the connection settings, fixed-size and zero-terminated strings, and
 * length-prefixed values. The prefixed readers share one format. A first byte of 0 means no value,
 * 1 to 252 is the length of the bytes that follow, and 253 is treated as an error. A first byte of
 * 254 starts a run of chunks, each with its own length byte, ended by a zero length. ChunkedBuffer
 * joins chunks into one array, while the ReadIntoBuffer methods copy into a caller's array and
 * drop the overflow.
 */
namespace JallaRel.Oracle
{
  internal class PacketReader
  {
    /// <summary>
    /// The 256-byte buffer is scratch space for ReadNumber, which reads at most 127 bytes into it;
    /// m_typeFlag is indexed by ReadNumber's kind.
    /// </summary>
    public PacketReader(ConnectionSettings connection, PacketStream stream)
    {
      m_connection = connection;
      m_stream = stream;
      buffer = new byte[256];
      m_typeFlag = connection.m();
    }


    public int DiscardBytes(int length)
    {
      byte[] data = new byte[length];
      return m_stream.b(data, 0, length);
    }

    public byte ReadByte()
    {
      return m_stream.g();
    }

    public sbyte ReadSByte()
    {
      return (sbyte)this.ReadByte();
    }

    /// <summary>
    /// 16-bit readers use kind 1 and 32-bit readers use kind 2; the casts keep the low bits of
    /// ReadNumber's int result.
    /// </summary>
    public ushort ReadUInt16()
    {
      return (ushort)this.ReadNumber(1);
    }

    public short ReadInt16()
    {
      return (short)this.ReadNumber(1);
    }

    public uint ReadUInt32()
    {
      return (uint)this.ReadNumber(2);
    }


    public int ReadInt32()
    {
      return (int)this.ReadUInt32();
    }


    /// <summary>
    /// When the connection's p() returns 2, the length comes from a leading byte and the argument
    /// is ignored; a length of 0 returns null and reads no data.
    /// </summary>
    public byte[] ReadBytesOfLength(int length)
    {
      int len;
      if (m_connection.p() == 2)
        len = this.ReadByte();
      else
        len = length;
      if (len < 0)
        ProtocolError.b(1);
      if (len == 0)
        {
        return null;
      }
      byte[] data = new byte[len];
      m_stream.b(data, 0, len);
      return data;
    }

    public byte[] ReadLengthPrefixedValue()
    {
      byte len = this.ReadByte();
      // Example: the bytes 254, 3, x, y, z, 0 give the array xyz, and a first byte of 255 returns
      // null.
      if (len == 0)
        return null;
      if (len < 253)
      {
        byte[] data = new byte[(int)len];
        m_stream.b(data, 0, (int)len);
        return data;
      }
      else if (len == 253)
      {
        ProtocolError.b(1);
        return null;
      }
      else if (len == 254)
      {
        len = this.ReadByte();
        bool flag = false;
        ChunkedBuffer bvar = new ChunkedBuffer();
        while (len > 0)
        {
          // Once a chunk shorter than 254 has been seen, a later 254-length chunk is not read when
          // the connection's n() holds, and the next length byte follows at once.
          if (len != 254 || !m_connection.n() || !flag)
          {
            bvar.AddChunkOfSize((int)len);
            m_stream.b(bvar.GetCurrentChunk(), 0, (int)len);
          }
          if (len < 254)
            flag = true;
          len = this.ReadByte();
        }
        return bvar.ToBytes();
      }
      else
        return null;
    }

    /// <summary>
    /// Stores at most count bytes and returns how many were stored; the rest of the value is read
    /// and dropped. Example: length 10 with count 4 stores 4 bytes, discards 6 and returns 4.
    /// </summary>
    public int ReadIntoBuffer(byte[] target, int offset, int count)
    {
      int len = (int)this.ReadByte();
      int length;
      if (len == 0)
        return 0;
      else if (len < 253)
      {
        if (count < len)
        {
          m_stream.b(target, offset, count);
          this.DiscardBytes(len - count);
          return count;
        }
        else
        {
          m_stream.b(target, offset, len);
          return len;
        }
      }
      else if (len == 253)
      {
        ProtocolError.b(1);
        return 0;
      }
      else if (len == 254)
      {
        int size3 = count;
        len = this.ReadByte();
        bool flag = false;
        while (len > 0)
        {
          if (len != 254 || !m_connection.n() || !flag)
          {
            // Once the target is full, size3 is 0 and each later chunk is discarded whole, so
            // reading still stops after the terminating zero.
            if (size3 < len)
            {
              length = (int)size3;
              if (length > 0)
              {
                m_stream.b(target, offset, length);
                this.DiscardBytes(len - size3);
                size3 -= length;
                offset += length;
              }
              else
                this.DiscardBytes(len);
            }
            else
            {
              m_stream.b(target, offset, len);
              size3 -= len;
              offset += len;
            }
          }
          if (len < 254)
            flag = true;
          len = this.ReadByte();
        }
        return count - size3;
      }
      return 0;
    }
    /// <summary>
    /// Resumable form of ReadIntoBuffer. State 0 reads the length byte, state 1 handles a short
    /// value, and states 2 and 3 walk the chunks, with 3 meaning a short chunk was seen; -1 means
    /// finished. When data does not fit, pendingLength keeps the length already read and state
    /// stays put, so the next call resumes without reading that length again.
    /// </summary>
    public int ReadIntoBufferStateful(byte[] target, int offset, int count, ref int state, ref int pendingLength)
    {
      int len1 = pendingLength;
      int size1;
      while (true)
      {
        switch (state)
        {
          case 0:
            len1 = this.ReadByte();
            // A length of 0 or 255 means no value, so the call ends with state -1 and returns 0.
            if (len1 == (int)(byte)0 || len1 == (int)byte.MaxValue)
            {
              state = -1;
              return 0;
            }
            else
              break;
          case 1:
            if (len1 < 253)
            {
              if (count < len1)
              {
                // Nothing is copied here, so a return of 0 with state still 1 means count was too
                // small, not that the value was empty.
                pendingLength = len1;
                state = 1;
                return 0;
              }
              else
              {
                m_stream.b(target, offset, len1);
                state = -1;
                return len1;
              }
            }
            else if (len1 == 253)
            {
              ProtocolError.b(1);
              state = -1;
              return 0;
            }
            else
            {
              len1 = this.ReadByte();
              break;
            }
          case 2:
          case 3:
            size1 = count;
            while (len1 > 0)
            {
              if (len1 != 254 || !m_connection.n() || state != 3)
              {
                if (size1 < len1)
                {
                  pendingLength = len1;
                  return count - size1;
                }
                else
                {
                  m_stream.b(target, offset, len1);
                  size1 -= len1;
                  offset += len1;
                }
              }
              if (len1 < 254)
                state = 3;
              len1 = this.ReadByte();
            }
            state = -1;
            return count - size1;
        }
        // Leaving a case moves to the next state; for example, state 1 with length 254 reads the
        // first chunk length and moves on to state 2.
        ++state;
      }
    }

    /// <summary>
    /// Same format as ReadLengthPrefixedValue, except that a first byte of 255 also returns null.
    /// </summary>
    public byte[] ReadChunkedBytes()
    {
      int len = this.ReadByte();
      byte[] data = null;
      if (len < 0)
        ProtocolError.b(1);
      if (len == 0 || len == 255)
        return null;
      if (len == 253)
        ProtocolError.b(1);
      else if (len == 254)
      {
        len = this.ReadByte();
        ChunkedBuffer bvar = new ChunkedBuffer();
        bool shortChunkSeen = false;
        while (len > 0)
        {
          if (len != 254 || !m_connection.n() || !shortChunkSeen)
          {
            bvar.AddChunkOfSize(len);
            m_stream.b(bvar.GetCurrentChunk(), 0, len);
          }
          if (len < 254)
            shortChunkSeen = true;
          len = this.ReadByte();
        }
        data = bvar.ToBytes();
      }
      else
      {
        data = new byte[len];
        m_stream.b(data, 0, len);
      }
      return data;
    }

    /// <summary>
    /// Reads a kind 2 number and uses only its sign: a positive value means a length-prefixed value
    /// follows, and zero or negative returns null without reading more.
    /// </summary>
    public byte[] ReadLob()
    {
      int size = (int)this.ReadUInt32();
      if (size > 0)
        return this.ReadLengthPrefixedValue();
      else
        return null;
    }


    public byte[] ReadOptionalLob()
    {
      int size = (int)this.ReadUInt32();
      if (size > 0)
        return this.ReadLengthPrefixedValue();
      else
        return null;
    }


    public byte[] ReadFixedBytes(int length)
    {
      byte[] data = new byte[length];
      m_stream.b(data, 0, length);
      return data;
    }
    /// <summary>
    /// Maps each byte straight to a char and stops at a zero byte, which is consumed. Example: A,
    /// B, 0 with maxLength 5 reads three bytes and returns AB.
    /// </summary>
    public string ReadString(int maxLength)
    {
      string s = "";
      for (int i = 0; i < maxLength; ++i)
      {
        byte b = this.ReadByte();
        if (b == 0)
          break;
        s += (char)b;
      }
      return s;
    }

    /// <summary>
    /// kind selects the default width (1 gives 2 bytes, 2 gives 4) and the byte-order flag slot; if
    /// flag bit 1 of m_typeFlag[kind] is set, a length byte is read instead and its high bit marks a
    /// negative value.
    /// </summary>
    public int ReadNumber(byte kind)
    {
      byte b;
      int i = 0;
      bool flag = false;
      if ((m_typeFlag[(int)kind] & 1) > 0)
      {
        b = this.ReadByte();
        if ((b & 128) > 0)
        {
          b &= 127;
          flag = true;
        }
      }
      else if (kind == 1)
        b = 2;
      else if (kind == 2)
        b = 4;
      else
        b = 0;
      if (b == 0)
        return 0;
      m_stream.b(buffer, 0, (int)b);
      // Flag bit 2 selects little-endian order, so the bytes 01 02 give 513 with it and 258
      // without it. A length byte of 0x82 reads two bytes and negates the result.
      if ((m_typeFlag[(int)kind] & 2) > 0)
      {
        i = (int)buffer[(int)b - 1];
        for (int j = (int)b - 2; j >= 0; --j)
        {
          i <<= 8;
          i |= (int)buffer[j];
        }
      }
      else
      {
        i = (int)buffer[0];
        for (int j = 1; j <= (int)b - 1; ++j)
        {
          i <<= 8;
          i |= (int)buffer[j];
        }
      }
      if (flag)
        i *= -1;
      return i;
    }

    public bool IsAtEnd()
    {
      return m_stream.afb();
    }

    public byte PeekByte()
    {
      return m_stream.b();
    }

    /// <summary>
    /// The first byte gives a count of 0 to 4 big-endian bytes, and 129 to 132 give the same counts
    /// with the result negated. Example: 02 01 00 gives 256, and 129 05 gives -5.
    /// </summary>
    internal long ReadVariableLong()
    {
      byte b = m_stream.g();
      switch (b)
      {
        case 0:
          return 0;
        case 1:
          return m_stream.g();
        case 2:
          return (long)((m_stream.g() << 8) + m_stream.g());
        case 3:
          return (long)((m_stream.g() << 16) + (m_stream.g() << 8) + m_stream.g());
        case 4:
          return ((long)m_stream.g() << 24) + (m_stream.g() << 16) + (m_stream.g() << 8) + m_stream.g();
        case 129:
          return -(m_stream.g());
        case 130:
          return -((m_stream.g() << 8) + m_stream.g());
        case 131:
          return -((m_stream.g() << 16) + (m_stream.g() << 8) + m_stream.g());
        case 132:
          return -(((long)m_stream.g() << 24) + (m_stream.g() << 16) + (m_stream.g() << 8) + m_stream.g());
        default:
          ProtocolError.b(1);
          return 0;
      }
    }

    private PacketStream m_stream;
    private ConnectionSettings m_connection;
    private byte[] buffer;
    private byte[] m_typeFlag;

    /// <summary>
    /// Node in a singly linked list of 256-byte buffers, linked through SetNext and GetNext.
    /// </summary>
    private class ChunkNode
    {
      public ChunkNode()
      {
        this.buffer = new byte[256];
      }

      [System.Runtime.CompilerServices.SpecialName]
      public byte[] GetBuffer()
      {
        return this.buffer;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public PacketReader.ChunkNode GetNext()
      {
        return this.next;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public void SetNext(PacketReader.ChunkNode value)
      {
        this.next = value;
      }
      
      private byte[] buffer;
      private PacketReader.ChunkNode next;
    }
  }
}
