using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Vs;

using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.SqlEditor;
using JallaRel.XBars;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Tree hierarchy for one database project: the project file, its single connection node with
	/// linked database objects, folders and SQL script files. It also runs a background parser for
	/// code completion and deploys the scripts one at a time through an asynchronous executor.
	/// </summary>
	internal abstract partial class ProjectHierarchy : HierarchyBase, IProject, IErrorProvider
	{

#if SYNTAX_PARSER
		/// <summary>
		/// One queued background parse of a single project file, holding the completion provider
		/// that the parse result goes into.
		/// </summary>
		public class ParseTask
		{
			private string path;
			private IDbCompletionProvider provider = null;
			private bool force = false;

			/// <summary>
			/// Returns null when there is nothing to do: the file is missing, its extension is not
			/// exactly ".sql", or the file already has a local provider and the parse is not
			/// forced. A file seen for the first time gets a fresh provider from the parser.
			/// </summary>
			public static ParseTask CreateParseTask(SqlSyntaxParser parser, 
				FileItem file, bool forced)
			{
				if (!File.Exists(file.Path) ||
					(System.IO.Path.GetExtension(file.Path) != ".sql"))
					return null;

				IDbCompletionProvider localCompletionProvider =
					((SqlCompletionRepository)parser.CompletionRepository).LocalProviders[file.Path]
					as IDbCompletionProvider;

				if (localCompletionProvider == null)
					localCompletionProvider = parser.CreateCompletionProvider();
				else
					if (!forced) return null;
				
				return new ParseTask(localCompletionProvider, file.Path, forced);
			}
			
			public string Path
			{
				get {return path;}
			}
			
			public IDbCompletionProvider CompletionProvider
			{
				get {return provider;}
			}
			
			public bool Forced
			{
				get {return force;}
			}

			private ParseTask(IDbCompletionProvider completionProvider, string path,
				bool forced)
			{
				this.provider = completionProvider;
				this.path = path;
				this.force = forced;
			}

		}
#endif

		private delegate void ParseQueueCompleteHandler();
		private delegate bool VerifyParseTaskHandler();

		public const string ProjectOptionsExtension = ".user";
		public const string FormatVersion = "1.0.0";
		
		public const string ProjectFileTag = "DatabaseProject";
		public const string VersionTag = "Version";
		public const string ProviderTag = "Provider";
		public const string GuidAttribute = "Guid";
		public const string ConnectionTag = "Connection";
		public const string NameAttribute = "Name";
		public const string ConnectionStringAttribute = "ConnectionString";
		public const string ObjectTag = "Object";
		public const string TypeAttribute = "Type";
		public const string OwnerAttribute = "Owner";
		public const string IncludeTag = "Include";
		public const string FolderTag = "Folder";
		public const string FileTag = "File";
		public const string RelPathAttribute = "RelPath";
		public const string LinkAttribute = "Link";
		public const string DeployTag = "Deploy";
		
		public const string ActiveAttribute = "Active";
		public const string PinAttribute = "Pin";
		public const string DocumentTag = "Document";
		public const string DocumentsTag = "Documents";
		
		private string formatVersion;
		private IProjectFactory factory;
		private ConnectionItem connectionNode;

		private ProjectNode projectNode;
		private bool modified = false;
		private bool isNew = false;
		private bool closed = false;
		private bool docChanging = false;
		private INode draggedNode = null;
		private IList rootNodes;
		// Syntax Parser Services
#if SYNTAX_PARSER
		private SqlCompletionRepository completionRepository;
		private SqlSyntaxParser parser;
		private Queue parseQueue;
		private ParseTask parseTask;
		private Thread parserThread;
		private bool parserActive = false;
		private VerifyParseTaskHandler verifyParseTaskHandler;
		private ParseQueueCompleteHandler parseQueueCompleteHandler;
#endif
		
		private ArrayList deployOrder = null;
		private bool defaultOrder = false;
		private SqlExecutor deployer = null;
		protected int deployIndex;
		private bool deploying = false;
		private bool stopDeploy = false;
		protected int errorCount = 0;
		protected Exception deployException = null;
		
		// The Visual Studio project (028's VsProject) of a project opened in the IDE; null in the shell.
		public object VsProject = null;
#if SYNTAX_PARSER
		private ParseTaskCompleteHandler onParseTaskComplete;
#endif
		private EventHandler onReparsed;
		
		private bool needRefresh = true;
		
		/// <summary>
		/// An existing project is loaded before the parser starts. The first parser run then queues
		/// every file read from the project file.
		/// </summary>
		public ProjectHierarchy(IProjectFactory factory,
			string projectPath,
			bool isNew) : base(ServiceManager.ImageRepository.Images, false)
		{
			this.factory = factory;
			projectNode = new ProjectNode(projectPath);
			projectNode.ParentHierarchy = this;
			this.isNew = isNew;
			if (isNew)
				formatVersion = FormatVersion;
			else
				Load();
			
#if SYNTAX_PARSER
			verifyParseTaskHandler = new VerifyParseTaskHandler(VerifyParseTask);
			parseQueueCompleteHandler = new ParseQueueCompleteHandler(ParseQueueComplete);
			onParseTaskComplete += new ParseTaskCompleteHandler(ProjectParseTaskComplete);
#endif
			onReparsed += new EventHandler(ProjectReparsed);

#if SYNTAX_PARSER
			completionRepository = new SqlCompletionRepository(true);
			completionRepository.ProviderId = factory.Provider;
			if (this.Connection != null)
				completionRepository.CodeCompletionProvider =
					(this.Connection.ConnectionSupport as DataConnectionSupport).CompletionProvider;
			completionRepository.RepositoryUpdated += new EventHandler(RepositoryUpdated);
			
			parser = ServiceManager.Providers[factory.Provider].CreateObject("SyntaxParser") as SqlSyntaxParser;
			parser.CompletionRepository = completionRepository;
			ResetParserThread();
#endif

			ServiceManager.Connections.NodeDeleted += new NodeEventHandler(ConnectionNodeDeleted);
			ServiceManager.Connections.NodeChanged += new NodeEventHandler(ConnectionNodeChanged);
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(ProjectDocumentSaved);
			ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(DocumentActivated);

			RegisterCommandHandlers(
				ConfigRes.CmdProjectDeploy,
				ConfigRes.GroupStandard,
				new CommandHandler(DeployCommand),
				new CommandHandler(DeployCommandUpdated));

			RegisterCommandHandlers(
				ConfigRes.CmdProjectDeployOrder,
				ConfigRes.GroupStandard,
				new CommandHandler(DeployOrderCommand),
				new CommandHandler(DeployOrderCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectAddConnection,
				ConfigRes.GroupStandard,
				new CommandHandler(AddConnectionCommand),
				new CommandHandler(AddConnectionCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectAddNewFile,
				ConfigRes.GroupStandard,
				new CommandHandler(FileCommandUpdated),
				new CommandHandler(ProjectCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectAddExFile,
				ConfigRes.GroupStandard,
				new CommandHandler(FileCommandUpdated),
				new CommandHandler(ProjectCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectAddFolder,
				ConfigRes.GroupStandard,
				new CommandHandler(FileCommandUpdated),
				new CommandHandler(ProjectCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectExclude,
				ConfigRes.GroupStandard,
				new CommandHandler(ExcludeCommandUpdated),
				new CommandHandler(ProjectCommandUpdated));
			
			RegisterCommandHandlers(
				ConfigRes.CmdProjectExportToScript,
				ConfigRes.GroupStandard,
				new CommandHandler(ExportScriptCommand),
				null);

			RegisterCommandHandlers(
				ConfigRes.CmdProjectCancelDeploy,
				ConfigRes.GroupStandard,
				new CommandHandler(CancelDeployCommand),
				new CommandHandler(ProjectCommandUpdated));
		}

		public IProjectFactory Factory
		{
			get {return factory;}
		}

		/// <summary>
		/// Returns null both when there is no connection node and when the linked connection was
		/// marked invalid, for example after it was deleted from the global list
		/// (ConnectionNodeDeleted).
		/// </summary>
		public IDataConnection Connection
		{
			get
			{
				IDataConnection connection = null;
				if (connectionNode != null)
				{
					connection = connectionNode.NodeObject as IDataConnection;
					if (!connection.IsValid)
						connection = null;
				}
				return connection;
			}

			// Replacing a connection that already has linked objects needs confirmation, because
			// SetConnection clears those objects. Assigning the same connection again, or a
			// refusal, leaves everything unchanged. A value of null when there are no linked
			// objects detaches the connection.
			set
			{
				if ((connectionNode != null) && (connectionNode.Nodes.Count > 0) &&
					((connectionNode.NodeObject == value)
					|| !ServiceManager.Messages.AskQuestionFormatted(
					null, SR.AskAssignConnectionToProject, value.Text, this.Name)))
					return;
				
				this.SetConnection(value);
			}
		}

		public bool IsNew
		{
			get {return isNew;}
		}
		
		public string Name
		{
			get {return projectNode.Name;}
		}

		public bool Modified
		{
			get {return modified;}
		}

		public string ProjectPath
		{
			get {return projectNode.ProjectPath;}
			set {projectNode.ProjectPath = value;}
		}
		
		public IDbCompletionRepository Repository
		{
#if SYNTAX_PARSER
			get {return completionRepository;}
#else
			get {return null;}
#endif
		}

		/// <summary>
		/// Lazily built. With no saved order, every .sql file in tree order is used, and
		/// defaultOrder marks the list as generated. A generated list is dropped on any project
		/// change (OnProjectModified) and is never written to the project file. Assigning null
		/// returns to the generated order.
		/// </summary>
		public ArrayList DeployOrder
		{
			get {
				if (deployOrder == null)
				{
					deployOrder = GetDefaultOrder();
					defaultOrder = true;
				}

				return deployOrder;
			}
			set
			{
				deployOrder = value;
				defaultOrder = (deployOrder == null);
			}
		}

		/// <summary>
		/// Documents in this project are made read-only for exactly as long as the flag is set
		/// through this property.
		/// </summary>
		public bool IsDeploying
		{
			get {return deploying;}
			set
			{
				deploying = value;
				foreach (IDocument document in ServiceManager.Documents)
					if (document.Window.Hierarchy == this)
						document.ReadOnly = deploying;

			}
		}

#if SYNTAX_PARSER
		private string CurrentDatabase
		{
			get
			{
				if (completionRepository.CodeCompletionProvider == null)
					return null;
				else
					return completionRepository.CodeCompletionProvider.CurrentDatabase;
			}
		}
#endif
		
		public override string ToString()
		{
			return Path.GetFileName(this.ProjectPath);
		}
		
		public void ChangeDeployOrder()
		{
			modified = DeployOrderForm.ChangeOrder(this) || modified;			
		}

		/// <summary>
		/// Order matters: confirm, save the project so scripts are read from disk, make sure no
		/// earlier run is still going, then start from index 0. The executor is made once, from the
		/// connection's factory, and reused; only its connection support is updated for each run.
		/// </summary>
		public void Deploy()
		{
			stopDeploy = false;
			if ((this.Connection == null) || !ServiceManager.Messages.AskQuestion(
				 null, SR.DeployWarning))
				return;

			if (!ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.Auto))
				return;
			
			if (deployer == null)
			{
				deployer = this.Connection.ConnectionSupport.Factory.CreateObject(
					"SqlExecutor") as SqlExecutor;
				deployer.NavigateToError = false;
				
				deployer.Done += new AsyncOperationEventHandler(DoneDeploy);
				deployer.Cancelled += new AsyncOperationEventHandler(CanceledDeploy);
				deployer.Failed += new AsyncExceptionEventHandler(FailedDeploy);
			}
				
			// An unfinished earlier run is either cancelled and waited for before restarting, or
			// left running, in which case this call does nothing.
			if (!deployer.IsDone)
				if (ServiceManager.Messages.AskQuestion(null, SR.DeployAlreadyStarted_Restart))
					deployer.CancelAndWait();
				else
					return;
				
			deployer.ConnectionSupport = this.Connection.ConnectionSupport;
			deployer.ErrorProvider = this;
			deployIndex = 0;
			deploying = true;
			ServiceManager.ErrorList.RemoveErrors(this);
			
			ServiceManager.Output.OutputString("General", 
				String.Format(SR.DeployStartedOutput, this.Name), true);
			DeployNextFile();
		}

		/// <summary>
		/// Pushing deployIndex to the end makes DoneDeploy, which fires after the cancel, end the
		/// deploy and not start another file.
		/// </summary>
		public void CancelDeploy()
		{
			if (deploying)
			{
				deployIndex = deployOrder.Count;
				deployer.Cancel();
			}
		}
		
		/// <summary>
		/// Scripts are joined in deploy order. Each one is wrapped in region start/end markers with
		/// the file name and separated by a blank line. Missing or non-deployable files are
		/// skipped. A read error offers retry (the i-- repeats the same file), ignore, or cancel of
		/// the whole export.
		/// </summary>
		public void ExportToScript()
		{
			modified = this.Modified;
			if (!modified)
				// check if documents were changed
				foreach (IDocument document in ServiceManager.Documents)
					if (document.Modified && document.Window != null &&
						document.Hierarchy == this)
					{
						modified = true;
						break;
					}

			// The button indexes are 0 to save first, 1 to export without saving, and 2 to cancel.
			if (modified)
			{
				int result = ServiceManager.Messages.ShowCustomMessage(
					ServiceManager.MainWindow,
					SR.AskSaveProjectBeforeExport, Application.SafeTopLevelCaptionFormat,
					new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton,
							 SR.CancelButton}, 0, 2, MessageBoxIcon.Question);
					
				if (result == 2) return;
				if (result == 0) ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.Auto);
			}
			
			StringBuilder script = new StringBuilder();
			for (int i = 0; i < DeployOrder.Count; i++)
			{
				ProjectFile projectFile = DeployOrder[i] as ProjectFile;
				try
				{
					if (projectFile.Deployable &&
						projectFile.Exists && File.Exists(projectFile.Path))
						{
#if SYNTAX_PARSER
							script.AppendFormat("{0} {1}" + '\n' + "{2}" + '\n' + "{3}", 
								SqlSyntaxScheme.Instance.RegionStart, projectFile.Name,
								FileUtils.ReadFile(projectFile.Path),
								SqlSyntaxScheme.Instance.RegionEnd);
#else
							script.Append(FileUtils.ReadFile(projectFile.Path));
#endif
							if (i < DeployOrder.Count - 1)
								script.Append("\n\n");
						}
				} 
				catch(IOException exception)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(
						null, exception.Message, Application.SafeTopLevelCaptionFormat,
						new string[] {SR.RetryButton, SR.IgnoreButton, SR.CancelButton},
						0, 2, MessageBoxIcon.Warning);

					if (result == 0)
					{
						i--;
						continue;
					}
					if (result == 1)
						continue;
					if (result == 2)
						return;						
				}
			}

			string fileName = String.Empty;
			// Repeats until the write succeeds, the dialog is cancelled (empty name), or Cancel is
			// chosen after a write error.
			while (true)
			{
				try
				{
					fileName = this.SelectFile(SR.SaveExportFileCaption, 
						SR.SqlFileFilter, "sql", true, new CancelEventHandler(OnFileNameCanceled));

					if (fileName != String.Empty)
						FileUtils.WriteFile(script.ToString(), fileName);
				}
				catch(IOException e)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(
						null, e.Message, Application.SafeTopLevelCaptionFormat,
						new string[] {SR.RetryButton, SR.CancelButton},
						0, 1, MessageBoxIcon.Warning);

					if (result == 1)
						return;
					continue;
				}
				break;
			}

			if (fileName == String.Empty)
				return;

			IDocument exported = ServiceManager.Documents.FindDocument(fileName);
			if (exported != null)
			{
				exported.Window.Activate();
				return;
			}

			if (ServiceManager.Messages.AskQuestion(null, SR.OpenAfterExport))
				DocumentUtils.OpenFile(fileName, factory.Provider, false, null, null);

		}

		public ArrayList GetDefaultOrder()
		{
			ArrayList fileList = new ArrayList();
			
			AddFilesToList(fileList, projectNode as ProjectFolder, false);
			return fileList;
		}
		
		/// <summary>
		/// Unsubscribes from the shared services and detaches the connection. It marks the project
		/// closed before stopping the parser, so a parse that is already in progress sees the flag.
		/// The completion repository is disposed last.
		/// </summary>
		public void OnClose()
		{
#if SYNTAX_PARSER
			completionRepository.RepositoryUpdated -= new EventHandler(RepositoryUpdated);
#endif
			ServiceManager.Connections.NodeDeleted -= new NodeEventHandler(ConnectionNodeDeleted);
			ServiceManager.Connections.NodeChanged -= new NodeEventHandler(ConnectionNodeChanged);
			ServiceManager.Documents.DocumentSaved -= new DocumentSavedEventHandler(ProjectDocumentSaved);
			ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(DocumentActivated);
			
			if (this.connectionNode != null)
			{
				this.connectionNode.NodeObject = null;
				this.connectionNode = null;
			}

			closed = true;
#if SYNTAX_PARSER
			StopParserThread();
#endif
			ServiceManager.ErrorList.RemoveErrors(this);
#if SYNTAX_PARSER
			completionRepository.Dispose();
#endif
		}
		
		/// <summary>
		/// The first link sets the project connection from the object. Later links must not
		/// duplicate an object that is already there. An open editor for the object is attached to
		/// the new tree item.
		/// </summary>
		public void AddDbObjectLink(object dbObjectLink)
		{
			DbObject dbObject = dbObjectLink as DbObject;
			if (!IsValidDbObjectLink(dbObject))
				return;
			
			if (this.connectionNode == null)
				SetConnection(dbObject.ConnectionSupport.DataConnection);
			else
				if (this.connectionNode.Contains(dbObject.ObjectType, dbObject.FullName))
					throw new Exception(String.Format(ErrorsRes.ObjectAlreadyExistsInProject, 
						dbObject.ObjectType, dbObject.FullName, this.projectNode.Name));
					
			ObjectItem objectItem = CreateObjectItem(dbObject.ObjectType, dbObject.Owner, dbObject.Name);
			objectItem.ParentNode = this.connectionNode;
			AddObject(objectItem);

			IDocument document = ServiceManager.Documents.FindDocument(
				DocumentUtils.GenerateObjectMoniker(dbObject));
			if (document != null)
				document.Item = objectItem;
			if (HierarchyWindow != null)
				HierarchyWindow.SelectNode(objectItem, true);
		}

		public void PromptAndSetConnection()
		{
			IDataConnection connection = connectionNode != null ?
				connectionNode.NodeObject as IDataConnection : null;
				
			if (ProjectConnectionForm.Show(factory.Provider, ref connection))
				this.Connection = connection;
		}

		public INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew)
		{
			if (folder is ProjectFolder)
				return ((ProjectFolder)folder).AddFileItem(fileName, openDocument, isNew);
			return null;
		}
		
		public void AddItem(INode node, bool folder, bool isNew)
		{
			if (node is FileItem)
				node = node.ParentNode;
									
			if (folder)
				((ProjectFolder)node).CreateNewFolder();
			else
				((ProjectFolder)node).AddFile(isNew);
		}

		public IProjectView CreateViewHierarchy()
		{
			return new ObjectViewHierarchy(ServiceManager.ImageRepository.Images,
				completionRepository, this.GetChild(null, 0) as ProjectNode);
		}

		public INode GetFileByMoniker(string moniker, bool useShortName)
		{
			if (useShortName)
				moniker = Path.GetFileName(moniker);
			
			return this.GetFileByMoniker(this.projectNode, moniker, useShortName);
		}

		public void ReparseFile(string moniker)
		{
			if (this.closed)
				return;
			
			ProjectFile file = this.GetFileByMoniker(moniker, false) as ProjectFile;
#if SYNTAX_PARSER
			if (file != null)
				AsyncParse(file, true);
#endif
		}

#if SYNTAX_PARSER
		internal CodeCompletion GetObjectInfos(string moniker)
		{
			IDbCompletionProvider completionProvider = completionRepository.LocalProviders[moniker]
				as IDbCompletionProvider;

			if (completionProvider != null)
				return completionProvider.SoleMember as CodeCompletion;
			return null;
		}
#endif
		
		protected virtual ObjectItem CreateObjectItem(string objectType, string owner, string name)
		{
			return new ObjectItem(objectType, owner, name);
		}

		protected string SelectFile(string caption, string filter, string defaultExt,
			bool addExtension, CancelEventHandler fileOk)
		{
			SaveFileDialog fileDlg = new SaveFileDialog();
			fileDlg.Title = caption;
			fileDlg.AddExtension = addExtension;
			fileDlg.DefaultExt = defaultExt;
			fileDlg.Filter = filter;
			fileDlg.RestoreDirectory = true;

			if (fileOk != null)
				fileDlg.FileOk += fileOk;

			if (fileDlg.ShowDialog() != DialogResult.OK)
				return String.Empty;

			return fileDlg.FileName;
		}
		
		/// <summary>
		/// null detaches the connection and removes completion for database objects. Replacing an
		/// existing connection keeps the node and its expanded state but drops all linked objects.
		/// Open documents that were using the old connection and allow a change are moved to the
		/// new one.
		/// </summary>
		private void SetConnection(IDataConnection connection)
		{
			if (connection == null)
			{
				if (this.connectionNode != null)
				{
					this.connectionNode.NodeObject = null;
					this.connectionNode = null;
				}
#if SYNTAX_PARSER
				this.completionRepository.CodeCompletionProvider = null;
#endif
				return;
			}		
			
			if (connectionNode == null)
			{
				AddObject(connection);
			}
			else
			{
				IDataConnection oldConnection = connectionNode.NodeObject as IDataConnection;
				bool expanded = connectionNode.IsExpanded;
				
				connectionNode.Nodes.Clear();
				OnNodeChildrenRemoved(connectionNode);

				connectionNode.IsExpanded = expanded;
				connectionNode.NodeObject = connection;
				OnProjectModified();
				UpdateNodeStatus(connectionNode);
				
				bool parseDocument = false;
				foreach (IDocument document in ServiceManager.Documents)
				{
					IConnectable connectable = document as IConnectable;
					if (connectable != null && connectable.AllowChangeConnection && 
						connectable.ConnectionSupport == oldConnection.ConnectionSupport)
					{
						connectable.ConnectionSupport = connection.ConnectionSupport;
						parseDocument |= ServiceManager.Documents.ActiveDocument == connectable;
					}
				}

				// Refreshing the connection's status causes the active document to be parsed again
				// against the new connection.
				if (parseDocument)
					ServiceManager.Connections.UpdateNodeStatus(connection);
			}

#if SYNTAX_PARSER
			this.completionRepository.CodeCompletionProvider = 
				(connection.ConnectionSupport as DataConnectionSupport).CompletionProvider;
#endif

		}
		
		/// <summary>
		/// Setting DeployOrder to null while it is the generated one makes the next read rebuild
		/// it, so added, moved or removed files show up in it.
		/// </summary>
		private void OnProjectModified()
		{
			this.modified = true;
			if (this.defaultOrder)
				this.DeployOrder = null;
		}

		private FileItem GetFileByMoniker(ProjectFolder folder, string moniker, bool useShortName)
		{
			foreach (IFileSystemObject item in folder)
				if (item is ProjectFolder)
				{
					FileItem file = this.GetFileByMoniker(
						item as ProjectFolder, moniker, useShortName);
					if (file != null)
						return file;
				}
				else
				if (item is FileItem)
				{
					string itemPath;
					if (useShortName)
						itemPath = Path.GetFileName(item.Path);
					else
						itemPath = item.Path;

					if (Object.Equals(itemPath, moniker))
						return item as FileItem;
				}

			return null;
		}

		/// <summary>
		/// path is a backslash-separated folder path from the project root; an empty string means
		/// the root. Each folder's subfolders are assumed to come before its files: the scan for a
		/// subfolder stops at the first item that is not a folder.
		/// </summary>
		private ProjectFile GetFileByPath(string path, string name)
		{
			ProjectFolder folder = projectNode;
			
			// finding the folder
			if (path != String.Empty)
			{
				string[] folders = path.Split('\\');
				if (folders == null || folders.Length == 0)
					return null;

				for (int i = 0; i < folders.Length; i++)
				{
					bool found = false;
					foreach (IFileSystemObject item in folder)
					{
						if (!(item is ProjectFolder))
							break;

						if ((item is ProjectFolder) && (item.Name == folders[i]))
						{
							folder = item as ProjectFolder;
							found = true;
							break;
						}
					}
					if (!found)
					{
						folder = null;
						break;
					}
				}

				if (folder == null)
					return null;
			}

			// looking for the file
			foreach (IFileSystemObject item in folder)
				if ((item is ProjectFile) && (item.Name == name))
					return item as ProjectFile;
			
			return null;
		}

		/// <summary>
		/// With deployedOnly false, every .sql file is added and marked deployable. With
		/// deployedOnly true, only files not yet deployable are appended. ReadDeployed uses this to
		/// put files missing from the saved order after the saved ones. Those files stay
		/// non-deployable, so they are kept in the list but skipped.
		/// </summary>
		private void AddFilesToList(ArrayList list, ProjectFolder folder, bool deployedOnly)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is ProjectFile)
				{
					ProjectFile sqlFile = item as ProjectFile;
					string ext = Path.GetExtension(sqlFile.Path);
					if (ext != ".sql")
						continue;
					
					if (deployedOnly)
					{
						if (!sqlFile.Deployable)
							list.Add(sqlFile);
					}
					else
					{
						sqlFile.Deployable = true;
						list.Add(sqlFile);
					}
				}
				else
				if (item is ProjectFolder)
					AddFilesToList(list, item as ProjectFolder, deployedOnly);
			}
		}
		
		/// <summary>
		/// Finds the next existing, deployable file from deployIndex, starts its execution
		/// asynchronously and returns. DoneDeploy advances the index and calls back in, so only one
		/// file runs at a time.
		/// </summary>
		private void DeployNextFile()
		{
			for(; deployIndex < this.DeployOrder.Count; deployIndex++)
				if (((ProjectFile)DeployOrder[deployIndex]).Exists &&
					((ProjectFile)DeployOrder[deployIndex]).Deployable)
				{
					try
					{
						deployer.Sql = FileUtils.ReadFile(
							((ProjectFile)DeployOrder[deployIndex]).Path);
					}
					catch(IOException e)
					{
						int result = ServiceManager.Messages.ShowCustomMessage(null,
							e.Message, Application.SafeTopLevelCaptionFormat,
							new string[] {SR.RetryButton, SR.IgnoreButton, SR.CancelButton},
							0, 2, MessageBoxIcon.Warning);

						if (result == 0)
						{
							// Retry: the decrement cancels the loop's increment, so the same file
							// is read again. Ignore just moves on. Cancel ends the whole deploy.
							deployIndex--;
							continue;
						}
						if (result == 1)
							continue;
						if (result == 2)
						{
							EndDeploy();
							return;
						}
					}
					deployer.Moniker = ((ProjectFile)DeployOrder[deployIndex]).Path;

					ServiceManager.Output.OutputString("General", 
						String.Format(SR.DeployCurrentOutput, deployer.Moniker), false);
					deployer.Start();
					break;
				}
			
			// Reached when no file remained to start. This covers an order that is empty or has
			// nothing deployable.
			if (deployIndex == DeployOrder.Count)
				EndDeploy();
		}

		/// <summary>
		/// When a document is saved under a file name that another project item already uses, that
		/// other item is cleared and excluded, and the saved item takes over the name.
		/// </summary>
		private void ProjectDocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			if (e.Document.Window.Hierarchy == this)
			{
				ProjectFile item = e.Document.Window.Item as ProjectFile;
				
				if (item != null)
				{
					// check if there is an item with this file name and remove it
					ProjectFile oldItem = GetFileByMoniker(e.Document.FileName, false) as ProjectFile;
					if (oldItem != null && item != oldItem)
					{
						oldItem.Path = "";
						oldItem.Exclude();
					}
					
					try
					{
						item.EditText = e.Document.FileName;
					}
					catch (Exception exception)
					{
						ServiceManager.HandleException(this, exception);
					}
				}
			}
		}

		/// <summary>
		/// A document flagged Invalid is reloaded once, on first activation. If its object has been
		/// removed from the database, the error is shown.
		/// </summary>
		private void DocumentActivated(object sender, DocumentEventArgs e)
		{
			if (this.docChanging)
				return;
			DbObjectDocument document = e.Document as DbObjectDocument;
			if ((document != null) && document.Invalid)
			{
				try
				{
					document.Invalid = false;
					document.Reload();
				}
				catch (NotExistedException exc)
				{
					ServiceManager.Messages.ShowError(
						ServiceManager.MainWindow, exc);
				}
			}
		}

		private void ConnectionNodeDeleted(object sender, NodeEventArgs e)
		{
			if ((connectionNode != null) && (connectionNode.NodeObject == e.Node))
				(connectionNode.NodeObject as IDataConnection).IsValid = false;
		}
		
		private void ConnectionNodeChanged(object sender, NodeEventArgs e)
		{
			if ((connectionNode != null) && (connectionNode.NodeObject == e.Node))
				UpdateNodeStatus(connectionNode);
		}
		
		private void DeployClicked(object sender, EventArgs e)
		{
			this.Deploy();				
		}

		private void SortOrderClicked(object sender, EventArgs e)
		{
			this.ChangeDeployOrder();			
		}
		
		/// <summary>
		/// SaveAs renames the project to the chosen path before writing. modified and isNew are
		/// cleared only after the whole file has been written. On failure the error is shown and
		/// false is returned, and the writer is closed either way.
		/// </summary>
		public bool OnSave(ProjectSaveMode saveMode)
		{
			XmlTextWriter writer = null;
			try
			{
				if (saveMode == ProjectSaveMode.SaveAs)
				{
					SaveFileDialog fileDlg = new SaveFileDialog();

					fileDlg.Filter = factory.Filter;
					fileDlg.FilterIndex = 0;
					fileDlg.RestoreDirectory = true;
					fileDlg.FileName = this.ProjectPath;

					if (fileDlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
						return false;

					projectNode.Rename(fileDlg.FileName, true, true);
				}
			
				writer = new XmlTextWriter(this.ProjectPath, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				writer.WriteStartDocument();
				writer.WriteComment(" Example Vendor (www.vendor.example), the Project File ");
				writer.WriteComment(" Modifying this generated file will probably render it invalid ");

				writer.WriteStartElement(ProjectFileTag);
				writer.WriteAttributeString(VersionTag, formatVersion);
				writer.WriteStartElement(ProviderTag);
				writer.WriteAttributeString(GuidAttribute, factory.Provider.ToString());
				writer.WriteEndElement();
				
				WriteConnectionAndObjects(writer);
				
				// Only childless folders get their own element, because every other folder is
				// implied by the RelPath of the files inside it.
				if (projectNode.Count > 0)
				{
					writer.WriteStartElement(IncludeTag);

					WriteFolders(writer, projectNode as FolderItem);
					WriteFiles(writer, projectNode as FolderItem);

					writer.WriteEndElement();
				}

				// A generated order is not written, so the project keeps following its file tree
				// after a reload.
				if ((deployOrder != null) && (deployOrder.Count > 0) && !defaultOrder)
				{
					writer.WriteStartElement(DeployTag);
					WriteDeployed(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				
				modified = false;
				isNew = false;
				
				return true;
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
				return false;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		private void WriteConnectionAndObjects(XmlTextWriter writer)
		{
			if (this.connectionNode != null)
			{
				writer.WriteStartElement(ConnectionTag);
				writer.WriteAttributeString(NameAttribute,
					(this.connectionNode.NodeObject as IDataConnection).Name);

				writer.WriteAttributeString(ConnectionStringAttribute, 
					(this.connectionNode.NodeObject as IDataConnection).DisplayConnectionString);

				foreach(ObjectItem item in connectionNode.Nodes)
				{
					writer.WriteStartElement(ObjectTag);

					writer.WriteAttributeString(TypeAttribute, item.Type);
					writer.WriteAttributeString(OwnerAttribute, item.Owner);
					writer.WriteAttributeString(NameAttribute, item.Name);

					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes only folders with no items; recursion looks for them in deeper levels.
		/// </summary>
		private void WriteFolders(XmlTextWriter writer, FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is FolderItem)
				{
					if (((FolderItem)item).Count == 0)
					{
						writer.WriteStartElement(FolderTag);
						writer.WriteAttributeString(NameAttribute, item.Path);
						writer.WriteEndElement();
					}
					else
						WriteFolders(writer, item as FolderItem);
				}
			}
		}
		
		private void WriteFiles(XmlTextWriter writer, FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is FileItem)
				{
					writer.WriteStartElement(FileTag);
					writer.WriteAttributeString(RelPathAttribute, item.Parent.Path);
					writer.WriteAttributeString(LinkAttribute,
						FileUtils.EvaluateRelativePath(
							Path.GetDirectoryName(ProjectPath), item.Path));
					writer.WriteEndElement();
				}
				if (item is FolderItem && ((FolderItem)item).Count > 0)
					WriteFiles(writer, item as FolderItem);
			}
		}

		/// <summary>
		/// Only deployable entries are written. Files left out come back on load as non-deployable
		/// entries at the end.
		/// </summary>
		private void WriteDeployed(XmlTextWriter writer)
		{
			foreach (ProjectFile item in deployOrder)
				if (item.Deployable)
				{
					writer.WriteStartElement(FileTag);
					writer.WriteAttributeString(RelPathAttribute, ((IFileSystemObject)item).Parent.Path);
					writer.WriteAttributeString(NameAttribute, item.Name);
					
					writer.WriteEndElement();
				}
		}

		/// <summary>
		/// Writes the open documents of this project to the user options file. Each entry holds its
		/// connection name and active view, plus type, owner, name and pin state for database
		/// object documents. The element text is the file name. New, unsaved documents are skipped.
		/// </summary>
		public void SaveOptions(XmlTextWriter writer)
		{
			if (ServiceManager.Documents.Count > 0)
			{
				writer.WriteStartElement(DocumentsTag);
				string active = "";
				if (ServiceManager.Documents.ActiveDocument != null)
					active = ServiceManager.Documents.ActiveDocument.Moniker;
				
				writer.WriteAttributeString(ActiveAttribute, active);
			
				foreach (IDocument document in ServiceManager.Documents)
					if (!(document.IsNew) && document.Hierarchy == this)
					{
						writer.WriteStartElement(DocumentTag);
						
						IConnectable connectable = document as IConnectable;
						if (connectable != null && connectable.ConnectionSupport != null)
						{
							string connection = connectable.ConnectionSupport.DataConnection.Name;
							writer.WriteAttributeString(ConnectionTag, connection);
						}

						writer.WriteAttributeString(ActiveAttribute, document.Window.ActiveView.Name);
						
						if (document is IDbObjectDocument)
						{
							IDbObjectDocument dbo = (IDbObjectDocument)document;
							DbObject dbObject = (DbObject)dbo.DbObject;
							writer.WriteAttributeString(TypeAttribute, dbObject.ObjectType);
							writer.WriteAttributeString(OwnerAttribute, dbObject.Owner);
							writer.WriteAttributeString(NameAttribute, dbObject.Name);
							writer.WriteAttributeString(PinAttribute,
								dbo.IsPinned.ToString());
						}

						writer.WriteString(document.FileName);

						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
		}

		private void DataError(XmlTextReader reader, string tag)
		{
			throw new ArgumentException(String.Format(
					SR.InvalidProjectFile, this.ProjectPath, reader.LineNumber, tag, reader.Name));
		}
		
		/// <summary>
		/// The file must start with the root element and then the Provider element, followed by the
		/// optional Connection, Include and Deploy sections in that order. A section out of order
		/// is not read. A project made for a different provider GUID is rejected. External entities
		/// are not resolved.
		/// </summary>
		private void Load()
		{
			if (this.connectionNode != null)
				this.SetConnection(null);

			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(this.ProjectPath);
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				reader.MoveToContent();

				if (reader.Name != ProjectFileTag)
					DataError(reader, ProjectFileTag);
				
				formatVersion = reader.GetAttribute(VersionTag);
				reader.Read();
				
				if (reader.Name != ProviderTag)
					DataError(reader, ProviderTag);
				
				Guid provider = new Guid(reader.GetAttribute(GuidAttribute));
				if (!factory.Provider.Equals(provider))
					throw new Exception(SR.InvalidProjectType);
				
				reader.Read();

				if (reader.Name == ConnectionTag)
				{
					ReadConnectionAndObjects(reader);
					if (reader.NodeType == XmlNodeType.EndElement)
						reader.Read();
				}
				
				if (reader.Name == IncludeTag)
				{
					ReadFilesAndFolders(reader);
					if (reader.NodeType == XmlNodeType.EndElement)
						reader.Read();
				}
				
				if (reader.Name == DeployTag)
					ReadDeployed(reader);
				
				projectNode.IsExpanded = true;
			} 
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Creates the connection from the stored name and connection string, then reads Object
		/// children until the closing Connection tag. After the first object, any element that is
		/// not an Object is a format error. Before it, such an element ends the section, so an
		/// empty Connection element is allowed.
		/// </summary>
		private void ReadConnectionAndObjects(XmlTextReader reader)
		{
			string name = reader.GetAttribute(NameAttribute);
			string connectionString = reader.GetAttribute(ConnectionStringAttribute);

			connectionNode = new ConnectionItem(
				GetConnection(factory.Provider, connectionString, name));
			connectionNode.ParentHierarchy = this;
			connectionNode.ParentNode = projectNode;

			bool childrenExpected = false;
			do
			{
				reader.Read();
				if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ConnectionTag))
					break;
					
				if (reader.Name != ObjectTag)
				{
					if (childrenExpected)
						DataError(reader, ObjectTag);
					else
						break;
				}
				
				childrenExpected = true;

				string type = reader.GetAttribute(TypeAttribute);
				string owner = reader.GetAttribute(OwnerAttribute);
				string objectName = reader.GetAttribute(NameAttribute);
				
				ObjectItem objectItem = CreateObjectItem(type, owner, objectName);
				connectionNode.AddObject(objectItem, true);
			}
			while (!reader.EOF);

			connectionNode.SortObjects();
		}

		/// <summary>
		/// Folder entries list only empty folders. Other folders are created on demand from each
		/// file's RelPath. Any other element is a format error. The table only maps paths to
		/// folders created during this read.
		/// </summary>
		private void ReadFilesAndFolders(XmlTextReader reader)
		{
			Hashtable folders = new Hashtable(1);
			
			try
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement)
						break;
					
					if (reader.Name == FolderTag)
					{
						AddFolderNode(reader.GetAttribute(NameAttribute), folders);
					}
					else
					if (reader.Name == FileTag)
						AddFileItem(reader, folders);
					else
						DataError(reader, FileTag);
				}
			}
			finally
			{
				folders.Clear();
			}
		}

		/// <summary>
		/// Creates missing parent folders recursively. "a\\b" first makes "a" under the project
		/// node, then "b" under "a". An empty or "." parent means the project node itself.
		/// </summary>
		private FolderItem AddFolderNode(string path, Hashtable folders)
		{
			FolderItem folderItem = folders[path] as FolderItem;
			if (folderItem == null)
			{
				ProjectFolder newFolder = new ProjectFolder(path, projectNode);
				folderItem = newFolder;
				folders[path] = newFolder;
				
				string parentPath = Path.GetDirectoryName(path);
				FolderItem parentNode;
				if (parentPath == String.Empty || parentPath == ".")
					parentNode = projectNode;
				else
					parentNode = (FolderItem)folders[parentPath];
				if (parentNode == null)
					parentNode = AddFolderNode(parentPath, folders);

				parentNode.InsertItem(parentNode.FindInsertIndex(folderItem), folderItem);
				folderItem.ParentNode = parentNode;
				folderItem.ParentHierarchy = this;
			}
			return folderItem;
		}
	
		/// <summary>
		/// RelPath is the folder inside the project, with an empty string for the root. Link is the
		/// file's location relative to the project file's directory, turned back into an absolute
		/// path here.
		/// </summary>
		private void AddFileItem(XmlTextReader reader, Hashtable folders)
		{
			string path = reader.GetAttribute(RelPathAttribute);
			string link = reader.GetAttribute(LinkAttribute);
			FolderItem parentNode;
			if (path == String.Empty)
				parentNode = projectNode;
			else
				parentNode = AddFolderNode(path, folders);

			link = FileUtils.EvaluateAbsolutePath(
				Path.GetDirectoryName(ProjectPath), link);
			
			FileItem fileItem = new ProjectFile(link, projectNode); 
			parentNode.InsertItem(parentNode.FindInsertIndex(fileItem), fileItem);
			fileItem.ParentNode = parentNode;
			fileItem.ParentHierarchy = this;
		}

		/// <summary>
		/// Reads saved entries by folder path and name, in order, and marks them deployable.
		/// Entries whose file is no longer in the tree are dropped. If none matched, the count is 0
		/// and all .sql files are added as deployable, as with the generated order.
		/// </summary>
		private void ReadDeployed(XmlTextReader reader)
		{
			deployOrder = new ArrayList();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;

				if (reader.Name == FileTag)
				{
					string path = reader.GetAttribute(RelPathAttribute);
					string name = reader.GetAttribute(NameAttribute);
					ProjectFile file = GetFileByPath(path, name);
					if (file != null)
					{
						deployOrder.Add(file);
						file.Deployable = true;
					}
				}
			}
			AddFilesToList(deployOrder, projectNode, deployOrder.Count > 0);
		}
		
		/// <summary>
		/// Reopens one saved document. The return value is true only when a database object
		/// document is skipped because its connection no longer exists. A plain file falls back to
		/// the current global connection, or to the project's provider. Object documents are
		/// flagged Invalid, so they reload from the database when first activated.
		/// </summary>
		private bool ReadConnectionDocument(XmlTextReader reader)
		{
			string connectionName = reader.GetAttribute(ConnectionTag);
			string activeName = reader.GetAttribute(ActiveAttribute);
			string type = reader.GetAttribute(TypeAttribute);
			string owner = reader.GetAttribute(OwnerAttribute);
			string name = reader.GetAttribute(NameAttribute);
			string fileName = reader.ReadString();

			IDataConnection connection = null;
			foreach (IDataConnection item in ServiceManager.Connections)
				if (item.Name == connectionName)
				{
					connection = item;
					break;
				}

			if (connection == null)
			{
				if (type != null)
					return true;
				connection = ServiceManager.Connections.CurrentConnection;
			}
			
			INode node = GetFileByMoniker(fileName, false);
				
			IDocument document = null;
			if (type == null)
			{
				if (fileName != "" && File.Exists(fileName))
				{
					Guid provider;
					
					if (connection != null)
						provider = connection.Provider;
					else
						provider = Factory.Provider;

					document = ServiceManager.Documents.CreateDocument(fileName,
							provider, "", false, this, node);

					if (node == null && connection != null && document is IConnectable &&
						(document as IConnectable).ConnectionSupport != connection.ConnectionSupport)
						(document as IConnectable).ConnectionSupport =
							connection.ConnectionSupport;
				}
			}
			else
			{
#if PROVIDER_PARTS
				SchemaObjectNameConverter converter =
					(SchemaObjectNameConverter)connection.ConnectionSupport.Factory.
					CreateObject("SchemaObjectNameConverter");
						
				string objectName = converter.Validate(owner, ValidateOptions.FullValidation) + ".";
				objectName += converter.Validate(name, ValidateOptions.FullValidation);

				IDbObject dbObject = ((DataConnectionSupport)connection.ConnectionSupport).CreateObjectByType(
					objectName, false, false, type);

				if (dbObject != null)
				{
					document = ServiceManager.Documents.CreateDocument(
						DocumentUtils.GenerateObjectMoniker(dbObject),
						connection.Provider, "", true, this, node);

					(document as DbObjectDocument).Invalid = true;
					(document as DbObjectDocument).Initialize(
						connection.ConnectionSupport.Hierarchy, dbObject);
					(document as DbObjectDocument).IsPinned = Convert.ToBoolean(
						reader.GetAttribute(PinAttribute));
				}
#endif
			}

			if (document != null)
			{
				if (document.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(document);
				
				foreach(IDocumentView view in document.Views)
					if (view.Name == activeName)
					{
						document.Window.ActiveView = view;
						break;
					}
			}
			return false;
		}

		/// <summary>
		/// While documents are being reopened, docChanging stops DocumentActivated from reloading
		/// each one. Afterwards the saved active document is activated. If it is already active,
		/// the handler is called directly because no activation event would fire.
		/// </summary>
		public bool LoadOptions(XmlTextReader reader)
		{
			if (reader.Name != DocumentsTag)
				return false;

			string activeName = reader.GetAttribute(ActiveAttribute);
			docChanging = true;
			try
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement &&
						reader.Name != DocumentTag)
					{
						break;
					}
					if (reader.Name != DocumentTag)
						DataError(reader, DocumentTag);
				
					ReadConnectionDocument(reader);
				}
			}
			finally
			{
				docChanging = false;
				if (activeName != null)
				{
					IDocument activeDocument = ServiceManager.Documents.FindDocument(activeName);
					if (activeDocument == null)
						activeDocument = ServiceManager.Documents.ActiveDocument;
					if (activeDocument != null)
						if (activeDocument != ServiceManager.Documents.ActiveDocument)
							activeDocument.Window.Activate();
						else
							DocumentActivated(this, new DocumentEventArgs(activeDocument));
				}
			}
			return true;
		}
		
		/// <summary>
		/// Adds a file, folder, object link or connection and raises the tree notification at the
		/// right place. Files added this way are always made deployable.
		/// </summary>
		public override INode AddObject(object nodeObject)
		{
			INode parentNode = null;
			INode node = null;
			INode prevSiblingNode = null;
			
			if (nodeObject is IFileSystemObject)
			{
				IFileSystemObject item = (IFileSystemObject)nodeObject;
				FolderItem folder = (FolderItem)((INode)item).ParentNode;
				int position = folder.FindInsertIndex(item);
				folder.InsertItem(position, item);
				((INode)item).ParentHierarchy = this;
				if (position != 0)
					prevSiblingNode = (INode)folder[position - 1];
				
				parentNode = folder;
				if (parentNode == projectNode)
					parentNode = projectNode;
				node = item as INode;
				
				if (nodeObject is ProjectFile)
					(nodeObject as ProjectFile).Deployable = true;
			}
			else
				if (nodeObject is ObjectItem)
				{
					ObjectItem item = (ObjectItem)nodeObject;
					
					int index = connectionNode.AddObject(item, true);
					if (index != 0)
						prevSiblingNode = connectionNode[index - 1];
					
					parentNode = connectionNode;
					node = item;
				}
				else
					if (nodeObject is IDataConnection)
					{
						connectionNode = new ConnectionItem(nodeObject as IDataConnection);
						connectionNode.IsExpanded = true;
						connectionNode.ParentHierarchy = this;
						connectionNode.ParentNode = projectNode;
						
						parentNode = projectNode;
						node = connectionNode;
					}
					
			if (node != null)
			{
				if (!parentNode.IsExpanded)
				{
					parentNode.IsExpanded = true;
					UpdateNodeStatus(parentNode);
				}
				// The connection node is always shown first under the project (GetNodes inserts it
				// at index 0). Items at position 0 of the project folder therefore go after it,
				// not before it.
				if (parentNode == projectNode && prevSiblingNode == null)
					prevSiblingNode = connectionNode;
				
				OnNodeAdded(false, parentNode, prevSiblingNode, node);
				OnProjectModified();
			}

			return (INode)nodeObject;
		}
		
		public override void DeleteNode(INode node)
		{
			base.DeleteNode(node);
			
			OnProjectModified();
			if (node is ConnectionItem)
				SetConnection(null);
		}
		
		public override IList GetContextMenuItems(INode node)
		{
			ArrayList menuItems = base.GetContextMenuItems(node) as ArrayList;
			if (node is ProjectNode)
			{
				(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
				ContextMenuItem item = new ContextMenuItem(SR.Project_DeployOrder,
					new EventHandler(SortOrderClicked));

				item.Enabled = !this.IsDeploying;
				menuItems.Add(item);
					
				item = new ContextMenuItem(SR.Project_Deploy,
					new EventHandler(DeployClicked));

				item.Enabled = (this.Connection != null) && !this.IsDeploying && (
					!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
					!ServiceManager.Debugger.HasDebugSession);

				menuItems.Add(item);
			}
			return menuItems;
		}

		protected override void ChangeNodeObject(INode node, object newObject)
		{
			if (newObject is IDataConnection)
				connectionNode.NodeObject = newObject;
		}
		
		protected override IList GetNodes(INode node)
		{
			if (node == null)
				return rootNodes;
			if (node is ProjectNode)
			{
				ArrayList nodes = new ArrayList(projectNode);
				if (connectionNode != null)
					nodes.Insert(0, connectionNode);

				return nodes;
			}

			if (node is FolderItem)
				return node as FolderItem;
			
			if (node is Node)
				return (node as Node).Nodes;
			
			return null;
		}

		protected override void SetNodes(INode node, IList list)
		{
			if (node == null)
				rootNodes = list;
		}

		/// <summary>
		/// For the project node, the connection shown is preferably the same instance held in the
		/// global connection list. Failing that, it is one whose login is equivalent, so both trees
		/// show one shared object. Only when neither exists is the project's own connection used.
		/// </summary>
		protected override IList CreateChildren(object nodeObject, bool force,
			IAsyncOperation asyncOperation)
		{
			ArrayList children = new ArrayList();
			
			if (nodeObject == null)
			{
				projectNode.IsExpanded = true;
				children.Add(projectNode);
			}
			else
			{
				if ((nodeObject is IDataConnection) && (connectionNode.Nodes != null))
					children.AddRange(connectionNode.Nodes);
				else
					if (nodeObject is ProjectFolder)
				{
					if ((nodeObject is ProjectNode) && (connectionNode != null))
					{
						IDataConnection connection = connectionNode.NodeObject as IDataConnection;
						IDataConnection connectionInConnections = null;

						foreach (IDataConnection item in ServiceManager.Connections)
						{
							if (item == connection)
							{
								connectionInConnections = item;
								break;
							}
						}
						
						if (connectionInConnections == null)
						{
							foreach (IDataConnection item in ServiceManager.Connections)
								if (item.ConnectionSupport.LoginEquivalentTo(
										connection.ConnectionSupport.ConnectionString))
								{
									connectionInConnections = item;
									break;
								}
						}
						
						if (connectionInConnections != null)
							children.Add(connectionInConnections);
						else
							children.Add(connectionNode.NodeObject);
					}
					children.AddRange(nodeObject as ProjectFolder);
				} 
			}

			return children;
		}
		
		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject == null)
				return this.projectNode;

			return nodeObject as INode;
		}

		protected override void BeforeStartRefresh(ref INode node)
		{
			node = null;
		}

		/// <summary>
		/// Any connection counts as the same object on refresh, so a refresh does not rebuild the
		/// connection node when the instance changes.
		/// </summary>
		protected override bool IsSameObject(object newObject, object oldObject)
		{
			if (newObject is IDataConnection)
				return true;
			return false;
		}
		
		protected override NodeObjectState GetObjectState(object nodeObject)
		{
			if (nodeObject is FileItem)
				return NodeObjectState.Current;
			return base.GetObjectState(nodeObject);
		}

		/// <summary>
		/// A file that is already open shares its editor parser's local provider. If the editor
		/// uses the same database completion as the project, the editor is switched to the project
		/// repository. If not, its own local providers are cleared and it reparses. Files that are
		/// not open are queued for a background parse.
		/// </summary>
		protected override void OnNodeAdded(bool delayed,
			INode parentNode, INode prevSiblingNode, INode node)
		{
			base.OnNodeAdded(delayed, parentNode, prevSiblingNode, node);
			
			if (node is FileItem)
			{
#if SYNTAX_PARSER
				IDocument document = ServiceManager.Documents.FindDocument((node as FileItem).Path);
				if (document != null)
				{
					IDocumentView view = document.Views[ConfigRes.Text];
					if (view != null)
					{
						SqlSyntaxParser aParser =
							((view.Control as ITextEditor).Parser as SqlSyntaxParser);

						if (aParser != null)
						{
							completionRepository.AddProvider((node as FileItem).Path,
								aParser.LocalCompletionProvider);

							if (((SqlCompletionRepository)aParser.CompletionRepository).
								CodeCompletionProvider == this.completionRepository.CodeCompletionProvider)
								aParser.CompletionRepository = completionRepository;
							else
							{
								((SqlCompletionRepository)aParser.CompletionRepository).LocalProviders.Clear();
								aParser.DocumentMoniker = document.Moniker;
								aParser.ReparseText();
							}
						}
					}
				}
				else
					AsyncParse((node as FileItem), false);
#endif

				// Only .sql files join an existing deploy order; they are added at the end.
				if (deployOrder != null &&
					Path.GetExtension((node as FileItem).Path) == ".sql")
					deployOrder.Add(node);
			}
		}

		public override void OnNodeMoved(INode parentNode,
			INode prevSiblingNode, INode node)
		{
			OnProjectModified();
			// Keeps moved items after the connection node, as in AddObject.
			if (parentNode == projectNode && prevSiblingNode == null)
				prevSiblingNode = connectionNode;
			
			base.OnNodeMoved(parentNode, prevSiblingNode, node);
		}

		protected override void OnNodeDeleted(NodeEventArgs e)
		{
			if (e.Node is FileItem)
				OnFileDeleted(e.Node as FileItem);
			
			base.OnNodeDeleted(e);
		}

		public int DragEnter(IDataObject dataObject, int keyState, INode node,
			out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			return 0;
		}

		public int DragLeave()
		{
			return 0;
		}

		/// <summary>
		/// Accepts top-level database objects from the project's connection, or any such object
		/// when no connection is set yet. It also accepts moves of this project's own items to
		/// another folder, and a data connection when the project has none. The accepted target is
		/// kept for Drop.
		/// </summary>
		public int DragOver(IDataObject dataObject, int keyState, INode node,
			out DragDropEffects effect)
		{
			effect = DragDropEffects.None;

			if (dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat))
			{
				IDbObject dbObject = dataObject.GetData(
					ConfigRes.MetaDataObjectFormat) as IDbObject;

				if (IsValidDbObjectLink(dbObject) &&
					(connectionNode == null ||
					(dbObject != null && dbObject.ConnectionSupport == 
					((IDataConnection) connectionNode.NodeObject).ConnectionSupport)))
						effect = DragDropEffects.Move;
			}
			else
			if (dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat) &&
				node is IFileSystemObject)
			{
				INode dragged = (INode)dataObject.GetData(ConfigRes.FileSystemObjectFormat);
				if (dragged != node && dragged.ParentHierarchy == this &&
					dragged.ParentNode != node &&
					(node is FolderItem || dragged.ParentNode != node.ParentNode))
					effect = DragDropEffects.Move;
			}
			else
			if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat) &&
				connectionNode == null)
				effect = DragDropEffects.Move;

			if (effect != DragDropEffects.None)
				draggedNode = node;
			
			return 0;
		}

		public int Drop(IDataObject dataObject, int keyState, INode parentNode,
			INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			try
			{
				if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat))
					AddObject(dataObject.GetData(ConfigRes.DataConnectionFormat));
				else
				if (dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat))
					AddDbObjectLink(dataObject.GetData(ConfigRes.MetaDataObjectFormat));
				else
				if (dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat))
				{
					IFileSystemObject dragged = (IFileSystemObject)
						dataObject.GetData(ConfigRes.FileSystemObjectFormat);

					// The drop target is the node remembered by DragOver. A file target means its
					// parent folder.
					FolderItem parent = null;
					if (this.draggedNode is FileItem)
						parent = this.draggedNode.ParentNode as FolderItem;
					else
						parent = this.draggedNode as FolderItem;

					if (!parent.IsExpanded)
					{
						parent.IsExpanded = true;
						UpdateNodeStatus(parent);
					}
					
					int index = parent.FindInsertIndex(dragged);
					
					INode prevSiblingNode = null;
					if (index != 0)
						prevSiblingNode = parent[index - 1] as INode;

					// The item is inserted into the new folder before it is removed from the old
					// one. A folder also updates the paths of its contents before its parent is
					// reassigned.
					parent.InsertItem(index, dragged);
					(dragged.Parent as FolderItem).Remove(dragged);
					
					if (dragged is FolderItem)
						(dragged as FolderItem).ChangePath(parent);

					dragged.Parent = parent;

					OnNodeMoved(parent, prevSiblingNode, dragged as INode);
				}
				else
				if (dataObject.GetDataPresent(DataFormats.Text))
				{
					// Text data is taken as a file path. It is added only if that file exists and
					// is not already in the project.
					string fileName = (string)dataObject.GetData(DataFormats.Text);
					
					if (node == null || !File.Exists(fileName))
						return 0;
						
					if (GetFileByMoniker(fileName, false) != null)
					{
						ServiceManager.Messages.ShowWarning(null,
							String.Format(SR.FileItemAlreadyExists, fileName, projectNode.Name));
					}
					else
					{
						FolderItem folder = null;
						if (node is FileItem)
							folder = node.ParentNode as FolderItem;
						else
							folder = node as FolderItem;
						
						ProjectFile item = new ProjectFile(fileName, this.projectNode);
						item.ParentNode = folder;
						this.AddObject(item);
					}
				}
				effect = DragDropEffects.Move;
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowWarning(null, e.Message);
			}
			return 0;
		}

		/// <summary>
		/// Only objects with no owner object can be linked, and never whole schemas or databases.
		/// </summary>
		private bool IsValidDbObjectLink(IDbObject dbObject)
		{
			return dbObject != null && dbObject.OwnerObject == null 
				&& dbObject.ObjectType != "Schema"
				&& dbObject.ObjectType != "Database";
		}

		/// <summary>
		/// Removes the file from the deploy order and completion, and stops a parse of it that is
		/// already running.
		/// </summary>
		private void OnFileDeleted(FileItem item)
		{
			if (deployOrder != null)
				for (int i = deployOrder.Count - 1; i >= 0; i--)
					if (deployOrder[i] == item)
						deployOrder.RemoveAt(i);

#if SYNTAX_PARSER
			completionRepository.LocalProviders.Remove(item.Path);
			
			// The parser thread can hold this lock while it waits in a synchronous Invoke on the
			// marshalling control's thread. A plain Monitor.Enter here could stall both threads.
			// Polling with a 10 ms timeout and pumping messages lets that Invoke complete.
			while (!Monitor.TryEnter(parseQueue, 10))
				Application.DoEvents();
			try
			{
				// The file being parsed right now was removed, so the worker is aborted and
				// restarted. The restarted worker carries on with the rest of the queue.
				if ((parseTask != null) && (parseTask.Path == item.Path))
					ResetParserThread();
			}
			finally
			{
				Monitor.Exit(parseQueue);
			}
#endif
		}

#if SYNTAX_PARSER
		private void AsyncParse(FileItem fileItem, bool forced)
		{
			ParseTask task = ParseTask.CreateParseTask(parser, fileItem, forced);

			if (task == null) return;
			while (!Monitor.TryEnter(parseQueue,10)) Application.DoEvents();
			try
			{
				parseQueue.Enqueue(task);
			}
			finally { Monitor.Exit(parseQueue); }
				
			if (!parserActive) ResetParserThread();
		}
		
		private void AddFileTasks(FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
				if (item is FileItem)
				{
					ParseTask task = ParseTask.CreateParseTask(
						parser, item as FileItem, false);
					
					if (task != null)
						parseQueue.Enqueue(task);
				}
				else 
				if (item is FolderItem)
					AddFileTasks(item as FolderItem);
		}
		
		/// <summary>
		/// The first call creates the queue and fills it with every file in the project. Later
		/// calls keep the queue and only replace the worker thread. The new thread copies the UI
		/// cultures so parser messages and formatting match the UI.
		/// </summary>
		private void ResetParserThread()
		{
			if (parseQueue == null)
			{
				parseQueue = new Queue();
				AddFileTasks(this.projectNode);
			}
			StopParserThread();

			parserThread = new Thread(new ThreadStart(ParseThread));
			parserThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			parserThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			parserThread.Name = "ProjectParser";
			parserThread.Start();
			
			parserActive = true;
		}
		
		/// <summary>
		/// Thread.Abort raises ThreadAbortException inside ParseThread. The loop then waits until
		/// the thread has really ended, so parser and parseTask are not shared by two threads.
		/// parseTask is cleared, so an aborted task is dropped, not requeued.
		/// </summary>
		private void StopParserThread()
		{
			this.parserActive = false;
			if (parserThread != null && parserThread.IsAlive)
			{
				parserThread.Abort();
				while (parserThread.IsAlive)
					Thread.Sleep(5);
			}
			this.parserThread = null;
			this.parseTask = null;
		}
		
		/// <summary>
		/// Called on the UI thread for each dequeued task. Returning true after close makes
		/// NextParseTask take the task, and the worker then stops at its closed check. A task is
		/// skipped when its file has left the project or no longer exists. It is also skipped when
		/// another route already produced a provider and the task is not forced. The current
		/// database is copied in so completion is resolved against it.
		/// </summary>
		private bool VerifyParseTask()
		{
			if ((this.parseTask == null) || closed)
				return true;
			
			FileItem fileItem = GetFileByMoniker((ProjectFolder)this.projectNode,
				parseTask.Path, false);
			
			bool run = fileItem != null && fileItem.Exists && (parseTask.Forced ||
				!((SqlCompletionRepository)Repository).LocalProviders.Contains(parseTask.Path));
			
			parseTask.CompletionProvider.CurrentDatabase = CurrentDatabase;
			
			return run;
		}
		
		private void ProjectParseTaskComplete(object sender, ParseTaskCompleteArgs e)
		{
			IDbCompletionProvider provider = e.CompletionProvider;
			string fileName = e.Moniker;
			
			needRefresh = false;
			completionRepository.AddProvider(fileName, provider);
		}
		    
		/// <summary>
		/// Posted from the worker once the queue is empty. Tasks may have been queued after the
		/// worker's last check while parserActive was still true; AsyncParse did not start a thread
		/// for them. The queue is therefore checked again here.
		/// </summary>
		private void ParseQueueComplete()
		{
			this.parserActive = false;
			if (closed)
				return;

			if (onReparsed != null)
				onReparsed(this, EventArgs.Empty);

			if (parseQueue.Count > 0)
				ResetParserThread();
		}

		/// <summary>
		/// Runs on the parser thread. It posts the previous result to the UI thread, then takes
		/// tasks off the queue until one passes VerifyParseTask. The check uses a synchronous
		/// Invoke because it reads the tree, which belongs to the UI thread. It returns false when
		/// the queue runs dry, and that ends ParseThread. The queue lock is held across the Invoke.
		/// </summary>
		private bool NextParseTask(bool result)
		{
			bool taskStarted;
			Monitor.Enter(parseQueue);
			try
			{
				if (result)
					marshalControl.BeginInvoke(onParseTaskComplete,
						new object[] {this, new ParseTaskCompleteArgs(parseTask.CompletionProvider,
						this.parseTask.Path)});
					
				parseTask = null;
				while (parseQueue.Count > 0)
				{
					parseTask = (ParseTask)parseQueue.Dequeue();
					if ((bool)marshalControl.Invoke(verifyParseTaskHandler))
						break;
					parseTask = null;
				}
				
				taskStarted = parseTask != null;
			}
			finally
			{
				Monitor.Exit(parseQueue);
			}
			
			return taskStarted;
		}
		
		/// <summary>
		/// Worker body. result tells NextParseTask whether the task just finished succeeded, so its
		/// provider gets published. Any exception is traced and its task is dropped; the abort
		/// from StopParserThread still ends the thread. Files are read with the system ANSI code
		/// page.
		/// </summary>
		private void ParseThread()
		{
			bool result = false;
			while (this.NextParseTask(result))
			{
				StreamReader input = null;
				try
				{
					input = new StreamReader(parseTask.Path, Encoding.Default);

					parser.SetCompletionProvider(this.parseTask.CompletionProvider, this.parseTask.Path);
					parser.Strings = new VelneNo.Syntax.StringList(input);

					input.Close();
					parser.ReparseText();
					result = true;
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
					result = false;
				}
				finally
				{    
					if (input != null) input.Close();
				}
				// After OnClose the loop exits without posting ParseQueueComplete.
				if (closed) return;
			}
			marshalControl.BeginInvoke(parseQueueCompleteHandler);
		}
#endif

		#region Error Handling

		protected virtual Error CreateError(ErrorCategory category, string description,
			string moniker, int line, int column, int character)
		{
			return new Error(this, category, description, moniker,
				line, column, character);
		}

		/// <summary>
		/// errorCount only counts errors raised by this project, so it falls only for those.
		/// EndDeploy reads it to choose which window to show.
		/// </summary>
		public virtual void OnRemoveError(IError error)
		{
			if (error == null)
				return;

			ITextMarker textMarker = error.Tag as ITextMarker;
			if (textMarker != null && textMarker.IsValid)
				textMarker.Delete();

			if (error.ErrorProvider == this)
				errorCount--;
		}

		public virtual void NavigateToError(IError error)
		{
			IDocument document = null;
				
			document = ServiceManager.Documents.CreateDocument(
				error.Moniker, factory.Provider, ConfigRes.Text, false, null, null);
				
			if (document != null)
			{
				if (document.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(document).Activate();

				((IErrorProvider)document).NavigateToError(error);
			}
		}
		
		/// <summary>
		/// The error goes to the shared error list. It is also marked in the editor when the script
		/// is open as a connected document.
		/// </summary>
		public virtual IError AddError(ErrorCategory category, string description,
			string moniker, int line, int column, int character)
		{
			Error error = CreateError(category, description, moniker,
				line, column, character);

			ServiceManager.ErrorList.Add(error);
			ConnectedDocument document = ServiceManager.Documents.FindDocument(moniker) as ConnectedDocument;
			if (document != null)
				document.CreateErrorMarker(error);
			
			errorCount++;
			return error;
		}

		#endregion Error Handling

		#region Command Handlers

		private void DeployOrderCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			command.Enabled = !IsDeploying;
		}
		
		private void DeployOrderCommand(ICommand command,
			ref CommandStatus commandStatus)
		{
			ChangeDeployOrder();
		}

		private void DeployCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			command.Enabled = !IsDeploying && (Connection != null);
		}
		
		private void DeployCommand(ICommand command,
			ref CommandStatus commandStatus)
		{
			Deploy();
		}

		private void CancelDeployCommand(ICommand command,
			ref CommandStatus commandStatus)
		{
			CancelDeploy();
		}

		private void AddConnectionCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			command.Enabled = !IsDeploying;
		}
		
		private void AddConnectionCommand(ICommand command,
			ref CommandStatus commandStatus)
		{
			PromptAndSetConnection();
		}
		
		/// <summary>
		/// Cancel Deploy is shown only while a deploy is running. Add commands need a folder or
		/// file selected. Exclude needs any selected node except the project itself. With no
		/// selection, the project node is used.
		/// </summary>
		private void ProjectCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			INode node = null;
			if (HierarchyWindow.SelectedNodes.Count > 0)
				node = HierarchyWindow.SelectedNodes[0];
			else
				node = GetChild(null, 0);

			bool isEnabled = !IsDeploying;
			
			string cmdName = command.Name;
			if (cmdName == ConfigRes.CmdProjectAddNewFile ||
				cmdName == ConfigRes.CmdProjectAddFolder ||
				cmdName == ConfigRes.CmdProjectAddExFile)
				isEnabled &= (node is FolderItem) || (node is FileItem);
			else
			if (cmdName == ConfigRes.CmdProjectExclude)
				isEnabled &= (node != null) && !(node is ProjectNode);
			else
			if (cmdName == ConfigRes.CmdProjectCancelDeploy)
				command.Visible = isEnabled = IsDeploying;

			command.Enabled = isEnabled;
		}

		private void ExportScriptCommand(ICommand command,
			ref CommandStatus commandStatus)
		{
			ExportToScript();
		}
		
		private void FileCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			INode node = null;
			if (HierarchyWindow.SelectedNodes.Count > 0)
				node = HierarchyWindow.SelectedNodes[0];
			else
				node = GetChild(null, 0);
			
			if (node != null)
				AddItem(node, command.Name == ConfigRes.CmdProjectAddFolder,
					command.Name == ConfigRes.CmdProjectAddNewFile);
		}

		private void ExcludeCommandUpdated(ICommand command,
			ref CommandStatus commandStatus)
		{
			INode node = null;
			if (HierarchyWindow.SelectedNodes.Count > 0)
				node = HierarchyWindow.SelectedNodes[0];
			else
				node = GetChild(null, 0);

			if (node == null)
				return;

			if (node is ProjectFile)
				(node as ProjectFile).Exclude();
			else
				HierarchyWindow.DeleteNode(node);
		}

		#endregion Command Handlers

		#region Events

		private void ProjectReparsed(object sender, EventArgs e)
		{
			needRefresh = true;
			this.StartRefresh(null);
		}
		
		/// <summary>
		/// Repository updates refresh the tree only when needRefresh is set. Every parse result
		/// clears it and the end of a full reparse sets it again. Results arriving one by one
		/// therefore do not refresh until the queue is done.
		/// </summary>
		private void RepositoryUpdated(object sender, EventArgs e)
		{
			if (needRefresh)
				this.StartRefresh(null);
		}

#if SYNTAX_PARSER
		/// <summary>
		/// The accessors are synchronized because this event is declared with an explicit backing
		/// delegate.
		/// </summary>
		public event ParseTaskCompleteHandler ParseTaskComplete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onParseTaskComplete += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onParseTaskComplete -= value;}
		}
#endif

		public event EventHandler Reparsed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onReparsed += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onReparsed -= value;}
		}

		/// <summary>
		/// The output window is shown without taking focus when the run had no errors. When there
		/// were errors, the error list is brought forward.
		/// </summary>
		private void EndDeploy()
		{
			deploying = false;
			if (errorCount == 0)
				ServiceManager.Output.Window.ShowNoActivate();
			ServiceManager.Output.OutputString("General", 
				String.Format(SR.DeployReportOutput, this.Name), true);
			if (errorCount > 0)
				ServiceManager.ErrorList.Window.Activate();
		}

		/// <summary>
		/// Handles the end of one file. FailedDeploy has already stored any error in
		/// deployException. The "StopOnError" option stops at once. Otherwise the user is asked
		/// only when more files follow and errors are not being ignored. Button index 0 means stop,
		/// 1 continue, 2 ignore all later errors.
		/// </summary>
		private void DoneDeploy(object sender, AsyncOperationEventArgs e)
		{
			if (deployException != null)
			{
				if ((bool)ServiceManager.Options.GetValue("StopOnError"))
					stopDeploy = true;
				else
					if ((deployIndex < this.DeployOrder.Count - 1) &&
						(deployer != null) && !deployer.IgnoreAllErrors)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(null,
						String.Format(SR.SqlExecutor_CanContinue, deployer.Moniker,
					    deployException.Message), Application.SafeTopLevelCaptionFormat,
						new string[] {SR.Stop, SR.Continue, SR.IgnoreAllErrors}, 0, 1,
						MessageBoxIcon.Warning);
					
					deployer.IgnoreAllErrors = result == 2;
					
					if (result == 0)
						stopDeploy = true;
				}
				
				deployException = null;
			}
			
			// The pre-increment moves past the file that just finished. Cancel and Stop both end
			// the run here.
			if (++deployIndex < DeployOrder.Count && !stopDeploy)
				DeployNextFile();
			else
				EndDeploy();
		}

		private void CanceledDeploy(object sender, AsyncOperationEventArgs e)
		{
			stopDeploy = true;
		}

		private void FailedDeploy(object sender, AsyncExceptionEventArgs e)
		{
			deployException = ((ThreadExceptionEventArgs)e).Exception;
		}

		/// <summary>
		/// FileOk handler: choosing a file that belongs to this project needs confirmation;
		/// refusing keeps the dialog open.
		/// </summary>
		private void OnFileNameCanceled(object sender, CancelEventArgs e)
		{
			string fileName = (sender as SaveFileDialog).FileName;
			FileItem file = GetFileByMoniker(fileName, false) as FileItem;
			if ((file != null) &&
				!ServiceManager.Messages.AskQuestion(null,
				String.Format(SR.ExportToProjectFile, fileName)))
				e.Cancel = true;
		}

		#endregion Events
	}
}
