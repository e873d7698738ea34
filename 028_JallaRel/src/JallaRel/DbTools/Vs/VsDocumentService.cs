/*
 * Creates, tracks, saves and closes database documents inside the Visual Studio shell, keeping
 * open documents in the base class's List. Documents come from factories registered per provider
 * id and lowercase extension. Items are added to an invisible project hierarchy, windows close
 * through their shell frames, and saves go through the UI shell and the running document table.
 * New documents with generated names get an empty temporary file under a per-instance folder in
 * the temp path, named by a fresh GUID. Such a file is deleted when its document is removed or
 * saved elsewhere, and the whole folder on Unload.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Utils;
using JallaRel.Common;

namespace JallaRel.DbTools.Vs {
	using CommonRes = JallaRel.DbTools.GlossaryRes;
	// The shell's interface (the editor's SaveCompleted), not 075's JallaRel.DbTools.IPersistFileFormat,
	// through which a document saves itself (Save calls the document's OnSave).
	using IPersistFileFormat = Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;

	#region Classe VsDocumentService

	internal class VsDocumentService : AbstractDocumentService, IService {

		#region Inner types

		/// <summary>
		/// Name counter for one extension: GetNextName returns the base name followed by 1, then 2,
		/// and so on.
		/// </summary>
		private class NewDocData {
			private string baseName;
			private int index;

			public NewDocData(string baseName) {
				this.baseName = baseName;
				index = 1;
			}

			public string GetNextName() {
				return string.Format("{0}{1}", baseName, index++);
			}
		}

		/// <summary>
		/// Key for the factories table. Equality needs both fields equal, and the extension is
		/// compared case-sensitively, so callers lowercase it.
		/// </summary>
		private class DocFactoryId {
			private Guid _providerId;
			private string _extension;

			public DocFactoryId(Guid guid, string ext) {
				_providerId = guid;
				_extension = ext;
			}

			public Guid FactoryGuid {
				get {
					return _providerId;
				}
			}

			public string Extension {
				get {
					return _extension;
				}
			}

			public override bool Equals(object obj) {
				if (obj is DocFactoryId && ((DocFactoryId)obj)._providerId == _providerId
					&& ((DocFactoryId)obj)._extension == _extension) {
					return true;
				}
				else {
					return false;
				}
			}

			public override int GetHashCode() {
				return (_providerId.GetHashCode() ^ _extension.GetHashCode());
			}
			public override string ToString() {
				return string.Format("{0}:{1}", _providerId.ToString("B"), _extension);
			}
		}

		#endregion

		#region Atributos da classe

		private DbToolsPackage package;
		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so registering a second factory for the same
		/// provider and extension fails.
		/// </summary>
		private Hashtable factories;
		private VsInvisibleProject invisibleProject;
		private IVsUIShellOpenDocument docOpen;
		/// <summary>
		/// Keys are extensions without the dot. Unknown extensions are added on first use, with the
		/// uppercase extension as base name.
		/// </summary>
		private Hashtable newDocD;
		private string newFilesBaseFolder;

		#endregion

		#region Construtor da classe

		/// <summary>
		/// Cria uma instância da classe VsDocumentService
		/// </summary>
		public VsDocumentService(DbToolsPackage package) {
			Guid guid;

			this.package = package;
			invisibleProject = new VsInvisibleProject(package);

			factories = new Hashtable();

			newDocD = new Hashtable();
			// Substring(1) drops the dot to match that key format.
			newDocD.Add(".sql".Substring(1), new NewDocData(CommonRes.Sql));
			newDocD.Add(".qry".Substring(1), new NewDocData(CommonRes.Query));

			docOpen = package.GetVsService(typeof(SVsUIShellOpenDocument).GUID) as IVsUIShellOpenDocument;

			// New GUIDs are drawn until the folder name is unused. The folder is only created
			// later, by RetrieveAvailableFilepath.
			do {
				guid = Guid.Empty;
				UnsafeNativeMethods.CoCreateGuid(ref guid);
				newFilesBaseFolder = Path.Combine(FileUtils.GetTempFolderPath(true), guid.ToString("B"));
			} while (Directory.Exists(newFilesBaseFolder));
		}
		#endregion

		#region Métodos estáticos

		public static bool IsDocumentFileBased(IDocument document) {
			return (document != null && document.FileName != null && document.FileName != String.Empty);
		}

		/// <summary>
		/// A null moniker counts as file-based; one ending in ")" does not.
		/// </summary>
		public static bool IsDocumentFileBased(String moniker) {
			return (moniker == null || !moniker.EndsWith(")"));
		}

		public static string GetDocumentMoniker(IDocument document) {
			return (document == null ? string.Empty : document.Moniker);
		}

		internal static void MarkDocumentAsNew(IDocument document) {
			// Reflection is used, so a document type without an IsNew property is left untouched.
			PropertyInfo property = document.GetType().GetProperty("IsNew");
			if (property != null) {
				property.SetValue(document, true, null);
			}
		}
		#endregion

		#region Métodos de VsDocumentService

		public int AddDocument(IDocument document, out IVsUIHierarchy hier, out uint itemId) {
			hier = null;
			itemId = uint.MaxValue;

			// On null, the outputs stay null and uint.MaxValue.
			if (document == null) {
				return VSConstants.E_INVALIDARG;
			}

			invisibleProject.EnsureSolutionExists(true);
			VsHierarchy2 vsHierarchy2 = invisibleProject;
			// An item already in the invisible project for this moniker is reused instead of added
			// again.
			VsHierarchyNode item = invisibleProject.GetItem(GetDocumentMoniker(document));

			if (item == null) {
				item = new VsInvProjItem(GetDocumentMoniker(document));

				((VsInvProjItem)item).Document = document;
				vsHierarchy2.AddItem(item);
			}

			hier = vsHierarchy2;
			itemId = item.ItemId;
			return VSConstants.S_OK;
		}

		public int AddDocument(IDocument document, IVsHierarchy hier, uint itemId) {
			// Ignores null and documents already listed; hier and itemId are not used.
			if ((document != null) && (!List.Contains(document))) {
				List.Add(document);
			}
			return VSConstants.S_OK;
		}

		public int RemoveDocument(IDocument document) {
			// The window is detached before the document leaves the List. Any failure while
			// removing, deleting the file or disposing is swallowed, and a document not in the
			// List is not disposed.
			document.OnClose();
			VsDocumentWindow window = (VsDocumentWindow)document.Window;

			((WindowService)ServiceManager.Windows).Remove(window);
			document.Window = null;

			try {
				if (List.Contains(document)) {
					List.Remove(document);
					if ((document.IsNew) && (IsDocumentFileBased(document))) {
						DeleteTemporaryFile(document.Moniker);
					}
					((IDisposable)document).Dispose();
				}
			}
			catch { }

			return VSConstants.S_OK;
		}

		public bool CreateDocument(string moniker, Guid providerId, bool fCreateNew, IHierarchy hierarchy, INode item, out IDocument document) {
			document = FindDocument(moniker);
			if (document != null) {
				return true;
			}

			document = null;
			string extension = String.Empty;
			// Non-file monikers keep an empty extension, so the lookup uses the key registered
			// with an empty extension.
			if (IsDocumentFileBased(moniker)) {
				try {
					extension = Path.GetExtension(moniker).ToLower().Trim('.');
				}
				catch {
					extension = String.Empty;
				}
			}

			string view = String.Empty;
			// A view name is picked only for new documents: Design for "qry", Text for any other
			// extension.
			if (fCreateNew) {
				if (extension == ("qry")) {
					view = ConfigRes.Design;
				}
				else {
					view = ConfigRes.Text;
				}
			}

			try {
				providerId = RetrieveProvider(moniker, fCreateNew, providerId);

				// Carrega a extensão
				ServiceManager.Providers[providerId].CreateObject("Factory");

				// Cria o documento
				IDocumentFactory factory = factories[new DocFactoryId(providerId, extension)] as IDocumentFactory;
				if (factory != null) {
					try {
						// A factory failure is traced and shown to the user, and the method
						// returns false. Errors before this point go to HandleException.
						document = factory.CreateDocument(moniker, ref view, fCreateNew, hierarchy, item);
					}
					catch (Exception ex) {
						Tracer.WriteException(ex);
						ServiceManager.Messages.ShowError(null, ex);
					}
				}

				return (document != null);
			}
			catch (Exception ex) {
				ServiceManager.HandleException(this, ex);
				return false;
			}
		}

		public void RaiseDocumentClosing(IDocument document) {
			// Handlers cancel through the event args, and a cancel becomes an
			// OperationAbortedException for the caller.
			var e = new CancelDocumentEventArgs(document);

			OnDocumentClosing(e);

			if (e.Cancel) {
				throw new OperationAbortedException();
			}
		}
		#endregion

		#region Métodos de ManageDocuments

		public override IDocument ActiveDocument {
			get {
				return base.ActiveDocument;
			}
			set {
				if (value != null) {
					// Before recording the new active document, its frame is shown unless it is
					// already the active window.
					VsDocumentWindow window = (VsDocumentWindow)value.Window;
					if ((window != null) && (ServiceManager.Windows.ActiveWindow != window)) {
						window.Frame.Show();
					}
				}
				base.ActiveDocument = value;
			}
		}

		public override bool CloseDocument(IDocument document, SaveChanges saveChanges) {
			if (document == null) {
				return false;
			}

			VsDocumentWindow window = (VsDocumentWindow)document.Window;

			if (window == null) {
				return false;
			}

			__FRAMECLOSE closeFrame;
			// No maps to no save, Yes to save-if-dirty, and any other value to a prompt.
			switch (saveChanges) {
				case SaveChanges.No:
					closeFrame = __FRAMECLOSE.FRAMECLOSE_NoSave;
					break;
				case SaveChanges.Yes:
					closeFrame = __FRAMECLOSE.FRAMECLOSE_SaveIfDirty;
					break;
				default:
					closeFrame = __FRAMECLOSE.FRAMECLOSE_PromptSave;
					break;
			}
			int hr = window.Frame.CloseFrame((uint)closeFrame);
			// Any nonzero HRESULT leaves the document registered and returns false.
			if (hr != 0) {
				return false;
			}
			RemoveDocument(document);
			return true;
		}

		public override bool CloseDocuments(IList documents, SaveChanges saveChanges) {
			if (documents == null) {
				return false;
			}

			// Going from the end keeps indexes valid if the list shrinks as documents are removed,
			// for example when it is the service's own List. The loop stops at the first failure.
			for (int i = (documents.Count - 1); i >= 0; i--) {
				bool result = CloseDocument((IDocument)documents[i], saveChanges);
				if (!result) {
					return result;
				}
			}
			return true;
		}

		public override bool SaveDocument(IDocument document, bool saveAs, string newMoniker) {
			return SaveDocument(document, saveAs, newMoniker, true);
		}

		public bool SaveDocument(IDocument document, bool saveAs, string newMoniker, bool renameRDTEntry) {
			if (package == null || document == null) {
				return false;
			}

			// If the document is being debugged, the user must terminate the debug session.
			IDebuggerService debugger = ServiceManager.Debugger;
			// Only saved, non-new documents under debugging ask to stop the session; declining
			// aborts the save.
			if ((debugger.HasDebugSession) && (debugger.IsDocumentDebugging(document.Moniker)) && (!document.IsNew)) {
				if (ServiceManager.Messages.AskQuestion(null, StringsRes.TerminateDebug)) {
					debugger.TerminateDebugSession(false);
				}
				else {
					return false;
				}
			}

			// Documents without a file name, or virtual ones unless saving as, save themselves
			// with an empty name and then tell their editor the save is done. Unmodified ones
			// return true at once.
			if ((document.FileName == string.Empty) || ((document.Virtual) && (!saveAs))) {
				if (!document.Modified) {
					return true;
				}
				try {
					((JallaRel.DbTools.IPersistFileFormat)document).Save(string.Empty, 0, false);
					if (document.Window != null) {
						((IPersistFileFormat)((VsDocumentWindow)document.Window).Editor).SaveCompleted(string.Empty);
					}
				}
				catch (Exception ex) {
					ServiceManager.Output.OutputString("General", ex.Message);
					ServiceManager.Messages.ShowError(null, ex);
					return false;
				}
			}
			else {
				VsDocumentWindow window = (VsDocumentWindow)document.Window;
				if (window == null) {
					return false;
				}

				IVsUIShell uiShell = (IVsUIShell)package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell));
				if (uiShell == null) {
					return false;
				}

				// A new document still lives in its temporary file, so its save always becomes a
				// Save As.
				if (document.IsNew) {
					saveAs = true;
				}

				if ((!document.Modified) && (!saveAs)) {
					return true;
				}

				string oldMoniker = document.Moniker;
				string newMonikerReceiver;
				int cancelled;
				// The target is newMoniker if given, else the current file name; a cancel in the
				// shell's dialog returns false.
				uiShell.SaveDocDataToFile(saveAs ? VSSAVEFLAGS.VSSAVE_SaveAs : VSSAVEFLAGS.VSSAVE_Save, window.Editor, newMoniker != null ? newMoniker : document.FileName, out newMonikerReceiver, out cancelled);

				if (cancelled != 0) {
					return false;
				}
				// When the shell saved under another name, the running document table entry is
				// renamed unless the caller opts out.
				if (oldMoniker != newMonikerReceiver) {
					if (renameRDTEntry) {
						IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)package.GetVsService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
						rdt.RenameDocument(oldMoniker, newMonikerReceiver, new IntPtr(-1), uint.MaxValue);
					}
				}
			}
			return true;
		}

		public bool SaveFileDocument(IDocument document, string filename) {
			VsDocumentWindow window = (VsDocumentWindow)document.Window;
			if (window == null) {
				return false;
			}

			string oldMoniker = GetDocumentMoniker(document);
			bool isNew = document.IsNew;

			// File-change watching is paused for the old name and resumed in finally under the
			// moniker the document then has.
			ServiceManager.FileChange.RemoveFile(oldMoniker);
			try {
				window.IgnoreDocumentNameChanges = true;
				((JallaRel.DbTools.IPersistFileFormat)document).Save(filename, 0, false);
			}
			catch (Exception ex) {
				Tracer.WriteException(ex);
				// The flag is reset here only on failure; after a successful save it stays true.
				window.IgnoreDocumentNameChanges = false;
				return false;
			}
			finally {
				ServiceManager.FileChange.AddFile(GetDocumentMoniker(document));
			}

			// Names are compared case-insensitively. A new document saved elsewhere leaves its
			// temporary file behind, which is deleted.
			if (string.Compare(document.Moniker, oldMoniker, true) != 0) {
				if (isNew) {
					DeleteTemporaryFile(oldMoniker);
				}
			}
			return true;
		}

		public override bool SaveDocuments(IList documents) {
			if (documents == null) {
				return false;
			}

			// Saves from the end and stops at the first failure.
			for (int i = documents.Count - 1; i >= 0; i--) {
				bool result = SaveDocument((IDocument)documents[i], false, null);
				if (!result) {
					return result;
				}
			}
			return true;
		}

		public override void RegisterDocumentFactory(IDocumentFactory factory) {
			if (factory != null) {
				factories.Add(new DocFactoryId(((DocumentFactory)factory).Provider, ((DocumentFactory)factory).Extension.ToLower()), factory);
			}
		}

		public override IDocument CreateDocument(string moniker, Guid providerId, string view, bool fCreateNew, IHierarchy hierarchy, INode item) {
			IDocument document = FindDocument(moniker);

			// An existing document is returned unless fCreateNew asks for another one.
			if ((document == null) || (fCreateNew)) {
				string newDocName = null;

				IDatabaseProvider retrievedProvider = ServiceManager.Providers[providerId];
				if (retrievedProvider != null) {
					((VsDatabaseProvider)retrievedProvider).Initialize();
				}

				string extension = FileUtils.GetExtension(moniker).ToLower();
				// Names are generated only for new documents with an extension and a "<name>"
				// placeholder in the moniker.
				if ((fCreateNew) && (extension != string.Empty) && (moniker.IndexOf("<name>") >= 0)) {
					NewDocData data = (NewDocData)newDocD[extension];

					if (data == null) {
						data = new NewDocData(extension.ToUpper());
						newDocD.Add(extension, data);
					}

                    uint itemId;
                    IVsHierarchy hierarchyReceiver;
                    IntPtr docData;
                    uint cookie;
                    string baseMoniker = moniker; 
                    // Each pass takes the next number, creates an empty file for that name and
                    // asks the running document table whether it is open. The loop ends when the
                    // lookup succeeds with cookie 0 or uint.MaxValue; otherwise the file is
                    // deleted and the next number is tried.
                    while(true)
                    {
                        moniker = RetrieveAvailableFilepath(baseMoniker.Replace("<name>", data.GetNextName()), providerId);
                        IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)package.GetVsService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
                        int hr = rdt.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, moniker, out hierarchyReceiver, out itemId, out docData, out cookie);
                        // The returned document data pointer carries a COM reference, so it is
                        // released.
                        if(docData != IntPtr.Zero)
                          Marshal.Release(docData);
                        if(ErrorHandler.Succeeded(hr) && 
                          ((cookie == 0) || (cookie == uint.MaxValue)))
                          break;
					    DeleteTemporaryFile(moniker);
                    }
					newDocName = Path.GetFileName(moniker);					
				}

				IDocumentFactory factory = factories[new DocFactoryId(providerId, extension)] as IDocumentFactory;
				if (factory == null) {
					return null;
				}

				document = factory.CreateDocument(moniker, ref view, fCreateNew, hierarchy, item);
				// A document with a generated name is saved at once to its temporary file and
				// marked new, so later saves become Save As and RemoveDocument deletes the file.
				if (newDocName != null) {
					document.Name = newDocName;
					((JallaRel.DbTools.IPersistFileFormat)document).Save(moniker, 0, false);
					MarkDocumentAsNew(document);
				}
			}

			return document;
		}

		/// <summary>
		/// Tries to retrieve a provider id from the document
		/// </summary>
		/// <remarks>
		/// When running in debug mode, the debugger knows the execution provider. This method
		/// tries to retrieve the provider id from the debugger or, in any other case, uses
		/// the base implementation.
		/// </remarks>
		/// <param name="moniker">The document moniker.</param>
		/// <param name="createNew">If we are creating a new document.</param>
		/// <param name="targetProviderId">The requested provider id.</param>
		/// <returns>The provider id to use for the document.</returns>
		protected override Guid RetrieveProvider(String moniker, bool createNew, Guid targetProviderId) {
			if (!createNew) {
				VsDebugSessionManager debugger = (VsDebugSessionManager)ServiceManager.Debugger;
				Guid docProviderId = debugger.GetDocumentProvider(moniker);
				if (docProviderId != Guid.Empty) {
					return docProviderId;
				}
			}
			return base.RetrieveProvider(moniker, createNew, targetProviderId);
		}

		public override void Unload() {
			// With package cleared, SaveDocument returns false from then on. The temporary folder
			// is deleted with its contents, and errors are ignored.
			base.Unload();
			package = null;

			if (Directory.Exists(newFilesBaseFolder)) {
				try {
					Directory.Delete(newFilesBaseFolder, true);
				}
				catch { }
			}
		}
		#endregion

		#region Métodos secundários

		private string RetrieveAvailableFilepath(string filename, Guid providerId)
		{
            // Files are grouped per provider; CreateDirectory also creates newFilesBaseFolder if
            // needed.
            string parentPath = Path.Combine(newFilesBaseFolder, providerId.ToString("B"));
            if (!System.IO.Directory.Exists(parentPath))
                System.IO.Directory.CreateDirectory(parentPath);

			string filepath = Path.Combine(parentPath, filename);

			// Any existing file is replaced by an empty one, so the returned path exists on disk.
			if (File.Exists(filepath)) {
				File.Delete(filepath);
			}
			// Creates the file
			File.Create(filepath).Close();

			return filepath;
		}

		private void DeleteTemporaryFile(String filePath) {
			// The lowercase prefix check limits deletion to files under the temporary folder, and
			// delete errors are ignored.
			if (filePath.ToLower().StartsWith(newFilesBaseFolder.ToLower()) && File.Exists(filePath)) {
				try {
					File.Delete(filePath);
				}
				catch { }
			}
		}
		#endregion
	}
	#endregion
}
