/*
 * Links the abstract THash_SHA's factory to the RipeMD160 factory. With no DigestKeySize override,
 * it reports 20 from that parent, and CreateInstance returns null for the abstract type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHash")]
	public abstract partial class THash_SHA : THash_RipeMD160
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class ShaHashFactory : THash_RipeMD160.RipeMd160HashFactory
		{
			public ShaHashFactory()
			{
				this.FInstanceTypeHandle = typeof(THash_SHA).TypeHandle;
				this.FClassParent = THash_RipeMD160.RipeMd160HashFactory.Instance;
			}

			public static ShaHashFactory Instance;
			static ShaHashFactory()
			{
				ShaHashFactory.Instance = new THash_SHA.ShaHashFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THash_SHA).TypeHandle);
			}

			/// <summary>
			/// The SHA1 provider factory further down the chain overrides this method to return a
			/// new object.
			/// </summary>
			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
