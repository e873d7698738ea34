/*
 * Keeps ListItem entries in CollectionBase's list, with indexed reads, position lookup, appending,
 * inserting at the front and copying into another collection.
 */
using System.Collections;

internal class ItemCollection : CollectionBase
{
	public ItemCollection()
	{
	}

	public ListItem this[int index]
	{
		get
		{
			return List[index] as ListItem;
		}
	}

	public int PositionOf(ListItem item)
	{
		return List.IndexOf(item);
	}

	public void CopyItemsTo(ItemCollection target)
	{
		// Copied items are appended after the target's existing items, in source order.
		foreach (object item in List)
		{
			target.AddItem(item as ListItem);
		}
	}

	public void AddItem(ListItem item)
	{
		List.Add(item);
	}

	public void PrependItem(ListItem item)
	{
		List.Insert(0, item);
	}
}
