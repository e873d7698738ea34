/*
 * A byte buffer whose first 8 bytes form a header: a two-byte big-endian length at 0 and 1, the
 * type at 4, and zeros at 5 to 7. Subclasses fill the body and set length. Send then has the
 * connection Prepare, writes the header and passes length bytes to the connection. Parse reads the
 * header values back from the buffer, and Clear resets the counters.
 */
namespace JallaRel.Oracle
{
    /// <summary>
    /// 抽象的数据包
    /// </summary>
    internal partial class Packet
    {
        protected byte packetType;
        protected byte[] buffer;
        protected int length;
        protected int position;
        protected OracleSocket connection;
        /// <summary>
        /// 生成包
        /// </summary>
        public virtual void Send()
        {
            // Prepare is called before any header byte is written.
            connection.Prepare();

            // A length of 104 gives bytes 0 and 104, and a length of 300 gives bytes 1 and 44.
            buffer[0] = (byte)(length / 256);
            buffer[1] = (byte)(length % 256);
            buffer[4] = packetType;
            buffer[5] = 0;
            buffer[6] = 0;
            buffer[7] = 0;

            connection.Write(buffer, length);

            // The reset means each Send needs a fresh length from the subclass.
            length = 0;
        }

        /// <summary>
        /// 解析包
        /// </summary>
        public virtual void Parse()
        {
            // Rebuilds the big-endian length from bytes 0 and 1, the reverse of Send.
            int len = buffer[0];
            len <<= 8;
            len |= buffer[1];

            // The type comes from byte 4, the same slot Send writes.
            packetType = buffer[4];
        }

        public virtual void Clear()
        {
            //清除结果
            connection.ResultLength = 0;
            length = 0;
            position = 0;
        }
    }
}
