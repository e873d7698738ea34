/*
 * Creates the editor when the shell asks for one. It rejects requests that bring existing document
 * data or that are neither an open nor an open-as-new. Otherwise it opens the document through the
 * document service, keyed by the project's guid, and flags new files. It then opens a document
 * window and returns that window's view host as both the view and the document data. SetSite only
 * stores the service provider, and Close and MapLogicalView succeed without doing anything.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

internal class DataEditorFactory2 : IVsEditorFactory
{
    protected Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = null;

    #region IVsEditorFactory Members

    int IVsEditorFactory.CreateEditorInstance(
    uint createFlags,
    string docName,
    string physicalView,
    IVsHierarchy hier,
    uint itemid,
    IntPtr punkDocDataExisting,
    out IntPtr ppunkDocView,
    out IntPtr ppunkDocData,
    out string editorCaption,
    out Guid cmdUI,
    out int pgrfCDW)
    {

        ppunkDocView = IntPtr.Zero;
        ppunkDocData = IntPtr.Zero;
        editorCaption = String.Empty;
        cmdUI = Guid.Empty;
        pgrfCDW = 0;

        if (punkDocDataExisting != IntPtr.Zero)
            return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

        if ((createFlags & (VSConstants.CEF_OPENFILE | VSConstants.CEF_OPENASNEW)) == 0)
            return VSConstants.VS_E_INCOMPATIBLEDOCDATA;

        Guid projectGuid;
        // If the hierarchy cannot report this property for its root, the document is opened with
        // Guid.Empty instead of the call failing.
        int hr = hier.GetGuidProperty(VSConstants.VSITEMID_ROOT, -4010, out projectGuid);

        if (hr != 0)
            projectGuid = Guid.Empty;

        IDocument doc = null;
        bool isNewFile = (createFlags & VSConstants.CEF_OPENASNEW) != 0;
        bool success = ((DocumentService)ServiceManager.Documents).OpenDocument(docName, projectGuid, isNewFile, null, null, out doc);

        // A failed or empty open still returns S_OK with both pointers left at zero, so the shell
        // gets neither a view nor an error code.
        if (!success || doc == null)
        {
            pgrfCDW = 1;
            return VSConstants.S_OK;
        }

        // A file opened as new is saved under its name first and only then flagged as new with the
        // document service.
        if (isNewFile)
        {
            doc.OnSave(docName);
            DocumentService.MarkAsNew(doc);
        }

        // A document that already has a window gets an error HRESULT back instead of a second
        // window.
        if (doc.Window != null)
            return unchecked((int)0x80041FE0);

        DocumentWindow docView = ((DbToolsWindowService)ServiceManager.Windows).OpenDocumentWindow(doc, hier, itemid, true) as DocumentWindow;

        if (docView == null || docView.GetViewHost() == null)
        {
            doc = null;
            return VSConstants.E_FAIL;
        }

        // Both outputs are separate IUnknown pointers to the same view host, and each
        // GetIUnknownForObject call adds its own reference.
        IntPtr pUnknown = Marshal.GetIUnknownForObject(docView.GetViewHost());
        ppunkDocView = pUnknown;
        ppunkDocData = Marshal.GetIUnknownForObject(docView.GetViewHost());
        cmdUI = VSConstants.GUID_TextEditorFactory;

        return VSConstants.S_OK;
    }

    int IVsEditorFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
    {
        serviceProvider = sp;
        return VSConstants.S_OK;
    }

    int IVsEditorFactory.Close()
    {
        return VSConstants.S_OK;
    }

    int IVsEditorFactory.MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
    {
        pbstrPhysicalView = String.Empty;
        return VSConstants.S_OK;
    }

    #endregion
}
