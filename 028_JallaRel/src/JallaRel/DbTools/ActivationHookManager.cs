using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using JallaRel.Common;

namespace JallaRel.DbTools {
	/// <summary>
	/// Handles a focus activation change.
	/// </summary>
	internal class ActivationHookManager : IDisposable {
		private const int WM_SETFOCUS = 0x0007;

		private IntPtr hookId = IntPtr.Zero;
		private UnsafeNativeMethods.Hook hook;

		private bool recursiveCall;
		/// <summary>
		/// The event that notifies that the focus has been changed.
		/// </summary>
		public event EventHandler FocusChanged;

		/// <summary>
		/// Initializes a new instance of the ActivationHook class.
		/// </summary>
		public ActivationHookManager() {
			// The delegate is kept in a field so the garbage collector cannot collect it while
			// native code still calls it.
			hook = new UnsafeNativeMethods.Hook(this.HookProc);
			hookId = UnsafeNativeMethods.SetWindowsHookEx(UnsafeNativeMethods.WH_CALLWNDPROC, hook, 0, UnsafeNativeMethods.GetCurrentThreadId());
		}
		/// <summary>
		/// Release the hook.
		/// </summary>
		public void Dispose() {
			UnsafeNativeMethods.UnhookWindowsHookEx(hookId);
			hookId = IntPtr.Zero;
			hook = null;
		}
		/// <summary>
		/// Windows hook procedure.
		/// </summary>
		private int HookProc(int nCode, IntPtr wParam, IntPtr lParam) {
			int retVal = 0;
			bool exit = true;
			// A non-zero code must be passed straight on; the recursion flag stops a message sent
			// from a FocusChanged handler from re-entering the hook.
			if (nCode == 0
				&& !this.recursiveCall
				&& lParam != IntPtr.Zero) {
				try {
					try {
						this.recursiveCall = true;
						NativeMethods.CWPSTRUCT info =
							(NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam,
							typeof(NativeMethods.CWPSTRUCT));
						// DoMessage always returns false, so exit ends up true and the message
						// always continues down the hook chain unless an exception occurs.
						exit = !DoMessage(info);
					} catch (Exception ex) {
						ServiceManager.HandleException(this, ex);
						// After a handled exception the message is not passed on and the hook
						// returns -1.
						exit = false;
					}
				} finally {
					this.recursiveCall = false;
				}
			}
			if (exit) {
				retVal = UnsafeNativeMethods.CallNextHookEx(hookId, nCode, wParam, lParam);
			} else {
				retVal = -1;
			}
			return retVal;
		}
		/// <summary>
		/// Analyzes a message arrived to Windows message procedure.
		/// </summary>
		/// <returns>
		/// Indicates whether a message should be processed by all other hooks or by system window procedures.
		/// </returns>
		private bool DoMessage(NativeMethods.CWPSTRUCT cwp) {
			// Detects a focus change.
			if (cwp.message == WM_SETFOCUS)
				OnFocusChanged();
			return false;
		}

		private void OnFocusChanged() {
			if (this.FocusChanged != null)
				this.FocusChanged(this, EventArgs.Empty);
		}
	}
}
