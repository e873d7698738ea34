// The client unit's packet layer (MySqlNet) and its error, written from their callers (the session and statements).
// Packets follow the MySQL client/server protocol: a 3-byte little-endian payload length, a 1-byte sequence id, the
// payload; a payload of 0xFFFFFF bytes continues in the next packet; an error payload starts with 0xFF.
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace JallaRel.MyDac.Units
{
  /// <summary>Unit holder of the packet layer's constants.</summary>
  public sealed class MySqlNet
  {
    public const int NullLength = -1;
    public const int MaxAllowedPacket = 16777215;
    public const int BufferLength = 16384;
  }

  /// <summary>Unit holder of the client error texts (the client error codes of the MySQL documentation).</summary>
  public sealed class MySqlErrors
  {
    public static string Text(int code)
    {
      switch (code)
      {
        case 2003: return "Can't connect to MySQL server on '{0}' ({1})";
        case 2007: return "Protocol mismatch; server version = {0}, client version = {1}";
        case 2013: return "Lost connection to MySQL server during query";
        case 2014: return "Commands out of sync; you can't run this command now";
        case 2046: return "Can't open shared memory; no answer from server ({0})";
        default: return "Unknown MySQL error (" + code + ")";
      }
    }
  }
}

namespace JallaRel.MyDac
{
  /// <summary>A client error (code from MySqlErrors) or a server error (code and text from an error packet).</summary>
  public class EMySqlException : Exception
  {
    public int ErrorCode;

    public EMySqlException(int code) : this(code, new object[0], null) { }

    public EMySqlException(int code, object[] args, string extra)
      : base(Format(code, args) + (string.IsNullOrEmpty(extra) ? "" : "\n" + extra))
    {
      ErrorCode = code;
    }

    public EMySqlException(int code, string serverMessage) : base(serverMessage)
    {
      ErrorCode = code;
    }

    private static string Format(int code, object[] args)
    {
      string text = Units.MySqlErrors.Text(code);
      try { return args != null && args.Length > 0 ? string.Format(text, args) : text.Replace(" ({0})", ""); }
      catch (FormatException) { return text; }
    }
  }

  public class TMySqlNet
  {
    public TMySqlVio vio;
    public bool Compress;
    private byte[] FBuffer = new byte[Units.MySqlNet.BufferLength];
    private int FLength, FPosition;
    private byte FSeq;
    private readonly byte[] FHeader = new byte[4];

    /// <summary>The current packet (read) or the packet being built, header excluded.</summary>
    public byte[] Buffer { get { return FBuffer; } }
    public int Length { get { return FLength; } set { FLength = value; } }
    public int Position { get { return FPosition; } set { FPosition = value; } }

    public void Free() { Close(); }

    public void Close()
    {
      if (vio != null)
        vio.Close();
    }

    public void Clear() { FLength = 0; FPosition = 0; }

    /// <summary>A command starts a new exchange: sequence ids restart at 0.</summary>
    public void NewCommand() { FSeq = 0; Clear(); }

    private void ReadFully(byte[] buf, int offset, int count)
    {
      while (count > 0)
      {
        int n = vio.Read(ref buf, offset, count);
        if (n <= 0)
          throw new EMySqlException(2013);
        offset += n;
        count -= n;
      }
    }

    /// <summary>Reads one physical packet's payload into buf at offset (grown as needed); returns its length.</summary>
    private int ReadPacket(ref byte[] buf, int offset)
    {
      ReadFully(FHeader, 0, 4);
      int len = FHeader[0] | FHeader[1] << 8 | FHeader[2] << 16;
      FSeq = (byte)(FHeader[3] + 1);
      if (buf.Length < offset + len)
        Array.Resize(ref buf, offset + len);
      ReadFully(buf, offset, len);
      return len;
    }

    /// <summary>Reads the next packet (joining continued ones); an error packet is raised as EMySqlException.</summary>
    public void Receive()
    {
      int len, total = 0;
      do
      {
        len = ReadPacket(ref FBuffer, total);
        total += len;
      }
      while (len == 0xFFFFFF);
      FLength = total;
      FPosition = 0;
      if (total > 0 && FBuffer[0] == 255)
      {
        FPosition = 1;
        int code = ReadInt16();
        if (FPosition < FLength && FBuffer[FPosition] == (byte)'#')
          FPosition += 6;
        throw new EMySqlException(code, ReadString(FLength - FPosition));
      }
    }

    /// <summary>The next packet's payload as a new array (continued packets joined).</summary>
    public byte[] ReceiveBuffer()
    {
      Receive();
      byte[] result = new byte[FLength];
      System.Buffer.BlockCopy(FBuffer, 0, result, 0, FLength);
      return result;
    }

    /// <summary>Reads one physical packet into a buffer of at least length bytes; returns the packet's length.</summary>
    public int SkipBuffer(out byte[] buf, int length, bool firstPacket)
    {
      buf = new byte[length];
      return ReadPacket(ref buf, 0);
    }

    /// <summary>Sends the built packet (split into 0xFFFFFF-byte pieces as the protocol wants).</summary>
    public void Send()
    {
      int offset = 0, left = FLength;
      do
      {
        int len = Math.Min(left, 0xFFFFFF);
        WritePacket(FBuffer, offset, len);
        offset += len;
        left -= len;
        if (left == 0 && len == 0xFFFFFF)
          WritePacket(FBuffer, offset, 0);
      }
      while (left > 0);
      Clear();
    }

    /// <summary>Sends an empty packet (the end of a LOAD DATA LOCAL file).</summary>
    public void SendEmpty()
    {
      WritePacket(FBuffer, 0, 0);
    }

    private void WritePacket(byte[] buf, int offset, int len)
    {
      byte[] packet = new byte[len + 4];
      packet[0] = (byte)len;
      packet[1] = (byte)(len >> 8);
      packet[2] = (byte)(len >> 16);
      packet[3] = FSeq++;
      System.Buffer.BlockCopy(buf, offset, packet, 4, len);
      if (vio.Write(packet, 0, packet.Length) != packet.Length)
        throw new EMySqlException(2013);
    }

    private void Ensure(int count)
    {
      if (FBuffer.Length < FPosition + count)
        Array.Resize(ref FBuffer, Math.Max(FBuffer.Length * 2, FPosition + count));
    }

    private void Advance(int count)
    {
      FPosition += count;
      if (FLength < FPosition)
        FLength = FPosition;
    }

    public void WriteByte(byte value) { Ensure(1); FBuffer[FPosition] = value; Advance(1); }
    public void WriteBool(bool value) { WriteByte(value ? (byte)1 : (byte)0); }
    public void WriteBytes(byte[] buf) { WriteBytes(buf, 0, buf.Length); }

    public void WriteBytes(byte[] buf, int offset, int count)
    {
      Ensure(count);
      System.Buffer.BlockCopy(buf, offset, FBuffer, FPosition, count);
      Advance(count);
    }

    public void Fill(byte pattern, int count)
    {
      Ensure(count);
      for (int i = 0; i < count; i++)
        FBuffer[FPosition + i] = pattern;
      Advance(count);
    }

    private void WriteInt(long value, int bytes)
    {
      Ensure(bytes);
      for (int i = 0; i < bytes; i++)
        FBuffer[FPosition + i] = (byte)(value >> (8 * i));
      Advance(bytes);
    }

    public void WriteInt16(int value) { WriteInt(value, 2); }
    public void WriteInt24(int value) { WriteInt(value, 3); }
    public void WriteInt32(int value) { WriteInt(value, 4); }

    /// <summary>A null-terminated string in the default code page.</summary>
    public void WriteString(string value)
    {
      WriteBytes(Encoding.Default.GetBytes(value ?? ""));
      WriteByte(0);
    }

    public byte ReadByte() { return FBuffer[FPosition++]; }

    private long ReadInt(int bytes)
    {
      long result = 0;
      for (int i = 0; i < bytes; i++)
        result |= (long)FBuffer[FPosition + i] << (8 * i);
      FPosition += bytes;
      return result;
    }

    public int ReadInt16() { return (int)ReadInt(2); }
    public int ReadInt32() { return (int)ReadInt(4); }

    public void ReadBytes(ref byte[] buf, int offset, int count)
    {
      System.Buffer.BlockCopy(FBuffer, FPosition, buf, offset, count);
      FPosition += count;
    }

    /// <summary>A null-terminated string (or the rest of the packet).</summary>
    public string ReadString()
    {
      int end = Array.IndexOf(FBuffer, (byte)0, FPosition, FLength - FPosition);
      string result = ReadString((end < 0 ? FLength : end) - FPosition);
      if (end >= 0)
        FPosition++;
      return result;
    }

    public string ReadString(int length)
    {
      string result = Encoding.Default.GetString(FBuffer, FPosition, length);
      FPosition += length;
      return result;
    }

    /// <summary>A length-encoded integer; 251 (SQL NULL) gives NullLength.</summary>
    public long ReadFieldLength()
    {
      byte b = ReadByte();
      switch (b)
      {
        case 251: return Units.MySqlNet.NullLength;
        case 252: return ReadInt(2);
        case 253: return ReadInt(3);
        case 254: return ReadInt(8);
        default: return b;
      }
    }
  }
}
