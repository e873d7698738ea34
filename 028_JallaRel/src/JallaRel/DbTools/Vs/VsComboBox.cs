/*
 * Combo box bar control that keeps its items as strings in the base list and tracks a selected
 * index plus free text. The constructor registers the control with its command and enables the
 * command; OnItemChanged invokes the command, then raises Change. The remaining control properties
 * report fixed values and ignore assignments.
 */
using System;

using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	internal class VsComboBox : System.Collections.CollectionBase, ICommandBarComboBox
	{
		private string text = string.Empty;
		private int curIndex = -1;
		private ICommand command;
		private EventHandler itemChanged;

		public VsComboBox(ICommandBar owner, ICommand command)
		{
			this.command = command;
			ParentBar = owner;
			((Command)command).OnControlAdded(owner, this);
			command.Enabled = true;
		}

		public ICommandBar ParentBar { get; private set; }

		public void OnItemChanged()
		{
			if (command != null)
				ServiceManager.Commands.InvokeCommand(command);
			if (itemChanged != null)
				itemChanged(this, new EventArgs());
		}

		/// <summary>
		/// Keeps curIndex on the same item when an earlier one goes: with items a, b, c and
		/// curIndex 2, removing index 0 leaves curIndex 1, still c. Removing the selected item
		/// itself leaves curIndex unchanged.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			if (Count == 0)
				curIndex = -1;
			else if (index < curIndex)
				curIndex--;
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete ();
			if (Count == 0)
				curIndex = -1;
		}

		#region ICommandBarComboBox members

		public string this[int index]
		{
			get
			{
				return (string)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Width
		{
			get
			{
				return 180;
			}
			set
			{
				// nothing to do
			}
		}

		public bool CaptionVisible
		{
			get
			{
				return false;
			}
			set
			{
				// nothing to do
			}
		}

		public void RemoveItem(int index)
		{
			// Removes by value, so with duplicate strings the first equal item goes, which may not
			// be the one at index.
			List.Remove(List[index]);
		}

		public void ClearItems()
		{
			List.Clear();
			// With the list empty the value cannot match an item, so it becomes the free text and
			// curIndex stays -1.
			Text = "preinit";
		}

		public int ItemCount
		{
			get
			{
				return List.Count;
			}	
		}

		public event EventHandler Change
		{
			add
			{
				lock (this)
					itemChanged += value;
			}
			remove
			{
				lock (this)
					itemChanged -= value;
			}
		}

		public int AddItem(string item)
		{
			return List.Add(item);
		}

		public string Text
		{
			get
			{
				if (!(List.Count < 1 || curIndex < 0 || curIndex >= List.Count))
					return (string)List[curIndex];
				return text;
			}
			set
			{
				// A listed value at another index selects it; an unlisted value becomes free text
				// and clears the selection unless it already equals text; the value already
				// selected changes nothing.
				if (List.Contains(value) && List.IndexOf(value) != curIndex)
				{
					curIndex = List.IndexOf(value);
				}
				else if (!List.Contains(value))
				{
					if (text != value)
					{
						text = value;
						curIndex = -1;
					}
				}
			}
		}

		public int SelectedIndex
		{
			get
			{
				return curIndex;
			}
			set
			{
				// Accepts any index below Count, negative included. Copying Text into text keeps
				// the string after deselection: selecting 1 of x, y makes text y, and setting -1
				// afterwards still makes Text return y.
				if (value < List.Count && curIndex != value)
				{
					curIndex = value;
					text = Text;
				}
			}
		}

		#region ICommandBarControl

		public bool BeginGroup
		{
			get
			{
				return false;
			}
			set
			{
				// nothing to do
			}
		}

		public string Caption
		{
			get
			{
				return string.Empty;
			}
			set
			{
				// nothing to do
			}
		}

		public ICommand Command
		{
			get
			{
				return command;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
			set
			{
				// nothing to do
			}
		}

		public int Position
		{
			get
			{
				return -1;
			}
			set
			{
				// nothing to do
			}
		}

		public IShortcutTableEntry Shortcut
		{
			get
			{
				return null;
			}
			set
			{
				// nothing to do
			}
		}

		public string ToolTip
		{
			get
			{
				return string.Empty;
			}
			set
			{
				// nothing to do
			}
		}

		public CommandBarControlType Type
		{
			get
			{
				return CommandBarControlType.ComboBox;
			}
		}

		public bool Visible
		{
			get
			{
				return true;
			}
			set
			{
				// nothing to do
			}
		}
		#endregion // ICommandBarControl

		#endregion // ICommandBarComboBox members
	}
}
