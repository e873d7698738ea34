/*
 * Places TIBCTable's metaclass one level below TCustomIBCTable's, so the parent chain runs
 * TIBCTable, TCustomIBCTable, TCustomIBCQuery. Create builds a table for an Owner.
 */
using Borland.Delphi.System;
using System;
using Borland.Delphi;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCTable : TCustomIBCTable
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomIBCTable._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCTable).TypeHandle;
				FClassParent = TCustomIBCTable._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTable).TypeHandle);
			}
			/// <summary>
			/// Overrides the factory, so inherited class references construct a TIBCTable.
			/// </summary>
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCTable(Owner);
			}
		}
	}
}
