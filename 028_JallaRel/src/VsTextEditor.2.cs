/*
 * Wraps a Visual Studio code window in a Windows Forms control. A text buffer is created through
 * the package, a code window is built on it, and the native pane is created as a child of this
 * control's handle once a service provider is set. The primary view's window is subclassed through
 * WindowProc so focus, mouse and key messages reach the managed events. In key-trapping mode the
 * control also registers as a priority command target and an application message filter. Text,
 * selection, marker, undo and clipboard work goes through the buffer, the view or the code
 * window's command target. GetData and SetData expose these objects by GUID, and ReleaseResources
 * tears them down when the handle is destroyed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;

using VelneNo.Common;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

/// <summary>
/// Hosts a Visual Studio code window inside a Windows Forms control and exposes it as a text editor.
/// </summary>
public partial class VsTextEditor :
    Control,
    ITextEditor,
    IVsTextLinesEvents,
    IVsTextViewEvents,
    IVsUserData,
    IOleCommandTarget,
    IMessageFilter
{
    /// <summary>
    /// Win32 window-long indexes, style bits and message IDs used when subclassing the view window
    /// and restyling the pane. OLECMDERR_E_UNKNOWNGROUP is the HRESULT returned whenever no command
    /// target is available to take a command.
    /// </summary>
    private const int GWL_WNDPROC = -4;
    private const int GWL_STYLE = -16;
    private const int GWL_EXSTYLE = -20;
    private const int WS_BORDER = 0x00800000;
    private const int WS_EX_CLIENTEDGE = 0x00000200;
    private const uint SWP_NOZORDER = 0x0004;
    private const int WM_DESTROY = 0x0002;
    private const int WM_SETFOCUS = 0x0007;
    private const int WM_KILLFOCUS = 0x0008;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_LBUTTONDBLCLK = 0x0203;
    private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

    /// <summary>
    /// Created lazily by CreateBuffer. Most members return early or give default values while this
    /// is null.
    /// </summary>
    private IVsTextBuffer textBuffer = null;
    /// <summary>
    /// Non-null once NewCodeWindow has succeeded or SetCodeWindow supplied one. CloseCodeWindow
    /// resets it together with the other view fields.
    /// </summary>
    private IVsCodeWindow codeWindow = null;
    /// <summary>
    /// The code window seen as an IOleCommandTarget. All Exec and QueryStatus forwarding goes
    /// through it, and while it is null every command reports an unknown group.
    /// </summary>
    private IOleCommandTarget commandTarget = null;
    private IVsWindowPane windowPane = null;
    private IVsTextView textView = null;
    private IVsWindowFrame windowFrame = null;
    private IOleServiceProvider serviceProvider = null;
    /// <summary>
    /// Native pane created by CreatePaneWindow. A non-zero value makes CreatePaneWindow return at
    /// once, so it marks the pane as built.
    /// </summary>
    private IntPtr paneHandle = IntPtr.Zero;
    /// <summary>
    /// The primary view's own window. It is subclassed with WindowProc and compared with the
    /// focused window in Focused.
    /// </summary>
    private IntPtr viewHandle = IntPtr.Zero;
    /// <summary>
    /// Set through ITextEditor.Parser or SetData. Contour highlighting only runs when it is an
    /// ISqlSyntaxParser.
    /// </summary>
    private object parser = null;
    private string helpKeyword = string.Empty;
    private bool showIndicatorMargin = true;
    /// <summary>
    /// Holds values for GUID keys that GetData and SetData don't map to a field. It is created on
    /// the first SetData call with such a key.
    /// </summary>
    private Hashtable userData = null;
    /// <summary>
    /// Connection point cookies, where zero means not advised. AdviseConnectionPoint relies on a
    /// non-zero cookie to avoid advising twice.
    /// </summary>
    private uint textLinesEventsCookie = 0;
    private uint textViewEventsCookie = 0;
    private IVsUserData userDataProvider = null;
    private VsTextMarkerCollection textMarkers = null;
    private Guid languageServiceId = Guid.Empty;
    /// <summary>
    /// False until the first accepted SetText, which uses InitializeContent instead of replacing
    /// the stream.
    /// </summary>
    private bool contentInitialized = false;
    private EditorSession session = null;
    private EditorMode mode;
    /// <summary>
    /// Key-trapping mode hides the indicator margin and treats every key as input. It also
    /// registers the priority command target and message filter, and swallows left clicks near the
    /// view's left edge.
    /// </summary>
    private bool trapKeys = false;
    private IDocument document = null;
    private ICommandBar popupMenu = null;
    private bool showNavigationBar = false;
    /// <summary>
    /// Non-zero while this control is registered as a priority command target. CloseCodeWindow uses
    /// it to unregister and to remove the message filter.
    /// </summary>
    private uint priorityCommandTargetCookie = 0;
    /// <summary>
    /// Line markers created for parser contours. Null whenever no highlight is shown.
    /// </summary>
    private ArrayList highlightMarkers = null;
    private IVsFilterKeys2 filterKeys = null;
    /// <summary>
    /// Kept in a field so the delegate handed to SetWindowLong stays reachable while native code
    /// still calls it.
    /// </summary>
    private WindowProcDelegate windowProcDelegate = null;
    /// <summary>
    /// Original view window procedure. WindowProc chains to it and restores it on WM_DESTROY.
    /// </summary>
    private IntPtr oldWindowProc = IntPtr.Zero;
    /// <summary>
    /// Text captured by ReleaseResources. GetText returns it once the buffer is gone.
    /// </summary>
    private string cachedText = string.Empty;
    private BorderStyle borderStyle = BorderStyle.Fixed3D;
    /// <summary>
    /// Backing delegates for the explicit ITextEditor events declared below.
    /// </summary>
    private TextCaretEventHandler caretPosChanged = null;
    private TextMouseEventHandler mouseAction = null;
    private TextMarkerEventHandler textMarkerAdding = null;
    private TextMarkerEventHandler textMarkerAdded = null;
    private TextMarkerEventHandler textMarkerChanged = null;
    private TextMarkerEventHandler textMarkerDeleted = null;

    /// <summary>
    /// attachKind is stored and later passed to EditorSession. In trapping mode the indicator
    /// margin is switched off before any code window exists, so NewCodeWindow initializes the view
    /// without it.
    /// </summary>
    public VsTextEditor(bool isTrapKeys, EditorMode attachKind)
    {
        this.mode = attachKind;
        this.trapKeys = isTrapKeys;

        if (this.trapKeys)
            this.showIndicatorMargin = false;
    }

    #region Props
    /// <summary>
    /// Creates the buffer on first use. Callers get null only when creation through the package
    /// failed.
    /// </summary>
    public IVsTextBuffer GetTextBuffer()
    {
        this.CreateBuffer();
        return this.textBuffer;
    }

    /// <summary>
    /// Swaps the buffer. An existing code window is closed when the new value is null, or pointed
    /// at the new buffer otherwise; then the event subscription moves to the new object and a code
    /// window is built if none exists.
    /// </summary>
    public void SetTextBuffer(IVsTextBuffer value)
    {
        if (object.ReferenceEquals(this.textBuffer, value))
            return;
        if ((this.codeWindow != null))
        {
            if ((value == null))
                this.CloseCodeWindow();
            else
                this.codeWindow.SetBuffer(value as IVsTextLines);
        }

        // UnadviseBufferEvents also nulls textBuffer, so the next line is what stores the new
        // value.
        this.UnadviseBufferEvents();
        this.textBuffer = value;
        this.AdviseBufferEvents();
        // For a null buffer NewCodeWindow stops at its buffer check and returns false.
        this.NewCodeWindow();
    }

    /// <summary>
    /// Builds the code window on demand. It returns null while there is no buffer or no window
    /// handle.
    /// </summary>
    public IVsCodeWindow GetCodeWindow()
    {
        this.NewCodeWindow();

        return this.codeWindow;
    }

    /// <summary>
    /// Closes the current window and view first, then builds the pane on the supplied window.
    /// CreatePaneWindow still needs a service provider before anything appears.
    /// </summary>
    public void SetCodeWindow(IVsCodeWindow value)
    {
        this.CloseCodeWindow();

        this.codeWindow = value;
        this.CreatePaneWindow();
    }

    /// <summary>
    /// Reads the ID back from the buffer when one exists. Otherwise it returns the last stored
    /// value, which starts as Guid.Empty.
    /// </summary>
    public Guid GetLanguageServiceId()
    {
        if (this.textBuffer != null)
            this.textBuffer.GetLanguageServiceID(out this.languageServiceId);
        return this.languageServiceId;
    }

    /// <summary>
    /// Stores the ID and applies it to the buffer, creating one if needed. It then reads the ID
    /// back so the field holds what the buffer accepted.
    /// </summary>
    public void SetLanguageServiceId(Guid value)
    {
        this.languageServiceId = value;
        this.GetTextBuffer().SetLanguageServiceID(ref this.languageServiceId);
        this.languageServiceId = this.GetLanguageServiceId();
    }

    public IOleServiceProvider GetServiceProvider()
    {
        return this.serviceProvider;
    }

    /// <summary>
    /// Setting the provider is what lets the pane be created. The buffer, code window and pane are
    /// built in that order, and each step does nothing if already done.
    /// </summary>
    public void SetServiceProvider(IOleServiceProvider value)
    {
        this.serviceProvider = value;
        this.CreateBuffer();
        this.NewCodeWindow();
        this.CreatePaneWindow();
    }
    #endregion



    /// <summary>
    /// Creates the buffer through the package, sites it on the package's service provider and
    /// stores BufferSettings under BufferSettingsKey with the navigation bar off. The
    /// ShowNavigationBar setter later reads these settings back. Returns whether a buffer exists.
    /// </summary>
    private bool CreateBuffer()
    {
        if (this.textBuffer == null)
        {

            // The instance is requested as IUnknown and then cast. A failed creation leaves
            // textBuffer null and the method returns false.
            var iidInterface = VSConstants.IID_IUnknown;
            var iidInstance = typeof(VsTextBufferClass).GUID;

            this.textBuffer = DbToolsPackage.Instance.CreateInstance(
               ref iidInstance, ref iidInterface, typeof(object)) as IVsTextBuffer;

            if (this.textBuffer != null)
            {
                // this mimics the text editor's InitDocData
                var oldSP = this.textBuffer as IObjectWithSite;
                if (oldSP != null)
                    oldSP.SetSite(DbToolsPackage.Instance.VsServiceProvider);

                // change navigationbar setting
                var ui = new BufferSettings();
                ui.IsShowNavBar = false;
                ui.IsSkipNavBar = true;
                ComHelper.SetData(this.textBuffer, GlobalKeys.BufferSettingsKey, ui);
            }
        }

        // Runs even when the buffer already existed. AdviseConnectionPoint returns at once when
        // the cookie is already non-zero.
        this.AdviseBufferEvents();

        if (this.textBuffer != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Subscribes this object to IVsTextLinesEvents. Those notifications drive OnChangeLineText and
    /// so the TextChanged event.
    /// </summary>
    private void AdviseBufferEvents()
    {
        if (this.textBuffer == null)
            return;

        this.AdviseConnectionPoint(this.textBuffer, typeof(IVsTextLinesEvents).GUID, ref this.textLinesEventsCookie);
    }

    /// <summary>
    /// Unsubscribes and also drops the buffer reference. A caller that wants a new buffer must
    /// assign it afterwards, as SetTextBuffer does.
    /// </summary>
    private void UnadviseBufferEvents()
    {
        this.UnadviseConnectionPoint(this.textBuffer, typeof(IVsTextLinesEvents).GUID, ref this.textLinesEventsCookie);

        this.textBuffer = null;
        this.textLinesEventsCookie = 0;
    }


    /// <summary>
    /// Builds the code window only once a buffer and a window handle exist; reading Handle creates
    /// the handle if it isn't created yet. On success it goes on to CreatePaneWindow and returns
    /// that method's result.
    /// </summary>
    private bool NewCodeWindow()
    {
        if (this.codeWindow != null)
            return true;

        if (this.textBuffer == null || this.Handle == IntPtr.Zero)
            return false;
        int hr;

        // build code window
        Guid iidInstance = typeof(VsCodeWindowClass).GUID;
        Guid iidInterface = typeof(IVsCodeWindow).GUID;
        this.codeWindow = DbToolsPackage.Instance.CreateInstance(
                ref iidInstance, ref iidInterface, typeof(IVsCodeWindow)) as IVsCodeWindow;

        if (this.codeWindow == null)
            return false;

        // initialize code window
        var icw2 = this.codeWindow as IVsCodeWindowEx;
        // The INITVIEW settings and splitter flags apply only when the window supports
        // IVsCodeWindowEx. Otherwise the buffer is assigned with the window's defaults.
        if (icw2 != null)
        {
            // fix indentation, margins and drag & drop
            INITVIEW[] initView = new INITVIEW[1];
            initView[0].fSelectionMargin = 0;   // no selection margin
            initView[0].IndentStyle = vsIndentStyle.vsIndentStyleSmart;
            // Follows showIndicatorMargin, which the constructor clears in trapping mode. Changing
            // ShowIndicatorMargin later has no effect on a window that already exists.
            initView[0].fWidgetMargin = (uint)(((this.showIndicatorMargin ? 1 : 0)));
            initView[0].fVirtualSpace = 0; // no virtual space
            initView[0].fDragDropMove = 1; // enable drag & drop
            initView[0].fVisibleWhitespace = 0;
            // disable splitter



            uint DISABLE_SPLITTER = 2;
            // Flag words passed to Initialize as they stand; trapping mode ORs extra bits into
            // this one.
            uint WIDGET_MARGIN = 1;
            if (trapKeys)
                WIDGET_MARGIN |= 7 << 10;

            hr = icw2.Initialize(DISABLE_SPLITTER, VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Filter, null, null, WIDGET_MARGIN, initView);
        }

        // assign IVsTextLines buffer
        hr = codeWindow.SetBuffer(this.textBuffer as IVsTextLines);
        // A rejected buffer discards the window, so a later call starts over and tries again.
        if (hr != VSConstants.S_OK)
        {
            codeWindow = null;
            return false;
        }

        return this.CreatePaneWindow();
    }

    /// <summary>
    /// Creates the native pane as a child of this control, takes the primary view, subscribes to
    /// its events, subclasses its window and starts the editor session. It needs both codeWindow
    /// and serviceProvider, so the setters and handle creation can call it repeatedly until both
    /// exist. A non-zero paneHandle means it already ran to the pane stage.
    /// </summary>
    private bool CreatePaneWindow()
    {
        if (this.paneHandle != IntPtr.Zero)
            return true;

        if (codeWindow == null || this.serviceProvider == null)
            return false;

        windowPane = codeWindow as IVsWindowPane;
        if (windowPane == null)
            return false;

        // Ensures this control's handle exists, because it becomes the parent of the pane.
        this.CreateControl();

        // set it in the native window
        int hr;

        var winSize = new Microsoft.VisualStudio.OLE.Interop.SIZE[1];
        // Fallback size of 80 by 80 in case GetDefaultSize leaves the array unchanged.
        // OnSizeChanged at the end resizes the pane to the control anyway.
        winSize[0].cx = winSize[0].cy = 80;

        hr = windowPane.SetSite(this.serviceProvider);
        hr = windowPane.GetDefaultSize(winSize);
        hr = windowPane.CreatePaneWindow(this.Handle, 0, 0, winSize[0].cx, winSize[0].cy, out paneHandle);
        // A failed pane creation drops windowPane and leaves paneHandle as returned, so the caller
        // sees false.
        if (hr != VSConstants.S_OK || paneHandle == IntPtr.Zero)
        {
            windowPane = null;
            return false;
        }

        // get primary view
        hr = codeWindow.GetPrimaryView(out textView);
        // Without a view the whole code window is closed, so the next attempt starts again from
        // NewCodeWindow.
        if (hr != VSConstants.S_OK || textView == null)
        {
            this.CloseCodeWindow();
            return false;
        }



        // Returns false when the view offers no IVsTextViewEvents connection point or the advise
        // yields no cookie.
        if (!(this.AdviseConnectionPoint(
            this.textView, typeof(IVsTextViewEvents).GUID, ref textViewEventsCookie)))
        {
            return false;
        }

        // subclass the view window
        viewHandle = textView.GetWindowHandle();
        commandTarget = codeWindow as IOleCommandTarget;
        windowProcDelegate = new WindowProcDelegate(WindowProc);
        // SetWindowLong returns the previous procedure. It is kept for chaining in WindowProc and
        // for restoring on WM_DESTROY.
        IntPtr ptr = SetWindowLong(this.viewHandle, GWL_WNDPROC, this.windowProcDelegate);
        oldWindowProc = ptr;

        // Trapping mode routes shell commands to this object first and feeds every application
        // message through PreFilterMessage for the editor's key bindings.
        if (this.trapKeys)
        {
            var kbCatchSvc = (IVsRegisterPriorityCommandTarget)ComHelper.GetService(
                typeof(SVsRegisterPriorityCommandTarget), this.serviceProvider);
            hr = kbCatchSvc.RegisterPriorityCommandTarget(0, this, out priorityCommandTargetCookie);

            Application.AddMessageFilter(this);

            filterKeys = Microsoft.VisualStudio.Shell.Package.GetGlobalService(
                typeof(SVsFilterKeys)) as IVsFilterKeys2;
        }




        // try to get document
        object pUnk = null;
        // Looks for an IDocument through the user data provider stored by SetData. Without a
        // provider, pUnk stays null and no document is found.
        var guid = typeof(IDocument).GUID;
        if (userDataProvider != null)
        {
            userDataProvider.GetData(ref guid, out pUnk);
        }

        bool fDocView = false;
        IDocumentView docView;
        if (pUnk is IDocument)
        {
            docView = ((IDocument)pUnk).Views[GlobalKeys.TextEditorViewKey];
            // The document counts as owning this view only when its text editor view's Control is
            // this very instance.
            fDocView = docView != null && (object)docView.Control == (object)this;
        }

        // The session receives the document cast to IDebugDocument, which is null if it doesn't
        // implement that interface.
        session = new EditorSession(this,
              textView, pUnk as IDebugDocument, fDocView, this.trapKeys, this.mode);

        // Stores the document on the buffer under the IDocument GUID, and only for the owning
        // view.
        if (fDocView)
            ComHelper.SetData(textBuffer, guid, pUnk);

        // Resizes the new pane to the control's current size.
        this.OnSizeChanged(EventArgs.Empty);
        return true;
    }

    /// <summary>
    /// Undoes CreatePaneWindow. It unsubscribes view events, disposes the session, closes the code
    /// window and destroys the pane, unregisters the priority target and message filter, then
    /// clears the view fields. Errors from Close and DestroyWindow are swallowed so cleanup carries
    /// on, and the buffer itself is left in place.
    /// </summary>
    private void CloseCodeWindow()
    {
        // Runs before textView is cleared below. The cookie is reset even when the unadvise fails.
        this.UnadviseConnectionPoint(this.textView, typeof(IVsTextViewEvents).GUID, ref textViewEventsCookie);

        // disconnect and close viewport
        if (this.codeWindow != null)
        {
            if (session != null)
            {
                session.Dispose();
                session = null;
            }

            try
            {
                codeWindow.Close();
                NativeMethods.DestroyWindow(this.paneHandle);
            }
            catch { }
        }

        // The cookie is only set in trapping mode, so this pairs with the registration in
        // CreatePaneWindow, including removing the message filter added there.
        if (priorityCommandTargetCookie != 0)
        {
            // Unregister the priority command target
            var kbCatchSvc = (IVsRegisterPriorityCommandTarget)ComHelper.GetService(
                typeof(SVsRegisterPriorityCommandTarget), this.serviceProvider);
            kbCatchSvc.UnregisterPriorityCommandTarget(this.priorityCommandTargetCookie);
            this.priorityCommandTargetCookie = 0;

            Application.RemoveMessageFilter(this);
        }

        this.codeWindow = null;
        this.commandTarget = null;
        this.windowPane = null;
        this.textView = null;
        this.windowFrame = null;
        this.paneHandle = IntPtr.Zero;
    }

    #region IExtEditor Members

    /// <summary>
    /// Explicit interface events backed by private delegates. The accessors are synchronized on
    /// this instance so concurrent subscribe and unsubscribe calls don't interleave.
    /// </summary>
    event TextCaretEventHandler ITextEditor.CaretPosChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { caretPosChanged += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { caretPosChanged -= value; }
    }

    event TextMouseEventHandler ITextEditor.MouseAction
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { mouseAction += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { mouseAction -= value; }
    }

    event TextMarkerEventHandler ITextEditor.TextMarkerAdding
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { textMarkerAdding += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { textMarkerAdding -= value; }
    }

    event TextMarkerEventHandler ITextEditor.TextMarkerAdded
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { textMarkerAdded += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { textMarkerAdded -= value; }
    }

    event TextMarkerEventHandler ITextEditor.TextMarkerChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { textMarkerChanged += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { textMarkerChanged -= value; }
    }

    event TextMarkerEventHandler ITextEditor.TextMarkerDeleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { textMarkerDeleted += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { textMarkerDeleted -= value; }
    }

    /// <summary>
    /// These forward to the Control events, so their handlers see what OnTextChanged, OnKeyDown and
    /// OnKeyUp raise, including keys sent through ProcessKey.
    /// </summary>
    event EventHandler ITextEditor.TextChanged
    {
        add { TextChanged += value; }
        remove { TextChanged -= value; }
    }

    event KeyEventHandler ITextEditor.KeyUp
    {
        add { KeyUp += value; }
        remove { KeyUp -= value; }
    }

    event KeyEventHandler ITextEditor.KeyDown
    {
        add { KeyDown += value; }
        remove { KeyDown -= value; }
    }


    /// <summary>
    /// Subclass procedure for the view window. Handled cases return 0 without reaching the original
    /// procedure. Everything else, including WM_DESTROY after the old procedure is restored, goes
    /// on through CallWindowProc.
    /// </summary>
    public int WindowProc(IntPtr hWndParm, int msg, IntPtr wParam, IntPtr lParam)
    {
        switch (msg)
        {
            case WM_DESTROY:
                // Puts the original procedure back before the window goes away, so no later
                // messages reach this delegate.
                NativeMethods.SetWindowLong(this.viewHandle, GWL_WNDPROC, (int)this.oldWindowProc);
                break;
            case WM_SETFOCUS:
                // Marks this editor as ServiceManager's active editor.
                this.ActOnGotFocus(true);
                break;
            case WM_KILLFOCUS:
                // Focus may move to another window that Focused still counts as this editor, such
                // as the pane. The leave is raised only when none of them holds focus.
                if (!this.Focused)
                    this.ActOnGotFocus(false);
                break;
            case WM_LBUTTONDOWN:
            case WM_LBUTTONUP:
                if (this.trapKeys)
                {
                    // The low word of lParam is the client x coordinate. For example, lParam
                    // 0x0032000A gives x = 10, which is swallowed, while x = 40 is passed on.
                    int x = (int)lParam & 65535;
                    if (x < 18)
                        return 0;
                }
                break;
            case WM_LBUTTONDBLCLK:
                // A double-click is consumed only if a MouseAction handler set Handled. The
                // position given is the screen cursor position, not the coordinates in lParam.
                if (this.RaiseMouseAction(new TextMouseEventArgs(MouseButtons.Left, false,
                    true, Control.MousePosition.X, Control.MousePosition.Y)))
                    return 0;
                break;
            case WM_KEYDOWN:
                // Keys are offered to the KeyDown and KeyUp handlers first. A key they mark
                // handled never reaches the editor.
                if (this.ProcessKey((Keys)(int)wParam, false))
                    return 0;
                break;
            case WM_KEYUP:
                if (this.ProcessKey((Keys)(int)wParam, true))
                    return 0;
                break;
        }

        return NativeMethods.CallWindowProc(this.oldWindowProc, hWndParm, msg, wParam, lParam);
    }

    /// <summary>
    /// Returns false when nobody subscribed. Otherwise it returns whatever Handled value the
    /// handlers left on the arguments.
    /// </summary>
    public bool RaiseMouseAction(TextMouseEventArgs ev)
    {
        if (this.mouseAction != null)
        {
            this.mouseAction.Invoke(this, ev);
            return ev.Handled;
        }
        return false;
    }

    /// <summary>
    /// Wraps the virtual key in KeyEventArgs, raises the matching Control event and returns
    /// Handled.
    /// </summary>
    public bool ProcessKey(Keys key, bool isKeyUp)
    {
        KeyEventArgs keyEventArgs = new KeyEventArgs(key);

        if (isKeyUp)
            OnKeyUp(keyEventArgs);
        else
            this.OnKeyDown(keyEventArgs);
        return keyEventArgs.Handled;
    }

    /// <summary>
    /// Keeps the text in cachedText so Text still answers after teardown, then drops buffer events,
    /// the code window and the document. Text must be read first, because once the buffer is gone
    /// GetText returns cachedText.
    /// </summary>
    public void ReleaseResources()
    {
        this.cachedText = this.Text;
        // UnadviseBufferEvents nulls textBuffer, so the SetTextBuffer(null) call below finds the
        // same reference and returns at once.
        this.UnadviseBufferEvents();
        this.CloseCodeWindow();

        this.document = null;

        this.SetTextBuffer(null);
    }

    /// <summary>
    /// Returns true when already advised, meaning the cookie is non-zero. Returns false when the
    /// source is null or has no such connection point; otherwise it advises this object and reports
    /// whether a cookie came back.
    /// </summary>
    private bool AdviseConnectionPoint(object source, Guid iid, ref uint cookie)
    {
        if (source == null)
            return false;
        if (cookie != 0)
            return true;

        var container = source as IConnectionPointContainer;
        if (container == null)
            return false;

        IConnectionPoint point = null;
        container.FindConnectionPoint(ref iid, out point);
        if (point == null)
            return false;

        point.Advise(this, out cookie);
        return cookie != 0;
    }

    /// <summary>
    /// Best-effort unadvise: any COM error is ignored and the cookie is always reset in finally.
    /// Afterwards the field reads as not advised whatever happened.
    /// </summary>
    private void UnadviseConnectionPoint(object source, Guid iid, ref uint cookie)
    {
        try
        {
            try
            {
                if (source != null && cookie != 0)
                {
                    var container = source as IConnectionPointContainer;
                    if (container != null)
                    {
                        IConnectionPoint point = null;
                        container.FindConnectionPoint(ref iid, out point);
                        if (point != null)
                            point.Unadvise(cookie);
                    }
                }
            }
            catch { }
        }
        finally
        {
            cookie = 0;
        }
    }

    /// <summary>
    /// Asks the code window's command target about one command. It counts only when the call
    /// succeeds and the command is both supported and enabled; without a command target the query
    /// fails and the result is false.
    /// </summary>
    private bool CanExec(Guid group, int cmdId)
    {
        Guid guid = group;
        OLECMD[] cmds = new OLECMD[1];
        cmds[0].cmdID = (uint)cmdId;
        cmds[0].cmdf = 0;
        int hr = QueryCommandTarget(ref guid, 1, cmds, IntPtr.Zero);
        if (hr == VSConstants.S_OK &&
            (cmds[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) != 0 &&
            (cmds[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0)
            return true;
        return false;
    }

    /// <summary>
    /// Runs a command with no input or output arguments. Returns true only for S_OK.
    /// </summary>
    private bool Exec(Guid group, int cmdId)
    {
        Guid guid = group;
        int hr = ExecOnCommandTarget(ref guid, (uint)cmdId, 0, IntPtr.Zero, IntPtr.Zero);
        if (hr == VSConstants.S_OK)
            return true;
        return false;
    }

    /// <summary>
    /// Gaining focus makes this the active editor. Losing focus raises Leave only when none of the
    /// editor's windows still has focus.
    /// </summary>
    private void ActOnGotFocus(bool gotFocus)
    {
        if (gotFocus)
        {
            ServiceManager.TextEditors.ActiveEditor = this;
            return;
        }

        if (!this.Focused)
            OnLeave(EventArgs.Empty);
    }

    /// <summary>
    /// Rebuilds highlight markers from the parser's contours. Old markers are always cleared first;
    /// new ones appear only when the HighlightSelects option is on, the parser is an
    /// ISqlSyntaxParser and there are at least two contours.
    /// </summary>
    private void HighlightContours()
    {
        this.ClearHighlight();

        if (!(bool)ServiceManager.Options.GetValue("HighlightSelects"))
            return;
        if (!(this.parser is ISqlSyntaxParser))
            return;

        IList contours = ((ISqlSyntaxParser)this.parser).Contours;
        // A single contour gets no highlight: a Count of 1 returns here, while a Count of 2 marks
        // both ranges.
        if (contours == null || contours.Count <= 1)
            return;
        if (this.GetTextBuffer() == null)
            return;

        var lines = this.textBuffer as IVsTextLines;
        if (lines == null)
            return;

        var markers = new IVsTextLineMarker[1];
        foreach (IRange range in contours)
        {
            // Each range maps Y to line and X to column. A range the buffer rejects leaves
            // markers[0] null and is skipped.
            lines.CreateLineMarker(4, range.StartPoint.Y, range.StartPoint.X,
                range.EndPoint.Y, range.EndPoint.X, null, markers);
            if (markers[0] != null)
            {
                markers[0].SetBehavior(0);
                markers[0].SetVisualStyle(256);
                if (this.highlightMarkers == null)
                    this.highlightMarkers = new ArrayList();
                this.highlightMarkers.Add(markers[0]);
            }
            // Cleared so a failed call on the next range cannot add the previous marker a second
            // time.
            markers[0] = null;
        }
    }

    /// <summary>
    /// Invalidates each marker, then drops the list so highlightMarkers is null again and the next
    /// highlight starts fresh.
    /// </summary>
    private void ClearHighlight()
    {
        if (this.highlightMarkers != null)
        {
            foreach (IVsTextLineMarker marker in this.highlightMarkers)
                marker.Invalidate();
            this.highlightMarkers.Clear();
            this.highlightMarkers = null;
        }
    }

    private void SetHighlight(bool highlight)
    {
        if (highlight)
        {
            this.HighlightContours();
            return;
        }
        this.ClearHighlight();
    }

    /// <summary>
    /// Both handlers are subscribed in the Parser setter and keep highlights in step with reparses
    /// and option changes.
    /// </summary>
    private void OnTextReparsed(object sender, EventArgs e)
    {
        this.HighlightContours();
    }

    private void OnOptionsChanged(object sender, EventArgs e)
    {
        bool highlight = (bool)ServiceManager.Options.GetValue("HighlightSelects");
        this.SetHighlight(highlight);
    }


    /*
    IMessageFilter Members */
    public bool PreFilterMessage(ref Message m)
    {
        // Only active in trapping mode, where filterKeys is fetched, and only while the editor
        // holds focus. All other messages flow on unchanged.
        if (this.filterKeys == null || !this.Focused)
            return false;

        // Double-clicks go to MouseAction first and are consumed if a handler set Handled.
        if (m.Msg == WM_LBUTTONDBLCLK)
            if (RaiseMouseAction(new TextMouseEventArgs(MouseButtons.Left, false, true,
                Control.MousePosition.X,
                Control.MousePosition.Y)))
                return true;

        // Repacks the message for the shell's key translation, using the text editor's keyboard
        // scope.
        MSG[] win32Message = new MSG[1];
        win32Message[0].hwnd = m.HWnd;
        win32Message[0].lParam = m.LParam;
        win32Message[0].wParam = m.WParam;
        win32Message[0].message = (uint)m.Msg;

        Guid guid;
        uint nCmdID;
        int iMsgWainingTranslation;
        int startsChord;
        int ret = filterKeys.TranslateAcceleratorEx(win32Message,
            (uint)(__VSTRANSACCELEXFLAGS.VSTAEXF_AllowModalState |
            __VSTRANSACCELEXFLAGS.VSTAEXF_UseTextEditorKBScope),
            0,
            (Guid[])null,
            out guid,
            out nCmdID,
            out iMsgWainingTranslation,
            out startsChord);

        if (ret != VSConstants.S_OK)
            return false;
        // A failing HRESULT lets the message continue. Otherwise it is consumed only when
        // iMsgWainingTranslation comes back non-zero.
        return iMsgWainingTranslation != 0;

    }

    /// <summary>
    /// Line attribute changes are ignored; only text changes are forwarded.
    /// </summary>
    public void OnChangeLineAttributes(int iFirstLine, int iLastLine)
    {
    }

    /// <summary>
    /// Each buffer change notification raises the control's TextChanged once, however many lines
    /// the change covered.
    /// </summary>
    public void OnChangeLineText(
        TextLineChange[] pTextLineChangeArray,
        int fLast)
    {
        this.OnTextChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Reports only the new caret line to CaretPosChanged; the column is not passed.
    /// </summary>
    public void OnChangeCaretLine(IVsTextView pView, int iNewLine, int iOldLine)
    {
        if (this.caretPosChanged != null)
            this.caretPosChanged.Invoke(this, new TextCaretEventArgs(iNewLine));
    }

    /// <summary>
    /// Received but not acted on. Focus is tracked through WindowProc instead.
    /// </summary>
    public void OnChangeScrollInfo(IVsTextView pView, int iBar, int iMinUnit,
                                         int iMaxUnits, int iVisibleUnits, int iFirstVisibleUnit)
    {
    }

    public void OnSetFocus(IVsTextView pView)
    {
    }

    public void OnKillFocus(IVsTextView pView)
    {
    }

    public void OnSetBuffer(IVsTextView pView, IVsTextLines pBuffer)
    {
    }

    /// <summary>
    /// Answers known GUIDs from the editor's fields, and asking for the code window or IVsTextLines
    /// builds them on demand. A known key returns S_OK even when its field is null. Any other key
    /// is looked up in userData and gives E_FAIL with null when absent.
    /// </summary>
    public int GetData(ref Guid pguidKey, out object pvtData)
    {
        pvtData = null; // assume failure

        if (pguidKey == typeof(IVsWindowFrame).GUID)
            pvtData = this.windowFrame;
        else if (pguidKey == typeof(IVsWindowPane).GUID)
            pvtData = windowPane;
        else if (pguidKey == typeof(IVsTextView).GUID)
            pvtData = textView;
        else if (pguidKey == typeof(IVsCodeWindow).GUID)
            pvtData = this.GetCodeWindow();
        else if (pguidKey == typeof(IVsTextLines).GUID)
            pvtData = this.GetTextBuffer() as IVsTextLines;
        else if (pguidKey == typeof(IOleCommandTarget).GUID)
            pvtData = commandTarget;
        else if (pguidKey == typeof(IOleServiceProvider).GUID)
            pvtData = this.serviceProvider;
        else if (pguidKey == typeof(IVsUserData).GUID)
            pvtData = this.userDataProvider;
        else if (pguidKey == GlobalKeys.WindowHandleKey)
            pvtData = this.paneHandle;
        else if (pguidKey == GlobalKeys.EditorKey)
            pvtData = this;
        else if (pguidKey == GlobalKeys.ParserKey)
            pvtData = this.parser;
        else
        {
            // do carefull hashtable use for undocumented user data
            if ((this.userData != null) && (this.userData.ContainsKey(pguidKey)))
                pvtData = this.userData[pguidKey];
            else
                return VSConstants.E_FAIL;
        }

        return VSConstants.S_OK;
    }

    /// <summary>
    /// Routes known GUIDs to the setters, so buffer and provider changes rebuild the window. The
    /// IDocument lookup in CreatePaneWindow only works if the IVsUserData entry is set before the
    /// pane is built. Any other key replaces its userData entry.
    /// </summary>
    public int SetData(ref Guid pguidKey, object pvtData)
    {
        if (pguidKey == typeof(IVsTextLines).GUID)
            this.SetTextBuffer(pvtData as IVsTextBuffer);
        else if (pguidKey == typeof(IVsWindowFrame).GUID)
            this.windowFrame = pvtData as IVsWindowFrame;
        else if (pguidKey == typeof(IOleServiceProvider).GUID)
            this.SetServiceProvider(pvtData as IOleServiceProvider);
        else if (pguidKey == typeof(IVsUserData).GUID)
        {
            // Re-runs OnGotFocus when already focused, which hands focus on to the pane again.
            this.userDataProvider = pvtData as IVsUserData;
            // update native control size if required
            if (this.Focused)
                OnGotFocus(EventArgs.Empty);
        }
        else if (pguidKey == GlobalKeys.ParserKey)
            this.parser = pvtData;
        else
        {
            // do carefull hashtable use for undocumented user data
            if (userData == null) userData = new Hashtable();

            // remove, re-add
            userData.Remove(pguidKey);
            // Removing first makes this a replace, because Hashtable.Add throws on a duplicate
            // key.
            userData.Add(pguidKey, pvtData);
        }

        return VSConstants.S_OK;
    }
    #endregion


    /// <summary>
    /// Detaches from the options and reparse events that the Parser setter attached, so those
    /// sources stop calling into a disposed control.
    /// </summary>
    protected override void Dispose(bool bDisposing)
    {
        if (bDisposing && this.parser is ISqlSyntaxParser)
        {
            if ((ServiceManager.Instance != null) &&
                (ServiceManager.Options != null))
            {
                ServiceManager.Options.OptionsChanged -=
                    new EventHandler(OnOptionsChanged);
            }
            ((ISqlSyntaxParser)this.parser).TextReparsed -=
                new EventHandler(OnTextReparsed);
        }
        base.Dispose(bDisposing);
    }

    /// <summary>
    /// Counts the editor as focused when the Win32 focus is on the view, the pane or this control,
    /// or when the view has expansion UI active. It is false once disposed or before the handle
    /// exists. Exec, QueryStatus and PreFilterMessage all depend on it.
    /// </summary>
    public override bool Focused
    {
        get
        {
            if ((this.IsDisposed) || (!this.IsHandleCreated))
                return false;

            IntPtr hWnd = NativeMethods.GetFocus();
            if ((viewHandle == hWnd) || (paneHandle == hWnd) || (Handle == hWnd))
                return true;

            var textView2 = this.textView as IVsTextViewEx;
            // an active expansion UI keeps the editor focused
            if (textView2 != null && textView2.IsExpansionUIActive() == VSConstants.S_OK)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// In trapping mode every key is treated as input for this control rather than used by the form
    /// for dialog navigation.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        if (this.trapKeys)
            return true;
        return base.IsInputKey(keyData);
    }

    /// <summary>
    /// Same rule for characters in trapping mode.
    /// </summary>
    protected override bool IsInputChar(char charCode)
    {
        if (this.trapKeys)
            return true;
        return base.IsInputChar(charCode);
    }

    /// <summary>
    /// The handle is the last prerequisite for the code window. In trapping mode the package's
    /// service provider is set here, and that is what builds the pane.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        this.NewCodeWindow();
        this.CreatePaneWindow();
        base.OnHandleCreated(e);

        if (this.trapKeys)
            this.SetServiceProvider(DbToolsPackage.Instance.VsServiceProvider);
    }

    /// <summary>
    /// Tears everything down when the handle goes away; the text remains available through
    /// cachedText.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
        base.OnHandleDestroyed(e);
        this.ReleaseResources();
    }

    /// <summary>
    /// Keeps the pane filling the whole control at every size change.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        if (paneHandle != IntPtr.Zero)
            NativeMethods.SetWindowPos(paneHandle, IntPtr.Zero, 0, 0, Width, Height, SWP_NOZORDER);
    }

    /// <summary>
    /// Hands Windows focus on to the pane so typing reaches the editor.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);

        if (paneHandle != IntPtr.Zero)
            NativeMethods.SetFocus(paneHandle);
    }

    /// <summary>
    /// Swapping parsers moves the option and reparse subscriptions and the highlights from the old
    /// parser to the new one; assigning the same reference does nothing. For an ISqlSyntaxParser
    /// the parser and a clone of it are also stored on the buffer, so such a parser must implement
    /// ICloneable.
    /// </summary>
    object ITextEditor.Parser
    {
        get { return this.parser; }
        set
        {
            if (this.parser != value)
            {
                if (this.parser is ISqlSyntaxParser)
                {
                    if ((ServiceManager.Instance != null) &&
                        (ServiceManager.Options != null))
                    {
                        ServiceManager.Options.OptionsChanged -=
                            new EventHandler(OnOptionsChanged);
                    }

                    ((ISqlSyntaxParser)this.parser).TextReparsed -=
                        new EventHandler(OnTextReparsed);
                    this.ClearHighlight();
                }

                this.parser = value;

                if (this.parser is ISqlSyntaxParser)
                {
                    ServiceManager.Options.OptionsChanged +=
                        new EventHandler(OnOptionsChanged);
                    ((ISqlSyntaxParser)this.parser).TextReparsed +=
                        new EventHandler(OnTextReparsed);
                    this.HighlightContours();

                    // update code-window prop / doc-data
                    ComHelper.SetData(this.GetTextBuffer(), GlobalKeys.ParserKey, this.parser);
                    // The clone, not the live parser, is what is stored under HighlightContourKey.
                    ComHelper.SetData(this.GetTextBuffer(), GlobalKeys.HighlightContourKey,
                        ((ICloneable)this.parser).Clone());

                }
            }
        }
    }

    /// <summary>
    /// Stores the flag and, when a buffer exists, sets IsShowNavBar on the BufferSettings read back
    /// from BufferSettingsKey.
    /// </summary>
    bool ITextEditor.ShowNavigationBar
    {
        get { return this.showNavigationBar; }
        set
        {
            this.showNavigationBar = value;

            if (this.GetTextBuffer() != null)
            {
                BufferSettings data2 = (BufferSettings)ComHelper.GetData(
                    this.textBuffer, GlobalKeys.BufferSettingsKey);
                data2.IsShowNavBar = this.showNavigationBar;
            }
        }
    }

    /// <summary>
    /// Edits the pane's window styles. None clears WS_BORDER and WS_EX_CLIENTEDGE, FixedSingle
    /// keeps only WS_BORDER, and Fixed3D sets both. The field starts as Fixed3D, so assigning
    /// Fixed3D first changes nothing.
    /// </summary>
    BorderStyle ITextEditor.BorderStyle
    {
        get
        {
            return this.borderStyle;
        }
        set
        {
            if (this.borderStyle != value)
            {
                var num = NativeMethods.GetWindowLong(this.paneHandle, GWL_STYLE);
                var num2 = NativeMethods.GetWindowLong(this.paneHandle, GWL_EXSTYLE);
                if (value == BorderStyle.None)
                {
                    num &= ~WS_BORDER;
                    num2 &= ~WS_EX_CLIENTEDGE;
                }
                else if (value == BorderStyle.FixedSingle)
                {
                    num |= WS_BORDER;
                    num2 &= ~WS_EX_CLIENTEDGE;
                }
                else if (value == BorderStyle.Fixed3D)
                {
                    num |= WS_BORDER;
                    num2 |= WS_EX_CLIENTEDGE;
                }
                NativeMethods.SetWindowLong(this.paneHandle, GWL_STYLE, num);
                NativeMethods.SetWindowLong(this.paneHandle, GWL_EXSTYLE, num2);


                this.borderStyle = value;

            }
        }
    }

    ICommandBar ITextEditor.PopupMenu
    {
        get { return this.popupMenu; }
        set { this.popupMenu = value; }
    }

    string ITextEditor.HelpKeyword
    {
        get { return this.helpKeyword; }
        set { this.helpKeyword = value; }
    }

    /// <summary>
    /// Empty means no buffer, or one line of length zero. Two blank lines count as not empty
    /// because the line count is 2.
    /// </summary>
    bool ITextEditor.IsEmpty
    {
        get
        {
            if (this.textBuffer == null)
                return true;

            int iLineCount = 0;
            int num2 = 0;

            (this.textBuffer as IVsTextLines).GetLineCount(out iLineCount);
            if (iLineCount > 1)
                return false;

            (this.textBuffer as IVsTextLines).GetLengthOfLine(0, out num2);
            if (num2 > 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Reads and writes the BSF_MODIFIED bit of the buffer state flags. The setter keeps every
    /// other flag and does nothing if reading the flags fails.
    /// </summary>
    bool ITextEditor.Modified
    {
        get
        {
            if (this.textBuffer == null)
                return false;

            uint flags = 0;
            (this.textBuffer as IVsTextLines).GetStateFlags(out flags);
            if ((flags & (uint)BUFFERSTATEFLAGS.BSF_MODIFIED) == 0)
                return false;

            return true;
        }

        set
        {
            if (this.GetTextBuffer() == null)
                return;
            int hr;

            uint flags = 0;
            hr = (this.textBuffer as IVsTextLines).GetStateFlags(out flags);
            if (hr != 0) return;

            if (value)
                flags |= (uint)BUFFERSTATEFLAGS.BSF_MODIFIED;
            else
                flags &= ~((uint)BUFFERSTATEFLAGS.BSF_MODIFIED);
            hr = (this.textBuffer as IVsTextLines).SetStateFlags(flags);
        }
    }

    /// <summary>
    /// Same pattern for the BSF_FILESYS_READONLY bit; other flags are kept as read.
    /// </summary>
    bool ITextEditor.ReadOnly
    {
        get
        {
            if (this.textBuffer == null)
                return false;

            uint flags = 0;
            (this.textBuffer as IVsTextLines).GetStateFlags(out flags);
            if ((flags & (uint)BUFFERSTATEFLAGS.BSF_FILESYS_READONLY) == 0)
                return false;

            return true;
        }

        set
        {
            if (this.GetTextBuffer() == null)
                return;

            int hr;

            uint flags = 0;
            hr = (this.textBuffer as IVsTextLines).GetStateFlags(out flags);
            if (hr != 0)
                return;

            if (value)
                flags |= (uint)(BUFFERSTATEFLAGS.BSF_FILESYS_READONLY);
            else
                flags &= ~(uint)(BUFFERSTATEFLAGS.BSF_FILESYS_READONLY);

            hr = (this.textBuffer as IVsTextLines).SetStateFlags(flags);
        }
    }

    /// <summary>
    /// Both ask the code window's command target, so they are false until the view exists.
    /// </summary>
    bool ITextEditor.CanUndo { get { return CanExec(VsMenus.guidStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Undo); } }

    bool ITextEditor.CanRedo { get { return CanExec(VsMenus.guidStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Redo); } }

    /// <summary>
    /// Gets or sets the JallaRel.DbTools.IDocument object mapped to the text editor.
    /// </summary>
    IDocument ITextEditor.Document
    {
        get { return this.document; }
        set { this.document = value; }
    }

    /// <summary>
    /// Gets the total number of text lines in the underlying text buffer.
    /// </summary>
    int ITextEditor.LineCount
    {
        // Zero when there is no buffer.
        get
        {
            int ln = 0;
            if (this.textBuffer != null)
                (textBuffer).GetLineCount(out ln);

            return ln;
        }
    }

    /// <summary>
    /// Text goes straight to the buffer instead of Control's own text storage.
    /// </summary>
    public override string Text
    {
        get { return this.GetText(); }
        set { this.SetText(value); }
    }

    /// <summary>
    /// Copies the whole text stream into unmanaged memory and converts it. It returns cachedText
    /// without a buffer, and an empty string if the buffer isn't a text stream or a call fails.
    /// </summary>
    public string GetText()
    {
        if (this.textBuffer == null)
            return this.cachedText;

        int hr;
        string str = string.Empty;

        var stream = this.textBuffer as IVsTextStream;
        if (stream != null)
        {
            // lock text stream to read text
            lock (stream)
            {
                // get stream size
                int num;
                hr = stream.GetSize(out num);

                // allocate block of memory large enough
                if (hr == VSConstants.S_OK)
                {
                    // num counts UTF-16 characters, and one extra character leaves room for the
                    // terminator; 10 characters need (10 + 1) * 2 = 22 bytes.
                    var ptr = Marshal.AllocHGlobal((num + 1) * 2);
                    try
                    {
                        if (ptr != IntPtr.Zero)
                        {
                            // return entire stream of text
                            hr = stream.GetStream(0, num, ptr);
                            if (hr == VSConstants.S_OK)
                            {
                                // Writes the terminator at byte offset num * 2, so PtrToStringUni
                                // stops exactly at the end of the copied text.
                                Marshal.WriteInt16(ptr, num * 2, 0);
                                str = Marshal.PtrToStringUni(ptr);
                            }
                        }
                    }
                    finally
                    {
                        // Freed in finally so a failing GetStream doesn't leak the block.
                        Marshal.FreeHGlobal(ptr);
                    }
                }
            }
        }

        return str;
    }

    public void SetText(string value)
    {
        // Null, an empty string before the first assignment, or text equal to the current Text
        // returns early here.
        if ((value == null) || ((value == string.Empty) && !this.contentInitialized) || (value == this.Text))
            return;

        int hr = VSConstants.E_FAIL;

        // When IsSctipTipVisible reports true, ShowSingleTip(false) runs before the change and
        // ShowSingleTip(true) after it.
        var hideSignatureTip = this.IsSctipTipVisible();
        if (hideSignatureTip)
            ShowSingleTip(false);

        // if this is the initial assignment, then set the initial content
        if (!this.contentInitialized)
        {
            // Initial content doesn't raise TextChanged from this method.
            hr = this.GetTextBuffer().InitializeContent(value, value.Length);
            this.contentInitialized = true;
        }

        // hr is still E_FAIL for every call after the first, so this branch is the normal update
        // path; a failed initialization also falls through to it.
        if (hr != VSConstants.S_OK)
        {
            hr = this.textBuffer.LockBuffer();
            int hmem = 0;
            // The current size is used as the replaced length, so the new text replaces
            // everything; then the data is reloaded and TextChanged raised.
            hr = (this.textBuffer as IVsTextStream).GetSize(out hmem);

            var strBSTR = System.Runtime.InteropServices.Marshal.StringToBSTR(value);
            hr = (this.textBuffer as IVsTextStream).ReplaceStream(0, hmem, strBSTR, value.Length);
            System.Runtime.InteropServices.Marshal.FreeBSTR(strBSTR);

            // Reload
            hr = (this.textBuffer as IVsPersistDocData).ReloadDocData(2);
            this.textBuffer.UnlockBuffer();
            OnTextChanged(EventArgs.Empty);
        }

        if (textView != null)
            hr = textView.SetCaretPos(0, 0);

        if (hideSignatureTip)
            ShowSingleTip(true);
    }


    /// <summary>
    /// Gets a collection containing the text markers in the text editor window.
    /// </summary>
    ITextMarkerCollection ITextEditor.TextMarkers
    {
        // Created on first access and reused afterwards.
        get
        {
            if (this.textMarkers == null)
                this.textMarkers = new VsTextMarkerCollection(this);
            return this.textMarkers;
        }
    }

    /// <summary>
    /// Empty string when there is no view.
    /// </summary>
    string ITextEditor.SelectedText
    {
        get
        {
            string text = string.Empty;

            if (this.textView != null)
                this.textView.GetSelectedText(out text);

            return text;
        }
    }

    Rectangle ITextEditor.SelectionRect
    {
        get
        {
            var rect = new Rectangle();
            if (this.textView != null)
            {
                // get the selection

                int endLine = 0, beginCol = 0, endCol = 0, beginLine;
                var hr = this.textView.GetSelection(out beginLine, out beginCol, out endLine, out endCol);
                if (hr >= 0)
                {
                    rect.X = beginCol;
                    rect.Y = beginLine;
                    rect.Width = endCol - beginCol;
                    rect.Height = endLine - beginLine;
                }
            }

            return rect;
        }

        // Top and Left are the start line and column, Bottom and Right the end, matching the
        // getter. The span is selected in stream mode and scrolled into view.
        set
        {
            if (this.textView != null)
            {
                // select the text
                this.textView.SetSelectionMode(TextSelMode.SM_STREAM);
                this.textView.SetSelection(value.Top, value.Left, value.Bottom, value.Right);

                var span = new TextSpan();
                span.iStartLine = value.Top;
                span.iStartIndex = value.Left;
                span.iEndLine = value.Bottom;
                span.iEndIndex = value.Right;

                this.textView.EnsureSpanVisible(span);
            }
        }
    }

    /// <summary>
    /// Only NewCodeWindow reads this, so it affects code windows created afterwards.
    /// </summary>
    bool ITextEditor.ShowIndicatorMargin
    {
        get { return this.showIndicatorMargin; }
        set { this.showIndicatorMargin = value; }
    }

    /// <summary>
    /// Undoes the last operation if possible.
    /// </summary>
    public void Undo()
    {
        // Runs only when the command is currently enabled.
        if (!CanUndo)
            return;
        Exec(VsMenus.guidStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Undo);
    }

    /// <summary>
    /// Reverses the effect of an undo operation.
    /// </summary>
    public void Redo()
    {
        // Same guard as Undo, against the Redo command.
        if (!CanRedo)
            return;
        Exec(VsMenus.guidStandardCommandSet97, (int)VSConstants.VSStd97CmdID.Redo);
    }

    /// <summary>
    /// Appends the specified text to the end of the contents of the text editor window.
    /// </summary>
    /// <param name="text">The text to append.</param>
    public void Append(string text)
    {
        // Nothing happens for null or empty text or without a buffer. The text is inserted at the
        // last line index under a buffer lock; if locking fails nothing is inserted, and the BSTR
        // is freed either way.
        if (this.GetTextBuffer() == null || text == null || text == string.Empty)
            return;

        // 
        // Lock the text buffer
        // 
        var strBSTR = System.Runtime.InteropServices.Marshal.StringToBSTR(text);
        if (strBSTR != IntPtr.Zero)
        {
            var hr = textBuffer.LockBuffer();
            if (hr == VSConstants.S_OK)
            {
                // 
                // Get end of current content
                // 
                int line, col;
                // GetLastLineIndex gives the end position, and replacing the empty span there
                // inserts the text.
                hr = (textBuffer as IVsTextLines).GetLastLineIndex(out line, out col);
                if (hr == VSConstants.S_OK)
                {
                    // 
                    // Append text
                    // 
                    bool hideSignatureTip = this.IsSctipTipVisible();
                    if (hideSignatureTip)
                        ShowSingleTip(false);

                    TextSpan[] span = new TextSpan[1];
                    hr = (textBuffer as IVsTextLines).ReplaceLines(line, col, line, col,
                            strBSTR, text.Length, span);

                    if (hideSignatureTip)
                        ShowSingleTip(true);
                }

                // 
                // Unlock Text Buffer
                // 
                hr = textBuffer.UnlockBuffer();
            }
            System.Runtime.InteropServices.Marshal.FreeBSTR(strBSTR);
        }
    }

    /// <summary>
    /// Creates a new text marker in the text editor.
    /// </summary>
    /// <param name="type">The JallaRel.DbTools.TextMarkerType value specifying the type of the text marker.</param>
    /// <param name="rect">The System.Drawing.Rectangle structure specifying the location in the text editor field to create the marker.</param>
    public ITextMarker CreateTextMarker(TextMarkerType type, Rectangle rect)
    {
        // The rectangle gives Y and X as start line and column, Bottom and Right as the end. The
        // VsTextMarker is passed as the marker client and then receives the native marker as its
        // Id; failure throws, success adds it to the collection.
        var marker = new VsTextMarker(this.TextMarkers as VsTextMarkerCollection);

        var markers = new IVsTextLineMarker[1];
        int hr = (this.GetTextBuffer() as IVsTextLines).CreateLineMarker(
            VsTextMarker.MarkerTypeToEnum(type),
            rect.Y,
            rect.X,
            rect.Bottom,
            rect.Right,
            marker,
            markers);

        if ((hr != VSConstants.S_OK) || (markers[0] == null))
            throw new Exception("Failed to create marker!");

        marker.Id = markers[0];
        marker.MarkerType = type;
        (this.TextMarkers as IList).Add(marker);
        return marker;
    }

    /// <summary>
    /// Inserts an XML code snippet at the current selection.
    /// </summary>
    /// <param name="code">The path of a valid XML code snippet file.</param>
    public void InsertCodeSnippet(object code)
    {
        // Only a string path is accepted. It returns quietly if the SQL language service, its
        // source for this view or the expansion provider is missing, or if the file can't be
        // loaded, in which case the error is logged.
        if (!(code is string))
            return;
        var filename = (string)code;

        // Get the source for the view
        var lservice = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SqlLanguageService)) as Microsoft.VisualStudio.Package.LanguageService;
        if (lservice == null)
        {
            return;
        }
        var source = lservice.GetSource(this.textView);
        if (source == null)
        {
            return;
        }

        // Get the expansion service (from the language service via source)
        var exService = source.GetExpansionProvider();
        if (exService == null)
        {
            return;
        }



        // Right and Bottom give end column and line, because the rectangle holds start plus
        // differences; X=4 with Width=5 ends at index 9.
        var selectedRect = this.SelectionRect;
        var targetSpan = new Microsoft.VisualStudio.TextManager.Interop.TextSpan();
        targetSpan.iStartIndex = selectedRect.X;
        targetSpan.iStartLine = selectedRect.Y;
        targetSpan.iEndIndex = selectedRect.Right;
        targetSpan.iEndLine = selectedRect.Bottom;


        var xDoc = new System.Xml.XmlDocument();
        // A null resolver keeps Load from fetching external resources referenced by the file.
        xDoc.XmlResolver = null;
        try
        {
            xDoc.Load(filename);
        }
        catch (Exception ex)
        {
            ErrorLog.Write(ex);
            return;
        }

        // Only the first CodeSnippet element is inserted.
        var snippetNode = xDoc.GetElementsByTagName("CodeSnippet")[0];


        var xmlSnippet = snippetNode as XmlElement;

        // insert the expansion
        exService.InsertSpecificExpansion(textView, xmlSnippet, targetSpan, filename);
    }

    /// <summary>
    /// Gets the text at the specified line in the text editor output.
    /// </summary>
    /// <param name="line">The line which text to be retrieved.</param>
    public string GetLine(int line)
    {
        // Returns an empty string for an empty line or when the length query fails.
        int hr;
        int cchLineLength;
        string text = string.Empty;

        hr = this.textBuffer.GetLengthOfLine(line, out cchLineLength);
        if ((hr == VSConstants.S_OK) && (cchLineLength > 0))
            hr = (textBuffer as IVsTextLines).GetLineText(line, 0, line, cchLineLength, out text);

        return text;
    }

    /// <summary>
    /// Positions the caret at the specified character position in the text.
    /// </summary>
    /// <param name="offset">A value specifying the absolute character position to position the caret at.</param>
    public void GotoOffset(int offset)
    {
        // Converts an absolute character position to line and column through the buffer. If that
        // fails, or there is no buffer or view, the caret stays where it was.
        if ((this.textBuffer == null) || (this.textView == null))
            return;

        // translate offset to line, index
        int hr;
        int line, col;
        hr = (textBuffer as IVsTextLines).GetLineIndexOfPosition(offset, out line, out col);
        if (hr != VSConstants.S_OK)
            return;

        // position the caret
        hr = this.textView.SetCaretPos(line, col);
    }

    /// <summary>
    /// Raises the TextMarkerAdding event.
    /// </summary>
    /// <param name="ev">The marker being added.</param>
    public void OnMarkerAdding(VsTextMarker ev)
    {
        // Each marker event wraps the marker in a new TextMarkerEventArgs with this editor as
        // sender, and does nothing without subscribers.
        if (this.textMarkerAdding != null)
            this.textMarkerAdding.Invoke(this, new TextMarkerEventArgs(ev));
    }

    /// <summary>
    /// Raises the TextMarkerAdded event.
    /// </summary>
    /// <param name="ev">The marker that was added.</param>
    public void OnMarkerAdded(VsTextMarker ev)
    {
        if (this.textMarkerAdded != null)
            this.textMarkerAdded.Invoke(this, new TextMarkerEventArgs(ev));
    }

    /// <summary>
    /// Raises the TextMarkerDeleted event.
    /// </summary>
    /// <param name="ev">The marker that was deleted.</param>
    public void OnMarkerDeleted(VsTextMarker ev)
    {
        if (this.textMarkerDeleted != null)
            this.textMarkerDeleted.Invoke(this, new TextMarkerEventArgs(ev));
    }

    /// <summary>
    /// Raises the TextMarkerChanged event.
    /// </summary>
    /// <param name="ev">The marker that was changed.</param>
    public void OnMarkerChanged(VsTextMarker ev)
    {
        if (this.textMarkerChanged != null)
            this.textMarkerChanged.Invoke(this, new TextMarkerEventArgs(ev));
    }

    /// <summary>
    /// Replaces the span from startPoint to endPoint, Y as line and X as column, under a buffer
    /// lock. If locking fails the text is unchanged, and the BSTR is still freed.
    /// </summary>
    public void ReplaceText(System.Drawing.Point startPoint, System.Drawing.Point endPoint, string text)
    {
        int hr = VSConstants.E_FAIL;

        var strBSTR = System.Runtime.InteropServices.Marshal.StringToBSTR(text);
        if (strBSTR != IntPtr.Zero)
        {
            hr = this.textBuffer.LockBuffer();
            if (hr == VSConstants.S_OK)
            {
                TextSpan[] tp = new TextSpan[1];
                hr = (GetTextBuffer() as IVsTextLines).ReplaceLines(startPoint.Y, startPoint.X, endPoint.Y, endPoint.X, strBSTR, text.Length, tp);
                this.textBuffer.UnlockBuffer();
            }
            System.Runtime.InteropServices.Marshal.FreeBSTR(strBSTR);
        }
    }

    /// <summary>
    /// Clipboard availability follows the standard 2K command state reported by the code window.
    /// </summary>
    bool IClipboardUser.CanCopy { get { return CanExec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.COPY); } }

    bool IClipboardUser.CanCut { get { return CanExec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.CUT); } }

    bool IClipboardUser.CanPaste { get { return CanExec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.PASTE); } }

    /// <summary>
    /// Copies the selection to the clipboard.
    /// </summary>
    public void Copy()
    {
        if (!CanCopy)
            return;
        Exec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.COPY);
    }

    /// <summary>
    /// Cuts the selection and moves it the clipboard.
    /// </summary>
    public void Cut()
    {
        if (!CanCut)
            return;
        Exec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.CUT);
    }

    /// <summary>
    /// Pastes the clipboard contents over the selection.
    /// </summary>
    public void Paste()
    {
        if (!CanPaste)
            return;
        Exec(VsMenus.guidStandardCommandSet2K, (int)VSConstants.VSStd2KCmdID.PASTE);
    }

    /// <summary>
    /// Entry point for the shell when this object is registered as a priority command target.
    /// Commands reach the code window only while this editor is focused; otherwise an unknown group
    /// is reported so this target doesn't take them.
    /// </summary>
    public int Exec(ref Guid guidGroup, uint dwCmdID, uint dwOptions, IntPtr pvaIn, IntPtr pvaOut)
    {
        if (this.Focused)
            return ExecOnCommandTarget(ref guidGroup, dwCmdID, dwOptions, pvaIn, pvaOut);

        return OLECMDERR_E_UNKNOWNGROUP;
    }

    /// <summary>
    /// Same focus rule for status queries.
    /// </summary>
    public int QueryStatus(ref Guid guidGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
        if (this.Focused)
            return QueryCommandTarget(ref guidGroup, cCmds, prgCmds, pCmdText);

        return OLECMDERR_E_UNKNOWNGROUP;
    }

    /*IOleCommandTarget Members*/
    public int ExecOnCommandTarget(ref Guid guidGroup, uint dwCmdID, uint dwOptions, IntPtr pvaIn, IntPtr pvaOut)
    {
        // Forwards to the code window's command target, used by both the shell entry points and
        // the internal Exec helper.
        if (this.commandTarget != null)
            return this.commandTarget.Exec(ref guidGroup, dwCmdID, dwOptions, pvaIn, pvaOut);

        return OLECMDERR_E_UNKNOWNGROUP;
    }

    public int QueryCommandTarget(ref Guid guidGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
        // Status queries follow the same forwarding, and report an unknown group when there is no
        // command target.
        if (this.commandTarget != null)
            return this.commandTarget.QueryStatus(ref guidGroup, cCmds, prgCmds, pCmdText);

        return OLECMDERR_E_UNKNOWNGROUP;
    }
}
