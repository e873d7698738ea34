/*
 * Carries a request/response conversation over a socket in framed packets, using a single
 * 4096-byte buffer for both directions. Connect repeats a connect-packet handshake, following
 * redirects, until an accept packet arrives. After that, the Write* methods append encoded values
 * after a 10-byte header in FBuffer, and FlushData sends them as a type-6 packet. Read* methods
 * first flush any pending output, then pull type-6 packets into the same buffer and consume them
 * through FReadPos. Marker packets (type 12) met while reading trigger a reset exchange through
 * SendReset. Integer widths and byte order on both paths follow the FRepresentation flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Vcl.Units;
using OraNet.Units;

namespace OraNet {
  internal class TnsConnection : IDisposable {
    /// <summary>
    /// Socket wrapper; every send and receive goes through it, and Dispose frees it.
    /// </summary>
    internal N_9 FSocket;
    internal string FHost;
    internal int FPort;
    internal string FSid;
    internal int FSduSize;
    internal int FTduSize;
    /// <summary>
    /// Largest packet Write will build before flushing; the constructor sets it to FSduSize.
    /// </summary>
    internal int FPacketLimit;
    /// <summary>
    /// Shared packet buffer: outgoing data is built here and incoming packets land here, so a
    /// receive overwrites anything not yet flushed.
    /// </summary>
    internal byte[] FBuffer;
    /// <summary>
    /// Scratch buffer for single bytes and small integers on both the read and write paths.
    /// </summary>
    internal byte[] FBuffer4;
    /// <summary>
    /// Next free byte for outgoing data; 10 means empty, because bytes 0-7 hold the packet header
    /// and 8-9 the data flags.
    /// </summary>
    internal int FWritePos;
    /// <summary>
    /// FReadLen is the length of the packet now in FBuffer, and FReadPos is the next unread byte;
    /// input is drained when they are equal.
    /// </summary>
    internal int FReadLen;
    internal int FReadPos;
    /// <summary>
    /// Four format flags; ReadUniversal and EncodeInteger test bit 0 (a count byte is present) and
    /// bit 1 (low byte first) of these entries.
    /// </summary>
    internal byte[] FRepresentation;
    internal byte FServerFlags;
    internal bool FSkipMarkedChunks;
    /// <summary>
    /// Set from a received marker packet; SendReset keeps receiving until it is cleared.
    /// </summary>
    internal bool FResetPending;
    protected internal bool Disposed_;

    /// <summary>
    /// Updates the target from a redirect descriptor using the values N_362 returns for each key.
    /// SID wins over SERVICE_NAME, and FSid is kept when both are empty; an empty Desc changes
    /// nothing.
    /// </summary>
    protected internal void ParseRedirect(string Desc) {
      if (!string.IsNullOrEmpty(Desc)) {
        FHost = OraNet.Units.OraNet.N_362(Desc, "HOST");
        FPort = SysUtils.StrToInt(OraNet.Units.OraNet.N_362(Desc, "PORT"));
        string s = OraNet.Units.OraNet.N_362(Desc, "SID");
        if (string.IsNullOrEmpty(s)) {
          s = OraNet.Units.OraNet.N_362(Desc, "SERVICE_NAME");
        }
        if (!string.IsNullOrEmpty(s)) {
          FSid = s;
        }
      }
    }

    protected internal string GetConnectDescriptor() {
      // Always writes the name as SID=, even when ParseRedirect took it from SERVICE_NAME.
      string result = "(DESCRIPTION=(ADDRESS=(PROTOCOL=tcp)(HOST=" + FHost + ")(PORT=" + SysUtils.IntToStr(FPort) + "))(CONNECT_DATA=(SID=" + FSid + ")))";
      return result;
    }

    public TnsConnection () {
      FRepresentation = new byte[4];
      FBuffer = new byte[4096];
      FBuffer4 = new byte[256];
      FSocket = new N_18();
      FHost = "local";
      FPort = 1521;
      FSid = "orcl";
      FSduSize = 2 * 1024;
      FTduSize = 32767;
      FPacketLimit = FSduSize;
      // 10 reserves room for the header and data flags, which FlushData and SendPacket fill in
      // just before sending.
      FWritePos = 10;
      FReadLen = 0;
      FReadPos = 0;
    }

    public virtual void Dispose() {
      // The flag makes a second Dispose a no-op, so FSocket is freed only once.
      if (!Disposed_) {
        FSocket.Free();
        Disposed_ = true;
      }
    }

    public void Connect(string Host, int Port, string Service, int ConnectionTimeOut) {
      int packType = 0;
      int flags = 0;
      FHost = Host;
      FPort = Port;
      FSid = Service;
      // The mutex is held for the whole handshake and is released and closed in the finally block,
      // even if opening or negotiating fails.
      IntPtr mutex = Windows.CreateMutex(IntPtr.Zero, false, "");
      if (Windows.WaitForSingleObject(mutex, 0xFFFFFFFF) != 0) {
        throw new Exception("ORA-03127");
      }
      try {
        FSocket.Open(FHost, FPort, ConnectionTimeOut, ConnectionTimeOut);
        bool accepted = false;
        // Each pass sends a fresh connect packet built from the current host, port and SID, so
        // after a redirect the next pass targets the new address.
        while (!accepted) {
          SendConnectPacket();
          int len = ReceivePacket(ref packType, ref flags);
          switch (packType) {
          case 2:
            accepted = true;
            break;
          // Type 11 ends the pass without accepting, so the connect packet is sent again.
          case 11:
            break;
          case 4:
            OraNet.Units.OraNet.N_417(206);
            break;
          case 5:
            FSocket.Close();
            // The redirect descriptor is the text after the 10-byte header; len counts the header,
            // so len - 10 is the text length.
            ParseRedirect(Encoding.Default.GetString(FBuffer, 10, len - 10));
            FSocket.Open(FHost, FPort, ConnectionTimeOut, 0);
            break;
          default:
            FSocket.Close();
            OraNet.Units.OraNet.N_417(205);
            break;
          }
        }
      }
      finally {
        Windows.ReleaseMutex(mutex);
        Windows.CloseHandle(mutex);
      }
    }

    public void Disconnect() {
      // Sends whatever is buffered with data flag 64 before the socket closes.
      FlushData(64);
      FSocket.Close();
    }

    public bool Connected() {
      bool result = FSocket.Connected();
      return result;
    }

    public void SendOutOfBand([In] byte[] Buffer, int Len) {
      if (FSocket.N_11(Buffer, Len) != Len) {
        OraNet.Units.OraNet.N_417(0);
      }
    }

    public void Send([In] byte[] Buffer, int Len) {
      if (FSocket.Send(Buffer, Len) != Len) {
        OraNet.Units.OraNet.N_417(0);
      }
    }

    /// <summary>
    /// Blocks until exactly Len bytes are stored at Offset, looping over partial receives; a result
    /// of zero or less calls N_417(0).
    /// </summary>
    public int Receive(ref byte[] Buffer, int Offset, int Len) {
      int total = 0;
      while (total < Len) {
        int received = FSocket.N_12(ref Buffer, Offset + total, Len - total);
        if (received <= 0) {
          OraNet.Units.OraNet.N_417(0);
        }
        total += received;
      }
      return total;
    }

    /// <summary>
    /// Only the header is filled here: length big-endian in bytes 0-1, type in 4, flags in 5. The
    /// payload must already be in FBuffer[8..Len).
    /// </summary>
    public void SendPacket(int Len, int PackType, int Flags) {
      FBuffer[0] = (byte) (Len / 256);
      FBuffer[1] = (byte) (Len % 256);
      FBuffer[4] = (byte) PackType;
      FBuffer[5] = (byte) Flags;
      Send(FBuffer, Len);
    }

    /// <summary>
    /// Reads the 8-byte header, then the rest of the packet, into FBuffer. Example: header bytes 00
    /// 1A give 26, so 18 more bytes are read and 26 is returned.
    /// </summary>
    public int ReceivePacket(ref int PackType, ref int Flags) {
      Receive(ref FBuffer, 0, 8);
      int i = (int) FBuffer[0];
      i <<= 8;
      i |= (int) FBuffer[1];
      PackType = FBuffer[4];
      Flags = FBuffer[5];
      if (PackType > 19) {
        OraNet.Units.OraNet.N_417(204);
      }
      // 4086 keeps the packet inside the 4096-byte FBuffer; the FSduSize bound also applies.
      if (i > 4086 || i > FSduSize) {
        OraNet.Units.OraNet.N_417(203);
      }
      if (i < 8) {
        OraNet.Units.OraNet.N_417(207);
      }
      int result = Receive(ref FBuffer, 8, i - 8) + 8;
      return result;
    }

    public void FlushData(int DataFlag) {
      // Data flags go big-endian into bytes 8-9. The packet length is FWritePos, so a flush with
      // nothing written sends a 10-byte packet.
      FBuffer[8] = (byte) (DataFlag / 256);
      FBuffer[9] = (byte) (DataFlag % 256);
      SendPacket(FWritePos, 6, 0);
      FWritePos = 10;
    }

    public void Reserved() {
    }

    /// <summary>
    /// Copies as much as fits below FPacketLimit, then flushes and recurses for the rest. Example:
    /// FWritePos 2040, limit 2048, Len 20 copies 8 bytes, sends a 2048-byte packet, and writes the
    /// other 12 at position 10.
    /// </summary>
    public void Write([In] byte[] Buffer, int Offset, int Len) {
      int space = FPacketLimit - FWritePos;
      int count;
      if (space >= Len) {
        count = Len;
      }
      else {
        count = space;
      }
      if (count > 0) {
        switch (count) {
        case 1:
          FBuffer[FWritePos] = Buffer[Offset];
          break;
        case 2:
          FBuffer[FWritePos] = Buffer[Offset];
          FBuffer[FWritePos + 1] = Buffer[Offset + 1];
          break;
        case 4:
          FBuffer[FWritePos] = Buffer[Offset];
          FBuffer[FWritePos + 1] = Buffer[Offset + 1];
          FBuffer[FWritePos + 2] = Buffer[Offset + 2];
          FBuffer[FWritePos + 3] = Buffer[Offset + 3];
          break;
        case 5:
          FBuffer[FWritePos] = Buffer[Offset];
          FBuffer[FWritePos + 1] = Buffer[Offset + 1];
          FBuffer[FWritePos + 2] = Buffer[Offset + 2];
          FBuffer[FWritePos + 3] = Buffer[Offset + 3];
          FBuffer[FWritePos + 4] = Buffer[Offset + 4];
          break;
        default:
          System.Buffer.BlockCopy(Buffer, Offset, FBuffer, FWritePos, count);
          break;
        }
        FWritePos += count;
      }
      if (Len > count) {
        FlushData(0);
        Write(Buffer, Offset + count, Len - count);
      }
    }

    public int Read(ref byte[] Buffer, int Offset, int Len) {
      int packtype = 0, flags = 0;
      int available;
      int count;
      int total = 0;
      bool markerReceived = false;
      while (Len > 0) {
        available = FReadLen - FReadPos;
        if (available <= 0) {
          // Pending output is flushed before waiting for input, so the request is sent before its
          // reply is awaited.
          if (FWritePos > 10) {
            FlushData(0);
          }
          while (true) {
            FReadLen = ReceivePacket(ref packtype, ref flags);
            if (FReadLen < 0) {
              FReadLen = 0;
            }
            // Data packets start their payload at offset 10, after the header and data flags.
            if (packtype == 6) {
              FReadPos = 10;
              available = FReadLen - FReadPos;
              // After a marker, a payload that starts with 4 carries two integers. Error number
              // 1403 rewinds to offset 10 so the caller reads the whole payload; any other number
              // throws with FReadPos at 11.
              if (markerReceived && available > 0 && FBuffer[FReadPos] == 4) {
                FReadPos++;
                ReadUInt32();
                int errnum = ReadUInt16();
                if (errnum == 1403) {
                  FReadPos = 10;
                }
                else {
                  FReadPos = 11;
                  throw new EInternalError(Strings.N_0);
                }
              }
              break;
            }
            if (packtype != 12) {
              OraNet.Units.OraNet.N_417(205);
              continue;
            }
            markerReceived = true;
            // Reset must wait for the peer's reply when marker byte 8 is 0, or when it is 1 with
            // byte 10 not 2; a reply of 1 with 2 needs no wait.
            FResetPending = FBuffer[8] == 0 || (FBuffer[8] == 1 && FBuffer[10] != 2);
            SendReset();
          }
          // A data packet of 8 or 9 bytes leaves available negative, and the call returns -1.
          if (available < 0) {
            return - 1;
          }
        }
        if (available >= Len) {
          count = Len;
        }
        else {
          count = available;
        }
        switch (count) {
        case 1:
          Buffer[Offset + total] = FBuffer[FReadPos];
          break;
        case 2:
          Buffer[Offset + total] = FBuffer[FReadPos];
          Buffer[Offset + total + 1] = FBuffer[FReadPos + 1];
          break;
        case 4:
          Buffer[Offset + total] = FBuffer[FReadPos];
          Buffer[Offset + total + 1] = FBuffer[FReadPos + 1];
          Buffer[Offset + total + 2] = FBuffer[FReadPos + 2];
          Buffer[Offset + total + 3] = FBuffer[FReadPos + 3];
          break;
        case 5:
          Buffer[Offset + total] = FBuffer[FReadPos];
          Buffer[Offset + total + 1] = FBuffer[FReadPos + 1];
          Buffer[Offset + total + 2] = FBuffer[FReadPos + 2];
          Buffer[Offset + total + 3] = FBuffer[FReadPos + 3];
          Buffer[Offset + total + 4] = FBuffer[FReadPos + 4];
          break;
        default:
          System.Buffer.BlockCopy(FBuffer, FReadPos, Buffer, Offset + total, count);
          break;
        }
        FReadPos += count;
        total += count;
        Len -= count;
      }
      return total;
    }

    public void WriteByte(byte Data) {
      // The fast path stores straight into FBuffer; a full buffer goes through Write, which
      // flushes first.
      if (FPacketLimit - FWritePos < 1) {
        FBuffer4[0] = Data;
        Write(FBuffer4, 0, 1);
      }
      else {
        FBuffer[FWritePos] = Data;
        FWritePos++;
      }
    }

    public byte ReadByte() {
      byte result;
      if (FReadLen - FReadPos <= 0) {
        // A Read result of 0 yields 0 instead of the scratch byte.
        int j = Read(ref FBuffer4, 0, 1);
        if (j == 0) {
          result = 0;
        }
        else {
          result = FBuffer4[0];
        }
      }
      else {
        result = FBuffer[FReadPos];
        FReadPos++;
      }
      return result;
    }

    /// <summary>
    /// Resets the flags: count bytes off, 16-bit values low byte first, 32-bit values high byte
    /// first.
    /// </summary>
    public void InitRepresentation() {
      FRepresentation[0] = 0;
      FRepresentation[1] = 2;
      FRepresentation[2] = 1;
      FRepresentation[3] = 1;
    }

    public void SetRepresentation(byte VType, byte Value) {
      FRepresentation[(int)VType] = Value;
    }

    public byte GetRepresentation(byte VType) {
      byte result = FRepresentation[(int)VType];
      return result;
    }

    public void SetSkipMarkedChunks(bool Value) {
      FSkipMarkedChunks = Value;
    }

    public void WriteSByte(sbyte Value) {
      WriteByte((byte) Value);
    }

    public void WriteUByte(byte Value) {
      WriteByte(Value);
    }

    public void WriteInt16(short Value) {
      // The low byte goes first. A zero value is sent as the single byte 0; any other value is
      // sent as two bytes.
      FBuffer4[1] = (byte)(Value >> 8);
      FBuffer4[0] = (byte)Value;
      if (Value == 0) {
        Write(FBuffer4, 0, 1);
      }
      else {
        Write(FBuffer4, 0, 2);
      }
    }

    public void WriteUInt16(ushort Value) {
      WriteInt16((short) Value);
    }

    /// <summary>
    /// Writes a count byte and then the significant bytes, high first. Example: 0x1234 gives 02 12
    /// 34; 0 gives the single byte 00. A negative value keeps all four bytes, because the shift is
    /// unsigned.
    /// </summary>
    public void WriteInt32(int Value) {
      byte j = 4;
      while (Value != 0) {
        FBuffer4[j] = (byte) Value;
        Value = (int) ((uint) Value >> 8);
        j--;
      }
      FBuffer4[j] = (byte) (4 - j);
      Write(FBuffer4, j, 5 - j);
    }

    public void WriteUInt32(uint Value) {
      WriteInt32((int) Value);
    }

    public void WriteBoolean(bool Value) {
      byte b;
      if (Value) {
        b = 1;
      }
      else {
        b = 0;
      }
      WriteByte(b);
    }

    public void WriteData([In] byte[] Value) {
      if ((Value != null ? Value.Length : 0) > 0) {
        WriteData(Value, Value != null ? Value.Length : 0);
      }
    }

    public void WriteString(string Value) {
      WriteData(Encoding.Default.GetBytes(Value));
    }

    /// <summary>
    /// Data over 64 bytes goes out as 254, then chunks of at most 64 bytes each led by its length,
    /// then 0. Example: 150 bytes give 254, 64+data, 64+data, 22+data, 0. Shorter data gets a
    /// length byte only when FServerFlags is 2.
    /// </summary>
    public void WriteData([In] byte[] Value, int Len) {
      int chunk, offset;
      if (Len > 64) {
        offset = 0;
        WriteByte(254);
        do {
          if (Len > 64) {
            chunk = 64;
          }
          else {
            chunk = Len;
          }
          WriteByte((byte) chunk);
          Write(Value, offset, chunk);
          offset += chunk;
          Len -= chunk;
        }
        while (Len != 0);
        WriteByte(0);
      }
      else {
        if (FServerFlags == 2) {
          WriteByte((byte) Len);
        }
        Write(Value, 0, Len);
      }
    }

    public void WriteSBytes(sbyte[] Value) {
      int num = (Value != null ? Value.Length : 0);
      if (num > 0) {
        byte[] bytes = new byte[num];
        // BlockCopy copies the sbyte values bit for bit, so -1 becomes 255.
        System.Buffer.BlockCopy(Value, 0, bytes, 0, num);
        Write(bytes, 0, num);
      }
    }

    public void WriteBytes([In] byte[] Value) {
      int num = (Value != null ? Value.Length : 0);
      if (num > 0) {
        Write(Value, 0, num);
      }
    }

    public void WriteInt32Array(int[] Value) {
      int count = Value != null ? Value.Length : 0;
      for (int j = 0; j < count; j++) {
        WriteInt32(Value[j]);
      }
    }

    /// <summary>
    /// A null or empty array gives the single byte 0; otherwise the length is written in WriteInt32
    /// form.
    /// </summary>
    public void WriteLengthIndicator([In] byte[] Value) {
      int num = (Value != null ? Value.Length : 0);
      if (num > 0) {
        WriteInt32(num);
      }
      else {
        WriteByte(0);
      }
    }

    public void WritePointer() {
      byte b = 1;
      WriteByte(b);
    }

    public void WriteNullPointer() {
      byte b = 0;
      WriteByte(b);
    }

    public sbyte ReadSByte() {
      sbyte result = (sbyte) ReadByte();
      return result;
    }

    public byte ReadUByte() {
      byte result = ReadByte();
      return result;
    }

    public short ReadInt16() {
      short result = (short) ReadUInt16();
      return result;
    }

    public ushort ReadUInt16() {
      ushort result = (ushort) ReadUniversal(1);
      return result;
    }

    public int ReadInt32() {
      int result = (int) ReadUInt32();
      return result;
    }

    public uint ReadUInt32() {
      uint result = (uint) ReadUniversal(2);
      return result;
    }

    public int SkipBytes(int Len) {
      // A negative Len gets an empty buffer; the value returned is whatever Read returns.
      byte[] tmpBuffer = new byte[Len < 0 ? 0 : Len];
      int result = Read(ref tmpBuffer, 0, Len);
      return result;
    }

    public byte[] ReadFixedBytes(int Len) {
      int j;
      byte[] tmpBuffer;
      // When FServerFlags is 2, a length byte in the stream replaces Len; a length of zero yields
      // null, not an empty array.
      if (FServerFlags == 2) {
        j = ReadByte();
      }
      else {
        j = Len;
      }
      if (j < 0) {
        OraNet.Units.OraNet.N_418(1);
      }
      if (j == 0) {
        tmpBuffer = null;
      }
      else {
        tmpBuffer = new byte[j < 0 ? 0 : j];
        Read(ref tmpBuffer, 0, j);
      }
      return tmpBuffer;
    }

    /// <summary>
    /// Lead byte 0 or 255 gives an empty array and length 0, and 253 calls N_418(1). Any other
    /// value below 254 is read as one block of that length. 254 starts a run of length-prefixed
    /// chunks that ends at a zero length. Arr[0] gets the total kept; MaxLen is not consulted.
    /// </summary>
    public byte[] ReadChunked(int MaxLen, int[] Arr) {
      int total = 0;
      byte[] result = null;
      int len = ReadUByte();
      if (len == 0 || len == 255) {
        if (Arr != null) {
          Arr[0] = 0;
        }
        result = new byte[0];
      }
      else {
        if (len == 253) {
          OraNet.Units.OraNet.N_418(1);
        }
        if (len != 254) {
          result = new byte[len];
          Read(ref result, 0, len);
          total = len;
        }
        else {
          len = ReadUByte();
          bool shortChunkSeen = false;
          while (len > 0) {
            // With FSkipMarkedChunks set, a chunk whose length byte is 254 after any shorter chunk
            // is neither read nor appended.
            if (! (len == 254 && FSkipMarkedChunks && shortChunkSeen)) {
              Array.Resize(ref result, total + len);
              Read(ref result, total, len);
              total += len;
            }
            if (len < 254) {
              shortChunkSeen = true;
            }
            len = ReadUByte();
          }
        }
        if (Arr != null) {
          Arr[0] = total;
        }
      }
      return result;
    }

    public byte[] ReadChunkedBytes() {
      int len = ReadUByte();
      byte[] tmpBuffer = null;
      // Unlike ReadChunked, an empty value here yields null, not an empty array.
      if (len == 0 || len == 255) {
        tmpBuffer = null;
      }
      else if (len == 253) {
        OraNet.Units.OraNet.N_418(1);
      }
      else if (len == 254) {
        len = ReadUByte();
        int total = 0;
        bool shortChunkSeen = false;
        while (len > 0) {
          // As in ReadChunked, a 254-length chunk is skipped only after a shorter chunk.
          if (! (len == 254 && FSkipMarkedChunks && shortChunkSeen)) {
            Array.Resize(ref tmpBuffer, total + len);
            Read(ref tmpBuffer, total, len);
            total += len;
          }
          if (len < 254) {
            shortChunkSeen = true;
          }
          len = ReadUByte();
        }
      }
      else {
        tmpBuffer = new byte[len];
        Read(ref tmpBuffer, 0, len);
      }
      return tmpBuffer;
    }

    public byte[] ReadLengthPrefixed() {
      byte[] result;
      // The unsigned prefix is cast to int, so a prefix of 2^31 or more becomes negative and
      // yields null just like zero.
      int j = (int) ReadUInt32();
      if (j > 0) {
        result = ReadChunked(j, null);
      }
      else {
        result = null;
      }
      return result;
    }

    public byte[] ReadLengthPrefixed(int[] CLRRetLen) {
      byte[] result;
      int j = (int) ReadUInt32();
      if (j > 0) {
        result = ReadChunked(j, CLRRetLen);
      }
      else {
        result = null;
      }
      return result;
    }

    /// <summary>
    /// Reads at most Len bytes and stops after a zero byte, which is not appended. Each byte
    /// becomes the char with the same code, with no Encoding applied.
    /// </summary>
    public string ReadNullTerminatedString(int Len) {
      StringBuilder sb = new StringBuilder(Len < 0 ? 0 : Len);
      int i = 0;
      while (i < Len) {
        char ch = (char) ReadByte();
        if (ch == 0) {
          break;
        }
        sb.Append(ch);
        i++;
      }
      return sb.ToString();
    }

    /// <summary>
    /// Entry 1 bit 0 says a count byte precedes the value, and its top bit marks a negative.
    /// Otherwise the width is fixed: 2 bytes for offset 1, 4 for offset 2. Example after
    /// InitRepresentation: ReadUInt16 reads 34 12, and entry 1 bit 1 puts the low byte first,
    /// giving 0x1234.
    /// </summary>
    public int ReadUniversal(byte repOffset) {
      int num = 0;
      byte byteCount;
      bool negative = false;
      if ((FRepresentation[1] & 1) > 0) {
        byteCount = ReadByte();
        if ((byteCount & 128) > 0) {
          byteCount = (byte) (byteCount & 127);
          negative = true;
        }
      }
      else if (repOffset == 1) {
        byteCount = 2;
      }
      else if (repOffset == 2) {
        byteCount = 4;
      }
      else {
        byteCount = 0;
      }
      if (byteCount != 0) {
        Read(ref FBuffer4, 0, byteCount);
        if ((FRepresentation[repOffset] & 2) > 0) {
          for (int j = byteCount - 1; j >= 0; j--) {
            num <<= 8;
            num |= FBuffer4[j];
          }
        }
        else {
          for (int j = 0; j < byteCount; j++) {
            num <<= 8;
            num |= FBuffer4[j];
          }
        }
        if (negative) {
          num *= - 1;
        }
      }
      return num;
    }

    /// <summary>
    /// Packs Value big-endian into tmpBuffer, sized by tmpBuffer.Length. With bit 0 set, leading
    /// zeros are dropped and a count byte is written. Example: 0x0102 in 4 bytes gives count 2 and
    /// buffer 01 02. Only that count byte is written here; the value bytes stay in tmpBuffer.
    /// </summary>
    public byte EncodeInteger(int Value, ref byte[] tmpBuffer, byte repOffset) {
      byte count = 0;
      bool leading = true;
      int shift = (tmpBuffer != null ? tmpBuffer.Length : 0) - 1;
      while (shift >= 0) {
        tmpBuffer[count] = (byte) (Value >> (8 * shift));
        if ((GetRepresentation(repOffset) & 1) > 0) {
          if (! leading || tmpBuffer[count] != 0) {
            leading = false;
            count++;
          }
        }
        else {
          count++;
        }
        shift--;
      }
      if ((GetRepresentation(repOffset) & 1) > 0) {
        WriteByte(count);
      }
      if ((GetRepresentation(repOffset) & 2) > 0) {
        // Low-byte-first order is produced by reversing just the first count bytes.
        ReverseBytes(ref tmpBuffer, count);
      }
      return count;
    }

    public void ReverseBytes(ref byte[] tmpBuffer, byte Bytes) {
      // Swaps pairs from both ends of the first Bytes entries; with an odd count the middle byte
      // stays in place.
      for (int i = 0; i < Bytes / 2; i++) {
        byte j = tmpBuffer[i];
        tmpBuffer[i] = tmpBuffer[Bytes - 1 - i];
        tmpBuffer[Bytes - 1 - i] = j;
      }
    }

    public void CheckConnected() {
      if (! Connected()) {
        OraNet.Units.OraNet.N_417(200);
      }
    }

    public void SendConnectPacket() {
      int packetLen, len;
      string CD;
      CD = GetConnectDescriptor();
      len = CD != null ? CD.Length : 0;
      // The packet is a 34-byte fixed part followed by the descriptor text. The clear zeroes every
      // field not set below.
      packetLen = 34 + len;
      Array.Clear(FBuffer, 0, packetLen);
      FBuffer[0] = ((byte) (packetLen / 256));
      FBuffer[1] = ((byte) (packetLen % 256));
      FBuffer[4] = 1;
      FBuffer[5] = 0;
      FBuffer[8] = 1;
      FBuffer[9] = 52;
      FBuffer[10] = 1;
      FBuffer[11] = 44;
      FBuffer[12] = 0;
      FBuffer[13] = 0;
      // The SDU and TDU sizes go big-endian into bytes 14-17, the descriptor length into 24-25,
      // and its offset, 34, into byte 27.
      FBuffer[14] = ((byte) (FSduSize / 256));
      FBuffer[15] = ((byte) (FSduSize % 256));
      FBuffer[16] = ((byte) (FTduSize / 256));
      FBuffer[17] = ((byte) (FTduSize % 256));
      FBuffer[18] = 79;
      FBuffer[19] = 152;
      FBuffer[22] = 0;
      FBuffer[23] = 1;
      FBuffer[24] = ((byte) (len / 256));
      FBuffer[25] = ((byte) (len % 256));
      FBuffer[27] = 34;
      FBuffer[32] = 4;
      FBuffer[33] = 4;
      System.Buffer.BlockCopy(Encoding.Default.GetBytes(CD), 0, FBuffer, 34, len);
      Send(FBuffer, packetLen);
    }

    public void SendBreak() {
      CheckConnected();
      SendMarker(1);
    }

    public void SendReset() {
      int packtype = 0;
      int flags = 0;
      CheckConnected();
      SendMarker(2);
      // Receives and drops packets until the peer's reset reply arrives: a marker with byte 8
      // equal to 1 and byte 10 equal to 2.
      while (FResetPending) {
        ReceivePacket(ref packtype, ref flags);
        if (packtype == 12 && FBuffer[8] == 1 && FBuffer[10] == 2) {
          FResetPending = false;
        }
      }
    }

    /// <summary>
    /// Builds an 11-byte type-12 packet in FBuffer with the marker type in byte 10, where callers
    /// pass 1 for break and 2 for reset. Bytes 2, 3, 6, 7 and 9 keep their earlier contents.
    /// </summary>
    public void SendMarker(int MType) {
      FBuffer[0] = 0;
      FBuffer[1] = 11;
      FBuffer[4] = 12;
      FBuffer[5] = 0;
      FBuffer[8] = 1;
      FBuffer[10] = ((byte) MType);
      SendOutOfBand(FBuffer, 11);
    }
  }
}
