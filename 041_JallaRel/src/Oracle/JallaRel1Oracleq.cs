/*
 * Writes values to the stream in the layouts the decoder reads: single bytes, shorts of one or two
 * bytes, ints preceded by a byte count, and byte arrays. An array goes out either with one length
 * byte or as a 254-marked list of chunks of at most 64 bytes ended by a zero length. intBuffer is
 * shared scratch space, so each method fills it and writes it out before returning. The general
 * integer encoder fills a caller's buffer and writes only the count byte, leaving the value bytes
 * for the caller to send.
 */
using System;
using JallaRel.Common;

namespace JallaRel.Oracle
{

    /// <summary>
    /// 服务器端编码器
    /// </summary>
    class JallaRel1Oracleq
    {
        private JallaRel1Oraclem stream;         // 背后的数据通道
        private JallaRel1Oraclec connection;     // 通讯器
        private byte[] intBuffer;               // 整数编码缓冲区
        private byte[] intFlags;                // 整数编码标志数组

        /// <summary>
        /// 写 n 个零字节
        /// </summary>
        public void a(int count)
        {
            int index;
            for (index = 0; index < count; ++index)
            {
                a((byte)0);
            }
        }

        /// <summary>
        /// 写1个byte型无符号字符
        /// </summary>
        public void a(byte value)
        {
            stream.a(value);
        }

        /// <summary>
        /// 写1个sbyte型有符号字符
        /// </summary>
        public void a(sbyte value)
        {
            a((byte)value);
        }

        /// <summary>
        /// 写1个ushort型无符号双字节整数
        /// </summary>
        public void a(ushort value)
        {
            a((short)value);
        }

        /// <summary>
        /// 写1个short型双字节整数
        /// </summary>
        public void a(short value)
        {
            // Low byte first. Zero goes out as a single 00 byte and any other value as two; for
            // example, 0x0102 becomes 02 01.
            intBuffer[1] = unchecked((byte)((int)value >> 8));
            intBuffer[0] = unchecked((byte)value);
            // 编码
            if (value == 0)
            {
                stream.a(intBuffer, 0, 1);
            }
            else
            {
                stream.a(intBuffer, 0, 2);
            }
        }

        /// <summary>
        /// 写1个uint型无符号4字节整数
        /// </summary>
        public void a(uint value)
        {
            b((int)value);
        }

        /// <summary>
        /// 写1个int型有符号4字节整数
        /// </summary>
        public void b(int value)
        {
            // Fills intBuffer from index 4 downward, low byte at the highest index, then puts the
            // byte count in front. Example: 0x1234 writes 02 12 34, 0 writes a single 00, and a
            // negative value (shifted unsigned) fills all four bytes and writes 04 plus four
            // bytes. intBuffer must hold at least five bytes.
            int index = 4;
            while (value != 0)
            {
                intBuffer[index] = unchecked((byte)value);
                value = unchecked((int)((uint)value >> 8));
                --index;
            }
            intBuffer[index] = unchecked((byte)(4 - index));
            stream.a(intBuffer, index, 5 - index);
        }

        /// <summary>
        /// 写1个BOOL型无符号小字符
        /// </summary>
        public void a(bool value)
        {
            byte flag;
            if (value)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }
            a(flag);
        }

        /// <summary>
        /// 写变长byte型字符数组
        /// </summary>
        public void c(byte[] data)
        {
            // A null or empty array writes nothing, not even a length.
            if (data != null && data.Length > 0)
            {
                a(data, 0, data.Length);
            }
        }

        /// <summary>
        /// 写变长字节字符串
        /// </summary>
        public void a(string text)
        {
            if (text != null && text.Length > 0)
            {
                // Encoding.Default decides the byte form; null or empty text writes nothing.
                this.c(System.Text.Encoding.Default.GetBytes(text));
            }
        }

        /// <summary>
        /// 写变长未定长字节数组
        /// </summary>
        public void a(byte[] data, int offset, int count)
        {
            // Example: 150 bytes go out as FE, then 40 and 64 bytes, 40 and 64 bytes, 16 and 22
            // bytes, then 00. Up to 64 bytes are sent directly, preceded by one length byte only
            // when connection.m() is 2.
            if (count > 64)
            {
                a((byte)254);
                int chunk;
                while (count != 0)
                {
                    if (count > 64)
                    {
                        chunk = 64;
                    }
                    else
                    {
                        chunk = count;
                    }
                    a((byte)chunk);
                    stream.a(data, offset, chunk);
                    offset += chunk;
                    count -= chunk;
                }
                a((byte)0);
            }
            else
            {
                if (connection.m() == 2)
                {
                    // 按长度分段编码方式保存长度
                    a((byte)(count));
                }
                stream.a(data, offset, count);
            }
        }

        /// <summary>
        /// 写不带长度的byte型字符数组
        /// </summary>
        public void b(byte[] data)
        {
            if (data != null)
            {
                stream.a(data, 0, data.Length);
            }
        }

        /// <summary>
        /// 写1个sbyte数组参数变量
        /// </summary>
        public void a(sbyte[] data)
        {
            int length;

            if (data == null)
            {
                length = 0;
            }
            else
            {
                length = data.Length;
            }

            if (length > 0)
            {
                byte[] bytes = new byte[length];
                // BlockCopy copies the sbyte bits unchanged into a byte array, and no length is
                // written.
                System.Buffer.BlockCopy(data, 0, bytes, 0, length);
                stream.a(bytes, 0, length);
            }
        }

        /// <summary>
        /// 写1个uint数组参数变量
        /// </summary>
        public void a(uint[] values)
        {
            int index;
            for (index = 0; values != null && index < values.Length; ++index)
            {
                b((int)values[index]);
            }
        }

        /// <summary>
        /// 写变长byte型字符数组 带变量字段值
        /// </summary>
        public void a(byte[] data)
        {
            int length;
            if (data == null)
            {
                length = 0;
            }
            else
            {
                length = data.Length;
            }
            if (length > 0)
            {
                // The count goes first as a b(int) integer, then the bytes go through a(data, 0,
                // length) with their own framing. A null or empty array becomes a single 00.
                b(length);
                a(data, 0, length);
                JallaRel1Oracley.a();
            }
            else
            {
                a((byte)0);
            }
        }

        /// <summary>
        /// 写一个有效长度的符号
        /// </summary>
        public void b()
        {
            a((byte)1);
        }

        /// <summary>
        /// 写一个无效长度的符号
        /// </summary>
        public void a()
        {
            a((byte)0);
        }

        /// <summary>
        /// 编码一个整数
        /// </summary>
        public byte a(int value, ref byte[] buffer, byte kind)
        {
            // Bytes come most significant first into buffer[count]. With flag bit 1, zero bytes
            // before the first nonzero one are dropped by not advancing count, so the next byte
            // overwrites that slot. Example: a 4-byte buffer, value 0x1234 and flags 3 write 02,
            // leave 34 12 in the buffer and return 2; value 0 writes 00 and returns 0.
            bool leadingZero = true;
            byte count = 0;
            int shift;
            for (shift = buffer.Length - 1; shift >= 0; --shift)
            {
                buffer[count] = unchecked((byte)((int)value >> 8 * shift));
                if ((intFlags[kind] & 1) > 0)
                {
                    if (leadingZero && buffer[count] == 0)
                    {
                        // 跳过前导零
                    }
                    else
                    {
                        leadingZero = false;
                        ++count;
                    }
                }
                else
                {
                    ++count;
                }
            }
            if ((intFlags[kind] & 1) > 0)
            {
                // 编码有效长度
                a(count);
            }
            if ((intFlags[kind] & 2) > 0)
            {
                // 编码反序
                Reverse(buffer, count);
            }
            return count;
        }

        /// <summary>
        /// 反排序字符数组
        /// </summary>
        private void Reverse(byte[] buffer, byte count)
        {
            // Reverses the first count bytes in place; with an odd count the middle byte stays
            // where it is.
            byte swap;
            int index;
            for (index = 0; index < (int)(count / 2); ++index)
            {
                swap = buffer[index];
                buffer[index] = buffer[count - 1 - index];
                buffer[count - 1 - index] = swap;
            }
        }
    }
}
