/*
 * Supplies the concrete TRijndaelManaged under the TCipher_Rijndael factory. It inherits
 * GetContext, so it reports 16, 32 and 480. It overrides CreateInstance so that the chain finally
 * yields an object rather than null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScRijndaelCryptoProvider")]
	public partial class TRijndaelManaged : TCipher_Rijndael
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class RijndaelManagedFactory : TCipher_Rijndael.RijndaelCipherFactory
		{
			public RijndaelManagedFactory()
			{
				this.FInstanceTypeHandle = typeof(TRijndaelManaged).TypeHandle;
				this.FClassParent = TCipher_Rijndael.RijndaelCipherFactory.Instance;
			}

			public static RijndaelManagedFactory Instance;
			static RijndaelManagedFactory()
			{
				RijndaelManagedFactory.Instance = new TRijndaelManaged.RijndaelManagedFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TRijndaelManaged).TypeHandle);
			}

			/// <summary>
			/// Reached by virtual dispatch from a ClassInfo2 or RijndaelCipherFactory reference,
			/// because each level overrides this same method.
			/// </summary>
			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return new TRijndaelManaged(AProtection);
			}
		}
	}
}
