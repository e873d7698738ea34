/*
 * Gives the abstract TCipher_Cast128 a factory chained to the TSymmetricAlgorithm factory. It
 * fixes the sizes that GetContext reports and returns null from CreateInstance, which TCast128's
 * factory overrides to build real objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_Cast128 : TSymmetricAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class Cast128CipherFactory : TSymmetricAlgorithm.ClassInfo2
		{
			public Cast128CipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_Cast128).TypeHandle;
				this.FClassParent = TSymmetricAlgorithm.ClassInfo2.Instance;
			}

			public static Cast128CipherFactory Instance;
			static Cast128CipherFactory()
			{
				Cast128CipherFactory.Instance = new TCipher_Cast128.Cast128CipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_Cast128).TypeHandle);
			}

			/// <summary>
			/// Replaces the base version's zeros with 8, 16 and 128, and the TCast128 factory
			/// inherits this method unchanged.
			/// </summary>
			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 8;
				AKeySize = 16;
				AUserSize = 128;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
