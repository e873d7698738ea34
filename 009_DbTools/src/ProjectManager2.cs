/*
 * Keeps the single open database project and runs its lifecycle: opening it (after closing the
 * previous one), creating new ones through factories registered per provider Guid, saving with
 * optional prompts, and closing. Next to each project file it writes and reads a '.user' XML
 * options file holding project options, debugger breakpoints and watches, and editor bookmarks, in
 * that fixed order. File-change notifications for the project file become save, reload or
 * overwrite prompts, and its own saves adjust watching of that path through IgnoreFile, RemoveFile
 * and AddFile. The projects array is shared state: OpenProject and CloseProject replace it and
 * raise ProjectAdded and ProjectRemoved.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

internal class ProjectManager2 : IProjectService {

	/// <summary>
	/// Replaced, never changed in place: OpenProject sets a one-element array, and CloseProject or
	/// a failed open sets it back to empty.
	/// </summary>
	private IProject[] projects					= new IProject[0];
	private IToolWindow window					= null;
	/// <summary>
	/// Path of the last file picked in the open dialog; GetProjectPath starts from it.
	/// </summary>
	private string	currentPath					= null;
	/// <summary>
	/// Created lazily through FiledsHash and keyed by the full path of a changed file while
	/// FileChanged handles it.
	/// </summary>
	private Hashtable filesHash					= null;
	/// <summary>
	/// Maps each provider Guid to its IProjectFactory.
	/// </summary>
	private Hashtable projectFactories			= new Hashtable(1);

	/// <summary>
	/// Format arguments are the reader's line number, the expected element name and the name
	/// actually found.
	/// </summary>
	private const string ProjectOptionsFileError	= "Unable to read the project options file. Error on line {0}. Expected '{1}' but found '{2}'";
	private const string DatabaseProjectOptions	= "DatabaseProjectOptions";
	private const string Document				= "Document";
	private const string Breakpoints			= "Breakpoints";
	private const string Breakpoint				= "Breakpoint";
	private const string EngineId				= "EngineId";
	private const string Provider				= "Provider";
	private const string Moniker				= "Moniker";
	private const string XCord					= "X";
	private const string YCord					= "Y";
	private const string Enabled				= "Enabled";
	private const string Watches				= "Watches";
	private const string Watch					= "Watch";
	private const string WatchExpression		= "Expression";
	private const string Bookmarks				= "Bookmarks";
	private const string Bookmark				= "Bookmark";
	private const string ProjectOptionsExt		= ".user";
	private const string VersionString			= "1.0.0";
	private const string Version				= "Version";
	private const string Project				= "Project";
	
	/// <summary>
	/// Creates the Project tool window and subscribes to file-change notifications, which
	/// FileChanged uses to detect outside edits of the project file.
	/// </summary>
	public ProjectManager2() {
		window = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateWindow), 
			ResourceStrings.Project(), ServiceManager.ImageRepository.GetImage(ImageFormat.GlassFileManager),
			ConfigRes.ProjectManagerWindowId);
		ServiceManager.FileChange.FileChanged+=new FileSystemEventHandler(FileChanged);
	}

	#region IProjectService interface

	// Returns the current project
	public IProject CurrentProject {
		// Yields null when no project is open; OpenProject stores exactly one entry, and any other
		// length also counts as none.
		get {
			return projects.Length == 1 ? projects[0] : null;
		}
	}

	public IProject[] Projects {
		get {
			return projects;
		}
	}

	public IWindow Window {
		get {
			return window;
		}
	}

	/// <summary>
	/// Case-insensitive match against each registered factory's Extension; CreateProject compares
	/// the same field with Path.GetExtension output, which includes the leading dot.
	/// </summary>
	public bool IsProjectTypeSupported(string extension) {
		foreach (Guid guid in projectFactories.Keys)
			if (string.Compare(((IProjectFactory)projectFactories[guid]).Extension, extension, true) == 0)
				return true;
		return false;
	}

	public void RegisterProjectFactory(IProjectFactory factory) {
		// Hashtable.Add throws ArgumentException if a factory for the same provider Guid is
		// already registered.
		projectFactories.Add(factory.Provider, factory);
	}

	public IProject CreateProject(Guid providerId) {
		// The configured projects folder, or the Personal folder, becomes the parent in which a
		// NewProjectN folder is named.
		return CreateProject(providerId, GetProjectPath(true), true);
	}

	public bool SaveProject(IProject project, ProjectSaveMode saveMode) {
		string projectPath = "";
		// Only SaveAs and SaveAll of a never-saved project ask for a path. A plain Save, or SaveAs
		// of a project already on disk, keeps projectPath empty, so the project's own path is
		// used. After a path is picked, SaveAs continues as Save.
		if (saveMode != ProjectSaveMode.Save && project != null && project.IsNew) {
			if (!SaveFile.Execute(project, ref projectPath))
				return false;
			if (saveMode == ProjectSaveMode.SaveAs)
				saveMode = ProjectSaveMode.Save;
		}

		// Only modified documents that belong to this project and have a project item are saved
		// with it; other open documents are left alone.
		ArrayList documentsToSave = new ArrayList();
		foreach (IDocument doc in ServiceManager.Documents) {
			if (doc.Modified && doc.Hierarchy == project && doc.Item != null)
				documentsToSave.Add(doc);
		}
		// The options file is written only after a successful save.
		if (SaveProject(project, saveMode, false, projectPath, documentsToSave)) {
			SaveProjectOptionsFile(project);
			return true;
		}
		return false;
	}

	// Saving project and related documents
	protected bool SaveProject(IProject project, ProjectSaveMode saveMode, bool saveProjectDocuments, string projectPath, IList documentsToSave) {
		// With a null project nothing is saved and true is returned. Documents are saved first,
		// new ones into the project file's folder; a failed document save returns false before the
		// project file is touched.
		bool result = true;
		if (project != null) {
			if (projectPath == "")
				projectPath = project.ProjectPath;
			if (!SaveDocuments(documentsToSave, Path.GetDirectoryName(projectPath)))
				return false;

			// saveProjectDocuments true means only the documents are saved. Otherwise the project
			// file is written when it is modified, new, or saved under another name.
			if (!saveProjectDocuments && (project.Modified || saveMode == ProjectSaveMode.SaveAs || project.IsNew)) {
				project.ProjectPath = projectPath;

				// Around OnSave the path is removed from file watching (SaveAs) or marked ignored.
				// Afterwards it is re-added or un-ignored, whether or not OnSave succeeded.
				if (saveMode == ProjectSaveMode.SaveAs)
					ServiceManager.FileChange.RemoveFile(project.ProjectPath);
				else
					ServiceManager.FileChange.IgnoreFile(project.ProjectPath, true);

				bool isNew = (saveMode == ProjectSaveMode.SaveAs || project.IsNew);
				result = project.OnSave(saveMode);

				if (isNew)
					ServiceManager.FileChange.AddFile(project.ProjectPath);
				else
					ServiceManager.FileChange.IgnoreFile(project.ProjectPath, false);

				if (result)
					RaiseProjectSaved(project);
			}
		}
		return result;
	}

	#region Events
	public event EventHandler ProjectRemoved;
	public event EventHandler ProjectAdded;
	public event EventHandler ProjectSaved;

	/// <summary>
	/// Stops watching the project file before notifying; the project is passed as the sender.
	/// </summary>
	private void RaiseProjectRemoved(IProject project) {
		ServiceManager.FileChange.RemoveFile(project.ProjectPath);
		if (ProjectRemoved != null)
			ProjectRemoved(project, EventArgs.Empty);
	}

	private void RaiseProjectAdded(IProject project) {
		// A new project has no file on disk yet, so only saved projects are watched.
		if (!project.IsNew)
			ServiceManager.FileChange.AddFile(project.ProjectPath);
		if (ProjectAdded != null)
			ProjectAdded(project, EventArgs.Empty);
	}

	private void RaiseProjectSaved(IProject project) {
		if (ProjectSaved != null)
			ProjectSaved(project, EventArgs.Empty);
	}
	#endregion

	public void OpenProject(string projectPath) {
		OpenProject(null, projectPath, false);
	}

	public void OpenProject(IProject project) {
		OpenProject(project, null, false);
	}

	#endregion

	/// <summary>
	/// createNew skips the dialog and creates NewProjectN under the default projects folder.
	/// Otherwise the dialog starts at the last chosen path or the registry folder, and its filter
	/// joins each factory's Filter with '|'.
	/// </summary>
	public void OpenProjectWithPrompt(bool createNew) {
		string path = GetProjectPath(createNew);
		if (!createNew) {
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = path;
			openFileDialog.RestoreDirectory = true;
			string filter = "";
			foreach (Guid guid in projectFactories.Keys) {
				if (filter != "")
					filter += "|";
				filter += ((IProjectFactory)projectFactories[guid]).Filter;
			}
			openFileDialog.Filter = filter;
			openFileDialog.FilterIndex = 0;
			if (openFileDialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
				return;
			// Remembered so the next prompt starts from here.
			currentPath = openFileDialog.FileName;
			path = currentPath;
		}
		OpenProject(null, path, createNew);
	}

	public bool CloseProject() {
		// A running debug session is terminated first; if termination is refused, nothing is
		// closed and false is returned.
		bool hasDebugSession = false;
		IDebuggerService dbgServ = null;
		if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService))) {
			dbgServ = ServiceManager.Debugger;
			hasDebugSession = dbgServ.HasDebugSession;
		}
		if (hasDebugSession && !dbgServ.TerminateDebugSession(true))
			return false;

		if (CurrentProject != null) {
			// Prompts for the project and all modified documents; Cancel keeps the project open.
			if (!PromptSaveDocuments(CurrentProject, true, false))
				return false;

			IProject project = CurrentProject;
			project.OnClose();
			// The array is emptied before ProjectRemoved fires, so handlers already see
			// CurrentProject as null.
			projects = new IProject[0];
			RaiseProjectRemoved(project);
		}
		else {
			// We dont have a Project, so we call SaveChanges just for the documents.
			if (!((DocumentCollection)ServiceManager.Documents).SaveChanges(SaveChanges.SaveAsk))
				return false;
		}

		// When a project was open, PromptSaveDocuments has already written its '.user' file, so
		// its breakpoints and watches are stored there before being cleared here.
		if (dbgServ != null) {
			dbgServ.Breakpoints.Clear();
			dbgServ.Watches.Clear();
		}
		return true;
	}

	#region SaveAll and its Support Methods

	// Asks to save all the changes. It first searches for all the modified documents
	public bool PromptSaveDocuments(IProject project, bool prompt, bool autoSaveWithoutPrompt) {
		// Lists of Documents to save
		ArrayList documentsToSave = new ArrayList();
		// Modified documents are split in two: documentsToSave holds this project's documents that
		// have a project item and are saved beside the project, and filesToSave holds every other
		// modified document.
		ArrayList filesToSave = new ArrayList(); // Probably external files

		// Foreach Document checks whether the Document is modified and if it belongs
		// to this Project. If not, it saves it separately.
		foreach (IDocument doc in ServiceManager.Documents) {
			if (doc.Modified) {
				if (doc.Hierarchy == project && doc.Item != null)
					documentsToSave.Add(doc);
				else
					filesToSave.Add(doc);
			}
		}

		bool hasImplictProjectFiles = documentsToSave.Count > 0;
		// A new project needs saving only once it has modified documents of its own; a saved
		// project needs it when Modified is set.
		bool saveProject = (project != null && (project.Modified || (project.IsNew && hasImplictProjectFiles)));
		
		if (filesToSave.Count > 0 || saveProject || hasImplictProjectFiles) {

			ArrayList itemsToSave = null;

			// With prompt the dialog decides. Without it, itemsToSave stays null and everything
			// found above is saved without asking.
			if (prompt) {
				// The project is listed whenever it has modified documents, even if the project
				// itself is unchanged.
				saveProject |= hasImplictProjectFiles;

				SavePromptForm saveForm = new SavePromptForm();
				if (saveProject) {
					saveForm.AddItem(project, false);
					foreach (IDocument doc in documentsToSave)
						saveForm.AddItem(doc, true);
				}
				if (filesToSave.Count > 0) {
					if (saveProject)
						saveForm.AddItem(ResourceStrings.Others(), false);
					foreach (IDocument doc in filesToSave)
						saveForm.AddItem(doc, saveProject);
				}
				
				DialogResult replyed = saveForm.ShowDialog(ServiceManager.MainWindow);
				// Cancel aborts the caller's operation and Yes saves the selected items. Any other
				// answer leaves the selection empty, so nothing is saved, true is returned and the
				// options file is still written.
				if (replyed == DialogResult.Cancel)
					return false;
				itemsToSave = new ArrayList();
				if (replyed == DialogResult.Yes)
					itemsToSave.AddRange(saveForm.lbxDocuments.SelectedItems);
			}

			//If user has selected some files to save
			if (itemsToSave == null || itemsToSave.Count > 0) {
				string projectPath = "";

				if (itemsToSave != null) {

					// Rebuild the lists from the selected items
					saveProject = false;
					// The selection replaces the computed lists, so unselected documents stay
					// unsaved.
					documentsToSave.Clear();
					filesToSave.Clear();
					foreach (SaveItem item in itemsToSave) {
						if (item.Item == project)
							saveProject = true;
						else {
							IDocument doc = item.Item as IDocument;
							if (doc != null) {
								if (doc.Hierarchy == project && doc.Item != null)
									documentsToSave.Add(doc);
								else
									filesToSave.Add(doc);
							}
						}
					}
				}

				bool cancel = false;
				// Declining the path dialog for a new project skips the project and its documents,
				// but outside files are still saved before false is returned.
				if (saveProject && project.IsNew && !SaveFile.Execute(project, ref projectPath))
					cancel = true;

				bool result = false;
				if (!cancel)
					result = SaveProject(project, ProjectSaveMode.SaveAll, !saveProject, projectPath, documentsToSave);
				if (!SaveDocuments(filesToSave, ""))
					return false;
				if (!result)
					return false;
			}
		}
		// Written on every path that wasn't cancelled, even when nothing needed saving.
		if (project != null)
			SaveProjectOptionsFile(project);
		return true;
	}

	/// <summary>
	/// Stops at the first document that fails to save, leaving earlier ones saved. The currentPath
	/// parameter hides the field: it starts as the project folder, then follows the folder of each
	/// saved document's FileName. For example, a new 'a.sql' with 'C:\Db' is saved as
	/// 'C:\Db\a.sql'.
	/// </summary>
	private bool SaveDocuments(IList filesToSave, string currentPath) {
		foreach (IDocument doc in filesToSave) {
			string path = null;
			if (doc.IsNew && currentPath != "" && doc.FileName != "")
				path = Path.Combine(currentPath, doc.FileName);

			if (!ServiceManager.Documents.SaveDocument(doc, false, path))
				return false;
			if (doc.FileName != "")
				currentPath = Path.GetDirectoryName(doc.FileName);
		}
		return true;
	}

	#endregion

	#region OpenProject and Support Methods

	/// <summary>
	/// Starts from the last opened file. When creating, or when nothing was opened yet, it reads
	/// the 'Projects' value under the product's Folders key for the current user. Only creation
	/// falls back to the Personal folder, so when opening the result can be null.
	/// </summary>
	private string GetProjectPath(bool createNew) {
		string path = currentPath;
		if (createNew || path == null) {
			RegistryKey folderKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\");
			if (folderKey != null) {
				path = (string)folderKey.GetValue("Projects");
				folderKey.Close();
			}
		}
		if (createNew && MiscUtils.IsEmpty(path))
			path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		return path;
	}

	/// <summary>
	/// With Guid.Empty the factory is chosen by file extension; if none matches, the provider of
	/// the current connection is used, or else the first entry of ServiceManager.Providers. An
	/// explicit providerId skips the extension lookup. Returns null when no factory is registered
	/// for the chosen provider.
	/// </summary>
	private IProject CreateProject(Guid providerId, string projectPath, bool createNew) {
		// Check if there are entries for this extension
		IProjectFactory projectFactory = null;
		if (providerId == Guid.Empty) {
			string extension = Path.GetExtension(projectPath);
			foreach (IProjectFactory factory in projectFactories.Values)
				if (string.Compare(factory.Extension, extension, true) == 0) {
					projectFactory = factory;
					break;
				}
			if (projectFactory == null) {
				if (ServiceManager.Connections.CurrentConnection != null)
					providerId = ServiceManager.Connections.CurrentConnection.Provider;
				else
					providerId = ServiceManager.Providers[0].Guid;
			}
		}

		if (projectFactory == null)
			projectFactory = (IProjectFactory)projectFactories[providerId];

		if (projectFactory == null)
			return null;

		// Create the new project via the IProjectFactory
		if (createNew)
			projectPath = GetNewProjectName(projectPath, projectFactory.Extension);
		return projectFactory.CreateProject(projectPath, createNew);
	}

	/// <summary>
	/// Closes the current project first and gives up if that is refused. Any exception from
	/// creating the project, loading its options, showing the window or ProjectAdded handlers is
	/// shown to the user and leaves no project open.
	/// </summary>
	private void OpenProject(IProject project, string projectPath, bool createNew) {
		if (!CloseProject())
			return;
		try {
			// Create the project if it is a new one
			if (project == null)
				project = CreateProject(Guid.Empty, projectPath, createNew);

			// Add the new project to the project list
			projects = new IProject[] {project};
			// Load the project options file
			LoadProject(CurrentProject);

			// Set the ProjectManager window visible
			window.ShowNoActivate();
			RaiseProjectAdded(CurrentProject);
		}
		catch (Exception e) {
			ServiceManager.Messages.ShowError(null, e);
			projects = new IProject[0];
		}
	}
	#endregion

	#region Save Project File

	/// <summary>
	/// Only projects that exist on disk get an options file, named as the project path plus '.user'
	/// (e.g. 'X.prj' becomes 'X.prj.user'). Section order here must match the order LoadProject
	/// reads them in.
	/// </summary>
	protected void SaveProjectOptionsFile(IProject project) {
		if (!File.Exists(project.ProjectPath))
			return;
		string filename = project.ProjectPath + ProjectOptionsExt;
		XmlTextWriter xml = null;
		try {
			xml = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
			xml.Formatting = Formatting.Indented;
			xml.WriteStartDocument();
			xml.WriteComment(" Devart (www.devart.example), the Project Options File ");
			xml.WriteComment(" Modifying this generated file will probably render it invalid ");
			xml.WriteStartElement(DatabaseProjectOptions);
			xml.WriteAttributeString(Version, VersionString);
			// A project that doesn't implement SaveOptions still gets an empty Project element;
			// the finally keeps the element balanced.
			try {
				xml.WriteStartElement(Project);
				project.SaveOptions(xml);
			}
			catch (NotImplementedException) {
			}
			finally {
				xml.WriteEndElement();
			}
			SaveBreakpoints(xml);
			SaveWatches(xml);
			SaveBookmarks(xml);
			xml.WriteEndElement();
			xml.WriteEndDocument();
		}
		catch (Exception e) {
			// Write errors are shown but not rethrown, so the surrounding save still reports
			// success.
			ServiceManager.Messages.ShowError(null, e);
		}
		finally {
			if (xml != null) {
				xml.Close();
			}
		}
	}

	/// <summary>
	/// Omitted when the debugger service isn't loaded or has no breakpoints; X and Y are the
	/// request position, which LoadBreakpoints reads back as a Point.
	/// </summary>
	protected void SaveBreakpoints(XmlTextWriter xml) {
		if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.Breakpoints.Count > 0) {
			xml.WriteStartElement(Breakpoints);
			foreach (IBreakpoint breakpoint in ServiceManager.Debugger.Breakpoints) {
				xml.WriteStartElement(Breakpoint);
				xml.WriteAttributeString(Moniker, breakpoint.BreakpointRequest.Document);
				xml.WriteAttributeString(XCord, breakpoint.BreakpointRequest.Position.X.ToString());
				xml.WriteAttributeString(YCord, breakpoint.BreakpointRequest.Position.Y.ToString());
				xml.WriteAttributeString(Enabled, breakpoint.Enabled.ToString());
				xml.WriteAttributeString(EngineId, breakpoint.BreakpointRequest.DebugEngineId.ToString());
				xml.WriteAttributeString(Provider, breakpoint.BreakpointRequest.Provider.ToString());
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}
	}

	protected void SaveWatches(XmlTextWriter xml) {
		if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.Watches.Count > 0) {
			xml.WriteStartElement(Watches);
			foreach (Watch watch in ServiceManager.Debugger.Watches) {
				xml.WriteStartElement(Watch);
				xml.WriteAttributeString(WatchExpression, watch.Expression);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}
	}

	protected void SaveBookmarks(XmlTextWriter xml) {
		if (ServiceManager.Documents.Count > 0) {
			Hashtable bookmarks = new Hashtable();
			foreach (IDocument doc in ServiceManager.Documents) {
				// Only documents whose Text view control is an ITextEditor with at least one
				// bookmark are written.
				ITextEditor editor = doc.Views[ConfigRes.Text] != null ? doc.Views[ConfigRes.Text].Control as ITextEditor : null;
				if (editor != null && editor.Bookmarks.Count > 0)
					bookmarks.Add(doc, editor.Bookmarks);
			}
			if (bookmarks.Count > 0) {
				xml.WriteStartElement(Bookmarks);
				foreach (IDocument doc in bookmarks.Keys) {
					xml.WriteStartElement(Document);
					xml.WriteAttributeString(Moniker, doc.Moniker);
					foreach (VelneNo.Editor.IBookMark mark in bookmarks[doc] as VelneNo.Editor.IBookMarks) {
						xml.WriteStartElement(Bookmark);
						// X holds the bookmark's Pos and Y its Line; LoadBookmarks rebuilds a
						// Point from them in that order.
						xml.WriteAttributeString(XCord, mark.Pos.ToString());
						xml.WriteAttributeString(YCord, mark.Line.ToString());
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
			}
		}
	}

	#endregion

	#region Load Project File

	/// <summary>
	/// Always throws; callers reach it once a mismatch is found, and the ArgumentException carries
	/// the line number and the expected and found names.
	/// </summary>
	protected void CheckOptionsNode(XmlTextReader reader, string nodeName) {
		throw new ArgumentException(String.Format(ProjectOptionsFileError, reader.LineNumber, nodeName, reader.Name));
	}

	private void LoadProject(IProject project) {
		// Debugger state is cleared before checking for the options file, so a project without one
		// opens with no breakpoints or watches.
		bool reloadDebug = ServiceManager.IsServiceLoaded(typeof(IDebuggerService));
		// If reload option, remove old
		if (reloadDebug) {
			ServiceManager.Debugger.Breakpoints.Clear();
			ServiceManager.Debugger.Watches.Clear();
		} 

		string prjFilename = project.ProjectPath + ProjectOptionsExt;
		if (!File.Exists(prjFilename))
			return;
		XmlTextReader xmlReader = null;
		try {
			xmlReader = new XmlTextReader(prjFilename);
			// With no resolver, external entities or DTDs named in the file aren't fetched.
			// Ignoring whitespace lets each Read land directly on the next element or end tag.
			xmlReader.XmlResolver = null;
			xmlReader.WhitespaceHandling = WhitespaceHandling.None;
			xmlReader.MoveToContent();

			if (xmlReader.Name != DatabaseProjectOptions)
				CheckOptionsNode(xmlReader, DatabaseProjectOptions);
			xmlReader.Read();
			// Sections are optional but must appear as Project, Breakpoints, Watches, Bookmarks.
			// Each loader leaves the reader on its closing tag, and the following Read moves on to
			// the next section.
			if (xmlReader.Name == Project) {
				try {
					xmlReader.Read();
					if (xmlReader.NodeType != XmlNodeType.EndElement) {
						// When LoadOptions returns true, the reader is moved past the closing
						// Project tag. A project that throws NotImplementedException is skipped
						// and the remaining sections still load.
						bool result = project.LoadOptions(xmlReader);
						if (result) {
							xmlReader.Read();
							if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == Project)
								xmlReader.Read();
						}
					}
				}
				catch (NotImplementedException) {
				}
			}

			// If the debugger isn't loaded, these sections are not consumed, and the Bookmarks
			// check below then matches only when neither section was written.
			if (reloadDebug) {
				if (xmlReader.Name == Breakpoints) {
					LoadBreakpoints(xmlReader);
					xmlReader.Read();
				}
				if (xmlReader.Name == Watches) {
					LoadWatches(xmlReader);
					xmlReader.Read();
				}
			}
			if (xmlReader.Name == Bookmarks) {
				LoadBookmarks(xmlReader);
				xmlReader.Read();
			}
		}
		catch (Exception ex) {
			// Any failure, including a CheckOptionsNode mismatch, is only traced; whatever loaded
			// before it stays.
			Tracer.WriteException(ex);
		}
		finally {
			if (xmlReader != null)
				xmlReader.Close();
		}
	}

	/// <summary>
	/// Reads until any end tag other than Breakpoint, which is the closing Breakpoints tag. An
	/// entry with an empty attribute is skipped. An unexpected element, or values that fail Guid or
	/// int parsing, raise the options-file ArgumentException, which ends loading in LoadProject.
	/// </summary>
	private void LoadBreakpoints(XmlTextReader xmlReader) {
		while (xmlReader.Read()) {
			if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name != Breakpoint)
				break;
			if (xmlReader.Name != Breakpoint)
				CheckOptionsNode(xmlReader, Breakpoint);
			try {
				string moniker = xmlReader.GetAttribute(Moniker);
				string engineId = xmlReader.GetAttribute(EngineId);
				string provider = xmlReader.GetAttribute(Provider);
				string cordX = xmlReader.GetAttribute(XCord);
				string cordY = xmlReader.GetAttribute(YCord);
				if (moniker == string.Empty || engineId == string.Empty || provider == string.Empty || cordX == string.Empty || cordY == string.Empty)
					continue;
				BreakpointRequest request = new BreakpointRequest(new Guid(engineId), moniker, new Guid(provider), new Point(int.Parse(cordX), int.Parse(cordY)));
				ServiceManager.Debugger.Breakpoints.Add(request, false);
			}
			catch {
				CheckOptionsNode(xmlReader, Breakpoint);
			}
		}
	}

	/// <summary>
	/// An element other than Watch, or a missing or empty Expression, raises the options-file
	/// ArgumentException.
	/// </summary>
	private void LoadWatches(XmlTextReader xmlReader) {
		ServiceManager.Debugger.Watches.Clear();
		while (xmlReader.Read()) {
			if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name != Watch)
				break;
			if (xmlReader.Name != Watch)
				CheckOptionsNode(xmlReader, Watch);
			string expression = xmlReader.GetAttribute(WatchExpression);
			if (expression == null || expression == string.Empty)
				CheckOptionsNode(xmlReader, Watch);
			ServiceManager.Debugger.Watches.Add(expression);
		}
	}

	/// <summary>
	/// next is set after Skip, which already leaves the reader on the following node, so the loop
	/// must not Read again. Documents not open in a text editor are skipped whole.
	/// </summary>
	private void LoadBookmarks(XmlTextReader xmlReader) {
		bool next = false;
		while (next || xmlReader.Read()) {
			if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name != Document)
				break;
			if (xmlReader.Name != Document)
				CheckOptionsNode(xmlReader, Document);
			next = false;
			string moniker = xmlReader.GetAttribute(Moniker);
			ITextEditor editor = null;
			IDocument doc = ServiceManager.Documents.FindDocument(moniker);
			if (doc != null)
				editor = doc.Views[ConfigRes.Text] != null ? doc.Views[ConfigRes.Text].Control as ITextEditor : null;
			if (editor == null) {
				xmlReader.Skip();
				next = true;
				continue;
			}
			// isObjectCreated marks the unexpected-element case so that exception is rethrown.
			// Other errors, such as non-numeric coordinates, are traced and the next bookmark is
			// tried.
			bool isObjectCreated = false;
			while (xmlReader.Read()) {
				try {
					if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name != Bookmark)
						break;
					if (xmlReader.Name != Bookmark) {
						isObjectCreated = true;
						CheckOptionsNode(xmlReader, Bookmark);
					}
					Point pos = new Point(Convert.ToInt32(xmlReader.GetAttribute(XCord)), Convert.ToInt32(xmlReader.GetAttribute(YCord)));
					// A bookmark is set only when GetText at that zero-size position returns
					// non-null.
					if (editor.GetText(new Rectangle(pos, new Size(0, 0))) != null)
						((editor.Bookmarks as VelneNo.Editor.IBookMarks).SetBookMark(pos, int.MaxValue));
				}
				catch (Exception ex) {
					if (isObjectCreated) throw;
					Tracer.WriteException(ex);
					continue;
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Picks the first NewProjectN folder under folder that doesn't exist yet and returns a file of
	/// the same name inside it. For example, with NewProject1 present and extension '.prj', it
	/// returns folder\NewProject2\NewProject2.prj. The folder isn't created here.
	/// </summary>
	private string GetNewProjectName(string folder, string fileExtension) {
		int i = 1;
		string fileName;
		string resultPath;
		while (true) {
			fileName = "NewProject" + i;
			resultPath = folder + @"\" + fileName;
			if (!System.IO.Directory.Exists(resultPath))
				break;
			i++;
		}
		resultPath += @"\" + fileName + fileExtension;
		return resultPath;
	}

	#region File Modified
	/// <summary>
	/// Lazily creates filesHash; FileChanged uses the field directly after this getter has run.
	/// </summary>
	private Hashtable FiledsHash {
		get {
			if (filesHash == null)
				filesHash = new Hashtable(1);
			return filesHash;
		}
	}

	/// <summary>
	/// While a path's entry is present, further notifications for that same path return at once,
	/// for example ones fired by the save or reopen chosen below. Paths are compared
	/// case-insensitively with each open project's path.
	/// </summary>
	protected void FileChanged(object sender, System.IO.FileSystemEventArgs args) {
		if (FiledsHash[args.FullPath] != null)
			return;
		filesHash.Add(args.FullPath, args);
		foreach (IProject project in projects) {
			if (project != null && string.Compare(project.ProjectPath, args.FullPath, true) == 0) {
				if (project.Modified) {
					// Button indexes: 0 saves under a new name, 1 reopens from disk, 2 overwrites
					// the file with SaveAll, and 3 cancels.
					int result = ServiceManager.Messages.ShowCustomMessage(null,
						String.Format(ResourceStrings.ProjectChangedWhenComparing(), project.Name), 
						ServiceManager.Messages.DefaultCaption,
						new string[] {ResourceStrings.Save(), ResourceStrings.Reload(), ResourceStrings.Overwrite(), ResourceStrings.Cancel()}, 0, 2, MessageBoxIcon.Warning);
					switch (result) {
						case 0: SaveProject(project, ProjectSaveMode.SaveAs); break;
						case 1: OpenProject(null, project.ProjectPath, false); break;
						case 2: SaveProject(project, ProjectSaveMode.SaveAll); break;
					}
				}
				else if (ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings.ProjectChanged(), args.Name))
					OpenProject(null, project.ProjectPath, false);
				filesHash.Remove(args.FullPath);
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Passed to CreateToolWindow as the callback that builds the window's control.
	/// </summary>
	private Control CreateWindow() {
		return new ProjectManagerControl();
	}
}
