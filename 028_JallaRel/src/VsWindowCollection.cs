/*
 * Keeps the list of tool and document windows for the Visual Studio host and follows which one is
 * active. It registers for shell selection events. OnElementValueChanged matches each newly active
 * window or document frame against the frames of the listed windows, updating activeWindow,
 * SetActive and the current document. Document windows are opened, or relinked to their project
 * hierarchy through the running document table. OnFrameClosing clears the active window when its
 * frame closes, and ReleaseSelection ends the event registration.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

internal class VsWindowCollection : WindowListBase, IVsSelectionEvents
{
    private DbToolsPackage hostPackage;
    private IVsUIShell uiShell;
    private IVsMonitorSelection monitorSelection;
    /// <summary>
    /// Cookie from AdviseSelectionEvents; ReleaseSelection sets it to zero after unadvising.
    /// </summary>
    private uint adviseCookie;
    /// <summary>
    /// Set from selection events and cleared when its frame closes; it can be null and can differ
    /// from the window last passed to SetActive.
    /// </summary>
    private IWindow activeWindow;

    public VsWindowCollection(DbToolsPackage package, VisualStyle visualStyle)
        : base(visualStyle)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        hostPackage = package;
        uiShell = package.GetService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
        monitorSelection = package.GetService(typeof(SVsShellMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
        // Selection events arrive from here on, until ReleaseSelection unadvises.
        monitorSelection.AdviseSelectionEvents(this, out adviseCookie);
    }

    public bool AddWindow(IWindow window)
    {
        // Null and already listed windows are refused with false; true means the window was added.
        if (window == null || List.Contains(window))
        {
            return false;
        }
        List.Add(window);
        return true;
    }

    public override IWindow ActiveWindow
    {
        get 
        {
            return activeWindow;
        }
    }

    public override IToolWindow CreateToolWindow(Control control, string caption, System.Drawing.Image image, string guidID)
    {
        // Both overloads add the new window without a duplicate check; this one hosts a ready
        // control, the other a creator callback.
        VsToolWindow toolWindow = new VsToolWindow(hostPackage, control, null, caption, image, guidID);
        List.Add(toolWindow);
        return toolWindow;
    }

    public override IToolWindow CreateToolWindow(ControlCreatorCallback control, string caption, System.Drawing.Image image, string guidID)
    {
        VsToolWindow toolWindow = new VsToolWindow(hostPackage, null, control, caption, image, guidID); 
        List.Add(toolWindow);
        return toolWindow; 
    }

    public override IDocumentWindow CreateDocumentWindow(IDocument document)
    {
        // A null document yields null without touching any service.
        if (document == null)
            return null;
        IDocumentWindow window = document.Window;
        IVsUIHierarchy hierarchy = null;
        if (window == null)
        {
            uint itemId;
            // The resolver's hierarchy is used only if the document's hierarchy is a project, the
            // item is open and its hierarchy maps back to that same project; otherwise hierarchy
            // and item id come from the document's moniker.
            if (!(document.Hierarchy is IProject)
                || !ProjectItemResolver.IsDocumentOpen(document.Item, out hierarchy, out itemId, (IServiceProvider)hostPackage)
                || ProjectItemResolver.FromHierarchy(hierarchy) != document.Hierarchy as IProject)
            {
                ((DocumentService)ServiceManager.Documents).GetVsInfoForMoniker(document, out hierarchy, out itemId);
            }
            window = OpenDocumentWindow(document, hierarchy, itemId, false);
        }
        else
        {
            uint itemId;
            // An existing window is relinked the same way, and also when the window has an item
            // but the document has none; its old Hierarchy and Node are cleared before the moniker
            // lookup.
            if (window.Item != null && document.Item == null ||
                !(document.Hierarchy is IProject) || !ProjectItemResolver.IsDocumentOpen(document.Item, out hierarchy, out itemId, (IServiceProvider)hostPackage)
                    || ProjectItemResolver.FromHierarchy(hierarchy) != document.Hierarchy as IProject)
            {
                ((DocumentWindow)window).Hierarchy = null;
                ((DocumentWindow)window).Node = null;
                ((DocumentService)ServiceManager.Documents).GetVsInfoForMoniker(document, out hierarchy, out itemId);
            }
            // RenameDocument takes a raw IVsHierarchy pointer, so it is queried from the object's
            // IUnknown; both references are released afterwards to balance GetIUnknownForObject
            // and QueryInterface.
            IntPtr pUnk = Marshal.GetIUnknownForObject(hierarchy);
            IntPtr pHier;
            Guid iidVsHierarchy = typeof(IVsHierarchy).GUID;
            Marshal.QueryInterface(pUnk, ref iidVsHierarchy, out pHier);
            Marshal.Release(pUnk);
            IVsRunningDocumentTable table = (IVsRunningDocumentTable)hostPackage.GetService(typeof(SVsRunningDocumentTable).GUID);
            // Old and new moniker are the same, so only the hierarchy and item id recorded for the
            // document change.
            table.RenameDocument(document.Moniker, document.Moniker, pHier, itemId);
            Marshal.Release(pHier);
        }
        return window;
    }

    public IDocumentWindow OpenDocumentWindow(IDocument document, IVsHierarchy hierarchyBkp, uint itemIDBkp, bool firstUse)
    {
        // An existing window is only activated; a new one is created after the document is
        // registered with the given hierarchy and item id.
        DocumentWindow window = (DocumentWindow)document.Window;
        if (window == null)
        {
            ((DocumentService)ServiceManager.Documents).RegisterDocument(document, hierarchyBkp, itemIDBkp);
            try
            {
                window = new DocumentWindow(hostPackage, document, hierarchyBkp as IVsUIHierarchy, itemIDBkp, firstUse);
                List.Add(window);
            }
            catch (Exception ex)
            {
                // A failing constructor is logged and leaves window null, which undoes the
                // registration below. Example: DocumentWindow throws, ErrorLog records it,
                // UnregisterDocument runs and null is returned.
                ErrorLog.Write(ex);
            }
        }
        if (window != null)
        {
            window.Activate();
        }
        else
        {
            ((DocumentService)ServiceManager.Documents).UnregisterDocument(document);
        }
        return window;
    }

    public override void ReleaseSelection()
    {
        // Unadvises once; later calls skip this block but still call base.Unload.
        if (0 != adviseCookie && null != monitorSelection)
        {
            monitorSelection.UnadviseSelectionEvents(adviseCookie);
            adviseCookie = 0;
            monitorSelection = null;
        }
        base.Unload(); 
    }

    /// <summary>
    /// Clears the active window and resets SelectionTracker when the closing frame is the active
    /// window's frame. With no tool or document window active, X stays null, so a null frame also
    /// matches.
    /// </summary>
    internal void OnFrameClosing(IVsWindowFrame window)
    {
        IVsWindowFrame X = null;
        if (activeWindow is VsToolWindow)
        {
            X = ((VsToolWindow)activeWindow).Frame;
        }
        else if (activeWindow is DocumentWindow)
        {
            X = ((DocumentWindow)activeWindow).Frame;
        }
        if (X == window)
        {
            activeWindow = null;
            SelectionTracker.Reset();
        }
    }

    #region IVsSelectionEvents Members
    /// <summary>
    /// Context changes are ignored.
    /// </summary>
    public int OnCmdUIContextChanged(uint pdwCmdUIContext, int fActive)
    {
        return VSConstants.S_OK;
    }

    public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
        // Without a document service there is nothing to update, so the change is ignored.
        if (null == ServiceManager.Documents)
        {
            return VSConstants.S_OK;
        }
        switch (elementid)
        {
            /* WndFrame (windows in VS are also Frames Windows)
             * VSConstants.VSSELELEMID.SEID_WindowFrame      value should be an IVsWindowFrame if successful
             * VSConstants.VSSELELEMID.SEID_DocumentFrame    value should be an IVsWindowFrame if successful
            */
            case (uint)VSConstants.VSSELELEMID.SEID_WindowFrame:
            case (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame:
                // Other values, including null, leave the state unchanged.
                if (varValueNew is IVsWindowFrame)
                {
                    IVsWindowFrame nextActiveFrame = (IVsWindowFrame)varValueNew;

                    // A visible active tool window is dropped before the search; a next frame
                    // reporting Hidden mode also clears activeWindow below.
                    if (activeWindow is VsToolWindow && !(((VsToolWindow)activeWindow).IsHidden))
                    {
                        activeWindow = null;
                    }

                    object oFrameType;
                    // GetProperty returning 0 means the mode was read, and the value unboxes to
                    // ToolWindowState.
                    if (0 == nextActiveFrame.GetProperty(VsToolWindow.FrameModePropertyId, out oFrameType) &&
                        (VsToolWindow.ToolWindowState)oFrameType == VsToolWindow.ToolWindowState.Hidden)
                    {
                        activeWindow = null;                            
                    }

                    // The first window whose frame matches ends the search. A tool window becomes
                    // activeWindow only if it reports Hidden, but SetActive runs either way. A
                    // document window becomes active and the current document, and gets OnActivate
                    // when it has an active view.
                    foreach (IWindow window in this)
                    {
                        if (window is VsToolWindow)
                        {
                            if (nextActiveFrame == ((VsToolWindow)window).Frame)
                            {
                                if (((VsToolWindow)window).IsHidden)
                                {
                                    activeWindow = window;
                                }
                                SetActive(window);
                                return VSConstants.S_OK;
                            }
                        }
                        else if (window is DocumentWindow)
                        {
                            if (nextActiveFrame == ((DocumentWindow)window).Frame)
                            {
                                activeWindow = window;
                                SetActive(window);
                                IDocument document = ((DocumentWindow)window).Document;
                                ((DocumentEvents)ServiceManager.Documents).SetCurrentDocument(document);
                                if (document.Window.ActiveView != null)
                                {
                                    document.OnActivate();
                                }
                                return VSConstants.S_OK;
                            }
                        }
                    }
                    // No listed window matched: a document frame clears activeWindow, while a tool
                    // frame keeps whatever survived the checks above; in both cases the current
                    // document and SetActive are cleared.
                    if ((uint)VSConstants.VSSELELEMID.SEID_DocumentFrame == elementid)
                    {
                        activeWindow = null;
                    }

                    ((DocumentEvents)ServiceManager.Documents).SetCurrentDocument((IDocument)null);
                    SetActive(null);
                }
                break;

            default:
                break;
        }

        return VSConstants.S_OK;
    }

    /// <summary>
    /// Plain selection changes are not tracked; only frame changes matter here.
    /// </summary>
    public int OnSelectionChanged(
                                    IVsHierarchy pHierOld,
                                    uint itemidOld,
                                    IVsMultiItemSelect pMISOld,
                                    ISelectionContainer pSCOld,
                                    IVsHierarchy pHierNew,
                                    uint itemidNew,
                                    IVsMultiItemSelect pMISNew,
                                    ISelectionContainer pSCNew)
    {
        return VSConstants.S_OK;
    }
    #endregion IVsSelectionEvents Members
}
