/*
 * Installs exception reporting for a Windows Forms application and routes every caught exception
 * into HandleException. SetupExceptionHandlers hooks AppDomain and UI-thread exceptions and the
 * ServiceManager handler delegate. HandleException shows a plain message for database, I/O, access
 * and Win32 errors, and otherwise either opens an UnexpectedError report or rethrows. Initialize
 * installs a thread hook that subclasses each new window whose class name contains "WindowsForms",
 * so exceptions thrown inside its window procedure are caught instead of escaping into native
 * code. At creation that temporary subclassing is undone, and some windows are subclassed again
 * for their lifetime through a second table. The same hook raises FocusChanged.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Win32;

using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Common
{
  public sealed class UnhandledExceptionHelper
  {
    #region Constants

    /// <summary>
    /// Message and hook codes compared in the window procedures and in the hook callback; WM_CREATE
    /// signals failed creation by returning -1 and WM_NCCREATE by returning 0.
    /// </summary>
    const int WM_CREATE = 0x0001;
    const int WM_DESTROY = 0x0002;
    const int WM_NCCREATE = 0x0081;
    const int HCBT_CREATEWND = 3;
    const int HCBT_SETFOCUS = 9;

    #endregion

    #region Static fields

    /// <summary>
    /// Backing delegate for FocusChanged, invoked by KeyboardProc with the handle of the window
    /// gaining focus as sender.
    /// </summary>
    static EventHandler focusChanged;

    /// <summary>
    /// Zero means no hook is installed, which is how Initialize and Terminate each act only once
    /// per install.
    /// </summary>
    static IntPtr hKeyboardHook = IntPtr.Zero;
    /// <summary>
    /// The delegates handed to native code are held in static fields so they stay reachable for as
    /// long as Windows holds pointers to them.
    /// </summary>
    static UnsafeNativeMethods.Hook HookKeyboardProc =
      new UnsafeNativeMethods.Hook(KeyboardProc);

    /// <summary>
    /// HookWndProc serves subClassedWindowsU (creation-time subclassing) and HookOldWndProcU serves
    /// subClassedWindows (lifetime subclassing).
    /// </summary>
    static UnsafeNativeMethods.WndProc HookWndProc =
      new UnsafeNativeMethods.WndProc(ExceptionTrackerWndProc);
    static UnsafeNativeMethods.WndProc HookOldWndProcU =
      new UnsafeNativeMethods.WndProc(HookWndProcU);

    /// <summary>
    /// Each table maps a window handle to the window procedure it replaced, which CallWndProc
    /// forwards to and restores on WM_DESTROY.
    /// </summary>
    static Hashtable subClassedWindowsU = new Hashtable();
    static Hashtable subClassedWindows = new Hashtable();

    /// <summary>
    /// Null until Initialize sets it from this class's assembly; IsDevartAssembly compares control
    /// assemblies against it.
    /// </summary>
    static byte[] devartPublicKey = null;

    #endregion

    #region Events
    /// <summary>
    /// Both accessors use a compare-and-swap loop: a handler is combined into a snapshot, and the
    /// loop retries if another thread replaced focusChanged in between, so concurrent subscriptions
    /// are not lost.
    /// </summary>
    public static event EventHandler FocusChanged
    {
      add
      {
        EventHandler currentHandler = focusChanged;
        EventHandler saveHandler;
        do
        {
          saveHandler = currentHandler;
          EventHandler newHandler = (EventHandler) Delegate.Combine(
            saveHandler, value);
          currentHandler = Interlocked.CompareExchange(
            ref focusChanged, newHandler, saveHandler);
        } while (currentHandler != saveHandler);
      }
      remove
      {
        EventHandler currentHandler = focusChanged;
        EventHandler saveHandler;
        do
        {
          saveHandler = currentHandler;
          EventHandler newHandler = (EventHandler) Delegate.Remove(
            saveHandler, value);
          currentHandler = Interlocked.CompareExchange(
            ref focusChanged, newHandler, saveHandler);
        } while (currentHandler != saveHandler);
      }
    }
    #endregion

    /// <summary>
    /// Each call adds the handlers again, because += keeps duplicates; Initialize calls this only
    /// while no hook is installed.
    /// </summary>
    public static void SetupExceptionHandlers()
    {
      AppDomain.CurrentDomain.UnhandledException +=
        CurrentDomain_UnhandledException;
      System.Windows.Forms.Application.ThreadException +=
        Application_ThreadException;

      ServiceManager.HandleExceptionDelegate = new
        ExceptionHandler(HandleException);
    }

    /// <summary>
    /// Abort exceptions are ignored, and every other exception is traced before it is either shown
    /// as a message or passed to the full error report.
    /// </summary>
    public static void HandleException(object sender, Exception ex)
    {
      if (ex is OperationAbortedException || ex is ThreadAbortException)
        return;

      Tracer.WriteException(ex);

      // For example, a DbException always reaches the message box, because the rethrow test
      // excludes DbToolsException and DbException. An IOException from framework code is rethrown
      // when the globals service is loaded, the IDE is not the studio, and neither the sender nor
      // the exception is linked to a provider or a JallaRel assembly. Every other type goes to
      // ShowErrorReport, silently for stack overflow and out of memory.
      if ((ex is DbToolsException) || (ex is DbException) ||
        (ex is IOException) || (ex is UnauthorizedAccessException) ||
        (ex is Win32Exception))
      {
        // Outside the studio IDE, an I/O, access or Win32 error that cannot be traced to a
        // provider or to JallaRel code is rethrown instead of shown.
        if (ServiceManager.IsServiceLoaded(typeof(IGlobalsService)) &&
          (string)(ServiceManager.Globals[ConfigRes.IdeType]) !=
          ConfigRes.IdeTypeStudio && !(ex is DbToolsException)
          && !(ex is DbException) && GetProvider(sender) == null &&
          GetProvider(ex) == null && 
          !IsWrapper(null, sender, ex))
        {
          // throw ex restarts the exception's stack trace at this line.
          throw ex;
        }

        // The message service is used when loaded, with MessageBox as the fallback.
        if (ServiceManager.IsServiceLoaded(typeof(IMessageService)))
        {
          ServiceManager.Messages.ShowError(
            ServiceManager.Windows.DialogOwner, ex);
        }
        else
        {
          MessageBox.Show(ex.Message, Application.SafeTopLevelCaptionFormat,
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      else
        ShowErrorReport(sender, ex, false,
          (ex is StackOverflowException || ex is OutOfMemoryException));
    }

    #region Event Handlers

    private static void Application_ThreadException(object sender,
        ThreadExceptionEventArgs e)
    {
      HandleException(sender, e.Exception);
    }

    /// <summary>
    /// Set once a terminating exception has been reported, after which ReportUnhandledException
    /// ignores every later exception.
    /// </summary>
    static bool terminatingException = false;

    [SuppressMessage("Microsoft.Design", "CA1031")]
    private static void CurrentDomain_UnhandledException(object sender,
        UnhandledExceptionEventArgs e)
    {
      if (e.ExceptionObject is ThreadAbortException)
        return;

      // If Globals holds a marshal control, the report runs on that control's thread when called
      // from another thread, since this event can be raised on any thread.
      Control marshalControl = null;

      if (ServiceManager.Globals.GetVariableExists(ConfigRes.MarshalControl))
        marshalControl =
          (Control)ServiceManager.Globals[ConfigRes.MarshalControl];

      if (marshalControl == null ||
        !marshalControl.InvokeRequired)
      {
        ReportUnhandledException(sender, e);
      }
      else
      {
        // Invoke blocks the raising thread until the report has run.
        marshalControl.Invoke(new UnhandledExceptionEventHandler(
          ReportUnhandledException), new object[] { sender, e });
      }
    }

    private static void ReportUnhandledException(object sender,
        UnhandledExceptionEventArgs e)
    {
      // A terminating exception is traced and reported as a crash with both reallyCrash and silent
      // set; a non-terminating one takes the normal HandleException path.
      if (!terminatingException)
      {
        Exception ex = e.ExceptionObject as Exception;

        // ExceptionObject need not be an Exception, so a generic exception with the startup error
        // text is reported in its place.
        if (ex == null)
          ex = new Exception(ErrorsRes.Startup_UnknownError);

        if (e.IsTerminating)
        {
          Tracer.WriteException(ex);
          terminatingException = true;
          ShowErrorReport(sender, ex, true, true);
        }
        else
        {
          HandleException(sender, ex);
        }
      }
    }

    #endregion

    #region Report Utils

    /// <summary>
    /// GetIDEInfo supplies the product details and the assembly to report. When it returns false,
    /// meaning the IDE is not the studio and nothing links the error to a provider or a
    /// JallaRel-prefixed type, the exception is rethrown instead.
    /// </summary>
    private static void ShowErrorReport(object sender, Exception ex,
      bool reallyCrash, bool silent)
    {
      string wrapperName = "";
      ProductInfo ideInfo = new ProductInfo();
      Assembly callingAssembly;

      if (GetIDEInfo(sender, ex, ref ideInfo, out wrapperName, 
        out callingAssembly))
      {
        UnexpectedError.ShowReport(ex, wrapperName, ideInfo.ProductName, 
          callingAssembly, ideInfo.Trial, ideInfo.EmailName, reallyCrash,
          silent);
      }
      else
      {
        throw ex;
      }
    }

    #endregion

    #region  Static methods

    /// <summary>
    /// Acts only while no hook is installed. It sets the reflection flag, stores the key token,
    /// installs the hook for the calling thread only, and registers the handlers. Only windows
    /// created on that thread are subclassed.
    /// </summary>
    public static void Initialize()
    {
      if (hKeyboardHook == IntPtr.Zero)
      {
        Assembly asm =
          Assembly.GetAssembly(typeof(System.Windows.Forms.Application));
        Type type = asm.GetType("System.Windows.Forms.NativeWindow");
        FieldInfo fi = type.GetField("wndProcFlags",
          BindingFlags.NonPublic | BindingFlags.Static);
        // Sets a private field of NativeWindow by reflection; Mono's Windows Forms has no such field.
        if (fi != null)
          fi.SetValue(null, (byte) 1);

        // Stored before the hook is installed, because ExceptionTrackerWndProc compares newly
        // created controls against it.
        devartPublicKey = typeof(UnhandledExceptionHelper).Assembly.GetName()
          .GetPublicKeyToken();

        hKeyboardHook = UnsafeNativeMethods.SetWindowsHookEx(5, HookKeyboardProc,
          0, UnsafeNativeMethods.GetCurrentThreadId());

        SetupExceptionHandlers();
      }
    }

    /// <summary>
    /// Only the hook is removed; windows already subclassed and the exception subscriptions stay in
    /// place.
    /// </summary>
    public static void Terminate()
    {
      if (hKeyboardHook != IntPtr.Zero)
      {
        UnsafeNativeMethods.UnhookWindowsHookEx(hKeyboardHook);
        hKeyboardHook = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Lifetime subclassing through HookOldWndProcU; a handle already in subClassedWindows is left
    /// as it is.
    /// </summary>
    public static void TrackWindowMessages(IntPtr hWnd)
    {
      StartTracking(hWnd, subClassedWindows, HookOldWndProcU);
    }

    /// <summary>
    /// Swaps in hook as the window procedure and records the previous one under hWnd. The Unicode
    /// or ANSI setter is picked to match the window, in its pointer-sized form on 64-bit. If the
    /// setter returns zero nothing is recorded, and CallWndProc then sends that window's messages
    /// to DefWindowProc.
    /// </summary>
    private static void StartTracking(IntPtr hWnd, Hashtable hashtable,
      UnsafeNativeMethods.WndProc hook)
    {
      if (hashtable[hWnd] != null)
        return;

      IntPtr oldWndProc = IntPtr.Zero;

      if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
      {
        if (IntPtr.Size == 8)
          oldWndProc = UnsafeNativeMethods.SetWindowLongPtrW(hWnd,
            UnsafeNativeMethods.GWLP_WNDPROC, hook);
        else
          oldWndProc = UnsafeNativeMethods.SetWindowLongW(hWnd,
            UnsafeNativeMethods.GWLP_WNDPROC, hook);
      }
      else
      {
        if (IntPtr.Size == 8)
          oldWndProc = UnsafeNativeMethods.SetWindowLongPtrA(hWnd,
            UnsafeNativeMethods.GWLP_WNDPROC, hook);
        else
          oldWndProc = UnsafeNativeMethods.SetWindowLongA(hWnd,
            UnsafeNativeMethods.GWLP_WNDPROC, hook);
      }

      if (oldWndProc != IntPtr.Zero)
        hashtable.Add(hWnd, oldWndProc);
    }

    /// <summary>
    /// An untracked handle goes to DefWindowProc in the window's character set. On WM_DESTROY the
    /// original procedure is put back and the entry removed before the message is forwarded, so the
    /// table holds no entry for a destroyed window.
    /// </summary>
    private static int CallWndProc(Hashtable hashtable,
      IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      if (!hashtable.Contains(hWnd))
      {
        if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
        {
          return UnsafeNativeMethods.DefWindowProcW(hWnd, msg, wParam, lParam);
        }

        return UnsafeNativeMethods.DefWindowProcA(hWnd, msg, wParam, lParam);
      }

      int res;
      IntPtr oldProc = (IntPtr) hashtable[hWnd];

      if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
      {
        if (msg == WM_DESTROY)
        {
          if (IntPtr.Size == 8)
            UnsafeNativeMethods.SetWindowLongPtrW(hWnd,
              UnsafeNativeMethods.GWLP_WNDPROC, oldProc);
          else
            UnsafeNativeMethods.SetWindowLongW(hWnd,
              UnsafeNativeMethods.GWLP_WNDPROC, oldProc.ToInt32());
          hashtable.Remove(hWnd);
        }
        res = UnsafeNativeMethods.CallWindowProcW(oldProc, hWnd, msg, wParam,
          lParam);
      }
      else
      {
        if (msg == WM_DESTROY)
        {
          if (IntPtr.Size == 8)
            UnsafeNativeMethods.SetWindowLongPtrA(hWnd,
              UnsafeNativeMethods.GWLP_WNDPROC, oldProc);
          else
            UnsafeNativeMethods.SetWindowLongA(hWnd,
              UnsafeNativeMethods.GWLP_WNDPROC, oldProc.ToInt32());
          hashtable.Remove(hWnd);
        }
        res = UnsafeNativeMethods.CallWindowProcA(oldProc, hWnd, msg, wParam, 
          lParam);
      }

      return res;
    }

    /// <summary>
    /// False for null; otherwise compares the public key token of the assembly defining obj's type
    /// with the stored token.
    /// </summary>
    private static bool IsDevartAssembly(object obj)
    {
      if (obj == null)
        return false;

      byte[] key = obj.GetType().Assembly.GetName().GetPublicKeyToken();

      return MiscUtils.Compare(devartPublicKey, key) == 0;
    }

    /// <summary>
    /// Hook callback. On window creation it reads up to 255 characters of the class name and
    /// subclasses matching windows into subClassedWindowsU. On focus change it raises FocusChanged.
    /// In every case the code is passed on through CallNextHookEx.
    /// </summary>
    private static int KeyboardProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
      if (nCode == HCBT_CREATEWND)
      {
        StringBuilder sb = new StringBuilder(256);
        UnsafeNativeMethods.GetClassName((int) wParam, sb, 255);
        // Windows Forms window class names contain "WindowsForms", so only windows created by
        // Windows Forms are subclassed here.
        if (sb.ToString().IndexOf("WindowsForms") >= 0)
        {
          StartTracking(wParam, subClassedWindowsU, HookWndProc);
        }
      }
      else if (nCode == HCBT_SETFOCUS)
      {
        if (focusChanged != null)
          focusChanged(wParam, EventArgs.Empty);
      }

      return UnsafeNativeMethods.CallNextHookEx(hKeyboardHook, nCode, wParam,
        lParam);
    }

    /// <summary>
    /// Forwards every message. Once WM_NCCREATE or WM_CREATE succeeds, it removes itself, and only
    /// windows whose control has the matching key token are subclassed again for their lifetime.
    /// After the swap, messages no longer reach this procedure.
    /// </summary>
    private static int ExceptionTrackerWndProc(IntPtr hWnd, int msg,
      IntPtr wParam, IntPtr lParam)
    {
      int result;

      try
      {
        result = CallWndProc(subClassedWindowsU, hWnd, msg, wParam, lParam);

        if (msg == WM_CREATE ||
          msg == WM_NCCREATE)
        {
          // On failed creation the result is returned at once and the creation-time subclassing
          // stays.
          if ((msg == WM_CREATE && (int) result == -1)
            || (msg == WM_NCCREATE && (int) result == 0))
          {
            return result;
          }

          // After creation, only controls from assemblies with this assembly's public key token
          // stay tracked, through the second table; the creation-time subclassing is undone.
          Control control = Control.FromHandle(hWnd);
          // The restore must come before TrackWindowMessages; otherwise StartTracking would record
          // this procedure as the original, and messages would pass through both procedures.
          if (subClassedWindowsU.Contains(hWnd))
          {
            IntPtr oldProc = (IntPtr) subClassedWindowsU[hWnd];
            if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
            {
              if (IntPtr.Size == 8)
                UnsafeNativeMethods.SetWindowLongPtrW(hWnd,
                  UnsafeNativeMethods.GWLP_WNDPROC, oldProc);
              else
                UnsafeNativeMethods.SetWindowLongW(hWnd,
                  UnsafeNativeMethods.GWLP_WNDPROC, oldProc.ToInt32());
            }
            else
            {
              if (IntPtr.Size == 8)
                UnsafeNativeMethods.SetWindowLongPtrA(hWnd,
                  UnsafeNativeMethods.GWLP_WNDPROC, oldProc);
              else
                UnsafeNativeMethods.SetWindowLongA(hWnd,
                  UnsafeNativeMethods.GWLP_WNDPROC, oldProc.ToInt32());
            }
            subClassedWindowsU.Remove(hWnd);
          }
          if (IsDevartAssembly(control))
            TrackWindowMessages(hWnd);
        }

        return result;
      }
      catch(Exception exception)
      {
        // The sender is the window's control, or a Win32Window wrapping the handle, so GetProvider
        // and IsWrapper can inspect its type. The message then returns 0 instead of letting the
        // exception reach native code.
        object control = Control.FromHandle(hWnd);
        if (control == null)
          control = new Win32Window(hWnd);

        HandleException(control, exception);
        return 0;
      }
    }

    /// <summary>
    /// Lifetime procedure for subClassedWindows; it forwards each message and reports exceptions
    /// the same way, without the creation-time swap.
    /// </summary>
    private static int HookWndProcU(IntPtr hWnd, int msg, IntPtr wParam, 
      IntPtr lParam)
    {
      int result;
      try
      {
        result = CallWndProc(subClassedWindows, hWnd, msg, wParam, lParam);
        return result;
      }
      catch (Exception exception)
      {
        object control = Control.FromHandle(hWnd);
        if (control == null)
          control = new Win32Window(hWnd);

        HandleException(control, exception);
        return 0;
      }
    }

    #endregion

    #region Internal Utils

    /// <summary>
    /// Returns the first provider that has a loaded module and whose "Factory" object's assembly
    /// full name begins the assembly name found for obj by IsWrapper. Returns null for a null obj,
    /// null Providers, or no match.
    /// </summary>
    private static IDatabaseProvider GetProvider(object obj)
    {
      if (obj == null || ServiceManager.Providers == null)
        return null;

      for (int i = 0; i < ((ICollection) ServiceManager.Providers).Count; i++)
      {
        IDatabaseProvider provider = ServiceManager.Providers[i];

        if (provider != null && ServiceManager.Modules[provider.Guid] != null)
        {
          object factory = provider.CreateObject("Factory");

          if (factory != null && IsWrapper(
            factory.GetType().Assembly.FullName, obj))
          {
            return provider;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// A null assemblyName means "JallaRel.". A Type matches by its assembly's full name. An
    /// Exception matches when the TargetSite ReflectedType of it or of any inner exception matches.
    /// Any other object is checked by its type. For example, framework-thrown exceptions still
    /// match if an inner exception came from a method of a class in a "JallaRel." assembly.
    /// </summary>
    private static bool IsWrapper(string assemblyName, object obj)
    {
      if (obj == null)
        return false;

      if (obj is Type)
      {
        if (assemblyName == null)
          assemblyName = "JallaRel.";

        return ((Type) obj).Assembly.FullName.StartsWith(assemblyName);
      }

      if (obj is Exception)
      {
        for (Exception ex = (Exception) obj; ex != null; ex = ex.InnerException)
        {
          if (ex.TargetSite != null &&
            IsWrapper(assemblyName, ex.TargetSite.ReflectedType))
          {
            return true;
          }
        }

        return false;
      }

      return IsWrapper(assemblyName, obj.GetType());
    }

    /// <summary>
    /// True when either the sender or the exception matches.
    /// </summary>
    private static bool IsWrapper(string assemblyName, object sender, 
      Exception exception)
    {
      return IsWrapper(assemblyName, sender) || IsWrapper(assemblyName, 
        exception);
    }

    /// <summary>
    /// Returns whether a report should be shown. The studio IDE always uses the first provider's
    /// product info. Otherwise a provider matched by sender, then by exception, supplies info and
    /// assembly. Failing that, a JallaRel-linked error uses the only provider's info, or the fixed
    /// generic values when there are zero or several providers.
    /// </summary>
    private static bool GetIDEInfo(object sender, Exception exception, 
      ref ProductInfo ideInfo, out string wrapperName, out Assembly callingAssembly)
    {
      // Starts as the Globals object's assembly and stays so unless a matched provider replaces
      // it.
      callingAssembly = ServiceManager.Globals.GetType().Assembly;

      wrapperName = ServiceManager.Globals[ConfigRes.IdeName] as string;

      if ((string) ServiceManager.Globals[ConfigRes.IdeType] == 
        ConfigRes.IdeTypeStudio)
      {
        ideInfo = (ProductInfo) ServiceManager.Providers[0].
          CreateObject("ProductInfo");
        return true;
      }

      IDatabaseProvider provider = GetProvider(sender);
      if (provider == null)
        provider = GetProvider(exception);

      if (provider != null)
      {
        // A failure to create the provider objects is only traced; the method goes on to the
        // wrapper check.
        try
        {
          ideInfo = (ProductInfo)provider.CreateObject("ProductInfo");
          callingAssembly = provider.CreateObject("Factory").GetType().Assembly;
          return true;
        }
        catch(Exception e)
        {
          Tracer.WriteException(e);
        }
      }

      if (!IsWrapper(null, sender, exception))
        return false;

      if (((ICollection) ServiceManager.Providers).Count == 1)
      {
        ideInfo = (ProductInfo) ServiceManager.Providers[0].CreateObject(
          "ProductInfo");
      }
      else
      {
        // Generic product details for when no single provider identifies the product; Trial
        // reaches the report as false.
        ideInfo.ProductName = "Devart Developer Tools";
        ideInfo.WebAddressName = "";
        ideInfo.WebAddress = "";
        ideInfo.EmailName = "support@tools-vendor.example";
        ideInfo.Email = "mailto:support@tools-vendor.example";
        ideInfo.Forum = "";
        ideInfo.OrderName = "";
        ideInfo.Order = "";
        ideInfo.Feedback = "";
        ideInfo.Beta = false;
        ideInfo.Trial = false;
      }

      return true;
    }

    #endregion
  }
}
