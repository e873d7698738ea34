/*
 * Keeps DevExpress popup menus usable inside Visual Studio. When the menu manager is about to show
 * a popup, the collection subscribes to the popup's CloseUp and installs global low-level mouse
 * and keyboard hooks. A click outside every opened popup closes the menu and removes both hooks.
 * The keyboard hook swallows keys and replays them on the UI thread through KeyForwarder, except
 * for a few keys that end the menu. Hooks are also removed on CloseUp and when the shell
 * broadcasts an application activation change. The same object builds VsCommandBar instances and
 * asks the shell to refresh command state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

/// <summary>
/// This class implement a context menu listener to handle message by Visual Studio - Notification mechanismus of context menu.
/// </summary>
internal class VsCommandBarCollection : CommandBarBase,
                                        IVsBroadcastMessageEvents
{
    /// <summary>
    /// Signature used to post a captured key from the keyboard hook onto the ContextMenuService
    /// control's thread with BeginInvoke.
    /// </summary>
    private delegate void ForwardKeyCallback(Keys keyCode, bool isKeyDown);

    /// <summary>
    /// Low-level hook type ids passed to SetWindowsHookEx.
    /// </summary>
    private const int WH_KEYBOARD_LL = 13;
    private const int WH_MOUSE_LL = 14;
    /// <summary>
    /// Mouse button messages that the mouse hook treats as a click; moves and wheel messages pass
    /// through without a bounds check.
    /// </summary>
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_RBUTTONUP = 0x0205;

    private DbToolsPackage hostPackage;
    /// <summary>
    /// Serializes calls to the shell's UpdateCommandUI from InvalidateCommandUI.
    /// </summary>
    private readonly object syncLock = new object();
    /// <summary>
    /// Handle from LoadLibraryW on this assembly's own file, passed as the module argument when the
    /// hooks are set.
    /// </summary>
    private IntPtr moduleHandle;
    /// <summary>
    /// Native hook handles; IntPtr.Zero means no hook is installed, and UnhookMessageListners
    /// checks for that before unhooking.
    /// </summary>
    private IntPtr mouseHook;
    private IntPtr keyboardHook;
    /// <summary>
    /// Holding the hook delegates in fields keeps them reachable for as long as native code may
    /// call them through the installed hooks.
    /// </summary>
    private NativeMethods.NativeHookProc mouseHookProc;
    private NativeMethods.NativeHookProc keyboardHookProc;
    /// <summary>
    /// Cookie from AdviseBroadcastMessages; it is zero again once ReleaseBroadcast has unadvised.
    /// </summary>
    private uint broadcastCookie;
    /// <summary>
    /// Created once so the same delegate instance can be added to and removed from CloseUp.
    /// </summary>
    private EventHandler menuCloseUpHandler;
    /// <summary>
    /// Popup currently being tracked; while it is null, both hook callbacks only chain to the next
    /// hook.
    /// </summary>
    private DevExpress.XtraBars.PopupMenu activePopup;

    public VsCommandBarCollection(DbToolsPackage package)
    {
        moduleHandle = IntPtr.Zero;
        mouseHook = IntPtr.Zero;
        keyboardHook = IntPtr.Zero;

        // A null package is rejected before any module load or shell registration happens.
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        hostPackage = package;
        string thisModulePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        // LoadLibraryW takes a pointer to a UTF-16 string, so the path is copied to unmanaged
        // memory and freed straight after the call.
        IntPtr pmodulePath = Marshal.StringToHGlobalUni(thisModulePath);
        moduleHandle = NativeMethods.LoadLibraryW(pmodulePath);
        Marshal.FreeHGlobal(pmodulePath);

        mouseHookProc = new NativeMethods.NativeHookProc(MouseHook);
        keyboardHookProc = new NativeMethods.NativeHookProc(KeyboardHook);
        // Registers for shell broadcast messages so OnBroadcastMessage can drop the hooks on
        // WM_ACTIVATEAPP; the cookie is kept for ReleaseBroadcast.
        IVsShell shell = (IVsShell)package.GetService(typeof(SVsShell).GUID);
        shell.AdviseBroadcastMessages(this, out broadcastCookie);
        menuCloseUpHandler = new System.EventHandler(CloseUpListner_QueryShowPopupMenu);
        // Every popup the menu manager is asked to show starts tracking through
        // BarManager_QueryShowPopupMenu.
        MenuManager.QueryShowPopupMenu += new DevExpress.XtraBars.QueryShowPopupMenuEventHandler(BarManager_QueryShowPopupMenu);
    }

    void BarManager_QueryShowPopupMenu(object sender, QueryShowPopupMenuEventArgs e)
    {
        // Only a real menu starts tracking: the popup is remembered, its CloseUp is tied to
        // unhooking, and the hooks are installed.
        if (null != e.Menu)
        {
            activePopup = e.Menu;
            activePopup.CloseUp += menuCloseUpHandler;
            HookMessageListners();
        }
    }

    private void CloseUpListner_QueryShowPopupMenu(object sender, EventArgs e)
    {
        UnhookMessageListners();
    }

    private void HookMessageListners()
    {
        // Thread id 0 makes both hooks global low-level hooks; their callbacks run on the thread
        // that installed them.
        mouseHook = NativeMethods.SetWindowsHookEx(
            WH_MOUSE_LL,
            mouseHookProc,
            (int)moduleHandle,
            0);
        keyboardHook = NativeMethods.SetWindowsHookEx(WH_KEYBOARD_LL, keyboardHookProc, (int)moduleHandle, 0);
    }

    /// <summary>
    /// Can run more than once: each step checks for null or IntPtr.Zero and resets its field, so a
    /// second call from CloseUp, the mouse hook or an activation broadcast finds nothing left to
    /// do.
    /// </summary>
    private void UnhookMessageListners()
    {
        if (activePopup != null)
        {
            MenuPopup.CloseUp -= menuCloseUpHandler;
            // HidePopup runs only while the popup is still visible, since this method is also
            // reached from the popup's own CloseUp.
            if (activePopup.Visible)
            {
                activePopup.HidePopup();
            }
            activePopup = null;
        }
        if (mouseHook != IntPtr.Zero)
        {
            NativeMethods.UnhookWindowsHookEx(mouseHook);
            mouseHook = IntPtr.Zero;
        }

        if (keyboardHook != IntPtr.Zero)
        {
            NativeMethods.UnhookWindowsHookEx(keyboardHook);
            keyboardHook = IntPtr.Zero;
        }
    }

    [DllImport("user32.dll")]
    static extern bool GetCursorPos(ref System.Drawing.Point pt);

    // MouseHook
    #region MouseHookMembers
    public int MouseHook(int nCode, IntPtr wParam, IntPtr lParam)
    {

        // nCode equal to S_OK, which is zero, is the action code for a message the hook must
        // process; other codes, and the case with no visible popup, go straight to the next hook.
        if (nCode == VSConstants.S_OK && null != activePopup && activePopup.Visible)
        {
            // For a low-level mouse hook, wParam carries the message id; only button presses and
            // releases are checked.
            if (wParam == (IntPtr)WM_LBUTTONDOWN ||
                wParam == (IntPtr)WM_LBUTTONUP ||
                wParam == (IntPtr)WM_RBUTTONDOWN ||
                wParam == (IntPtr)WM_RBUTTONUP)
            {
                System.Drawing.Point xy = System.Drawing.Point.Empty;
                // GetCursorPos gives screen coordinates, which are compared against each opened
                // popup's Bounds.
                GetCursorPos(ref xy);
                DevExpress.XtraBars.ViewInfo.BarPopupCollection col = MenuManager.SelectionInfo.OpenedPopups;
                bool cursorInOpenedPopupContainer = false;

                if (col != null)
                {
                    for (int i = 0; i < col.Count; i++)
                    {
                        // Right and Bottom are exclusive: for Bounds with Left 100 and Width 200,
                        // X 299 is inside and X 300 is outside.
                        if (xy.X >= col[i].Bounds.Left && xy.X < col[i].Bounds.Right && xy.Y >= col[i].Bounds.Top && xy.Y < col[i].Bounds.Bottom)
                        {
                            cursorInOpenedPopupContainer = true;
                            break;
                        }
                    }
                }
                // A click outside all opened popups closes the menu and removes the hooks; a null
                // collection also counts as outside.
                if (!cursorInOpenedPopupContainer)
                    UnhookMessageListners();
            }
        }
        // The click is always chained, so it still reaches its target window after the menu has
        // been dismissed.
        return NativeMethods.CallNextHookEx(mouseHook, nCode, wParam, lParam);
    }
    #endregion MouseHookMembers

    // Keyboard
    #region KeyboardHook
    public int KeyboardHook(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode == VSConstants.S_OK)
        {
            if (null != activePopup && activePopup.Visible)
            {
                // lParam points to a KBDLLHOOKSTRUCT: the virtual-key code sits at offset 0 and
                // the flags at offset 8, after the scan code.
                int keyCode = Marshal.ReadInt32(lParam, 0);
                uint flags = (uint)Marshal.ReadInt32(lParam, 8);
                bool unhook = false;
                bool passToNext = false;

                Keys key = (Keys)keyCode;
                // Bit 7 of the flags is the transition bit, set on key release, so a clear bit
                // means a key press.
                bool isKeyDown = (flags & (uint)(1 << 7)) == 0;

                // Escape, Alt and F10 end the menu and are swallowed. F1 and the Windows keys end
                // it but still reach the rest of the system. Return and every other key keep the
                // menu open, are swallowed here and are replayed into the menu.
                switch (key)
                {
                    case Keys.Return:
                        unhook = false;
                        passToNext = false;
                        break;
                    case Keys.Escape:
                    case Keys.Menu:
                    case Keys.F10:
                    case Keys.LMenu:
                    case Keys.RMenu:
                        unhook = true;
                        passToNext = false;
                        break;
                    case Keys.F1:
                    case Keys.LWin:
                    case Keys.RWin:
                        unhook = true;
                        passToNext = true;
                        break;
                }
                if (!unhook)
                {
                    // Forwarding is posted with BeginInvoke onto the ContextMenuService control's
                    // thread rather than run inside the hook callback, which returns at once.
                    Control service = (Control)ServiceManager.Globals[GlobalKeys.ContextMenuService];
                    service.BeginInvoke(new ForwardKeyCallback(OnListenedMessage), new object[] { key, isKeyDown });
                }
                if (unhook)
                {
                    UnhookMessageListners();
                }
                // A non-zero return stops the key from going on to the rest of the hook chain and
                // to the focused window.
                if (!passToNext)
                {
                    return -1;
                }
            }
        }
        return NativeMethods.CallNextHookEx(keyboardHook, nCode, wParam, lParam);
    }

    private void OnListenedMessage(Keys keyCode, bool isKeyDown)
    {
        // Rechecks the popup because the menu can have closed between the post in KeyboardHook and
        // this call.
        if (null != activePopup && activePopup.Visible)
        {
            KeyForwarder.Forward(MenuManager, keyCode, isKeyDown);
        }
    }
    #endregion //KeyboardHook

    #region ContextMenuListner Members
    public override ICommandBar Add(CommandBarType cmdBarType, String id, String cmdbarname)
    {
        ICommandBar cmdbar = null;
        // The new bar gets the host package and is added to List before being returned.
        cmdbar = new VsCommandBar(cmdBarType, id, cmdbarname, hostPackage);
        if (cmdbar != null)
        {
            List.Add(cmdbar);
        }
        return cmdbar;
    }

    public override void Remove(ICommandBar cmdbar)
    {
        // Only the bar's Delete runs here; this method does not change List itself.
        cmdbar.Delete();
    }

    public override void OnCommandChanged(ICommand cmd)
    {
        InvalidateCommandUI();
    }

    public override void InvalidateCommandUI()
    {
        // The lock keeps calls from different threads from overlapping in UpdateCommandUI;
        // OnCommandChanged and OnRefresh both come through here.
        lock (syncLock)
        {
            ((IVsUIShell)hostPackage.GetService(typeof(SVsUIShell),
                            typeof(IVsUIShell))).UpdateCommandUI(0);
        }
    }

    protected override void OnRefresh()
    {
        InvalidateCommandUI();
    }
    #endregion ContextMenuListner Members

    public override void ReleaseBroadcast()
    {
        // The cookie check means the shell is unadvised at most once, with the shell taken from
        // the global service provider; base.Unload runs whether or not a registration existed.
        if (broadcastCookie != 0)
        {
            IVsShell shell = (IVsShell)Package.GetGlobalService(typeof(SVsShell));
            if (shell != null)
            {
                shell.UnadviseBroadcastMessages(broadcastCookie);
            }
            broadcastCookie = 0;
        }
        base.Unload();
    }

    #region IVsBroadcastMessageEvents Members

    public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
    {
        const int WM_ACTIVATEAPP = 0x1C;

        // Any WM_ACTIVATEAPP, whether the application is gaining or losing activation, drops the
        // menu and its hooks, so the global hooks don't keep catching input while another
        // application is in front.
        if (msg == WM_ACTIVATEAPP)
        {
            UnhookMessageListners();
        }
        return VSConstants.S_OK;
    }
    #endregion //IVsBroadcastMessageEvents Members
}
