/*
 * Reads column values held as text in a list of ChunkedBuffer objects, one buffer per row, where
 * the row is oxAddr divided by the stride; only oxAddr picks the value. Every typed read decodes
 * that buffer to a string through ReadString and then parses it. The .NET numeric, date and time
 * parsers follow the current culture and throw FormatException on text they cannot parse. Binary
 * reads return the buffer's joined bytes instead.
 */
using System;
using System.Collections;
using System.Text;

namespace JallaRel.Oracle
{
    internal sealed class TextValueReader : ReaderBase
    {
        private readonly System.Collections.ArrayList chunkedBuffers;
        private readonly int bufferStride;

        /// <summary>
        /// The stride must be non-zero, because every read divides by it.
        /// </summary>
        public TextValueReader(ConnectionContext context, ArrayList list, int index, int stride) : base(context, index)
        {
            chunkedBuffers = list;
            bufferStride = stride;
        }

        /// <summary>
        /// Boolean.Parse accepts only True or False, ignoring case and surrounding white space; the
        /// empty string given for a null value throws FormatException.
        /// </summary>
        public override bool ReadBoolean(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Boolean.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override Byte ReadByte(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Byte.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        /// <summary>
        /// Returns the first character; an empty string, as given for a null value, throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override Char ReadChar(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return ReadString(tzBuffer, oxAddr, aucLen)[0];
        }

        public override DateTime ReadDateTime(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return DateTime.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override TimeSpan ReadTimeSpan(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return TimeSpan.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override Decimal ReadDecimal(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Decimal.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override double ReadDouble(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Double.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override float ReadSingle(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Single.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override short ReadInt16(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Int16.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        /// <summary>
        /// Only Int32 goes through Utils.ParseIntWith0 rather than Int32.Parse.
        /// </summary>
        public override int ReadInt32(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return JallaRel.Common.Utils.ParseIntWith0(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override long ReadInt64(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return Int64.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override OracleNumber ReadOracleNumber(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return OracleNumber.Parse(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override string ReadString(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            // Example: with stride 8, oxAddr 24 reads buffer 3, as does any offset from 24 to 31;
            // an index past the list throws ArgumentOutOfRangeException.
            int alturaAAcceder = oxAddr / bufferStride;

            ChunkedBuffer dataBuffer = (ChunkedBuffer)chunkedBuffers[alturaAAcceder];

            // Decodes with the inherited tv; a buffer marked null yields an empty string, not
            // null.
            return dataBuffer.GetString(tv);
        }

        public override Guid ReadGuid(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            // Guid(string) throws FormatException unless the text is in a format Guid accepts.
            return new Guid(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override Byte[] ReadBytes(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            int alturaAAcceder = oxAddr / bufferStride;

            ChunkedBuffer dataBuffer = (ChunkedBuffer)chunkedBuffers[alturaAAcceder];

            // A buffer marked null gives null here.
            return dataBuffer.ToBytes();
        }

        public override object ReadObject(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            // g() equal to 8 selects the string path; any other value returns bytes.
            if (g() == 8)
                return ReadString(tzBuffer, oxAddr, aucLen);

            return ReadBytes(tzBuffer, oxAddr, aucLen);
        }

        public override rg ReadColumn(byte[] buffer, int index, bool isJava, bool isGlobal)
        {
            return base.ReadColumn(buffer, index, isJava, isGlobal);
        }

        public override OracleString ReadOracleString(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return new OracleString(ReadString(tzBuffer, oxAddr, aucLen));
        }

        public override OracleBinary ReadOracleBinary(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            return (OracleBinary)ReadBytes(tzBuffer, oxAddr, aucLen);
        }

        public override object ReadOracleValue(byte[] tzBuffer, int oxAddr, int aucLen)
        {
            if (g() == 8)
                return ReadOracleString(tzBuffer, oxAddr, aucLen);

            return ReadOracleBinary(tzBuffer, oxAddr, aucLen);
        }
    }
}
