/*
 * Static byte helpers for the cipher code: packing 32- and 64-bit words in either byte order,
 * comparing byte ranges, resizing buffers, drawing random bytes and decoding ASCII text.
 * DesAlgorithm reads and writes its blocks and key halves through the little-endian pair, and
 * tests whole keys with the 64-bit big-endian reader.
 */
using System;

using System.Text;

namespace JallaRel.Common
{

	internal sealed partial class CryptoUtils
	{
		// Methods
		
		public static uint GetUInt32LittleEndian(byte[] buffer, int offset)
		{
			// The byte at offset is the least significant, so bytes 78 56 34 12 give 0x12345678.
			return (uint)(buffer[offset] | (uint) (buffer[offset + 1] << 8) | (uint) (buffer[offset + 2] << 0x10) | (uint) (buffer[offset + 3] << 0x18));
		}

		public static void PutUInt32LittleEndian(uint value, byte[] buffer, int offset)
		{
			buffer[offset] = (byte) value;
			buffer[offset + 1] = (byte) (value >> 8);
			buffer[offset + 2] = (byte) (value >> 0x10);
			buffer[offset + 3] = (byte) (value >> 0x18);
		}

		public static uint GetUInt32BigEndian(byte[] buffer, int offset)
		{
			return (uint) ((buffer[offset] << 24) | (buffer[offset + 1] << 0x10) | (buffer[offset + 2] << 8) | buffer[offset + 3]);
		}

		public static void PutUInt32BigEndian(uint value, byte[] buffer, int offset)
		{
			buffer[offset] = (byte) (value >> 24);
			buffer[offset + 1] = (byte) (value >> 0x10);
			buffer[offset + 2] = (byte) (value >> 8);
			buffer[offset + 3] = (byte) value;
		}

		/// <summary>
		/// Always reads the first eight bytes of the buffer, most significant first, because there
		/// is no offset parameter.
		/// </summary>
		public static ulong GetUInt64BigEndian(byte[] buffer)
		{
			return ((ulong)buffer[0] << 56) | ((ulong)buffer[1] << 48) | ((ulong)buffer[2] << 40) | ((ulong)buffer[3] << 32) | ((ulong)buffer[4] << 24) | ((ulong)buffer[5] << 16) | ((ulong)buffer[6] << 8) | buffer[7];
		}

		/// <summary>
		/// Returns second minus first at the first differing byte, so first {1,5} against second
		/// {1,7} gives 2. Zero means all count bytes match.
		/// </summary>
		public static int Compare(byte[] first, int firstOffset, byte[] second, int secondOffset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return (second[secondOffset + i] - first[firstOffset + i]);
				}
			}
			return 0;
		}

		/// <summary>
		/// Arrays of different length are ordered by length alone, second's length minus first's,
		/// before any byte is compared.
		/// </summary>
		public static int Compare(byte[] first, byte[] second)
		{
			if (first.Length != second.Length)
			{
				return (second.Length - first.Length);
			}
			return Compare(first, 0, second, 0, first.Length);
		}

		/// <summary>
		/// Returns value minus the first byte that differs from value. It returns zero when every
		/// byte in the range equals value, or when count is zero or negative.
		/// </summary>
		public static int Compare(byte[] buffer, int offset, int count, byte value)
		{
			int end = offset + count;
			for (int i = offset; i < end; i++)
			{
				if (buffer[i] != value)
				{
					return (value - buffer[i]);
				}
			}
			return 0;
		}


		/// <summary>
		/// Copies as many leading bytes as fit, so growing 3 bytes to 5 leaves the last two zero,
		/// and shrinking truncates.
		/// </summary>
		public static byte[] Resize(byte[] buffer, int length)
		{
			byte[] result = new byte[length];
			System.Buffer.BlockCopy(buffer, 0, result, 0, System.Math.Min(buffer.Length, result.Length));
			return result;
		}

		public static byte[] GetRandomBytes(int length)
		{
			byte[] result = new byte[length];
			using (System.Security.Cryptography.RNGCryptoServiceProvider random = new System.Security.Cryptography.RNGCryptoServiceProvider())
			{
				random.GetBytes(result);
			}
			return result;
		}

		/// <summary>
		/// Each value becomes four bytes, most significant first, so {0x01020304} gives 01 02 03
		/// 04.
		/// </summary>
		public static byte[] ToBigEndianBytes(uint[] values)
		{
			int count = values.Length;
			byte[] result = new byte[count * 4];
			int position = 0;
			for (int i = 0; i < count; i++)
			{
				uint value = values[i];
				result[position + 3] = (byte) value;
				result[position + 2] = (byte) (value >> 8);
				result[position + 1] = (byte) (value >> 0x10);
				result[position] = (byte) (value >> 0x18);
				position += 4;
			}
			return result;
		}

		public static string ToAsciiString(byte[] buffer)
		{
			return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
		}
	}

}
