using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using Devart.SytaTor;

/// <summary>
/// The windows of the program: documents as tabs of the document manager in the main form's
/// inner docking area, tool windows as tabs of one tool-window band docked below it. Tool windows
/// are created on demand from a control, a creator or a module.
/// </summary>
internal sealed class AppWindowService : IAppWindowService, IService
{
	private readonly ArrayList windows = new ArrayList();
	private readonly AppDocumentManager documentManager = new AppDocumentManager();
	private readonly TabControl toolTabs = new TabControl();
	private IWindow activeWindow;
	private int layoutCount;

	// Qualified: 028 (whose internals the shell sees) has a global WindowEventHandler of its own.
	public event JallaRel.DbTools.WindowEventHandler WindowActivated;
	public event JallaRel.DbTools.WindowEventHandler WindowDeactivated;
	public event DocumentWindowEventHandler WindowActiveViewChanged;

	public AppWindowService()
	{
		documentManager.Tabs.SelectionChanged += delegate(TabControl sender, TabPage oldPage, TabPage newPage)
		{
			Activate(newPage == null ? null : newPage.Tag as IWindow);
		};
		toolTabs.Dock = DockStyle.Bottom;
		toolTabs.Height = 200;
		toolTabs.Visible = false;
	}

	public object DockingManager
	{
		get { return toolTabs; }
	}

	public AppDocumentManager DocumentManager
	{
		get { return documentManager; }
	}

	object IAppWindowService.DocumentManager
	{
		get { return documentManager; }
	}

	public IMainForm MainForm
	{
		get { return ServiceManager.MainWindow as IMainForm; }
	}

	/// <summary>Puts the document tabs and the tool-window band into the main form once it exists.</summary>
	private void Attach()
	{
		IMainForm form = MainForm;
		if (form == null || documentManager.Tabs.Parent != null)
			return;
		documentManager.Tabs.Dock = DockStyle.Fill;
		form.DockingInnerControl.Controls.Add(documentManager.Tabs);
		form.DockingInnerControl.Controls.Add(toolTabs);
	}

	public void BeginLayout()
	{
		if (layoutCount++ == 0 && MainForm != null)
			MainForm.DockingContainer.SuspendLayout();
	}

	public void EndLayout()
	{
		if (--layoutCount == 0 && MainForm != null)
			MainForm.DockingContainer.ResumeLayout(true);
	}

	public void RemoveTabbedWindows()
	{
		toolTabs.Visible = false;
	}

	public void RestoreTabbedWindows()
	{
		toolTabs.Visible = toolTabs.TabPages.Count > 0;
	}

	public void PrepareToSave()
	{
	}

	#region IWindowService

	public IWindow this[int index]
	{
		get { return (IWindow)windows[index]; }
	}

	public int Count
	{
		get { return windows.Count; }
	}

	public bool IsSynchronized
	{
		get { return false; }
	}

	public object SyncRoot
	{
		get { return windows; }
	}

	public void CopyTo(Array array, int index)
	{
		windows.CopyTo(array, index);
	}

	public IEnumerator GetEnumerator()
	{
		return windows.GetEnumerator();
	}

	public IWindow ActiveWindow
	{
		get { return activeWindow; }
	}

	public IDocumentWindow ActiveDocumentWindow
	{
		get
		{
			TabPage page = documentManager.ActiveTabPage;
			return page == null ? null : page.Tag as IDocumentWindow;
		}
	}

	public VisualStyle Style
	{
		get { return MainForm != null ? MainForm.VisualStyle : VisualStyle.Default; }
	}

	public string CurrentTheme
	{
		get { return Application.RenderWithVisualStyles ? "Default" : string.Empty; }
	}

	public IWin32Window DialogOwner
	{
		get { return ServiceManager.MainWindow; }
	}

	public WindowsLayout Layout { get; set; }

	public IDocumentWindow CreateDocumentWindow(IDocument document)
	{
		Attach();
		AppDocumentWindow window = new AppDocumentWindow(this, document);
		windows.Add(window);
		document.Window = window;
		documentManager.Tabs.TabPages.Add(window.Page);
		// The document's initial view is active from the start, as the IDE hosts' windows make it.
		window.OnViewOpen(document.Views[document.InitialView]);
		return window;
	}

	public IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
	{
		return AddToolWindow(new AppToolWindow(this, id, caption, delegate { return control; }));
	}

	public IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
	{
		return AddToolWindow(new AppToolWindow(this, id, caption, callback));
	}

	/// <summary>The module creates the tool window's control when the window is first shown.</summary>
	public IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
	{
		return AddToolWindow(new AppToolWindow(this, id, caption, delegate
		{
			return (Control)ServiceManager.Modules.LoadModule(moduleId).CreateToolWindowControl(id);
		}));
	}

	private IToolWindow AddToolWindow(AppToolWindow window)
	{
		Attach();
		windows.Add(window);
		return window;
	}

	public IToolWindow FindToolWindow(string id)
	{
		foreach (object window in windows)
			if (window is AppToolWindow && ((AppToolWindow)window).Id == id)
				return (IToolWindow)window;
		return null;
	}

	public IWindow GetWindowFromControl(Control control)
	{
		for (; control != null; control = control.Parent)
			if (control is TabPage && ((TabPage)control).Tag is IWindow)
				return (IWindow)((TabPage)control).Tag;
		return null;
	}

	public void ShowWindowThreadSafe(IWindow window, bool activate)
	{
		Control marshal = ServiceManager.MarshalingControl;
		MethodInvoker show = delegate
		{
			if (activate)
				window.Activate();
			else
				window.ShowNoActivate();
		};
		if (marshal != null && marshal.InvokeRequired)
			marshal.BeginInvoke(show);
		else
			show();
	}

	public void EnterModalMode(IntPtr handle)
	{
		if (MainForm != null)
			((Control)MainForm).Enabled = false;
	}

	public void LeaveModalMode()
	{
		if (MainForm != null)
			((Control)MainForm).Enabled = true;
	}

	public void Unload()
	{
		windows.Clear();
	}

	#endregion

	internal void Show(TabPage page, bool tool, bool activate)
	{
		Attach();
		TabControl tabs = tool ? toolTabs : documentManager.Tabs;
		if (!tabs.TabPages.Contains(page))
			tabs.TabPages.Add(page);
		tabs.Visible = true;
		if (activate)
		{
			tabs.SelectedTab = page;
			Activate(page.Tag as IWindow);
		}
	}

	internal void Close(IWindow window, TabPage page)
	{
		if (documentManager.Tabs.TabPages.Contains(page))
			documentManager.Tabs.TabPages.Remove(page);
		else if (toolTabs.TabPages.Contains(page))
		{
			toolTabs.TabPages.Remove(page);
			toolTabs.Visible = toolTabs.TabPages.Count > 0;
		}
		if (window is IDocumentWindow)
			windows.Remove(window);
		if (activeWindow == window)
			Activate(null);
	}

	internal void OnActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
	{
		if (WindowActiveViewChanged != null)
			WindowActiveViewChanged(window, view, oldView);
	}

	private void Activate(IWindow window)
	{
		if (window == activeWindow)
			return;
		if (activeWindow != null && WindowDeactivated != null)
			WindowDeactivated(activeWindow);
		activeWindow = window;
		if (window != null && WindowActivated != null)
			WindowActivated(window);
		if (MainForm != null)
			MainForm.UpdateCaption();
	}
}

/// <summary>
/// The document tabs of the main window.
/// </summary>
internal sealed class AppDocumentManager
{
	public readonly TabControl Tabs = new TabControl();

	public TabPage ActiveTabPage
	{
		get { return Tabs.SelectedTab; }
	}
}

/// <summary>
/// A tool window: a tab of the tool-window band whose control is created on first show.
/// </summary>
internal sealed class AppToolWindow : IToolWindow
{
	private readonly AppWindowService service;
	private readonly ControlCreatorCallback creator;
	private readonly TabPage page;
	private readonly string caption;
	private Control control;

	public AppToolWindow(AppWindowService service, string id, string caption, ControlCreatorCallback creator)
	{
		this.service = service;
		this.caption = caption;
		this.creator = creator;
		Id = id;
		page = new TabPage(caption);
		page.Tag = this;
	}

	public string Id { get; private set; }

	/// <summary>The window's own caption; FullCaption may add to it (the Object View: the project's name).</summary>
	public string Caption
	{
		get { return caption; }
	}

	public string FullCaption
	{
		get { return page.Title; }
		set { page.Title = value; }
	}

	public bool Visible
	{
		get { return page.Parent != null && page.Visible; }
		set
		{
			if (value)
				ShowNoActivate();
			else
				page.Visible = false;
		}
	}

	public object SelectedObject { get; set; }

	public string HelpContext { get; set; }

	public bool AutoHides
	{
		get { return false; }
	}

	public bool IsFloating
	{
		get { return false; }
	}

	public bool Linkable
	{
		get { return true; }
	}

	public bool IsControlCreated
	{
		get { return control != null; }
	}

	public Control HostedControl
	{
		get
		{
			if (control == null)
			{
				control = creator();
				control.Dock = DockStyle.Fill;
				page.Controls.Add(control);
				if (control is IToolWindowControl)
					((IToolWindowControl)control).Window = this;
			}
			return control;
		}
	}

	public void Activate()
	{
		HostedControl.ToString();
		service.Show(page, true, true);
	}

	public void ShowNoActivate()
	{
		HostedControl.ToString();
		service.Show(page, true, false);
	}

	public void Close()
	{
		service.Close(this, page);
	}
}

/// <summary>
/// A document window: a tab of the document manager showing the document's active view.
/// </summary>
internal sealed class AppDocumentWindow : IDocumentWindow, IDisposable
{
	private readonly AppWindowService service;
	private readonly IDocument document;
	private IDocumentView activeView;

	public AppDocumentWindow(AppWindowService service, IDocument document)
	{
		this.service = service;
		this.document = document;
		Page = new TabPage(document.Name);
		Page.Tag = this;
	}

	public TabPage Page { get; private set; }

	public Control HostedControl
	{
		get { return Page; }
	}

	public IDocument Document
	{
		get { return document; }
	}

	public IHierarchy Hierarchy
	{
		get { return document.Hierarchy; }
	}

	public INode Item
	{
		get { return document.Item; }
	}

	public string Caption
	{
		get { return Page.Title; }
	}

	public bool Visible
	{
		get { return Page.Parent != null; }
		set
		{
			if (value)
				Activate();
			else
				Close();
		}
	}

	public object SelectedObject { get; set; }

	public string HelpContext { get; set; }

	public IDocumentView ActiveView
	{
		get { return activeView; }
		set
		{
			if (value == activeView)
				return;
			bool cancel = false;
			document.OnActiveViewChanging(value, ref cancel);
			if (cancel)
				return;
			IDocumentView oldView = activeView;
			activeView = value;
			Page.Controls.Clear();
			if (value != null && value.Control != null)
			{
				value.Control.Dock = DockStyle.Fill;
				Page.Controls.Add(value.Control);
			}
			document.OnActiveViewChanged(value);
			service.OnActiveViewChanged(this, value, oldView);
		}
	}

	public void OnViewOpen(IDocumentView view)
	{
		if (activeView == null)
			ActiveView = view;
	}

	public void CloseView(IDocumentView view)
	{
		if (view == activeView)
			ActiveView = null;
	}

	public void OnDocumentStateChanged()
	{
		Page.Title = document.Modified ? document.Name + "*" : document.Name;
		if (service.MainForm != null)
			service.MainForm.UpdateCaption();
	}

	public void OnDocumentClosed()
	{
		service.Close(this, Page);
	}

	/// <summary>The document disposes its window as it is disposed: the window's tab page goes with it.</summary>
	public void Dispose()
	{
		Page.Dispose();
	}

	public void Activate()
	{
		if (activeView == null && document.Views.Count > 0)
			ActiveView = document.Views[document.InitialView] ?? document.Views[0];
		service.Show(Page, false, true);
		document.OnActivate();
	}

	public void ShowNoActivate()
	{
		service.Show(Page, false, false);
	}

	public void Close()
	{
		SaveOptions options = SaveOptions.SaveIfDirty;
		document.OnClosing(ref options);
		if (options != SaveOptions.NoSave && document.Modified && ServiceManager.IsServiceLoaded(typeof(IDocumentService))
			&& !ServiceManager.Documents.SaveDocument(document, options, null))
			return;
		document.OnClose();
		OnDocumentClosed();
	}
}
