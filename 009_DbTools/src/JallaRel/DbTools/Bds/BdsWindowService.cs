/*
 * Creates document and tool windows for the IDE, wrapped as BdsDocumentWindow and BdsToolWindow
 * and added to the base list. It also tracks which window has focus and switches between the IDE's
 * Edit and Search menu items and the tool's edit command bars. Each FocusChanged event restarts a
 * 50 ms timer. On the tick, the service walks up from the focused control to a DocumentHostControl
 * or IToolWindowControl and makes that window active. If focus sits in native IDE windows instead,
 * it classifies them by window class up the ancestor chain and decides whether to clear the active
 * window. SetActiveWindow and RestoreActiveWindow share oldActiveWindow and restoreActiveWindow.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using JallaRel.Common;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

namespace JallaRel.DbTools.Bds
{
	internal class BdsWindowService : WindowService
	{
    private IBdsWindowsService bdsWindowsService;
    /// <summary>
    /// Last window given to SetActiveWindow, exposed as ActiveDocumentWindow although it may also
    /// be a tool window or null.
    /// </summary>
    private IWindow oldActiveWindow;
    /// <summary>
    /// True while CreateDocumentWindow runs; focus ticks do nothing then.
    /// </summary>
    private bool inCreate;
    /// <summary>
    /// True when the last SetActiveWindow changed the window; RestoreActiveWindow consumes it.
    /// </summary>
    bool restoreActiveWindow;
    /// <summary>
    /// Newest document window, handled and cleared by the next focus tick.
    /// </summary>
    private IDocumentWindow createdWindow;
    private Timer focusTimer;
    /// <summary>
    /// True only during focusTimer.Stop() inside StopFocusTimer.
    /// </summary>
    internal bool discardFocusChanges;
    /// <summary>
    /// Static so that EditorMenusVisible, which BdsDocumentWindow.Destroyed calls without an
    /// instance, can reach them. Initialize sets them.
    /// </summary>
    private static IBdsMenuItem standardMenu;
    private static IBdsMenuItem findMenu;
    private static ICommandBar editCommandBar;
    private static ICommandBar findReplaceCommandBar;

    public BdsWindowService(VisualStyle style, IBdsWindowsService bdsWindowsService)
      : base(style)
    {
      this.bdsWindowsService = bdsWindowsService;
    }

    /// <summary>
    /// Must run before any focus event, since it creates the timer the handlers use. The timer is
    /// enabled and stopped at once, so it sits idle until the first FocusChanged.
    /// </summary>
    public void Initialize()
    {
      IBdsMenuBarService menuBarService = ((BdsCommandBarService)ServiceManager.CommandBars).MenuBarService;
      standardMenu = menuBarService.GetMenuItem("EditMenu");
      findMenu = menuBarService.GetMenuItem("SearchMenu");

      editCommandBar = ServiceManager.CommandBars[ConfigRes.EditMenuBar];
      findReplaceCommandBar = ServiceManager.CommandBars[ConfigRes.EditFindReplaceMenuBar];
      UnhandledExceptionHelper.FocusChanged += new EventHandler(UnhandledException_FocusChanged);

      focusTimer = new Timer();
      focusTimer.Tick += new EventHandler(FocusTimer_Tick);
      focusTimer.Interval = 50;
      focusTimer.Enabled = true;

      StopFocusTimer();
    }

    public override void Unload()
    {
      // The static focus event would keep the unloaded service and start its timer again.
      UnhandledExceptionHelper.FocusChanged -= new EventHandler(UnhandledException_FocusChanged);
      if (focusTimer != null)
      {
        StopFocusTimer();
        focusTimer.Dispose();
      }

      // Only BdsToolWindow entries are disposed here.
      foreach(object window in InnerList)
        if (window is BdsToolWindow)
          ((BdsToolWindow)window).Dispose();

      base.Unload();
      UnsafeNativeMethods.ReleaseComObject(bdsWindowsService);
      bdsWindowsService = null;
      GC.SuppressFinalize(this);
    }

		#region IWindowsService

    public override IWindow ActiveDocumentWindow
    {
      get { return oldActiveWindow; }
    }

    internal BdsToolWindow CreateStandardWindow(string standardToolWindow, string id)
    {	
      // Wraps one of the IDE's standard windows with no control, caption or icon of its own.
      BdsToolWindow nativeToolWindow = new BdsToolWindow(bdsWindowsService.GetStandardWindow(standardToolWindow),
        (Control)null, id, (string)null, (Image)null);

      AddToolWindow(nativeToolWindow);
      return nativeToolWindow;
    }

    internal void AddToolWindow(IToolWindow window)
    {
      List.Add(window);
    }

    public override IDocumentWindow CreateDocumentWindow(IDocument document)
    {
      // Blocks focus ticks while the window is built and activated. The finally block clears the
      // flag even when construction throws.
      inCreate = true;

      try
      {
        ((DocumentService)ServiceManager.Documents).Add(document);
        BdsDocumentWindow window = new BdsDocumentWindow(bdsWindowsService, document);
        window.Activate();
        List.Add(window);
        // Remembered so the next focus tick can make it the active document if none is active by
        // then.
        createdWindow = (IDocumentWindow)window;

        return window;
      }
      finally
      {  
        inCreate = false;
      }
    }

    public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
    {
      BdsToolWindow window = new BdsToolWindow(bdsWindowsService.CreateDockableWindow(caption), 
        control, id, caption, icon);

      List.Add(window);
      return window;
    }

    public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
    {
      BdsToolWindow window = new BdsToolWindow(bdsWindowsService.CreateDockableWindow(caption), 
        callback, id, caption, icon);

      List.Add(window);
      return window;
    }

    public override IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
    {
      BdsToolWindow window = new BdsToolWindow(bdsWindowsService.CreateDockableWindow(caption),
        moduleId, id, caption, icon);

      List.Add(window);
      return window;
    }

    internal void SetActiveWindow(IWindow window)
    {
      // The flag is set only on a real change; passing the window already stored leaves
      // RestoreActiveWindow with nothing to do.
      restoreActiveWindow = !Object.ReferenceEquals(oldActiveWindow, window);
      oldActiveWindow = window;

      // The active document follows the window: a document window gives its document, and anything
      // else gives null. The menus then switch, hiding the Edit and Search items while a document
      // window is active and showing them otherwise.
      ServiceManager.Documents.ActiveDocument = oldActiveWindow is IDocumentWindow ? 
        ((IDocumentWindow)oldActiveWindow).Document : null;

      EditorMenusVisible(!(window is IDocumentWindow));
    }

    internal void RestoreActiveWindow()
    {
      // One-shot: it activates the stored window once after a change, then clears the flag.
      if (restoreActiveWindow && oldActiveWindow != null)
        oldActiveWindow.Activate();

      restoreActiveWindow = false;
    }

    /// <summary>
    /// true shows the EditMenu and SearchMenu items and hides the edit and find-replace command
    /// bars, and false does the opposite. Each item is skipped while null, as before Initialize.
    /// </summary>
    internal static void EditorMenusVisible(bool visible)
    {   
      if (visible)
      {
        // hide native edit, search menus
        if (editCommandBar != null)
          editCommandBar.Visible = false;

        if (findReplaceCommandBar != null)
          findReplaceCommandBar.Visible = false;

        if (standardMenu != null)
          standardMenu.Visible = true;

        if (findMenu != null)
          findMenu.Visible = true;
      }
      else
      {
        // hide standard, search menus
        if (standardMenu != null)
          standardMenu.Visible = false;

        if (findMenu != null)
          findMenu.Visible = false;

        // show edit, search native menus
        if (editCommandBar != null)
        editCommandBar.Visible = true;

        if (findReplaceCommandBar != null)
          findReplaceCommandBar.Visible = true;
      }
    }

    public void DiscardFocusChanges()
    {
      StopFocusTimer();
    }

    private void StopFocusTimer()
    {
      discardFocusChanges = true;
      focusTimer.Stop();
      discardFocusChanges = false;
    }

    private void UnhandledException_FocusChanged(object sender, EventArgs e)
    {
      // Restarting the timer merges bursts of focus changes: three changes 20 ms apart give one
      // tick 50 ms after the last.
      StopFocusTimer();
      focusTimer.Start();
    }

    private void FocusTimer_Tick(object sender, EventArgs e)
    {
      // The timer keeps running during creation, so the check repeats on the next tick.
      if (inCreate)
        return;

      // Stopping first makes each burst of focus changes produce one pass.
      StopFocusTimer();

      if (createdWindow != null)
      {
        // Only when no document is active does the new window become the active document and get
        // activated. The previous ActiveWindow and the focused handle, if it is still a valid
        // window, are then put back.
        if (ServiceManager.Documents.ActiveDocument == null)
        {
          IWindow oldActive = ActiveWindow;
          IntPtr gotFocus = UnsafeNativeMethods.GetFocus();

          SetActiveWindow(createdWindow);
          ActiveWindow = createdWindow;
          RestoreActiveWindow();

          if (oldActive != null)
            ActiveWindow = oldActive;

          if (UnsafeNativeMethods.IsWindow(gotFocus))
            UnsafeNativeMethods.SetFocus(gotFocus);
        }

        createdWindow = null;
      }

      IntPtr focus = UnsafeNativeMethods.GetFocus();

      // No focus at all clears the active window and the active document.
      if (focus == IntPtr.Zero)
      {
        SetActiveWindow(null);
        ActiveWindow = null;
        RestoreActiveWindow();
        return;
      }

      IWindow focusWindow = null;
      Control purposeHostControl = Control.FromHandle(focus);

      Control controlWalker;
      // Walks up the WinForms parents of the focused control. A DocumentHostControl whose document
      // has no window is passed over and the walk continues upward.
      for (controlWalker = purposeHostControl; 
           controlWalker != null; 
           controlWalker = controlWalker.Parent)
      {
        if (controlWalker is DocumentHostControl)
        {
          IDocumentWindow window = ((DocumentHostControl)controlWalker).Document.Window;
          if (window == null) 
            continue;

          focusWindow = window;
          break;
        }
        else if (controlWalker is IToolWindowControl)
        {
          IToolWindow window = ((IToolWindowControl)controlWalker).Window;

          if (window != null)
          {
            focusWindow = window;
            break;
          }
        }
      }

      if (focusWindow != null)
      {
        if (focusWindow is IDocumentWindow)
        {
          // Focus inside a destroyed document window changes nothing.
          if (((BdsDocumentWindow)focusWindow).IsClosed)
            return;

          // Only document windows update the stored window, active document and menus; a tool
          // window only becomes ActiveWindow.
          SetActiveWindow(focusWindow);
        }

        ActiveWindow = focusWindow;
        RestoreActiveWindow();
        return;
      }

      // Check if focus is in some invalid state where the key
      // handler should discard focus change events.

      bool wasInTEditControl = false;
      bool wasInWizardWindow = false;
			bool wasInDialog = false;
      bool wasEditorSplash = false;
      bool isActiveCommandBar = false;
      System.IntPtr topMostUnknownParent = focus;
      IntPtr appWindow = ServiceManager.MainWindow.Handle;
      IntPtr desktop = UnsafeNativeMethods.GetDesktopWindow();

      StringBuilder str = new StringBuilder(64);
      bool inEditorDocking = false;
      // Climbs the native parent chain from the focused handle and classifies it by the first
      // recognized window class. Reaching the desktop or a zero handle counts as the splash case,
      // and TToolDockWindow leaves everything unchanged.
      while (true)
      {
        if (topMostUnknownParent == desktop || topMostUnknownParent == IntPtr.Zero)
        {
          wasEditorSplash = true;
          break;
        }

        // Reads at most 63 characters of the class name into the reused buffer.
        UnsafeNativeMethods.GetClassName(topMostUnknownParent.ToInt32(), str, 63);
        string className = str.ToString();

        if (className == "TToolDockWindow")
          return;
        else
					if (className == "TEditControl")
				{
					// TEditControl counts only when it is the focused handle itself; as an
					// ancestor it is passed over.
					if (topMostUnknownParent == focus)
						wasInTEditControl = true;
				}
				else if (className == "TEditorDockPanel")
				{
					// A TEditorDockPanel nearer the focus than a TEditWindow makes that window
					// count as a wizard window rather than an editor.
					inEditorDocking = true;
				}
        else
          if (className == "TEditWindow")
        {
					if (inEditorDocking)
					{
						wasInWizardWindow = true;
						break;
					}
					else
					{
						wasInTEditControl = true;
						break;
					}
        }
        else
          if (className == "TControlBar")
        {
          isActiveCommandBar = true;
          break;
        }
        else
          if (className == "TXToolDockForm")
        {
          isActiveCommandBar = true;
          break;
        }
        else
          if (className == "TTabDockHostForm")
        {
          wasInWizardWindow = true;
          break;
        }
        else
          if (className == "TAppBuilder")
        {
          wasEditorSplash = true;
          break;
        }
        else
          if (className == "TMessageForm")
        {
					wasInDialog = true;
          break;
        }

        topMostUnknownParent = UnsafeNativeMethods.GetAncestor(topMostUnknownParent, UnsafeNativeMethods.GA_PARENT);
      }

      if (wasEditorSplash)
      {
        topMostUnknownParent = focus;

        // The splash case re-walks from the focus up to the main window. A WinForms or "popup"
        // class on the way leaves everything unchanged; otherwise the focus is treated as a wizard
        // window.
        while (topMostUnknownParent != appWindow &&
          topMostUnknownParent != desktop &&
          topMostUnknownParent != IntPtr.Zero)
        {
          UnsafeNativeMethods.GetClassName(topMostUnknownParent.ToInt32(), str, 63);
          string className = str.ToString();

          if (className.StartsWith("WindowsForms") || className == "popup")
            return;

          topMostUnknownParent = UnsafeNativeMethods.GetAncestor(topMostUnknownParent, 
			UnsafeNativeMethods.GA_PARENT);
        }
        
        wasInWizardWindow = true;
      }

      // Focus in a native editor clears the active document and ActiveWindow, and a wizard window
      // clears only ActiveWindow. A command bar changes neither and only restores. A dialog alone
      // sets none of the three flags, so nothing happens.
      if (isActiveCommandBar || wasInWizardWindow || wasInTEditControl)
      {
        if (wasInTEditControl)
          SetActiveWindow(null);

        if (!isActiveCommandBar && !wasInDialog)
        {
          // suppressContextChange is set only for the wizard case and cleared right after the
          // assignment.
          suppressContextChange = !wasInTEditControl;
          ActiveWindow = null;
          suppressContextChange = false;
        }

        RestoreActiveWindow();
      }
    }

    #endregion
	}
}
