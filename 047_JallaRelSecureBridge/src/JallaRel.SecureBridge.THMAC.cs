/*
 * Lets THMAC be created through a factory that sits under the keyed-hash factory in the chain. Its
 * CreateInstance takes the hash algorithm, the key bytes and a TScRandom and hands all three to
 * the THMAC constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHMAC")]
	public partial class THMAC : TKeyedHashAlgorithm
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class HmacFactory : TKeyedHashAlgorithm.KeyedHashAlgorithmFactory
		{
			public HmacFactory()
			{
				this.FInstanceTypeHandle = typeof(THMAC).TypeHandle;
				this.FClassParent = TKeyedHashAlgorithm.KeyedHashAlgorithmFactory.Instance;
			}

			public static HmacFactory Instance;
			static HmacFactory()
			{
				HmacFactory.Instance = new THMAC.HmacFactory();
				RuntimeHelpers.RunClassConstructor(typeof(THMAC).TypeHandle);
			}

			/// <summary>
			/// This three-argument overload is separate from the inherited parameterless
			/// CreateInstance, which still returns null.
			/// </summary>
			public virtual object CreateInstance(THashAlgorithm hash, byte[] rgbKey, TScRandom rand)
			{
				return new THMAC(hash, rgbKey, rand);
			}
		}
	}
}
