/*
 * Imports the OLE DB local-transaction interface, which starts a transaction on the session and
 * then commits or aborts it. The commit, abort and info methods keep the same signatures as
 * ITransaction, and StartTransaction takes an isolation level and an optional options object.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;
using XACTTRANSINFO = JallaRel.Dac.CRXACTTRANSINFO;

namespace JallaRel.Sdac {
	/// <summary>
	/// Commit, Abort and GetTransactionInfo come first and in the same order as ITransaction,
	/// because they take the base interface's vtable slots.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBIntf")]
	[System.Runtime.InteropServices.Guid("0C733A5F-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ITransactionLocal {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Commit(Borland.Delphi.LongBool fRetaining, uint grfTC, uint grfRM);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int Abort(System.IntPtr pboidReason, Borland.Delphi.LongBool fRetaining, Borland.Delphi.LongBool fAsync);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetTransactionInfo(out XACTTRANSINFO pinfo);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int GetOptionsObject(out ITransactionOptions ppOptions);

		/// <summary>
		/// The nesting level is written through a raw pointer, so the caller supplies the memory.
		/// Isolation is passed as plain integers, not as the managed enum.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[return: Borland.Vcl.HRESULT]
		int StartTransaction(int isoLevel, uint isoFlags, [System.Runtime.InteropServices.In] ITransactionOptions pOtherOptions, System.IntPtr pulTransactionLevel);
	}
}
