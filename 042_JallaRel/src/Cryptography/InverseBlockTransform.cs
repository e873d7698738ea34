/*
 * Four ICryptoTransform classes over one BlockCipher, each of which validates its buffers and then
 * passes the whole range to a single cipher call. ForwardBlockTransform encrypts in CBC mode,
 * InverseBlockTransform decrypts in CBC mode, SecondaryBlockTransform encrypts in CFB mode and
 * TertiaryBlockTransform decrypts in CFB mode. Each reports inputCount bytes written, so its
 * output has the same length as its input, and TransformFinalBlock from the base class reuses the
 * same call.
 */
namespace JallaRel.Cryptography
{
    sealed class ForwardBlockTransform : CryptoTransformBase
    {
        public ForwardBlockTransform(BlockCipher algorithm)
            : base(algorithm)
        { }

        public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // Validation runs first, so a null buffer, a bad offset or a count that is not a whole
            // number of blocks throws before the cipher touches outputBuffer.
            ValidateBuffers(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            cipher.EncryptCBC(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            return inputCount;
        }
    }

    sealed class InverseBlockTransform : CryptoTransformBase
    {
        public InverseBlockTransform(BlockCipher algorithm)
            : base(algorithm)
        { }

        public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            ValidateBuffers(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            cipher.DecryptCBC(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            return inputCount;
        }
    }
    
    sealed class SecondaryBlockTransform : CryptoTransformBase
    {
        public SecondaryBlockTransform(BlockCipher algorithm)
            : base(algorithm)
        { }

        public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            ValidateBuffers(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            cipher.EncryptCFB(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            return inputCount;
        }
    }

    sealed class TertiaryBlockTransform : CryptoTransformBase
    {
        public TertiaryBlockTransform(BlockCipher algorithm)
            : base(algorithm)
        { }

        public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            ValidateBuffers(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            cipher.DecryptCFB(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            return inputCount;
        }
    }
}
