/*
 * Caps the SHA1 factory chain with a concrete type. The factory links to Sha1HashFactory.Instance
 * and reports the digest key size of 20 inherited from the RipeMD160 factory. It overrides
 * CreateInstance to build a TSHA1CryptoServiceProvider.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSHA1")]
	public partial class TSHA1CryptoServiceProvider : THash_SHA1
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class Sha1CryptoServiceProviderFactory : THash_SHA1.Sha1HashFactory
		{
			public Sha1CryptoServiceProviderFactory()
			{
				this.FInstanceTypeHandle = typeof(TSHA1CryptoServiceProvider).TypeHandle;
				this.FClassParent = THash_SHA1.Sha1HashFactory.Instance;
			}

			public static Sha1CryptoServiceProviderFactory Instance;
			static Sha1CryptoServiceProviderFactory()
			{
				Sha1CryptoServiceProviderFactory.Instance = new TSHA1CryptoServiceProvider.Sha1CryptoServiceProviderFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TSHA1CryptoServiceProvider).TypeHandle);
			}

			/// <summary>
			/// When called through a HashAlgorithmFactory reference, this override runs instead of
			/// the null-returning versions above it in the chain.
			/// </summary>
			public override object CreateInstance()
			{
				return new TSHA1CryptoServiceProvider();
			}
		}
	}
}
