/*
 * Creates Visual Studio editors for documents managed by the application's document service. It
 * accepts only open-file or open-as-new requests that come without existing document data. It
 * reads the project GUID from the hierarchy root, has the document service create the document and
 * opens a document window for it through the window service. The window's editor is then returned
 * as both the document view and the document data.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
namespace JallaRel.DbTools.Vs
{
	internal class VsBaseEditorFactory : IVsEditorFactory
	{
		/// <summary>
		/// Property id queried on the hierarchy root; if the query fails, the site falls back to
		/// Guid.Empty instead of aborting.
		/// </summary>
		private const int ProjectSiteGuidPropertyId = -4010;
		/// <summary>
		/// HRESULT returned when the created document already has a window.
		/// </summary>
		private const int DocumentAlreadyOpenError = -2147213344;

		protected IServiceProvider serviceProvider;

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
			editorCaption = string.Empty;
			cmdUI = Guid.Empty;
			pgrfCDW = 0;

			// Validate inputs
			if (punkDocDataExisting != IntPtr.Zero)
			{
				return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
			}
			// At least one of CEF_OPENASNEW or CEF_OPENFILE must be set; any other request is
			// refused as incompatible.
			if ((createFlags & (VSConstants.CEF_OPENASNEW | VSConstants.CEF_OPENFILE)) == 0)
			{
				return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
			}

			// Determine the project for the document
			Guid site;
			int hr = hier.GetGuidProperty(VSConstants.VSITEMID_ROOT, ProjectSiteGuidPropertyId, out site);
			if (hr != VSConstants.S_OK)
			{
				site = Guid.Empty;
			} 

			// Create the document
			IDocument document = null;
			bool newDocument = (createFlags & VSConstants.CEF_OPENASNEW) != 0;
			bool hrc = ((VsDocumentService)ServiceManager.Documents).CreateDocument(
				docName, site, newDocument, null, null, out document);
			// When creation fails, the method still returns S_OK and reports the outcome through
			// pgrfCDW set to 1.
			if (!hrc || document == null)
			{
				pgrfCDW = 1;
				return VSConstants.S_OK;
            }

			// A new document is saved to docName immediately and then marked as new.
			if (newDocument)
			{
				((IPersistFileFormat)document).Save(docName, 0, false);
				VsDocumentService.MarkDocumentAsNew(document);
			}

			// Create the document window
			if (document.Window != null)
				return DocumentAlreadyOpenError;
			VsDocumentWindow window = ((VsWindowService)ServiceManager.Windows).
				CreateDocumentWindow(document, hier, itemid, true) as VsDocumentWindow;			
			if (window == null || window.Editor == null)
			{
				document = null;
				return VSConstants.E_FAIL;
			}

            // Supply document and editor pointers
            IntPtr docDataPointer = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(window.Editor);
            // The view and data pointers both refer to the same editor object, and each
            // GetIUnknownForObject call adds its own reference.
            ppunkDocView = docDataPointer;
            ppunkDocData = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(window.Editor);
            cmdUI = VSConstants.GUID_TextEditorFactory;
            return VSConstants.S_OK;
        }

        int IVsEditorFactory.SetSite(IServiceProvider sp)
        {
            this.serviceProvider = sp;
            return VSConstants.S_OK;
        }

		int IVsEditorFactory.Close()
		{
            return VSConstants.S_OK;
		}

        /// <summary>
        /// Every logical view maps to an empty physical view name.
        /// </summary>
        int IVsEditorFactory.MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = string.Empty;
            return VSConstants.S_OK;
        }


        #endregion
    }
}
