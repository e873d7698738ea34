using DevExpress.XtraBars;
using JallaRel.DbTools;

/// <summary>
/// Associates a command with the button created for it in a popup command bar.
/// </summary>
internal class CommandButtonEntry
{
	#region Private members

	// The command shown by the button.
	private ICommand command;
	// The button created for the command.
	private BarButtonItem button;
	// The link of the button in the popup menu.
	private BarItemLink link;
	// The position of the command in the command bar.
	private int position;

	#endregion

	#region Constructor
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="command">The command.</param>
	/// <param name="button">The button created for the command.</param>
	/// <param name="position">The position of the command.</param>
	public CommandButtonEntry(ICommand command, BarButtonItem button, int position)
	{
		// The link stays null until AddControl assigns it after the button is placed in the menu.
		this.command = command;
		this.button = button;
		this.position = position;
	}

	#endregion

	#region Properties

	// Determines whether a group begins at the button's link.
	public bool BeginGroup
	{
		get
		{
			return link.BeginGroup;
		}
		set
		{
			// Writes only on a real change, so an unchanged value leaves the link untouched.
			if (link.BeginGroup != value)
				link.BeginGroup = value;
		}
	}

	// The command shown by the button.
	public ICommand Command
	{
		get
		{
			return command;
		}
	}

	// The button created for the command.
	public BarButtonItem Button
	{
		get
		{
			return button;
		}
	}

	// The link of the button in the popup menu.
	public BarItemLink Link
	{
		get
		{
			return link;
		}
		set
		{
			link = value;
		}
	}

	// The position of the command in the command bar.
	public int Position
	{
		get
		{
			return position;
		}
	}

	#endregion
}
