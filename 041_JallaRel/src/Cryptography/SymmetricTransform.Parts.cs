// The half of SymmetricTransform that stands nowhere: its constructor, and the interface's two
// transform calls, which are the public TransformBlock/TransformFinalBlock.
namespace JallaRel.Cryptography
{
	internal abstract partial class SymmetricTransform
	{
		protected SymmetricTransform(DesAlgorithm algorithm)
		{
			this.algorithm = algorithm;
		}

		int JallaRel1Oraclej.a(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset)
		{
			return TransformBlock(input, inputOffset, inputLength, output, outputOffset);
		}

		byte[] JallaRel1Oraclej.a(byte[] input, int offset, int count)
		{
			return TransformFinalBlock(input, offset, count);
		}
	}
}
