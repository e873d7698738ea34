/*
 * Declares a COM interface, reached through IUnknown, for a tool server that reports a version
 * string, gets and sets an owner window handle, creates designer, explorer, debugger and builder
 * objects and shows each of them.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl.Design.DesignIntf;
using JallaRel.Data.Design;
using Borland.Vcl;
using JallaRel.Data;

namespace JallaRel.Odac.Design
{
	/// <summary>
	/// Each method keeps its signature, so failures come back as HRESULT integers for the caller to
	/// check rather than as exceptions.
	/// </summary>
	[ComImport]
	[Guid("682908C3-1523-4D58-8985-8F5D867E7DF1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TUnitName("JallaRel.Odac.Design.OraToolsIntf")]
	public interface IOraTools
	{
		[return: HRESULT]
		[PreserveSig]
		int GetVersion([MarshalAs(UnmanagedType.LPStr)] out string pVersion);

		[return: HRESULT]
		[PreserveSig]
		int GetOwner([THandle] out IntPtr Window);

		[return: HRESULT]
		[PreserveSig]
		int SetOwner([THandle] IntPtr Window);

		[return: HRESULT]
		[PreserveSig]
		int NewOraDesignerObject(out IOraDesigner Obj);

		[return: HRESULT]
		[PreserveSig]
		int NewOraExplorerObject(out IOraExplorer Obj);

		[return: HRESULT]
		[PreserveSig]
		int NewOraDebuggerObject(out IOraDebugger Obj);

		[return: HRESULT]
		[PreserveSig]
		int NewOraBuilderObject(out IOraBuilder Obj);

		[return: HRESULT]
		[PreserveSig]
		int ShowOraDesigner();

		[return: HRESULT]
		[PreserveSig]
		int ShowOraExplorer();

		[return: HRESULT]
		[PreserveSig]
		int ShowOraDebugger();

		[return: HRESULT]
		[PreserveSig]
		int ShowOraBuilder();
	}
}
