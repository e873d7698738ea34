/*
 * Keeps the list of tool and document windows created through the IDE window services and works
 * out from keyboard focus which of them is active. Each application idle restarts a 50 ms timer,
 * so the focus check runs once input has paused. The check first looks for a managed control
 * belonging to a document or tool window, then classifies native ancestor windows by class name.
 * ActivateWindow sets the active document and SetActiveWindow sets the active window;
 * CreateDocumentWindow raises a flag that makes the check skip while a window is being created and
 * activated.
 */
using System;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools;

internal class ToolWindowManager : ToolWindowCollectionBase
{
	public ToolWindowManager(
		JallaRel.DbTools.VisualStyle visualStyle,
		IBdsWindowServices windowServices) : base(visualStyle)
	{
		this.activeDocumentWindow = null;
		this.CreateDocumentWindowRef = false;
		this.timer = null;

		// Setup runs under the "BdsWindowsService" error log context, which is popped once the
		// timer is ready.
		int key = ErrorLogger.PushContext("BdsWindowsService");

		this.windowServices = windowServices;

		ApplicationEvents.AddIdleHandler(
			new EventHandler(OnApplicationIdle));

		this.timer = new System.Windows.Forms.Timer();
		this.timer.Tick += new EventHandler(OnTimer);
		this.timer.Interval = 50;

		// Enabling and then stopping leaves the timer idle; only OnApplicationIdle starts it.
		this.timer.Enabled = true;
		this.timer.Stop();

		ErrorLogger.PopContext(key);
	}

	/// <summary>
	/// Disposes the ToolWindow entries before unloading the base collection, then releases the COM
	/// window services object and clears the reference.
	/// </summary>
	public override void ReleaseResources()
	{
		foreach (object window in InnerList)
		{
			if (window is ToolWindow)
			{
				((ToolWindow)window).Dispose();
			}
		}

		base.Unload();

		System.Runtime.InteropServices.Marshal.ReleaseComObject(
			this.windowServices);
		this.windowServices = null;

		GC.SuppressFinalize(this);
	}

	public override IWindow GetActiveWindow()
	{
		return base.GetActiveWindow();
	}

	public override void SetActiveWindow(IWindow window)
	{
		base.SetActiveWindow(window);
	}

	public override IWindow ActiveDocumentWindow
	{
		get { return activeDocumentWindow; }
	}

	/// <summary>
	/// Wraps an existing dockable window found by name, with no control, caption or icon.
	/// CreateToolWindow instead asks the services for a new dockable window.
	/// </summary>
	internal ToolWindow AddToolWindow(string name, string id)
	{
		ToolWindow dockableWindow =
			new ToolWindow(windowServices.GetDockableWindow(name), (System.Windows.Forms.Control)null, id, (string)null, (System.Drawing.Image)null);

		RegisterToolWindow(dockableWindow);

		return dockableWindow;
	}

	internal void RegisterToolWindow(IToolWindow window)
	{
		List.Add(window);
	}

	/// <summary>
	/// Asks each ToolWindow in the list to run CheckFormShow; other entries are skipped.
	/// </summary>
	internal void RefreshToolWindows()
	{
		foreach (IWindow window in List)
			if (window is ToolWindow) ((ToolWindow)window).CheckFormShow();
	}

	/// <summary>
	/// The flag keeps OnTimer from reacting to focus changes while the window is created and
	/// activated, and the finally block clears it even if creation throws. The document is added to
	/// the document service before the window exists.
	/// </summary>
	public override IDocumentWindow CreateDocumentWindow(IDocument document)
	{
		CreateDocumentWindowRef = true;
		try
		{
			((DocumentServiceBase)ServiceManager.Documents).Add(document);

			DocumentWindow window = new DocumentWindow(
				windowServices, document);
			window.Activate();

			List.Add(window);

			return window;
		}
		finally
		{
			CreateDocumentWindowRef = false;
		}
	}

	public override IToolWindow CreateToolWindow(
		System.Windows.Forms.Control control, string caption,
		System.Drawing.Image icon, string id)
	{
		ToolWindow window = new ToolWindow(windowServices.CreateDockableWindow(caption), control, id, caption, icon);

		List.Add(window);

		return window;
	}

	public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, System.Drawing.Image icon, string id)
	{
		ToolWindow window = new ToolWindow(windowServices.CreateDockableWindow(caption), callback, id, caption, icon);

		List.Add(window);

		return window;
	}

	public override IToolWindow CreateToolWindow(System.Guid moduleId, string caption, System.Drawing.Image icon, string id)
	{
		ToolWindow window = new ToolWindow(windowServices.CreateDockableWindow(caption), moduleId, id, caption, icon);

		List.Add(window);

		return window;
	}

	/// <summary>
	/// Records the window even when it is a tool window or null, and sets the active document to
	/// the window's document or to null. DocumentWindow.Enabled is false only while a document
	/// window is active.
	/// </summary>
	internal void ActivateWindow(IWindow window)
	{
		activeDocumentWindow = window;
		ServiceManager.Documents.ActiveDocument = window is IDocumentWindow ? ((IDocumentWindow) window).Document : null;

		DocumentWindow.Enabled = !(window is IDocumentWindow);
	}

	public void StopFocusTimer()
	{
		this.timer.Stop();
	}

	/// <summary>
	/// Restarting on each idle pushes the tick 50 ms past the latest idle, so focus is checked once
	/// instead of on every idle event.
	/// </summary>
	private void OnApplicationIdle(object sender, EventArgs e)
	{
		this.timer.Stop();
		this.timer.Start();
	}

	private void OnTimer(object sender, EventArgs e)
	{
		// Skips while CreateDocumentWindow runs. The timer is not stopped in that case, so the
		// check repeats on the next tick.
		if (CreateDocumentWindowRef) return;

		this.timer.Stop();

		IntPtr hWnd = NativeMethods.GetFocus();
		// When no window has focus, both the active document and the active window are cleared.
		if (hWnd == IntPtr.Zero)
		{
			ActivateWindow(null);
			this.SetActiveWindow(null);
			return;
		}

		IWindow newActiveWindow = null;

		// Walks from the focused control up through its parents. A document control whose document
		// has no window is passed over, so an enclosing control can still match.
		for (System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd); control != null; control = control.Parent)
		{
			if (control is IDocumentWindowControl)
			{
				IDocumentWindow window = ((IDocumentWindowControl) control).GetDocument().Window;
				if (window == null)
					continue;

				newActiveWindow = window;
				break;
			}
			else if (control is IToolWindowControl)
			{
				IToolWindow window = ((IToolWindowControl)control).Window;
				if (window != null)
				{
					newActiveWindow = window;
					break;
				}
			}
		}

		if (newActiveWindow != null)
		{
			// If the document window reports that it already has focus, nothing changes; otherwise
			// it becomes the active document before SetActiveWindow.
			if (newActiveWindow is IDocumentWindow)
			{
				if (((DocumentWindow)newActiveWindow).IsWindowFocused())
					return;
				ActivateWindow(newActiveWindow);
			}

			this.SetActiveWindow(newActiveWindow);

			return;
		}

		// No managed window matched, so native ancestors are classified by window class name. For
		// example, a focused TEditControl with an ancestor TEditWindow sets docHost, and with a
		// TEditorDockPanel between them toolHost is set as well. TEditControl marks docHost only
		// when it is the focused window itself.
		bool docHost = false;
		bool toolHost = false;
		bool otherHost = false;
		bool newOtherHost = false;
		bool modalDialog = false;

		IntPtr testHWnd = hWnd;
		IntPtr mainHWnd = ServiceManager.MainWindow.Handle;
		IntPtr desktopHWnd = NativeMethods.GetDesktopWindow();

		StringBuilder caption = new StringBuilder(64);
		bool hasEditorPanel = false;
		while (true)
		{
			if (testHWnd == desktopHWnd || testHWnd == IntPtr.Zero)
			{
				newOtherHost = true;
				break;
			}
			NativeMethods.GetClassName(testHWnd.ToInt32(), caption, 63);
			string captionString = caption.ToString();
			// Focus inside a TToolDockWindow leaves the current state unchanged.
			if (captionString == "TToolDockWindow")
				return;
			if (captionString == "TEditControl")
			{
				if (testHWnd == hWnd)
				{
					docHost = true;
				}
			}
			else if (captionString == "TEditorDockPanel")
			{
				hasEditorPanel = true;
			}
			else if (captionString == "TEditWindow")
			{
				if (hasEditorPanel)
				{
					toolHost = true;
					break;
				}
				docHost = true;
				break;
			}
			else if (captionString == "TControlBar")
			{
				otherHost = true;
				break;
			}
			else if (captionString == "TXToolDockForm")
			{
				otherHost = true;
				break;
			}
			else if (captionString == "TTabDockHostForm")
			{
				toolHost = true;
				break;
			}
			else if (captionString == "TAppBuilder")
			{
				newOtherHost = true;
				break;
			}
			else if (captionString == "TMessageForm")
			{
				modalDialog = true;
				break;
			}

			testHWnd = NativeMethods.GetAncestor(testHWnd, 1);
		}

		// For focus outside the known hosts, a second walk goes from the focused window up to the
		// main window. It returns without changes if any class name starts with WindowsForms or
		// equals popup; otherwise the focus is treated as a tool host.
		if (newOtherHost)
		{
			testHWnd = hWnd;
			while (testHWnd != mainHWnd && testHWnd != desktopHWnd
				&& testHWnd != IntPtr.Zero)
			{
				NativeMethods.GetClassName(testHWnd.ToInt32(), caption, 63);
				string c = caption.ToString();
				if (c.StartsWith("WindowsForms") || c == "popup")
				{
					return;
				}
				testHWnd = NativeMethods.GetAncestor(testHWnd, 1);
			}
			toolHost = true;
		}

		// A document host clears the active document. Unless the walk stopped at a TControlBar,
		// TXToolDockForm or TMessageForm, the active window is cleared, with RaiseWindowActivated
		// true only when there is no document host and reset to false afterwards. A TMessageForm
		// alone sets none of the three flags, so nothing changes.
		if (otherHost || toolHost || docHost)
		{
			if (docHost)
			{
				ActivateWindow(null);
			}
			if (!otherHost && !modalDialog)
			{
				RaiseWindowActivated = !(docHost);
				this.SetActiveWindow(null);
				RaiseWindowActivated = false;
			}
		}
	}

	private IWindow activeDocumentWindow;

	private bool CreateDocumentWindowRef;

	private System.Windows.Forms.Timer timer;

	private IBdsWindowServices windowServices;
}
