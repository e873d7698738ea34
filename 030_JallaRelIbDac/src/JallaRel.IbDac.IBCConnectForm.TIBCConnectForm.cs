/*
 * Chains the TIBCConnectForm class reference to TForm's shared metaclass. It has two Create
 * overrides: one takes only the owner, and the other also takes a dummy integer and a border
 * style.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	using System;
	
	[TUnitName("JallaRel.IbDac.IBCConnectForm")]
	public partial class TIBCConnectForm : TForm
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TForm._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCConnectForm).TypeHandle;
				FClassParent = TForm._Class.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectForm).TypeHandle);
			}
			public override object Create(System.ComponentModel.Component AOwner) {
				return new TIBCConnectForm(AOwner);
			}
			
			/// <summary>
			/// The metadata gives Dummy a default of 0 and _BorderStyle the zero border style; all
			/// three values go unchanged to the matching form constructor.
			/// </summary>
			public override object Create(System.ComponentModel.Component AOwner,
				[System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy,
				[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue((TBorderStyle)0)] TBorderStyle _BorderStyle) {
				return new TIBCConnectForm(AOwner, Dummy, _BorderStyle);
			}
		}
	}
}
