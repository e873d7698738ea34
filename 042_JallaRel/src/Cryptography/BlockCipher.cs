namespace JallaRel.Cryptography
{
    /// <summary>
    /// A block cipher as the block transforms drive it: the block size in bits, and whole-buffer
    /// encryption and decryption in the chaining mode each transform names.
    /// </summary>
    abstract class BlockCipher
    {
        public abstract int BlockSize { get; }

        public abstract void EncryptCBC(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

        public abstract void DecryptCBC(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

        public abstract void EncryptCFB(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

        public abstract void DecryptCFB(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);
    }
}
