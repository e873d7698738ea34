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
		string ProjectPath { get; }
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

		IProject CreateProject(string fileName, bool openInPlace);
	}

	/// <summary>
	/// Opens, saves and closes projects.
	/// </summary>
	[System.Runtime.InteropServices.Guid("50361753-6461-4050-AE26-CFAB68874BAA")]
	public interface IProjectService : IService
	{
		IProject CurrentProject { get; }
		IProject[] Projects { get; }
		IWindow Window { get; }

		void RegisterProjectFactory(IProjectFactory factory);
		bool IsProjectTypeSupported(string extension);
		IProject CreateProject(Guid providerId);
		void OpenProject(string projectPath);
		void OpenProject(IProject project);
		bool SaveProject(IProject project, ProjectSaveMode saveMode);

		event EventHandler ProjectAdded;
		event EventHandler ProjectRemoved;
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
