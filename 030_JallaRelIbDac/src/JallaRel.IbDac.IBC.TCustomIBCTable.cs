/*
 * Gives TCustomIBCTable a class reference chained under TCustomIBCQuery's metaclass. The static
 * constructor makes the shared instance and runs the table type's static constructor, and Create
 * overrides the query factory.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using System;
using Borland.Vcl;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TCustomIBCTable : TCustomIBCQuery
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomIBCQuery._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TCustomIBCTable).TypeHandle;
				FClassParent = TCustomIBCQuery._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomIBCTable).TypeHandle);
			}
			/// <summary>
			/// Because this is an override, a TCustomIBCQuery class reference that holds this
			/// object builds a TCustomIBCTable.
			/// </summary>
			public override object Create(System.ComponentModel.Component Owner) {
				return new TCustomIBCTable(Owner);
			}
		}
	}
}
