/*
 * Keeps a registry of commands and routes their updates and invocations. Commands live in named
 * CommandGroup tables, each optionally tied to a module id, and a group must be registered with
 * RegisterCommandGroup before AddCommand can add to it. For each update or invocation,
 * GetCommandTargets gathers candidate targets from the active window and the group's module.
 * UpdateCommandState then asks them in order until one reports Visible, and that target is the one
 * that receives InvokeCommand. Command bar contexts sit in a lazily built collection, and its
 * active members decide which bars stay shown when a context is switched on or off.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

#region CommandService class

class CommandService : CollectionBase, ICommandService
{
    CommandBarContextCollection contextCollection;
    /// <summary>
    /// Maps group name to CommandGroup. Names are unique, and a non-empty module id may own only
    /// one group.
    /// </summary>
    Hashtable groups = new Hashtable();
    /// <summary>
    /// A single list reused by every GetCommandTargets call, so each call clears and refills the
    /// list returned by the previous one.
    /// </summary>
    ArrayList targetList = new ArrayList(3);

    public CommandService()
    {
    }

    /// <summary>
    /// Flattens the tables of all registered groups into a new list, in Hashtable enumeration
    /// order, which is unspecified.
    /// </summary>
    public IList GetAllCommands()
    {
        ArrayList d = new ArrayList();
        CommandGroup e;
        foreach (object o in groups.Values)
        {
            e = (CommandGroup)o; 
            foreach (CommandItem f in e.GetCommandTable().Values)
                d.Add(f);
        }
        return d;
    }

    #region ICommandService Members

    public ICommandBarContextCollection ActiveContexts
    {
        get
        {
            // Built anew on each read from the contexts whose IsActive is true, so a collection
            // already returned does not follow later activation changes.
            CommandBarContextCollection contexts = new CommandBarContextCollection(this);
            foreach (ICommandBarContext context in (IEnumerable)this.Contexts)
                if (context.IsActive)
                    contexts.AddContext(context);
            return contexts;
        }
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
    /// Adds targets from most specific to least. For a tool window, its hosted control is added,
    /// but only once that control has been created. For a document window, its document is added
    /// and then the control of its active view. The group target always comes last. Since
    /// UpdateCommandState takes the first target that reports Visible, window targets win over the
    /// group target.
    /// </summary>
    private IList GetCommandTargets(ICommand command, bool loadModule)
    {
        targetList.Clear();
        ICommandTarget ct;

        IWindow iw = ServiceManager.Windows.ActiveWindow;
        if (iw is IToolWindow)
        {
            IToolWindow itw = (IToolWindow)iw;
            if (itw.IsControlCreated)
            {
                ct = itw.HostedControl as ICommandTarget;
                if (ct != null)
                    targetList.Add(ct);
            }
        }
        else
        if (iw is IDocumentWindow)
        {
            IDocumentWindow idw = (IDocumentWindow)iw;
            ct = idw.Document as ICommandTarget;
            if (ct != null)
                targetList.Add(ct); 
            IDocumentView activeView = idw.ActiveView;
            if (activeView != null)
            {
                ct = activeView.Control as ICommandTarget;
                if (ct != null)
                    targetList.Add(ct);
            }
        }

        ct = this.GetGroupTarget(command.Group, loadModule);
        if (ct != null)
            targetList.Add(ct);

        return targetList;
    }

    /// <summary>
    /// A group whose module id is Guid.Empty uses CommandTargetHelper.Default. Otherwise the module
    /// is loaded when loadModule is true, or only looked up when it is false. A module that is not
    /// an ICommandTarget gives null, and so does an unregistered group.
    /// </summary>
    protected ICommandTarget GetGroupTarget(string commandGroup, bool loadModule)
    {
        ICommandTarget ct = null;
        CommandGroup crec = this.groups[commandGroup] as CommandGroup;
        if (crec != null)
        {
            if (crec.ModuleId == Guid.Empty)
                ct = CommandTargetHelper.Default;
            else
            {
                IModule m = null;
                if (loadModule)
                    m = ServiceManager.Modules.LoadModule(crec.ModuleId);
                else
                    m = ServiceManager.Modules[crec.ModuleId];
                ct = m as ICommandTarget;
            }
        }
        return ct;
    }

    public ICommandBarContextCollection Contexts
    {
        get
        {
            if (this.contextCollection == null)
                this.contextCollection = this.CreateCommandBarContextCollection();
            return this.contextCollection;
        }
    }

    public ICommand AddCommand(string commandName, string commandGroup, 
        string category, string displayText, string toolTipText, int imageId)
    {
        // Defaults the new command to visible but disabled.
        return AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId,
            true, false);
    }

    public ICommand AddCommand(string commandName, string commandGroup, 
        string category, string displayText, string toolTipText, int imageId, 
        bool defaultVisible, bool defaultEnabled)
    {
        // Throws DbToolsException if the group is not registered or already holds a command with
        // this name.
        CommandGroup crec = this.groups[commandGroup] as CommandGroup;
        if (crec == null) 
            throw new DbToolsException(String.Format("Unknown command group \"{0}\"", commandGroup));
        if (crec.FindCommand(commandName) != null) 
            throw new DbToolsException(String.Format("Command group \"{0}\" already contains command \"{1}\"",
                commandGroup, commandName));
        CommandItem c = new CommandItem(commandName, commandGroup, category, displayText, toolTipText, imageId,
            defaultVisible, defaultEnabled);
        crec.AddCommand(c);
        return c;
    }

    public CommandStatus InvokeCommand(string commandName, string commandGroup)
    {
        CommandGroup crec = this.groups[commandGroup] as CommandGroup;
        // An unregistered group yields NotSupported, while a registered group that lacks the
        // command yields Unknown.
        if (crec == null)
            return CommandStatus.NotSupported;

        ICommand cd = crec.FindCommand(commandName);
        if (cd != null)
            return this.InvokeCommand(cd);
        else
            return CommandStatus.Unknown;
    }

    public CommandStatus InvokeCommand(ICommand command)
    {
        if (command == null)
            return CommandStatus.NotSupported;

        ICommandTarget ict;
        CommandItem cr = (CommandItem)command;
        // The Updating flag marks the command while targets are queried, and UpdateCommandState
        // resets the state to None when it is done.
        cr.SetState(cr.GetState() | CommandState.Updating);
        // Passing true loads the group's module, so invoking can start a module that updating
        // alone would only look up.
        CommandStatus cs = this.UpdateCommandState(cr, this.GetCommandTargets(command, true), out ict);
        // The command goes only to the target that reported Visible, and only if that update left
        // it Enabled. Otherwise the update status is returned unchanged.
        if ((ict != null) && command.Enabled)
             cs = ict.InvokeCommand(command);

        return cs;
    }

    public CommandStatus UpdateCommand(string commandName, string commandGroup)
    {
        return UpdateCommand( this.FindCommand(commandName, commandGroup) );
    }

    public CommandStatus UpdateCommand(ICommand command)
    {
        CommandStatus cs = CommandStatus.Unknown;
        if (command != null)
        {
            CommandItem cr = (CommandItem)command;
            cr.SetState(cr.GetState() | CommandState.Updating);
            ICommandTarget ict;
            return UpdateCommandState(cr, this.GetCommandTargets(command, false), out ict);
        }
        return cs;
    }

    /// <summary>
    /// Walks the targets in order. A NotSupported result removes that target without advancing,
    /// Visible stops and keeps that target, and any other status moves on. Example: for [A, B, C],
    /// where A says NotSupported and B says Visible, the caller's list becomes [B, C] and target is
    /// B.
    /// </summary>
    private CommandStatus UpdateCommandState(CommandItem command, IList targets, out ICommandTarget target)
    {
        CommandStatus cs = CommandStatus.Unknown;
        target = null;
        int i = 0;
        while (i < targets.Count)
        {
            target = (ICommandTarget)targets[i];
            cs = target.UpdateCommand(command);
            if (cs == CommandStatus.NotSupported)
                targets.RemoveAt(i);
            else
            if (cs == CommandStatus.Visible)
                break;
            else
                i++;
        }

        // When no target reports Visible, the command falls back to its default enabled and
        // visible values, and no target is returned.
        if (cs != CommandStatus.Visible)
        {
            command.Enabled = command.IsEnabledByDefault;
            command.Visible = command.IsVisibleByDefault;
            target = null;
        }

        // Command bars are notified only if the Changed bit was set during the update; after that,
        // all state bits are cleared.
        if ((command.GetState() & CommandState.Changed) != 0)
            ServiceManager.CommandBars.OnCommandStateChanged(command);

        command.SetState(CommandState.None);
        return cs;
    }

    public void UpdateCommands(IList commands)
    {
        CommandItem cr;
        IList cl = null;
        string commandGroup = "";
        // Visits commands from last to first. Targets are fetched again only when a command's
        // group differs from the previous one, so consecutive commands of one group share a list,
        // including removals UpdateCommandState made for earlier commands.
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            cr = (CommandItem)commands[i];
            if (commandGroup != cr.Group)
            {
                cl = this.GetCommandTargets(cr, false);
                commandGroup = cr.Group;
            }
            ICommandTarget ict;
            this.UpdateCommandState(cr, cl, out ict);
        }
    }

    public virtual void UpdateCommandGroup(String commandGroup)
    {
        CommandGroup crec = this.groups[commandGroup] as CommandGroup;
        foreach (ICommand cmd in crec.GetCommandTable().Values)
        {
            UpdateCommand(cmd);
        }
    }

    public ICommand FindCommand(string commandName, string commandGroup)
    {
        CommandGroup crec = this.groups[commandGroup] as CommandGroup;
        if (crec != null)
            return crec.FindCommand(commandName);
        return null;
    }

    /// <summary>
    /// Any number of groups may use an empty module id.
    /// </summary>
    public void RegisterCommandGroup(string commandGroup, Guid moduleId)
    {
        if (this.groups.ContainsKey(commandGroup)) 
            throw new DbToolsException(String.Format("Command group {0} already registered.",
                commandGroup));
        if (moduleId != Guid.Empty)
        {
            foreach (CommandGroup crec in this.groups.Values)
            {
                if (crec.ModuleId == moduleId)
                    throw new DbToolsException(String.Format("Module \"{0}\" has command group registered already.",
                        moduleId));
            }
        }
        this.groups.Add(commandGroup, new CommandGroup(commandGroup, moduleId));
    }

    #endregion

    /// <summary>
    /// Clears the context collection and the group table, then drops the references to both.
    /// </summary>
    public void ReleaseResources()
    {
        if (this.contextCollection != null)
        {
            this.contextCollection.Clear();
            this.contextCollection = null;
        }
        if (this.groups != null)
        {
            this.groups.Clear();
            this.groups = null;
        }
        System.GC.SuppressFinalize(this);
    }

}
#endregion

#region CommandBarContextCollection

class CommandBarContextCollection : CollectionBase, ICommandBarContextCollection
{
    CommandService service;
    public CommandBarContextCollection(CommandService owner)
    {
        this.service = owner;
    }

    /// <summary>
    /// Context names must be unique within the collection, and a duplicate throws.
    /// </summary>
    public int AddContext(ICommandBarContext context)
    {
        if (this.FindIndex(context.Name) > -1)
            throw new Exception(String.Format("Context {0} already exists.", context.Name));
        else
            return List.Add(context);
    }

    /// <summary>
    /// Linear search comparing names with ordinal string equality; returns -1 when the name is
    /// absent.
    /// </summary>
    private int FindIndex(string name)
    {
        int i = -1;
        ICommandBarContext cc;
        for (int n = 0; n < Count; n++)
        {
            cc = this[n];
            if (cc.Name == name)
            {
                i = n;
                break;
            }
        }
        return i;
    }


    #region ICommandBarContextCollection Members
    public ICommandBarContext this[int index]
    {
        get { return (ICommandBarContext)List[index]; }
    }

    /// <summary>
    /// Get-or-create: a missing name makes a new context through the service's overridable
    /// CreateContext and adds it.
    /// </summary>
    public ICommandBarContext this[string name]
    {
        get
        {
            int i = this.FindIndex(name);
            if (i > -1)
                return this[i];
            return Add(name);
        }
    }

    public ICommandBarContext Add(string name)
    {
        if (this.FindIndex(name) > -1)
            throw new Exception(String.Format("Context {0} already exists.", name));
        ICommandBarContext c = service.CreateContext(name, this);
        List.Add(c);
        return c;
    }

    public void Remove(ICommandBarContext context)
    {
        List.Remove(context);
    }
    #endregion
}
#endregion

#region CommandGroup
/// <summary>
/// Holds one group's commands keyed by name, creating the table on first use. Hashtable.Add throws
/// ArgumentException on a duplicate name, and FindCommand gives null for an unknown one.
/// </summary>
class CommandGroup
{
    string name;
    Guid moduleId;
    Hashtable commands;

    public CommandGroup(string groupName, Guid groupModuleId)
    {
        name = groupName;
        moduleId = groupModuleId;
    }

    public Guid ModuleId
    {
        get { return moduleId; }
    }

    public string GroupName
    {
        get { return name; }
    }

    public Hashtable GetCommandTable()
    {
        if (commands == null)
            commands = new Hashtable();
        return commands;
    }

    public void AddCommand(ICommand command)
    {
        GetCommandTable().Add(command.Name, command);
    }

    public ICommand FindCommand(string commandName)
    {
        return GetCommandTable()[commandName] as ICommand;
    }
}
#endregion

#region CommandBarContext

class CommandBarContext : ICommandBarContext
{
    string name;
    string id;
    EmptyCommandBarCollection commandBars;
    EmptyCommandBarCollection toolsBarsLayout;
    CommandBarContextCollection collection;
    bool active;

    public CommandBarContext(string contextName, CommandBarContextCollection owner)
    {
        // The Id starts as the empty Guid in "D" form until it is set.
        id = System.Guid.Empty.ToString("D");
        name = contextName;
        collection = owner;
    }

    public CommandBarContextCollection ParentCollection
    {
        get { return collection; }
    }

    #region ICommandBarContext Members

    /// <summary>
    /// A visible bar not held by any active context becomes ReadOnly, and a hidden bar not marked
    /// Custom is shown again. Because active is set only after the loop, ExistsInActive does not
    /// yet count this context.
    /// </summary>
    protected virtual void Activate()
    {
        if (active)
            return;
        for (int i = 0; i < ((ICollection)CommandBars).Count; i++)
        {
            ICommandBar cb = ((ICommandBar)CommandBars[i]);
            if (cb.Visible)
            {
                if (!ExistsInActive(cb))
                    cb.Visibility = Visibility.ReadOnly;
            }
            else
                if (cb.Visibility != Visibility.Custom)
                    CommandBars[i].Visible = true;
        }
        active = true;
    }

    /// <summary>
    /// Clearing active first makes ExistsInActive ignore this context. Hidden bars are marked
    /// Custom, and visible non-ReadOnly bars are hidden unless another active context also holds
    /// them.
    /// </summary>
    protected virtual void Deactivate()
    {
        if (!active)
            return;
        active = false;
        foreach (ICommandBar icb in (IEnumerable)CommandBars)
        {
            if (!icb.Visible)
                icb.Visibility = Visibility.Custom;
            else
            if (icb.Visibility != Visibility.ReadOnly)
            {
                if (!ExistsInActive(icb))
                    icb.Visible = false;
            }
        }
    }

    /// <summary>
    /// Compares by reference against every bar of every active context, and each active context
    /// must be a CommandBarContext for the cast to succeed.
    /// </summary>
    public virtual bool ExistsInActive(ICommandBar cmdBar)
    {
        bool ret = false;

        ICommandBarContextCollection ccc = ServiceManager.Commands.ActiveContexts;
        CommandBarContext jc;
        foreach (object o in (IEnumerable)ccc)
        {
            jc = (CommandBarContext)o;
            foreach (ICommandBar icb in (IEnumerable)jc.CommandBars)
            {
                if (icb == cmdBar)
                {
                    ret = true;
                    break;
                }
            }
            if (ret)
                break;
        }

        return ret;
    }

    public ICommandBarCollection CommandBars
    {
        get
        {
            if (commandBars == null)
                commandBars = new EmptyCommandBarCollection();
            return commandBars;
        }
    }

    public virtual string Id
    {
        get
        {
            return id; 
        }

        set
        {
            id = value;
        }
    }

    public virtual bool IsActive
    {
        get 
        { 
            return active; 
        }
        
        set
        {
            // Both calls return at once if the context is already in the requested state.
            if (value)
                Activate();
            else
                Deactivate();
        }
    }

    public String Name
    {
        get { return name; }
    }

    public ICommandBarCollection ToolsBarsLayout
    {
        get
        {
            if (toolsBarsLayout == null)
            {
                toolsBarsLayout = new EmptyCommandBarCollection();
            }
            return toolsBarsLayout;
        }
    }

    #endregion
}
#endregion

#region EmptyCommandBarCollection
/// <summary>
/// Add and Remove store nothing, so the Count inherited from CollectionBase stays zero. The indexer
/// returns null, Contains returns false and IndexOf returns -1, so loops such as those in
/// CommandBarContext run no iterations.
/// </summary>
class EmptyCommandBarCollection : CollectionBase, ICommandBarCollection
{
    public EmptyCommandBarCollection()
    {
	}

	public ICommandBar this[int index]
	{
		get { return null; }
	}

	public void Add(ICommandBar commandBar)
	{
	}

	public void Remove(ICommandBar commandBar)
	{
	}

    public bool Contains(ICommandBar commandBar)
	{
		return false;
	}

	public int IndexOf(string commandBarName)
	{
		return -1;
	}
}
#endregion
