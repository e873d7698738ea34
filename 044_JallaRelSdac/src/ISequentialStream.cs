/*
 * Imports the COM sequential stream interface that is used for long data. Read and Write move cb
 * bytes through a caller-owned buffer.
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
	[System.Runtime.InteropServices.Guid("0c733a30-2a1c-11ce-ade5-00aa0044773d")]
	public interface ISequentialStream {
		/// <summary>
		/// pcbRead is an IntPtr, so the caller passes the address of a count to fill. A shorter
		/// count than cb shows that the stream ran short.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Read(System.IntPtr pv, int cb, System.IntPtr pcbRead);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Write(System.IntPtr pv, int cb, System.IntPtr pcbWritten);
	}
}
