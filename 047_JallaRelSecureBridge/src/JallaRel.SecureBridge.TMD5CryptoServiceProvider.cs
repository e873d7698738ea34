/*
 * Ends the MD4 and MD5 factory chain with a concrete type. Its factory links to
 * Md5HashFactory.Instance, inherits a digest key size of 16, and overrides CreateInstance to build
 * a TMD5CryptoServiceProvider.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScMD5")]
	public partial class TMD5CryptoServiceProvider : THash_MD5
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class Md5CryptoServiceProviderFactory : THash_MD5.Md5HashFactory
		{
			public Md5CryptoServiceProviderFactory()
			{
				this.FInstanceTypeHandle = typeof(TMD5CryptoServiceProvider).TypeHandle;
				this.FClassParent = THash_MD5.Md5HashFactory.Instance;
			}

			public static Md5CryptoServiceProviderFactory Instance;
			static Md5CryptoServiceProviderFactory()
			{
				Md5CryptoServiceProviderFactory.Instance = new TMD5CryptoServiceProvider.Md5CryptoServiceProviderFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TMD5CryptoServiceProvider).TypeHandle);
			}

			/// <summary>
			/// A caller that holds this factory through a HashAlgorithmFactory reference reaches
			/// this override by virtual dispatch and gets a real object instead of null.
			/// </summary>
			public override object CreateInstance()
			{
				return new TMD5CryptoServiceProvider();
			}
		}
	}
}
