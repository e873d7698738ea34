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

		/// <summary>Adds an item at Index (at the end for -1); an item of the same name is replaced. The products hand their
		/// resource keys ("Unit:Name") as captions: the item shows the key's text.</summary>
		public TDAMenuItem Add(string Caption, string Name, TDAMenuClickEvent OnClick, int Index)
		{
			Items.RemoveAll(i => Name != "" && i.Name == Name);
			var item = new TDAMenuItem { Caption = Borland.Delphi.Units.System.ResolveResString(Caption), Name = Name, OnClick = OnClick };
			if (Index < 0 || Index > Items.Count) Items.Add(item); else Items.Insert(Index, item);
			return item;
		}

		public TDAMenuItem AddSeparator() => Add("-", "", null, -1);

		/// <summary>Adds the item that opens the product's help collection (HelpProject: "Odac", "IbDac" ...).</summary>
		public TDAMenuItem AddHelp(string Caption, string Name, string HelpProject) =>
			Add(Caption, Name, (s, e) => Units.HelpUtils.ShowHelp("ms-help://JallaRel." + HelpProject, ""), -1);

		/// <summary>Adds the item that opens the FAQ page of the product's help collection.</summary>
		public TDAMenuItem AddFAQ(string Caption, string Name, string HelpProject) =>
			Add(Caption, Name, (s, e) => Units.HelpUtils.ShowHelp("ms-help://JallaRel." + HelpProject,
				string.Format("ms-help://JallaRel.{0}/{0}/faq.htm", HelpProject)), -1);

		/// <summary>Adds the IDE's wizards of the package; the IDE stand-in has no wizard gallery, so there are none to add.</summary>
		public void AddWizards() { }
		public void Clear() => Items.Clear();
		public void Free() { }
	}

	public partial class TDAProductMenu
	{
		/// <summary>The product menu's class reference, the parent a product package chains its menu's to.</summary>
		public class __nebf931d6606381819081a1cb : __na21253d601aa31a4612b438b
		{
			public static __nebf931d6606381819081a1cb __nb235c1e93c71e7796b98d39c = new __nebf931d6606381819081a1cb { FInstanceTypeHandle = typeof(TDAProductMenu).TypeHandle };
			public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType());
		}
	}
}
