/*
 * Registers itself with the IBdsService as a file system when constructed and unregisters on
 * Shutdown. Documents are saved through their DocumentWindow when one is open, with the base
 * document service as the fallback. The remaining members answer file queries with fixed values
 * and build temporary and backup names by prefixing the file name.
 */
using JallaRel.DbTools;

internal class FileSystemServiceHandler : DocumentServiceBase, IFileSystemService
{
	/// <summary>
	/// Shutdown unregisters using the id kept here and then resets it to -1, so a second Shutdown
	/// does not unregister again.
	/// </summary>
	public FileSystemServiceHandler()
	{
		bdsService = null;
		registrationId = -1;
		bdsService = (IBdsService)JallaRel.DbTools.Bds.Connect.GetService(typeof(IBdsService).GUID);
		registrationId = bdsService.RegisterFileSystem(this);
	}

	/// <summary>
	/// Exposes the base save path so a caller can save without the DocumentWindow redirection in
	/// SaveDocument.
	/// </summary>
	internal bool SaveDocumentDefault(IDocument document, bool prompt, string newFileName)
	{
		return base.SaveDocument(document, prompt, newFileName);
	}

	/// <summary>
	/// When the document has a DocumentWindow, the window saves it, and prompt and newFileName are
	/// not used.
	/// </summary>
	public override bool SaveDocument(IDocument document,
		bool prompt, string newFileName)
	{
		DocumentWindow window = document.Window as DocumentWindow;
		if (window != null)
		{
			return window.Save();
		}
		return this.SaveDocumentDefault(document, prompt, newFileName);
	}

	public override void Shutdown()
	{
		base.Shutdown();
		if (bdsService != null)
		{
			if (registrationId != -1)
			{
				bdsService.UnregisterFileSystem(registrationId);
				registrationId = -1;
			}
			bdsService = null;
		}
	}

	public string GetServiceName()
	{
		return "CRLBFS";
	}

	string IFileSystemService.GetServiceName()
	{
		return this.GetServiceName();
	}

	public IServiceOptions GetOptions()
	{
		return null;
	}

	IServiceOptions IFileSystemService.GetOptions()
	{
		return this.GetOptions();
	}

	public bool IsPromptSuppressed()
	{
		return false;
	}

	public void CreateEntry(string name, int mode, out IFileEntry entry)
	{
		entry = new FileEntry(name, mode);
	}

	public long GetFileSize(string path)
	{
		return 0L;
	}

	long IFileSystemService.GetFileSize(string path)
	{
		return this.GetFileSize(path);
	}

	public bool CanRename(string sourceName, string destName)
	{
		return true;
	}

	public bool IsReadOnly(string path)
	{
		return false;
	}

	bool IFileSystemService.IsReadOnly(string path)
	{
		return this.IsReadOnly(path);
	}

	public bool CanDelete(string path)
	{
		return true;
	}

	public bool IsAvailable(string path)
	{
		return true;
	}

	/// <summary>
	/// For "a.sql" this gives "_temp_for_a.sql", and GetBackupName gives "_backup_of_a.sql".
	/// </summary>
	public string GetTempName(string name)
	{
		return "_temp_for_" + name;
	}

	public string GetBackupName(string name)
	{
		return "_backup_of_" + name;
	}

	private IBdsService bdsService;
	private int registrationId;
}
