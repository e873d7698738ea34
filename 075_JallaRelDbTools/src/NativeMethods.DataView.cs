using System;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	public static partial class UnsafeNativeMethods
	{
		/// <summary>
		/// Ends the mouse capture of the thread's window (the data view does it before pumping messages during a fetch).
		/// </summary>
		public static bool ReleaseCapture()
		{
			return IsWindows ? NativeReleaseCapture() : true;
		}

		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		private static extern bool NativeReleaseCapture();
	}
}
