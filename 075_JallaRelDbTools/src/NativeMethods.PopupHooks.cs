using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.Common
{
	/// <summary>
	/// What the command bars' keyboard and mouse hooks read while a popup menu is open: the hooked
	/// messages, the cursor position and the state of a key. Elsewhere than on Windows no hook is
	/// installed; the cursor comes from Windows Forms and no key reads as pressed.
	/// </summary>
	public static partial class UnsafeNativeMethods
	{
		public const int WH_KEYBOARD_LL = 13;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONUP = 0x0205;

		public static bool GetCursorPos(ref Point point)
		{
			if (IsWindows)
				return NativeGetCursorPos(ref point);
			point = Control.MousePosition;
			return true;
		}

		public static short GetAsyncKeyState(int virtualKey)
		{
			return IsWindows ? NativeGetAsyncKeyState(virtualKey) : (short)0;
		}

		/// <summary>The module handle of the file (a hook's module); zero elsewhere than on Windows.</summary>
		public static IntPtr LoadLibraryW(IntPtr fileName)
		{
			return IsWindows ? NativeLoadLibraryW(fileName) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "GetCursorPos")]
		private static extern bool NativeGetCursorPos(ref Point point);
		[DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
		private static extern short NativeGetAsyncKeyState(int virtualKey);
		[DllImport("kernel32.dll", EntryPoint = "LoadLibraryW")]
		private static extern IntPtr NativeLoadLibraryW(IntPtr fileName);
	}
}
