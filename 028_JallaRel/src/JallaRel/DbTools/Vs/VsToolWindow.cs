/*
 * Wraps a Visual Studio tool window frame behind the IToolWindow interface. A window is built from
 * a ready control, from a callback that builds one, or from a module id, and the last two create
 * the control on first use of HostedControl. The shell frame is bound late. It is found by
 * matching each frame's persistence slot GUID against Id, or it is force-created when the window
 * is activated. Most getters re-read mode, captions and visibility from the frame before
 * answering. The layout setters turn the wanted flag into a frame mode change and then read back
 * what the shell actually applied.
 */
namespace JallaRel.DbTools.Vs
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell;
    using JallaRel.DbTools.Utils;
    using JallaRel.Common;

    internal class VsToolWindow : IToolWindow
    {
        /// <summary>
        /// These values are cast straight from and to the frame's VSFPROPID_FrameMode property, so
        /// each member's number has to keep matching the shell's mode numbering.
        /// </summary>
        internal enum FRAMEMODE
        {
            Dock = 0,
            Float = 1,
            MdiChild = 2,
            FloatOnly = 3,
            AutoHide = 4
        } ;

        /// <summary>
        /// Private fields
        /// </summary>
        private string m_Caption;
        private string m_FullCaption;
        private string m_Id;
        private bool m_Visible;
        private bool m_AutoHides;
        /// <summary>
        /// Floating and linkable start as true, and autohide starts as false; these defaults hold
        /// only until the first refresh from a bound frame replaces them.
        /// </summary>
        private bool m_Floating = true;
        private bool m_Linkable = true;
        private Guid m_ModuleId = Guid.Empty;
        /// <summary>
        /// This is the object shown for this window in the property browser; it is pushed into the
        /// frame's selection container whenever the frame or the object changes.
        /// </summary>
        private object m_SelectedObject;
        private Control m_HostedControl;
        private FRAMEMODE m_Mode;
        DbToolsPackage m_Package;
        private IVsWindowFrame m_Frame;
        ControlCreatorCallback m_Callback;
        EventHandler m_EventHandler;
        /// <summary>
        /// Set once creating the hosted control has failed, so HostedControl never tries again.
        /// </summary>
        bool m_fHasError;

        /// <summary>
        /// The package is required. Caption and FullCaption go through their setters, which only
        /// store the value here because no frame is bound yet. A window with neither a control nor
        /// a callback tries to bind an already existing frame, without forcing one to be created.
        /// </summary>
        public VsToolWindow(DbToolsPackage package, Guid moduleId, Control control, ControlCreatorCallback cbFunction, string caption, Image icon, string id)
        {
            if (package == null)
                throw new ArgumentNullException("Can not initialize VsToolWindow via constructor with Null Package passing!");

            m_Package = package;

            m_ModuleId = moduleId;

            Caption = caption;
            FullCaption = caption;
            m_Id = id;
            m_HostedControl = control;
            m_Callback = cbFunction;

            m_EventHandler = new EventHandler(OnFloatingSizeChanged);

            Initialize();
            if (control == null && cbFunction == null)
                RetrieveConfiguration(false);
        }
        /// <summary>
        /// Refreshes from the frame first; without a frame the last cached mode is used, and that
        /// mode starts as Dock.
        /// </summary>
        internal bool IsMDIChild
        {
            get
            {
                RetrieveConfiguration();
                return m_Mode == FRAMEMODE.MdiChild;
            }
        }

        /// <summary>
        /// Unhooks the size handler from the hosted control and closes the frame without saving,
        /// whereas Close only hides it.
        /// </summary>
        public void Dispose()
        {
            if (m_HostedControl != null)
            {
                ((IToolWindowControl)m_HostedControl).FloatingSizeChanged -= m_EventHandler;
            }

            if (m_Frame != null)
            {
                m_Frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
            }
        }

        public DbToolsPackage Package
        {
            get
            {
                return m_Package;
            }
        }

        /// <summary>
        /// Assigning a frame refreshes the cached layout and captions from it and pushes the
        /// current SelectedObject into that frame's selection container.
        /// </summary>
        public IVsWindowFrame Frame
        {
            get
            {
                return m_Frame;
            }
            set
            {
                m_Frame = value;

                RetrieveConfiguration();
                VsPropertyBrowserService.UpdateSelectionContainer(m_Frame, m_SelectedObject);
            }
        }

        /// <summary>
        /// The hosted control must implement IToolWindowControl, because otherwise the casts throw
        /// InvalidCastException. The control is made to fill the frame, reports floating size
        /// changes to OnFloatingSizeChanged and gets a back reference to this window.
        /// </summary>
        private void Initialize()
        {
            if (m_HostedControl != null)
            {
                m_HostedControl.Dock = DockStyle.Fill;
                ((IToolWindowControl)m_HostedControl).FloatingSizeChanged += m_EventHandler;
                ((IToolWindowControl)m_HostedControl).Window = this;
            }
        }

        /// <summary>
        /// Binds m_Frame when it is still unbound, then returns S_OK if a frame is bound and E_FAIL
        /// if not. Id must parse as a GUID, since the Guid constructor throws otherwise. Frames are
        /// matched by persistence slot, and when none matches and creation is allowed, the shell is
        /// asked to force-create the tool window with that GUID.
        /// </summary>
        private int RetrieveConfiguration(bool bCreateIfNotExist)
        {
            if (m_Frame == null)
            {
                WindowService vsWinService = (WindowService)ServiceManager.Windows;

                Guid CLSID_Nothing = Guid.Empty;
                Guid CLSID = new Guid(m_Id);
                Guid toolWinGuid;

                IVsUIShell uiShell;
                uiShell = m_Package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;

                IEnumWindowFrames enumFrames;
                uiShell.GetToolWindowEnum(out enumFrames);
                enumFrames.Reset();

                uint fetched;
                IVsWindowFrame[] windowFrame = new IVsWindowFrame[1];

                // Walks the shell's tool window frames one at a time; the loop ends when Next
                // fetches nothing or at the first frame whose persistence slot equals the id.
                while (true)
                {
                    enumFrames.Next(1, windowFrame, out fetched);
                    if (fetched != 1)
                        break;

                    windowFrame[0].GetGuidProperty((int)__VSFPROPID.VSFPROPID_GuidPersistenceSlot, out toolWinGuid);
                    if (toolWinGuid == CLSID)
                    {
                        // This goes through the Frame setter, so binding also refreshes the
                        // configuration and the selection container.
                        Frame = windowFrame[0];
                        break;
                    }
                }

                if (Frame == null)
                {
                    if (bCreateIfNotExist)
                    {
                        uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref CLSID, out windowFrame[0]);
                        Frame = windowFrame[0];
                    }
                    if (Frame == null)
                        return VSConstants.E_FAIL;
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Refreshes the cached state from the bound frame and does nothing without one. Each
        /// property is taken only when GetProperty returns S_OK, so a failed read keeps the
        /// previous value.
        /// </summary>
        private void RetrieveConfiguration()
        {
            if (m_Frame == null)
                return;

            int hr;
            object pvar;

            // Get window frame mode
            hr = m_Frame.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out pvar);
            if (hr == VSConstants.S_OK)
            {
                // A mode outside the five named values is still stored, but it leaves the three
                // flags as they were.
                m_Mode = (FRAMEMODE)pvar;

                switch (m_Mode)
                {
                    case FRAMEMODE.Dock:
                        m_Floating = false;
                        m_Linkable = true;
                        m_AutoHides = false;
                        break;
                    case FRAMEMODE.MdiChild:
                        m_Floating = false;
                        m_AutoHides = false;
                        m_Linkable = true;
                        break;
                    case FRAMEMODE.Float:
                        m_Floating = true;
                        m_AutoHides = false;
                        m_Linkable = true;
                        break;
                    case FRAMEMODE.FloatOnly:
                        m_Floating = true;
                        m_AutoHides = false;
                        m_Linkable = false;
                        break;
                    case FRAMEMODE.AutoHide:
                        m_AutoHides = true;
                        m_Floating = false;
                        m_Linkable = true;
                        break;
                    default:
                        break;
                }
            }

            // Get frame caption
            hr = m_Frame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out pvar);
            if (hr == VSConstants.S_OK)
                m_Caption = (string)pvar;

            // Get frame full caption
            hr = m_Frame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out pvar);
            // The full caption is read from the same caption property as Caption, so after a
            // refresh both fields hold the same text.
            if (hr == VSConstants.S_OK)
            {
                m_FullCaption = (string)pvar;
            }

            // Visibility comes from the native window once the hosted control has a handle; before
            // that, the window counts as visible.
            if (m_HostedControl != null && m_HostedControl.Created)
                m_Visible = !(UnsafeNativeMethods.IsWindowVisible(m_HostedControl.Handle) == 0);
            else
                m_Visible = true;
        }

        /// <summary>
        /// Always reports Layout, and assignments are ignored.
        /// </summary>
        public WindowVisibility DefaultVisibility
        {
            get
            {
                return WindowVisibility.Layout;
            }
            set
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Binds the frame, force-creating it if needed, then shows and activates it; if no frame
        /// can be had, nothing happens.
        /// </summary>
        public void Activate()
        {
            if (m_Frame == null)
                RetrieveConfiguration(true);

            if (m_Frame != null)
                m_Frame.Show();
        }

        /// <summary>
        /// Works like Activate, but shows the frame without giving it focus.
        /// </summary>
        public void ShowNoActivate()
        {
            if (m_Frame == null)
                RetrieveConfiguration(true);

            if (m_Frame != null)
                m_Frame.ShowNoActivate();
        }

        /// <summary>
        /// Only hides the frame, which stays bound and can be shown again.
        /// </summary>
        public void Close()
        {
            if (m_Frame != null)
            {
                m_Frame.Hide();
            }
        }

        public string Caption
        {
            get
            {
                RetrieveConfiguration();
                return m_Caption;
            }
            set
            {
                // The new caption is written to the frame and then read back, so the stored
                // caption ends up as whatever the frame reports.
                if (value != m_Caption)
                {
                    m_Caption = value;
                    if (m_Frame != null)
                        m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_Caption, m_Caption);

                    RetrieveConfiguration();
                }
            }
        }

        public string FullCaption
        {
            get
            {
                RetrieveConfiguration();
                return m_FullCaption;
            }
            set
            {
                if (value != m_FullCaption)
                {
                    m_FullCaption = value;
                    // FullCaption writes the same caption property as Caption, so setting either
                    // one changes the frame's single caption.
                    if (m_Frame != null)
                        m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_Caption, m_FullCaption);

                    RetrieveConfiguration();
                }
            }
        }

        public bool Visible
        {
            get
            {
                RetrieveConfiguration();
                return m_Visible;
            }
            set
            {
                // Showing goes through Activate, which may create the frame, and hiding goes
                // through Close. The refresh afterwards replaces the stored flag with the native
                // visibility once the control exists.
                if (value != m_Visible)
                {
                    m_Visible = value;
                    if (m_Visible)
                        ((IToolWindow)this).Activate();
                    else
                        ((IToolWindow)this).Close();

                    RetrieveConfiguration();
                }
            }
        }

        public object SelectedObject
        {
            get
            {
                return m_SelectedObject;
            }
            set
            {
                // Objects are compared by reference, so assigning the same object again does
                // nothing.
                if (value != m_SelectedObject)
                {
                    m_SelectedObject = value;

                    // A window frame given as the selected object becomes this window's frame, and
                    // the Frame setter then pushes it into that frame's own selection container.
                    // Any other object is pushed into the frame found by id, and no frame is
                    // created for it.
                    if (value is IVsWindowFrame)
                    {
                        this.Frame = value as IVsWindowFrame;
                    }
                    else
                    {
                        RetrieveConfiguration(false);
                        VsPropertyBrowserService.UpdateSelectionContainer(m_Frame, m_SelectedObject);
                    }
                }
            }
        }

        public bool AutoHides
        {
            get
            {
                RetrieveConfiguration();
                return m_AutoHides;
            }
            set
            {
                if (value != m_AutoHides)
                {
                    m_AutoHides = value;
                    if (m_Frame != null)
                    {
                        // Only Dock to AutoHide and AutoHide to Dock are requested. The refresh
                        // right after the assignment overwrites m_AutoHides from the frame, which
                        // is why the request is read from value. For example, setting true on a
                        // Float frame: the refresh sets the flag to false, no mode is written, and
                        // the final refresh leaves it false. Without a frame, the flag is only
                        // stored until a later refresh replaces it.
                        RetrieveConfiguration();

                        if (value)
                        {
                            if (m_Mode == FRAMEMODE.Dock)
                                m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, (int)FRAMEMODE.AutoHide);
                        }
                        else
                        {
                            if (m_Mode == FRAMEMODE.AutoHide)
                                m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.Dock);
                        }
                        RetrieveConfiguration();
                    }
                }
            }
        }

        public string Id
        {
            get
            {
                return m_Id;
            }
        }

        public bool IsFloating
        {
            get
            {
                RetrieveConfiguration();
                return m_Floating;
            }
            set
            {
                if (value != m_Floating)
                {
                    m_Floating = value;
                    if (m_Frame != null)
                    {
                        RetrieveConfiguration();

                        if (value)
                        {
                            // Floating is requested from Dock, MdiChild, Float or FloatOnly, as
                            // Float when the window is linkable and as FloatOnly when it is not;
                            // an AutoHide frame is left as it is.
                            if (m_Mode == FRAMEMODE.Dock || m_Mode == FRAMEMODE.MdiChild || m_Mode == FRAMEMODE.Float || m_Mode == FRAMEMODE.FloatOnly)
                            {
                                if (m_Linkable)
                                    m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.Float);
                                else
                                    m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.FloatOnly);
                            }
                        }
                        else
                        {
                            // Only a floating frame is docked again.
                            if (m_Mode == FRAMEMODE.Float || m_Mode == FRAMEMODE.FloatOnly)
                                m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.Dock);
                        }
                        RetrieveConfiguration();
                    }
                }
            }
        }

        public bool Linkable
        {
            get
            {
                RetrieveConfiguration();
                return m_Linkable;
            }
            set
            {
                if (value != m_Linkable)
                {
                    m_Linkable = value;
                    if (m_Frame != null)
                    {
                        RetrieveConfiguration();

                        if (value)
                        {
                            // Making the window linkable docks it from MdiChild, Float or
                            // FloatOnly, and clearing the flag moves Dock, MdiChild or Float to
                            // FloatOnly. AutoHide frames are not changed, and the final refresh
                            // sets the flag from the resulting mode.
                            if (m_Mode == FRAMEMODE.MdiChild || m_Mode == FRAMEMODE.Float || m_Mode == FRAMEMODE.FloatOnly)
                                m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.Dock);
                        }
                        else
                        {
                            if (m_Mode == FRAMEMODE.Dock || m_Mode == FRAMEMODE.MdiChild || m_Mode == FRAMEMODE.Float)
                                m_Frame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, FRAMEMODE.FloatOnly);
                        }
                        RetrieveConfiguration();
                    }
                }
            }
        }

        public string HelpContext { get; set; }

        /// <summary>
        /// Creates the control lazily, and the callback is used before the module id. With neither,
        /// null is returned and no error is recorded. A module that cannot be loaded, or that
        /// yields no control, raises DbToolsException. Any exception is passed to
        /// ServiceManager.HandleException, the window is hidden and m_fHasError stops further
        /// attempts, so later calls return null.
        /// </summary>
        public virtual Control HostedControl
        {
            get
            {
                // We try to create the Control once only, we won't try second time if Exception occurred.
                if (m_HostedControl == null && !m_fHasError)
                {
                    try
                    {
                        if (m_Callback != null)
                        {
                            m_HostedControl = m_Callback();
                        }
                        else if (m_ModuleId != Guid.Empty)
                        {
                            // Load ToolWindow control from Module
                            IModule module = ServiceManager.Modules.LoadModule(m_ModuleId);

                            if (module != null)
                                m_HostedControl = module.CreateToolWindowControl(m_Id) as Control;

                            if (m_HostedControl == null)
                                throw new DbToolsException(string.Format("Failed to initialize tool window \"{0}\".", Caption));
                        }

                        // Initialize created HostedControl
                        this.Initialize();
                    }
                    catch (Exception e)
                    {
                        ServiceManager.HandleException(this, e);
                        ((IWindow)this).Visible = false;
                        m_fHasError = true;
                    }
                }
                return m_HostedControl;
            }
        }

        /// <summary>
        /// Checks the control without triggering its creation, unlike HostedControl.
        /// </summary>
        public virtual bool IsControlCreated
        {
            get { return m_HostedControl != null && m_HostedControl.Created; }
        }

        /// <summary>
        /// An empty size is ignored; any other floating size reported by the hosted control is
        /// handed to the window service for this window.
        /// </summary>
        private void OnFloatingSizeChanged(object sender, EventArgs e)
        {
            IToolWindowControl control = sender as IToolWindowControl;

            if (control != null)
            {
                if (control.FloatingSize == Size.Empty)
                    return;
                else
                    (ServiceManager.Windows as WindowService).SetFloatingSize(this, control.FloatingSize);

            }
        }
    }
}
