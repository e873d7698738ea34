/*
 * Holds the named toolbar sets of one CommandBarBase owner and keeps their names unique.
 * AddContext and CreateContext throw if the name already exists, and CreateContext asks the owner
 * to build the set before storing it. Lookup by name is a linear, case-sensitive scan.
 */
using System;
using System.Collections;

using Devart.SytaTor;

/// <summary>
/// Represents a collection of command context.
/// </summary>
internal class ContextCollection : CollectionBase, IToolbarSetCollection
{
	CommandBarBase owner = null;

	/// <summary>
	/// Initializes new instance of <see cref="ContextCollection"/> class.
	/// </summary>
	public ContextCollection(CommandBarBase owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Returns the first exact name match, or -1; the string indexer turns -1 into null.
	/// </summary>
	private int IndexOf(string name)
	{
		int result = -1;
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Name == name)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public int AddContext(IToolbarSet context)
	{
		if (IndexOf(context.Name) > -1)
			throw new Exception(string.Format("Context {0} already exists.", context.Name));

		return this.List.Add(context);
	}

	public IToolbarSet CreateContext(string name, Guid id)
	{
		if (IndexOf(name) > -1)
			throw new Exception(string.Format("Context {0} already exists.", name));

		IToolbarSet context = owner.CreateContext(this, name, id);
		this.List.Add(context);
		return context;
	}

	public void RemoveContext(IToolbarSet context)
	{
		this.List.Remove(context);
	}

	public IToolbarSet this[int index]
	{
		get	
		{
			return (IToolbarSet)this.List[index];
		}
	}

	public IToolbarSet this[string name]
	{
		get	
		{
			int index = IndexOf(name);
			if (index > -1)
				return this[index];
			else
				return null;
		}
	}
}
