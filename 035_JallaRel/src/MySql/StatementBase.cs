/*
 * Packs bound parameter values into native memory for a statement owned by a ConnectionBase.
 * BuildParameterBlock gives each field an 8-byte header and its data in an unmanaged buffer. It
 * fills a managed descriptor array with pointers into that buffer, the field width, a mapped
 * column type and flags. The unmanaged buffer is reused while its size matches and is reallocated
 * through FreeNativeBuffer otherwise.
 */
using System;
using System.Runtime.InteropServices;

using JallaRel.Data.Common;


namespace JallaRel.MySql
{
    internal abstract class StatementBase : DbCommand
    {
        #region Fields

        public readonly IntPtr Handle;
        protected readonly bool UsesUnicode;
        protected readonly IntPtr BufferSize;
        protected IntPtr NativeBuffer;
        protected int NativeBufferSize;

        #endregion

        #region .ctor
        protected StatementBase(ConnectionBase connection, IntPtr handle) : base(connection)
        {
            this.UsesUnicode = connection.o();
            this.BufferSize = connection.q();
            this.Handle = handle;
            // Statements of this kind start Ready, whereas PreparedResultReader starts Pending.
            this.State = DbCommand.StatementState.Ready;
        }
        #endregion

        #region Methods

        protected byte[] BuildParameterBlock()
        {
            if (this.Fields == null)
            {
                return null;
            }

            // blockSize is the stride of one field in the descriptor array, and serverVersion is a
            // number compared against 50003 and 40102; both come from the connection.
            int blockSize = ((ConnectionBase)this.Connection).n();
            int serverVersion = ((ConnectionBase)this.Connection).f;
            int totalSize = 0;

            int index;
            for (index = 0; index < this.Fields.Length; index++)
            {
                // The native size is the sum of the data lengths plus 8 per field; for example,
                // lengths 4 and 10 give 4 + 8 + 10 + 8 = 30 bytes.
                totalSize += this.DataLengths[index] + 8;
            }

            if (this.NativeBufferSize != totalSize)
            {
                FreeNativeBuffer(ref this.NativeBuffer, ref this.NativeBufferSize);
                this.NativeBuffer = Marshal.AllocHGlobal(totalSize);
                this.NativeBufferSize = totalSize;
            }

            int offset = 0;
            int dataLength;
            int pointer = (int)this.NativeBuffer;
            // The descriptor array holds blockSize bytes per field plus 8 more at the end.
            byte[] bytes = new byte[this.Fields.Length * blockSize + 8];

            for (int field = 0; field < this.Fields.Length; field++)
            {
                dataLength = this.DataLengths[field];
                // The three pointer words point at the field's length slot, its null word and its
                // data, which start 0, 4 and 8 bytes into the field's native area.
                WriteInt32Bytes(bytes, offset, pointer);
                WriteInt32Bytes(bytes, offset + 4, pointer + 4);
                WriteInt32Bytes(bytes, offset + 8, pointer + 8);

                int shift = 0;
                // From version 50003 a zero word follows the third pointer, and the type and
                // length words shift by 4.
                if (serverVersion >= 50003)
                {
                    shift = 4;
                    WriteInt32Bytes(bytes, offset + 8 + shift, 0);
                }

                ColumnType type = this.Fields[field].DataType;
                // Some column types are replaced by another before they are written; types not
                // listed pass through unchanged.
                switch (type)
                {
                    case ColumnType.n:
                        type = ColumnType.c;
                        break;

                    case ColumnType.j:
                        type = ColumnType.d;
                        break;

                    case ColumnType.a:
                    case ColumnType.r:
                        type = ColumnType.z;
                        break;

                    case ColumnType.ab:
                        type = ColumnType.b;
                        break;

                    case ColumnType.ac:
                        type = ColumnType.c;
                        break;

                    case ColumnType.ad:
                        type = ColumnType.j;
                        break;

                    case ColumnType.ae:
                        type = ColumnType.d;
                        break;

                    case ColumnType.af:
                        type = ColumnType.i;
                        break;

                    case ColumnType.ag:
                        type = ColumnType.x;
                        break;

                    case ColumnType.aj:
                        type = ColumnType.y;
                        break;

                    case ColumnType.ai:
                        type = ColumnType.z;
                        break;
                }
                WriteInt32Bytes(bytes, offset + 12 + shift, (int)type);
                WriteInt32Bytes(bytes, offset + 16 + shift, dataLength);

                // From 40102 the unsigned byte and the nullable byte go at block offsets 40 and
                // 42, or 45 and 47 from 50003. The nullable byte is 1 when IsNotNull is false.
                if (serverVersion >= 40102)
                {
                    shift = (serverVersion < 50003) ? 0 : 5;
                    bytes[offset + 40 + shift] = (this.Fields[field].IsUnsigned() ? (byte)1 : (byte)0);
                    bytes[offset + 42 + shift] = (this.Fields[field].IsNotNull() ? (byte)0 : (byte)1);
                }

                // A DataOffsets entry of -1 marks a null value: the null word is 1 and nothing is
                // copied, though dataLength bytes are still reserved.
                Marshal.WriteInt32((IntPtr)pointer, 4, ((this.DataOffsets[field] == -1) ? 1 : 0));
                Marshal.WriteInt32((IntPtr)pointer, dataLength);

                if (this.DataOffsets[field] != -1)
                {
                    Marshal.Copy(this.RowData, this.DataOffsets[field], (IntPtr)(pointer + 8), dataLength);
                }

                // offset moves by the fixed stride, while pointer moves by the 8-byte header plus
                // this field's data length.
                offset += blockSize;
                pointer += dataLength + 8;
            }
            return bytes;
        }

        protected static void FreeNativeBuffer(ref IntPtr buffer, ref int size)
        {
            // Frees only a non-zero pointer and zeroes both the pointer and the size, so a second
            // call does nothing.
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
                size = 0;
            }
        }

        protected static void WriteInt32Bytes(byte[] buffer, int offset, int value)
        {
            // Writes little-endian, so 0x01020304 is stored as 04 03 02 01.
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }
        #endregion
    }
}
