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
	public static partial class UnsafeNativeMethods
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
		/// <summary>Resets the floating-point unit (the C runtime's _fpreset); other systems have no msvcrt, and nothing to reset.</summary>
		public static void _fpreset()
		{
			if (IsWindows)
				NativeFpreset();
		}
		[DllImport("msvcrt.dll", EntryPoint = "_fpreset", CallingConvention = CallingConvention.Cdecl)]
		private static extern void NativeFpreset();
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
		[DllImport("user32.dll", EntryPoint = "GetParent")]
		private static extern IntPtr NativeGetParent(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		private static extern int NativeGetWindowLong(IntPtr hWnd, int index);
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
		[DllImport("user32.dll", EntryPoint = "PeekMessage")]
		private static extern bool NativePeekMessage(ref NativeMethods.Message msg, IntPtr hWnd, uint filterMin, uint filterMax, uint remove);
		/// <summary>Takes a queued message; off Windows the queue is Mono's own, so none is found.</summary>
		public static bool PeekMessage(ref NativeMethods.Message msg, IntPtr hWnd, uint filterMin, uint filterMax, uint remove)
		{
			return IsWindows && NativePeekMessage(ref msg, hWnd, filterMin, filterMax, remove);
		}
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
		public static IntPtr GetParent(IntPtr hWnd)
		{
			if (IsWindows)
				return NativeGetParent(hWnd);
			Control c = Control.FromHandle(hWnd);
			return c != null && c.Parent != null ? c.Parent.Handle : IntPtr.Zero;
		}
		/// <summary>Off Windows only GWL_STYLE (-16) answers: WS_SYSMENU for a form with a control box, WS_CHILD, WS_VISIBLE.</summary>
		public static int GetWindowLong(IntPtr hWnd, int index)
		{
			if (IsWindows)
				return NativeGetWindowLong(hWnd, index);
			Control c = Control.FromHandle(hWnd);
			if (c == null || index != -16)
				return 0;
			Form f = c as Form;
			return (f != null && f.ControlBox ? 0x80000 : 0) | (c.Parent != null ? 0x40000000 : 0) | (c.Visible ? 0x10000000 : 0);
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

		// Used by the shell (054). Off Windows: no scroll bar or paint calls (false, zero), no
		// messages posted; focus, drop acceptance and edge sizes come from Windows Forms.
		public static bool GetScrollInfo(IntPtr hWnd, int bar, ref NativeMethods.SCROLLINFO scrollInfo)
		{
			return IsWindows && NativeGetScrollInfo(hWnd, bar, ref scrollInfo);
		}
		public static bool ShowScrollBar(IntPtr hWnd, int bar, bool show)
		{
			return IsWindows && NativeShowScrollBar(hWnd, bar, show);
		}
		public static int GetUpdateRect(IntPtr hWnd, ref System.Drawing.Rectangle rect, int erase)
		{
			return IsWindows ? NativeGetUpdateRect(hWnd, ref rect, erase) : 0;
		}
		public static IntPtr BeginPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint)
		{
			return IsWindows ? NativeBeginPaint(hWnd, ref paint) : IntPtr.Zero;
		}
		public static bool EndPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint)
		{
			return IsWindows && NativeEndPaint(hWnd, ref paint);
		}
		public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			return IsWindows && NativePostMessage(hWnd, msg, wParam, lParam);
		}
		public static bool MessageBeep(int type)
		{
			if (IsWindows)
				return NativeMessageBeep(type);
			System.Media.SystemSounds.Beep.Play();
			return true;
		}
		public static IntPtr GetCapture()
		{
			return IsWindows ? NativeGetCapture() : IntPtr.Zero;
		}
		public static IntPtr GetFocus()
		{
			if (IsWindows)
				return NativeGetFocus();
			Control c = Form.ActiveForm;
			while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
				c = ((ContainerControl)c).ActiveControl;
			return c != null && c.Focused ? c.Handle : IntPtr.Zero;
		}
		/// <summary>Off Windows only the edge sizes (SM_CXEDGE 45, SM_CYEDGE 46) answer.</summary>
		public static int GetSystemMetrics(int index)
		{
			if (IsWindows)
				return NativeGetSystemMetrics(index);
			return index == 45 ? SystemInformation.Border3DSize.Width : index == 46 ? SystemInformation.Border3DSize.Height : 0;
		}
		public static void DragAcceptFiles(IntPtr hWnd, bool accept)
		{
			if (IsWindows)
				NativeDragAcceptFiles(hWnd, accept);
			else if (Control.FromHandle(hWnd) != null)
				Control.FromHandle(hWnd).AllowDrop = accept;
		}
		[DllImport("user32.dll", EntryPoint = "GetScrollInfo")]
		private static extern bool NativeGetScrollInfo(IntPtr hWnd, int bar, ref NativeMethods.SCROLLINFO scrollInfo);
		[DllImport("user32.dll", EntryPoint = "ShowScrollBar")]
		private static extern bool NativeShowScrollBar(IntPtr hWnd, int bar, bool show);
		[DllImport("user32.dll", EntryPoint = "GetUpdateRect")]
		private static extern int NativeGetUpdateRect(IntPtr hWnd, ref System.Drawing.Rectangle rect, int erase);
		[DllImport("user32.dll", EntryPoint = "BeginPaint")]
		private static extern IntPtr NativeBeginPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint);
		[DllImport("user32.dll", EntryPoint = "EndPaint")]
		private static extern bool NativeEndPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint);
		[DllImport("user32.dll", EntryPoint = "PostMessage")]
		private static extern bool NativePostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll", EntryPoint = "MessageBeep")]
		private static extern bool NativeMessageBeep(int type);
		[DllImport("user32.dll", EntryPoint = "GetCapture")]
		private static extern IntPtr NativeGetCapture();
		[DllImport("user32.dll", EntryPoint = "GetFocus")]
		private static extern IntPtr NativeGetFocus();
		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
		private static extern int NativeGetSystemMetrics(int index);
		[DllImport("shell32.dll", EntryPoint = "DragAcceptFiles")]
		private static extern void NativeDragAcceptFiles(IntPtr hWnd, bool accept);
	}

	/// <summary>
	/// Structures of the Win32 functions above.
	/// </summary>
	public static partial class NativeMethods
	{
		/// <summary>A queued window message (MSG).</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Message
		{
			public IntPtr hWnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}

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

		/// <summary>Which parts of SCROLLINFO are read or set.</summary>
		[Flags]
		public enum ScrollInfo
		{
			SIF_RANGE = 0x1,
			SIF_PAGE = 0x2,
			SIF_POS = 0x4,
			SIF_TRACKPOS = 0x10
		}

		public enum ScrollBarDirection
		{
			SB_HORZ = 0,
			SB_VERT = 1,
			SB_CTL = 2,
			SB_BOTH = 3
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public int cbSize;
			public int fMask;
			public int nMin;
			public int nMax;
			public int nPage;
			public int nPos;
			public int nTrackPos;

			/// <summary>The argument is not used: the structure starts empty with its size set.</summary>
			public SCROLLINFO(bool unused)
			{
				cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
				fMask = nMin = nMax = nPage = nPos = nTrackPos = 0;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public System.Drawing.Point ptReserved;
			public System.Drawing.Point ptMaxSize;
			public System.Drawing.Point ptMaxPosition;
			public System.Drawing.Point ptMinTrackSize;
			public System.Drawing.Point ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public bool fErase;
			public RECT rcPaint;
			public bool fRestore;
			public bool fIncUpdate;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] rgbReserved;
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
