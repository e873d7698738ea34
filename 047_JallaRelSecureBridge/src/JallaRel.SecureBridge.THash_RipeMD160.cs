/*
 * Places the abstract THash_RipeMD160 under the MD4 factory rather than directly under the hash
 * base. It overrides only the digest key size and keeps a null CreateInstance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHash")]
	public abstract partial class THash_RipeMD160 : THash_MD4
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class RipeMd160HashFactory : THash_MD4.Md4HashFactory
		{
			public RipeMd160HashFactory()
			{
				this.FInstanceTypeHandle = typeof(THash_RipeMD160).TypeHandle;
				this.FClassParent = THash_MD4.Md4HashFactory.Instance;
			}

			public static RipeMd160HashFactory Instance;
			static RipeMd160HashFactory()
			{
				RipeMd160HashFactory.Instance = new THash_RipeMD160.RipeMd160HashFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THash_RipeMD160).TypeHandle);
			}

			/// <summary>
			/// Replaces the inherited 16 with 20. The SHA, SHA1 and SHA1 provider factories derive
			/// from this one and keep 20.
			/// </summary>
			public override int DigestKeySize()
			{
				return 20;
			}

			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
