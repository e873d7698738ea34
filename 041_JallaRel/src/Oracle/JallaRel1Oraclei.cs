/*
 * Reads values from the stream in the layouts the wire uses: single bytes, integers whose length
 * prefix and byte order intFlags chooses per kind, and variable-length byte arrays. For arrays, a
 * length byte of 0 means none, 1 to 252 is a direct length, 253 is passed to
 * JallaRel1Oracley.b(1), and 254 starts a list of chunks ended by a zero length. Some readers copy
 * into a caller's buffer, truncating and skipping the surplus. One reader keeps readState and
 * pendingSize so that a large value can be read over several calls. connection.m() and
 * connection.o() decide whether a length byte is present and whether 254-long chunks carry data.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// 客户端解码器
    /// </summary>
    class JallaRel1Oraclei
    {
        private JallaRel1Oraclem stream;             // 背后的数据通道
        private JallaRel1Oraclec connection;         // 通讯器
        private byte[] intBuffer;                   // 整数解码缓冲区
        private byte[] intFlags;                    // 整数解码标志数组

        /// <summary>
        /// 取 n 个字节
        /// </summary>
        public int a(int count)
        {
            // Skips count bytes by reading them into a throwaway array, and returns what stream.b
            // reports.
            byte[] skipped = new byte[count];
            return stream.b(skipped, 0, count);
        }

        /// <summary>
        /// 取1个byte型无符号字符
        /// </summary>
        public byte i()
        {
            return stream.b();
        }

        /// <summary>
        /// 取1个sbyte型有符号字符
        /// </summary>
        public sbyte g()
        {
            return (sbyte)i();
        }

        /// <summary>
        /// 取1个ushort型双字节字符
        /// </summary>
        public ushort h()
        {
            // Kind 1 integers are used here and by j(); kind 2 is used by f() and k().
            return (ushort)a((byte)1);
        }

        /// <summary>
        /// 取1个short型双字节字符
        /// </summary>
        public short j()
        {
            return (short)a((byte)1);
        }

        /// <summary>
        /// 取1个uint型无符号4字节整数
        /// </summary>
        public uint f()
        {
            return (uint)a((byte)2);
        }

        /// <summary>
        /// 取1个int型有符号4字节整数
        /// </summary>
        public int k()
        {
            // Same bits as f(), so values above int.MaxValue come out negative.
            return (int)f();
        }

        /// <summary>
        /// 取变长字节数组
        /// </summary>
        public byte[] b(int length)
        {
            int size;
            // When connection.m() is 2, the length byte on the wire is used and the argument is
            // ignored; otherwise the argument is used as is.
            if (connection.m() == 2)
            {
                // 按长度分段编码方式读取长度
                size = i();
            }
            else
            {
                // 按顺序四段编码的结果已经确定了
                size = length;
            }
            if (size < 0)
            {
                JallaRel1Oracley.b(1); // Unexpexted value
            }
            // A zero size gives null rather than an empty array.
            if (size == 0)
            {
                return null;
            }
            byte[] result = new byte[size];
            stream.b(result, 0, size);
            return result;
        }

        /// <summary>
        /// 取变长字节数组
        /// </summary>
        public byte[] a()
        {
            byte[] result;
            // Example: FE 05 <5 bytes> 03 <3 bytes> 00 yields 8 bytes. A length byte of 255
            // reaches the final branch and gives null.
            byte size = i();
            if (size == 0)
            {
                return null;
            }
            else if (size < 253)
            {
                byte[] data = new byte[size];
                stream.b(data, 0, size);
                return data;
            }
            if (size == 253)
            {
                JallaRel1Oracley.b(1); // Unexpexted value
            }
            if (size == 254)
            {
                size = i();
                bool lastChunkSeen = false;
                JallaRel1Oracleab collector = new JallaRel1Oracleab();
                while (size > 0)
                {
                    // When connection.o() is true, a 254 length that comes after a chunk shorter
                    // than 254 reads no data and is only a separator; otherwise each length is
                    // followed by that many bytes.
                    if (size != 254 || !connection.o() || !lastChunkSeen)
                    {
                        collector.c(size);
                        stream.b(collector.h(), 0, size);
                    }
                    if (size < 254)
                    {
                        lastChunkSeen = true;
                    }
                    size = i();
                }
                result = collector.j();
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 取大段变长字节数组到BIND变量
        /// </summary>
        public int a(byte[] buffer, int offset, int capacity)
        {
            // Same framing as a(), but it copies into buffer at offset, never writes past
            // capacity, and returns the bytes stored. Example: a length of 10 with capacity 4
            // stores 4 bytes, skips 6 and returns 4.
            int size = i();
            if (size == 0)
            {
                return 0;
            }
            if (size < 253)
            {
                if (capacity < size)
                {
                    stream.b(buffer, offset, capacity);
                    a(size - capacity);
                    return capacity;
                }
                stream.b(buffer, offset, size);
                return size;
            }
            if (size == 253)
            {
                JallaRel1Oracley.b(1); // Unexpexted value
                return 0;
            }
            int remaining;
            if (size == 254)
            {
                remaining = capacity;
                size = i();
                int part;
                bool lastChunkSeen = false;
                while (size > 0)
                {
                    // A chunk larger than the space left is filled as far as it fits and the rest
                    // skipped. Once remaining is 0, whole chunks are skipped, so the total stays
                    // within capacity.
                    if (size != 254 || !connection.o() || !lastChunkSeen)
                    {
                        if (remaining < size)
                        {
                            part = remaining;
                            if (part > 0)
                            {
                                stream.b(buffer, offset, part);
                                a(size - remaining);
                                remaining -= part;
                                offset += part;
                            }
                            else
                            {
                                a(size);
                            }
                        }
                        else
                        {
                            stream.b(buffer, offset, size);
                            remaining -= size;
                            offset += size;
                        }
                    }
                    if (size < 254)
                    {
                        lastChunkSeen = true;
                    }
                    size = i();
                }
                return capacity - remaining;
            }
            // A length byte of 255 reads nothing more and returns 0.
            return 0;
        }

        /// <summary>
        /// 取大段变长字节数组到BIND变量
        /// </summary>
        public int a(
            byte[] buffer,
            int offset,
            int capacity,
            ref int readState,
            ref int pendingSize)
        {
            // Callers start with readState 0, and -1 marks the value finished. When a chunk does
            // not fit, pendingSize keeps its length and readState stays at 1, 2 or 3, so the next
            // call resumes at that chunk without reading its length again. Example: chunks of 100
            // and 50 with capacity 120 return 100 and leave pendingSize 50 and readState 3; a
            // second call with room for 50 returns 50 and sets -1.
            int size = pendingSize;
            while (true)
            {
                switch (readState)
                {
                    case 0: // 读长度
                        size = i();
                        if (size == 0 || size == 255)
                        {
                            readState = -1;
                            return 0;
                        }
                        break;

                    case 1: // 单段读
                        if (size < 253)
                        {
                            if (capacity < size)
                            {
                                pendingSize = size;
                                readState = 1;
                                return 0;
                            }
                            stream.b(buffer, offset, size);
                            readState = -1;
                            return size;
                        }
                        if (size == 253)
                        {
                            JallaRel1Oracley.b(1); // Unexpexted value
                            readState = -1;
                            return 0;
                        }
                        size = i();
                        break; // 多段读

                    case 2:
                    case 3:
                        int remaining = capacity;
                        while (size > 0)
                        {
                            if (size != 254 || !connection.o() || readState != 3)
                            {
                                if (remaining < size)
                                {
                                    pendingSize = size;
                                    return capacity - remaining;
                                }
                                stream.b(buffer, offset, size);
                                remaining -= size;
                                offset += size;
                            }
                            if (size < 254)
                            {
                                // State 3 records that a chunk shorter than 254 was seen, which
                                // turns later 254 lengths into separators when connection.o() is
                                // true.
                                readState = 3;
                            }
                            size = i();
                        }
                        readState = -1;
                        return capacity - remaining;
                }
                // Leaving a case moves to the next stage: from 0 to 1 after the length byte, and
                // from 1 to 2 after the first chunk length of a 254 list.
                ++readState;
            }
        }

        /// <summary>
        /// 取变长字节数组(BIND变量的值)
        /// </summary>
        public byte[] e()
        {
            // Same framing as a(), except that 255 also gives null, and 254-long chunks are
            // skipped whenever connection.o() is true, not only after a shorter chunk.
            int size = i();
            byte[] result = null;
            if (size < 0)
            {
                JallaRel1Oracley.b(1); // Unexpexted value
            }
            if (size == 0 || size == 255)
            {
                return null;
            }
            if (size == 253)
            {
                JallaRel1Oracley.b(1); // Unexpexted value
            }
            else if (size == 254)
            {
                size = i();
                JallaRel1Oracleab collector = new JallaRel1Oracleab();
                while (size > 0)
                {
                    if (size != 254 || !connection.o())
                    {
                        collector.c(size);
                        stream.b(collector.h(), 0, size);
                    }
                    size = i();
                }
                result = collector.j();
            }
            else
            {
                result = new byte[size];
                stream.b(result, 0, size);
            }
            return result;
        }

        /// <summary>
        /// 取变长字节数组
        /// </summary>
        public byte[] b()
        {
            // The leading uint only decides whether an array follows. When it is positive, a()
            // reads the array with its own length byte; zero, or a value with the top bit set,
            // gives null.
            int size = (int)f();
            if (size > 0)
            {
                return a();
            }
            return null;
        }

        /// <summary>
        /// 取变长字节数组
        /// </summary>
        public byte[] c()
        {
            // Reads exactly as b().
            int size = (int)f();
            if (size > 0)
            {
                return a();
            }
            return null;
        }

        /// <summary>
        /// 取一个定长字节数组
        /// </summary>
        public byte[] c(int count)
        {
            byte[] result = new byte[count];
            stream.b(result, 0, count);
            return result;
        }

        /// <summary>
        /// 取一个以0结束的本地字节字符串
        /// </summary>
        public string d(int maxLength)
        {
            // Each byte becomes the char with the same code, 0 to 255. A zero byte ends the string
            // and is consumed; after maxLength bytes reading stops without consuming a terminator.
            string result = "";
            int index;
            byte value;
            for (index = 0; index < maxLength; ++index)
            {
                value = i();
                if (value == 0)
                {
                    break;
                }
                result = result + (char)value;
            }
            return result;
        }

        /// <summary>
        /// 取一个整数
        /// </summary>
        public int a(byte kind)
        {
            byte size;
            int value = 0;
            bool negative = false;
            // Whether a length byte precedes the value is decided by intFlags[kind].
            // In that byte, the high bit means negative and the low 7 bits give the size, so
            // intBuffer must hold up to 127 bytes.
            if ((intFlags[kind] & 1) > 0)
            {
                size = i();
                if ((size & 128) > 0)
                {
                    size = (byte)(size & 127);
                    negative = true;
                }
            }
            else if (kind == 1)
            {
                size = 2;
            }
            else if (kind == 2)
            {
                size = 4;
            }
            else
            {
                size = 0;
            }
            // Without flag bit 1, any kind other than 1 or 2 has size 0, reads nothing and returns
            // 0.
            if (size == 0)
            {
                return 0;
            }
            stream.b(intBuffer, 0, size);
            int index;
            // Flag bit 2 means the last byte is the most significant. Example: with flags 3, bytes
            // 82 34 12 give size 2, negative, value 0x1234 = 4660, result -4660; without bit 2 the
            // same two bytes read as 0x3412.
            if ((intFlags[kind] & 2) > 0)
            {
                value = intBuffer[size - 1];
                for (index = size - 2; index >= 0; --index)
                {
                    value = value << 8;
                    value = value | intBuffer[index];
                }
            }
            else
            {
                value = intBuffer[0];
                for (index = 1; index <= size - 1; ++index)
                {
                    value = value << 8;
                    value = value | intBuffer[index];
                }
            }
            if (negative)
            {
                value = value * -1;
            }
            return value;
        }

        /// <summary>
        /// 取一个 Flag 字符不回退
        /// </summary>
        public byte d()
        {
            return stream.e();
        }

        /// <summary>
        /// 数据缓冲段
        /// </summary>
        private class Segment
        {
            private byte[] data;                          // 本段管理的数据缓冲区
            /// <summary>
            /// Links segments into a singly linked list; a(value) replaces the link.
            /// </summary>
            private JallaRel1Oraclei.Segment next;         // 链起来的下一个数据段

            // get 重名方法
            [System.Runtime.CompilerServices.SpecialName]
            public byte[] b()
            {
                return data;                      // 本段管理的数据缓冲区
            }

            // get 重名方法
            [System.Runtime.CompilerServices.SpecialName]
            public JallaRel1Oraclei.Segment a()
            {
                return next;                      // 链起来的下一个数据段
            }
            // set 重名方法
            [System.Runtime.CompilerServices.SpecialName]
            public void a(JallaRel1Oraclei.Segment value)
            {
                // internal 设置链起来的下一个数据段
                next = value;                       // 链起来的下一个数据段
            }
        }
    }
}
