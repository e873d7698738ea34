using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	// What the Visual Studio package's (028) document editor and document service call: the pane's client
	// size (a Rectangle takes the RECT: left and top 0, so Width/Height hold right/bottom) and a new guid.
	// Off Windows the size is the control's own and the guid the framework's.
	public static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll", EntryPoint = "GetClientRect")]
		private static extern bool NativeGetClientRect(IntPtr hWnd, ref Rectangle rect);
		[DllImport("ole32.dll", EntryPoint = "CoCreateGuid")]
		private static extern int NativeCoCreateGuid(ref Guid guid);

		public static bool GetClientRect(IntPtr hWnd, ref Rectangle rect)
		{
			if (IsWindows)
				return NativeGetClientRect(hWnd, ref rect);
			Control c = Control.FromHandle(hWnd);
			rect = c == null ? Rectangle.Empty : new Rectangle(0, 0, c.ClientSize.Width, c.ClientSize.Height);
			return c != null;
		}
		public static int CoCreateGuid(ref Guid guid)
		{
			if (IsWindows)
				return NativeCoCreateGuid(ref guid);
			guid = Guid.NewGuid();
			return 0;
		}
	}
}
