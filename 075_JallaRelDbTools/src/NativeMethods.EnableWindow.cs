using System;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	public static partial class UnsafeNativeMethods
	{
		/// <summary>
		/// Enables (1) or disables (0) input to a window without changing its control's Enabled property (the data
		/// grid's blocked scroll bar); elsewhere than on Windows the window is left as it is.
		/// </summary>
		public static bool EnableWindow(IntPtr hWnd, int enable)
		{
			return IsWindows && NativeEnableWindow(hWnd, enable != 0);
		}

		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		private static extern bool NativeEnableWindow(IntPtr hWnd, bool enable);
	}
}
