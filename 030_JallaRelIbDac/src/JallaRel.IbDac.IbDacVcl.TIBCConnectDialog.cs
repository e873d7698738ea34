/*
 * Chains the TIBCConnectDialog class reference to TCustomConnectDialog's shared metaclass. A
 * single instance is made on first use, and the overriding Create builds the dialog for an Owner.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;


namespace JallaRel.IbDac
{
	using System;
  
	[TUnitName("JallaRel.IbDac.IbDacVcl")]
	public partial class TIBCConnectDialog : TCustomConnectDialog
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TCustomConnectDialog.TCustomConnectDialogClass
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCConnectDialog).TypeHandle;
				FClassParent = TCustomConnectDialog.TCustomConnectDialogClass.fContainer;
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectDialog).TypeHandle);
			}
			
			/// <summary>
			/// Overriding lets a TCustomConnectDialog class reference build the IBC dialog.
			/// </summary>
			public override object Create(System.ComponentModel.Component Owner) {
				return new TIBCConnectDialog(Owner);
			}
		}
	}
}
