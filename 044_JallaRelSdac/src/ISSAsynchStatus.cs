/*
 * Imports the SQL Server asynchronous-status interface. It is used to poll, wait on or abort an
 * operation that runs in the background. Results are HRESULT integers.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("1FF1F743-8BB0-4c00-ACC4-C10E43B08FC1")]
	public interface ISSAsynchStatus {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Abort(uint Chapter, uint Operation);

		/// <summary>
		/// All the outputs are ref, not out, so the caller must give them starting values. The
		/// status text comes back as a raw pointer, not as a string.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetStatus(uint Chapter, uint Operation, ref uint Progress, ref uint ProgressMax, ref uint AsynchPhase, ref System.IntPtr pStatusText);

		/// <summary>
		/// Blocks for at most MillisecTimeOut milliseconds. Whether the operation finished is shown
		/// by the HRESULT.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int WaitForAsynchCompletion(uint MillisecTimeOut);
	}
}
