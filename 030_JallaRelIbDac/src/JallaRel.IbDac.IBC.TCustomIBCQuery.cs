/*
 * Builds TCustomIBCQuery's class-reference object, a single shared instance that records the type
 * handle and the parent metaclass. Its virtual Create builds a query for a given Owner.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using System;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TCustomIBCQuery : TCustomIBCDataSet
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomIBCDataSet.Meta
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TCustomIBCQuery).TypeHandle;
				// The parent is taken from TCustomIBCDataSet.Meta.ep, not from a _Class container
				// field.
				FClassParent = TCustomIBCDataSet.Meta.ep;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomIBCQuery).TypeHandle);
			}
			public virtual object Create(System.ComponentModel.Component Owner) {
				return new TCustomIBCQuery(Owner);
			}
		}
	}
}
