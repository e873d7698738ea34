using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The program that hosts the tools: where its settings live and which product it is.
	/// </summary>
	[System.Runtime.InteropServices.Guid("CE7E37D5-60D4-4363-AA0F-7E33D2B0C7C4")]
	public interface IShellService
	{
		/// <summary>Registry path of the product's settings, ending with a backslash.</summary>
		string RegistryRoot { get; }
		/// <summary>Kind of host ("VS" inside Visual Studio, "STUDIO" for the standalone shell).</summary>
		string IdeType { get; }
		IProductInfo ProductInfo { get; }
	}

	/// <summary>
	/// Names and addresses of the product.
	/// </summary>
	public interface IProductInfo
	{
		string ProductName { get; }
		/// <summary>The language of the product's texts, as a Windows language id (1033 English).</summary>
		int Language { get; }
		string WebAddress { get; }
		string CompanyWebSite { get; }
		string Email { get; }
		string Forum { get; }

		/// <summary>Checks the trial period; days is the number of days left from which the user is warned.</summary>
		void CheckTrial(int days);
	}

	/// <summary>
	/// How a project is saved or closed.
	/// </summary>
	[Flags]
	public enum SaveOptions
	{
		None = 0,
		SaveIfDirty = 1,
		SaveProjectIfDirty = 2,
		ForceProjectSave = 4,
		Force = 8,
		SaveAs = 16,
		SaveProjectAsCopy = 32,
		DiscardChanges = 64,
		NoSave = 128,
		AddToWorkspace = 256,
		Default = SaveIfDirty | SaveProjectIfDirty
	}

	/// <summary>
	/// The user-interface actions of the shell that other parts start: opening editors and
	/// projects, saving and closing projects.
	/// </summary>
	[System.Runtime.InteropServices.Guid("4A733FE1-8561-49F9-8403-ADC8DBE2CE96")]
	public interface IUIShellService
	{
		/// <summary>Opens (or activates) the document at moniker in the given view.</summary>
		IDocumentWindow OpenEditor(string moniker, string view, Guid provider, IHierarchy hierarchy, INode item);
		void OpenProject(string projectPath);
		void OpenProject(IProject project);
		/// <summary>Returns false when the user cancelled.</summary>
		bool SaveProject(IProject project, SaveOptions options);
		/// <summary>Closes the project (null: the current one); returns false when the user cancelled.</summary>
		bool CloseProject(IProject project, SaveOptions options);
		void ShowNewItemDialog(IProject project, INode folder, string fileName);
	}

	public delegate void ProjectEventHandler(IProject project);

	public delegate void ProjectClosingEventHandler(IProject project, ref bool cancel);
}
