// Stands in for the Borland VCL.NET runtime's TypInfo type data (PTypeData.MinValue/MaxValue) that the secure-connection
// library and its design package read for an enumeration's ordinal range.
using System;
using System.Linq;

namespace Borland.Vcl.Units
{
    public static class TypeDataRange
    {
        /// <summary>The lowest ordinal of an enumeration (0 for other types).</summary>
        public static long MinValue(this Type T) => T != null && T.IsEnum ? Enum.GetValues(T).Cast<object>().Select(Convert.ToInt64).DefaultIfEmpty(0).Min() : 0;
        /// <summary>The highest ordinal of an enumeration (0 for other types).</summary>
        public static long MaxValue(this Type T) => T != null && T.IsEnum ? Enum.GetValues(T).Cast<object>().Select(Convert.ToInt64).DefaultIfEmpty(0).Max() : 0;
    }
}

namespace Borland.Vcl.Units
{
    /// <summary>
    /// Stands in for the Win32 window timers (SetTimer/KillTimer/DefWindowProc) of the message-only windows that WinUtils
    /// makes: each timer sends WM_TIMER (its id in WParam) to the window's method every Elapse ms, from a pool thread.
    /// </summary>
    public static class WinTimers
    {
        const uint WM_TIMER = 0x113;
        static readonly System.Collections.Generic.Dictionary<(IntPtr, IntPtr), System.Threading.Timer> timers = new System.Collections.Generic.Dictionary<(IntPtr, IntPtr), System.Threading.Timer>();

        public static IntPtr SetTimer(IntPtr hWnd, IntPtr nIDEvent, uint uElapse)
        {
            KillTimer(hWnd, nIDEvent);
            var t = new System.Threading.Timer(_ => WinUtils.Perform(hWnd, WM_TIMER, nIDEvent, IntPtr.Zero), null, uElapse, uElapse);
            lock (timers) timers[(hWnd, nIDEvent)] = t;
            return nIDEvent == IntPtr.Zero ? (IntPtr)1 : nIDEvent;
        }

        public static bool KillTimer(IntPtr hWnd, IntPtr uIDEvent)
        {
            System.Threading.Timer t;
            lock (timers) { if (!timers.TryGetValue((hWnd, uIDEvent), out t)) return false; timers.Remove((hWnd, uIDEvent)); }
            t.Dispose();
            return true;
        }

        /// <summary>A message-only window has no default handling to do.</summary>
        public static IntPtr DefWindowProc(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam) => IntPtr.Zero;
    }
}
