/*
 * Reads SSH wire values from a byte array through one forward cursor. Each read checks the bytes
 * left, throws IOException with the UnexpectedEOF message when there are too few, and advances
 * position by what it consumed. Subclasses add ReadNext for key material.
 */
using System;
using System.Text;
using System.IO;
using JallaRel.Cryptography;
using JallaRel.Common;

namespace JallaRel.Security.Ssh
{
	internal abstract class DataReader
	{
		#region Protected Fields
		protected byte[] data;
		protected int position;
		#endregion

		#region Constructor
		public DataReader(byte[] data)
		{
			this.data = data;
			position = 0;
		}
		#endregion

		#region Abstract Method
		public abstract KeyMaterial ReadNext();
		#endregion

		#region Methods
		/// <summary>
		/// Combines four bytes most significant first, so 00 00 01 00 gives 256; a first byte of
		/// 0x80 or more gives a negative int.
		/// </summary>
		public int ReadInt32()
		{
			if (position + 3 >= data.Length)
				throw new IOException(ErrorMessages.GetString("UnexpectedEOF"));
			int n = (data[position] << 24) + (data[position + 1] << 16) + (data[position + 2] << 8) + data[position + 3];

			position += 4;

			return n;
		}

		public byte ReadByte()
		{
			if (position >= data.Length)
				throw new IOException(ErrorMessages.GetString("UnexpectedEOF"));
			return data[position++];
		}

		public bool ReadBool()
		{
			if (position >= data.Length)
				throw new IOException(ErrorMessages.GetString("UnexpectedEOF"));
			return data[position++] != 0;
		}

		public byte[] ReadBytesPrefixed()
		{
			int n = this.ReadInt32();

			return this.ReadBytes(n);
		}

		/// <summary>
		/// Rejects a negative or too-large count before allocating, so a corrupt length prefix
		/// fails without a huge allocation.
		/// </summary>
		public byte[] ReadBytes(int n)
		{
			if (n < 0 || n > data.Length - position)
				throw new IOException(ErrorMessages.GetString("UnexpectedEOF"));

			byte[] d = new byte[n];

			for (int i = 0; i < d.Length; i++)
			{
				if (position == data.Length)
					throw new IOException(ErrorMessages.GetString("UnexpectedEOF"));

				d[i] = data[position++];
			}

			return d;
		}

		/// <summary>
		/// Copies everything after the cursor but leaves position unchanged, so the next read sees
		/// the same bytes.
		/// </summary>
		public byte[] ReadRemaining()
		{
			byte[] d = new byte[data.Length - position];
			
			Buffer.BlockCopy(data, position, d, 0, d.Length);

			return d;
		}
		#endregion

		#region Properies
		public byte[] Data
		{
			get { return data; }
		}

		public int Position
		{
			get { return position; }
		}

		public int Remaining
		{
			get { return data.Length - position; }
		}
		#endregion
	}
}
