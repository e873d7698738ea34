// The base of the host's menu bars and toolbars (BdsMenuBar, BdsToolBar), written from them: their
// controls kept in position order in barItems. The older global generation holds the same base
// as CommandBarBase/PositionedItemList/MenuItemInfo (BdsCommandBar.cs at the root, left out).
using System;
using System.Collections;
using System.Drawing;

namespace JallaRel.DbTools.Bds
{
	internal abstract class BdsCommandBar : ICommandBar
	{
		protected string name;
		protected string displayName;
		protected Visibility visibility = Visibility.Auto;
		protected bool visible;
		protected BdsBarItemCollection barItems = new BdsBarItemCollection();

		protected BdsCommandBar(string name, string displayName)
		{
			this.name = name;
			this.displayName = displayName;
		}

		public abstract CommandBarType Type { get; }
		public abstract bool Visible { get; set; }
		public abstract void Create();
		public abstract void Delete();
		public abstract object AddControl(ICommand command, CommandBarControlType type, int position);
		public abstract void RemoveControl(object control);
		public abstract void UpdateControlState(object control, ICommand command);

		/// <summary>-2 opens a new group, -1 continues the last one.</summary>
		public object AddControl(ICommand command, bool beginGroup)
		{
			return AddControl(command, CommandBarControlType.Button, beginGroup ? -2 : -1);
		}

		ICommandBarControl ICommandBar.AddControl(ICommand command, CommandBarControlType type, int position)
		{
			return AddControl(command, type, position) as ICommandBarControl;
		}

		public string Name
		{
			get { return name; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public string Id { get; set; }

		public Visibility Visibility
		{
			get { return visibility; }
			set { visibility = value; }
		}

		public ICommandBarControlCollection Controls
		{
			get
			{
				BdsBarControlCollection controls = new BdsBarControlCollection();
				for (int i = 0; i < barItems.Count; i++)
					if (barItems[i].Control is ICommandBarControl)
						controls.Add((ICommandBarControl)barItems[i].Control);
				return controls;
			}
		}

		/// <summary>The host shows its own menus and toolbars; they don't pop up.</summary>
		public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
		{
			throw new NotSupportedException();
		}

		public event EventHandler Popup;

		protected void OnPopup()
		{
			if (Popup != null)
				Popup(this, EventArgs.Empty);
		}
	}

	internal class BdsBarControlCollection : CollectionBase, ICommandBarControlCollection
	{
		public ICommandBarControl this[int index]
		{
			get { return (ICommandBarControl)List[index]; }
		}

		public void Add(ICommandBarControl control)
		{
			List.Add(control);
		}
	}

	/// <summary>A control (or submenu) of a bar at its position; positions of one hundred make a group.</summary>
	internal class BdsBarItem
	{
		public BdsBarItem(object control, int position, string name)
		{
			Control = control;
			Position = position;
			Name = name;
		}

		public object Control { get; private set; }
		public int Position { get; private set; }
		public string Name { get; private set; }

		/// <summary>Whether a separator stands before the item (its menu control or submenu keeps it).</summary>
		public bool BeginGroup
		{
			get
			{
				if (Control is BdsMenuControl)
					return ((BdsMenuControl)Control).BeginGroup;
				return Control is BdsMenuBar && ((BdsMenuBar)Control).BeginGroup;
			}
			set
			{
				if (Control is BdsMenuControl)
					((BdsMenuControl)Control).BeginGroup = value;
				else if (Control is BdsMenuBar)
					((BdsMenuBar)Control).BeginGroup = value;
			}
		}
	}

	/// <summary>The items of a bar, kept in position order.</summary>
	internal class BdsBarItemCollection
	{
		private const int PositionStep = 10;
		private const int GroupStep = 500;
		private readonly ArrayList items = new ArrayList();

		public BdsBarItem this[int index]
		{
			get { return (BdsBarItem)items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// Inserts the control after the items of a lower or equal position and returns its index.
		/// A negative position appends: -1 one step after the last item, any other in a new group.
		/// </summary>
		public int InsertBarItem(object control, int position, string name)
		{
			if (position < 0)
			{
				int last = items.Count == 0 ? 0 : this[items.Count - 1].Position;
				position = (position == -1 && last > 0) ? last - last % PositionStep + PositionStep
					: last - last % GroupStep + GroupStep + PositionStep;
			}
			int index = 0;
			while (index < items.Count && this[index].Position <= position)
				index++;
			items.Insert(index, new BdsBarItem(control, position, name));
			return index;
		}

		public bool RemoveControl(object control)
		{
			for (int i = 0; i < items.Count; i++)
				if (this[i].Control == control)
				{
					items.RemoveAt(i);
					return true;
				}
			return false;
		}

		/// <summary>The item before the named one (null: it is first or not there).</summary>
		public BdsBarItem GetPrevItem(string name)
		{
			int index = IndexOf(name);
			return index > 0 ? this[index - 1] : null;
		}

		/// <summary>The item after the named one (null: it is last or not there).</summary>
		public BdsBarItem GetNextItem(string name)
		{
			int index = IndexOf(name);
			return index >= 0 && index + 1 < items.Count ? this[index + 1] : null;
		}

		private int IndexOf(string name)
		{
			for (int i = 0; i < items.Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}
	}
}
