/*
 * Registers command groups and their commands, and routes updating and invoking a command through
 * a chain of targets: the active tool window's control or the active document and view, then the
 * object bound to the command's group. UpdateCommandStatus asks each target in turn until one
 * reports Handled, falls back to the command's default state otherwise, and tells the command bar
 * service when controls need refreshing. InvokeCommand runs that update with module loading
 * allowed and then calls the handling target. The service also holds the command bar contexts and
 * reports which are active.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandService : CollectionBase, ICommandService
	{
		private CommandBarContextCollection contexts;
		private Hashtable groups = new Hashtable();
		/// <summary>
		/// A single list reused by every GetTargetChain call, so a returned chain is overwritten by
		/// the next call.
		/// </summary>
		private ArrayList a_targets = new ArrayList(3);

		public CommandService()
		{
		}

		public IList GetCommandList()
		{
			ArrayList list = new ArrayList();
			foreach (CommandGroup cmdGroup in groups.Values)
			{
				foreach (Command cmd in cmdGroup.Commands.Values)
					list.Add(cmd);
			}
			return list;
		}

		public virtual CommandBarContextCollection CreateCommandBarContextCollection()
		{
			return new CommandBarContextCollection(this);
		}

		public virtual ICommandBarContext CreateContext(string name, CommandBarContextCollection collection)
		{
			return new CommandBarContext(name, collection);
		}

		/// <summary>
		/// With a document window whose document and view control are both targets, and a group
		/// bound to a module, the chain is document, view control, module. A tool window
		/// contributes only its hosted control, and only once that control exists.
		/// </summary>
		private IList GetTargetChain(ICommand command, bool loadModule)
		{
			a_targets.Clear();
			ICommandTarget target;
			IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
			IToolWindow toolWindow = activeWindow as IToolWindow;
			if (toolWindow != null)
			{
				if (toolWindow.IsControlCreated)
				{
					target = toolWindow.HostedControl as ICommandTarget;
					if (target != null)
						a_targets.Add(target);
				}
			}
			else
			{
				IDocumentWindow docWindow = activeWindow as IDocumentWindow;
				if (docWindow != null)
				{
					target = docWindow.Document as ICommandTarget;
					if (target != null)
						a_targets.Add(target);
					IDocumentView activeView = docWindow.ActiveView;
					if (activeView != null)
					{
						target = activeView.Control as ICommandTarget;
						if (target != null)
							a_targets.Add(target);
					}
				}
			}
			// adding active module
			target = GetTargetByGroup(command.Group, loadModule);
			if (target != null)
				a_targets.Add(target);
			return a_targets;
		}

		/// <summary>
		/// An unregistered group gives null and a group with an empty module id uses
		/// CommandTargetHelper.Default; otherwise the module is loaded when loadModule is set, or
		/// only looked up when not, so the update paths, which pass false, do not request a load.
		/// </summary>
		protected ICommandTarget GetTargetByGroup(string commandGroup, bool loadModule)
		{
			ICommandTarget target = null;
			CommandGroup cmdGroup = groups[commandGroup] as CommandGroup;
			if (cmdGroup != null)
			{
				if (cmdGroup.ModuleId == Guid.Empty)
					target = JallaRel.DbTools.Utils.CommandTargetHelper.Default as ICommandTarget;
				else
				{
					IModule module = null;
					if (loadModule)
						module = ServiceManager.Modules.LoadModule(cmdGroup.ModuleId);
					else
						module = ServiceManager.Modules[cmdGroup.ModuleId];
					target = module as ICommandTarget;
				}
			}
			return target;
		}

		/// <summary>
		/// Builds a fresh snapshot on every read; contexts that become active later are not in it.
		/// </summary>
		public ICommandBarContextCollection ActiveContexts
		{
			get
			{
				CommandBarContextCollection activeContexts = new CommandBarContextCollection(this);
				foreach (ICommandBarContext context in Contexts)
				{
					if (context.IsActive)
						activeContexts.Add(context);
				}
				return activeContexts;
			}
		}

		public ICommandBarContextCollection Contexts
		{
			get
			{
				if (contexts == null)
					contexts = CreateCommandBarContextCollection();
				return contexts;
			}
		}

		/// <summary>
		/// Defaults to visible and disabled.
		/// </summary>
		public ICommand AddCommand(string commandName, 
			string commandGroup, string category, string displayText, string toolTipText, int imageId)
		{
			return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, true, false);
		}

		public ICommand AddCommand(string commandName, 
			string commandGroup, string category, string displayText, string toolTipText, int imageId, 
			bool defaultVisible, bool defaultEnabled)
		{
			CommandGroup group = groups[commandGroup] as CommandGroup;
			if (group == null)
				throw new DbToolsException(string.Format(@"Unknown command group ""{0}""", commandGroup));
			if (group.FindCommand(commandName) != null)
				throw new DbToolsException(string.Format(@"Command group ""{0}"" already contains command ""{1}""", commandGroup, commandName));
			Command cmd = new Command(commandName, commandGroup, category, displayText, toolTipText, imageId, defaultVisible, defaultEnabled);
			group.AddCommand(cmd);
			return cmd;
		}

		public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText,
			string toolTipText, int imageId, CommandFlags flags)
		{
			// With no flags the command is visible and enabled, unlike the shorter overload;
			// DefaultDisabled alone gives visible true, enabled false.
			return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId,
				(flags & CommandFlags.DefaultInvisible) == 0, (flags & CommandFlags.DefaultDisabled) == 0);
		}

		// The targets here take no argument: the calls with one invoke and update as without.
		public CommandStatus InvokeCommand(string commandName, string commandGroup, object arg)
		{
			return InvokeCommand(commandName, commandGroup);
		}

		public CommandStatus InvokeCommand(ICommand command, object arg)
		{
			return InvokeCommand(command);
		}

		public CommandStatus UpdateCommand(ICommand command, object arg)
		{
			return UpdateCommand(command);
		}

		/// <summary>
		/// An unknown group yields ERROR; a known group without the command yields Unhandled.
		/// </summary>
		public CommandStatus InvokeCommand(string commandName, string commandGroup)
		{
			CommandGroup group = groups[commandGroup] as CommandGroup;
			if (group == null)
				return CommandStatus.ERROR;
			ICommand cmd = group.FindCommand(commandName);
			if (cmd != null)
				return InvokeCommand(cmd);
			return CommandStatus.Unhandled;
		}

		/// <summary>
		/// Uses the chain with module loading, so invoking may load the group's module. A disabled
		/// command is not run even when a target handles it, and the update status is returned.
		/// </summary>
		public CommandStatus InvokeCommand(ICommand command)
		{
			if (command == null)
				return CommandStatus.ERROR;
			ICommandTarget target;

			((Command)command).UpdateStatus |= CommandUpdateStatus.Invalidated;
			CommandStatus status = UpdateCommandStatus((Command)command, GetTargetChain(command, true), out target);
			// The target is non-null only if some target in the chain returned Handled.
			// Otherwise no target's InvokeCommand is called.
			if (target != null && command.Enabled)
				status = target.InvokeCommand(command);

			return status;
		}

		/// <summary>
		/// An unknown group or command makes FindCommand return null, which gives Unhandled.
		/// </summary>
		public CommandStatus UpdateCommand(string commandName, string commandGroup)
		{
			return UpdateCommand(FindCommand(commandName, commandGroup));
		}

		public CommandStatus UpdateCommand(ICommand command)
		{
			CommandStatus status = CommandStatus.Unhandled;
			if (command != null)
			{
				ICommandTarget target;

				((Command)command).UpdateStatus |= CommandUpdateStatus.Invalidated;
				return UpdateCommandStatus((Command)command, GetTargetChain(command, false), out target);
			}
			return status;
		}

		/// <summary>
		/// Walks the chain in order and stops at the first Handled. Any other non-error
		/// status falls through to the next target, and the last one seen is returned.
		/// </summary>
		private CommandStatus UpdateCommandStatus(Command command, IList targetChain, out ICommandTarget target)
		{
			CommandStatus status = CommandStatus.Unhandled;
			target = null;

			// With chain A, B, C where A returns ERROR, B Unhandled and C Handled: A is removed
			// and B shifts to index 0 with i unchanged, B moves i to 1, and C stops the loop as
			// the target.
			int i = 0;
			while (i < targetChain.Count)
			{
				target = (ICommandTarget)targetChain[i];
				status = target.UpdateCommand(command);
				// A target that reports ERROR is dropped from the shared chain, so later commands
				// of the same group in UpdateCommands skip it.
				if (status == CommandStatus.ERROR)
					targetChain.RemoveAt(i);
				else
				{
					if (status == CommandStatus.Handled)
						break;
					i++;
				}
			}
			// Without a handling target, the command falls back to its default Enabled and
			// Visible values, overriding whatever the targets set.
			if (status != CommandStatus.Handled)
			{
				command.Enabled  = command.DefaultEnabled;
				command.Visible  = command.DefaultVisible;
				target = null;
			}
    
			// Resetting UpdateStatus to Validated clears Invalidated, so
			// CommandBarService.UpdateCommands can gather the command again on its next pass.
			if ((command.UpdateStatus & CommandUpdateStatus.NeedUpdateControls) != 0)
				ServiceManager.CommandBars.OnCommandStateChanged(command);
			command.UpdateStatus = CommandUpdateStatus.Validated;

			return status;
		}

		// array of commands have to be ordered by Group
		public void UpdateCommands(IList commands)
		{
			Command cmd;
			IList targetChain = null;
			ICommandTarget target;
			string cmdGroup = "";

			// Walks the list from the end and builds a new chain only when the group changes, so
			// consecutive commands of one group share a chain, including any ERROR removals.
			for (int i = commands.Count - 1; i >= 0; i--)
			{
				cmd = (Command)commands[i];
				if (cmdGroup != cmd.Group)
				{
					targetChain = GetTargetChain(cmd, false);
					cmdGroup = cmd.Group;
				}
				UpdateCommandStatus(cmd, targetChain, out target);
			}
		}

		/// <summary>
		/// The group must be registered; each of its commands gets its own chain lookup.
		/// </summary>
		public virtual void UpdateCommandGroup(string commandGroup)
		{
			CommandGroup group = groups[commandGroup] as CommandGroup;
			foreach (ICommand cmd in group.Commands.Values)
				UpdateCommand(cmd);
		}

		public ICommand FindCommand(string commandName, string commandGroup)
		{
			CommandGroup group = groups[commandGroup] as CommandGroup;
			if (group != null)
				return group.FindCommand(commandName);
			return null;
		}

		/// <summary>
		/// A group name may be registered once, and a non-empty module id may own only one group;
		/// any number of groups may share the empty id and thus the default helper target.
		/// </summary>
		public void RegisterCommandGroup(string commandGroup, Guid moduleId)
		{
			if (groups.ContainsKey(commandGroup))
				throw new DbToolsException(string.Format("Command group {0} already registered.", commandGroup));
			if (moduleId != Guid.Empty)
			{
				foreach (CommandGroup group in groups.Values)
				{
					if (group.ModuleId == moduleId)
						throw new DbToolsException(string.Format("Module \"{0}\" has command group registered already.", moduleId));
				}
			}
			groups.Add(commandGroup, new CommandGroup(commandGroup, moduleId));
		}

		/// <summary>
		/// Drops all contexts and groups; Contexts would create a new empty collection on the next
		/// read, but groups stays null.
		/// </summary>
		public void Unload()
		{
			if (contexts != null)
			{
				contexts.Clear();
				contexts = null;
			}
			if (groups != null)
			{
				groups.Clear();
				groups = null;
			}
			GC.SuppressFinalize(this);
		}
	}
}
