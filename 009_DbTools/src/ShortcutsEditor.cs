/*
 * Keeps keyboard shortcut schemes, command-bar contexts and document state for the editor host. A
 * ShortcutScheme owns per-context ShortcutTables that it reads from and writes to a KeyMapping XML
 * document, either a file under the config folder or an embedded resource. A ShortcutContext turns
 * the active scheme's table for its name into hashtables keyed by packed key codes. Those
 * hashtables are rebuilt when the context is inserted into a collection and when the active scheme
 * is saved. CommandBarContext shows and hides its command bars on activation, checking the other
 * active contexts so that shared bars stay visible. Document2 holds document flags and tells its
 * window about changes unless updates are suspended.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using System.Reflection;

#region Keyboard Utilities

/// <summary>
/// Holds one scheme's tables and looks them up by a linear scan on ContextName. Add refuses a
/// second table for the same context, but LoadFrom adds through IList and does not go through that
/// check.
/// </summary>
internal class ShortcutTableCollection : CollectionBase, IShortcutTableCollection
{
	/// <summary>
	/// Owning scheme, handed to every table that Add creates.
	/// </summary>
	private ShortcutScheme scheme;

	public ShortcutTableCollection(ShortcutScheme scheme)
	{
		this.scheme = scheme;
	}

	public ShortcutTable GetTable(int index)
	{
		return (ShortcutTable)this.List[index];
	}

	public ShortcutTable GetTableByContext(string contextName)
	{
		return this.FindTable(contextName);
	}

	IShortcutTable IShortcutTableCollection.this[int index]
	{
		get { return (IShortcutTable)this.List[index]; }
	}

	/// <summary>
	/// Returns null when no table has this context name.
	/// </summary>
	IShortcutTable IShortcutTableCollection.this[string contextName]
	{
		get	{ return FindTable(contextName); }
	}

	/// <summary>
	/// Creates an empty table for the context and appends it.
	/// </summary>
	public IShortcutTable Add(string context)
	{
		IShortcutTable table = this.FindTable(context);
		if (table != null)
			throw new ArgumentOutOfRangeException("Shortcut table for the specified context already exists.");

		table = new ShortcutTable(scheme, context);
		this.List.Add(table);
		return table;
	}

	/// <summary>
	/// Does nothing when the table is not in the collection.
	/// </summary>
	public void Remove(IShortcutTable table)
	{
		int index = List.IndexOf(table);
		if (index >= 0)
			RemoveAt(index);
	}

	/// <summary>
	/// Returns the first table whose ContextName is equal to the argument by ordinal string
	/// comparison, or null.
	/// </summary>
	private ShortcutTable FindTable(string contextName)
	{
		for (int i = 0; i < this.Count; i++)
		{
			if (this.GetTable(i).ContextName == contextName)
				return this.GetTable(i);
		}

		return null;
	}
}

/// <summary>
/// One keyboard mapping: a name, a display name, the file it is saved to, an optional embedded
/// resource with its defaults, and its shortcut tables.
/// </summary>
internal class ShortcutScheme : IShortcutScheme
{
	private const string SCHEMES_DIR = "ShortcutSchemes";

	private string name;
	private string displayName;
	private DefaultShortcutManager manager;
	private ShortcutTableCollection tables;
	private ShortcutContextCollection contexts;
	private string resourceName;
	private string fileName;

	/// <summary>
	/// This constructor sets no name and no fileName; both stay null.
	/// </summary>
	public ShortcutScheme(DefaultShortcutManager manager)
	{
		this.manager = manager;
		this.tables = new ShortcutTableCollection(this);
		this.contexts = new ShortcutContextCollection(manager);
	}

	public ShortcutScheme(string name, string displayName, DefaultShortcutManager manager) : this(manager)
	{
		this.name = name;
		this.displayName = displayName;
		// Example: name "Default" gives <ConfigFolder>\ShortcutSchemes\Default.xml.
		this.fileName = Path.Combine(Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], SCHEMES_DIR), name + ".xml");
	}

	public override string ToString()
	{
		return this.DisplayName;
	}

	public void SetResourceName(string resourceName)
	{
		this.resourceName = resourceName;
	}
	
	/// <summary>
	/// Returns null when no resource name was set, and also when the assembly has no resource with
	/// that name.
	/// </summary>
	private Stream GetResource()
	{
		if (this.resourceName == null)
			return null;

		return this.GetType().Assembly.GetManifestResourceStream(this.resourceName);
	}

	/// <summary>
	/// Any exception is turned into false. A missing file still counts as success, because
	/// File.Delete does not throw for it.
	/// </summary>
	public bool DeleteFile()
	{
		bool success = true;
		try
		{
			File.Delete(this.fileName);
		}
		catch (Exception)
		{
			success = false;
		}
		return success;
	}

	/// <summary>
	/// Replaces the tables with those read from the stream. The tables are cleared first, so a
	/// format or version error partway through leaves them empty or partly filled.
	/// </summary>
	public void LoadFrom(Stream stream)
	{
		tables.Clear();
		XmlTextReader reader = new XmlTextReader(stream);
		// With no resolver, the reader does not fetch external DTDs or entities referenced by the
		// document.
		reader.XmlResolver = null;
		try
		{
			reader.MoveToContent();
			if (!reader.IsStartElement("KeyMapping"))
				throw new XmlException("Wrong keyboard mapping scheme format.");

			displayName = reader.GetAttribute("DisplayName");
			// A missing DisplayName attribute falls back to the scheme name.
			if (displayName == null)
				displayName = name;

			string version = reader.GetAttribute("Version");
			// The Version attribute must equal FormatVersion exactly. A missing attribute is null,
			// which compares unequal, so it throws.
			if (String.Compare(version, DefaultShortcutManager.FormatVersion) != 0)
				throw new Exception("Wrong version number. Default shortcuts were loaded");

			reader.ReadStartElement();

			// Each table reads its own element, including its context name. Read must move past
			// the element, or this loop never ends.
			while (reader.IsStartElement("ShortcutTable"))
			{
				ShortcutTable table = new ShortcutTable(this, "");
				table.Read(reader);
				((IList)this.tables).Add(table);
			}

			// Consumes the closing KeyMapping tag when one is there.
			if (reader.NodeType == XmlNodeType.EndElement)
				reader.ReadEndElement();
		}
		finally
		{
			reader.Close();
		}
	}

	public void SaveTo(Stream stream)
	{
		XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
		writer.Formatting = Formatting.Indented;
		try
		{
			writer.WriteStartDocument(false);
			writer.WriteStartElement("KeyMapping");
			writer.WriteAttributeString("DisplayName", this.displayName);
			writer.WriteAttributeString("Version", DefaultShortcutManager.FormatVersion);

			// Just for files readability :-) - Sort tables by context name
			SortedList list = new SortedList();
			// SortedList.Add throws on a duplicate or null context name, so two tables with the
			// same context make the save fail.
			for (int i = 0; i < tables.Count; i++)
				list.Add(tables.GetTable(i).ContextName, tables.GetTable(i));

			// Write tables alphabeticaly by context name
			foreach (ShortcutTable t in list.Values)
				t.Write(writer);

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
		get { return name; }
	}

	public void SetSchemeName(string name)
	{
		this.name = name;
	}

	public string DisplayName
	{
		get { return displayName; }
	}

	public void RenameScheme(string displayName)
	{
		this.displayName = displayName;
	}

	public IShortcutTableCollection ShortcutTables
	{
		get { return tables; }
	}

	public IShortcutContextCollection GetContexts()
	{
		return contexts;
	}

	/// <summary>
	/// A command that the command service cannot find is ignored. When the context has no table
	/// yet, one is created and there is nothing to conflict with.
	/// </summary>
	public void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
	{
		ICommandService cmdSvc = ServiceManager.Commands;
		ICommand cmd = cmdSvc.FindCommand(commandName, commandGroup);

		if (cmd != null)
		{
			IShortcutTableEntry conflict = null;
			ShortcutTable table = tables.GetTableByContext(context);

			if (table == null)
				table = (ShortcutTable)this.tables.Add(context);
			else
				conflict = table.FindEntry(firstKey, secondKey);

			// An entry already on this key pair is replaced only when it belongs to another
			// command; if it is the same command, nothing changes.
			if (conflict != null)
			{
				if (conflict.Command != cmd)
				{
					table.Remove(conflict);
					table.Add(cmd, firstKey, secondKey);
				}
			}
			else
			{
				// No exact entry for the key pair: RemoveEntries runs on the pair before the new
				// entry is added.
				table.RemoveEntries(firstKey, secondKey);
				table.Add(cmd, firstKey, secondKey);
			}
		}
	}

	/// <summary>
	/// Removes the entry only when the command is known, its context has a table, and the entry on
	/// this key pair belongs to that command.
	/// </summary>
	public void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
	{
		ICommandService cmdSvc = ServiceManager.Commands;
		ICommand cmd = cmdSvc.FindCommand(commandName, commandGroup);

		if (cmd != null)
		{
			ShortcutTable table = tables.GetTableByContext(context);
			if (table != null)
			{
				IShortcutTableEntry entry = table.FindEntry(firstKey, secondKey);
				if (entry != null && entry.Command == cmd)
					table.Remove(entry);
			}
		}
	}

	/// <summary>
	/// Each table appends its matches to the shared list, which is then copied into a typed array.
	/// The array is empty when nothing conflicts.
	/// </summary>
	public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey)
	{
		ArrayList keys = new ArrayList();
		foreach (ShortcutTable table in tables)
			table.FindConflicts(keys, firstKey, secondKey);
		
		IShortcutTableEntry[] conflicts = new IShortcutTableEntry[keys.Count];
		for (int i = 0; i < keys.Count; i++)
			conflicts[i] = (IShortcutTableEntry)keys[i];

		return conflicts;
	}

	/// <summary>
	/// Rewrites the scheme file, creating the schemes folder when needed. When this is the active
	/// scheme, every context whose name matches a table reloads its lookup maps, so new keys take
	/// effect at once.
	/// </summary>
	public void Save()
	{
		string schemeDir = Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], SCHEMES_DIR);
		if (File.Exists(fileName))
			File.Delete(fileName);
		if (!Directory.Exists(schemeDir))
			Directory.CreateDirectory(schemeDir);

		// FileShare.Read lets other readers open the file while it is being written.
		FileStream stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
		try
		{
			SaveTo(stream);
			if (manager.ActiveScheme == this)
			{
				foreach (IShortcutTable t in tables)
				{
					ShortcutContext layer = manager.Contexts[t.ContextName] as ShortcutContext;
					if (layer != null)
						layer.LoadFromScheme();
				}
			}
		}
		finally
		{
			stream.Close();
		}
	}

	/// <summary>
	/// Reads the user file unless defaults are asked for, then the embedded resource. A successful
	/// file load ends the method only when the name is a key in ExperimentalCommandSchemes;
	/// otherwise control goes on to the resource load below, which clears the tables and reads them
	/// again.
	/// </summary>
	public void Load(bool loadDefault)
	{
		Stream stream = null;

		if (!loadDefault && File.Exists(fileName))
		{
			try
			{
				stream = File.OpenRead(fileName);
				LoadFrom(stream);

				foreach (DictionaryEntry entry in DefaultShortcutManager.ExperimentalCommandSchemes)
				{
					if ((string)entry.Key == this.Name)
						return;
				}
			}
			catch (Exception e)
			{
				// With no resource to fall back on, a bad user file is rethrown; otherwise it is
				// traced and the resource is read.
				if (this.resourceName == null)
					throw;
				
				Tracer.WriteException(e);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		try
		{
			stream = this.GetResource();
			// Asking for defaults on a scheme with no resource is an error. In the other case the
			// tables read so far are kept.
			if (loadDefault && stream == null)
				throw new InvalidOperationException();
			if (stream == null)
				return;

			LoadFrom(stream);
		}
		finally
		{
			if (stream != null)
				stream.Close();
		}
	}

	public void Unload()
	{
		tables.Clear();
	}

	/// <summary>
	/// The copy gets the same name, display name and manager, and therefore the same fileName. Each
	/// table is cloned, and the copy gets a new, empty context collection.
	/// </summary>
	public object Clone()
	{
		ShortcutScheme scheme = new ShortcutScheme(this.name, this.displayName, this.manager);
		IList list = scheme.tables;
		foreach (ShortcutTable t in tables)
			list.Add(t.Clone());

		return scheme;
	}
}

/// <summary>
/// Key lookup for one named context. singleCommands maps a first key to its command, or to the
/// "Group" marker when the key starts a chord. complexCommands maps a packed key pair to its
/// command.
/// </summary>
internal class ShortcutContext : IShortcutContext
{
	private string name;
	private string displayName;

	private DefaultShortcutManager manager;

	private Hashtable singleCommands = new Hashtable();
	private Hashtable complexCommands = new Hashtable();

	public ShortcutContext(string name, string displayName, DefaultShortcutManager manager)
	{
		this.name = name;
		this.displayName = displayName;
		this.manager = manager;
	}

	public string Name
	{
		get { return name; }
	}

	public void SetContextName(string name)
	{
		this.name = name;
	}

	public string DisplayName
	{
		get { return displayName; }
	}

	public void SetDisplayName(string displayName)
	{
		this.displayName = displayName;
	}

	public ICommand GetCommand(Shortcut firstKey, out bool isGroup)
	{
		// Keys are stored as boxed longs. Hashtable matches keys by type as well as by value, so
		// every lookup must widen the key to long in the same way.
		object obj = singleCommands[(long)(int)firstKey];
		isGroup = obj is string && (string)obj == "Group";
		return obj as ICommand;
	}

	public ICommand GetChordCommand(Shortcut firstKey, Shortcut secondKey)
	{
		// Packs the first key into the low 32 bits and the second into the high 32. Example: first
		// 5 and second 7 give key 0x0000000700000005.
		long first = (int)firstKey;
		long second = (int)secondKey;
		object obj = complexCommands[first | (second << 32)];
		return obj as ICommand;
	}

	/// <summary>
	/// Needs a non-null ActiveScheme. Both maps are rebuilt from that scheme's table for this
	/// context, and they stay empty when no such table exists.
	/// </summary>
	public void LoadFromScheme()
	{
		singleCommands.Clear();
		complexCommands.Clear();

		IShortcutTable table = manager.ActiveScheme.ShortcutTables[name];
		if (table != null)
		{
			for (int i = 0; i < ((ICollection)table).Count; i++)
			{
				if (table[i].SecondKey == Shortcut.None)
				{
					// When several single-key entries share a key, the first one wins and the
					// later ones are skipped.
					if (!singleCommands.Contains((long)(int)table[i].FirstKey))
						singleCommands.Add((long)(int)table[i].FirstKey, table[i].Command);
				}
				else
				{
					long first = (int)table[i].FirstKey;
					long second = (int)table[i].SecondKey;

					// The key is marked "Group" only if it has no single-key command. If it does,
					// GetCommand returns that command with isGroup false, even though chords start
					// with the key.
					if (!singleCommands.Contains(first))
						singleCommands.Add(first, "Group");
					// Hashtable.Add throws on a second entry for the same chord.
					complexCommands.Add(first | (second << 32), table[i].Command);
				}
			}
		}
	}

	public override string ToString()
	{
		return this.displayName;
	}
}

/// <summary>
/// Contexts of the shortcut manager. Every insert loads the new context from the active scheme when
/// there is one.
/// </summary>
internal class ShortcutContextCollection : CollectionBase, IShortcutContextCollection
{
	private DefaultShortcutManager manager;

	public ShortcutContextCollection(DefaultShortcutManager manager)
	{
		this.manager = manager;
	}

	public ShortcutContext GetContext(int index)
	{
		return (ShortcutContext)List[index];
	}

	/// <summary>
	/// Returns the first context with this name, or null.
	/// </summary>
	public IShortcutContext this[string name]
	{
		get
		{
			for (int i = 0; i < this.Count; i++)
			{
				if ((List[i] as IShortcutContext).Name == name)
					return List[i] as IShortcutContext;
			}

			return null;
		}
	}

	IShortcutContext IShortcutContextCollection.this[int index]
	{
		get	{ return (IShortcutContext)List[index];	}
	}

	/// <summary>
	/// Names are not checked for duplicates here.
	/// </summary>
	public IShortcutContext Add(string name, string displayName)
	{
		IShortcutContext context = new ShortcutContext(name, displayName, manager);
		List.Add(context);
		return context;
	}

	public void Remove(IShortcutContext shortcutContext)
	{
		// The context named "Global" can never be removed.
		if (shortcutContext.Name == "Global")
			throw new InvalidOperationException("Cannot delete global context.");

		int index = List.IndexOf(shortcutContext);
		// Only positions above zero are removed, so the entry at index 0 stays even when it is
		// passed in.
		if (index > 0)
			RemoveAt(index);
	}

	public int AddExistingContext(IShortcutContext context)
	{
		return List.Add(context);
	}

	/// <summary>
	/// Runs for Add and AddExistingContext alike. The cast means an inserted context that is not a
	/// ShortcutContext throws while a scheme is active.
	/// </summary>
	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete(index, value);

		if (manager.ActiveScheme != null)
			((ShortcutContext)value).LoadFromScheme();
	}
}

/// <summary>
/// Schemes of the manager. Both Add overloads refuse a name that is already used, comparing names
/// by ordinal string comparison.
/// </summary>
internal class ShortcutSchemeCollection : CollectionBase, IShortcutSchemeCollection
{
	private DefaultShortcutManager manager;

	public ShortcutSchemeCollection(DefaultShortcutManager manager)
	{
		this.manager = manager;
	}

	public IShortcutScheme this[string name]
	{
		get { return this.GetSchemeByName(name); }
	}

	public IShortcutScheme this[int index]
	{
		get	{ return (IShortcutScheme)List[index]; }
	}

	public IShortcutScheme Add(string name, string displayName)
	{
		CheckName(name);
		IShortcutScheme scheme = new ShortcutScheme(name, displayName, manager);
		List.Add(scheme);
		return scheme;
	}

	public IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme)
	{
		CheckName(name);
		// The tables are copied into a scheme built under the new name, so its fileName points
		// to a file of its own.
		ShortcutScheme copy = (ShortcutScheme)((ICloneable)originalScheme).Clone();
		ShortcutScheme cloned = new ShortcutScheme(name, displayName, manager);
		IList list = (IList)cloned.ShortcutTables;
		foreach (object t in (IEnumerable)copy.ShortcutTables)
			list.Add(t);
		cloned.SetSchemeName(name);
		cloned.RenameScheme(displayName);
		List.Add(cloned);
		return cloned;
	}

	private void CheckName(string name)
	{
		if (GetSchemeByName(name) != null)
			throw new ArgumentOutOfRangeException("name", name, "Specified keyboard mapping scheme already exists");
	}

	/// <summary>
	/// Does nothing when the scheme is not in the collection.
	/// </summary>
	public void Remove(IShortcutScheme shortcutScheme)
	{
		int index = List.IndexOf(shortcutScheme);
		if (index != -1)
			RemoveAt(index);
	}

	private IShortcutScheme GetSchemeByName(string name)
	{
		IShortcutScheme scheme;
		for (int i = 0; i < Count; i++)
		{
			scheme = (IShortcutScheme)List[i];
			if (scheme.Name == name)
				return scheme;
		}

		return null;
	}
}

#endregion


#region Command Context

/// <summary>
/// Command-bar contexts with unique names. The string indexer creates and adds a missing context
/// through the command manager instead of returning null.
/// </summary>
internal class CommandBarContextCollection : CollectionBase, ICommandBarContextCollection
{
	private CommandManager service;

	public CommandBarContextCollection(CommandManager service)
	{
		this.service = service;
	}

	#region ICommandBarContextCollection Members

	/// <summary>
	/// A duplicate name throws a plain Exception.
	/// </summary>
	public int AddExistingContext(ICommandBarContext context)
	{
		if (this.IndexOf(context.Name) > -1)
			throw new Exception(String.Format("Context {0} already exists.", context.Name));

		return this.List.Add(context);
	}

	private int IndexOf(string name)
	{
		int index = -1;
		for (int i = 0; i < this.Count; i++)
		{
			if (this[i].Name == name)
			{
				index = i;
				break;
			}
		}
		
		return index;
	}

	public ICommandBarContext this[int index]
	{
		get { return (ICommandBarContext)List[index]; }
	}

	public ICommandBarContext this[string name]
	{
		get
		{
			int index = this.IndexOf(name);
			if (index > -1)
				return this[index];

			// Reading an unknown name has the side effect of adding a new context.
			return this.Add(name);
		}
	}

	public ICommandBarContext Add(string name)
	{
		if (this.IndexOf(name) > -1)
			throw new Exception(String.Format("Context {0} already exists.", name));

		ICommandBarContext context = this.service.CreateContext(name, this);
		this.List.Add(context);
		return context;
	}

	public void Remove(ICommandBarContext context)
	{
		// CollectionBase throws ArgumentException when the context is not in the list.
		this.List.Remove(context);
	}

	#endregion
}

/// <summary>
/// Named command group whose command table is created on first use.
/// </summary>
internal class CommandGroup
{
	private string name;
	private Guid guid;
	private Hashtable commands;

	public CommandGroup(string name, Guid guid)
	{
		this.name = name;
		this.guid = guid;
	}

	public Guid GetGroupId()
	{
		return this.guid;
	}

	public string GetName()
	{
		return this.name;
	}

	public Hashtable GetCommands()
	{
		if (this.commands == null)
			this.commands = new Hashtable();

		return this.commands;
	}

	public void AddCommand(ICommand cmd)
	{
		// Hashtable.Add throws when a command with the same name is already in the group.
		this.GetCommands().Add(cmd.Name, cmd);
	}

	public ICommand FindCommand(string name)
	{
		// Returns null when no command has this name.
		return this.GetCommands()[name] as ICommand;
	}
}

/// <summary>
/// Set of command bars shown together. Activate and Deactivate change bar visibility, and isActive
/// makes repeated calls do nothing.
/// </summary>
internal class CommandBarContext : ICommandBarContext
{
	private string name;
	private string id;
	private CommandBarCollection cmdBars;
	private CommandBarCollection tooblarsLayout;
	private CommandBarContextCollection contexts;
	private bool isActive;

	public CommandBarContext(string name, CommandBarContextCollection contexts)
	{
		this.name = name;
		this.contexts = contexts;
		// The id starts as the empty GUID in hyphenated form.
		this.id = Guid.Empty.ToString("D");
	}

	public CommandBarContextCollection GetContextCollection()
	{
		return contexts;
	}

	protected virtual void Activate()
	{
		if (isActive)
			return;

		// A visible bar that no active context lists is marked Temporary. A hidden bar is shown
		// again unless its Visibility is Hidden.
		for (int i = 0; i < ((ICollection)this.CommandBars).Count; i++)
		{
			ICommandBar cmdBar = this.CommandBars[i];
			if (cmdBar.Visible)
			{
				if (!this.ExistsInActive(cmdBar))
					cmdBar.Visibility = Visibility.Temporary;
			}
			else
			{
				if (cmdBar.Visibility != Visibility.Hidden)
					this.CommandBars[i].Visible = true;
			}
		}

		isActive = true;
	}

	protected virtual void Deactivate()
	{
		if (!isActive)
			return;

		// The flag is cleared before the loop, so a second Deactivate returns at once.
		isActive = false;

		foreach (ICommandBar cmdBar in (IEnumerable)this.CommandBars)
		{
			if (!cmdBar.Visible)
			{
				// Marking hidden bars as Hidden keeps the next Activate from showing them again.
				cmdBar.Visibility = Visibility.Hidden;
			}
			else
			{
				bool changeState = false;
				// A Temporary bar is left visible. Any other visible bar is hidden unless some
				// active context still lists it.
				if (cmdBar.Visibility != Visibility.Temporary)
					changeState = !this.ExistsInActive(cmdBar);

				if (changeState)
					cmdBar.Visible = false;
			}
		}
	}

	/// <summary>
	/// The collection is created on first access, so this property never returns null.
	/// </summary>
	public ICommandBarCollection CommandBars
	{
		get
		{
			if (this.cmdBars == null)
				this.cmdBars = new CommandBarCollection();

			return this.cmdBars;
		}
	}

	public virtual string Id
	{
		get { return this.id; }
		set { this.id = value; }
	}

	public virtual bool IsActive
	{
		get	{ return this.isActive;	}
		set
		{
			if (value)
				this.Activate();
			else
				this.Deactivate();
		}
	}

	public string Name
	{
		get	{ return name;	}
	}

	public ICommandBarCollection ToolsBarsLayout
	{
		get
		{
			if (this.tooblarsLayout == null)
				this.tooblarsLayout = new CommandBarCollection();

			return this.tooblarsLayout;
		}
	}

	/// <summary>
	/// Compares bars by reference across the command service's active contexts. The break leaves
	/// only the inner loop. Every active context must be a CommandBarContext, or the cast throws.
	/// </summary>
	public virtual bool ExistsInActive(ICommandBar cmdBar)
	{
		bool result = false;
		ICommandBarContextCollection activeContexts = ServiceManager.Commands.ActiveContexts;
		foreach (CommandBarContext c in (IEnumerable)activeContexts)
		{
			foreach(ICommandBar activeCmdBar in (IEnumerable)c.CommandBars)
			{
				if (activeCmdBar == cmdBar)
				{
					result = true;
					break;
				}
			}
		}

		return result;
	}
}

internal class CommandBarCollection : CollectionBase, ICommandBarCollection
{
	public CommandBarCollection()
	{
	}

	public ICommandBar this[int index]
	{
		get { return (ICommandBar)List[index]; }
	}

	public void Add(ICommandBar commandBar)
	{
		List.Add(commandBar);
	}

	public void Remove(ICommandBar commandBar)
	{
		// CollectionBase throws ArgumentException when the bar is not in the list.
		List.Remove(commandBar);
	}

	public bool Contains(ICommandBar commandBar)
	{
		return List.Contains(commandBar);
	}

	/// <summary>
	/// Returns the index of the first bar with this name, or -1.
	/// </summary>
	public int IndexOf(string commandBarName)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Name == commandBarName)
				return i;
		}

		return -1;
	}
}

#endregion


#region Document Window

/// <summary>
/// One view of a document: its caption, icons, command-bar context and hosted control.
/// </summary>
internal class DocumentView2 : IDocumentView
{
	private ICommandBarContext context;
	private string shortcutContext;
	private string name;
	private string caption;
	private Control control;
	private bool visible;
	private int imageId = -1;
	private int smallIconId = -1;

	public DocumentView2(string name, string caption, ICommandBarContext context, string shortcutContext, int imageId, int smallIconId)
	{
		this.name = name;
		this.caption = caption;
		this.context = context;
		this.shortcutContext = shortcutContext;
		this.imageId = imageId;
		this.smallIconId = smallIconId;
	}

	public string Caption
	{
		get { return caption; }
	}

	public ICommandBarContext CommandBarContext
	{
		get { return context; }
	}
	
	public void SetCommandBarContext(ICommandBarContext context)
	{
		this.context = context;
	}

	public string ShortcutContext
	{
		get
		{
			// A control that is an IToolWindowControl supplies its own shortcut context, which
			// overrides the one given at construction.
			if (control is IToolWindowControl)
				return ((IToolWindowControl)control).ShortcutContext;

			return this.shortcutContext;
		}
	}

	public string Name
	{
		get	{ return this.name; }
	}

	public void SetName(string name)
	{
		this.name = name;
	}

	public int ImageId
	{
		get { return imageId; }
	}

	public int SmallIconId
	{
		get { return this.smallIconId; }
	}

	public virtual Control Control
	{
		get { return control; }
		set	{ control = value; }
	}

	public bool Visible
	{
		get { return visible; }
		set
		{
			if (visible != value)
			{
				visible = value;
			}
		}
	}
}

internal class DocumentViewCollection : CollectionBase, IDocumentViewCollection
{
	public IDocumentView this[int index]
	{
		get	{ return (IDocumentView)List[index]; }
	}

	/// <summary>
	/// Returns the first view with this name, or null.
	/// </summary>
	public IDocumentView this[string name]
	{
		get
		{
			foreach (IDocumentView view in List)
			{
				if (view.Name == name)
					return view;
			}

			return null;
		}
	}

	public int AddView(IDocumentView view)
	{
		return List.Add(view);
	}
}

/// <summary>
/// Base document. Name, ReadOnly and Modified call the window's OnDocumentStateChanged on a real
/// change, unless updates are suspended.
/// </summary>
internal class Document2 : IDocument, IDisposable
{
	private const int WARNING_EDIT_LINE_LENGTH = 10000;

	protected string initialView;
	protected bool created;
	private IDocumentWindow window;
	private bool isReadOnly;
	private bool isModified;
	private bool updating;
	
	private IHierarchy hierarchy;
	private INode item;

	private bool disposed;

	protected string documentName = String.Empty;
	protected string fileName = String.Empty;
	protected DocumentViewCollection views = new DocumentViewCollection();
	private int imageId = -1;

	public Document2(IHierarchy hierarchy, INode item, string initialView)
	{
		this.hierarchy = hierarchy;
		this.item = item;
		this.initialView = initialView;
		// A document counts as new until SetCreated(false) is called.
		this.created = true;
	}

	/// <summary>
	/// Documents built from views start with an empty initial view name.
	/// </summary>
	public Document2(IHierarchy hierarchy, INode item, params DocumentView2[] views) : this(hierarchy, item, "")
	{
		for (int i = 0; i < views.Length; i++)
			this.views.AddView(views[i]);
	}

	/// <summary>
	/// Disposes each view's control and clears the views. The window must implement IDisposable, or
	/// the cast throws.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			for (int i = 0; i < views.Count; i++)
			{
				if (views[i].Control != null)
					views[i].Control.Dispose();
			}
			this.views.Clear();

			if (window != null)
			{
				((IDisposable)window).Dispose();
				window = null;
			}
		}
	}

	public virtual string Name
	{
		get	{ return documentName; }
		set
		{
			if (documentName != value)
			{
				// A null name is stored as an empty string.
				if (value == null)
					documentName = "";
				else
					documentName = value;

				if (!updating)
				{
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
	}

	public string FileName
	{
		get	{ return fileName; }
		set { fileName = value;	}
	}

	public virtual string Moniker
	{
		get { return fileName;	}
	}

	public virtual int ImageId
	{
		get { return imageId;	}
		set { imageId = value; }
	}

	public INode Item
	{
		get { return item; }
		set { item = value; }
	}

	public IHierarchy Hierarchy
	{
		get { return hierarchy; }
	}

	public IDocumentViewCollection Views
	{
		get { return views; }
	}

	public string InitialView
	{
		get { return initialView; }
	}

	public virtual IDocumentWindow Window
	{
		get { return window; }
		set	{ window = value; }
	}

	public bool IsNew
	{
		get { return this.created; }
	}

	public void SetCreated(bool created)
	{
		this.created = created;
	}

	public bool ReadOnly
	{
		get { return isReadOnly; }
		set
		{
			if (isReadOnly != value)
			{
				isReadOnly = value;

				if (!updating)
				{
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
	}

	public virtual bool Modified
	{
		get	{ return isModified; }
		set
		{
			if (isModified != value)
			{
				isModified = value;

				if (!updating)
				{
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
	}
	
	public virtual bool CanUndo
	{
		// Undo is offered exactly when the document is modified.
		get { return this.Modified; }
	}
	
	public virtual bool CanRedo
	{
		get {return false; }
	}
	
	public virtual bool Virtual
	{
		get {return false;}
		set { }
	}

	protected bool GetUpdatesSuspended()
	{
		return updating;
	}

	/// <summary>
	/// Changes made while updates are suspended send no notification. Resuming sends one, whether
	/// or not anything changed; for example, changing Name, ReadOnly and Modified while suspended
	/// gives a single call.
	/// </summary>
	protected void SetUpdatesSuspended(bool updating)
	{
		if (this.updating != updating)
		{
			this.updating = updating;
			if (!updating)
			{
				if (window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	public virtual void OnClose()
	{
	}

	public virtual void OnClosing(ref bool cancel)
	{
	}

	public virtual void OnActivate()
	{
	}

	public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
	{
	}

	public virtual void OnActiveViewChanged(IDocumentView view)
	{
	}

	/// <summary>
	/// Marks the view visible before the window opens it.
	/// </summary>
	public virtual void OpenView(IDocumentView view)
	{
		view.Visible = true;
		if (window != null)
			window.OnViewOpen(view);
	}

	public virtual bool Load(string fileName)
	{
		// Always throws unless a subclass overrides it.
		throw new NotSupportedException(ResourceStrings.DocumentLoadNotSupported());
	}

	public virtual void OnSave(string fileName)
	{
	}

	public virtual void Undo()
	{
	}

	public virtual void Redo()
	{
	}
	
	public virtual Control GetOutline()
	{
		return null;
	}

	public override string ToString()
	{
		// Uses Name when there is no file, or when a new document's file name without extension
		// differs from Name. Example: new, FileName "C:\q\Query1.sql", Name "Query1.sql" gives
		// "Query1" against "Query1.sql", so Name is returned.
		if (this.FileName == "" || (this.IsNew && System.IO.Path.GetFileNameWithoutExtension(this.FileName) != System.IO.Path.GetFileName(this.Name)))
			return this.Name;

		return this.FileName;
	}

	public void Dispose()
	{
		// The flag makes a second Dispose call do nothing.
		if (this.disposed == false)
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			this.disposed = true;
		}
	}
	
	/// <summary>
	/// When the document has no window yet, asks the user to confirm
	/// editing a text that contains a very long line.
	/// </summary>
	/// <param name="text">Text to check.</param>
	/// <returns>True if editing may go on.</returns>
	protected bool ConfirmLargeContent(string text)
	{
		if (this.Window == null)
		{
			bool isNotAccurate = false;
			int start = 0;
			// Splits lines on "\n", so a CRLF line also counts its "\r". Example: a
			// 10,000-character line gives end - start = 10000, which reaches the limit. Empty text
			// skips the loop and returns true.
			while (start < text.Length)
			{
				int end = text.IndexOf("\n", start);
				if (end == -1)
					end = text.Length;
				if (end - start >= WARNING_EDIT_LINE_LENGTH)
				{
					isNotAccurate = true;
					break;
				}

				// When the last line has no newline, end equals text.Length and start moves past
				// it, which ends the loop.
				start = end + 1;
			}
			// The user's answer decides whether editing goes on.
			return (isNotAccurate ? ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, ResourceStrings.LargeEditFileWarning()) : true);
		}
		return true;
	}
}
#endregion
