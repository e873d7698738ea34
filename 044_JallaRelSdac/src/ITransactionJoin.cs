/*
 * Imports the OLE DB interface that enlists a session in a transaction coordinated elsewhere.
 * Options travel in a separate options object, which can be fetched first, filled, and then passed
 * to JoinTransaction.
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
	[System.Runtime.InteropServices.Guid("0C733A5E-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ITransactionJoin {
		/// <summary>
		/// The options object is marshalled as a typed COM interface, so it arrives already as
		/// ITransactionOptions with no cast needed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetOptionsObject([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out ITransactionOptions ppOptions);

		/// <summary>
		/// The coordinator goes in as a bare IUnknown. isoLevel and isoFlags are passed straight to
		/// the provider as plain integers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int JoinTransaction([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkTransactionCoord, int isoLevel, uint isoFlags, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITransactionOptions pOtherOptions);
	}
}
