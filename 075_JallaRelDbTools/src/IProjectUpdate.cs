using System;
using System.Collections;
using System.Xml;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The open projects.
	/// </summary>
	public interface IProjectCollection : ICollection
	{
		IProject this[int index] { get; }
		/// <summary>The number of projects (the explorer nodes' name for Count).</summary>
		int Length { get; }

		void Add(IProject project);
		void Remove(IProject project);
	}

	/// <summary>
	/// A named set of build and deploy settings of a project.
	/// </summary>
	public interface IProjectConfiguration
	{
		string Name { get; set; }
		IProject Project { get; }

		/// <summary>Called before the operation runs; a configuration may cancel it.</summary>
		void BeforePerformOperation(ProjectUpdateOperation operation, ProjectUpdateSettings settings, ref bool cancel);
		/// <summary>Runs the operation (off the user-interface thread), reporting through feedback.</summary>
		ProjectUpdateResult PerformOperation(ProjectUpdateOperation operation, IProjectUpdateFeedback feedback, ProjectUpdateSettings settings);
		void AfterPerformOperation(ProjectUpdateOperation operation, ProjectUpdateSettings settings, ProjectUpdateResult result);
		void CancelOperation();

		/// <summary>Whether the configuration can run the operation; needToClean tells whether a clean must come first.</summary>
		bool SupportsOperation(ProjectUpdateOperation operation, ref bool needToClean);
	}

	/// <summary>
	/// The configurations of a project, one of them active.
	/// </summary>
	public interface IProjectConfigurationProvider : IEnumerable
	{
		IProjectConfiguration this[int index] { get; }
		int ConfigurationCount { get; }
		IProjectConfiguration ActiveConfiguration { get; set; }

		IProjectConfiguration FindConfiguration(string name);
		/// <summary>Adds a configuration, copying the settings of template (null: defaults).</summary>
		IProjectConfiguration AddConfiguration(string name, IProjectConfiguration template);
		void RemoveConfiguration(IProjectConfiguration configuration);
		/// <summary>Takes over the configurations of another provider (an edited copy).</summary>
		void Reload(IProjectConfigurationProvider source);
	}

	/// <summary>
	/// An object that keeps settings of its own in the project's options file.
	/// </summary>
	public interface IPersistProjectOptions
	{
		bool SaveProjectOptions(XmlTextWriter writer);
		bool LoadProjectOptions(XmlTextReader reader);
	}

	public enum ProjectUpdateOperation
	{
		None,
		Build,
		Deploy
	}

	public enum ProjectUpdateResult
	{
		None,
		Succeeded,
		UpToDate,
		Skipped,
		Failed,
		Canceled
	}

	/// <summary>
	/// How a build or deploy runs.
	/// </summary>
	[Flags]
	public enum ProjectUpdateSettings
	{
		Default = 0
	}

	public class ProjectUpdateStartingEventArgs : EventArgs
	{
		private IProject project;
		private IProjectConfiguration configuration;
		private ProjectUpdateOperation operation;
		private ProjectUpdateSettings settings;
		private bool cancel;

		/// <summary>project and configuration are null for the notice that starts a whole batch.</summary>
		public ProjectUpdateStartingEventArgs(IProject project, IProjectConfiguration configuration,
			ProjectUpdateOperation operation, ProjectUpdateSettings settings)
		{
			this.project = project;
			this.configuration = configuration;
			this.operation = operation;
			this.settings = settings;
		}

		public IProject Project { get { return project; } }
		public IProjectConfiguration Configuration { get { return configuration; } }
		public ProjectUpdateOperation Operation { get { return operation; } }
		public ProjectUpdateSettings Settings { get { return settings; } }
		/// <summary>Set by a handler to stop the update.</summary>
		public bool Cancel { get { return cancel; } set { cancel = value; } }
	}

	public class ProjectUpdateDoneEventArgs : EventArgs
	{
		private IProject project;
		private IProjectConfiguration configuration;
		private ProjectUpdateOperation operation;
		private ProjectUpdateResult result;

		public ProjectUpdateDoneEventArgs(IProject project, IProjectConfiguration configuration,
			ProjectUpdateOperation operation, ProjectUpdateResult result)
		{
			this.project = project;
			this.configuration = configuration;
			this.operation = operation;
			this.result = result;
		}

		public IProject Project { get { return project; } }
		public IProjectConfiguration Configuration { get { return configuration; } }
		public ProjectUpdateOperation Operation { get { return operation; } }
		public ProjectUpdateResult Result { get { return result; } }
	}

	public delegate void ProjectUpdateStartingEventHandler(object sender, ProjectUpdateStartingEventArgs e);

	public delegate void ProjectUpdateDoneEventHandler(object sender, ProjectUpdateDoneEventArgs e);

	/// <summary>
	/// Builds and deploys projects, one at a time.
	/// </summary>
	[System.Runtime.InteropServices.Guid("3D6F1C2E-8B47-4E5A-9C1D-2F7A6B0E4C91")]
	public interface IProjectUpdateManager
	{
		bool IsBusy { get; }
		bool CanCancelProjectUpdate { get; }
		ProjectUpdateOperation ExecutingOperation { get; }

		/// <summary>Runs the operation on the project (null: every open project) in the named configuration (null: the active one).</summary>
		void StartUpdateProject(IProject project, string configurationName, ProjectUpdateOperation operation, ProjectUpdateSettings updateSettings);
		void CancelUpdateProject();
		void ShowConfigurationDialog();

		event ProjectUpdateStartingEventHandler UpdateStarting;
		event ProjectUpdateDoneEventHandler UpdateDone;
	}

	/// <summary>
	/// What a running update reports back to the one who started it.
	/// </summary>
	public interface IProjectUpdateFeedback
	{
		bool CancelRequested { get; }

		void ShowProgress(int progress);
	}
}
