/*
 * Holds the contexts of one shortcut manager. Lookup by name is a linear search that returns the
 * first match. Inserting a context builds its key indexes at once if the manager already has an
 * active scheme, and the context named "Global" cannot be removed.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class ShortcutContextCollection : CollectionBase, IShortcutContextCollection
	{
		private ShortcutManager manager;

		public ShortcutContextCollection(ShortcutManager manager)
		{
			this.manager = manager;
		}

		public ShortcutContext this[int index]
		{
			get
			{
				return (ShortcutContext)List[index];
			}
		}

		public IShortcutContext this[string name]
		{
			get
			{
				// Names are compared with ==, which is ordinal and case-sensitive; null is
				// returned when no context matches.
				for (int i = 0; i < Count; i++)
					if ((List[i] as IShortcutContext).Name == name)
						return List[i] as IShortcutContext;

				return null;
			}
		}

		IShortcutContext IShortcutContextCollection.this[int index]
		{
			get
			{
				return (IShortcutContext)List[index];
			}
		}

		public IShortcutContext Add(string name, string displayName)
		{
			IShortcutContext result = new ShortcutContext(name, displayName, manager);
			List.Add(result);

			return result;
		}

		public void Remove(IShortcutContext shortcutContext)
		{
			// Guarded by name, so any context called "Global" is protected, whichever object it
			// is.
			if (shortcutContext.Name == "Global")
				throw new InvalidOperationException("Cannot delete global context.");

			int index = List.IndexOf(shortcutContext);

			if (index > 0)
				RemoveAt(index);
		}

		public int Add(IShortcutContext shortcutContext)
		{
			return List.Add(shortcutContext);
		}

		/// <summary>
		/// Runs for both Add overloads. The cast means a context that is not a ShortcutContext
		/// throws here while a scheme is active.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);

			if (manager.ActiveScheme != null)
				((ShortcutContext)value).RebuildShortcutIndexes();
		}
	}
}
