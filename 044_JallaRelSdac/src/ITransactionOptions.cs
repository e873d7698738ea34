/*
 * Imports the COM transaction-options interface. It moves the option structure both ways by ref,
 * using the shared Dac type alias for the layout.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;
using XACTOPT = JallaRel.Dac.CRXACTOPT;

namespace JallaRel.Sdac {
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("3A6AD9E0-23B9-11CF-AD60-00AA00A74CCD")]
	public interface ITransactionOptions {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int SetOptions(ref XACTOPT pOptions);

		/// <summary>
		/// pOptions is ref, not out, so the caller passes an existing structure and the callee
		/// overwrites its fields.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetOptions(ref XACTOPT pOptions);
	}
}
