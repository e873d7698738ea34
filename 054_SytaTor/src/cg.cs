/*
 * Wraps DevExpress bar items (plain, drop-down and split buttons, combo boxes, submenus) and a
 * popup list box behind the program's command-bar interfaces, so that commands can drive them. A
 * host bar constructs each item with its command, kind and position. The native item is built
 * lazily the first time the BarItem property is read: CreateBarItem builds it, calls SetBarItem,
 * and SetBarItem raises BarItemCreated. UpdateState copies the command's Enabled and Visible onto
 * the item, and on default updates also its icon, text and tooltip. Clicks and combo edits go back
 * to the host through OnItemClicked or InvokeCommand. PopupListContainer holds one list box in a
 * PopupControlContainer, refreshes it before each popup, and hands the picked row to its list
 * command.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

#region individual items impenetration

#region Base

/// <summary>
/// Common state of a command-bound bar item: the lazily created native item, the two ways the item
/// can be placed in a bar (itemLink or linkInfo), and an inClick flag that subclasses use to block
/// re-entrant clicks.
/// </summary>
internal abstract class CommandBarItemBase : ICommandBarItem
{
    /// <summary>
    /// Subclasses read this in CreateBarItem to pick the native item's style and editor.
    /// </summary>
    protected CommandBarControlType ControlType;
    private EventHandler barItemCreated;
    protected ICommandBarHost hostBar = null;
    protected ICommand command = null;
    /// <summary>
    /// Set only by the constructor, because the Position setter always throws.
    /// </summary>
    protected int itemPosition = -1;
    protected IShortcutTableEntry shortcutEntry = null;
    /// <summary>
    /// linkInfo and itemLink record where the item sits in a bar. Visible and SetBeginGroup consult
    /// them, and IsCreated becomes true once either one is set.
    /// </summary>
    protected LinkPersistInfo linkInfo = null;
    protected BarItemLink itemLink = null;
    protected BarItem barItem = null;
    /// <summary>
    /// True while a click is being forwarded to the host, so a click raised again inside that call
    /// is ignored.
    /// </summary>
    protected bool inClick = false;

    public CommandBarItemBase(ICommandBarHost hostBar, CommandBarControlType type,
                              ICommand command, int position)
    {
        this.hostBar = hostBar;
        ControlType = type;
        this.command = command;
        itemPosition = position;
    }

    /// <summary>
    /// Tests whether the native item exists without creating it, unlike the BarItem getter.
    /// </summary>
    internal virtual bool Created
    {
        get
        {
            return (barItem != null);
        }
    }

    /// <summary>
    /// The base creates nothing. A subclass must build the native item and pass it to SetBarItem,
    /// otherwise BarItem stays null.
    /// </summary>
    protected virtual void CreateBarItem()
    {
    }

    #region ICommandBarControl Members

    /// <summary>
    /// Caption, Enabled and ToolTip all go through the BarItem getter, so reading or writing any of
    /// them creates the native item if needed.
    /// </summary>
    public virtual string Caption
    {
        get
        {
            return BarItem.Caption;
        }
        set
        {
            BarItem.Caption = value;
        }
    }

    public virtual ICommand Command
    {
        get
        {
            return command;
        }
    }

    public virtual bool Enabled
    {
        get
        {
            return BarItem.Enabled;
        }
        set
        {
            BarItem.Enabled = value;
        }
    }

    public virtual int Position
    {
        get
        {
            return itemPosition;
        }
        set
        {
            throw new InvalidOperationException("Position changing is not allowed.");
        }
    }

    public virtual IShortcutTableEntry Shortcut
    {
        get
        {
            return shortcutEntry;
        }
        // The entry is always stored, but it reaches the native item only if that item already
        // exists. This uses the barItem field, not BarItem, so setting a shortcut never triggers
        // creation. FirstKey and SecondKey become the two keys of the BarShortcut.
        set
        {
            shortcutEntry = value;
            if (barItem != null)
                if (shortcutEntry != null)
                    barItem.ItemShortcut = new BarShortcut((Keys)shortcutEntry.FirstKey,
                        (Keys)shortcutEntry.SecondKey);
                else
                    barItem.ItemShortcut = null;
        }
    }

    public virtual string ToolTip
    {
        get
        {
            return BarItem.Hint;
        }
        set
        {
            BarItem.Hint = value;
        }
    }

    public virtual CommandBarControlType Type
    {
        get
        {
            return ControlType;
        }
    }

    public virtual bool Visible
    {
        // Precedence: the live link first, then the persisted link's live Link, then the persisted
        // flag. The result is false when the item is not placed at all.
        get
        {
            if (itemLink != null)
                return itemLink.Visible;
            else
                if (linkInfo != null)
            {
                if (linkInfo.Link != null)
                    return linkInfo.Link.Visible;
                else
                    return linkInfo.Visible;
            }
            else
                return false;
        }
        // Writes every placement record that exists, so the persisted state matches the live link.
        set
        {
            if (itemLink != null)
                itemLink.Visible = value;
            if (linkInfo != null)
            {
                linkInfo.Visible = value;
                if (linkInfo.Link != null)
                    linkInfo.Link.Visible = value;
            }
        }
    }

    public virtual ICommandBar ParentBar
    {
        get
        {
            return hostBar;
        }
    }
    #endregion

    /// <summary>
    /// Means placed in a bar, which differs from Created (native item exists). UpdateState checks
    /// this one.
    /// </summary>
    public virtual bool IsCreated
    {
        get
        {
            return (LinkPersistInfo != null || BarItemLink != null);
        }
    }

    public LinkPersistInfo LinkPersistInfo
    {
        get
        {
            return linkInfo;
        }
        set
        {
            linkInfo = value;
        }
    }

    public BarItemLink BarItemLink
    {
        get
        {
            return itemLink;
        }
        set
        {
            itemLink = value;
        }
    }

    /// <summary>
    /// Lazy creation: the first read calls the subclass's CreateBarItem.
    /// </summary>
    public BarItem BarItem
    {
        get
        {
            if (barItem == null)
                CreateBarItem();
            return barItem;
        }
    }

    /// <summary>
    /// Subclasses call this last in CreateBarItem, so BarItemCreated handlers see a fully
    /// configured item.
    /// </summary>
    public void SetBarItem(BarItem item)
    {
        barItem = item;
        if (barItemCreated != null)
            barItemCreated(this, EventArgs.Empty);
    }

    public event EventHandler BarItemCreated
    {
        add
        {
            barItemCreated += value;
        }
        remove
        {
            barItemCreated -= value;
        }
    }

    #region Update State
    /// <summary>
    /// The persisted link wins when both placements exist. When neither exists, nothing changes.
    /// </summary>
    public virtual void SetBeginGroup(bool value)
    {
        if (LinkPersistInfo != null)
            LinkPersistInfo.BeginGroup = value;
        else
            if (BarItemLink != null)
            BarItemLink.BeginGroup = value;
    }

    /// <summary>
    /// Does nothing without a command or before the item is placed. With byDefault, the glyph,
    /// caption and tooltip are copied unconditionally. Otherwise they are copied only when the
    /// command has the AdditionalProperties flag, and only when non-empty. For example, with that
    /// flag and an empty Text, the current caption is kept. Enabled is assigned before Visible, so
    /// subclasses that map hiding to disabling end up disabled for a hidden command.
    /// </summary>
    public virtual void UpdateState(bool byDefault)
    {
        if (command == null || !IsCreated)
            return;
        Enabled = command.Enabled;
        Visible = command.Visible;
        if (byDefault)
        {
            if (BarItem != null)
                BarItem.Glyph = command.Icon;
            Caption = command.Text;
            ToolTip = command.ToolTip;
        }
        else
        {
            if ((command.Flags & CommandFlags.AdditionalProperties) != CommandFlags.None)
            {
                if (!String.IsNullOrEmpty(command.Text))
                    Caption = command.Text;
                if (!String.IsNullOrEmpty(command.ToolTip))
                    ToolTip = command.ToolTip;
            }
        }
    }
    #endregion
}
#endregion

#region Button

/// <summary>
/// Button that can also be a drop-down or split button. For SplitMenu, the bound command switches
/// to whichever control was clicked in the attached bar. nextCommand keeps the constructor's
/// command so the button can switch back when the current command is disabled or hidden.
/// </summary>
internal sealed class ButtonCommandItem : CommandBarItemBase
{
    /// <summary>
    /// Bar whose native popup serves as this button's drop-down. It is set by AttachBar.
    /// </summary>
    private ICommandBarHost parentXtraBar = null;
    private ICommand nextCommand = null;

    public ButtonCommandItem(ICommandBarHost hostBar, CommandBarControlType type,
                             ICommand command, int position) : base(hostBar, type, command, position)
    {

        nextCommand = command;

    }

    #region ICommandBarButton Members

    /// <summary>
    /// On a toolbar (native item is a Bar), visibility is expressed through Enabled. Hiding
    /// disables the button, and showing changes nothing, so the button is enabled again only
    /// through a later Enabled assignment such as the one in UpdateState.
    /// </summary>
    public override bool Visible
    {
        get
        {
            if (hostBar.NativeItem is Bar)
                return Enabled;
            else
                return base.Visible;
        }
        set
        {
            if (hostBar.NativeItem is Bar)
            {
                if (!value)
                    Enabled = false;
            }
            else
                base.Visible = value;
        }
    }

    /// <summary>
    /// The description mirrors the tooltip on default updates. The cast requires the native item to
    /// be the BarButtonItem that CreateBarItem builds. The button gets the Check style the first
    /// time the command reports Checked while the button is up, and Down then follows Checked.
    /// </summary>
    public override void UpdateState(bool byDefault)
    {
        base.UpdateState(byDefault);
        if ((byDefault) && (barItem != null))
            BarItem.Description = ToolTip;
        BarButtonItem button;
        if (command != null)
        {
            button = (BarButtonItem)BarItem;
            if (!button.Down && command.Checked)
                button.ButtonStyle = BarButtonStyle.Check;
            button.Down = command.Checked;

            // Example: a split button currently bound to a clicked command that becomes disabled
            // is rebound to the constructor's command, as long as they differ.
            if ((!command.Enabled || !command.Visible) && Type == CommandBarControlType.SplitMenu && command != nextCommand)
                SetCurrentCommand(nextCommand);
        }
    }
    #endregion

    #region Window and menu synchronization
    /// <summary>
    /// parentBar must implement ICommandBarHost, because the result of the cast is used without a
    /// null check for SplitMenu buttons. Only split buttons follow the parent bar's clicks.
    /// </summary>
    internal void AttachBar(ICommandBar parentBar)
    {
        parentXtraBar = parentBar as ICommandBarHost;
        if (Type == CommandBarControlType.SplitMenu)
            parentXtraBar.ItemClicked += new EventHandler(ParentBar_ItemClicked);
        UpdateControl();
    }

    /// <summary>
    /// Turns on the drop-down only when both the parent bar and the native item exist. Otherwise it
    /// returns without changes.
    /// </summary>
    private void UpdateControl()
    {
        if ((parentXtraBar == null) || (barItem == null))
            return;
        ((BarButtonItem)barItem).DropDownEnabled = true;
    }
    #endregion

    #region Changing command and custom methods
    /// <summary>
    /// Rebinds the button, renames it after the new command, tells the host, then runs a default
    /// update so the glyph, caption and tooltip come from the new command.
    /// </summary>
    private void SetCurrentCommand(ICommand command)
    {
        this.command = command;
        BarButtonItem button = (BarButtonItem)BarItem;
        button.Name = this.command.Name;
        hostBar.UpdateCommand(this);
        UpdateState(true);
    }

    /// <summary>
    /// SplitMenu and DropDown kinds get the DropDown style with the drop-down disabled. Tag points
    /// back to this wrapper.
    /// </summary>
    protected override void CreateBarItem()
    {
        BarButtonItem button = new BarButtonItem(hostBar.BarManager, "");
        button.Name = command.Name;

        button.Id = hostBar.BarManager.GetNewItemId();
        button.Tag = this;
        if ((ControlType == CommandBarControlType.SplitMenu) || (ControlType == CommandBarControlType.DropDown))
        {
            button.ButtonStyle = BarButtonStyle.DropDown;
            button.DropDownEnabled = false;
        }

        button.ItemClick += new ItemClickEventHandler(Button_Click);
        button.BeforePopup += new EventHandler(Button_BeforePopup);

        UpdateControl();

        SetBarItem(button);
    }

    /// <summary>
    /// The inClick guard drops a second click that arrives while the host is still handling the
    /// first one.
    /// </summary>
    private void Button_Click(object sender, ItemClickEventArgs e)
    {
        if (!inClick)
        {
            inClick = true;
            try
            {
                hostBar.OnItemClicked(this);
            }
            finally
            {
                inClick = false;
            }

        }
    }

    /// <summary>
    /// The parent bar may cancel. Cancelling removes the drop-down control, so nothing opens.
    /// Otherwise the parent's native item, which must be a PopupControl, is attached once and
    /// reused.
    /// </summary>
    private void Button_BeforePopup(object sender, EventArgs e)
    {
        BarButtonItem item = ((BarButtonItem)barItem);
        bool cancel = false;
        parentXtraBar.OnBeforePopup(ref cancel);
        if (cancel)
            item.DropDownControl = null;
        else
            if (item.DropDownControl == null)
                item.DropDownControl = (PopupControl)parentXtraBar.NativeItem;
    }

    /// <summary>
    /// sender is the control clicked in the attached bar, and its command becomes this button's
    /// command.
    /// </summary>
    private void ParentBar_ItemClicked(object sender, EventArgs e)
    {
        SetCurrentCommand(((ICommandBarControl)sender).Command);
    }
    #endregion
}
#endregion

#region ComboBox

/// <summary>
/// Combo box on a BarEditItem. The repository kind and the event wiring depend on ControlType. The
/// item list lives in the repository, which exists only after CreateBarItem has run, so the list
/// members need the native item to have been created first.
/// </summary>
internal sealed class ComboBoxCommandItem : CommandBarItemBase, ICommandBarComboBox
{
    private RepositoryItemComboBox repository;
    /// <summary>
    /// width and captionVisible hold values set before the native item exists. After creation, the
    /// properties read the item itself.
    /// </summary>
    private int width;
    private bool captionVisible;
    /// <summary>
    /// Last value written to SelectedIndex. It is not read back from the editor.
    /// </summary>
    private int selIndex;

    /// <summary>
    /// Width and caption state saved when customization starts, and restored when it ends.
    /// </summary>
    private int tempWidth;
    private bool tempCaptionVisible;

    /// <summary>
    /// Item that RepositoryItemDrawItem paints in bold. The match is by reference.
    /// </summary>
    private object emptyObject;

    private EventHandler changed;
    /// <summary>
    /// Set during InvokeCommand, so edit changes caused by the command itself do not invoke it
    /// again.
    /// </summary>
    private bool internalUpdate = false;

    public ComboBoxCommandItem(ICommandBarHost hostBar, CommandBarControlType type,
                               ICommand command, int position) : base(hostBar, type, command, position)
    {
    }

    /// <summary>
    /// MruCombo and EditableCombo report a change when the typed text is validated. The other kinds
    /// block typing and focus, and report a change on SelectedValueChanged. Every kind gets
    /// SelectedIndexChanged and custom item drawing.
    /// </summary>
    protected override void CreateBarItem()
    {
        BarEditItem editItem;

        if (ControlType == CommandBarControlType.MruCombo)
            repository = new RepositoryItemMRUEdit();
        else
            repository = new RepositoryItemComboBox();

        // AutoComplete is on only for the MRU kind.
        repository.AutoComplete = (ControlType == CommandBarControlType.MruCombo);

        if ((ControlType == CommandBarControlType.MruCombo) ||
            (ControlType == CommandBarControlType.EditableCombo))
            repository.Validating += new System.ComponentModel.CancelEventHandler(EditValueValidating);
        else
        {
            repository.AllowFocused = false;
            repository.TextEditStyle = TextEditStyles.DisableTextEditor;
            repository.SelectedValueChanged += new EventHandler(RepositoryItemSelectedValueChanged);
            repository.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
        }

        repository.SelectedIndexChanged += new EventHandler(RepositoryItemSelectedIndexChanged);
        repository.DrawItem += new ListBoxDrawItemEventHandler(RepositoryItemDrawItem);

        hostBar.BarManager.RepositoryItems.Add(repository);

        hostBar.BarManager.StartCustomization += new EventHandler(BarManagerStartCustomization);
        hostBar.BarManager.EndCustomization += new EventHandler(BarManagerEndCustomization);

        editItem = new BarEditItem(hostBar.BarManager, repository);
        editItem.Id = hostBar.BarManager.GetNewItemId();
        editItem.Tag = this;
        Width = width;
        CaptionVisible = captionVisible;

        SetBarItem(editItem);
    }

    private BarEditItem BarEditItem
    {
        get
        {
            return (BarEditItem)BarItem;
        }
    }

    public object GetCustomValue()
    {
        return emptyObject;
    }

    public void SetCustomValue(object value)
    {
        emptyObject = value;
    }

    #region ICommandBarComboBox Members

    /// <summary>
    /// Only the setter is overridden: besides the caption, it renames the native item after the
    /// caption.
    /// </summary>
    public override string Caption
    {
        set
        {
            base.Caption = value;
            BarItem.Name = value;
        }
    }

    /// <summary>
    /// Same toolbar mapping as the button: on a Bar, hiding disables and showing changes nothing.
    /// </summary>
    public override bool Visible
    {
        get
        {
            if (hostBar.NativeItem is Bar)
                return Enabled;
            else
                return base.Visible;
        }
        set
        {
            if (hostBar.NativeItem is Bar)
            {
                if (!value)
                    Enabled = false;
            }
            else
                base.Visible = value;
        }
    }

    /// <summary>
    /// The getter casts to string, so a non-string item throws InvalidCastException.
    /// </summary>
    public string this[int index]
    {
        get
        {
            return (string)repository.Items[index];
        }
        set
        {
            repository.Items[index] = value;
        }
    }

    /// <summary>
    /// After creation, any paint style other than Standard counts as caption visible.
    /// </summary>
    public bool CaptionVisible
    {
        get
        {
            if (barItem == null)
                return captionVisible;
            else
                return (BarEditItem.PaintStyle != BarItemPaintStyle.Standard);
        }
        set
        {
            captionVisible = value;
            if (barItem != null)
                if (value)
                    BarEditItem.PaintStyle = BarItemPaintStyle.Caption;
                else
                    BarEditItem.PaintStyle = BarItemPaintStyle.Standard;
        }
    }

    public int ItemCount
    {
        get
        {
            return repository.Items.Count;
        }
    }

    /// <summary>
    /// A non-negative index shows that item. A negative index clears the text only for ListCombo,
    /// while other kinds keep their text. Either way selIndex keeps the value, so on an
    /// EditableCombo setting -1 leaves the typed text and the getter returns -1.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            return selIndex;
        }
        set
        {
            if (value >= 0)
                BarEditItem.EditValue = repository.Items[value];
            else
                if (ControlType == CommandBarControlType.ListCombo)
                BarEditItem.EditValue = "";
            selIndex = value;
        }
    }

    /// <summary>
    /// While an editor is active, the editor's uncommitted value is returned, and that editor is
    /// assumed to be a ComboBoxEdit. The setter compares references, so an equal string held in
    /// another instance is still assigned.
    /// </summary>
    public string Text
    {
        get
        {
            if (BarEditItem.Manager.ActiveEditor != null)
                return (string)((ComboBoxEdit)BarEditItem.Manager.ActiveEditor).EditValue;
            else
                return (string)BarEditItem.EditValue;
        }
        set
        {
            if (BarEditItem.EditValue != (object)value)
                BarEditItem.EditValue = value;
        }
    }

    public int Width
    {
        get
        {
            if (barItem == null)
                return width;
            else
                return BarEditItem.Width;
        }
        set
        {
            width = value;
            if (barItem != null)
                BarEditItem.Width = value;
        }
    }

    /// <summary>
    /// The MRU kind puts new entries at the top once the list is non-empty, and returns 0. Example:
    /// ["a"] plus "b" gives ["b","a"]. Other kinds, and an empty MRU list, append and return the
    /// index from Add.
    /// </summary>
    public int AddItem(string item)
    {
        if (ControlType == CommandBarControlType.MruCombo)
            if (repository.Items.Count > 0)
            {
                repository.Items.Insert(0, item); return 0;
            }
        return repository.Items.Add(item);
    }

    public void ClearItems()
    {
        repository.Items.Clear();
    }

    public void RemoveItem(int index)
    {
        repository.Items.RemoveAt(index);
    }

    public event EventHandler Change
    {
        add
        {
            changed += value;
        }
        remove
        {
            changed -= value;
        }
    }

    #endregion

    /// <summary>
    /// The command is invoked at most once at a time. The Change event fires on every call,
    /// including nested or command-less ones.
    /// </summary>
    private void BarItem_Changed()
    {
        if ((command != null) && (!internalUpdate))
        {
            try
            {
                internalUpdate = true;
                hostBar.InvokeCommand(this);
            }
            finally
            {
                internalUpdate = false;
            }
        }
        if (changed != null)
            changed(this, EventArgs.Empty);
    }

    #region Editor events
    private void EditValueValidating(object sender, CancelEventArgs e)
    {
        BarItem_Changed();
    }

    private void EditValueChanging(object sender, ConvertEditValueEventArgs e)
    {
        BarItem_Changed();
    }

    /// <summary>
    /// Reacts only while the bar manager has an active editor.
    /// </summary>
    private void RepositoryItemSelectedValueChanged(object sender, EventArgs e)
    {
        if (BarEditItem.Manager.ActiveEditor != null)
            BarItem_Changed();
    }

    /// <summary>
    /// Shows the caption, enables the item and sets a fixed width of 90 while customizing, after
    /// saving the previous width and caption setting.
    /// </summary>
    private void BarManagerStartCustomization(object sender, EventArgs e)
    {
        tempWidth = BarEditItem.Width;
        tempCaptionVisible = CaptionVisible;
        CaptionVisible = true;
        BarEditItem.Enabled = true;
        BarEditItem.Width = 90;
    }

    /// <summary>
    /// Restores the saved layout, then takes Enabled from the command rather than from the saved
    /// state.
    /// </summary>
    private void BarManagerEndCustomization(object sender, EventArgs e)
    {
        BarEditItem.Width = tempWidth;
        CaptionVisible = tempCaptionVisible;
        BarEditItem.Enabled = command.Enabled;
    }

    /// <summary>
    /// Writing SelectedIndex also pushes that item into EditValue. An EditableCombo otherwise
    /// reports only on validation, so a real selection (index above -1) is also treated as a
    /// change.
    /// </summary>
    private void RepositoryItemSelectedIndexChanged(object sender, EventArgs e)
    {
        if (BarEditItem.Manager.ActiveEditor != null)
        {
            SelectedIndex = ((ComboBoxEdit)BarEditItem.Manager.ActiveEditor).SelectedIndex;
            if ((ControlType == CommandBarControlType.EditableCombo) && (SelectedIndex > -1))
                BarItem_Changed();
        }
    }

    /// <summary>
    /// Draws emptyObject on the highlight or window colours, depending on the selection state, with
    /// the text in bold and offset 2 pixels down. Setting Handled skips the default drawing. Other
    /// items are drawn normally.
    /// </summary>
    private void RepositoryItemDrawItem(object sender, ListBoxDrawItemEventArgs e)
    {
        if (e.Item == emptyObject)
        {
            Brush backBrush;
            Brush textBrush;
            if (e.State == DrawItemState.Selected)
            {
                backBrush = SystemBrushes.Highlight;
                textBrush = SystemBrushes.HighlightText;
            }
            else
            {
                backBrush = SystemBrushes.Window;
                textBrush = SystemBrushes.WindowText;
            }
            e.Graphics.FillRectangle(backBrush, e.Bounds);
            WinUtils.FixFPU();
            Font textFont = new Font(e.Appearance.Font.FontFamily, e.Appearance.Font.Size, FontStyle.Bold);
            e.Graphics.DrawString(e.Item.ToString(), textFont, textBrush, (float)e.Bounds.Left, e.Bounds.Top + 2);
            e.Handled = true;
        }
    }
    #endregion
}

#endregion

#region Container

/// <summary>
/// Submenu item whose menu is childBar. It may have no command and act purely as a container.
/// </summary>
internal class SubMenuCommandItem : CommandBarItemBase
{
    private ICommandBar childBar = null;

    public SubMenuCommandItem(ICommandBarHost hostBar, CommandBarControlType type,
                              ICommand command, int position) : base(hostBar, type, command, position)
    {
    }

    internal ICommandBar GetSubMenu()
    {
        return childBar;
    }

    internal void SetSubMenu(ICommandBar value)
    {
        childBar = value;
    }

    #region ICommandBarContainer Members
    /// <summary>
    /// base.UpdateState returns early without a command, so a command-less container gets only the
    /// childBar part. That part enables it only when the child bar has controls and takes the
    /// child's DisplayName when the caption is empty.
    /// </summary>
    public override void UpdateState(bool byDefault)
    {
        base.UpdateState(byDefault);
        if (byDefault && (barItem != null))
        {
            if (command != null)
                barItem.Name = command.Name;
            barItem.Description = barItem.Hint;
        }
        if (childBar != null)
        {
            if ((command == null))
                Enabled = (childBar.Controls.Count > 0);
            if (string.IsNullOrEmpty(Caption))
                Caption = childBar.DisplayName;
        }
    }

    /// <summary>
    /// The BarSubItem is added to the manager's Items before SetBarItem announces it.
    /// </summary>
    protected override void CreateBarItem()
    {
        BarSubItem button = new BarSubItem(hostBar.BarManager, "");

        button.Id = hostBar.BarManager.GetNewItemId();
        button.Tag = this;

        button.CanOpenMenu += new CanOpenMenuEventHandler(Button_CanOpenMenu);
        button.ItemClick += new ItemClickEventHandler(Button_Click);

        hostBar.BarManager.Items.Add(button);

        SetBarItem(button);
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// The menu opens only if the item is enabled and the child bar exists and has at least one
    /// control.
    /// </summary>
    protected virtual void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
    {
        canOpen = (barItem.Enabled && (childBar != null) && (childBar.Controls.Count > 0));
    }

    /// <summary>
    /// Same re-entrancy guard as the button click.
    /// </summary>
    protected virtual void Button_Click(object sender, ItemClickEventArgs e)
    {
        if (!inClick)
        {
            inClick = true;
            try
            {
                hostBar.OnItemClicked(this);
            }
            finally
            {
                inClick = false;
            }
        }
    }
    #endregion
}
#endregion

#region ListBox

/// <summary>
/// Adapts a ListBoxInfoControl to ICommandBarListBox without any bar item. Shortcut and tooltip are
/// ignored, and Position is fixed at -1. Clicking an item invokes the owning bar.
/// </summary>
internal class ListBoxCommandControl : ICommandBarListBox
{
    protected CommandBarControlType controlType;
    private ListBoxInfoControl control;
    private IListCommand command;
    private string caption;
    protected ICommandBarHost owningBar = null;

    public ListBoxCommandControl(ICommandBarHost owningBar, CommandBarControlType type, IListCommand command)
    {
        this.command = command;
        this.owningBar = owningBar;
        this.controlType = type;
        control = new ListBoxInfoControl();
        // Undo mode is on only when the command's name equals "UndoListPopup" exactly.
        control.Undo = (((ICommand)command).Name == "UndoListPopup");
        control.Dock = DockStyle.Fill;
        control.ItemClick += new EventHandler(ItemClick);
    }

    public ListBoxInfoControl GetListBox()
    {
        return control;
    }

    /// <summary>
    /// Refills the list from the command, sizes the popup to the list's visible height, then
    /// selects the first row. The owning bar must be a PopupListContainer whose native item is a
    /// PopupControlContainer.
    /// </summary>
    public void RefreshItems()
    {
        control.Items.Clear();
        foreach (string item in command.Items)
            control.Items.Add(item);

        // resize popup
        ((owningBar as PopupListContainer).NativeItem as PopupControlContainer).Height = control.VisibleHeight;

        SelectedIndex = 0;
    }

    #region ICommandBarListBox Members

    public string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    public ICommand Command
    {
        get
        {
            return command;
        }
    }

    public bool Enabled
    {
        get
        {
            return control.Enabled;
        }
        set
        {
            control.Enabled = value;
        }
    }

    public int Position
    {
        get
        {
            return -1;
        }
        set
        {
            throw new InvalidOperationException("Position changing is not allowed.");
        }
    }

    public IShortcutTableEntry Shortcut
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public string ToolTip
    {
        get
        {
            return "";
        }
        set
        {
        }
    }

    public CommandBarControlType Type
    {
        get
        {
            return controlType;
        }
    }

    public bool Visible
    {
        get
        {
            return control.Visible;
        }
        set
        {
            control.Visible = value;
        }
    }

    public ICommandBar ParentBar
    {
        get
        {
            return owningBar;
        }
    }

    public string this[int index]
    {
        get
        {
            return (string)control.Items[index];
        }
        set
        {
            control.Items[index] = value;
        }
    }

    public int ItemCount
    {
        get
        {
            return control.Items.Count;
        }
    }

    public int SelectedIndex
    {
        get
        {
            return control.SelectedIndex;
        }
        set
        {
            control.SelectedIndex = value;
        }
    }

    public int Width
    {
        get
        {
            return control.Width;
        }
        set
        {
            control.Width = value;
        }
    }

    public int AddItem(string item)
    {
        return control.Items.Add(item);
    }

    public void ClearItems()
    {
        control.Items.Clear();
    }

    public void RemoveItem(int index)
    {
        control.Items.RemoveAt(index);
    }

    #endregion

    /// <summary>
    /// The owning bar reads SelectedIndex from this control when invoked.
    /// </summary>
    private void ItemClick(object sender, EventArgs e)
    {
        owningBar.InvokeCommand(this);
    }
}
#endregion

#region Popup list

/// <summary>
/// Bar whose native item is a popup holding one list box. AddControl and CreateBarControl throw, so
/// the list box made in CreateNativeItem is its only control. The Visible setter is ignored, and
/// the getter reports the popup's state.
/// </summary>
internal class PopupListContainer : XtraCommandBar
{
    private PopupControlContainer popupControl;
    private IListCommand command;

    public PopupListContainer(BarManager barManager, string caption, Guid id, IListCommand command)
        : base(barManager, CommandBarType.Bar, caption, caption, id)
    {
        this.command = command;
    }

    public override bool Visible
    {
        get
        {
            if (popupControl != null)
                return popupControl.Visible;
            else
                return false;
        }
        set
        {
        }
    }

    public override ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The picked row is written to the command before the popup hides and the base invokes it, so
    /// the command sees the selection. control must be a ListBoxCommandControl.
    /// </summary>
    public override CommandStatus InvokeCommand(ICommandBarControl control)
    {
        command.SelectedIndex = (control as ListBoxCommandControl).SelectedIndex;
        popupControl.HidePopup();
        return base.InvokeCommand(control);
    }

    protected override ICommandBarItem CreateBarControl(ICommand command, CommandBarControlType type, int position)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The list box goes into the popup's WinForms controls for display, and into this bar's
    /// Controls, where OnBeforePopup finds it as Controls[0]. A non-null command must be a
    /// ListCommandAdapter so that it can register the list box.
    /// </summary>
    protected override void CreateNativeItem()
    {
        popupControl = new PopupControlContainer();
        popupControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

        ListBoxCommandControl listBox = new ListBoxCommandControl(this, CommandBarControlType.ListBox, command);
        popupControl.Controls.Add(listBox.GetListBox());
        Controls.Add(listBox);

        if (command != null)
            ((ListCommandAdapter)command).RegisterControl(listBox);
        NativeItem = popupControl;
    }

    /// <summary>
    /// The popup is cancelled when updating the command does not return handled, or when the
    /// command is hidden. With a null command, the caller's cancel value is kept. Items are
    /// refreshed only when the popup will open.
    /// </summary>
    public override void OnBeforePopup(ref bool cancelPopup)
    {
        if (command != null)
        {
            CommandStatus status = ServiceManager.Commands.UpdateCommand((ICommand)command, null);
            cancelPopup = ((status != CommandStatus.handled) || (!((ICommand)command).Visible));
        }

        if (!cancelPopup && NativeItem != null)
        {
            ((ListBoxCommandControl)Controls[0]).RefreshItems();
        }

    }
}

#endregion

#endregion
