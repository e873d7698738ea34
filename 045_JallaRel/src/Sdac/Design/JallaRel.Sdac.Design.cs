/*
 * Gives three database component kinds their own design-time editors, and declares the Win32 and
 * shell functions and the HRESULT test used elsewhere in the program. Each editor keeps the verbs
 * it inherits and then adds one captioned verb that ties a form member to a shared utility member.
 */
using System;
using System.Runtime.InteropServices;
namespace JallaRel.Sdac.Design
{
	using Borland.Vcl;
	using Borland.Delphi;
	using Borland.Vcl.Design;
	using Borland.Vcl.Units;
	using JallaRel.Dac;
	using JallaRel.Dac.Design;
	using JallaRel.SDac.Design;
	// Unit JallaRel.Sdac.Design.MSDesign
	public class TMSUpdateSQLEditor : TDAUpdateSQLEditor
	{
		/// <summary>
		/// The component and designer go to the base class unchanged, and the editor keeps no state
		/// of its own.
		/// </summary>
		public TMSUpdateSQLEditor(System.ComponentModel.Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
		
		protected internal override void InitVerbs()
		{
			// The base verbs are registered first, so they come before the verb added here.
			base.InitVerbs();
			
			// The ampersand makes the letter after it the keyboard accelerator in the verb's menu
			// caption.
			base.AddVerb("MSUpdateSQL E&ditor...", TMSUpdateSQLEditorForm.o.bs, TMSDesignUtilsAlias.h.bl);
		}
	}
	
	public class TMSScriptEditor : TDASQLEditor
	{
		public TMSScriptEditor(System.ComponentModel.Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
		
		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			
			// This follows the same pattern, but the form member comes from the shared script
			// editor form rather than from a form specific to this component.
			base.AddVerb("MSScript E&ditor...", TDAScriptEditorForm.__n4cdf62ddf2b81fbac0705030.__nb235c1e93c71e7796b98d39c, TMSDesignUtilsAlias.h.bl);
		}
	}
	
	public class TMSDumpEditor : TDAComponentEditor
	{
		public TMSDumpEditor(System.ComponentModel.Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
		
		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			
			base.AddVerb("MSDump E&ditor...", TMSDumpEditorForm.q.bu, TMSDesignUtilsAlias.h.bl);
		}
	}
}
namespace Borland.Vcl.Units
{
	using System;
	using System.Security;
	using Borland.Delphi;
	using Borland.Vcl;
	
	// Unit Borland.Vcl.Windows
	sealed class Windows
	{
		/// <summary>
		/// SetLastError lets callers read the Win32 error code after a failure, and CharSet.Auto
		/// selects the Unicode entry point on NT-based Windows.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern uint GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, System.Text.StringBuilder lpTempFileName);
		
		/// <summary>
		/// If the buffer is too small, the call returns the length it needs, so callers should
		/// compare the result against the buffer's capacity.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern uint GetTempPath(uint nBufferLength, System.Text.StringBuilder lpBuffer);
		
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern ushort GlobalAddAtom(string lpString);
		
		/// <summary>
		/// Ansi here has no effect, because this function takes only a numeric atom and no string.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern ushort GlobalDeleteAtom(ushort nAtom);
		
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern ushort GlobalFindAtom(string lpString);
		
		/// <summary>
		/// On success, lpFilePart receives a native pointer into the buffer, as an IntPtr rather
		/// than a string.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern uint SearchPath(string lpPath, string lpFileName, string lpExtension, uint nBufferLength, System.Text.StringBuilder lpBuffer, out IntPtr lpFilePart);
		
		/// <summary>
		/// PostMessage queues the message and returns without waiting for it to be handled, and
		/// LongBool matches the 32-bit Win32 BOOL.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		internal static extern LongBool PostMessage([THandle] IntPtr hWnd, uint Msg, [THandle] IntPtr wParam, [THandle] IntPtr lParam);
		
		private class TWindow
		{
			private LongBool BOOL;
			private IntPtr LPCWSTR;
			private IntPtr PSID;
			private IntPtr PSECURITY_DESCRIPTOR;
			private IntPtr FARPROC;
			private IntPtr TFarProc;
			private IntPtr PROC_22;
			private IntPtr ENUMRESTYPEPROC;
			private IntPtr ENUMRESNAMEPROC;
			private IntPtr ENUMRESLANGPROC;
			private IntPtr TWinTrustSubject;
			private IntPtr HDEVNOTIFY;
		}
	}
	
	// Unit Borland.Vcl.ActiveX
	sealed class ActiveX
	{
		internal static bool Succeeded([HRESULT] int Res)
		{
			bool result = default(bool);
			// A set high bit marks an HRESULT failure, and masking with int.MinValue tests that
			// bit. For example, S_FALSE (1) gives true, while E_FAIL (0x80004005, which is
			// negative) gives false.
			result = (Res & int.MinValue) == default(int);
			return result;
		}
	}
	
	// Unit Borland.Vcl.ShellAPI
	sealed class ShellAPI
	{
		[DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		[return: THandle]
		internal static extern System.IntPtr ShellExecute([THandle] System.IntPtr hWnd, string Operation, string FileName, string Parameters, string Directory, int ShowCmd);
		
		/// <summary>
		/// This overload takes Parameters as an IntPtr, so IntPtr.Zero can pass a null pointer
		/// directly.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
		[return: THandle]
		internal static extern System.IntPtr ShellExecute([THandle] System.IntPtr hWnd, string Operation, string FileName, IntPtr Parameters, string Directory, int ShowCmd);
	}
}
