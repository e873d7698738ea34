using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

/// <summary>
/// What the shell tells about itself: product, registry root (under HKCU/HKLM, ending with a
/// backslash) and host kind ("STUDIO" for the standalone program, "VS" inside Visual Studio).
/// </summary>
internal sealed class ShellService : IShellService, IService
{
	private readonly ShellProductInfo productInfo = new ShellProductInfo();

	public IProductInfo ProductInfo
	{
		get { return productInfo; }
	}

	public string RegistryRoot
	{
		get { return ShellProductInfo.RegistryRoot; }
	}

	public string IdeType
	{
		get { return "STUDIO"; }
	}

	public void Unload()
	{
	}
}

/// <summary>
/// The product data of the program. CheckTrial always applies: no installer writes trial data
/// here, so it finds none and reports the trial as ended (an error message, then the program ends).
/// </summary>
internal sealed class ShellProductInfo : IProductInfo
{
	internal const string RegistryRoot = @"Software\SytaTor\";

	public string ProductName
	{
		get { return Application.ProductName; }
	}

	public int Language
	{
		get { return System.Globalization.CultureInfo.CurrentUICulture.LCID; }
	}

	public string WebAddress
	{
		get { return string.Empty; }
	}

	public string CompanyWebSite
	{
		get { return string.Empty; }
	}

	public string Email
	{
		get { return string.Empty; }
	}

	public string Forum
	{
		get { return string.Empty; }
	}

	public void CheckTrial(int days)
	{
		ServiceManager.Messages.ShowError(ServiceManager.MainWindow, "The trial period of {0} has ended.", ProductName);
		Application.Exit();
	}
}

/// <summary>
/// Named values shared by the services (e.g. "BarManager"); persistence is kept as a flag only.
/// </summary>
internal sealed class GlobalsService : IGlobalsService
{
	private readonly Hashtable variables = new Hashtable();
	private readonly Hashtable persists = new Hashtable();

	public object this[string variableName]
	{
		get { return variables[variableName]; }
		set { variables[variableName] = value; }
	}

	public bool GetVariableExists(string variableName)
	{
		return variables.ContainsKey(variableName);
	}

	public string[] GetVariableNames()
	{
		string[] names = new string[variables.Count];
		variables.Keys.CopyTo(names, 0);
		return names;
	}

	public bool GetVariablePersists(string variableName)
	{
		return persists.ContainsKey(variableName);
	}

	public void SetVariablePersists(string variableName, bool value)
	{
		if (value)
			persists[variableName] = true;
		else
			persists.Remove(variableName);
	}

	public void Unload()
	{
		variables.Clear();
	}
}

/// <summary>
/// Opens editors and projects for the code that does not know which service owns them.
/// </summary>
internal sealed class UIShellService : IUIShellService, IService
{
	public IDocumentWindow OpenEditor(string moniker, string view, Guid provider, IHierarchy hierarchy, INode item)
	{
		IDocument document = ServiceManager.Documents.FindDocument(moniker);
		if (document == null)
			document = ServiceManager.Documents.CreateDocument(moniker, provider, view, false, hierarchy, item);
		if (document == null)
			return null;
		ServiceManager.Documents.ActiveDocument = document;
		return document.Window;
	}

	public void OpenProject(IProject project)
	{
		ServiceManager.Projects.AddProject(project);
	}

	/// <summary>Opens the project file through the project factory that its extension names.</summary>
	public void OpenProject(string fileName)
	{
		IProject project = ServiceManager.Projects.CreateProject(Guid.Empty, fileName, false);
		if (project != null)
			OpenProject(project);
	}

	/// <summary>
	/// Closes the project (the current one when null), saving it first unless the options say
	/// DiscardChanges; false when the save was refused.
	/// </summary>
	public bool CloseProject(IProject project, SaveOptions options)
	{
		if (project == null)
			project = ServiceManager.Projects.CurrentProject;
		if (project == null)
			return true;
		if ((options & SaveOptions.DiscardChanges) == 0 && !SaveProject(project, options))
			return false;
		return ServiceManager.Projects.RemoveProject(project);
	}

	public bool SaveProject(IProject project, SaveOptions options)
	{
		if (project == null)
			project = ServiceManager.Projects.CurrentProject;
		if (project == null)
			return true;
		string moniker = null;
		return ServiceManager.Projects.PreSaveProject(project, ref options, ref moniker)
			&& ServiceManager.Projects.SaveProject(project, ref options, ref moniker);
	}

	/// <summary>Creates a new text document (the new-item catalog's dialog is not in the tree).</summary>
	public void ShowNewItemDialog(IProject project, INode folder, string fileName)
	{
		IDocument document = ServiceManager.Documents.CreateDocument(fileName, Guid.Empty, "Text", true, project, folder);
		if (document != null)
			ServiceManager.Documents.ActiveDocument = document;
	}

	public void Unload()
	{
	}
}

/// <summary>
/// Keeps the modules registered for the program and loads them on demand. A registration names
/// the module's id and assembly (Modules.xml beside the program:
/// &lt;Module Id="..." Name="..." Assembly="..." Location="file.dll" Startup="true" /&gt;); the
/// module class is the type of that assembly that carries the id as its Guid and implements
/// IModule. A startup module, and a provider module (Provider="...") when its provider first
/// needs it, gets its UI set up and its services published as it loads, before Attach.
/// </summary>
internal sealed class ModuleManager : IModuleManager
{
	private readonly ArrayList records = new ArrayList();
	private readonly ArrayList startup = new ArrayList();
	private readonly ArrayList providers = new ArrayList();

	public ModuleManager(string registrationFile)
	{
		if (!File.Exists(registrationFile))
			return;
		XmlDocument document = new XmlDocument();
		document.Load(registrationFile);
		foreach (XmlElement element in document.SelectNodes("/Modules/Module"))
		{
			ModuleRecord record = new ModuleRecord(new Guid(element.GetAttribute("Id")));
			record.SetName(element.GetAttribute("Name"));
			record.displayName = record.Name;
			record.SetAssemblyName(element.GetAttribute("Assembly"));
			string location = element.GetAttribute("Location");
			if (location.Length > 0)
				record.SetLocation(Path.Combine(Path.GetDirectoryName(registrationFile), location));
			record.isEnabled = element.GetAttribute("Enabled") != "false";
			records.Add(record);
			if (element.GetAttribute("Startup") == "true")
				startup.Add(record.Id);
			if (element.HasAttribute("Provider"))
				providers.Add(record.Id);
		}
	}

	private ModuleRecord Find(Guid moduleId)
	{
		foreach (ModuleRecord record in records)
			if (record.Id == moduleId)
				return record;
		return null;
	}

	/// <summary>Loads the modules registered with Startup="true"; a failing module is reported and skipped.</summary>
	public void LoadStartupModules()
	{
		foreach (Guid moduleId in startup)
		{
			try
			{
				LoadModule(moduleId);
			}
			catch (Exception ex)
			{
				using (ModuleLoadingErrorForm form = new ModuleLoadingErrorForm(moduleId, ex))
					form.ShowDialog(ServiceManager.MainWindow);
			}
		}
	}

	/// <summary>Loads the record's assembly once; a failure is kept in the record.</summary>
	public void LoadAssembly(ModuleRecord record)
	{
		if (record.assembly != null || record.isFaulted)
			return;
		try
		{
			string location = record.GetLocation();
			record.assembly = location != null && File.Exists(location)
				? Assembly.LoadFrom(location) : Assembly.Load(record.AssemblyName);
		}
		catch (Exception ex)
		{
			record.isFaulted = true;
			record.loadException = ex;
		}
	}

	public IModule this[Guid moduleId]
	{
		get
		{
			ModuleRecord record = Find(moduleId);
			return record == null ? null : record.module;
		}
		set
		{
			ModuleRecord record = Find(moduleId);
			if (record == null)
				RegisterModule(value.Info, value);
			else
				record.module = value;
		}
	}

	public ModuleInfo this[int index]
	{
		get
		{
			ModuleRecord record = (ModuleRecord)records[index];
			ModuleInfo info = new ModuleInfo();
			info.Id = record.Id;
			info.Name = record.Name;
			info.AssemblyFile = record.AssemblyName;
			return info;
		}
	}

	public void RegisterModule(ModuleInfo moduleInfo, IModule module)
	{
		if (Find(moduleInfo.Id) != null)
			throw new InvalidOperationException(string.Format(ContentRes.ModuleManager_UnknownModule, moduleInfo.Name));
		ModuleRecord record = new ModuleRecord(moduleInfo.Id);
		record.SetName(moduleInfo.Name);
		record.SetAssemblyName(moduleInfo.AssemblyFile);
		record.isEnabled = true;
		record.module = module;
		records.Add(record);
	}

	public IModule LoadModule(Guid moduleId)
	{
		ModuleRecord record = Find(moduleId);
		if (record == null || !record.isEnabled)
			throw new ArgumentOutOfRangeException("moduleId", string.Format(ContentRes.ModuleManager_UnknownModule, moduleId));
		if (record.module != null)
		{
			// A module whose Attach failed (its trial check) is never handed out unattached.
			if (record.isFaulted)
				throw record.loadException;
			return record.module;
		}
		LoadAssembly(record);
		if (record.assembly == null)
			throw new ApplicationException(string.Format(ContentRes.ModuleManager_ModuleLoadFailed, record.Name), record.loadException);
		foreach (Type type in record.assembly.GetTypes())
			if (type.GUID == moduleId && typeof(IModule).IsAssignableFrom(type) && !type.IsAbstract)
			{
				// A public parameterless constructor, else the public static property that gives
				// the module's single instance (e.g. a provider module's Instance).
				ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
				PropertyInfo instance = Array.Find(type.GetProperties(BindingFlags.Public | BindingFlags.Static), p => p.PropertyType == type);
				record.module = (IModule)(constructor != null ? constructor.Invoke(null) : instance != null ? instance.GetValue(null, null) : null);
				break;
			}
		if (record.module == null)
			throw new ApplicationException(string.Format(ContentRes.ModuleManager_ModuleLoadFailed, record.Name));
		// SetupUI makes the commands and bars of a startup or provider module, which Attach then binds its handlers to.
		Attach(record, startup.Contains(moduleId) || providers.Contains(moduleId));
		return record.module;
	}

	/// <summary>A load made during SetupUI or Attach (a service the module asks for) gets the module as it stands;
	/// a failed Attach is kept and thrown again by every later load, as a failed assembly load is.</summary>
	private static void Attach(ModuleRecord record, bool setupUI)
	{
		try
		{
			if (setupUI)
			{
				record.module.SetupUI();
				if (record.module is IModuleServiceProvider)
					((IModuleServiceProvider)record.module).PublishServices();
			}
			record.module.Attach();
			record.isInitialized = true;
			// The module's commands reach it (its handlers) through its command group, as 009's module manager has it.
			ServiceManager.Commands.RegisterCommandGroup(record.module.Info.CommandGroup, record.Id);
		}
		catch (Exception ex)
		{
			record.isFaulted = true;
			record.loadException = ex;
			throw;
		}
	}

	public void UnloadModule(Guid moduleId)
	{
		ModuleRecord record = Find(moduleId);
		if (record != null && record.module != null)
		{
			record.module.Detach();
			record.module = null;
		}
	}

	public bool IsModuleLoaded(Guid moduleId)
	{
		ModuleRecord record = Find(moduleId);
		return record != null && record.module != null;
	}

	public bool IsModuleRegistered(Guid moduleId)
	{
		return Find(moduleId) != null;
	}

	public IModuleInfo GetModuleInfo(Guid moduleId)
	{
		return Find(moduleId);
	}

	public ICollection GetModuleList()
	{
		ArrayList ids = new ArrayList();
		foreach (ModuleRecord record in records)
			ids.Add(record.Id);
		return ids;
	}
}
