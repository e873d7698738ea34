/*
 * Coordinates focus between code completion popups through two Windows hooks on the calling
 * thread. A singleton owns the hooks; it is created on the first RegisterWindow and discarded by
 * Stop. Registered popups are looked up by window handle. The CBT hook refuses to move focus or
 * activation from a completion box to a parameter-info hint, and refuses activation of the last
 * registered box's hint. The mouse hook sends left clicks on an unfocused parameter-info hint
 * straight to its window and swallows the original message.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

using VelneNo.Editor;
using VelneNo.Syntax;

using JallaRel.Common;
using System.Runtime.InteropServices;


namespace JallaRel.DbTools
{
    internal class CompletionWindowManager
    {
        private const int WH_CBT = 5;
        private const int WH_MOUSE = 7;
        private const int HC_ACTION = 0;
        private const int HCBT_ACTIVATE = 5;
        private const int HCBT_SETFOCUS = 9;
        private const int WM_LBUTTONDOWN = 0x0201;

        /// <summary>
        /// Maps window handles to registered CodeCompletionWindow objects; each window is stored
        /// twice, under Handle and PopupControl.Handle, so either handle resolves in the hooks.
        /// </summary>
        private Hashtable _childWindows = null;

        /// <summary>
        /// Handle of the CodeHint control of the most recently registered CodeCompletionBox; reset
        /// to zero when any box is unregistered, and the CBT hook refuses to activate it.
        /// </summary>
        private IntPtr _lastHwnd = IntPtr.Zero;

        /// <summary>
        /// The hook delegates are kept in fields so they stay reachable as long as the native hooks
        /// may call them.
        /// </summary>
        private UnsafeNativeMethods.Hook _msgProcHook;
        private IntPtr _msgHook = IntPtr.Zero;

        private UnsafeNativeMethods.Hook _mouseHook;
        private IntPtr _mHook = IntPtr.Zero;

        #region Private Constructor and Static Methods
        private CompletionWindowManager()
        {
            _msgProcHook = new UnsafeNativeMethods.Hook(this.CallMsgHookProc);
            // Module handle 0 with the current thread id hooks only the calling thread, the one
            // that made the first registration.
            _msgHook = UnsafeNativeMethods.SetWindowsHookEx(
                WH_CBT,
                _msgProcHook,
                0,
                UnsafeNativeMethods.GetCurrentThreadId());

            _mouseHook = new UnsafeNativeMethods.Hook(this.CallMouseHookProc);
            _mHook = UnsafeNativeMethods.SetWindowsHookEx(
                WH_MOUSE,
                _mouseHook,
                0,
                UnsafeNativeMethods.GetCurrentThreadId());

            _childWindows = new Hashtable();
        }

        private static CompletionWindowManager _CurrentManager = null;



        public static void RegisterWindow(CodeCompletionWindow wnd)
        {
            if (_CurrentManager == null)
            {
                _CurrentManager = new CompletionWindowManager();
            }

            _CurrentManager._childWindows[wnd.PopupControl.Handle] = wnd;
            _CurrentManager._childWindows[wnd.Handle] = wnd;

            if (wnd is CodeCompletionBox)
            {
                _CurrentManager._lastHwnd = ((wnd as CodeCompletionBox).CodeHint as Control).Handle;
            }
        }

        public static void UnregisterWindow(CodeCompletionWindow wnd)
        {
            if (_CurrentManager == null)
            {
                return;
            }

            _CurrentManager._childWindows.Remove(wnd.PopupControl.Handle);
            _CurrentManager._childWindows.Remove(wnd.Handle);

            if (wnd is CodeCompletionBox)
            {
                _CurrentManager._lastHwnd = IntPtr.Zero;
            }
        }

        public static void Stop()
        {
            if (_CurrentManager != null)
            {
                UnsafeNativeMethods.UnhookWindowsHookEx(_CurrentManager._msgHook);
                UnsafeNativeMethods.UnhookWindowsHookEx(_CurrentManager._mHook);
            }

            _CurrentManager = null;
        }

        #endregion Private Constructor and Static Methods

        private int CallMsgHookProc(int hookCode, IntPtr wParam, IntPtr lParam)
        {
            // For HCBT_SETFOCUS, wParam is the window gaining focus and lParam the window losing
            // it; returning nonzero cancels the focus change.
            if (hookCode == HCBT_SETFOCUS && _childWindows.Count > 0)
            {
                CodeCompletionWindow wndH = _childWindows[wParam] as CodeCompletionWindow;
                CodeCompletionWindow wnd = _childWindows[lParam] as CodeCompletionWindow;
                if (wndH is CodeCompletionHint
                    && wndH.Provider is IParameterInfo
                    && wnd is CodeCompletionBox)
                {
                    return 1;
                }
            }
            else if (hookCode == HCBT_ACTIVATE && _childWindows.Count > 0)
            {
                CodeCompletionWindow wndH = _childWindows[wParam] as CodeCompletionWindow;
                // For HCBT_ACTIVATE, lParam points to a CBTACTIVATESTRUCT whose hWndActive is the
                // currently active window, while wParam is the window being activated.
                NativeMethods.CBTACTIVATESTRUCT actInfo =
                    (NativeMethods.CBTACTIVATESTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CBTACTIVATESTRUCT));
                CodeCompletionWindow wnd = _childWindows[actInfo.hWndActive] as CodeCompletionWindow;
                if (wndH is CodeCompletionHint
                    && wndH.Provider is IParameterInfo
                    && wnd is CodeCompletionBox)
                {
                    return 1;
                }
                if (wParam == _lastHwnd)
                {
                    return 1;
                }
            }
            return UnsafeNativeMethods.CallNextHookEx(_msgHook, hookCode, wParam, lParam);
        }

        private int CallMouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // In a mouse hook, wParam carries the mouse message id and lParam points to a
            // MOUSEHOOKSTRUCT.
            int code = (int)(IntPtr)wParam;
            if (nCode == HC_ACTION && code == WM_LBUTTONDOWN && _childWindows.Count > 0)
            {
                NativeMethods.MOUSEHOOKSTRUCT msg =
                    (NativeMethods.MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.MOUSEHOOKSTRUCT));

                CodeCompletionWindow wnd = _childWindows[msg.hwnd] as CodeCompletionWindow;
                if (wnd is CodeCompletionHint && wnd.Provider is IParameterInfo && !wnd.PopupControl.Focused)
                {
                    Point pos = new Point(msg.pt.x, msg.pt.y);
                    pos = wnd.PopupControl.PointToClient(pos);

                    // The point is packed like a WM_LBUTTONDOWN lParam, Y in the high word and X
                    // in the low: client point (12, 5) gives (5 << 16) | 12 = 327692.
                    UnsafeNativeMethods.SendMessage(msg.hwnd, code, 0, (uint)((pos.Y << 16) | pos.X));
                    // Returning 1 keeps the original message from reaching the window procedure,
                    // so the click arrives only once, through SendMessage.
                    return 1;
                }
            }
            return UnsafeNativeMethods.CallNextHookEx(_msgHook, nCode, wParam, lParam);
        }
    }
}
