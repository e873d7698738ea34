/*
 * Imports the OLE DB sources-rowset interface, which returns a rowset that lists the available
 * data sources. Results are HRESULT integers.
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
	[System.Runtime.InteropServices.Guid("0C733A1E-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ISourcesRowset {
		/// <summary>
		/// punkOuter is passed as IUnknown so that the new rowset can be aggregated; a null object
		/// means no aggregation. riid goes as a GUID pointer, and the result is a bare IUnknown to
		/// cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetSourcesRowset([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkOuter, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, uint cPropertySets, System.IntPtr rgProperties, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppSourcesRowset);
	}
}
