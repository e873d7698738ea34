/*
 * Keeps the open documents: it creates them through factories keyed by provider and extension,
 * saves them after read-only, debugger and locked-project checks, and closes them singly or in
 * batches with an optional save prompt. Closing and batch saving share the private CloseDocuments
 * helper, which brackets its work with BeginUpdate/EndUpdate so the active document is restored
 * once at the end. Save As runs through GetSaveFileName, whose FileOk handler fixes the extension
 * and rejects read-only or already-open targets. Find/replace walks the documents as a ring
 * through GetSearchTarget and GetNextTarget, which share findDocument and lastFindDocument.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Serve as document service.
    /// </summary>
    internal class DocumentService : AbstractDocumentService, ITextSearchProvider
    {
        /// <summary>
        /// Hashtable key for documentFactories; as a struct it uses value equality over both
        /// fields, so two keys match only when the Guid and the extension string are both equal.
        /// </summary>
        struct FactoryId
        {
            public Guid Guid;
            /// <summary>
            /// Private, but still compared by the struct's default Equals and GetHashCode, so it
            /// takes part in every factory lookup.
            /// </summary>
            string extension;

            public FactoryId(Guid guid, string extension)
            {
                this.Guid = guid;
                this.extension = extension;
            }
        }

        #region Private consts

        /// <summary>
        /// Order matters: position i here matches filter i+1 in the save dialog's Filter string,
        /// and one past the end is the any-file filter.
        /// </summary>
        private static readonly string[] extensions = new String[] { ".sql", ".qry", ".txt", ".xml" };
        #endregion

        #region Private fields
        private IDocumentFactory defaultFactory;
        /// <summary>
        /// Maps FactoryId to IDocumentFactory; Hashtable.Add throws on a duplicate key, so each
        /// provider/extension pair can be registered once.
        /// </summary>
        private Hashtable documentFactories = new Hashtable();
        /// <summary>
        /// Set only while the Save As dialog is open, so SaveDialog_FileOk can tell the document
        /// being saved from other open documents with the same file name.
        /// </summary>
        IDocument savingDocument = null;
        /// <summary>
        /// Document whose search target was handed out last; GetNextTarget starts after it and
        /// clears it to null when the ring is finished.
        /// </summary>
        IDocument findDocument = null;
        /// <summary>
        /// Document where the current search began; GetNextTarget stops when it comes round to it
        /// again.
        /// </summary>
        IDocument lastFindDocument = null;
        /// <summary>
        /// True only inside Close, so GetSearchTarget does not fall back to the active document
        /// while a document is being torn down.
        /// </summary>
        bool closingAll = false;
        #endregion

        /// <summary>
        /// Document service constructor.
        /// </summary>
        public DocumentService()
        {
            // The default factory is registered under Guid.Empty for "*", "xml" and "snippet", and
            // is also the last fallback in CreateDocument.
            defaultFactory = new DefaultDocumentFactory(Guid.Empty, "*");
            documentFactories.Add(new FactoryId(Guid.Empty, "*"), defaultFactory);
            documentFactories.Add(new FactoryId(Guid.Empty, "xml"), defaultFactory);
            documentFactories.Add(new FactoryId(Guid.Empty, "snippet"), defaultFactory);
        }

        /// <summary>
        /// The name of the file system through which the Borland IDE reads the documents it is handed
        /// (TextModuleCreator.FileSystem); the older generation's FileSystemServiceHandler serves it as "CRLBFS".
        /// </summary>
        internal string IDString
        {
            get { return "CRLBFS"; }
        }

        #region ITextSearchProvider Members

        public ITextSearchProvider GetSearchTarget()
        {
            // Prefers the active text editor; if it belongs to no document, the active document's
            // view is used instead, unless a Close is in progress.
            ITextSearchProvider target = ServiceManager.TextEditors.ActiveEditor as ITextSearchProvider;
            lastFindDocument = FindReplaceHelper.GetDocument(target as EditorBase);
            if (!closingAll && lastFindDocument == null && activeDocument != null && activeDocument.Window != null)
            {
                target = GetDocumentTarget(activeDocument);
                lastFindDocument = activeDocument;
            }
            // Starts a new ring: GetNextTarget will move on from this document and stop on
            // returning to it.
            findDocument = lastFindDocument;
            if (lastFindDocument != null && target != null)
            {
                return target.GetSearchTarget();
            }
            return null;
        }

        public ITextSearchProvider GetNextTarget()
        {
            IDocument document = findDocument;
            // With fewer than two documents there is nothing to move to; a null findDocument means
            // the previous ring already ended.
            if (Count < 2 || document == null)
                return null;

            bool first = false;
            // Scans to findDocument, then returns the first later document with a search target,
            // wrapping to index 0 at the end. Example with A, B, C and a search begun in B: calls
            // return C, then A, then null on reaching B again.
            for (int i = 0; i < Count; i++)
            {
                IDocument doc = this[i];
                if (first)
                {
                    bool lastDoc = doc == lastFindDocument;
                    ITextSearchProvider target = lastDoc ? null : GetDocumentTarget(doc);
                    // On reaching the start document, findDocument becomes null, so later calls
                    // return null until GetSearchTarget starts a new ring.
                    findDocument = target != null ? doc : null;
                    if (target != null || lastDoc)
                        return target;
                }
                else
                {
                    first = doc == document;
                }
                // Wraps to the start; the loop's i++ turns -1 into 0.
                if (i == Count - 1)
                    i = -1;
            }
            return null;
        }

        private ITextSearchProvider GetDocumentTarget(IDocument document)
        {
            if (document == null)
                return null;

            // Asks the document window's active view control for its own target; views that are
            // not search providers yield null.
            ITextSearchProvider target = document.Window.ActiveView.Control as ITextSearchProvider;
            if (target != null)
                return target.GetSearchTarget();
            return null;
        }
        #endregion

        #region IDocumentService Members

        public bool CloseAll(SaveChanges saveChanges)
        {
            if (Count > 0)
            {
                // Copies the list first because Close removes each document from it during the
                // loop.
                IDocument[] docs = new IDocument[List.Count];
                List.CopyTo(docs, 0);
                CloseDocuments(docs, saveChanges);
            }
            // False when any document stayed open, for example because a closing handler
            // cancelled.
            return Count == 0;
        }

        public override bool CloseDocument(JallaRel.DbTools.IDocument document, SaveChanges saveChanges)
        {
            // Prompting is done by the batch helper, so a single document gets the same dialog as
            // a group.
            if (saveChanges == SaveChanges.Prompt)
                return CloseDocuments(new IDocument[] { document }, saveChanges, true);

            if (saveChanges == SaveChanges.Yes)
            {
                if (!SaveDocument(document, false, null))
                    return false;
            }

            try
            {
                // Close throws OperationAbortedException when a handler or the document vetoes;
                // that veto becomes a false result.
                Close(document);
                return true;
            }
            catch (OperationAbortedException)
            {
                return false;
            }
        }

        public override bool CloseDocuments(IList documents, SaveChanges saveChanges)
        {
            return CloseDocuments(documents, saveChanges, true);
        }

        /// <summary>
        /// Returns true without writing when the document is unmodified and no prompt is asked for.
        /// </summary>
        public override bool SaveDocument(JallaRel.DbTools.IDocument document, bool prompt, string newFileName)
        {
            // Save if modified or need prompt
            if (document.Modified || prompt)
            {
                // If can not save, prompt user with SaveAs dialog box
                if (!document.Virtual && !prompt && document.FileName != string.Empty && !File.Exists(document.FileName))
                {
                    // The file vanished from disk, so this becomes a Save As whose dialog is
                    // seeded with the bare file name.
                    prompt = true;
                    newFileName = Path.GetFileName(document.FileName);
                }

                return DoSaveDocument(document, prompt, newFileName);
            }
            return true;
        }

        public bool SaveDocumentAs(IDocument document, bool prompt, string newFileName)
        {
            return DoSaveDocument(document, prompt, newFileName);
        }

        private bool DoSaveDocument(IDocument document, bool prompt, string newFileName)
        {
            // Items of a locked current project are not saved; an error is shown and false
            // returned.
            if (ServiceManager.ProjectManager.CurrentProject != null &&
                ServiceManager.ProjectManager.CurrentProject.IsLocked &&
                document.Hierarchy == ServiceManager.ProjectManager.CurrentProject &&
                document.Item != null)
            {
                ServiceManager.Messages.ShowError(ServiceManager.MainWindow,
                    SR.AvoidSaveDuringDeploy);
                return false;
            }

            bool hasDebugSession = false;
            IDebuggerService debugger = null;
            if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
            {
                debugger = ServiceManager.Debugger;
                hasDebugSession = debugger.HasDebugSession;
            }

            // Saving a document that an active debug session uses requires ending that session;
            // declining cancels the save.
            if (hasDebugSession && debugger.IsDocumentDebugging(document.Moniker) && !document.IsNew)
            {
                if (ServiceManager.Messages.AskQuestion(null, SR.TerminateDebugForSave))
                    debugger.TerminateDebugSession(false);
                else
                    return false;
            }

            bool hasFileName = document.FileName != string.Empty;

            // Can't save without filename
            if (prompt && !hasFileName)
                return false;

            // Remember orginals
            string moniker = document.Moniker;
            // Stays null unless a new name is applied, so the cancel and error paths restore the
            // old name only when one was replaced.
            string oldFileName = null;

            // Try to set new filename
            if (newFileName != null && newFileName != "")
            {
                oldFileName = document.FileName;
                document.FileName = newFileName;
            }

            // Kept from before the save; document.IsNew is read again after OnSave, while this
            // still holds the value from before it.
            bool isNew = document.IsNew;

            // For an existing file, a plain save mutes change notifications for the file it is
            // about to write, while Save As drops the watch because the name may change; the block
            // after OnSave adds the new name or unmutes.
            if (!document.IsNew)
            {
                if (!prompt)
                    ServiceManager.FileChange.IgnoreFile(document.FileName, true);
                else
                    ServiceManager.FileChange.RemoveFile(document.FileName);
            }

            try
            {
                // Check readonly
                if (!prompt)
                {
                    if (!document.IsNew && document.FileName != string.Empty && File.Exists(document.FileName))
                    {
                        FileAttributes attr = File.GetAttributes(document.FileName);
                        // Refreshes ReadOnly from the file attributes, so a flag cleared or set
                        // outside the editor is seen here.
                        document.ReadOnly = (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    }
                    if (document.ReadOnly)
                    {
                        bool canSave = true;
                        string message = String.Format(SR.Document_ReadOnly, document.Name) + Environment.NewLine + Environment.NewLine +
                            String.Format(SR.Document_SaveasOverwrite, Application.SafeTopLevelCaptionFormat);
                        // Offers Save As (0), Overwrite (1) or Cancel (2); -1 is handled with
                        // Cancel.
                        int result = ServiceManager.Messages.ShowCustomMessage(null, message,
                            SR.SaveReadOnlyFile, CommonHelpKeywords.SaveReadOnly,
                            new string[] { SR.SaveAsButton, SR.OverwriteButton, SR.CancelButton },
                            0, 2, MessageBoxIcon.Warning);
                        // Unmutes the watcher before the nested SaveDocument call, which does its
                        // own watcher handling.
                        if (!document.IsNew)
                            ServiceManager.FileChange.IgnoreFile(document.FileName, false);
                        switch (result)
                        {
                            case 0:
                                // The nested call does the real save, and its result is returned
                                // straight away, skipping OnSave and the DocumentSaved event
                                // below.
                                canSave = SaveDocument(document, true, newFileName);
                                break;
                            case 1:
                                try
                                {
                                    // Clears the attribute on disk, then saves normally; any
                                    // failure here turns into false.
                                    FileUtils.ClearReadOnlyAttribute(document.FileName);
                                    document.ReadOnly = false;
                                    canSave = SaveDocument(document, false, newFileName);
                                }
                                catch (Exception)
                                {
                                    canSave = false;
                                }
                                break;
                            case -1:
                            case 2:
                                canSave = false;
                                break;
                        }
                        return canSave;
                    }
                }

                if (hasFileName)
                {
                    // New documents and Save As go through the dialog; an empty returned name
                    // means the user cancelled.
                    if (isNew || prompt)
                    {
                        string filename = GetSaveFileName(document);
                        if (filename != "")
                        {
                            ((Document)document).OnSave(filename);
                        }
                        else // User cancelled save-as
                        {
                            if (oldFileName != null)
                                document.FileName = oldFileName;
                            return false;
                        }
                    }
                    else
                    {
                        ((Document)document).OnSave("");
                    }
                }
                else
                    ((Document)document).OnSave("");

                // After a Save As or first save, the file is watched under its new name; otherwise
                // the mute set before saving is lifted.
                if (!document.IsNew)
                {
                    if (prompt || isNew)
                        ServiceManager.FileChange.AddFile(document.FileName);
                    else
                        ServiceManager.FileChange.IgnoreFile(document.FileName, false);
                }

                // Carries the moniker from before and after the save, so listeners can follow a
                // rename.
                OnDocumentSaved(new DocumentSavedEventArgs(document, moniker, document.Moniker));
            }
            catch (Exception ex)
            {
                // Any failure, including the casts to Document above, is reported here, and a
                // replaced file name is put back.
                ServiceManager.HandleException(null, ex);
                if (oldFileName != null)
                    document.FileName = oldFileName;
                return false;
            }
            return true;
        }

        public override void RegisterDocumentFactory(IDocumentFactory factory)
        {
            // Casts to DefaultDocumentFactory to read Provider and Extension, so any other factory
            // type throws here.
            DefaultDocumentFactory defaultFactory = (DefaultDocumentFactory)factory;
            documentFactories.Add(new FactoryId(defaultFactory.Provider, defaultFactory.Extension), factory);
        }

        public override IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew,
            IHierarchy hierarchy, INode item)
        {
            // if document is already exist in docmuent service return it
            IDocument doc = FindDocument(moniker);
            if (doc != null)
            {
                // An already open document is returned as is; if it has a window and the requested
                // view exists, that view is made active.
                if (doc.Window != null)
                {
                    IDocumentView docView = doc.Views[view];
                    if (docView != null)
                        doc.Window.ActiveView = docView;
                }
                return doc;
            }

            provider = RetrieveProvider(moniker, createNew, provider);

            // if we haven't a docmuent already exist find associated docmuent factory
            IDocumentFactory factory = null;
            // Lookup order: exact provider and extension, then Guid.Empty with the same extension,
            // then defaultFactory. Example: a provider with no entry for the extension gets the
            // Guid.Empty entry, and an extension with neither entry gets defaultFactory.
            FactoryId key = new FactoryId(provider, FileUtils.GetExtension(moniker));
            if (documentFactories.ContainsKey(key))
            {
                factory = (IDocumentFactory)documentFactories[key];
            }
            else
            {
                key.Guid = Guid.Empty;
                if (documentFactories.ContainsKey(key))
                {
                    factory = (IDocumentFactory)documentFactories[key];
                }
                else
                {
                    factory = defaultFactory;
                }
            }

            // Without a given hierarchy, one is found from the projects before the factory runs.
            if (hierarchy == null)
                ResolveSource(moniker, ref hierarchy, ref item);

            // Create docmunet
            doc = factory.CreateDocument(moniker, ref view, createNew, hierarchy, item);
            return doc;
        }

        public override void Unload()
        {
            // Closes the find/replace helper before the base unload.
            FindReplaceHelper.Close();
            base.Unload();
        }

        /// <summary>
        /// Searches every loaded project for the moniker when no item is given. If none has it, the
        /// current project becomes the hierarchy even when its lookup returns null; otherwise the
        /// item's parent hierarchy is used. With no item and no current project, hierarchy is left
        /// as it was.
        /// </summary>
        private void ResolveSource(string moniker, ref IHierarchy hierarchy, ref INode item)
        {
            // Try to resolve source file
            if (item == null)
            {
                if (ServiceManager.ProjectManager.Projects != null)
                {
                    foreach (IProject project in ServiceManager.ProjectManager.Projects)
                    {
                        if (project != null)
                        {
                            item = project.GetFileByMoniker(moniker, false);
                            if (item != null)
                                break;
                        }
                    }
                }
            }
            if (item == null && ServiceManager.ProjectManager.CurrentProject != null)
            {
                hierarchy = ServiceManager.ProjectManager.CurrentProject;
                item = ServiceManager.ProjectManager.CurrentProject.GetFileByMoniker(moniker, false);
            }
            else
            {
                if (item != null)
                    hierarchy = item.ParentHierarchy;
            }
        }

        private string GetSaveFileName(IDocument document)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // Off because SaveDialog_FileOk asks its own overwrite question after adjusting the
            // extension.
            dlg.OverwritePrompt = false;
            dlg.FileOk += new CancelEventHandler(SaveDialog_FileOk);
            dlg.Filter = SR.SqlFileFilter + "|" + SR.QueryFileFilter + "|" + SR.TextFileFilter
                + "|" + SR.XmlFileFilter + "|" + JallaRel.DbTools.GlossaryRes.AnyFileFilter;
            string directory = Path.GetDirectoryName(document.FileName);
            // Start folder order: the document's own folder, then its project item's folder, then
            // the project folder, then the last folder stored in the registry, then the Personal
            // folder.
            if (directory == "")
            {
                if (document.Hierarchy is IProject && document.Item != null)
                {
                    string projectDir = Path.GetDirectoryName(((IProject)document.Hierarchy).ProjectPath);
                    directory = Path.Combine(projectDir, ((IFileSystemObject)document.Item.ParentNode).Path);
                    if (!Directory.Exists(directory))
                    {
                        directory = projectDir;
                        if (!Directory.Exists(directory))
                            directory = "";
                    }
                }
                if (directory == "")
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(
                        ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\");
                    if (key != null)
                    {
                        directory = key.GetValue("Documents", null) as string;
                        key.Close();
                    }

                    // Directory does not exists
                    if (directory == null || directory == "" || !Directory.Exists(directory))
                        directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }

            // Get filter index
            string ext = Path.GetExtension(document.FileName);
            dlg.InitialDirectory = directory;
            dlg.FileName = document.FileName;
            dlg.AddExtension = false;
            // Picks the filter matching the extension, e.g. ".qry" is index 1, giving FilterIndex
            // 2; unknown extensions select the last, any-file filter.
            int index = Array.IndexOf(extensions, ext);
            if (index >= 0)
            {
                dlg.FilterIndex = index + 1;
            }
            else
            {
                dlg.FilterIndex = extensions.Length + 1;
                dlg.FileName = document.FileName + ext;
                dlg.DefaultExt = "";
                dlg.RestoreDirectory = true;
            }

            // Set just for the modal dialog so FileOk can skip this document in its in-use check.
            savingDocument = document;
            DialogResult result = dlg.ShowDialog(ServiceManager.MainWindow);
            savingDocument = null;
            if (result == DialogResult.OK)
            {
                // Only documents outside a project store the chosen folder as the next default.
                if (!(document.Hierarchy is IProject) || document.Item == null)
                {
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(
                        ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\");
                    if (key != null)
                    {
                        key.SetValue("Documents", Path.GetDirectoryName(dlg.FileName));
                        key.Close();
                    }
                }
                return dlg.FileName;
            }
            return "";
        }

        private void SaveDialog_FileOk(object sender, CancelEventArgs e)
        {
            SaveFileDialog dlg = (SaveFileDialog)sender;
            string fileName = dlg.FileName;

            // For a typed filter the extension is forced to match: with .sql, "report" becomes
            // "report.sql", "report.qry" becomes "report.sql", and "report.bak" becomes
            // "report.bak.sql".
            if (dlg.FilterIndex <= extensions.Length)
            {
                string ext = extensions[dlg.FilterIndex - 1];
                string old = Path.GetExtension(fileName).ToLower();
                if (MiscUtils.IsEmpty(old))
                    fileName += ext;
                else if (ext != old)
                {
                    if (Array.IndexOf(extensions, old) >= 0)
                        fileName = fileName.Substring(0, fileName.Length - old.Length) + ext;
                    else
                        fileName += ext;
                }
                // Written back so the dialog returns the adjusted name.
                dlg.FileName = fileName;
            }

            bool exists = File.Exists(fileName);

            if (exists)
            {
                FileAttributes attr = File.GetAttributes(fileName);
                // Setting e.Cancel keeps the dialog open so another name can be chosen.
                if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    ServiceManager.Messages.ShowWarning(null, SR.CannotSaveReadOnlyFile, fileName);
                    e.Cancel = true;
                    return;
                }
            }

            foreach (IDocument doc in this)
            {
                // Case-insensitive match against the other open documents; saving onto a file
                // already open elsewhere is refused.
                if (doc != savingDocument && string.Compare(doc.FileName, fileName, true) == 0)
                {
                    ServiceManager.Messages.ShowWarning(null, SR.FileInUse);
                    e.Cancel = true;
                    return;
                }
            }

            // Asks before overwriting only when the file exists; declining keeps the dialog open.
            e.Cancel = exists && !ServiceManager.Messages.AskQuestionFormatted(null,
                SR.AskFileOverwrite, fileName);
        }

        public override bool SaveDocuments(IList documents)
        {
            // Saves each given document without closing it, stopping at the first failed save.
            return CloseDocuments(documents, SaveChanges.Yes, false);
        }

        /// <summary>
        /// Saves and optionally closes the given documents inside one BeginUpdate/EndUpdate span.
        /// Returns false on the first failed save, a veto while closing, or a cancelled prompt;
        /// documents handled before that point stay saved or closed.
        /// </summary>
        private bool CloseDocuments(IList documents, SaveChanges saveChanges, bool close)
        {
            IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
            int oldCount = Count;
            BeginUpdate();
            try
            {
                if (saveChanges == SaveChanges.Prompt)
                {
                    // Collect modified documents
                    ArrayList modified = null;
                    foreach (IDocument doc in documents)
                    {
                        if (doc.Modified)
                        {
                            if (modified == null)
                                modified = new ArrayList();
                            modified.Add(doc);
                        }
                    }
                    if (modified != null)
                    {
                        SavePromptForm prompt = new SavePromptForm();
                        foreach (IDocument doc in modified)
                        {
                            // Unnamed documents, and new ones whose file name differs from their
                            // display name, are listed by Name; the rest by FileName.
                            if (doc.FileName == "" || (doc.IsNew && Path.GetFileName(doc.FileName) != Path.GetFileName(doc.Name)))
                                prompt.lbxDocuments.Items.Add(doc.Name);
                            else
                                prompt.lbxDocuments.Items.Add(doc.FileName);
                        }
                        DialogResult result = prompt.ShowDialog(ServiceManager.MainWindow);
                        if (result == DialogResult.Cancel)
                            return false;
                        else if (result == DialogResult.Yes && prompt.lbxDocuments.SelectedIndices.Count > 0)
                        {
                            foreach (IDocument doc in documents)
                            {
                                // The list box rows follow the order of modified, so the index in
                                // modified is the document's row.
                                int index = modified.IndexOf(doc);
                                if (index >= 0 && prompt.lbxDocuments.SelectedIndices.Contains(index) &&
                                    !SaveDocument(doc, false, null))

                                    return false;

                                // Closes every passed document here, saving only those checked in
                                // the dialog.
                                if (close)
                                {
                                    try
                                    {
                                        Close(doc);
                                    }
                                    catch (OperationAbortedException)
                                    {
                                        return false;
                                    }
                                }
                            }
                            return true;
                        }
                    }
                }

                // Reached with No, with Yes and nothing selected, or with nothing modified; in the
                // Prompt case this loop closes without saving.
                foreach (IDocument doc in documents)
                {
                    if (saveChanges == SaveChanges.Yes && !SaveDocument(doc, false, null))
                        return false;

                    if (close)
                    {
                        try
                        {
                            Close(doc);
                        }
                        catch (OperationAbortedException)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                // When every passed document closed, so the count dropped by exactly
                // documents.Count, a previously active tool window gets focus back.
                if (activeWindow is IToolWindow && oldCount == Count + documents.Count)
                    activeWindow.Activate();
                EndUpdate();
            }
            return true;
        }

        private void Close(IDocument document)
        {
            // Either a DocumentClosing handler or the document's own OnClosing setting NoSave
            // aborts by throwing OperationAbortedException, which callers turn into false.
            CancelDocumentEventArgs args = new CancelDocumentEventArgs(document);
            OnDocumentClosing(args);
            if (args.Cancel)
                throw new OperationAbortedException();
            SaveOptions options = SaveOptions.None;
            document.OnClosing(ref options);
            if (options == SaveOptions.NoSave)
                throw new OperationAbortedException();
            // Raised for the teardown so GetSearchTarget does not pick this document while it
            // closes; reset in finally.
            closingAll = true;
            try
            {
                document.OnClose();
                document.Window.OnDocumentClosed();
                Remove(document);
                if (document is IDisposable)
                    ((IDisposable)document).Dispose();
            }
            finally
            {
                closingAll = false;
            }
        }

        public bool SaveAll()
        {
            // Saves in list order and stops at the first failure, leaving later documents unsaved.
            for (int i = 0; i < Count; i++)
            {
                if (!SaveDocument(this[i], false, null))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Nestable: the first call stores activeDocument and the matching last EndUpdate restores
        /// it; an extra EndUpdate is ignored.
        /// </summary>
        private void BeginUpdate()
        {
            if (updateCount == 0)
            {
                delayedActiveDocument = activeDocument;
            }
            updateCount++;
        }

        private void EndUpdate()
        {
            if (updateCount > 0)
            {
                updateCount--;
                if (updateCount == 0)
                {
                    SetActiveDocument(delayedActiveDocument);
                }
            }
        }
        #endregion
    }
}
