using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the keyboard shortcut schemes and the contexts the shortcuts apply in.
	/// </summary>
	public interface IShortcutManager
	{
		IShortcutScheme ActiveScheme { get; set; }
		IShortcutSchemeCollection Schemes { get; }
		IShortcutContextCollection Contexts { get; }

		/// <summary>The context of the focused window, or the global one.</summary>
		IShortcutContext GetActiveContext();
	}

	/// <summary>
	/// A named set of shortcut tables, one per context.
	/// </summary>
	public interface IShortcutScheme : ICloneable
	{
		string Name { get; }
		string DisplayName { get; }
		IShortcutTableCollection ShortcutTables { get; }

		void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey);
		void Load(bool loadDefault);
		void Save();
		void Unload();
	}

	public interface IShortcutSchemeCollection : ICollection
	{
		IShortcutScheme this[int index] { get; }
		IShortcutScheme this[string name] { get; }

		IShortcutScheme Add(string name, string displayName);
		/// <summary>Adds a scheme that starts as a copy of originalScheme.</summary>
		IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme);
		void Remove(IShortcutScheme shortcutScheme);
	}

	/// <summary>
	/// A place where shortcuts apply (the global one, the text editor, a tool window).
	/// </summary>
	public interface IShortcutContext
	{
		string Name { get; }
		string DisplayName { get; }
	}

	public interface IShortcutContextCollection : ICollection
	{
		IShortcutContext this[int index] { get; }
		IShortcutContext this[string name] { get; }

		IShortcutContext Add(string name, string displayName);
		void Remove(IShortcutContext shortcutContext);
	}

	/// <summary>
	/// The shortcuts of one context in one scheme.
	/// </summary>
	public interface IShortcutTable : ICollection
	{
		IShortcutTableEntry this[int index] { get; }
		string ContextName { get; }
		IShortcutScheme Scheme { get; }

		IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey);
		IShortcutTableEntry FindEntry(ICommand command);
		int Add(ICommand command, Shortcut firstKey, Shortcut secondKey);
		void Remove(IShortcutTableEntry entry);
	}

	public interface IShortcutTableCollection : ICollection
	{
		IShortcutTable this[int index] { get; }
		IShortcutTable this[string contextName] { get; }

		IShortcutTable Add(string context);
		void Remove(IShortcutTable table);
	}

	/// <summary>
	/// A command bound to a key or a two-key chord (SecondKey is Shortcut.None for a single key).
	/// </summary>
	public interface IShortcutTableEntry : ICloneable
	{
		ICommand Command { get; }
		Shortcut FirstKey { get; set; }
		Shortcut SecondKey { get; set; }
		IShortcutTable Table { get; }

		bool Load(XmlReader reader);
		void Save(XmlWriter writer);
	}
}
