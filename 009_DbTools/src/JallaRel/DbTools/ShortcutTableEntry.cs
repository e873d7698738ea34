/*
 * One binding of a command to one key chord, or a pair of chords, within a shortcut table. Load
 * and Save read and write it as a Shortcut element with Name, Group, FirstKey and an optional
 * SecondKey attribute, keys being text. KeyToString builds that text from modifier names taken
 * once from a shared KeysConverter. ToString and toolbar tooltips use the same text.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class ShortcutTableEntry : IShortcutTableEntry
	{
		#region Private static-члены

		/// <summary>
		/// Static converter and modifier names, filled together on first use by InitializeCulture.
		/// </summary>
		private static KeysConverter _keysConverter;
		private static string _altStr;
		private static string _shiftStr;
		private static string _controlStr;

		#endregion

		#region Private-члены

		private ICommand _cmd;
		private Shortcut _firstKey;
		private Shortcut _secondKey;
		private IShortcutTable _table;

		#endregion

		#region Методы

		public ShortcutTableEntry(IShortcutTable table)
		{
			_table = table;
		}

		public ShortcutTableEntry(ICommand command, Shortcut firstKey,
			Shortcut secondKey, IShortcutTable table)
		{
			_cmd = command;
			_firstKey = firstKey;
			_secondKey = secondKey;
			_table = table;
		}
		
		#endregion

		#region Свойства

		public ICommand Command
		{
			get { return _cmd; }
		}

		public Shortcut FirstKey
		{
			get { return _firstKey; }
			set { _firstKey = value; }
		}

		public Shortcut SecondKey
		{
			get { return _secondKey; }
			set { _secondKey = value; }
		}

		public IShortcutTable Table
		{
			get { return _table; }
		}		
		
		#endregion

		#region Interface ICloneable

		/// <summary>
		/// Copies the keys; the command and table are shared with the original.
		/// </summary>
		public object Clone()
		{
			return new ShortcutTableEntry(_cmd, _firstKey, _secondKey, _table);
		}

		#endregion

		#region Interface IShortcutTableEntry

		/// <summary>
		/// Reads the attributes of the current element, then advances the reader one node. A
		/// missing FirstKey leaves both keys as they were. Returns true only when the command was
		/// found and the first key isn't None; an unknown command is traced and left null.
		/// </summary>
		public bool Load(XmlReader reader)
		{
			string name = reader.GetAttribute("Name");
			string group = reader.GetAttribute("Group");
			_cmd = ServiceManager.Commands.FindCommand(name, group);
			if (_cmd == null)
			{
				Tracer.WriteLine(String.Format("Command \"{0}:{1}\" was not found.", group, name));
			}

			string key = reader.GetAttribute("FirstKey");
			if (key != null)
			{
				if (_keysConverter == null)
					InitializeCulture();

				_firstKey = (Shortcut)_keysConverter.ConvertFromString(key);
				key = reader.GetAttribute("SecondKey");
				if (key != null)
				{
					_secondKey = (Shortcut)_keysConverter.ConvertFromString(key);
				}
			}

			reader.Read();
			return _cmd != null && _firstKey != Shortcut.None;
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Shortcut");
			writer.WriteAttributeString("Name", _cmd.Name);
			writer.WriteAttributeString("Group", _cmd.Group);
			writer.WriteAttributeString("FirstKey", KeyToString((Keys)_firstKey));
			if (_secondKey != Shortcut.None)
			{
				writer.WriteAttributeString("SecondKey", KeyToString((Keys)_secondKey));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Key text followed by the context's display name in parentheses; without the command bar
		/// service or a matching context, the raw context name is used.
		/// </summary>
		public override string ToString()
		{
			string keyStr = KeyToString((Keys)_firstKey);
			if (_secondKey != Shortcut.None)
			{
				keyStr += ", " + KeyToString((Keys)_secondKey);
			}

			string context = Table.ContextName;
			IShortcutContext ctxt = null;
			if (ServiceManager.IsServiceLoaded(typeof(ICommandBarService)))
			{
				ctxt = ServiceManager.CommandBars.ShortcutManager.Contexts[context];
			}
			if (ctxt != null)
			{
				context = ctxt.DisplayName;
			}
			keyStr += " (" + context + ")";

			return keyStr;
		}
		
		#endregion

		#region Другие методы

		/// <summary>
		/// Modifiers come first, in the order Control, Shift, Alt, joined by "+", then the key
		/// code: Keys.Control | Keys.S gives the localized control name followed by "+S". Keys.None
		/// gives an empty string.
		/// </summary>
		public static string KeyToString(Keys key)
		{
			string result = "";

			if (key == Keys.None)
				return result;

			if (_keysConverter == null)
				InitializeCulture();

			if ((key & Keys.Control) != 0 || key == Keys.ControlKey)
				result = _controlStr;

			if ((key & Keys.Shift) != 0 || key == Keys.ShiftKey)
				result += (result != ""? "+":"") + _shiftStr;

			if ((key & Keys.Alt) != 0 || key == Keys.Alt)
				result += (result != ""? "+":"") + _altStr;

			key = key & Keys.KeyCode;
			if (key != Keys.None)
				result += (result != ""? "+":"") + _keysConverter.ConvertToString(key);

			return result;
		}

		private static void InitializeCulture()
		{
			_keysConverter = new KeysConverter();
			_altStr = LocalizeKeyName(Keys.Alt);
			_controlStr = LocalizeKeyName(Keys.Control);
			_shiftStr = LocalizeKeyName(Keys.Shift);
		}

		/// <summary>
		/// Keeps only the text before the first "+" in the converter's output, or all of it when
		/// there is none.
		/// </summary>
		private static string LocalizeKeyName(Keys key)
		{
			string myKeyName = _keysConverter.ConvertToString(key);
			int i = myKeyName.IndexOf("+");
			if (i == -1)
				return myKeyName;
			return myKeyName.Substring(0, i);
		}
		
		#endregion
	}
}
