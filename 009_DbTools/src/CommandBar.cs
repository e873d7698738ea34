/*
 * Wraps the native command bar items that an IBarHost creates on demand behind ICommandBarControl.
 * A managed copy of each property is kept, so values set before the native item exists, or after
 * it is released, are pushed to it when CreateNativeControl runs. Getters read back from the
 * native item when one is attached and refresh the cached field; setters update the cache and then
 * the item. The native item reports clicks and update requests through IBarControlListener, which
 * routes them to Execute, OnChange and RefreshState. Subclasses choose the item kind through
 * GetControlKind and extend creation and release to carry their own state, such as a checked flag
 * or a list of combo entries.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;

internal partial class CommandBarControlBase : IDisposable, ICommandBarControl, IBarControlListener
{
	/// <summary>
	/// Starts hidden and disabled, with position -1 and no shortcut; no native item exists until
	/// CreateNativeControl is called.
	/// </summary>
	public CommandBarControlBase(IBarHost owner)
	{
		this.caption = string.Empty;
		this.toolTip = string.Empty;
		this.visible = false;
		this.enabled = false;
		this.position = -1;
		this.shortcut = null;

		this.owner = owner;
	}

	/// <summary>
	/// Only clears references. Detaching the listener and removing the control from its command
	/// happen in DetachControl(true), which ends by calling this.
	/// </summary>
	public void Dispose()
	{
		commandBarItem = null;
		owner = null;
		command = null;
		caption = null;
		toolTip = null;
		shortcut = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Returns the kind of command bar item to create.
	/// </summary>
	protected virtual int GetControlKind()
	{
		// Create standard button
		return 0;
	}

	/// <summary>
	/// This function is called to create the command bar item.
	/// </summary>
	internal virtual void CreateNativeControl()
	{
		// Dispose old command bar item
		DetachControl(false);

		// Any previous item has already been released above. Without a command bar on the host the
		// control stays detached, and its cached properties are kept for a later call.
		if (owner.GetCommandBar() == null)
		{
			return;
		}

		// Create new command bar item
		commandBarItem = owner.GetCommandBar().CreateItem(GetControlKind());

		// Hook up events
		commandBarItem.SetListener(this);

		// Update properties
		commandBarItem.SetCaption(caption);
		commandBarItem.SetEnabled(enabled);
		commandBarItem.SetVisible(visible);

		// Runs last because it needs the new item: it pushes the hint with any shortcut suffix
		// and, through the virtual SetChecked, the checked state taken from CommandLabels.
		SetToolTip(toolTip);
	}

	/// <summary>
	/// Stores the plain tooltip, then, only when a native item is attached, refreshes the checked
	/// state and sends a hint with the shortcut keys appended. For example, tooltip "Run" with keys
	/// formatted as "X" and "Y" gives the hint "Run (X, Y)"; with SecondKey equal to Keys.None it
	/// gives "Run (X)".
	/// </summary>
	void SetToolTip(string tooltip)
	{
		this.toolTip = tooltip;

		if (commandBarItem != null)
		{
			SetChecked(CommandLabels.IsChecked(command));

			if (shortcut != null)
			{
				string hint = KeyNameFormatter.Format(shortcut.FirstKey);
				if (shortcut.SecondKey != System.Windows.Forms.Keys.None)
					hint += ", " + KeyNameFormatter.Format(shortcut.SecondKey);
				tooltip = string.Format("{0} ({1})", tooltip, hint);
			}

			commandBarItem.SetHint(tooltip);
		}
	}

	/// <summary>
	/// This function is called to dispose the command bar item.
	/// </summary>
	internal virtual void DetachControl(bool dispose)
	{
		// Release item
		if (commandBarItem != null)
		{
			// Clearing the listener first stops the released item from calling back into this
			// control. With dispose false only the item goes; the cached properties and the
			// command link stay, so CreateNativeControl can build a fresh item.
			commandBarItem.SetListener(null);
			commandBarItem = null;
		}

		// With dispose true the control also unregisters from its command, which is cast to
		// ICommandRegistry, and is then emptied through Dispose; owner is null from then on.
		if (dispose)
		{
			if (command != null)
				((ICommandRegistry)command).Remove(this);

			command = null;
			owner = null;
			Dispose();
		}
	}

	#region ICommandBarControl Implementations
	/// <summary>
	/// Grouping is not handled here: the getter returns false and assignments are ignored.
	/// </summary>
	bool JallaRel.DbTools.ICommandBarControl.BeginGroup
	{
		get { return false; }
		set { }
	}

	/// <summary>
	/// Same pattern as Enabled, Visible and ToolTip: the getter reads the live value from the
	/// attached item and caches it, and the setter caches first, so the value survives until the
	/// next CreateNativeControl.
	/// </summary>
	string JallaRel.DbTools.ICommandBarControl.Caption
	{
		get
		{
			// Retrieve item caption
			if (commandBarItem != null)
				caption = commandBarItem.GetCaption();

			// Return caption
			return caption;
		}
		set
		{
			// Remember caption
			caption = value;

			// Set item caption
			if (commandBarItem != null)
				commandBarItem.SetCaption(caption);
		}
	}

	/// <summary>
	/// Plain buttons carry no checked state. CheckBarControl overrides these, and SetToolTip calls
	/// SetChecked for every kind.
	/// </summary>
	public virtual bool IsChecked()
	{
		return false;
	}

	public virtual void SetChecked(bool value)
	{
	}

	ICommand JallaRel.DbTools.ICommandBarControl.Command
	{
		get { return command; }
	}

	/// <summary>
	/// Only stores the command; the native item is not touched. DetachControl(true) removes this
	/// control from whatever command is set here.
	/// </summary>
	public void SetCommand(ICommand value)
	{
		command = value;
	}

	bool JallaRel.DbTools.ICommandBarControl.Enabled
	{
		get
		{
			// Retrieve item enabled
			if (commandBarItem != null)
				enabled = commandBarItem.GetEnabled();

			// Return enabled
			return enabled;
		}
		set
		{
			// Remember enabled
			enabled = value;

			// Set item enabled
			if (commandBarItem != null)
				commandBarItem.SetEnabled(enabled);
		}
	}

	/// <summary>
	/// Position and Shortcut are only cached and are not sent to the native item. A new shortcut
	/// shows in the hint only after ToolTip is set again or the item is recreated.
	/// </summary>
	int JallaRel.DbTools.ICommandBarControl.Position
	{
		get { return position; }
		set { position = value; }
	}

	JallaRel.DbTools.IShortcutTableEntry JallaRel.DbTools.ICommandBarControl.Shortcut
	{
		get { return shortcut; }
		set { shortcut = value; }
	}

	/// <summary>
	/// When an item is attached, the getter returns the hint read back from it, which includes any
	/// shortcut suffix added by SetToolTip, and caches that in toolTip.
	/// </summary>
	string JallaRel.DbTools.ICommandBarControl.ToolTip
	{
		get
		{
			// Retrieve item tooltip
			if (commandBarItem != null)
				toolTip = commandBarItem.GetHint();

			// Return tooltip
			return toolTip;
		}
		set { SetToolTip(value); }
	}

	/// <summary>
	/// The check, combo and label subclasses here do not re-implement this member, so they also
	/// report PushButton.
	/// </summary>
	JallaRel.DbTools.CommandBarControlType JallaRel.DbTools.ICommandBarControl.Type
	{
		get { return CommandBarControlType.PushButton; }
	}

	bool JallaRel.DbTools.ICommandBarControl.Visible
	{
		get
		{
			// Retrieve item visible
			if (commandBarItem != null)
				visible = commandBarItem.GetVisible();

			// Return visible
			return visible;
		}
		set
		{
			// Remember visible
			visible = value;

			// Set item visible
			if (commandBarItem != null)
				commandBarItem.SetVisible(visible);
		}
	}

	#endregion

	#region IBarControlListener Members

	/// <summary>
	/// Hook for the item's change notification. The base does nothing, and ComboBarControl raises
	/// its Change event.
	/// </summary>
	public virtual void OnChange()
	{
	}

	void IBarControlListener.OnUpdateCommandBarItem()
	{
		this.OnChange();
	}

	/// <summary>
	/// Runs when the native item is clicked. Exceptions from the command go to
	/// ServiceManager.HandleException instead of back to the item; with no command set, nothing
	/// happens.
	/// </summary>
	public virtual void Execute()
	{
		if (command != null)
		{
			try
			{
				ServiceManager.Commands.InvokeCommand(command);
			}
			catch (System.Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}
	}

	void IBarControlListener.OnClickCommandBarItem()
	{
		this.Execute();
	}

	/// <summary>
	/// Called when the item asks for its visibility to be updated. It has the command service
	/// update the command, with the same exception routing as Execute.
	/// </summary>
	public virtual void RefreshState()
	{
		if (command != null)
		{
			try
			{
				ServiceManager.Commands.UpdateCommand(command);
			}
			catch (System.Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}
	}

	void IBarControlListener.OnUpdateItemVisibility()
	{
		this.RefreshState();
	}
	#endregion
	/// <summary>
	/// Kind codes that the subclasses pass to CreateItem through GetControlKind; the base uses 0.
	/// </summary>
	protected const int ID_COMMAND_BAR_ITEM_CHECK_BOX					= 1;
	protected const int ID_COMMAND_BAR_ITEM_DROP_DOWN					= 2;
	protected const int ID_COMMAND_BAR_ITEM_SPLIT_BUTTON_POPUP_COLOR	= 3;
	protected const int ID_COMMAND_BAR_ITEM_LABEL						= 4;

	/// <summary>
	/// Null while detached. Every property accessor checks it to choose between the native item and
	/// the cached fields below.
	/// </summary>
	protected IBarItemNative	commandBarItem;
	protected IBarHost			owner;
	protected ICommand			command;
	protected string			caption;
	protected string			toolTip;
	protected bool				visible;
	protected bool				enabled;
	protected int				position;
	protected JallaRel.DbTools.IShortcutTableEntry    shortcut;
}

/// <summary>
/// Check-box item that keeps its checked flag in checkedState while detached and on the native item
/// while attached.
/// </summary>
internal class CheckBarControl : CommandBarControlBase
{
	public CheckBarControl(IBarHost owner) : base(owner)
	{
	}

	protected override int GetControlKind()
	{
		return ID_COMMAND_BAR_ITEM_CHECK_BOX;
	}

	/// <summary>
	/// After the base has created the item, this sets the command's image as a bitmap handle and
	/// pushes checkedState. By then the base's SetToolTip has already called SetChecked with
	/// CommandLabels.IsChecked(command), so checkedState holds that value.
	/// </summary>
	internal override void CreateNativeControl()
	{
		base.CreateNativeControl();

		if (commandBarItem != null)
		{
			if (command != null && command.Image != null)
				((ICheckableBar)commandBarItem).SetImage(
					((System.Drawing.Bitmap)
					(command.Image)).GetHbitmap());
			// Update properties
			((ICheckableBar)commandBarItem).SetChecked(checkedState);
		}
	}

	/// <summary>
	/// Reads the live state from the attached item, so a toggle made on the item is reflected here
	/// and cached.
	/// </summary>
	public override bool IsChecked()
	{
		// Retrieve item checked state
		if (commandBarItem != null)
			this.checkedState = ((ICheckableBar)commandBarItem).GetChecked();

		// Return checked state
		return checkedState;
	}

	public override void SetChecked(bool value)
	{
		// Remember checked state
		checkedState = value;

		// Set item checked state
		if (commandBarItem != null)
			((ICheckableBar)commandBarItem).SetChecked(checkedState);
	}

	private bool checkedState = false;
}

/// <summary>
/// Combo item whose entries live in the items list while detached and in the native item while
/// attached. CreateNativeControl moves them to the item and DetachControl(false) copies them back.
/// Width starts at 100 and the selected index at 0.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal class ComboBarControl : CommandBarControlBase, ICommandBarComboBox
{
	public ComboBarControl(IBarHost owner) : base(owner)
	{
		text = string.Empty;
		captionVisible = true;
		width = 100;
		selectedIndex = 0;
		items = new System.Collections.ArrayList();
	}

	protected override int GetControlKind()
	{
		return ID_COMMAND_BAR_ITEM_DROP_DOWN; // Create a drop down button
	}

	internal override void CreateNativeControl()
	{
		base.CreateNativeControl();

		if (commandBarItem != null)
		{
			// Update properties
			((IComboBarNative)commandBarItem).SetCaptionVisible(captionVisible);
			((IComboBarNative)commandBarItem).SetWidth(width);

			// AddItem now goes to the native item, so entries queued while detached, say "a" and
			// "b", become native entries 0 and 1. The list is then dropped and stays null until
			// the next DetachControl(false). Selection and edit text are applied after the entries
			// so the index refers to entries that exist.
			foreach (string s in items)
				AddItem(s);

			items.Clear();
			items = null;

			((IComboBarNative)commandBarItem).SetSelectedIndex(selectedIndex);
			((IComboBarNative)commandBarItem).SetEditText(text);
		}
	}

	/// <summary>
	/// Before the item is released for reuse, copies its entries and selected index into the fields
	/// so a later CreateNativeControl restores them; when disposing, nothing is copied.
	/// </summary>
	internal override void DetachControl(bool dispose)
	{
		if (!dispose && commandBarItem != null)
		{
			items = new System.Collections.ArrayList();

			int count = ((IComboBarNative)commandBarItem).GetItemCount();
			for (int i = 0; i < count; i++)
			{
				items.Add(((IComboBarNative)commandBarItem).GetItem(i));
			}
			selectedIndex = ((IComboBarNative)commandBarItem).GetSelectedIndex();
		}
		base.DetachControl(dispose);
	}

	/// <summary>
	/// Reads and writes go to the native item when attached, otherwise to the list, where an
	/// out-of-range index throws ArgumentOutOfRangeException.
	/// </summary>
	string JallaRel.DbTools.ICommandBarComboBox.this[int index]
	{
		get
		{
			if (commandBarItem != null)
			{
				return ((IComboBarNative)commandBarItem).GetItem(index);
			}
			else
			{
				return (string)items[index];
			}
		}
		set
		{
			if (commandBarItem != null)
			{
				((IComboBarNative)commandBarItem).SetItem(index, value);
			}
			else
			{
				items[index] = value;
			}
		}
	}

	bool JallaRel.DbTools.ICommandBarComboBox.CaptionVisible
	{
		get
		{
			// Retrieve item caption visible
			if (commandBarItem != null)
			{
				captionVisible = ((IComboBarNative)commandBarItem).GetCaptionVisible();
			}

			// Return visible
			return captionVisible;
		}
		set
		{
			// Remember visible
			captionVisible = value;

			// Set item caption visible
			if (commandBarItem != null)
			{
				((IComboBarNative)commandBarItem).SetCaptionVisible(captionVisible);
			}
		}
	}

	int JallaRel.DbTools.ICommandBarComboBox.ItemCount
	{
		get
		{
			if (commandBarItem != null)
			{
				return ((IComboBarNative)commandBarItem).GetItemCount();
			}
			else
			{
				return items.Count;
			}
		}
	}

	/// <summary>
	/// Unlike the other properties, the setter writes only to the native item when one is attached.
	/// selectedIndex keeps the last detached value until DetachControl(false) copies the live index
	/// back.
	/// </summary>
	int JallaRel.DbTools.ICommandBarComboBox.SelectedIndex
	{
		get
		{
			// Retrieve item selected index
			if (commandBarItem != null)
			{
				return ((IComboBarNative)commandBarItem).GetSelectedIndex();
			}

			// Return selected index
			return selectedIndex;
		}
		set
		{
			// Set item selected index
			if (commandBarItem != null)
			{
				((IComboBarNative)commandBarItem).SetSelectedIndex(value);
			}
			else
				selectedIndex = value;
		}
	}

	/// <summary>
	/// Edit text is cached on every get and set. DetachControl does not copy it, so the cache holds
	/// the last value read or written.
	/// </summary>
	string JallaRel.DbTools.ICommandBarComboBox.Text
	{
		get
		{
			// Retrieve item edit text
			if (commandBarItem != null)
			{
				text = ((IComboBarNative)commandBarItem).GetEditText();
			}

			// Return text
			return text;
		}
		set
		{
			// Remember text
			text = value;

			// Set item edit text
			if (commandBarItem != null)
			{
				((IComboBarNative)commandBarItem).SetEditText(text);
			}
		}
	}

	int JallaRel.DbTools.ICommandBarComboBox.Width
	{
		get
		{
			// Retrieve item edit width
			if (commandBarItem != null)
			{
				width = ((IComboBarNative)commandBarItem).GetWidth();
			}

			// Return width
			return width;
		}
		set
		{
			// Remember width
			width = value;

			// Set item edit width
			if (commandBarItem != null)
			{
				((IComboBarNative)commandBarItem).SetWidth(width);
			}
		}
	}

	// Public methods
	public int AddItem(string item)
	{
		// Returns the new entry's index, either from the native item or from ArrayList.Add, which
		// is the count before adding.
		if (commandBarItem != null)
		{
			return ((IComboBarNative)commandBarItem).AddItem(item);
		}
		else
		{
			return items.Add(item);
		}
	}

	public void ClearItems()
	{
		if (commandBarItem != null)
		{
			((IComboBarNative)commandBarItem).ClearItems();
		}
		else
		{
			items.Clear();
		}
	}

	public void RemoveItem(int itemIndex)
	{
		if (commandBarItem != null)
		{
			((IComboBarNative)commandBarItem).RemoveItem(itemIndex);
		}
		else
		{
			items.RemoveAt(itemIndex);
		}
	}

	// Event handling
	public override void OnChange()
	{
		// Reached through IBarControlListener.OnUpdateCommandBarItem; raises Change with the combo
		// as sender.
		if (change != null)
		{
			change.Invoke(this, new EventArgs());
		}
	}

	/// <summary>
	/// Add and remove are synchronized on the instance, so concurrent subscriptions do not lose
	/// handlers.
	/// </summary>
	event System.EventHandler JallaRel.DbTools.ICommandBarComboBox.Change
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { change += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { change -= value; }
	}

	private string text;
	private bool captionVisible;
	private int width;
	private int selectedIndex;
	private System.Collections.ArrayList items;
	private System.EventHandler change;
}

/// <summary>
/// Same combo behaviour, with a different kind code passed to CreateItem.
/// </summary>
internal class DropDownComboBarControl : ComboBarControl
{
	public DropDownComboBarControl(IBarHost owner) : base(owner)
	{
	}

	protected override int GetControlKind()
	{
		return ID_COMMAND_BAR_ITEM_SPLIT_BUTTON_POPUP_COLOR;
	}
}

/// <summary>
/// Label item with no text of its own: GetText returns an empty string and SetText ignores its
/// value.
/// </summary>
internal class TextBarControl : CommandBarControlBase
{
	public TextBarControl(IBarHost owner) : base(owner)
	{
	}

	protected override int GetControlKind()
	{
		return ID_COMMAND_BAR_ITEM_LABEL;
	}

	public override string GetText()
	{
		return string.Empty;
	}

	public override void SetText(string value)
	{
	}
}
