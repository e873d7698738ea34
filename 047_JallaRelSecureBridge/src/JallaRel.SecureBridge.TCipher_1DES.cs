/*
 * Describes the abstract TCipher_1DES to the factory chain. The factory links to the
 * TSymmetricAlgorithm factory as FClassParent and reports fixed sizes through GetContext.
 * CreateInstance returns null because an abstract class cannot be instantiated, and the 3DES
 * factory derived from this one overrides both methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_1DES : TSymmetricAlgorithm
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class SingleDesCipherFactory : TSymmetricAlgorithm.ClassInfo2
		{
			public SingleDesCipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_1DES).TypeHandle;
				this.FClassParent = TSymmetricAlgorithm.ClassInfo2.Instance;
			}

			public static SingleDesCipherFactory Instance;
			static SingleDesCipherFactory()
			{
				SingleDesCipherFactory.Instance = new TCipher_1DES.SingleDesCipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_1DES).TypeHandle);
			}

			/// <summary>
			/// Overwrites all three ref arguments with the fixed values 8, 8 and 256. Because the
			/// parameters are ref, callers must initialise them before the call.
			/// </summary>
			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 8;
				AKeySize = 8;
				AUserSize = 256;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
