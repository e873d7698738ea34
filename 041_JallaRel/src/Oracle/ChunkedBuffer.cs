/*
 * Holds one value as a list of byte arrays, plus a null indicator and a four-byte little-endian
 * length. Every chunk except the last counts as full, and LengthBytes gives the used length of the
 * last chunk only. So GetTotalLength, GetString and ToBytes add up the whole earlier chunks and a
 * trimmed last chunk. AddWritableChunk and AddChunkOfSize append a chunk, make it current and set
 * the length to its full size; a writer lowers that with SetDataLength once it knows how much it
 * filled. MoveToFirst, MoveNext and GetCurrentChunk walk the chunks for reading.
 */
using System;
using System.Collections;
using System.Text;

namespace JallaRel.Oracle
{
    internal sealed class ChunkedBuffer : MarshalByRefObject
    {
        /// <summary>
        /// AddWritableChunk makes the first chunk 4096 bytes and each later chunk 65534 bytes.
        /// </summary>
        private const int MaxChunkSize = 65534;
        private const int FirstChunkSize = 4096;

        private readonly ArrayList chunks;
        private int currentIndex;
        internal byte[] NullFlags;
        internal byte[] LengthBytes;

        public ChunkedBuffer()
        {
            chunks = new ArrayList(16);
            // -1 means there is no current chunk, so GetCurrentChunk returns null until a chunk is
            // added or selected.
            currentIndex = -1;
            NullFlags = new byte[4];
            LengthBytes = new byte[4];
        }

        public ChunkedBuffer(byte[] data) : this()
        {
            if (data == null)
            {
                // A null array leaves no chunks and marks the value null, so GetString returns an
                // empty string and ToBytes returns null.
                SetNullStatus(-1);
                return;
            }

            SetDataLength(data.Length);
            chunks.Add(data);
            currentIndex = 0;
        }

        public void AddWritableChunk()
        {
            if (chunks.Count == 0)
            {
                AddChunkOfSize(FirstChunkSize);
                return;
            }

            AddChunkOfSize(MaxChunkSize);
        }

        public void AddChunkOfSize(int size)
        {
            SetDataLength(size);
            byte[] chunk = new byte[size];
            chunks.Add(chunk);
            currentIndex = chunks.Count - 1;
        }

        public bool MoveToFirst()
        {
            // On an empty list this still sets index 0 and returns false, and GetCurrentChunk then
            // returns null.
            currentIndex = 0;
            return chunks.Count != 0;
        }

        public bool MoveNext()
        {
            currentIndex++;
            bool moved = currentIndex < chunks.Count;
            // Past the last chunk the index steps back, so the last chunk stays current.
            if (!moved)
            {
                currentIndex--;
            }
            return moved;
        }

        public void Clear()
        {
            // The null flags and length bytes are left as they are.
            chunks.Clear();
            currentIndex = -1;
        }

        public string GetString(Encoding encoding)
        {
            if (NullFlags[0] != 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(GetTotalLength());
            int count = chunks.Count;
            for (int i = 0; i < count; i++)
            {
                byte[] chunk = (byte[])chunks[i];
                // Only the last chunk is trimmed to the stored length; every earlier chunk is
                // decoded whole.
                int length = (i == count - 1) ? GetDataLength() : chunk.Length;
                builder.Append(encoding.GetString(chunk, 0, length));
            }
            return builder.ToString();
        }

        public byte[] ToBytes()
        {
            if (NullFlags[0] != 0)
            {
                return null;
            }

            byte[] result = new byte[GetTotalLength()];
            int count = chunks.Count;
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                byte[] chunk = (byte[])chunks[i];
                int length = (i == count - 1) ? GetDataLength() : chunk.Length;
                Buffer.BlockCopy(chunk, 0, result, offset, length);
                offset += length;
            }
            return result;
        }

        public byte[] GetCurrentChunk()
        {
            if (currentIndex < 0 || currentIndex >= chunks.Count)
            {
                return null;
            }
            return (byte[])chunks[currentIndex];
        }

        public void SetSingleChunk(byte[] data)
        {
            if (data == null)
            {
                SetNullStatus(-1);
                return;
            }

            Clear();
            SetDataLength(data.Length);
            chunks.Add(data);
            currentIndex = 0;
        }

        public int GetNullStatus()
        {
            // The sbyte cast turns 255 into -1, so after any non-zero SetNullStatus this returns
            // -1; for example, SetNullStatus(5) reads back as -1.
            return (sbyte)NullFlags[0];
        }

        public void SetNullStatus(int status)
        {
            if (status == 0)
            {
                NullFlags[0] = 0;
                NullFlags[1] = 0;
                return;
            }

            NullFlags[0] = 255;
            NullFlags[1] = 255;
        }

        public int GetDataLength()
        {
            // Little-endian: the bytes 0x64, 0x10, 0, 0 give 0x1064 = 4196.
            return LengthBytes[0] | LengthBytes[1] << 8 | LengthBytes[2] << 16 | LengthBytes[3] << 24;
        }

        public void SetDataLength(int length)
        {
            LengthBytes[0] = (byte)length;
            length >>= 8;
            LengthBytes[1] = (byte)length;
            length >>= 8;
            LengthBytes[2] = (byte)length;
            length >>= 8;
            LengthBytes[3] = (byte)length;
        }

        public int GetTotalLength()
        {
            int total = 0;
            int count = chunks.Count;
            for (int i = 0; i < count; i++)
            {
                byte[] chunk = (byte[])chunks[i];
                // Example: chunks of 4096 and 65534 bytes with a stored length of 100 total 4096 +
                // 100 = 4196.
                if (i == count - 1)
                {
                    total += GetDataLength();
                }
                else
                {
                    total += chunk.Length;
                }
            }
            return total;
        }

        public int GetCurrentIndex()
        {
            return currentIndex;
        }
    }
}
