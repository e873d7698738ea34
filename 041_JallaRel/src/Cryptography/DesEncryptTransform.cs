/*
 * Encrypting transform over DesAlgorithm: validates the buffers, then runs the algorithm's chained
 * Encrypt, which advances the shared IV, so repeated calls continue one chain.
 */
using JallaRel.Common;

namespace JallaRel.Cryptography
{
	internal class DesEncryptTransform : SymmetricTransform
	{
		// Methods
		public DesEncryptTransform(DesAlgorithm algorithm) : base(algorithm)
		{
		}

		public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			this.CheckArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			this.algorithm.Encrypt(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			return inputCount;
		}
	}

}
