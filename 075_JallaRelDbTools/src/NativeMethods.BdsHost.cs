using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	/// <summary>
	/// The Win32 functions the Borland IDE add-in (009's Connect and its window service) calls. Off Windows the
	/// window test answers from the Windows Forms control of the handle, a clipboard format is Windows Forms' own
	/// id, and the host's keyboard messages are neither translated nor dispatched.
	/// </summary>
	public static partial class UnsafeNativeMethods
	{
		public const int GA_PARENT = 1;
		public const int WM_SIZE = 0x0005;
		public const int WM_NCPAINT = 0x0085;

		[DllImport("user32.dll", EntryPoint = "IsWindow")]
		private static extern bool NativeIsWindow(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "TranslateMessage")]
		private static extern bool NativeTranslateMessage(ref NativeMethods.Message msg);
		[DllImport("user32.dll", EntryPoint = "DispatchMessageW")]
		private static extern IntPtr NativeDispatchMessageW(ref NativeMethods.Message msg);
		[DllImport("user32.dll", EntryPoint = "DispatchMessageA")]
		private static extern IntPtr NativeDispatchMessageA(ref NativeMethods.Message msg);
		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "RegisterClipboardFormat")]
		private static extern int NativeRegisterClipboardFormat(string format);

		public static bool IsWindow(IntPtr hWnd)
		{
			return IsWindows ? NativeIsWindow(hWnd) : Control.FromHandle(hWnd) != null;
		}
		public static bool TranslateMessage(ref NativeMethods.Message msg)
		{
			return IsWindows && NativeTranslateMessage(ref msg);
		}
		public static IntPtr DispatchMessageW(ref NativeMethods.Message msg)
		{
			return IsWindows ? NativeDispatchMessageW(ref msg) : IntPtr.Zero;
		}
		public static IntPtr DispatchMessageA(ref NativeMethods.Message msg)
		{
			return IsWindows ? NativeDispatchMessageA(ref msg) : IntPtr.Zero;
		}
		/// <summary>
		/// Releases an object the Borland IDE handed over: the IDE's COM object now, while a managed stand-in of the
		/// IDE (a host played by a program or a test) holds no COM reference to release.
		/// </summary>
		public static int ReleaseComObject(object o)
		{
			return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
		}
		public static int RegisterClipboardFormat(string format)
		{
			return IsWindows ? NativeRegisterClipboardFormat(format) : DataFormats.GetFormat(format).Id;
		}
	}
}
