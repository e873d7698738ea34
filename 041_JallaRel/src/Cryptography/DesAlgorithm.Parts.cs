using JallaRel.Common;

// Pieces of the DES classes' other halves that stand nowhere: the XOR that Encrypt's chaining calls
// and the chained decryption that DesDecryptTransform calls. (DesAlgorithm's static key and S-box
// tables are still missing: see the README.)
namespace JallaRel.Common
{
	internal sealed partial class CryptoUtils
	{
		/// <summary>XORs count bytes of source into target.</summary>
		public static void Xor(byte[] source, int sourceOffset, int count, byte[] target, int targetOffset)
		{
			for (int i = 0; i < count; i++)
				target[targetOffset + i] ^= source[sourceOffset + i];
		}
	}
}

namespace JallaRel.Cryptography
{
	internal sealed partial class DesAlgorithm
	{
		/// <summary>Decrypts count bytes in CBC mode: the reverse of Encrypt.</summary>
		public void Decrypt(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int blocks = count / 8;
			for (int i = 0; i < blocks; i++)
			{
				System.Buffer.BlockCopy(input, inputOffset, this.buffer, 0, 8);
				this.DecryptBlock(input, inputOffset, output, outputOffset);
				CryptoUtils.Xor(this.ivValue, 0, 8, output, outputOffset);
				System.Buffer.BlockCopy(this.buffer, 0, this.ivValue, 0, 8);
				inputOffset += 8;
				outputOffset += 8;
			}
		}
	}
}
