/*
 * Completes the DES factory chain with the concrete TTripleDESCryptoServiceProvider. The factory
 * links to TripleDesCipherFactory.Instance and inherits its GetContext values of 8, 24 and 768. It
 * overrides CreateInstance to build a provider, passing AProtection to the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScTripleDES")]
	public partial class TTripleDESCryptoServiceProvider : TCipher_3DES
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class TripleDesCryptoServiceProviderFactory : TCipher_3DES.TripleDesCipherFactory
		{
			public TripleDesCryptoServiceProviderFactory()
			{
				this.FInstanceTypeHandle = typeof(TTripleDESCryptoServiceProvider).TypeHandle;
				// Reading this Instance triggers the 3DES factory's static constructor, which in
				// turn reads the single-DES factory's Instance, so the parent chain initialises
				// from the top down.
				this.FClassParent = TCipher_3DES.TripleDesCipherFactory.Instance;
			}

			public static TripleDesCryptoServiceProviderFactory Instance;
			static TripleDesCryptoServiceProviderFactory()
			{
				TripleDesCryptoServiceProviderFactory.Instance = new TTripleDESCryptoServiceProvider.TripleDesCryptoServiceProviderFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TTripleDESCryptoServiceProvider).TypeHandle);
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return new TTripleDESCryptoServiceProvider(AProtection);
			}
		}
	}
}
