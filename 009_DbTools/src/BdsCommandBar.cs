using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Utils;

internal class MenuCommandBar : CommandBarBase, IDisposable, IBdsToolBarControlEvents
{
    private bool _existingItem;
    private IBdsMenuItem _menuItem;
    private ICommand _command;
    private int _idx = -1;
    private string _parent = string.Empty;

    /// <summary>
    /// Registers this bar as a child when parent names a MenuCommandBar known to
    /// ServiceManager.CommandBars; otherwise parent is taken as the backslash path of an IDE menu
    /// and the item is created directly. isVisible is set first because Create finishes by applying
    /// Visible = isVisible.
    /// </summary>
    public MenuCommandBar(string parent, int idx, ICommand command,
        string name, string caption)
        : base(name, caption)
    {
        _parent = parent;
        _idx = idx;
        _command = command;
        isVisible = true;
        if (command != null)
            isVisible = command.Visible;

        MenuCommandBar mainBar = ServiceManager.CommandBars[parent]
            as MenuCommandBar;
        if (mainBar != null)
        {
            // The parent path is replaced by the parent bar's full path, e.g. "Tools\DbTools", so
            // CreateMenuItem can address IDE items below it.
            _parent = mainBar.GetFullPath();
            // AttachTo adds this bar to the parent's controlItems at _idx and then calls Create on
            // it.
            mainBar.AttachTo(this);
        }
        else
        {
            Create();
        }
    }

    /// <summary>
    /// Drops all references, controlItems included, so the instance can't be used after this;
    /// Delete calls it as its last step.
    /// </summary>
    public void Dispose()
    {
        _menuItem = null;
        _command = null;
        _parent = null;
        controlItems = null;

        GC.SuppressFinalize(this);
    }

    public bool IsBeginGroup()
    {
        return (_menuItem != null) ? _menuItem.BeginGroup : false;
    }

    public void SetBeginGroup(bool value)
    {
        if (_menuItem != null)
            _menuItem.BeginGroup = value;
    }

    public IBdsMenuItem CurrentMenuItem
    {
        get
        {
            return _menuItem;
        }
    }

    /// <summary>
    /// Joins the parent path and this bar's name with a backslash: parent "Tools" and name
    /// "DbTools" give "Tools\DbTools", and an empty parent gives just "DbTools".
    /// </summary>
    internal string GetFullPath()
    {
        string s = "";
        if (!MiscUtils.IsEmpty(_parent))
            s = _parent + '\\';
        return s + itemName;
    }

    #region CommandBarBase member overrides

    public override CommandBarType Type
    {
        get
        {
            return CommandBarType.MenuBar;
        }
    }

    /// <summary>
    /// The getter reads the live IDE item when there is one and caches it in isVisible; the setter
    /// caches first, so a value set before Create is applied once the item exists.
    /// </summary>
    public override bool Visible
    {
        get
        {
            if (_menuItem != null)
                isVisible = _menuItem.Visible;
            return isVisible;
        }
        set
        {
            isVisible = value;
            if (_menuItem != null)
            {
                _menuItem.Visible = isVisible;
                // After this item is shown, the IDE's HelpMenu item is hidden and shown again; it
                // ends up visible either way.
                if (isVisible)
                {
                    IBdsMenuBarService service = ((CommandBarManager)ServiceManager.CommandBars).GetMenuBarService();
                    if (service != null)
                    {
                        IBdsMenuItem menuItem = service.GetMenuItem("HelpMenu");
                        if (menuItem != null)
                        {
                            menuItem.Visible = false;
                            menuItem.Visible = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Create as added menu item on existing coremenu
    /// </summary>
    public override void Create()
    {
        // Calling Create again is a no-op while an IDE item is held.
        if (_menuItem != null) return;
        IBdsMenuBarService service = ((CommandBarManager)ServiceManager.CommandBars).GetMenuBarService();
        if (service == null) return;

        // An IDE menu item that already has this name is reused, not created. _existingItem marks
        // it so Delete and RemoveChildren leave the item itself in place, and no event handler is
        // registered on it.
        _menuItem = service.GetMenuItem(itemName);
        if (_menuItem != null)
        {
            _existingItem = true;
        }
        else
        {
            // A new item starts hidden and gets this bar as its event sink, so opening it reaches
            // OnExecute.
            _menuItem = MenuCommandBar.CreateMenuItem(
                service, _parent, _idx, itemName, displayLabel, IntPtr.Zero);
            if (_menuItem != null)
            {
                _menuItem.Enabled = true;
                _menuItem.Visible = false;
                _menuItem.RegisterEvents(this);
            }
        }

        // Children are built before the item is shown; setting Visible then pushes isVisible to
        // the IDE item.
        RecreateChildren();
        Visible = isVisible;
    }

    /// <summary>
    /// Order matters: children go first while this bar's IDE item still exists, then events are
    /// unhooked, then the IDE item is removed only if this bar created it, then the bar leaves the
    /// manager's list and releases its references.
    /// </summary>
    public override void Delete()
    {
        RemoveChildren(true);

        if (_menuItem != null)
        {
            _menuItem.RegisterEvents(null);
            if (!_existingItem)
            {
                IBdsMenuBarService service = ((CommandBarManager)ServiceManager.CommandBars).GetMenuBarService();
                service.RemoveMenuItem(itemName);
            }
            _menuItem = null;
        }

        // Remove from collection
        IList commandBars = ServiceManager.CommandBars as IList;
        if (commandBars.Contains(this))
            commandBars.Remove(this);

        // Release references
        this.Dispose();
    }

    /// <summary>
    /// Creates an IDE menu item below parent, which is either a MenuCommandBar or a backslash path
    /// string. pos is a PositionedItemList Id: its hundreds give the group, and siblings in
    /// controlItems decide where the item goes and whether it starts a group. Returns null when
    /// there is no service or no parent IDE item.
    /// </summary>
    public static IBdsMenuItem CreateMenuItem(
        IBdsMenuBarService service, object parent, int pos,
        string name, string caption, IntPtr image)
    {
        if (service == null) return null;

        string parentStr = "";
        string parentName;
        IBdsMenuItem parentMenu;

        MenuCommandBar parentBar = parent as MenuCommandBar;
        if (parentBar != null)
        {
            parentStr = parentBar.GetFullPath();
            parentName = parentBar.Name;
            parentMenu = parentBar.CurrentMenuItem;
        }
        else
        {
            parentStr = parent as string;
            parentMenu = service.GetMenuItem(parentStr);
        }

        // The last path segment is the parent's short name: "Tools\DbTools" gives "DbTools", and a
        // path without a backslash is used whole.
        int idx = -1;
        if (parentStr != null)
            idx = parentStr.LastIndexOf('\\');
        if (idx < 0)
            parentName = parentStr;
        else
            parentName = parentStr.Substring(idx + 1);

        PositionedItemList children = null;
        // A string parent can still be a registered bar; looking it up by short name gives access
        // to its sibling list and current IDE item.
        if (parentBar == null)
            parentBar = ServiceManager.CommandBars[parentName]
                as MenuCommandBar;
        if (parentBar != null)
        {
            parentMenu = parentBar.CurrentMenuItem;
            children = parentBar.controlItems;
        }

        if (parentMenu == null)
            return null;

        IBdsMenuItem menu = null;
        // Without a sibling list the item is inserted under the parent path at index pos / 10, so
        // Id 230 becomes index 23.
        if (children == null)
        {
            string path = "";
            if (path != null) path += parentStr;
            menu = service.InsertMenuItem(path, pos / 10,
                name, caption, image);
        }
        else
        {
            // Attempt to locate between sibling menu items.
            int loc = (int)OTAMenuItemLocation.otamlChild;
            bool beginGroup = false;
            // Ids in one block of 100 form a group, e.g. 210 and 240 are group 2 and 510 is group
            // 5.
            int group = (pos / 100);

            MenuItemInfo prevChild =
                children.GetPreviousEntry(name);
            // A group starts when there is no previous sibling or the previous one is in another
            // block: previous Id 210 and pos 310 give groups 2 and 3, so beginGroup is true.
            beginGroup = (prevChild == null
                || group != (prevChild.Id / 100));
            MenuItemInfo nextChild =
                children.GetNextEntry(name);
            // If the next sibling starts the same group, the new item takes over that role, so the
            // group's first item keeps the divider.
            if (nextChild != null && nextChild.BeginGroup
                && group == (nextChild.Id / 100))
            {
                beginGroup = true;
                nextChild.BeginGroup = false;
            }

            try
            {
                if (prevChild != null)
                    Tracer.WriteLine(string.Format(
                        "Try to add new menu item \"{0}\" ({1}) after  \"{2}\"...",
                        name, caption, prevChild.Caption));
                else
                    Tracer.WriteLine(string.Format(
                        "Try to add new menu item \"{0}\" ({1}) to the  \"{2}\"...",
                        name, caption, parentName));
                string path = "";
                if (parentStr != null)
                    path = parentStr;
                // With a previous sibling, the item goes right after it, addressed as
                // parentPath\siblingName; otherwise it is added as a child of the parent path.
                if (prevChild != null
                    && prevChild.Caption != parentName)
                {
                    loc = (int)OTAMenuItemLocation.otamlAfter;
                    if (path != "")
                        path += '\\';
                    path += prevChild.Caption;
                }
                menu = service.AddMenuItem(
                    path == "" ? null : path,
                    loc, name, caption, image);
                menu.BeginGroup = beginGroup;
            }
            catch
            {
                // The failure is logged to the trace and rethrown to the caller.
                Tracer.WriteLine("failed!!!");
                throw;
            }
        }
        return menu;
    }

    /// <summary>
    /// Rebuilds the IDE items for all entries in order: menu controls recreate their items, and
    /// sub-bars run Create, which returns early if they already hold one.
    /// </summary>
    private void RecreateChildren()
    {
        if (_menuItem == null) return;
        IBdsMenuBarService service = ((CommandBarManager)ServiceManager.CommandBars).GetMenuBarService();
        if (service == null) return;

        // Create new
        for (int i = 0; i < controlItems.Count; i++)
        {
            object item = controlItems[i].Tag;
            if (item is MenuItemControl)
                ((MenuItemControl)item).Recreate();
            else if (item is MenuCommandBar)
                ((MenuCommandBar)item).Create();
        }
    }

    /// <summary>
    /// Walks entries from last to first. Only MenuItemControl entries are deleted here; sub-bars
    /// are reached by the second loop, which removes every IDE child of an item this bar created by
    /// name. The list is cleared only when dispose is true.
    /// </summary>
    private void RemoveChildren(bool dispose)
    {
        for (int i = controlItems.Count - 1; i >= 0; i--)
        {
            object item = controlItems[i].Tag;
            if (item is MenuItemControl)
                ((MenuItemControl)item).DeleteItem(dispose);
        }

        if (!_existingItem && _menuItem != null)
        {
            IBdsMenuBarService service = ((
                CommandBarManager)
                ServiceManager.CommandBars).GetMenuBarService();
            // Counting down keeps the remaining child indexes valid while children are removed.
            for (int i = _menuItem.ChildCount - 1; i >= 0; i--)
            {
                IBdsMenuItem child = _menuItem.ChildMenuItem(i);
                service.RemoveMenuItem(child.Name);
            }
        }

        if (dispose) controlItems.Clear();
    }

    /// <summary>
    /// Menu bars take only buttons. The control is named barName_commandName, and its Id from
    /// InsertEntry becomes Position, so -1 and -2 turn into real slots before Recreate places the
    /// item. UpdateControlState runs first so the new IDE item gets the command's state.
    /// </summary>
    public override object AddControl(
        ICommand command, CommandBarControlType type, int position)
    {
        switch (type)
        {
            case CommandBarControlType.Button:
                break;
            default:
                throw new ArgumentException(
                    "Only CommandBarControlType.Button is allowed!",
                    "type");
        }
        MenuItemControl item = new MenuItemControl(this);
        item.SetName(itemName + "_" + command.Name);
        int i = controlItems.InsertEntry(item, position, item.GetName());
        item.SetCommand(command);
        item.Position = controlItems[i].Id;
        UpdateControlState(item, command);
        item.Recreate();

        if (command != null)
            ((CommandEntry)command).AddControl(this, item);

        return item;
    }

    /// <summary>
    /// Uses the child bar's own _idx as its position and its name as the entry key; a negative _idx
    /// takes the next free slot.
    /// </summary>
    public void AttachTo(MenuCommandBar bar)
    {
        controlItems.InsertEntry(bar, bar._idx, bar.itemName);
        bar.Create();
    }

    /// <summary>
    /// Does nothing if control isn't in this bar. Menu controls are deleted and disposed, and
    /// sub-bars run their full Delete.
    /// </summary>
    public override void RemoveControl(object control)
    {
        if (!controlItems.RemoveEntry(control)) return;

        if (control is MenuItemControl)
        {
            MenuItemControl item =
                (MenuItemControl)control;
            item.DeleteItem(true);
        }
        else if (control is MenuCommandBar)
        {
            MenuCommandBar bar = (MenuCommandBar)control;
            bar.Delete();
        }
    }

    /// <summary>
    /// Copies the command's state to the control right away; each setter also writes to the IDE
    /// item if it exists.
    /// </summary>
    public override void UpdateControlState(
        object control, ICommand command)
    {
        MenuItemControl item =
            control as MenuItemControl;
        if (item != null && command != null)
        {
            // Update these state changes immediatly
            item.Enabled = command.Enabled;
            item.Visible = command.Visible;
            item.SetChecked(command.Checked);
            item.Caption = command.Text;
            item.ToolTip = command.ToolTip;
        }
    }

    /// <summary>
    /// Runs when the IDE fires the execute event for this menu: every child that handles control
    /// events is asked to update first, then Popup is raised. Exceptions go to
    /// ServiceManager.HandleException and don't reach the IDE.
    /// </summary>
    public void OnExecute()
    {
        try
        {
            for (int i = 0; i < controlItems.Count; i++)
            {
                if (controlItems[i].Tag
                    is IBdsToolBarControlEvents)
                {
                    (controlItems[i].Tag
                        as IBdsToolBarControlEvents).OnUpdate();
                }
            }
            RaisePopup();
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, ex);
        }
    }

    public void OnChange()
    {
        // do nothing
    }

    /// <summary>
    /// The command's Enabled and Visible are copied to the IDE item only when UpdateCommand returns
    /// CommandStatus.Ok.
    /// </summary>
    public void OnUpdate()
    {
        if (_command != null && _menuItem != null)
        {
            try
            {
                if (ServiceManager.Commands.UpdateCommand(_command)
                    == CommandStatus.Ok)
                {
                    _menuItem.Enabled = _command.Enabled;
                    _menuItem.Visible = _command.Visible;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    }

    #endregion
}

/// <summary>
/// Collection with helper functions for the menu.
/// </summary>
internal class PositionedItemList
{
    /// <summary>
    /// Entries are kept sorted by Id. Ids advance in steps of PositionStep, a block of GroupStride
    /// Ids forms one group, and a new group starts at a multiple of GroupSize blocks.
    /// </summary>
    public const int PositionStep = 10;
    public const int GroupSize = 5;
    public const int GroupStride = 100;
    List<MenuItemInfo> _childs =
        new List<MenuItemInfo>();

    public PositionedItemList()
    {
    }

    public MenuItemInfo this[int idx]
    {
        get
        {
            // Out-of-range indexes give null, so the name indexer gives null for an unknown name
            // through IndexOfName's -1.
            if (idx < 0 || idx >= _childs.Count) return null;
            return _childs[idx] as MenuItemInfo;
        }
    }

    public MenuItemInfo this[string name]
    {
        get
        {
            return this[IndexOfName(name)];
        }
    }

    public int Count
    {
        get
        {
            return _childs.Count;
        }
    }

    public void Clear()
    {
        _childs.Clear();
    }

    /// <summary>
    /// A negative pos asks for a free slot: -1 takes the next step after the highest Id, and any
    /// other negative value starts a new group. Returns the list index where the entry was
    /// inserted.
    /// </summary>
    public int InsertEntry(object control, int pos, string name)
    {
        if (pos < 0)
            pos = FindFreeSlot(pos != -1);
        MenuItemInfo newItem =
            new MenuItemInfo(control, pos, name);
        int idx = FindIndex(pos);
        _childs.Insert(idx, newItem);
        return idx;
    }

    /// <summary>
    /// Matches on Tag by reference and removes only the first match; returns false when nothing
    /// matched.
    /// </summary>
    public bool RemoveEntry(object control)
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            MenuItemInfo item =
                (MenuItemInfo)_childs[i];
            if (item.Tag == control)
            {
                _childs.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public int IndexOfName(string name)
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            MenuItemInfo item =
                (MenuItemInfo)_childs[i];
            if (item.Caption == name) return i;
        }
        return -1;
    }

    public int IndexOfControl(object control)
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            MenuItemInfo item =
                (MenuItemInfo)_childs[i];
            if (item.Tag == control) return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns the entry just before the first one whose Caption equals name; null if name isn't
    /// found or is first.
    /// </summary>
    public MenuItemInfo GetPreviousEntry(string name)
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            MenuItemInfo item
                = (MenuItemInfo)_childs[i];
            if (item.Caption == name)
            {
                if (i > 0)
                    return (MenuItemInfo)_childs[i - 1];
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the entry just after the first one whose Caption equals name; null if name isn't
    /// found or is last.
    /// </summary>
    public MenuItemInfo GetNextEntry(string name)
    {
        for (int i = 0; i < _childs.Count; i++)
        {
            MenuItemInfo item =
                (MenuItemInfo)_childs[i];
            if (item.Caption == name)
            {
                if (i + 1 < _childs.Count)
                    return (MenuItemInfo)_childs[i + 1];
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index after all entries with Id &lt;= position, so equal Ids keep their
    /// insertion order: for Ids 110, 120, 210 and position 120 the result is 2.
    /// </summary>
    private int FindIndex(int position)
    {
        int i = 0;
        foreach (MenuItemInfo child in _childs)
        {
            if (position < child.Id)
                break;
            ++i;
        }
        return i;
    }

    /// <summary>
    /// Starts from the highest Id. An empty list, or a list whose Ids are all 0 or less, always
    /// starts a new group.
    /// </summary>
    private int FindFreeSlot(bool append)
    {
        int maxPos = 0;
        foreach (MenuItemInfo item in _childs)
        {
            if (item.Id > maxPos)
                maxPos = item.Id;
        }

        int newPos;
        int grp = maxPos / GroupStride;
        if (maxPos == 0) append = true;
        if (append)
            newPos = (grp - grp % GroupSize + GroupSize) * GroupStride + PositionStep;
        else
            newPos = maxPos - maxPos % PositionStep + PositionStep;
        return newPos;
    }
}

/// <summary>
/// Base class for the command bars hosted by the IDE.
/// </summary>
internal abstract class CommandBarBase : ICommandBar
{
    /// <summary>
    /// The bar's name is also its key in ServiceManager.CommandBars and the base of its IDE item
    /// name.
    /// </summary>
    protected string itemName;
    protected string displayLabel;
    protected Visibility visibilityState;
    protected bool isVisible;
    /// <summary>
    /// Child entries sorted by position; each Tag holds the control or sub-bar.
    /// </summary>
    protected PositionedItemList controlItems = new PositionedItemList();
    public CommandBarBase(string name, string caption)
    {
        itemName = name;
        displayLabel = caption;
        visibilityState = Visibility.Automatic;
    }

    public abstract CommandBarType Type { get; }
    public abstract bool Visible { get; set; }
    /// <summary>
    /// A group start maps to position -2 and a plain append to -1; PositionedItemList.InsertEntry
    /// turns these into real Ids.
    /// </summary>
    public virtual object AddControl(ICommand command, bool beginGroup)
    {
        return AddControl(command,
            CommandBarControlType.Button,
            beginGroup ? -2 : -1);
    }

    public abstract object AddControl(
        ICommand command, CommandBarControlType type, int position);
    public abstract void RemoveControl(object control);
    public abstract void Create();
    public abstract void Delete();
    public abstract void UpdateControlState(object control, ICommand command);
    public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
    {
        throw new NotSupportedException(ResourceStrings.NotSupportedForThisType);
    }

    /// <summary>
    /// Builds a new list on each call from the current entries, leaving out any entry whose Tag
    /// isn't an ICommandBarControl.
    /// </summary>
    public ICommandBarControlCollection Controls
    {
        get
        {
            CommandBarControlList collection =
                new CommandBarControlList();
            for (int i = 0; i < controlItems.Count; i++)
            {
                ICommandBarControl control = controlItems[i].Tag as ICommandBarControl;
                if (control != null)
                    collection.Add(control);
            }
            return collection;
        }
    }

    public string DisplayName
    {
        get { return displayLabel; }
    }

    public string Id
    {
        get { throw new Exception("The method or operation is not implemented."); }
        set { throw new Exception("The method or operation is not implemented."); }
    }

    public string Name
    {
        get { return itemName; }
    }
    public Visibility Visibility
    {
        get { return visibilityState; }
        set { visibilityState = value; }
    }

    public event EventHandler Popup;
    /// <summary>
    /// Menu bars raise this from OnExecute when their menu opens.
    /// </summary>
    protected void RaisePopup()
    {
        if (Popup != null)
            Popup(this, EventArgs.Empty);
    }
}

/// <summary>
/// Collection for ICommandBarControl items
/// </summary>
internal class CommandBarControlList : CollectionBase, ICommandBarControlCollection
{
    public ICommandBarControl this[int index]
    {
        get
        {
            return (ICommandBarControl)List[index];
        }
    }
    public void Add(ICommandBarControl toAdd)
    {
        List.Add(toAdd);
    }
    public void Insert(int index, ICommandBarControl toInsert)
    {
        List.Insert(index, toInsert);
    }
    public void Remove(ICommandBarControl toRemove)
    {
        List.Remove(toRemove);
    }
}

/// <summary>
/// Menu item control hosted by a menu command bar.
/// </summary>
internal class MenuItemControl : ICommandBarControl, IDisposable, IBdsToolBarControlEvents
{
    /// <summary>
    /// Modifier bits of the IDE's menu shortcut value; UpdateUI adds them to the key's low byte.
    /// </summary>
    private const int ShiftKeyFlag = 0x2000;
    private const int ControlKeyFlag = 0x4000;
    private const int AltKeyFlag = 0x8000;

    private MenuCommandBar _commandBar;
    private IBdsMenuItem _menu;
    private ICommand _command;
    // don't choose default values, because this will
    // affect the setup project!!
    private bool _enabled;
    private bool _checked;
    /// <summary>
    /// Unlike _enabled and _checked, a new control starts visible.
    /// </summary>
    private bool _visible = true;
    private IShortcutTableEntry _shortcut;
    private int _idx = -1;
    private string _name = string.Empty;
    private string _caption = string.Empty;

    public MenuItemControl(MenuCommandBar CommandBar)
    {
        _commandBar = CommandBar;
    }

    public void Dispose()
    {
        _commandBar = null;
        _menu = null;
        _command = null;
        _shortcut = null;
        _name = null;
        _caption = null;

        GC.SuppressFinalize(this);
    }

    internal string GetName()
    {
        return _name;
    }

    internal void SetName(string name)
    {
        _name = name;
    }

    /// <summary>
    /// Gives the parent bar's path plus this control's name, e.g. "Tools\DbTools\DbTools_Open".
    /// </summary>
    internal string GetFullName()
    {
        return _commandBar.GetFullPath() + '\\' + GetName();
    }

    public bool BeginGroup
    {
        get
        {
            return (_menu != null) ? _menu.BeginGroup : false;
        }
        set
        {
            if (_menu != null)
                _menu.BeginGroup = value;
        }
    }

    /// <summary>
    /// The getter reads the live IDE caption when there is an item; the setter goes through
    /// UpdateUI, which also rewrites the shortcut.
    /// </summary>
    public string Caption
    {
        get
        {
            if (_menu != null) _caption = _menu.Caption;
            return _caption;
        }
        set
        {
            _caption = value;
            UpdateUI();
        }
    }

    public bool IsChecked()
    {
        if (_menu != null) _checked = _menu.Checked;
        return _checked;
    }

    public void SetChecked(bool check)
    {
        _checked = check;
        if (_menu != null) _menu.Checked = _checked;
    }

    public ICommand Command
    {
        get
        {
            return _command;
        }
    }

    public void SetCommand(ICommand command)
    {
        _command = command;
    }

    public bool Enabled
    {
        get
        {
            if (_menu != null) _enabled = _menu.Enabled;
            return _enabled;
        }
        set
        {
            _enabled = value;
            if (_menu != null) _menu.Enabled = _enabled;
        }
    }

    public int Position
    {
        get
        {
            return _idx;
        }
        set
        {
            _idx = value;
        }
    }

    public IShortcutTableEntry Shortcut
    {
        get
        {
            return _shortcut;
        }
        set
        {
            _shortcut = value;
        }
    }

    public string ToolTip
    {
        get
        {
            return string.Empty;
        }
        set
        {
            // do nothing
        }
    }

    public CommandBarControlType Type
    {
        get
        {
            return CommandBarControlType.Button;
        }
    }

    public bool Visible
    {
        get
        {
            if (_menu != null) _visible = _menu.Visible;
            return _visible;
        }
        set
        {
            _visible = value;
            if (_menu != null) _menu.Visible = _visible;
        }
    }

    /// <summary>
    /// Replaces the IDE item: the old one is removed while the command link is kept, and a new one
    /// is made at _idx only if the parent bar has an IDE item. The cached caption, enabled and
    /// visible values are then pushed through their setters, and events are hooked last.
    /// </summary>
    internal virtual void Recreate()
    {
        DeleteItem(false);

        if (_commandBar.CurrentMenuItem == null) return;

        IBdsMenuBarService service = ((
            CommandBarManager)
            ServiceManager.CommandBars).GetMenuBarService();
        if (service == null) return;

        IntPtr ptr = IntPtr.Zero;
        // An image handle is made only for a command with ImageId >= 0; otherwise IntPtr.Zero is
        // passed.
        if (_command != null
            && _command.ImageId >= 0)
        {
            ptr = CommandBarManager.CreateBitmapHandle(
                (Bitmap)ServiceManager.ImageRepository.GetImage(_command.ImageId));
        }
        _menu = MenuCommandBar.CreateMenuItem(
            service, _commandBar, _idx, _name, _caption, ptr);
        Caption = _caption;
        Enabled = _enabled;
        Visible = _visible;
        _menu.RegisterEvents(this);
    }

    /// <summary>
    /// Always removes the IDE item by name; with dispose the control is also unlinked from its
    /// command and its references are released.
    /// </summary>
    internal void DeleteItem(bool dispose)
    {
        if (_menu != null)
        {
            _menu.RegisterEvents(null);
            // Remove it from the parent
            IBdsMenuBarService service = ((
                CommandBarManager)
                ServiceManager.CommandBars).GetMenuBarService();
            service.RemoveMenuItem(_name);
            _menu = null;
        }

        if (dispose)
        {
            if (_command != null)
                ((CommandEntry)_command).RemoveControl2(this);
            _command = null;
            Dispose();
        }
    }

    /// <summary>
    /// Only a single-key shortcut is shown. Its key code's low byte is combined with modifier
    /// flags, e.g. Ctrl+S, which is Keys.Control | Keys.S, gives 0x53 | 0x4000 = 0x4053. Two-key
    /// shortcuts, or none, set 0.
    /// </summary>
    private void UpdateUI()   // update the IBdsMenuItem UI
    {
        if (_menu != null)
        {
            string caption = _caption;
            if (_shortcut != null
                && _shortcut.SecondKey == System.Windows.Forms.Shortcut.None)
            {
                int key = (int)_shortcut.FirstKey & 0xFF;
                if ((_shortcut.FirstKey & (System.Windows.Forms.Shortcut)System.Windows.Forms.Keys.Shift) != 0)
                    key |= ShiftKeyFlag;
                if ((_shortcut.FirstKey & (System.Windows.Forms.Shortcut)System.Windows.Forms.Keys.Control) != 0)
                    key |= ControlKeyFlag;
                if ((_shortcut.FirstKey & (System.Windows.Forms.Shortcut)System.Windows.Forms.Keys.Alt) != 0)
                    key |= AltKeyFlag;
                _menu.Shortcut = key;
            }
            else
            {
                _menu.Shortcut = 0;
            }
            _menu.Caption = caption;
        }
    }

    #region IBdsToolBarControlEvents Members

    public void OnExecute()
    {
        if (_command != null)
        {
            try
            {
                ServiceManager.Commands.InvokeCommand(_command);
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    }

    public void OnChange()
    {
        // do nothing
    }

    /// <summary>
    /// Refreshes the command, looks up its current shortcut and rewrites caption and shortcut on
    /// the IDE item; errors go to HandleException.
    /// </summary>
    public void OnUpdate()
    {
        if (_command != null)
        {
            try
            {
                ServiceManager.Commands.UpdateCommand(_command);
                Shortcut = CommandBarCollection2.FindShortcutEntry(_command);
                UpdateUI();
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    }
    #endregion
}

/// <summary>
/// Abstraction class for a 'Toolbar'
/// </summary>
internal class ToolBarCommandBar : CommandBarBase, IDisposable
{
    private IBdsToolBar _menuItem;
    /// <summary>
    /// The native toolbar is created at once, unlike menu bars, which may first wait for a parent.
    /// </summary>
    public ToolBarCommandBar(string name, string caption)
        : base(name, caption)
    {
        Create();
    }

    public void Dispose()
    {
        _menuItem = null;
        controlItems = null;

        GC.SuppressFinalize(this);
    }

    public IBdsToolBar GetToolBar()
    {
        return _menuItem;
    }

    /// <summary>
    /// Adds controls in list order and puts a separator between neighbours whose Ids are in
    /// different blocks of GroupStride: Ids 110, 120, 510 get one separator, before 510. Every Tag
    /// must be a ToolBarControlBase.
    /// </summary>
    private void RecreateChildren()
    {
        if (_menuItem == null) return;

        int lastGroup = 0;
        int group = 0;
        for (int i = 0; i < controlItems.Count; i++)
        {
            MenuItemInfo info = controlItems[i];
            group = info.Id / PositionedItemList.GroupStride;
            if (group != lastGroup && i > 0)
                AddSeparator();
            lastGroup = group;
            ((ToolBarControlBase)controlItems[i].Tag).Recreate();
        }
    }

    private void AddSeparator()
    {
        if (_menuItem != null)
            _menuItem.AddSeparator();
    }

    /// <summary>
    /// Rebuilds the whole native toolbar from controlItems: native controls are dropped without
    /// disposing, the current visibility is kept in isVisible, and the toolbar is removed and
    /// created again. This restores sort order and separators after an insert at a given position
    /// or a removal.
    /// </summary>
    private void RebuildToolBar()
    {
        if (_menuItem == null) return;
        IBdsToolBarService service = ((
            CommandBarManager)
            ServiceManager.CommandBars).GetToolBarService();
        if (service == null) return;
        RemoveChildren(false);
        isVisible = _menuItem.Visible;
        service.RemoveToolBar(_menuItem);
        _menuItem = null;
        Create();
    }

    /// <summary>
    /// Children are released from last to first; with dispose they are also unlinked from their
    /// commands and the list is cleared.
    /// </summary>
    private void RemoveChildren(bool dispose)
    {
        for (int i = controlItems.Count - 1; i >= 0; i--)
        {
            ((ToolBarControlBase)controlItems[i].Tag).Delete(dispose);
        }
        if (dispose) controlItems.Clear();
    }

    #region CommandBarBase member overrides

    public override void Create()
    {
        if (_menuItem != null) return;
        IBdsToolBarService service = ((
            CommandBarManager)
            ServiceManager.CommandBars).GetToolBarService();
        if (service == null) return;

        // The toolbar caption is the application's code name followed by the display label.
        _menuItem = service.AddToolBar(itemName,
            ResourceStrings.ApplicationCodeName + displayLabel);
        this.RecreateChildren();
        _menuItem.Visible = isVisible;
    }

    public override void Delete()
    {
        RemoveChildren(true);

        if (_menuItem != null)
        {
            IBdsToolBarService service = ((
                CommandBarManager)
                ServiceManager.CommandBars).GetToolBarService();
            service.RemoveToolBar(_menuItem);
            _menuItem = null;
        }

        // Remove from collection
        IList commandBars = ServiceManager.CommandBars as IList;
        if (commandBars.Contains(this))
            commandBars.Remove(this);

        // Release references
        this.Dispose();
    }

    public override CommandBarType Type
    {
        get
        {
            return CommandBarType.Toolbar;
        }
    }

    public override bool Visible
    {
        get
        {
            if (_menuItem != null)
                isVisible = _menuItem.Visible;
            return isVisible;
        }
        set
        {
            isVisible = value;
            if (_menuItem != null)
                _menuItem.Visible = isVisible;
        }
    }

    public override object AddControl(
        ICommand command, CommandBarControlType type, int position)
    {
        // Combo, Edit and Separator get their own control classes; any other type, Button
        // included, becomes a ToolBarCheckButton.
        ToolBarControlBase control = null;
        switch (type)
        {
            case CommandBarControlType.Combo:
                control = new BdsToolBarCommandBarCombo(this);
                break;
            case CommandBarControlType.Edit:
                control = new BdsToolBarCommandBarEdit(this);
                break;
            case CommandBarControlType.Separator:
                control = new BdsToolBarCommandBarSeparator(this);
                break;
            default:
                control = new ToolBarCheckButton(this);
                break;
        }

        // Toolbar entries have no name, so only their Ids order them.
        int i = controlItems.InsertEntry(control, position, null);
        control.SetCommand(command);
        control.Position = controlItems[i].Id;
        UpdateControlState(control, command);
        // A negative position always lands after the existing entries, so the control is just
        // appended; -2 starts a new group and puts a separator before it. A given position can
        // fall between existing controls, which needs a full rebuild.
        if (position < 0)
        {
            if (position != -1)
                AddSeparator();
            control.Recreate();
        }
        else
        {
            RebuildToolBar();
        }

        if (command != null)
            ((CommandEntry)command).AddControl(this, control);

        return control;
    }

    /// <summary>
    /// Does nothing for an unknown control; otherwise the control is deleted and disposed and the
    /// toolbar rebuilt without it.
    /// </summary>
    public override void RemoveControl(object control)
    {
        if (!controlItems.RemoveEntry(control)) return;
        ((ToolBarControlBase)control).Delete(true);
        RebuildToolBar();
    }

    public override void UpdateControlState(
        object control, ICommand command)
    {
        ToolBarControlBase item =
            control as ToolBarControlBase;
        if (command != null && item != null)
        {
            item.Enabled = command.Enabled;
            item.Checked = command.Checked;
            item.Caption = command.Text;
            item.ToolTip = command.ToolTip;
            // Toolbar controls are always made visible here, whatever the command's Visible value.
            item.Visible = true;
        }
    }
    #endregion
}

/// <summary>
/// Base class for all toolbar controls.
/// </summary>
internal class ToolBarControlBase : ICommandBarControl
    , IBdsToolBarControlEvents, IDisposable
{
    protected IBdsToolBarControl toolBarControl;
    protected ToolBarCommandBar owner;
    protected ICommand boundCommand;
    // don't choose default values, because this will
    // affect the setup project!!
    protected bool enabledState;
    protected bool visibleState;
    protected IShortcutTableEntry shortcutEntry;
    protected int positionIndex = -1;
    protected string captionText = string.Empty;
    protected string toolTipText = string.Empty;

    public ToolBarControlBase(ToolBarCommandBar bar)
    {
        owner = bar;
    }

    public void Dispose()
    {
        toolBarControl = null;
        owner = null;
        boundCommand = null;
        captionText = null;
        toolTipText = null;
        shortcutEntry = null;

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Kind of native control asked from the toolbar in Recreate; subclasses override it.
    /// </summary>
    protected virtual int NativeType
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Delete(false) only drops the old native reference and unhooks its events; the new control is
    /// appended at the end of the native toolbar, so order comes from the caller's walk over
    /// controlItems.
    /// </summary>
    internal virtual void Recreate()
    {
        Delete(false);

        if (owner.GetToolBar() == null) return;

        toolBarControl = owner.GetToolBar().AddControl(NativeType);
        toolBarControl.RegisterEvents(this);
        toolBarControl.Caption = captionText;
        toolBarControl.Enabled = enabledState;
        toolBarControl.Visible = visibleState;
        UpdateUI(toolTipText);
    }

    /// <summary>
    /// Keeps the plain tooltip and shows it with the command's shortcut in parentheses, with a
    /// second key after a comma, e.g. "Save (...)". With no native control only the text is stored.
    /// </summary>
    private void UpdateUI(string tooltip)
    {
        toolTipText = tooltip;
        if (toolBarControl != null)
        {
            Shortcut = CommandBarCollection2.FindShortcutEntry(boundCommand);
            if (Shortcut != null)
            {
                string shortcut = KeyNameFormatter.GetKeyName(
                    (System.Windows.Forms.Keys)Shortcut.FirstKey, true);
                if (Shortcut.SecondKey != System.Windows.Forms.Shortcut.None)
                    shortcut += ", " + KeyNameFormatter.GetKeyName(
                        (System.Windows.Forms.Keys)Shortcut.SecondKey, true);
                tooltip = string.Format("{0} ({1})", tooltip, shortcut);
            }
            toolBarControl.ToolTip = tooltip;
        }
    }

    internal virtual void Delete(bool dispose)
    {
        if (toolBarControl != null)
        {
            toolBarControl.RegisterEvents(null);
            toolBarControl = null;
        }
        if (dispose)
        {
            if (boundCommand != null)
                ((CommandEntry)boundCommand).RemoveControl2(this);
            boundCommand = null;
            owner = null;
            this.Dispose();
        }
    }

    #region CommandBarControl Members

    /// <summary>
    /// Toolbar grouping comes from separators placed by Id, so this property holds nothing.
    /// </summary>
    public bool BeginGroup
    {
        get
        {
            // do nothing
            return false;
        }
        set
        {
            // do nothing
        }
    }

    public virtual string Caption
    {
        get
        {
            if (toolBarControl != null)
                captionText = toolBarControl.Caption;
            return captionText;
        }
        set
        {
            captionText = value;
            if (toolBarControl != null)
                toolBarControl.Caption = captionText;
        }
    }

    public virtual bool Checked
    {
        get
        {
            // not supported
            return false;
        }
        set
        {
            // do nothing
        }
    }

    public ICommand Command
    {
        get
        {
            return boundCommand;
        }
    }

    public void SetCommand(ICommand command)
    {
        boundCommand = command;
    }

    public bool Enabled
    {
        get
        {
            if (toolBarControl != null)
                enabledState = toolBarControl.Enabled;
            return enabledState;
        }
        set
        {
            enabledState = value;
            if (toolBarControl != null)
                toolBarControl.Enabled = enabledState;
        }
    }

    public int Position
    {
        get
        {
            return positionIndex;
        }
        set
        {
            positionIndex = value;
        }
    }

    public IShortcutTableEntry Shortcut
    {
        get
        {
            return shortcutEntry;
        }
        set
        {
            shortcutEntry = value;
        }
    }

    /// <summary>
    /// The getter reads the native tooltip, which includes any shortcut suffix, so the value read
    /// back can differ from the one set.
    /// </summary>
    public string ToolTip
    {
        get
        {
            if (toolBarControl != null)
                toolTipText = toolBarControl.ToolTip;
            return toolTipText;
        }
        set
        {
            UpdateUI(value);
        }
    }

    public CommandBarControlType Type
    {
        get
        {
            return CommandBarControlType.Button;
        }
    }

    public bool Visible
    {
        get
        {
            if (toolBarControl != null)
                visibleState = toolBarControl.Visible;
            return visibleState;
        }
        set
        {
            visibleState = value;
            if (toolBarControl != null)
                toolBarControl.Visible = visibleState;
        }
    }
    #endregion
    #region ControlEvents members

    public virtual void OnChange()
    {
    }

    public virtual void OnExecute()
    {
        if (boundCommand != null)
        {
            try
            {
                ServiceManager.Commands.InvokeCommand(boundCommand);
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    }

    public virtual void OnUpdate()
    {
        if (boundCommand != null)
        {
            try
            {
                ServiceManager.Commands.UpdateCommand(boundCommand);
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    }
    #endregion
}

#region Toolbar commandbar controls
/// <summary>
/// Replacement class for the IDE's toolbar buttons.
/// </summary>
internal class ToolBarCheckButton :
    ToolBarControlBase
{
    /// <summary>
    /// Pressed state kept while there is no native button, and applied again by Recreate.
    /// </summary>
    protected bool downState;
    public ToolBarCheckButton(ToolBarCommandBar bar)
        : base(bar)
    {
    }

    protected override int NativeType
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// After the base creates the native button, the command's image is set when ImageId &gt;= 0
    /// and the cached pressed state is restored.
    /// </summary>
    internal override void Recreate()
    {
        base.Recreate();
        if (toolBarControl != null)
        {
            if (boundCommand != null
                && boundCommand.ImageId >= 0)
            {
                IntPtr ptr =
                    CommandBarManager.CreateBitmapHandle(
                    (Bitmap)ServiceManager.ImageRepository.GetImage(boundCommand.ImageId));
                ((IBdsToolBarButton)toolBarControl).SetImage(ptr);
            }
            ((IBdsToolBarButton)toolBarControl).Down = downState;
        }
    }

    /// <summary>
    /// Checked maps to the native button's Down state; the getter refreshes the cache from the
    /// button when it exists.
    /// </summary>
    public override bool Checked
    {
        get
        {
            if (toolBarControl != null)
                downState = ((IBdsToolBarButton)toolBarControl).Down;
            return downState;
        }
        set
        {
            downState = value;
            if (toolBarControl != null)
                ((IBdsToolBarButton)toolBarControl).Down = downState;
        }
    }
}
#endregion
