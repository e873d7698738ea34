/*
 * Inserts the abstract TKeyedHashAlgorithm between the hash base factory and the HMAC factory. It
 * links to HashAlgorithmFactory.Instance, keeps the base digest key size of 0 and returns null
 * from its parameterless CreateInstance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHMAC")]
	public abstract partial class TKeyedHashAlgorithm : THashAlgorithm
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class KeyedHashAlgorithmFactory : THashAlgorithm.HashAlgorithmFactory
		{
			public KeyedHashAlgorithmFactory()
			{
				this.FInstanceTypeHandle = typeof(TKeyedHashAlgorithm).TypeHandle;
				this.FClassParent = THashAlgorithm.HashAlgorithmFactory.Instance;
			}

			public static KeyedHashAlgorithmFactory Instance;
			static KeyedHashAlgorithmFactory()
			{
				KeyedHashAlgorithmFactory.Instance = new TKeyedHashAlgorithm.KeyedHashAlgorithmFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TKeyedHashAlgorithm).TypeHandle);
			}

			/// <summary>
			/// THMAC's factory adds a three-argument overload but does not override this one, so
			/// the parameterless call also returns null there.
			/// </summary>
			public override object CreateInstance()
			{
				return null;
			}
		}
	}
}
