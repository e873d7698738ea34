/*
 * Installs a WH_CALLWNDPROC hook on the current thread and raises the focus event each time a
 * WM_SETFOCUS message is sent to a window there. The constructor installs HookProc and Dispose
 * removes it, so an instance listens from construction until disposal. HookProc reads the message
 * into a CWPSTRUCT, hands it to CWP, then passes it on to the next hook.
 */
using System;
using JallaRel.Common;
using JallaRel.DbTools;

internal class FocusMessageHook: IDisposable {
  private const int WM_SETFOCUS = 0x0007;
  private IntPtr hHook;
  /// <summary>
  /// The delegate stays referenced here while native code holds the hook pointer.
  /// </summary>
  private UnsafeNativeMethods.Hook hkp;
  /// <summary>
  /// Set while handlers run, so messages they cause skip CWP.
  /// </summary>
  private bool callingNext;
  private EventHandler focus;
  public FocusMessageHook() {
    hkp=new UnsafeNativeMethods.Hook(HookProc);
    hHook=UnsafeNativeMethods.SetWindowsHookEx(UnsafeNativeMethods.WH_CALLWNDPROC, this.hkp, 0, UnsafeNativeMethods.GetCurrentThreadId());
  }

  #region IDisposable Members
  public void Dispose() {
    UnsafeNativeMethods.UnhookWindowsHookEx(hHook);
    hHook = IntPtr.Zero;
    hkp = null;
  }
  #endregion  

  private int HookProc(int ncode, IntPtr wParam, IntPtr lParam) {
    int retval = 0;
    bool bCallNext = true;

    if (ncode==UnsafeNativeMethods.HC_ACTION && !this.callingNext && lParam!=IntPtr.Zero) {
      try {
        this.callingNext = true;
        NativeMethods.CWPSTRUCT win32campl = (NativeMethods.CWPSTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));
        bCallNext = !CWP(win32campl);
      } catch (Exception ex) {
        ServiceManager.HandleException(this, ex);
        // A failing handler makes HookProc return -1 without calling the next hook.
        bCallNext = false;
      } finally {
        this.callingNext=false;
      }               
    }

    if (bCallNext) {
      retval = UnsafeNativeMethods.CallNextHookEx(hHook, ncode, wParam, lParam);
    } else {
      retval = -1;
    }

    return retval;
  }

  private bool CWP(NativeMethods.CWPSTRUCT win32campl) {
    if (win32campl.message==WM_SETFOCUS)
      OnFocus();
    return false;
  }

  #region Event Members
  private void OnFocus() {
    if(this.focus!=null)
      this.focus(this, EventArgs.Empty);
  }

  public void AddFocusHandler(EventHandler value) {
    this.focus+=value;
  }

  public void RemoveFocusHandler(EventHandler value) {
    this.focus-=value;
  }
  #endregion
}
