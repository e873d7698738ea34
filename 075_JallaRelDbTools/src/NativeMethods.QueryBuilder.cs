using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	// The Win32 names the query builder's editors (025) call.
	public static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll", EntryPoint = "SetParent")]
		private static extern IntPtr NativeSetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		/// <summary>Off Windows the control keeps its parent; the old parent is returned.</summary>
		public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
		{
			if (IsWindows)
				return NativeSetParent(hWndChild, hWndNewParent);
			Control c = Control.FromHandle(hWndChild);
			return c != null && c.Parent != null ? c.Parent.Handle : IntPtr.Zero;
		}
	}

	public static partial class NativeMethods
	{
		public const int WM_KEYDOWN = 0x0100;
	}

	/// <summary>Window-style constants of user32.</summary>
	public static class User32
	{
		public const int GWL_STYLE = -16;
		public const int WS_VSCROLL = 0x00200000;
	}
}
