/*
 * Writes key material, bit-count numbers and message bytes in the forms that SshPacketReader
 * reads.
 */
using JallaRel.Cryptography;

namespace JallaRel.Security.Ssh
{
	internal class SshPacketWriter : BufferWriter
	{
		public override void Import(KeyMaterial a)
		{
			byte[] array = a.ToByteArray();

			int num = array.Length;

			// A first byte of 0x80 or more would read as negative, so a zero byte goes in front
			// and is counted in the length; 80 01 is written as length 3, then 00 80 01.
			if (array[0] >= 128)
			{
				base.WriteUInt32((num += 1));

				base.WriteByte(0);
			}
			else
			{
				base.WriteUInt32(num);
			}

			base.WriteBytes(array);
		}

		public void WriteMpInt(KeyMaterial a)
		{
			base.WriteUInt32(a.BitCount());
			base.WriteBytes(a.ToByteArray());
		}

		public void WriteMessageType(MessageCode code)
		{
			base.WriteByte((byte)code);
		}
	}
}
