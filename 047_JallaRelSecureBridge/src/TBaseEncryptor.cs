/*
 * Encrypting transform that passes data to its cipher's EncryptECB. TransformBlock validates the
 * ranges with the inherited CheckParams and then encrypts into the output buffer; the inherited
 * TransformFinalBlock allocates the result array and calls this override.
 * EncryptorMetaclass.Instance creates encryptors through CreateTransform, with the base transform
 * metaclass as its parent.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi.Units;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScCryptoTransform")]
    public partial class TBaseEncryptor : TBaseTransform
    {
        public override int TransformBlock([In] byte[] InputBuffer, int InputOffset, int InputCount,
            ref byte[] outputBuffer, int outputOffset)
        {
            // Throws EScError before the cipher is touched if the output buffer is missing or the
            // input range is invalid.
            CheckParams(InputBuffer, InputOffset, InputCount, outputBuffer, outputOffset);

            FCipher.EncryptECB(InputBuffer, InputOffset, InputCount, ref outputBuffer, outputOffset);
            // Reports every input byte as processed: 32 bytes in gives a result of 32.
            return InputCount;
        }

        static TBaseEncryptor()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScCryptoTransform).TypeHandle);
        }

        public TBaseEncryptor(TSymmetricAlgorithm Cipher) : base(Cipher)
        {
        }

        [CLSCompliant(false)]
        [ComVisible(false)]
        public partial class EncryptorMetaclass : TBaseTransform.TransformMetaclass
        {
            /// <summary>
            /// Overrides the base factory, so code holding this metaclass gets an encryptor rather
            /// than a plain transform.
            /// </summary>
            public override object CreateTransform(TSymmetricAlgorithm Cipher)
            {
                return new TBaseEncryptor(Cipher);
            }

            public EncryptorMetaclass() : base()
            {
                FInstanceTypeHandle = typeof(TBaseEncryptor).TypeHandle;
                FClassParent = TBaseTransform.TransformMetaclass.Instance;
            }

            public static EncryptorMetaclass Instance;
            static EncryptorMetaclass()
            {
                // Creates the shared Instance, then runs TBaseEncryptor's static constructor,
                // which runs the ScCryptoTransform unit's.
                TBaseEncryptor.EncryptorMetaclass.Instance = new TBaseEncryptor.EncryptorMetaclass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.TBaseEncryptor).TypeHandle);
            }

        }
    }
}
