/*
 * Encrypts a buffer region in CBC mode through the cipher passed to the constructor.
 * TransformBlock runs the inherited CheckParams, then the cipher's EncryptCBC into the by-ref
 * output buffer.
 */
using System;

namespace JallaRel.SecureBridge
{
    using Borland.Delphi;
    using System;
    using System.Runtime.CompilerServices;
    using Borland.Vcl;

    public partial class TBaseCBCEncryptor : TBaseTransform
    {
        public override Int32 TransformBlock(Byte[] InputBuffer, Int32 InputOffset, Int32 InputCount, ref Byte[] outputBuffer, Int32 outputOffset)
        {
            CheckParams(InputBuffer, InputOffset, InputCount, outputBuffer, outputOffset);
            FCipher.EncryptCBC(InputBuffer, InputOffset, InputCount, ref outputBuffer, outputOffset);
            // The count returned is always InputCount, whatever EncryptCBC writes.
            return InputCount;
        }

        public TBaseCBCEncryptor(TSymmetricAlgorithm Cipher) : base(Cipher)
        {
        }
    }
}
