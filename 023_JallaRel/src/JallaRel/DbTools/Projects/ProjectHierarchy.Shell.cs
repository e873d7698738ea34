using System;
using System.Collections;
using System.IO;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// The members the shell's project service (053) calls on a project: its factory's id, the
	/// lock during a build, the configurations, saving to a path, closing, and moving a document's
	/// file into the project. Written from those callers.
	/// </summary>
	internal abstract partial class ProjectHierarchy
	{
		private int locks;
		private ProjectConfigurations configurations;

		public Guid FactoryId
		{
			get { return factory.Provider; }
		}

		public bool IsLocked
		{
			get { return locks > 0 || deploying; }
		}

		public void Lock()
		{
			locks++;
		}

		public void Unlock()
		{
			if (locks > 0)
				locks--;
		}

		bool IProject.Modified
		{
			get { return modified; }
			set { modified = value; }
		}

		public IProjectConfigurationProvider Configurations
		{
			get
			{
				if (configurations == null)
					configurations = new ProjectConfigurations(this);
				return configurations;
			}
		}

		public INode GetItemByMoniker(string moniker, bool useShortName)
		{
			return GetFileByMoniker(moniker, useShortName);
		}

		/// <summary>A file of another project may come in when it is on disk, not in this project yet, and the project is not locked.</summary>
		public bool CanTransferItem(string moniker, IDocument document)
		{
			return !IsLocked && File.Exists(moniker) && GetFileByMoniker(moniker, false) == null;
		}

		public void TransferItem(string moniker, IDocument document)
		{
			ProjectFile file = projectNode.AddFileItem(moniker);
			if (document != null)
				document.Item = file;
		}

		/// <summary>
		/// Writes the project file at projectPath (a new project takes that path); a failed write
		/// (shown by OnSave) aborts the save.
		/// </summary>
		public void Save(string projectPath)
		{
			if (!String.IsNullOrEmpty(projectPath) && projectPath != ProjectPath)
				ProjectPath = projectPath;
			string folder = Path.GetDirectoryName(Path.GetFullPath(ProjectPath));
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);
			if (!OnSave(ProjectSaveMode.Silent))
				throw new OperationAbortedException();
		}

		public void Close()
		{
			OnClose();
		}

		/// <summary>
		/// The connection a project file names: the open connection of that name and provider, else
		/// a new one of the provider on the stored connection string, added to the connections.
		/// </summary>
		private static IDataConnection GetConnection(Guid provider, string connectionString, string name)
		{
			foreach (IDataConnection connection in ServiceManager.Connections)
				if (connection.Name == name && connection.Provider == provider)
					return connection;
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[provider].CreateObject("DataConnectionSupport");
			support.ConnectionString = connectionString;
			IDataConnection added = ServiceManager.Connections.AddConnection(support);
			added.Name = name;
			return added;
		}
	}

	/// <summary>
	/// The named configurations of a database project, one of them active. A database project
	/// builds nothing: its configurations run no operation.
	/// </summary>
	internal class ProjectConfigurations : IProjectConfigurationProvider, ICloneable
	{
		private readonly IProject project;
		private ArrayList list = new ArrayList();
		private IProjectConfiguration active;

		public ProjectConfigurations(IProject project)
		{
			this.project = project;
		}

		public IProjectConfiguration this[int index]
		{
			get { return (IProjectConfiguration)list[index]; }
		}

		public int ConfigurationCount
		{
			get { return list.Count; }
		}

		public IProjectConfiguration ActiveConfiguration
		{
			get { return active; }
			set { active = value; }
		}

		public IProjectConfiguration FindConfiguration(string name)
		{
			foreach (IProjectConfiguration configuration in list)
				if (String.Compare(configuration.Name, name, true) == 0)
					return configuration;
			return null;
		}

		public IProjectConfiguration AddConfiguration(string name, IProjectConfiguration template)
		{
			IProjectConfiguration configuration = new Configuration(name, project);
			list.Add(configuration);
			if (active == null)
				active = configuration;
			return configuration;
		}

		public void RemoveConfiguration(IProjectConfiguration configuration)
		{
			list.Remove(configuration);
			if (active == configuration)
				active = list.Count > 0 ? (IProjectConfiguration)list[0] : null;
		}

		public void Reload(IProjectConfigurationProvider source)
		{
			ProjectConfigurations other = (ProjectConfigurations)source;
			list = new ArrayList(other.list);
			active = other.active;
		}

		public object Clone()
		{
			ProjectConfigurations copy = new ProjectConfigurations(project);
			copy.Reload(this);
			return copy;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		private class Configuration : IProjectConfiguration
		{
			private readonly IProject project;

			public Configuration(string name, IProject project)
			{
				Name = name;
				this.project = project;
			}

			public string Name { get; set; }

			public IProject Project
			{
				get { return project; }
			}

			public void BeforePerformOperation(ProjectUpdateOperation operation, ProjectUpdateSettings settings, ref bool cancel)
			{
			}

			public ProjectUpdateResult PerformOperation(ProjectUpdateOperation operation, IProjectUpdateFeedback feedback, ProjectUpdateSettings settings)
			{
				return ProjectUpdateResult.Skipped;
			}

			public void AfterPerformOperation(ProjectUpdateOperation operation, ProjectUpdateSettings settings, ProjectUpdateResult result)
			{
			}

			public void CancelOperation()
			{
			}

			public bool SupportsOperation(ProjectUpdateOperation operation, ref bool needToClean)
			{
				return false;
			}
		}
	}
}
