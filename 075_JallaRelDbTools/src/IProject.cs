using System;
using System.Xml;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A database project: a hierarchy of folders, files and linked database objects, kept in a
	/// project file.
	/// </summary>
	public interface IProject : IHierarchy
	{
		IProjectFactory Factory { get; }
		IDataConnection Connection { get; set; }
		string Name { get; }
		/// <summary>The project file; the new-project wizard sets it from the chosen name and location.</summary>
		string ProjectPath { get; set; }
		bool IsNew { get; }
		bool Modified { get; set; }
		IDbCompletionRepository Repository { get; }

		INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew);
		void AddDbObjectLink(object dbObjectLink);
		INode GetFileByMoniker(string moniker, bool useShortName);
		IProjectView CreateViewHierarchy();
		bool OnSave(ProjectSaveMode saveMode);
		void OnClose();
		void SaveOptions(XmlTextWriter writer);
		bool LoadOptions(XmlTextReader reader);

		/// <summary>Id of the factory that created the project.</summary>
		Guid FactoryId { get; }
		/// <summary>Whether the project may not change now (for example while it is being built).</summary>
		bool IsLocked { get; }
		IProjectConfigurationProvider Configurations { get; }

		INode GetItemByMoniker(string moniker, bool useShortName);
		/// <summary>Whether a document of another project may move into this one.</summary>
		bool CanTransferItem(string moniker, IDocument document);
		void TransferItem(string moniker, IDocument document);
		void Save(string projectPath);
		void Close();
		/// <summary>Keeps the project from changing (during a build) until Unlock.</summary>
		void Lock();
		void Unlock();

		/// <summary>Raised after the project's files were parsed again.</summary>
		event EventHandler Reparsed;
	}

	/// <summary>
	/// The object view of a project: its database objects as a hierarchy.
	/// </summary>
	public interface IProjectView : IHierarchy
	{
		IProject Project { get; }
		bool AllowRefresh { get; }

		/// <summary>A hierarchy of the objects whose names match the pattern.</summary>
		IHierarchy Search(string pattern);
	}

	/// <summary>
	/// Creates projects of one provider from project files with its extension.
	/// </summary>
	public interface IProjectFactory
	{
		Guid Provider { get; }
		string Extension { get; }
		/// <summary>File dialog filter for the project files.</summary>
		string Filter { get; }

		/// <summary>A new project at fileName (isNew), or the one its file holds.</summary>
		IProject CreateProject(string fileName, bool isNew);
	}

	/// <summary>
	/// Opens, saves and closes projects.
	/// </summary>
	[System.Runtime.InteropServices.Guid("50361753-6461-4050-AE26-CFAB68874BAA")]
	public interface IProjectService : IService
	{
		IProject CurrentProject { get; }
		IProjectCollection Projects { get; }
		IToolWindow Window { get; }

		void RegisterProjectFactory(IProjectFactory factory);
		bool IsProjectTypeSupported(string extension);
		IProject CreateProject(Guid providerId);
		void OpenProject(string projectPath);
		void OpenProject(IProject project);
		bool SaveProject(IProject project, ProjectSaveMode saveMode);

		/// <summary>Creates the project of the factory (Guid.Empty: the one that takes the file's extension) for path.</summary>
		IProject CreateProject(Guid factoryId, string path, bool createNew);
		bool AddProject(IProject project);
		/// <summary>Closes the project (null: every project); false when the closing was cancelled.</summary>
		bool RemoveProject(IProject project);
		/// <summary>Asks for the file of a new project; newMoniker receives the path to save to.</summary>
		bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
		bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker);
		void OnWorkspaceSaved();
		/// <summary>Tells the service that an item of the project (null: the project itself) was renamed from prevMoniker.</summary>
		void OnProjectItemChanged(IProject project, INode item, string prevMoniker);

		event ProjectEventHandler ProjectAdded;
		event ProjectEventHandler ProjectRemoved;
		event ProjectEventHandler CurrentProjectChanged;
		/// <summary>Raised before a project closes; a handler may cancel the closing.</summary>
		event ProjectClosingEventHandler ProjectClosing;
	}

	/// <summary>
	/// An item of a project: a file, a folder, a connection or a linked object.
	/// </summary>
	public interface IProjectItem
	{
		IProject Project { get; }
		string Type { get; }

		object GetProperty(string propertyName);
	}
}
