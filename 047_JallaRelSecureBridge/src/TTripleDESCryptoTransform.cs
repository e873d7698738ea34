using System.Linq;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;


namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Provides an ECB mode encryptor implementation that can use any cipher that derives from <see cref="TTripleDESCryptoServiceProvider"/>.
    /// </summary>
    public class TTripleDESEncryptor : TBaseEncryptor
    {
        /// <summary>
        /// The constructor only narrows the cipher type to TTripleDESCryptoServiceProvider; ECB
        /// encryption is inherited from TBaseEncryptor.
        /// </summary>
        public TTripleDESEncryptor(TTripleDESCryptoServiceProvider Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode encryptor implementation using any cipher that derives from <see cref="TTripleDESCryptoServiceProvider"/>.
    /// </summary>
    public class TTripleDESCBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// Passes the cipher to TBaseCBCEncryptor, which checks the buffer arguments before calling
        /// EncryptCBC.
        /// </summary>
        public TTripleDESCBCEncryptor(TTripleDESCryptoServiceProvider Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode decryptor implementation using any cipher that derives from <see cref="TTripleDESCryptoServiceProvider"/>.
    /// </summary>
    public class TTripleDESCBCDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// CBC decryption and argument checks come from TBaseCBCDecryptor; only the cipher type is
        /// fixed here.
        /// </summary>
        public TTripleDESCBCDecryptor(TTripleDESCryptoServiceProvider Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides an ECB mode decryptor implementation that can use any cipher that derives from <see cref="TTripleDESCryptoServiceProvider"/>.
    /// </summary>
    public class TTripleDESDecryptor : TBaseDecryptor
    {
        /// <summary>
        /// Adds nothing beyond the parameter type; TBaseDecryptor does the checks and the ECB
        /// decryption.
        /// </summary>
        public TTripleDESDecryptor(TTripleDESCryptoServiceProvider Cipher) : base(Cipher)
        {
        }
    }
}
