using System;
using System.Collections;

using Devart.SytaTor;

/// <summary>
/// Represents a collection of command bars.
/// </summary>
internal class CommandBarCollection : CollectionBase, ICommandBarCollection, JallaRel.DbTools.ICommandBarCollection
{
	#region Constructor
	/// <summary>
	/// Initializes new instance of <see cref="CommandBarCollection"/> class.
	/// </summary>
	public CommandBarCollection()
	{
	}
	#endregion Constructor
    
	#region ICommandBarCollection Members
	/// <summary>
	/// Gets the <see cref="ICommandBar"/> at the specified index in the collection.
	/// </summary>
	/// <value>The command bar at the specified index in the collection.</value>
	public ICommandBar this[int index]
	{
		// Throws on an index outside the list; a non-ICommandBar entry fails the cast.
		get	
		{
			return (ICommandBar)this.List[index];
		}
	}


	/// <summary>
	/// Adds a command bar to the <see cref="CommandBarCollection"/>.
	/// </summary>
	/// <param name="commandBar"><see cref="ICommandBar"/> to add to the <see cref="CommandBarCollection"/>.</param>
	public void Add(ICommandBar commandBar)
	{
		this.List.Add(commandBar);
	}

	/// <summary>
	/// Removes a specific command bar from the <see cref="CommandBarCollection"/>.
	/// </summary>
	/// <param name="commandBar"><see cref="ICommandBar"/> to remove from the <see cref="CommandBarCollection"/>.</param>
	public void Remove(ICommandBar commandBar)
	{
		this.List.Remove(commandBar);
	}

	/// <summary>
	/// Determines whether a specific command bar is in the <see cref="CommandBarCollection"/>.
	/// </summary>
	/// <param name="commandBar"><see cref="ICommandBar"/> to locate in the <see cref="CommandBarCollection"/>.</param>
	/// <returns><b>true</b> if <i>commandBar</i> is found in the <see cref="CommandBarCollection"/>; otherwise, <b>false</b>.</returns>
	public bool Contains(ICommandBar commandBar)
	{
		return this.List.Contains(commandBar);
	}

	/// <summary>
	/// Returns the index of the command bar with the specified name.
	/// </summary>
	/// <param name="commandBarName">Command bar name.</param>
	/// <returns>Returns the index of the command bar.</returns>
	public int IndexOf(string commandBarName)
	{
		// Linear search by exact, case-sensitive name; the first match wins and -1 means not
		// found.
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Name == commandBarName)
				return i;
		}
		return -1;
	}

	#endregion ICommandBarCollection Members
}
