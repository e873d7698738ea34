using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;

using JallaRel.Common;
using JallaRel.DbTools;


internal class ThreadFocusHook: IDisposable
{
  private const int WM_SETFOCUS = 0x0007;

  private IntPtr hHook;
  private UnsafeNativeMethods.Hook hook;
  private bool doingSync;

  /// <summary>Constructor</summary>
  public ThreadFocusHook()
  {
    // The delegate is kept in a field so it is not collected while the native hook still calls
    // into it.
    this.hook = new UnsafeNativeMethods.Hook(this.HookCallback);
    // Module handle 0 with the current thread id installs a hook that covers only this thread's
    // window procedures.
    this.hHook = UnsafeNativeMethods.SetWindowsHookEx(WindowsHook.WH_CALLWNDPROC, this.hook, 0, UnsafeNativeMethods.GetCurrentThreadId());
  }
  
  public void Dispose()
  {
    UnsafeNativeMethods.UnhookWindowsHookEx(this.hHook);
    this.hHook = IntPtr.Zero;
    this.hook = null;
  }

  /// <summary>Called when windows hook intercepts window messages of the current thread.</summary>
  /// <param name="code">A code that can be passed on to the CallNextHookEx function.</param>
  /// <param name="wParam">Specifies whether the message was sent by the current thread.</param>
  /// <param name="lParam">Pointer to a CWPSTRUCT structure with the message details.</param>
  /// <returns>The result of CallNextHookEx, or -1 if the next hook is not called.</returns>
  private int HookCallback(int code, IntPtr wParam, IntPtr lParam)
  {
    int callNextHookResult = 0;
    bool callNextWindowHook = true;

    // Other codes skip processing and go straight to the next hook. The doingSync flag drops
    // messages that handlers send again during processing.
    if (code == WindowsHook.HC_ACTION && !this.doingSync && (lParam != IntPtr.Zero))
    {
      try
      {
        this.doingSync = true;
        NativeMethods.CWPSTRUCT msg = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));
        callNextWindowHook = !this.CWPWindowMessage(msg);
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(this, ex);
        // After a failure the next hook is skipped and -1 is returned.
        callNextWindowHook = false;
      }
      finally
      {
        // Cleared in finally so one exception does not block every later message.
        this.doingSync = false;
      }
    }

    if (callNextWindowHook)
      callNextHookResult = UnsafeNativeMethods.CallNextHookEx(this.hHook, code, wParam, lParam);
    else
      callNextHookResult = -1;

    return callNextHookResult;
  }
  
  /// <summary>Called upon receiving CWP window messages.</summary>
  /// <param name="m">Message.</param>
  /// <returns>True to avoid calling the next windows hook, False otherwise.</returns>
  private bool CWPWindowMessage(NativeMethods.CWPSTRUCT m)
  {
    if (m.message == WM_SETFOCUS)
      this.OnFocusChanged();
    // This always returns false, so the next hook is called unless an exception occurs.
    return false;
  }
  
  /// <summary>Raises the FocusChanged event.</summary>
  private void OnFocusChanged()
  {
    if (this.FocusChanged != null)
      this.FocusChanged(this, EventArgs.Empty);
  }

  /// <summary>Subscribes a handler that is called when a window of the current thread receives focus.</summary>
  public void AddFocusHandler(EventHandler handler)
  {
    this.FocusChanged += handler;
  }

  /// <summary>Unsubscribes a handler added with AddFocusHandler.</summary>
  public void RemoveFocusHandler(EventHandler handler)
  {
    this.FocusChanged -= handler;
  }

  /// <summary>Occurs when a window of the current thread receives focus.</summary>
  private event EventHandler FocusChanged;
}
