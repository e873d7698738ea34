/*
 * Holds an editor's registration: its names, type and view GUIDs, an optional document factory,
 * attribute entries, and filter entries kept in ascending priority. It also holds comparers that
 * sort RankedGuid items by rank and any objects by their text, ignoring case.
 */
using System;
using System.Collections;
using Devart.SytaTor;

internal sealed class EditorRegistration
{
	public string Name;
	public string Description;
	public Guid TypeGuid;
	public Guid ViewGuid;

	public IDocumentFactory Factory = null;
	public ArrayList Attributes;
	public ArrayList Filters;

	public EditorRegistration(string name, string description, Guid typeGuid, Guid viewGuid)
	{
		Name = name;
		Description = description;
		TypeGuid = typeGuid;
		ViewGuid = viewGuid;
		Attributes = new ArrayList();
		Filters = new ArrayList();
	}

	public void AddAttribute(string file, int iconId)
	{
		Attributes.Add(new OrderedName(file, iconId));
	}

	/// <summary>
	/// Inserts after every entry whose priority is not greater, which keeps the list ascending and
	/// equal priorities in arrival order: with priorities 1, 3, 5, a new 3 goes at index 2.
	/// </summary>
	public void AddFilter(string file, int icon, FilterUsage flags)
	{
		FilterEntry info = new FilterEntry(file, icon, flags);

		int i = 0;
		while (i < Filters.Count && (info.Priority >= ((FilterEntry)Filters[i]).Priority))
			i++;
		
		Filters.Insert(i, info);
	}
}

internal sealed class FilterEntry
{
	public string Name;
	public int Priority;
	public FilterUsage Usage;

	public FilterEntry(string file, int icon, FilterUsage flags)
	{
		Name = file;
		// The icon argument becomes Priority, which AddFilter sorts by.
		Priority = icon;
		Usage = flags;
	}
}

internal sealed class RankedGuid
{
	public Guid Id;
	public int Rank;

	public RankedGuid(Guid filter, int index)
	{
		Id = filter;
		Rank = index;
	}
}

internal sealed class PriorityComparer : IComparer
{
	public int Compare(object x, object y)
	{
		RankedGuid first = x as RankedGuid;
		RankedGuid second = y as RankedGuid;
		
		if (first.Rank < second.Rank)
			return -1;
		else if (first.Rank > second.Rank)
			return 1;
		else
			return 0;
	}
}

internal sealed class OrderedName
{
	public string Name;
	public int Index;

	public OrderedName(string file, int icon)
	{
		Name = file;
		Index = icon;
	}
}

internal sealed class TextComparer : IComparer
{
	#region IComparer Members

	public int Compare(object x, object y)
	{
		// The final true makes the comparison case-insensitive, so "abc" and "ABC" compare equal.
		return String.Compare(x.ToString(), y.ToString(), true);
	}

	#endregion
}
