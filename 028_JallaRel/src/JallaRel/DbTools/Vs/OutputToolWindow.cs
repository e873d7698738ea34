/*
 * Wraps a Visual Studio tool window frame and the WinForms control it hosts, implementing
 * IToolWindow. The frame is found lazily: EnsureCreated scans the shell's existing tool window
 * frames for one whose persistence slot equals the window id and, when asked, forces the shell to
 * create it. Property getters first call UpdateStatus, which reads the frame's mode, caption and
 * full caption back into fields, so cached values follow changes made through the frame. Setters
 * write to the frame and then read back. The hosted control is either supplied, built by a
 * callback, or created on first access by a module loaded by class id, and Initialize wires it
 * back to this window.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// The fields mirror the frame's last known state and are the values reported while no frame
    /// exists.
    /// </summary>
    class OutputToolWindow : IToolWindow
    {
        // frame property holding the frame mode
        private const int FramePropertyMode = -3008;

        // frame property holding the caption
        private const int FramePropertyCaption = -3012;

        // frame property holding the full caption
        private const int FramePropertyFullCaption = -3004;

        // frame property holding the persistence slot of the tool window
        private const int FramePropertyPersistenceSlot = -5000;

        // flags used when the frame is closed
        private const uint CloseFrameFlags = 0x10200;

        // flag used to create the tool window when it is not found
        private const uint ForceCreateFlag = 0x80000;

        // keeping is AutoHide mode
        private bool autoHides;

        // value of the Caption propery
        private String caption;

        // keeping is ToolWindow floating
        private bool isFloating = true;

        // keeping is ToolWindow linkable
        private bool linkable = true;

        // associated with window object
        private Object selectedObject;

        // value of the FullCaption property
        private String fullCaption;

        // value of the Visible property
        private Boolean visible;

        // last known state of the window frame
        private WindowFrameState windowState;

        // owner of Tool window
        private JallaRel.DbTools.Vs.DbToolsPackage owner;

        // id of the module that creates the hosted control
        private Guid clsid = Guid.Empty;

        // id of tool window
        private String id;

        // displayed window frame or null if it's not yet created
        private IVsWindowFrame windowFrame;

        // hosted control
        private Control hostedControl;

        // callback used to create hostedControl
        private ControlCreatorCallback creatorCallback;

        // handler for FloatingSizeChanged event of ToolWindowControl
        private EventHandler floatingSizeChangedHandler;

        // flag indicating that we failed to create control
        private bool ccCreateFailed;

        //------------------------------------------------------------------
        public OutputToolWindow(JallaRel.DbTools.Vs.DbToolsPackage package, Guid clsid,
             Control control, ControlCreatorCallback callback,
             String caption, Image icon, String id)
        {
            // The package is required because EnsureCreated obtains the shell service from it.
            if (package == null)
                throw new ArgumentNullException(
                    "Can not initialize VsToolWindow via constructor with Null Package passing!");

            owner = package;

            this.clsid = clsid;

            this.caption = caption;
            // The full caption starts equal to the caption until the frame or the FullCaption
            // setter changes it.
            this.fullCaption = caption;

            this.id = id;

            hostedControl = control;
            creatorCallback = callback;

            floatingSizeChangedHandler = new EventHandler(OnFloatingSizeChanged);

            Initialize();

            // With neither a control nor a callback, an existing frame is looked up now without
            // forcing creation; the control itself comes later from the class id in HostedControl.
            if (control == null && callback == null)
                EnsureCreated(false);
        }

        /// <summary>
        /// True only when the frame is in AutoHide mode. Without a frame, the last stored state is
        /// used.
        /// </summary>
        internal bool IsFrameHidden()
        {
            UpdateStatus();
            return windowState == WindowFrameState.AutoHide;
        }

        //------------------------------------------------------------------
        public void Dispose()
        {
            // Detaches from the hosted control before closing the frame with CloseFrameFlags.
            if (hostedControl != null)
                ((IToolWindowControl)hostedControl).FloatingSizeChanged -=
                    floatingSizeChangedHandler;
            if (this.windowFrame != null)
                this.windowFrame.CloseFrame(CloseFrameFlags);
        }

        //------------------------------------------------------------------
        public DbToolsPackage GetPackage()
        {
            return owner;
        }

        //------------------------------------------------------------------
        public IVsWindowFrame GetWindowFrame()
        {
            return this.windowFrame;
        }

        //------------------------------------------------------------------
        public void SetWindowFrame(IVsWindowFrame value)
        {
            // After adopting a frame, the fields are refreshed from it and the current selected
            // object is pushed to the property browser for that frame.
            this.windowFrame = value;
            UpdateStatus();
            VsPropertyBrowserService.UpdateSelectionContainer(windowFrame, selectedObject);
        }

        //------------------------------------------------------------------
        private void Initialize()
        {
            // Called from the constructor and again from HostedControl after lazy creation; does
            // nothing while no control exists.
            if (hostedControl != null)
            {
                hostedControl.Dock = DockStyle.Fill;
                ((IToolWindowControl)hostedControl).FloatingSizeChanged +=
                    floatingSizeChangedHandler;
                ((IToolWindowControl)hostedControl).Window = this;
            }
        }

        //------------------------------------------------------------------
        private int EnsureCreated(bool create)
        {
            // Returns S_OK when a frame is already known, found, or created, and E_FAIL otherwise.
            if (this.windowFrame == null)
            {
                WindowService windowService = (WindowService)ServiceManager.Windows;
                Guid emptyGuid = Guid.Empty;
                // id must be a GUID string, since the Guid constructor throws FormatException for
                // any other text.
                Guid toolClsid = new Guid(this.id);
                IVsUIShell pUIShell = owner.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
                IEnumWindowFrames enumWindowFrames;
                pUIShell.GetToolWindowEnum(out enumWindowFrames);
                enumWindowFrames.Reset();
                uint numFrames;
                IVsWindowFrame[] rgelt = new IVsWindowFrame[1];
                Guid probe;

                do
                {
                    // Frames are fetched one at a time, and the loop ends once Next returns fewer
                    // than one, meaning every frame has been checked.
                    enumWindowFrames.Next(1, rgelt, out numFrames);

                    if (1 != numFrames)
                        break;

                    rgelt[0].GetGuidProperty(FramePropertyPersistenceSlot, out probe);
                    if (probe == toolClsid)
                    {
                        SetWindowFrame(rgelt[0]);
                        break;
                    }
                }
                while (true);

                if (this.windowFrame == null)
                {
                    if (create)
                    {
                        // Called only when no existing frame matched and creation was requested.
                        pUIShell.FindToolWindow(ForceCreateFlag, ref toolClsid, out rgelt[0]);
                        SetWindowFrame(rgelt[0]);
                    }
                    if (this.windowFrame == null)
                        return VSConstants.E_FAIL;
                }
            }
            return VSConstants.S_OK;
        }

        //------------------------------------------------------------------------
        #region IToolWindow Members
        public void Activate()
        {
            // Creates the frame on demand before showing it; if no frame can be obtained, nothing
            // is shown.
            if (this.windowFrame == null)
                EnsureCreated(true);
            if (this.windowFrame != null)
                this.windowFrame.Show();
        }

        public void ShowNoActivate()
        {
            if (this.windowFrame == null)
                EnsureCreated(true);
            if (this.windowFrame != null)
                this.windowFrame.ShowNoActivate();
        }

        /// <summary>
        /// Only hides the frame; Dispose is what closes it.
        /// </summary>
        public void Close()
        {
            if (this.windowFrame != null)
                this.windowFrame.Hide();
        }

        public WindowVisibility DefaultVisibility
        {
            // Always Layout; assignments are ignored.
            get { return WindowVisibility.Layout; }
            set { }
        }

        /// <summary>
        /// Each GetProperty result is checked for 0 (S_OK) separately, so a failed read keeps that
        /// field's previous value. Mode maps to flags: for example, Linked gives floating true and
        /// linkable false, and Maximized gives autoHides true. An unknown mode is still stored in
        /// windowState but leaves the flags unchanged.
        /// </summary>
        private void UpdateStatus()
        {
            if (this.windowFrame == null)
                return;
            int hr;
            object fCaption;
            hr = this.windowFrame.GetProperty(FramePropertyMode, out fCaption);
            if (0 == hr)
            {
                windowState = (WindowFrameState)fCaption;
                switch (windowState)
                {
                    case WindowFrameState.Docked:
                        isFloating = false;
                        autoHides = false;
                        linkable = true;
                        break;
                    case WindowFrameState.AutoHide:
                        isFloating = false;
                        autoHides = true;
                        linkable = true;
                        break;
                    case WindowFrameState.Floating:
                        isFloating = true;
                        autoHides = false;
                        linkable = true;
                        break;
                    case WindowFrameState.Linked:
                        isFloating = true;
                        autoHides = false;
                        linkable = false;
                        break;
                    case WindowFrameState.Maximized:
                        isFloating = false;
                        autoHides = true;
                        linkable = true;
                        break;
                    default:
                        break;
                }
            }
            hr = this.windowFrame.GetProperty(FramePropertyCaption, out fCaption);
            if (0 == hr)
            {
                caption = (String)fCaption;
            }

            hr = this.windowFrame.GetProperty(FramePropertyFullCaption, out fCaption);
            if (0 == hr)
            {
                fullCaption = (String)fCaption;
            }

            if (hostedControl != null && hostedControl.Created)
            {
                // Visibility comes from the native window state of the control's handle; a control
                // not yet created counts as visible.
                visible = JallaRel.Common.UnsafeNativeMethods.IsWindowVisible(hostedControl.Handle) != 0;
            }
            else
                visible = true;
        }

        //------------------------------------------------------------------
        public String Caption
        {
            // Writes to the frame only on a real change, then reads back so the field holds what
            // the frame reports.
            set
            {
                if (value != this.caption)
                {
                    this.caption = value;
                    if (this.windowFrame != null)
                        this.windowFrame.SetProperty(FramePropertyCaption, caption);
                    UpdateStatus();
                }
            }
            get { UpdateStatus(); return caption; }
        }

        //------------------------------------------------------------------
        public String FullCaption
        {
            set
            {
                if (value != this.fullCaption)
                {
                    this.fullCaption = value;
                    if (this.windowFrame != null)
                        this.windowFrame.SetProperty(FramePropertyFullCaption, fullCaption);
                    UpdateStatus();
                }
            }
            get { UpdateStatus(); return fullCaption; }
        }

        //------------------------------------------------------------------
        public Boolean Visible
        {
            // Showing goes through Activate, which may create the frame, and hiding goes through
            // Close. UpdateStatus then recomputes visible from the hosted control.
            set
            {
                if (value != this.visible)
                {
                    this.visible = value;
                    if (this.visible)
                        Activate();
                    else
                        Close();
                    UpdateStatus();
                }
            }
            get { UpdateStatus(); return visible; }
        }

        //------------------------------------------------------------------
        public Object SelectedObject
        {
            // A frame passed in is adopted as this window's frame and also kept as the selected
            // object. Any other value triggers a lookup of an existing frame without forcing
            // creation, then is pushed to the property browser.
            set
            {
                if (value != selectedObject)
                {
                    this.selectedObject = value;
                    if (value is IVsWindowFrame)
                    {
                        SetWindowFrame(value as IVsWindowFrame);
                    }
                    else
                    {
                        EnsureCreated(false);
                        VsPropertyBrowserService.UpdateSelectionContainer(this.windowFrame, this.selectedObject);
                    }
                }
            }
            get { return selectedObject; }
        }

        //------------------------------------------------------------------
        public bool AutoHides
        {
            // Turning on moves a Docked frame to Maximized, and turning off moves a Maximized
            // frame to Docked; other modes are left as they are. The final UpdateStatus resets
            // autoHides from the frame's actual mode, so the field reflects the frame rather than
            // the requested value.
            set
            {
                if (value != autoHides)
                {
                    autoHides = value;
                    if (this.windowFrame != null)
                    {
                        UpdateStatus();
                        if (value)
                        {
                            if (windowState == WindowFrameState.Docked)
                                this.windowFrame.SetProperty(FramePropertyMode, (int)WindowFrameState.Maximized);
                        }
                        else if (windowState == WindowFrameState.Maximized)
                        {
                            this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Docked);
                        }
                        UpdateStatus();
                    }
                }
            }
            get
            {
                UpdateStatus(); return autoHides;
            }
        }
        public String Id
        {
            get { return id; }
        }

        //------------------------------------------------------------------
        public bool IsFloating
        {
            // linkable is refreshed from the frame just before use. Turning on moves Docked,
            // AutoHide, Floating or Linked to Floating if linkable, else to Linked, while
            // Maximized is left alone. Turning off moves Floating or Linked to Docked.
            set
            {
                if (isFloating != value)
                {
                    isFloating = value;
                    if (this.windowFrame != null)
                    {
                        UpdateStatus();
                        if (value)
                        {
                            if (windowState == WindowFrameState.Docked
                                || windowState == WindowFrameState.AutoHide
                                || windowState == WindowFrameState.Floating
                                || windowState == WindowFrameState.Linked)
                            {
                                if (linkable)
                                    this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Floating);
                                else
                                    this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Linked);
                            }
                        }
                        else
                        {
                            if (windowState == WindowFrameState.Floating || windowState == WindowFrameState.Linked)
                                this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Docked);
                        }
                        UpdateStatus();
                    }
                }
            }
            get { UpdateStatus(); return isFloating; }
        }

        //------------------------------------------------------------------
        public bool Linkable
        {
            // Turning on moves AutoHide, Floating or Linked to Docked. Turning off moves Docked,
            // AutoHide or Floating to Linked. Maximized is left alone either way.
            set
            {
                if (value != linkable)
                {
                    linkable = value;
                    if (this.windowFrame != null)
                    {
                        UpdateStatus();
                        if (value)
                        {
                            if (windowState == WindowFrameState.AutoHide || windowState == WindowFrameState.Floating || windowState == WindowFrameState.Linked)
                            {
                                this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Docked);
                            }
                        }
                        else
                        {
                            if (     windowState == WindowFrameState.Docked
                                  || windowState == WindowFrameState.AutoHide
                                  || windowState == WindowFrameState.Floating
                                )
                            {
                                this.windowFrame.SetProperty(FramePropertyMode, WindowFrameState.Linked);
                            }
                        }
                        UpdateStatus();
                    }
                }
            }
            get { UpdateStatus(); return linkable; }
        }

        //------------------------------------------------------------------
        public string HelpContext { get; set; }

        /// <summary>
        /// Creates the control on first access: the callback first, otherwise a module loaded by
        /// class id. On failure the exception is handled, the window hidden, and ccCreateFailed
        /// set, so later calls return null without retrying. With no callback and an empty class
        /// id, null is returned and the attempt is repeated next time.
        /// </summary>
        public virtual Control HostedControl
        {
            get
            {
                if (hostedControl == null && !ccCreateFailed)
                {
                    try
                    {
                        if (creatorCallback != null)
                            hostedControl = creatorCallback();
                        else if (clsid != Guid.Empty)
                        {
                            IModule commonModule = ServiceManager.Modules.LoadModule(clsid);
                            if (commonModule != null)
                                hostedControl = commonModule.CreateToolWindowControl(id) as Control;
                            // A missing module, or one that returns no Control, is treated as a
                            // creation failure.
                            if (hostedControl == null)
                                throw new DbToolsException(String.Format("Failed to initialize tool window \"{0}\".",
                                    this.Caption));
                        }
                        Initialize();
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException(this, e);
                        // make the window invisible if exception is caught
                        this.Visible = false;
                        // Prevents any further creation attempts.
                        ccCreateFailed = true;
                    }
                }
                return hostedControl;
            }
        }

        //------------------------------------------------------------------------
        public virtual bool IsControlCreated
        {
            // Unlike HostedControl, this never triggers creation.
            get { return (hostedControl != null && hostedControl.Created); }
        }
        #endregion

        //------------------------------------------------------------------
        void OnFloatingSizeChanged(object sender, EventArgs e)
        {
            // An empty floating size is ignored; any other size is recorded for this window by the
            // window service.
            IToolWindowControl control = sender as IToolWindowControl;
            if (control != null)
            {
                if (control.FloatingSize == Size.Empty)
                    return;
                (ServiceManager.Windows as WindowService).SetFloatingSize(
                    this, control.FloatingSize);
            }
        }

        /// <summary>
        /// Values of the frame mode property, read by casting the returned object and written back
        /// through SetProperty.
        /// </summary>
        internal enum WindowFrameState
        {
            Docked = 0,
            Floating = 1,
            AutoHide = 2,
            Linked = 3,
            Maximized = 4,
        }
    }
}
