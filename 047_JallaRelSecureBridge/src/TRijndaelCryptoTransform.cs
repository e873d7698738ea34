using System.Linq;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;


namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Provides an ECB mode encryptor implementation that can use any cipher that derives from <see cref="TRijndaelManaged"/>.
    /// </summary>
    public class TRijndaelCryptoEncryptor : TBaseEncryptor
    {
        /// <summary>
        /// Only the TRijndaelManaged parameter type is set here; ECB encryption comes from
        /// TBaseEncryptor.
        /// </summary>
        public TRijndaelCryptoEncryptor(TRijndaelManaged Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode encryptor implementation using any cipher that derives from <see cref="TRijndaelManaged"/>.
    /// </summary>
    public class TRijndaelCryptoCBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// Passes the cipher to TBaseCBCEncryptor, which validates buffers and then calls
        /// EncryptCBC.
        /// </summary>
        public TRijndaelCryptoCBCEncryptor(TRijndaelManaged Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode decryptor implementation using any cipher that derives from <see cref="TRijndaelManaged"/>.
    /// </summary>
    public class TRijndaelCryptoCBCDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// TBaseCBCDecryptor runs the checks and CBC decryption; this constructor only fixes the
        /// cipher type.
        /// </summary>
        public TRijndaelCryptoCBCDecryptor(TRijndaelManaged Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides an ECB mode decryptor implementation that can use any cipher that derives from <see cref="TRijndaelManaged"/>.
    /// </summary>
    public class TRijndaelCryptoDecryptor : TBaseDecryptor
    {
        /// <summary>
        /// Only the cipher type sets this apart from TBaseDecryptor, which does the ECB decryption.
        /// </summary>
        public TRijndaelCryptoDecryptor(TRijndaelManaged Cipher) : base(Cipher)
        {
        }
    }
}
