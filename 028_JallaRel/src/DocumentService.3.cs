/*
 * Implements the document service for a Visual Studio package on top of the shared document
 * collection. Documents come from factories registered per database provider GUID and lowercase
 * extension; opening resolves the provider from a .qry file's XML, the caller's GUID or a user
 * selection, and new paths carrying a <name> placeholder get counter-based names. Closing goes
 * through the window frame and then ReleaseDocument, which detaches the window, removes the
 * document from the collection and disposes it. Saving uses the shell's save API and renames the
 * running document table entry when the moniker changes, while SaveDocumentToPath pauses file
 * watching around a direct save.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

internal class DocumentService : DocumentEvents, IService
{
	/// <summary>
	/// The two built-in name generators are keyed by each extension resource minus its first
	/// character, and CreateDocument finds them only if its extension lookup yields the same key.
	/// The open-document service is fetched by GUID and is null if the package does not supply it.
	/// </summary>
	public DocumentService(DbToolsPackage package) : base()
	{
		m_Package = package;
        m_Ui = new DocumentHierarchy(package);
		m_Factories = new System.Collections.Hashtable();

		m_CreationNames = new System.Collections.Hashtable();
		m_CreationNames.Add(Resources.QueryExtension.Substring(1), new NameGenerator(Resources.NewQueryDocumentName));
		m_CreationNames.Add(Resources.SqlExtension.Substring(1), new NameGenerator(Resources.NewSqlDocumentName));

        m_OpenPersistence = package.GetService(typeof(SVsUIShellOpenDocument).GUID) as IVsUIShellOpenDocument;
	}

	public static bool HasFileName(IDocument document)
	{
		if (document != null && document.FileName != null && document.FileName != string.Empty)
			return true;
		return false;
	}

	/// <summary>
	/// A name ending in a closing parenthesis, such as "Query (server)", is not treated as a file
	/// path, so no extension is taken from it; null counts as plain.
	/// </summary>
	public static bool IsPlainPath(string fileName)
	{
		if (fileName != null && 
            fileName.EndsWith(")"))
			return false;
		return true;
	}

	public static string GetMonikerOrEmpty(IDocument document)
	{
		if (document == null)
			return string.Empty;
        return document.Moniker;
	}

    #region implement IService

    /// <summary>
    /// Returns the hierarchy and item id that stand for the document, creating and adding a DocData
    /// wired to it when the hierarchy has none for its moniker. For a null document the outputs are
    /// null and the nil item id, and E_INVALIDARG is returned.
    /// </summary>
    public int GetDocumentHierarchy(IDocument document, out IVsUIHierarchy docHier, out uint itemid)
    {
        docHier = null;
        itemid = unchecked((uint)VSConstants.VSITEMID_NIL);
        if (document == null)
        {
            return VSConstants.E_INVALIDARG;
        }

        m_Ui.InitDocData(true);
        UIHierarchy h = m_Ui;
        IDocData o = m_Ui.GetDocData(GetMonikerOrEmpty(document));
        if (null == o)
        {
            o = new DocData(GetMonikerOrEmpty(document));
            ((o as DocData)).WireCurrentDocument(document);
            h.Add(o);
        }
        docHier = h;
        itemid = o.ItemId;
        return VSConstants.S_OK;
    }

    /// <summary>
    /// Adds the document only when it is not already in the collection, so repeated calls add it
    /// once; adding triggers OnInsertComplete and the file watch.
    /// </summary>
    public int TrackDocument(IDocument document, IVsHierarchy pUIH, uint itemid)
    {
        if (null != document && false == List.Contains(document))
        {
            List.Add(document);
        }
        return VSConstants.S_OK;
    }

    /// <summary>
    /// Tears down in a fixed order: the document is notified, its window is removed from the window
    /// list and detached, and only then is it removed from the collection, which raises
    /// DocumentClosed, and disposed. Failures in removal or disposal are swallowed so the release
    /// still returns S_OK. The document must be non-null with a DocumentWindow.
    /// </summary>
    public int ReleaseDocument(IDocument document)
    {
        document.OnClose();

        DocumentWindow curWindow = (DocumentWindow)document.Window;
        ((WindowListBase)(ServiceManager.Windows)).RemoveWindow(curWindow);

        document.Window = null;
        try
        {
            if (List.Contains(document))
            {
                List.Remove(document);
                ((IDisposable)(document)).Dispose();
            }
        }
        catch 
        { 
        }
        return VSConstants.S_OK;
    }

    /// <summary>
    /// Returns true with the existing document when the path is already open. True can also come
    /// back with a null document when no provider is resolved and the user selects none; false
    /// means no factory matched, the factory failed, or reading the file or resolving the provider
    /// threw, in which case the error is shown.
    /// </summary>
    public bool TryOpenDocument(string filePath,
                                Guid provider,
                                bool saved,
                                IHierarchy hierarchy,
                                INode node,
                                out IDocument document)
    {
        document = FindDocument(filePath);
        if (document != null)
            return true;

        document = null;
        string ext = string.Empty;
        if (IsPlainPath(filePath))
        {
            try
            {
                // Lowercased and stripped of dots, so "C:\q\Report.QRY" gives "qry"; a path Path
                // rejects leaves the extension empty.
                ext = Path.GetExtension(filePath).ToLower().Trim(new char[] { '.' });
            }
            catch
            {
                ext = string.Empty;
            }
        }

        string saveAs = string.Empty;
        if (saved)
        {
            // A saved document gets the query save-as format only for qry, and the SQL format for
            // any other extension, including none.
            if (ext == "qry")
            {
                saveAs = GlobalKeys.QuerySaveAsFormat;
            }
            else
            {
                saveAs = GlobalKeys.SqlSaveAsFormat;
            }
        }

        // try open it as a qry file
        try
        {
            IDatabaseProvider dataProvider = null;
            // For an unsaved .qry file the provider is read from the XML: the root must hold a Sql
            // element and Properties/DatabaseProvider, whose text names a registered provider, and
            // a passed provider GUID must match it. Setting XmlResolver to null keeps the loader
            // from fetching external resources referenced by the file.
            if (!saved && ext == "qry")
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filePath);
                XmlElement root = doc.DocumentElement;
                XmlElement xmlQuery = root["Sql"];
                if (xmlQuery == null)
                {
                    throw new SystemException(Resources.DataProviderProp);
                }
                xmlQuery = root["Properties"];
                if (xmlQuery == null)
                {
                    throw new SystemException(Resources.DataProviderProp);
                }
                xmlQuery = xmlQuery["DatabaseProvider"];
                if (xmlQuery == null)
                {
                    throw new SystemException(Resources.DataProviderProp);
                }

                dataProvider = ServiceManager.Providers[xmlQuery.InnerText];
                if (dataProvider == null)
                {
                    throw new SystemException(Resources.UnregisteredDB);
                }
                if (provider != Guid.Empty && dataProvider.Guid != provider)
                {
                    throw new SystemException(Resources.UnregisteredDB);
                }
            }
            else if (provider != Guid.Empty)
            {
                dataProvider = ServiceManager.Providers[provider];
                if (dataProvider == null)
                {
                    throw new SystemException(Resources.UnregisteredDB);
                }
            }

            // With no provider from the file or the caller the user is asked to pick one; a
            // selector failure is only logged and counts as no choice.
            if (dataProvider == null)
            {
                try
                {
                    dataProvider = ProviderSelector.Select();
                }
                catch (Exception ex)
                {
                    ErrorLog.TraceException(ex);
                }
                if (dataProvider == null)
                {
                    return true;
                }
            }

            provider = dataProvider.Guid;
            int dpVersion = dataProvider.Version;
            IDocumentFactory factory = null;
            // FactoryKey compares by value, so the lookup must use the same lowercase extension
            // used at registration; a non-plain path looks up an empty extension.
            factory = this.m_Factories[new FactoryKey(provider, ext)] as IDocumentFactory;
            if (factory != null)
            {
                try
                {
                    document = factory.CreateDocument(filePath, saveAs, saved, hierarchy, node);
                }
                catch (Exception ex)
                {
                    ErrorLog.TraceException(ex);
                    ServiceManager.Messages.ShowError(null, ex);
                }
            }

            if (document == null)
            {
                // not a valid db document
                return false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.TraceException(ex);
            ServiceManager.Messages.ShowError(null, ex);
            return false;
        }

        return true;
    }


    #endregion

    public override IDocument GetActiveDocument()
    {
        return base.GetActiveDocument();
    }

    /// <summary>
    /// Brings the document's frame forward even when the base call only deferred activation,
    /// skipping this when its window is already active.
    /// </summary>
    public override void SetActiveDocument(IDocument value)
    {
        base.SetActiveDocument(value);

        if (value != null)
        {
            DocumentWindow curWindow = (DocumentWindow)value.Window;
            if (curWindow != null && ServiceManager.Windows.ActiveWindow != curWindow)
            {
                curWindow.Frame.Show();
            }
        }
    }

    /// <summary>
    /// Maps the SaveChanges choice onto the frame close flag, with PromptUser and any other value
    /// prompting. If CloseFrame does not return S_OK the document stays open and false is returned;
    /// otherwise it is released.
    /// </summary>
    public override bool CloseDocument(IDocument document, SaveChanges saveChanges)
	{
        if (document == null)
            return false;

        DocumentWindow curWindow = (DocumentWindow)document.Window;
        if (curWindow == null)
            return false;
        
        Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE closeOption;
        switch(saveChanges)
        {
            case SaveChanges.DoNotSave:
                closeOption = __FRAMECLOSE.FRAMECLOSE_NoSave;
                break;
            case SaveChanges.SaveModified:
                closeOption = __FRAMECLOSE.FRAMECLOSE_SaveIfDirty;
                break;
            case SaveChanges.PromptUser:
            default:
                closeOption = __FRAMECLOSE.FRAMECLOSE_PromptSave;
                break;
        }
             
        int result = curWindow.Frame.CloseFrame((uint)closeOption);
        if (result != VSConstants.S_OK)
            return false;
        
         ReleaseDocument(document);
         return true;
	}

	public override bool CloseDocuments(System.Collections.IList documents, SaveChanges saveChanges)
	{
		if (documents == null)
			return false;

		// inversed
		for(int i = documents.Count - 1; i > -1; i--)
		{
            bool ok = CloseDocument((IDocument)documents[i], saveChanges);
			if (!ok)
                return ok;
		}

		return true;
	}

	/// <summary>
	/// A document that is not new and is being debugged is saved only if the user agrees to end the
	/// debug session. A document without a file name, or a virtual one saved without a dialog, is
	/// saved in place through OnSave with an empty path when modified. Otherwise the shell saves
	/// it, with new documents forced into Save As, and a changed moniker is renamed in the running
	/// document table so the shell tracks the new path.
	/// </summary>
	public override bool SaveDocument(IDocument document, bool dialog, string dialogFile)
	{
		if (m_Package == null || document == null)
			return false;

        IDebuggerService debugger = ServiceManager.Debugger;
        if (debugger.HasDebugSession && debugger.IsDocumentDebugging(document.Moniker) && !document.IsNew)
        {
            if (ServiceManager.Messages.AskQuestion(null, Resources.DebugSessionModifiedMessage))
            {
                debugger.TerminateDebugSession();
            }
            else
            {
                return false;
            }
        }

		if (document.FileName == string.Empty || (document.Virtual && dialog == false))
		{
			if (!document.Modified)
				return true;

			try 
			{
				document.OnSave(string.Empty);
				if (document.Window != null)
					((IPersistFileFormat)((DocumentWindow)document.Window).PersistFile).SaveCompleted(string.Empty);
			}
			catch(Exception ex)
			{
				ServiceManager.Output.OutputString("General", ex.Message);
				ServiceManager.Messages.ShowError(null, ex);
				return false;
			}
		}
		else
		{
			DocumentWindow window = (DocumentWindow)document.Window;
			if (window == null)
				return false;

			IVsUIShell uiShell	 = (IVsUIShell)m_Package.GetService(typeof(SVsUIShell), typeof(IVsUIShell));
			if (uiShell == null)
				return false;
            if (document.IsNew)
                dialog = true;

			if (!document.Modified && dialog == false)
				return true;

			string oldFile = document.Moniker;
			string moniker;
            int result;

            uiShell.SaveDocDataToFile(dialog ? VSSAVEFLAGS.VSSAVE_SaveAs : VSSAVEFLAGS.VSSAVE_Save, 
										window.PersistFile, 
										document.FileName,
										out moniker, 
										out result);
			if (result != VSConstants.S_OK)
				return false;
            if (oldFile != moniker)
            {
                IVsRunningDocumentTable runningDocTable = (IVsRunningDocumentTable)m_Package.GetService(typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
                runningDocTable.RenameDocument(oldFile, moniker, new IntPtr(-1), unchecked((uint)VSConstants.VSITEMID_NIL));
            }
		}
		return true;
	}

    /// <summary>
    /// The watch keyed by the current moniker is removed before OnSave and re-added in finally
    /// under the moniker the document has after saving, so it is registered again even when the
    /// save throws. IsInNotify is reset here only on failure.
    /// </summary>
    public bool SaveDocumentToPath(IDocument document, string newFile)
    {
        DocumentWindow curWindow = (DocumentWindow)document.Window;
        if (curWindow == null)
            return false;

        // in order to bypass to much notify, we remove watching before
        // call IDocument.OnSave (Insert File System Watching again)
        string documentKey = GetMonikerOrEmpty(document);
        ServiceManager.FileChange.RemoveFile(documentKey);
        try
        {
            curWindow.IsInNotify = true;
            document.OnSave(newFile);
        }
        catch (Exception ex)
        {
            ErrorLog.TraceException(ex);
            curWindow.IsInNotify = false;
            return false;
        }
        finally
        {
            ServiceManager.FileChange.AddFile(GetMonikerOrEmpty(document));
        }
        return true;
    }

	/// <summary>
	/// Saves from the last document to the first without a dialog and stops at the first failure.
	/// </summary>
	public override bool SaveDocuments(System.Collections.IList documents)
	{
		if (documents == null)
			return false;

		// inversed
		for(int i = documents.Count - 1; i > -1; i--)
		{
            bool ok = SaveDocument((IDocument)documents[i], false, null);
			if (!ok)
				return ok;
		}

		return true;
	}

	/// <summary>
	/// Keys by provider and lowercased extension; Hashtable.Add throws for a second factory with
	/// the same key, and a null factory is ignored.
	/// </summary>
	public override void RegisterDocumentFactory(IDocumentFactory factory)
	{
		if (factory != null)
			m_Factories.Add(new FactoryKey(factory.Provider, factory.Extension.ToLower()), factory);
	}

	/// <summary>
	/// Returns an open document with the same moniker unchanged. For a saved path containing
	/// &lt;name&gt;, every occurrence is replaced by one generated name, from a generator created
	/// on demand with the uppercased extension as base: when the extension comes back as "txt",
	/// names run TXT1, TXT2 and so on. Returns null when no factory is registered for the provider
	/// and extension.
	/// </summary>
	public override IDocument CreateDocument(string filePath, Guid provider, 
											string saveAs, bool saved, IHierarchy hierarchy, 
											INode node)
	{
		IDocument document = FindDocument(filePath);
		if (document == null)
		{
			IDatabaseProvider db = ServiceManager.Providers[provider];
			if (db != null)
			{
				int dpVersion = db.Version;
			}

			string ext = FileUtils.GetExtension(filePath).ToLower();
			if (saved && ext != string.Empty && filePath.IndexOf("<name>") >= 0)
			{
				NameGenerator cname = (NameGenerator)m_CreationNames[ext];
				if (cname == null)
				{
					cname = new NameGenerator(ext.ToUpper());
					m_CreationNames.Add(ext, cname);
				}
				filePath = filePath.Replace("<name>", cname.NextName());
			}

			IDocumentFactory factory = null;
			factory = m_Factories[new FactoryKey(provider, ext)] as IDocumentFactory;
			if (factory == null)
				return null;

			
			document = factory.CreateDocument(filePath, saveAs, saved, hierarchy, node);
		}
		
		if (document == null)
			return null;
		return document;
	}

	/// <summary>
	/// Drops the package, after which SaveDocument returns false, then runs the base unload.
	/// </summary>
	public override void ReleaseServices()
	{
		m_Package = null;
		base.Unload ();
	}

    #region private fields
    private DbToolsPackage m_Package;
    private DocumentHierarchy m_Ui;
    /// <summary>
    /// Factories keyed by FactoryKey, that is provider GUID plus lowercase extension.
    /// </summary>
    private System.Collections.Hashtable m_Factories;
    /// <summary>
    /// Name generators keyed by extension, each counting on its own.
    /// </summary>
    private System.Collections.Hashtable m_CreationNames;
    private IVsUIShellOpenDocument m_OpenPersistence;
    #endregion

    #region child classes
    /// <summary>
    /// Hashtable key combining provider GUID and extension with value equality, so a freshly built
    /// key finds a registered factory.
    /// </summary>
    private class FactoryKey
    {
        public FactoryKey(Guid provider, string extension)
        {
            m_Provider = provider;
            m_Extension = extension;
        }

        public Guid GetProvider()
        {
            return m_Provider;
        }

        public string GetExtension()
        {
            return m_Extension;
        }

        /// <summary>
        /// The extension comparison is ordinal and case-sensitive, which is why callers lowercase
        /// it first.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FactoryKey && ((FactoryKey)obj).m_Provider == m_Provider && ((FactoryKey)obj).m_Extension == m_Extension)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of both hashes; keys that are equal always hash alike, as Equals requires.
            return m_Provider.GetHashCode() ^ m_Extension.GetHashCode();
        }

        public override string ToString()
        {
            // Braced GUID, a colon, then the extension.
            return string.Format("{0}:{1}", m_Provider.ToString("B"), m_Extension);
        }

        private Guid m_Provider;
        private string m_Extension;
    }

    /// <summary>
    /// Produces numbered names from a base: one built with "Query" returns Query1, then Query2 and
    /// so on.
    /// </summary>
    private class NameGenerator
    {
        public NameGenerator(string baseName)
        {
            m_BaseName = baseName;
            m_Counter = 1;
        }

        public string NextName()
        {
            return string.Format("{0}{1}", m_BaseName, m_Counter++);
        }

        private string m_BaseName;
        private int m_Counter;
    }
    #endregion
}
