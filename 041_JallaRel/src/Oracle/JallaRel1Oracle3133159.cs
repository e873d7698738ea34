/*
 * Classes that exchange messages with an Oracle server over a TCP stream. JallaRel1Oraclec opens
 * the socket and sends a connect packet, retrying or redirecting until the server accepts. It
 * reads each incoming packet into uq and holds the session settings the message classes read back
 * through the connection: character set id, the unicode flag, protocol version, maximum inline
 * size and representation bytes. The message classes parse replies: JallaRel1Oraclev moves one row
 * of column values between a caller-owned byte buffer and the wire, JallaRel1Oracleak turns a
 * status block into an OracleException, and JallaRel1Oracleap reads reply codes until an end code.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace JallaRel.Oracle
{

/// <summary>
/// Parses a status block from a server reply into call status, error code, cursor number, error
/// position, row id and statement type, and throws OracleException when the error code is nonzero.
/// </summary>
internal class JallaRel1Oracleak : JallaRel1Oraclep
{

    /// <summary>
    /// With strict false, error 1403 ends parsing silently instead of throwing; any other nonzero
    /// code still throws.
    /// </summary>
    public JallaRel1Oracleak(JallaRel1Oraclec connection, bool strict) : base(connection)
    {
        sz = 4;
        throwOnNoData = strict;
    }

    /// <summary>
    /// Same as the strict constructor with strict false, which is how JallaRel1Oracleap builds it,
    /// so 1403 never throws from there.
    /// </summary>
    public JallaRel1Oracleak(JallaRel1Oraclec connection) : base(connection)
    {
        sz = 4;
        throwOnNoData = false;
    }

    /// <summary>
    /// Fields are read in a fixed order after base.d(). Reads whose results are discarded still
    /// have to stay in place so that every later field lines up with the stream.
    /// </summary>
    public override void d()
    {
        base.d();
        callStatus = tb.f();
        errorCode = tb.h();
        tb.h();
        tb.h();
        tb.h();
        cursorNumber = tb.j();
        errorPosition = tb.i();
        tb.g();
        tb.j();
        tb.j();
        tb.i();
        statementType = tb.i();
        // The row id spans five reads and sits between the statement type and three more discarded
        // reads, so it must be consumed exactly here.
        rowId = ReadRowId();
        tb.k();
        tb.i();
        tb.i();
        tb.h();
        tb.f();
        // The message bytes follow only when the error code is nonzero, so a zero code leaves the
        // reply with no trailing text to read.
        if(errorCode != 0)
        {
            byte[] message = tb.e();
            // Returning here leaves every parsed field set while skipping the exception for 1403.
            if(!throwOnNoData && errorCode == 1403)
                return;
            int i;
            // Finds the first zero byte, then steps back one so that i points at the last text
            // byte. An empty or all-zero message gives i = -1 and an empty string.
            for(i = 0; i < message.Length && message[i] != 0; i++);
            i--;
            // Trailing CR and LF bytes are overwritten with zero and left out of the text. For
            // "ORA-1\r\n" followed by 0, the zero is at index 7 and i starts at 6; indexes 6 and 5
            // are cleared and i stops at 4, so five bytes are decoded.
            for(; i > 0 && (message[i] == 10 || message[i] == 13); i--)
                message[i] = 0;
            // The text is decoded with the process's default ANSI encoding, not UTF-8.
            throw new OracleException(errorCode, Encoding.Default.GetString(message, 0, i + 1));
        }
    }

    /// <summary>
    /// Swaps the two low bytes of value and drops the rest, for example 0x1234 gives 0x3412.
    /// </summary>
    private ushort ReverseBytes(int value)
    {
        int i = value & 255;
        value >>= 8;
        i = (i << 8) + (value & 255);
        return (ushort)i;
    }

    /// <summary>
    /// Runs three rounds, each adding the current low byte of value into i, shifting value right by
    /// 8 and shifting i left by 8.
    /// </summary>
    private uint ReverseBytes(uint value)
    {
        uint i = 0;
        for(int j = 0; j <= 2; j++)
        {
            i += value & 255;
            value >>= 8;
            i <<= 8;
        }

        return i;
    }

    /// <summary>
    /// Fills the row id struct from five consecutive reads in the order b, c, xv, d, e. Fields b,
    /// c, d and e pass through ReverseBytes, while xv is stored as read.
    /// </summary>
    private JallaRel1Oracleaq.a ReadRowId()
    {
        JallaRel1Oracleaq.a result;
        result.b = ReverseBytes(tb.f());
        result.c = ReverseBytes((int)tb.h());
        result.xv = tb.i();
        result.d = ReverseBytes(tb.f());
        result.e = ReverseBytes((int)tb.h());
        return result;
    }

    public uint h()
    {
        return callStatus;
    }

    public short g()
    {
        return cursorNumber;
    }

    public ushort i()
    {
        return errorPosition;
    }

    public JallaRel1Oracleaq.a e()
    {
        return rowId;
    }

    public ushort c()
    {
        return errorCode;
    }

    public byte f()
    {
        return statementType;
    }

    /// <summary>
    /// The fields are filled only by d() and are zero or default until it runs.
    /// </summary>
    private uint callStatus;
    private short cursorNumber;
    private ushort errorPosition;
    private JallaRel1Oracleaq.a rowId;
    private bool throwOnNoData;
    private ushort errorCode;
    private byte statementType;
}

/// <summary>
/// Reads a reply made of typed records until an end code arrives, keeping one short value from code
/// 8 records and handing a code 4 record to JallaRel1Oracleak.
/// </summary>
class JallaRel1Oracleap : JallaRel1Oraclez
{

    public JallaRel1Oracleap(JallaRel1Oraclec connection) : base(connection)
    {
        a((byte)2);
    }

    /// <summary>
    /// Adds two values after the base content: true, then an unsigned zero.
    /// </summary>
    public override void a()
    {
        base.a();
        tc.a(true);
        tc.a(0u);
    }

    /// <summary>
    /// Loops on record codes. Code 9 calls f() on the connection's writer and ends the loop, code 8
    /// stores a value, and code 4 parses an error block and returns at once. Any other code is
    /// skipped without consuming more and the loop reads the next code.
    /// </summary>
    public override void b()
    {
        bool done = false;
        do
        {
            if(done)
                break;
            byte code = tb.d();
            switch(code)
            {
            case 9:
                ta.l().f();
                done = true;
                break;
            // One read is discarded before the value, and the value is cut to short. If several
            // code 8 records arrive, only the last one is kept.
            case 8:
                tb.g();
                result = (short)tb.k();
                break;
            // The one-argument constructor is not strict, so error 1403 inside this block returns
            // normally instead of throwing.
            case 4:
                JallaRel1Oracleak error = new JallaRel1Oracleak(ta);
                error.d();
                return;
            }
        } while(true);
    }

    public short c()
    {
        return result;
    }

    private short result;
}

/// <summary>
/// Parses a negotiation reply, recording the server's protocol version and character set id and
/// skipping the variable-length sections that depend on that version.
/// </summary>
class JallaRel1Oracleh : JallaRel1Oraclep
{

    public JallaRel1Oracleh(JallaRel1Oraclec connection) : base(connection)
    {
        sz = 1;
    }

    /// <summary>
    /// Later sections depend on protocolVersion: 5 and above adds a length-prefixed block, and 6
    /// and above adds two counted lists, both of which are consumed and discarded.
    /// </summary>
    public override void d()
    {
        base.d();
        // sz is set to 1 in the constructor. Any other value here is passed to JallaRel1Oracley.b
        // before parsing goes on.
        if(sz != 1)
            JallaRel1Oracley.b(1);
        protocolVersion = (byte)tb.g();
        tb.g();
        tb.d(50);
        charsetId = tb.h();
        tb.i();
        ushort count = tb.h();
        // Each counted entry takes 5 bytes, so a count of 3 skips 15 bytes. A count of zero skips
        // nothing.
        if(count > 0)
            tb.a(count * 5);
        if(protocolVersion >= 5)
        {
            // The connection's representation byte at index 1 is zeroed for the single length
            // read, then restored before the block is skipped, so only that one read sees the
            // zero.
            byte savedFlag = ta.f()[1];
            ta.f()[1] = 0;
            ushort length = tb.h();
            ta.f()[1] = savedFlag;
            tb.a(length);
            if(protocolVersion >= 6)
            {
                // Each list is a count followed by that many discarded reads. A count of zero
                // makes the loop condition 0 <= -1 false, so nothing is read.
                ushort itemCount = tb.i();
                for(int i = 0; i <= itemCount - 1; i++)
                    tb.i();

                itemCount = tb.i();
                for(int j = 0; j <= itemCount - 1; j++)
                    tb.i();

            }
        }
    }

    public byte b()
    {
        return protocolVersion;
    }

    public ushort c()
    {
        return charsetId;
    }

    private byte protocolVersion;
    private ushort charsetId;
}

/// <summary>
/// Moves one row of column values between a caller-owned byte buffer and the wire. Column
/// descriptors give offsets and strides for the data, indicator and length slots. d() fills the
/// buffer from a reply, a() sends it, and each call advances rowIndex by one.
/// </summary>
class JallaRel1Oraclev : JallaRel1Oraclep
{

    /// <summary>
    /// columnFlags may be null, which selects every column. Otherwise entry i gates column i: bit
    /// 0x10 for reading, bit 0x20 for writing. scratch holds number encodings, short values and LOB
    /// overflow.
    /// </summary>
    public JallaRel1Oraclev(JallaRel1Oraclec connection, JallaRel1Oraclej[] columns, byte[] buffer, bool streamed, uint[] columnFlags, int rowIndex) : base(connection)
    {
        sz = 7;
        this.columns = columns;
        this.buffer = buffer;
        this.columnFlags = columnFlags;
        this.rowIndex = rowIndex;
        this.streamed = streamed;
        scratch = new byte[256];
    }

    /// <summary>
    /// Returns how many bytes a value may take after a prefix of the given size: at most 256, at
    /// most column.k minus the prefix, and never past the end of the buffer. With k = 10, prefix 1,
    /// a buffer of 100 bytes and dataOffset 95, the limit goes from 9 down to 4.
    /// </summary>
    private int ValueCapacity(JallaRel1Oraclej column, int dataOffset, int prefix)
    {
        int limit = 256;
        if(column.k > prefix && column.k - prefix < limit)
            limit = column.k - prefix;
        int available = buffer.Length - dataOffset - prefix;
        if(available < limit)
            limit = available < 0 ? 0 : available;
        return limit;
    }

    /// <summary>
    /// Gathers a LOB value through the column's u callback, then sends it. The callback must return
    /// -24200 with a LOB object for which e() is 0 and d() is true. Pieces from h() are appended
    /// into one growing array for as long as f() returns true.
    /// </summary>
    private byte[] WriteLob(JallaRel1Oraclej column, int columnIndex, int row, int element)
    {
        int total = 0;
        byte[] data = null;
        if(column.u != null)
        {
            JallaRel1Oracleab lob;
            int status = column.u(column.s, columnIndex, row, out lob);
            if(status == -24200 && (object)lob != null && lob.e() == 0 && lob.d())
            {
                do
                {
                    byte[] piece = lob.h();
                    if(piece.Length > 0)
                    {
                        byte[] joined = new byte[total + piece.Length];
                        if(data != null)
                            Buffer.BlockCopy(data, 0, joined, 0, total);
                        Buffer.BlockCopy(lob.h(), 0, joined, total, piece.Length);
                        data = joined;
                        total += piece.Length;
                    }
                } while(lob.f());
            }
        }
        // Sends 254, then the data in pieces of at most 64 bytes, each passed as a length followed
        // by its bytes to the connection's writer. 150 bytes go out as 64, 64 and 22.
        if(data != null && data.Length > 0)
        {
            tc.a((byte)254);
            int offset = 0;
            do
            {
                byte chunk = 64;
                if(total < chunk)
                    chunk = (byte)total;
                tc.a(chunk);
                ta.l().a(data, offset, chunk);
                offset += chunk;
                total -= chunk;
            } while(total != 0);
        }
        // A zero byte is always sent, even when no data was gathered, so an absent LOB is just the
        // terminator.
        tc.a((sbyte)0);
        return data;
    }

    /// <summary>
    /// For each selected column, reads the value or values, writes them into buffer at the column's
    /// offsets, and stores an indicator and a length. Reading starts after base.d() and ends by
    /// moving to the next row.
    /// </summary>
    public override void d()
    {
        base.d();
        int count;
        if(columnFlags == null)
            count = columns.Length;
        else
            count = columnFlags.Length;
        for(int i = 0; i < count; i++)
        {
            if(columnFlags != null && (columnFlags[i] & 0x10) == 0)
                continue;
            JallaRel1Oraclej column = columns[i];
            int elements;
            // An array column (w > 0) starts with an element count, which is also copied as 4
            // bytes to offset x when x is nonzero. A scalar column has a single element.
            if(column.w > 0)
            {
                elements = tb.k();
                if(column.x != 0)
                    Buffer.BlockCopy(BitConverter.GetBytes(elements), 0, buffer, column.x, 4);
            } else
            {
                elements = 1;
            }
            for(ushort element = 0; element < elements; element++)
            {
                int dataOffset;
                int indicatorOffset;
                int lengthOffset;
                // Scalars are placed by row: j + rowIndex * n for data, with the same pattern for
                // indicator and length. Array elements are placed by element index instead, so j =
                // 0, n = 22 and rowIndex 3 give dataOffset 66.
                if(column.w == 0)
                {
                    dataOffset = column.j + rowIndex * column.n;
                    indicatorOffset = column.l + rowIndex * column.o;
                    lengthOffset = column.m + rowIndex * column.p;
                } else
                {
                    dataOffset = column.j + element * column.n;
                    indicatorOffset = column.l + element * column.o;
                    lengthOffset = column.m + element * column.p;
                }
                // The indicator defaults to -1, so a LOB column without a v callback is stored as
                // null with length 0.
                int length = 0;
                short indicator = -1;
                if(column.b == 8 || column.b == 24)
                {
                    if(column.v != null)
                    {
                        int state = 0;
                        int remaining = 0;
                        int pending = 0;
                        int pendingOffset = 0;
                        JallaRel1Oracleab lob;
                        // Fills successive LOB buffers from the v callback until the stream is
                        // done (state -1) and no overflow is pending. state and remaining carry
                        // decoding position across calls, and the loop ends early if the callback
                        // does not return -24200 with a LOB object.
                        do
                        {
                            int status;
                            if(streamed)
                                status = column.v(column.t, i, rowIndex, out lob);
                            else
                                status = column.v(column.t, i, rowIndex, out lob);
                            if(status != -24200 || (object)lob == null)
                                break;
                            int written;
                            int space;
                            // Bytes that overflowed the previous buffer into scratch are copied to
                            // the front of the new buffer before more data is read.
                            if(pending > 0)
                            {
                                Buffer.BlockCopy(scratch, pendingOffset, lob.h(), 0, pending);
                                written = pending;
                                space = lob.h().Length - pending;
                                pending = 0;
                            } else
                            {
                                written = 0;
                                space = lob.h().Length;
                            }
                            if(state != -1)
                            {
                                written += tb.a(lob.h(), written, space, ref state, ref remaining);
                                if(written > 0)
                                    lob.b(0);
                                // Reaching the end records the byte count in the current buffer.
                                // Otherwise, if space remains, up to 256 more bytes go into
                                // scratch: enough to fill the buffer is copied and the rest stays
                                // pending for the next buffer.
                                if(state == -1)
                                {
                                    pending = 0;
                                    lob.a(written);
                                } else
                                if(lob.h().Length - written > 0)
                                {
                                    pending = tb.a(scratch, 0, 256, ref state, ref remaining);
                                    pendingOffset = lob.h().Length - written;
                                    Buffer.BlockCopy(scratch, 0, lob.h(), written, pendingOffset);
                                    pending -= pendingOffset;
                                    written += pendingOffset;
                                } else
                                {
                                    pending = 0;
                                }
                            }
                            length += written;
                        } while(state != -1 || pending > 0);
                        // The indicator that follows the LOB data is stored in both the buffer and
                        // the last LOB object.
                        indicator = tb.j();
                        if((object)lob != null)
                            lob.b(indicator);
                    }
                } else
                if(tb.d() != 0)
                {
                    // Reached only when the marker byte read just before is nonzero, meaning a
                    // value follows. The column type in b selects how it is decoded.
                    switch(column.b)
                    {
                    case 1:
                    case 5:
                    case 96:
                    case 97:
                        // With character set id 871 the text arrives as UTF-8 and is converted to
                        // the buffer's encoding: UTF-16 when the connection is in unicode mode,
                        // otherwise the default ANSI code page. Other character sets are copied as
                        // raw bytes.
                        if(ta.j() == 871)
                        {
                            byte[] text = tb.a() ?? new byte[0];
                            if(text == null)
                                length = 0;
                            else
                                length = text.Length;
                            if(ta.n())
                            {
                                String unicodeValue = Encoding.UTF8.GetString(text, 0, text.Length);
                                length = unicodeValue.Length * 2;
                                // The byte length is capped at column.k, leaving two bytes for the
                                // terminator on types 5 and 97. For "abc" with k = 10, 6 bytes are
                                // written and then two zero bytes.
                                if(length >= column.k)
                                {
                                    length = column.k;
                                    if(column.b == 5 || column.b == 97)
                                        length -= 2;
                                }
                                length = Encoding.Unicode.GetBytes(unicodeValue, 0, length / 2, buffer, dataOffset);
                                if(column.b == 5 || column.b == 97)
                                {
                                    buffer[dataOffset + length] = 0;
                                    buffer[dataOffset + length + 1] = 0;
                                }
                                // The stored length in unicode mode counts characters, not bytes:
                                // "abc" stores 3.
                                length /= 2;
                            } else
                            {
                                String ansiValue = Encoding.UTF8.GetString(text, 0, text.Length);
                                byte[] ansiBytes = Encoding.Default.GetBytes(ansiValue);
                                length = ansiBytes.Length;
                                // The ANSI path caps at k and keeps one byte for the terminator on
                                // types 5 and 97. The second zero byte is written only if it still
                                // fits within k.
                                if(length >= column.k)
                                {
                                    length = column.k;
                                    if(column.b == 5 || column.b == 97)
                                        length--;
                                }
                                Buffer.BlockCopy(ansiBytes, 0, buffer, dataOffset, length);
                                if(column.b == 5 || column.b == 97)
                                {
                                    buffer[dataOffset + length] = 0;
                                    if(length + 1 < column.k)
                                        buffer[dataOffset + length + 1] = 0;
                                }
                            }
                        } else
                        if(column.b == 5 || column.b == 97)
                        {
                            // Types 5 and 97 read at most k - 1 bytes so the zero terminator fits
                            // inside the column.
                            length = tb.a(buffer, dataOffset, column.k - 1);
                            buffer[dataOffset + length] = 0;
                        } else
                        {
                            length = tb.a(buffer, dataOffset, column.k);
                        }
                        break;

                    case 3:
                        // The wire number is decoded into a magnitude and sign, rejected if the
                        // magnitude exceeds Int32.MaxValue, and stored little-endian in 4 bytes.
                        // For -5, the bytes FB FF FF FF are stored.
                        length = tb.a(scratch, 0, 256);
                        int sign;
                        uint number = OracleNumber.a(scratch, 0, length, out sign);
                        if(number > 0x7fffffff)
                            throw new OverflowException("Value was either too large or too small for an Int32.");
                        if(sign < 0)
                            number = (uint)(-(int)number);
                        buffer[dataOffset + 3] = (byte)(number >> 24);
                        buffer[dataOffset + 2] = (byte)(number >> 16);
                        buffer[dataOffset + 1] = (byte)(number >> 8);
                        buffer[dataOffset + 0] = (byte)(number);
                        break;

                    case 4:
                        // Numbers of type 4 decode to a double and are stored as its 8 bytes.
                        length = tb.a(scratch, 0, 256);
                        Buffer.BlockCopy(BitConverter.GetBytes(OracleNumber.a(scratch, 0, length)), 0, buffer, dataOffset, 8);
                        break;

                    case 2:
                    case 6:
                    case 187:
                    case 188:
                    case 232:
                        // The value is stored after a one-byte length prefix. With the capacity
                        // limit it fits under 256 bytes, so the byte holds the full length.
                        length = tb.a(buffer, dataOffset + 1, ValueCapacity(column, dataOffset, 1));
                        buffer[dataOffset] = (byte)length;
                        break;

                    case 102:
                    case 116:
                        // Only a first byte of 1 carries a second byte; otherwise the second slot
                        // is zeroed.
                        length = tb.a(scratch, 0, 256);
                        buffer[dataOffset] = scratch[0];
                        if(scratch[0] == 1)
                            buffer[dataOffset + 1] = scratch[1];
                        else
                            buffer[dataOffset + 1] = 0;
                        break;

                    case 112:
                    case 113:
                    case 114:
                        // From protocol version 6 on, a leading size of zero means the value is
                        // absent. The indicator is stored and the continue skips storing a length
                        // for this element.
                        if(ta.k() >= 6)
                        {
                            uint size = tb.f();
                            if(size == 0)
                            {
                                indicator = tb.j();
                                if(column.l >= 0)
                                    Buffer.BlockCopy(BitConverter.GetBytes(indicator), 0, buffer, indicatorOffset, 2);
                                continue;
                            }
                        }
                        // Data goes at offset 2 and the column type is written as a 2-byte tag in
                        // front of it.
                        length = tb.a(buffer, dataOffset + 2, ValueCapacity(column, dataOffset, 2));
                        Buffer.BlockCopy(BitConverter.GetBytes(column.b), 0, buffer, dataOffset, 2);
                        break;

                    case 189:
                    case 190:
                        length = tb.a(buffer, dataOffset, ValueCapacity(column, dataOffset, 0));
                        break;

                    case 156:
                        length = tb.a(buffer, dataOffset, ValueCapacity(column, dataOffset, 0));
                        // The first two wire bytes are the century and the year within it, each
                        // plus 100, and they are rewritten as a little-endian year. For 120 and
                        // 124, the year is (20 * 100 + 124) - 100 = 2024, stored as E8 07. Bytes 4
                        // to 6 are each lowered by one, and a() reverses all of this.
                        int year = ((buffer[dataOffset] - 100) * 100 + buffer[dataOffset + 1]) - 100;
                        buffer[dataOffset] = (byte)year;
                        buffer[dataOffset + 1] = (byte)(year >> 8);
                        buffer[dataOffset + 4] = (byte)(buffer[dataOffset + 4] - 1);
                        buffer[dataOffset + 5] = (byte)(buffer[dataOffset + 5] - 1);
                        buffer[dataOffset + 6] = (byte)(buffer[dataOffset + 6] - 1);
                        break;

                    default:
                        // Other types are copied raw and cut at column.k bytes. A null read stores
                        // length 0.
                        byte[] raw = tb.a();
                        if(raw == null)
                            length = 0;
                        else
                            length = raw.Length;
                        if(length >= column.k)
                            length = column.k;
                        if(raw != null)
                            Buffer.BlockCopy(raw, 0, buffer, dataOffset, length);
                        break;
                    }
                    indicator = tb.j();
                } else
                {
                    // No value follows. The indicator is read, and any value other than 3105 is
                    // stored as -1.
                    tb.i();
                    length = 0;
                    indicator = tb.j();
                    if(indicator != 3105)
                        indicator = -1;
                }
                // The indicator and length slots are written only if the column has them, each as
                // 2 bytes little-endian. For length this is its low 16 bits.
                if(column.l >= 0)
                {
                    buffer[indicatorOffset] = (byte)indicator;
                    buffer[indicatorOffset + 1] = (byte)(indicator >> 8);
                }
                if(column.m > 0)
                {
                    buffer[lengthOffset] = (byte)length;
                    buffer[lengthOffset + 1] = (byte)(length >> 8);
                }
            }

        }

        // Each call consumes one row, so the next call writes into the next row unless a(int)
        // resets rowIndex.
        rowIndex++;
    }

    /// <summary>
    /// Sends the selected columns of the current row from buffer, after a leading 7. Types 8 and 24
    /// with k at most the connection's maximum inline size are sent in place. Larger ones are sent
    /// in a second pass after all other columns, then the row advances.
    /// </summary>
    public override void a()
    {
        tc.a((byte)7);
        int count;
        if(columnFlags == null)
            count = columns.Length;
        else
            count = columnFlags.Length;
        for(int i = 0; i < count; i++)
        {
            if(columnFlags != null && (columnFlags[i] & 0x20) == 0)
                continue;
            JallaRel1Oraclej column = columns[i];
            int elements;
            // An array column sends its element count w first. A scalar column of type 0 sends
            // nothing.
            if(column.w > 0)
            {
                tc.b(column.w);
                elements = column.w;
            } else
            if(column.b == 0)
                elements = 0;
            else
                elements = 1;
            for(int k = 0; k < elements; k++)
            {
                byte[] data;
                int dataOffset;
                int indicatorOffset;
                if(column.w == 0)
                {
                    dataOffset = column.j + rowIndex * column.n;
                    indicatorOffset = column.l + rowIndex * column.o;
                } else
                {
                    dataOffset = column.j + k * column.n;
                    indicatorOffset = column.l + k * column.o;
                }
                int length = 0;
                int start = 0;
                switch(column.b)
                {
                case 102:
                case 116:
                    // These types are sent as {0} or {1, value} and skip the indicator check, so
                    // they are never sent as null.
                    if(buffer[dataOffset] == 0)
                    {
                        data = new byte[] {
                            0
                        };
                    } else
                    {
                        data = new byte[] {
                            1, buffer[dataOffset + 1]
                        };
                    }
                    length = data.Length;
                    tc.a(data, start, length);
                    continue;

                case 8:
                case 24:
                    if(column.k <= ta.g())
                        WriteLob(column, i, rowIndex, k);
                    continue;
                }
                // A column without an indicator slot (l < 0), or with a zero indicator, sends its
                // value. Any nonzero indicator sends null data.
                if(column.l < 0 || (buffer[indicatorOffset] == 0 && buffer[indicatorOffset + 1] == 0))
                {
                    switch(column.b)
                    {
                    case 1:
                    case 5:
                    case 96:
                    case 97:
                        // For character set 871, the buffer text is re-encoded to UTF-8. Types 5
                        // and 97 stop at a zero terminator: a zero byte pair in unicode mode, a
                        // single zero in ANSI mode. Other types use all k bytes.
                        if(ta.j() == 871)
                        {
                            if(ta.n())
                            {
                                int textBytes = column.k;
                                if(column.b == 5 || column.b == 97)
                                    for(textBytes = 0; textBytes + 1 < column.k && (buffer[dataOffset + textBytes] != 0 || buffer[dataOffset + textBytes + 1] != 0); textBytes += 2);
                                String unicodeValue = Encoding.Unicode.GetString(buffer, dataOffset, textBytes);
                                data = Encoding.UTF8.GetBytes(unicodeValue);
                                length = data.Length;
                            } else
                            {
                                int textBytes = column.k;
                                if(column.b == 5 || column.b == 97)
                                    for(textBytes = 0; textBytes < column.k && buffer[dataOffset + textBytes] != 0; textBytes++);
                                String ansiValue = Encoding.Default.GetString(buffer, dataOffset, textBytes);
                                data = Encoding.UTF8.GetBytes(ansiValue);
                                length = data.Length;
                            }
                        } else
                        {
                            // Without character set 871, bytes go out straight from the buffer: k
                            // bytes for types 1 and 96, and up to the first zero byte or k for
                            // types 5 and 97.
                            if(column.b == 1 || column.b == 96)
                            {
                                length = column.k;
                            } else
                            {
                                for(length = 0; length < column.k && buffer[dataOffset + length] != 0; length++);
                            }
                            data = buffer;
                            start = dataOffset;
                        }
                        break;

                    case 6:
                        // Type 6 sends the number of bytes given by its one-byte length prefix.
                        length = buffer[dataOffset];
                        data = buffer;
                        start = dataOffset + 1;
                        break;

                    case 187:
                    case 188:
                    case 232:
                        // A zero column size sends null. Otherwise the prefix byte written by d()
                        // supplies the length.
                        length = column.k;
                        if(length == 0)
                        {
                            data = null;
                        } else
                        {
                            length = buffer[dataOffset];
                            data = buffer;
                            start = dataOffset + 1;
                        }
                        break;

                    case 3:
                        data = scratch;
                        // The sign flag is number > 0, so zero is encoded with the flag false.
                        // Math.Abs throws OverflowException for Int32.MinValue.
                        int number = BitConverter.ToInt32(buffer, dataOffset);
                        length = OracleNumber.a((uint)System.Math.Abs(number), data, 0, number > 0);
                        break;

                    case 4:
                        data = scratch;
                        length = OracleNumber.a(BitConverter.ToDouble(buffer, dataOffset), data, 0);
                        break;

                    case 112:
                    case 113:
                    case 114:
                        // The length is taken big-endian from bytes 2 and 3 plus 2, and sending
                        // starts at offset 2. From protocol version 6 on, that length is also sent
                        // first.
                        length = (buffer[dataOffset + 2] << 8) + buffer[dataOffset + 3] + 2;
                        data = buffer;
                        start = dataOffset + 2;
                        if(ta.k() >= 6)
                            tc.a((uint)length);
                        break;

                    case 189:
                    case 190:
                        length = column.k;
                        if(length == 0)
                        {
                            data = null;
                        } else
                        {
                            data = buffer;
                            start = dataOffset;
                        }
                        break;

                    case 156:
                        data = scratch;
                        // Reverses the date conversion in d(): a year of 2024 becomes 120 and 124,
                        // and bytes 4 to 6 are raised by one.
                        short year = (short)((buffer[dataOffset + 1] << 8) + buffer[dataOffset]);
                        data[0] = (byte)(year / 100 + 100);
                        data[1] = (byte)(year % 100 + 100);
                        data[2] = buffer[dataOffset + 2];
                        data[3] = buffer[dataOffset + 3];
                        data[4] = (byte)(buffer[dataOffset + 4] + 1);
                        data[5] = (byte)(buffer[dataOffset + 5] + 1);
                        data[6] = (byte)(buffer[dataOffset + 6] + 1);
                        length = 7;
                        break;

                    default:
                        // The length comes from the column's length slot when it has one, placed
                        // by row or by element like the data, and otherwise is the full size k.
                        if(column.m != 0)
                        {
                            int lengthOffset;
                            if(column.w == 0)
                                lengthOffset = column.m + rowIndex * column.p;
                            else
                                lengthOffset = column.m + k * column.p;
                            length = BitConverter.ToInt16(buffer, lengthOffset);
                        } else
                        {
                            length = column.k;
                        }
                        data = buffer;
                        start = dataOffset;
                        break;
                    }
                } else
                {
                    data = null;
                }
                tc.a(data, start, length);
            }

        }

        // Large LOB columns are written after every other selected column, using the same 0x20
        // gate and always element 0.
        for(int index = 0; index < count; index++)
        {
            JallaRel1Oraclej lobColumn = columns[index];
            if(columnFlags != null && (columnFlags[index] & 0x20) == 0)
                continue;
            switch(lobColumn.b)
            {
            case 8:
            case 24:
                if(lobColumn.k > ta.g())
                    WriteLob(lobColumn, index, rowIndex, 0);
                break;
            }
        }

        rowIndex++;
    }

    /// <summary>
    /// rowIndex is the row the next d() or a() will use. a(int) sets it, so a caller can restart or
    /// skip rows.
    /// </summary>
    public int b()
    {
        return rowIndex;
    }

    public void a(int value)
    {
        rowIndex = value;
    }

    /// <summary>
    /// Both branches of the LOB read in d() call the v callback the same way whatever this value
    /// is.
    /// </summary>
    public void a(bool value)
    {
        streamed = value;
    }

    /// <summary>
    /// Replacing the flags changes both the column count and which columns the next call reads or
    /// writes.
    /// </summary>
    public void a(uint[] value)
    {
        columnFlags = value;
    }

    private JallaRel1Oraclej[] columns;
    private byte[] buffer;
    private int rowIndex;
    private uint[] columnFlags;
    private bool streamed;
    private byte[] scratch;
}

/// <summary>
/// Parses a short reply of three values. When the first is nonzero and the second positive, one
/// more item is consumed as well.
/// </summary>
class JallaRel1Oracleal : JallaRel1Oraclep
{

    public JallaRel1Oracleal(JallaRel1Oraclec connection) : base(connection)
    {
        sz = 15;
    }

    public override void d()
    {
        base.d();
        int status = tb.h();
        int length = tb.h();
        tb.h();
        if(status != 0 && length > 0)
            tb.e();
    }
}

/// <summary>
/// Owns the TCP connection to the server. It handles connecting (including resend and redirect
/// replies), framed packet reads, raw writes and disconnecting, and it stores the session settings
/// that the message classes read back.
/// </summary>
internal class JallaRel1Oraclec
{

    /// <summary>
    /// Maps the process's default ANSI code page to a numeric id. Code pages not listed, and 922,
    /// give 0.
    /// </summary>
    internal static ushort a()
    {
        switch(Encoding.Default.CodePage)
        {
        case 949:
            return 846;

        case 950:
            return 867;

        case 936:
            return 854;

        case 1250:
            return 170;

        case 1251:
            return 171;

        case 1252:
            return 178;

        case 1253:
            return 174;

        case 1254:
            return 177;

        case 1255:
            return 175;

        case 1256:
            return 560;

        case 1257:
            return 179;

        case 1258:
            return 45;

        case 921:
            return 176;

        case 923:
            return 172;

        case 922:
            return 0;
        }
        return 0;
    }

    private static bool IsNumericAddress(String host)
    {
        if(host == null || host == "")
            return false;
        for(int i = 0; i < host.Length; i++)
        {
            char c1 = host[i];
            if((c1 < '0' || c1 > '9') && c1 != '.')
                return false;
        }

        return true;
    }

    /// <summary>
    /// Opens the socket and then loops, sending a connect packet and reading the reply type. Type 2
    /// returns, 11 sends again, 4 calls JallaRel1Oracley.a(206) and loops, and 5 reads a new host
    /// and port from the reply and reconnects there. Any other type closes the client before
    /// JallaRel1Oracley.a(205). The local mutex is held for the whole call and released in finally.
    /// </summary>
    public void a(string host, int port, string connectData)
    {
        Mutex mutex = new Mutex(false);
        if(!mutex.WaitOne())
            throw new OracleException(3127, "ORA-03127");
        try
        {
            client = new TcpClient();
            if(IsNumericAddress(host))
            {
                System.Net.IPAddress ipaddress = System.Net.IPAddress.Parse(host);
                client.Connect(ipaddress, port);
            } else
            {
                client.Connect(host, port);
            }
            stream = client.GetStream();
            connected = true;
            do
            {
                JallaRel1Oracleo connectPacket = new JallaRel1Oracleo(this, host, port, connectData);
                connectPacket.a();
                byte packetType;
                a(out packetType);
                // Setting ur to zero on accept or resend clears the received count of the packet
                // just handled.
                if(packetType == 2)
                {
                    ur = 0;
                    return;
                }
                if(packetType == 11)
                {
                    ur = 0;
                    continue;
                }
                if(packetType == 4)
                {
                    JallaRel1Oracley.a(206);
                    continue;
                }
                // The redirect reply supplies the new address. The old client is closed, and the
                // loop then sends a fresh connect packet over the new stream.
                if(packetType == 5)
                {
                    JallaRel1Oracled redirect = new JallaRel1Oracled(this);
                    redirect.c();
                    host = redirect.e();
                    port = redirect.d();
                    client.Close();
                    client = new TcpClient();
                    if(IsNumericAddress(host))
                    {
                        System.Net.IPAddress ipaddress1 = System.Net.IPAddress.Parse(host);
                        client.Connect(ipaddress1, port);
                    } else
                    {
                        client.Connect(host, port);
                    }
                    stream = client.GetStream();
                    continue;
                }
                client.Close();
                JallaRel1Oracley.a(205);
            } while(true);
        }
        catch(SocketException ex)
        {
            // Two socket error codes get their own exception numbers with localized text. Every
            // other code throws with number 0 and the socket exception text appended.
            switch(ex.ErrorCode)
            {
            case 10061:
                throw new OracleException(12541, JallaRel.Common.JallaRel1Oracler.a("ORA12541"));

            case 11001:
                throw new OracleException(12545, JallaRel.Common.JallaRel1Oracler.a("ORA12545"));

            default:
                throw new OracleException(0, JallaRel.Common.JallaRel1Oracler.a("NETNetworkError") + " ( " + ex + " )");
            }
        }
        finally
        {
            mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Sends a disconnect packet before clearing connected and closing the client, so the socket
    /// must still be open when this is called.
    /// </summary>
    public void e()
    {
        JallaRel1Oraclex disconnectPacket = new JallaRel1Oraclex(this);
        disconnectPacket.a();
        connected = false;
        client.Close();
    }

    /// <summary>
    /// Writes the first count bytes. A SocketException is rethrown as OracleException 0 without
    /// closing anything.
    /// </summary>
    public void a(byte[] data, int count)
    {
        try
        {
            stream.Write(data, 0, count);
        } catch (SocketException socketexception)
        {
            throw new OracleException(0, JallaRel.Common.JallaRel1Oracler.a("NETNetworkError") + " ( " + socketexception + " )");
        }
    }

    /// <summary>
    /// Loops until exactly count bytes have arrived, since one Read may return fewer. A
    /// non-positive read is passed to JallaRel1Oracley.a(0). Socket or IO failures close the stream
    /// and client, install a fresh unconnected TcpClient, clear connected and throw OracleException
    /// 208.
    /// </summary>
    public int a(byte[] data, int offset, int count)
    {
        int i = 0;
        try
        {
            while (i < count)
            {
                int j = stream.Read(data, offset + i, count - i);
                if(j <= 0)
                {
                    JallaRel1Oracley.a(0);
                }
                i += j;
            }
        } catch (SocketException socketexception)
        {
            stream.Close();
            client.Close();
            client = new TcpClient();
            connected = false;
            throw new OracleException(208, JallaRel.Common.JallaRel1Oracler.a("NETNetworkError") + " ( " + socketexception + " )");
        } catch (IOException ioexception)
        {
            stream.Close();
            client.Close();
            client = new TcpClient();
            connected = false;
            throw new OracleException(208, JallaRel.Common.JallaRel1Oracler.a("NETNetworkError") + " ( " + ioexception.InnerException + " )");
        }
        return i;
    }

    /// <summary>
    /// Reads an 8-byte header into uq: bytes 0 and 1 give the big-endian packet length and byte 4
    /// the packet type. After the length and type checks, the body is read into uq from offset 8.
    /// For a length of 44 (00 2C), 36 more bytes are read and ur becomes 44.
    /// </summary>
    public void a(out byte packetType)
    {
        a(uq, 0, 8);
        int i = uq[0];
        i <<= 8;
        i = i | uq[1];
        packetType = uq[4];
        // Lengths over 4096, over 2048 or under 8, and types over 0x13, are each passed to
        // JallaRel1Oracley with their own code before the body read.
        if(i > 4096)
        {
            JallaRel1Oracley.a();
        }
        if(packetType > 0x13)
        {
            JallaRel1Oracley.a(204);
        }
        if(i > 4096 - 10 || i > 2048)
        {
            JallaRel1Oracley.a(203);
        }
        if(i < 8)
        {
            JallaRel1Oracley.a(207);
        }
        ur = a(uq, 8, i - 8) + 8;
        if(ur < 0)
            ur = 0;
    }

    /// <summary>
    /// Calls JallaRel1Oracley.a(200) when no connection is open, before any exchange is attempted.
    /// </summary>
    public void h()
    {
        if(!connected)
        {
            JallaRel1Oracley.a(200);
        }
    }

    public bool b()
    {
        return connected;
    }

    public JallaRel1Oraclem l()
    {
        return writer;
    }

    public bool o()
    {
        return option;
    }

    public void a(bool value)
    {
        option = value;
    }

    public byte m()
    {
        return packetFlags;
    }

    public void a(byte value)
    {
        packetFlags = value;
    }

    public ushort i()
    {
        return nationalCharsetId;
    }

    public void b(ushort value)
    {
        nationalCharsetId = value;
    }

    public ushort j()
    {
        return charsetId;
    }

    /// <summary>
    /// A value of 1000 switches to unicode mode and stores 871 as the character set id. Row text
    /// then travels as UTF-8 and is held as UTF-16 in row buffers. Any other value is stored as
    /// given and turns unicode mode off.
    /// </summary>
    public void c(ushort value)
    {
        unicode = value == 1000;
        if(unicode)
        {
            charsetId = 871;
        } else
        {
            charsetId = value;
        }
    }

    public bool n()
    {
        return unicode;
    }

    public ushort c()
    {
        return capabilities;
    }

    public void a(ushort value)
    {
        capabilities = value;
    }

    /// <summary>
    /// Row columns of types 8 and 24 whose size k is at most this value are sent in place. Larger
    /// ones are sent after the rest of the row.
    /// </summary>
    public int g()
    {
        return maxInlineSize;
    }

    public void c(int value)
    {
        maxInlineSize = value;
    }

    public byte k()
    {
        return protocolVersion;
    }

    public void b(byte value)
    {
        protocolVersion = value;
    }

    public int d()
    {
        return sessionId;
    }

    public void b(int value)
    {
        sessionId = value;
    }

    /// <summary>
    /// d() in JallaRel1Oracleh changes index 1 of this array in place and restores it, so callers
    /// share the same array.
    /// </summary>
    public byte[] f()
    {
        return representation;
    }

    public void a(int value)
    {
    }

    internal const int uo = 2048;
    internal const int up = 32767;
    /// <summary>
    /// uq receives every packet, with the header at 0 to 7 and the body after it. ur holds the
    /// bytes received for the current packet, and connect sets it to zero on accept or resend.
    /// </summary>
    public byte[] uq;
    public int ur;
    private NetworkStream stream;
    private TcpClient client;
    private JallaRel1Oraclem writer;
    private int sessionId;
    private bool connected;
    private bool option;
    private ushort nationalCharsetId;
    private ushort charsetId;
    private bool unicode;
    private ushort capabilities;
    private byte packetFlags;
    private byte protocolVersion;
    private int maxInlineSize;
    private byte[] representation;
}

}
