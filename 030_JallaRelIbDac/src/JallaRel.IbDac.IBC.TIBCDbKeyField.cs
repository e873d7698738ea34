/*
 * Records TIBCDbKeyField's type handle and chains it to TBytesField's metaclass. Create is
 * overridden, so a TBytesField class reference that holds this object builds a TIBCDbKeyField.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCDbKeyField : TBytesField
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : TBytesField._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCDbKeyField).TypeHandle;
				FClassParent = TBytesField._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				// Runs the field type's static constructor now if it has not run yet.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCDbKeyField).TypeHandle);
			}
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCDbKeyField(Owner);
			}
		}
	}
}
