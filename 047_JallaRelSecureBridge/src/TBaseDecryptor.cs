/*
 * Decrypts a buffer region in ECB mode through the cipher passed to the constructor.
 * TransformBlock runs the inherited CheckParams, then the cipher's DecryptECB into the by-ref
 * output buffer.
 */
using System;

namespace JallaRel.SecureBridge
{
    using Borland.Delphi;
    using System;
    using System.Runtime.CompilerServices;
    using Borland.Vcl;

    // Decryptors
    public partial class TBaseDecryptor : TBaseTransform
    {
        public override Int32 TransformBlock(Byte[] InputBuffer, Int32 InputOffset, Int32 InputCount, ref Byte[] outputBuffer, Int32 outputOffset)
        {
            CheckParams(InputBuffer, InputOffset, InputCount, outputBuffer, outputOffset);
            FCipher.DecryptECB(InputBuffer, InputOffset, InputCount, ref outputBuffer, outputOffset);
            // The count returned is always InputCount, whatever DecryptECB writes.
            return InputCount;
        }

        public TBaseDecryptor(TSymmetricAlgorithm Cipher) : base(Cipher)
        {
        }
    }
}
