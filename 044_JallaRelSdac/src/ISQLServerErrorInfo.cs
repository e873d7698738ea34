/*
 * Imports the SQL Server error-detail interface, which hands back the native error record and the
 * buffer that holds its strings. Both come back as raw pointers that the caller has to read and
 * release.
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
	[System.Runtime.InteropServices.Guid("5CF4CA12-EF21-11d0-97E7-00C04FC2AD98")]
	public interface ISQLServerErrorInfo {
		/// <summary>
		/// Both outputs point into provider-allocated memory. The string fields of the error record
		/// refer into the second buffer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetErrorInfo(out System.IntPtr ppErrorInfo, out System.IntPtr ppStringsBuffer);
	}
}
