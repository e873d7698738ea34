using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	/// <summary>
	/// What the Visual Studio package's message service (028) calls: a system message-box icon by user32's resource id
	/// (101 warning, 102 question, 103 error, 104 information; the module handle is zero), and the close command it
	/// disables. Off Windows the icon is the framework's system icon of the same kind.
	/// </summary>
	public static partial class UnsafeNativeMethods
	{
		public const int SC_CLOSE = 0xF060;

		[DllImport("user32.dll", EntryPoint = "LoadImage")]
		private static extern IntPtr NativeLoadImage(IntPtr hinst, IntPtr name, int type, int cx, int cy, int load);

		public static IntPtr LoadImage(IntPtr hinst, IntPtr name, int type, int cx, int cy, int load)
		{
			if (IsWindows)
				return NativeLoadImage(hinst, name, type, cx, cy, load);
			switch (name.ToInt32())
			{
				case 101: return SystemIcons.Exclamation.Handle;
				case 102: return SystemIcons.Question.Handle;
				case 103: return SystemIcons.Hand.Handle;
				case 104: return SystemIcons.Information.Handle;
				default: return IntPtr.Zero;
			}
		}
	}
}
