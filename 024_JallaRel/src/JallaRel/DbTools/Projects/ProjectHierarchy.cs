/*
 * Maintains a database project as a tree of folders and files plus an optional connection node
 * holding links to database objects, and stores it as XML through OnSave and Load. SaveOptions and
 * LoadOptions write and reopen the documents belonging to the project. A background thread parses
 * the project's .sql files into completion providers kept in a shared repository: the UI thread
 * checks each task through marshalControl.Invoke and receives results through BeginInvoke, then
 * refreshes the tree. Deployment runs the files of DeployOrder one at a time through an
 * asynchronous SqlExecutor, moving to the next file from its Done event. Errors raised during
 * deployment are counted here so the final report can choose which window to show.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Diagnostics;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.TextEditor;
using JallaRel.DbTools.IntelliSense;
using VelneNo.Syntax;
using VelneNo.Editor;
using VelneNo.Common;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Abstract base for project hierarchies; subclasses can override CreateObjectItem, CreateError
	/// and the error handlers.
	/// </summary>
	internal abstract class ProjectHierarchy : HierarchyBase, IProject, IErrorProvider
	{
		public const string ProjectOptionsExtension = ".user";

		/// <summary>
		/// Written into new projects only; Load keeps the version read from the file, and OnSave
		/// writes that value back.
		/// </summary>
		public const string FormatVersion   = "1.0.0";

		/// <summary>
		/// Element and attribute names shared by OnSave/Load and SaveOptions/LoadOptions; changing
		/// one stops files written with the old name from loading.
		/// </summary>
		public const string ProjectFileTag  = "DatabaseProject";
		public const string VersionTag      = "Version";

		public const string ProviderTag     = "Provider";
		public const string GuidAttribute   = "Guid";
		public const string ConnectionTag   = "Connection";
		public const string NameAttribute                  = "Name";
		public const string ConnectionStringAttribute      = "ConnectionString";

		public const string ObjectTag       = "Object";
		public const string TypeAttribute      = "Type";
		public const string OwnerAttribute     = "Owner";
		
		public const string IncludeTag      = "Include";
		public const string FolderTag       = "Folder";
		public const string FileTag         = "File";
		public const string RelPathAttribute = "RelPath";
		public const string LinkAttribute    = "Link";

		public const string DeployTag       = "Deploy";
		public const string ActiveAttribute = "Active";
		public const string PinAttribute    = "Pin";

		public const string DocumentTag     = "Document";
		public const string DocumentsTag    = "Documents";

		/// <summary>
		/// Pairs one file path with the completion provider that a background parse fills in, and
		/// records whether the parse was forced.
		/// </summary>
		public class ParseTask
		{
			/// <summary>
			/// Returns null for a missing or non-.sql file, and for a file that already has a local
			/// provider unless forced. For example, a.sql with a provider gives null when forced is
			/// false and a task reusing that provider when forced is true; a file with no provider
			/// gets a new one.
			/// </summary>
			public static ParseTask CreateParseTask(SqlSyntaxParser parser, FileItem file, bool forced)
			{
				if (!File.Exists(file.Path) || System.IO.Path.GetExtension(file.Path) != ".sql")
					return null;

				IDbCompletionProvider provider = (parser.CompletionRepository as
				  SqlCompletionRepository).LocalProviders[file.Path] as IDbCompletionProvider;
				if (provider == null)
					provider = parser.CreateCompletionProvider();
				else if (!forced)
					return null;

				return new ParseTask(provider, file.Path, forced);
			}

			public string Path
			{
				get { return path; }
			}

			public IDbCompletionProvider CompletionProvider
			{
				get { return provider; }
			}

			public bool Forced
			{
				get { return _forced; }
			}

			/// <summary>
			/// Private, so tasks are made only through CreateParseTask and its checks.
			/// </summary>
			private ParseTask(IDbCompletionProvider provider, string path, bool forced)
			{
				this.provider = provider;
				this.path = path;
				this._forced = forced;
			}

			private string path;
			private IDbCompletionProvider provider;
			private bool _forced;
		}


		/// <summary>
		/// Holds the format version read from the file, or FormatVersion for a new project.
		/// </summary>
		private string version;
		private IProjectFactory factory;
		/// <summary>
		/// Null while the project has no connection; otherwise it holds the connection and its
		/// object-link children.
		/// </summary>
		private ConnectionItem connectionItem;
		private ProjectNode projectNode;
		/// <summary>
		/// Set by ProjectModified and ChangeDeployOrder, cleared by a successful OnSave.
		/// </summary>
		private bool modified;

		private bool isNew;
		/// <summary>
		/// Set by OnClose; the parser thread and its UI callbacks check it so they stop working on
		/// a closed project.
		/// </summary>
		private bool close;
		/// <summary>
		/// Cleared when each parse task completes, so RepositoryUpdated does not refresh the tree
		/// once per file; OnReparsed sets it again and refreshes once.
		/// </summary>
		private bool refreshOnUpdate = true;
		/// <summary>
		/// True while LoadOptions reopens documents, so Documents_DocumentActivated does not reload
		/// them halfway through.
		/// </summary>
		private bool saveOptionsMode;
		/// <summary>
		/// The last node that DragOver accepted; Drop uses it as the target when moving file system
		/// items.
		/// </summary>
		private INode selectInsertion;
		/// <summary>
		/// Root node list, stored by SetNodes(null, ...) and returned by GetNodes(null).
		/// </summary>
		private IList nodeCollection;

		/// <summary>
		/// Parser state is shared with the parser thread; parserQueue doubles as the lock object,
		/// and parserTask is the task currently being parsed.
		/// </summary>
		private bool parserStarted;
		private Queue parserQueue;
		private ParseTask parserTask;
		private Thread parserThread;
		private bool continueParse;
		/// <summary>
		/// Both delegates are run on the UI thread through marshalControl from the parser thread.
		/// </summary>
		private VerifyParseTaskHandler verifyParseTaskHandler;
		private ParseQueueCompleteHandler parseQueueCompleteHandler;
		private SqlCompletionRepository repository;
		private SqlSyntaxParser parser;

		private event ParseTaskCompleteHandler parseTaskComplete;
		private event EventHandler reparsed;

		private delegate void ParseQueueCompleteHandler();
		private delegate bool VerifyParseTaskHandler();

		/// <summary>
		/// Ordered ProjectFile list; null means it has not been built yet and the DeployOrder
		/// getter will compute it from the tree.
		/// </summary>
		private ArrayList deployOrder;
		/// <summary>
		/// True when deployOrder came from GetDefaultOrder; ProjectModified then drops it so it is
		/// rebuilt, and OnSave does not write it.
		/// </summary>
		private bool useDefaultOrder;
		private SqlExecutor deployExec;
		/// <summary>
		/// Index into DeployOrder of the file being executed; Deploy_Execute and ExecuteSql_Done
		/// move it forward.
		/// </summary>
		protected int deployIndex;
		private bool isDeploying;
		private bool cancelDeploy;

		/// <summary>
		/// Increased by AddError and decreased by OnRemoveError for this provider's errors;
		/// Deploy_Report uses it to pick the window to show.
		/// </summary>
		protected int errorCount;
		/// <summary>
		/// Set by ExecuteSql_Failed and handled and cleared by the next ExecuteSql_Done.
		/// </summary>
		protected Exception deployException;

		/// <summary>
		/// The order matters: Load must run before the parser is set up, because StartParserThread
		/// queues every file already in projectNode, and the parser needs its repository before
		/// CreateParseTask reads parser.CompletionRepository.
		/// </summary>
		public ProjectHierarchy(IProjectFactory factory, string projectPath, bool isNew) :
		  base(ServiceManager.ImageRepository.Images, false)
		{
			this.factory = factory;
			projectNode = new ProjectNode(projectPath);
			projectNode.ParentHierarchy = this;
			this.isNew = isNew;

			// A new project has no file to read yet, so it starts with the current format version.
			if (isNew)
			{
				version = FormatVersion;
			}
			else
			{
				Load();
			}

			// The delegates and event hookups must exist before StartParserThread, because the
			// thread calls them through marshalControl.
			verifyParseTaskHandler = new VerifyParseTaskHandler(VerifyParseTask);
			parseQueueCompleteHandler = new ParseQueueCompleteHandler(ParseQueueComplete);
			parseTaskComplete += new ParseTaskCompleteHandler(OnParseTaskComplete);
			reparsed += new EventHandler(OnReparsed);

			repository = new SqlCompletionRepository(true);
			repository.ProviderId = factory.Provider;
			// Connection is null when Load found no connection or it is marked invalid; completion
			// then works without a database provider.
			if (Connection != null)
				repository.CodeCompletionProvider = (Connection.ConnectionSupport as DataConnectionSupport).CompletionProvider;
			repository.RepositoryUpdated += new RepositoryUpdatedHandler(Repository_RepositoryUpdated);
			// The parser is created by name from the provider's factory, so the cast yields null
			// if the factory returns another type.
			parser = ServiceManager.Providers[factory.Provider].CreateObject("SyntaxParser") as SqlSyntaxParser;
			parser.CompletionRepository = repository;
			// On this first call the queue is created and filled with every .sql file in the
			// loaded tree.
			StartParserThread();

			// Global subscriptions; OnClose removes exactly these four handlers.
			ServiceManager.Connections.NodeDeleted += new NodeEventHandler(Connections_NodeDeleted);
			ServiceManager.Connections.NodeChanged += new NodeEventHandler(Connections_NodeChanged);
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);
			ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);

			// Each command gets an execute handler and an update handler; several share
			// Project_Add_ExecuteUpdate, which tells them apart by sender.Name.
			this.RegisterCommandHandlers(ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard,
			  new CommandHandler(Project_Deploy_Execute), new CommandHandler(Project_Deploy_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard,
			  new CommandHandler(Project_DeployOrder_Execute), new CommandHandler(Project_DeployOrder_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard,
			  new CommandHandler(Project_AddConnection_Execute), new CommandHandler(Project_AddConnection_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard,
			  new CommandHandler(Project_Add_Execute), new CommandHandler(Project_Add_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard,
			  new CommandHandler(Project_Add_Execute), new CommandHandler(Project_Add_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard,
			  new CommandHandler(Project_Add_Execute), new CommandHandler(Project_Add_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard,
			  new CommandHandler(Project_Exclude_Execute), new CommandHandler(Project_Add_ExecuteUpdate));
			this.RegisterCommandHandlers(ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard,
			  new CommandHandler(Project_ExportToScript_Execute), null);
			this.RegisterCommandHandlers(ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard,
			  new CommandHandler(Project_CancelDeploy_Execute), new CommandHandler(Project_Add_ExecuteUpdate));
		}

		public IProjectFactory Factory
		{
			get { return factory; }
		}

		/// <summary>
		/// Returns null both when there is no connection node and when Connections_NodeDeleted has
		/// marked the connection invalid.
		/// </summary>
		public IDataConnection Connection
		{
			get
			{
				IDataConnection result = null;
				if (connectionItem != null)
				{
					result = connectionItem.NodeObject as IDataConnection;
					if (!result.IsValid)
						result = null;
				}

				return result;
			}
			// If the project already has object links, assigning the same connection does nothing
			// and a different one needs the user's consent, because SetConnection drops the links;
			// with no links it is applied at once.
			set
			{
				if (connectionItem != null && connectionItem.Nodes.Count > 0)
				{
					if (connectionItem.NodeObject == value)
						return;

					if (!ServiceManager.Messages.AskQuestionFormatted(null,
					  SR.AskAssignConnectionToProject, ((INode) value).Text, Name))
					  return;
				}

				SetConnection(value);
			}
		}

		public bool IsNew
		{
			get { return isNew; }
		}

		public string Name
		{
			get { return projectNode.Name; }
		}

		public bool Modified
		{
			get { return modified; }
		}

		public string ProjectPath
		{
			get { return projectNode.ProjectPath; }
			set { projectNode.ProjectPath = value; }
		}

		public IDbCompletionRepository Repository
		{
			get { return repository; }
		}

		/// <summary>
		/// Built lazily from the tree on first access, which marks every .sql file Deployable; the
		/// result is then treated as the default order.
		/// </summary>
		public ArrayList DeployOrder
		{
			get
			{
				if (deployOrder == null)
				{
					deployOrder = GetDefaultOrder();
					useDefaultOrder = true;
				}

				return deployOrder;
			}
			// Assigning null marks the order as default, so the next get rebuilds it from the
			// tree.
			set
			{
				deployOrder = value;
				useDefaultOrder = (deployOrder == null);
			}
		}

		/// <summary>
		/// Setting it through the property also switches ReadOnly on every document whose window
		/// belongs to this hierarchy.
		/// </summary>
		public bool IsDeploying
		{
			get { return isDeploying; }
			set
			{
				isDeploying = value;
				foreach (IDocument doc in ServiceManager.Documents)
				{
					if (doc.Window.Hierarchy == this)
						doc.ReadOnly = isDeploying;
				}
			}
		}

		/// <summary>
		/// Null when no connection provides code completion; VerifyParseTask copies this onto each
		/// task's provider.
		/// </summary>
		private string CurrentDatabase
		{
			get
			{
				if (repository.CodeCompletionProvider == null) {
					return null;
				} else {
					return repository.CodeCompletionProvider.CurrentDatabase;
				}
			}
		}

		public override string ToString()
		{
			return Path.GetFileName(ProjectPath);
		}

		/// <summary>
		/// The OR keeps an earlier unsaved change even when the order dialog reports no change.
		/// </summary>
		public void ChangeDeployOrder()
		{
			modified = DeployOrderForm.ChangeOrder(this) || modified;
		}

		/// <summary>
		/// Requires a valid connection and the user's confirmation, then saves the project; a
		/// failed or cancelled save stops the deployment.
		/// </summary>
		public void Deploy()
		{
			cancelDeploy = false;
			if (Connection == null || !ServiceManager.Messages.AskQuestion(null, SR.DeployWarning))
				return;

			if (!ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.Save))
				return;

			// The executor is created on the first deployment and reused, so its event handlers
			// are attached only once.
			if (deployExec == null)
			{
				deployExec = (SqlExecutor) Connection.ConnectionSupport.Factory.CreateObject("SqlExecutor");
				deployExec.NavigateToError = false;
				deployExec.Done += new AsyncOperationEventHandler(ExecuteSql_Done);
				deployExec.Cancelled += new AsyncOperationEventHandler(ExecuteSql_Cancelled);
				deployExec.Failed += new AsyncExceptionEventHandler(ExecuteSql_Failed);
			}
			// If a previous run is still executing, the user chooses to cancel it and wait, or to
			// leave it running and abort this request.
			if (!deployExec.IsDone)
			{
				if (ServiceManager.Messages.AskQuestion(null, SR.DeployAlreadyStarted_Restart))
					deployExec.CancelAndWait();
				else
					return;
			}

			// Reassigned on every run because the project's connection may have changed since the
			// executor was created.
			deployExec.ConnectionSupport = Connection.ConnectionSupport;
			deployExec.ErrorProvider = this;
			deployIndex = 0;
			isDeploying = true;
			// Clears only errors from this provider, so counts and markers from the last
			// deployment do not carry over.
			ServiceManager.ErrorList.RemoveErrors(this);

			ServiceManager.Output.OutputString("General", String.Format(SR.DeployStartedOutput, Name), true);
			// Starts only the first runnable file; each later file is started from
			// ExecuteSql_Done.
			Deploy_Execute();
		}

		/// <summary>
		/// Moving the index to the end makes ExecuteSql_Done report instead of starting another
		/// file; the executor's Cancelled event also sets cancelDeploy.
		/// </summary>
		public void CancelDeploy()
		{
			if (isDeploying)
			{
				deployIndex = deployOrder.Count;
				deployExec.Cancel();
			}
		}

		/// <summary>
		/// Joins the deployable, existing files of DeployOrder into one script, with each file
		/// wrapped in the syntax scheme's region start and end markers and named after the file;
		/// then asks for a target path, writes the script, and offers to open it.
		/// </summary>
		public void ExportToScript()
		{
			modified = Modified;
			if (!modified)
			{
				// Counts unsaved open documents of this project as changes, so the user is offered
				// a save before stale files are read.
				foreach (IDocument doc in ServiceManager.Documents)
				{
					if (doc.Modified && doc.Window != null && doc.Hierarchy == this)
					{
						modified = true;
						break;
					}
				}
			}

			if (modified)
			{
				int result = ServiceManager.Messages.ShowCustomMessage(
				  ServiceManager.MainWindow, SR.AskSaveProjectBeforeExport, Application.SafeTopLevelCaptionFormat,
				  new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton}, 0, 2, MessageBoxIcon.Question);
				// Custom message results are button indexes: 0 Yes, 1 No, 2 Cancel. No exports the
				// files as they are on disk.
				if (result == 2)
					return;

				if (result == 0)
					ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.Save);
			}

			int i;
			StringBuilder sb = new StringBuilder();
			for (i = 0; i < DeployOrder.Count; i++)
			{
				ProjectFile dof = (ProjectFile) DeployOrder[i];
				try
				{
					// Files that are not deployable, are marked as missing, or are missing on disk
					// are skipped without a prompt.
					if (dof.Deployable && dof.Exists && File.Exists(dof.Path))
					{
						sb.AppendFormat("{0} {1}\n{2}\n{3}",
						  SqlSyntaxScheme.Instance.RegionStart, dof.Name, FileUtils.ReadFile(dof.Path), SqlSyntaxScheme.Instance.RegionEnd);
						if (i < DeployOrder.Count - 1)
							sb.Append("\n\n");
					}
				}
				catch (IOException excep)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(
					  null, excep.Message, Application.SafeTopLevelCaptionFormat, new string[] {SR.RetryButton, SR.IgnoreButton, SR.CancelButton},
					  0, 2, MessageBoxIcon.Warning);
					// Retry decrements i so the for loop reads the same file again; Ignore moves
					// on to the next file; Cancel abandons the whole export.
					if (result == 0)
						i--;
					else if (result == 1)
						continue;
					else if (result == 2)
						return;
				}
			}

			string path = string.Empty;
			// The save dialog is shown again after a write failure until the write succeeds or the
			// user picks Cancel (result 1).
			for (;;)
			{
				try
				{
					path = SelectFile(SR.SaveExportFileCaption, SR.SqlFileFilter, "sql", true,
					  new CancelEventHandler(Export_FileOk));
					// An empty path means the dialog was cancelled, so nothing is written.
					if (path != string.Empty)
						FileUtils.WriteFile(sb.ToString(), path);
				}
				catch (IOException excep)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(
					  null, excep.Message, Application.SafeTopLevelCaptionFormat, new string[] {SR.RetryButton, SR.CancelButton},
					  0, 1, MessageBoxIcon.Warning);
					if (result == 1)
						return;
					else
						continue;
				}

				break;
			}

			if (path == string.Empty)
				return;

			// If the exported file is already open, its window is activated instead of asking to
			// open it again.
			IDocument doc2 = ServiceManager.Documents.FindDocument(path);
			if (doc2 != null)
			{
				doc2.Window.Activate();
				return;
			}

			if (ServiceManager.Messages.AskQuestion(null, SR.OpenAfterExport))
				DocumentUtils.OpenFile(path, factory.Provider, false, null, null);
		}

		/// <summary>
		/// Builds a fresh list with found = false, so every .sql file in the tree is marked
		/// Deployable and listed in tree order.
		/// </summary>
		public ArrayList GetDefaultOrder()
		{
			ArrayList order = new ArrayList();
			GetDefaultOrder(order, projectNode, false);

			return order;
		}

		/// <summary>
		/// Handlers are detached and close is set before the parser thread stops, so callbacks
		/// still queued on the UI thread return early.
		/// </summary>
		public void OnClose()
		{
			repository.RepositoryUpdated -= new RepositoryUpdatedHandler(Repository_RepositoryUpdated);
			ServiceManager.Connections.NodeDeleted -= new NodeEventHandler(Connections_NodeDeleted);
			ServiceManager.Connections.NodeChanged -= new NodeEventHandler(Connections_NodeChanged);
			ServiceManager.Documents.DocumentSaved -= new DocumentSavedEventHandler(Documents_DocumentSaved);
			ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(Documents_DocumentActivated);

			if (connectionItem != null)
			{
				connectionItem.NodeObject = null;
				connectionItem = null;
			}

			close = true;
			StopParserThread();
			// Goes backwards because closing a document can remove it from the collection while
			// the loop runs.
			for (int i = ServiceManager.Documents.Count - 1; i >= 0; i--)
			{
				IDocument doc = ServiceManager.Documents[i];
				if (doc.Hierarchy == this)
					ServiceManager.Documents.CloseDocument(doc, SaveChanges.Ask);
			}
			ServiceManager.ErrorList.RemoveErrors(this);
			// The repository is disposed last, after every document that could still reference it
			// is closed.
			repository.Dispose();
		}

		/// <summary>
		/// Accepts only top-level objects (see IsValidDbObject). The first link also sets the
		/// project's connection from the object; a link with the same type and full name already
		/// under the connection throws.
		/// </summary>
		public void AddDbObjectLink(object dbObjectLink)
		{
			DbObject dbObject = dbObjectLink as DbObject;

			if (!IsValidDbObject(dbObject))
				return;

			if (connectionItem == null)
				SetConnection(dbObject.ConnectionSupport.DataConnection);
			else if (connectionItem.Contains(dbObject.ObjectType, dbObject.FullName))
				throw new Exception(String.Format(ErrorsRes.ObjectAlreadyExistsInProject,
				dbObject.ObjectType, dbObject.FullName, projectNode.Name));

			ObjectItem objectItem = CreateObjectItem(dbObject.ObjectType, dbObject.Owner, dbObject.Name);
			objectItem.ParentNode = connectionItem;
			AddObject(objectItem);

			// An object document that is already open is attached to the new node so it shows as
			// part of the project.
			IDocument doc = ServiceManager.Documents.FindDocument(DocumentUtils.GenerateObjectMoniker(dbObject));
			if (doc != null)
				doc.Item = objectItem;

			if (this.HierarchyWindow != null)
				this.HierarchyWindow.SelectNode(objectItem, true);
		}

		public void PromptAndSetConnection()
		{
			// The dialog starts with the current connection, and the Connection setter may still
			// ask before replacing existing links.
			IDataConnection connection = (connectionItem != null) ? connectionItem.NodeObject as IDataConnection : null;

			if (ProjectConnectionForm.Show(factory.Provider, ref connection))
				Connection = connection;
		}

		public INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew)
		{
			// Only project folders can take files; any other node returns null.
			if (folder is ProjectFolder)
				return ((ProjectFolder) folder).AddFileItem(fileName, openDocument, isNew);
			else
				return null;
		}

		/// <summary>
		/// A file node is replaced by its parent folder, so new items go next to the selected file;
		/// the node used must then be a ProjectFolder or the cast throws.
		/// </summary>
		public void AddItem(INode node, bool folder, bool isNew)
		{
			if (node is FileItem)
				node = node.ParentNode;

			if (folder)
			{
				((ProjectFolder) node).AddNewFolder();
			}
			else
			{
				((ProjectFolder) node).AddFile(isNew);
			}
		}

		public IProjectView CreateViewHierarchy()
		{
			// The view shares this project's completion repository and starts from the root
			// project node.
			return new ObjectViewHierarchy(ServiceManager.ImageRepository.Images, repository, GetChild(null, 0) as ProjectNode);
		}

		public INode GetFileByMoniker(string moniker, bool useShortName)
		{
			// With useShortName, both the moniker and every project path are reduced to file
			// names, so the first file with that name in any folder matches.
			if (useShortName)
				moniker = Path.GetFileName(moniker);

			return GetFileByMoniker(projectNode, moniker, useShortName);
		}

		/// <summary>
		/// Queues a forced parse of a project file even if it already has a local provider; ignored
		/// after close or for files outside the project.
		/// </summary>
		public void ReparseFile(string moniker)
		{
			if (close)
				return;

			ProjectFile file = GetFileByMoniker(moniker, false) as ProjectFile;
			if (file != null)
				AddParserTask(file, true);
		}

		/// <summary>
		/// Returns the cached provider's SoleMember as a CodeCompletion, or null when the file has
		/// no provider or the member is of another type.
		/// </summary>
		internal CodeCompletion GetCacheCompletion(string moniker)
		{
			IDbCompletionProvider dbProvider = repository.LocalProviders[moniker] as IDbCompletionProvider;
			if (dbProvider != null)
				return dbProvider.SoleMember as CodeCompletion;
			else
				return null;
		}

		protected virtual ObjectItem CreateObjectItem(string objectType, string owner, string name)
		{
			return new ObjectItem(objectType, owner, name);
		}

		/// <summary>
		/// Returns String.Empty when the dialog is cancelled; callers test for that value rather
		/// than for null.
		/// </summary>
		protected string SelectFile(string caption, string filter, string defaultExt, bool addExtension, CancelEventHandler fileOk)
		{
			SaveFileDialog saveDlg = new SaveFileDialog();
			saveDlg.Title = caption;
			saveDlg.AddExtension = addExtension;
			saveDlg.DefaultExt = defaultExt;
			saveDlg.Filter = filter;
			saveDlg.RestoreDirectory = true;

			if (fileOk != null)
				saveDlg.FileOk += fileOk;

			if (saveDlg.ShowDialog() == DialogResult.OK)
			{
				return saveDlg.FileName;
			}
			else
				return String.Empty;
		}

		/// <summary>
		/// Null removes the connection node and the database completion provider. The first
		/// connection is added through AddObject. Replacing one clears its object links, keeps the
		/// node's expansion, and moves open documents from the old connection to the new one. The
		/// repository provider is updated last in both non-null cases.
		/// </summary>
		private void SetConnection(IDataConnection connection)
		{
			if (connection == null)
			{
				if (connectionItem != null)
				{
					connectionItem.NodeObject = null;
					connectionItem = null;
				}
				repository.CodeCompletionProvider = null;
				return;
			}

			if (connectionItem == null)
			{
				AddObject(connection);
			}
			else
			{
				IDataConnection oldConnection = connectionItem.NodeObject as IDataConnection;
				bool expanded = connectionItem.IsExpanded;
				// Object links belong to the old database, so they are removed before the new
				// connection is assigned.
				connectionItem.Nodes.Clear();
				OnNodeChildrenRemoved(connectionItem);
				connectionItem.IsExpanded = expanded;
				connectionItem.NodeObject = connection;
				ProjectModified();
				UpdateNodeStatus(connectionItem);

				bool changeSelected = false;
				// Only connectable documents that allow a change and still use the old connection
				// support are switched; documents on other connections keep theirs.
				foreach (IDocument doc in ServiceManager.Documents)
				{
					IConnectable connectable = doc as IConnectable;
					//  only change the text documents or documents of other hierarchies with the same connection
					if (connectable != null && connectable.AllowChangeConnection &&
					  connectable.ConnectionSupport == oldConnection.ConnectionSupport)
					{
						connectable.ConnectionSupport = connection.ConnectionSupport;
						changeSelected |= (ServiceManager.Documents.ActiveDocument == connectable);
					}
				}
				// Refreshes the connection tree's status only when the active document was among
				// those switched.
				if (changeSelected)
					ServiceManager.Connections.UpdateNodeStatus(connection);
			}
			repository.CodeCompletionProvider =
			  (connection.ConnectionSupport as DataConnectionSupport).CompletionProvider;
		}

		/// <summary>
		/// A default order is discarded so the next DeployOrder access includes files added or
		/// removed since; a custom order is kept and changed by OnNodeAdded and OnRemoveFile
		/// instead.
		/// </summary>
		private void ProjectModified()
		{
			modified = true;
			if (useDefaultOrder)
				DeployOrder = null;
		}

		/// <summary>
		/// Depth-first search that returns the first match; names are compared as exact strings, so
		/// case must match.
		/// </summary>
		private FileItem GetFileByMoniker(ProjectFolder sourceFolder, string moniker, bool useShortName)
		{
			foreach (IFileSystemObject item in sourceFolder)
			{
				if (item is ProjectFolder)
				{
					FileItem fi = GetFileByMoniker(item as ProjectFolder, moniker, useShortName);
					if (fi != null)
						return fi;
				}
				else if (item is FileItem)
				{
					string compareName;
					if (useShortName)
						compareName = Path.GetFileName(item.Path);
					else
						compareName = item.Path;

					if (Object.Equals(compareName, moniker))
						return (FileItem) item;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks the backslash-separated folderPath from the project root, one folder name per
		/// segment, then finds the file by Name. For example "Scripts\Tables" goes root, then
		/// Scripts, then Tables. Any missing segment returns null. The inner scan stops at the
		/// first non-folder item, so it relies on folders coming before files in each folder.
		/// </summary>
		private ProjectFile GetProjectFile(string folderPath, string fileName)
		{
			ProjectFolder folder = projectNode;
			if (folderPath != string.Empty)
			{
				string[] parts = folderPath.Split('\\');
				if (parts == null || parts.Length == 0)
					return null;

				for (int i = 0; i < parts.Length; i++)
				{
					bool found = false;
					foreach (IFileSystemObject item in folder)
					{
						if (!(item is ProjectFolder))
							break;

						if (item is ProjectFolder &&
							item.Name == parts[i])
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

			foreach (IFileSystemObject item in folder)
			{
				if ((item is ProjectFile) &&
					(item.Name == fileName))
					return item as ProjectFile;
			}

			return null;
		}

		/// <summary>
		/// Non-.sql files are skipped. With found false every .sql file is marked Deployable and
		/// appended. With found true (LoadDeployOrder after resolving saved entries), only files
		/// not yet Deployable are appended and left unmarked, so they appear in the order but
		/// Deploy_Execute and SaveDeployOrder skip them.
		/// </summary>
		private void GetDefaultOrder(ArrayList order, ProjectFolder projectFolder, bool found)
		{
			foreach (IFileSystemObject item in projectFolder)
			{
				if (item is ProjectFile)
				{
					ProjectFile projectFile = item as ProjectFile;
					string ext = Path.GetExtension(projectFile.Path);
					if (ext != ".sql")
						continue;

					if (!found)
					{
						projectFile.Deployable = true;
						order.Add(projectFile);
					}
					else if (!projectFile.Deployable)
						order.Add(projectFile);
				}
				else if (item is ProjectFolder)
				{
					GetDefaultOrder(order, item as ProjectFolder, found);
				}
			}
		}


		/// <summary>
		/// Skips missing or non-deployable entries, starts the executor on the first runnable file
		/// and returns; ExecuteSql_Done calls this again for the next one. If the loop runs past
		/// the end, the deployment is reported as finished.
		/// </summary>
		private void Deploy_Execute()
		{
			while (deployIndex < DeployOrder.Count)
			{
				if (((ProjectFile) DeployOrder[deployIndex]).Exists &&
					((ProjectFile) DeployOrder[deployIndex]).Deployable)
				{
					try
					{
						deployExec.Sql = FileUtils.ReadFile(((ProjectFile) DeployOrder[deployIndex]).Path);
					}
					catch (IOException excep)
					{
						int result = ServiceManager.Messages.ShowCustomMessage(
						  null, excep.Message, Application.SafeTopLevelCaptionFormat, new string[] {SR.RetryButton, SR.IgnoreButton, SR.CancelButton},
						  0, 2, MessageBoxIcon.Warning);
						// Retry continues without moving the index, so the same file is read
						// again; Ignore moves past it; Cancel reports and ends the deployment.
						if (result == 0)
							continue;
						else if (result == 1)
						{
							deployIndex++;
							continue;
						}
						else if (result == 2)
						{
							Deploy_Report();
							return;
						}
					}
					// The moniker ties errors raised during execution to the deployed file's path.
					deployExec.Moniker = ((ProjectFile) DeployOrder[deployIndex]).Path;

					ServiceManager.Output.OutputString("General", String.Format(SR.DeployCurrentOutput,
					  deployExec.Moniker), false);
					deployExec.Start();
					return;
				}

				deployIndex++;
			}

			if (deployIndex == DeployOrder.Count)
				Deploy_Report();
		}

		/// <summary>
		/// Handles renames by Save As: if another project entry already points at the new file
		/// name, that entry is cleared and excluded. The saved entry is then given the new name,
		/// and any failure is passed to the global exception handler.
		/// </summary>
		private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			if (e.Document.Window.Hierarchy == this)
			{
				ProjectFile dataFile = e.Document.Window.Item as ProjectFile;
				if (dataFile != null)
				{
					ProjectFile dataFile2 = GetFileByMoniker(e.Document.FileName, false) as ProjectFile;
					if (dataFile2 != null && dataFile != dataFile2)
					{
						dataFile2.Path = "";
						dataFile2.Exclude();
					}
					try
					{
						dataFile.EditText = e.Document.FileName;
					}
					catch (Exception exc)
					{
						ServiceManager.HandleException(this, exc);
					}
				}
			}
		}

		/// <summary>
		/// Object documents that LoadOptions marked Invalid are reloaded on their first activation.
		/// The flag is cleared before Reload, so a failed reload is not retried on every
		/// activation.
		/// </summary>
		private void Documents_DocumentActivated(object sender, DocumentEventArgs e)
		{
			if (saveOptionsMode)
				return;
			DbObjectDocument doc = e.Document as DbObjectDocument;
			if (doc != null && doc.Invalid)
			{
				try
				{
					doc.Invalid = false;
					doc.Reload();
				}
				catch (NotExistedException exc)
				{
					ServiceManager.Messages.ShowError(ServiceManager.MainWindow, exc);
				}
			}
		}

		/// <summary>
		/// Marks the project's connection invalid when it is deleted from the global list; the
		/// Connection getter then returns null, which disables deployment.
		/// </summary>
		private void Connections_NodeDeleted(object sender, NodeEventArgs e)
		{
			if (connectionItem != null && connectionItem.NodeObject == e.Node)
				(connectionItem.NodeObject as IDataConnection).IsValid = false;
		}

		private void Connections_NodeChanged(object sender, NodeEventArgs e)
		{
			// Refreshes the connection node's status when the global connection it wraps changes.
			if (connectionItem != null && connectionItem.NodeObject == e.Node)
				UpdateNodeStatus(connectionItem);
		}

		private void Project_Deploy_Execute(ICommand sender, ref CommandStatus status)
		{
			Deploy();
		}

		private void Project_DeployOrder_Execute(ICommand sender, ref CommandStatus status)
		{
			ChangeDeployOrder();
		}

		/// <summary>
		/// SaveAs first asks for a path and renames the project node. The root element carries the
		/// version, then come the provider GUID, the connection, an Include section and, for a
		/// custom order only, a Deploy section. Success clears modified and isNew; any exception is
		/// shown and returns false, and the writer is closed in both cases.
		/// </summary>
		public bool OnSave(ProjectSaveMode saveMode)
		{
			XmlTextWriter writer = null;

			try
			{
				if (saveMode == ProjectSaveMode.SaveAs)
				{
					SaveFileDialog dlg = new SaveFileDialog();
					dlg.Filter = factory.Filter;
					dlg.FilterIndex = 0;
					dlg.RestoreDirectory = true;
					dlg.FileName = ProjectPath;

					if (dlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
						return false;

					projectNode.Rename(dlg.FileName, true, true);
				}

				// The writer replaces the file at ProjectPath, which already holds the new name
				// after Save As.
				writer = new XmlTextWriter(ProjectPath, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteComment(" Contoso Software (www.contoso.example), the Project File ");
				writer.WriteComment(" Modifying this generated file will probably render it invalid ");
				writer.WriteStartElement(ProjectFileTag);
				writer.WriteAttributeString(VersionTag, version);

				writer.WriteStartElement(ProviderTag);
				writer.WriteAttributeString(GuidAttribute, factory.Provider.ToString());
				writer.WriteEndElement();

				SaveConnection(writer);

				// An empty project writes no Include element, and Load treats it as optional.
				if (projectNode.Count > 0)
				{
					writer.WriteStartElement(IncludeTag);
					SaveFolder(writer, projectNode);
					SaveFile(writer, projectNode);
					writer.WriteEndElement();
				}
				// A default order is not written because Load rebuilds it from the tree.
				if (deployOrder != null && deployOrder.Count > 0 && !useDefaultOrder)
				{
					writer.WriteStartElement(DeployTag);
					SaveDeployOrder(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				modified = false;
				isNew = false;
				return true;
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowError(null, exc);
				return false;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// Writes the connection's name and its display connection string, then one Object element
		/// per link; LoadConnection rebuilds the connection from the same two values.
		/// </summary>
		private void SaveConnection(XmlTextWriter writer)
		{
			if (connectionItem != null)
			{
				writer.WriteStartElement(ConnectionTag);
				writer.WriteAttributeString(NameAttribute, ((IDataConnection) connectionItem.NodeObject).Name);
				writer.WriteAttributeString(ConnectionStringAttribute, ((IDataConnection) connectionItem.NodeObject).DisplayConnectionString);

				foreach (ObjectItem objectItem in connectionItem.Nodes)
				{
					writer.WriteStartElement(ObjectTag);
					writer.WriteAttributeString(TypeAttribute, objectItem.Type);
					writer.WriteAttributeString(OwnerAttribute, objectItem.Owner);
					writer.WriteAttributeString(NameAttribute, objectItem.Name);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes only empty folders, by their Path; folders that contain items are implied by the
		/// RelPath of the files inside them, and LoadFolder recreates them from those.
		/// </summary>
		private void SaveFolder(XmlTextWriter writer, FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is FolderItem)
				{
					if (((FolderItem) item).Count == 0)
					{
						writer.WriteStartElement(FolderTag);
						writer.WriteAttributeString(NameAttribute, item.Path);
						writer.WriteEndElement();
					}
					else
						SaveFolder(writer, item as FolderItem);
				}
			}
		}

		/// <summary>
		/// Each file stores its parent folder's path, and its own path relative to the project
		/// file's directory; LoadFile resolves that relative link back to an absolute path.
		/// </summary>
		private void SaveFile(XmlTextWriter writer, FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is FileItem)
				{
					writer.WriteStartElement(FileTag);
					writer.WriteAttributeString(RelPathAttribute, item.Parent.Path);
					writer.WriteAttributeString(LinkAttribute, FileUtils.EvaluateRelativePath(Path.GetDirectoryName(ProjectPath), item.Path));

					writer.WriteEndElement();
				}
				else if (item is FolderItem && ((FolderItem) item).Count > 0)
				{
					SaveFile(writer, item as FolderItem);
				}
			}
		}

		/// <summary>
		/// Writes only Deployable files, identified by parent folder path and Name, which
		/// GetProjectFile resolves again on load.
		/// </summary>
		private void SaveDeployOrder(XmlTextWriter writer)
		{
			foreach (ProjectFile dataFile in deployOrder)
			{
				if (!dataFile.Deployable)
					continue;

				writer.WriteStartElement(FileTag);
				writer.WriteAttributeString(RelPathAttribute, ((IFileSystemObject) dataFile).Parent.Path);
				writer.WriteAttributeString(NameAttribute, dataFile.Name);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the moniker of the active document (empty when there is none), then one Document
		/// element per saved document of this project with its connection name, active view and,
		/// for object documents, type, owner, name and pin state. The file name is the element
		/// text.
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
				foreach (IDocument doc in ServiceManager.Documents)
				{
					if (!doc.IsNew && doc.Hierarchy == this)
					{
						writer.WriteStartElement(DocumentTag);
						IConnectable cDoc = doc as IConnectable;
						if (cDoc != null && cDoc.ConnectionSupport != null)
						{
							string name = cDoc.ConnectionSupport.DataConnection.Name;
							writer.WriteAttributeString(ConnectionTag, name);
						}

						writer.WriteAttributeString(ActiveAttribute, doc.Window.ActiveView.Name);
						if (doc is IDbObjectDocument)
						{
							IDbObjectDocument dbDoc = (IDbObjectDocument) doc;
							DbObject dbObject = (DbObject) dbDoc.DbObject;
							writer.WriteAttributeString(TypeAttribute, dbObject.ObjectType);
							writer.WriteAttributeString(OwnerAttribute, dbObject.Owner);
							writer.WriteAttributeString(NameAttribute, dbObject.Name);
							writer.WriteAttributeString(PinAttribute, dbDoc.IsPinned.ToString());
						}

						writer.WriteString(doc.FileName);
						writer.WriteEndElement();    // Document
					}
				}
				writer.WriteEndElement();            // Documents
			}
		}

		/// <summary>
		/// Builds an ArgumentException that names the project file, the reader's line, the expected
		/// element and the element actually found.
		/// </summary>
		private void ThrowInvalidProjectFile(XmlTextReader reader, string element)
		{
			throw new ArgumentException(String.Format(SR.InvalidProjectFile, ProjectPath, reader.LineNumber,
			  element, reader.Name));
		}

		/// <summary>
		/// Expects the elements in a fixed order: the DatabaseProject root, Provider (whose GUID
		/// must equal the factory's), then an optional Connection, Include and Deploy. Whitespace
		/// nodes are skipped so each Read lands on the next element. Exceptions reach the
		/// constructor's caller; only the reader is closed here.
		/// </summary>
		private void Load()
		{
			// Drops a previous connection so loading starts with no links.
			if (connectionItem != null)
				SetConnection(null);
			XmlTextReader reader = null;

			try
			{
				reader = new XmlTextReader(ProjectPath);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;

				reader.MoveToContent();
				if (reader.Name != ProjectFileTag)
					ThrowInvalidProjectFile(reader, ProjectFileTag);

				version = reader.GetAttribute(VersionTag);

				reader.Read();
				if (reader.Name != ProviderTag)
					ThrowInvalidProjectFile(reader, ProviderTag);

				// A missing or malformed Guid attribute throws here, before the type check.
				Guid provider = new Guid(reader.GetAttribute(GuidAttribute));
				if (!factory.Provider.Equals(provider))
					throw new Exception(SR.InvalidProjectType);

				reader.Read();
				// The sub-loaders may leave the reader on their closing tag; one extra Read moves
				// it to the next section.
				if (reader.Name == ConnectionTag)
				{
					LoadConnection(reader);
					if (reader.NodeType == XmlNodeType.EndElement)
						reader.Read();
				}
				if (reader.Name == IncludeTag)
				{
					LoadInclude(reader);
					if (reader.NodeType == XmlNodeType.EndElement)
						reader.Read();
				}

				if (reader.Name == DeployTag)
					LoadDeployOrder(reader);

				projectNode.IsExpanded = true;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Rebuilds the connection from its name and connection string, then reads Object children
		/// until the Connection end tag. If the first node after the start tag is not an Object,
		/// the loop stops there, so the next section stays current for Load. A non-Object after any
		/// object throws instead. Links are sorted once at the end.
		/// </summary>
		private void LoadConnection(XmlTextReader reader)
		{
			String connectionName = reader.GetAttribute(NameAttribute);
			String connectionString = reader.GetAttribute(ConnectionStringAttribute);

			connectionItem = new ConnectionItem(DataConnectionSupport.GetConnection(factory.Provider, connectionString,
			  connectionName));
			connectionItem.ParentHierarchy = this;
			connectionItem.ParentNode = projectNode;

			bool hasObject = false;
			do
			{
				reader.Read();

				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ConnectionTag)
					break;

				if (reader.Name != ObjectTag)
				{
					if (!hasObject)
						break;
					else
						ThrowInvalidProjectFile(reader, ObjectTag);
				}
				hasObject = true;

				String type = reader.GetAttribute(TypeAttribute);
				String owner = reader.GetAttribute(OwnerAttribute);
				String name = reader.GetAttribute(NameAttribute);

				ObjectItem objectItem = CreateObjectItem(type, owner, name);

				connectionItem.AddObject(objectItem, true);
			}
			while (!reader.EOF);

			connectionItem.SortObjects();
		}

		private void LoadInclude(XmlTextReader reader)
		{
			// Maps folder paths to folder items created so far, so files and nested folders in the
			// same folder share one instance.
			Hashtable folders = new Hashtable(1);

			try
			{
				// Reads folders and files until the Include end tag; any other element makes the
				// file invalid.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement)
						break;

					if (reader.Name == FolderTag)
						LoadFolder(reader.GetAttribute(NameAttribute), folders);
					else if (reader.Name == FileTag)
						LoadFile(reader, folders);
					else
						ThrowInvalidProjectFile(reader, FileTag);
				}
			}
			finally
			{
				folders.Clear();
			}
		}

		/// <summary>
		/// Creates missing ancestor folders recursively. For "A\B": B is created, its parent "A" is
		/// not cached, so LoadFolder("A") creates A under the project node (its parent is ""), and
		/// B is then inserted into A.
		/// </summary>
		private FolderItem LoadFolder(string folderPath, Hashtable folders)
		{
			FolderItem folder = folders[folderPath] as FolderItem;
			if (folder == null)
			{
				folder = new ProjectFolder(folderPath, projectNode);
				folders[folderPath] = folder;

				string up = Path.GetDirectoryName(folderPath);
				FolderItem upFolder;
				if (up == string.Empty || up == ".")
					upFolder = projectNode;
				else
					upFolder = (FolderItem) folders[up];

				if (upFolder == null)
					upFolder = LoadFolder(up, folders);

				// Inserting at GetPosition keeps each folder's children in sorted order.
				upFolder.Insert(upFolder.GetPosition(folder), folder);
				folder.ParentNode = upFolder;
				folder.ParentHierarchy = this;
			}

			return folder;
		}

		/// <summary>
		/// An empty RelPath places the file at the root; otherwise its folder chain is created or
		/// reused, and the stored relative link becomes an absolute path again.
		/// </summary>
		private void LoadFile(XmlTextReader reader, Hashtable folders)
		{
			String relPath = reader.GetAttribute(RelPathAttribute);
			String if_link = reader.GetAttribute(LinkAttribute);

			FolderItem forder;
			if (relPath == string.Empty)
				forder = projectNode;
			else
				forder = LoadFolder(relPath, folders);

			if_link = FileUtils.EvaluateAbsolutePath(Path.GetDirectoryName(ProjectPath), if_link);
			FileItem file = new ProjectFile(if_link, projectNode);
			forder.Insert(forder.GetPosition(file), file);
			file.ParentNode = forder;
			file.ParentHierarchy = this;
		}

		/// <summary>
		/// Resolves each saved entry and marks it Deployable; entries that no longer resolve are
		/// dropped. Remaining .sql files are then appended unmarked, or, if nothing resolved, the
		/// full default order is built and marked. useDefaultOrder stays as it is, so the result
		/// counts as a custom order and is written back on save.
		/// </summary>
		private void LoadDeployOrder(XmlTextReader reader)
		{
			deployOrder = new ArrayList();

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;

				if (reader.Name == FileTag)
				{
					String relPath = reader.GetAttribute(RelPathAttribute);
					String name = reader.GetAttribute(NameAttribute);
					ProjectFile dataFile = GetProjectFile(relPath, name);
					if (dataFile != null)
					{
						deployOrder.Add(dataFile);
						dataFile.Deployable = true;
					}
				}
			}
			GetDefaultOrder(deployOrder, projectNode, deployOrder.Count > 0);
		}

		/// <summary>
		/// Returns false without reading anything unless the reader is on the Documents element. It
		/// reopens each saved document, restores its active view, and finally activates the saved
		/// active document.
		/// </summary>
		public bool LoadOptions(XmlTextReader reader)
		{
			if (reader.Name != DocumentsTag)
				return false;

			string activeMoniker = reader.GetAttribute(ActiveAttribute);
			saveOptionsMode = true;

			try
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name != DocumentTag)
						break;

					if (reader.Name != DocumentTag)
						ThrowInvalidProjectFile(reader, DocumentTag);

					String connectionName = reader.GetAttribute(ConnectionTag);
					String activeViewName = reader.GetAttribute(ActiveAttribute);
					String type = reader.GetAttribute(TypeAttribute);
					String owner = reader.GetAttribute(OwnerAttribute);
					String name = reader.GetAttribute(NameAttribute);
					String fileName = reader.ReadString();
					IDataConnection connection = null;

					foreach (IDataConnection connection2 in ServiceManager.Connections)
					{
						if (connection2.Name == connectionName)
						{
							connection = connection2;
							break;
						}
					}
					// An object document cannot be rebuilt without its connection, so it is
					// skipped; a file document falls back to the current global connection.
					if (connection == null)
					{
						if (type != null)
							continue;

						connection = ServiceManager.Connections.CurrentConnection;
					}

					// Null for files that are not part of the project; those still open, but
					// without a project node.
					INode parentNode = GetFileByMoniker(fileName, false);

					IDocument doc = null;
					if (type == null)
					{
						// File documents are reopened only if the file still exists.
						if (fileName != "" && File.Exists(fileName))
						{
							Guid provider = (connection != null) ? connection.Provider : Factory.Provider;
							doc = ServiceManager.Documents.CreateDocument(fileName, provider, "", false,
							  this, parentNode);
							// A file outside the project takes its saved connection when the new
							// document came up with a different one.
							if (parentNode == null && connection != null && doc is IConnectable && (doc as
							  IConnectable).ConnectionSupport != connection.ConnectionSupport)
								(doc as IConnectable).ConnectionSupport = connection.ConnectionSupport;
						}
					}
					else
					{
						// Builds "owner.name" from both parts after trimming spaces and removing
						// delimiters, so the object can be looked up by type.
						SchemaObjectNameConverter converter = (SchemaObjectNameConverter)
						  connection.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
						string fullName = converter.Validate(owner, ValidateOptions.TrimSpace | ValidateOptions.RemoveDelimiter) + ".";
						fullName += converter.Validate(name, ValidateOptions.TrimSpace | ValidateOptions.RemoveDelimiter);
						IDbObject dbObject = ((DataConnectionSupport) connection.ConnectionSupport).CreateObjectByType(
						  fullName, false, false, new string[1] {type});

						if (dbObject != null)
						{
							// The new object document is marked Invalid so its contents load from
							// the database on first activation rather than here.
							doc = ServiceManager.Documents.CreateDocument(
							  DocumentUtils.GenerateObjectMoniker(dbObject), connection.Provider, "", true, this, parentNode);
							(doc as DbObjectDocument).Invalid = true;
							(doc as DbObjectDocument).Initialize(connection.ConnectionSupport.Hierarchy, dbObject);
							(doc as DbObjectDocument).IsPinned = Convert.ToBoolean(reader.GetAttribute(PinAttribute));
						}
					}

					if (doc != null)
					{
						// Documents created without a window get one here, so the saved view can
						// be made active.
						if (doc.Window == null)
							ServiceManager.Windows.CreateDocumentWindow(doc);
						foreach (IDocumentView view in doc.Views)
							if (view.Name == activeViewName)
							{
								doc.Window.ActiveView = view;
								break;
							}
					}
				}
			}
			finally
			{
				saveOptionsMode = false;
				// Runs even when reading fails partway. The saved active document is activated; if
				// it is already active, the activation handler is called directly, because
				// saveOptionsMode suppressed it while the documents opened.
				if (activeMoniker != null)
				{
					IDocument doc = ServiceManager.Documents.FindDocument(activeMoniker);
					if (doc == null)
						doc = ServiceManager.Documents.ActiveDocument;

					if (doc != null)
					{
						if (doc != ServiceManager.Documents.ActiveDocument)
						{
							// while displaying the document, the hierarchy views will be created
							doc.Window.Activate();
						}
						else
							Documents_DocumentActivated(this, new DocumentEventArgs(doc));
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A file system item is inserted into its ParentNode folder at its sorted position, and
		/// project files are marked Deployable; an ObjectItem goes under the connection node; a
		/// connection creates the connection node under the project. The caller must set ParentNode
		/// first. The tree is updated and the project marked modified. Any other type changes
		/// nothing, and the argument is always returned.
		/// </summary>
		public override INode AddObject(object nodeObject)
		{
			INode parentNode = null;
			INode prevSiblingNode = null;
			INode node = null;

			if (nodeObject is IFileSystemObject)
			{
				IFileSystemObject item = (IFileSystemObject) nodeObject;

				FolderItem parentFolder = (FolderItem) ((item as INode).ParentNode);
				int pos = parentFolder.GetPosition(item);
				parentFolder.Insert(pos, item);
				((INode) item).ParentHierarchy = this;

				if (pos != 0)
					prevSiblingNode = (INode) parentFolder[pos - 1];

				parentNode = parentFolder;
				if (parentNode == projectNode)
					parentNode = projectNode;

				node = item as INode;
				if (nodeObject is ProjectFile)
					(nodeObject as ProjectFile).Deployable = true;
			}
			else if (nodeObject is ObjectItem)
			{
				ObjectItem objectItem = (ObjectItem) nodeObject;
				int pos = connectionItem.AddObject(objectItem, true);

				prevSiblingNode = (pos != 0) ? connectionItem[pos - 1] : null;
				parentNode = connectionItem;
				node = objectItem;
			}
			else if (nodeObject is IDataConnection)
			{
				connectionItem = new ConnectionItem(nodeObject as IDataConnection);
				connectionItem.IsExpanded = true;
				connectionItem.ParentHierarchy = this;
				connectionItem.ParentNode = projectNode;

				parentNode = projectNode;
				node = connectionItem;
			}

			// Node stays null for unsupported types, so nothing is announced or marked modified.
			if (node != null)
			{
				if (!parentNode.IsExpanded)
				{
					parentNode.IsExpanded = true;
					UpdateNodeStatus(parentNode);
				}

				//  put the connection node before the first file
				if (parentNode == projectNode && prevSiblingNode == null)
					prevSiblingNode = connectionItem;
				OnNodeAdded(false, parentNode, prevSiblingNode, node);
				ProjectModified();
			}

			return (INode) nodeObject;
		}

		/// <summary>
		/// Deleting the connection node also clears the repository's database completion provider
		/// through SetConnection(null).
		/// </summary>
		public override void DeleteNode(INode node)
		{
			base.DeleteNode(node);

			ProjectModified();
			if (node is ConnectionItem)
				SetConnection(null);
		}

		/// <summary>
		/// Adds Deploy Order and Deploy to the project node's menu. Deploy is disabled without a
		/// connection, while deploying, or when a loaded debugger service has an active session.
		/// </summary>
		public override IList GetContextMenuItems(INode node)
		{
			ArrayList menu = base.GetContextMenuItems(node) as ArrayList;

			if (node is ProjectNode)
			{
				(menu[menu.Count - 1] as ContextMenuItem).BeginGroup = true;
				ContextMenuItem menuItem = new ContextMenuItem(SR.Project_DeployOrder, new EventHandler(Project_ChangeDeployOrder_Click));
				menuItem.Enabled = !IsDeploying;
				menu.Add(menuItem);
				menuItem = new ContextMenuItem(SR.Project_Deploy, new EventHandler(Project_Deploy_Click));
				menuItem.Enabled = Connection != null && !IsDeploying &&
				  (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession);
				menu.Add(menuItem);
			}

			return menu;
		}

		/// <summary>
		/// Only the connection node's object can be swapped; see IsSameObject.
		/// </summary>
		protected override void ChangeNodeObject(INode node, object newObject)
		{
			if (newObject is IDataConnection)
				connectionItem.NodeObject = newObject;
		}

		/// <summary>
		/// The project node's children are a new list with the connection node first, then the
		/// folder contents; a folder is itself the list; other nodes expose their Nodes.
		/// </summary>
		protected override IList GetNodes(INode node)
		{
			if (node == null)
				return nodeCollection;
			else if (node is ProjectNode)
			{
				ArrayList nodes = new ArrayList(projectNode);
				if (connectionItem != null)
					nodes.Insert(0, connectionItem);
				return nodes;
			}
			else if (node is FolderItem)
				return (FolderItem) node;
			else if (node is Node)
				return ((Node) node).Nodes;

			return null;
		}

		protected override void SetNodes(INode node, IList list)
		{
			if (node == null)
				nodeCollection = list;
		}

		/// <summary>
		/// The root yields the project node. Under the project node the saved connection is matched
		/// to a global connection, by the same instance first and then by a login-equivalent
		/// connection string, so the tree shows the live connection when one exists. The folder
		/// contents follow.
		/// </summary>
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			ArrayList children = new ArrayList();
			if (nodeObject == null)
			{
				projectNode.IsExpanded = true;
				children.Add(projectNode);
			}
			else if (nodeObject is IDataConnection && connectionItem.Nodes != null)
				children.AddRange(connectionItem.Nodes);
			else if (nodeObject is ProjectFolder)
			{
				if (nodeObject is ProjectNode && connectionItem != null)
				{
					IDataConnection savedConnection = connectionItem.NodeObject as IDataConnection;
					IDataConnection srvConnection = null;
					foreach (IDataConnection connection in ServiceManager.Connections)
					{
						if (connection == savedConnection)
						{
							srvConnection = connection;
							break;
						}
					}
					if (srvConnection == null)
					{
						foreach (IDataConnection connection in ServiceManager.Connections)
						{
							if (connection.ConnectionSupport.LoginEquivalentTo(savedConnection.ConnectionSupport.ConnectionString))
							{
								srvConnection = connection;
								break;
							}
						}
					}

					if (srvConnection != null)
						children.Add(srvConnection);
					else
						children.Add(connectionItem.NodeObject);
				}
				children.AddRange((ProjectFolder) nodeObject);
			}
			return children;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject == null)
				return projectNode;

			return (INode) nodeObject;
		}

		/// <summary>
		/// Every refresh starts from the root.
		/// </summary>
		protected override void BeforeStartRefresh(ref INode node)
		{
			node = null;
		}

		/// <summary>
		/// Any connection counts as the same object, so a refresh that finds a different live
		/// connection keeps the node and swaps the object through ChangeNodeObject.
		/// </summary>
		protected override bool IsSameObject(object newObject, object oldObject)
		{
			if (newObject is IDataConnection)
				return true;
			else
				return false;
		}

		/// <summary>
		/// File items are always reported as new objects to the base refresh logic.
		/// </summary>
		protected override NodeObjectState GetObjectState(object nodeObject)
		{
			if (nodeObject is FileItem)
				return NodeObjectState.NewObject;

			return base.GetObjectState(nodeObject);
		}

		/// <summary>
		/// For a file that is already open with a text view, its parser's local provider joins the
		/// project repository. The parser switches to the project repository when both use the same
		/// database provider; otherwise its local providers are cleared and it reparses. A file
		/// that is not open is queued for a background parse. A .sql file is appended to a deploy
		/// order that already exists.
		/// </summary>
		protected override void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
		{
			base.OnNodeAdded(delayed, parentNode, prevSiblingNode, node);
			if (node is FileItem)
			{
				IDocument doc = ServiceManager.Documents.FindDocument((node as FileItem).Path);
				if (doc != null)
				{
					IDocumentView docView = doc.Views[ConfigRes.Text];
					if (docView != null)
					{
						SqlSyntaxParser parser = (docView.Control as ITextEditor).Parser as SqlSyntaxParser;
						if (parser != null)
						{
							repository.AddProvider((node as FileItem).Path, parser.LocalCompletionProvider);
							if ((parser.CompletionRepository as SqlCompletionRepository).CodeCompletionProvider ==
							  repository.CodeCompletionProvider)
								parser.CompletionRepository = repository;
							else
							{
								(parser.CompletionRepository as SqlCompletionRepository).LocalProviders.Clear();
								parser.DocumentMoniker = doc.Moniker;
								parser.ReparseText();
							}
						}
					}
				}
				else
				{
					AddParserTask(node as FileItem, false);
				}

				if (deployOrder != null && Path.GetExtension((node as FileItem).Path) == ".sql")
					deployOrder.Add(node);
			}
		}

		public override void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
		{
			ProjectModified();

			// As in AddObject, the first position at the root is after the connection node.
			if (parentNode == projectNode && prevSiblingNode == null)
				prevSiblingNode = connectionItem;
			base.OnNodeMoved(parentNode, prevSiblingNode, node);
		}

		/// <summary>
		/// Removes the file's deploy order entry, completion provider and running parse before the
		/// node is removed.
		/// </summary>
		protected override void OnNodeDeleted(NodeEventArgs e)
		{
			if (e.Node is FileItem)
				OnRemoveFile(e.Node as FileItem);
			base.OnNodeDeleted(e);
		}

		/// <summary>
		/// Always refuses at enter; DragOver decides for each position.
		/// </summary>
		public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			return (int) Constants.S_OK;
		}

		public int DragLeave()
		{
			return (int) Constants.S_OK;
		}

		/// <summary>
		/// Accepts a valid database object when there is no connection yet or it uses the same
		/// connection; a project item onto another node of this hierarchy that is not its own
		/// parent and is a folder or lies in another folder; or a connection when the project has
		/// none. An accepted target is remembered for Drop.
		/// </summary>
		public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;

			if (dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat))
			{
				IDbObject metaObject = dataObject.GetData(ConfigRes.MetaDataObjectFormat) as IDbObject;
				if (IsValidDbObject(metaObject) && (connectionItem == null || (metaObject != null &&
				  metaObject.ConnectionSupport == ((IDataConnection) connectionItem.NodeObject).ConnectionSupport)))
					effect = DragDropEffects.Move;
			}
			else if (dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat) && node is IFileSystemObject)
			{
				INode item = ((INode) dataObject.GetData(ConfigRes.FileSystemObjectFormat));
				if (item != node && item.ParentHierarchy == this && item.ParentNode != node
				  && (node is FolderItem || (item.ParentNode != node.ParentNode)
				  ))
				{
					effect = DragDropEffects.Move;
				}
			}
			else if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat) && connectionItem == null)
				effect = DragDropEffects.Move;
			if (effect != DragDropEffects.None)
				selectInsertion = node;

			return (int) Constants.S_OK;
		}

		public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			try
			{
				// Connections and database objects go through AddObject and AddDbObjectLink, which
				// also keep the repository and tree in step.
				if (dataObject.GetDataPresent(ConfigRes.DataConnectionFormat))
				{
					AddObject(dataObject.GetData(ConfigRes.DataConnectionFormat));
				}
				else if (dataObject.GetDataPresent(ConfigRes.MetaDataObjectFormat))
				{
					AddDbObjectLink((DbObject) dataObject.GetData(ConfigRes.MetaDataObjectFormat));
				}
				else if (dataObject.GetDataPresent(ConfigRes.FileSystemObjectFormat))
				{
					IFileSystemObject item = (IFileSystemObject) dataObject.GetData(ConfigRes.FileSystemObjectFormat);
					FolderItem newParent = null;
					// Uses the node remembered by DragOver; a file target means its parent folder.
					if (selectInsertion is FileItem)
						newParent = (selectInsertion.ParentNode as FolderItem);
					else
						newParent = (selectInsertion as FolderItem);

					if (!newParent.IsExpanded)
					{
						newParent.IsExpanded = true;
						UpdateNodeStatus(newParent);
					}

					// The position and previous sibling are taken before Insert so OnNodeMoved
					// gets the right neighbour.
					int newPos = newParent.GetPosition(item);
					INode prevSibling = null;
					if (newPos != 0)
						prevSibling = (INode) newParent[newPos - 1];

					newParent.Insert(newPos, item);

					(item.Parent as FolderItem).Remove(item);

					// A moved folder updates its own path to the new parent.
					if (item is FolderItem)
						(item as FolderItem).ChangePath(newParent);

					item.Parent = newParent;
					OnNodeMoved(newParent, prevSibling, item as INode);
				}
				else if (dataObject.GetDataPresent(DataFormats.Text))
				{
					// Dropped text is treated as a file path; it is added only when it exists and
					// is not already in the project.
					String path = (String) dataObject.GetData(DataFormats.Text);
					if (node == null || !File.Exists(path))
						return (int) Constants.S_OK;

					INode oldFile = GetFileByMoniker(path, false);
					if (oldFile != null)
						ServiceManager.Messages.ShowWarning(null, String.Format(SR.FileItemAlreadyExists, path, projectNode.Name));
					else
					{
						FolderItem newParent = null;
						if (node is FileItem)
							newParent = (node.ParentNode as FolderItem);
						else
							newParent = (node as FolderItem);

						ProjectFile file = new ProjectFile(path, projectNode);
						file.ParentNode = newParent;

						AddObject(file);
					}
				}

				// Any failure is shown as a warning, and the method returns S_OK in every case.
				effect = DragDropEffects.Move;
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowWarning(null, exc.Message);
			}
			return (int) Constants.S_OK;
		}


		/// <summary>
		/// Only top-level objects qualify: none with an owner object, and no schemas or databases.
		/// </summary>
		private bool IsValidDbObject(IDbObject dbObject)
		{
			return dbObject != null && dbObject.OwnerObject == null &&
			  dbObject.ObjectType != "Schema" && dbObject.ObjectType != "Database";
		}


		#region Reparse
		/// <summary>
		/// Removes every occurrence from the deploy order, going backwards so indexes stay valid,
		/// and drops the file's completion provider. If the parser is working on this file, the
		/// thread is restarted so that parse is abandoned.
		/// </summary>
		private void OnRemoveFile(FileItem file)
		{
			if (deployOrder != null)
				for (int i = deployOrder.Count - 1; i >= 0; i--)
				{
					if (deployOrder[i] == file)
						deployOrder.RemoveAt(i);
				}
			repository.LocalProviders.Remove(file.Path);

			// GetTask holds this lock while it waits on marshalControl.Invoke, which needs the UI
			// thread; polling with DoEvents lets that call run instead of deadlocking.
			while (!Monitor.TryEnter(parserQueue, 10))
				Application.DoEvents();
			try
			{
				if (parserTask != null && parserTask.Path == file.Path)
					StartParserThread();
			}
			finally
			{
				Monitor.Exit(parserQueue);
			}
		}

		/// <summary>
		/// Uses the same lock polling as OnRemoveFile, and starts the thread if it is not running.
		/// </summary>
		private void AddParserTask(FileItem file, bool forced)
		{
			ParseTask work = ParseTask.CreateParseTask(parser, file, forced);
			if (work == null)
				return;

			while (!Monitor.TryEnter(parserQueue, 10))
				Application.DoEvents();
			try
			{
				parserQueue.Enqueue(work);
			}
			finally
			{
				Monitor.Exit(parserQueue);
			}

			if (!parserStarted)
				StartParserThread();
		}

		/// <summary>
		/// Recursive, and called only from StartParserThread before the thread starts, so the queue
		/// is filled without taking the lock.
		/// </summary>
		private void AddParserTask(FolderItem folder)
		{
			foreach (IFileSystemObject item in folder)
			{
				if (item is FileItem)
				{
					ParseTask work = ParseTask.CreateParseTask(parser, item as FileItem, false);
					if (work != null)
						parserQueue.Enqueue(work);
				}
				else if (item is FolderItem)
					AddParserTask(item as FolderItem);
			}
		}

		/// <summary>
		/// The first call creates the queue and fills it with every project file. Any running
		/// thread is stopped before a new one starts, with the caller's cultures so parsing behaves
		/// as on the UI thread.
		/// </summary>
		private void StartParserThread()
		{
			if (parserQueue == null)
			{
				parserQueue = new Queue();
				AddParserTask(projectNode);
			}
			StopParserThread();
			parserThread = new Thread(new ThreadStart(ParseFiles));
			parserThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			parserThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			parserThread.Name = "ProjectParser";
			parserThread.Start();
			parserStarted = true;
		}

		/// <summary>
		/// Aborts the thread and polls until it has ended, then clears the current task so callers
		/// see no task in progress.
		/// </summary>
		private void StopParserThread()
		{
			parserStarted = false;
			if (parserThread != null && parserThread.IsAlive)
			{
				parserThread.Abort();
				while (parserThread.IsAlive)
					Thread.Sleep(5);
			}
			parserThread = null;
			parserTask = null;
		}

		/// <summary>
		/// Runs on the UI thread through Invoke. A task is accepted when its file is still in the
		/// project and exists, and it is forced or not yet parsed. The provider also gets the
		/// connection's current database before parsing.
		/// </summary>
		private bool VerifyParseTask()
		{
			if (parserTask == null || close)
				return true;

			FileItem file = GetFileByMoniker(projectNode, parserTask.Path, false);
			bool proceed = (file != null && file.Exists && (parserTask.Forced || !repository.LocalProviders.Contains(parserTask.Path)));
			parserTask.CompletionProvider.CurrentDatabase = this.CurrentDatabase;
			return proceed;
		}

		/// <summary>
		/// Runs on the UI thread; adding the provider raises RepositoryUpdated, which does not
		/// refresh the tree while refreshOnUpdate is false.
		/// </summary>
		private void OnParseTaskComplete(object sender, ParseTaskCompleteArgs e)
		{
			refreshOnUpdate = false;
			repository.AddProvider(e.Moniker, e.CompletionProvider);
		}

		/// <summary>
		/// Runs on the UI thread when the queue is drained. It raises reparsed for one refresh,
		/// then restarts the thread if tasks were queued in the meantime.
		/// </summary>
		private void ParseQueueComplete()
		{
			parserStarted = false;
			if (close)
				return;
			if (reparsed != null)
				reparsed(this, EventArgs.Empty);

			if (parserQueue.Count > 0)
				StartParserThread();
		}

		/// <summary>
		/// Under the lock, first posts completion of the previous task when synchronize is true;
		/// the arguments are built before parserTask is cleared. Then it dequeues until
		/// VerifyParseTask accepts a task, and returns whether one was found.
		/// </summary>
		private bool GetTask(bool synchronize)
		{
			lock (parserQueue)
			{
				if (synchronize)
					marshalControl.BeginInvoke(parseTaskComplete, new object[] {this,
					  new ParseTaskCompleteArgs(parserTask.CompletionProvider, parserTask.Path)});

				parserTask = null;
				while (parserQueue.Count > 0)
				{
					parserTask = parserQueue.Dequeue() as ParseTask;
					if ((bool) marshalControl.Invoke(verifyParseTaskHandler))
						break;
					parserTask = null;
				}

				return (parserTask != null);
			}
		}

		/// <summary>
		/// This is the parser thread body. It parses one file per task until GetTask finds nothing
		/// valid, then posts ParseQueueComplete to the UI thread. synchronize stays false until a
		/// parse succeeds, so no completion is posted for a task that was never parsed. Any
		/// exception is traced and that file is skipped.
		/// </summary>
		private void ParseFiles()
		{
			bool synchronize = false;
			while (GetTask(synchronize))
			{
				try
				{
					// Files are decoded with the system's default ANSI code page.
					using (StreamReader rd = new StreamReader(parserTask.Path, Encoding.Default))
					{
						parser.SetCompletionProvider(parserTask.CompletionProvider, parserTask.Path);
						parser.Strings = new StringList(rd);
						rd.Close();
						parser.ReparseText();
						synchronize = true;
					}
				}
				catch (Exception excep)
				{
					JallaRel.DbTools.Utils.Tracer.WriteException(excep);
					synchronize = false;
				}
				if (close)
					return;
			}
			// Posted only when the queue runs dry, not after an early return on close.
			marshalControl.BeginInvoke(parseQueueCompleteHandler);
		}

		/// <summary>
		/// Factory for errors, which subclasses can replace.
		/// </summary>
		protected virtual Error CreateError(ErrorCategory category, string description, string moniker,
		  int line, int column, int character)
		{
			return new Error(this, category, description, moniker, line, column, character);
		}

		/// <summary>
		/// Deletes the error's text marker if it is still valid, and lowers the count only for
		/// errors this project raised.
		/// </summary>
		public virtual void OnRemoveError(IError error)
		{
			if (error == null)
				return;

			ITextMarker marker = error.Tag as ITextMarker;
			if (marker != null && marker.IsValid)
				marker.Delete();

			if (error.ErrorProvider == this)
				errorCount--;
		}

		/// <summary>
		/// Opens the error's file in its text view, creates and activates a window when there is
		/// none, then lets the document move to the error.
		/// </summary>
		public virtual void NavigateToError(IError error)
		{
			IDocument container = ServiceManager.Documents.CreateDocument(error.Moniker, factory.Provider,
			  ConfigRes.Text, false, null, null);
			if (container != null)
			{
				if (container.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(container).Activate();

				((IErrorProvider) container).NavigateToError(error);
			}
		}

		/// <summary>
		/// Adds the error to the global list, marks it in the document if that is open, and counts
		/// it for Deploy_Report.
		/// </summary>
		public virtual IError AddError(ErrorCategory category, string description, string moniker,
		  int line, int column, int character)
		{
			Error error = CreateError(category, description, moniker, line, column, character);
			ServiceManager.ErrorList.Add(error);
			ConnectedDocument doc = ServiceManager.Documents.FindDocument(moniker) as ConnectedDocument;
			if (doc != null)
				doc.CreateErrorMarker(error);

			errorCount++;
			return error;
		}
		#endregion Reparse

		#region Handle Project Commands
		private void Project_ExportToScript_Execute(ICommand sender, ref CommandStatus status)
		{
			ExportToScript();
		}

		private void Project_AddConnection_Execute(ICommand sender, ref CommandStatus status)
		{
			PromptAndSetConnection();
		}

		/// <summary>
		/// Asks before the export overwrites a file that belongs to the project; a No keeps the
		/// save dialog open.
		/// </summary>
		private void Export_FileOk(Object sender, CancelEventArgs excep)
		{
			string moniker = ((SaveFileDialog) sender).FileName;
			FileItem dataFile = GetFileByMoniker(moniker, false) as FileItem;
			if (dataFile != null
			  && !ServiceManager.Messages.AskQuestion(null, String.Format(SR.ExportToProjectFile, moniker)))
				excep.Cancel = true;
		}

		private void Project_AddConnection_ExecuteUpdate(ICommand sender, ref CommandStatus status)
		{
			sender.Enabled = !IsDeploying;
		}

		private void Project_Deploy_ExecuteUpdate(ICommand sender, ref CommandStatus status)
		{
			sender.Enabled = !IsDeploying && (Connection != null);
		}

		private void Project_DeployOrder_ExecuteUpdate(ICommand sender, ref CommandStatus status)
		{
			sender.Enabled = !IsDeploying;
		}

		/// <summary>
		/// Uses the first selected node, or the project root when nothing is selected. The folder
		/// command adds a folder, the new-file command a new file, and the existing-file command an
		/// existing file.
		/// </summary>
		private void Project_Add_Execute(ICommand sender, ref CommandStatus status)
		{
			INode projectItem = null;

			if (HierarchyWindow.SelectedNodes.Length > 0)
				projectItem = HierarchyWindow.SelectedNodes[0];
			else
				projectItem = GetChild(null, 0);

			if (projectItem != null)
				AddItem(projectItem, sender.Name == ConfigRes.CmdProjectAddFolder, sender.Name == ConfigRes.CmdProjectAddNewFile);
		}

		/// <summary>
		/// Shared update handler: add commands need a folder or file, Exclude needs a node other
		/// than the project, and Cancel Deploy is visible and enabled only while deploying.
		/// </summary>
		private void Project_Add_ExecuteUpdate(ICommand sender, ref CommandStatus status)
		{
			INode node = null;

			if (HierarchyWindow.SelectedNodes.Length > 0)
				node = HierarchyWindow.SelectedNodes[0];
			else
				node = GetChild(null, 0);

			bool enabled = !IsDeploying;

			if (sender.Name == ConfigRes.CmdProjectAddNewFile || sender.Name == ConfigRes.CmdProjectAddFolder ||
			  sender.Name == ConfigRes.CmdProjectAddExFile)
			{
				enabled = enabled && (node is FolderItem || node is FileItem);
			}
			else if (sender.Name == ConfigRes.CmdProjectExclude)
				enabled = enabled && node != null && !(node is ProjectNode);
			else if (sender.Name == ConfigRes.CmdProjectCancelDeploy)
			{
				sender.Visible = !enabled;
				enabled = !enabled;
			}
			sender.Enabled = enabled;
		}

		/// <summary>
		/// Project files are excluded from the project; other nodes, such as folders, connections
		/// or links, are deleted through the hierarchy window.
		/// </summary>
		private void Project_Exclude_Execute(ICommand sender, ref CommandStatus status)
		{
			INode projectItem = null;

			if (HierarchyWindow.SelectedNodes.Length > 0)
				projectItem = HierarchyWindow.SelectedNodes[0];
			else
				projectItem = GetChild(null, 0);

			if (projectItem == null)
				return;

			if (projectItem is ProjectFile)
			{
				((ProjectFile) projectItem).Exclude();
				return;
			}

			HierarchyWindow.DeleteNode(projectItem);
		}

		private void Project_ChangeDeployOrder_Click(Object sender, EventArgs e)
		{
			ChangeDeployOrder();
		}

		private void Project_Deploy_Click(Object sender, EventArgs e)
		{
			Deploy();
		}

		/// <summary>
		/// Synchronized accessors let handlers be added or removed from any thread.
		/// </summary>
		public event ParseTaskCompleteHandler ParseTaskComplete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { parseTaskComplete += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { parseTaskComplete -= value; }
		}

		public event EventHandler Reparsed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { reparsed += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { reparsed -= value; }
		}

		/// <summary>
		/// Restores per-update refreshes, then refreshes once for the whole parse run.
		/// </summary>
		private void OnReparsed(object sender, EventArgs e)
		{
			refreshOnUpdate = true;
			StartRefresh(null);
		}

		private void Repository_RepositoryUpdated()
		{
			if (refreshOnUpdate)
				StartRefresh(null);
		}

		/// <summary>
		/// Clears the deploying flag. The output window is shown without taking focus on success,
		/// and the error list is activated when errors occurred.
		/// </summary>
		private void Deploy_Report()
		{
			isDeploying = false;

			if (errorCount == 0)
				ServiceManager.Output.Window.ShowNoActivate();
			ServiceManager.Output.OutputString("General",
			  String.Format(SR.DeployReportOutput, Name), true);
			if (errorCount > 0)
				ServiceManager.ErrorList.Window.Activate();
		}

		/// <summary>
		/// Handles the failure stored by ExecuteSql_Failed. With the StopOnError option the run
		/// stops; otherwise, when files remain and errors are not being ignored, the user chooses
		/// Stop, Continue or Ignore All. For example, with three files, Continue after an error in
		/// file 0 starts file 1. Then the index advances, and the next file starts or the run is
		/// reported.
		/// </summary>
		private void ExecuteSql_Done(object sender, AsyncOperationEventArgs e)
		{
			if (deployException != null)
			{
				if ((bool) ServiceManager.Options.GetValue("StopOnError"))
					cancelDeploy = true;
				else if (deployIndex < DeployOrder.Count - 1 && deployExec != null && !deployExec.IgnoreAllErrors)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(
					  null, String.Format(SR.SqlExecutor_CanContinue,
					  deployExec.Moniker, deployException.Message),
					  Application.SafeTopLevelCaptionFormat,
					  new string[3] {SR.Stop, SR.Continue, SR.IgnoreAllErrors},
					  0, 1, MessageBoxIcon.Warning);

					// Ignore All (result 2) suppresses these prompts for later failures on this
					// executor.
					deployExec.IgnoreAllErrors = (result == 2);
					if (result == 0)
						cancelDeploy = true;
				}

				deployException = null;
			}
			if (++deployIndex < DeployOrder.Count && !cancelDeploy)
				Deploy_Execute();
			else
				Deploy_Report();
		}

		/// <summary>
		/// Makes the next ExecuteSql_Done report instead of starting another file.
		/// </summary>
		private void ExecuteSql_Cancelled(object sender, AsyncOperationEventArgs e)
		{
			cancelDeploy = true;
		}

		/// <summary>
		/// Stores the exception for ExecuteSql_Done to handle.
		/// </summary>
		private void ExecuteSql_Failed(object sender, AsyncExceptionEventArgs e)
		{
			deployException = e.Exception;
		}

		private void Project_CancelDeploy_Execute(ICommand sender, ref CommandStatus status)
		{
			CancelDeploy();
		}
		#endregion Handle Project Commands
	}
}
