/*
 * Holds the class reference for TIBCFieldDesc, with its parent taken from MetaOf on TCRFieldDesc.
 * Create overrides the base factory and returns the new descriptor typed as TFieldDesc.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCClasses")]
	public partial class TIBCFieldDesc : TCRFieldDesc
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCRFieldDesc.TCRFieldDescClass
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCFieldDesc).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TCRFieldDesc));
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCFieldDesc).TypeHandle);
			}
			/// <summary>
			/// It takes no owner, so code holding the field-descriptor class reference can make IBC
			/// descriptors without arguments.
			/// </summary>
			public override TFieldDesc Create() {
				return new TIBCFieldDesc();
			}
		}
	}
}
