/*
 * Three internal services connect the tool's windows, command bars and explorer to a host
 * environment reached through IBdsWindowsService and the Bds service interfaces. WindowManager
 * creates document and tool windows through the host. A focus change starts a 50 ms timer, and its
 * handler walks from the focused window up through its parents to pick the active window and
 * decide which edit menus show. CommandBarManager builds menu, popup and toolbar bars and creates
 * them in RefreshCommandBars; every 281 ms it updates commands unless WindowManager has set
 * updatesSuspended. InitializeCommandBars reads its menu service, so RefreshCommandBars must run
 * first. ExplorerService registers the explorer tool window.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraBars;

using JallaRel.Common;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Bds
{

	#region WindowManager

	internal class WindowManager : DbTools.WindowService
	{
		/// <summary>
		/// Flag passed to GetAncestor so each step of the native walk moves to the immediate parent
		/// window.
		/// </summary>
		private const int GA_PARENT = 1;

		private IBdsWindowsService windowsService;
		private IWindow activeWindow;
		/// <summary>
		/// True only while CreateDocumentWindow runs; the tick handler returns early then, so
		/// activation done by the new window is not mistaken for a user focus change.
		/// </summary>
		private bool createDocumentWindow;
		/// <summary>
		/// Set by SetActiveWindow only when the active window really changed, and cleared by
		/// RestoreActiveWindow, so a window is activated at most once per change.
		/// </summary>
		private bool allowActivation;
		/// <summary>
		/// Most recently created document window, kept until the next handled tick decides whether
		/// to make it active.
		/// </summary>
		private IDocumentWindow newDocumentWindow;
		private Timer timer;

        /// <summary>
        /// Read by CommandBarManager's timer, which skips UpdateCommands while this is true.
        /// </summary>
        internal bool updatesSuspended;

		/// <summary>
		/// Static so SetEditMenusVisible can run without an instance; each stays null until
		/// InitializeCommandBars, and SetEditMenusVisible skips any null entry.
		/// </summary>
		private static IBdsMenuItem EditMenuBarItem;
		private static IBdsMenuItem SearchMenuBarItem;
		private static ICommandBar EditMenuBar;
		private static ICommandBar EditFindReplaceMenuBar;

		public WindowManager(VisualStyle style, IBdsWindowsService service) :
			base(style)
		{
			this.windowsService = service;
		}

		public void InitializeCommandBars()
		{
			// Throws if RefreshCommandBars has not yet run, because the menu service is only
			// assigned there.
			IBdsMenuBarService menuService =
				((CommandBarManager)ServiceManager.CommandBars).GetMenuBarService();

			EditMenuBarItem = menuService.GetMenuItem("EditMenu");
			SearchMenuBarItem = menuService.GetMenuItem("SearchMenu");

			EditMenuBar = ServiceManager.CommandBars[ConfigRes.EditMenuBar];
			EditFindReplaceMenuBar = ServiceManager.CommandBars[ConfigRes.EditFindReplaceMenuBar];

            UnhandledExceptionHelper.FocusChanged += UnhandledExceptionHelper_FocusChanged;

			timer = new Timer();
			timer.Tick += new EventHandler(timer_Tick);
			timer.Interval = 50;	// milliseconds
			timer.Enabled = true;

			// Enabling the timer and then stopping it at once leaves it idle until the first focus
			// change restarts it.
			timer_Tick();
		}

		public override void Unload()
		{
			UnhandledExceptionHelper.FocusChanged -= UnhandledExceptionHelper_FocusChanged;
			if (timer != null)
			{
				// Stops the timer before disposing it, so no tick can fire against a half-unloaded
				// manager.
				timer_Tick();
				timer.Dispose();
			}

			foreach (object o in InnerList)
			{
				if (o is ExplorerWindow)
				{
					((ExplorerWindow)o).Dispose();
				}
			}
			base.Unload();

			// The service is released after base.Unload, so windows torn down by the base can
			// still use it.
			Marshal.ReleaseComObject(windowsService);
			windowsService = null;

			GC.SuppressFinalize(this);
		}

		#region Public methods and properties

		public override IWindow ActiveDocumentWindow
		{
			get { return activeWindow; }
		}

		#endregion

		#region Internal methods and properties

		internal ExplorerWindow CreateStandardToolWindow(string caption, string id)
		{
			ExplorerWindow toolWindow = new ExplorerWindow(
				windowsService.GetStandardWindow(caption),
				(Control)null, id, null, null);
			AddToolWindow(toolWindow);
			return toolWindow;
		}

		internal void AddToolWindow(IToolWindow toolWindow)
		{
			this.List.Add(toolWindow);
		}

		#endregion

		#region Methods

		public override IDocumentWindow CreateDocumentWindow(IDocument document)
		{
			// The flag is reset in finally, so a failing Add or Activate cannot leave tick
			// handling blocked.
			createDocumentWindow = true;
			try
			{
				((DocumentCollection)ServiceManager.Documents).Add(document);
				DocumentWindow window = new DocumentWindow(windowsService, document);
				window.Activate();
				this.List.Add(window);
				newDocumentWindow = window;
				return window;
			}
			finally
			{
				createDocumentWindow = false;
			}
		}

		public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
		{
			ExplorerWindow toolWnd = new ExplorerWindow(
				windowsService.CreateDockableWindow(caption),
				control, id, caption, icon);
			this.List.Add(toolWnd);
			return toolWnd;
		}

		public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
		{
			ExplorerWindow toolWnd = new ExplorerWindow(
				windowsService.CreateDockableWindow(caption),
				callback, id, caption, icon);
			this.List.Add(toolWnd);
			return toolWnd;
		}
		
		public override IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
		{
			ExplorerWindow toolWnd = new ExplorerWindow(
				windowsService.CreateDockableWindow(caption),
				moduleId, id, caption, icon);
			this.List.Add(toolWnd);
			return toolWnd;
		}
		
		#endregion

		#region Internal methods

		/// <summary>
		/// Also sets the active document: a document window supplies its document, and null or a
		/// tool window clears it.
		/// </summary>
		internal void SetActiveWindow(IWindow window)
		{
			if (activeWindow == window)
			{
                allowActivation = false;
			}
			else
			{
				activeWindow = window;
                allowActivation = true;
			}

            ServiceManager.Documents.ActiveDocument = activeWindow is IDocumentWindow ?
                (activeWindow as IDocumentWindow).Document : null;

			// A document window hides the menu-service Edit and Search items and shows the tool's
			// own edit and find/replace bars; any other window does the reverse.
			SetEditMenusVisible(!(window is IDocumentWindow));
		}

        internal void RestoreActiveWindow()
        {
            if (allowActivation && activeWindow != null)
            {
                activeWindow.Activate();
            }
            allowActivation = false;
        }

		internal static void SetEditMenusVisible(bool toolsAPIMenus)
		{
			if (toolsAPIMenus)
			{
				if (EditMenuBar != null)
				{
					EditMenuBar.Visible = false;
				}
				if (EditFindReplaceMenuBar != null)
				{
					EditFindReplaceMenuBar.Visible = false;
				}

				if (EditMenuBarItem != null)
				{
					EditMenuBarItem.Visible = true;
				}
				if (SearchMenuBarItem != null)
				{
					SearchMenuBarItem.Visible = true;
				}
			}
			else
			{
				if (EditMenuBarItem != null)
				{
					EditMenuBarItem.Visible = false;
				}
				if (SearchMenuBarItem != null)
				{
					SearchMenuBarItem.Visible = false;
				}

				if (EditMenuBar != null)
				{
					EditMenuBar.Visible = true;
				}
				if (EditFindReplaceMenuBar != null)
				{
					EditFindReplaceMenuBar.Visible = true;
				}
			}
		}

		#endregion

		#region Events

        public void ResetFocusTracking()
        {
            timer_Tick();
        }

        /// <summary>
        /// Stopping the timer inside the handler means each focus change produces one handled tick,
        /// except ticks that return early while a document window is being created, which leave the
        /// timer running so it retries 50 ms later.
        /// </summary>
        private void timer_Tick()
        {
            updatesSuspended = true;
            timer.Stop();
            updatesSuspended = false;
        }

        private void UnhandledExceptionHelper_FocusChanged(object sender, System.EventArgs e)
		{
            timer_Tick();
            timer.Start();
        }

        /// <summary>
        /// Runs after focus settles. It first handles a newly created document window, then finds
        /// the window owning the focus: first among managed controls, then by native class names.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if (createDocumentWindow)
            {
                return;
            }

            timer_Tick();
            
            // A new document window becomes active only if there is no active document. The
            // previous ActiveWindow and native focus are then put back, so the document is
            // registered without taking focus away.
            if (newDocumentWindow != null)
            {
                if (ServiceManager.Documents.ActiveDocument == null)
                {
                    IWindow activeWindow = this.ActiveWindow;
                    IntPtr oldFocus = UnsafeNativeMethods.GetFocus();

                    this.SetActiveWindow(newDocumentWindow);
                    this.ActiveWindow = newDocumentWindow;
                    this.RestoreActiveWindow();

                    if (activeWindow != null)
                    {
                        this.ActiveWindow = activeWindow;
                    }
                    if (UnsafeNativeMethods.IsWindow(oldFocus))
                    {
                        UnsafeNativeMethods.SetFocus(oldFocus);
                    }
                }
                newDocumentWindow = null;
            }


            IntPtr focus = UnsafeNativeMethods.GetFocus();
            if (focus == IntPtr.Zero)
            {
                this.SetActiveWindow(null);
                this.ActiveWindow = null;
                this.RestoreActiveWindow();
                return;
            }
			
			// first look for DbTools windows
			IWindow newActiveWindow = null;
            // Climbs the managed parent chain. A dock host without a document window is skipped,
            // so the search continues to outer controls.
            for (Control parent = Control.FromHandle(focus); parent != null; parent = parent.Parent)
			{
				if (parent is DockHostControl)
				{
                    IDocumentWindow dw = ((DockHostControl)parent).GetWindow().Window;
                    if (dw == null)
                    {
                        continue;
                    }
					newActiveWindow = dw;
					break;
				}
				if (parent is IToolWindowControl)
				{
					IToolWindow tw = ((IToolWindowControl)parent).Window;
					if (tw != null)
					{
						newActiveWindow = tw;
						break;
					}
				}
			}

			if (newActiveWindow != null)
			{	
				if (newActiveWindow is IDocumentWindow)
				{
					// A destroyed document window leaves both the active window and the menus
					// unchanged.
					if (((DocumentWindow)newActiveWindow).IsDestroyed())
					{
						// do not change current window
						return;
					}
					// set menu bar controls
					SetActiveWindow(newActiveWindow);
				}
				
				// A tool window reaches this line without calling SetActiveWindow, so activeWindow
				// and the menus stay as they were and RestoreActiveWindow acts only on a change
				// still pending.
				this.ActiveWindow = newActiveWindow;
                this.RestoreActiveWindow();
				return;
			}
			
			// alterwise, look for native windows
			// or menus
			bool dbToolsMenus = false;
			bool toolsAPIMenus = false;
			bool controlBarFocused = false;
			bool descendentOfDesktop = false;
			bool alterwiseSetContext = false;
            IntPtr parentWindow = focus;
            IntPtr mainWindow = ServiceManager.MainWindow.Handle;
            IntPtr desktopWindow = UnsafeNativeMethods.GetDesktopWindow();
			// Capacity 64 with a maximum of 63 characters passed to GetClassName leaves room for
			// the terminator; the same builder is reused for every lookup.
			StringBuilder sb = new StringBuilder(64);
            bool isInEditorDockPanel = false;
            while (true)
            {
                if (parentWindow == desktopWindow || parentWindow == IntPtr.Zero)
                {
                    descendentOfDesktop = true;
                    break;
                }
				
                UnsafeNativeMethods.GetClassName(parentWindow.ToInt32(), sb, 63);
                string clName = sb.ToString();
				
				if (clName == "TToolDockWindow")
				{
					// working in debug inspector
					return;
                }

                // An edit control counts only when it holds the focus itself; as an ancestor it is
                // passed over and the walk goes on upward.
                if (clName == "TEditControl")
                {
					if (parentWindow == focus)
					{
						dbToolsMenus = true;
					}
                }
                else if (clName == "TEditorDockPanel")
                {
                    isInEditorDockPanel = true;
                }
                else if (clName == "TEditWindow")
                {
                    // An edit window counts as the host's editor only if an editor dock panel was
                    // met lower in the chain. For example focus → TEditorDockPanel → TEditWindow
                    // sets toolsAPIMenus, while focus → TEditWindow alone sets dbToolsMenus.
                    if (isInEditorDockPanel)
                    {
                        toolsAPIMenus = true;
                    }
                    else
                    {
                        dbToolsMenus = true;
                    }
                    break;
                }
                else if (clName == "TControlBar")
                {
                    controlBarFocused = true;
                    break;
                }
				else if (clName == "TXToolDockForm")
                {
                    controlBarFocused = true;
                    break;
                }
                else if (clName == "TTabDockHostForm")
				{
					// form editor activated
					toolsAPIMenus = true;
					break;
				}
				else if (clName == "TAppBuilder")
				{
					// IDE detected
                    descendentOfDesktop = true;
                    break;
				}
				else if (clName == "TMessageForm")
				{
					// messages detected
					alterwiseSetContext = true;
					break;
				}

                parentWindow = UnsafeNativeMethods.GetAncestor(parentWindow, GA_PARENT);
            }

            if (descendentOfDesktop)
            {
                // Second walk, toward the main window: any Windows Forms window or "popup" class
                // on the way ends the tick with nothing changed. Otherwise the host's menus are
                // chosen.
                parentWindow = focus;
                while (parentWindow != mainWindow && parentWindow != desktopWindow && parentWindow != IntPtr.Zero)
                {
                    UnsafeNativeMethods.GetClassName(parentWindow.ToInt32(), sb, 63);
                    string clName = sb.ToString();

                    if (clName.StartsWith("WindowsForms") || clName == "popup")
                    {
                        return;
                    }
                    parentWindow = UnsafeNativeMethods.GetAncestor(parentWindow, GA_PARENT);
                }
				toolsAPIMenus = true;
			}

			// A message form (alterwiseSetContext) and a control bar both keep ActiveWindow. A
			// message form with no other flag set changes nothing at all.
			if (controlBarFocused || toolsAPIMenus || dbToolsMenus)
			{
				if (dbToolsMenus)
				{
					SetActiveWindow(null);
				}
				if (!controlBarFocused && !alterwiseSetContext)
				{
					// Context changes are suppressed while ActiveWindow is cleared, except when
					// the tool's own menus are wanted; the flag is reset right after.
					this.suppressContextChange = !dbToolsMenus;
					this.ActiveWindow = null;
					this.suppressContextChange = false;
				}
                this.RestoreActiveWindow();
			}
		}
		
		#endregion
	}

	#endregion
	
	#region CommandBarManager
	
	internal class CommandBarManager : MouseHookPopupBase
	{
		private IBdsToolBarService toolBarService;
		private IBdsMenuBarService menuBarService;
		private Timer initTimer;
		
		public CommandBarManager()
		{
			initTimer = new Timer();
			initTimer.Tick += new EventHandler(initTimer_Tick);
			// The timer stays idle until RefreshCommandBars enables it.
			initTimer.Interval = 281;
		}

        internal void RefreshCommandBars()
        {
            initTimer.Enabled = true;
            initTimer.Start();
            IBdsServices bdsServices = (IBdsServices)ServiceManager.Globals[BdsConfigRes.BdsServices];
            toolBarService = bdsServices.BdsToolBarService;
            menuBarService = bdsServices.BdsMenuBarService;

            // Toolbar positions are loaded before the bars are created. An ApplicationException
            // from one bar is reported and the loop goes on with the rest.
            toolBarService.LoadToolBarsPositions();
            foreach (ICommandBar cb in InnerList)
            {
                if (cb is CommandBarBase)
                {
                    try
                    {
                        ((CommandBarBase)cb).Create();
                    }
                    catch (System.ApplicationException e)
                    {
                        ServiceManager.HandleException(this, e);
                    }
				}
			}
		}

		internal IBdsToolBarService GetToolBarService()
		{
			return toolBarService;
		}

		internal IBdsMenuBarService GetMenuBarService()
		{
			return menuBarService;
		}
		
		/// <summary>
		/// An unmatched bar type returns null and nothing is added to the list.
		/// </summary>
		private ICommandBar NewCommandBar(CommandBarType barType, string parentName, int position, ICommand command, string name, string displayName)
		{
			ICommandBar cb = null;
			switch (barType)
			{
				case CommandBarType.Menu:
					cb = new MenuCommandBar(parentName, position, command, name, displayName);
					break;
				case CommandBarType.BarManager:
					cb = new PopupCommandBar(
						(BarManager)ServiceManager.Globals[ConfigRes.BarManager],
						name);
					break;
				case CommandBarType.ToolStrip:
					cb = new ToolBarCommandBar(name, displayName);
					break;
			}
			if (cb != null)
			{
				this.List.Add(cb);
			}
			return cb;
		}
		
		protected override void OnShowPopupMenu(object sender, EventArgs e)
		{
			if (sender is DevExpress.XtraBars.PopupMenu)
			{
				// Shortcuts are refreshed on the popup's item links before the base shows it.
				base.UpdateShortcuts(
					(IList)(sender as DevExpress.XtraBars.PopupMenu).ItemLinks);
			}
			base.OnShowPopupMenu(sender, e);
		}
		
		#region Methods
		
		public override ICommandBar Add(CommandBarType type, string name, string displayName)
		{
			// A bar added without a parent gets an empty parent name and position -1.
			return NewCommandBar(type, String.Empty, -1, null, name, displayName);
		}
		
		public override ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position)
		{
			return NewCommandBar(type, parentName, position, command, command.Name, command.Text);
		}
		
		public override ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position)
		{
			return NewCommandBar(type, parentName, position, null, name, displayName);
		}
		
		public override void Remove(ICommandBar commandBar)
		{
			commandBar.Delete();
		}
		
		#endregion
		
		public override void Unload()
		{
			if (initTimer != null)
            {
                initTimer.Stop();
                initTimer = null;
            }

			InnerList.Clear();
			toolBarService = null;
			menuBarService = null;
			
			GC.SuppressFinalize(this);
		}

		private void initTimer_Tick(object sender, System.EventArgs e)
        {
            WindowManager ws = ServiceManager.Windows as WindowManager;

            // Commands are updated only when the window service is a WindowManager that is not
            // inside its suspended section.
            if (ws != null && !ws.updatesSuspended)
            {
                UpdateCommands();
            }
		}
		
		/// <summary>
		/// Turns an image into a GDI bitmap handle, or returns IntPtr.Zero for a null image. The
		/// caller receives the handle; it is not deleted here.
		/// </summary>
		public static IntPtr CreateBitmapHandle(Image image)
		{
			if (image == null)
			{
				return IntPtr.Zero;
			}

			int width = image.Width;
			int height = image.Height;
			Bitmap tempBitmap =	new Bitmap(width, height,
				System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			Graphics graphics = Graphics.FromImage(tempBitmap);
			// Transparent areas of the image end up as the magenta fill, red 255, green 0, blue
			// 255.
			graphics.Clear(Color.FromArgb(255, 255, 0, 255));
			graphics.DrawImage(image, 0, 0, width, height);
			graphics.Dispose();
			IntPtr hBitmap = tempBitmap.GetHbitmap();

			// The DIBSECTION returned for the handle gives the pixel pointer and the row stride,
			// bmWidthBytes, that the loop below walks.
			NativeMethods.DIBSECTION dibSection = new NativeMethods.DIBSECTION();
			UnsafeNativeMethods.GetObject(hBitmap, Marshal.SizeOf(typeof(NativeMethods.DIBSECTION)), ref dibSection);
			IntPtr pBits = dibSection.dsBm.bmBits;
			long stride = dibSection.dsBm.bmWidthBytes;

			for (int i = 0; i < height; i++)
			{
				int offset = 0;
				for (int j = 0; j < width; j++)
				{
					// Each 4-byte value is written back with its top byte cleared; for example
					// 0xFF112233 becomes 0x00112233. Each row starts one stride after the previous
					// one.
					int pixel = Marshal.ReadInt32(pBits, offset);
					Marshal.WriteInt32(pBits, offset, pixel & 0x00FFFFFF);
					offset += 4;
				}
				pBits = new IntPtr(pBits.ToInt64() + stride);
			}
			return hBitmap;
		}
	}

	#endregion

	#region ExplorerService

	internal class ExplorerService : IExplorerService, IService
	{
		#region Fields
		
		private IToolWindow explorerWindow;
		#endregion
		
		#region Constructor
		
        public ExplorerService()
        {
			// The control is created through a callback instead of being passed in. Image index
			// 109 comes from the shared image repository.
			explorerWindow = ServiceManager.Windows.CreateToolWindow(
				new ControlCreatorCallback(CreateExplorerControl),
				ResourceStrings.ExplorerCaption(),
                ServiceManager.ImageRepository.GetImage(109),
                ConfigRes.ExplorerWindowId
            );
        }
        #endregion
        #region Methods and Properties (Public)
        
        public static Control CreateExplorerControl()
		{
			return new ExplorerControl();
		}
		
		public IWindow Window
		{
			get
			{
				return explorerWindow;
			}
		}

		public IHierarchyWindow HierarchyWindow
		{
			get
			{
				// Casts the hosted control to ExplorerControl, the type CreateExplorerControl
				// returns.
				return ((ExplorerControl)explorerWindow.HostedControl).HierarchyWindow;
			}
		}
		#endregion
		#region IService Members

		public void Unload()
		{
		}
		#endregion
    }

	#endregion
}
