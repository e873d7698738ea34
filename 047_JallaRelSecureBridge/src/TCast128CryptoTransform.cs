using System.Linq;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;


namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Provides an ECB mode encryptor implementation that can use any cipher that derives from <see cref="TCast128"/>.
    /// </summary>
    public class TCast128Encryptor : TBaseEncryptor
    {
        /// <summary>
        /// Fixes the cipher type to TCast128; ECB encryption and argument checks are inherited.
        /// </summary>
        public TCast128Encryptor(TCast128 Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode encryptor implementation using any cipher that derives from <see cref="TCast128"/>.
    /// </summary>
    public class TCast128CBCEncryptor : TBaseCBCEncryptor
    {
        /// <summary>
        /// CBC encryption comes from TBaseCBCEncryptor; only TCast128 ciphers are accepted.
        /// </summary>
        public TCast128CBCEncryptor(TCast128 Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides a CBC mode decryptor implementation using any cipher that derives from <see cref="TCast128"/>.
    /// </summary>
    public class TCast128CBCDecryptor : TBaseCBCDecryptor
    {
        /// <summary>
        /// TBaseCBCDecryptor does the checks and DecryptCBC; this constructor only narrows the
        /// cipher type.
        /// </summary>
        public TCast128CBCDecryptor(TCast128 Cipher) : base(Cipher)
        {
        }
    }

    /// <summary>
    /// Provides an ECB mode decryptor implementation that can use any cipher that derives from <see cref="TCast128"/>.
    /// </summary>
    public class TCast128Decryptor : TBaseDecryptor
    {
        /// <summary>
        /// Adds nothing beyond the TCast128 parameter type; ECB decryption comes from
        /// TBaseDecryptor.
        /// </summary>
        public TCast128Decryptor(TCast128 Cipher) : base(Cipher)
        {
        }
    }
}
