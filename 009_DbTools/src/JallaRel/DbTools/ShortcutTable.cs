/*
 * The bindings of one context within a scheme, as an ordered list of entries plus a hashtable that
 * maps each command to one of its entries. Every add and remove keeps that map pointing at an
 * entry still in the list, or drops the command. Load and Save read and write one ShortcutTable
 * XML element, and GetConflicts and RemoveConflicts apply the key-clash rules that the scheme uses
 * when assigning.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class ShortcutTable : CollectionBase, IShortcutTable
	{
		public ShortcutTable(IShortcutScheme scheme, string contextName)
		{
			this.scheme = scheme;
			this.contextName = contextName;
		}

		public IShortcutTableEntry this[int index]
		{
			get
			{
				return (IShortcutTableEntry)List[index];
			}
		}

		public string ContextName
		{
			get
			{
				return contextName;
			}
		}

		public IShortcutScheme Scheme
		{
			get
			{
				return scheme;
			}
		}

		public IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey)
		{
			for (int i = 0; i < Count; i++)
			{
				IShortcutTableEntry result = this[i];

				if (result.FirstKey == firstKey && result.SecondKey == secondKey)
					return result;
			}

			return null;
		}

		public IShortcutTableEntry FindEntry(ICommand command)
		{
			// Answers from the map alone, giving one entry per command, or null when the command
			// is unbound here.
			return caches[command] as IShortcutTableEntry;
		}

		/// <summary>
		/// An entry clashes when its first key matches and its second keys are equal or either one
		/// is None. For example, a query for Ctrl+K alone matches Ctrl+K,Ctrl+C, but a query for
		/// Ctrl+K,Ctrl+D does not. Matches are inserted in order of Category concatenated with
		/// Name.
		/// </summary>
		public void GetConflicts(ArrayList entries, Shortcut firstKey, Shortcut secondKey)
		{
			for (int i = 0; i < Count; i++)
			{
				IShortcutTableEntry entry = this[i];

				if (entry.FirstKey != firstKey)
					continue;

				if ((entry.SecondKey != Shortcut.None) && 
					(secondKey != Shortcut.None) && 
					(entry.SecondKey != secondKey))
					continue;

				// find proper location
				int p = 0;
				for (; p < entries.Count; p++)
				{
					string e = ((IShortcutTableEntry)entries[p]).Command.Category +
						((IShortcutTableEntry)entries[p]).Command.Name;
					string n = entry.Command.Category + entry.Command.Name;

					int l = String.Compare(e, n);

					if (l > 0)
						break;

					if (l == 0)
					{
						// On equal names, the new entry goes after the existing one if the
						// existing entry's ToString sorts first, and before it otherwise.
						if (String.Compare(entries[p].ToString(), entry.ToString()) < 0)
							p++;
						break;
					}
				}
				entries.Insert(p, entry);
			}
		}
		public int Add(ICommand command, Shortcut firstKey, Shortcut secondKey)
		{
			ShortcutTableEntry entry = new ShortcutTableEntry(command, firstKey, secondKey, this);
			return AddUnsafe(entry);
		}

		/// <summary>
		/// After removal, the map is pointed at the first remaining entry for the same command, or
		/// the command is dropped if none is left.
		/// </summary>
		public void Remove(IShortcutTableEntry entry)
		{
			int index = List.IndexOf(entry);

			if (index >= 0)
			{
				RemoveAt(index);

				IShortcutTableEntry cacheEntry = FindCacheEntry(entry.Command);

				if (cacheEntry == null)
					caches.Remove(entry.Command);
				else
					caches[cacheEntry.Command] = cacheEntry;
			}
		}

		/// <summary>
		/// Adding Ctrl+K alone removes every Ctrl+K entry, while adding Ctrl+K,Ctrl+C removes only
		/// a plain Ctrl+K entry. The index is not advanced after a removal, because later entries
		/// shift down into position i.
		/// </summary>
		public void RemoveConflicts(Shortcut firstKey, Shortcut secondKey)
		{
			for (int i = 0; i < Count; )
			{
				if (this[i].FirstKey == firstKey &&
					(this[i].SecondKey == Shortcut.None || secondKey == Shortcut.None))
				{
					IShortcutTableEntry removed = this[i];
					this.RemoveAt(i);

					IShortcutTableEntry cacheEntry = FindCacheEntry(removed.Command);

					if (cacheEntry == null)
						caches.Remove(removed.Command);
					else
						caches[removed.Command] = cacheEntry;
					continue;
				}

				++i;
			}
		}

		/// <summary>
		/// Entries are cloned and the command map is rebuilt through AddUnsafe; the copy shares
		/// this table's scheme.
		/// </summary>
		public object Clone()
		{
			ShortcutTable copy = new ShortcutTable(scheme, contextName);

			foreach (ShortcutTableEntry entry in List)
				copy.AddUnsafe(entry.Clone() as ShortcutTableEntry);

			return copy;
		}

		/// <summary>
		/// An empty element returns right after its start tag is read. Entries whose Load returns
		/// false are skipped, but the reader has still moved past them.
		/// </summary>
		public void Load(XmlReader reader)
		{
			this.contextName = reader.GetAttribute("ContextName");

			if (contextName == null || contextName == "")
				throw new XmlException("Shortcut context name is missing.");

			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();

			if (isEmpty)
				return;

			while (reader.IsStartElement("Shortcut"))
			{
				ShortcutTableEntry entry = new ShortcutTableEntry(this);

				if (entry.Load(reader))
					AddUnsafe(entry);
			}

			if (reader.NodeType == XmlNodeType.EndElement)
				reader.ReadEndElement();
		}

		/// <summary>
		/// Entries are sorted by command name, then group, then list index, so a command bound
		/// twice keeps distinct keys. For example, Copy in group Edit at index 3 gives Copy~Edit3.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("ShortcutTable");
			writer.WriteAttributeString("ContextName", contextName);

			SortedList sl = new SortedList();
			foreach (ShortcutTableEntry entry in this.List)
				sl.Add(entry.Command.Name + '~' + entry.Command.Group + List.IndexOf(entry), entry);

			foreach (ShortcutTableEntry entry in sl.Values)
				entry.Save(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// No duplicate or conflict check is made; the map keeps the earliest entry added for each
		/// command.
		/// </summary>
		private int AddUnsafe(ShortcutTableEntry entry)
		{
			if (!caches.ContainsKey(entry.Command))
				caches[entry.Command] = entry;

			return List.Add(entry);
		}

		private IShortcutTableEntry FindCacheEntry(ICommand command)
		{
			for (int i = 0; i < Count; i++)
			{
				IShortcutTableEntry result = this[i];

				if (result.Command == command)
					return result;
			}

			return null;
		}

		private string contextName;
		private IShortcutScheme scheme;
		private Hashtable caches = new Hashtable();
	}
}
