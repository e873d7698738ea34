/*
 * Sets up the factory for the abstract TCipher_Blowfish under the TSymmetricAlgorithm factory.
 * GetContext reports fixed buffer and key sizes plus a user size derived from two ScCipher
 * constants. CreateInstance returns null for the abstract type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_Blowfish : TSymmetricAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class BlowfishCipherFactory : TSymmetricAlgorithm.ClassInfo2
		{
			public BlowfishCipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_Blowfish).TypeHandle;
				this.FClassParent = TSymmetricAlgorithm.ClassInfo2.Instance;
			}

			public static BlowfishCipherFactory Instance;
			static BlowfishCipherFactory()
			{
				BlowfishCipherFactory.Instance = new TCipher_Blowfish.BlowfishCipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_Blowfish).TypeHandle);
			}

			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 8;
				AKeySize = 32;
				// Addition binds tighter than the shift, so this computes (SZ_Blowfish_Data +
				// SZ_Blowfish_Key) shifted left by 2, which is the sum times 4. For example, a sum
				// of 100 would give 400.
				AUserSize = ScCipher.SZ_Blowfish_Data + ScCipher.SZ_Blowfish_Key << 2;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
