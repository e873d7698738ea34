/*
 * Registers the abstract TCipher_RC4 with a factory under the TSymmetricAlgorithm factory.
 * GetContext reports its three sizes, and CreateInstance returns null, as the other abstract
 * cipher factories do.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_RC4 : TSymmetricAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class Rc4CipherFactory : TSymmetricAlgorithm.ClassInfo2
		{
			public Rc4CipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_RC4).TypeHandle;
				this.FClassParent = TSymmetricAlgorithm.ClassInfo2.Instance;
			}

			public static Rc4CipherFactory Instance;
			static Rc4CipherFactory()
			{
				Rc4CipherFactory.Instance = new TCipher_RC4.Rc4CipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_RC4).TypeHandle);
			}

			/// <summary>
			/// The other cipher factories in these files report 8 or 16 as the first value, but
			/// this one reports 32. It pairs that with a key size of 256 and a user size of 512.
			/// </summary>
			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 32;
				AKeySize = 256;
				AUserSize = 512;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
