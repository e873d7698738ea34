/*
 * Tracks the projects open in the shell and handles adding, closing, saving and reloading them. It
 * keeps a recent-projects list in the registry and, beside each project file, an XML options file
 * at the project path plus ".user". AddProject reads that file through ReadUserOptions to reopen
 * document windows and hand saved state to the project, modules and services. SaveProject writes
 * it back through SaveUserOptions, so the reader and writer must keep the same element layout.
 * File-change notifications fill dirtyList and changedOnDiskList, which OnDiskChangeLoopHandler
 * and SaveProject use to ask the user how to settle conflicting edits. RegisterProjectCommands
 * fills mruItems, moveToProjectItems and projectCfgCombo, so it must run before the command
 * handlers and RefreshConfigurationList are used.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;

using JallaRel.DbTools.Utils;

namespace Devart.SytaTor.Projects
{
	/// <summary>
	/// As an IPersistProjectOptions, it stores one value of its own: the active configuration name
	/// of CurrentProject.
	/// </summary>
	public sealed class ProjectService : AbstractProjectService, IPersistProjectOptions
	{
		/// <summary>
		/// Attribute names used on elements of the ".user" options file; Guid here is the attribute
		/// name string, which is why GUID values below are written as System.Guid.
		/// </summary>
		private const string Active = "Active";
		private const string ActiveView = "ActiveView";
		private const string Guid = "GUID";
		private const string Moniker = "Moniker";
		private const string TagVersion = "Version";

		/// <summary>
		/// Suffix added to the full project path to name its options file, so "a.prj" keeps its
		/// options in "a.prj.user".
		/// </summary>
		private const string _projectOptionsExt = ".user";
		private const string _tagActive = "Active";
		private const string _tagConfigurations = "Configurations";
		private const string _tagDocument = "Document";
		private const string _tagDocuments = "Documents";
		private const string _tagModule = "Module";
		private const string _tagModules = "Modules";
		private const string _tagOptions = "Options";
		private const string _tagPersist = "Persist";
		private const string _tagProject = "Project";
		private const string _tagProjects = "Projects";
		private const string _tagService = "Service";
		private const string _tagServices = "Services";
		/// <summary>
		/// Written as the Version attribute of the root Options element; ReadUserOptions rejects a
		/// file with any other value.
		/// </summary>
		private const string _version = "3.0";

		/// <summary>
		/// Created in Initialize only when the shell's IdeType is "STUDIO"; the calls that add
		/// items to it test the same condition.
		/// </summary>
		private MruList mruList;
		/// <summary>
		/// Maps each "RecentProjectN" command object to its slot index N, filled by
		/// RegisterProjectCommands.
		/// </summary>
		private Hashtable mruItems;
		/// <summary>
		/// Maps each "MoveToProjectItemN" command object to its index N in the list built by
		/// GetProjectList.
		/// </summary>
		private Hashtable moveToProjectItems;
		/// <summary>
		/// First combo-box control of the "ProjectCfgCombo" command; it holds one entry per
		/// configuration followed by the Configuration Manager entry.
		/// </summary>
		private ICommandBarComboBox projectCfgCombo;
		/// <summary>
		/// Projects reported as changed on disk and still waiting for OnDiskChangeLoopHandler to
		/// ask the user about them.
		/// </summary>
		private ArrayList dirtyList = new ArrayList();
		/// <summary>
		/// Projects whose file changed on disk since they were last saved or loaded; an ordinary
		/// if-dirty save of such a project first asks how to settle the conflict.
		/// </summary>
		private ArrayList changedOnDiskList = new ArrayList();

		public ProjectService() 
		{
		}
		
		#region Public Members

		/// <summary>
		/// Reads the "Projects" value under the shell's "Folders" registry key. It falls back to
		/// the user's Personal folder when the key can't be opened, or the value is missing, empty
		/// or names no existing directory.
		/// </summary>
		public string DefaultProjectDirectory
		{
			get
			{
				string path = null;
				RegistryKey key = null;
				try
				{
					key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Folders" + "\\", false);
				}
				catch(Exception ex)
				{
					Tracer.WriteException(ex);
				}
				if(key != null)
				{
					try
					{
						path = key.GetValue("Projects", null) as string;
					}
					finally
					{
						key.Close();
					}
				}
				try
				{
					// An IOException while probing the directory counts the same as a missing
					// value.
					if(string.IsNullOrEmpty(path) || !Directory.Exists(path))
						path = null;
				}
				catch(IOException ex)
				{
					Tracer.WriteException(ex);
					path = null;
				}
				if(string.IsNullOrEmpty(path))
				{
					path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				return path;
			}
		}

		/// <summary>
		/// Same lookup chain as DefaultProjectDirectory, but for the "LastProjectLocation" value,
		/// and it falls back to DefaultProjectDirectory. The result is the stored folder, then the
		/// registered projects folder, then the Personal folder.
		/// </summary>
		public string LastProjectDirectory
		{
			get
			{
				string path = null;
				RegistryKey key = null;
				try
				{
					key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Folders" + "\\", false);
				}
				catch(Exception ex)
				{
					Tracer.WriteException(ex);
				}
				if(key != null)
				{
					try
					{
						path = key.GetValue("LastProjectLocation", null) as string;
					}
					finally
					{
						key.Close();
					}
				}
				try
				{
					if(string.IsNullOrEmpty(path) || !Directory.Exists(path))
						path = null;
				}
				catch(IOException ex)
				{
					Tracer.WriteException(ex);
					path = null;
				}
				if(string.IsNullOrEmpty(path))
				{
					path = DefaultProjectDirectory;
				}
				return path;
			}
			set
			{
				// The setter creates the key if it is absent. Only opening the key is guarded, so
				// an exception from SetValue still propagates, after the key is closed.
				RegistryKey key = null;
				try
				{
					key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Folders" + "\\");
				}
				catch(Exception ex)
				{
					Tracer.WriteException(ex);
				}
				if(key != null)
				{
					try
					{
						key.SetValue("LastProjectLocation", value);
					}
					finally
					{
						key.Close();
					}
				}
			}
		}

		/// <summary>
		/// Registers the project and brings up the project window before reading its options, so
		/// restored documents open with the project already listed. Then it refreshes the MRU list,
		/// the configuration combo and the UI contexts, and only then raises the events. Always
		/// returns true.
		/// </summary>
		public override bool AddProject(IProject project)
		{
			projects.Add(project);
			window.Visible = true;

			ReadUserOptions(project);

			// New projects have no file yet, so they are kept out of the recent list.
			if(ServiceManager.Shell.IdeType == "STUDIO" && !project.IsNew)
				mruList.AddItem(project.ProjectPath);

			// Needs projectCfgCombo, which RegisterProjectCommands sets.
			RefreshConfigurationList(project);

			// Switches the command UI contexts so commands that need a project become available.
			ServiceManager.CommandBars.SetUIContextActive("NoProject", false);
			ServiceManager.CommandBars.SetUIContextActive("ProjectExists", true);

			OnProjectAdded(project);
			OnCurrentProjectChanged(project);

			return true;
		}

		/// <summary>
		/// Returns false when a ProjectClosing handler vetoes the close or the project aborts its
		/// own Close. With a null project nothing is removed: closing handlers are only consulted,
		/// and only when projects are open. With no projects open, it returns true straight away.
		/// </summary>
		public override bool RemoveProject(IProject project)
		{
			if(project == null)
			{
				if(projects.Count > 0 && OnProjectClosing(null))
					return false;
				return true;
			}
			if(OnProjectClosing(project))
				return false;
			try
			{
				// A project cancels its close by throwing OperationAbortedException; it then stays
				// in every list.
				project.Close();
			}
			catch(OperationAbortedException)
			{
				return false;
			}
			projects.Remove(project);
			// Drops any pending disk-change state, so a later notification or save does not refer
			// to a closed project.
			dirtyList.Remove(project);
			changedOnDiskList.Remove(project);
			// A saved project is recorded in the recent list on close as well as on open and save.
			if(ServiceManager.Shell.IdeType == "STUDIO" && !project.IsNew)
				mruList.AddItem(project.ProjectPath);
			// The UI contexts are switched back only when the last project is gone.
			if(projects.Count == 0)
			{
				ServiceManager.CommandBars.SetUIContextActive("ProjectExists", false);
				ServiceManager.CommandBars.SetUIContextActive("NoProject", true);
			}
			
			OnProjectRemoved(project);
			return true;
		}

		/// <summary>
		/// Settles the path a save will write to. For a new project, unless changes are being
		/// discarded or the save is forced, the user picks a location, which is returned in
		/// newMoniker. Returns false only when that dialog is cancelled. In every other case an
		/// empty newMoniker becomes the current project path.
		/// </summary>
		public override bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker)
		{
			if(project == null)
				throw new ArgumentException("Project cannot be null.");
			if(saveOptions != SaveOptions.DiscardChanges 
				&& saveOptions != SaveOptions.ForceProjectSave
				)
			{
				IPersistFileFormat persist = project as IPersistFileFormat;
				// A project that does not itself persist a file format may expose one through its
				// root node, the first child of the hierarchy.
				if(persist == null)
					persist = ((IHierarchy)project).GetChild(null, 0) as IPersistFileFormat;
				if(project.IsNew)
				{
					int formatIndex = -1;
					string selectedPath = project.ProjectPath;
					if(!ShowSaveFileDialog(project, persist, ref selectedPath, ref formatIndex, saveOptions))
						return false;
					newMoniker = selectedPath;
				}
			}

			if(String.IsNullOrEmpty(newMoniker))
				newMoniker = project.ProjectPath;

			return true;
		}

		/// <summary>
		/// Writes the project to newMoniker and then its options file. Possible steps are: asking
		/// about conflicting disk edits, asking about a read-only target, and showing a Save As
		/// dialog. Returns false when the user cancels or the project throws
		/// OperationAbortedException. Returning true without writing happens only for
		/// DiscardChanges, for the options-only path, or after a discard-and-reload.
		/// </summary>
		public override bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker)
		{
			if(project == null)
				throw new ArgumentException("Project cannot be null.");
			// Nothing to write, so a discarding save counts as successful.
			if(saveOptions == SaveOptions.DiscardChanges)
				return true;
			// An unchanged, already-saved project only refreshes its options file, which records
			// open documents and module state that may have changed.
			if(saveOptions == SaveOptions.SaveProjectIfDirty
				&& !project.Modified
				&& !project.IsNew
				)
			{
				SaveUserOptions(project);
				return true;
			}

			int formatIndex = -1;
			// The target path is newMoniker as given, so callers are expected to pass a path, as
			// PreSaveProject does.
			string path = newMoniker;
			// The conflict question comes up only for an ordinary if-dirty save; forced saves and
			// saves as copy skip it.
			if(changedOnDiskList.Contains(project) && saveOptions == SaveOptions.SaveProjectIfDirty)
			{
				int id = ServiceManager.Messages.ShowCustomMessage(
						   null,
						   String.Format(ErrorsRes.ConflictingFileModifications, Path.GetFileName(project.ProjectPath)),
						   ServiceManager.Messages.DefaultCaption,
						   new string[] {GlossaryRes.SaveAsButton, GlossaryRes.OverwriteButton, GlossaryRes.DiscardButton, GlossaryRes.CancelButton},
						   0,
						   3,
						   MessageBoxIcon.Exclamation
						   );

				// Button indices follow the order of the labels above: 0 Save As, 1 Overwrite, 2
				// Discard, 3 Cancel. Discard reloads the project from disk and reports success.
				// Any other result leaves saveOptions as it was.
				if(id == 0)
					saveOptions = SaveOptions.SaveProjectAsCopy;
				else if(id == 1)
					saveOptions = SaveOptions.ForceProjectSave;
				else if(id == 2)
				{
					ReloadProject(project);
					return true;
				}
				else if(id == 3)
					return false;
			}

			// This check looks at the path before any Save As dialog, so it applies to the path
			// passed in.
			if(File.Exists(path))
			{
				FileAttributes fileAttr = File.GetAttributes(path);
				if((fileAttr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					string questionText = String.Format(StringsRes.SaveReadOnlyFileText, path, Application.SafeTopLevelCaptionFormat);
					int id = ServiceManager.Messages.ShowCustomMessage(
								null,
								questionText,
								StringsRes.SaveReadOnlyFileCaption,
								CommonHelpKeywords.SaveReadOnly,
								new string[] { GlossaryRes.SaveAsButton, GlossaryRes.OverwriteButton, GlossaryRes.CancelButton },
								0,
								2,
								MessageBoxIcon.Exclamation
								);

					// 0 switches to Save As, 1 clears the read-only flag and forces the write, and
					// Cancel or any other result aborts the save.
					if(id == 0)
						saveOptions = SaveOptions.SaveProjectAsCopy;
					else if(id == 1)
					{
						FileUtils.ClearReadOnlyAttribute(path);
						saveOptions = SaveOptions.ForceProjectSave;
					}
					else
						return false;
				}
			}

			IPersistFileFormat persistFormat = project as IPersistFileFormat;
			if(persistFormat == null)
				persistFormat = ((IHierarchy)project).GetChild(null, 0) as IPersistFileFormat;
			// The Save As dialog can change both the path and formatIndex; formatIndex stays -1
			// when no dialog is shown.
			if(saveOptions == SaveOptions.SaveProjectAsCopy && !ShowSaveFileDialog(project, persistFormat, ref path, ref formatIndex, saveOptions))
				return false;

			// The project file is taken off the change watch while this service writes it, so the
			// write is not reported back as an outside change. The finally block adds it back even
			// when the save throws.
			if(!project.IsNew)
				ServiceManager.FileChange.RemoveFile(project.ProjectPath);

			try
			{
				// Format-aware projects save through their IPersistFileFormat with the chosen
				// format index; others save themselves to the path.
				if(persistFormat != null)
					persistFormat.Save(path, formatIndex, false);
				else
					project.Save(path);
				// Runs after the project file is written, because SaveUserOptions does nothing
				// until the project file exists.
				SaveUserOptions(project);

				// A successful save resolves any pending disk conflict for this project.
				dirtyList.Remove(project);
				changedOnDiskList.Remove(project);

				if(ServiceManager.Shell.IdeType == "STUDIO")
					mruList.AddItem(project.ProjectPath);
			}
			catch(OperationAbortedException)
			{
				return false;
			}
			finally
			{
				// IsNew is read again after saving, so a project that saving turned into a
				// file-based one is watched from now on.
				if(!project.IsNew)
					ServiceManager.FileChange.AddFile(project.ProjectPath);
			}

			OnProjectSaved(project);

			return true;
		}

		/// <summary>
		/// No workspace-level state is kept, so there is nothing to do when the workspace is saved.
		/// </summary>
		public override void OnWorkspaceSaved()
		{
			return;
		}

		/// <summary>
		/// Returns the trimmed chosen path, or null if the dialog is cancelled. The chosen file's
		/// folder becomes LastProjectDirectory, so the next open dialog starts there.
		/// </summary>
		internal string ShowOpenProjectDialog()
		{
			string path = null;
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = GetOpenDialogFilter();
			dlg.FilterIndex = 1;
			dlg.Multiselect = false;
			dlg.RestoreDirectory = true;
			dlg.Title = ProjectsSR.OpenProjectDialogCaption;
			dlg.InitialDirectory = LastProjectDirectory;
			if(dlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
			{
				path = dlg.FileName.Trim();
				LastProjectDirectory = Path.GetDirectoryName(path);
			}
			return path;
		}

		/// <summary>
		/// Writes Configurations/Active holding the active configuration name only when exactly one
		/// project is open and it has an active configuration. Otherwise it writes nothing, which
		/// WritePersistOptions turns into no section at all. Always returns true.
		/// </summary>
		public bool SaveProjectOptions(XmlTextWriter writer)
		{
			IProject project = CurrentProject;
			if(project != null && project.Configurations != null && project.Configurations.ActiveConfiguration != null)
			{
				writer.WriteStartElement(_tagConfigurations);
				writer.WriteStartElement(_tagActive);
				writer.WriteString(project.Configurations.ActiveConfiguration.Name);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return true;
		}

		/// <summary>
		/// Reads child elements until the end tag of the enclosing element; any child other than
		/// Configurations goes to ThrowUnexpectedTagException. The stored name is matched against
		/// the configurations without regard to case. An unknown or empty name leaves the active
		/// configuration unchanged.
		/// </summary>
		public bool LoadProjectOptions(XmlTextReader reader)
		{
			string activeConfigurationName;
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.EndElement)
					break;

				if(reader.Name == _tagConfigurations)
				{
					// Moves onto the Active start tag. ReadString then returns its text and leaves
					// the reader on the Active end tag, which the second CheckTag expects.
					reader.Read();
					XmlHelper.CheckTag(reader, _tagActive, false);
					IProject project = CurrentProject;
					activeConfigurationName = reader.ReadString();
					if(project != null && project.Configurations != null && !string.IsNullOrEmpty(activeConfigurationName))
					{
						foreach(IProjectConfiguration cfg in project.Configurations)
						{
							if(String.Compare(cfg.Name, activeConfigurationName, true) == 0)
							{
								project.Configurations.ActiveConfiguration = cfg;
								break;
							}
						}
					}
					XmlHelper.CheckTag(reader, _tagActive, true);
					// Steps from the Active end tag to the Configurations end tag, leaving the
					// reader where the outer loop can continue.
					reader.Read();
					XmlHelper.CheckTag(reader, _tagConfigurations, true);
				}
				else
					XmlHelper.ThrowUnexpectedTagException(reader);
			}
			return true;
		}

		/// <summary>
		/// Defined only when exactly one project is open: with zero or several projects it is null,
		/// which disables the handlers that depend on it.
		/// </summary>
		public override IProject CurrentProject
		{
			get 
			{
				return projects.Count == 1 ? projects[0] : null;
			}
		}

		/// <summary>
		/// Reacts only when the changed item is the project itself (null or the root node) and its
		/// path has changed. The file watch moves from the old path to the new one, and the options
		/// file moves too, replacing any file already at the new name. For example, renaming
		/// "a.prj" to "b.prj" moves "a.prj.user" to "b.prj.user".
		/// </summary>
		public override void OnProjectItemChanged(IProject project, INode item, string prevMoniker)
		{
			if(project == null)
				throw new ArgumentException("Project cannot be null.");

			INode root = ((IHierarchy)project).GetChild(null, 0);
			if(item == null || item == root)
			{
				if(prevMoniker != project.ProjectPath)
				{
					ServiceManager.FileChange.RemoveFile(prevMoniker);
					ServiceManager.FileChange.AddFile(project.ProjectPath);
					string oldUserOptionsPath = prevMoniker + _projectOptionsExt;
					string userOptionsPath = project.ProjectPath + _projectOptionsExt;
					if(File.Exists(oldUserOptionsPath))
					{
						if(File.Exists(userOptionsPath))
							File.Delete(userOptionsPath);
						File.Move(oldUserOptionsPath, userOptionsPath);
					}
				}
			}
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Only existing projects have a file to watch for outside changes.
		/// </summary>
		protected override void OnProjectAdded(IProject project)
		{
			if(project != null && !project.IsNew)
				ServiceManager.FileChange.AddFile(project.ProjectPath);

			base.OnProjectAdded(project);
		}

		/// <summary>
		/// Stops watching on every removal, new projects included; the path of a new project was
		/// never added.
		/// </summary>
		protected override void OnProjectRemoved(IProject project)
		{
			if(project != null)
				ServiceManager.FileChange.RemoveFile(project.ProjectPath);

			base.OnProjectRemoved(project);
		}

		/// <summary>
		/// In the "STUDIO" shell it builds the MRU list. It sets MaxCount from the options before
		/// loading the list from the "MRU Lists" key, and re-reads that count on every options
		/// change. Outside that shell mruList stays null. Disk-change notifications are subscribed
		/// in every case.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			if(ServiceManager.Shell.IdeType == "STUDIO")
			{
				mruList = new MruList();
				mruList.IgnoreCase = true;
				// Each change to the list is written straight back to the registry by
				// MruListChanged.
				mruList.MruListChanged += MruListChanged;
				OptionsChanged(String.Empty);
				// The anonymous handler ignores the event's category and always passes an empty
				// string, which is the only value OptionsChanged acts on.
				ServiceManager.Options.OptionsChanged += delegate { OptionsChanged(String.Empty); };

				// Unlike the directory properties, opening this key is not wrapped in a try block.
				RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists" + "\\");
				if(key != null)
				{
					try
					{
						mruList.LoadFromRegistry(key, "Recent Projects");
					}
					finally
					{
						key.Close();
					}
				}
			}

			ServiceManager.FileChange.FileChanged += OnProjectChangedOnDisk;
		}

		/// <summary>
		/// Builds a path for a new project of the given factory type, or returns null for an
		/// unknown factory. The file extension is the factory's first one, or none; for extensions
		/// {"abc"} it is ".abc". The "Create Project Directory" value under the SaveNewProjectForm
		/// dialog key decides whether a subfolder is used, defaulting to true. The base name is
		/// "NewProject", placed in DefaultProjectDirectory.
		/// </summary>
		protected override string GenerateProjectPath(Guid factoryId)
		{
			ProjectFactoryInfo factoryInfo = projectFactories[factoryId] as ProjectFactoryInfo;
			if(factoryInfo == null)
				return null;

			string extension = factoryInfo.Extensions.Length > 0 ? "." + factoryInfo.Extensions[0] : "";
			bool createSubdirectory = true;
			RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Dialogs\\SaveNewProjectForm");
			if(key != null)
			{
				createSubdirectory = Convert.ToBoolean(key.GetValue("Create Project Directory", createSubdirectory));
				key.Close();
			}

			return MiscUtils.GenerateProjectPath("NewProject", extension, DefaultProjectDirectory, createSubdirectory);
		}
		#endregion

		#region Private Members
		#region MRU Lists
		/// <summary>
		/// Connects shell commands in the "Project" group to handlers in this class. MRU and
		/// move-to-project slots are found by probing "RecentProject0", "RecentProject1" and so on
		/// until FindCommand returns null. The number of slots therefore equals the number of
		/// consecutively numbered commands defined; a gap ends the count.
		/// </summary>
		internal void RegisterProjectCommands(ICommandTarget handlerOwner)
		{
			ICommandService commands = ServiceManager.Commands;
			ICommand command = null;

			//
			// Create command handlers for MRU items
			//
			mruItems = new Hashtable();
			for(int i = 0; (command = commands.FindCommand("RecentProject" + i, "Project")) != null; i++)
			{
				handlerOwner.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OpenMruItem), new CommandHandler(UpdateMruItemCommand));
				mruItems.Add(command, i);
			}
			// The submenu gets only an update handler, which enables it when there are recent
			// items to show.
			handlerOwner.RegisterCommandHandlers("RecentProjectsMenu", "Project", null, new CommandHandler(RecentProjectsUpdate));
			//
			// Retrieve the Project Config Combo Box
			//
			command = commands.FindCommand("ProjectCfgCombo", "Project");
			foreach(ICommandBarControl control in command.Controls)
				if(control is ICommandBarComboBox)
				{
					projectCfgCombo = (ICommandBarComboBox)control;
					break;
				}

			//
			// Create command handlers for the Project Config Combo Box
			//
			handlerOwner.RegisterCommandHandlers("ProjectCfgCombo", "Project", new CommandHandler(ProjectCfgCombo), new CommandHandler(UpdateProjectCfgCombo));

			//
			//Move document to project
			//
			moveToProjectItems = new Hashtable();
			for(int i = 0; (command = commands.FindCommand("MoveToProjectItem" + i, "Project")) != null; i++)
			{
				handlerOwner.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(InvokeMoveToProjectCommand), new CommandHandler(UpdateMoveToProjectCommand));
				moveToProjectItems.Add(command, i);
			}
			// The submenu's update handler shows or hides it and sets its caption to the active
			// document's name.
			handlerOwner.RegisterCommandHandlers("MoveToProjectMenu", "Project", null, new CommandHandler(UpdateMoveToProjectMenu));

			handlerOwner.RegisterCommandHandlers("OpenProject", "Project", new CommandHandler(OpenProjectCommand), null);
			handlerOwner.RegisterCommandHandlers("CloseProject", "Project", new CommandHandler(CloseProjectCommand), new CommandHandler(UpdateCloseProjectCommand));
			//
			// Route generic project commands to the project
			//
			handlerOwner.RegisterCommandHandlers("AddConnection", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("AddNewFile", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("AddExFile", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("AddFolder", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("Exclude", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("ProjectProperties", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			handlerOwner.RegisterCommandHandlers("BuildOrder", "Project", new CommandHandler(InvokeProjectUICommand), new CommandHandler(UpdateProjectUICommand));
			// The Configuration Manager command shares the combo's enable rule: one current
			// project and no busy update manager.
			handlerOwner.RegisterCommandHandlers("ConfigurationManager", "Project", new CommandHandler(ConfigurationManager), new CommandHandler(UpdateProjectCfgCombo));
		}
		#endregion

		/// <summary>
		/// New projects use SaveNewProjectForm, passing whether AddToWorkspace is among the options
		/// bits. Otherwise the filter is built from the format list of IPersistFileFormat, which
		/// also sets formatIndex, or else from the factory's DialogFilters. For example, "A|*.a"
		/// and "B|*.b" join to "A|*.a|B|*.b", and an empty result becomes AnyFileFilter.
		/// </summary>
		private bool ShowSaveFileDialog(IProject project, IPersistFileFormat persistFormat, ref string path, ref int formatIndex, SaveOptions options)
		{
			if(project.IsNew)
				return SaveNewProjectForm.Show(project, ref path, (options & SaveOptions.AddToWorkspace) != 0);
			else
			{
				string filter = String.Empty;
				IEnumerable formatList = null;
				if(persistFormat != null)
				{
					ArrayList filterList = new ArrayList();
					persistFormat.GetFormatList(filterList, ref formatIndex);
					formatList = filterList;
				}
				else
				{
					ProjectFactoryInfo fa = projectFactories[project.FactoryId] as ProjectFactoryInfo;
					if(fa != null)
						formatList = fa.DialogFilters;
				}
				foreach(string item in formatList)
				{
					if(filter != String.Empty)
						filter += "|";
					filter += item;
				}
				if(filter == String.Empty)
					filter = GlossaryRes.AnyFileFilter;
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = filter;
                dlg.FilterIndex = formatIndex;
                dlg.RestoreDirectory = true;
				dlg.FileName = path;
                if(dlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return false;
				path = dlg.FileName;
				// The chosen filter index goes back to SaveProject, which passes it to
				// IPersistFileFormat.Save.
				formatIndex = dlg.FilterIndex;
				return true;
			}
		}

		/// <summary>
		/// Rewrites the options file beside an existing project file. The file holds
		/// Options/Version, then Documents with one Document per open file window, then optional
		/// Project, Modules and Services sections, each wrapping Persist content. Errors are logged
		/// and not rethrown, so the project save that called this still succeeds.
		/// </summary>
		private void SaveUserOptions(IProject project)
		{
			if(!File.Exists(project.ProjectPath))
				return;

			string userOptionsPath = project.ProjectPath + _projectOptionsExt;
			XmlTextWriter writer = null;
			try
			{
				if(File.Exists(userOptionsPath))
				{
					// A read-only options file has the flag cleared first so the writer can
					// replace it.
					FileAttributes fileAttr = File.GetAttributes(userOptionsPath);
					if((fileAttr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						FileUtils.ClearReadOnlyAttribute(userOptionsPath);
					}
				}

				writer = new XmlTextWriter(userOptionsPath, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				writer.WriteStartDocument();
				writer.WriteComment(" Devart (www.devart.example), the Project Options File ");
				writer.WriteComment(" Modifying this generated file will probably render it invalid ");

				writer.WriteStartElement(_tagOptions);
				writer.WriteAttributeString(TagVersion, _version);

				// When the project is not open, the file gets only the versioned Options element
				// with no sections.
				if(IsProjectOpened(project))
				{
					string root = Path.GetDirectoryName(project.ProjectPath);

					writer.WriteStartElement(_tagDocuments);
					foreach(IDocument doc in ServiceManager.Documents)
					{
						// Only documents shown in a window that are backed by something reopenable
						// (not virtual, not new) are recorded.
						if(doc.Window != null && !doc.Virtual && !doc.IsNew)
						{
							writer.WriteStartElement(_tagDocument);
                            string moniker = doc.Moniker;
                            // File-based monikers are stored relative to the project directory;
                            // ReadUserOptions resolves them against the same directory.
                            if (DocumentUtils.IsDocumentFileBased(moniker))
                                moniker = FileUtils.EvaluateRelativePath(root, moniker);
							writer.WriteAttributeString(Moniker, moniker);
							writer.WriteAttributeString(ActiveView, doc.Window.ActiveView.Name);
							// Written as "True"; the reader compares it without regard to case.
							if(doc == ServiceManager.Documents.ActiveDocument)
								writer.WriteAttributeString(Active, 
                                true.ToString()
								);
							IPersistProjectOptions persist = doc as IPersistProjectOptions;
							// WritePersistOptions returns null when the document writes no
							// options; otherwise its buffered XML is copied inside a Persist
							// element.
							XmlTextReader reader = WritePersistOptions(persist);
							if(reader != null)
							{
								writer.WriteStartElement(_tagPersist);
								writer.WriteNode(reader, false);
								writer.WriteEndElement();
							}
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();

					IPersistProjectOptions persistProject = project as IPersistProjectOptions;
					XmlTextReader readerProject = WritePersistOptions(persistProject);
					if(readerProject != null)
					{
						writer.WriteStartElement(_tagProject);
						writer.WriteStartElement(_tagPersist);
						writer.WriteNode(readerProject, false);
						writer.WriteEndElement();
						writer.WriteEndElement();
					}

					// The Modules wrapper is opened only on the first module that has options, so
					// no empty Modules element is written.
					bool wrapperOpen = false;
					foreach(Guid guid in ServiceManager.Modules.GetModuleList())
					{
						if(ServiceManager.Modules.IsModuleLoaded(guid))
						{
							IPersistProjectOptions persistModule = ServiceManager.Modules.LoadModule(guid) as IPersistProjectOptions;
							XmlTextReader readerModule = WritePersistOptions(persistModule);
							if(readerModule != null)
							{
								if(!wrapperOpen)
								{
									writer.WriteStartElement(_tagModules);
									wrapperOpen = true;
								}
								writer.WriteStartElement(_tagModule);
								// "B" format gives the GUID in braces, which the System.Guid
								// constructor in ReadUserOptions accepts.
								writer.WriteAttributeString(Guid, guid.ToString("B"));
								writer.WriteStartElement(_tagPersist);
								writer.WriteNode(readerModule, false);
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
						}
					}
					if(wrapperOpen)
						writer.WriteEndElement();
					// Reset so the Services wrapper is opened lazily in the same way.
					wrapperOpen = false;
					foreach(Guid guid in ServiceManager.GetServiceList())
					{
						if(ServiceManager.IsServiceLoaded(guid))
						{
							IPersistProjectOptions persistService = ServiceManager.GetService(guid) as IPersistProjectOptions;
							XmlTextReader readerService = WritePersistOptions(persistService);
							if(readerService != null)
							{
								if(!wrapperOpen)
								{
									writer.WriteStartElement(_tagServices);
									wrapperOpen = true;
								}
								writer.WriteStartElement(_tagService);
								writer.WriteAttributeString(Guid, guid.ToString("B"));
								writer.WriteStartElement(_tagPersist);
								writer.WriteNode(readerService, false);
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
						}
					}
					if(wrapperOpen)
						writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();

			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				if(writer != null)
					writer.Close();
			}
		}

        /// <summary>
        /// Reads the options file of an existing project and replays it: it reopens recorded
        /// documents and feeds each Persist block to the document, project, module or service that
        /// owns it. Any exception stops reading at that point and is logged; windows opened so far
        /// stay open. Afterwards it activates the document marked Active, else the shell's active
        /// document, else the project window.
        /// </summary>
        private void ReadUserOptions(IProject project)
        {
            IDocument activeDocument = null;
            if(!project.IsNew)
            {

                string userOptionsPath = project.ProjectPath + _projectOptionsExt;
                if(File.Exists(userOptionsPath))
                {
                    XmlTextReader reader = null;
                    try
                    {
                        string root = Path.GetDirectoryName(project.ProjectPath);
                        reader = new XmlTextReader(userOptionsPath);
                        // No resolver, so no external DTD or entity is fetched while reading.
                        reader.XmlResolver = null;
                        // Skipping whitespace lets each Read land on an element or end tag, which
                        // the tag checks below rely on.
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        reader.MoveToContent();
                        if(reader.Name != _tagOptions)
                            XmlHelper.CheckTag(reader, _tagOptions, false);

                        // A missing attribute gives null, which also fails the comparison and ends
                        // reading.
                        string version = reader.GetAttribute(TagVersion);
                        if(version != _version)
                            throw new Exception(String.Format("Unsupported file version. '{0}' expected, but '{1}' occured.", _version, version));

                        // Each top-level child is handled by name; reaching the Options end tag
                        // ends the loop, and any unknown name throws.
                        while(!reader.EOF && reader.Read())
                        {
                            if(reader.NodeType == XmlNodeType.EndElement)
                                break;

                            if(reader.Name == _tagDocuments)
                            {
                                if(!reader.IsEmptyElement)
                                {
                                    // UI-context updates are held while documents open one after
                                    // another, and resumed in finally even if reading fails.
                                    ServiceManager.CommandBars.SetUIContextChangesSuspense(true);
                                    try
                                    {
                                        while(reader.Read())
                                        {
                                            if(reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                XmlHelper.CheckTag(reader, _tagDocuments, true);
                                                break;
                                            }

                                            // Read before the attributes: a self-closed Document
                                            // has no Persist child and no end tag to check.
                                            bool hasSubNodes = !reader.IsEmptyElement;
                                            XmlHelper.CheckTag(reader, _tagDocument, false);

                                            string moniker = reader.GetAttribute(Moniker);
                                            bool _isDocumentFileBased = DocumentUtils.IsDocumentFileBased(moniker);
                                            if(_isDocumentFileBased)
                                                moniker = FileUtils.EvaluateAbsolutePath(root, moniker);
                                            // A file-based document whose file no longer exists is
                                            // skipped; other monikers are always opened.
                                            if(!_isDocumentFileBased || File.Exists(moniker))
                                            {
                                                string viewType = reader.GetAttribute(ActiveView);

                                                IDocument doc = ServiceManager.Documents.CreateDocument(
                                                                    moniker, 
                                                                    viewType, 
                                                                    System.Guid.Empty
                                                                  , false
                                                                  , null
                                                                  , null
                                                                  );
                                                string activeFlag = reader.GetAttribute(Active);
                                                if(activeFlag != null)
                                                    if(String.Compare(activeFlag, 
                                                        true.ToString(), 
                                                        true) == 0)
                                                        activeDocument = doc;

                                                if(hasSubNodes)
                                                {
                                                    // Moves onto Persist. After LoadProjectOptions, the
                                                    // loop skips forward to the Persist end tag however
                                                    // much the document read, so a reader that stops
                                                    // early does not throw the rest of the file out of
                                                    // step.
                                                    reader.Read();
                                                    if(reader.Name == _tagPersist)
                                                    {
                                                        if(!reader.IsEmptyElement)
                                                        {
                                                            IPersistProjectOptions persistDoc = doc as IPersistProjectOptions;
                                                            if(persistDoc != null)
                                                            {
                                                                persistDoc.LoadProjectOptions(reader);
                                                            }
                                                            while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == _tagPersist))
                                                                reader.Read();
                                                        }
                                                        // Steps past Persist, or past an empty Persist, to
                                                        // the Document end tag checked below.
                                                        reader.Read();
                                                    }
                                                }
                                                // CreateDocument may return null, in which case no
                                                // window is made, though its Persist block is still
                                                // consumed.
                                                if(doc != null)
                                                {
                                                    ServiceManager.Windows.CreateDocumentWindow(doc);
                                                }
                                                if(hasSubNodes)
                                                    XmlHelper.CheckTag(reader, _tagDocument, true);
                                            }
                                            else if(hasSubNodes)
                                            {
                                                // A skipped document with children is read up to its
                                                // end tag, so the next Document starts cleanly.
                                                while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == _tagDocument))
                                                    reader.Read();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        ServiceManager.CommandBars.SetUIContextChangesSuspense(false);
                                    }
                                }
                            }
                            else if(reader.Name == _tagProject)
                            {
                                // The Project section has exactly one Persist child, handled with
                                // the same skip-to-end pattern as documents.
                                reader.Read();
                                XmlHelper.CheckTag(reader, _tagPersist, false);
                                if(!reader.IsEmptyElement)
                                {
                                    IPersistProjectOptions persistProject = project as IPersistProjectOptions;
                                    if(persistProject != null)
                                    {
                                        persistProject.LoadProjectOptions(reader);
                                    }
                                    while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == _tagPersist))
                                        reader.Read();
                                }
                                reader.Read();
                                XmlHelper.CheckTag(reader, _tagProject, true);
                            }
                            else if(reader.Name == _tagModules)
                            {
                                if(!reader.IsEmptyElement)
                                {
                                    while(reader.Read())
                                    {
                                        if(reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            XmlHelper.CheckTag(reader, _tagModules, true);
                                            break;
                                        }
                                        XmlHelper.CheckTag(reader, _tagModule, false);

                                        // A bad GUID is logged and leaves Guid.Empty; the section
                                        // is still consumed, so reading goes on.
                                        string guid = reader.GetAttribute(Guid);
                                        System.Guid moduleId = System.Guid.Empty;
                                        try
                                        {
                                            moduleId = new System.Guid(guid);
                                        }
                                        catch (Exception ex)
                                        {
                                            Tracer.WriteException(ex);
                                        }
                                        IModule module = null;
                                        if(ServiceManager.Modules.IsModuleRegistered(moduleId))
                                        {
                                            // A registered module is loaded here, even if it was
                                            // not loaded before, so it can receive its options.
                                            module = ServiceManager.Modules.LoadModule(moduleId);
                                        }
                                        reader.Read();
                                        XmlHelper.CheckTag(reader, _tagPersist, false);
                                        if(!reader.IsEmptyElement)
                                        {
                                            IPersistProjectOptions persistModule = module as IPersistProjectOptions;
                                            if(persistModule != null)
                                            {
                                                persistModule.LoadProjectOptions(reader);
                                            }
                                            while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == _tagPersist))
                                                reader.Read();
                                        }
                                        reader.Read();
                                        XmlHelper.CheckTag(reader, _tagModule, true);
                                    }
                                }
                            }
                            else if(reader.Name == _tagServices)
                            {
                                if(!reader.IsEmptyElement)
                                {
                                    while(reader.Read())
                                    {
                                        if(reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            XmlHelper.CheckTag(reader, _tagServices, true);
                                            break;
                                        }
                                        XmlHelper.CheckTag(reader, _tagService, false);
                                        
                                        string guid = reader.GetAttribute(Guid);
                                        System.Guid serviceId = System.Guid.Empty;
                                        try
                                        {
                                            serviceId = new System.Guid(guid);
                                        }
                                        catch(Exception ex)
                                        {
                                            Tracer.WriteException(ex);
                                        }
                                        object service = null;
                                        if(ServiceManager.IsServiceRegistered(serviceId))
                                        {
                                            service = ServiceManager.GetService(serviceId);
                                        }
                                        reader.Read();
                                        XmlHelper.CheckTag(reader, _tagPersist, false);
                                        if(!reader.IsEmptyElement)
                                        {
                                            IPersistProjectOptions persistProject = service as IPersistProjectOptions;
                                            if(persistProject != null)
                                            {
                                                persistProject.LoadProjectOptions(reader);
                                            }
                                            while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == _tagPersist))
                                                reader.Read();
                                        }
                                        reader.Read();
                                        XmlHelper.CheckTag(reader, _tagService, true);
                                    }
                                }
                            }
                            else
                                XmlHelper.ThrowUnexpectedTagException(reader);
                        }
                    }
                    catch(Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                    finally
                    {
                        if(reader != null)
                            reader.Close();
                    }
                }
            }
            // With no recorded active document, the shell's current active document is used.
            if(activeDocument == null)
                activeDocument = ServiceManager.Documents.ActiveDocument;
            if(activeDocument != null)
            {
                activeDocument.Window.Activate();
            }
            else
            {
                window.Activate();
            }
        }
        #region PersistProjectOptions
        /// <summary>
        /// Runs SaveProjectOptions into an in-memory XML writer and returns a reader over what it
        /// wrote, positioned at the start, or null. Null means no persister, output shorter than 4
        /// bytes, or an exception, which is logged with the persister's name.
        /// </summary>
        private XmlTextReader WritePersistOptions(IPersistProjectOptions persist)
		{
			if(persist == null)
				return null;
			try
			{
				MemoryStream stream = new MemoryStream();
				XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
				persist.SaveProjectOptions(writer);
				// Flushed rather than closed, since closing the writer would also close the
				// MemoryStream the returned reader reads from.
				writer.Flush();
				writer = null;
				if(stream.Length < 4) // BOM length or less - there are no options
					return null;
				stream.Seek(0, SeekOrigin.Begin);
				return new XmlTextReader(stream);
			}
			catch(Exception ex)
			{
				Tracer.WriteLine(String.Format("Failed to write project options for {0}:", persist));
				Tracer.WriteException(ex);
			}
			return null;
		}
		#endregion

		#region MoveToProject
		/// <summary>
		/// Lists, in project order, the projects that accept a transfer of the document, leaving
		/// out the project its window already belongs to. A null document gives an empty list.
		/// Update and invoke handlers both index into this list, so slot N means the same project
		/// in both.
		/// </summary>
		private IList GetProjectList(IDocument document)
		{
			ArrayList list = new ArrayList(this.projects.Count);
			if(document != null)
			{
				for(int i = 0; i < this.projects.Count; i++) 
				{
					IProject project = this.projects[i];
					if(document.Window == null || document.Window.Hierarchy != project)
						if(project.CanTransferItem(document.Moniker, document))
							list.Add(project);
				}
			}
			return list;
		}
		
		/// <summary>
		/// The submenu shows only for an active document that is not already in a project and has
		/// at least one target; the name is shortened to 40 characters for the caption.
		/// </summary>
		private void UpdateMoveToProjectMenu(ICommand command, ref CommandStatus status, object arg)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			bool visible = doc != null && !(doc.Hierarchy is IProject) && projects.Count > 0 && GetProjectList(doc).Count > 0;
			command.Enabled = command.Visible = visible;
			if(visible)
				command.Text = String.Format(ProjectsSR.MoveToProject, FileUtils.GetShortPath(doc.Name, 40));
		}
		
		/// <summary>
		/// Slot N is shown only while N is below the number of targets; slot 0 reads "&amp;1 name",
		/// so mnemonics count from 1.
		/// </summary>
		private void UpdateMoveToProjectCommand(ICommand command, ref CommandStatus status, object arg)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			int id = (int)moveToProjectItems[command];
			IList list = GetProjectList(doc);
			command.Enabled = command.Visible = id < list.Count;
			if(command.Enabled)
			{
				IProject project = (IProject)list[id];
				command.Text = String.Format("&{0} {1}", id + 1, FileUtils.GetShortPath(project.Name));
				command.ToolTip = project.ProjectPath;
			}
		}

		/// <summary>
		/// Moves the active document into the chosen project, removes its node from the previous
		/// project if it had one, and rebinds the document to the new hierarchy and item. Failures
		/// inside the try block go to HandleException.
		/// </summary>
		private void InvokeMoveToProjectCommand(ICommand command, ref CommandStatus status, object arg)
		{
			IDocument oldDoc = ServiceManager.Documents.ActiveDocument;
			int id = (int)moveToProjectItems[command];
			IList list = GetProjectList(oldDoc);
			IProject projectTo = (IProject)list[id];
			try
			{
				IProject projectFrom = oldDoc.Hierarchy as IProject;
				INode oldNode = (projectFrom == null) ? null : projectFrom.GetItemByMoniker(oldDoc.Moniker, false);
				projectTo.TransferItem(oldDoc.Moniker, oldDoc);
				if(oldNode != null)
					((IHierarchy)projectFrom).DeleteNode(oldNode);
				if(oldDoc != null)
				{
					oldDoc.Hierarchy = projectTo;
					oldDoc.Item = projectTo.GetItemByMoniker(oldDoc.Moniker, false);
				}
			}
			catch(Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}
		#endregion
		
		/// <summary>
		/// Rebuilds the combo with one entry per configuration, selecting the active one by
		/// position, and then appends the Configuration Manager entry. That entry's index therefore
		/// equals the configuration count: with Debug and Release it sits at index 2, which
		/// ProjectCfgCombo tests for.
		/// </summary>
		internal void RefreshConfigurationList(IProject project)
		{
			projectCfgCombo.ClearItems();
			foreach(IProjectConfiguration config in project.Configurations)
			{
				projectCfgCombo.AddItem(config.Name);
				if(config == project.Configurations.ActiveConfiguration)
					projectCfgCombo.SelectedIndex = projectCfgCombo.ItemCount - 1;
			}
			projectCfgCombo.AddItem(ProjectsSR.ConfigurationManagerItem);
		}

		#region Projects on Disk File Changes
		/// <summary>
		/// Factory and path are kept before closing because the old instance is discarded. If the
		/// close is refused nothing else happens. If CreateProject gives null an error is shown and
		/// no project is open for that path.
		/// </summary>
		private void ReloadProject(IProject project)
		{
			System.Guid factoryId = project.FactoryId;
			string projectPath = project.ProjectPath;

			//
			// Close current project
			//
			if(!ServiceManager.UIShell.CloseProject(project, SaveOptions.DiscardChanges))
				return;

			//
			// Create and open new instance
			//
			project = this.CreateProject(factoryId, projectPath, false);
			if(project == null)
			{
				ServiceManager.Messages.ShowError(null, String.Format(ErrorsRes.FileCouldNotBeOpenedAsProject, projectPath));
				return;
			}
			ServiceManager.UIShell.OpenProject(project);
		}

        /// <summary>
        /// Works through dirtyList from the front until it is empty. Each project is first marked
        /// in changedOnDiskList. A modified project offers Save As, Discard (reload), Overwrite
        /// (forced save) or Ignore; Ignore and other results leave it marked, so its next if-dirty
        /// save warns again. An unmodified project only asks whether to reload.
        /// </summary>
        private void OnDiskChangeLoopHandler()
        {
            while(dirtyList.Count > 0)
            {
                IProject project = (IProject)dirtyList[0];
                try
                {
                    if(!changedOnDiskList.Contains(project))
                        changedOnDiskList.Add(project);

                    if(project.Modified == true) // we have modified among the open documents
                    {
                        int res = ServiceManager.Messages.ShowCustomMessage(null,
                                  String.Format(ProjectsSR.ProjectFileConflictChange, project.Name),
                                  ServiceManager.Messages.DefaultCaption,
                                  new string[] {GlossaryRes.SaveAsButton, GlossaryRes.DiscardButton, GlossaryRes.OverwriteButton, GlossaryRes.IgnoreButton},
                                  0, 3, MessageBoxIcon.Exclamation);

                        SaveOptions saveOptions = SaveOptions.DiscardChanges;
                        string moniker = project.ProjectPath;
                        switch(res)
                        {
                            case 0:
                                saveOptions = SaveOptions.SaveProjectAsCopy;
                                // SaveProject receives the project path as the moniker; a
                                // save-as-copy shows its own dialog for the new location.
                                SaveProject(project, ref saveOptions, ref moniker);
                                break;
                            case 1:
                                ReloadProject(project);
                                break;
                            case 2:
                                saveOptions = SaveOptions.ForceProjectSave;
                                SaveProject(project, ref saveOptions, ref moniker);
                                break;
                       }
                    }
                    else if(ServiceManager.Messages.AskQuestionFormatted(
                           null,
                           ProjectsSR.ProjectFileReload,
                           new Object[] { project.Name })
                       )
                        ReloadProject(project);
                }
                catch(Exception ex)
                {
                    // Exceptions are reported per project so the loop carries on with the rest.
                    ServiceManager.HandleException(this, ex);
                }
                // Always removed after handling, which ends the loop. Remove is a no-op if a save
                // or reload has already taken the project off the list.
                dirtyList.Remove(project);
            }
        }

		/// <summary>
		/// Only content changes count. The path is matched against open projects without regard to
		/// case. A project already waiting in dirtyList is not queued again, so repeated
		/// notifications for one file do not stack prompts.
		/// </summary>
		private void OnProjectChangedOnDisk(object sender, FileSystemEventArgs e)
		{
			if(e.ChangeType != WatcherChangeTypes.Changed)
				return;

			IProject project = null;
			foreach(IProject item in projects)
			{
				if(String.Compare(item.ProjectPath, e.FullPath, true) == 0)
				{
					project = item;
					break;
				}
			}
			if(project == null)
				return;

			if(!dirtyList.Contains(project))
			{
				dirtyList.Add(project);
				OnDiskChangeLoopHandler();
			}
		}
		#endregion
		#endregion
		#region Private Command Handlers

		#region MRU Lists Command Handling
		/// <summary>
		/// When a saved project is open, slot 0 is hidden by UpdateMruItemCommand, so the submenu
		/// needs at least two entries; with no project or a new one, one entry is enough.
		/// </summary>
		private void RecentProjectsUpdate(ICommand command, ref CommandStatus status, object arg)
		{
			command.Enabled = mruList.ItemList.Count > (CurrentProject == null || CurrentProject.IsNew ? 0 : 1);
		}
        private void UpdateMruItemCommand(ICommand command, ref CommandStatus status, object arg)
		{
			// Slots beyond the list length are hidden; slot 0 is hidden only while a saved project
			// is current.
			int id = (int)mruItems[command];
			if(id >= mruList.ItemList.Count)
			{
				command.Enabled = false;
				command.Visible = false;
			}
			else
			{
				string path = mruList.ItemList[id];
				command.Enabled = true;
				command.Visible = CurrentProject == null || id != 0 || CurrentProject.IsNew;
				command.ToolTip = path;
				// Caption is "&N path", numbered from 1, with the path passed through
				// DuplicateMnemonicChar and shortened by GetShortPath.
				command.Text = String.Format("&{0} {1}", id + 1, FileUtils.GetShortPath(FileUtils.DuplicateMnemonicChar(path)));
			}
		}

		/// <summary>
		/// A missing file is not opened; the user may remove its entry from the list instead.
		/// </summary>
		private void OpenMruItem(ICommand command, ref CommandStatus status, object arg)
		{
			int id = (int)mruItems[command];
			string path = mruList.ItemList[id];
			if(!File.Exists(path))
			{
				if(ServiceManager.Messages.AskQuestionFormatted(
						null,
						ProjectsSR.InvalidRecentProject,
						new Object[] { path })
					)
				{
					mruList.RemoveItem(path);
				}
			}
			else
				ServiceManager.UIShell.OpenProject(path);
		}

		/// <summary>
		/// Writes the whole list to the "Recent Projects" value under the "MRU Lists" key on every
		/// change, creating the key if needed; a failure to open it is only logged.
		/// </summary>
		private void MruListChanged(object sender, EventArgs e)
		{
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists" + "\\");
			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if(key != null)
			{
				try
				{
					mruList.SaveToRegistry(key, "Recent Projects");
				}
				finally
				{
					key.Close();
				}
			}
		}

		/// <summary>
		/// Acts only on an empty category, the value the Initialize subscription always passes; it
		/// reloads the configured MRU item count.
		/// </summary>
		private void OptionsChanged(string category)
		{
            if (category == String.Empty)
            {
                if (ServiceManager.Shell.IdeType == "STUDIO")
                    mruList.MaxCount = (int)ServiceManager.Options.GetValue("Shell", "MruItemsCount");
            }
		}
		#endregion
		#region Config Manager Command Handling
		/// <summary>
		/// Enabled for one current project while the project update manager is not busy; the status
		/// is reported as supported.
		/// </summary>
		private void UpdateProjectCfgCombo(ICommand command, ref CommandStatus status, object arg)
		{
			command.Enabled = CurrentProject != null && !((IProjectUpdateManager)ServiceManager.GetService(typeof(IProjectUpdateManager))).IsBusy;
			status = CommandStatus.Supported;
		}

		private void ConfigurationManager(ICommand command, ref CommandStatus status, object arg)
		{
			IProject project = CurrentProject;
			// ORed in so an unedited dialog never clears a modified flag the project already had.
			project.Modified |= ConfigurationManagerForm.EditCfgs(project.Configurations);
			RefreshConfigurationList(project);
		}

		/// <summary>
		/// Picking the trailing entry, whose index equals the configuration count, opens the
		/// Configuration Manager. Before the dialog opens, the combo is pointed back at the active
		/// configuration so it does not stay on that entry. Any other index selects the
		/// configuration at the same position, relying on the order RefreshConfigurationList built.
		/// </summary>
		private void ProjectCfgCombo(ICommand command, ref CommandStatus status, object arg)
		{
			IProject project = CurrentProject;
			if(projectCfgCombo.SelectedIndex == project.Configurations.ConfigurationCount) // Configuration Manager
			{
				if(project.Configurations.ActiveConfiguration != null)
				{
					for(int i = 0; i < projectCfgCombo.ItemCount; i++)
						if(projectCfgCombo[i] == project.Configurations.ActiveConfiguration.Name)
						{
							projectCfgCombo.SelectedIndex = i;
							break;
						}
				}
				project.Modified |= ConfigurationManagerForm.EditCfgs(project.Configurations);
				RefreshConfigurationList(project);
			}
			else
				project.Configurations.ActiveConfiguration = project.Configurations[projectCfgCombo.SelectedIndex];
			status = CommandStatus.Supported;
		}

		#endregion
		
		#region Project Management Command Handling

		private void OpenProjectCommand(ICommand command, ref CommandStatus status, object arg)
		{
			string path = ShowOpenProjectDialog();
			if(!String.IsNullOrEmpty(path))
				ServiceManager.UIShell.OpenProject(path);
		}

		private void CloseProjectCommand(ICommand command, ref CommandStatus status, object arg)
		{
			// Passes null instead of a specific project to the shell's CloseProject.
			ServiceManager.UIShell.CloseProject(null, SaveOptions.SaveProjectIfDirty);
		}

		private void UpdateCloseProjectCommand(ICommand command, ref CommandStatus status, object arg)
		{
			command.Enabled = this.Projects.Count > 0;
			// Shown when invoked with no argument or on a project item.
			command.Visible = arg == null || arg is IProjectItem;
		}
		/// <summary>
		/// Asks the current project first. If the project does not know the Project group, the
		/// command is retried in the Standard group through StandardGroupCommand. If the result is
		/// still NotSupported, or there is no current project, the project tree view decides.
		/// </summary>
		private void UpdateProjectUICommand(ICommand command, ref CommandStatus status, object arg)
		{
			status = CommandStatus.NotSupported;
			ICommandTarget target = CurrentProject as ICommandTarget;
			if(target != null)
			{
				status = target.UpdateCommand(command, arg);
				if(status == CommandStatus.UnknownGroup)
					status = target.UpdateCommand(new StandardGroupCommand(command), arg);
			}
			if(status == CommandStatus.NotSupported)
			{
				HostControl control = Window.HostedControl as HostControl;
				status = control.ProjectTreeView.UpdateCommand(command, arg);
			}
		}

		/// <summary>
		/// Same routing as UpdateProjectUICommand, but status is not reset, so with no current
		/// project the tree view is asked only if the incoming status is already NotSupported.
		/// </summary>
		void InvokeProjectUICommand(ICommand command, ref CommandStatus status, object arg)
		{
			ICommandTarget target = CurrentProject as ICommandTarget;
			if(target != null)
			{
				status = target.InvokeCommand(command, arg);
				if(status == CommandStatus.UnknownGroup)
					status = target.InvokeCommand(new StandardGroupCommand(command), arg);
			}
			if(status == CommandStatus.NotSupported)
			{
				HostControl control = Window.HostedControl as HostControl;
				status = control.ProjectTreeView.InvokeCommand(command, arg);
			}
		}
		#endregion
		#endregion

		/// <summary>A project command as a project that knows no Project group (023's, which registers its project commands
		/// in the Standard group) is handed it: the same command, in the Standard group.</summary>
		private sealed class StandardGroupCommand : ICommand
		{
			/// <summary>
			/// Every member forwards to this command except Group.
			/// </summary>
			private readonly ICommand command;
			public StandardGroupCommand(ICommand command) { this.command = command; }
			public string Name { get { return command.Name; } }
			/// <summary>
			/// Setters write through, so text and state set by the project's update handler reach
			/// the real command.
			/// </summary>
			public string Text { get { return command.Text; } set { command.Text = value; } }
			public string ToolTip { get { return command.ToolTip; } set { command.ToolTip = value; } }
			public string Category { get { return command.Category; } }
			/// <summary>
			/// The only value that differs from the wrapped command.
			/// </summary>
			public string Group { get { return "Standard"; } }
			public bool Enabled { get { return command.Enabled; } set { command.Enabled = value; } }
			public bool Checked { get { return command.Checked; } set { command.Checked = value; } }
			public bool Visible { get { return command.Visible; } set { command.Visible = value; } }
			public int ImageId { get { return command.ImageId; } }
			public CommandBarControlTable Controls { get { return command.Controls; } }
			public System.Drawing.Image Icon { get { return command.Icon; } }
			public CommandFlags Flags { get { return command.Flags; } }
		}
	}
}
