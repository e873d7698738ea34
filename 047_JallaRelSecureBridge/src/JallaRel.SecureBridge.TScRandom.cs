/*
 * Gives TScRandom a factory under the TProtection factory. It adds a parameterless CreateInstance
 * that returns a new TScRandom, alongside the inherited overload that takes a TProtection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScRNG")]
	public partial class TScRandom : TProtection
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class ScRandomFactory : TProtection.ProtectionFactory
		{
			public ScRandomFactory()
			{
				this.FInstanceTypeHandle = typeof(TScRandom).TypeHandle;
				this.FClassParent = TProtection.ProtectionFactory.Instance;
			}

			public static ScRandomFactory Instance;
			static ScRandomFactory()
			{
				ScRandomFactory.Instance = new TScRandom.ScRandomFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TScRandom).TypeHandle);
			}

			/// <summary>
			/// Declared as a new virtual method, separate from ProtectionFactory's
			/// CreateInstance(TProtection).
			/// </summary>
			public virtual object CreateInstance()
			{
				return new TScRandom();
			}
		}
	}
}
