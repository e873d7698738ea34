/*
 * Builds, in the static constructor, a fixed table of eight cipher suite definitions. Each
 * definition pairs a key exchange scheme with a bulk cipher factory, that cipher's key, IV and
 * expanded key sizes, a hash factory with its digest size, and an export flag. The table is filled
 * once, before any static member of the type is used, and InitializeCipherSuites runs only after
 * it is assigned. That method's body is empty, so Definitions is the only state this code sets.
 */
namespace JallaRel.SecureBridge.Units
{
	/// <summary>
	/// This class provides an actual list of cipher suites supported by SecureBridge.
	/// </summary>
	public sealed partial class ScCipherSuites
	{
		/// <summary>
		/// Runs once on the first use of the type. Definitions must be assigned before
		/// InitializeCipherSuites is called, so that method always sees a filled table.
		/// </summary>
		static ScCipherSuites()
		{
			// All sizes are in bytes and must fit the cipher. RC4 is a stream cipher and takes no
			// IV, DES and 3DES use an 8-byte block IV, and AES uses a 16-byte IV even with a
			// 32-byte key. 3DES needs 24 key bytes, which are three 8-byte DES keys. The
			// exportable rows hold only 5 key bytes but a larger expanded size: RC4 40 goes from 5
			// to 16 bytes, and DES 40 goes from 5 to 8.
			Definitions = new TCipherDefinition[8]
			{
				new TCipherDefinition
				{
					// HashSize must match the digest length of the hash factory in the same row:
					// 16 for MD5 and 20 for SHA-1.
					Scheme = TScSSLCipherAlgorithm.caRSA_RC4_128_MD5,
					BulkCipherAlgorithm = TRC4CryptoServiceProvider.Rc4CryptoServiceProviderFactory.Instance,
					BulkKeySize = 16,
					BulkIVSize = 0,
					BulkExpandedSize = 16,
					HashAlgorithm = TMD5CryptoServiceProvider.Md5CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haMD5,
					HashSize = 16,
					Exportable = false
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_RC4_128_SHA,
					BulkCipherAlgorithm = TRC4CryptoServiceProvider.Rc4CryptoServiceProviderFactory.Instance,
					BulkKeySize = 16,
					BulkIVSize = 0,
					BulkExpandedSize = 16,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = false
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_RC4_40_MD5,
					BulkCipherAlgorithm = TRC4CryptoServiceProvider.Rc4CryptoServiceProviderFactory.Instance,
					BulkKeySize = 5,
					BulkIVSize = 0,
					BulkExpandedSize = 16,
					HashAlgorithm = TMD5CryptoServiceProvider.Md5CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haMD5,
					HashSize = 16,
					Exportable = true
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_DES_56_SHA,
					BulkCipherAlgorithm = TDESCryptoServiceProvider.DesCryptoServiceProviderFactory.Instance,
					BulkKeySize = 8,
					BulkIVSize = 8,
					BulkExpandedSize = 8,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = false
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_3DES_168_SHA,
					BulkCipherAlgorithm = TTripleDESCryptoServiceProvider.TripleDesCryptoServiceProviderFactory.Instance,
					BulkKeySize = 24,
					BulkIVSize = 8,
					BulkExpandedSize = 24,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = false
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_DES_40_SHA,
					BulkCipherAlgorithm = TDESCryptoServiceProvider.DesCryptoServiceProviderFactory.Instance,
					BulkKeySize = 5,
					BulkIVSize = 8,
					BulkExpandedSize = 8,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = true
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_AES_128_SHA,
					BulkCipherAlgorithm = TRijndaelManaged.RijndaelManagedFactory.Instance,
					BulkKeySize = 16,
					BulkIVSize = 16,
					BulkExpandedSize = 16,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = false
				},
				new TCipherDefinition
				{
					Scheme = TScSSLCipherAlgorithm.caRSA_AES_256_SHA,
					BulkCipherAlgorithm = TRijndaelManaged.RijndaelManagedFactory.Instance,
					BulkKeySize = 32,
					BulkIVSize = 16,
					BulkExpandedSize = 32,
					HashAlgorithm = TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory.Instance,
					HashAlgorithmType = TScHashAlgorithm.haSHA1,
					HashSize = 20,
					Exportable = false
				}
			};
			// The method is also public, so callers can run it again. With an empty body, a repeat
			// call changes nothing.
			InitializeCipherSuites();
		}

		public static void InitializeCipherSuites()
		{
		}
	}
}
