/*
 * Holds the class reference for TIBCUpdateSQL. The parent metaclass comes from MetaOf on
 * TCustomDAUpdateSQL, a shared instance is made on first use, and Create builds the update object
 * for an Owner.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCUpdateSQL : TCustomDAUpdateSQL
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomDAUpdateSQL._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCUpdateSQL).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TCustomDAUpdateSQL));
			}
			static _Class()
			{
				fContainer = new _Class();
				// Triggers TIBCUpdateSQL's own static initialization.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCUpdateSQL).TypeHandle);
			}
			public virtual object Create(System.ComponentModel.Component Owner) {
				return new TIBCUpdateSQL(Owner);
			}
		}
	}
}
