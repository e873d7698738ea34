/*
 * Chains TIBCQuery's metaclass under TCustomIBCQuery's. Overriding Create lets code holding a
 * TCustomIBCQuery class reference build a TIBCQuery for an Owner.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCQuery : TCustomIBCQuery
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : TCustomIBCQuery._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCQuery).TypeHandle;
				FClassParent = TCustomIBCQuery._Class.fContainer;
			}
			static _Class()
			{
				// Built once, when the metaclass type is first used.
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCQuery).TypeHandle);
			}
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCQuery(Owner);
			}
		}
	}
}
