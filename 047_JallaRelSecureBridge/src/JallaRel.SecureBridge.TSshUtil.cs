/*
 * Wraps TSshUtil in a factory object that stores its type handle and creates new TSshUtil objects
 * through a parameterless CreateInstance. The static constructor sets Instance and then runs
 * TSshUtil's class constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
	public partial class TSshUtil
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class SshUtilFactory : ClassReference
		{
			public SshUtilFactory()
			{
				this.FInstanceTypeHandle = typeof(TSshUtil).TypeHandle;
			}

			public static SshUtilFactory Instance;
			static SshUtilFactory()
			{
				SshUtilFactory.Instance = new TSshUtil.SshUtilFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TSshUtil).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new TSshUtil();
			}
		}
	}
}
