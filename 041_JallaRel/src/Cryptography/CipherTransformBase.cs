/*
 * Adapts a SymmetricCipher to .NET's ICryptoTransform so it can be used wherever that interface is
 * expected. The base TransformBlock writes nothing and returns 0, so subclasses override it to do
 * the work. TransformFinalBlock allocates an inputCount-byte array and runs the virtual
 * TransformBlock into it. Input and output block sizes are both the cipher's BlockSize divided by
 * 8, so a BlockSize of 128 gives 16-byte blocks.
 */
using System;
using System.Security.Cryptography;

namespace JallaRel.Cryptography
{
	internal abstract partial class CipherTransformBase : ICryptoTransform
	{
		protected SymmetricCipher cipher;

		public CipherTransformBase(SymmetricCipher cipher)
		{
			this.cipher = cipher;
		}

		public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			return 0;
		}

		/// <summary>
		/// The return value of TransformBlock is ignored. Because DirectBlockTransform validates
		/// its input, the final block must already be a non-empty whole multiple, or the call
		/// throws.
		/// </summary>
		public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] result = new byte[inputCount];
			TransformBlock(inputBuffer, inputOffset, inputCount, result, 0);
			return result;
		}

		protected void ValidateBlockArguments(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputBuffer == null)
			{
				throw new ArgumentNullException("inputBuffer");
			}

			if (outputBuffer == null)
			{
				throw new ArgumentNullException("outputBuffer");
			}

			if (inputOffset < 0)
			{
				throw new ArgumentOutOfRangeException("Negative offset is invalid");
			}

			// For example, if c() returns 16, then 32 bytes pass, while 0 or 20 bytes throw.
			if (inputCount <= 0 || inputCount % this.c() != 0 || inputCount > inputBuffer.Length)
			{
				throw new ArgumentException("Invalid input arguments");
			}

			// This checks that offset plus count fits inside the buffer. With a length of 32 and a
			// count of 16, any offset above 16 throws.
			if (inputBuffer.Length - inputCount < inputOffset)
			{
				throw new ArgumentException("Input buffer doesn't contain enough data");
			}
		}

		public void Dispose()
		{
			// The block-size properties read cipher, so they must not be used after Dispose.
			cipher = null;
		}

		bool ICryptoTransform.CanReuseTransform
		{
			get
			{
				return true;
			}
		}

		bool ICryptoTransform.CanTransformMultipleBlocks
		{
			get
			{
				return true;
			}
		}

		int ICryptoTransform.InputBlockSize
		{
			get
			{
				return cipher.BlockSize / 8;
			}
		}

		int ICryptoTransform.OutputBlockSize
		{
			get
			{
				return cipher.BlockSize / 8;
			}
		}
	}
}
