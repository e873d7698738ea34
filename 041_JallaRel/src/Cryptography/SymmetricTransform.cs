/*
 * Base for block transforms over a DesAlgorithm: argument checking, block sizes taken from the
 * algorithm's BlockSize, and a final-block method built on TransformBlock. The explicit interface
 * members forward to the public properties.
 */
using JallaRel.Common;
using System.Security.Cryptography;
using System;

namespace JallaRel.Cryptography
{

	// Transformation	
	internal abstract partial class SymmetricTransform : JallaRel1Oraclej
	{
		// Fields
		protected DesAlgorithm algorithm;

		// Methods
		public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// Reports zero output bytes unless a subclass overrides it.
			return 0;
		}

		/// <summary>
		/// No padding is added or removed: the final input passes through TransformBlock unchanged,
		/// so it too must be a positive whole number of blocks.
		/// </summary>
		public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] result = new byte[inputCount];
			this.TransformBlock(inputBuffer, inputOffset, inputCount, result, 0);
			return result;
		}

		protected void CheckArguments(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputBuffer == null)
			{
				throw new System.ArgumentNullException("inputBuffer");
			}
			if (outputBuffer == null)
			{
				throw new System.ArgumentNullException("outputBuffer");
			}
			if (inputOffset < 0)
			{
				throw new System.ArgumentOutOfRangeException("Negative offset is invalid");
			}
			// The count must be positive and a multiple of InputBlockSize, which is 8 bytes for a
			// 64-bit block.
			if (((inputCount <= 0) || ((inputCount % this.InputBlockSize) != 0)) || (inputCount > inputBuffer.Length))
			{
				throw new System.ArgumentException("Invalid input arguments");
			}
			// Offset plus count must fit: with a 24-byte buffer and count 16, offset 8 passes and
			// offset 9 throws.
			if ((inputBuffer.Length - inputCount) < inputOffset)
			{
				throw new System.ArgumentException("Input buffer doesn't contain enough data");
			}
		}

		public void Dispose()
		{
			// Only the reference is dropped, and the algorithm's key and IV stay until the
			// algorithm is disposed.
			this.algorithm = null;
		}

		// Properties

		bool JallaRel1Oraclej.CanReuseTransform
		{
			get
			{
				return this.CanReuseTransform;
			}
		}
		public bool CanReuseTransform
		{
			get
			{
				return true;
			}
		}

		public bool CanTransformMultipleBlocks
		{
			get
			{
				return true;
			}
		}

		int JallaRel1Oraclej.InputBlockSize
		{
			get
			{
				return this.InputBlockSize;
			}
		}
		public int InputBlockSize
		{
			get
			{
				return this.algorithm.BlockSize / 8;
			}
		}

		int JallaRel1Oraclej.OutputBlockSize
		{
			get
			{
				return this.OutputBlockSize;
			}
		}

		public int OutputBlockSize
		{
			get
			{
				return this.algorithm.BlockSize / 8;
			}
		}
	}

}
