/*
 * Routes commands to handlers and tracks whether each command is enabled and visible. Commands
 * live in named groups. Each group is tied to a module id by RegisterCommandGroup, which must run
 * before AddCommand can use that group. For a given command, GetCommandTargets builds an ordered
 * handler chain: first the targets from the active window, then the target behind the command's
 * group. That group target is the module instance or, for a group with an empty id, a shared
 * default helper. UpdateCommandInternal walks the chain until a handler answers Stop, and
 * InvokeCommand runs that update first and then calls only the handler that stopped it.
 */
using System;
using System.Collections;
using JallaRel.DbTools;

/// <summary>
/// Implements ICommandService
/// </summary>

internal class CommandManager : CollectionBase, ICommandService
{
	#region Fields

	/// <summary>
	/// Created on the first read of Contexts and cleared by ReleaseResources.
	/// </summary>
	private CommandBarContextCollection contextCollection;
	
	// Hashtable<Name, CommandGroup>
	private Hashtable commandGroups = new Hashtable();
	/// <summary>
	/// Scratch list reused by every GetCommandTargets call; each call replaces its contents.
	/// </summary>
	private ArrayList targetsCache = new ArrayList(3);
	
	#endregion

	#region Constructors

	public CommandManager()
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// Flattens every group's commands into a new list; the order follows hashtable enumeration and
	/// is not defined.
	/// </summary>
	public IList GetAllCommands()
	{
		ArrayList list = new ArrayList();
		
		foreach (CommandGroup group in commandGroups.Values)
		{
			foreach (CommandEntry c in group.GetCommands().Values)
			{
				list.Add(c);
			}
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
	/// Returns the shared targetsCache, so a caller must finish with the list before the next call
	/// overwrites it. The order is the active tool window's control, or the active document
	/// followed by its active view's control, and then the group's handler. Passing load as true
	/// may load the group's module; false consults only a module that is already loaded.
	/// </summary>
	private IList GetCommandTargets(ICommand command, bool load)
	{
		targetsCache.Clear();
		
		// add active command handlers
		ICommandTarget target;
		IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
		
		if (activeWindow is IToolWindow)
		{
			IToolWindow toolWindow = (IToolWindow)activeWindow;

			if (toolWindow.IsControlCreated)
			{
				target = toolWindow.HostedControl as ICommandTarget;
				if (target != null)
					targetsCache.Add(target);
			}
		}
		else if (activeWindow is IDocumentWindow)
		{
			IDocumentWindow document = (IDocumentWindow)activeWindow;

			target = document.Document as ICommandTarget;
			if (target != null)
				targetsCache.Add(target);
			
			IDocumentView view = document.ActiveView;
			if (view != null)
			{
				target = view.Control as ICommandTarget;
				if (target != null)
					targetsCache.Add(target);
			}
		}
		
		// add command handler which registered this command
		target = GetCommandTarget(command.Group, load);
		if (target != null)
			targetsCache.Add(target);
		
		return targetsCache;
	}
	
	/// <summary>
	/// Returns null for an unknown group, or when the module does not implement ICommandTarget.
	/// </summary>
	protected ICommandTarget GetCommandTarget(string commandGroup, bool load)
	{
		ICommandTarget target = null;
		
		CommandGroup group = commandGroups[commandGroup] as CommandGroup;
		if (group != null)
		{
			// Groups registered with an empty id all share the default helper as their handler
			// instead of a module.
			if (group.GetGroupId() == Guid.Empty)
			{
				target = global::JallaRel.DbTools.Utils.CommandTargetHelper.Default;
			}
			else
			{
				IModule m = null;
				
				if (load)
					m = ServiceManager.Modules.LoadModule(group.GetGroupId());
				else
					m = ServiceManager.Modules[group.GetGroupId()];
				
				target = m as ICommandTarget;
			}
		}
		
		return target;
	}
	
	#endregion

	#region ICommandService Members
	
	/// <summary>
	/// Builds a fresh collection on each read, holding only the contexts whose IsActive is true at
	/// that moment.
	/// </summary>
	public ICommandBarContextCollection ActiveContexts
	{
		get
		{
			CommandBarContextCollection col = new CommandBarContextCollection(this);
			
			foreach (ICommandBarContext context in this.Contexts)
			{
				if (context.IsActive) col.AddExistingContext(context);
			}

			return col;
		}
	}

	public ICommandBarContextCollection Contexts
	{
		get
		{
			if (contextCollection == null)
			{
				contextCollection = CreateCommandBarContextCollection();
			}
		
			return contextCollection;
		}
	}

	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId)
	{
		// Defaults to visible and disabled.
		return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, true, false);
	}

	/// <summary>
	/// The group must already be registered and must not yet hold a command with this name; either
	/// violation throws DbToolsException.
	/// </summary>
	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, bool defaultVisible, bool defaultEnabled)
	{
		CommandGroup group = commandGroups[commandGroup] as CommandGroup;
		if (group == null)
		{
			throw new DbToolsException(string.Format("Unknown command group \"{0}\"", commandGroup));
		}
		else
		{
			if (group.FindCommand(commandName) != null)
			{
				throw new DbToolsException(string.Format("Command group \"{0}\" already contains command \"{1}\"", commandGroup, commandName));
			}

			CommandEntry c = new CommandEntry(commandName, commandGroup, category, displayText, toolTipText, imageId, defaultVisible, defaultEnabled);
			group.AddCommand(c);
			return c;
		}
	}

	public CommandStatus InvokeCommand(string commandName, string commandGroup)
	{
		CommandGroup group = commandGroups[commandGroup] as CommandGroup;
		if (group == null)
		{
			return CommandStatus.GroupNotFound;
		}
		else
		{
			ICommand c = group.FindCommand(commandName);
			if (c != null)
			{
				return InvokeCommand(c);
			}
			else
			{
				return CommandStatus.CommandNotFound;
			}
		}
	}

	/// <summary>
	/// A null command reports GroupNotFound. Any other argument must be a CommandEntry, since it is
	/// cast directly.
	/// </summary>
	public CommandStatus InvokeCommand(ICommand command)
	{
		if (command == null)
		{
			return CommandStatus.GroupNotFound;
		}
		else
        {
            ICommandTarget target;
            CommandEntry c = (CommandEntry)command;
			
			// Refresh is OR-ed into the existing flags rather than replacing them;
			// UpdateCommandInternal resets the state to None afterwards.
			c.SetState(c.GetState() | CommandFlags.Refresh);
            // load is true here, so a group whose module is not yet loaded gets loaded before the
            // command runs.
            CommandStatus s = UpdateCommandInternal(c, GetCommandTargets(command, true), out target);
			
			// target is non-null only when a handler answered Stop. With no such handler, or with
			// a disabled command, the update status is returned and nothing runs.
			if (target != null && command.Enabled)
				s = target.InvokeCommand(command);

			return s;
		}
	}

	public CommandStatus UpdateCommand(string commandName, string commandGroup)
	{
		return UpdateCommand(FindCommand(commandName, commandGroup));
	}

	public CommandStatus UpdateCommand(ICommand command)
	{
        CommandStatus s = CommandStatus.CommandNotFound;
		
		if (command != null)
		{
            CommandEntry c = (CommandEntry)command;
			
			c.SetState(c.GetState() | CommandFlags.Refresh);
            ICommandTarget target;
            // load is false, so the handler of an unloaded module is left out and the command may
            // fall back to its initial state.
            return UpdateCommandInternal(c, GetCommandTargets(command, false), out target);
		}
		
		return s;
	}
	
	/// <summary>
	/// Status starts as CommandNotFound, so an empty chain behaves like a chain where no handler
	/// answered Stop.
	/// </summary>
	private CommandStatus UpdateCommandInternal(CommandEntry command, IList targets, out ICommandTarget hostedTarget)
	{
		CommandStatus status = CommandStatus.CommandNotFound;
		hostedTarget = null;
		
		int i = 0;
		while(i < targets.Count)
		{
			hostedTarget = (ICommandTarget)targets[i];
			status = hostedTarget.UpdateCommand(command);
			
			// Removing without advancing i lets the next handler slide into slot i. With targets
			// A, B, C and A answering RemoveTarget, the list becomes B, C and B is asked next. The
			// removal edits the list passed in.
			if (status == CommandStatus.RemoveTarget)
			{
				targets.RemoveAt(i);
			}
			else if (status == CommandStatus.Stop)
			{
				break;
			}
			else
			{
				i++;
			}
		}
		
		// Unless a handler answered Stop, the command's initial enabled and visible values are
		// restored and no handler is reported back to the caller.
		if (status != CommandStatus.Stop)
		{
			// this command has no handler - so we will restore its initial state
			command.Enabled = command.InitialEnabled();
			command.Visible = command.InitialVisible();
			hostedTarget = null;
		}
		
		// Command bars are told only when the StateChanged flag is set; the state is then cleared
		// to None for the next pass.
		if ((command.GetState() & CommandFlags.StateChanged) != 0)
			ServiceManager.CommandBars.OnCommandStateChanged(command);
		command.SetState(CommandFlags.None);
		
		return status;
	}
	
	/// <summary>
	/// Walks the list from the end and rebuilds the handler chain only when the group differs from
	/// the previous command's group. Adjacent commands of one group therefore share one chain, and
	/// a handler removed for one of them stays removed for the rest. Unlike UpdateCommand, no
	/// Refresh flag is set first.
	/// </summary>
	public void UpdateCommands(IList commands)
	{
		CommandEntry command;
		IList targets = null;
		ICommandTarget hostedTarget;
		string commandGroup = "";
		
		for (int i = commands.Count - 1; i >= 0; i--)
		{
			command = (CommandEntry)commands[i];
			
			if (commandGroup != command.Group)
			{
				targets = GetCommandTargets(command, false);
				commandGroup = command.Group;
			}
			
			UpdateCommandInternal(command, targets, out hostedTarget);
		}
	}
	
	/// <summary>
	/// Unknown group names are ignored.
	/// </summary>
	public virtual void UpdateCommandGroup(string commandGroup)
	{
		CommandGroup group = commandGroups[commandGroup] as CommandGroup;
		
		if (group == null)
			return;
		
		foreach (ICommand c in group.GetCommands().Values)
		{
			UpdateCommand(c);
		}
	}

	public ICommand FindCommand(string commandName, string commandGroup)
	{
		CommandGroup group = commandGroups[commandGroup] as CommandGroup;
		
		if (group != null)
		{
			return group.FindCommand(commandName);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// A group name may be registered only once, and a non-empty module id may own at most one
	/// group; any number of groups may use an empty id.
	/// </summary>
	public void RegisterCommandGroup(string commandGroup, Guid moduleId)
	{
		if (commandGroups.ContainsKey(commandGroup))
		{
			throw new DbToolsException(string.Format("Command group {0} already registered.", commandGroup));
		}
		
		// test ModuleId instance
		if (moduleId != Guid.Empty)
		{
			foreach (CommandGroup gr in commandGroups.Values)
			{
				if (gr.GetGroupId() == moduleId)
				{
					throw new DbToolsException(string.Format("Module \"{0}\" has command group registered already.", moduleId));
				}
			}
		}
		
		commandGroups.Add(commandGroup, new CommandGroup(commandGroup, moduleId));
	}

	/// <summary>
	/// Afterwards the group table is null, so the manager can serve no further group lookups.
	/// </summary>
	public void ReleaseResources()
	{
		if (contextCollection != null)
		{
			contextCollection.Clear();
			contextCollection = null;
		}
		
		if (commandGroups != null)
		{
			commandGroups.Clear();
			commandGroups = null;
		}
		
		GC.SuppressFinalize(this);
	}

	#endregion
}
