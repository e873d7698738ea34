// Members of the SSL 3.0 algorithms and the cipher-suite table (ScSSL3Algorithms, ScCipherSuites): the definition's
// fields, the table, the keyed hash's key, the factories of the DES and RC4 providers and the units no file declares;
// written from their callers.
using System.Runtime.CompilerServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	/// <summary>A cipher suite: its bulk cipher and MAC hash, and the sizes of the keys the key block gives them.</summary>
	public partial struct TCipherDefinition
	{
		public TScSSLCipherAlgorithm Scheme;
		public TProtection.ProtectionFactory BulkCipherAlgorithm;
		public int BulkKeySize;
		public int BulkIVSize;
		public int BulkExpandedSize;
		public TProtection.ProtectionFactory HashAlgorithm;
		public TScHashAlgorithm HashAlgorithmType;
		public int HashSize;
		/// <summary>An export suite: its keys are expanded from the short key material with the randoms.</summary>
		public bool Exportable;
	}

	public partial class TProtection
	{
		public partial class ProtectionFactory
		{
			public object Create(TProtection AProtection) => CreateInstance(AProtection);
		}
	}

	public abstract partial class TKeyedHashAlgorithm
	{
		/// <summary>The key of the keyed hash.</summary>
		protected internal byte[] FKeyValue;
	}

	public partial class TRC4CryptoServiceProvider
	{
		public class Rc4CryptoServiceProviderFactory : TCipher_RC4.Rc4CipherFactory
		{
			public static new readonly Rc4CryptoServiceProviderFactory Instance = new Rc4CryptoServiceProviderFactory();
			public Rc4CryptoServiceProviderFactory()
			{
				FInstanceTypeHandle = typeof(TRC4CryptoServiceProvider).TypeHandle;
				FClassParent = TCipher_RC4.Rc4CipherFactory.Instance;
			}
			public override object CreateInstance(TProtection AProtection) => new TRC4CryptoServiceProvider(AProtection);
		}
	}

	public partial class TDESCryptoServiceProvider
	{
		public class DesCryptoServiceProviderFactory : TCipher_1DES.SingleDesCipherFactory
		{
			public static new readonly DesCryptoServiceProviderFactory Instance = new DesCryptoServiceProviderFactory();
			public DesCryptoServiceProviderFactory()
			{
				FInstanceTypeHandle = typeof(TDESCryptoServiceProvider).TypeHandle;
				FClassParent = TCipher_1DES.SingleDesCipherFactory.Instance;
			}
			public override object CreateInstance(TProtection AProtection) => new TDESCryptoServiceProvider(AProtection);
		}
	}
}

namespace JallaRel.SecureBridge.Units
{
	public sealed partial class ScCipherSuites
	{
		/// <summary>The cipher suites the library offers, one definition each.</summary>
		public static TCipherDefinition[] Definitions;
	}

	/// <summary>Unit ScAsyncResult.</summary>
	public sealed class ScAsyncResult { }
}
