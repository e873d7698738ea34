using System;
using System.Collections.Generic;
using Borland.Delphi;

namespace JallaRel.Dac.Design
{
	/// <summary>An item of the IDE's main menu as the design package sees it: name, caption, click handler and sub-menu.</summary>
	[TUnitName("JallaRel.Dac.Design.DAMenu")]
	public class TDAMenuItem
	{
		public string Name = "", Caption = "";
		public bool Visible = true, Enabled = true;
		public TDAMenuClickEvent OnClick;
		internal readonly List<TDAMenuItem> FItems = new List<TDAMenuItem>();
		TDAMenu FSubMenu;
		public bool IsSeparator => Caption == "-";
		public TDAMenu SubMenu => FSubMenu ??= new TDAMenu(this, false);
		/// <summary>Runs the item's handler, as a click on it in the IDE does.</summary>
		public void Click() => OnClick?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// The items under one menu item (the IDE's main menu bar for none). The IDE is the host: its main menu here is a
	/// plain item list (MainMenu) that a host shows.
	/// </summary>
	[TUnitName("JallaRel.Dac.Design.DAMenu")]
	public class TDAMenu
	{
		public static readonly TDAMenuItem MainMenu = new TDAMenuItem { Name = "MainMenu" };
		protected internal readonly TDAMenuItem FParentItem;
		protected internal IntPtr FHInstance;

		public TDAMenu(TDAMenuItem ParentItem, bool AProcessSubMenu)
		{
			FParentItem = ParentItem ?? MainMenu;
			if (AProcessSubMenu) ProcessSubMenu();
		}

		List<TDAMenuItem> Items => FParentItem.FItems;
		public int Count => Items.Count;
		public TDAMenuItem get_Items(int Index) => Items[Index];

		/// <summary>Drops the separators left at the end of the menu, so new items follow the last real one.</summary>
		public void ProcessSubMenu()
		{
			while (Items.Count > 0 && Items[Items.Count - 1].IsSeparator) Items.RemoveAt(Items.Count - 1);
		}

		/// <summary>Adds an item at Index (at the end for -1); an item of the same name is replaced.</summary>
		public TDAMenuItem Add(string Caption, string Name, TDAMenuClickEvent OnClick, int Index)
		{
			Items.RemoveAll(i => Name != "" && i.Name == Name);
			var item = new TDAMenuItem { Caption = Caption, Name = Name, OnClick = OnClick };
			if (Index < 0 || Index > Items.Count) Items.Add(item); else Items.Insert(Index, item);
			return item;
		}

		public TDAMenuItem AddSeparator() => Add("-", "", null, -1);
		public void Clear() => Items.Clear();
		public void Free() { }
	}
}
