/*
 * Implements the window service on top of the Visual Studio shell. It creates tool and document
 * windows, keeps them in the inherited List, and follows shell selection events to track which
 * window and document are active. The constructor subscribes to the shell's selection monitor, and
 * Unload unsubscribes. Two active states are kept: the inherited ActiveWindow follows whichever
 * listed frame gains focus, while m_activeWindow, returned as ActiveDocumentWindow, follows only
 * document windows and MDI-child tool windows. Command UI context changes are mapped to VsContext
 * objects and forwarded to UIContextChanged subscribers.
 */
namespace JallaRel.DbTools.Vs
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Reflection;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Package;
    using Microsoft.VisualStudio.Shell;
    using System.Runtime.InteropServices;
    using Microsoft.VisualStudio.TextManager.Interop;

    using JallaRel.Common;
    using JallaRel.DbTools.Utils;
    using EnvDTE;

    internal class VsWindowService : WindowService, IVsSelectionEvents
    {
        private DbToolsPackage m_Package;
        private IVsUIShell m_uishell;
        private IVsMonitorSelection m_pVsMonitorSelection;
        /// <summary>
        /// This is the cookie from AdviseSelectionEvents; zero means not subscribed, which lets
        /// Unload run more than once.
        /// </summary>
        private uint m_uCookie;
        /// <summary>
        /// Holds the last active document window or MDI-child tool window; docked or floating tool
        /// windows do not replace it.
        /// </summary>
        private IWindow m_activeWindow;
        private UIContextChangedHandler m_handler;

        /// <summary>
        /// Throws when package is null. The selection monitor is used without a check to subscribe
        /// this instance to selection events.
        /// </summary>
        public VsWindowService(DbToolsPackage package, VisualStyle style) : base(style)
        {
            if (package == null)
                throw new ArgumentNullException("package");
            m_Package = package;
            m_uishell = package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
            m_pVsMonitorSelection = package.GetVsService(typeof(SVsShellMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
            m_pVsMonitorSelection.AdviseSelectionEvents(this, out m_uCookie);
        }
        #region IWindowService methods
        /// <summary>
        /// Returns false and adds nothing for null or for a window that is already listed.
        /// </summary>
        public bool AddWindow(IWindow window)
        {
            if (window == null || this.List.Contains(window))
                return false;
            this.List.Add(window);
            return true;
        }
        /// <summary>
        /// Returns current window.
        /// </summary>
        public override IWindow ActiveDocumentWindow
        {
            // This may be an MDI-child tool window as well as a document window.
            get { return m_activeWindow; }
        }
        /// <summary>
        /// Creates tool window that contains assigned control.
        /// </summary>
        /// <param name="control"> Control that will be docked.</param>
        /// <returns>Returns created window.</returns>
        public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
        {
            // Each CreateToolWindow overload supplies exactly one of control, callback or module
            // id and adds the window to List without checking for duplicates.
            VsToolWindow window = new VsToolWindow(m_Package, Guid.Empty, control, null, caption, icon, id);
            List.Add(window);
            return window;
        }

        public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
        {
            VsToolWindow window = new VsToolWindow(m_Package, Guid.Empty, null, callback, caption, icon, id);
            List.Add(window);
            return window;
        }

        public override IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
        {
            VsToolWindow window = new VsToolWindow(m_Package, moduleId, null, null, caption, icon, id);
            List.Add(window);
            return window;
        }

        /// <summary>
        /// Returns null for a null document. A document with no window first gets a hierarchy and
        /// an item id and then gets its window from the overload below. A document that already has
        /// a window returns that window after its running document table entry is pointed at the
        /// hierarchy and item.
        /// </summary>
        public override IDocumentWindow CreateDocumentWindow(IDocument document)
        {
            if (document == null)
                return null;

            IDocumentWindow window = document.Window;
            if (window == null)
            {
                uint itemId;
                IVsUIHierarchy hierarchy = null;

                // When the item resolves to a hierarchy whose project is the document's own, that
                // hierarchy and item id are kept; otherwise the document service registers the
                // document and supplies them.
                if (document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, m_Package)
                    && VsProjUtil.Hier2Proj(hierarchy) == (IProject)document.Hierarchy)
                {
                }
                else
                    ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);

                window = CreateDocumentWindow(document, hierarchy, itemId, false);
            }
            else
            { // Document with same path is already opened
                uint itemId = 0;
                IVsUIHierarchy hierarchy = null;

                // The window keeps its binding if the project already owns the item. In every other
                // case, a document that has left its project among them, it is rebound to a new
                // hierarchy and item.
                if (document.Hierarchy is IProject && VsProjUtil.Node2HierItemId(document.Item, out hierarchy, out itemId, m_Package)
                    && VsProjUtil.Hier2Proj(hierarchy) == (IProject)document.Hierarchy)
                {
                }
                else
                { // We reset existing document to the new hierarchy and item
                    ((VsDocumentWindow)window).Hierarchy = null; // Reset to null first
                    ((VsDocumentWindow)window).Item = null;
                    ((VsDocumentService)ServiceManager.Documents).AddDocument(document, out hierarchy, out itemId);
                }

                // RenameDocument takes a raw IVsHierarchy pointer, so the hierarchy's IUnknown is
                // queried for that interface. The moniker stays the same and only the hierarchy
                // and item change, and both references obtained here are released after use.
                IntPtr hierarchyPtr = Marshal.GetIUnknownForObject(hierarchy);
                IntPtr hierarchyItf;
                Guid guid = typeof(IVsHierarchy).GUID;
                Marshal.QueryInterface(hierarchyPtr, ref guid, out hierarchyItf);
                Marshal.Release(hierarchyPtr);
                IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)m_Package.GetVsService(typeof(SVsRunningDocumentTable).GUID);
                rdt.RenameDocument(document.Moniker, document.Moniker, hierarchyItf, itemId);
                Marshal.Release(hierarchyItf);
            }
            return window;
        }

        /// <summary>
        /// Registers the document with the given hierarchy and item id, then creates the window. A
        /// constructor failure is traced and leaves the window null, and the document is then
        /// removed from the document service again. An existing window is only activated.
        /// </summary>
        public IDocumentWindow CreateDocumentWindow(IDocument document, IVsHierarchy hierarchy, uint itemId, bool fDontCreateWindow)
        {
            VsDocumentWindow window = (VsDocumentWindow)document.Window;

            if (window == null)
            {
                // Bug fix 2021: There will be exception from n instance's Documents.AddDocument(),
                // Because IVSHierarchy is null and ItemID is 0
                // in this test we create a document with no hierarchy.
                ((VsDocumentService)ServiceManager.Documents).AddDocument(document, hierarchy, itemId);

                try
                {
                    window = new VsDocumentWindow(m_Package, document, hierarchy as IVsUIHierarchy, itemId, fDontCreateWindow);
                    List.Add(window);
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);
                }
            }
            if (window != null)
            {
                window.Activate();

                // A real, file-based document outside any project is handed to the shell's
                // external files manager together with its window frame.
                if (document.Virtual == false && DocumentUtils.IsDocumentFileBased(document.Moniker) && !(document.Hierarchy is IProject))
                { // Transfer this document to VS external file manager
                    IVsExternalFilesManager pEFM = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof (SVsExternalFilesManager)) as IVsExternalFilesManager;

                    int hr = pEFM.TransferDocument(document.Moniker, document.Moniker, window.Frame);

                    // Find document and set its _ItemId_IsNew_ attribute to notify VS RunningDocumentTable
                    // that this document is no longer new.
                    if (hr == VSConstants.S_OK)
                    {
                        IVsRunningDocumentTable pRDT = (IVsRunningDocumentTable)m_Package.GetVsService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));

                        uint uiMaybeForRead = 0;
                        IntPtr docData = IntPtr.Zero;
                        // Looks up the running document table entry for the moniker, which
                        // overwrites the hierarchy and itemId parameters with the entry's values.
                        // The entry is marked new-and-unsaved to match document.IsNew. Its save
                        // name becomes the document name for a new document and the moniker
                        // otherwise.
                        hr = pRDT.FindAndLockDocument(0, document.Moniker, out hierarchy, out itemId, out docData, out uiMaybeForRead);

                        if (hr == VSConstants.S_OK)
                        {
                            hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem, document.IsNew);

                            // Change its _ItemId_Name_ attribute
                            hr = hierarchy.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_SaveName, document.IsNew ? document.Name : document.Moniker);
                        }

                        // The document data pointer returned by the lookup is released.
                        if (docData != IntPtr.Zero)
                        {
                            Marshal.Release(docData);
                            docData = IntPtr.Zero;
                        }
                    }
                }
            }
            else
                ((VsDocumentService)ServiceManager.Documents).RemoveDocument(document);

            return window;
        }
        #endregion
        /// <summary>
        /// To close the subwindows
        /// </summary>
        public override void Unload()
        {
            // Unsubscribes only once; clearing the cookie and the monitor makes a second Unload
            // skip this step before the base cleanup runs.
            if (m_uCookie!=0&&m_pVsMonitorSelection!=null)
            {
                m_pVsMonitorSelection.UnadviseSelectionEvents(m_uCookie);
                m_uCookie = 0;
                m_pVsMonitorSelection = null;
            }
            base.Unload();
        }

        /// <summary>
        /// Called when a frame closes. If the closing frame belongs to m_activeWindow, that field
        /// is cleared, and so is the inherited ActiveWindow when it is the closing window. The
        /// active document is cleared when it belongs to the closing window, and OnWindowClosed is
        /// raised in every case.
        /// </summary>
        internal void NotifyFrameClose(IVsWindowFrame frame, IWindow window)
        {
            IVsWindowFrame pFrm = null;

            if (m_activeWindow is VsToolWindow)
                pFrm = ((VsToolWindow)m_activeWindow).Frame;
            else if (m_activeWindow is VsDocumentWindow)
                pFrm = ((VsDocumentWindow)m_activeWindow).Frame;

            if (pFrm == frame)
            {
                m_activeWindow = null;
                if (window == ActiveWindow)
                    ActiveWindow = null;
            }

            if (window is IDocumentWindow && ((IDocumentWindow)window).Document == ServiceManager.Documents.ActiveDocument)
            {
                ServiceManager.Documents.ActiveDocument = null;
            }
            OnWindowClosed(window);
        }
        /// <summary>
        /// Implementation for IVsSelectionEvents::OnCmdUIContextChanged
        /// </summary>
        /// <param name="dwCmdUICookie">a cookie that identifies the context</param>
        /// <param name="fActive">flag indicating whether context became active</param>
        /// <returns></returns>
        public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
        {
            // Does something only when there are subscribers. Every entry in the command service's
            // contexts is cast to VsContext and compared by cookie. The first match is raised with
            // fActive turned into a bool, an unknown cookie raises nothing, and the method always
            // returns 0.
            if (this.m_handler != null)
            {
                foreach (VsContext context in ServiceManager.Commands.Contexts)
                {
                    if (context.Cookie == dwCmdUICookie)
                    {
                        m_handler(context, fActive == 0 ? false : true);
                        break;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Implementation for IVsSeletionEvents::OnElementValueChanged.
        /// Used to determine the active object/document
        /// </summary>
        /// <param name="elementid">the type of selection item changing</param>
        /// <param name="varValueOld">old value</param>
        /// <param name="varValueNew">new value</param>
        /// <returns></returns>
        public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
        {
            // Nothing is tracked while the document service is absent, and elements other than
            // window frame and document frame are ignored.
            if (ServiceManager.Documents == null)
                return 0;

            if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame
                || elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
            {
                if (varValueNew is IVsWindowFrame)
                {
                    IVsWindowFrame frame = (IVsWindowFrame)varValueNew;

                    // A docked or floating tool window never stays in m_activeWindow once a new
                    // frame is reported, and a frame whose own mode is MdiChild clears it as well.
                    // The matching window below may set it again.
                    if (m_activeWindow is VsToolWindow && ((VsToolWindow)m_activeWindow).IsMDIChild == false)
                        m_activeWindow = null;

                    if (frame == null)
                    {
                        ((VsDocumentService)ServiceManager.Documents).ActiveDocument = null;

                        suppressContextChange = true;
                        ActiveWindow = null;
                        suppressContextChange = false;

                        return VSConstants.S_OK;
                    }

                    object fm;
                    if (frame.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out fm) == VSConstants.S_OK
                        && ((VsToolWindow.FRAMEMODE)fm) == VsToolWindow.FRAMEMODE.MdiChild)
                        m_activeWindow = null;

                    bool isFrameVisible = false;

                    object isVisible;
                    if (frame.GetProperty((int)__VSFPROPID.VSFPROPID_Type, out isVisible) == VSConstants.S_OK
                        && (int)isVisible == 1)
                    {
                        isFrameVisible = true;
                    }

                    // The first window whose frame matches wins. A tool window always becomes
                    // ActiveWindow, but it becomes m_activeWindow only when it is an MDI child.
                    // For example, with a document window active, focusing a docked tool window
                    // leaves m_activeWindow on the document window, so ActiveDocumentWindow stays
                    // the document while ActiveWindow becomes the tool window.
                    foreach (IWindow window in this)
                    {
                        if (window is VsToolWindow)
                        {
                            if (frame != ((VsToolWindow)window).Frame)
                                continue;

                            if (((VsToolWindow)window).IsMDIChild)
                                m_activeWindow = window;

                            ActiveWindow = window;
                            return VSConstants.S_OK;
                        }
                        else if (window is VsDocumentWindow)
                        {
                            if (frame != ((VsDocumentWindow)window).Frame)
                                continue;

                            // A document window becomes both active windows and makes its document
                            // active; OnActivate is called only if the document's window has an
                            // active view.
                            m_activeWindow = window;
                            ActiveWindow = window;

                            IDocument document = ((VsDocumentWindow)window).Document;

                            ((VsDocumentService)ServiceManager.Documents).ActiveDocument = document;

                            if (document.Window.ActiveView != null)
                            {
                                document.OnActivate();
                            }

                            return VSConstants.S_OK;
                        }
                    }
                    // No listed window owns the frame. For a document frame, all active state is
                    // cleared. For a window frame, only ActiveWindow is reset, with
                    // suppressContextChange raised around the reset when isFrameVisible was not
                    // set.
                    if (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame) // Deactivate Document, no window frame
                    {
                        m_activeWindow = null;
                        ((VsDocumentService)ServiceManager.Documents).ActiveDocument = null;
                        ActiveWindow = null;
                    }
                    else if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame) // Deactivate ToolWindow
                    {
                        if (!isFrameVisible)
                            suppressContextChange = true;
                        ActiveWindow = null;
                        if (!isFrameVisible)
                            suppressContextChange = false;
                    }
                    return VSConstants.S_OK;
                }
            }
            return VSConstants.S_OK;
        }
        /// <summary>
        /// Implementation for IVsSeletionEvents::OnSelectionChanged
        /// </summary>
        /// <param name="pHierOld">old selected hierarchy</param>
        /// <param name="itemidOld">old selected item id</param>
        /// <param name="pMISOld">old IVsMultiItemSelect</param>
        /// <param name="pSCOld">old selection container</param>
        /// <param name="pHierNew">new selected hierarchy</param>
        /// <param name="itemidNew">new selected item id</param>
        /// <param name="pMISNew">new IVsMultiItemSelect</param>
        /// <param name="pSCNew">new selection container</param>
        /// <returns></returns>
        public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
        {
            // Selection changes are not used, and the event is acknowledged with S_OK.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The synchronized accessors lock on this instance while the handler is combined or
        /// removed; the handler is invoked from OnCmdUIContextChanged.
        /// </summary>
        internal event UIContextChangedHandler UIContextChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.m_handler += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.m_handler -= value;
            }
        }
    }
}
