using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	// What the Visual Studio package (028) calls to hide its marshalling window and find the IDE's main window.
	// Off Windows the top-level windows are the open forms of this process, each on the calling thread; a window
	// style is not changed and there is no desktop window.
	public static partial class UnsafeNativeMethods
	{
		public const int GWL_EXSTYLE = -20;

		[Flags]
		public enum WindowStylesEx
		{
			WS_EX_TOOLWINDOW = 0x80
		}

		public delegate bool EnumWindowsCallback2(IntPtr hwnd, ref object lParam);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern int NativeSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
		private static extern IntPtr NativeGetDesktopWindow();
		[DllImport("user32.dll", EntryPoint = "EnumWindows")]
		private static extern bool NativeEnumWindows(EnumWindowsCallback2 callback, ref object lParam);
		[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
		private static extern int NativeGetWindowThreadProcessId(IntPtr hWnd, out int processId);

		public static int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong)
		{
			return IsWindows ? NativeSetWindowLong(hWnd, nIndex, dwNewLong) : 0;
		}
		public static IntPtr GetDesktopWindow()
		{
			return IsWindows ? NativeGetDesktopWindow() : IntPtr.Zero;
		}
		public static bool EnumWindows(EnumWindowsCallback2 callback, ref object lParam)
		{
			if (IsWindows)
				return NativeEnumWindows(callback, ref lParam);
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				if (!callback(f.Handle, ref lParam))
					return false;
			return true;
		}
		public static int GetWindowThreadProcessId(IntPtr hWnd, out int processId)
		{
			if (IsWindows)
				return NativeGetWindowThreadProcessId(hWnd, out processId);
			bool known = Control.FromHandle(hWnd) != null;
			processId = known ? System.Diagnostics.Process.GetCurrentProcess().Id : 0;
			return known ? GetCurrentThreadId() : 0;
		}
	}
}
