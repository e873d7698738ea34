/*
 * Stores IAsyncOperation items in a CollectionBase list and offers typed add, remove and index
 * lookup, plus an indexer that finds an operation by its Name.
 */
using System;
using System.Collections;
using JallaRel.DbTools;

internal class AsyncOperationCollection: CollectionBase
{
	public IAsyncOperation this[int index]
	{
		get
		{
			return (IAsyncOperation)this.List[index];
		}
	}

	public IAsyncOperation this[string name]
	{
		get
		{
			// Scans the list from the front and returns the first operation whose Name equals
			// name, so a later duplicate is never found by name; returns null when nothing
			// matches.
			for (int index = 0; index < this.List.Count; index++)
				if (this[index].Name == name)
					return (IAsyncOperation)this.List[index];
			return null;
		}
	}

	public int AddOperation(IAsyncOperation target)
	{
		return List.Add(target);
	}

	public void RemoveOperation(IAsyncOperation target)
	{
		List.Remove(target);
	}

	public int IndexOfOperation(IAsyncOperation target)
	{
		return List.IndexOf(target);
	}
}
