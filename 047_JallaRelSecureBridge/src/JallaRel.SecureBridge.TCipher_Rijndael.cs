/*
 * Describes the abstract TCipher_Rijndael to the factory chain. The factory links to the
 * TSymmetricAlgorithm factory, fixes its GetContext sizes and returns null from CreateInstance.
 * TRijndaelManaged's factory inherits these sizes and builds concrete objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_Rijndael : TSymmetricAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class RijndaelCipherFactory : TSymmetricAlgorithm.ClassInfo2
		{
			public RijndaelCipherFactory()
			{
				this.FInstanceTypeHandle = typeof(TCipher_Rijndael).TypeHandle;
				this.FClassParent = TSymmetricAlgorithm.ClassInfo2.Instance;
			}

			public static RijndaelCipherFactory Instance;
			static RijndaelCipherFactory()
			{
				RijndaelCipherFactory.Instance = new TCipher_Rijndael.RijndaelCipherFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCipher_Rijndael).TypeHandle);
			}

			/// <summary>
			/// Sets 16, 32 and 480, so the buffer size is double the 8 used by the DES, Blowfish
			/// and Cast128 factories.
			/// </summary>
			protected internal override void GetContext(ref int ABufSize, ref int AKeySize, ref int AUserSize)
			{
				ABufSize = 16;
				AKeySize = 32;
				AUserSize = 480;
			}

			public override object CreateInstance([DefaultParameterValue(null)] TProtection AProtection)
			{
				return null;
			}
		}
	}
}
