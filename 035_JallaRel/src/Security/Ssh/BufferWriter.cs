/*
 * Builds a growable byte buffer for SSH wire data. Every write calls EnsureCapacity, copies bytes
 * at the current length and advances it. Prefixed writes put a four-byte length from WriteUInt32
 * before the payload. ToArray copies out only the bytes written so far, and subclasses supply
 * Import for key material.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using JallaRel.Cryptography;
using JallaRel.Cryptography.PKI;

namespace JallaRel.Security.Ssh
{
	internal abstract class BufferWriter : IKeyImporter
	{
		/// <summary>
		/// It is public and not readonly, so a new value affects only writers created afterwards by
		/// the parameterless constructor.
		/// </summary>
		public static int DefaultCapacity = 128;

		private static int maxGrowth = 1024;
		private byte[] buffer;
		private int length;

		private int capacity;

		public BufferWriter()
		{
			buffer = new byte[DefaultCapacity];
			capacity = DefaultCapacity;
		}

		public BufferWriter(int n)
		{
			buffer = new byte[n];
			capacity = n;
		}

		/// <summary>
		/// Grows by the shortfall or by the current capacity capped at maxGrowth, whichever is
		/// larger, so small buffers double and large ones grow in 1024-byte steps. For example,
		/// capacity 128, length 120 and n 20 give growth max(128, 12) = 128 and a 256-byte buffer.
		/// </summary>
		private void EnsureCapacity(int n)
		{
			if (length + n > capacity)
			{
				int growth = Math.Max(Math.Min(capacity, maxGrowth), length + n - capacity);
				byte[] newBuffer = new byte[capacity + growth];

				Buffer.BlockCopy(buffer, 0, newBuffer, 0, length);

				buffer = newBuffer;

				capacity += growth;
			}
		}

		public void WriteBytes(byte[] array)
		{
			EnsureCapacity(array.Length);

			Buffer.BlockCopy(array, 0, buffer, length, array.Length);

			length += array.Length;
		}

		public void WriteBytesRange(byte[] array, int n, int n4)
		{
			EnsureCapacity(n4);

			Buffer.BlockCopy(array, n, buffer, length, n4);

			length += n4;
		}

		/// <summary>
		/// Writes the value as four bytes, most significant first; a negative int keeps its
		/// two's-complement bits, so -1 becomes FF FF FF FF.
		/// </summary>
		public void WriteUInt32(int n)
		{
			EnsureCapacity(4);

			uint num = (uint)n;

			uint n2 = num & 0xFF000000;

			n2 >>= 24;

			Buffer.SetByte(buffer, length, (byte)n2);

			length++;

			n2 = num & 0x00FF0000;

			n2 >>= 16;

			Buffer.SetByte(buffer, length, (byte)n2);

			length++;

			n2 = num & 0x0000FF00;

			n2 >>= 8;

			Buffer.SetByte(buffer, length, (byte)n2);

			length++;

			n2 = num & 0x000000FF;

			Buffer.SetByte(buffer, length, (byte)n2);

			length++;
		}

		public void WriteByte(byte n)
		{
			EnsureCapacity(1);

			Buffer.SetByte(buffer, length, n);

			length++;
		}

		public void WriteBool(bool n)
		{
			EnsureCapacity(1);

			Buffer.SetByte(buffer, length, n ? (byte)1 : (byte)0);

			length++;
		}

		public abstract void Import(KeyMaterial key);

		public void WriteString(string text)
		{
			WriteUInt32(text.Length);

			if (text.Length > 0)
				WriteBytes(System.Text.Encoding.ASCII.GetBytes(text));
		}

		public void WriteBytesPrefixed(byte[] array)
		{
			WriteUInt32(array.Length);

			if (array.Length > 0)
				WriteBytes(array);
		}

		public void WriteBytesPrefixedRange(byte[] array, int n, int n2)
		{
			WriteUInt32(n2);

			if (n2 > 0)
				WriteBytesRange(array, n, n2);
		}

		public byte[] ToArray()
		{
			byte[] array = new byte[length];

			Buffer.BlockCopy(buffer, 0, array, 0, length);

			return array;
		}

		public long Length
		{
			get { return length; }
		}

		public void Reset()
		{
			length = 0;
		}
	}
}
