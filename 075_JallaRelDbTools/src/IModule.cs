using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A loadable part of the shell (text editor, debugger, provider, projects), created by the
	/// module manager from its registered class name.
	/// </summary>
	public interface IModule
	{
		/// <summary>The module's id, name and command group.</summary>
		ModuleInfo Info { get; }
		/// <summary>Called once after the module is created.</summary>
		void Attach();
		/// <summary>Called when the module is unloaded.</summary>
		void Detach();
		/// <summary>Adds the module's commands and bars to the shell.</summary>
		void SetupUI();
		/// <summary>Creates the control of a tool window the module registered by id.</summary>
		IToolWindowControl CreateToolWindowControl(string id);
	}

	/// <summary>
	/// A module that provides services; ServiceManager asks it for services registered with
	/// RegisterService.
	/// </summary>
	public interface IModuleServiceProvider
	{
		/// <summary>Registers the module's services with ServiceManager.</summary>
		void PublishServices();
		object GetService(Guid serviceId);
	}

	/// <summary>
	/// What the module manager knows of a registered module.
	/// </summary>
	public interface IModuleInfo
	{
		Guid Id { get; }
		string Name { get; }
		string Description { get; }
		string AssemblyName { get; }
	}

	/// <summary>
	/// Keeps the registered modules and loads them on demand.
	/// </summary>
	[System.Runtime.InteropServices.Guid("6F175181-CB55-4E4A-9308-2C87DD1DE700")]
	public interface IModuleManager
	{
		/// <summary>Setting fills the instance of a registered module (a provider package loaded by the IDE), or registers it.</summary>
		IModule this[Guid moduleId] { get; set; }
		ModuleInfo this[int index] { get; }

		void RegisterModule(ModuleInfo moduleInfo, IModule module);
		/// <summary>Returns the module, creating and attaching it on first use.</summary>
		IModule LoadModule(Guid moduleId);
		void UnloadModule(Guid moduleId);
		bool IsModuleLoaded(Guid moduleId);
		bool IsModuleRegistered(Guid moduleId);
		IModuleInfo GetModuleInfo(Guid moduleId);
		/// <summary>The ids of all registered modules.</summary>
		ICollection GetModuleList();
	}
}
