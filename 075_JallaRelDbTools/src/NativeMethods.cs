using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.Common
{
	/// <summary>
	/// The Win32 functions the parts call directly. Off Windows (Mono) there is no user32: the
	/// window functions then answer from the Windows Forms control of the handle, and window
	/// messages and hooks have no effect.
	/// </summary>
	public static class UnsafeNativeMethods
	{
		public delegate int Hook(int nCode, IntPtr wParam, IntPtr lParam);
		public delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public const int GWLP_WNDPROC = -4;
		public const int HC_ACTION = 0;
		public const int WH_CALLWNDPROC = 4;
		public const int WM_SYSCOMMAND = 0x0112;
		public const int SC_CONTEXTHELP = 0xF180;

		/// <summary>The high-resolution counter (the one Stopwatch reads); returns nonzero.</summary>
		public static int QueryPerformanceCounter(ref long performanceCount)
		{
			performanceCount = System.Diagnostics.Stopwatch.GetTimestamp();
			return 1;
		}

		public static int QueryPerformanceFrequency(ref long frequency)
		{
			frequency = System.Diagnostics.Stopwatch.Frequency;
			return 1;
		}
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr GetModuleHandle(string moduleName);
		[DllImport("kernel32.dll")]
		public static extern IntPtr GetCurrentProcess();
		/// <summary>The system id of the calling thread, as the hook functions take it.</summary>
		public static int GetCurrentThreadId()
		{
			return AppDomain.GetCurrentThreadId();
		}
		[DllImport("kernel32.dll")]
		public static extern bool TerminateProcess(IntPtr process, uint exitCode);
		[DllImport("kernel32.dll")]
		public static extern bool IsWow64Process(IntPtr process, ref bool wow64Process);
		[DllImport("kernel32.dll")]
		public static extern void GetSystemInfo(ref NativeMethods.SYSTEMINFO systemInfo);
		[DllImport("kernel32.dll")]
		public static extern void GetNativeSystemInfo(ref NativeMethods.SYSTEMINFO systemInfo);
		[DllImport("kernel32.dll")]
		public static extern void GlobalMemoryStatus(ref NativeMethods.MEMORYSTATUS buffer);
		[DllImport("kernel32.dll")]
		public static extern bool GlobalMemoryStatusEx(ref NativeMethods.MEMORYSTATUSEX buffer);
		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void _fpreset();
		[DllImport("psapi.dll", SetLastError = true)]
		public static extern bool EnumProcesses([MarshalAs(UnmanagedType.LPArray)] uint[] processIds, int size, out uint needed);

		/// <summary>
		/// Installs a Windows hook. Other systems have no window hooks (their Windows Forms run
		/// without the Windows message loop), so there no hook is installed and zero comes back.
		/// </summary>
		public static IntPtr SetWindowsHookEx(int hookType, Hook hook, int module, int threadId)
		{
			return IsWindows ? NativeSetWindowsHookEx(hookType, hook, module, threadId) : IntPtr.Zero;
		}

		public static bool UnhookWindowsHookEx(IntPtr hook)
		{
			return hook != IntPtr.Zero && NativeUnhookWindowsHookEx(hook);
		}

		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		[DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
		private static extern int NativeIsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
		private static extern bool NativeIsWindowEnabled(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "GetAncestor")]
		private static extern IntPtr NativeGetAncestor(IntPtr hWnd, int flags);
		[DllImport("user32.dll", EntryPoint = "GetKeyState")]
		private static extern ushort NativeGetKeyState(int virtualKey);
		[DllImport("user32.dll", EntryPoint = "SetFocus")]
		private static extern IntPtr NativeSetFocus(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern bool NativeGetWindowRect(IntPtr hWnd, out NativeMethods.RECT rect);
		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr NativeGetDC(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr dc);
		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern int NativeGetDeviceCaps(IntPtr dc, int index);
		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessage")]
		private static extern int NativeSendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessage")]
		private static extern int NativeSendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);
		[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
		private static extern IntPtr NativeSetWindowsHookEx(int hookType, Hook hook, int module, int threadId);
		[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
		private static extern bool NativeUnhookWindowsHookEx(IntPtr hook);
		[DllImport("user32.dll")]
		public static extern int CallNextHookEx(IntPtr hook, int nCode, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern bool IsWindowUnicode(IntPtr hWnd);
		public static int IsWindowVisible(IntPtr hWnd)
		{
			if (IsWindows)
				return NativeIsWindowVisible(hWnd);
			Control c = Control.FromHandle(hWnd);
			return c != null && c.Visible ? 1 : 0;
		}
		public static bool IsWindowEnabled(IntPtr hWnd)
		{
			if (IsWindows)
				return NativeIsWindowEnabled(hWnd);
			Control c = Control.FromHandle(hWnd);
			return c != null && c.Enabled;
		}
		public static IntPtr GetAncestor(IntPtr hWnd, int flags)
		{
			if (IsWindows)
				return NativeGetAncestor(hWnd, flags);
			Control c = Control.FromHandle(hWnd);
			return c != null && c.Parent != null ? c.Parent.Handle : IntPtr.Zero;
		}
		public static ushort GetKeyState(int virtualKey)
		{
			if (IsWindows)
				return NativeGetKeyState(virtualKey);
			Keys key = virtualKey == 16 ? Keys.Shift : virtualKey == 17 ? Keys.Control : virtualKey == 18 ? Keys.Alt : Keys.None;
			return (ushort)(key != Keys.None && (Control.ModifierKeys & key) == key ? 0x8000 : 0);
		}
		public static IntPtr SetFocus(IntPtr hWnd)
		{
			if (IsWindows)
				return NativeSetFocus(hWnd);
			Control c = Control.FromHandle(hWnd);
			if (c != null)
				c.Focus();
			return IntPtr.Zero;
		}
		public static bool GetWindowRect(IntPtr hWnd, out NativeMethods.RECT rect)
		{
			if (IsWindows)
				return NativeGetWindowRect(hWnd, out rect);
			Control c = Control.FromHandle(hWnd);
			System.Drawing.Rectangle r = c == null ? System.Drawing.Rectangle.Empty : c.RectangleToScreen(c.ClientRectangle);
			rect = new NativeMethods.RECT { left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom };
			return c != null;
		}
		public static IntPtr GetDC(IntPtr hWnd)
		{
			if (IsWindows)
				return NativeGetDC(hWnd);
			return IntPtr.Zero;
		}
		public static int ReleaseDC(IntPtr hWnd, IntPtr dc)
		{
			if (IsWindows)
				return NativeReleaseDC(hWnd, dc);
			return 1;
		}
		public static int GetDeviceCaps(IntPtr dc, int index)
		{
			if (IsWindows)
				return NativeGetDeviceCaps(dc, index);
			// Only the screen resolution (LOGPIXELSX 88, LOGPIXELSY 90) is asked for.
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
				return index == 90 ? (int)g.DpiY : (int)g.DpiX;
		}
		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);
		[DllImport("user32.dll")]
		public static extern int EnableMenuItem(IntPtr menu, int item, int enable);
		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			if (IsWindows)
				return NativeSendMessage(hWnd, msg, wParam, lParam);
			return 0;
		}
		public static int SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
		{
			if (IsWindows)
				return NativeSendMessage(hWnd, msg, wParam, lParam);
			return 0;
		}
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(int hWnd, StringBuilder className, int maxCount);
		[DllImport("user32.dll")]
		public static extern int DefWindowProcW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern int DefWindowProcA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern int CallWindowProcW(IntPtr wndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern int CallWindowProcA(IntPtr wndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc wndProc);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongW(IntPtr hWnd, int index, int value);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc wndProc);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongA(IntPtr hWnd, int index, int value);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc wndProc);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr value);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc wndProc);
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr value);
	}

	/// <summary>
	/// Structures of the Win32 functions above.
	/// </summary>
	public static class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct SYSTEMINFO
		{
			public ushort wProcessorArchitecture;
			public ushort wReserved;
			public uint dwPageSize;
			public IntPtr lpMinimumApplicationAddress;
			public IntPtr lpMaximumApplicationAddress;
			public IntPtr dwActiveProcessorMask;
			public uint dwNumberOfProcessors;
			public uint dwProcessorType;
			public uint dwAllocationGranularity;
			public ushort wProcessorLevel;
			public ushort wProcessorRevision;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CWPSTRUCT
		{
			public IntPtr lParam;
			public IntPtr wParam;
			public int message;
			public IntPtr hwnd;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CBTACTIVATESTRUCT
		{
			public bool fMouse;
			public IntPtr hWndActive;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MOUSEHOOKSTRUCT
		{
			public POINT pt;
			public IntPtr hwnd;
			public uint wHitTestCode;
			public IntPtr dwExtraInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MEMORYSTATUS
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;
			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;
			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}
	}

	/// <summary>
	/// Window messages sent by name.
	/// </summary>
	public static class WM
	{
		public const int SETICON = 0x0080;
	}
}

namespace JallaRel.DbTools
{
	/// <summary>
	/// Window message numbers.
	/// </summary>
	public static class Win32Constants
	{
		public const int WM_SETREDRAW = 0x000B;
		public const int WM_KEYDOWN = 0x0100;
	}
}
