using System;
using System.Collections;
using System.Drawing;

using DevExpress.XtraBars;

using Devart.SytaTor;

/// <summary>
/// The command bars of the shell over an XtraBars BarManager: the service keeps the bars by name,
/// makes bars and controls through CreateCommandBar and CreateCommandControl, and keeps the UI
/// contexts (ContextCollection) that show and hide bars. It starts with the main menu and its
/// standard menus, under which the modules add their own.
/// </summary>
internal abstract class CommandBarBase : CollectionBase, ICommandBarService
{
	/// <summary>The standard menus of the main menu: name, caption, position.</summary>
	private static readonly object[] StandardMenus =
	{
		"CRFileMenu", "&File", 100, "CREditMenu", "&Edit", 200, "CRViewMenu", "&View", 300,
		"CRDebugMenu", "&Debug", 560, "CRDatabaseMenu", "&Database", 600, "CRToolsMenu", "&Tools", 700, "CRWindowMenu", "&Window", 800,
		"CRHelpMenu", "&Help", 900
	};

	protected BarManager _barManager;
	private readonly ContextCollection contexts;
	private readonly Hashtable autoVisibility = new Hashtable();
	private bool contextChangesSuspended;
	private readonly Hashtable pendingContexts = new Hashtable();

	protected CommandBarBase()
	{
		contexts = new ContextCollection(this);
		Initialize();
		AddCommandBar(CommandBarType.Menu, "CRMainMenu", "Main Menu", null, 0, true, null, null, Guid.Empty);
		for (int i = 0; i < StandardMenus.Length; i += 3)
			AddCommandBar(CommandBarType.Menu, (string)StandardMenus[i], (string)StandardMenus[i + 1], "CRMainMenu", (int)StandardMenus[i + 2], true, null, null, Guid.Empty);
		AddCommandBar(CommandBarType.Menu, "CRMenuDatabaseNew", "&New", "CRDatabaseMenu", 500, true, null, null, Guid.Empty);
	}

	protected virtual void Initialize()
	{
	}

	/// <summary>The UI contexts (toolbar sets) of the shell.</summary>
	public ContextCollection ContextCollection
	{
		get { return contexts; }
	}

	/// <summary>The toolbar sets, each with the bars it shows.</summary>
	public IToolbarSetCollection CommandBars
	{
		get { return contexts; }
	}

	public virtual IToolbarSet CreateContext(ContextCollection owner, string name, Guid id)
	{
		return new WorkspaceContext(owner, name, id);
	}

	protected abstract ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, ICommand command, string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible);

	protected abstract ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar);

	protected virtual void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl)
	{
	}

	public virtual void UpdateControls()
	{
	}

	public virtual void Unload()
	{
		foreach (ICommandBar bar in InnerList)
			if (bar != null)
				bar.Delete();
		InnerList.Clear();
	}

	public IShortcutManager ShortcutManager
	{
		get { return null; }
	}

	public ICommandBar this[int index]
	{
		get { return (ICommandBar)InnerList[index]; }
	}

	public ICommandBar this[string name]
	{
		get
		{
			foreach (ICommandBar bar in InnerList)
				if (bar != null && bar.Name == name)
					return bar;
			return null;
		}
	}

	/// <summary>
	/// A menu bar is the shell's toolbar of that name, under a parent a submenu of it, as a popup under a parent is;
	/// without a parent a context menu. A bar that opens from a command (commandName) is attached
	/// to the controls of that command. An unknown parent gives null.
	/// </summary>
	public ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
		bool defaultVisible, string commandName, string commandGroup, Guid id)
	{
		ICommandBar existing = this[name];
		if (existing != null)
			return existing;
		ICommand command = commandName == null ? null : ServiceManager.Commands.FindCommand(commandName, commandGroup);
		ICommandBar parentBar = string.IsNullOrEmpty(parentName) ? null : this[parentName];
		if (!string.IsNullOrEmpty(parentName) && parentBar == null)
			return null;
		if (type == CommandBarType.MenuBar)
			type = parentBar == null ? CommandBarType.Toolbar : CommandBarType.Menu;
		else if (type == CommandBarType.Popup)
			type = parentBar == null ? CommandBarType.PopupMenu : CommandBarType.Menu;
		ICommandBar bar = CreateCommandBar(type, name, displayName ?? name, command, parentName, position, id, parentBar, defaultVisible);
		if (bar != null && command != null && parentBar == null)
			foreach (ICommandBarControl control in new ArrayList(command.Controls.Keys))
				AttachCommandBarToControl(bar, control);
		return bar;
	}

	public ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
		string commandBarName, int position, string caption)
	{
		ICommandBarControl control = AddControl(type, commandName, commandGroup, commandBarName, position, 0, true);
		if (control != null && caption != null)
			control.Caption = caption;
		return control;
	}

	public ICommandBarControl AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup,
		string commandBarName, int position, int width, bool showCaption)
	{
		return AddControl(type, commandName, commandGroup, commandBarName, position, width, showCaption);
	}

	private ICommandBarControl AddControl(CommandBarControlType type, string commandName, string commandGroup,
		string commandBarName, int position, int width, bool showCaption)
	{
		ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
		if (command == null)
			return null;
		ICommandBarControl control = CreateCommandControl(type, command, commandBarName, position, width, showCaption, null);
		if (control != null)
		{
			ListCommandAdapter adapter = command as ListCommandAdapter;
			if (adapter != null)
				adapter.RegisterControl(control);
			if (control is ICommandBarItem)
				((ICommandBarItem)control).UpdateState(true);
		}
		return control;
	}

	public ICommandBar Add(CommandBarType type, string name, string displayName)
	{
		return AddCommandBar(type, name, displayName, null, -1, true, null, null, Guid.Empty);
	}

	public ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position)
	{
		return AddCommandBar(type, name, displayName, parentName, position, true, null, null, Guid.Empty);
	}

	public ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position)
	{
		return AddCommandBar(type, command.Name, command.Text, parentName, position, true, command.Name, command.Group, Guid.Empty);
	}

	public void OnCommandStateChanged(ICommand command)
	{
		foreach (object control in command.Controls.Keys)
			if (control is ICommandBarItem)
				((ICommandBarItem)control).UpdateState(false);
	}

	public void Remove(ICommandBar commandBar)
	{
		commandBar.Delete();
		InnerList.Remove(commandBar);
	}

	public void RegisterUIContext(string name, string id)
	{
		if (contexts[name] == null)
			contexts.CreateContext(name, new Guid(id));
	}

	/// <summary>While context changes are suspended the last wish per context is kept and applied when they resume.</summary>
	public void SetUIContextActive(string name, bool active)
	{
		if (contextChangesSuspended)
		{
			pendingContexts[name] = active;
			return;
		}
		IToolbarSet context = contexts[name];
		if (context == null)
			return;
		context.IsActive = active;
		foreach (DictionaryEntry entry in autoVisibility)
			if ((string)entry.Value == name && this[(string)entry.Key] != null)
				this[(string)entry.Key].Visible = active;
	}

	public void SetUIContextChangesSuspense(bool suspend)
	{
		contextChangesSuspended = suspend;
		if (!suspend)
		{
			foreach (DictionaryEntry entry in pendingContexts)
				SetUIContextActive((string)entry.Key, (bool)entry.Value);
			pendingContexts.Clear();
		}
	}

	public void SetCommandBarAutoVisibility(string commandBarName, string uiContextName)
	{
		autoVisibility[commandBarName] = uiContextName;
		ICommandBar bar = this[commandBarName];
		IToolbarSet context = contexts[uiContextName];
		if (bar != null && context != null)
		{
			context.CommandBars.Add(bar);
			bar.Visible = context.IsActive;
		}
	}

	/// <summary>The context menu of the selected objects: the items their nodes give.</summary>
	public void ShowPopup(Point position, IList selectedObjects, ICommandTarget priorCommandTarget)
	{
		ArrayList items = new ArrayList();
		foreach (object selected in selectedObjects)
			if (selected is INode)
				((INode)selected).GetContextMenuItems(items);
		ShowDynamicPopup(position, items);
	}

	/// <summary>A popup menu of the given menu items (System.Windows.Forms.MenuItem), made for this showing.</summary>
	public void ShowDynamicPopup(Point position, IList items)
	{
		if (items.Count == 0)
			return;
		PopupMenu popup = new PopupMenu(_barManager);
		foreach (object item in items)
		{
			System.Windows.Forms.MenuItem menuItem = item as System.Windows.Forms.MenuItem;
			if (menuItem == null || menuItem.Text == "-")
				continue;
			BarButtonItem button = new BarButtonItem(_barManager, menuItem.Text);
			button.Enabled = menuItem.Enabled;
			button.ItemClick += delegate { menuItem.PerformClick(); };
			popup.ItemLinks.Add(button);
		}
		popup.ShowPopup(position);
	}
}

/// <summary>
/// Base of the shell's bars: holds the bar's controls in position order on its XtraBars links
/// holder (NativeItem, made on first use by CreateNativeItem), and runs the commands of its
/// controls through the command service. Controls whose positions lie in another block of 500
/// start a group.
/// </summary>
internal abstract class XtraCommandBar : ICommandBarHost
{
	private readonly BarManager barManager;
	private readonly CommandBarType type;
	private readonly string name;
	private readonly string displayName;
	private Guid id;
	private Visibility visibility = Visibility.Visible;
	private object nativeItem;
	private bool creatingNativeItem;
	private readonly BarControlCollection controls = new BarControlCollection();
	private EventHandler itemClicked;

	protected XtraCommandBar(BarManager barManager, CommandBarType type, string name, string displayName, Guid id)
	{
		this.barManager = barManager;
		this.type = type;
		this.name = name;
		this.displayName = displayName;
		this.id = id;
	}

	public string Name { get { return name; } }
	public string DisplayName { get { return displayName; } }
	public CommandBarType Type { get { return type; } }
	public BarManager BarManager { get { return barManager; } }

	public string Id
	{
		get { return id.ToString("B"); }
		set { id = new Guid(value); }
	}

	public virtual Visibility Visibility
	{
		get { return visibility; }
		set { visibility = value; }
	}

	public abstract bool Visible { get; set; }

	public ICommandBarControlCollection Controls
	{
		get { return controls; }
	}

	/// <summary>The XtraBars object of the bar (a Bar, a sub-item, a popup menu ...).</summary>
	public object NativeItem
	{
		get
		{
			if (nativeItem == null && !creatingNativeItem)
			{
				creatingNativeItem = true;
				try { CreateNativeItem(); }
				finally { creatingNativeItem = false; }
			}
			return nativeItem;
		}
		protected set { nativeItem = value; }
	}

	protected abstract void CreateNativeItem();

	public virtual BarItemLinkCollection BarItemLinks
	{
		get
		{
			object native = NativeItem;
			if (native is BarLinksHolder)
				return ((BarLinksHolder)native).ItemLinks;
			if (native is BarCustomContainerItem)
				return ((BarCustomContainerItem)native).ItemLinks;
			return null;
		}
	}

	public virtual LinksInfo LinksPersistInfo
	{
		get
		{
			object native = NativeItem;
			if (native is BarLinksHolder)
				return ((BarLinksHolder)native).LinksPersistInfo;
			if (native is BarCustomContainerItem)
				return ((BarCustomContainerItem)native).LinksPersistInfo;
			return null;
		}
	}

	public object AddControl(ICommand command, bool beginGroup)
	{
		ICommandBarControl control = AddControl(command, CommandBarControlType.Button, -1);
		if (control is ICommandBarItem)
		{
			((ICommandBarItem)control).UpdateState(true);
			((ICommandBarItem)control).SetBeginGroup(beginGroup);
		}
		return control;
	}

	/// <summary>position -1 puts the control last.</summary>
	public virtual ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
	{
		ICommandBarItem item = CreateBarControl(command, type, position);
		LinkControl(item);
		return item;
	}

	/// <summary>Adds the item's link to the native links at its position, starting a group where the block of 500 changes.</summary>
	protected void LinkControl(ICommandBarItem item)
	{
		int index = controls.Count;
		for (int i = 0; i < controls.Count; i++)
			if (item.Position >= 0 && controls[i].Position > item.Position)
			{
				index = i;
				break;
			}
		controls.Insert(index, item);
		BarItemLinkCollection links = BarItemLinks;
		if (links == null)
			return;
		if (!BarManager.Items.Contains(item.BarItem))
			BarManager.Items.Add(item.BarItem);
		item.BarItemLink = links.Insert(Math.Min(index, links.Count), item.BarItem);
		for (int i = 0; i < controls.Count; i++)
			if (controls[i] is ICommandBarItem)
				((ICommandBarItem)controls[i]).SetBeginGroup(i > 0 && controls[i].Position / 500 != controls[i - 1].Position / 500);
	}

	protected virtual ICommandBarItem CreateBarControl(ICommand command, CommandBarControlType type, int position)
	{
		switch (type)
		{
			case CommandBarControlType.ComboBox:
			case CommandBarControlType.MruCombo:
			case CommandBarControlType.EditableCombo:
			case CommandBarControlType.ListCombo:
				return new ComboBoxCommandItem(this, type, command, position);
			case CommandBarControlType.Popup:
				return new SubMenuCommandItem(this, type, command, position);
			default:
				return new ButtonCommandItem(this, type, command, position);
		}
	}

	public virtual void Delete()
	{
		foreach (ICommandBarControl control in new ArrayList(controls))
			RemoveControl(control);
		if (nativeItem is IDisposable)
			((IDisposable)nativeItem).Dispose();
	}

	public void RemoveControl(object control)
	{
		ICommandBarItem item = control as ICommandBarItem;
		if (item != null && item.BarItemLink != null && BarItemLinks != null)
			BarItemLinks.Remove(item.BarItemLink);
		controls.Remove(control);
		if (item != null && item.Command is ListCommandAdapter)
			((ListCommandAdapter)item.Command).UnregisterControl(item);
	}

	public virtual void ShowPopup(Point position, ICommandTarget priorCommandTarget)
	{
		if (Popup != null)
			Popup(this, EventArgs.Empty);
		PopupMenu popup = NativeItem as PopupMenu;
		if (popup != null)
		{
			UpdateControls();
			popup.ShowPopup(BarManager, position);
		}
	}

	public void UpdateControlState(object control, ICommand command)
	{
		if (control is ICommandBarItem)
			((ICommandBarItem)control).UpdateState(false);
	}

	public event EventHandler Popup;

	public event EventHandler ItemClicked
	{
		add { itemClicked += value; }
		remove { itemClicked -= value; }
	}

	public virtual CommandStatus UpdateCommand(ICommandBarControl control)
	{
		return control.Command == null ? CommandStatus.Unhandled : ServiceManager.Commands.UpdateCommand(control.Command, null);
	}

	/// <summary>A combo box passes its text, a list box its selected index, as the handler's argument.</summary>
	public virtual CommandStatus InvokeCommand(ICommandBarControl control)
	{
		if (control.Command == null)
			return CommandStatus.Unhandled;
		object arg = null;
		if (control is ICommandBarComboBox)
			arg = ((ICommandBarComboBox)control).Text;
		else if (control is ICommandBarListBox)
			arg = ((ICommandBarListBox)control).SelectedIndex;
		return ServiceManager.Commands.InvokeCommand(control.Command, arg);
	}

	public virtual void CreateControls()
	{
		object native = NativeItem;
	}

	/// <summary>Updates each command and then shows its state on the controls.</summary>
	public virtual void UpdateControls()
	{
		foreach (ICommandBarControl control in new ArrayList(controls))
		{
			UpdateCommand(control);
			if (control is ICommandBarItem)
				((ICommandBarItem)control).UpdateState(false);
		}
	}

	public virtual void OnItemClicked(ICommandBarItem control)
	{
		InvokeCommand(control);
		if (itemClicked != null)
			itemClicked(control, EventArgs.Empty);
	}

	public virtual void OnBeforePopup(ref bool cancelPopup)
	{
		UpdateControls();
	}

	private sealed class BarControlCollection : CollectionBase, ICommandBarControlCollection
	{
		public ICommandBarControl this[int index]
		{
			get { return (ICommandBarControl)InnerList[index]; }
		}

		public void Insert(int index, object control)
		{
			InnerList.Insert(index, control);
		}

		public void Add(ICommandBarControl control)
		{
			InnerList.Add(control);
		}

		public void Remove(object control)
		{
			InnerList.Remove(control);
		}
	}
}

/// <summary>Orders toolbars by Position.</summary>
internal sealed class DockOrderComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return ((DockableCommandBar)x).Position.CompareTo(((DockableCommandBar)y).Position);
	}
}

/// <summary>The main menu of the window: the manager's main menu bar.</summary>
internal class RootMenuBar : XtraCommandBar
{
	public RootMenuBar(BarManager barManager, string name, string displayName, Guid id)
		: base(barManager, CommandBarType.Menu, name, displayName, id)
	{
	}

	public override bool Visible
	{
		get { return ((Bar)NativeItem).Visible; }
		set { ((Bar)NativeItem).Visible = value; }
	}

	protected override void CreateNativeItem()
	{
		Bar bar = BarManager.MainMenu;
		if (bar == null)
		{
			bar = new Bar(BarManager, Name);
			bar.Text = DisplayName;
			bar.OptionsBar.UseWholeRow = true;
			bar.OptionsBar.DrawDragBorder = false;
			BarManager.MainMenu = bar;
		}
		NativeItem = bar;
	}
}

/// <summary>
/// A toolbar; Position orders the toolbars (each block of 100 has its own dock row).
/// </summary>
internal class DockableCommandBar : XtraCommandBar
{
	private readonly int position;
	private bool visible;

	public DockableCommandBar(BarManager barManager, string name, string displayName, int position, Guid id, bool defaultVisible)
		: base(barManager, CommandBarType.Toolbar, name, displayName, id)
	{
		this.position = position;
		this.visible = defaultVisible;
	}

	public int Position
	{
		get { return position; }
	}

	/// <summary>Whether the toolbar is to be shown: it is visible and holds a control.</summary>
	public bool HasVisibleToolbar
	{
		get { return visible && Controls.Count > 0; }
	}

	public override bool Visible
	{
		get { return visible; }
		set
		{
			visible = value;
			((Bar)NativeItem).Visible = value;
		}
	}

	protected override void CreateNativeItem()
	{
		Bar bar = new Bar(BarManager, Name);
		bar.Text = DisplayName;
		bar.DockStyle = BarDockStyle.Top;
		bar.Visible = visible;
		NativeItem = bar;
	}
}

/// <summary>
/// A submenu: a sub-item in its parent bar at its position, whose links are its controls.
/// </summary>
internal class SubMenuBar : XtraCommandBar
{
	private readonly ICommandBar parent;
	private readonly int position;
	private readonly ICommand command;
	private SubMenuCommandItem item;
	protected bool _popupCreated;

	public SubMenuBar(BarManager barManager, ICommandBar parent, string name, string caption, int position, ICommand command, Guid id)
		: base(barManager, CommandBarType.Menu, name, caption, id)
	{
		this.parent = parent;
		this.position = position;
		this.command = command;
		object native = NativeItem;
	}

	public override bool Visible
	{
		get { return item != null && item.Visible; }
		set
		{
			if (item != null)
				item.Visible = value;
		}
	}

	public override BarItemLinkCollection BarItemLinks
	{
		get { return item == null ? null : ((BarCustomContainerItem)item.BarItem).ItemLinks; }
	}

	public override LinksInfo LinksPersistInfo
	{
		get { return item == null ? null : ((BarCustomContainerItem)item.BarItem).LinksPersistInfo; }
	}

	/// <summary>Puts the sub-item into the parent bar; with no parent bar the submenu stands alone.</summary>
	protected override void CreateNativeItem()
	{
		XtraCommandBar parentBar = parent as XtraCommandBar;
		item = parentBar != null
			? (SubMenuCommandItem)parentBar.AddControl(command, CommandBarControlType.Popup, position)
			: new SubMenuCommandItem(this, CommandBarControlType.Popup, command, position);
		item.SetSubMenu(this);
		item.Caption = DisplayName;
		item.UpdateState(false);
		((BarCustomContainerItem)item.BarItem).Popup += subMenu_BeforePopup;
		NativeItem = item.BarItem;
	}

	protected virtual void subMenu_BeforePopup(object sender, EventArgs e)
	{
		_popupCreated = true;
		UpdateControls();
	}
}

/// <summary>A context menu; a forwarding submenu shows the same controls (CreatePopupBarItemLinks).</summary>
internal class PopupCommandBar : XtraCommandBar
{
	public PopupCommandBar(BarManager barManager, string name, Guid id)
		: base(barManager, CommandBarType.PopupMenu, name, name, id)
	{
	}

	public override bool Visible
	{
		get { return ((PopupMenu)NativeItem).Visible; }
		set { }
	}

	protected override void CreateNativeItem()
	{
		PopupMenu popup = new PopupMenu(BarManager);
		popup.Name = Name;
		popup.BeforePopup += delegate { UpdateControls(); };
		NativeItem = popup;
	}

	/// <summary>Adds a link for each control of the popup to links (those of a forwarding submenu).</summary>
	internal void CreatePopupBarItemLinks(SubMenuBar subMenu, BarItemLinkCollection links)
	{
		if (links == null)
			return;
		foreach (ICommandBarControl control in Controls)
			if (control is ICommandBarItem)
				links.Add(((ICommandBarItem)control).BarItem);
	}
}
