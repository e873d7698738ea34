using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	// The user32 window placement that 024's DesignUtils reads to save the normal bounds of a maximized form.
	public static partial class UnsafeNativeMethods
	{
		/// <summary>Off Windows (no user32) the normal bounds are those the form of the handle would be restored to.</summary>
		public static bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT lpwndpl)
		{
			if (IsWindows)
				return NativeGetWindowPlacement(hWnd, ref lpwndpl);
			Form form = Control.FromHandle(hWnd) as Form;
			if (form == null)
				return false;
			Rectangle r = form.RestoreBounds;
			lpwndpl.rcNormalPosition_left = r.Left;
			lpwndpl.rcNormalPosition_top = r.Top;
			lpwndpl.rcNormalPosition_right = r.Right;
			lpwndpl.rcNormalPosition_bottom = r.Bottom;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool NativeGetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT lpwndpl);
	}

	public static partial class NativeMethods
	{
		/// <summary>WINDOWPLACEMENT, its two points and its rectangle laid out as separate fields.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWPLACEMENT
		{
			public int length;
			public int flags;
			public int showCmd;
			public int ptMinPosition_x;
			public int ptMinPosition_y;
			public int ptMaxPosition_x;
			public int ptMaxPosition_y;
			public int rcNormalPosition_left;
			public int rcNormalPosition_top;
			public int rcNormalPosition_right;
			public int rcNormalPosition_bottom;
		}
	}
}
