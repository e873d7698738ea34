using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraBars;
using JallaRel.DbTools;

/// <summary>
/// A shortcut menu command bar shown as a popup menu.
/// </summary>
internal class PopupCommandBar : ICommandBar
{

	#region Private members

	// The popup menu.
	private PopupMenu popupMenu = new PopupMenu();
	// The command bar name.
	private string name;
	// Determines whether the command states are being updated.
	private bool updateCommands;
	// The command target asked first while the popup is shown.
	private ICommandTarget priorCommandTarget;
	// The command bar controls.
	private ArrayList commands = new ArrayList();
	/// <summary>
	/// Gap, in hundreds, between the last group and a new one, and the hundred used for an empty
	/// bar.
	/// </summary>
	const int MinCommandStep = 5;

	#endregion

	#region Constructor
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="commandBarManager">The command bar manager.</param>
	/// <param name="name">The toolbar name.</param>
	public PopupCommandBar(BarManager commandBarManager, string name)
	{
		this.name = name;
		popupMenu.Manager = commandBarManager;
		popupMenu.CloseUp += new EventHandler(popupMenu_CloseUp);
	}

	#endregion

	#region ICommandBar Members

	public ICommandBarControlCollection Controls
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	//  The caption of this command bar.
	public string Caption
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	// The display name of this control.
	public string DisplayName
	{
		get
		{
			return name;
		}
	}

	//  The identifier of this command bar.
	public string Id
	{			
		get
		{
			return String.Empty;
		}
		set
		{
		}
	}

	// The name of the command bar.
	public string Name
	{
		get
		{
			return name;
		}
	}

	// The popup menu attached to this command bar.
	public PopupMenu PopupMenu
	{
		get
		{
			return popupMenu;
		}
	}

	// The type of this command bar.
	public CommandBarType Type
	{
		get
		{
			return CommandBarType.PopupMenu;
		}
	}

	// The visibility of this command bar.
	public Visibility Visibility
	{
		get
		{
			return Visibility.Auto;
		}
		set
		{
			//	Ignore. Not Supported.
		}
	}

	// Determine whether the popup is visible.
	public bool Visible
	{
		get
		{
			return popupMenu.Visible;
		}
        set
        {
        }
    }

	// Add a control to the command bar.
	public object AddControl(ICommand command, bool beginGroup)
	{
		// Adding with a new group skips ahead by MinCommandStep hundreds; otherwise the command
		// goes one ten after the current highest position.
		return AddControl(command, CommandBarControlType.Button, GetPositionForGroup(beginGroup));
	}

	// Add a control directly to the command bar.
	public object AddControl(ICommand command, CommandBarControlType type, int position)
	{
		if (type != CommandBarControlType.Button)
			throw new ArgumentException("Only type 'CommandBarControlType.Button' is supported.");

		// Computed before the new button is added, so it counts only the existing links.
		int index = GetAddIndex(position);
		BarButtonItem button = new BarButtonItem(popupMenu.Manager, command.Text);
		button.Name = command.Name;
		button.Id = popupMenu.Manager.GetNewItemId();
		button.ItemClick += new ItemClickEventHandler(popupButton_ItemClick);
		button.Hint = command.ToolTip;
		button.Description = button.Hint;
		if (command.ImageId != -1)
			button.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(command.ImageId);
		button.Enabled = command.Enabled;
		button.ButtonStyle = BarButtonStyle.Check;
			
		CommandButtonEntry data = new CommandButtonEntry(command, button, position); 
		button.Tag = data;

		bool beginGroup = false;

		// A group starts when no command sits at or before this position, or when that command is
		// in another hundred.
		CommandButtonEntry before = GetCommandData(position, -1);
		int posGroup = position / 100;

		beginGroup = before == null || posGroup != before.Position / 100;

		CommandButtonEntry after = GetCommandData(position, 1);
		// If the next command started a group in this same hundred, the new button takes over the
		// group start, so the group keeps a single separator at its top.
		if (after != null && after.BeginGroup && posGroup == after.Position / 100)
		{
			beginGroup = true;
			after.BeginGroup = false;
		}
		
		if (index < popupMenu.ItemLinks.Count)
		{
			popupMenu.InsertItem(popupMenu.ItemLinks[index], button);
		}
		else
		{
			popupMenu.AddItem(button);
		}
		
		data.Link = button.Links[0];
		data.BeginGroup = beginGroup;
		// Inserted at the same index as its link so that commands stays in position order.
		commands.Insert(index, data);

		((Command)command).OnControlAdded(this, button);
		return button;		
	}

	// A popup's button is no command bar control: null.
	ICommandBarControl ICommandBar.AddControl(ICommand command, CommandBarControlType type, int position)
	{
		return AddControl(command, type, position) as ICommandBarControl;
	}

	// Delete this command bar.
	public void Delete()
	{
		foreach (BarItemLink link in popupMenu.ItemLinks)
		{
			if (link.Item.Tag != null)
				((Command)((CommandButtonEntry)link.Item.Tag).Command).OnControlRemoved(link.Item);
		}
		((IList)ServiceManager.CommandBars).Remove(this);
	}

	// Delete a control from the command bar.
	public void RemoveControl(object control)
	{
		// The command's table holds the button (AddControl registers it); a link names it too.
		BarItemLink link = control as BarItemLink ?? ((BarItem)control).Links[0];
		popupMenu.ItemLinks.Remove(link);
		((Command)((CommandButtonEntry)link.Item.Tag).Command).OnControlRemoved(link.Item);
	}

	// Show the popup.
	public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
	{
		// UpdateControlState changes buttons only while this flag is set, meaning only during this
		// refresh.
		updateCommands = true;
		this.priorCommandTarget = priorCommandTarget;

        try
        {
            //  Update state of the commands.
            foreach (BarItemLink link in popupMenu.ItemLinks)
            {
                ICommand command = ((CommandButtonEntry)link.Item.Tag).Command;
			    if (command != null)
			    {
                    // The prior target is asked first; the global command service updates the
                    // command only when the target does not report Handled.
                    if (priorCommandTarget == null || priorCommandTarget.UpdateCommand(command) != CommandStatus.Handled)
                        ServiceManager.Commands.UpdateCommand(command);
				    UpdateControlState(link.Item,command);
			    }
            }
            //  Fire popup event.
            OnPopup();
        }
        catch
        {
            // On failure the prior target is dropped, so clicks are not routed to it. On success
            // it is kept until CloseUp.
            this.priorCommandTarget = null;
            throw;
        }
        finally
        {
            // Reset before the popup opens, so later state updates from elsewhere are ignored.
            updateCommands = false;
        }
        // Show popup.
		popupMenu.ShowPopup(position);
	}

	// Update this command.
	public void UpdateControlState(object control, ICommand command)
	{
		if (updateCommands)
		{
			BarButtonItem item = (BarButtonItem)control;
			item.Enabled = command.Enabled;
			item.Down = command.Checked;
			item.Caption = command.Text;
			item.Hint = command.ToolTip;

			// Update items states of all links
			for (int i = 0; i < item.Links.Length; i++)
				item.Links[i].Visible = command.Visible;
		}
	}
	#endregion

	#region Private member
	private void popupButton_ItemClick(object sender, ItemClickEventArgs e)
	{
		ICommand command = ((CommandButtonEntry)e.Item.Tag).Command;
		// Clicks follow the same order as updates: the prior target first, then the global command
		// service.
		if (priorCommandTarget == null || priorCommandTarget.InvokeCommand(command) != CommandStatus.Handled)
			ServiceManager.Commands.InvokeCommand(command); 
		((BarButtonItem)e.Item).Down = command.Checked;
	}

	private void popupMenu_CloseUp(object sender, EventArgs e)
	{
		this.priorCommandTarget = null;
	}
	#endregion

	#region Popup event
	public event EventHandler Popup;

	private void OnPopup()
	{
		if (Popup != null)
			Popup(this,EventArgs.Empty);
	}
	#endregion

	#region Private helper methods
	private int GetPositionForGroup(bool beginGroup)
	{
		// Highest position in use, or 0 when the bar is empty.
		int pos = 0;
		foreach (CommandButtonEntry commandData in commands)
		{
			if (commandData.Position > pos)
				pos = commandData.Position;
		}

		if (pos == 0)
		{
			// Empty bar: the first command gets 510 and does not open a new group.
			pos = MinCommandStep * 100;
			beginGroup = false;
		}

		// Example with highest 520: new group gives (5+5)*100+10 = 1010; same group gives
		// (52+1)*10 = 530.
		if (beginGroup)
			return ((pos / 100) + MinCommandStep) * 100 + 10;
		else
			return ((pos / 10) + 1) * 10;
	}

	// returns the insertion index for the specified position
	private int GetAddIndex(int pos)
	{
		int index = 0; 
		
		// Counts the entries whose position is less than or equal to pos, so a duplicate position
		// is placed after the existing ones.
		foreach (BarItemLink link in popupMenu.ItemLinks)
		{
			CommandButtonEntry data = link.Item.Tag as CommandButtonEntry;
			if (pos < data.Position)
				break;
			++index;
		}
		return index;
	}

	// returns the nearest command data upward or downward depending on the given direction, -1..upward, otherwise downward
	private CommandButtonEntry GetCommandData(int index, int direction)
	{
		CommandButtonEntry cand = null;
		// Searching upward returns the greatest position that is less than or equal to index;
		// downward returns the smallest position strictly greater. Direction 0 requires an exact
		// match.
		int bestIndex = (direction < 0 ? Int32.MinValue : Int32.MaxValue);

		foreach (CommandButtonEntry data in commands)
		{
			if ((direction < 0 && data.Position <= index && data.Position >= bestIndex) || 
				(direction > 0 && data.Position > index && data.Position < bestIndex))
			{
				cand = data;
				bestIndex = data.Position;
			}
			else if (direction == 0 && data.Position == index)
			{
				cand = data;
				break;
			}
		}
		return cand;
	}
	#endregion
}
