/*
 * Encodes each UTF-16 char as a tag byte followed by its payload, and decodes that stream back
 * into chars. A char whose high byte is zero becomes tag 1 plus its low byte; any other char
 * becomes tag 2 plus two bytes, ordered by _bigEndian. Decoding also accepts tag 0 as a '\0' with
 * no payload and throws on any other tag. The count methods walk the data with the same tag rules
 * as GetBytes and GetChars, so their results match.
 */
using System;
using System.Text;

namespace JallaRel.Oracle
{
    internal class OracleIntArrayEncoding : Encoding
    {
        /// <summary>
        /// The single shared instance, built by the static constructor because the instance
        /// constructor is private.
        /// </summary>
        internal static OracleIntArrayEncoding Instance;

        /// <summary>
        /// Set to true in the constructor and never changed here, so two-byte payloads are written
        /// and read high byte first.
        /// </summary>
        private bool _bigEndian;

        static OracleIntArrayEncoding()
        {
            Instance = new OracleIntArrayEncoding();
        }

        private OracleIntArrayEncoding()
        {
            _bigEndian = true;
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            int byteCount = 0;

            int endIndex = index + count;

            while (index < endIndex)
            {
                int c = chars[index++];
                // This is the same high-byte test GetBytes uses, so the count matches what is
                // written: 3 bytes for a tag and two payload bytes, otherwise 2.
                if ((byte)(c >> 8) != 0)
                {
                    byteCount += 3;
                }
                else
                {
                    byteCount += 2;
                }
            }

            return byteCount;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            int firstByteIndex = byteIndex;

            int endIndex = charIndex + charCount;

            while (charIndex < endIndex)
            {
                int c = chars[charIndex++];

                byte lo = (byte)(c & 0xff);
                byte hi = (byte)(c >> 8);
                if (hi != 0)
                {
                    // For example, U+20AC becomes 02 20 AC and 'A' (0x41) becomes 01 41.
                    bytes[byteIndex++] = 2;
                    if (_bigEndian)
                    {
                        bytes[byteIndex++] = hi;
                        bytes[byteIndex++] = lo;
                    }
                    else
                    {
                        bytes[byteIndex++] = lo;
                        bytes[byteIndex++] = hi;
                    }
                }
                else
                {
                    // '\0' also takes this branch and is written as 01 00, never as the bare tag
                    // 0.
                    bytes[byteIndex++] = 1;
                    bytes[byteIndex++] = lo;
                }
            }

            return byteIndex - firstByteIndex;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            int charCount = 0;
            int endIndex = index + count;

            while (index < endIndex)
            {
                // Each tag adds exactly one char and skips its payload. A trailing tag whose
                // payload runs past the range is still counted.
                switch (bytes[index++])
                {
                    case 0:
                        charCount++;
                        break;

                    case 1:
                        index++;
                        charCount++;
                        break;

                    case 2:
                        index += 2;
                        charCount++;
                        break;

                    default:
                        throw new Exception();
                }
            }

            return charCount;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            int firstCharIndex = charIndex;
            int endIndex = byteIndex + byteCount;
            while (byteIndex < endIndex)
            {
                switch (bytes[byteIndex++])
                {
                    case 0:
                        chars[charIndex++] = '\0';
                        break;

                    case 1:
                        chars[charIndex++] = (char)bytes[byteIndex++];
                        break;

                    case 2:
                        int c;
                        if (_bigEndian)
                        {
                            // Rebuilds the char from the two payload bytes, e.g. 20 AC gives
                            // 0x20AC, before the index moves past both.
                            c = (bytes[byteIndex] << 8) + bytes[byteIndex + 1];
                        }
                        else
                        {
                            c = (bytes[byteIndex + 1] << 8) + bytes[byteIndex];
                        }

                        chars[charIndex++] = (char)c;
                        byteIndex += 2;
                        break;

                    default:
                        throw new Exception();
                }
            }

            return charIndex - firstCharIndex;
        }

        public override int GetMaxByteCount(int charCount)
        {
            // A count of zero returns 3 rather than 0.
            return charCount == 0 ? 3 : charCount * 3;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            // Halves the byte count and rounds up, so 5 bytes give 2 + 1 = 3.
            return byteCount / 2 + byteCount % 2;
        }
    }
}
