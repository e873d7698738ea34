/*
 * Holds a manager's keyboard schemes. Both Add overloads reject a name that is already in use, and
 * lookup by name is a linear search returning the first scheme whose Name matches.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class ShortcutSchemeCollection : CollectionBase, IShortcutSchemeCollection
	{
		public ShortcutSchemeCollection(ShortcutManager manager)
		{
			this.manager = manager;
		}

		public IShortcutScheme this[string name]
		{
			get
			{
				return FindScheme(name);
			}
		}

		public IShortcutScheme this[int index]
		{
			get
			{
				return (IShortcutScheme)List[index];
			}
		}

		public IShortcutScheme Add(string name, string displayName)
		{
			ValidateNewScheme(name);

			IShortcutScheme scheme = 
				new ShortcutScheme(name, displayName, this.manager);
			List.Add(scheme);
			return scheme;
		}

		public IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme)
		{
			ValidateNewScheme(name);

			// The copy is made under the new name, so it is saved to a file of its own, not to the
			// original's; its tables are clones of the original's.
			ShortcutScheme scheme = new ShortcutScheme(name, displayName, this.manager);
			foreach (ShortcutTable table in originalScheme.ShortcutTables)
				((IList)scheme.ShortcutTables).Add(table.Clone());
			List.Add(scheme);

			return scheme;
		}

		private void ValidateNewScheme(string name)
		{
			// Names are compared with ==, so "Default" and "default" count as different schemes.
			if (FindScheme(name) != null)
				throw new ArgumentOutOfRangeException("name", name, "Specified keyboard mapping scheme already exists");
		}

		/// <summary>
		/// A scheme that is not in the list is ignored.
		/// </summary>
		public void Remove(IShortcutScheme shortcutScheme)
		{
			int index = List.IndexOf(shortcutScheme);

			if (index != -1)
				RemoveAt(index);
		}

		private IShortcutScheme FindScheme(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				IShortcutScheme t = (IShortcutScheme)List[i];

				if (t.Name == name)
					return t;
			}

			return null;
		}

		private ShortcutManager manager;
	}
}
