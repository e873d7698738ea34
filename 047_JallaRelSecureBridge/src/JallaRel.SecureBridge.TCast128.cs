/*
 * Registers the concrete TCast128 beneath the TCipher_Cast128 factory. It inherits that factory's
 * GetContext, so it reports 8, 16 and 128. Unlike its parent, it returns a new TCast128 from
 * CreateInstance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCast128")]
	public partial class TCast128 : TCipher_Cast128
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class Cast128Factory : TCipher_Cast128.Cast128CipherFactory
		{
			public Cast128Factory()
			{
				this.FInstanceTypeHandle = typeof(TCast128).TypeHandle;
				this.FClassParent = TCipher_Cast128.Cast128CipherFactory.Instance;
			}

			public static Cast128Factory Instance;
			static Cast128Factory()
			{
				Cast128Factory.Instance = new TCast128.Cast128Factory();
				RuntimeHelpers.RunClassConstructor(typeof(TCast128).TypeHandle);
			}

			/// <summary>
			/// Overrides the parent's version, which returns null, and passes AProtection to the
			/// TCast128 constructor.
			/// </summary>
			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return new TCast128(AProtection);
			}
		}
	}
}
