using System;
using System.IO;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.App;

/// <summary>
/// Starts the shell: reads the command line, registers the services that the code reaches
/// through ServiceManager, loads the modules registered in Modules.xml beside the program, sets
/// up the commands and runs the main window.
/// </summary>
internal static class Program
{
	/// <summary>The projects module (053), which provides the project services.</summary>
	internal static readonly Guid ProjectsModuleId = new Guid("3A8B0E94-DF3A-4b19-9ED6-4C543155EFDB");
	/// <summary>The text editor module (026), which provides the text editor service.</summary>
	internal static readonly Guid TextEditorModuleId = new Guid("A400785A-ABFC-4e69-AC95-047527AEF76A");

	[STAThread]
	private static void Main()
	{
		CommandLineParser commandLine = new CommandLineParser();

		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			ServiceManager.HandleException(sender, e.Exception);
		};

		MainForm mainForm = Start(commandLine);
		Application.Run(mainForm);
		ServiceManager.RemoveAllServices();
	}

	/// <summary>
	/// Registers the services, creates the main window, loads the modules and sets up the
	/// commands; the files named on the command line are opened once the window is shown.
	/// </summary>
	internal static MainForm Start(CommandLineParser commandLine)
	{
		RegisterServices(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules.xml"));
		// The key of the settings (dialogs' layouts, recent lists) and the folder of the settings files (shortcut
		// schemes, the dynamic help's cache), named as the registry root.
		ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey] = ShellProductInfo.RegistryRoot;
		// The key of the providers' folders (Add New Item's templates), as the IDE hosts name theirs.
		ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProvidersKey] = ShellProductInfo.RegistryRoot + "DatabaseProviders";
		string configFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SytaTor");
		ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ConfigFolder] = configFolder;
		Directory.CreateDirectory(configFolder);

		MainForm mainForm = new MainForm();
		ServiceManager.MarshalingControl = mainForm;
		// The async operation service (028) posts the end of an operation through this control.
		ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.MarshalControl] = mainForm;
		ServiceManager.MainWindow = mainForm;
		ServiceManager.AddService(typeof(IMainForm), mainForm);
		CommandService commands = new CommandService();
		ServiceManager.AddService(typeof(ICommandService), commands);
		CommandBarBridge commandBars = new CommandBarBridge();
		ServiceManager.AddService(typeof(ICommandBarService), commandBars);

		ModuleManager modules = (ModuleManager)ServiceManager.Modules;
		CommandSetup.AddCommands();
		CommandSetup.BindHandlers(commands.Handlers);
		AddStandardMenuItems(commandBars);
		TableEditorCommands.RegisterTableEditorCommands();
		DataViewCommands.RegisterDataViewCommands();
		DataViewCommands.BindCommandHandlers(commands.Handlers);
		ShellOptionPages.Register();
		// The find-object window (the explorer's Find Object opens it) and its results window, made as 028's
		// CommandRegistrar makes them; the results window takes its caption at the first search.
		ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(FindObjectResultsControl.CreateControl), string.Empty, null, ConfigRes.FindObjectResultsWindowId);
		FindObjectForm.SetDefaultWindow(ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(FindObjectForm.Create), ConfigRes.FindObject, null, ConfigRes.FindObjectWindowId));
		modules.LoadStartupModules();
		// The text editor's bars and commands (026's TextEditorUI), as the shell's own: its SQL editor menu takes the
		// debugger module's commands.
		TextEditorUI.SetupUI();

		foreach (Argument argument in commandLine.Arguments)
			if (argument.Name.Length == 0 && argument.Values != null)
				foreach (string file in argument.Values)
				{
					string path = file;
					mainForm.Shown += delegate { ServiceManager.UIShell.OpenEditor(path, "Text", Guid.Empty, null, null); };
				}
		commandBars.LayoutMenuBars();
		return mainForm;
	}

	/// <summary>
	/// The items of the File, Tools and Help menus, whose commands CommandSetup registers without
	/// placing them.
	/// </summary>
	private static void AddStandardMenuItems(ICommandBarService commandBars)
	{
		string[] file = { "New", "Open", "Close", "Save", "SaveAs", "SaveAll", "PageSetup", "Print", "Exit" };
		int[] positions = { 110, 120, 130, 510, 520, 530, 1010, 1020, 2910 };
		for (int i = 0; i < file.Length; i++)
			commandBars.AddBarControl(CommandBarControlType.MenuItem, file[i], "Standard", "CRFileMenu", positions[i], null);
		commandBars.AddBarControl(CommandBarControlType.MenuItem, "Options", "Standard", "CRToolsMenu", 1010, null);
		commandBars.AddBarControl(CommandBarControlType.MenuItem, "F1Help", "Standard", "CRHelpMenu", 1010, null);
	}

	internal static void RegisterServices(string moduleRegistrations)
	{
		ServiceManager.HandleExceptionDelegate = delegate(object sender, Exception exception)
		{
			ServiceManager.Messages.ShowError(ServiceManager.MainWindow, exception);
		};
		ServiceManager.AddService(typeof(IShellService), new ShellService());
		ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
		ServiceManager.AddService(typeof(IModuleManager), new ModuleManager(moduleRegistrations));
		ServiceManager.AddService(typeof(IDatabaseProviderService), new DatabaseProviderService(moduleRegistrations));
		ServiceManager.AddService(typeof(IMessageService), new Devart.SytaTor.MessageService());
		ServiceManager.AddService(typeof(IOptionService), new OptionsProvider());
		ServiceManager.AddService(typeof(IFileChangeService), new FileChangeService());
		ServiceManager.AddService(typeof(IAsyncOperationService), new JallaRel.DbTools.AsyncOperationService());
		ServiceManager.AddService(typeof(IWaitService), new WaitService());
		ServiceManager.AddService(typeof(IWindowService), new AppWindowService());
		ServiceManager.AddService(typeof(IUIShellService), new UIShellService());
		ServiceManager.AddService(typeof(IDocumentService), new DocumentService());
		ServiceManager.AddService(typeof(IImageRepository), delegate(Guid id) { return ImageRepositoryLoader.GetRepository(); });
		ServiceManager.AddService(typeof(IStatusBarService), delegate(Guid id) { return new AppStatusBarService(); });
		ServiceManager.AddService(typeof(IOutputService), delegate(Guid id) { return new AppOutputService(); });
		// The error list looks up its window as it is made, so the window comes first (as the explorer's does).
		ServiceManager.AddService(typeof(IErrorListService), delegate(Guid id)
		{
			ServiceManager.Windows.CreateToolWindow(delegate { return new ErrorListControl(); }, ConfigRes.ErrorList, null, ConfigRes.ErrorListWindowId);
			return new ErrorListService();
		});
		ServiceManager.AddService(typeof(IDataConnectionService), delegate(Guid id) { return new DataConnectionService(); });
		// The data window and the LOB viewer (028's data view service) are made when first asked for.
		ServiceManager.AddService(typeof(IDataViewService), delegate(Guid id) { return new JallaRel.DbTools.DataViewService(); });
		ServiceManager.AddService(typeof(IExplorerService), delegate(Guid id)
		{
			ServiceManager.Windows.CreateToolWindow(delegate { return new ExplorerToolWindowControl(); }, GlossaryRes.DatabaseExplorer, null, ConfigRes.ExplorerWindowId);
			return new ExplorerService();
		});
		ServiceManager.RegisterService(typeof(ITextEditorService), TextEditorModuleId);
		ServiceManager.RegisterService(typeof(IProjectService), ProjectsModuleId);
		ServiceManager.RegisterService(typeof(IProjectUpdateManager), ProjectsModuleId);
	}
}
