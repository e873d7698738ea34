using System;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	// The user32 window placement that 024's DesignUtils reads to save the normal bounds of a maximized form.
	public static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT lpwndpl);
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
