using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	// What the Visual Studio package's (028) document editor and document service call: the pane's client
	// size (a Rectangle takes the RECT: left and top 0, so Width/Height hold right/bottom) and a new guid.
	public static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll")]
		public static extern bool GetClientRect(IntPtr hWnd, ref Rectangle rect);

		[DllImport("ole32.dll")]
		public static extern int CoCreateGuid(ref Guid guid);
	}
}
