/*
 * Holds the per-context tables of one scheme. Add allows at most one table per context name, and
 * both indexers find a table by linear search. Tables added through IList, as ShortcutScheme.Load
 * and Clone do, skip that check.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class ShortcutTableCollection : CollectionBase, IShortcutTableCollection
	{
		public ShortcutTableCollection(ShortcutScheme scheme)
		{
			this.scheme = scheme;
		}

		public ShortcutTable this[int index]
		{
			get
			{
				return (ShortcutTable)List[index];
			}
		}

		public ShortcutTable this[string contextName]
		{
			get
			{
				return FindContext(contextName);
			}
		}

		IShortcutTable IShortcutTableCollection.this[int index]
		{
			get
			{
				return (IShortcutTable)List[index];
			}
		}

		IShortcutTable IShortcutTableCollection.this[string contextName]
		{
			get
			{
				return FindContext(contextName);
			}
		}

		public IShortcutTable Add(string context)
		{
			IShortcutTable table = FindContext(context);

			// A repeated context name throws instead of returning the existing table.
			if (table != null)
				throw new ArgumentOutOfRangeException("Shortcut table for the specified context already exists.");

			table = new ShortcutTable(scheme, context);
			List.Add(table);
			return table;
		}

		public void Remove(IShortcutTable table)
		{
			int index = List.IndexOf(table);

			// A table that is not in the collection is ignored.
			if (index >= 0)
				RemoveAt(index);
		}

		private ShortcutTable FindContext(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ContextName == name)
				{
					return this[i];
				}
			}

			return null;
		}

		private ShortcutScheme scheme;
	}
}
