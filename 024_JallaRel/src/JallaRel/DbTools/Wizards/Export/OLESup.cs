/*
 * Managed COM declarations for the Animation ActiveX control: IAnimation exposes its properties
 * and methods by dispatch id, and the two enums supply the values its BackStyle and OLEDropMode
 * properties take. The interface has no InterfaceType attribute, so it is dual by default and
 * member order fixes the vtable layout; reordering members would route calls to the wrong slots.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System;
using System.Diagnostics.CodeAnalysis;

namespace JallaRel.DbTools.Wizards.Export
{
	#region Enums

	// These enumerators are exist in the local type library
	// but can't be reached. So we've duplicated them here

	[Guid("B09DE712-87C1-11D1-8BE3-0000F8754DA1")]
	public enum BackStyleConstants
	{
		/// <summary>
		/// Transparent is 0, so an unassigned BackStyleConstants value means transparent.
		/// </summary>
		cc2BackstyleOpaque = 1,
		cc2BackstyleTransparent = 0
	}
	[Guid("D8898461-742F-11CF-8AEA-00AA00C00905")]
	public enum OLEDropConstants
	{
		cc2OLEDropManual = 1,
		cc2OLEDropNone = 0
	}
	#endregion

	#region IAnimation

	// Import Animation ActiveX interop

	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[Guid("B09DE713-87C1-11D1-8BE3-0000F8754DA1")]
	public interface IAnimation
	{
		[DispId(1)]
		bool AutoPlay
		{
			[DispId(1)]
			get;
			[DispId(1)]
			[param: In]
			set;
		}
		[DispId(2)]
		BackStyleConstants BackStyle
		{
			[DispId(2)]
			get;
			[DispId(2)]
			[param: In]
			set;
		}
		[DispId(3)]
		bool Center
		{
			[DispId(3)]
			get;
			[DispId(3)]
			[param: In]
			set;
		}
		/// <summary>
		/// The negative ids -514, -515, -501 and -552 are the standard OLE stock dispatch ids for
		/// Enabled, hWnd, BackColor and AboutBox.
		/// </summary>
		[DispId(-514)]
		bool Enabled
		{
			[DispId(-514)]
			get;
			[DispId(-514)]
			[param: In]
			set;
		}
		/// <summary>
		/// Read-only: only a getter is declared, returning the control's window handle as an int.
		/// </summary>
		[DispId(-515)]
		[ComAliasName("stdole.OLE_HANDLE")]
		int hWnd
		{
			[DispId(-515)]
			[TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)]
			[return: ComAliasName("stdole.OLE_HANDLE")]
			get;
		}
		/// <summary>
		/// OLE_COLOR is carried as a uint, so colours are passed as raw packed values, not
		/// System.Drawing.Color.
		/// </summary>
		[ComAliasName("stdole.OLE_COLOR")]
		[DispId(-501)]
		uint BackColor
		{
			[DispId(-501)]
			[return: ComAliasName("stdole.OLE_COLOR")]
			get;
			[DispId(-501)]
			[param: In]
			[param: ComAliasName("stdole.OLE_COLOR")]
			set;
		}
		[DispId(1551)]
		OLEDropConstants OLEDropMode
		{
			[DispId(1551)]
			get;
			[DispId(1551)]
			[param: In]
			set;
		}
		[DispId(4)]
		void Close();
		[DispId(5)]
		void Open([In] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
		[DispId(6)]
		void Play([In][MarshalAs(UnmanagedType.Struct), Optional] object varRepeatCount, [In][MarshalAs(UnmanagedType.Struct), Optional] object varStartFrame, [In][MarshalAs(UnmanagedType.Struct), Optional] object varEndFrame);
		[DispId(7)]
		void Stop();
		/// <summary>
		/// With PreserveSig on a void method, a failing HRESULT from AboutBox is not turned into an
		/// exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig|MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-552)]
		void AboutBox();
		[DispId(1552)]
		void OLEDrag();
	}
	#endregion
}
