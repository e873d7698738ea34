/*
 * Keeps the open documents as an ordered list and serves as the base for document services:
 * derived classes create, close and save documents, while this base tracks the active document,
 * raises the document events and keeps ServiceManager.FileChange watching the file names of saved
 * documents in the list. External changes to those files are queued and handled one at a time,
 * asking whether to reload each, and a Yes to all answer carries over to later changes.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

#region Document service

internal abstract class DocumentCollection : CollectionBase, IDocumentService
{
	public DocumentCollection()
	{
		ServiceManager.FileChange.FileChanged += 
			new FileSystemEventHandler(this.OnFileChanged);
	}
	public abstract bool CloseDocument(IDocument document, SaveChanges saveChanges);
	public abstract bool CloseDocuments(IList documents, SaveChanges saveChanges);
	public abstract bool SaveDocument(IDocument document, bool prompt, string newFileName);
	public abstract bool SaveDocuments(IList documents);


	public abstract IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item);

	public abstract void RegisterDocumentFactory(IDocumentFactory factory);

	public virtual void Unload() { }

	public virtual int Add(IDocument document)
	{
		return List.Add(document);
	}

	/// <summary>
	/// Removes only the first entry that is the same object as document and returns 0; returns -1,
	/// changing nothing, when it is not listed.
	/// </summary>
	public virtual int Remove(IDocument document)
	{
		for(int i = 0; i < Count; i++)
		{
			if ((IDocument)this[i] == document)
			{
				RemoveAt(i);
				return 0;
			}
		}
		return - 1;
	}

	#region CollectionBase event handling

	/// <summary>
	/// Only documents whose IsNew is false have their FileName watched, matching the unregistering
	/// in OnRemoveComplete.
	/// </summary>
	protected override void OnInsertComplete(int index, object value)
	{
		IDocument doc = (IDocument)value;
		if (doc != null && !doc.IsNew) 
		{
			ServiceManager.FileChange.AddFile(doc.FileName);
		}	
	}

	/// <summary>
	/// Raises DocumentClosed, and when the list becomes empty clears the active document through
	/// the ActiveDocument setter and clears the window service's active window if it still shows
	/// this document; then refreshes the property browser and stops watching the file.
	/// </summary>
	protected override void OnRemoveComplete(int index, object value)
	{
		IDocument doc = value as IDocument;
		
		this.OnDocumentClosed(new DocumentEventArgs(doc));
		if (Count == 0)
		{
			ActiveDocument = null;

			// Force the active window to null in this case.
			if (ServiceManager.Windows.ActiveWindow == doc.Window)
				ServiceManager.Windows.ActiveWindow = null;
		}
		
		// Refresh the property browser
		ServiceManager.PropertyBrowser.UpdateSelectedObject();

		if (doc != null && !doc.IsNew) 
		{
			ServiceManager.FileChange.RemoveFile(doc.FileName);
		}	
	}
	#endregion
	
	#region IDocumentService Members
	protected IDocument CurrentDocument = null;

	protected IDocument PendingDocument = null;

	protected int SuspendCount;

	/// <summary>
	/// While SuspendCount is above zero, assignments only record the latest value in
	/// PendingDocument and raise no events.
	/// </summary>
	public virtual IDocument ActiveDocument
	{
		get
		{
			return CurrentDocument;
		}

		set
		{
			if (SuspendCount > 0)
			{
				PendingDocument = value;
			}
			else
				SetActiveDocument(value);
		}
	}

	/// <summary>
	/// Null or empty monikers return null; otherwise the first document that
	/// ActiveConnectableProvider.AreSame matches is returned.
	/// </summary>
	public IDocument FindDocument(string moniker)
	{
		if (moniker == null || moniker == string.Empty) return null;
		foreach (IDocument doc in this) 
		{
            if (ActiveConnectableProvider.AreSame(moniker, doc.Moniker))
			{
				return doc;
			}
		}
		return null;
	}

    /// <summary>
    /// Captions for the reload prompt in answer order, so the answer constants are indexes into
    /// this array; No to all, index 3, has no constant.
    /// </summary>
    private string[] buttons = new string[] { 
		GlossaryRes.YesButton, GlossaryRes.YesToAllButton,
		GlossaryRes.NoButton, GlossaryRes.NoToAllButton };
    #endregion


    #region Change Document handling

	private const int YesAnswer = 0;
	private const int YesToAllAnswer = 1;
	private const int NoAnswer = 2;

    /// <summary>
    /// fileChanges wraps this same list, so events appended while a prompt is open are seen by the
    /// loop that is already running.
    /// </summary>
    ArrayList bufferedFileSystemEventArgs = new ArrayList();
	private bool handlingChanges = false;
	private ArrayList fileChanges = null;
	/// <summary>
	/// Ignores files that no listed document holds, comparing full paths without regard to case. A
	/// call arriving while handlingChanges is set only queues its event for the running loop. Any
	/// exception ends the loop unreported, and the finally block clears handlingChanges so the next
	/// notification handles whatever is still queued.
	/// </summary>
	private void OnFileChanged(object sender, FileSystemEventArgs e)
	{
		// See if we have this document in our list.
		bool found = false;
		foreach (IDocument doc in this)
		{
			if (string.Compare(doc.FileName, e.FullPath, true) == 0)
			{
				found = true;
				break;
			}
		}

		if (! found) return;
		bufferedFileSystemEventArgs.Add(e);
		if (handlingChanges == true) 
		{
			return;
		}

		// The answer carries from one change to the next. With three changes queued, Yes on the
		// first reloads it and prompts again, and Yes to all on the second reloads it and then the
		// third without a prompt. No to all returns 3, which no case matches, so the remaining
		// changes are dequeued without reloading.
		int what = NoAnswer;
		try
		{
			handlingChanges = true;
			if (fileChanges == null)
			{
				fileChanges = ArrayList.Synchronized(bufferedFileSystemEventArgs);
			}
			while (fileChanges.Count > 0)
			{
				try
				{
					FileSystemEventArgs change = (FileSystemEventArgs)fileChanges[0];
					if (change == null) continue;
					switch (what)
					{
						case YesAnswer:
						case NoAnswer:
							what = PromptForLoad(change.FullPath, what);
							if (what == YesAnswer || what == YesToAllAnswer)
							{
								ReloadDocument(change.FullPath);
							}
							break;
						case YesToAllAnswer:
							ReloadDocument(change.FullPath);
							break;
					}
				}
				finally
				{
					// Dequeuing here also covers a null entry skipped by continue, which would
					// otherwise be read again on every pass.
					fileChanges.RemoveAt(0);
				}
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			handlingChanges = false;
		}			
	}

	/// <summary>
	/// Shows the file name, a blank line, the externally modified notice and the reload question.
	/// The result is used as an index into buttons, and the previous answer what is passed along.
	/// </summary>
	private int PromptForLoad(string fileName, int what)
	{
		StringBuilder message = new StringBuilder(fileName);
		message.Append(Environment.NewLine);
		message.Append(Environment.NewLine);
		message.Append(JallaRel.DbTools.Controls.ControlsRes.FileModifiedExternallyDialogMessage);
		message.Append(Environment.NewLine);
		message.Append(GlossaryRes.LoadFileFromDisk);
		return ServiceManager.Messages.ShowCustomMessage(null,
			message.ToString(), 
			ServiceManager.Messages.DefaultCaption,
			buttons, what, 2, MessageBoxIcon.Question);  
	}

	/// <summary>
	/// Reloads every listed document whose FileName matches ignoring case; a failing Load is
	/// ignored so other matches still reload.
	/// </summary>
	private void ReloadDocument(string FullPath)
	{
		for (int i = 0; i < Count; i++) 
		{
			IDocument doc = this[i];
			if (doc != null && string.Compare(doc.FileName, FullPath, true) == 0)
			{
				try
				{
					doc.Load(doc.FileName);
				}
				catch (Exception)
				{
				}
			}
		}
	}
	#endregion

	#region IDocumentService members

	public event EventHandler ActiveDocumentChanged;
	
	public event DocumentEventHandler DocumentActivated;
	
	public event DocumentEventHandler DocumentDeactivated;
	
	public event DocumentEventHandler DocumentClosing;
	
	public event DocumentEventHandler DocumentClosed;
	
	public event DocumentSavedEventHandler DocumentSaved;

	public event DocumentEventHandler DocumentChanged;


    /// <summary>
    /// For an existing file whose moniker ends in .qry, matched with exact case, the Guid is read
    /// from Properties/DatabaseProvider in its XML. Unreadable XML, a missing Sql, Properties or
    /// DatabaseProvider element, a value that is not a Guid, or one that differs from a non-empty
    /// targetProviderId all throw. The Guid is then looked up in ServiceManager.Providers; with no
    /// Guid, the user picks a provider in ProviderSelectionDialog. For example, a.qry holding G
    /// with an empty target yields Providers[G].Guid.
    /// </summary>
    protected virtual Guid RetrieveProvider(string moniker, bool createNew, Guid targetProviderId)
    {
        IDatabaseProvider provider = null;

        if (!createNew && moniker.EndsWith(".qry"))
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(moniker);
            }
            catch (XmlException xe)
            {
                throw new DbToolsException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.NoDataFoundInTheQueryFile"), xe);
            }
            XmlElement root = doc.DocumentElement;
            XmlElement child = root["Sql"];
            if (child == null)
            {
                throw new SystemException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.NoDataFoundInTheQueryFile"));
            }
            child = root["Properties"];
            if (child == null)
            {
                throw new SystemException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.NoDataFoundInTheQueryFile"));
            }
            child = child["DatabaseProvider"];
            if (child == null)
            {
                throw new SystemException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.NoDataFoundInTheQueryFile"));
            }
            Guid guid = Guid.Empty;
            try
            {
                guid = new Guid(child.InnerText);
            }
            catch
            {
                throw new DbToolsException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.ProviderNotFound"));
            }

            if (targetProviderId != Guid.Empty && guid != targetProviderId)
            {
                throw new DbToolsException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.ProviderNotFound"));
            }
            targetProviderId = guid;
        }

        if (targetProviderId != Guid.Empty)
        {
            provider = ServiceManager.Providers[targetProviderId];
            if (provider == null)
            {
                throw new DbToolsException(ResourceService.GetString("ProjectManager.Vs.DocumentServices.DocumentService.ProviderNotFound"));
            }

        }
        else
        {
            provider = ProviderSelectionDialog.GetProvider();
        }

        targetProviderId = provider.Guid;
        return targetProviderId;
    }

    [IndexerName("Item")]
	public virtual IDocument this[int index]
	{
		get { return (IDocument)List[index]; }
	}

	protected void OnActiveDocumentChanged(EventArgs e)
	{
		if (ActiveDocumentChanged != null) 
		{
			ActiveDocumentChanged(
				this, 
				e);
		}
	}

	public void OnDocumentActivated(DocumentEventArgs e)
	{
		if (DocumentActivated != null) 
		{
			DocumentActivated(
				this, 
				e);
		}
	}

	public void OnDocumentDeactivated(DocumentEventArgs e)
	{
		if (DocumentDeactivated != null) 
		{
			DocumentDeactivated(
				this, 
				e);
		}
	}

	public void OnDocumentClosed(DocumentEventArgs e)
	{
		if (DocumentClosed != null) 
		{
			DocumentClosed(
				this, 
				e);
		}
	}

	public void OnDocumentSaved(DocumentSavedEventArgs e)
	{
		if (DocumentSaved != null) 
		{
			DocumentSaved(
				this, 
				e);
		}
	}

	public void OnDocumentChanged(DocumentEventArgs e)
	{
		if (DocumentChanged != null) 
		{
			DocumentChanged(
				this, 
				e);
		}
	}

	protected void OnDocumentClosing(CancelDocumentEventArgs e)
	{
		if (DocumentClosing != null) 
		{
			DocumentClosing(
				this, 
				e);
		}
	}

	
	/// <summary>
	/// CurrentDocument changes before DocumentDeactivated fires, so handlers of both events already
	/// see the new ActiveDocument. Reassigning the current document raises nothing; otherwise
	/// PendingDocument is cleared and ActiveDocumentChanged fires last.
	/// </summary>
	protected void SetActiveDocument(IDocument document)
	{
		if (CurrentDocument != document) 
		{
			IDocument oldDoc = CurrentDocument;
			CurrentDocument = document;
			// A document (and possibly its window) is being deactivated. 
			if (oldDoc != null) 
			{
				OnDocumentDeactivated(new DocumentEventArgs(oldDoc));
			}
			if (CurrentDocument != null)
			{
				OnDocumentActivated(new DocumentEventArgs(CurrentDocument));
			}

			// reset the pending document.
			PendingDocument = null;
			OnActiveDocumentChanged(EventArgs.Empty);
		}
	}
	#endregion
}
#endregion
