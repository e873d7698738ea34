/*
 * Adds the concrete TBlowfish to the cipher factory chain. Its factory links to the
 * TCipher_Blowfish factory's Instance as FClassParent and inherits that factory's GetContext
 * sizes. It overrides CreateInstance to return a real TBlowfish instead of null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScBlowfish")]
	public partial class TBlowfish : TCipher_Blowfish
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class BlowfishFactory : TCipher_Blowfish.BlowfishCipherFactory
		{
			public BlowfishFactory()
			{
				this.FInstanceTypeHandle = typeof(TBlowfish).TypeHandle;
				// Reading the parent factory's Instance first runs that factory's static
				// constructor if it has not run yet.
				this.FClassParent = TCipher_Blowfish.BlowfishCipherFactory.Instance;
			}

			public static BlowfishFactory Instance;
			static BlowfishFactory()
			{
				BlowfishFactory.Instance = new TBlowfish.BlowfishFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TBlowfish).TypeHandle);
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return new TBlowfish(AProtection);
			}
		}
	}
}
