/*
 * Hosts a database-tools document inside a Visual Studio document window frame. The constructor
 * links the document to this window, builds a VsDocumentEditor and, unless told not to, asks the
 * IVsUIShell to create the frame around that editor. When a frame is assigned through Frame,
 * OnWindowFrameCreated opens the document's visible views in the editor and pushes the current
 * selection to the property browser. OnDocumentStateChanged keeps the frame's moniker, caption and
 * dirty state in step with the document, and Dispose closes the frame.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.Resources;
using System.Security.Permissions;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using MSXML;

using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs {
	internal sealed class VsDocumentWindow : IDocumentWindow {
		/// <summary>
		/// The two window-creation flag sets are OR-ed together in the constructor when the
		/// document is not file based.
		/// </summary>
		private const uint CreateDocWinFlags = 0x8000;
		private const uint InMemoryDocWinFlags = 0x10088;
		private const int HierarchyObjectPropId = -4011;
		private const int NodeObjectPropId = -4012;
		private const uint CloseFrameFlags = 0x10200;

		private DbToolsPackage package;
		private IVsWindowFrame windowFrame;
		private object selectedObject;
		private IDocument document;
		private VsDocumentEditor editor;
		private IHierarchy hierarchy;
		private INode item;
		/// <summary>
		/// When true, OnDocumentStateChanged skips renaming the running document table entry even
		/// if the moniker changed.
		/// </summary>
		public bool IgnoreDocumentNameChanges = false;

		/// <summary>
		/// Sets document.Window first so the document points back here. If frame creation fails,
		/// that link is reset to null and the editor is dropped before throwing. Pass
		/// fDontCreateWindow when the frame will be supplied later through Frame.
		/// </summary>
		public VsDocumentWindow(DbToolsPackage package, IDocument document, IVsUIHierarchy hier, uint itemId, bool fDontCreateWindow) {
			this.package = package;
			this.document = document;
			document.Window = this;
			
			editor = new VsDocumentEditor(document);
			editor.Dock = DockStyle.Fill;
			
			SetItem(hier, itemId);

			if (!fDontCreateWindow) {
				int hr;
				Guid visualStudioDesignerFactory = typeof(VsDbObjectEditorFactory).GUID;
				Guid guid = VSConstants.GUID_TextEditorFactory;
				// The editor goes to the shell as both the doc view and the doc data through this
				// IUnknown pointer.
				IntPtr punkDocView = Marshal.GetIUnknownForObject(editor);
				int[] pgrfCDW = new int[] { 1 };

				// For a document with no backing file the in-memory flags are added, e.g. 0x8000 |
				// 0x10088 gives 0x18088.
				uint pgrfCDW2 = CreateDocWinFlags;
				if(!VsDocumentService.IsDocumentFileBased(document))
					pgrfCDW2 |= InMemoryDocWinFlags;
				string documentMoniker = VsDocumentService.GetDocumentMoniker(document);
				IVsUIShell vSService = (IVsUIShell)package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell));
				hr = vSService.CreateDocumentWindow(
					pgrfCDW2,
					documentMoniker, hier, itemId,
					punkDocView, punkDocView, ref visualStudioDesignerFactory,
					null, ref guid, package.VsServiceProvider, document.Name, null, pgrfCDW, out this.windowFrame);

				// Balances GetIUnknownForObject, and runs before the result check so the pointer
				// is released on failure too.
				Marshal.Release(punkDocView);

				if (hr != VSConstants.S_OK) {
					document.Window = null;
					editor = null;
					throw new InvalidOperationException("Couldn't create window frame. The same document probably allready exists.");
				}
			}
		}

		/// <summary>
		/// Reads the hierarchy object from the root item and the node object from itemId; either
		/// field ends up null when the returned property is not of the expected type.
		/// </summary>
		internal void SetItem(IVsUIHierarchy hier, uint itemId) {
			object cont;
			hier.GetProperty(VSConstants.VSITEMID_ROOT, HierarchyObjectPropId, out cont);
			hierarchy = cont as IHierarchy;

			hier.GetProperty(itemId, NodeObjectPropId, out cont);
			item = cont as INode;
		}

		public void OnWindowFrameCreated() {
			// Returns early until both frame and editor exist; the Frame setter calls this again
			// once a frame arrives.
			if(windowFrame == null || editor == null || document == null || document.Views == null)
				return;

			// Only visible views that already have a control are opened. The one whose name
			// matches InitialView becomes active, and if several match, the last one wins.
			for(int i = 0; i < document.Views.Count; i++) {
				IDocumentView view = document.Views[i];
				if(view.Visible) {
					if(view.Control != null) {
						editor.OpenView(view);
						if(document.InitialView == view.Name) {
							ActiveView = view;
						}
					}
				}
			}

			// Layout and repaint run after all views are added.
			editor.ResizeControl();
			editor.Invalidate(true);

			VsPropertyBrowserService.UpdateSelectionContainer(windowFrame, selectedObject);
		}

		public IVsWindowFrame Frame {
			get {
				return windowFrame;
			}
			set {
				// Assigning the same frame again is ignored, so OnWindowFrameCreated runs once per
				// new frame.
				if(windowFrame == value) {
					return;
				}
				windowFrame = value;
				OnWindowFrameCreated();
			}
		}

		public IDocument Document {
			get {
				return document;
			}
		}

		public IDocumentView ActiveView {
			get {
				if(editor != null)
					return editor.ActiveView;
				return null;
			}
			set {
				// Unlike the getter, this needs a non-null editor. A hidden view is opened on the
				// document first so it is shown before it becomes active.
				if(editor.ActiveView != value) {
					if(value != null && !value.Visible) {
						document.OpenView(value);
					}
					editor.ActiveView = value;
				}
			}
		}

		public bool Visible {
			get {
				// Counts as visible only when a frame exists and IsVisible returns exactly S_OK.
				if(windowFrame == null || windowFrame.IsVisible() != VSConstants.S_OK)
					return false;
				return true;
			}
			set {
				if(value) {
					if(windowFrame != null) {
						windowFrame.ShowNoActivate();
					}
				}
				else {
					if(windowFrame != null) {
						windowFrame.Hide();
					}
				}
			}
		}

		public object SelectedObject {
			get {
				return selectedObject;
			}
			set {
				// The property browser is refreshed only when the reference changes.
				if(value != selectedObject) {
					selectedObject = value;
					VsPropertyBrowserService.UpdateSelectionContainer(windowFrame, selectedObject);
				}
			}
		}

		public string Caption {
			get {
				// Without a frame the document name is returned, and with neither the result is
				// empty; the setter does nothing without a frame.
				object res = string.Empty;
				if(windowFrame != null) {
					windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out res);
				}
				else if(document != null) {
					res = document.Name;
				}
				return (string)res;
			}
			set {
				if(windowFrame != null) {
					windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, value);
				}
			}
		}

		public string HelpContext { get; set; }

		/// <summary>The editor control the frame shows (it hosts the document's views).</summary>
		public Control HostedControl {
			get {
				return editor;
			}
		}

		internal VsDocumentEditor Editor {
			get {
				return editor;
			}
		}

		public void Activate() {
			if(windowFrame != null) {
				windowFrame.Show();
			}
		}

		public void ShowNoActivate() {
			if(windowFrame != null) {
				windowFrame.ShowNoActivate();
			}
		}

		public void Close() {
			// A modified document is saved without asking, an unmodified one is closed with a
			// prompt; a false result from CloseDocument is reported as OperationAbortedException.
			if (!ServiceManager.Documents.CloseDocument(document, document.Modified ? SaveChanges.Yes : SaveChanges.Prompt))
				throw new OperationAbortedException();
		}

		public IHierarchy Hierarchy {
			get {
				return hierarchy;
			}
			set {
				hierarchy = value;
			}
		}

		public INode Item {
			get {
				return item;
			}
			set {
				item = value;
			}
		}

		public void OnViewOpen(IDocumentView view) {
			if(editor != null)
				editor.OpenView(view);
		}

		public void CloseView(IDocumentView view) {
			if(editor != null)
				editor.CloseView(view);
		}
		/// <summary>
		/// Renames the running document table entry when the frame's moniker differs from the
		/// document's, updates the caption, then reports the dirty state.
		/// </summary>
		public void OnDocumentStateChanged() {
			IVsUIShell vSService = (IVsUIShell)package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell));
			IVsRunningDocumentTable runningDocTable = (IVsRunningDocumentTable)package.GetVsService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));

			string oldName = string.Empty;
			string docMoniker = VsDocumentService.GetDocumentMoniker(document);
			if (windowFrame != null) {
				object oldNameObj;
				windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, out oldNameObj);
				oldName = (string)oldNameObj;
			}
			// An empty old name, as when there is no frame, skips the rename.
			if(oldName != string.Empty && oldName != docMoniker && !IgnoreDocumentNameChanges) {
				IntPtr created = new IntPtr(-1);
				runningDocTable.RenameDocument(oldName, docMoniker, created, 0xffffffff);
			}
			if(Caption != document.Name) {
				Caption = document.Name;
			}

			uint flags = (uint)(document.Modified ? __VSRDTATTRIB.RDTA_DocDataIsDirty : __VSRDTATTRIB.RDTA_DocDataIsNotDirty);
			// Both notifications use editor.DocumentCookie, so the editor must still exist here.
			runningDocTable.NotifyDocumentChanged(editor.DocumentCookie, flags);
			
			vSService.UpdateDocDataIsDirtyFeedback(editor.DocumentCookie, document.Modified ? 1 : 0);
		}


		public void OnDocumentClosed() {
		}

		/// <summary>
		/// Clears the field after closing, so a second Dispose does nothing.
		/// </summary>
		public void Dispose() {
			if(windowFrame != null) {
				windowFrame.CloseFrame(CloseFrameFlags);
			}
			windowFrame = null;
		}
	
	}
}
