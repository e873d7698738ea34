/*
 * Adds the abstract THash_MD4 to the hash factory chain by linking to
 * HashAlgorithmFactory.Instance. It overrides the digest key size and keeps a null CreateInstance
 * for the abstract type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHash")]
	public abstract partial class THash_MD4 : THashAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class Md4HashFactory : THashAlgorithm.HashAlgorithmFactory
		{
			public Md4HashFactory()
			{
				this.FInstanceTypeHandle = typeof(THash_MD4).TypeHandle;
				this.FClassParent = THashAlgorithm.HashAlgorithmFactory.Instance;
			}

			public static Md4HashFactory Instance;
			static Md4HashFactory()
			{
				Md4HashFactory.Instance = new THash_MD4.Md4HashFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THash_MD4).TypeHandle);
			}

			/// <summary>
			/// The MD5 factory and the MD5 provider factory do not override this method, so they
			/// also report 16.
			/// </summary>
			public override int DigestKeySize()
			{
				return 16;
			}

			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
