/*
 * Imports the COM transaction interface for committing, aborting or inspecting a transaction. The
 * information structure is an alias for the shared Dac type, so its layout is fixed by that type.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;
using XACTTRANSINFO = JallaRel.Dac.CRXACTTRANSINFO;

namespace JallaRel.Sdac {
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0FB15084-AF41-11CE-BD2B-204C4F4F5020")]
	public interface ITransaction {
		/// <summary>
		/// LongBool marshals as a four-byte boolean, which matches the native BOOL argument.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Commit(Borland.Delphi.LongBool fRetaining, uint grfTC, uint grfRM);

		/// <summary>
		/// pboidReason is a raw pointer, so the caller passes the address of a reason structure.
		/// Whether IntPtr.Zero is accepted depends on the provider.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Abort(System.IntPtr pboidReason, Borland.Delphi.LongBool fRetaining, Borland.Delphi.LongBool fAsync);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetTransactionInfo(out XACTTRANSINFO pinfo);
	}
}
