/*
 * Plugs the debugger into the host's module system. The constructor fills a ModuleInfo that
 * describes the module and asks for loading on startup. Attach registers the debugger commands
 * against this object, and SetupUI builds the debugger UI. Services are looked up by GUID: the
 * DebuggerService is created on first request and shared until Detach unloads and drops it, while
 * every SqlDebugEngine request gets a fresh instance. Command update and invoke calls go to
 * CommandTargetHelper, where the handlers were registered.
 */
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Debugging.Sql;
using JallaRel.DbTools.Impl.Forms.Debugging;
using JallaRel.DbTools.Utils;
using System;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Debugging
{
	[GuidAttribute("33AF1542-2A3D-4687-BD6E-3BD5DAE9066D")]
	public class DebuggerModule : IModule, ICommandTarget, IModuleServiceProvider
	{
		DebuggerService svc = null;
		ModuleInfo miModule = new ModuleInfo();

		public DebuggerModule() : base()
		{
			miModule.AssemblyFile   = "JallaRel.DbTools.Debugger";
			miModule.ClassName      = this.GetType().FullName;
			miModule.CommandGroup   = ConfigRes.GroupDebugger;
			miModule.Description    = GlossaryRes.Debug;
			// Id comes from the class's GuidAttribute, so it stays the same between runs and is
			// the key PublishServices registers the engine under.
			miModule.Id             = this.GetType().GUID;
			miModule.Name           = ConfigRes.ModuleDebug;
			miModule.LoadBehaviour = ModuleLoadBehaviour.OnStartup;
		}

		public ModuleInfo Info {get {return miModule;}}
		public void Attach()
		{
			DebuggerService.RegisterCommands(this);
		}

		public void Detach()
		{
			if (svc != null)
			{
				svc.Unload();
				svc = null;
			}
		}

		public void SetupUI()
		{
			DebuggerUI.SetupUI();
		}

		public IToolWindowControl CreateToolWindowControl(string id)
		{
			if (id == ConfigRes.CallStackWindowId)
			{
				return (IToolWindowControl)DebuggerService.CallStackControlCreator();
			}
			if (id == ConfigRes.BreakpointsWindowId)
			{
				return (IToolWindowControl)DebuggerService.BreakpointsControlCreator();
			}
			if (id == ConfigRes.WatchesWindowId)
			{
				return (IToolWindowControl)DebuggerService.WatchesControlCreator();
			}
			// An unknown window id gets null instead of an exception.
			return null;
		}
		
		public void PublishServices()
		{
			ServiceManager.RegisterService(typeof(SqlDebugEngine), miModule.Id);
		}

		public object GetService(Guid serviceId)
		{
			// The concrete type's GUID and the interface's GUID both return the same shared
			// instance.
			if (serviceId == typeof(DebuggerService).GUID || 
				serviceId == typeof(IDebuggerService).GUID)
			{
				if (svc == null)
					svc = new DebuggerService();

				return svc;
			}
			if (serviceId == typeof(SqlDebugEngine).GUID)
			{
				return new SqlDebugEngine();
			}
			return null;
		}

		public object GetService(Type serviceType)
		{
			// Type lookups turn into GUID lookups, so only the two debugger service types and
			// SqlDebugEngine resolve; any other type gets null.
			return this.GetService(serviceType.GUID);
		}

		public CommandStatus UpdateCommand(ICommand command)
		{
			return CommandTargetHelper.Update(command);
		}

		public CommandStatus InvokeCommand(ICommand command)
		{
			return CommandTargetHelper.Invoke(command);
		}

		public void RegisterCommandHandlers(string commandName, string commandGroup, 
			CommandHandler invoke, CommandHandler update)
		{
			CommandTargetHelper.RegisterHandlers(commandName, commandGroup, invoke, update);
		}
	}
}
