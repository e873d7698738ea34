using System;

using Devart.SytaTor;

/// <summary>
/// Represents context of commands.
/// </summary>
internal class WorkspaceContext : IToolbarSet
{
	private string name;
	private Guid id;		
	private CommandBarCollection cmdBarCollection;
	private CommandBarCollection cmdBarLayout;
	private ContextCollection owner;
	private bool isActive = false;

	public WorkspaceContext(ContextCollection owner, string name, Guid id) 
		: base()
	{
		this.owner = owner;
		this.name = name;
		this.id = id;			
	}

	#region Properties
	public ContextCollection Owner
	{
		get { return owner; }
	}

	public ICommandBarCollection CommandBars
	{
		get
		{
			if (cmdBarCollection == null)
				cmdBarCollection = new CommandBarCollection();
            
			return cmdBarCollection;
		}
	}
	
	public virtual Guid Id
	{
		get { return id; }
		set { id = value; }
	}

	public virtual bool IsActive
	{
		get { return isActive; }
		set
		{
			if (value)
				Activate();
			else
				Deactivate();
		}
	}
    
	public string Name
	{
		get { return name; }
	}

	public ICommandBarCollection ToolsBarsLayout
	{
		get	
		{
			if (cmdBarLayout == null)
				cmdBarLayout = new CommandBarCollection();
            
			return cmdBarLayout;
		}
	}
	#endregion Properties



	#region Methods

	/// <summary>
	/// Checks if command bar <b>cmdBar</b> exists in a registered <see cref="IToolbarSet"/>.
	/// </summary>
	/// <param name="cmdBar">Command bar.</param>
	/// <returns><b>true</b> if <i>cmdBar</i> exists in a registered <see cref="IToolbarSet"/>.</returns>
	public virtual bool ExistsInActive(ICommandBar cmdBar)
	{
		bool result = false;

		// Searches every other active registered context and matches bars by reference; break
		// leaves only the inner loop.
		foreach (IToolbarSet curContext in ((CommandBarBase)ServiceManager.CommandBars).ContextCollection)
		{
			if (curContext == this || !curContext.IsActive)
				continue;
			foreach (ICommandBar curCmdBar in curContext.CommandBars)
			{
				if (curCmdBar == cmdBar)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	protected virtual void Activate()
	{
		if (IsActive)
			return;

		ICommandBarCollection cmdBars = this.CommandBars;

		for (int i = 0; i < cmdBars.Count; i++)
		{
			ICommandBar cmdBar = cmdBars[i];

			// A visible bar not held by another context is docked; a hidden bar is shown again
			// unless it was explicitly set to Hidden.
			if (cmdBar.Visible)
			{
				if (!ExistsInActive(cmdBar))
					cmdBar.Visibility = Visibility.Docked;
			}
			else if (cmdBar.Visibility != Visibility.Hidden)
				cmdBar.Visible = true;
		}

		isActive = true;
	}

	protected virtual void Deactivate()
	{
		if (!IsActive)
			return;

		// The flag is cleared before the loop; ExistsInActive skips this context.
		isActive = false;

		foreach (ICommandBar curCmdBar in this.CommandBars)
		{
			// Bars already invisible are marked Hidden so activation leaves them hidden; docked
			// bars stay visible.
			if (!curCmdBar.Visible)
				curCmdBar.Visibility = Visibility.Hidden;
			else if (curCmdBar.Visibility != Visibility.Docked)
			{
				if (!ExistsInActive(curCmdBar))
					curCmdBar.Visible = false;
			}
		}
	}
	#endregion Methods
}
