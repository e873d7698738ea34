/*
 * Holds the class reference for TIBCSQLGenerator. Its parent is found through MetaOf on
 * TDASQLGenerator, and Create builds a generator for a dataset.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCSQLGenerator : TDASQLGenerator
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : TDASQLGenerator.TDASQLGeneratorClass
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCSQLGenerator).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TDASQLGenerator));
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCSQLGenerator).TypeHandle);
			}
			/// <summary>
			/// Here the owner is a TCustomDADataSet, not a Component, and it is passed straight to
			/// the constructor.
			/// </summary>
			public virtual object Create(TCustomDADataSet Owner) {
				return new TIBCSQLGenerator(Owner);
			}
		}
	}
}
