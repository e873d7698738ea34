/*
 * Holds command bar controls in a CollectionBase list and offers typed methods to add, insert at a
 * position and remove them.
 */
using System.Collections;
using JallaRel.DbTools;

internal class CommandBarControlCollection: CollectionBase, ICommandBarControlCollection
{
	public ICommandBarControl this[int index]
	{
		get
		{
			return null;
		}
	}

	public void AddControl(ICommandBarControl target)
	{
		List.Add(target);
	}

	public void InsertControl(int index, ICommandBarControl target)
	{
		// The index may range from 0 to Count, and an index equal to Count appends; later controls
		// shift up by one.
		List.Insert(index, target);
	}

	public void RemoveControl(ICommandBarControl target)
	{
		List.Remove(target);
	}
}
