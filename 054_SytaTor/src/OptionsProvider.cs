using System;
using System.Collections;

using Devart.SytaTor;

/// <summary>
/// The options service. A group is made on first use, by the module that registered it or else
/// from the shell's own "&lt;id&gt;OptionGroup" class, and read from the registry; an edit works on
/// a copy that FinishEditGroup keeps (and saves) or drops. The registered pages form the tree of
/// the options dialog.
/// </summary>
internal sealed class OptionsProvider : IOptionService
{
	private readonly Hashtable groupModules = new Hashtable();
	private readonly Hashtable groups = new Hashtable();
	private readonly Hashtable editedGroups = new Hashtable();
	private readonly Hashtable pages = new Hashtable();
	private readonly PriorityNode root = new PriorityNode(null, Guid.Empty, null, 0);

	public event EventHandler OptionsChanged;

	public PriorityNode GetRootNode()
	{
		return root;
	}

	public void RegisterOptionGroup(Guid moduleId, string id)
	{
		groupModules[id] = moduleId;
	}

	/// <summary>A page whose parent is not registered goes under a heading of the parent's id.</summary>
	public void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position)
	{
		PriorityNode parent = parentId == null ? root : (PriorityNode)pages[parentId];
		if (parent == null)
		{
			parent = new PriorityNode(null, Guid.Empty, parentId, -1);
			pages[parentId] = parent;
			root.AddChild(parent);
		}
		PriorityNode node = new PriorityNode(id, moduleId, displayName, position);
		pages[id] = node;
		parent.AddChild(node);
	}

	public IOptionGroup GetOptionGroup(string groupId)
	{
		IOptionGroup group = (IOptionGroup)groups[groupId];
		if (group == null)
		{
			object moduleId = groupModules[groupId];
			IOptionProvider provider = moduleId == null ? null : ServiceManager.Modules.LoadModule((Guid)moduleId) as IOptionProvider;
			group = provider != null ? provider.CreateOptionGroup(groupId) : CreateShellGroup(groupId);
			if (group == null)
				throw new ArgumentException(groupId, "groupId");
			group.Load();
			groups[groupId] = group;
		}
		return group;
	}

	/// <summary>The shell's own groups by id.</summary>
	private static Hashtable ShellGroupTypes
	{
		get
		{
			if (shellGroupTypes == null)
			{
				shellGroupTypes = new Hashtable();
				foreach (Type type in typeof(OptionsProvider).Assembly.GetTypes())
					if (typeof(IOptionGroup).IsAssignableFrom(type) && !type.IsAbstract)
						shellGroupTypes[((IOptionGroup)Activator.CreateInstance(type, true)).Id] = type;
			}
			return shellGroupTypes;
		}
	}
	private static Hashtable shellGroupTypes;

	private static IOptionGroup CreateShellGroup(string groupId)
	{
		Type type = (Type)ShellGroupTypes[groupId];
		return type == null ? null : (IOptionGroup)Activator.CreateInstance(type, true);
	}

	/// <summary>Pages that edit the same group share one copy.</summary>
	public IOptionGroup StartEditGroup(string groupId)
	{
		IOptionGroup copy = (IOptionGroup)editedGroups[groupId];
		if (copy == null)
			editedGroups[groupId] = copy = (IOptionGroup)GetOptionGroup(groupId).Clone();
		return copy;
	}

	public void FinishEditGroup(string groupId, bool commit)
	{
		IOptionGroup copy = (IOptionGroup)editedGroups[groupId];
		editedGroups.Remove(groupId);
		if (copy == null || !commit)
			return;
		groups[groupId] = copy;
		copy.Save();
		OnOptionsChanged(EventArgs.Empty);
	}

	/// <summary>An option named without its group is looked for in every group the shell knows: its own groups
	/// first, so that a name they hold loads no module; a group whose module can't be loaded (its trial check
	/// ended the load) holds no name.</summary>
	public object GetValue(string optionName)
	{
		return GetValue(FindGroupOf(optionName), optionName);
	}

	public object GetValue(string groupId, string optionName)
	{
		return GetOptionGroup(groupId).GetValue(optionName);
	}

	public void SetValue(string optionName, object value)
	{
		SetValue(FindGroupOf(optionName), optionName, value);
	}

	public void SetValue(string groupId, string optionName, object value)
	{
		GetOptionGroup(groupId).SetValue(optionName, value);
	}

	private string FindGroupOf(string optionName)
	{
		ArrayList ids = new ArrayList(ShellGroupTypes.Keys);
		ids.AddRange(groupModules.Keys);
		foreach (string id in ids)
		{
			try
			{
				GetOptionGroup(id).GetValue(optionName);
				return id;
			}
			catch (Exception ex) when (ex is ArgumentException || ex is OperationAbortedException)
			{
			}
		}
		throw new ArgumentException(optionName, "optionName");
	}

	public void EditOptions()
	{
		using (OptionsDialog dialog = new OptionsDialog())
			dialog.ShowDialog(ServiceManager.MainWindow);
	}

	/// <summary>Groups are read when first used; this reads the ones in use again.</summary>
	public void Load()
	{
		foreach (IOptionGroup group in groups.Values)
			group.Load();
	}

	public void Save()
	{
		foreach (IOptionGroup group in groups.Values)
			group.Save();
	}

	/// <summary>Keeps what was set when the shell closes.</summary>
	public void Unload()
	{
		Save();
		groups.Clear();
	}

	public void OnOptionsChanged(EventArgs e)
	{
		if (OptionsChanged != null)
			OptionsChanged(this, e);
	}
}
