/*
 * Reads SSH values on top of DataReader: bit-count numbers, length-prefixed key material and
 * one-byte message types.
 */
using JallaRel.Cryptography;

namespace JallaRel.Security.Ssh
{
	internal class SshPacketReader : DataReader
	{
		public SshPacketReader(byte[] data)
			: base(data)
		{
		}

		/// <summary>
		/// Reads a bit count, then (bits + 7) / 8 bytes; 1025 bits reads 129 bytes.
		/// </summary>
		public KeyMaterial ReadMpInt()
		{
			int num = this.ReadInt32();
			
			int num2 = (num + 7) / 8;

			return new KeyMaterial(this.ReadBytes(num2));
		}

		public override KeyMaterial ReadNext()
		{
			return new KeyMaterial(this.ReadBytesPrefixed());
		}

		public MessageCode ReadMessageType()
		{
			return (MessageCode)this.ReadByte();
		}
	}
}
