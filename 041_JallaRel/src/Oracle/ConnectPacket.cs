/*
 * Builds a connection request from a host, port and SID. It formats them into a parenthesized
 * descriptor, writes fixed values and the descriptor length into bytes 8 to 33, and copies the
 * descriptor text in from offset 34. It then sets length and leaves the header bytes and the write
 * to Packet.Send.
 */
using System;
using System.Text;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Oracle登陆数据包。
    /// </summary>
    internal class ConnectPacket : Packet
    {
        /// <summary>
        /// 构造包
        /// </summary>
        public ConnectPacket(OracleSocket conn, string host, int port, string sid)
            : base(conn)
        {
            // Packet.Send writes this value into byte 4.
            packetType = 1;
            this.host = host;
            this.port = port;
            this.sid = sid;
            BuildConnectString();
        }

        private string host;
        private int port;
        private string sid;
        private string connectString;

        private void BuildConnectString()
        {
            // The values are inserted as given, without escaping. For host h, port 1521 and SID s,
            // the text is
            // (DESCRIPTION=(ADDRESS=(PROTOCOL=tcp)(HOST=h)(PORT=1521))(CONNECT_DATA=(SID=s))).
            this.connectString=
                "(DESCRIPTION=" +
                    "(ADDRESS=(PROTOCOL=tcp)" +
                    "(HOST="+host+")" +
                    "(PORT="+port+"))" +
                    "(CONNECT_DATA=(SID="+sid+")))";
        }

        /// <summary>
        /// 打包
        /// </summary>
        public override void Send()
        {
            int connstrlen = connectString.Length;
            // The total length is the 34 bytes before the descriptor plus the descriptor's
            // character count. A 70-character descriptor gives a length of 104.
            int len = 34 + connstrlen;
            bool hosttest = false;

            buffer[8] = 1;
            buffer[9] = 52;
            buffer[10] = 1;
            buffer[11] = 44;
            buffer[12] = 0;
            buffer[13] = 0;
            buffer[14] = 8;
            buffer[15] = 0;
            buffer[16] = 127;
            buffer[17] = 255;
            buffer[18] = 79;
            buffer[19] = 152;
            buffer[20] = 0;
            buffer[21] = 0;
            buffer[22] = 0;
            buffer[23] = 1;
            // The descriptor length is stored high byte first. The byte casts keep only the low 8
            // bits of each part.
            buffer[24] = (byte)(connstrlen / 256);
            buffer[25] = (byte)(connstrlen % 256);
            buffer[26] = 0;
            buffer[27] = 34;
            buffer[28] = 0;
            buffer[29] = 0;
            buffer[30] = 0;
            buffer[31] = 0;

            // hosttest is false here, so bytes 32 and 33 get 0x04.
            if (!hosttest)
            {
                buffer[32] = 0x04;
                buffer[33] = 0x04;
            }
            else
            {
                buffer[32] = 0x01;
                buffer[33] = 0x01;
            }

            // buffer must be at least 34 + connstrlen bytes long, or BlockCopy throws.
            System.Buffer.BlockCopy(Encoding.Default.GetBytes(connectString), 0, buffer, 34, connstrlen);

            // length has to be set before base.Send, which writes it into bytes 0 and 1 and sends
            // that many bytes.
            length = len;

            base.Send();
        }

    }
}
