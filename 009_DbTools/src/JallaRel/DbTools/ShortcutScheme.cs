/*
 * A named keyboard mapping scheme: a set of per-context shortcut tables read from and written to a
 * KeyMapping XML document. A scheme is kept in a file named after it in the config folder's
 * ShortcutSchemes folder, and may also have an embedded resource that supplies its defaults.
 * Load(bool) prefers the user file and falls back to the resource. Save writes the file and, if
 * this is the manager's active scheme, rebuilds the runtime indexes of each context it has a table
 * for. Bindings are changed through AssignCommandShortcut and RemoveCommandShortcut.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class ShortcutScheme : IShortcutScheme
	{
		/// <summary>
		/// This constructor sets neither name nor fileName; only the three-argument overload does.
		/// </summary>
		public ShortcutScheme(ShortcutManager manager) 
		{
			this.manager = manager;
			keyTables = new ShortcutTableCollection(this);
			contexts = new ShortcutContextCollection(manager);
		}

		public ShortcutScheme(string name, string displayName, ShortcutManager manager) : this(manager)
		{
			this.name = name;
			this.displayName = displayName;
			// A scheme named Default under config folder F is saved as
			// F\ShortcutSchemes\Default.xml.
			this.fileName = Path.Combine(
				Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], "ShortcutSchemes"),
				name + ".xml");
		}

		public override string ToString()
		{
			return DisplayName;
		}

		public string ResourceName
		{
			set
			{
				resourceName = value;
			}
		}

		/// <summary>
		/// Returns null when no resource name is set, or when the assembly has no resource by that
		/// name.
		/// </summary>
		private Stream OpenResourceStream()
		{
			if (resourceName == null)
				return null;

			return this.GetType().Assembly.GetManifestResourceStream(resourceName);
		}

		/// <summary>
		/// Any exception turns into false; a file that does not exist still reports true, since
		/// File.Delete does not throw for it.
		/// </summary>
		public bool DeleteFile()
		{
			bool result = true;
			try
			{
				System.IO.File.Delete(fileName);
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		public void Load(Stream stream)
		{
			// The tables are cleared before parsing, so an exception partway through leaves only
			// the tables read so far.
			keyTables.Clear();

			XmlReader reader = new XmlTextReader(stream);

			try
			{
				reader.MoveToContent();
				if (!reader.IsStartElement("KeyMapping"))
					throw new XmlException("Wrong keyboard mapping scheme format.");

				displayName = reader.GetAttribute("DisplayName");
				if (displayName == null)
					displayName = name;

				// check version
				string version = reader.GetAttribute("Version");
				// A missing Version attribute compares unequal and throws, just as a different
				// version does.
				if (String.Compare(version, ShortcutManager.Version) != 0)
					throw new Exception("Wrong version number. Default shortcuts were loaded");

				reader.ReadStartElement();

				// Each ShortcutTable.Load reads its whole element, leaving the reader on the next
				// sibling.
				while (reader.IsStartElement("ShortcutTable"))
				{
					ShortcutTable table = new ShortcutTable(this, "");
					table.Load(reader);
					((IList)keyTables).Add(table);
				}

				if (reader.NodeType == XmlNodeType.EndElement)
					reader.ReadEndElement();
			}
			finally
			{
				reader.Close();
			}
		}

		public void Save(Stream stream)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;

			try
			{
				writer.WriteStartDocument(false);
				writer.WriteStartElement("KeyMapping");
				writer.WriteAttributeString("DisplayName", this.displayName);
				writer.WriteAttributeString("Version", ShortcutManager.Version);

				// Tables are written sorted by context name, so the output order is stable;
				// SortedList.Add throws if two tables share a context name.
				SortedList sl = new SortedList();
				for (int i = 0; i < keyTables.Count; i++)
				{
					sl.Add(keyTables[i].ContextName, keyTables[i]);
				}

				foreach (ShortcutTable keyTable in sl.Values)
					keyTable.Save(writer);

				writer.WriteEndElement();
				writer.Flush();
			}
			finally
			{
				writer.Close();
			}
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

		public IShortcutTableCollection ShortcutTables
		{
			get
			{
				return keyTables;
			}
		}

		public IShortcutContextCollection ShortcutContexts
		{
			get
			{
				return contexts;
			}
		}

		/// <summary>
		/// Does nothing for an unknown command, and creates the context's table if it has none. If
		/// this exact key pair is already bound, it is rebound only when the command differs.
		/// Otherwise entries that clash on the first key are removed before the new binding is
		/// added.
		/// </summary>
		public void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
		{
			ICommandService cs = ServiceManager.Commands;
			ICommand command = cs.FindCommand(commandName, commandGroup);

			if (command != null)
			{
				IShortcutTableEntry entry = null;
				ShortcutTable table = keyTables[context];

				// find a table
				if (table == null)
				{
					table = (ShortcutTable)keyTables.Add(context);
				}
				else
				{
					entry = table.FindEntry(firstKey, secondKey);
				}

				if (entry != null)
				{
					if (entry.Command != command)
					{
						table.Remove(entry);
						table.Add(command, firstKey, secondKey);
					}

					return;
				}

				// remove old binding
				table.RemoveConflicts(firstKey, secondKey);

				// add new binding
				table.Add(command, firstKey, secondKey);
			}
		}

		/// <summary>
		/// Removes a binding only when this exact key pair is bound to this same command.
		/// </summary>
		public void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
		{
			ICommandService cs = ServiceManager.Commands;
			ICommand command = cs.FindCommand(commandName, commandGroup);

			if (command != null)
			{
				ShortcutTable table = keyTables[context];
				if (table != null)
				{
					IShortcutTableEntry entry = table.FindEntry(firstKey, secondKey);
					if (entry != null && entry.Command == command)
					{
						table.Remove(entry);
					}
				}
			}
		}

		/// <summary>
		/// All tables insert into one shared list, so the whole result comes back ordered by
		/// command category and name.
		/// </summary>
		public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey)
		{
			ArrayList list = new ArrayList();

			foreach (ShortcutTable ctxTable in this.keyTables)
				ctxTable.GetConflicts(list, firstKey, secondKey);

			IShortcutTableEntry[] entries = new IShortcutTableEntry[list.Count];
			for (int i = 0; i < list.Count; i++)
				entries[i] = (IShortcutTableEntry)list[i];

			return entries;
		}

		public void Save()
		{
			string shortcutFolder = Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], "ShortcutSchemes");

			if (File.Exists(fileName))
				File.Delete(fileName);

			if (!Directory.Exists(shortcutFolder))
				System.IO.Directory.CreateDirectory(shortcutFolder);

			FileStream fs = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
			try
			{
				Save(fs);

				// Tables whose context name matches no manager context are skipped.
				if (manager.ActiveScheme == this)
				{
					// rebuild runtime indexes
					foreach (IShortcutTable table in keyTables)
					{
						ShortcutContext context = manager.Contexts[table.ContextName] as ShortcutContext;
						if (context != null)
							context.RebuildShortcutIndexes();
					}
				}
			}
			finally
			{
				fs.Close();
			}
		}

		/// <summary>
		/// If the file loads and the scheme's name is a key in ShortcutManager.defaultSchemeNames,
		/// the method returns with the file's tables. Otherwise it goes on to the resource, and a
		/// resource that is found replaces the tables (Load clears them first). When the file fails
		/// to load, the error is rethrown for a scheme with no resource name and only traced for
		/// one that has it. loadDefault set to true requires the resource, or
		/// InvalidOperationException is thrown.
		/// </summary>
		public void Load(bool loadDefault)
		{
			Stream stream = null;

			if (!loadDefault && File.Exists(fileName))
			{
				try
				{
					stream = File.OpenRead(fileName);
					Load(stream);

					// hack to compatibility with old installations
					// global keyboard profile is always must be default
					foreach (DictionaryEntry e in ShortcutManager.defaultSchemeNames)
						if ((string)e.Key == this.Name)
							return;
				}
				catch (Exception ex)
				{
					if (resourceName == null)
						throw;
					Tracer.WriteException(ex);
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
			}

			try
			{
				stream = OpenResourceStream();
				if (loadDefault && stream == null)
					throw new InvalidOperationException();

				// A scheme without a resource keeps what its own file gave.
				if (stream != null)
					Load(stream);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Only the tables are cleared; the context collection is kept.
		/// </summary>
		public void Unload()
		{
			keyTables.Clear();
		}

		/// <summary>
		/// The copy has no resource name and starts with an empty context collection. Each cloned
		/// table keeps the scheme reference of its source, because ShortcutTable.Clone reuses it.
		/// </summary>
		public object Clone()
		{
			ShortcutScheme scheme = new ShortcutScheme(name, displayName, manager);
			IList lst = scheme.keyTables;

			foreach (ShortcutTable table in keyTables)
				lst.Add(table.Clone());

			return scheme;
		}

		private ShortcutManager manager;
		private string name;
		private string displayName;
		private ShortcutTableCollection keyTables;
		private ShortcutContextCollection contexts;
		private string resourceName = null;
		private string fileName;
	}
}
