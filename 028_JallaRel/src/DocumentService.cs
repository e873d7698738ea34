/*
 * Keeps the list of open documents, maps provider and extension pairs to document factories, and
 * connects documents to the Visual Studio shell through hierarchy items, window frames, save
 * dialogs and the running document table. New documents are created as empty files in a
 * per-instance temp folder named with a fresh GUID; candidate names are tried until the running
 * document table reports that none is locked. Closing goes through the window frame first and then
 * RemoveDocument, which deletes the temp file of a still-new document, and Unload deletes the
 * whole temp folder. A factory must be registered before OpenDocument or CreateDocument can
 * produce a document for its provider and extension.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using SaveChanges = JallaRel.DbTools.SaveChanges;

internal class DocumentService: DocumentCollection, IService
{
    /// <summary>
    /// Key for the factories table; Equals and GetHashCode use both fields, so a freshly built key
    /// finds the registered entry. The extension is compared case-sensitively, which is why
    /// registration lowercases it.
    /// </summary>
    private class FactoryKey
    {
        private Guid providerId;
        private string extension;

        public FactoryKey(Guid providerId, string extension)
        {
            this.providerId = providerId;
            this.extension = extension;
        }

        public Guid ProviderId
        {
            get
            {
                return providerId;
            }
        }

        public string Extension
        {
            get
            {
                return extension;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is FactoryKey && ((FactoryKey)obj).providerId == providerId
                && ((FactoryKey)obj).extension == extension)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Throws NullReferenceException when the extension is null.
            return providerId.GetHashCode() ^ extension.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", providerId.ToString("B"), extension);
        }
    }

    /// <summary>
    /// Produces the stored text followed by a counter that starts at 1: text "T" gives "T1", then
    /// "T2", and so on for the life of the service.
    /// </summary>
    private class NameGenerator
    {
        private string extension;
        private int i;

        public NameGenerator(string extension)
        {
            this.extension = extension;
            this.i = 1;
        }

        public string NextName()
        {
            return String.Format("{0}{1}", extension, i++);
        }
    }

    private DbToolsPackage package;
    private DbObjectsProject vsHierarchy;
    private Hashtable factories;
    private IVsUIShellOpenDocument openDocument;
    private Hashtable queries;

    private string tempFolder;

    public DocumentService(DbToolsPackage pkg)
    {
        package = pkg;
        vsHierarchy = new DbObjectsProject(pkg);
        factories = new Hashtable();
        queries = new Hashtable();
        // The keys are "sql" and "qry"; CreateDocument adds more generators on demand for other
        // extensions.
        queries.Add(".sql".Substring(1), new NameGenerator(GlossaryRes.Sql));
        queries.Add(".qry".Substring(1), new NameGenerator(GlossaryRes.Query));

        openDocument = pkg.GetVsService(typeof(SVsUIShellOpenDocument).GUID) as IVsUIShellOpenDocument;

        // Repeats until the GUID-named subfolder does not exist yet; the folder itself is created
        // later, by GetTempFileName on first use.
        do
        {
            Guid guid = Guid.Empty;
            UnsafeNativeMethods.CoCreateGuid(ref guid);
            tempFolder = System.IO.Path.Combine(FileUtils.GetTempFolderPath(true), guid.ToString("B"));
        }
        while (System.IO.Directory.Exists(tempFolder));
    }

    public static bool HasFileName(IDocument document)
    {
        if (document != null && document.FileName != null && document.FileName != String.Empty)
            return true;
        return false;
    }

    public static bool IsPhysicalMoniker(string moniker)
    {
        // Monikers ending in ')' count as non-file monikers; null counts as physical.
        if (moniker != null && moniker.EndsWith(")"))
            return false;
        return true;
    }

    public static string GetMoniker(IDocument document)
    {
        if (document == null)
            return String.Empty;
        return document.Moniker;
    }

    internal static void MarkAsNew(IDocument document)
    {
        // Only a concrete type that has a property named IsNew is changed; other types are left as
        // they are.
        System.Reflection.PropertyInfo pi = document.GetType().GetProperty("IsNew");
        if (pi != null)
            pi.SetValue(document, true, null);
    }

    #region IDocumentService Members

    public int GetHierarchyItem(IDocument document, out IVsUIHierarchy vsUiHierarchy, out uint itemId)
    {
        vsUiHierarchy = null;
        itemId = VSConstants.VSITEMID_NIL;

        if (document == null)
            return VSConstants.E_INVALIDARG;

        vsHierarchy.EnsureVirtualProject(true);
        VsHierarchy2 hierarchy = vsHierarchy;

        // An item already found by moniker is reused; otherwise a new one is added, so repeated
        // calls for the same document return the same item id.
        VsHierarchyNode item = vsHierarchy.GetItem(GetMoniker(document));
        if (item == null)
        {
            item = new VsInvProjItem(GetMoniker(document));
            (item as VsInvProjItem).Document = document;
            hierarchy.AddItem(item);
        }

        vsUiHierarchy = hierarchy;
        itemId = item.ItemId;
        return VSConstants.S_OK;
    }

    public int AddDocumentToList(IDocument document, IVsHierarchy pHier, uint itemId)
    {
        // Null and already-listed documents are ignored; the result is S_OK either way.
        if (document != null && !List.Contains(document))
            List.Add(document);
        return VSConstants.S_OK;
    }

    public int RemoveDocument(IDocument document)
    {
        // Notifica a saída do documento atual antes de fechar.
        document.OnClose();

        // Desconecta o window, se houver.
        DocumentWindow window = (DocumentWindow)document.Window;
        WindowService windows = (WindowService)ServiceManager.Windows;
        windows.Remove(window);
        document.Window = null;

        // Remove o documento da lista e o finaliza.
        try
        {
            // Exceptions from removal, file deletion or Dispose are swallowed and the method still
            // returns S_OK.
            if (List.Contains(document))
            {
                List.Remove(document);
                // Only a new document with a file name loses its file, and DeleteFile touches only
                // paths inside tempFolder.
                if (document.IsNew && HasFileName(document))
                    DeleteFile(document.Moniker);
                document.Dispose();
            }
        }
        catch
        {
        }
        return VSConstants.S_OK;
    }

    public bool OpenDocument(string moniker, Guid providerId, bool createNew, IHierarchy hierarchy, INode item, out IDocument document)
    {
        // An already open document with this moniker counts as success without consulting any
        // factory.
        document = FindDocument(moniker);
        if (document != null)
            return true;

        document = null;

        // Recupera o tipo do arquivo, baseado na sua extensão.
        string ext = String.Empty;
        // Non-physical monikers keep an empty extension, as does a path that makes GetExtension
        // throw; only a factory registered with an empty extension can open such a document.
        if (IsPhysicalMoniker(moniker))
        {
            try
            {
                // For example, "C:\x\Report.QRY" gives "qry".
                ext = System.IO.Path.GetExtension(moniker).ToLower().Trim(new char[] { '.' });
            }
            catch
            {
                ext = String.Empty;
            }
        }

        string view = string.Empty;

        // A view is chosen only for new documents: "qry" opens in design view and everything else
        // in text view; existing documents pass an empty view.
        if (createNew)
        {
            if (ext == "qry")
                view = ConfigRes.Design;
            else
                view = ConfigRes.Text;
        }

        try
        {
            providerId = RetrieveProvider(moniker, createNew, providerId);

            // The result of this call is not used; the lookup below relies only on factories
            // registered with this service.
            ServiceManager.Providers[providerId].CreateObject("Factory");

            IDocumentFactory factory = factories[new FactoryKey(providerId, ext)] as IDocumentFactory;
            if (factory != null)
            {
                try
                {
                    // A throwing factory is shown as an error and leaves document null, so the
                    // method returns false.
                    document = factory.CreateDocument(moniker, view, createNew, hierarchy, item);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                    ServiceManager.Messages.ShowError(null, ex);
                }
            }

            if (document == null)
                return false;
        }
        catch (Exception ex)
        {
            // Failures outside the factory call, such as provider retrieval, are routed to
            // HandleException and also return false.
            ServiceManager.HandleException(this, ex);
            return false;
        }

        return true;
    }

    public void RaiseDocumentClosing(IDocument document)
    {
        // Handlers may set Cancel, in which case OperationAbortedException is thrown and the
        // caller must stop closing.
        CancelDocumentEventArgs args = new CancelDocumentEventArgs(document);
        OnDocumentClosing(args);
        if (args.Cancel)
            throw new OperationAbortedException();
    }

    /// <summary>
    /// Builds tempFolder\{provider GUID}\name, where the argument is the whole file name, creating
    /// both folders as needed, replacing any existing file with an empty one and returning the full
    /// path.
    /// </summary>
    private string GetTempFileName(string extension, Guid providerId)
    {
        string path = System.IO.Path.Combine(tempFolder, providerId.ToString("B"));
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        string fileName = System.IO.Path.Combine(path, extension);
        if (File.Exists(fileName))
            File.Delete(fileName);
        File.Create(fileName).Close();
        return System.IO.Path.GetFullPath(fileName);
    }

    private void DeleteFile(string fileName)
    {
        // The case-insensitive prefix check confines deletion to the temp folder; failures to
        // delete are ignored.
        if (fileName.ToLower().StartsWith(tempFolder.ToLower()) && File.Exists(fileName))
        {
            try
            {
                File.Delete(fileName);
            }
            catch
            {
            }
        }
    }

    public override IDocument ActiveDocument
    {
        get
        {
            return base.ActiveDocument;
        }
        set
        {
            if (value != null)
            {
                // Before storing the new active document, its frame is shown if its window is not
                // already the active one.
                DocumentWindow window = (DocumentWindow)value.Window;
                if (window != null && ServiceManager.Windows.ActiveWindow != window)
                    window.GetWindowFrame().Show();
            }
            base.ActiveDocument = value;
        }
    }

    public override bool CloseDocument(IDocument document, SaveChanges saveChanges)
    {
        if (document == null)
            return false;

        DocumentWindow window = (DocumentWindow)document.Window;
        if (window == null)
            return false;

        int hr;
        __FRAMECLOSE fRAMECLOSE;
        // Unknown SaveChanges values fall through to prompting, like Prompt.
        switch (saveChanges)
        {
            case SaveChanges.Save:
                fRAMECLOSE = __FRAMECLOSE.FRAMECLOSE_SaveIfDirty;
                break;
            case SaveChanges.Discard:
                fRAMECLOSE = __FRAMECLOSE.FRAMECLOSE_NoSave;
                break;
            case SaveChanges.Prompt:
            default:
                fRAMECLOSE = __FRAMECLOSE.FRAMECLOSE_PromptSave;
                break;
        }
        hr = window.GetWindowFrame().CloseFrame((uint)fRAMECLOSE);
        // Any result other than S_OK leaves the document open and still in the list.
        if (hr != VSConstants.S_OK)
            return false;

        RemoveDocument(document);
        return true;
    }

    public override bool CloseDocuments(IList documents, SaveChanges saveChanges)
    {
        if (documents == null)
            return false;

        int i, n;
        n = documents.Count;
        // Walks backwards and stops at the first failure, so later-indexed documents may already
        // be closed when false is returned; walking backwards also keeps indices valid when the
        // service's own list is passed and RemoveDocument shrinks it.
        for (i = n - 1; i >= 0; i--)
        {
            bool bOk = CloseDocument((IDocument)documents[i], saveChanges);
            if (!bOk)
            {
                return bOk;
            }
        }
        return true;
    }

    public override bool SaveDocument(IDocument document, bool saveAs, string newMoniker)
    {
        // The public path always passes saveCopyAs as true, so a changed path is also renamed in
        // the running document table.
        return SaveDocumentInternal(document, saveAs, newMoniker, true);
    }

    public bool SaveDocumentInternal(IDocument document, bool saveAs, string newMoniker, bool saveCopyAs)
    {
        if (package == null || document == null)
            return false;

        IDebuggerService dbService = ServiceManager.Debugger;
        // Saving a non-new document that is being debugged requires ending the debug session;
        // declining the question aborts the save.
        if (dbService.HasDebugSession && dbService.IsDocumentDebugging(document.Moniker) && !document.IsNew)
        {
            if (ServiceManager.Messages.AskQuestion(null, StringsRes.TerminateDebug))
                dbService.TerminateDebugSession(false);
            else
                return false;
        }

        // The && binds first: this branch handles an empty file name, or a virtual document that
        // is not being saved under a new name.
        if (document.FileName == String.Empty || document.Virtual && !saveAs)
        {
            // Arquivo virtual, apenas salva em memória.
            if (!document.Modified)
                return true;

            try
            {
                document.OnSave(String.Empty);
                if (document.Window != null)
                    ((IPersistFileFormat)((DocumentWindow)document.Window).GetViewHost()).SaveCompleted(String.Empty);
            }
            catch (System.Exception e)
            {
                ServiceManager.Output.OutputString("General", e.Message);
                ServiceManager.Messages.ShowError(null, e);
                return false;
            }
        }
        else
        {
            DocumentWindow window = (DocumentWindow)document.Window;
            if (window == null)
                return false;

            IVsUIShell uiShell = (IVsUIShell)package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell));
            if (uiShell == null)
                return false;

            // A new document always goes through Save As, so its temp path is replaced by a file
            // chosen in the dialog.
            if (document.IsNew)
                saveAs = true;

            if (!document.Modified && !saveAs)
                return true;

            string oldMoniker = document.Moniker;

            int hr;
            string strRenamedFile;
            // The target is newMoniker when given, else the current file name; the shell returns
            // the final path in strRenamedFile.
            uiShell.SaveDocDataToFile(saveAs ? VSSAVEFLAGS.VSSAVE_SaveAs
                : VSSAVEFLAGS.VSSAVE_Save, window.GetViewHost(),
                    (newMoniker != null) ? newMoniker : document.FileName, out strRenamedFile, out hr);
            if (hr != VSConstants.S_OK)
                return false;

            // Only when the path actually changed, and only on the saveCopyAs path, is the running
            // document table entry renamed.
            if (oldMoniker != strRenamedFile && saveCopyAs)
            {
                IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)package.GetVsService(
                    typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
                rdt.RenameDocument(oldMoniker, strRenamedFile, new IntPtr(-1), VSConstants.VSITEMID_NIL);
            }
        }

        return true;
    }

    public bool SaveDocumentToFile(IDocument document, string fileName)
    {
        DocumentWindow window = (DocumentWindow)document.Window;
        if (window == null)
            return false;

        string oldMoniker = GetMoniker(document);
        bool isNew = document.IsNew;
        // File-change watching is removed for the old moniker and, in the finally block, added for
        // whatever moniker the document holds after the save, even when the save throws.
        ServiceManager.FileChange.RemoveFile(oldMoniker);
        try
        {
            window.IsRenameSuppressed = true;
            document.OnSave(fileName);
        }
        catch (Exception ex)
        {
            Tracer.WriteException(ex);
            // IsRenameSuppressed is cleared here only when OnSave throws; after success it stays
            // set.
            window.IsRenameSuppressed = false;
            return false;
        }
        finally
        {
            ServiceManager.FileChange.AddFile(GetMoniker(document));
        }

        // A case-insensitive change of moniker on a new document means the old temp file is no
        // longer needed and is deleted.
        if (String.Compare(document.Moniker, oldMoniker, true) != 0)
        {
            if (isNew)
                DeleteFile(oldMoniker);
        }

        return true;
    }

    public override bool SaveDocuments(IList documents)
    {
        if (documents == null)
            return false;

        int i, n;
        n = documents.Count;
        // Saves backwards with a plain Save and stops at the first failure.
        for (i = n - 1; i >= 0; i--)
        {
            bool bOk = SaveDocument((IDocument)documents[i], false, null);
            if (!bOk)
            {
                return bOk;
            }
        }
        return true;
    }

    public override void RegisterDocumentFactory(IDocumentFactory factory)
    {
        if (factory != null)
            factories.Add(new FactoryKey(factory.Provider, factory.Extension.ToLower()), factory);
    }

    public override IDocument CreateDocument(string moniker, Guid providerId, string view, bool fCreateNew, IHierarchy hierarchy, INode item)
    {
        IDocument document = FindDocument(moniker);
        // An existing document is returned as is unless fCreateNew forces a new one.
        if (document == null || fCreateNew)
        {
            string newName = null;
            IDatabaseProvider provider = ServiceManager.Providers[providerId];
            if (provider != null)
                ((DatabaseProviderLoader)provider).Initialize();
            string ext = FileUtils.GetExtension(moniker).ToLower();
            if (fCreateNew && ext != string.Empty)
            {
                // The "<name>" placeholder is replaced by a generated name; without it, or without
                // an extension, the moniker is used unchanged.
                int pos = moniker.IndexOf("<name>");
                if (pos >= 0)
                {
                    NameGenerator name = (NameGenerator)queries[ext];
                    if (name == null)
                    {
                        name = new NameGenerator(ext.ToUpper());
                        queries.Add(ext, name);
                    }

                    string monikerbase = moniker;
                    int i = 1;
                    string format = null;
                    // With the placeholder after other text, a number is appended, and a space is
                    // inserted after a digit: "Query<name>" tries "Query1", "Query2", while
                    // "Page2<name>" tries "Page2 1", "Page2 2".
                    if (pos > 0)
                    {
                        char charBefore = moniker[pos - 1];
                        if (charBefore >= '0' && charBefore <= '9')
                            format = " {0}";
                        else
                            format = "{0}";
                    }

                    while (true)
                    {
                        // At position 0 the generator supplies the name instead of i, e.g. "T1"
                        // then "T2"; each candidate becomes an empty file in the temp folder.
                        moniker = GetTempFileName(monikerbase.Replace("<name>", pos == 0 ?
                            name.NextName() : string.Format(format, i)), providerId);

                        IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)package.GetVsService(
                            typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
                        IVsHierarchy pHier;
                        uint itemId;
                        IntPtr unkDocData;
                        uint cookie;
                        // A result of zero or more with a cookie of 0 or uint.MaxValue counts as a
                        // free name; otherwise the file just created is deleted and the next
                        // number is tried. The document data pointer returned by the lookup is
                        // released so its reference is not kept.
                        int hr = rdt.FindAndLockDocument(0, moniker, out pHier, out itemId, out unkDocData, out cookie);
                        if (unkDocData != IntPtr.Zero)
                            Marshal.Release(unkDocData);
                        if (hr >= 0 && (cookie == 0 || cookie == uint.MaxValue))
                            break;
                        DeleteFile(moniker);
                        i++;
                    }
                    // Only the file name becomes the document's display name.
                    newName = System.IO.Path.GetFileName(moniker);
                }
            }

            IDocumentFactory factory = factories[new FactoryKey(providerId, ext)] as IDocumentFactory;
            // Without a registered factory, null is returned and a temp file created above stays
            // until Unload removes the folder.
            if (factory == null)
                return null;
            document = factory.CreateDocument(moniker, view, fCreateNew, hierarchy, item);

            if (newName != null)
            {
                document.Name = newName;
                // The new document is saved to its temp path and then marked new, so a later save
                // goes through Save As and RemoveDocument deletes the temp file.
                document.OnSave(moniker);
                MarkAsNew(document);
            }
        }
        return document;
    }

    protected override Guid RetrieveProvider(string moniker, bool createNew, Guid targetProviderId)
    {
        // For existing documents, a provider recorded by the debug session wins when it is not
        // empty; the cast requires ServiceManager.Debugger to be a VsDebugSessionManager.
        if (!createNew)
        {
            VsDebugSessionManager service = (VsDebugSessionManager)ServiceManager.Debugger;
            Guid providerId = service.GetDocumentProvider(moniker);
            if (providerId != Guid.Empty)
                return providerId;
        }
        return base.RetrieveProvider(moniker, createNew, targetProviderId);
    }
    #endregion

    public override void Unload()
    {
        base.Unload();

        package = null;

        // After the base unload, the whole temp folder is deleted recursively and any error is
        // ignored.
        if (System.IO.Directory.Exists(tempFolder))
        {
            try
            {
                System.IO.Directory.Delete(tempFolder, true);
            }
            catch
            {
            }
        }
    }
}
