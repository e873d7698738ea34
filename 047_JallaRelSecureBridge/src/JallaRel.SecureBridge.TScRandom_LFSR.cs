/*
 * Adds a factory for TScRandom_LFSR that links to ScRandomFactory.Instance as its FClassParent.
 * Its parameterless CreateInstance returns a new TScRandom_LFSR. Its static constructor publishes
 * Instance before running TScRandom_LFSR's class constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScRNG")]
	public partial class TScRandom_LFSR : TScRandom
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class LfsrRandomFactory : TScRandom.ScRandomFactory
		{
			public LfsrRandomFactory()
			{
				this.FInstanceTypeHandle = typeof(TScRandom_LFSR).TypeHandle;
				// Reading the parent's Instance first runs ScRandomFactory's static constructor if
				// it has not run yet.
				this.FClassParent = TScRandom.ScRandomFactory.Instance;
			}

			public static LfsrRandomFactory Instance;
			static LfsrRandomFactory()
			{
				LfsrRandomFactory.Instance = new TScRandom_LFSR.LfsrRandomFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TScRandom_LFSR).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new TScRandom_LFSR();
			}
		}
	}
}
