using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using Devart.SytaTor;

/// <summary>
/// The open documents of the shell. A document is made by the factory registered for its provider
/// (files without a provider: FileDocumentFactory), gets its window when it is first made active,
/// and is saved through IPersistFileFormat (with a file dialog for a new document or Save As).
/// </summary>
internal sealed class DocumentService : CollectionBase, IDocumentService
{
	private readonly Hashtable factories = new Hashtable();
	private IDocument activeDocument;

	public DocumentService()
	{
		RegisterDocumentFactory(new FileDocumentFactory());
	}

	public event EventHandler ActiveDocumentChanged;
	public event DocumentEventHandler DocumentActivated;
	public event DocumentEventHandler DocumentClosing;
	public event DocumentEventHandler DocumentClosed;
	public event DocumentEventHandler DocumentDeactivated;
	public event DocumentSavedEventHandler DocumentSaved;
	public event DocumentEventHandler DocumentChanged;

	public IDocument this[int index]
	{
		get { return (IDocument)List[index]; }
	}

	/// <summary>Showing a document makes its window (once) and activates it.</summary>
	public IDocument ActiveDocument
	{
		get { return activeDocument; }
		set
		{
			if (value == activeDocument)
				return;
			IDocument old = activeDocument;
			activeDocument = value;
			if (old != null && DocumentDeactivated != null)
				DocumentDeactivated(this, new DocumentEventArgs(old));
			if (value != null)
			{
				if (value.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(value);
				value.Window.Activate();
				if (DocumentActivated != null)
					DocumentActivated(this, new DocumentEventArgs(value));
			}
			if (ActiveDocumentChanged != null)
				ActiveDocumentChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Factories are found by the provider id that their class carries as its Guid; a provider's factory
	/// (DocumentFactory) by its provider and the extension it makes documents for.
	/// </summary>
	public void RegisterDocumentFactory(IDocumentFactory factory)
	{
		DocumentFactory provided = factory as DocumentFactory;
		factories[provided != null ? (object)(provided.Provider + "." + provided.Extension) : factory.GetType().GUID] = factory;
	}

	public IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item)
	{
		IDocumentFactory factory = (IDocumentFactory)(factories[provider + "." + FileUtils.GetExtension(moniker)]
			?? factories[provider] ?? factories[typeof(FileDocumentFactory).GUID]);
		IDocument document = factory.CreateDocument(moniker, ref view, createNew, hierarchy, item);
		if (document != null)
			List.Add(document);
		return document;
	}

	public IDocument CreateDocument(string moniker, string view, Guid provider, bool createNew, IHierarchy hierarchy, INode item)
	{
		return CreateDocument(moniker, provider, view, createNew, hierarchy, item);
	}

	public IDocument FindDocument(string moniker)
	{
		if (string.IsNullOrEmpty(moniker))
			return null;
		foreach (IDocument document in List)
			if (string.Compare(document.Moniker, moniker, StringComparison.OrdinalIgnoreCase) == 0)
				return document;
		return null;
	}

	/// <summary>
	/// A new document, or prompt, asks for the file (newFileName null); false when the dialog was
	/// cancelled. A new database object is saved to its server, so it asks for no file.
	/// </summary>
	public bool SaveDocument(IDocument document, bool prompt, string newFileName)
	{
		IPersistFileFormat persist = document as IPersistFileFormat;
		int formatIndex = 0;
		if (newFileName == null && (prompt || (document.IsNew && !(document is IDbObjectDocument))) && persist != null)
		{
			ArrayList formats = new ArrayList();
			persist.GetFormatList(formats, ref formatIndex);
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.FileName = Path.GetFileName(document.FileName);
				dialog.Filter = string.Join("|", (string[])formats.ToArray(typeof(string)));
				dialog.FilterIndex = formatIndex + 1;
				if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return false;
				newFileName = dialog.FileName;
				formatIndex = dialog.FilterIndex - 1;
			}
		}
		string oldMoniker = document.Moniker;
		if (persist == null)
			return false;
		persist.Save(newFileName, formatIndex, false);
		if (DocumentSaved != null)
			DocumentSaved(this, new DocumentSavedEventArgs(document, oldMoniker, document.Moniker));
		return true;
	}

	public bool SaveDocument(IDocument document, SaveOptions options, string newFileName)
	{
		if ((options & SaveOptions.NoSave) != 0 || (!document.Modified && !document.IsNew && (options & (SaveOptions.Force | SaveOptions.SaveAs)) == 0))
			return true;
		return SaveDocument(document, (options & SaveOptions.SaveAs) != 0, newFileName);
	}

	public bool SaveDocuments(IList documents)
	{
		return SaveDocuments(documents, SaveOptions.Default);
	}

	public bool SaveDocuments(IList documents, SaveOptions options)
	{
		foreach (IDocument document in documents)
			if (!SaveDocument(document, options, null))
				return false;
		return true;
	}

	/// <summary>A modified document is saved, kept or asked about first; false when that was cancelled.</summary>
	public bool CloseDocument(IDocument document, SaveChanges saveChanges)
	{
		if (document.Modified && saveChanges != SaveChanges.No)
		{
			DialogResult answer = saveChanges == SaveChanges.Yes ? DialogResult.Yes
				: MessageBox.Show(ServiceManager.MainWindow, document.Name, ServiceManager.Messages.DefaultCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveDocument(document, false, null)))
				return false;
		}
		CancelDocumentEventArgs closing = new CancelDocumentEventArgs(document);
		if (DocumentClosing != null)
			DocumentClosing(this, closing);
		if (closing.Cancel)
			return false;
		document.OnClose();
		if (document.Window != null)
			document.Window.OnDocumentClosed();
		List.Remove(document);
		if (activeDocument == document)
			ActiveDocument = Count > 0 ? this[Count - 1] : null;
		if (DocumentClosed != null)
			DocumentClosed(this, new DocumentEventArgs(document));
		// A closed document lets go of what it listens to (an object document of its object's hierarchy).
		if (document is IDisposable)
			((IDisposable)document).Dispose();
		return true;
	}

	public bool CloseDocuments(IList documents, SaveChanges saveChanges)
	{
		foreach (IDocument document in new ArrayList(documents))
			if (!CloseDocument(document, saveChanges))
				return false;
		return true;
	}

	public bool CloseDocuments(IList documents, SaveOptions options)
	{
		if ((options & (SaveOptions.NoSave | SaveOptions.DiscardChanges)) != 0)
			return CloseDocuments(documents, SaveChanges.No);
		return CloseDocuments(documents, (options & SaveOptions.Force) != 0 ? SaveChanges.Yes : SaveChanges.Prompt);
	}

	public void NotifyDocumentChanged(IDocument document, bool saved)
	{
		if (saved && DocumentSaved != null)
			DocumentSaved(this, new DocumentSavedEventArgs(document, document.Moniker, document.Moniker));
		else if (!saved)
			OnDocumentChanged(new DocumentEventArgs(document));
	}

	public void OnDocumentChanged(DocumentEventArgs e)
	{
		if (DocumentChanged != null)
			DocumentChanged(this, e);
	}

	public void Unload()
	{
		List.Clear();
		activeDocument = null;
	}
}
