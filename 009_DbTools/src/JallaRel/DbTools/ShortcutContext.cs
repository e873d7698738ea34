/*
 * Resolves key presses to commands for one named context. Two hashtables are rebuilt from the
 * active scheme's table for that context: one keyed by the first key, the other by a first/second
 * key pair. A first-key entry holds either a command or the marker string "Group", which means a
 * second key is expected. RebuildShortcutIndexes must run after the table changes, or lookups
 * return stale bindings.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class ShortcutContext : IShortcutContext
	{
		public ShortcutContext(
			string name, 
			string displayName,
			ShortcutManager manager)
		{
			this.name = name;
			this.displayName = displayName;

			this.manager = manager;
		}

		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return displayName;
			}

			set
			{
				displayName = value;
			}
		}
    
		public ICommand ProcessFirstKey(Shortcut firstKey, out bool hasSecondKey)
		{
			// An unbound key returns a null command and sets hasSecondKey to false; a "Group"
			// marker also returns null, but with hasSecondKey true.
			object value = firstKeyCache[(long)firstKey];

			hasSecondKey = (value is string && (string)value == "Group");
			return value as ICommand;
		}

		public ICommand ProcesSecondKey(Shortcut firstKey, Shortcut secondKey)
		{
			// The pair key puts the first key in the low 32 bits and the second key in the high
			// bits. For example, first 5 and second 7 gives 7 * 2^32 + 5 = 30064771077.
			return secondKeyCache[(long)firstKey + ((long)secondKey << 32)] as ICommand;
		}

		public void RebuildShortcutIndexes()
		{
			firstKeyCache.Clear();
			secondKeyCache.Clear();

			// When the active scheme has no table for this context, both indexes stay empty.
			IShortcutTable table = manager.ActiveScheme.ShortcutTables[name];

			if (table != null)
			{
				for (int i = 0; i < table.Count; i++)
				{
					if (table[i].SecondKey == Shortcut.None)
					{
						// Hashtable.Add throws on a key that is already present, so the table must
						// not repeat a key or key pair.
						firstKeyCache.Add((long)table[i].FirstKey, table[i].Command);
					}
					else
					{
						long firstKey = (long)table[i].FirstKey;
						long secondKey = (long)table[i].SecondKey;

						if (!firstKeyCache.Contains(firstKey))
							firstKeyCache.Add(firstKey, "Group");

						secondKeyCache.Add(firstKey + (secondKey << 32), table[i].Command);
					}
				}
			}
		}

		public override string ToString()
		{
			return displayName;
		}

		private string name;
		private string displayName;

		private ShortcutManager manager;

		private Hashtable firstKeyCache = new Hashtable();
		private Hashtable secondKeyCache = new Hashtable(); 
	}
}
