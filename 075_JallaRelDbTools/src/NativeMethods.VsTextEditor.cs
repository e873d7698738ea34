using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	// What the Visual Studio package's editor control (028's VsTextEditor) calls to place, close and map its code window.
	public static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll")]
		public static extern bool DestroyWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int width, int height, uint flags);

		[DllImport("user32.dll")]
		public static extern bool ClientToScreen(IntPtr hWnd, ref Point point);
	}
}
