/*
 * Continues the SHA chain with a factory for the abstract THash_SHA1 that links to
 * ShaHashFactory.Instance. It inherits a digest key size of 20 and returns null from
 * CreateInstance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHash")]
	public abstract partial class THash_SHA1 : THash_SHA
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class Sha1HashFactory : THash_SHA.ShaHashFactory
		{
			public Sha1HashFactory()
			{
				this.FInstanceTypeHandle = typeof(THash_SHA1).TypeHandle;
				this.FClassParent = THash_SHA.ShaHashFactory.Instance;
			}

			public static Sha1HashFactory Instance;
			static Sha1HashFactory()
			{
				Sha1HashFactory.Instance = new THash_SHA1.Sha1HashFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THash_SHA1).TypeHandle);
			}

			/// <summary>
			/// Overridden by Sha1CryptoServiceProviderFactory, which returns a new
			/// TSHA1CryptoServiceProvider.
			/// </summary>
			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
