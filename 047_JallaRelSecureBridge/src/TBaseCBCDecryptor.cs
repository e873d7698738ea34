using System;
using System.Linq;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;


namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Provides a CBC mode decryptor implementation using any cipher that derives from <see cref="TSymmetricAlgorithm"/>.
    /// </summary>
    public partial class TBaseCBCDecryptor : TBaseTransform
    {
        /// <summary>
        /// Computes the transform function for a region of the input byte array and copies the resulting transform to the specified region of the output byte array
        /// </summary>
        public override Int32 TransformBlock(Byte[] InputBuffer, Int32 InputOffset, Int32 InputCount, ref Byte[] outputBuffer, Int32 outputOffset)
        {
            // Validation comes first, before DecryptCBC can advance any chaining state held by the
            // cipher.
            CheckParams(InputBuffer, InputOffset, InputCount, outputBuffer, outputOffset);
            // Decryption goes to the cipher's CBC routine, so the result depends on the state
            // FCipher carries from earlier blocks.
            FCipher.DecryptCBC(InputBuffer, InputOffset, InputCount, ref outputBuffer, outputOffset);
            // The input count is returned as the number of bytes written, so this transform never
            // expands or shrinks the data.
            return InputCount;
        }

        public TBaseCBCDecryptor(TSymmetricAlgorithm Cipher) : base(Cipher)
        {
        }
    }
}
