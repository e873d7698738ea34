/*
 * Roots much of the factory tree. ProtectionFactory is the FClassParent of the hash,
 * symmetric-cipher and random factories, and its CreateInstance builds a new TProtection from the
 * TProtection passed in.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScDECUtil")]
	public partial class TProtection : IDisposable
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ProtectionFactory : ClassReference
		{
			public ProtectionFactory()
			{
				this.FInstanceTypeHandle = typeof(TProtection).TypeHandle;
			}

			public static ProtectionFactory Instance;
			static ProtectionFactory()
			{
				ProtectionFactory.Instance = new TProtection.ProtectionFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TProtection).TypeHandle);
			}

			/// <summary>
			/// ClassInfo2 overrides this method to return null, and the cipher factories below it
			/// override it again.
			/// </summary>
			public virtual object CreateInstance(TProtection AProtection)
			{
				return new TProtection(AProtection);
			}
		}
	}
}
