using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JallaRel.Common
{
	/// <summary>
	/// The Win32 functions the parts call directly.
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

		[DllImport("kernel32.dll")]
		public static extern int QueryPerformanceCounter(ref long performanceCount);
		[DllImport("kernel32.dll")]
		public static extern int QueryPerformanceFrequency(ref long frequency);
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

		[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
		private static extern IntPtr NativeSetWindowsHookEx(int hookType, Hook hook, int module, int threadId);
		[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
		private static extern bool NativeUnhookWindowsHookEx(IntPtr hook);
		[DllImport("user32.dll")]
		public static extern int CallNextHookEx(IntPtr hook, int nCode, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern bool IsWindowUnicode(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern bool IsWindowEnabled(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern IntPtr GetAncestor(IntPtr hWnd, int flags);
		[DllImport("user32.dll")]
		public static extern ushort GetKeyState(int virtualKey);
		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out NativeMethods.RECT rect);
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr dc);
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr dc, int index);
		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);
		[DllImport("user32.dll")]
		public static extern int EnableMenuItem(IntPtr menu, int item, int enable);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);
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
