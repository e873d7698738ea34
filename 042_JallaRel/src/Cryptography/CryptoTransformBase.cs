/*
 * Adapts a BlockCipher to the ICryptoTransform interface. Subclasses override TransformBlock to
 * call one cipher mode, and this base supplies the final-block path, the argument checks and block
 * sizes taken from the cipher's BlockSize in bits.
 */
using System;
using System.Security.Cryptography;

namespace JallaRel.Cryptography
{
    abstract class CryptoTransformBase: ICryptoTransform 
    {
        protected BlockCipher cipher;
        
        public CryptoTransformBase(BlockCipher algorithm)
        {
            cipher = algorithm;
        }

        public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // The base writes nothing and reports zero bytes; subclasses override it.
            return 0;
        }

        public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // The output is exactly inputCount bytes and no padding is added, so under the
            // subclasses' checks the final block must also be a nonzero multiple of the block
            // size.
            var transform = new byte[inputCount];
            TransformBlock(inputBuffer, inputOffset, inputCount, transform, 0);
            return transform;
        }

        protected void ValidateBuffers(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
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
            // InputBlockSize is the cipher's BlockSize divided by 8, so a 128-bit cipher accepts
            // counts of 16, 32 and so on.
            if ((inputCount <= 0) || (inputCount % ((ICryptoTransform)this).InputBlockSize != 0) || (inputCount > inputBuffer.Length))
            {
                throw new ArgumentException("Invalid input arguments");
            }
            // The range from offset to offset plus count must fit: a length of 32 with count 16
            // and offset 20 fails because 32 - 16 = 16 < 20.
            if (inputBuffer.Length - inputCount < inputOffset)
            {
                throw new ArgumentException("Input buffer doesn't contain enough data");
            }
        }

        public void Dispose()
        {
            // After Dispose, the block size properties dereference a null cipher and throw.
            cipher = null;
        }

        bool ICryptoTransform.CanReuseTransform
        {
            get { return true; }
        }

        bool ICryptoTransform.CanTransformMultipleBlocks
        {
            get { return true; }
        }

        int ICryptoTransform.InputBlockSize
        {
            get { return cipher.BlockSize / 8; }
        }

        int ICryptoTransform.OutputBlockSize
        {
            get { return cipher.BlockSize / 8; }
        }
    }
}
