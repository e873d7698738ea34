/*
 * Keeps the package's tool and document windows in the base class List and follows shell frame
 * activation to track which of them is current. Each creation method adds its window to List,
 * which is what later lets OnElementValueChanged match an activated frame back to a window.
 * CreateDocumentWindow resolves a document's owning hierarchy and item, then either opens a new
 * DocumentWindow through OpenDocumentWindow or re-registers the existing one in the running
 * document table. Shell context changes are forwarded to a handler chain built by
 * AddContextHandler and RemoveContextHandler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;

internal class DbToolsWindowService : WindowService, IVsSelectionEvents
{
    #region Fields

    /// <summary>
    /// Frame property ids read in OnElementValueChanged: the first is compared with
    /// OutputToolWindow.WindowFrameState.Closed, the second with 1 to set the context hook flag.
    /// </summary>
    private const int FrameStatePropertyId = -3008;
    private const int ContextHookPropertyId = -3000;

    private DbToolsPackage fPackage;
    private IVsUIShell fShell;
    private IVsMonitorSelection fSelection;
    private uint fCookie;

    /// <summary>
    /// Last activated document window or floating tool window; returned by ActiveDocumentWindow, so
    /// it can hold an OutputToolWindow, and cleared when its frame is hidden or a frame change
    /// finds no match.
    /// </summary>
    private IWindow fCurrentWindow;

    /// <summary>
    /// Delegate chain changed only through the compare-exchange loops of AddContextHandler and
    /// RemoveContextHandler and invoked from OnCmdUIContextChanged.
    /// </summary>
    private WindowEventHandler fContextHandler;

    #endregion

    #region Constructor

    public DbToolsWindowService(DbToolsPackage package, VisualStyle style)
        : base(style)
    {
        if (package == null)
            throw new ArgumentNullException("package");

        fPackage = package;
        fShell = package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
        fSelection = package.GetVsService(typeof(SVsShellMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
        // The cookie kept here is what Unload hands back to UnadviseSelectionEvents; until then
        // this object receives the shell's selection events.
        fSelection.AdviseSelectionEvents(this, out fCookie);
    }

    #endregion

    #region Public members

    public bool AddWindow(IWindow window)
    {
        // Null and already listed windows are refused with false, so List holds each window added
        // here at most once.
        if (window == null || List.Contains(window))
            return false;
        List.Add(window);
        return true;
    }

    public override IWindow ActiveDocumentWindow
    {
        get
        {
            return fCurrentWindow;
        }
    }

    #endregion

    #region Crearte methods

    public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
    {
        // Guid.Empty marks a window with no module; the three overloads differ only in whether a
        // control, a callback or a module id is passed.
        OutputToolWindow wnd = new OutputToolWindow(fPackage, Guid.Empty, control, null, caption, icon, id);
        List.Add(wnd);
        return wnd;
    }

    public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
    {
        OutputToolWindow wnd = new OutputToolWindow(fPackage, Guid.Empty, null, callback, caption, icon, id);
        List.Add(wnd);
        return wnd;
    }

    public override IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
    {
        OutputToolWindow wnd = new OutputToolWindow(fPackage, moduleId, null, null, caption, icon, id);
        List.Add(wnd);
        return wnd;
    }

    public override IDocumentWindow CreateDocumentWindow(IDocument document)
    {
        if (document == null)
            return null;
        // A document that already has a window is re-parented in the running document table
        // instead of getting a second window.
        IDocumentWindow wnd = document.Window;
        if (wnd == null)
        {
            uint itemId;
            IVsUIHierarchy owner = null;
            // The empty branch keeps the owner and item id found by FindUIHierarchy when the
            // document belongs to a project and that UI hierarchy maps back to the same project;
            // any other case asks the DocumentService for them.
            if (document.Hierarchy is IProject &&
                VsHierarchyHelper.FindUIHierarchy(document.Item, out owner, out itemId, fPackage) &&
                VsHierarchyHelper.ToProject(owner) == document.Hierarchy)
            {
            }
            else
            {
                (ServiceManager.Documents as DocumentService).GetHierarchyItem(document, out owner, out itemId);
            }
            wnd = OpenDocumentWindow(document, owner, itemId, false);
        }
        else
        {
            uint itemId;
            IVsUIHierarchy owner = null;
            // If the window had an item but the document now has none, or the project lookup
            // fails, the window's hierarchy and item are cleared before DocumentService supplies
            // the owner; when the first test holds, FindUIHierarchy is not called at all.
            if (wnd.Item != null && document.Item == null ||
                !(document.Hierarchy is IProject &&
                VsHierarchyHelper.FindUIHierarchy(document.Item, out owner, out itemId, fPackage) &&
                VsHierarchyHelper.ToProject(owner) == document.Hierarchy))
            {
                DocumentWindow window = (DocumentWindow)wnd;
                window.SetHierarchy(null);
                window.SetItem(null);
                (ServiceManager.Documents as DocumentService).GetHierarchyItem(document, out owner, out itemId);
            }
            // RenameDocument takes a raw IVsHierarchy pointer, so the owner's IUnknown is queried
            // for that interface; the IUnknown is released at once because the queried pointer
            // holds its own reference, released after the rename.
            IntPtr pUnk = Marshal.GetIUnknownForObject(owner);
            IntPtr pHier;
            Guid IdHier = typeof(IVsHierarchy).GUID;
            Marshal.QueryInterface(pUnk, ref IdHier, out pHier);
            Marshal.Release(pUnk);

            IVsRunningDocumentTable dt =
                (IVsRunningDocumentTable)fPackage.GetVsService(typeof(SVsRunningDocumentTable).GUID);
            // Old and new moniker are the same, so only the hierarchy and item id recorded for the
            // document change.
            dt.RenameDocument(document.Moniker, document.Moniker, pHier, itemId);
            Marshal.Release(pHier);
        }
        return wnd;
    }

    public IDocumentWindow OpenDocumentWindow(IDocument document,
        IVsHierarchy owner, uint itemId, bool inDebug)
    {
        DocumentWindow wnd = (DocumentWindow)document.Window;
        if (wnd == null)
        {
            (ServiceManager.Documents as DocumentService).AddDocumentToList(document, owner, itemId);
            try
            {
                wnd = new DocumentWindow(fPackage, document,
                    owner as IVsUIHierarchy, itemId, inDebug);
                List.Add(wnd);
            }
            catch (Exception exc)
            {
                Tracer.WriteException(exc);
            }
        }
        if (wnd != null)
        {
            wnd.Activate();
            // Only a non-virtual source code file that is not part of a project is handed, with
            // its frame, to the shell's external files manager.
            if (!document.Virtual && ActiveConnectableProvider.IsSourceCodeFile(document.Moniker) &&
                !(document.Hierarchy is IProject))
            {
                IVsExternalFilesManager fileMan = Package.GetGlobalService(
                    typeof(SVsExternalFilesManager)) as IVsExternalFilesManager;
                int hr = fileMan.TransferDocument(document.Moniker, document.Moniker, wnd.GetWindowFrame());
                if (hr == VSConstants.S_OK)
                {
                    IVsRunningDocumentTable dt = (IVsRunningDocumentTable)
                        fPackage.GetVsService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
                    uint itemid = 0;
                    IntPtr docData = IntPtr.Zero;
                    // With RDT_NoLock the lookup takes no lock; owner and itemId are overwritten
                    // with the entry the table holds after the transfer, which then receives the
                    // new-unsaved state, the moniker as save name and name, and the document name
                    // as caption.
                    hr = dt.FindAndLockDocument(
                        (uint)_VSRDTFLAGS.RDT_NoLock,
                        document.Moniker,
                        out owner,
                        out itemId,
                        out docData,
                        out itemid);
                    if (hr == VSConstants.S_OK)
                    {
                        hr = owner.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem, document.IsNew);
                        hr = owner.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_SaveName, document.Moniker);
                        hr = owner.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Name, document.Moniker);
                        hr = owner.SetProperty(itemId, (int)__VSHPROPID.VSHPROPID_Caption, document.Name);
                        document.Window.OnDocumentStateChanged();
                    }
                    // Any docData pointer returned is a COM reference and is released here.
                    if (docData != IntPtr.Zero)
                    {
                        Marshal.Release(docData);
                        docData = IntPtr.Zero;
                    }
                }
            }
        }
        else
        {
            (ServiceManager.Documents as DocumentService).RemoveDocument(document);
        }
        return wnd;
    }

    #endregion

    #region IVsSelectionEvents Members

    public override void Unload()
    {
        // fSelection is cleared with the cookie, so calling Unload again skips the unsubscribe.
        if (fCookie != 0 && fSelection != null)
        {
            fSelection.UnadviseSelectionEvents(fCookie);
            fCookie = 0;
            fSelection = null;
        }
        base.Unload();
    }

    internal void OnWindowFrameHidden(IVsWindowFrame pFrame, IWindow window)
    {
        IVsWindowFrame frame = null;

        // Only OutputToolWindow and DocumentWindow expose a frame; for any other current window
        // frame stays null and matches only a null pFrame.
        if (fCurrentWindow is OutputToolWindow)
            frame = ((OutputToolWindow)fCurrentWindow).GetWindowFrame();
        else if (fCurrentWindow is DocumentWindow)
            frame = ((DocumentWindow)fCurrentWindow).GetWindowFrame();
        // When the hidden frame is the current window's, the current window is dropped and, if the
        // closing window is also the active one, the base active window is cleared.
        if (frame == pFrame)
        {
            fCurrentWindow = null;
            if (window == this.ActiveWindow)
            {
                base.ActiveWindow = null;
            }
        }

        // Independently of the frame test, a closing document window showing the active document
        // clears the active document.
        if (window is IDocumentWindow &&
            ((IDocumentWindow)window).Document == ServiceManager.Documents.ActiveDocument)
            ServiceManager.Documents.ActiveDocument = null;

        base.WindowHasBeenClosed(window);
    }

    public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
    {
        if (fContextHandler != null)
        {
            // Only the first context whose cookie matches gets the handler, with fActive turned
            // into a bool; with no handler registered nothing is called.
            foreach (CommandUIContext context in ServiceManager.Commands.Contexts)
            {
                if (context.GetCookie() == dwCmdUICookie)
                {
                    fContextHandler(context, fActive != 0);
                    break;
                }
            }
        }
        return VSConstants.S_OK;
    }

    public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
        if (ServiceManager.Documents == null)
            return VSConstants.S_OK;

        if ((elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame) ||
            (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame))
        {
            if (varValueNew is IVsWindowFrame)
            {
                IVsWindowFrame frame = (IVsWindowFrame)varValueNew;
                if (fCurrentWindow is OutputToolWindow)
                {
                    // A docked tool window never stays current across a frame change; only a
                    // floating one is kept.
                    if (!((OutputToolWindow)fCurrentWindow).IsFloating())
                    {
                        fCurrentWindow = null;
                    }
                }

                if (frame == null)
                {
                    (ServiceManager.Documents as DocumentService).ActiveDocument = null;
                    suppressContextChange = true;
                    this.ActiveWindow = null;
                    suppressContextChange = false;
                    return VSConstants.S_OK;
                }

                object pFrameState;
                // A frame that reports the Closed state through FrameStatePropertyId also clears
                // the current window.
                if (frame.GetProperty(FrameStatePropertyId, out pFrameState) == VSConstants.S_OK)
                {
                    if ((OutputToolWindow.WindowFrameState)pFrameState == OutputToolWindow.WindowFrameState.Closed)
                    {
                        fCurrentWindow = null;
                    }
                }

                bool tmpContextHook = false; // true if we're adding window frame for hook
                object pUnkContextHook;
                // tmpContextHook is set only when the property exists and holds 1; it decides
                // below whether suppressContextChange is raised while an unmatched window frame
                // clears ActiveWindow.
                if (frame.GetProperty(ContextHookPropertyId, out pUnkContextHook) == VSConstants.S_OK)
                {
                    if ((int)pUnkContextHook == (int)1)
                    {
                        tmpContextHook = true;
                    }
                }


                // The first listed window whose frame equals the new frame ends the search with
                // S_OK; windows of other types and non-matching frames are skipped.
                foreach (IWindow tmpWindow in this)
                {
                    if (tmpWindow is OutputToolWindow)
                    {
                        // tool window was activated
                        if (frame != ((OutputToolWindow)tmpWindow).GetWindowFrame())
                        {
                            continue;
                        }
                        else
                        {
                            // A matched tool window always becomes ActiveWindow but becomes
                            // fCurrentWindow only when floating.
                            if (((OutputToolWindow)tmpWindow).IsFloating())
                            {
                                fCurrentWindow = tmpWindow;
                            }
                        }
                        ActiveWindow = tmpWindow;
                    }
                    else if (tmpWindow is DocumentWindow)
                    {
                        // document window was activeted
                        if (frame != ((DocumentWindow)tmpWindow).GetWindowFrame())
                            continue;
                        fCurrentWindow = tmpWindow;
                        ActiveWindow = tmpWindow;

                        // The matched document becomes the active document, and OnActivate runs
                        // only if its window has an active view.
                        IDocument doc = ((DocumentWindow)tmpWindow).Document;
                        (ServiceManager.Documents as DocumentService).ActiveDocument = doc;
                        if (doc.Window.ActiveView != null)
                            doc.OnActivate();
                    }
                    else
                    {
                        continue;
                    }
                    return VSConstants.S_OK;
                }

                // No listed window owns the frame: for a document frame the current window, active
                // document and active window are all cleared.
                if (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
                {
                    fCurrentWindow = null;
                    (ServiceManager.Documents as DocumentService).ActiveDocument = null;
                    ActiveWindow = null;
                    return VSConstants.S_OK;
                }

                if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame)
                {
                    // For a window frame only ActiveWindow is cleared; suppressContextChange is
                    // raised just for that assignment unless the frame carried the context hook
                    // flag.
                    if (tmpContextHook == false)
                    {
                        suppressContextChange = true;
                    }
                    ActiveWindow = null;
                    if (tmpContextHook == false)
                    {
                        suppressContextChange = false;
                    }
                    return VSConstants.S_OK;
                }
            }
        }
        return VSConstants.S_OK;
    }

    public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld,
        IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld,
        IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
    {
        return 0;
    }

    #endregion

    #region Context handler support

    internal void AddContextHandler(WindowEventHandler value)
    {
        WindowEventHandler tmp = fContextHandler;
        WindowEventHandler tmp2;
        // Combine with the value read and publish only if the field still holds it; if another
        // thread changed it meanwhile, CompareExchange returns the newer chain, tmp differs from
        // tmp2, and the loop combines again from that chain.
        do
        {
            tmp2 = tmp;
            WindowEventHandler tmp3 = (WindowEventHandler)
                Delegate.Combine(tmp2, value);
            tmp = Interlocked.CompareExchange<WindowEventHandler>(
                ref fContextHandler, tmp3, tmp2);
        } while (tmp != tmp2);
    }

    internal void RemoveContextHandler(WindowEventHandler value)
    {
        WindowEventHandler tmp = fContextHandler;
        WindowEventHandler tmp2;
        do
        {
            tmp2 = tmp;
            // Same loop as AddContextHandler; Delegate.Remove drops the last matching occurrence
            // and leaves the chain unchanged when value is not in it.
            WindowEventHandler tmp3 = (WindowEventHandler)
                Delegate.Remove(tmp2, value);
            tmp = Interlocked.CompareExchange<WindowEventHandler>(
                ref fContextHandler, tmp3, tmp2);
        } while (tmp != tmp2);
    }

    #endregion
}
