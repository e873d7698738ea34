/*
 * Supplies a factory for the EScError exception type. Its three CreateInstance overloads match the
 * exception's constructors one for one: no arguments, a message, or a message plus an inner
 * exception. The static constructor stores the shared factory in the field General rather than in
 * a field named Instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
	public partial class EScError : Exception
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class EScErrorFactory : ClassReference
		{
			public EScErrorFactory()
			{
				this.FInstanceTypeHandle = typeof(EScError).TypeHandle;
			}

			public static EScErrorFactory General;
			static EScErrorFactory()
			{
				EScErrorFactory.General = new EScError.EScErrorFactory();
				RuntimeHelpers.RunClassConstructor(typeof(EScError).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new EScError();
			}

			public virtual object CreateInstance(string message)
			{
				return new EScError(message);
			}

			public virtual object CreateInstance(string message, Exception innerException)
			{
				return new EScError(message, innerException);
			}
		}
	}
}
