/*
 * Imports the OLE DB session-properties interface, which reads and writes session settings as
 * arrays of property sets held in raw memory.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;
using PDBPropSet = System.IntPtr;

namespace JallaRel.Sdac {
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0C733A85-2A1C-11CE-ADE5-00AA0044773d")]
	public interface ISessionProperties {
		/// <summary>
		/// pcPropertySets is ref here, not out as in IRowsetInfo, so the caller must give it a
		/// value before the call. The sets come back as a provider-allocated pointer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetProperties(uint cPropertyIDSets, System.IntPtr rgPropertyIDSets, ref uint pcPropertySets, out PDBPropSet prgPropertySets);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int SetProperties(uint cPropertySets, System.IntPtr rgPropertySets);
	}
}
