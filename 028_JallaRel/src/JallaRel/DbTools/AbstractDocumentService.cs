/*
 * Keeps the open documents in a list, raises their lifecycle events and tracks which one is
 * active, while derived classes create, close and save them. Adding a document starts a watch on
 * its file. Removing one raises DocumentClosed, clears the active document once the list is empty
 * and ends the watch. File change notifications for files of open documents go into one shared
 * list, which a single running handler drains while it asks per file whether to reload. The
 * SaveOptions overloads turn flags into calls on the abstract SaveChanges and prompt forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	//-------------------------------------------------------------------------
    internal abstract class AbstractDocumentService : CollectionBase, IDocumentService
	{
		#region Constructor
		/// <summary>
		/// Every change reported by the file change service runs FileChangeFileChanged for as long
		/// as the service exists; that handler ignores files that no open document uses.
		/// </summary>
		public AbstractDocumentService()
		{
            ServiceManager.FileChange.FileChanged += FileChangeFileChanged;
        }
		#endregion

		#region Destructor
		public virtual void Unload()
		{
		}
		#endregion

		#region Protected methods
		//---------------------------------------------------------------------
		protected virtual Guid RetrieveProvider(
			string moniker, bool createNew, Guid targetProviderId) {

			// Only an existing .qry file is read for its provider, and EndsWith is case-sensitive,
			// so '.QRY' skips this check. The root must hold Sql and Properties/DatabaseProvider
			// elements. Example: target Guid.Empty and a file naming provider X makes X the
			// target; a target Y that differs from X throws UnknownProvider.
			if (!createNew && moniker.EndsWith(".qry")) {
				XmlDocument doc = new XmlDocument();
				try {
					doc.Load(moniker);
				}
				catch (XmlException e) {
					throw new DbToolsException(SR.SqlDocument_WrongFileFormat, e);
				}

				XmlElement root = doc.DocumentElement;
				XmlElement el = root["Sql"];
				if (el == null)
					throw new SystemException(SR.SqlDocument_WrongFileFormat);

				el = root["Properties"];
				if (el == null)
					throw new SystemException(SR.SqlDocument_WrongFileFormat);
				el = el["DatabaseProvider"];
				if (el == null)
					throw new SystemException(SR.SqlDocument_WrongFileFormat);

				Guid provider = Guid.Empty;
				try {
					// Any text that doesn't parse as a Guid is reported as an unknown provider,
					// not as a format error.
					provider = new Guid(el.InnerText);
				}
				catch {
					throw new DbToolsException(SR.UnknownProvider);
				}
				if (targetProviderId != Guid.Empty && provider != targetProviderId)
					throw new DbToolsException(SR.UnknownProvider);
				targetProviderId = provider;
			}

			IDatabaseProvider dbProvider = null;
			// A known id must be registered in the provider list; with no id, neither passed in
			// nor read from the file, the user picks a provider in a dialog.
			if (targetProviderId != Guid.Empty) {
				dbProvider = ServiceManager.Providers[targetProviderId];
				if (dbProvider == null)
					throw new DbToolsException(SR.UnknownProvider);
			}
			else
				dbProvider = ProviderSelectionDialog.GetProvider();

			targetProviderId = dbProvider.Guid;

			return targetProviderId;
		}

		//---------------------------------------------------------------------
		protected void OnActiveDocumentChanged(EventArgs e)
		{
			if (ActiveDocumentChanged != null)
				ActiveDocumentChanged(this, e);
		}

		//---------------------------------------------------------------------
		protected void OnDocumentClosing(CancelDocumentEventArgs e)
		{
			if (DocumentClosing != null)
				DocumentClosing(this, e);
		}
		#endregion

		#region Public properties
		#region Indexer
		//---------------------------------------------------------------------
		public virtual IDocument this[int index]
		{
			get { return (IDocument)List[index]; }
		}
		#endregion

		#region ActiveDocument
		public virtual IDocument ActiveDocument
		{
			get { return activeDocument; }
			set
			{
				// While updateCount is above zero, the value is only remembered in
				// delayedActiveDocument and no events fire; SetActiveDocument clears that pending
				// value when it runs.
				if (updateCount > 0)
				{
					delayedActiveDocument = value;
				}
				else
				{
					SetActiveDocument(value);
				}
			}
		}
		#endregion
		#endregion

		#region Events
		//---------------------------------------------------------------------
		public event EventHandler ActiveDocumentChanged;
		//---------------------------------------------------------------------
		public event DocumentEventHandler DocumentActivated;
		//---------------------------------------------------------------------
		public event DocumentEventHandler DocumentClosing;
		//---------------------------------------------------------------------
		public event DocumentEventHandler DocumentClosed;
		//---------------------------------------------------------------------
		public event DocumentEventHandler DocumentDeactivated;
		//---------------------------------------------------------------------
		public event DocumentSavedEventHandler DocumentSaved;
		//---------------------------------------------------------------------
		public event DocumentEventHandler DocumentChanged;
		#endregion

		#region Public methods

		#region Abstract methods
		//---------------------------------------------------------------------
		public abstract bool CloseDocument(IDocument document, SaveChanges saveChanges);
		//---------------------------------------------------------------------
		public abstract bool CloseDocuments(IList documents, SaveChanges saveChanges);
		//---------------------------------------------------------------------
		public abstract bool SaveDocument(IDocument document, bool prompt, string newFileName);
		//---------------------------------------------------------------------
		public abstract bool SaveDocuments(IList documents);
		//---------------------------------------------------------------------
		public abstract IDocument CreateDocument(string moniker, Guid provider, string view,
			bool createNew, IHierarchy hierarchy, INode item);
		//---------------------------------------------------------------------
		public abstract void RegisterDocumentFactory(IDocumentFactory factory);
		#endregion
		//---------------------------------------------------------------------
		public bool CloseDocuments(IList documents, SaveOptions options)
		{
			// Discarding wins over forcing: NoSave or DiscardChanges closes without saving even
			// when Force is also set, Force alone saves without asking, and no flag prompts per
			// document.
			if ((options & SaveOptions.NoSave) != 0 || (options & SaveOptions.DiscardChanges) != 0)
				return CloseDocuments(documents, SaveChanges.No);
			return CloseDocuments(documents, (options & SaveOptions.Force) != 0 ? SaveChanges.Yes : SaveChanges.Prompt);
		}
		//---------------------------------------------------------------------
		public IDocument CreateDocument(string moniker, string view, Guid provider,
			bool createNew, IHierarchy hierarchy, INode item)
		{
			return CreateDocument(moniker, provider, view, createNew, hierarchy, item);
		}
		//---------------------------------------------------------------------
		public void NotifyDocumentChanged(IDocument document, bool saved)
		{
			// A saved document raises DocumentSaved with its current moniker as both old and new
			// name; any other change raises DocumentChanged.
			if (saved)
				OnDocumentSaved(new DocumentSavedEventArgs(document, document.Moniker, document.Moniker));
			else
				OnDocumentChanged(new DocumentEventArgs(document));
		}
		//---------------------------------------------------------------------
		public bool SaveDocument(IDocument document, SaveOptions options, string newFileName)
		{
			// Returns true without saving for NoSave, or for an unmodified document when neither
			// Force nor SaveAs is set. SaveAs becomes the prompt argument, so an unmodified
			// document with Force alone is saved with prompt false.
			if ((options & SaveOptions.NoSave) != 0 || (!document.Modified && (options & (SaveOptions.Force | SaveOptions.SaveAs)) == 0))
				return true;
			return SaveDocument(document, (options & SaveOptions.SaveAs) != 0, newFileName);
		}
		//---------------------------------------------------------------------
		public bool SaveDocuments(IList documents, SaveOptions options)
		{
			// Stops at the first failed save and returns false, and documents saved before it stay
			// saved; an empty list returns true.
			foreach (IDocument document in documents)
				if (!SaveDocument(document, options, null))
					return false;
			return true;
		}
		//---------------------------------------------------------------------
		public virtual int Add(IDocument document)
		{
			return List.Add(document);
		}

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		public virtual int Remove(IDocument document)
		{
			// Matches by reference and removes only the first match; RemoveAt makes CollectionBase
			// call OnRemoveComplete, which raises DocumentClosed. Returns 0 on success, not the
			// index, and -1 when the document isn't found.
			for (int i = 0; i < Count; i++)
			{
				if (this[i] == document)
				{
					RemoveAt(i);
					return 0;
				}
			}
			return -1;
		}

		//---------------------------------------------------------------------
		public IDocument FindDocument(string moniker)
		{
			// The first document whose moniker matches wins. Case is ignored only when the given
			// moniker is file-based, that is, when it doesn't end with ')'.
			if (moniker == null || moniker == string.Empty)
				return null;

			foreach (IDocument document in List)
			{
				if (DocumentUtils.CompareMonikers(moniker, document.Moniker))
					return document;
			}
			return null;
		}

		//---------------------------------------------------------------------
		public void OnDocumentActivated(DocumentEventArgs e)
		{
			if (DocumentActivated != null)
				DocumentActivated(this, e);
		}

		//---------------------------------------------------------------------
		public void OnDocumentClosed(DocumentEventArgs e)
		{
			if (DocumentClosed != null)
				DocumentClosed(this, e);
		}

		//---------------------------------------------------------------------
		public void OnDocumentDeactivated(DocumentEventArgs e)
		{
			if (DocumentDeactivated != null)
				DocumentDeactivated(this, e);
		}

		//---------------------------------------------------------------------
		public void OnDocumentSaved(DocumentSavedEventArgs e)
		{
			if (DocumentSaved != null)
				DocumentSaved(this, e);
		}

		//---------------------------------------------------------------------
		public void OnDocumentChanged(DocumentEventArgs e)
		{
			if (DocumentChanged != null)
				DocumentChanged(this, e);
		}

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		protected override void OnInsertComplete(int index, object value)
		{
			// A new document has no file on disk yet, so only documents that aren't new get a file
			// watch.
			IDocument document = (IDocument)value;
			if (document != null && !document.IsNew)
				ServiceManager.FileChange.AddFile(document.FileName);
		}

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		protected override void OnRemoveComplete(int index, object value)
		{
			IDocument document = (IDocument) value;
			OnDocumentClosed(new DocumentEventArgs(document));

			if (Count == 0)
			{
                // Active document and window are cleared only after the last document goes. Closed
                // handlers run before this reset and before the file watch is removed.
                // The window service drops its active window itself when that window closes.
                ActiveDocument = null;
			}

			ServiceManager.PropertyBrowser.UpdateSelectedObject();

			if (document != null && !document.IsNew)
				ServiceManager.FileChange.RemoveFile(document.FileName);
		}

		//-------------------------------------------------------------------------
        protected void SetActiveDocument(IDocument value)
        {
            // Assigning the same document again raises nothing. The field changes before
            // DocumentDeactivated fires, so its handlers already read the new ActiveDocument;
            // ActiveDocumentChanged comes last, after the pending delayed value is dropped.
            if (activeDocument != value)
            {
                IDocument oldValue = activeDocument;
                activeDocument = value;

                // Looses the old one...
                if (oldValue != null)
                    OnDocumentDeactivated(new DocumentEventArgs(oldValue));

                // Set the new active document
                if (activeDocument != null)
                    OnDocumentActivated(new DocumentEventArgs(activeDocument));

                delayedActiveDocument = null;
                OnActiveDocumentChanged(EventArgs.Empty);
            }
        }

        //---------------------------------------------------------------------
		private const int YesButtonIndex = 0;
		/// <summary>
		/// These indices must follow the order of buttonStrings. Its fourth entry, no to all, has
		/// index 3 and no constant, and the handler's switch has no case for it.
		/// </summary>
		private const int YesToAllButtonIndex = 1;
		private const int NoButtonIndex = 2;

		//---------------------------------------------------------------------
		private string[] buttonStrings = 
			new string[] 
			{
				GlossaryRes.YesButton,
				SR.YesToAllButton,
				GlossaryRes.NoButton,
				SR.NoToAllButton
			};

		//---------------------------------------------------------------------
		private ArrayList pendingFileEvents = new ArrayList();

		//---------------------------------------------------------------------
        //---------------------------------------------------------------------
        private void FileChangeFileChanged(object sender, System.IO.FileSystemEventArgs e)
        {
			// The path is compared with each open document's FileName, ignoring case.
			bool found = false;

			foreach (IDocument doc in this)
			{
				if (String.Compare(doc.FileName, e.FullPath, true) == 0)
				{
					found = true;
					break;
				}
			}
			if (!found)
				return;

            // While processing code in this handler, an external process
			// is sending 'FileChange' notifications. These notification may be
			// buffered to be processed latter. Therefore, when we are in the
			// middle of this code (flag p_isModifiedExternally==true), we
			// remove files at the end of his list while we are processing them.
			// This guaranties that lastest notifications are processed.
            pendingFileEvents.Add(e);

			// A call that arrives while a drain is running only leaves its event in the list, and
			// the running loop picks it up because p_modifiedFiles wraps that same list.
			if (p_isModifiedExternally)
				return;

			try
			{
				p_isModifiedExternally = true;

				// ArrayList.Synchronized returns a wrapper over pendingFileEvents, not a copy, and
				// the wrapper is created once and then reused.
				if (p_modifiedFiles == null)
					p_modifiedFiles = ArrayList.Synchronized(pendingFileEvents);

				// Suspend modal dialog to avoid multiple dialogs appearing.
				int result = NoButtonIndex;
				// result carries the last answer from file to file. After Yes or No the next file
				// is asked again with that answer as the default; after yes to all each later file
				// reloads without a dialog; after no to all (3) no case matches, so later files
				// are only dequeued. Example: answering No, then yes to all for three queued files
				// leaves file one as it is, reloads file two and reloads file three without
				// asking.
				while (p_modifiedFiles.Count > 0)
				{
					try
					{
						FileSystemEventArgs fileEvent = (FileSystemEventArgs)p_modifiedFiles[0];
						// A null entry still leaves the queue through the finally block, so
						// continue can't spin on it.
						if (fileEvent == null)
							continue;

						switch (result)
						{
							case YesButtonIndex:
							case NoButtonIndex:
								result = FileChangeMessageBox(fileEvent.FullPath, result);
								if (result == YesButtonIndex || result == YesToAllButtonIndex)
									FileChangeReload(fileEvent.FullPath);
								break;
							case YesToAllButtonIndex:
								FileChangeReload(fileEvent.FullPath);
								break;
						}
					}
					finally
					{
						// Dequeuing in finally keeps the loop moving. An exception from the dialog
						// or a reload still ends the loop, and entries left in the list wait for
						// the next change event.
						p_modifiedFiles.RemoveAt(0);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				p_isModifiedExternally = false;
			}
        }

		//---------------------------------------------------------------------
		private int FileChangeMessageBox(string fileName, int defaultResult)
		{
			// The prompt is the path, a blank line, then the outside-modification and reload
			// texts, with the previous answer as the default button.
			StringBuilder sb = new StringBuilder(fileName);
			sb.Append(Environment.NewLine).Append(Environment.NewLine);
			sb.Append(SR.OutsideEditorFileModification);
			sb.Append(Environment.NewLine);
			sb.Append(SR.ReloadQuestion);
			return ServiceManager.Messages.ShowCustomMessage(null, sb.ToString(),
				ServiceManager.Messages.DefaultCaption, buttonStrings,
				defaultResult, NoButtonIndex, MessageBoxIcon.Question);
		}

		//---------------------------------------------------------------------
		private void FileChangeReload(string fileName)
		{
			// Reloads every document on that file from its own FileName; a failed load is
			// swallowed and the remaining documents are still tried.
			for (int i = 0; i < Count; i++)
			{
				IDocument doc = this[i];
				if (doc != null && String.Compare(doc.FileName, fileName, true) == 0) {
					try {
						doc.Load(doc.FileName);
					}
					catch (Exception) {
					}
				}
			}
		}
		#endregion

		#region Protected fields
		protected IDocument activeDocument;
		protected IDocument delayedActiveDocument;
		protected int updateCount;
		/// <summary>
		/// True while a drain runs; it is cleared in finally so that a later notification can start
		/// a new drain.
		/// </summary>
		private bool p_isModifiedExternally;
		private ArrayList p_modifiedFiles;
		#endregion
    }
}
