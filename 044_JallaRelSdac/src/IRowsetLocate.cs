/*
 * Imports the OLE DB locate interface, which reads rows by bookmark as well as sequentially.
 * Callers pass row handles, bookmarks and status arrays as raw IntPtr buffers that they allocate
 * and size to the counts they pass. Every result is an HRESULT integer because PreserveSig is
 * kept.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;

namespace JallaRel.Sdac {
	/// <summary>
	/// Declaration order is the vtable order: the sequential rowset methods come first, then the
	/// bookmark methods.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0C733A7D-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IRowsetLocate {
		/// <summary>
		/// Each IntPtr must point to an array with at least cRows entries, since only the count
		/// tells the provider how far to read or write.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int AddRefRows(uint cRows, System.IntPtr rghRows, System.IntPtr rgRefCounts, System.IntPtr rgRowStatus);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetData(uint HROW, uint HACCESSOR, System.IntPtr pData);

		/// <summary>
		/// prghRows is passed by ref, so the handle array pointer the caller sends can be replaced
		/// on return. pcRowsObtained gives how many entries are valid.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetNextRows(uint hReserved, int lRowsOffset, int cRows, out uint pcRowsObtained, ref System.IntPtr prghRows);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int ReleaseRows(uint cRows, System.IntPtr rghRows, System.IntPtr rgRowOptions, System.IntPtr rgRefCounts, System.IntPtr rgRowStatus);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int RestartPosition(uint hReserved);

		/// <summary>
		/// Each bookmark is passed as a byte length plus a pointer. The comparison outcome is
		/// returned in pComparison, apart from the HRESULT.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Compare(uint hReserved, uint cbBookmark1, System.IntPtr pBookmark1, uint cbBookmark2, System.IntPtr pBookmark2, out uint pComparison);

		/// <summary>
		/// The row fetch starts from the bookmark and then moves lRowsOffset rows. Results go into
		/// the handle array the same way as in GetNextRows.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetRowsAt(uint hReserved1, uint hReserved2, uint cbBookmark, System.IntPtr pBookmark, int lRowsOffset, int cRows, out uint pcRowsObtained, ref System.IntPtr prghRows);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetRowsByBookmark(uint hReserved, uint cRows, System.IntPtr rgcbBookmarks, System.IntPtr rgpBookmarks, System.IntPtr rghRows, System.IntPtr rgRowStatus);

		/// <summary>
		/// Hashes cBookmarks bookmarks in one call. The length, pointer, hash and status arrays all
		/// run in parallel, with one entry per bookmark.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Hash(uint hReserved, uint cBookmarks, System.IntPtr rgcbBookmarks, System.IntPtr rgpBookmarks, System.IntPtr rgHashedValues, System.IntPtr rgBookmarkStatus);
	}
}
