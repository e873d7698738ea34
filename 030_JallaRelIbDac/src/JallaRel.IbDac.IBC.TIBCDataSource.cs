/*
 * Holds the class reference for TIBCDataSource. Its parent is looked up through MetaOf on
 * TCRDataSource rather than read from a container field, and Create builds a data source for an
 * Owner.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCDataSource : TCRDataSource
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCRDataSource.TCRDataSourceClass
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCDataSource).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TCRDataSource));
			}
			static _Class()
			{
				// There is one shared instance per type, reachable as fContainer.
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCDataSource).TypeHandle);
			}
			public virtual object Create(System.ComponentModel.Component Owner) {
				return new TIBCDataSource(Owner);
			}
		}
	}
}
