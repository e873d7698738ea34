/*
 * Imports the OLE DB rowset-update interface, which changes rows, holds those changes as pending,
 * and then sends or undoes them as a batch. Row data moves through accessor handles and raw
 * buffers. The pending-row calls return provider-allocated arrays through uint** slots, so they
 * need an unsafe context.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;

namespace JallaRel.Sdac {
	/// <summary>
	/// The flat list repeats the inherited change methods first, because COM import does not merge
	/// base interfaces and the slots must line up.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0C733A6D-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IRowsetUpdate {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int DeleteRows(uint hReserved, uint cRows, System.IntPtr rghRows, System.IntPtr rgRowStatus);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int SetData(uint HROW, uint HACCESSOR, System.IntPtr pData);

		/// <summary>
		/// The new row's handle comes back in phRow. Its data is read from pData through the layout
		/// that HACCESSOR describes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int InsertRow(uint hReserved, uint HACCESSOR, System.IntPtr pData, out uint phRow);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetOriginalData(uint HROW, uint HACCESSOR, System.IntPtr pData);

		/// <summary>
		/// Each uint** is the address of a pointer variable that the callee fills with an array.
		/// The caller passes &amp;variable and reads pcPendingRows entries from it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		unsafe int GetPendingRows(uint hReserved, uint dwRowStatus, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] out uint pcPendingRows, uint** prgPendingRows, uint** prgPendingStatus);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetRowStatus(uint hReserved, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] uint cRows, System.IntPtr rghRows, System.IntPtr rgPendingStatus);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		unsafe int Undo(uint hReserved, uint cRows, System.IntPtr rghRows, System.IntPtr pcRowsUndone, uint** prgRowsUndone, System.IntPtr prgRowStatus);

		/// <summary>
		/// Unlike Undo, the status array comes back as an out IntPtr, while the row array still
		/// uses the uint** slot form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		unsafe int Update(uint hReserved, uint cRows, System.IntPtr rghRows, System.IntPtr pcRows, uint** prgRows, out System.IntPtr prgRowStatus);
	}
}
