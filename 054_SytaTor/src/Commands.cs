using System;
using System.Collections;
using System.Drawing;

using Devart.SytaTor;
using JallaRel.DbTools.Utils;

/// <summary>
/// The bar controls of a command: every control made for the command registers here, so that a
/// change of the command's state reaches all of them (a list command also fills its list boxes).
/// </summary>
internal abstract class ListCommandAdapter
{
	private readonly CommandBarControlTable controls = new CommandBarControlTable();

	/// <summary>Each control of the command, with the bar that holds it.</summary>
	public CommandBarControlTable Controls
	{
		get { return controls; }
	}

	public void RegisterControl(ICommandBarControl control)
	{
		controls[control] = control.ParentBar;
	}

	public void UnregisterControl(ICommandBarControl control)
	{
		controls.Remove(control);
	}
}

/// <summary>
/// A command of the shell: its texts, image and state. The flags give the start state: hidden
/// (DefaultInvisible), disabled (DefaultDisabled), otherwise shown and enabled.
/// </summary>
internal class Command : ListCommandAdapter, ICommand, IDisposable
{
	private readonly string name;
	private readonly string group;
	private readonly string category;
	private readonly int imageId;
	private readonly CommandFlags flags;
	private string text;
	private string toolTip;
	private bool enabled;
	private bool visible;
	private bool isChecked;

	public Command(string name, string group, string category, string text, string toolTip, int imageId, CommandFlags flags)
	{
		this.name = name;
		this.group = group;
		this.category = category;
		this.text = text;
		this.toolTip = toolTip;
		this.imageId = imageId;
		this.flags = flags;
		this.visible = (flags & CommandFlags.DefaultInvisible) == 0;
		this.enabled = (flags & CommandFlags.DefaultDisabled) == 0;
	}

	public string Name { get { return name; } }
	public string Group { get { return group; } }
	public string Category { get { return category; } }
	public int ImageId { get { return imageId; } }
	public CommandFlags Flags { get { return flags; } }
	public string Text { get { return text; } set { text = value; } }
	public string ToolTip { get { return toolTip; } set { toolTip = value; } }
	public bool Enabled { get { return enabled; } set { enabled = value; } }
	public bool Visible { get { return visible; } set { visible = value; } }
	public bool Checked { get { return isChecked; } set { isChecked = value; } }

	/// <summary>The image of the command from the shell's image repository (null without one).</summary>
	public Image Icon
	{
		get
		{
			if (imageId < 0 || !ServiceManager.IsServiceRegistered(typeof(IImageRepository)))
				return null;
			return ServiceManager.Images.GetImage(imageId);
		}
	}

	public override string ToString()
	{
		return group + "." + name;
	}

	/// <summary>Removes the command's controls from their bars.</summary>
	public void Dispose()
	{
		foreach (DictionaryEntry entry in new Hashtable(Controls))
			if (entry.Value is ICommandBar)
				((ICommandBar)entry.Value).RemoveControl(entry.Key);
		Controls.Clear();
	}
}

/// <summary>
/// Holds the commands by group and name, and runs a command's handlers: those of the active
/// window's control first, then those of the active document's provider module, then those of the
/// module that registered the command's group, then the shell's own (Handlers). A handler that leaves the status Handled ends the search.
/// </summary>
internal sealed class CommandService : ICommandService, IService
{
	private readonly Hashtable commands = new Hashtable();
	private readonly Hashtable groupModules = new Hashtable();
	private readonly CommandTargetHelper handlers = new CommandTargetHelper();

	/// <summary>The shell's own handlers, the last target asked.</summary>
	public ICommandTarget Handlers
	{
		get { return handlers; }
	}

	/// <summary>The shell keeps its contexts in the command bar service (UI contexts); a document view names its own.</summary>
	public ICommandBarContextCollection Contexts
	{
		get { return contexts; }
	}

	private readonly NamedContexts contexts = new NamedContexts();

	/// <summary>The contexts that the providers' document views name, each made when first asked for.</summary>
	private sealed class NamedContexts : CollectionBase, ICommandBarContextCollection
	{
		public ICommandBarContext this[int index] { get { return (ICommandBarContext)List[index]; } }

		public ICommandBarContext this[string name]
		{
			get
			{
				foreach (ICommandBarContext context in List)
					if (context.Name == name)
						return context;
				return Add(name);
			}
		}

		public ICommandBarContext Add(string name)
		{
			NamedContext context = new NamedContext { Name = name, Id = name };
			List.Add(context);
			return context;
		}

		public void Remove(ICommandBarContext context)
		{
			List.Remove(context);
		}
	}

	/// <summary>Its bars and state are those of the command bar service's UI context of its name, made when first asked for.</summary>
	private sealed class NamedContext : ICommandBarContext
	{
		public string Name { get; set; }
		public string Id { get; set; }
		private IToolbarSet Set
		{
			get
			{
				ContextCollection sets = ((CommandBarBase)ServiceManager.CommandBars).ContextCollection;
				return sets[Name] ?? sets.CreateContext(Name, Guid.Empty);
			}
		}
		public bool IsActive { get { return Set.IsActive; } set { Set.IsActive = value; } }
		public JallaRel.DbTools.ICommandBarCollection CommandBars { get { return (JallaRel.DbTools.ICommandBarCollection)Set.CommandBars; } }
		public JallaRel.DbTools.ICommandBarCollection ToolsBarsLayout { get { return (JallaRel.DbTools.ICommandBarCollection)Set.ToolsBarsLayout; } }
	}

	public ICommandBarContextCollection ActiveContexts
	{
		get { return null; }
	}

	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId)
	{
		return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, CommandFlags.Visible);
	}

	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, bool defaultVisible, bool defaultEnabled)
	{
		return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId,
			(defaultVisible ? CommandFlags.None : CommandFlags.DefaultInvisible) | (defaultEnabled ? CommandFlags.None : CommandFlags.DefaultDisabled));
	}

	/// <summary>A second command of the same name and group replaces the first.</summary>
	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandFlags flags)
	{
		Command command = new Command(commandName, commandGroup, category, displayText, toolTipText, imageId, flags);
		commands[Key(commandName, commandGroup)] = command;
		return command;
	}

	public ICommand FindCommand(string commandName, string commandGroup)
	{
		return (ICommand)commands[Key(commandName, commandGroup)];
	}

	public void RegisterCommandGroup(string commandGroup, Guid moduleId)
	{
		groupModules[commandGroup] = moduleId;
	}

	public CommandStatus InvokeCommand(string commandName, string commandGroup)
	{
		return InvokeCommand(commandName, commandGroup, null);
	}

	public CommandStatus InvokeCommand(string commandName, string commandGroup, object arg)
	{
		ICommand command = FindCommand(commandName, commandGroup);
		return command == null ? CommandStatus.Unhandled : InvokeCommand(command, arg);
	}

	public CommandStatus InvokeCommand(ICommand command)
	{
		return InvokeCommand(command, null);
	}

	public CommandStatus InvokeCommand(ICommand command, object arg)
	{
		foreach (ICommandTarget target in GetTargets(command))
			if (target.InvokeCommand(command, arg) == CommandStatus.Handled)
				return CommandStatus.Handled;
		return CommandStatus.Unhandled;
	}

	public CommandStatus UpdateCommand(string commandName, string commandGroup)
	{
		ICommand command = FindCommand(commandName, commandGroup);
		return command == null ? CommandStatus.Unhandled : UpdateCommand(command, null);
	}

	public CommandStatus UpdateCommand(ICommand command)
	{
		return UpdateCommand(command, null);
	}

	/// <summary>A command that no handler updates keeps the state it has.</summary>
	public CommandStatus UpdateCommand(ICommand command, object arg)
	{
		foreach (ICommandTarget target in GetTargets(command))
			if (target.UpdateCommand(command, arg) == CommandStatus.Handled)
				return CommandStatus.Handled;
		return CommandStatus.Unhandled;
	}

	public void UpdateCommands(IList commandList)
	{
		foreach (ICommand command in commandList)
			UpdateCommand(command, null);
	}

	public void UpdateCommandGroup(string commandGroup)
	{
		foreach (ICommand command in commands.Values)
			if (command.Group == commandGroup)
				UpdateCommand(command, null);
	}

	public void Unload()
	{
		commands.Clear();
	}

	private IList GetTargets(ICommand command)
	{
		ArrayList targets = new ArrayList();
		IToolWindow window = ServiceManager.IsServiceLoaded(typeof(IWindowService)) ? ServiceManager.Windows.ActiveWindow as IToolWindow : null;
		if (window != null && window.IsControlCreated && window.HostedControl is ICommandTarget)
			targets.Add(window.HostedControl);
		// The active document's commands (the "Document" group) are handled by the provider module that made it.
		IConnectedDocument document = ServiceManager.IsServiceLoaded(typeof(IDocumentService)) ? ServiceManager.Documents.ActiveDocument as IConnectedDocument : null;
		if (document != null && ServiceManager.Providers[document.Provider].CreateObject("Factory") is ICommandTarget provider)
			targets.Add(provider);
		if (groupModules.Contains(command.Group))
		{
			ICommandTarget module = ServiceManager.Modules.LoadModule((Guid)groupModules[command.Group]) as ICommandTarget;
			if (module != null && !targets.Contains(module))
				targets.Add(module);
		}
		targets.Add(handlers);
		return targets;
	}

	private static string Key(string commandName, string commandGroup)
	{
		return commandGroup + "\u0001" + commandName;
	}
}
