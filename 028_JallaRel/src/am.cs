/*
 * Builds a command bar and popup menu layer over a DevExpress bar manager. CommandBarCollection
 * stores the bars, refreshes the state of the commands they show, and builds context menus from
 * ContextMenuItem trees. CommandItem holds one command's state and the controls bound to it.
 * Whenever any PopupMenu is shown, the collection records it as the open menu and installs a
 * keyboard hook that forwards or swallows keys; MouseCloseCommandBars adds a mouse hook. HidePopup
 * releases these hooks when the menu closes. DataTableNameList exposes a DataSet's tables as a
 * master list with one relation, and PrintableGridControl adds lazily created repository editors
 * and an option-driven print preview to a grid.
 */
using System;
using System.Collections;
using System.Data;
using JallaRel.DbTools;
using DevExpress.XtraBars;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using JallaRel.Common;
using System.Reflection;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

/// <summary>
/// Abstract base that keeps ICommandBar objects in the CollectionBase inner list. Subclasses supply
/// Add and Remove, while this class handles lookups, command refresh, shortcut display, tooltips
/// and the input hooks around an open popup menu.
/// </summary>
abstract class CommandBarCollection : CollectionBase, ICommandBarService
{
    public CommandBarCollection()
    {
        // The bar manager comes from the global service table, so the collection can only be built
        // once that entry is registered; a missing entry leaves MainBarManager null and the next
        // line throws.
        MainBarManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];
        DevExpress.Utils.ToolTipController toolTipController = ((DevExpress.XtraEditors.Container.ComponentEditorContainer)MainBarManager).GetToolTipController();
        // Super tips are switched on, and every tooltip passes through OnToolTipBeforeShow, which
        // decides per link whether it appears.
        toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
        toolTipController.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(OnToolTipBeforeShow);
        // One PopupMenu is reused by every ShowDynamicPopup call; its links are cleared before
        // each fill.
        ContextPopupMenu = new PopupMenu(MainBarManager);
        ContextPopupMenu.Popup += OnPopupShown;

        // The delegate is held in a field so it stays alive for as long as native code may call
        // it; a delegate passed only as a temporary could be collected while the hook is
        // installed.
        this.KeyboardHook = new JallaRel.Common.UnsafeNativeMethods.Hook(this.KeyboardHookProc);
        // The module built from this assembly's file is loaded once here, and its handle is later
        // passed to SetWindowsHookEx as the owner of the hook procedures; the unmanaged copy of
        // the path is needed only for the call and is freed straight after.
        string assemblyPath = Assembly.GetExecutingAssembly().Location;
        IntPtr assemblyPathPtr = Marshal.StringToHGlobalUni(assemblyPath);
        ModuleHandle = JallaRel.Common.UnsafeNativeMethods.LoadLibraryW(assemblyPathPtr);
        Marshal.FreeHGlobal(assemblyPathPtr);
        // The close handler is created once so HidePopup can unsubscribe the same handler that
        // OnShowPopupMenu subscribed.
        this.CloseUpHandler = new System.EventHandler(this.OnClosePopupMenu);
        // Show is subscribed through the PopupMenu type, so every popup menu that opens, not only
        // ContextPopupMenu, routes through OnShowPopupMenu.
        DevExpress.XtraBars.PopupMenu.Show += new EventHandler(this.OnShowPopupMenu);
    }
    
    /// <summary>
    /// Creating and removing bars is left to subclasses, which decide how bars are built and kept
    /// in InnerList.
    /// </summary>
    public abstract ICommandBar Add(CommandBarType type, string name, string displayName);
    public abstract ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position);
    public abstract ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position);
    public abstract void Remove(ICommandBar commandBar);
    /// <summary>
    /// Returns whatever ActiveShortcutManager holds, which is null after Unload.
    /// </summary>
    public IShortcutManager ShortcutManager => ActiveShortcutManager;
    public ICommandBar this[int index]
    {
        get
        {
            return (ICommandBar)InnerList[index];
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name: the first match wins if names repeat, and null
    /// is returned when none matches.
    /// </summary>
    public ICommandBar this[string name]
    {
        get
        {
            foreach (ICommandBar bar in InnerList)
            {
                if (bar.Name == name)
                {
                    return bar;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// A null command means refresh everything and falls back to UpdateCommands; otherwise each
    /// control bound to the command is updated through the bar that owns it.
    /// </summary>
    public virtual void OnCommandStateChanged(ICommand command)
    {
        if (command == null)
        {
            UpdateCommands();
            return;
        }

        // The cast requires a CommandItem; its Controls table maps each control object to its
        // owning ICommandBar, as filled by AttachControl.
        Hashtable hashtable = ((CommandItem)command).Controls;
        foreach (var key in hashtable.Keys)
        {
            ((hashtable[key] as ICommandBar)).UpdateControlState(key, command);
        }
    }

    /// <summary>
    /// Disposes the shortcut manager when it implements IDisposable and then drops it, so
    /// ShortcutManager returns null afterwards; a second call does nothing.
    /// </summary>
    public virtual void Unload()
    {
        if (this.ActiveShortcutManager != null)
        {
            if (this.ActiveShortcutManager is IDisposable)
            {
                (this.ActiveShortcutManager as IDisposable).Dispose();
            }

            this.ActiveShortcutManager = null;
        }
    }

    /// <summary>
    /// Collects the commands of the visible bars, main menu excluded, and hands them in one list to
    /// the command service.
    /// </summary>
    public virtual void UpdateCommands()
    {
        // Without a loaded command service there is nothing to update, so the bars and command
        // states are left untouched.
        if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
        {
            return;
        }

        // The list field is reused between calls and must be cleared so commands from an earlier
        // run are not sent again.
        cmdList.Clear();
        for (int p = InnerList.Count - 1; p >= 0; p += -1)
        {
            int i;
            ICommandBar bar = (ICommandBar)InnerList[p];
            // Main menu bars are skipped, as are hidden bars, so their commands are not refreshed
            // here.
            if (bar.Type != CommandBarType.MainMenu && bar.Visible)
            {
                ICommandBarControlCollection controls = bar.Controls;
                for (i = controls.Count - 1; i >= 0; i += -1)
                {
                    CommandItem item = (CommandItem)controls[i].Command;
                    // The Updating flag marks a command already queued in this pass, so a command
                    // shown on several bars is added once. For example, a command on two toolbars
                    // is queued by the first bar visited and skipped on the second. CommandItem
                    // setters later turn a state of exactly Updating into Changed when a value
                    // really changes.
                    if (item != null && (item.GetState() & CommandState.Updating) == 0)
                    {
                        cmdList.Add(item);
                        item.SetState(item.GetState() | CommandState.Updating);
                    }
                }
            }
        }

        ServiceManager.Commands.UpdateCommands(cmdList);
    }

    /// <summary>
    /// Rebuilds the shared context menu from a list of ContextMenuItem objects and shows it at the
    /// given point.
    /// </summary>
    public virtual void ShowDynamicPopup(Point position, IList items)
    {
        ContextPopupMenu.ItemLinks.Clear();
        this.AddItems(ContextPopupMenu, null, items);
        ContextPopupMenu.ShowPopup(position);
    }

    /// <summary>
    /// Runs when a leaf item built by AddItems is clicked; the item's Tag holds the source menu
    /// item, whose click is replayed.
    /// </summary>
    protected virtual void PopupMenuItem_Click(object sender, ItemClickEventArgs e)
    {
        // Exceptions from the replayed click go to ServiceManager.HandleException rather than out
        // of the DevExpress event.
        try
        {
            e.Item.Manager.SelectionInfo.UnLockNullPressedChanging();
            (e.Item.Tag as System.Windows.Forms.MenuItem).PerformClick();
        }

        catch (Exception exc)
        {
            ServiceManager.HandleException(this, exc);
        }
    }

    /// <summary>
    /// Turns each ContextMenuItem into a bar item and recurses for sub menus. An item with children
    /// becomes a BarSubItem with its children added under it; a leaf becomes a BarCheckItem wired
    /// to PopupMenuItem_Click.
    /// </summary>
    private void AddItems(PopupMenu menu, BarSubItem parentItem, IList items)
    {
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Each element must be a ContextMenuItem, since any other type throws on this
                // cast; null entries are skipped.
                var menuItem = (ContextMenuItem)items[i];
                if (menuItem == null)
                {
                    continue;
                }

                BarItem item;
                if (menuItem.MenuItems.Count > 0)
                {
                    item = new BarSubItem(menu.Manager, menuItem.Text);
                    (item as BarSubItem).Popup += this.OnPopupShown;
                }
                else
                {
                    item = new BarCheckItem(menu.Manager, menuItem.Checked);
                    (item as BarCheckItem).Caption = menuItem.Text;
                }

                item.Enabled = menuItem.Enabled;
                // An ImageIndex of -1 means no image.
                if (menuItem.ImageIndex != -1)
                {
                    item.Glyph =  (ServiceManager.ImageRepository.GetImage(menuItem.ImageIndex) as Image);
                }

                if (menuItem.Shortcut != Shortcut.None)
                {
                    item.ItemShortcut = new BarShortcut(menuItem.Shortcut);
                }

                // The source item is stored in Tag so the click handler can reach it again.
                item.Tag = menuItem;
                // Top-level items go on the menu itself, and nested calls pass the parent
                // BarSubItem so children land inside it.
                if (parentItem != null)
                {
                    parentItem.AddItem(item);
                }
                else
                {
                    menu.AddItem(item);
                }

                // Separator and visibility are set on the item's first link, the one created by
                // the add call above, so these lines must come after it.
                item.Links[0].BeginGroup = menuItem.BeginGroup;
                item.Links[0].Visible = menuItem.Visible;
                if (menuItem.MenuItems.Count > 0)
                {
                    // The children are copied into an array because AddItems takes an IList; the
                    // recursion passes the same menu, so new items share its manager.
                    ContextMenuItem[] buff = new ContextMenuItem[menuItem.MenuItems.Count];
                    menuItem.MenuItems.CopyTo(buff, 0);
                    this.AddItems(menu, item as BarSubItem, buff);
                }
                else
                {
                    item.ItemClick += this.PopupMenuItem_Click;
                }
            }
        }
    }

    /// <summary>
    /// Writes the keys bound to each command onto a list of BarItemLinks, looking first in the
    /// active context's table and then in the Global table.
    /// </summary>
    protected void UpdateShortcuts(IList items)
    {
        if (items.Count == 0)
        {
            return;
        }

        // The scheme and context come from the shortcut manager of the globally registered command
        // bars service, not from this instance's field.
        var sheme = ServiceManager.CommandBars.ShortcutManager.ActiveScheme;
        string ctxName = ServiceManager.CommandBars.ShortcutManager.GetActiveContext().Name;
        IShortcutTable contextTable = null;
        // When the active context is Global itself, only the global table is used. With no active
        // scheme both tables stay null, and every command found ends up with no entry.
        if (ctxName != "Global" && sheme != null)
        {
            contextTable = sheme.ShortcutTables[ctxName];
        }

        IShortcutTable globalTable = sheme != null ? sheme.ShortcutTables["Global"] : null;
        foreach (BarItemLink link in items)
        {
            ICommand command = null;
            ICommandBarControl barControl = null;
            // A link's Tag holds either the command itself or an ICommandBarControl wrapping one;
            // links with neither are left alone.
            command = link.Item.Tag as ICommand;
            if (command == null)
            {
                barControl = link.Item.Tag as ICommandBarControl;
                if (barControl != null)
                {
                    command = barControl.Command;
                }
            }

            if (command != null)
            {
                IShortcutTableEntry entry = null;
                if (contextTable != null)
                {
                    entry = contextTable.FindEntry(command);
                }

                // Context entries take precedence over global ones: if the context binds a command
                // to one key and Global binds it to another, the context key is used.
                if (entry == null && globalTable != null)
                {
                    entry = globalTable.FindEntry(command);
                }

                // A bare command gets its key pair written onto the bar item, or its shortcut
                // cleared when nothing is bound. A control wrapper receives the table entry
                // itself, null included.
                if (barControl == null)
                {
                    if (entry != null)
                    {
                        link.Item.ItemShortcut = new BarShortcut((Keys)entry.FirstKey, (Keys)entry.SecondKey);
                    }
                    else
                    {
                        link.Item.ItemShortcut = null;
                    }
                }
                else
                {
                    barControl.Shortcut = entry;
                }
            }
        }
    }
    
    /// <summary>
    /// Handles Popup for the context menu and for every sub item built by AddItems.
    /// </summary>
    protected void OnPopupShown(object sender, EventArgs e)
    {
        if (sender is PopupMenu)
        {
            ItemLinkReadOnlyCollection items = (sender as PopupMenu).ItemLinks;
        }
        else
        {
            BarSubItem subitem = sender as BarSubItem;
            if (subitem != null)
            {
                ItemLinkReadOnlyCollection items = subitem.ItemLinks;
            }
        }
    }

    /// <summary>
    /// Decides per hover whether a tooltip appears. Only links whose Tag is an ICommandBarControl
    /// with a command are handled, and other links keep the controller's own decision.
    /// </summary>
    private void OnToolTipBeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
    {
        BarItemLink tooltipLink = MainBarManager.SelectionInfo.ToolTipLink;
        if (tooltipLink == null)
        {
            return;
        }

        var ctrl = tooltipLink.Item.Tag as ICommandBarControl;
        if ((ctrl != null) && (ctrl.Command != null))
        {
            ArrayList toolTips = new ArrayList();
            toolTips.Add(tooltipLink);
            // The command is refreshed first so its ToolTip reflects the current state; a null
            // ToolTip hides the tip.
            ServiceManager.Commands.UpdateCommand(ctrl.Command);
            e.Show = (ctrl.Command.ToolTip != null);
            if (e.Show)
            {
                // Shortcuts are refreshed for this one link right before showing, so its key
                // matches the active scheme when the tip appears.
                UpdateShortcuts(toolTips);
                e.ToolTip = tooltipLink.DisplayHint;
            }
        }
    }

    /// <summary>
    /// Tests bit 15 of the GetAsyncKeyState result (32768 is 0x8000), which is set while the key is
    /// held down.
    /// </summary>
    protected bool IsKeyDown(int vk)
    {
        int state = JallaRel.Common.UnsafeNativeMethods.GetAsyncKeyState(vk);
        return (state & 32768) != 0;
    }
    
    /// <summary>
    /// Bound to CloseUp of the open menu, so closing the menu by any route ends hook processing.
    /// </summary>
    private void OnClosePopupMenu(object sender, EventArgs e)
    {
        this.HidePopup();
    }

    /// <summary>
    /// Installs the keyboard hook for the open popup and stores its handle so HidePopup can remove
    /// it. Calls must alternate with HidePopup, since a second call replaces the stored handle.
    /// </summary>
    protected virtual void SetupHooks()
    {
        HookHandle = JallaRel.Common.UnsafeNativeMethods.SetWindowsHookEx(13, KeyboardHook, (int)ModuleHandle, 0);
    }

    /// <summary>
    /// Undoes what OnShowPopupMenu set up. It unsubscribes from CloseUp before hiding, so hiding
    /// here does not re-enter through OnClosePopupMenu while OpenPopupMenu is still set. Once both
    /// fields are cleared, further calls do nothing.
    /// </summary>
    protected virtual void HidePopup()
    {
        if (OpenPopupMenu != null)
        {
            OpenPopupMenu.CloseUp -= CloseUpHandler;
            if (OpenPopupMenu.Visible)
            {
                OpenPopupMenu.HidePopup();
            }
            OpenPopupMenu = null;
        }

        if (HookHandle != IntPtr.Zero)
        {
            JallaRel.Common.UnsafeNativeMethods.UnhookWindowsHookEx(HookHandle);
            HookHandle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Keyboard hook callback that acts only when code is 0 and a popup is open and visible; in
    /// every other case the event goes down the hook chain unchanged.
    /// </summary>
    private int KeyboardHookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        if ((code == 0) && (OpenPopupMenu != null) && OpenPopupMenu.Visible)
        {
            // The structure at lParam is read as a key code at offset 0 and flags at offset 8.
            int key = Marshal.ReadInt32(lParam, 0);
            uint flags = (uint)Marshal.ReadInt32(lParam, 8);
            bool processInternal = false;
            bool processExternal = false;
            Keys vk = (Keys)key;
            // Bit 7 of the flags (128) clear means a press; set means a release.
            bool down = (flags & 128u) == 0;
            // Each key decides two things: whether the popup closes (processInternal) and whether
            // the key goes on to other hooks (processExternal). Return keeps both false, so it is
            // forwarded to the menu and swallowed. The Windows keys and F1 close the menu and
            // still pass on, while Alt, Escape and F10 close it and are swallowed. Any other key
            // behaves like Return.
            switch (vk)
            {
                case Keys.Return:
                    processInternal = false;
                    processExternal = false;
                    break;

                case Keys.LWin:
                case Keys.RWin:
                case Keys.F1:
                    processInternal = true;
                    processExternal = true;
                    break;

                case Keys.Menu:
                case Keys.Escape:
                case Keys.F10:
                case Keys.LMenu:
                case Keys.RMenu:
                    processInternal = true;
                    processExternal = false;
                    break;
                
            }

            if (!processInternal)
            {
                // The key is dispatched asynchronously through the control registered as
                // ConfigRes.MarshalControl, so the menu handles it on that control's thread after
                // the hook has returned.
                Control control = ServiceManager.Globals[ConfigRes.MarshalControl] as Control;
                control.BeginInvoke(new CommandBarCollection.KeyDispatchHandler(this.DispatchKey), new Object[] { vk, down });
            }

            if (processInternal)
            {
                this.HidePopup();
            }

            if (!processExternal)
            {
                // Returning a non-zero value without calling the next hook keeps the key from
                // going any further.
                return -1;
            }
        }

        return JallaRel.Common.UnsafeNativeMethods.CallNextHookEx(HookHandle, code, wParam, lParam);
    }
    
    /// <summary>
    /// Replays a forwarded key on the menu's active bar control. The open menu is checked again
    /// because it may have closed between the hook call and this queued call.
    /// </summary>
    private void DispatchKey(Keys key, bool down)
    {
        if (OpenPopupMenu != null && OpenPopupMenu.Visible)
        {
            var code = new KeyEventArgs(key);
            if (down)
            {
                OpenPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyDown(code);
            }

            else
            {
                OpenPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyUp(code);
            }
        }
    }

    /// <summary>
    /// Runs for every PopupMenu shown anywhere: it records the menu, listens for its close and
    /// installs the hooks.
    /// </summary>
    protected virtual void OnShowPopupMenu(object sender, EventArgs e)
    {
        if (sender is PopupMenu)
        {
            // If the keys with codes 1 or 2 are down when the menu opens, SuppressMouseClose lets
            // the mouse hook in MouseCloseCommandBars ignore the next release instead of closing
            // the menu on it.
            if (this.IsKeyDown(2) || this.IsKeyDown(1))
            {
                SuppressMouseClose = true;
            }

            OpenPopupMenu = (PopupMenu)sender;
            OpenPopupMenu.CloseUp += CloseUpHandler;
            this.SetupHooks();
        }
    }

    protected BarManager MainBarManager;
    protected PopupMenu ContextPopupMenu;
    /// <summary>
    /// Scratch list reused by UpdateCommands and cleared at the start of each run.
    /// </summary>
    private ArrayList cmdList = new ArrayList();
    protected JallaRel.DbTools.IShortcutManager ActiveShortcutManager;
    /// <summary>
    /// Loaded once in the constructor and passed to every SetWindowsHookEx call.
    /// </summary>
    protected IntPtr ModuleHandle = IntPtr.Zero;
    /// <summary>
    /// Non-zero only while the keyboard hook is installed.
    /// </summary>
    protected IntPtr HookHandle = IntPtr.Zero;
    protected JallaRel.Common.UnsafeNativeMethods.Hook KeyboardHook;
    protected EventHandler CloseUpHandler;
    /// <summary>
    /// The popup tracked by the hooks; when it is null, both hook procedures only pass events on.
    /// </summary>
    protected PopupMenu OpenPopupMenu;
    /// <summary>
    /// Set when a menu opens with key 1 or 2 down; cleared by the next mouse release the mouse hook
    /// sees, or by HidePopup in MouseCloseCommandBars.
    /// </summary>
    protected bool SuppressMouseClose;

    /// <summary>
    /// Signature used to marshal a hooked key to DispatchKey.
    /// </summary>
    protected delegate void KeyDispatchHandler(Keys key, bool down);
}

/// <summary>
/// Holds one command's display state and the controls showing it. Each setter that really changes a
/// value turns a state of exactly Updating into Changed, so a command queued by UpdateCommands
/// records whether anything changed during the pass.
/// </summary>
class CommandItem : ICommand
{
    /// <summary>
    /// Visible and enabled start at their defaults, which never change afterwards and are read back
    /// by IsVisibleByDefault and IsEnabledByDefault.
    /// </summary>
    public CommandItem(string name, string group, string category, string text, string toolTip, int imageId, bool visible, bool enabled)
    {
        this.name = name;
        this.group = group;
        this.category = category;
        this.text = text;
        this.toolTip = toolTip;
        this.imageId = imageId;
        defaultVisible = visible;
        defaultEnabled = enabled;
        isVisible = visible;
        isEnabled = enabled;
    }
    
    /// <summary>
    /// Maps each attached control object (key) to the ICommandBar that owns it (value).
    /// </summary>
    public Hashtable Controls
    {
        get
        {
            return ControlMap;
        }
    }

    public bool IsVisibleByDefault()
    {
        return defaultVisible;
    }

    public bool IsEnabledByDefault()
    {
        return defaultEnabled;
    }

    public CommandState GetState()
    {
        return state;
    }

    public void SetState(CommandState value)
    {
        state = value;
    }

    /// <summary>
    /// Asks every owning bar to remove its control without clearing the map. RemoveControl must not
    /// call DetachControl during this loop, because changing a Hashtable while enumerating its keys
    /// throws.
    /// </summary>
    public virtual void OnRemove()
    {
        foreach (var key in ControlMap.Keys)
        {
            (ControlMap[key] as ICommandBar).RemoveControl(key);
        }
    }

    /// <summary>
    /// Hashtable.Add throws if the same control is attached twice.
    /// </summary>
    public void AttachControl(ICommandBar bar, object ctrl)
    {
        ControlMap.Add(ctrl, bar);
    }

    /// <summary>
    /// Removing a control that was never attached does nothing.
    /// </summary>
    public void DetachControl(object ctrl)
    {
        ControlMap.Remove(ctrl);
    }

    /// <summary>
    /// For example, category File and name Save give File.Save.
    /// </summary>
    public override string ToString()
    {
        return (Category + "." + this.Name);
    }

    public string Category => category;
    public bool Checked
    {
        get
        {
            return _checked;
        }

        set
        {
            // Only a real change counts: assigning the current value leaves state alone.
            if (_checked != value)
            {
                _checked = value;
                if (state == CommandState.Updating)
                {
                    state = CommandState.Changed;
                }
            }
        }
    }
    
    public bool Enabled
    {
        get
        {
            return isEnabled;
        }

        set
        {
            if (isEnabled != value)
            {
                isEnabled = value;

                // Disabling also unchecks the command, and enabling it again does not restore the
                // check.
                if (!isEnabled)
                {
                    _checked = false;
                }

                if (state == CommandState.Updating)
                {
                    state = CommandState.Changed;
                }
            }
        }
    }

    public string Group => group;
    public int ImageId
    {
        get
        {
            return imageId;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string Text
    {
        get
        {
            return text;
        }

        set
        {
            if (text != value)
            {
                text = value;
                if (state == CommandState.Updating)
                {
                    state = CommandState.Changed;
                }
            }
        }
    }

    public string ToolTip
    {
        get
        {
            // An empty tooltip falls back to the text with ampersands removed, so text &Open gives
            // Open. A null tooltip stays null, which OnToolTipBeforeShow treats as no tooltip.
            if (toolTip != null && toolTip.Equals(string.Empty))
            {
                return text.Replace("&", "");
            }
            return toolTip;
        }

        set
        {
            if (toolTip != value)
            {
                toolTip = value;
                if (state == CommandState.Updating)
                {
                    state = CommandState.Changed;
                }
            }
        }
    }

    public bool Visible
    {
        get
        {
            return isVisible;
        }

        set
        {
            if (isVisible != value)
            {
                isVisible = value;
                if (state == CommandState.Updating)
                {
                    state = CommandState.Changed;
                }
            }
        }
    }

    private bool _checked;
    private bool isEnabled;
    private bool isVisible;
    private bool defaultEnabled;
    private bool defaultVisible;
    private string name;
    private string text;
    private string toolTip;
    private string group;
    private string category;
    private CommandState state;
    private int imageId = -1;
    protected System.Collections.Hashtable ControlMap = new System.Collections.Hashtable();
}

/// <summary>
/// Adds a mouse hook to the base keyboard hook so a click outside every open popup level closes the
/// menu.
/// </summary>
abstract class MouseCloseCommandBars : CommandBarCollection
{
    /// <summary>
    /// Kept in a field so the delegate stays alive while native code holds the hook.
    /// </summary>
    private UnsafeNativeMethods.Hook mouseHook;
    private IntPtr mouseHookHandle = IntPtr.Zero;
    
    public MouseCloseCommandBars()
    {
        mouseHook = new UnsafeNativeMethods.Hook(this.MouseHookProc);
    }

    protected override void SetupHooks()
    {
        // The mouse hook is installed before the keyboard hook, and both use the module handle
        // from the base constructor.
        mouseHookHandle = UnsafeNativeMethods.SetWindowsHookEx(14, mouseHook, (int)ModuleHandle, 0);
        base.SetupHooks();
    }

    protected override void HidePopup()
    {
        // The base teardown runs first and clears OpenPopupMenu, so the mouse procedure stops
        // acting before its own hook is removed. The flag is reset so the next menu starts clean.
        base.HidePopup();
        if (mouseHookHandle != IntPtr.Zero)
        {
            UnsafeNativeMethods.UnhookWindowsHookEx(mouseHookHandle);
            mouseHookHandle = IntPtr.Zero;
        }

        SuppressMouseClose = false;
    }
     
    /// <summary>
    /// Mouse hook callback: while a popup is open, a button press or release outside the bounds of
    /// every opened popup level closes the menu.
    /// </summary>
    private int MouseHookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        if ((code == 0) && (OpenPopupMenu != null) && OpenPopupMenu.Visible)
        {
            // The wParam message codes are sorted into presses and releases, and any other message
            // falls through without effect.
            bool mouseDown = (int)(IntPtr)wParam == 513 || (int)(IntPtr)wParam == 516;
            bool mouseUp = (int)(IntPtr)wParam == 514 || (int)(IntPtr)wParam == 517;
            // The first release after a menu opened with a button held is consumed here, so
            // releasing that button does not close the menu.
            if (mouseUp && SuppressMouseClose)
            {
                SuppressMouseClose = false;
            }

            else
            {
                if (mouseDown || mouseUp)
                {
                    Point point = Point.Empty;
                    UnsafeNativeMethods.GetCursorPos(ref point);
                    // Sub menus open as separate popups, so the point is tested against each one;
                    // a click inside an expanded sub menu but outside the root menu keeps the menu
                    // open.
                    DevExpress.XtraBars.ViewInfo.BarPopupCollection popups = OpenPopupMenu.Manager.SelectionInfo.OpenedPopups;
                    bool processInternal = false;
                    if (popups != null)
                    {
                        for (int k = 0; k < popups.Count; k++)
                        {
                            Rectangle bounds = popups[k].Bounds;
                            // Right and Bottom are exclusive edges, as in Rectangle.Contains.
                            if (point.X >= bounds.Left && point.X < bounds.Right && point.Y >= bounds.Top && point.Y < bounds.Bottom)
                            {
                                processInternal = true;
                                break;
                            }
                        }
                    }

                    if (!processInternal)
                    {
                        HidePopup();
                    }
                }
            }
        }

        // Unlike the keyboard hook, this procedure never swallows an event, so the click that
        // closed the menu still reaches its target.
        return UnsafeNativeMethods.CallNextHookEx(mouseHookHandle, code, wParam, lParam);
    }
}

/// <summary>
/// Presents a DataSet's table names as a master list with one detail relation per row, the detail
/// being that table's DefaultView, so a grid bound to it can expand each name into that table's
/// rows.
/// </summary>
class DataTableNameList : System.Collections.ArrayList, DevExpress.Data.IRelationList
{
    /// <summary>
    /// Names are captured once, so tables added to the DataSet later are not listed.
    /// </summary>
    public DataTableNameList(DataSet ds)
    {
        this.ds = ds;
        foreach (DataTable table in ds.Tables)
        {
            this.Add(new DataTableName(table.TableName));
        }
    }

    #region IRelationList Members

    string DevExpress.Data.IRelationList.GetRelationName(int index, int relationIndex)
    {
        // The single relation has an empty name.
        return "";
    }

    int DevExpress.Data.IRelationList.RelationCount
    {
        get { return 1; }
    }

    System.Collections.IList DevExpress.Data.IRelationList.GetDetailList(int index, int relationIndex)
    {
        // relationIndex is ignored because RelationCount is 1; the table is looked up by the name
        // captured at construction.
        return ds.Tables[this[index].Name].DefaultView;
    }

    bool DevExpress.Data.IRelationList.IsMasterRowEmpty(int index, int relationIndex)
    {
        // No row is ever reported empty, so every name can be expanded.
        return false;
    }

    #endregion
    /// <summary>
    /// Typed indexer that hides the one in ArrayList; the cast throws if something other than a
    /// DataTableName was added through the base list.
    /// </summary>
    public new virtual DataTableName this[int index]
    {
        get
        {
            return (DataTableName)base[index];
        }

    }

    private DataSet ds;
}

/// <summary>
/// Grid control that hides some navigator buttons, reports navigator errors through the message
/// service, hands out repository editors on demand, and prints the export view with settings from
/// the options service.
/// </summary>
class PrintableGridControl : CustomGridControl
{
    internal PrintableGridControl()
    {
        init();
        this.EditImmediatelly = true;
        this.EmbeddedNavigator.NavigatorException += new DevExpress.XtraEditors.NavigatorExceptionEventHandler(this.OnException);
        this.CausesValidation = false;
    }

    /// <summary>
    /// Passes the message to the editor helper and returns its result.
    /// </summary>
    public bool ShowEditorError2(string Msg)
    {
        return this.EditorHelper.ShowEditorError(Msg);
    }

    /// <summary>
    /// Index of each lazily added repository item in RepositoryItems; -1 means the item has not
    /// been added yet.
    /// </summary>
    private int blobEditIndex = -1;
    private int clobEditIndex = -1;
    private int dateTimeEditIndex = -1;
    private int timeSpanEditIndex = -1;
    /// <summary>
    /// The first call adds the blob editor from LobEditInfo and remembers its index, and later
    /// calls return the same entry. This relies on RepositoryItems not being reordered or shrunk
    /// afterwards.
    /// </summary>
    internal DevExpress.XtraEditors.Repository.RepositoryItem GetBlobEditItem()
    {
        if (blobEditIndex == -1)
        {
            blobEditIndex = this.RepositoryItems.Add((DevExpress.XtraEditors.Repository.RepositoryItem)LobEditInfo.BlobEditItem);
        }

        return this.RepositoryItems[blobEditIndex];
    }

    internal DevExpress.XtraEditors.Repository.RepositoryItem GetClobEditItem()
    {
        if (clobEditIndex == -1)
        {
            clobEditIndex = this.RepositoryItems.Add((DevExpress.XtraEditors.Repository.RepositoryItem)LobEditInfo.ClobEditItem);
        }

        return this.RepositoryItems[clobEditIndex];
    }

    internal DevExpress.XtraEditors.Repository.RepositoryItem GetDateTimeEditItem()
    {
        if (dateTimeEditIndex == -1)
        {
            // A new editor is created for this grid, unlike the blob and clob items, which are
            // read from LobEditInfo.
            dateTimeEditIndex = this.RepositoryItems.Add((DevExpress.XtraEditors.Repository.RepositoryItem)new RepositoryItemDateTimeEdit());
        }
        return this.RepositoryItems[dateTimeEditIndex];
    }

    internal DevExpress.XtraEditors.Repository.RepositoryItem GetTimeSpanEditItem()
    {
        if (timeSpanEditIndex == -1)
        {
            timeSpanEditIndex = this.RepositoryItems.Add((DevExpress.XtraEditors.Repository.RepositoryItem)new RepositoryItemTimeSpanEdit());
        }
        return this.RepositoryItems[timeSpanEditIndex];
    }

    /// <summary>
    /// Adds an item only when it is missing, so passing the same item twice registers it once.
    /// </summary>
    internal void EnsureRepositoryItem(DevExpress.XtraEditors.Repository.RepositoryItem item)
    {
        if (!this.RepositoryItems.Contains(item))
        {
            this.RepositoryItems.Add(item);
        }
    }

    /// <summary>
    /// Prints the export view rather than the default one: it makes that view the default for the
    /// duration of the preview and then restores the previous default.
    /// </summary>
    public override void ShowPrintPreview()
    {
        DevExpress.XtraGrid.Views.Base.BaseView viewToExport = this.GetViewToExport();
        // Above 5000 rows the user is asked first, and a negative answer cancels: 5000 rows print
        // directly, 5001 ask.
        if (viewToExport.RowCount > 5000)
        {
            if (!(bool)ServiceManager.Messages.AskQuestion(null, ButtonCaptions.LargePrintingQuestion()))
            {
                return;
            }
        }

        // Option values are unboxed to bool, so each named option must exist and hold a bool.
        IOptionService option = ServiceManager.Options;
        if (viewToExport is DevExpress.XtraGrid.Views.Grid.GridView)
        {
            DevExpress.XtraGrid.Views.Grid.GridOptionsPrint gridview = (viewToExport as DevExpress.XtraGrid.Views.Grid.GridView).OptionsPrint;
            gridview.AutoWidth = (bool)option.GetValue("AutoWidth");
            gridview.PrintHorzLines = (bool)option.GetValue("PrintHorizontalLines");
            gridview.PrintVertLines = (bool)option.GetValue("PrintVerticalLines");
        }

        if (viewToExport is DevExpress.XtraGrid.Views.Card.CardView)
        {
            // The card view shows empty fields only when they are printed, so the preview matches
            // the printout; after the preview the setting is put back to true.
            DevExpress.XtraGrid.Views.Card.CardOptionsPrint printlines = (viewToExport as DevExpress.XtraGrid.Views.Card.CardView).OptionsPrint;
            printlines.PrintCardCaption = (bool)option.GetValue("PrintCardCaptions");
            printlines.PrintEmptyFields = (bool)option.GetValue("PrintEmptyFields");
            printlines.AutoHorzWidth = (bool)option.GetValue("AutoWidth");
            (viewToExport as DevExpress.XtraGrid.Views.Card.CardView).OptionsView.ShowEmptyFields = printlines.PrintEmptyFields;
        }

        DevExpress.XtraGrid.Views.Base.BaseView previousView = this.DefaultView;
        this.SetDefaultView(viewToExport);
        // The preview form's layout is stored under a Printing subkey of the product key, and the
        // print bar manager's layout under a further PrintManager suffix. Both are set on the
        // types, so they apply to every preview opened afterwards.
        string key = ServiceManager.Globals[ConfigRes.ProductKey] + "Printing\\";
        DevExpress.XtraPrinting.Preview.PrintPreviewFormExBase.fLayoutKey = key;
        DevExpress.XtraPrinting.Preview.PrintBarManagerConfigurator.LayoutVersionKey = key + "PrintManager";

        DevExpress.XtraPrinting.PrintableComponentLink link = new DevExpress.XtraPrinting.PrintableComponentLink();
        // The link uses the current printing system and prints this control; the preview is shown
        // as a dialog owned by this control, and the restore steps below follow it.
        link.PrintingSystem = DevExpress.XtraPrinting.PrintHelper.GetCurrentPS() as DevExpress.XtraPrinting.PrintingSystem;
        link.Component = this;
        link.ShowPreviewDialog(this, this.LookAndFeel);
        if ((viewToExport is DevExpress.XtraGrid.Views.Card.CardView))
        {
            (viewToExport as DevExpress.XtraGrid.Views.Card.CardView).OptionsView.ShowEmptyFields = true;
        }

        this.SetDefaultView(previousView);
    }
     
    /// <summary>
    /// Hides the edit and page-step buttons and gives the navigator the grid's font; it runs from
    /// the constructor before the navigator error handler is attached.
    /// </summary>
    private void init()
    {
        DevExpress.XtraEditors.ControlNavigatorButtons buttons;
        buttons = this.EmbeddedNavigator.Buttons;
        buttons.Edit.Visible = false;
        buttons.NextPage.Visible=false;
        buttons.PrevPage.Visible=false;
        this.EmbeddedNavigator.Font = this.Font;
    }
     
    private void OnException(object sender, DevExpress.XtraEditors.NavigatorExceptionEventArgs e)
    {
        // A cancel raised as OperationAbortedException is not shown, and any other error is shown
        // once; NoAction then keeps the navigator from reacting to the exception itself.
        if (!(e.Exception is OperationAbortedException))
        {
            ServiceManager.Messages.ShowError(this, DataTableHelper.GetExceptionMessage(e.Exception));
        }

        e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
    }
}
