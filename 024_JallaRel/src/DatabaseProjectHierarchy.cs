/*
 * Runs one database project: a tree whose root holds folders and files, led by an optional
 * connection node that lists linked database objects. The project is loaded from and saved to XML
 * holding the provider, connection, included files and any custom deploy order. Per-user options
 * restore open documents, and a code-completion repository is fed by the background parser.
 * Deployment runs deployable .sql files one at a time through an asynchronous executor, and each
 * Done event starts the next file. Commands, the context menu and drag-and-drop change the tree
 * and mark the project modified.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Data;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Xml;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Vs.Common;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;

internal abstract partial class DatabaseProjectHierarchy : HierarchyBase, IProject, IErrorProvider
{
	/// <summary>
	/// Element and attribute names of the project file. The save and load code mostly writes the
	/// same names as literals, so changing a constant alone does not change the format.
	/// </summary>
	public const string UserFileExtension = ".user";
	/// <summary>
	/// Written for new projects; a loaded project keeps the version attribute read from its file.
	/// </summary>
	public const string FormatVersion = "1.0.0";
	public const string RootElementName = "DatabaseProject";
	public const string VersionAttribute = "Version";
	public const string ProviderElement = "Provider";
	public const string GuidAttribute = "Guid";
	public const string ConnectionElement = "Connection";
	public const string NameAttribute = "Name";
	public const string ConnectionStringAttribute = "ConnectionString";
	public const string ObjectElement = "Object";
	public const string TypeAttribute = "Type";
	public const string OwnerAttribute = "Owner";
	public const string IncludeElement = "Include";
	public const string FolderElement = "Folder";
	public const string FileElement = "File";
	public const string RelPathAttribute = "RelPath";
	public const string LinkAttribute = "Link";
	public const string DeployElement = "Deploy";
	public const string ActiveAttribute = "Active";
	public const string PinAttribute = "Pin";
	public const string DocumentElement = "Document";
	public const string DocumentsElement = "Documents";

	private string version;
	private IProjectFactory ownerFactory;
	private ConnectionNode connectionFolder;
	private ProjectNode root;
	private bool modified;
	/// <summary>
	/// True for a new project until its first successful save; exposed as IsNew.
	/// </summary>
	private bool loading;
	private bool disposed;
	/// <summary>
	/// Set while LoadOptions restores documents, so OnActivatedDocument leaves locked object
	/// documents alone until restoring ends.
	/// </summary>
	private bool forcedRepaired;
	/// <summary>
	/// Target node remembered by DragOver and used by Drop for file moves.
	/// </summary>
	private INode parentNodeForDrop;
	private IList children;
	private CompletionRepository2 completionRepository;
	private SqlSyntaxParser childParser;
	/// <summary>
	/// Deploy list in deploy order; null means the default list, rebuilt from the tree on the next
	/// DeployFiles read.
	/// </summary>
	private ArrayList Fmap;
	/// <summary>
	/// True when Fmap is the default list. MarkModified then drops the list so it is rebuilt, and
	/// OnSave does not write it.
	/// </summary>
	private bool defaultProjectFiles;
	private SqlExecutor execution;
	/// <summary>
	/// Index into DeployFiles of the file being run; advanced by OnExecDone.
	/// </summary>
	protected int deployIndex;
	private bool isDeploying;
	/// <summary>
	/// Stops OnExecDone from chaining to the next file; reset at the start of Deploy.
	/// </summary>
	private bool forcePause;
	/// <summary>
	/// Errors this provider added minus those removed; OnFinishDeploy uses the count to show either
	/// the output window or the error list.
	/// </summary>
	protected int errorCount;
	/// <summary>
	/// Set by the Failed handler and read and cleared by OnExecDone. It therefore counts for a file
	/// only if Failed fires before Done for that file.
	/// </summary>
	protected Exception deployException;
	public VsProject VsProjectHandle;
	/// <summary>
	/// Gates tree refreshes on repository updates: it is cleared by each completed parse task and
	/// set again when a parse pass ends.
	/// </summary>
	private bool fIsWritingError = true;

	public event ParseTaskCompleteHandler ParseTaskComplete;
	public event EventHandler Reparsed;

	/// <summary>
	/// For an existing project, LoadFromFile builds the tree and connection node before
	/// completionRepository exists; its OnConnectionChanged call is skipped because
	/// connectionFolder is still null. The repository then takes the connection's completion
	/// provider. The parser is created for the provider and bound to the repository, and
	/// StartRoleParse queues every project file.
	/// </summary>
	public DatabaseProjectHierarchy(IProjectFactory ownerFactory, string name, bool isNew) : base(ServiceManager.ImageRepository.Images, false)
	{
		this.ownerFactory = ownerFactory;
		root = new ProjectNode(name);
		root.ParentHierarchy = this;

		loading = isNew;
		if ( isNew ) version = FormatVersion;
		else LoadFromFile();
		determineFunc = new ParseStepDelegate(CanUse);
		endRoleParse = new ParseDoneDelegate(EndRoleParse);

		ParseTaskComplete += new ParseTaskCompleteHandler(OnTaskCompleted);
		Reparsed += new EventHandler(OnPkgRepaired);
		completionRepository = new CompletionRepository2(true);
		completionRepository.SetProviderId(ownerFactory.Provider);
		if ( Connection != null )
			completionRepository.CodeCompletionProvider = (Connection.ConnectionSupport as DataConnectionSupport).CompletionProvider;
		completionRepository.RepositoryUpdated += new RepositoryUpdatedHandler(OnRepositoryUpdated);
		childParser = ServiceManager.Providers[ownerFactory.Provider].CreateObject("SyntaxParser") as SqlSyntaxParser;
		childParser.CompletionRepository = completionRepository;
		StartRoleParse();
		ServiceManager.Connections.NodeDeleted += new NodeEventHandler(OnConnectionDeleted);
		ServiceManager.Connections.NodeChanged += new NodeEventHandler(OnConnectionNodeChanged);
		ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnFileRenamed);
		ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnActivatedDocument);
		// Each command gets an execute handler and a status handler; export to script has no
		// status handler.
		RegisterCommandHandlers(ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard, new CommandHandler(OnChangeConnection), new CommandHandler(OnChangeConnectionChk));
		RegisterCommandHandlers(ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard, new CommandHandler(OnAddChildItem), new CommandHandler(OnCanAddChildItem));
		RegisterCommandHandlers(ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard, new CommandHandler(OnAddChildItem), new CommandHandler(OnCanAddChildItem));
		RegisterCommandHandlers(ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard, new CommandHandler(OnAddChildItem), new CommandHandler(OnCanAddChildItem));
		RegisterCommandHandlers(ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard, new CommandHandler(OnExcludeFromProject), new CommandHandler(OnCanAddChildItem));
		RegisterCommandHandlers(ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard, new CommandHandler(OnExportToScript), null);
		RegisterCommandHandlers(ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard, new CommandHandler(OnDeploy), new CommandHandler(OnDeployChk));
		RegisterCommandHandlers(ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard, new CommandHandler(OnCancelDeploy), new CommandHandler(OnCanAddChildItem));
		RegisterCommandHandlers(ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard, new CommandHandler(OnDeployOrder), new CommandHandler(OnDeployOrderStatus));
	}

	protected virtual ObjectItem CreateObjectItem(string objectType, string owner, string name)
	{
		return new ObjectItem(objectType, owner, name);
	}

	/// <summary>
	/// Returns string.Empty when the dialog is cancelled; okHandler may set Cancel in FileOk to
	/// keep the dialog open.
	/// </summary>
	protected string ShowSaveFileDialog(string title, string filter, string defaultExt,
		bool addExtension, CancelEventHandler okHandler)
	{
		SaveFileDialog dlg = new SaveFileDialog();
		dlg.Title = title;
		dlg.AddExtension = addExtension;
		dlg.DefaultExt = defaultExt;
		dlg.Filter = filter;
		dlg.RestoreDirectory = true;

		if ( okHandler != null ) dlg.FileOk += okHandler;
		if ( dlg.ShowDialog() != DialogResult.OK ) return string.Empty;

		return dlg.FileName;
	}

	#region  Properties

	public IProjectFactory Factory
	{
		get { return ownerFactory; }
	}

	/// <summary>
	/// Null when there is no connection node or its connection was marked invalid by
	/// OnConnectionDeleted.
	/// </summary>
	public IDataConnection Connection
	{
		get
		{
			IDataConnection result = null;
			if ( connectionFolder != null )
			{
				result = connectionFolder.NodeObject as IDataConnection;
				if ( !result.IsValid )
					result = null;
			}
			return result;
		}
		// Applies the new connection at once when there is no connection node or the node has no
		// linked objects. Otherwise it asks the user first, and only when the value differs.
		set
		{
			if ( connectionFolder == null || connectionFolder.Nodes.Count == 0 )
				OnConnectionChanged(value);
			else if ( connectionFolder.NodeObject != value && ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.ProjectChangeConnection(), value.Text, Name ) )
				OnConnectionChanged(value);
		}
	}

	public bool IsNew { get { return loading; } }

	public string Name { get { return root.Name; } }

	public bool Modified { get { return modified; } }

	public string ProjectPath
	{
		get { return root.ProjectPath; }
		set { root.ProjectPath = value; }
	}

	public IDbCompletionRepository Repository
	{
		get { return completionRepository; }
	}

	/// <summary>
	/// The first read builds the default list from the tree, which also marks every .sql file
	/// deployable.
	/// </summary>
	public ArrayList DeployFiles
	{
		get
		{
			if ( Fmap == null )
			{
				Fmap = CollectDeployableFiles();
				defaultProjectFiles = true;
			}
			return Fmap;
		}
	}

	/// <summary>
	/// Null returns to the default list; any other list becomes a custom order that OnSave writes
	/// as the Deploy element.
	/// </summary>
	public void SetDeployFiles(ArrayList files)
	{
		Fmap = files;
		defaultProjectFiles = Fmap == null;
	}

	public void RefreshModified()
	{
		// OR-ed with the old value, so a checker result of false never clears a flag already set.
		modified = ModificationChecker.IsModified(this) || modified;
	}

	public bool IsDeploying { get { return isDeploying; } }

	/// <summary>
	/// Deploy and OnFinishDeploy assign isDeploying directly, so open documents of this project
	/// change read-only state only through this method.
	/// </summary>
	public void SetDeploying(bool deploying)
	{
		isDeploying = deploying;
		foreach ( IDocument doc in ServiceManager.Documents )
			if ( doc.Window.Hierarchy == this ) doc.ReadOnly = isDeploying;
	}

	private string CurrentDatabase
	{
		get
		{
			if ( completionRepository.CodeCompletionProvider == null ) return null;
			return completionRepository.CodeCompletionProvider.CurrentDatabase;
		}
	}

	public override string ToString()
	{
		return Path.GetFileName(ProjectPath);
	}

	/// <summary>
	/// Asks for confirmation and saves the project, then creates the executor and hooks its events
	/// once. It offers to cancel a run still in progress, clears this project's errors and starts
	/// the first file; OnExecDone starts each later file.
	/// </summary>
	public void Deploy()
	{
		// Cleared first so a pause left from an earlier run does not stop this one.
		forcePause = false;
		if ( Connection == null || !ServiceManager.Messages.AskQuestion(null, ResourceStrings2.DeployProjectQuestion()) )
			return;
		if ( !ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.SaveIfModified ) )
			return;

		if ( execution == null )
		{
			execution = (SqlExecutor)Connection.ConnectionSupport.Factory.CreateObject("SqlExecutor");
			execution.NavigateToError = false;
			execution.Done += new AsyncOperationEventHandler(OnExecDone);
			execution.Cancelled += new AsyncOperationEventHandler(OnExecCancelled);
			execution.Failed += new AsyncExceptionEventHandler(OnExecFailed);
		}
		if ( !execution.IsDone )
		{
			if ( ServiceManager.Messages.AskQuestion(null, ResourceStrings2.CancelPreviousQuestion() ) )
				execution.CancelAndWait();
			else return;
		}

		execution.ConnectionSupport = Connection.ConnectionSupport;
		execution.ErrorProvider = this;
		deployIndex = 0;
		isDeploying = true;
		ServiceManager.ErrorList.RemoveErrors(this);
		ServiceManager.Output.OutputString("General", string.Format(ResourceStrings2.DeployingProject(), this.Name), true);

		OnExecNextFile();
	}

	/// <summary>
	/// Moving deployIndex to the end makes the next OnExecDone finish instead of chaining: with 5
	/// files, ++deployIndex gives 6, which is not below 5.
	/// </summary>
	public void CancelDeploy()
	{
		if ( !isDeploying ) return;

		deployIndex = Fmap.Count;
		execution.Cancel();
	}

	/// <summary>
	/// Writes the deploy list into one script. If the project or an open document of it is
	/// modified, the user picks Yes (save), No (go on unsaved) or Cancel (index 2, stop). Each
	/// existing deployable file is wrapped in region start and end markers, and a read error offers
	/// Retry, Ignore or Cancel. The script is written to a file picked in a save dialog. If a
	/// document with that path is already open, it is activated instead of offering to open the
	/// file.
	/// </summary>
	public void ExportDeployScript()
	{
		if ( !modified )
			modified = this.Modified;
		if ( !modified )
		{
			foreach(IDocument document in ServiceManager.Documents )
			{
				if ( document.Modified && document.Window != null && document.Hierarchy == this )
				{
					modified = true;
					break;
				}
			}
		}

		if( modified )
		{
			int i = ServiceManager.Messages.ShowCustomMessage( ServiceManager.MainWindow, ResourceStrings2.ModifiedProjectQuestion(), Application.SafeTopLevelCaptionFormat,
				new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.CancelButton() }, 0, 2, MessageBoxIcon.Question);
			if(i == 2)
				return;
			if(i == 0)
				ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.SaveIfModified);
		}

		StringBuilder sb = new StringBuilder();
		int ind;
		for(ind = 0; ind < DeployFiles.Count; ind++)
		{
			ProjectFile file = (ProjectFile)DeployFiles[ind];
			try
			{
				if ( file.Deployable && file.Exists && File.Exists(file.Path) )
				{
					sb.AppendFormat("{0} {1}\n{2}\n{3}", SqlSyntaxScheme.Instance.RegionStart, file.Name, FileUtils.ReadFile(file.Path),
						SqlSyntaxScheme.Instance.RegionEnd );
					// Separators depend on the index in DeployFiles, not on which files were
					// actually written.
					if ( ind < DeployFiles.Count - 1) sb.Append("\n\n");
				}
			}
			catch ( IOException ioe )
			{
				switch( ServiceManager.Messages.ShowCustomMessage( null, ioe.Message, Application.SafeTopLevelCaptionFormat,
					new string[] {ResourceStrings2.RetryButton(), ResourceStrings2.IgnoreButton(), ResourceStrings2.CancelButton()}, 0, 2, MessageBoxIcon.Warning))
				{
					// Decrementing cancels the loop increment, so the same file is read again.
					case 0:		--ind; break;
					case 1:		break;
					case 2:		return;
				}
			}
		}

		string outPath = string.Empty;
		while (true)
		{
			try
			{
				outPath = ShowSaveFileDialog( ResourceStrings2.OrderScriptDialogTitle(), ResourceStrings2.SqlScriptFileFilter(), "sql", true, new CancelEventHandler(OnScriptFileOk) );
				if ( outPath != string.Empty )
				{
					string result = sb.ToString();
					FileUtils.WriteFile(result, outPath, FileUtils.ChooseEncoding( result) );
				}
				break;
			}
			catch(IOException ioe)
			{
				switch( ServiceManager.Messages.ShowCustomMessage( null, ioe.Message, Application.SafeTopLevelCaptionFormat,
					new string[] {ResourceStrings2.RetryButton(), ResourceStrings2.CancelButton()}, 0, 1, MessageBoxIcon.Warning))
				{
					// Breaking out of the switch lets the while loop show the save dialog again.
					case 0:		break;
					case 1:		return;
				}
			}
		}
		if ( outPath == string.Empty ) return;

		IDocument doc = ServiceManager.Documents.FindDocument( outPath);
		if ( doc != null )
		{
			doc.Window.Activate();
			return;
		}

		if ( ServiceManager.Messages.AskQuestion( null, ResourceStrings2.OpenNewFileQuestion() ) )
			DocumentHelper.CreateTextDocument( outPath, ownerFactory.Provider, false, null, null);
	}

	/// <summary>
	/// Walks the tree depth first in folder order and marks each .sql file deployable.
	/// </summary>
	public ArrayList CollectDeployableFiles()
	{
		ArrayList list = new ArrayList();
		FillDefFileList(list, root, false);
		return list;
	}

	/// <summary>
	/// disposed is set before StopParsing, so a still running worker, CanUse and EndRoleParse all
	/// see the project as closed.
	/// </summary>
	public void OnClose()
	{
		completionRepository.RepositoryUpdated -= new RepositoryUpdatedHandler(OnRepositoryUpdated);
		ServiceManager.Connections.NodeDeleted -= new NodeEventHandler(OnConnectionDeleted);
		ServiceManager.Connections.NodeChanged -= new NodeEventHandler(OnConnectionNodeChanged);
		ServiceManager.Documents.DocumentSaved -= new DocumentSavedEventHandler(OnFileRenamed);
		ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(OnActivatedDocument);
		if ( connectionFolder != null )
		{
			connectionFolder.NodeObject = null;
			connectionFolder = null;
		}
		disposed = true;
		StopParsing();
		ServiceManager.ErrorList.RemoveErrors(this);
		completionRepository.Dispose();
	}

	/// <summary>
	/// Handles a document of this project saved under a path that another project file already
	/// uses. That other entry is removed, with its path blanked first, and the document's own file
	/// node is renamed to the new path through EditText.
	/// </summary>
	private void OnFileRenamed(object sender, DocumentSavedEventArgs e)
	{
		if ( e.Document.Window.Hierarchy != this ) return;

		ProjectFile docFile = e.Document.Window.Item as ProjectFile;
		if ( docFile == null ) return;

		ProjectFile projFile = GetFileByMoniker( e.Document.FileName, false) as ProjectFile;
		if ( projFile != null && projFile != docFile )
		{
			projFile.Path = "";
			projFile.DeleteFromHierarchy();
		}

		try
		{
			docFile.EditText = e.Document.FileName;
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException( this, ex);
		}

	}

	/// <summary>
	/// Object documents restored by LoadOptions start locked; the first activation outside
	/// restoring unlocks and reloads them.
	/// </summary>
	private void OnActivatedDocument(object sender, DocumentEventArgs e)
	{
		if ( forcedRepaired) return;

		DbObjectDocument window = e.Document as DbObjectDocument;
		if ( window != null && window.IsLocked() )
		{
			try
			{
				window.SetLocked(false);
				window.ReloadObject();
			}
			catch(NotExistedException ex) { ServiceManager.Messages.ShowError(ServiceManager.MainWindow, ex); }
		}
	}

	private void OnConnectionDeleted(object sender, NodeEventArgs e)
	{
		// Marks the connection invalid, so the Connection getter returns null from now on.
		if ( connectionFolder != null && connectionFolder.NodeObject == e.Node )
			(connectionFolder.NodeObject as IDataConnection).IsValid = false;
	}

	private void OnConnectionNodeChanged(object sender, NodeEventArgs e)
	{
		if ( connectionFolder != null && connectionFolder.NodeObject == e.Node )
			UpdateNodeStatus(connectionFolder);
	}

	private void OnDeployCreateScript(object sender, EventArgs e)
	{
		Deploy();
	}

	private void OnUpdate(object sender, EventArgs e)
	{
		RefreshModified();
	}
	#endregion

	#region Unsorted methods
	/// <summary>
	/// Null detaches the connection node and the completion provider. A first connection creates
	/// the node through AddObject. A replacement clears the node's linked objects while keeping its
	/// expansion, marks the project modified, and moves open documents from the old connection to
	/// the new one. In both non-null cases the repository takes the new connection's completion
	/// provider.
	/// </summary>
	private void OnConnectionChanged(IDataConnection value)
	{
		if ( value == null )
		{
			if ( connectionFolder != null )
			{
				connectionFolder.NodeObject = null;
				connectionFolder = null;
			}
			completionRepository.CodeCompletionProvider = null;
		}
		else
		{
			if ( connectionFolder == null ) 
				AddObject(value);
			else
			{
				IDataConnection oldConnection = connectionFolder.NodeObject as IDataConnection;
				// Update node
				bool isExpanded = connectionFolder.IsExpanded;
				connectionFolder.Nodes.Clear();
				OnNodeChildrenRemoved(connectionFolder);
				connectionFolder.IsExpanded = isExpanded;
				connectionFolder.NodeObject = value;

				MarkModified();

				UpdateNodeStatus(connectionFolder);

				// Update connection in documents
				bool isActive = false;
				foreach( IDocument doc in ServiceManager.Documents)
				{
					IConnectable connectable = doc as IConnectable;
					if ( connectable != null && connectable.AllowChangeConnection && connectable.ConnectionSupport == oldConnection.ConnectionSupport)
					{
						connectable.ConnectionSupport = value.ConnectionSupport;
						isActive |= ServiceManager.Documents.ActiveDocument == connectable;
					}
				}
				// The connection list status is refreshed only if the active document was
				// switched.
				if ( isActive ) ServiceManager.Connections.UpdateNodeStatus(value);
			}
			completionRepository.CodeCompletionProvider = (value.ConnectionSupport as DataConnectionSupport).CompletionProvider;
		}
	}

	/// <summary>
	/// The first link also sets the project connection from the object, and an object whose type
	/// and full name are already linked throws. An open document for the object is attached to the
	/// new item.
	/// </summary>
	public void AddDbObjectLink(object dbObjectLink)
	{
		DbObject dbObject = dbObjectLink as DbObject;
		if ( !IsValidObject(dbObject)) return;

		if ( connectionFolder == null )
			OnConnectionChanged( dbObject.ConnectionSupport.DataConnection );
		else if ( connectionFolder.InConnectionList((dbObject).ObjectType, (dbObject).FullName) )
			throw new Exception(string.Format(ErrorsRes.ObjectAlreadyExistsInProject, dbObject.ObjectType, dbObject.FullName, root.Name));

		ObjectItem newObjectItem = CreateObjectItem((dbObject).ObjectType, (dbObject).Owner, (dbObject).Name);
		newObjectItem.ParentNode = connectionFolder;
		AddObject(newObjectItem);

		// Find document
		IDocument doc = ServiceManager.Documents.FindDocument( DocumentHelper.DescribeDbObject(dbObject));
		if ( doc != null )
		{
			doc.Item = newObjectItem;
		}

		if ( HierarchyWindow != null ) HierarchyWindow.SelectNode( newObjectItem, true);
	}

	public void ChooseConnection()
	{
		IDataConnection connection = connectionFolder == null ? null : connectionFolder.NodeObject as IDataConnection;
		if ( ProjectConnectionForm.Show( ownerFactory.Provider, ref connection ) )
			Connection = connection;
	}

	public INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew)
	{
		// Returns null when the target is not a project folder.
		if ( folder is ProjectFolder ) return (folder as ProjectFolder).AddFile(fileName, openDocument, isNew);
		return null;
	}

	public void AddItem(INode node, bool folder, bool isNew)
	{
		// A selected file stands for its parent folder.
		if ( node is FileItem ) node = node.ParentNode;
		if ( folder )
		{
			(node as ProjectFolder).OnAddFolder();
		}
		else
		{
			(node as ProjectFolder).AddItems(isNew);
		}
	}

	public IProjectView CreateViewHierarchy()
	{
		return new ProjectViewHierarchy(ServiceManager.ImageRepository.Images, completionRepository, GetChild(null, 0) as ProjectNode);
	}

	/// <summary>
	/// With useShortName, "C:\p\a.sql" becomes "a.sql" and matches the first file of that name
	/// anywhere in the tree, searched depth first.
	/// </summary>
	public INode GetFileByMoniker(string moniker, bool useShortName)
	{
		if ( useShortName ) moniker = Path.GetFileName(moniker);
		return FindFileInFolder(root, moniker, useShortName);
	}

	public void ReparseFile(string fileName)
	{
		if ( disposed ) return;
		ProjectFile projFile = GetFileByMoniker(fileName, false) as ProjectFile;
		// A forced task, so a file that already has a provider is parsed again with the same
		// provider.
		if ( projFile != null ) AddFileTask(projFile, true);
	}

	internal CompletionItem FindCompletionMember(string moniker)
	{
		IDbCompletionProvider provider = completionRepository.GetProviders()[moniker] as IDbCompletionProvider;
		if ( provider != null ) return provider.SoleMember as CompletionItem;
		return null;
	}

	private void MarkModified()
	{
		modified = true;
		// A custom deploy order is kept; the default list is dropped so the next read picks up
		// added or removed files.
		if ( defaultProjectFiles ) SetDeployFiles(null);
	}

	/// <summary>
	/// Searches depth first, entering each subfolder as it comes up in order; the first match wins.
	/// With fullName set, only the file name part of each path is compared; the comparison is
	/// case-sensitive and ordinal.
	/// </summary>
	private FileItem FindFileInFolder(ProjectFolder folder, string source, bool fullName)
	{
		FileItem result = null;
		string fileName;

		foreach(IFileSystemObject child in folder)
		{
			if ( child is ProjectFolder )
			{
				result = FindFileInFolder(child as ProjectFolder, source, fullName ) as FileItem;
				if (result == null) continue;
				break;
			}
			else if ( child is FileItem )
			{
				if ( fullName )
					fileName = Path.GetFileName( child.Path );
				else fileName = child.Path;

				if ( object.Equals(fileName, source) )
				{
					result = child as FileItem;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// sourceDir is a backslash-separated folder path under the root, walked by folder name; for
	/// example "sub\inner" with file "x.sql" in it. Each folder scan stops at the first child that
	/// is not a folder, so only folders listed before files are found. An empty sourceDir looks in
	/// the root.
	/// </summary>
	private ProjectFile FindFile(string sourceDir, string sourceName)
	{
		ProjectFolder dir = root;
		if ( sourceDir != string.Empty )
		{
			string[] dirs = sourceDir.Split('\\');
			if ( dirs == null || dirs.Length == 0 ) return null;

			for ( int i = 0; i< dirs.Length; i++)
			{
				bool found = false;
				foreach( IFileSystemObject f in dir)
				{
					if ( !(f is ProjectFolder) ) break;
					if ( (f is ProjectFolder) && f.Name == dirs[i] )
					{
						dir = f as ProjectFolder;
						found = true;
						break;
					}
				}
				if ( !found )
				{
					dir = null;
					break;
				}
			}
			if ( dir == null ) return null;
		}

		foreach ( IFileSystemObject f in dir )
			if ( f is ProjectFile && f.Name == sourceName ) return f as ProjectFile;
		return null;
	}

	/// <summary>
	/// With deploy false, every .sql file is marked deployable and appended. With deploy true, only
	/// .sql files not yet deployable are appended, and they stay non-deployable. Files missing from
	/// a saved order are therefore listed, but skipped by OnExecNextFile and not saved.
	/// </summary>
	private void FillDefFileList(ArrayList list, ProjectFolder folder, bool deploy)
	{
		foreach ( IFileSystemObject item in folder )
			if ( item is ProjectFile )
			{
				ProjectFile projFile = item as ProjectFile;
				if ( string.Compare(Path.GetExtension(projFile.Path), ".sql", true) == 0 )
				{
					if ( deploy )
					{
						if ( projFile.Deployable == false)
							list.Add(projFile);
					}
					else
					{
						projFile.Deployable = true;
						list.Add(projFile);
					}
				}
			}
			else if ( item is ProjectFolder )
			{
				FillDefFileList(list, item as ProjectFolder, deploy);
				continue;
			}
	}

	/// <summary>
	/// Skips missing or non-deployable entries, reads the file and starts the executor
	/// asynchronously, returning at once; OnExecDone calls back here for the next file. A read
	/// error offers Retry (same index), Ignore (next index) or Cancel (finish).
	/// </summary>
	private void OnExecNextFile()
	{
		while( deployIndex < DeployFiles.Count )
		{
			if ( (DeployFiles[deployIndex] as ProjectFile).Exists == false || (DeployFiles[deployIndex] as ProjectFile).Deployable == false)
			{ ++deployIndex; continue;}

			try
			{
				execution.Sql = FileUtils.ReadFile((DeployFiles[deployIndex] as ProjectFile).Path);
			}
			catch(IOException ioe)
			{
				switch( ServiceManager.Messages.ShowCustomMessage( null, ioe.Message, Application.SafeTopLevelCaptionFormat,
					new string[] {ResourceStrings2.RetryButton(), ResourceStrings2.IgnoreButton(), ResourceStrings2.CancelButton()}, 0, 2, MessageBoxIcon.Warning))
				{
					case 0:		continue;
					case 1:		++deployIndex; continue;
					case 2:		OnFinishDeploy(); return;
				}

			}

			execution.Moniker = (DeployFiles[deployIndex] as ProjectFile).Path;
			ServiceManager.Output.OutputString("General", string.Format(ResourceStrings2.ExecutingFile(), execution.Moniker ), false );
			execution.Start();
			return;
		}
		// Reached only when the loop ran past the last entry; a started file returns earlier.
		if ( deployIndex == DeployFiles.Count) OnFinishDeploy();
	}

	/// <summary>
	/// Handles the error recorded for the finished file. With StopOnError set, deployment pauses.
	/// Otherwise, unless it was the last file or Skip all was chosen before, the user picks Stop
	/// (0), Continue (1) or Skip all (2). For example, with 3 files, answering Skip all to an error
	/// in file 0 suppresses prompts for later errors.
	/// </summary>
	private void OnExecDone(object sender, AsyncOperationEventArgs e)
	{
		if ( deployException != null )
		{
			if ( (bool)ServiceManager.Options.GetValue("StopOnError") )
			{
				forcePause = true;
			}
			else if ( deployIndex < DeployFiles.Count - 1 && execution != null && !execution.GetSkipAllErrors())
			{
				int resultCode = ServiceManager.Messages.ShowCustomMessage( null, string.Format(ResourceStrings2.DeployErrorQuestion(), execution.Moniker, deployException.Message), Application.SafeTopLevelCaptionFormat,
					new string[] {ResourceStrings2.StopButton(), ResourceStrings2.ContinueButton(), ResourceStrings2.SkipAllErrorsButton() }, 0, 1, MessageBoxIcon.Warning);
				execution.SetSkipAllErrors(resultCode == 2);
				if ( resultCode == 0) forcePause = true;
			}
			deployException = null;
		}

		// Finishes when the list is done or a pause was requested.
		if ( (++deployIndex < DeployFiles.Count) && !forcePause ) OnExecNextFile();
		else OnFinishDeploy();
	}

	private void OnExecCancelled(object sender, AsyncOperationEventArgs e)
	{
		// If OnExecDone is raised for the cancelled run, it then finishes instead of chaining.
		forcePause = true;
	}

	private void OnExecFailed(object sender, AsyncExceptionEventArgs e)
	{
		deployException = e.Exception;
	}

	/// <summary>
	/// With no errors, the output window is shown without taking focus; otherwise the error list is
	/// activated.
	/// </summary>
	private void OnFinishDeploy()
	{
		isDeploying = false;
		if ( errorCount == 0 ) ServiceManager.Output.Window.ShowNoActivate();
		ServiceManager.Output.OutputString("General", string.Format(ResourceStrings2.ProjectDeployed(), Name), true );
		if ( errorCount > 0 )
			ServiceManager.ErrorList.Window.Activate();
	}

	/// <summary>
	/// Keeps the save dialog open when the chosen path is a file of this project and the user
	/// declines to overwrite it.
	/// </summary>
	private void OnScriptFileOk(object sender, CancelEventArgs e)
	{
		string fileName = (sender as SaveFileDialog).FileName;
		FileItem fileItem = GetFileByMoniker(fileName, false) as FileItem;
		if ( fileItem != null && !ServiceManager.Messages.AskQuestion(null, string.Format(ResourceStrings2.OverwriteProjectFileQuestion(), fileName)) )
			e.Cancel = true;
	}

	/// <summary>
	/// Reparsed handler: turns repository-driven refreshes back on and refreshes the whole tree
	/// once after a parse pass.
	/// </summary>
	private void OnPkgRepaired(object sender, EventArgs e)
	{
		fIsWritingError = true;
		StartRefresh(null);
	}

	private void OnRepositoryUpdated()
	{
		if ( fIsWritingError ) StartRefresh(null);
	}

	private bool IsValidObject(IDbObject dbObject)
	{
		// Only top-level objects without an owner object can be linked, and not schemas or
		// databases.
		return dbObject != null && dbObject.OwnerObject == null && dbObject.ObjectType != "Schema" && dbObject.ObjectType != "Database";
	}

	#endregion

	#region Command handlers

	private void OnChangeConnectionChk(ICommand cmd, ref CommandStatus status)
	{
		cmd.Enabled = !IsDeploying;
	}

	private void OnChangeConnection(ICommand cmd, ref CommandStatus status)
	{
		ChooseConnection();
	}

	private void OnDeployChk(ICommand cmd, ref CommandStatus status)
	{
		// Reading DeployFiles may build the default list as a side effect.
		cmd.Enabled = !IsDeploying && Connection != null && DeployFiles.Count > 0;
	}

	private void OnDeploy(ICommand cmd, ref CommandStatus status)
	{
		Deploy();
	}

	private void OnDeployOrderStatus(ICommand cmd, ref CommandStatus status)
	{
		cmd.Enabled = !IsDeploying;
	}

	private void OnDeployOrder(ICommand cmd, ref CommandStatus status)
	{
		// The deploy order command only refreshes the modified flag.
		RefreshModified();
	}

	private void OnCancelDeploy(ICommand cmd, ref CommandStatus status)
	{
		CancelDeploy();
	}

	/// <summary>
	/// Targets the first selected node, or the root when nothing is selected. Every command is
	/// disabled during deployment, and add commands need a folder or file. Exclude needs a node
	/// other than the project node, and cancel deploy is visible only while deploying.
	/// </summary>
	private void OnCanAddChildItem(ICommand cmd, ref CommandStatus status)
	{
		INode node = null;
		if ( HierarchyWindow.SelectedNodes.Length > 0 )
			node = HierarchyWindow.SelectedNodes[0];
		else
			node = GetChild(null, 0);

		bool enabled = !IsDeploying;
		string name = cmd.Name;
		if ( name == ConfigRes.CmdProjectAddNewFile || name == ConfigRes.CmdProjectAddFolder || name == ConfigRes.CmdProjectAddExFile )
			enabled &= node is FolderItem || node is FileItem;
		else if ( name == ConfigRes.CmdProjectExclude )
			enabled &= node != null && !(node is ProjectNode);
		else if ( name == ConfigRes.CmdProjectCancelDeploy )
			cmd.Visible = enabled = IsDeploying;
		cmd.Enabled = enabled;
	}

	private void OnExportToScript(ICommand cmd, ref CommandStatus status)
	{
		ExportDeployScript();
	}

	private void OnAddChildItem(ICommand cmd, ref CommandStatus status)
	{
		INode node = null;
		if ( HierarchyWindow.SelectedNodes.Length > 0 )
			node = HierarchyWindow.SelectedNodes[0];
		else
			node = GetChild(null, 0);

		// isNew is true only for the add new file command; add existing file passes false.
		if ( node != null )
			AddItem(node, cmd.Name == ConfigRes.CmdProjectAddFolder, cmd.Name == ConfigRes.CmdProjectAddNewFile);
	}

	private void OnExcludeFromProject(ICommand cmd, ref CommandStatus status)
	{
		INode node = null;
		if ( HierarchyWindow.SelectedNodes.Length > 0 )
			node = HierarchyWindow.SelectedNodes[0];
		else
			node = GetChild(null, 0);

		if ( node == null ) return;

		// Files leave the project through DeleteFromHierarchy; other nodes go through the
		// hierarchy window.
		if ( node is ProjectFile )
		{
			(node as ProjectFile).DeleteFromHierarchy();
			return;
		}
		HierarchyWindow.DeleteNode(node);
	}

	#endregion

	#region Metadata parsing
	/// <summary>
	/// SaveAs asks for a path and moves the root to it before writing. The file holds the root with
	/// its version, the provider guid and the connection. It adds an Include element when the root
	/// has children, and a Deploy element only for a custom order. Success clears modified and
	/// loading; any exception is shown and returns false, and the writer is closed in every case.
	/// </summary>
	public bool OnSave(ProjectSaveMode saveMode)
	{
		XmlTextWriter writer = null;
		try
		{
			if ( saveMode == ProjectSaveMode.SaveAs )
			{
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Filter = ownerFactory.Filter;
				dlg.FilterIndex = 0;
				dlg.RestoreDirectory = true;
				dlg.FileName = ProjectPath;
				if ( dlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK ) return false;
				root.SetProjectPath(dlg.FileName, true, true);
			}

			writer = new XmlTextWriter(ProjectPath, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteComment(" Vendor (www.vendor.example), the Project File ");
			writer.WriteComment(" Modifying this generated file will probably render it invalid ");
			writer.WriteStartElement(RootElementName);
			writer.WriteAttributeString("Version", version);

			writer.WriteStartElement("Provider");
			writer.WriteAttributeString("Guid", ownerFactory.Provider.ToString());
			writer.WriteEndElement();

			SaveConnection(writer);

			if ( root.Count > 0 )
			{	// Save "Include" node
				writer.WriteStartElement("Include");
				SaveProjectFolder(writer, root);
				SaveProjectFile(writer, root);
				writer.WriteEndElement();
			}

			// Default lists are not written, so a reload rebuilds them from the tree.
			if ( Fmap != null && Fmap.Count > 0 && !defaultProjectFiles )
			{	// Save "Deploy" node
				writer.WriteStartElement("Deploy");
				SaveProjectRelationFiles(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.WriteEndDocument();

			modified = false;
			loading = false;
			return true;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
			return false;
		}
		finally
		{
			if ( writer != null ) writer.Close();
		}
	}

	/// <summary>
	/// Stores the connection by name and display connection string, then each linked object by
	/// type, owner and name.
	/// </summary>
	private void SaveConnection(XmlTextWriter writer)
	{
		if ( connectionFolder != null )
		{
			#region Save connection link
			writer.WriteStartElement("Connection");
			writer.WriteAttributeString("Name", (connectionFolder.NodeObject as IDataConnection).Name);
			writer.WriteAttributeString("ConnectionString", (connectionFolder.NodeObject as IDataConnection).DisplayConnectionString);
			#region  Save child
			foreach(ObjectItem f in connectionFolder.Nodes)
			{
				writer.WriteStartElement("Object");
				writer.WriteAttributeString("Type", f.Type);
				writer.WriteAttributeString("Owner", f.Owner);
				writer.WriteAttributeString("Name", f.Name);
				writer.WriteEndElement();
			}
			#endregion
			writer.WriteEndElement();
			#endregion
		}
	}

	/// <summary>
	/// Writes only empty folders; a non-empty folder is implied by the RelPath of its files. An
	/// empty "a\b" is saved as one Folder element, from which ParseFolderItem creates "a" and then
	/// "a\b".
	/// </summary>
	private void SaveProjectFolder(XmlTextWriter writer, FolderItem folder)
	{
		foreach (IFileSystemObject item in folder)
		{
			if ( item is FolderItem)
			{
				if ((item as FolderItem).Count == 0)
				{
					writer.WriteStartElement("Folder");
					writer.WriteAttributeString("Name", item.Path);
					writer.WriteEndElement();
				}
				else
					SaveProjectFolder(writer, item as FolderItem);
			}
		}
	}

	/// <summary>
	/// RelPath is the parent folder path, and Link is the file path relative to the project
	/// directory, which ParseFileItem turns back into an absolute path.
	/// </summary>
	private void SaveProjectFile(XmlTextWriter writer, FolderItem folder)
	{
		foreach (IFileSystemObject item in folder)
		{
			if ( item is FileItem )
			{
				writer.WriteStartElement("File");
				writer.WriteAttributeString("RelPath", item.Parent.Path);
				writer.WriteAttributeString("Link", FileUtils.EvaluateRelativePath( Path.GetDirectoryName(ProjectPath), item.Path) );
				writer.WriteEndElement();
			}
			else if ( item is FolderItem && (item as FolderItem).Count > 0)
			{
				SaveProjectFile(writer, item as FolderItem);
			}
		}
	}

	/// <summary>
	/// Writes only deployable entries, in list order, by folder path and name, which
	/// ParseDeployFilesNode resolves with FindFile.
	/// </summary>
	private void SaveProjectRelationFiles(XmlTextWriter writer)
	{
		foreach( ProjectFile f in Fmap)
		{
			if ( f.Deployable == false) continue;
			writer.WriteStartElement("File");
			writer.WriteAttributeString("RelPath", f.Parent.Path);
			writer.WriteAttributeString("Name", f.Name );
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes per-user document state: the active document moniker, then each saved document of
	/// this project. Each document gets its connection name, active view, object identity and pin
	/// state, with the file name as text. Nothing is written when no documents are open.
	/// </summary>
	public void SaveOptions(XmlTextWriter writer)
	{
		if ( ServiceManager.Documents.Count == 0) return;

		writer.WriteStartElement("Documents");
		string activeDocMoniker = "";
		if ( ServiceManager.Documents.ActiveDocument != null )
			activeDocMoniker = ServiceManager.Documents.ActiveDocument.Moniker;

		writer.WriteAttributeString("Active", activeDocMoniker);
		foreach(IDocument doc in ServiceManager.Documents)
		{
			if ( doc.IsNew || doc.Hierarchy != this) continue;
			writer.WriteStartElement("Document");
			IConnectable connectable = doc as IConnectable;
			if ( connectable != null && connectable.ConnectionSupport != null  )
			{
				string connection = connectable.ConnectionSupport.DataConnection.Name;
				writer.WriteAttributeString("Connection",connection );
			}
			writer.WriteAttributeString("Active", doc.Window.ActiveView.Name );

			if ( doc is IDbObjectDocument )
			{
				IDbObjectDocument editor = doc as IDbObjectDocument;
				DbObject dbObject = editor.DbObject as DbObject;
				writer.WriteAttributeString("Type", dbObject.ObjectType);
				writer.WriteAttributeString("Owner", dbObject.Owner);
				writer.WriteAttributeString("Name", dbObject.Name);
				writer.WriteAttributeString("Pin", editor.IsPinned.ToString());
			}

			writer.WriteString(doc.FileName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void XmlParseError(XmlTextReader reader, string name)
	{
		// Always throws, giving the file, line, and expected and found element names.
		throw new ArgumentException(string.Format(ResourceStrings2.ProjectFileParseError(), ProjectPath,
			reader.LineNumber, name, reader.Name) );
	}

	/// <summary>
	/// Expects the root element, then Provider, then optional Connection, Include and Deploy in
	/// that order; a different provider guid throws. After each optional section an end element is
	/// skipped, so the reader rests on the next section.
	/// </summary>
	private void LoadFromFile()
	{
		if ( connectionFolder != null ) OnConnectionChanged(null);

		XmlTextReader reader = null;
		try
		{
			reader = new XmlTextReader(ProjectPath);
			reader.WhitespaceHandling = WhitespaceHandling.None;
			// Skips the declaration and comments to reach the root element.
			reader.MoveToContent();

			if ( reader.Name != RootElementName ) XmlParseError(reader, RootElementName);
			version = reader.GetAttribute("Version");
			reader.Read();
			if ( reader.Name != "Provider" ) XmlParseError(reader, "Provider");
			Guid provider = new Guid(reader.GetAttribute("Guid"));
			if ( !ownerFactory.Provider.Equals(provider) )
				throw new Exception(ResourceStrings2.InvalidProjectFile());
			reader.Read();

			if ( reader.Name == "Connection" )
			{
				ParseConnection(reader);
				if ( reader.NodeType == XmlNodeType.EndElement ) reader.Read();
			}
			if ( reader.Name == "Include" )
			{
				ParseIncludeFilesNode(reader);
				if ( reader.NodeType == XmlNodeType.EndElement ) reader.Read();
			}

			if ( reader.Name == "Deploy" )
			{
				ParseDeployFilesNode(reader);
			}

			root.IsExpanded = true;
		}
		finally
		{if ( reader != null ) reader.Close();}
	}

	/// <summary>
	/// Reads Object children until the Connection end element. A non-Object node before any object
	/// ends the loop; for an empty Connection element, the reader is then already on the next
	/// section. A non-Object node after objects is a parse error.
	/// </summary>
	private void ParseConnection(XmlTextReader reader)
	{
		string name = reader.GetAttribute("Name");
		string connectionString = reader.GetAttribute("ConnectionString");
		connectionFolder = new ConnectionNode( DataConnectionSupport.Get(ownerFactory.Provider,
			connectionString, name));
		connectionFolder.ParentHierarchy = this;
		connectionFolder.ParentNode = root;

		bool loaded = false;
		do
		{
			reader.Read();
			if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == "Connection" )
				break;

			if ( reader.Name != "Object" )
			{
				if ( !loaded ) break;
				XmlParseError(reader, "Object"); continue;
			}
			loaded = true;
			string objectType = reader.GetAttribute("Type");
			string objectOwner = reader.GetAttribute("Owner");
			string objectName = reader.GetAttribute("Name");

			ObjectItem newObjectItem = CreateObjectItem(objectType, objectOwner, objectName);
			connectionFolder.AddObject(newObjectItem, true);
		}while ( !reader.EOF );

		connectionFolder.Sort();
	}

	private void ParseIncludeFilesNode(XmlTextReader reader)
	{
		// Caches folders by path for this element only, so each folder is created once.
		Hashtable folderMap = new Hashtable(1);
		try
		{
			while ( reader.Read() )
			{
				// File and Folder are empty elements, so the first end element is the end of
				// Include.
				if ( reader.NodeType == XmlNodeType.EndElement ) break;

				if ( reader.Name == "Folder" )
					ParseFolderItem(reader.GetAttribute("Name"), folderMap);
				else if ( reader.Name == "File" )
					ParseFileItem(reader, folderMap);
				else XmlParseError(reader, "File");
			}
		}
		finally
		{
			folderMap.Clear();
		}
	}

	/// <summary>
	/// Creates missing ancestors first. For "a\b", GetDirectoryName gives "a", which is created
	/// under the root because its own parent path is empty. "a\b" is then inserted into "a" at its
	/// sorted position.
	/// </summary>
	private FolderItem ParseFolderItem(string path, Hashtable folderMap)
	{
		FolderItem result = folderMap[path] as FolderItem;
		if ( result == null )
		{
			folderMap[path] = result = new ProjectFolder(path, root);

			string parentPath = Path.GetDirectoryName(path);
			FolderItem parent;
			if ( parentPath == string.Empty || parentPath == "." )
				parent = root;
			else
			{
				parent = folderMap[parentPath] as FolderItem;
				if ( parent == null ) parent = ParseFolderItem(parentPath, folderMap);
			}

			parent.AddChild(parent.GetInsertIndexForChild(result), result);
			result.ParentNode = parent;
			result.ParentHierarchy = this;
		}
		return result;
	}

	private void ParseFileItem(XmlTextReader reader, Hashtable folderMap)
	{
		string relPath = reader.GetAttribute("RelPath");
		string linkPath = reader.GetAttribute("Link");
		FolderItem parent;
		// An empty RelPath places the file in the root.
		if (relPath == string.Empty)
			parent = root;
		else
			parent = ParseFolderItem(relPath, folderMap);

		// Parse file
		linkPath = FileUtils.EvaluateAbsolutePath(Path.GetDirectoryName(ProjectPath),linkPath);

		FileItem fileItem = new ProjectFile(linkPath, root);
		parent.AddChild(parent.GetInsertIndexForChild(fileItem), fileItem);
		fileItem.ParentNode = parent;
		fileItem.ParentHierarchy = this;
	}

	/// <summary>
	/// Rebuilds the saved order, marking each resolved file deployable and dropping entries
	/// FindFile cannot resolve. If any were found, the other .sql files are appended but stay
	/// non-deployable. If none were, the default fill marks every .sql file deployable.
	/// defaultProjectFiles is left unchanged.
	/// </summary>
	private void ParseDeployFilesNode(XmlTextReader reader)
	{
		Fmap = new ArrayList();

		while ( reader.Read() )
		{
			if ( reader.NodeType == XmlNodeType.EndElement ) break;
			if ( reader.Name == "File" )
			{
				string relPath = reader.GetAttribute("RelPath");
				string name = reader.GetAttribute("Name");

				ProjectFile file = FindFile( relPath, name);

				if ( file != null )
				{
					Fmap.Add(file);
					file.Deployable = true;
				}
			}
		}
		FillDefFileList(Fmap, root, Fmap.Count > 0);
	}

	/// <summary>
	/// Returns false unless the reader is on Documents. Each Document is reopened with the
	/// connection of the saved name. File documents open only if the file exists and fall back to
	/// the current connection; object documents are skipped when their connection is missing.
	/// Object documents open locked with their pin state, and the saved active view is restored for
	/// every reopened document.
	/// </summary>
	public bool LoadOptions(XmlTextReader reader)
	{
		if ( reader.Name != "Documents") return false;

		string activeMoniker = reader.GetAttribute("Active");

		forcedRepaired = true;
		try
		{
			while ( reader.Read() )
			{
				// Stops at the first end element other than a Document end, which is the end of
				// Documents.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name != "Document" ) break;
				if ( reader.Name != "Document") XmlParseError( reader, "Document");
				string connectionName = reader.GetAttribute("Connection");
				string activeView = reader.GetAttribute("Active");
				string type = reader.GetAttribute("Type");
				string owner = reader.GetAttribute("Owner");
				string name = reader.GetAttribute("Name");
				string moniker  = reader.ReadString();

				IDataConnection connection = null;
				foreach (IDataConnection conn in ServiceManager.Connections)
					if ( conn.Name == connectionName )
					{
						connection = conn;
						break;
					}

				if ( connection == null )
				{
					if ( type != null ) continue;
					connection = ServiceManager.Connections.CurrentConnection;
				}

				INode fileItem = GetFileByMoniker(moniker, false);
				IDocument doc = null;
				if ( type == null )
				{ // Main file
					if ( moniker != "" && File.Exists(moniker))
					{
						Guid provider = connection != null ? connection.Provider : Factory.Provider;
						doc = ServiceManager.Documents.CreateDocument( moniker, provider, "", false, this, fileItem);
						// A file outside the project takes the saved connection if its document
						// uses a different one.
						if ( fileItem == null && connection != null && doc as IConnectable != null && (doc as IConnectable).ConnectionSupport != connection.ConnectionSupport )
							(doc as IConnectable).ConnectionSupport = connection.ConnectionSupport;
					}
				}
				else
				{
					SchemaObjectNameConverter converter = connection.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;
					// Builds owner.name with each part quoted only when needed and its case kept.
					string fullName = converter.Validate(owner, ValidateOptions.QuoteIfNeeded | ValidateOptions.PreserveCase) + ".";
					fullName += converter.Validate(name, ValidateOptions.QuoteIfNeeded | ValidateOptions.PreserveCase);
					IDbObject dbObject = (connection.ConnectionSupport as DataConnectionSupport).CreateObjectByType( fullName,
						false, false, new string[] { type } );
					if ( dbObject != null )
					{
						doc = ServiceManager.Documents.CreateDocument( DocumentHelper.DescribeDbObject(dbObject), connection.Provider, "", true, this, fileItem);
						(doc as DbObjectDocument).SetLocked(true);
						(doc as DbObjectDocument).Initialize(connection.ConnectionSupport.Hierarchy, dbObject);
						(doc as DbObjectDocument).IsPinned = Convert.ToBoolean(reader.GetAttribute("Pin"));
					}
				}

				if ( doc != null )
				{
					if ( doc.Window == null ) ServiceManager.Windows.CreateDocumentWindow(doc);
					foreach(IDocumentView view in doc.Views)
					{
						if ( view.Name == activeView )
						{
							doc.Window.ActiveView = view;
							break;
						}
					}
				}
			}
		}
		finally
		{
			forcedRepaired = false;
			// Activates the saved active document, or else the current one. For an already active
			// document, OnActivatedDocument is called directly, so a locked object document is
			// still unlocked and reloaded.
			if ( activeMoniker != null )
			{
				IDocument doc = ServiceManager.Documents.FindDocument(activeMoniker);
				if ( doc == null ) doc = ServiceManager.Documents.ActiveDocument;
				if ( doc != null )
				{
					if ( doc != ServiceManager.Documents.ActiveDocument )
						doc.Window.Activate();
					else OnActivatedDocument(this, new DocumentEventArgs(doc));
				}
			}
		}
		return true;
	}

	#endregion

	#region Node methods

	/// <summary>
	/// A file system object goes into the folder set as its ParentNode at its sorted position, and
	/// project files become deployable. An object item goes into the connection list, and a
	/// connection becomes the connection node. The parent is then expanded, the add is announced
	/// and the project is marked modified. Any other object adds nothing and is returned unchanged.
	/// </summary>
	public override INode AddObject(object nodeObject)
	{
		INode nodeParent  = null;
		INode nodeAfter = null;
		INode newNode = null;

		// Add file to tree
		if ( nodeObject is IFileSystemObject )
		{
			IFileSystemObject file = nodeObject as IFileSystemObject;
			FolderItem parentFolder = (file as INode).ParentNode as FolderItem;
			int insPos = parentFolder.GetInsertIndexForChild(file);
			parentFolder.AddChild(insPos, file);
			(file as INode).ParentHierarchy = this;

			if ( insPos > 0 ) nodeAfter = parentFolder[insPos - 1];

			nodeParent = parentFolder;

			newNode = file as INode;

			if ( nodeObject is ProjectFile )
				(nodeObject as ProjectFile).Deployable = true;
		}
		else if ( nodeObject is ObjectItem )
		{
			ObjectItem childNode = (ObjectItem)nodeObject;
			int insPos = connectionFolder.AddObject(childNode, true);
			nodeAfter = insPos > 0 ? connectionFolder.GetObject(insPos - 1) : null;

			nodeParent = connectionFolder;
			newNode = childNode;
		}
		else if ( nodeObject is IDataConnection )
		{
			connectionFolder = new ConnectionNode( nodeObject as IDataConnection);
			connectionFolder.IsExpanded = true;
			connectionFolder.ParentHierarchy = this;
			connectionFolder.ParentNode = root;

			nodeParent = root;
			newNode = connectionFolder;
		}

		if (newNode != null )
		{
			if ( !nodeParent.IsExpanded)
			{
				nodeParent.IsExpanded = true;
				UpdateNodeStatus(nodeParent);
			}
			// GetNodes puts the connection node before the root's folder contents, so a first root
			// child goes after it.
			if (nodeParent == root && nodeAfter == null) nodeAfter = connectionFolder;
			OnNodeAdded(false, nodeParent, nodeAfter, newNode);
			MarkModified();
		}
		return (INode)nodeObject;
	}

	public override void DeleteNode(INode node)
	{
		base.DeleteNode(node);
		MarkModified();
		// Removing the connection node also clears the connection and the completion provider.
		if ( node is ConnectionNode ) OnConnectionChanged( null);
	}

	public override IList GetContextMenuItems(INode node)
	{
		ArrayList items = base.GetContextMenuItems(node) as ArrayList;
		if ( node is ProjectNode )
		{
			(items[items.Count - 1] as ContextMenuItem).BeginGroup = true;
			ContextMenuItem newItem = new ContextMenuItem( ResourceStrings2.UpdateMetadataMenuItem(), new EventHandler(OnUpdate));
			newItem.Enabled = !IsDeploying;
			items.Add(newItem);

			newItem = new ContextMenuItem( ResourceStrings2.DeployRelatedFilesMenuItem(), new EventHandler(OnDeployCreateScript));
			// Deploy is disabled while a debug session runs; this is checked only when the
			// debugger service is loaded.
			newItem.Enabled = Connection != null && !IsDeploying && (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession) && DeployFiles.Count > 0;
			items.Add(newItem);
		}
		return items;
	}

	protected override void ChangeNodeObject(INode node, object newObject)
	{
		if ( newObject is IDataConnection )
			connectionFolder.NodeObject = newObject;
	}

	/// <summary>
	/// Null returns the top-level list kept by SetNodes; the project node lists the connection node
	/// first, then its folders and files.
	/// </summary>
	protected override IList GetNodes(INode node)
	{
		if ( node == null ) return children;
		if ( node is ProjectNode )
		{
			ArrayList result = new ArrayList(root);
			if ( connectionFolder != null ) result.Insert(0, connectionFolder);
			return result;
		}
		if ( node is FolderItem ) return node as FolderItem;
		if ( node is Node ) return (node as Node).Nodes;
		return null;
	}

	protected override void SetNodes(INode node, IList list)
	{
		if ( node == null )
			children = list;
	}

	/// <summary>
	/// For the project node, the connection is replaced by the matching one in the global
	/// connection list. The match is by identity, otherwise by login-equivalent connection string,
	/// so the tree shows that instance when one exists.
	/// </summary>
	protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
	{
		ArrayList list = new ArrayList();

		if ( nodeObject == null )
		{
			root.IsExpanded = true;
			list.Add(root);
		}
		else if ( nodeObject is IDataConnection && connectionFolder.Nodes != null )
			list.AddRange(connectionFolder.Nodes);
		else if ( nodeObject is ProjectFolder)
		{
			if ( nodeObject is ProjectNode && connectionFolder != null)
			{
				IDataConnection loaded = connectionFolder.NodeObject as IDataConnection;
				IDataConnection exists = null;
				foreach ( IDataConnection conn in ServiceManager.Connections )
					if ( conn == loaded )
					{
						exists = conn;
						break;
					}
				if ( exists == null )
				{
					foreach( IDataConnection conn in ServiceManager.Connections )
						if ( conn.ConnectionSupport.LoginEquivalentTo( loaded.ConnectionSupport.ConnectionString ) )
						{
							exists = conn;
							break;
						}
				}
				if ( exists != null )
					list.Add(exists);
				else
					list.Add(connectionFolder.NodeObject);
			}
			list.AddRange(nodeObject as ProjectFolder);
		}
		return list;
	}

	protected override INode CreateNode(INode parentNode, object nodeObject)
	{
		if ( nodeObject == null ) return root;
		return nodeObject as INode;
	}

	protected override void BeforeStartRefresh(ref INode node)
	{
		node = null; // Refresh all the tree
	}

	/// <summary>
	/// Any two connections count as the same object; nothing else does.
	/// </summary>
	protected override bool IsSameObject(object newObject, object oldObject)
	{
		if ( newObject is IDataConnection)
			return true;

		return false;
	}

	protected override NodeObjectState GetObjectState(object nodeObject)
	{
		if ( nodeObject is FileItem ) return NodeObjectState.CheckExistence;
		return base.GetObjectState(nodeObject);
	}

	/// <summary>
	/// For an open text editor with a SQL parser, the editor's local provider goes straight to the
	/// repository instead of a disk parse. Its parser switches to the project repository when both
	/// use the same connection provider; otherwise its providers are cleared and it reparses. A
	/// file that is not open is queued for background parsing. New .sql files are appended to an
	/// existing deploy list.
	/// </summary>
	protected override void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
	{
		base.OnNodeAdded (delayed, parentNode, prevSiblingNode, node);
		if ( node is FileItem)
		{
			IDocument doc = ServiceManager.Documents.FindDocument((node as FileItem).Path);
			if ( doc != null )
			{
				IDocumentView textView = doc.Views[ConfigRes.Text];
				if ( textView != null )
				{
					SqlSyntaxParser parser = ((textView.Control as ITextEditor).Parser as SqlSyntaxParser);
					if (parser != null )
					{
						// Update code completion info for document.
						completionRepository.AddProvider((node as FileItem).Path, parser.LocalCompletionProvider);
						if ( (parser.CompletionRepository as CompletionRepository2).CodeCompletionProvider == completionRepository.CodeCompletionProvider )
							parser.CompletionRepository = completionRepository;
						else
						{
							(parser.CompletionRepository as CompletionRepository2).GetProviders().Clear();
							parser.DocumentMoniker = doc.Moniker;
							parser.ReparseText();
						}
					}
				}
			}
			else
				AddFileTask(node as FileItem, false);

			if ( Fmap != null && string.Compare(Path.GetExtension((node as FileItem).Path), ".sql", true) == 0 )
				Fmap.Add(node);
		}
	}

	public override void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
	{
		// Marks the project modified, which drops a default deploy list. A move to the top of the
		// root goes after the connection node.
		MarkModified();
		if (parentNode == root && prevSiblingNode == null)
			prevSiblingNode = connectionFolder;
		base.OnNodeMoved (parentNode, prevSiblingNode, node);
	}

	protected override void OnNodeDeleted(NodeEventArgs e)
	{
		// Drops the file's completion provider and deploy entry, and restarts parsing if the
		// worker is on this file.
		if ( e.Node is FileItem )
			this.RemoveFileTask(e.Node as FileItem);
		base.OnNodeDeleted (e);
	}

	#endregion

	#region IErrorProvider Members

	protected virtual Error CreateError(ErrorCategory category, string description, string moniker, int line, int column, int character)
	{
		return new Error(this, category, description, moniker, line, column, character);
	}

	/// <summary>
	/// Deletes the text marker kept in the error's Tag; only this provider's errors lower
	/// errorCount.
	/// </summary>
	public virtual void OnRemoveError(IError error)
	{
		if ( error == null ) return;

		ITextMarker marker = error.Tag as ITextMarker;
		if ( marker != null && marker.IsValid )
			marker.Delete();
		if ( error.ErrorProvider == this )
			errorCount--;
	}

	/// <summary>
	/// Opens the file's text view, creating and activating a window if needed, then lets the
	/// document navigate to the error.
	/// </summary>
	public virtual void NavigateToError(IError error)
	{
		IDocument doc = ServiceManager.Documents.CreateDocument(error.Moniker, ownerFactory.Provider, ConfigRes.Text, false, null, null);
		if ( doc != null )
		{
			if ( doc.Window == null )
				ServiceManager.Windows.CreateDocumentWindow(doc).Activate();
			(doc as IErrorProvider).NavigateToError(error);
		}
	}

	/// <summary>
	/// Also marks the error in an open document for the moniker; errorCount feeds OnFinishDeploy.
	/// </summary>
	public virtual IError AddError(ErrorCategory category, string description, string moniker, int line, int column, int character)
	{
		Error error = CreateError(category, description, moniker, line, column, character);
		ServiceManager.ErrorList.Add(error);
		CommandHandlers handlers = ServiceManager.Documents.FindDocument(moniker) as CommandHandlers;
		if ( handlers != null )
			handlers.AddErrorMarker(error);
		errorCount++;
		return error;
	}

	#endregion

	#region IWin32DragDrop Members

	public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
	{
		effect = DragDropEffects.None;
		return 0;
	}

	public int DragLeave()
	{
		return 0;
	}

	/// <summary>
	/// Accepts three formats. A linkable object is accepted from the project's connection, or from
	/// any connection when none is set. A file system object of this hierarchy is accepted when
	/// moved to another place, and a data connection only while none is set. An accepted target
	/// node is remembered for Drop.
	/// </summary>
	public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
	{
		effect = DragDropEffects.None;
		if ( dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat))
		{
			// Add MetaData object connection folder
			IDbObject meta = dataObject.GetData(ConfigRes.MetaDataObjectFormat) as IDbObject;
			if ( IsValidObject(meta) && (connectionFolder == null ||
				(meta != null && meta.ConnectionSupport == (connectionFolder.NodeObject as IDataConnection).ConnectionSupport)) )
				effect = DragDropEffects.Move;
		}
		else if ( dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat) && node is IFileSystemObject )
		{
			// Drag&Drop FileSystemObject
			INode file = dataObject.GetData(ConfigRes.FileSystemObjectFormat) as INode;
			// For example, a file dropped on a sibling file in the same folder is refused, while
			// one dropped on another folder is accepted.
			if ( file != node && file.ParentHierarchy == this && file.ParentNode != node &&
				( node is FolderItem || file.ParentNode != node.ParentNode ))
				effect = DragDropEffects.Move;
		}
		else if ( dataObject.GetDataPresent(ConfigRes.DataConnectionFormat) && connectionFolder == null )
			effect = DragDropEffects.Move;
		if ( effect != DragDropEffects.None )
			parentNodeForDrop = node;
		return 0;
	}

	/// <summary>
	/// Handles a dropped connection, object link, moved file system object or text path. Moves go
	/// into the folder remembered by DragOver, and a file target means that file's folder. A text
	/// path must name an existing file not yet in the project. Any exception is shown as a warning
	/// and leaves the effect None.
	/// </summary>
	public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
	{
		effect = DragDropEffects.None;
		try
		{
			if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat))
			{
				AddObject(dataObject.GetData(ConfigRes.DataConnectionFormat));
			}
			else if ( dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat) )
			{
				AddDbObjectLink( dataObject.GetData(ConfigRes.MetaDataObjectFormat) as DbObject );
			}
			else if ( dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat))
			{
				IFileSystemObject newFile = dataObject.GetData(ConfigRes.FileSystemObjectFormat) as IFileSystemObject;
				FolderItem parentFolder = null;
				if ( parentNodeForDrop is FileItem ) parentFolder = parentNodeForDrop.ParentNode as FolderItem;
				else parentFolder = parentNodeForDrop as FolderItem;

				if ( !parentFolder.IsExpanded )
				{
					parentFolder.IsExpanded = true;
					UpdateNodeStatus(parentFolder);
				}
				int index = parentFolder.GetInsertIndexForChild(newFile);
				INode nodeAfter = null;
				if ( index != 0) nodeAfter = parentFolder[index - 1];
				// The item is inserted into the new folder before it is removed from the old one,
				// which is found through its still unchanged Parent; Parent is reassigned last.
				parentFolder.AddChild(index, newFile);

				(newFile.Parent as FolderItem).RemoveChild(newFile);
				if ( newFile is FolderItem ) (newFile as FolderItem).UpdatePaths(parentFolder);
				newFile.Parent = parentFolder;

				OnNodeMoved(parentFolder, nodeAfter, newFile as INode);
			}
			else if (dataObject.GetDataPresent(DataFormats.Text) )
			{
				string relPath = (string)dataObject.GetData(DataFormats.Text);
				// Returning here leaves the effect None.
				if ( node == null || !File.Exists( relPath ) ) return 0;

				if ( GetFileByMoniker(relPath, false) != null)
				{	// Don't need to add
					ServiceManager.Messages.ShowWarning(null, string.Format(ResourceStrings2.FileAlreadyIncluded(),
						relPath, Name) );
				}
				else
				{
					FolderItem folder = null;
					if ( node is FileItem) folder = node.ParentNode as FolderItem;
					else folder = node as FolderItem;

					ProjectFile newObject = new ProjectFile(relPath, root);
					newObject.ParentNode = folder;
					AddObject(newObject);
				}
			}
			effect = DragDropEffects.Move;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowWarning(null, ex.Message);
		}
		return 0;
	}
	#endregion
}
