/*
 * Chains the factory for the abstract THash_MD5 under the MD4 factory. It inherits DigestKeySize,
 * so it reports 16. Its CreateInstance returns null, and the TMD5CryptoServiceProvider factory
 * overrides that.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHash")]
	public abstract partial class THash_MD5 : THash_MD4
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class Md5HashFactory : THash_MD4.Md4HashFactory
		{
			public Md5HashFactory()
			{
				this.FInstanceTypeHandle = typeof(THash_MD5).TypeHandle;
				this.FClassParent = THash_MD4.Md4HashFactory.Instance;
			}

			public static Md5HashFactory Instance;
			static Md5HashFactory()
			{
				Md5HashFactory.Instance = new THash_MD5.Md5HashFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THash_MD5).TypeHandle);
			}

			/// <summary>
			/// THash_MD5 is abstract, so no object is built here.
			/// </summary>
			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
