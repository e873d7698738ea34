using System.Linq;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;


namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Provides an ECB mode encryptor implementation that can use any cipher that derives from <see cref="TBlowfish"/>.
    /// </summary>
    public class TBlowfishEncryptor : TBaseEncryptor
    {
        /// <summary>
        /// Adds no behaviour; ECB encryption and argument checks come from TBaseEncryptor, with the
        /// cipher typed as TBlowfish.
        /// </summary>
        public TBlowfishEncryptor(TBlowfish Cipher) : base(Cipher)
        {
        }
    }
    
    /// <summary>
    /// Provides a CBC mode encryptor implementation using any cipher that derives from <see cref="TBlowfish"/>.
    /// </summary>
    public class TBlowfishCBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// The TBlowfish parameter limits which ciphers are accepted; CBC work is done in
        /// TBaseCBCEncryptor.
        /// </summary>
        public TBlowfishCBCEncryptor(TBlowfish Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode decryptor implementation using any cipher that derives from <see cref="TBlowfish"/>.
    /// </summary>
    public class TBlowfishCBCDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// The cipher goes straight to TBaseCBCDecryptor, which checks arguments and then calls
        /// DecryptCBC.
        /// </summary>
        public TBlowfishCBCDecryptor(TBlowfish Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides an ECB mode decryptor implementation that can use any cipher that derives from <see cref="TBlowfish"/>.
    /// </summary>
    public class TBlowfishDecryptor : TBaseDecryptor
    {
        /// <summary>
        /// Only the TBlowfish parameter type sets this apart from TBaseDecryptor.
        /// </summary>
        public TBlowfishDecryptor(TBlowfish Cipher) : base(Cipher)
        {
        }
    }
}
