/*
 * Hosts a Visual Studio code window inside a Windows Forms control and exposes it through
 * ITextEditor. The parts are created lazily in a fixed order: first a text buffer from the
 * package, then a code window once a buffer and a control handle exist, then the native pane once
 * a service provider is set. When the pane is built, the view window is subclassed, buffer and
 * view events are subscribed, and an EditorCmdFilter is attached. Editing calls either use the
 * buffer and view interfaces directly or send standard commands through the code window's command
 * target. Standalone editors also register a priority command target, a message filter for key
 * translation, and space-key handling inside modal frames, while IVsUserData exposes the inner
 * objects by GUID.
 */
using VelneNo.Common;
using VelneNo.Syntax;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;
using NativeMethods = JallaRel.Common.UnsafeNativeMethods;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Xml;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

public partial class VsTextEditor : Control, ITextEditor, IVsTextLinesEvents, IVsTextViewEvents, IVsUserData, 
	IOleCommandTarget, System.Windows.Forms.IMessageFilter
{
	/// <summary>
	/// Each explicit event here keeps its handlers in a private delegate field.
	/// MethodImplOptions.Synchronized locks the instance during add and remove, so two concurrent
	/// subscriptions cannot lose a Delegate.Combine result. The Raise methods and the text view
	/// callbacks further down invoke these fields.
	/// </summary>
	event TextCaretEventHandler ITextEditor.CaretPosChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.caretPosChanged = (TextCaretEventHandler)Delegate.Combine(this.caretPosChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.caretPosChanged = (TextCaretEventHandler)Delegate.Remove(this.caretPosChanged, value);
		}
	}
	event TextMouseEventHandler ITextEditor.MouseAction
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.mouseAction = (TextMouseEventHandler)Delegate.Combine(this.mouseAction, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.mouseAction = (TextMouseEventHandler)Delegate.Remove(this.mouseAction, value);
		}
	}
	event TextMarkerEventHandler ITextEditor.TextMarkerAdding
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textMarkerAdding = (TextMarkerEventHandler)Delegate.Combine(this.textMarkerAdding, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textMarkerAdding = (TextMarkerEventHandler)Delegate.Remove(this.textMarkerAdding, value);
		}
	}
	event TextMarkerEventHandler ITextEditor.TextMarkerAdded
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textMarkerAdded = (TextMarkerEventHandler)Delegate.Combine(this.textMarkerAdded, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textMarkerAdded = (TextMarkerEventHandler)Delegate.Remove(this.textMarkerAdded, value);
		}
	}
	event TextMarkerEventHandler ITextEditor.TextMarkerChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textMarkerChanged = (TextMarkerEventHandler)Delegate.Combine(this.textMarkerChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textMarkerChanged = (TextMarkerEventHandler)Delegate.Remove(this.textMarkerChanged, value);
		}
	}
	event TextMarkerEventHandler ITextEditor.TextMarkerDeleted
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textMarkerDeleted = (TextMarkerEventHandler)Delegate.Combine(this.textMarkerDeleted, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textMarkerDeleted = (TextMarkerEventHandler)Delegate.Remove(this.textMarkerDeleted, value);
		}
	}
	/// <summary>
	/// Standalone editors start without the selection margin. The flag only feeds fWidgetMargin
	/// when EnsureCodeWindow builds the code window, so a later SetShowSelectionMargin affects only
	/// a code window created after it.
	/// </summary>
	public VsTextEditor(bool isStandalone, VsTextEditor.EditorType editorContext)
	{
		this.helpKeyword = string.Empty;
		this.showSelectionMargin = true;
		this.languageServiceId = Guid.Empty;
		this.oldWindowProc = IntPtr.Zero;
		this.cachedText = string.Empty;
		this.borderStyle = BorderStyle.Fixed3D;
		this.editorContext = editorContext;
		this.isStandalone = isStandalone;
		if (this.isStandalone)
		{
			this.showSelectionMargin = false;
		}
	}
	/// <summary>
	/// Creates the buffer on first use, so this returns null only when creation through the package
	/// fails.
	/// </summary>
	public IVsTextBuffer GetTextBuffer()
	{
		this.EnsureTextBuffer();
		return this.textBuffer;
	}
	/// <summary>
	/// Swaps the buffer: an existing code window is given the new buffer, or closed when the new
	/// buffer is null. The old buffer's IVsTextLinesEvents subscription is dropped before the field
	/// changes, because ReleaseTextBuffer unadvises whatever textBuffer holds at that moment. The
	/// new buffer is then advised, and a code window is built if the handle allows.
	/// </summary>
	public void SetTextBuffer(IVsTextBuffer buffer)
	{
		if (this.textBuffer == buffer)
		{
			return;
		}
		if (this.codeWindow != null)
		{
			if (buffer == null)
			{
				this.CloseCodeWindow();
			}
			else
			{
				this.codeWindow.SetBuffer(buffer as IVsTextLines);
			}
		}
		this.ReleaseTextBuffer();
		this.textBuffer = buffer;
		this.AdviseTextLinesEvents();
		this.EnsureCodeWindow();
	}
	public IVsCodeWindow GetCodeWindow()
	{
		this.EnsureCodeWindow();
		return this.codeWindow;
	}
	public void SetCodeWindow(IVsCodeWindow window)
	{
		this.CloseCodeWindow();
		this.codeWindow = window;
		this.EnsurePaneWindow();
	}
	/// <summary>
	/// The buffer writes straight into the field through the out parameter. Without a buffer, the
	/// last stored value is returned, which is Guid.Empty at start.
	/// </summary>
	public Guid GetLanguageServiceId()
	{
		if (this.textBuffer != null)
		{
			this.textBuffer.GetLanguageServiceID(out this.languageServiceId);
		}
		return this.languageServiceId;
	}
	/// <summary>
	/// Stores the id on the buffer, creating the buffer if needed, then reads it back, so the field
	/// holds what the buffer actually accepted.
	/// </summary>
	public void SetLanguageServiceId(Guid languageServiceId)
	{
		this.languageServiceId = languageServiceId;
		this.GetTextBuffer().SetLanguageServiceID(ref this.languageServiceId);
		this.languageServiceId = this.GetLanguageServiceId();
	}
	public IServiceProvider GetServiceProvider()
	{
		return this.serviceProvider;
	}
	/// <summary>
	/// Setting the provider is what allows the pane window to be created, since EnsurePaneWindow
	/// returns false while serviceProvider is null. The three Ensure calls run in dependency order:
	/// buffer, code window, pane.
	/// </summary>
	public void SetServiceProvider(IServiceProvider provider)
	{
		this.serviceProvider = provider;
		this.EnsureTextBuffer();
		this.EnsureCodeWindow();
		this.EnsurePaneWindow();
	}
	/// <summary>
	/// Creates the buffer through the package and sites it with the package's service provider.
	/// Events are advised on every call, which costs little once subscribed because
	/// AdviseConnectionPoint returns early when the cookie is nonzero. Returns whether a buffer now
	/// exists.
	/// </summary>
	private bool EnsureTextBuffer()
	{
		if (this.textBuffer == null)
		{
			Guid guid = Microsoft.VisualStudio.VSConstants.IID_IUnknown;
			Guid cLSID = typeof(VsTextBufferClass).GUID;
			this.textBuffer = (DbToolsPackage.Instance.CreateInstance(ref cLSID, ref guid, typeof(object)) as IVsTextBuffer);
			if (this.textBuffer != null)
			{
				IObjectWithSite objectWithSite = this.textBuffer as IObjectWithSite;
				if (objectWithSite != null)
				{
					objectWithSite.SetSite(DbToolsPackage.Instance.VsServiceProvider);
				}
				LanguageProperties t = new LanguageProperties();
				t.EnableDropDownBars = false;
				t.EnableNavigationBar = true;
				// Editor buffers start with the navigation bar hidden. ShowNavigationBar later
				// changes this same LanguageProperties object in place.
				VsHelper.SetUserData(this.textBuffer, VsConfigRes.GuidLangProperties, t);
			}
		}
		this.AdviseTextLinesEvents();
		return this.textBuffer != null;
	}
	private void AdviseTextLinesEvents()
	{
		if (this.textBuffer == null)
		{
			return;
		}
		this.AdviseConnectionPoint(this.textBuffer, typeof(IVsTextLinesEvents).GUID, ref this.textLinesEventsCookie);
	}
	/// <summary>
	/// After this the Text getter falls back to cachedText, and GetTextBuffer will create a fresh,
	/// empty buffer.
	/// </summary>
	private void ReleaseTextBuffer()
	{
		this.UnadviseConnectionPoint(this.textBuffer, typeof(IVsTextLinesEvents).GUID, ref this.textLinesEventsCookie);
		this.textBuffer = null;
		this.textLinesEventsCookie = 0u;
	}
	/// <summary>
	/// A code window needs both a buffer and a native handle. When the new window supports
	/// IVsCodeWindowEx, it is initialised with smart indenting, drag-and-drop move, no virtual
	/// space and no visible whitespace, and its widget margin follows showSelectionMargin. If
	/// SetBuffer fails, the window is discarded and false is returned; otherwise the result depends
	/// on EnsurePaneWindow.
	/// </summary>
	private bool EnsureCodeWindow()
	{
		if (this.codeWindow != null)
		{
			return true;
		}
		// Reading Control.Handle creates this control's window if it does not exist yet, so in
		// practice only a missing buffer stops here.
		if (this.textBuffer == null || base.Handle == IntPtr.Zero)
		{
			return false;
		}
		int result;
		Guid cLSID = typeof(VsCodeWindowClass).GUID;
		Guid riid = typeof(IVsCodeWindow).GUID;
		this.codeWindow = (DbToolsPackage.Instance.CreateInstance(ref cLSID, ref riid, typeof(IVsCodeWindow)) as IVsCodeWindow);
		if (this.codeWindow == null)
		{
			return false;
		}
		if (this.codeWindow is IVsCodeWindowEx)
		{
			INITVIEW[] initView = new INITVIEW[1];
			initView[0].fSelectionMargin = 0u;
			initView[0].IndentStyle = vsIndentStyle.vsIndentStyleSmart;
			initView[0].fWidgetMargin = (this.showSelectionMargin ? 1u : 0u);
			initView[0].fVirtualSpace = 0u;
			initView[0].fDragDropMove = 1u;
			initView[0].fVisibleWhitespace = 0u;
			uint codeWindowFlags = 2u;
			uint initViewFlags = 1u;
			if (this.isStandalone)
			{
				initViewFlags |= 7168u;
			}
			result = ((IVsCodeWindowEx)this.codeWindow).Initialize(codeWindowFlags, VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Filter, null, null, initViewFlags, initView);
		}
		result = this.codeWindow.SetBuffer(this.textBuffer as IVsTextLines);
		if (result != 0)
		{
			this.codeWindow = null;
			return false;
		}
		return this.EnsurePaneWindow();
	}
	/// <summary>
	/// Builds the native pane under this control. A nonzero paneHandle short-circuits every later
	/// call, so the steps below run once per pane. The steps are: site the pane, ask it for a
	/// default size (80 by 80 is the fallback passed in), create the pane window as a child of this
	/// control, fetch the primary view and subscribe to its events, subclass the view window, then
	/// attach the command filter and size the pane to the control.
	/// </summary>
	private bool EnsurePaneWindow()
	{
		if (this.paneHandle != IntPtr.Zero)
		{
			return true;
		}
		if (this.codeWindow == null || this.serviceProvider == null)
		{
			return false;
		}
		this.windowPane = this.codeWindow as IVsWindowPane;
		if (this.windowPane == null)
		{
			return false;
		}
		// CreateControl makes sure this control has its own handle before that handle becomes the
		// pane's parent.
		base.CreateControl();
		SIZE[] defaultSize = new SIZE[1];
		defaultSize[0].cx = (defaultSize[0].cy = 80);
		int hr = this.windowPane.SetSite(this.serviceProvider);
		hr = this.windowPane.GetDefaultSize(defaultSize);
		hr = this.windowPane.CreatePaneWindow(base.Handle, 0, 0, defaultSize[0].cx, defaultSize[0].cy, out this.paneHandle);
		// On this failure only windowPane is cleared; codeWindow stays, so a later call can try to
		// create the pane again.
		if (hr != 0 || this.paneHandle == IntPtr.Zero)
		{
			this.windowPane = null;
			return false;
		}
		hr = this.codeWindow.GetPrimaryView(out this.textView);
		if (hr != 0 || this.textView == null)
		{
			this.CloseCodeWindow();
			return false;
		}
		if (!this.AdviseConnectionPoint(this.textView, typeof(IVsTextViewEvents).GUID, ref this.textViewEventsCookie))
		{
			return false;
		}
		this.viewHandle = this.textView.GetWindowHandle();
		this.commandTarget = this.codeWindow as IOleCommandTarget;
		// The delegate is kept in a field so the garbage collector does not reclaim it while the
		// native window still calls through its function pointer. SetWindowLong with index -4
		// (GWL_WNDPROC) installs WindowProc and returns the previous procedure. WindowProc
		// forwards to that procedure and puts it back on WM_DESTROY.
		this.windowProcDelegate = new VsTextEditor.WindowProcDelegate(this.WindowProc);
		this.oldWindowProc = VsTextEditor.SetWindowLong(this.viewHandle, -4, this.windowProcDelegate);
		// Standalone editors register as a priority command target, so Exec and QueryStatus see
		// shell commands first. They also add a message filter, so PreFilterMessage can translate
		// keys through IVsFilterKeys2 before normal dispatch. CloseCodeWindow undoes both only
		// when the cookie is nonzero.
		if (this.isStandalone)
		{
			IVsRegisterPriorityCommandTarget vsRegisterPriorityCommandTarget = (IVsRegisterPriorityCommandTarget)VsHelper.GetService(typeof(SVsRegisterPriorityCommandTarget), this.serviceProvider);
			hr = vsRegisterPriorityCommandTarget.RegisterPriorityCommandTarget(0u, this, out this.priorityCommandTargetCookie);
			Application.AddMessageFilter(this);
			this.filterKeys = (Package.GetGlobalService(typeof(SVsFilterKeys)) as IVsFilterKeys2);
		}
		// The document object comes from user data a host stored through SetData under the
		// IVsUserData key. The editor counts as the active view only when that document's view
		// under ConfigRes.Text is this very control. Only then is the document also attached to
		// the buffer's user data; the flag is passed to the command filter either way.
		object documentObject = null;
		Guid iID = typeof(IDocument).GUID;
		if (this.documentUserData != null)
		{
			this.documentUserData.GetData(ref iID, out documentObject);
		}
		bool activeView = false;
		if (documentObject is IDocument)
		{
			IDocumentView documentView = ((IDocument)documentObject).Views[ConfigRes.Text];
			activeView = (documentView != null && documentView.Control == this);
		}
		this.textViewAdapter = new EditorCmdFilter(this, this.textView, documentObject as IDebugDocument, activeView, this.isStandalone, this.editorContext);
		if (activeView)
		{
			VsHelper.SetUserData(this.textBuffer, iID, documentObject);
		}
		// Runs the resize logic once, so the pane fills the control right away instead of keeping
		// its default size.
		this.OnSizeChanged(EventArgs.Empty);
		return true;
	}
	/// <summary>
	/// Tears down in reverse of EnsurePaneWindow: view events, command filter, code window and pane
	/// window, then the priority target and message filter. Exceptions from Close and DestroyWindow
	/// are swallowed, so the fields below are still cleared. Afterwards EnsureCodeWindow and
	/// EnsurePaneWindow build everything again.
	/// </summary>
	private void CloseCodeWindow()
	{
		this.UnadviseConnectionPoint(this.textView, typeof(IVsTextViewEvents).GUID, ref this.textViewEventsCookie);
		if (this.codeWindow != null)
		{
			if (this.textViewAdapter != null)
			{
				this.textViewAdapter.Dispose();
				this.textViewAdapter = null;
			}
			try
			{
				this.codeWindow.Close();
				NativeMethods.DestroyWindow(this.paneHandle);
			}
			catch
			{
			}
		}
		if (this.priorityCommandTargetCookie != 0u)
		{
			IVsRegisterPriorityCommandTarget vsRegisterPriorityCommandTarget = (IVsRegisterPriorityCommandTarget)VsHelper.GetService(typeof(SVsRegisterPriorityCommandTarget), this.serviceProvider);
			vsRegisterPriorityCommandTarget.UnregisterPriorityCommandTarget(this.priorityCommandTargetCookie);
			this.priorityCommandTargetCookie = 0u;
			Application.RemoveMessageFilter(this);
		}
		this.codeWindow = null;
		this.commandTarget = null;
		this.windowPane = null;
		this.textView = null;
		this.windowFrame = null;
		this.paneHandle = IntPtr.Zero;
	}
	/// <summary>
	/// Subclassed window procedure of the text view, using the standard Win32 messages. WM_DESTROY
	/// restores the original procedure, WM_SETFOCUS and WM_KILLFOCUS drive focus tracking,
	/// WM_KEYDOWN and WM_KEYUP become KeyDown and KeyUp events, and WM_LBUTTONDBLCLK becomes a
	/// MouseAction. Returning 0 swallows the message; everything else goes on to the original
	/// procedure.
	/// </summary>
	public int WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
	{
		switch (msg)
		{
		case 2:
			NativeMethods.SetWindowLong(this.viewHandle, -4, (int)this.oldWindowProc);
			break;
		case 7:
			this.OnFocusChanged(true);
			break;
		// Focus may have moved to the pane or to this control, which Focused still counts as this
		// editor, so Leave is raised only when focus has really left.
		case 8:
			if (!this.Focused)
			{
				this.OnFocusChanged(false);
			}
			break;
		case 256:
			if (this.RaiseKeyEvent((Keys)(int)wParam, false))
			{
				return 0;
			}
			break;
		case 257:
			if (this.RaiseKeyEvent((Keys)(int)wParam, true))
			{
				return 0;
			}
			break;
		// In standalone mode, left-button down and up in the leftmost 18 pixels are swallowed. The
		// x coordinate is the low word of lParam, so a click at x 10 is dropped and one at x 18
		// passes through.
		case 513:
		case 514:
			if (this.isStandalone)
			{
				int x = (int)lParam & 65535;
				if (x < 18)
				{
					return 0;
				}
			}
			break;
		// The event uses the current screen cursor position, not lParam. If a handler sets
		// Handled, the original procedure never sees the double-click.
		case 515:
			{
				TextMouseEventArgs args = new TextMouseEventArgs(MouseButtons.Left, false, true, Control.MousePosition.X, Control.MousePosition.Y);
				if (this.RaiseMouseAction(args))
				{
					return 0;
				}
				break;
			}
		}
		// Inside a modal frame every message is offered to HandleSpaceKey, which filters for
		// itself. The message is still forwarded afterwards.
		if (this.inModalFrame)
		{
			this.HandleSpaceKey((int)hWnd, msg, (int)wParam, (int)lParam);
		}
		return NativeMethods.CallWindowProcW(this.oldWindowProc, hWnd, msg, wParam, lParam);
	}
	/// <summary>
	/// Returns false when nobody has subscribed, so the default handling runs.
	/// </summary>
	public bool RaiseMouseAction(TextMouseEventArgs args)
	{
		if (this.mouseAction != null)
		{
			this.mouseAction(this, args);
			return args.Handled;
		}
		return false;
	}
	/// <summary>
	/// Routes native keys through the control's own OnKeyDown and OnKeyUp. ITextEditor KeyDown and
	/// KeyUp subscribers can then stop a key by setting Handled.
	/// </summary>
	public bool RaiseKeyEvent(Keys key, bool keyUp)
	{
		KeyEventArgs keyEventArgs = new KeyEventArgs(key);
		if (keyUp)
		{
			this.OnKeyUp(keyEventArgs);
		}
		else
		{
			this.OnKeyDown(keyEventArgs);
		}
		return keyEventArgs.Handled;
	}
	/// <summary>
	/// Text is read before the buffer is released, because the Text getter returns cachedText once
	/// textBuffer is null. Setting Parser to null through the interface setter unsubscribes the
	/// parser events and clears the highlight markers.
	/// </summary>
	public void ResetEditor()
	{
		this.cachedText = this.Text;
		this.ReleaseTextBuffer();
		this.CloseCodeWindow();
		this.document = null;
		((ITextEditor)this).Parser = null;
	}
	/// <summary>
	/// Subscribes this object to the given event interface and writes the cookie. A nonzero cookie
	/// means it is already subscribed and returns true without calling Advise again, which keeps
	/// repeated Ensure calls from subscribing twice. Returns false for a null source, a source
	/// without that connection point, or when Advise leaves the cookie at zero.
	/// </summary>
	private bool AdviseConnectionPoint(object source, Guid eventsId, ref uint cookie)
	{
		if (source == null)
		{
			return false;
		}
		if (cookie != 0u)
		{
			return true;
		}
		IConnectionPointContainer connectionPointContainer = source as IConnectionPointContainer;
		if (connectionPointContainer == null)
		{
			return false;
		}
		IConnectionPoint cp = null;
		connectionPointContainer.FindConnectionPoint(ref eventsId, out cp);
		if (cp == null)
		{
			return false;
		}
		cp.Advise(this, out cookie);
		return cookie != 0u;
	}
	/// <summary>
	/// Any exception from the COM calls is ignored, and the cookie is zeroed in every case, so a
	/// later AdviseConnectionPoint subscribes again.
	/// </summary>
	private void UnadviseConnectionPoint(object source, Guid eventsId, ref uint cookie)
	{
		try
		{
			if (source != null && cookie != 0u)
			{
				IConnectionPointContainer connectionPointContainer = source as IConnectionPointContainer;
				if (connectionPointContainer != null)
				{
					IConnectionPoint iConnectionPoint = null;
					connectionPointContainer.FindConnectionPoint(ref eventsId, out iConnectionPoint);
					if (iConnectionPoint != null)
					{
						iConnectionPoint.Unadvise(cookie);
					}
				}
			}
		}
		catch
		{
		}
		finally
		{
			cookie = 0u;
		}
	}
	/// <summary>
	/// A command counts as enabled only when QueryStatus succeeds and both OLECMDF_SUPPORTED (1)
	/// and OLECMDF_ENABLED (2) are set. For example, cmdf 3 is enabled, while 1 alone is not.
	/// Without a code window, QueryStatusOnTarget fails and this returns false.
	/// </summary>
	private bool IsCommandEnabled(Guid commandGroup, int commandId)
	{
		Guid pguidCmdGroup = commandGroup;
		OLECMD[] pCmds = new OLECMD[]
		{
			new OLECMD
			{
				cmdID = (uint)commandId,
				cmdf = 0u
			}
		};
		int hr = this.QueryStatusOnTarget(ref pguidCmdGroup, 1u, pCmds, IntPtr.Zero);
		return hr == 0 && ((ulong)pCmds[0].cmdf & 1uL) != 0uL && ((ulong)pCmds[0].cmdf & 2uL) != 0uL;
	}
	/// <summary>
	/// Sends the command with no arguments through the code window's command target and reports
	/// success only for S_OK.
	/// </summary>
	private bool ExecuteCommand(Guid commandGroup, int commandId)
	{
		Guid pguidCmdGroup = commandGroup;
		int hr = this.ExecuteOnTarget(ref pguidCmdGroup, (uint)commandId, 0u, IntPtr.Zero, IntPtr.Zero);
		return hr == 0;
	}
	/// <summary>
	/// Gaining focus re-checks the modal state for standalone editors and registers this editor as
	/// the active one in ServiceManager.
	/// </summary>
	private void OnFocusChanged(bool hasFocus)
	{
		if (hasFocus)
		{
			if (this.isStandalone)
			{
				this.DetectModalFrame();
			}
			ServiceManager.TextEditors.ActiveEditor = this;
			return;
		}
		if (!this.Focused)
		{
			base.OnLeave(EventArgs.Empty);
		}
	}
	/// <summary>
	/// Walks the parent chain from this control up to the main window. Any window with
	/// WS_EX_DLGMODALFRAME (value 1 in the extended style, index -20) marks a modal frame. So does
	/// running out of parents before reaching the main window. If this control's handle is the main
	/// window itself, the loop never runs and the result is false.
	/// </summary>
	private void DetectModalFrame()
	{
		this.inModalFrame = false;
		IntPtr window = base.Handle;
		IntPtr mainWindow = ServiceManager.MainWindow.Handle;
		while (window != mainWindow)
		{
			int windowLong = NativeMethods.GetWindowLong(window, -20);
			if ((windowLong & 1) != 0)
			{
				this.inModalFrame = true;
				return;
			}
			window = NativeMethods.GetAncestor(window, 1);
			if (window == IntPtr.Zero)
			{
				this.inModalFrame = true;
				return;
			}
		}
	}
	/// <summary>
	/// Acts only on WM_KEYDOWN (256) or WM_SYSKEYDOWN (260) sent to the text view while it has
	/// focus, and only for the space key. The high bit 0x8000 of GetAsyncKeyState means the key is
	/// currently down.
	/// </summary>
	private void HandleSpaceKey(int hWnd, int msg, int key, int lParam)
	{
		if (hWnd != (int)this.viewHandle)
		{
			return;
		}
		if (msg != 256 && msg != 260)
		{
			return;
		}
		if (!this.Focused)
		{
			return;
		}
		bool ctrlDown = (NativeMethods.GetAsyncKeyState(17) & 32768) != 0;
		bool shiftDown = (NativeMethods.GetAsyncKeyState(16) & 32768) != 0;
		NativeMethods.GetAsyncKeyState(18);
		Keys keys = (Keys)key;
		if (keys != Keys.Space)
		{
			return;
		}
		// With Ctrl held and Shift not held, it queues synthetic input: release Space and Ctrl,
		// tap Backspace, press Alt, tap Right arrow, release Alt, then press Ctrl again. These
		// keys are queued behind the current key-down, which still reaches the original window
		// procedure when WindowProc continues.
		if (ctrlDown && !shiftDown)
		{
			VsTextEditor.keybd_event(32, 0, 2, IntPtr.Zero);
			VsTextEditor.keybd_event(17, 0, 2, IntPtr.Zero);
			VsTextEditor.keybd_event(8, 0, 0, IntPtr.Zero);
			VsTextEditor.keybd_event(8, 0, 2, IntPtr.Zero);
			VsTextEditor.keybd_event(18, 0, 0, IntPtr.Zero);
			VsTextEditor.keybd_event(39, 0, 0, IntPtr.Zero);
			VsTextEditor.keybd_event(39, 0, 2, IntPtr.Zero);
			VsTextEditor.keybd_event(18, 0, 2, IntPtr.Zero);
			VsTextEditor.keybd_event(17, 0, 0, IntPtr.Zero);
		}
	}
	/// <summary>
	/// Rebuilds the highlight markers from scratch. The old markers are invalidated first; nothing
	/// new is drawn unless the HighlightSelects option is on, a parser exists, it has more than one
	/// contour, and the buffer supports IVsTextLines. Each contour range becomes a line marker from
	/// (StartPoint.Y, StartPoint.X) to (EndPoint.Y, EndPoint.X), and each marker is kept so
	/// ClearHighlightMarkers can remove it later.
	/// </summary>
	private void HighlightContours()
	{
		this.ClearHighlightMarkers();
		if (!(bool)ServiceManager.Options.GetValue("HighlightSelects"))
		{
			return;
		}
		if (this.parser == null)
		{
			return;
		}
		ICollection contours = this.parser.Contours;
		if (contours == null || contours.Count <= 1)
		{
			return;
		}
		if (this.GetTextBuffer() == null)
		{
			return;
		}
		IVsTextLines vsTextLines = this.textBuffer as IVsTextLines;
		if (vsTextLines == null)
		{
			return;
		}
		IVsTextLineMarker[] marker = new IVsTextLineMarker[1];
		foreach (ISyntaxNode syntaxNode in contours)
		{
			IRange range = syntaxNode.Range;
			vsTextLines.CreateLineMarker(4, range.StartPoint.Y, range.StartPoint.X, range.EndPoint.Y, range.EndPoint.X, null, marker);
			if (marker[0] != null)
			{
				marker[0].SetBehavior(0u);
				marker[0].SetVisualStyle(256u);
				if (this.highlightMarkers == null)
				{
					this.highlightMarkers = new ArrayList();
				}
				this.highlightMarkers.Add(marker[0]);
			}
			// The one-element array is reused for the next contour, so the slot is cleared;
			// otherwise a failed CreateLineMarker would leave the previous marker there to be
			// added twice.
			marker[0] = null;
		}
	}
	/// <summary>
	/// Invalidate removes each marker from the buffer, and the list itself is dropped, so
	/// HighlightContours starts a fresh one.
	/// </summary>
	private void ClearHighlightMarkers()
	{
		if (this.highlightMarkers != null)
		{
			foreach (IVsTextLineMarker vsTextLineMarker in this.highlightMarkers)
			{
				vsTextLineMarker.Invalidate();
			}
			this.highlightMarkers.Clear();
			this.highlightMarkers = null;
		}
	}
	private void UpdateHighlighting(bool highlight)
	{
		if (highlight)
		{
			this.HighlightContours();
			return;
		}
		this.ClearHighlightMarkers();
	}
	private void OnTextReparsed(object sender, EventArgs e)
	{
		this.HighlightContours();
	}
	/// <summary>
	/// Reapplies or removes the highlights according to the current HighlightSelects value whenever
	/// the options change.
	/// </summary>
	private void OnOptionsChanged(object sender, EventArgs e)
	{
		bool highlightSelects = (bool)ServiceManager.Options.GetValue("HighlightSelects");
		SortedList sortedList = (SortedList)ServiceManager.Options.GetValue("FontColorsOptions");
		TextElement textElement = (TextElement)sortedList["Select Marker"];
		this.UpdateHighlighting(highlightSelects);
	}
	/// <summary>
	/// The control counts as focused when the native focus is on the text view, the pane or this
	/// control itself. Otherwise it is also focused while the view's IsExpansionUIActive returns
	/// S_OK (0). A disposed control, or one without a handle, is never focused.
	/// </summary>
	public override bool Focused
	{
		get
		{
			if (base.IsDisposed || !base.IsHandleCreated)
			{
				return false;
			}
			IntPtr focus = NativeMethods.GetFocus();
			if (this.viewHandle == focus || this.paneHandle == focus || this.Handle == focus)
			{
				return true;
			}
			IVsTextViewEx vsTextViewEx = this.textView as IVsTextViewEx;
			return vsTextViewEx != null && vsTextViewEx.IsExpansionUIActive() == 0;
		}
	}
	/// <summary>
	/// Standalone editors claim every key and character as input, so the form does not consume Tab,
	/// arrow or dialog keys before the view sees them.
	/// </summary>
	protected override bool IsInputKey(Keys keyData)
	{
		return this.isStandalone || base.IsInputKey(keyData);
	}
	protected override bool IsInputChar(char charCode)
	{
		return this.isStandalone || base.IsInputChar(charCode);
	}
	/// <summary>
	/// The code window and pane are attempted once the handle exists. Standalone editors also take
	/// the package's service provider here, which completes the chain the first time, because
	/// EnsurePaneWindow needs it.
	/// </summary>
	protected override void OnHandleCreated(EventArgs e)
	{
		this.EnsureCodeWindow();
		this.EnsurePaneWindow();
		base.OnHandleCreated(e);
		base.BackColor = SystemColors.ControlDark;
		if (this.isStandalone)
		{
			this.DetectModalFrame();
			this.SetServiceProvider(DbToolsPackage.Instance.VsServiceProvider);
		}
	}
	/// <summary>
	/// Releases buffer, code window and pane when the handle goes, so a recreated handle builds new
	/// ones. The last text stays readable through cachedText until a new buffer is created.
	/// </summary>
	protected override void OnHandleDestroyed(EventArgs e)
	{
		base.OnHandleDestroyed(e);
		this.ResetEditor();
	}
	/// <summary>
	/// The pane is placed one pixel below the top and made one pixel shorter, leaving a one-pixel
	/// strip of this control visible. A 300 by 200 control gets a pane at (0, 1) sized 300 by 199;
	/// flag 4 is SWP_NOZORDER.
	/// </summary>
	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		if (this.paneHandle != IntPtr.Zero)
		{
			NativeMethods.SetWindowPos(this.paneHandle, IntPtr.Zero, 0, 1, base.Width, base.Height - 1, 4u);
		}
	}
	/// <summary>
	/// Focus given to this control is passed straight to the native pane, so typing reaches the
	/// view.
	/// </summary>
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		if (this.paneHandle != IntPtr.Zero)
		{
			NativeMethods.SetFocus(this.paneHandle);
		}
	}
	/// <summary>
	/// The editing commands below go through ExecuteCommand and do nothing until a code window
	/// exists, because ExecuteOnTarget then returns an error code.
	/// </summary>
	public void ChangeCase(bool upperCase)
	{
		if (upperCase)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 48);
			return;
		}
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 47);
	}
	public void Delete()
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 6);
	}
	/// <summary>
	/// Asks the view for the word extent around the selection start, trying flag sets 0, then 4,
	/// then 8 while the extent is still empty. The text of the final extent is returned; the result
	/// is empty when the last extent query or the text read fails.
	/// </summary>
	public string GetCurrentWord()
	{
		string result = string.Empty;
		if (this.textView != null)
		{
			TextSpan[] extent = new TextSpan[1];
			int hr = this.textView.GetWordExtent(((ITextEditor)this).Selection.Y, ((ITextEditor)this).Selection.X, 0u, extent);
			if (extent[0].iStartLine == extent[0].iEndLine && extent[0].iStartIndex == extent[0].iEndIndex)
			{
				hr = this.textView.GetWordExtent(((ITextEditor)this).Selection.Y, ((ITextEditor)this).Selection.X, 4u, extent);
			}
			if (extent[0].iStartLine == extent[0].iEndLine && extent[0].iStartIndex == extent[0].iEndIndex)
			{
				hr = this.textView.GetWordExtent(((ITextEditor)this).Selection.Y, ((ITextEditor)this).Selection.X, 8u, extent);
			}
			if (hr >= 0)
			{
				hr = this.textView.GetTextStream(extent[0].iStartLine, extent[0].iStartIndex, extent[0].iEndLine, extent[0].iEndIndex, out result);
				if (hr < 0)
				{
					result = string.Empty;
				}
			}
		}
		return result;
	}
	public void GoToLine()
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 52);
	}
	public void QuickInfo()
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 116);
	}
	public void SelectAll()
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 44);
	}
	public void Print()
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet97, 27);
	}
	/// <summary>
	/// Selects the rectangle, which also scrolls it into view, and returns the selection as the
	/// view then reports it.
	/// </summary>
	public Rectangle ScrollIntoView(Rectangle rect)
	{
		this.Selection = rect;
		return this.Selection;
	}
	IList ITextEditor.Bookmarks
	{
		get
		{
			return null;
		}
	}
	/// <summary>
	/// Converts a line (Y) and column (X) into the view's client coordinates and then into screen
	/// coordinates. Without a view, or on failure, the result is Point.Empty.
	/// </summary>
	public Point TextToScreen(Point position, bool client)
	{
		Point result = Point.Empty;
		if (this.textView != null)
		{
			POINT[] point = new POINT[1];
			int hr = this.textView.GetPointOfLineColumn(position.Y, position.X, point);
			if (hr >= 0)
			{
				result = new Point(point[0].x, point[0].y);
				NativeMethods.ClientToScreen(this.viewHandle, ref result);
			}
		}
		return result;
	}
	public void ToggleOutlining(bool expand)
	{
		this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 313);
	}
	/// <summary>
	/// Changing the parser moves both event subscriptions from the old parser to the new one and
	/// redraws the highlights. The new parser is also stored in the buffer's user data, with a
	/// clone of it under the colorizer key, so the colorizer gets a separate instance. Assigning
	/// the same parser again does nothing.
	/// </summary>
	ICodeSyntaxParser ITextEditor.Parser
	{
		get
		{
			return this.parser;
		}
		set
		{
			if (this.parser != value)
			{
				if (this.parser != null)
				{
					if (ServiceManager.Options != null)
					{
						ServiceManager.Options.OptionsChanged -= new EventHandler(this.OnOptionsChanged);
					}
					this.parser.TextReparsed -= new EventHandler(this.OnTextReparsed);
					this.ClearHighlightMarkers();
				}
				this.parser = value;
				if (this.parser != null)
				{
					ServiceManager.Options.OptionsChanged += new EventHandler(this.OnOptionsChanged);
					this.parser.TextReparsed += new EventHandler(this.OnTextReparsed);
					this.HighlightContours();
					VsHelper.SetUserData(this.GetTextBuffer(), VsConfigRes.GuidParser, this.parser);
					VsHelper.SetUserData(this.GetTextBuffer(), VsConfigRes.GuidColorizer, ((ICloneable)this.parser).Clone());
				}
			}
		}
	}
	/// <summary>
	/// GetTextBuffer creates the buffer if needed. The setter then fetches the LanguageProperties
	/// object that EnsureTextBuffer attached and sets its EnableDropDownBars from this value.
	/// </summary>
	bool ITextEditor.ShowNavigationBar
	{
		get
		{
			return this.showNavigationBar;
		}
		set
		{
			this.showNavigationBar = value;
			if (this.GetTextBuffer() != null)
			{
				LanguageProperties t = (LanguageProperties)VsHelper.GetUserData(this.textBuffer, VsConfigRes.GuidLangProperties);
				t.EnableDropDownBars = this.showNavigationBar;
			}
		}
	}
	public BorderStyle GetBorderStyle()
	{
		return this.borderStyle;
	}
	/// <summary>
	/// Toggles WS_BORDER (0x800000) in the style and WS_EX_CLIENTEDGE (0x200) in the extended style
	/// of the pane window. None clears both, FixedSingle keeps only the border, and Fixed3D sets
	/// both. The masks -8388609 and -513 are the complements of those bits.
	/// </summary>
	public void SetBorderStyle(BorderStyle style)
	{
		if (this.borderStyle != style)
		{
			int windowStyle = NativeMethods.GetWindowLong(this.paneHandle, -16);
			int extendedStyle = NativeMethods.GetWindowLong(this.paneHandle, -20);
			if (style == BorderStyle.None)
			{
				windowStyle &= -8388609;
				extendedStyle &= -513;
			}
			else if (style == BorderStyle.FixedSingle)
			{
				windowStyle |= 8388608;
				extendedStyle &= -513;
			}
			else if (style == BorderStyle.Fixed3D)
			{
				windowStyle |= 8388608;
				extendedStyle |= 512;
			}
			NativeMethods.SetWindowLong(this.paneHandle, -16, windowStyle);
			NativeMethods.SetWindowLong(this.paneHandle, -20, extendedStyle);
			this.borderStyle = style;
		}
	}
	ICommandBar ITextEditor.PopupMenu
	{
		get
		{
			return this.popupMenu;
		}
		set
		{
			this.popupMenu = value;
		}
	}
	string ITextEditor.HelpKeyword
	{
		get
		{
			return this.helpKeyword;
		}
		set
		{
			this.helpKeyword = value;
		}
	}
	bool ITextEditor.IsEmpty
	{
		get
		{
			if (this.textBuffer == null)
			{
				return true;
			}
			int lineCount = 0;
			int lineLength = 0;
			(this.textBuffer as IVsTextLines).GetLineCount(out lineCount);
			if (lineCount > 1)
			{
				return false;
			}
			(this.textBuffer as IVsTextLines).GetLengthOfLine(0, out lineLength);
			return lineLength <= 0;
		}
	}
	/// <summary>
	/// The modified state is the bit with value 4 in the buffer state flags; without a buffer it
	/// reads as false and writes are ignored.
	/// </summary>
	bool ITextEditor.Modified
	{
		get
		{
			if (this.textBuffer == null)
			{
				return false;
			}
			uint stateFlags = 0u;
			(this.textBuffer as IVsTextLines).GetStateFlags(out stateFlags);
			return (stateFlags & 4u) != 0u;
		}
		set
		{
			if (this.GetTextBuffer() == null)
			{
				return;
			}
			uint stateFlags = 0u;
			int result = (this.textBuffer as IVsTextLines).GetStateFlags(out stateFlags);
			if (result != 0)
			{
				return;
			}
			if (value)
			{
				stateFlags |= 4u;
			}
			else
			{
				// 4294967291 is ~4, so only the modified bit is cleared; flags 5 become 1.
				stateFlags &= 4294967291u;
			}
			result = (this.textBuffer as IVsTextLines).SetStateFlags(stateFlags);
		}
	}
	/// <summary>
	/// Read-only is the bit with value 1 in the same state flags.
	/// </summary>
	bool ITextEditor.ReadOnly
	{
		get
		{
			if (this.textBuffer == null)
			{
				return false;
			}
			uint stateFlags = 0u;
			(this.textBuffer as IVsTextLines).GetStateFlags(out stateFlags);
			return (stateFlags & 1u) != 0u;
		}
		set
		{
			if (this.GetTextBuffer() == null)
			{
				return;
			}
			uint stateFlags = 0u;
			int result = (this.textBuffer as IVsTextLines).GetStateFlags(out stateFlags);
			if (result != 0)
			{
				return;
			}
			if (value)
			{
				stateFlags |= 1u;
			}
			else
			{
				// 4294967294 is ~1, so flags 5 become 4 when read-only is cleared.
				stateFlags &= 4294967294u;
			}
			result = (this.textBuffer as IVsTextLines).SetStateFlags(stateFlags);
		}
	}
	bool ITextEditor.CanUndo
	{
		get
		{
			return this.IsCommandEnabled(VsMenus.guidStandardCommandSet97, 43);
		}
	}
	bool ITextEditor.CanRedo
	{
		get
		{
			return this.IsCommandEnabled(VsMenus.guidStandardCommandSet97, 29);
		}
	}
	IDocument ITextEditor.Document
	{
		get
		{
			return this.document;
		}
		set
		{
			this.document = value;
		}
	}
	/// <summary>
	/// Returns 0 when no buffer exists, rather than creating one.
	/// </summary>
	public int GetLineCount2()
	{
		int result = 0;
		if (this.textBuffer != null)
		{
			this.textBuffer.GetLineCount(out result);
		}
		return result;
	}
	public override string Text
	{
		// Without a buffer, the text cached by the last ResetEditor is returned. Otherwise the
		// whole stream is copied into unmanaged memory of (size + 1) * 2 bytes, room for size
		// UTF-16 characters plus a terminator, and exactly size characters are read back; 10
		// characters allocate 22 bytes. Any failure returns an empty string.
		get
		{
			if (this.textBuffer == null)
			{
				return this.cachedText;
			}
			string result = string.Empty;
			IVsTextStream vsTextStream = this.textBuffer as IVsTextStream;
			if (vsTextStream != null)
			{
				lock (vsTextStream)
				{
					int hr = 0;
					int size;
					hr = vsTextStream.GetSize(out size);
					if (hr == 0)
					{
						IntPtr buffer = Marshal.AllocHGlobal((size + 1) * 2);
						try
						{
							if (buffer != IntPtr.Zero)
							{
								hr = vsTextStream.GetStream(0, size, buffer);
								if (hr == 0)
								{
									result = Marshal.PtrToStringUni(buffer, size);
								}
							}
						}
						finally
						{
							Marshal.FreeHGlobal(buffer);
						}
					}
				}
			}
			return result;
		}
		set
		{
			if (value == null)
			{
				value = string.Empty;
			}
			// contentInitialized is set before it is tested, so the empty-text check and the
			// InitializeContent branch never run. hr then stays E_FAIL and every change goes
			// through ReplaceStream.
			this.contentInitialized = true;
			if (value == string.Empty && !this.contentInitialized || value == this.Text)
			{
				return;
			}
			int hr = VSConstants.E_FAIL;
			bool wasModified = ((ITextEditor)this).Modified;
			if (wasModified)
			{
				((ITextEditor)this).Modified = false;
			}
			if (!this.contentInitialized)
			{
				hr = this.GetTextBuffer().InitializeContent(value, value.Length);
				this.contentInitialized = true;
			}
			if (hr != 0)
			{
				hr = this.GetTextBuffer().LockBuffer();
				int size;
				hr = (this.textBuffer as IVsTextStream).GetSize(out size);
				IntPtr bstr = Marshal.StringToBSTR(value);
				hr = (this.textBuffer as IVsTextStream).ReplaceStream(0, size, bstr, value.Length);
				Marshal.FreeBSTR(bstr);
				hr = (this.textBuffer as IVsPersistDocData).ReloadDocData(2u);
				this.textBuffer.UnlockBuffer();
				base.OnTextChanged(EventArgs.Empty);
			}
			if (this.textView != null)
			{
				hr = this.textView.SetCaretPos(0, 0);
			}
			if (wasModified)
			{
				((ITextEditor)this).Modified = true;
			}
		}
	}
	ITextMarkerCollection ITextEditor.TextMarkers
	{
		get
		{
			// The marker collection is created on first access and reused afterwards.
			if (this.textMarkers == null)
			{
				this.textMarkers = new VsTextMarkerCollection(this);
			}
			return this.textMarkers;
		}
	}
	string ITextEditor.SelectedText
	{
		get
		{
			string result = string.Empty;
			if (this.textView != null)
			{
				this.textView.GetSelectedText(out result);
			}
			return result;
		}
	}
	public Rectangle Selection
	{
		get
		{
			Rectangle result = default(Rectangle);
			if (this.textView != null)
			{
				int anchorLine;
				int endLine;
				int anchorColumn;
				int endColumn;
				int hr = this.textView.GetSelection(out anchorLine, out anchorColumn, out endLine, out endColumn);
				if (hr >= 0)
				{
					result.X = anchorColumn;
					result.Y = anchorLine;
					result.Width = endColumn - anchorColumn;
					result.Height = endLine - anchorLine;
				}
			}
			return result;
		}
		set
		{
			// Forces stream selection mode, selects from (Top, Left) to (Bottom, Right) and
			// scrolls that span into view. Top and Left equal Y and X even when Width or Height is
			// negative.
			if (this.textView != null)
			{
				this.textView.SetSelectionMode(TextSelMode.SM_STREAM);
				this.textView.SetSelection(value.Top, value.Left, value.Bottom, value.Right);
				TextSpan textSpan = default(TextSpan);
				textSpan.iStartLine = value.Top;
				textSpan.iStartIndex = value.Left;
				textSpan.iEndLine = value.Bottom;
				textSpan.iEndIndex = value.Right;
				this.textView.EnsureSpanVisible(textSpan);
			}
		}
	}
	/// <summary>
	/// Reading the caret returns the selection anchor, and setting it selects an empty span at that
	/// point.
	/// </summary>
	Point ITextEditor.CaretPosition
	{
		get
		{
			return this.Selection.Location;
		}
		set
		{
			this.Selection = new Rectangle(value, Size.Empty);
		}
	}
	public bool GetShowSelectionMargin()
	{
		return this.showSelectionMargin;
	}
	public void SetShowSelectionMargin(bool show)
	{
		this.showSelectionMargin = show;
	}
	event EventHandler ITextEditor.TextChanged
	{
		add
		{
			base.TextChanged += value;
		}
		remove
		{
			base.TextChanged -= value;
		}
	}
	event KeyEventHandler ITextEditor.KeyUp
	{
		add
		{
			base.KeyUp += value;
		}
		remove
		{
			base.KeyUp -= value;
		}
	}
	event KeyEventHandler ITextEditor.KeyDown
	{
		add
		{
			base.KeyDown += value;
		}
		remove
		{
			base.KeyDown -= value;
		}
	}
	/// <summary>
	/// Undo and Redo check the command status first, so a disabled command is never sent.
	/// </summary>
	public void Undo()
	{
		if (((ITextEditor)this).CanUndo)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet97, 43);
		}
	}
	public void Redo()
	{
		if (((ITextEditor)this).CanRedo)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet97, 29);
		}
	}
	public void Append(string text)
	{
		if (this.GetTextBuffer() == null || text == null || text == string.Empty)
		{
			return;
		}
		IntPtr bstr = Marshal.StringToBSTR(text);
		if (bstr != IntPtr.Zero)
		{
			int hr = this.textBuffer.LockBuffer();
			if (hr == 0)
			{
				int lastLine;
				int line;
				hr = (this.textBuffer as IVsTextLines).GetLastLineIndex(out lastLine, out line);
				if (hr == 0)
				{
					bool modified = ((ITextEditor)this).Modified;
					if (modified)
					{
						((ITextEditor)this).Modified = false;
					}
					TextSpan[] changedSpan = new TextSpan[1];
					hr = (this.textBuffer as IVsTextLines).ReplaceLines(lastLine, line, lastLine, line, bstr, text.Length, changedSpan);
					if (modified)
					{
						((ITextEditor)this).Modified = true;
					}
				}
				hr = this.textBuffer.UnlockBuffer();
			}
			Marshal.FreeBSTR(bstr);
		}
	}
	/// <summary>
	/// The managed marker is created first and passed as the client of the native marker, then
	/// bound to it and added to the collection. A failed CreateLineMarker throws before the marker
	/// joins the collection. The rectangle's Y and X give the start line and column, and Bottom and
	/// Right give the end.
	/// </summary>
	public ITextMarker CreateTextMarker(TextMarkerType type, Rectangle range)
	{
		VsTextMarker marker = new VsTextMarker(((ITextEditor)this).TextMarkers as VsTextMarkerCollection);
		IVsTextLineMarker[] nativeMarker = new IVsTextLineMarker[1];
		int hr = (this.GetTextBuffer() as IVsTextLines).CreateLineMarker(VsTextMarker.ConvertMarkerType(type), range.Y, range.X, range.Bottom, range.Right, marker, nativeMarker);
		if (hr != 0 || nativeMarker[0] == null)
		{
			throw new Exception("Failed to create marker!");
		}
		marker.Marker = nativeMarker[0];
		marker.MarkerType = type;
		(((ITextEditor)this).TextMarkers as IList).Add(marker);
		return marker;
	}
	/// <summary>
	/// Only string arguments are used. XmlDocument.Load treats the string as a file path or URI,
	/// and with the resolver set to null no external resources are fetched. A load error is traced
	/// and ends the insertion, as does any missing service. The first CodeSnippet element is
	/// expanded over the current selection through the language service's expansion provider, with
	/// the same string passed as the snippet's path.
	/// </summary>
	public void InsertCodeSnippet(object snippet)
	{
		if (!(snippet is string))
		{
			return;
		}
		string text = (string)snippet;
		LanguageService languageService = Package.GetGlobalService(typeof(VsLanguageService)) as LanguageService;
		if (languageService == null)
		{
			return;
		}
		Source source = languageService.GetSource(this.textView);
		if (source == null)
		{
			return;
		}
		ExpansionProvider expansionProvider = source.GetExpansionProvider();
		if (expansionProvider == null)
		{
			return;
		}
		Rectangle rectangle = this.Selection;
		TextSpan textSpan = default(TextSpan);
		textSpan.iStartIndex = rectangle.Left;
		textSpan.iStartLine = rectangle.Top;
		textSpan.iEndIndex = rectangle.Right;
		textSpan.iEndLine = rectangle.Bottom;
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try
		{
			xmlDocument.Load(text);
		}
		catch (Exception e)
		{
			Tracer.WriteException(e);
			return;
		}
		XmlNode xmlNode = xmlDocument.GetElementsByTagName("CodeSnippet")[0];
		XmlElement snippetElement = xmlNode as XmlElement;
		expansionProvider.InsertSpecificExpansion(this.textView, snippetElement, textSpan, text);
	}
	/// <summary>
	/// Reads from textBuffer directly, without creating it. An empty line, or a failed length
	/// query, returns an empty string.
	/// </summary>
	public string GetLine(int line)
	{
		int hr;
		int length;
		string result = string.Empty;
		hr = this.textBuffer.GetLengthOfLine(line, out length);
		if (hr == 0 && length > 0)
		{
			hr = (this.textBuffer as IVsTextLines).GetLineText(line, 0, line, length, out result);
		}
		return result;
	}
	/// <summary>
	/// The buffer is locked around the read. The rectangle's Top and Left mark the start, and
	/// Bottom and Right mark the end.
	/// </summary>
	public string GetText(Rectangle range)
	{
		string result = string.Empty;
		int hr = this.textBuffer.LockBuffer();
		if (hr == 0)
		{
			hr = (this.GetTextBuffer() as IVsTextLines).GetLineText(range.Top, range.Left, range.Bottom, range.Right, out result);
			this.textBuffer.UnlockBuffer();
		}
		return result;
	}
	/// <summary>
	/// Maps a character offset in the whole buffer to a line and column and moves the caret there.
	/// If the mapping fails, the caret stays where it is.
	/// </summary>
	public void GoToOffset(int offset)
	{
		if (this.textBuffer == null || this.textView == null)
		{
			return;
		}
		int hr;
		int line;
		int column;
		hr = (this.textBuffer as IVsTextLines).GetLineIndexOfPosition(offset, out line, out column);
		if (hr != 0)
		{
			return;
		}
		hr = this.textView.SetCaretPos(line, column);
	}
	/// <summary>
	/// Each raise method wraps the marker in a TextMarkerEventArgs and does nothing when no handler
	/// is attached.
	/// </summary>
	public void RaiseTextMarkerAdding(VsTextMarker marker)
	{
		if (this.textMarkerAdding != null)
		{
			TextMarkerEventArgs textMarkerEventArgs = new TextMarkerEventArgs(marker);
			this.textMarkerAdding(this, textMarkerEventArgs);
		}
	}
	public void RaiseTextMarkerAdded(VsTextMarker marker)
	{
		if (this.textMarkerAdded != null)
		{
			TextMarkerEventArgs textMarkerEventArgs = new TextMarkerEventArgs(marker);
			this.textMarkerAdded(this, textMarkerEventArgs);
		}
	}
	public void RaiseTextMarkerDeleted(VsTextMarker marker)
	{
		if (this.textMarkerDeleted != null)
		{
			TextMarkerEventArgs textMarkerEventArgs = new TextMarkerEventArgs(marker);
			this.textMarkerDeleted(this, textMarkerEventArgs);
		}
	}
	public void RaiseTextMarkerChanged(VsTextMarker marker)
	{
		if (this.textMarkerChanged != null)
		{
			TextMarkerEventArgs textMarkerEventArgs = new TextMarkerEventArgs(marker);
			this.textMarkerChanged(this, textMarkerEventArgs);
		}
	}
	/// <summary>
	/// Replaces the span from (start.Y, start.X) to (end.Y, end.X) with text under a buffer lock.
	/// Unlike Append, it does not touch the modified flag.
	/// </summary>
	public void ReplaceText(Point start, Point end, string text)
	{
		int hr = VSConstants.E_FAIL;
		IntPtr bstr = Marshal.StringToBSTR(text);
		if (bstr != IntPtr.Zero)
		{
			hr = this.textBuffer.LockBuffer();
			if (hr == 0)
			{
				TextSpan[] changedSpan = new TextSpan[1];
				hr = (this.GetTextBuffer() as IVsTextLines).ReplaceLines(start.Y, start.X, end.Y, end.X, bstr, text.Length, changedSpan);
				this.textBuffer.UnlockBuffer();
			}
			Marshal.FreeBSTR(bstr);
		}
	}
	/// <summary>
	/// No properties are supported: every read returns -1 and every write is ignored.
	/// </summary>
	public int GetProperty(TextEditorProperty property)
	{
		return -1;
	}
	public void SetProperty(TextEditorProperty property, int value)
	{
	}
	/// <summary>
	/// Each clipboard query maps to the matching standard command's status through
	/// IsCommandEnabled.
	/// </summary>
	bool IClipboardUser.CanCopy
	{
		get
		{
			return this.IsCommandEnabled(VsMenus.guidStandardCommandSet2K, 59);
		}
	}
	bool IClipboardUser.CanCut
	{
		get
		{
			return this.IsCommandEnabled(VsMenus.guidStandardCommandSet2K, 58);
		}
	}
	bool IClipboardUser.CanPaste
	{
		get
		{
			return this.IsCommandEnabled(VsMenus.guidStandardCommandSet2K, 60);
		}
	}
	/// <summary>
	/// Each clipboard action checks status first and then executes the same command id.
	/// </summary>
	public void Copy()
	{
		if (((ITextEditor)this).CanCopy)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 59);
		}
	}
	public void Cut()
	{
		if (((ITextEditor)this).CanCut)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 58);
		}
	}
	public void Paste()
	{
		if (((ITextEditor)this).CanPaste)
		{
			this.ExecuteCommand(VsMenus.guidStandardCommandSet2K, 60);
		}
	}
	/// <summary>
	/// Priority command target: commands are forwarded to the code window only while this editor
	/// has focus. Otherwise OLECMDERR_E_UNKNOWNGROUP lets the shell's normal routing continue.
	/// </summary>
	public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
	{
		if (this.Focused)
		{
			return this.ExecuteOnTarget(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}
		return -2147221244;
	}
	/// <summary>
	/// Status queries follow the same focus rule as Exec.
	/// </summary>
	public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
	{
		if (this.Focused)
		{
			return this.QueryStatusOnTarget(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}
		return -2147221244;
	}
	/// <summary>
	/// All command execution passes through here. Before a code window exists, commands fail with
	/// OLECMDERR_E_UNKNOWNGROUP instead of throwing.
	/// </summary>
	public int ExecuteOnTarget(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
	{
		if (this.commandTarget != null)
		{
			return this.commandTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}
		return -2147221244;
	}
	/// <summary>
	/// Status queries fall back the same way as ExecuteOnTarget when no code window exists.
	/// </summary>
	public int QueryStatusOnTarget(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
	{
		if (this.commandTarget != null)
		{
			return this.commandTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}
		return -2147221244;
	}
	/// <summary>
	/// Runs for every message in the application's message loop, but acts only when key filtering
	/// was set up (standalone) and this editor has focus. A left double-click is offered to
	/// MouseAction first. Other messages go to IVsFilterKeys2.TranslateAcceleratorEx, and true is
	/// returned, removing the message from normal dispatch, only when the shell translated it into
	/// a command.
	/// </summary>
	public bool PreFilterMessage(ref Message m)
	{
		if (this.filterKeys == null || !this.Focused)
		{
			return false;
		}
		if (m.Msg == 515)
		{
			TextMouseEventArgs args = new TextMouseEventArgs(MouseButtons.Left, false, true, Control.MousePosition.X, Control.MousePosition.Y);
			if (this.RaiseMouseAction(args))
			{
				return true;
			}
		}
		MSG[] msg = new MSG[1];
		msg[0].hwnd = m.HWnd;
		msg[0].lParam = m.LParam;
		msg[0].wParam = m.WParam;
		msg[0].message = (uint)m.Msg;
		Guid commandGroup;
		uint commandId;
		int commandTranslated;
		int startsChord;
		int hr = this.filterKeys.TranslateAcceleratorEx(msg, 20u, 0u, null, out commandGroup, out commandId, out commandTranslated, out startsChord);
		return hr == 0 && commandTranslated != 0;
	}
	public void OnChangeLineAttributes(int iFirstLine, int iLastLine)
	{
	}
	/// <summary>
	/// Every line text change in the buffer raises the control's TextChanged, so subscribers see
	/// typed edits as well as programmatic ones.
	/// </summary>
	public void OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
	{
		base.OnTextChanged(EventArgs.Empty);
	}
	/// <summary>
	/// Only the new caret line is passed on; the old line and the column are not reported.
	/// </summary>
	public void OnChangeCaretLine(IVsTextView pView, int iNewLine, int iOldLine)
	{
		if (this.caretPosChanged != null)
		{
			TextCaretEventArgs textCaretEventArgs = new TextCaretEventArgs(iNewLine);
			this.caretPosChanged(this, textCaretEventArgs);
		}
	}
	public void OnChangeScrollInfo(IVsTextView pView, int iBar, int iMinUnit, int iMaxUnits, int iVisibleUnits, int iFirstVisibleUnit)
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
	/// IVsUserData lookup by GUID. Known interface keys return the live inner objects, and the code
	/// window and buffer keys create those objects on demand. Any other key is served from
	/// customData; an unknown key with no stored value returns E_FAIL with pvtData null.
	/// </summary>
	public int GetData(ref Guid riidKey, out object pvtData)
	{
		pvtData = null;
		if (riidKey == typeof(IVsWindowFrame).GUID)
		{
			pvtData = this.windowFrame;
		}
		else if (riidKey == typeof(IVsWindowPane).GUID)
		{
			pvtData = this.windowPane;
		}
		else if (riidKey == typeof(IVsTextView).GUID)
		{
			pvtData = this.textView;
		}
		else if (riidKey == typeof(IVsCodeWindow).GUID)
		{
			pvtData = this.GetCodeWindow();
		}
		else if (riidKey == typeof(IVsTextLines).GUID)
		{
			pvtData = (this.GetTextBuffer() as IVsTextLines);
		}
		else if (riidKey == typeof(IOleCommandTarget).GUID)
		{
			pvtData = this.commandTarget;
		}
		else if (riidKey == typeof(IServiceProvider).GUID)
		{
			pvtData = this.serviceProvider;
		}
		else if (riidKey == typeof(IVsUserData).GUID)
		{
			pvtData = this.documentUserData;
		}
		else if (riidKey == VsConfigRes.GuidWindowHandle)
		{
			pvtData = this.paneHandle;
		}
		else if (riidKey == VsConfigRes.GuidControl)
		{
			pvtData = this;
		}
		else if (riidKey == VsConfigRes.GuidParser)
		{
			pvtData = this.parser;
		}
		else
		{
			if (this.customData == null || !this.customData.ContainsKey(riidKey))
			{
				return VSConstants.E_FAIL;
			}
			pvtData = this.customData[riidKey];
		}
		return 0;
	}
	/// <summary>
	/// Known keys rewire the editor: a buffer goes through SetTextBuffer and a service provider
	/// through SetServiceProvider, and either may build the code window and pane. The parser key
	/// sets the field directly, bypassing the Parser setter, so no events are subscribed and no
	/// highlights are drawn. Other keys are stored in customData; Remove before Add replaces any
	/// earlier value without Hashtable's duplicate-key exception.
	/// </summary>
	public int SetData(ref Guid riidKey, object vtData)
	{
		if (riidKey == typeof(IVsTextLines).GUID)
		{
			this.SetTextBuffer(vtData as IVsTextBuffer);
		}
		else if (riidKey == typeof(IVsWindowFrame).GUID)
		{
			this.windowFrame = (vtData as IVsWindowFrame);
		}
		else if (riidKey == typeof(IServiceProvider).GUID)
		{
			this.SetServiceProvider(vtData as IServiceProvider);
		}
		else if (riidKey == typeof(IVsUserData).GUID)
		{
			// EnsurePaneWindow reads this document user data. If the editor already has focus,
			// OnGotFocus runs again to push focus back to the pane.
			this.documentUserData = (vtData as IVsUserData);
			if (this.Focused)
			{
				this.OnGotFocus(EventArgs.Empty);
			}
		}
		else if (riidKey == VsConfigRes.GuidParser)
		{
			this.parser = (vtData as ICodeSyntaxParser);
		}
		else
		{
			if (this.customData == null)
			{
				this.customData = new Hashtable();
			}
			this.customData.Remove(riidKey);
			this.customData.Add(riidKey, vtData);
		}
		return 0;
	}
	/// <summary>
	/// Only forwards to Control.Dispose; the native parts are torn down through OnHandleDestroyed
	/// and ResetEditor.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}
}
