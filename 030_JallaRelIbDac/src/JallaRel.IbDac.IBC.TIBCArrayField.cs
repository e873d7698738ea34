/*
 * Describes TIBCArrayField as a class reference linked to TField's metaclass. A shared instance is
 * made on first use, and Create builds the field for an Owner.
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
	public partial class TIBCArrayField : TField
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TField._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCArrayField).TypeHandle;
				FClassParent = TField._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArrayField).TypeHandle);
			}
			/// <summary>
			/// The body is empty, so any Value passes at this level; derived metaclasses may
			/// override it.
			/// </summary>
			protected virtual void CheckTypeSize (int Value) {
			}
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCArrayField(Owner);
			}
		}
	}
}
