/*
 * Gives MACFactory an activator object that holds its type handle. The static constructor
 * publishes the shared Instance and then makes sure MACFactory's class constructor has run, and
 * CreateInstance builds a new MACFactory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScAlgorithmSupport")]
	public partial class MACFactory
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class MacFactoryActivator : ClassReference
		{
			public MacFactoryActivator()
			{
				this.FInstanceTypeHandle = typeof(MACFactory).TypeHandle;
			}

			public static MacFactoryActivator Instance;
			static MacFactoryActivator()
			{
				MacFactoryActivator.Instance = new MACFactory.MacFactoryActivator();
				RuntimeHelpers.RunClassConstructor(typeof(MACFactory).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new MACFactory();
			}
		}
	}
}
