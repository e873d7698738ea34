/*
 * Pairs CipherFactory with an activator that stores its type handle and returns new CipherFactory
 * objects. The activator's static constructor creates the shared Instance before it forces
 * CipherFactory's static initialisation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScAlgorithmSupport")]
	public partial class CipherFactory
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class CipherFactoryActivator : ClassReference
		{
			public CipherFactoryActivator()
			{
				this.FInstanceTypeHandle = typeof(CipherFactory).TypeHandle;
			}

			public static CipherFactoryActivator Instance;
			static CipherFactoryActivator()
			{
				CipherFactoryActivator.Instance = new CipherFactory.CipherFactoryActivator();
				// The runtime runs a class constructor at most once, so this call does nothing
				// more if CipherFactory is already initialised.
				RuntimeHelpers.RunClassConstructor(typeof(CipherFactory).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new CipherFactory();
			}
		}
	}
}
