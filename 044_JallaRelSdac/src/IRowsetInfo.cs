/*
 * Imports the OLE DB rowset-information interface so that managed code can read a rowset's
 * properties and the objects tied to it. Every method keeps PreserveSig, so a failure comes back
 * as an HRESULT integer to check, not as a thrown exception.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;
using PDBPropSet = System.IntPtr;

namespace JallaRel.Sdac {
	/// <summary>
	/// COM dispatches these methods by vtable position from IUnknown, so reordering or inserting
	/// declarations sends calls to the wrong slot.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0C733A55-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IRowsetInfo {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetProperties(uint cPropertyIDSets, System.IntPtr rgPropertyIDSets, out uint pcPropertySets, out PDBPropSet prgPropertySets);

		/// <summary>
		/// riid is marshalled as a pointer to the GUID. The object comes back as a bare IUnknown,
		/// which the caller must cast to the interface it asked for.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetReferencedRowset(uint iOrdinal, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppReferencedRowset);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetSpecification([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppSpecification);
	}
}
