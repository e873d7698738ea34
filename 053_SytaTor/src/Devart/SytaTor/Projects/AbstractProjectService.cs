using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Devart.SytaTor.Projects
{
	/// <summary>
	/// The shell's project service without its user interface: the open projects, the registered
	/// project factories and the project events. ProjectService adds the dialogs, the user options
	/// and the commands.
	/// </summary>
	public abstract class AbstractProjectService : IProjectService
	{
		protected ProjectCollection projects = new ProjectCollection();
		/// <summary>The registered factories, as ProjectFactoryInfo by the factory's provider id.</summary>
		protected Hashtable projectFactories = new Hashtable();
		/// <summary>The project manager tool window.</summary>
		protected IToolWindow window;

		protected AbstractProjectService()
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
			window = ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId);
		}

		public virtual IProject CurrentProject
		{
			get { return projects.Count > 0 ? projects[0] : null; }
		}

		public IProjectCollection Projects
		{
			get { return projects; }
		}

		public IToolWindow Window
		{
			get { return window; }
		}

		public abstract bool AddProject(IProject project);
		public abstract bool RemoveProject(IProject project);
		public abstract bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
		public abstract bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
		public abstract void OnWorkspaceSaved();
		public abstract void OnProjectItemChanged(IProject project, INode item, string prevMoniker);
		/// <summary>A path for a new project of the factory.</summary>
		protected abstract string GenerateProjectPath(Guid factoryId);

		public void RegisterProjectFactory(IProjectFactory factory)
		{
			projectFactories[factory.Provider] = new ProjectFactoryInfo(factory);
		}

		public bool IsProjectTypeSupported(string extension)
		{
			return FindFactory(extension) != null;
		}

		public IProject CreateProject(Guid providerId)
		{
			return CreateProject(providerId, null, true);
		}

		/// <summary>
		/// Guid.Empty takes the factory of the file's extension; a new project without a path gets
		/// one from GenerateProjectPath. Null when no factory fits.
		/// </summary>
		public IProject CreateProject(Guid factoryId, string path, bool createNew)
		{
			ProjectFactoryInfo info = factoryId == Guid.Empty ? FindFactory(Path.GetExtension(path))
				: projectFactories[factoryId] as ProjectFactoryInfo;
			if (info == null)
				return null;
			if (createNew && string.IsNullOrEmpty(path))
				path = GenerateProjectPath(info.Factory.Provider);
			return info.Factory.CreateProject(path, createNew);
		}

		public void OpenProject(string projectPath)
		{
			IProject project = CreateProject(Guid.Empty, projectPath, false);
			if (project != null)
				AddProject(project);
		}

		public void OpenProject(IProject project)
		{
			AddProject(project);
		}

		public bool SaveProject(IProject project, ProjectSaveMode saveMode)
		{
			SaveOptions options = SaveOptions.Default;
			string moniker = null;
			return PreSaveProject(project, ref options, ref moniker) && SaveProject(project, ref options, ref moniker);
		}

		public virtual void Unload()
		{
		}

		public event ProjectEventHandler ProjectAdded;
		public event ProjectEventHandler ProjectRemoved;
		public event ProjectEventHandler CurrentProjectChanged;
		public event ProjectClosingEventHandler ProjectClosing;

		protected virtual void OnProjectAdded(IProject project)
		{
			if (ProjectAdded != null)
				ProjectAdded(project);
		}

		protected virtual void OnProjectRemoved(IProject project)
		{
			if (ProjectRemoved != null)
				ProjectRemoved(project);
			// The current project is now the one left open, if any (the Object View shows a project).
			if (CurrentProject != null)
				OnCurrentProjectChanged(CurrentProject);
		}

		protected virtual void OnCurrentProjectChanged(IProject project)
		{
			if (CurrentProjectChanged != null)
				CurrentProjectChanged(project);
		}

		protected virtual void OnProjectSaved(IProject project)
		{
		}

		/// <summary>True when a handler cancelled the closing of the project (null: of all projects).</summary>
		protected virtual bool OnProjectClosing(IProject project)
		{
			bool cancel = false;
			if (ProjectClosing != null)
				ProjectClosing(project, ref cancel);
			return cancel;
		}

		/// <summary>The open-file filter of every registered factory, with all of them first.</summary>
		protected string GetOpenDialogFilter()
		{
			StringBuilder all = new StringBuilder();
			StringBuilder filter = new StringBuilder();
			foreach (ProjectFactoryInfo info in projectFactories.Values)
			{
				foreach (string extension in info.Extensions)
					all.Append(all.Length > 0 ? ";" : "").Append("*.").Append(extension);
				foreach (string item in info.DialogFilters)
					filter.Append("|").Append(item);
			}
			if (all.Length == 0)
				return GlossaryRes.AnyFileFilter;
			return GlossaryRes.Project + " (" + all + ")|" + all + filter + "|" + GlossaryRes.AnyFileFilter;
		}

		protected bool IsProjectOpened(IProject project)
		{
			return projects.Contains(project);
		}

		private ProjectFactoryInfo FindFactory(string extension)
		{
			extension = (extension ?? string.Empty).TrimStart('.');
			foreach (ProjectFactoryInfo info in projectFactories.Values)
				if (Array.IndexOf(info.Extensions, extension.ToLowerInvariant()) >= 0)
					return info;
			return null;
		}
	}

	/// <summary>
	/// A registered project factory with its file extensions and file-dialog filters.
	/// </summary>
	public sealed class ProjectFactoryInfo
	{
		private readonly IProjectFactory factory;

		public ProjectFactoryInfo(IProjectFactory factory)
		{
			this.factory = factory;
		}

		public IProjectFactory Factory
		{
			get { return factory; }
		}

		/// <summary>The extensions without the dot, in lower case.</summary>
		public string[] Extensions
		{
			get { return new string[] { factory.Extension.TrimStart('.').ToLowerInvariant() }; }
		}

		public string[] DialogFilters
		{
			get { return new string[] { factory.Filter }; }
		}
	}

	public sealed class ProjectCollection : CollectionBase, IProjectCollection
	{
		public IProject this[int index]
		{
			get { return (IProject)List[index]; }
		}

		public void Add(IProject project)
		{
			List.Add(project);
		}

		public void Remove(IProject project)
		{
			List.Remove(project);
		}

		public bool Contains(IProject project)
		{
			return List.Contains(project);
		}

		public int Length
		{
			get { return Count; }
		}
	}
}
