// Stand-in for DevExpress.XtraPrinting.Native of the DevExpress WinForms library (not to be had here): the window hook
// delegate and the Win32 memory call that part 011's print dialog (XtraPrintDialog) uses.
using System;
using System.Runtime.InteropServices;

namespace DevExpress.XtraPrinting.Native
{
    /// <summary>A window (or dialog hook) procedure.</summary>
    public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    public static class Win32
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalFree(HandleRef handle);
    }
}
