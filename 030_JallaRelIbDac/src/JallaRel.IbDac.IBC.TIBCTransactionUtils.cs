/*
 * Derives TIBCTransactionUtils' class reference from NativeObject._Class. It sets only the type
 * handle, with no class parent, and Create takes no arguments.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCTransactionUtils
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : NativeObject._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCTransactionUtils).TypeHandle;
			}
			static _Class()
			{
				// The shared instance is made once, on first use of the metaclass.
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactionUtils).TypeHandle);
			}
			public virtual object Create() {
				return new TIBCTransactionUtils();
			}
		}
	}
}
