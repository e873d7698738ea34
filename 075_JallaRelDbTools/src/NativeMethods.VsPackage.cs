using System;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	// What the Visual Studio package (028) calls to hide its marshalling window and find the IDE's main window.
	public static partial class UnsafeNativeMethods
	{
		public const int GWL_EXSTYLE = -20;

		[Flags]
		public enum WindowStylesEx
		{
			WS_EX_TOOLWINDOW = 0x80
		}

		public delegate bool EnumWindowsCallback2(IntPtr hwnd, ref object lParam);

		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsCallback2 callback, ref object lParam);

		[DllImport("user32.dll")]
		public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);
	}
}
