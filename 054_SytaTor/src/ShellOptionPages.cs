using System;
using System.Runtime.InteropServices;

using Devart.SytaTor;
using Devart.SytaTor.App;

/// <summary>
/// The shell's own pages of Tools > Options. The options dialog creates a page through the module
/// that registered it, so the shell registers itself as this module; its groups ("Document",
/// "Shell", "DataEditor" ...) are made by the options service from the shell's OptionGroup classes.
/// </summary>
[Guid("777E6013-3BB2-4DA3-835D-9D856D58058F")]
internal sealed class ShellOptionPages : IModule, IOptionProvider
{
	/// <summary>Folder, id, caption and class of each page.</summary>
	private static readonly object[][] pages =
	{
		new object[] { ConfigRes.OptionId_EnvironmentFolder, "EnvGeneral", "General", typeof(AppEnvGeneralOptions) },
		new object[] { ConfigRes.OptionId_EnvironmentFolder, "EnvDocuments", "Documents", typeof(EnvGeneralOptions) },
		new object[] { ConfigRes.OptionId_EnvironmentFolder, "EnvOutput", "Output", typeof(EnvOutputOptions) },
		new object[] { "TextEditor", "TextEditorAdvanced", "Advanced", typeof(TextEditorAdvancedOptions) },
		new object[] { "TextEditor", "TextEditorCompletion", "Code Completion", typeof(TextEditorCompletionOptions) },
		new object[] { ConfigRes.OptionId_DataEditorFolder, "DataEditorGeneral", "General", typeof(DataEditorGeneralOptions) },
		new object[] { ConfigRes.OptionId_DataEditorFolder, "DataEditorColors", "Colors", typeof(DataEditorColorsOptions) },
		new object[] { ConfigRes.OptionId_DataEditorFolder, "DataEditorFormat", "Format", typeof(DataEditorFormatOptions) },
		new object[] { ConfigRes.OptionId_DataEditorFolder, "DataEditorPrint", "Print", typeof(DataEditorPrintOptions) },
		new object[] { ConfigRes.OptionId_DbExplorerFolder, "DbExplorerGeneral", "General", typeof(DbExplorerGeneralOptions) },
		new object[] { "SchemaComparer", "SchemaComparerGeneral", "General", typeof(SchemaComparerGeneralOptions) },
	};

	/// <summary>Id and caption of each folder (a heading, with no page of its own) that the pages go in.</summary>
	private static readonly string[][] folders =
	{
		new string[] { ConfigRes.OptionId_EnvironmentFolder, "Environment" },
		new string[] { "TextEditor", "Text Editor" },
		new string[] { ConfigRes.OptionId_DataEditorFolder, "Data Editor" },
		new string[] { ConfigRes.OptionId_DbExplorerFolder, "Database Explorer" },
		new string[] { "SchemaComparer", "Schema Comparer" },
		new string[] { ConfigRes.OptionId_Databases, "Databases" },
	};

	/// <summary>Registers the shell as a module and its folders and pages with the options service.</summary>
	public static void Register()
	{
		ShellOptionPages module = new ShellOptionPages();
		ServiceManager.Modules.RegisterModule(module.Info, module);
		foreach (string[] folder in folders)
			ServiceManager.Options.RegisterOptionPage(Guid.Empty, null, folder[0], folder[1], null, -1);
		for (int i = 0; i < pages.Length; i++)
			ServiceManager.Options.RegisterOptionPage(module.Info.Id, (string)pages[i][0], (string)pages[i][1], (string)pages[i][2], null, i * 10);
	}

	public ModuleInfo Info
	{
		get
		{
			ModuleInfo info = new ModuleInfo();
			info.Id = typeof(ShellOptionPages).GUID;
			info.Name = "Shell";
			info.AssemblyFile = typeof(ShellOptionPages).Assembly.GetName().Name;
			info.ClassName = typeof(ShellOptionPages).FullName;
			return info;
		}
	}

	public IOptionPage CreateOptionPage(string id)
	{
		foreach (object[] page in pages)
			if ((string)page[1] == id)
				return (IOptionPage)Activator.CreateInstance((Type)page[3], true);
		return null;
	}

	public IOptionGroup CreateOptionGroup(string id)
	{
		return null;
	}

	public void Attach()
	{
	}

	public void Detach()
	{
	}

	public void SetupUI()
	{
	}

	public IToolWindowControl CreateToolWindowControl(string id)
	{
		return null;
	}
}
