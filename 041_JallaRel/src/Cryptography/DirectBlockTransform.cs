/*
 * Validates arguments, then hands whole blocks straight to the cipher's b method. Every input byte
 * is reported as written, and no padding is added here.
 */
namespace JallaRel.Cryptography
{
	internal sealed class DirectBlockTransform : CipherTransformBase
	{
		public DirectBlockTransform(SymmetricCipher cipher)
			: base(cipher)
		{
		}

		public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			ValidateBlockArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			cipher.b(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			return inputCount;
		}
	}
}
