/*
 * Holds the class reference for TIBCStoredProc, a query subtype. It records the type handle,
 * chains to TCustomIBCQuery's shared metaclass, creates its own shared instance on first use and
 * overrides Create to build a stored procedure.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.Dac;
using System;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCStoredProc : TCustomIBCQuery
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomIBCQuery._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCStoredProc).TypeHandle;
				FClassParent = TCustomIBCQuery._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				// Makes sure TIBCStoredProc's static constructor has run.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCStoredProc).TypeHandle);
			}
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCStoredProc(Owner);
			}
		}
	}
}
