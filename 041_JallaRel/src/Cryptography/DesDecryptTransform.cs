/*
 * Decrypting transform over DesAlgorithm: validates the buffers, then has the algorithm's Decrypt
 * write the result, and reports inputCount as the bytes written.
 */
using JallaRel.Common;

namespace JallaRel.Cryptography
{
	internal class DesDecryptTransform : SymmetricTransform
	{
		// Methods
		public DesDecryptTransform(DesAlgorithm algorithm) : base(algorithm)
		{
		}

		public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			this.CheckArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			this.algorithm.Decrypt(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			return inputCount;
		}
	}

}
