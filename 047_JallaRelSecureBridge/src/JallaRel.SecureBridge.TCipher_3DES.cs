/*
 * Extends the single-DES factory for the abstract TCipher_3DES. It chains to
 * SingleDesCipherFactory.Instance and overrides the sizes. CreateInstance still returns null, and
 * the concrete provider's factory further down builds real objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_3DES : TCipher_1DES
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class TripleDesCipherFactory : TCipher_1DES.SingleDesCipherFactory
		{
			public TripleDesCipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_3DES).TypeHandle;
				this.FClassParent = TCipher_1DES.SingleDesCipherFactory.Instance;
			}

			public static TripleDesCipherFactory Instance;
			static TripleDesCipherFactory()
			{
				TripleDesCipherFactory.Instance = new TCipher_3DES.TripleDesCipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_3DES).TypeHandle);
			}

			/// <summary>
			/// The key and user sizes are three times the single-DES values: 24 = 3 × 8 and 768 = 3
			/// × 256. The buffer size stays at 8.
			/// </summary>
			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 8;
				AKeySize = 24;
				AUserSize = 768;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
