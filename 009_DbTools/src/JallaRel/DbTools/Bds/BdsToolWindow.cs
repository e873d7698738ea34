/*
 * Wraps an IDE dockable window as an IToolWindow. Its content control comes from one of three
 * sources chosen by the constructor: a ready control, a creator callback, or a module id loaded
 * through the module service. The HostedControl getter creates the control lazily and links it
 * back to this window, so its Activated and FloatingSizeChanged events reach the window service.
 * The control is placed into the dockable window on the first OnActivate. A failed creation is
 * remembered so it is not retried and the window is hidden. OnClose drops only the native
 * reference, while Dispose also disposes the control and closes the window.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;
using Borland.Studio.ToolsAPI.Design;

namespace JallaRel.DbTools.Bds
{
	internal class BdsToolWindow : IToolWindow, IBdsWindowEvents
	{
    private Control hostedControl;
    protected IBdsDockableWindow toolWindow;
    protected object propertyObject;
    private string caption = string.Empty;
    private string id;
    /// <summary>
    /// Used only when no moduleId is set and the control has not been created yet.
    /// </summary>
    private ControlCreatorCallback controlCreator;
    private bool hosted;
    /// <summary>
    /// Set after a failed creation so HostedControl does not try again.
    /// </summary>
    private bool failedOnLoad;
    /// <summary>
    /// Kept so Dispose can unsubscribe the same delegate instances that HostedControl subscribed.
    /// </summary>
    private EventHandler toolWindowActivatedHandler;
    private EventHandler controlFloatingSizeChangedHandler;
    /// <summary>
    /// Guid.Empty means the control does not come from a module.
    /// </summary>
    private Guid moduleId = Guid.Empty;	

    public BdsToolWindow(IBdsDockableWindow toolWindow, ControlCreatorCallback controlCreator,
      string id, string caption, Image icon)
    {
      this.id = id;
      this.toolWindow = toolWindow;
      this.controlCreator = controlCreator;
      Initialize(caption, icon);
    }

    public BdsToolWindow(IBdsDockableWindow toolWindow, Guid moduleId,
      string id, string caption, Image icon)
    {
      this.id = id;
      this.toolWindow = toolWindow;
      this.moduleId = moduleId;
      Initialize(caption, icon);
    }

    public BdsToolWindow(IBdsDockableWindow toolWindow, Control hostedControl,
      string id, string caption, Image icon)
    {
      this.id = id;
      this.toolWindow = toolWindow;
      this.hostedControl = hostedControl;
      Initialize(caption, icon);
    }

    public IBdsDockableWindow BdsDocableWindow
    {
      get { return toolWindow; }
    }

    /// <summary>
    /// The handlers are created even without a native window. With one, events are registered, the
    /// caption is set through FullCaption, and the icon is passed as an HBITMAP. A non-null icon
    /// must be a Bitmap here, unlike SetIcon, which skips other images.
    /// </summary>
    public void Initialize(string caption, Image icon)
    {
      toolWindowActivatedHandler = new EventHandler(ToolWindowActivated);
      controlFloatingSizeChangedHandler = new EventHandler(FloatingSizeChanged);

      if (toolWindow != null)
      {
        toolWindow.RegisterEvents(this);
        FullCaption = caption;

        if (icon != null)
        {
          IntPtr bitmapHandle = ((Bitmap)icon).GetHbitmap();
          toolWindow.SetIcon(bitmapHandle);
        }
      }
    }

    /// <summary>
    /// Reading HostedControl may create the control. The hosted flag limits HostControl to one call
    /// per window object.
    /// </summary>
    public void CreateAndHostControl()
    {
      if (!hosted && toolWindow != null && HostedControl != null)
      {
        toolWindow.HostControl(hostedControl);
        hosted = true;
      }
    }

    public void Dispose()
    {
      // Unsubscribing casts the control to IToolWindowControl, so a control supplied to the
      // constructor must implement it as well.
      if (hostedControl != null)
      {
        ((IToolWindowControl)hostedControl).Activated -= toolWindowActivatedHandler;
        ((IToolWindowControl)hostedControl).FloatingSizeChanged -= controlFloatingSizeChangedHandler;
        hostedControl.Dispose();
        hostedControl = null;
      }

      // The native window is closed and then unregistered and released; OnClose alone only
      // releases it.
      if (toolWindow != null)
      {
        toolWindow.Close();
        ReleaseNativeWindow();
      }

      GC.SuppressFinalize(this);
    }

    private void ReleaseNativeWindow()
    {   
      if (toolWindow != null)
      {
        toolWindow.RegisterEvents(null);
        UnsafeNativeMethods.ReleaseComObject(toolWindow);
        toolWindow = null;
      }
    }

    private void ToolWindowActivated(object sender, EventArgs e)
    {
      // Skips the call when this window is already the service's active window.
      if (ServiceManager.Windows.ActiveWindow != this)
        Activate();
    }

    private void FloatingSizeChanged(object sender, EventArgs e)
    {
      IToolWindowControl control = sender as IToolWindowControl;

      if (control != null)
      {
        Size floatingSize = control.FloatingSize;

        // An empty size is not recorded.
        if (floatingSize == Size.Empty)
          return;

        // Assumes the window service derives from WindowService.
        WindowService windowService = ServiceManager.Windows as WindowService;
        windowService.SetFloatingSize(this, floatingSize);
      }
    }

    #region IBdsWindowEvents

    /// <summary>
    /// Drops the native window but keeps the control. While toolWindow is null, the getter no
    /// longer creates a control.
    /// </summary>
    public void OnClose()
    {
      ReleaseNativeWindow();
    }

    /// <summary>
    /// Hosting is deferred to the first activation.
    /// </summary>
    public void OnActivate()
    {
      CreateAndHostControl();
    }

    #endregion

    #region IToolWindow

    /// <summary>
    /// Caption and FullCaption fill each other when empty. A window built with caption "Log" sets
    /// the native caption to "Log", and because caption is still empty it becomes "Log" too. A
    /// later Caption change leaves a non-empty FullCaption alone.
    /// </summary>
    public string Caption
    {
      get { return caption; }
      set
      {
        caption = value; 

        if (FullCaption == null || FullCaption == string.Empty)
          FullCaption = caption;
      }
    }

    public string FullCaption
    {
      get
      {
        // Read from the native window, so it is empty once that window is released.
        if (toolWindow != null)
          return toolWindow.Caption;
        return string.Empty;
      }
      set
      {
        if (toolWindow != null)
          toolWindow.Caption = value;

        if (caption == null || caption == string.Empty)
          caption = value;
      }
    }

    public bool IsControlCreated
    {
      get { return hostedControl != null && hostedControl.IsHandleCreated; }
    }

    public bool Visible
    {
      get
      {
        return toolWindow != null && toolWindow.Visible;
      }
      set
      { 
        Tracer.WriteLine("set toolWindow.Visible");

        if (toolWindow != null)
          toolWindow.Visible = value;
      }
    }

    /// <summary>
    /// Fixed at Never; assignments are ignored.
    /// </summary>
    public WindowVisibility DefaultVisibility
    {
      get
      {
        return WindowVisibility.Never;
      }
      set
      {
        ;
      }
    }

    public string HelpContext { get; set; }

    public object SelectedObject
    {
      get
      {
        return propertyObject;
      }
      set
      {
        propertyObject = value;
        ServiceManager.PropertyBrowser.UpdateSelectedObject();
      }
    }

    public void Activate()
    {
      Tracer.WriteLine("ToolWindow.Activate");

      if (toolWindow != null)
        toolWindow.Activate();
    }

    public void ShowNoActivate()
    {	
      IntPtr oldFocus = UnsafeNativeMethods.GetFocus();
      Activate();
		
      UnsafeNativeMethods.SetFocus(oldFocus);
    }

    public virtual void Close()
    {
      if (toolWindow != null)
        toolWindow.Close();
    }

    /// <summary>
    /// Images that are not Bitmaps are ignored, and a Bitmap needs toolWindow to be non-null.
    /// </summary>
    public void SetIcon(Image icon)
    {
      if (icon is Bitmap)
      {
        IntPtr bitmapHandle = ((Bitmap)icon).GetHbitmap();
        toolWindow.SetIcon(bitmapHandle);
      }
    }

    public bool AutoHides
    {
      get
      {
        return toolWindow != null && toolWindow.AutoHides;
      }
      set
      {
        if (toolWindow != null) 
          toolWindow.AutoHides = value;
      }
    }

    public bool IsFloating
    {
      get
      {
        return toolWindow != null && toolWindow.IsFloating;
      }
      set
      {
        if (toolWindow != null)
          toolWindow.IsFloating = value;
      }
    }

    /// <summary>
    /// Always true; assignments are ignored.
    /// </summary>
    public bool Linkable
    {
      get
      {
        return true;
      }
      set
      {
        ;
      }
    }

    public Control HostedControl
    {
      get
      {
        // The control is built at most once, only while the native window exists and no earlier
        // attempt failed.
        if (toolWindow != null && hostedControl == null && !failedOnLoad)
        {
          try
          {
            // A module source is loaded through the module service and asked for the control with
            // this window's Id. Any exception there is only traced, leaving the control null
            // without setting failedOnLoad, so the next read tries again.
            if (moduleId != Guid.Empty)
            {
              try
              {
                IModule module = ServiceManager.Modules.LoadModule(moduleId);

                if (module != null)
                  hostedControl = (Control)module.CreateToolWindowControl(this.Id);
              }
              catch (Exception e)
              {
                hostedControl = null;
                Tracer.WriteException(e);
              }
            }
            else
            {
              // Otherwise the creator callback, if any, builds the control.
              if (controlCreator != null)
                hostedControl = controlCreator();
            }

            // Only a control created here is linked back to this window and subscribed; a control
            // passed to the constructor is returned as given.
            if (hostedControl != null)
            {
              ((IToolWindowControl)hostedControl).Window = this;
              ((IToolWindowControl)hostedControl).Activated += toolWindowActivatedHandler;
              ((IToolWindowControl)hostedControl).FloatingSizeChanged += controlFloatingSizeChangedHandler;
            }
          }
          catch(Exception ex)
          {
            // Failures outside the module load, such as a control that is not an
            // IToolWindowControl, are reported, hide the window and stop further attempts.
            ServiceManager.HandleException(this, ex);
            Visible = false;
            failedOnLoad = true;
          }
        }

        return hostedControl;
      }
    }

    public string Id
    {
      get { return id; }
    }

    #endregion
	}
}
