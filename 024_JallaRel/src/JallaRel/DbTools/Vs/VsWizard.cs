/*
 * Managed declaration of the COM wizard interface IDTWizard, a dual dispatch interface whose
 * single Execute call (DispId 1) takes the application object, owner window handle and parameter
 * arrays and reports back through wizardResult.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.Vs
{
	[Guid("E914BBE1-03A4-11D1-BBCD-00A0C90F2744")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FDual)]
	public interface IDTWizard
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void Execute([In, MarshalAs(UnmanagedType.IDispatch)] object Application, [In] int hwndOwner, [In] ref object[] ContextParams, [In] ref object[] CustomParams, [Out, In] ref wizardResult retval);
	}

	[Guid("D920605A-11DD-4A12-A8DC-10578BB08606")]
	public enum wizardResult
	{
		/// <summary>
		/// Success is -1 and Failure is 0, so an unassigned wizardResult reads as failure.
		/// </summary>
		wizardResultSuccess = -1,
		wizardResultFailure = 0,
		wizardResultCancel = 1,
		wizardResultBackOut = 2,
	}
}
