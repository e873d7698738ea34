/*
 * Base for the command bar service. It holds the bars in its collection, adds controls for named
 * commands and builds context menus from menu items. It also puts shortcut text on menu items and
 * hints, and shows or hides bars tied to UI contexts. Subclasses create and remove bars through
 * the abstract Add and Remove. While a context menu is open, a low-level keyboard hook catches
 * keystrokes. It forwards them to the menu on the UI thread, or closes the menu for keys such as
 * Escape or Alt. HidePopup removes the hook when the menu closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;

using JallaRel.Common;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal abstract class CommandBarService: CollectionBase, ICommandBarService
	{
		/// <summary>
		/// Scratch list reused by UpdateCommands.
		/// </summary>
		private ArrayList _commands = new System.Collections.ArrayList();
		protected IntPtr pThisModule = IntPtr.Zero;
		protected IntPtr pKeyboardHook = IntPtr.Zero;

		/// <summary>
		/// Takes the bar manager from the globals and hooks its tooltips, so hints can carry
		/// shortcut text. The assembly's own module is loaded by path to get the handle
		/// SetWindowsHookEx needs, and the marshalled path is freed right after. The handler on the
		/// static PopupMenu.Show event installs the keyboard hook when a menu opens.
		/// </summary>
		public CommandBarService()
		{
			barManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];
			ToolTipController c = barManager.GetToolTipController();
            c.ToolTipType = ToolTipType.Standard;
            c.BeforeShow += new ToolTipControllerBeforeShowEventHandler(this.barManager_BeforeShowHint);
            popupMenu = new PopupMenu(barManager);
			popupMenu.Popup += new System.EventHandler(commandBar_Popup);
			shortcutManager = new ShortcutManager();

			// The delegate stays referenced in a field so the garbage collector can't reclaim it
			// while native code holds it as the hook.
			keyboardHook = new UnsafeNativeMethods.Hook(this.KeyboardHookProc);
			string fileName = Assembly.GetExecutingAssembly().Location;
			IntPtr pFileName = Marshal.StringToHGlobalUni(fileName);
			pThisModule = UnsafeNativeMethods.LoadLibraryW(pFileName);
			Marshal.FreeHGlobal(pFileName);
			onPopupClosed = new EventHandler(this.popupMenuClosed);
			PopupMenu.Show += new EventHandler(OnShowPopupMenu);
		}

		public abstract ICommandBar Add(CommandBarType type, string name, string displayName);
		public abstract ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position);
		public abstract ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position);
		public abstract void Remove(ICommandBar commandBar);

		public IShortcutManager ShortcutManager
		{
			get { return (IShortcutManager)shortcutManager; }
		}

		public ICommandBar this[int index]
		{
			get { return (ICommandBar)InnerList[index]; }
		}

		/// <summary>
		/// Linear search by name; the first match wins and an unknown name gives null.
		/// </summary>
		public ICommandBar this[string name]
		{
			get
			{
				foreach (ICommandBar bar in InnerList)
				{
					if (bar.Name == name)
						return bar;
				}
				return null;
			}
		}

		/// <summary>
		/// A null command refreshes every command shown on the bars; otherwise each control the
		/// command is attached to gets its state from the bar that owns it.
		/// </summary>
		public virtual void OnCommandStateChanged(ICommand command)
		{
			if (command == null)
			{
				UpdateCommands();
				return;
			}

			Hashtable commandControls = ((Command)command).Controls;
			foreach (object control in commandControls.Keys)
				((ICommandBar)commandControls[control]).UpdateControlState(control, command);
		}

		public virtual void Unload()
		{
			if (shortcutManager != null)
			{
				if (shortcutManager is IDisposable)
				{
					((IDisposable)shortcutManager).Dispose();
				}

				shortcutManager = null;
			}
		}

		/// <summary>
		/// Gathers the commands of every visible bar that isn't a popup menu and hands them to the
		/// command service in one call. A command already flagged Invalidated is skipped, and each
		/// one added gets the flag, so a command on three bars is passed once.
		/// </summary>
		public virtual void UpdateCommands()
		{
			if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
				return;

			_commands.Clear();

			for (int i = InnerList.Count - 1; i >= 0; i--)
			{
				ICommandBar bar = (ICommandBar)InnerList[i];
				if (bar.Type != CommandBarType.PopupMenu && bar.Visible)
				{
					ICommandBarControlCollection controls = bar.Controls;
					for (int j = controls.Count - 1; j >= 0; j--)
					{
						Command command = (Command)controls[j].Command;
						if (command != null && (command.UpdateStatus & CommandUpdateStatus.Invalidated) == 0)
						{
							_commands.Add(command);
							command.UpdateStatus |= CommandUpdateStatus.Invalidated;
						}
					}
				}
			}

			ServiceManager.Commands.UpdateCommands(_commands);
		}

		/// <summary>
		/// The one shared popup menu is emptied and refilled on each call.
		/// </summary>
		public virtual void ShowDynamicPopup(Point position, IList items)
		{
			popupMenu.ItemLinks.Clear();
			FillPopupMenu(popupMenu, null, items);
			popupMenu.ShowPopup(position);
		}

		/// <summary>
		/// A bar under parentName (none: a top bar); a bar that opens from a command is made from it.
		/// A bar of that name that already stands is returned.
		/// </summary>
		public virtual ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName,
			int position, bool defaultVisible, string commandName, string commandGroup, Guid id)
		{
			ICommandBar bar = this[name];
			if (bar != null)
				return bar;
			ICommand command = commandName == null ? null : ServiceManager.Commands.FindCommand(commandName, commandGroup);
			if (command != null)
				bar = Add(command, type, parentName, position);
			else if (string.IsNullOrEmpty(parentName))
				bar = Add(type, name, displayName ?? name);
			else
				bar = Add(type, parentName, name, displayName ?? name, position);
			// A bar that already existed returned above and keeps its visibility; only a new one
			// is hidden here.
			if (bar != null && !defaultVisible)
				bar.Visible = false;
			return bar;
		}

		public ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position, string caption)
		{
			ICommandBarControl control = AddBarControl(type, commandName, commandGroup, commandBarName, position);
			if (control != null && caption != null)
				control.Caption = caption;
			return control;
		}

		public ICommandBarControl AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position, int width, bool showCaption)
		{
			ICommandBarComboBox comboBox = AddBarControl(type, commandName, commandGroup, commandBarName, position) as ICommandBarComboBox;
			if (comboBox != null)
			{
				comboBox.Width = width;
				comboBox.CaptionVisible = showCaption;
			}
			return comboBox;
		}

		/// <summary>The control of the command on the bar; null when either is unknown.</summary>
		private ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position)
		{
			ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
			ICommandBar bar = this[commandBarName];
			if (command == null || bar == null)
				return null;
			return bar.AddControl(command, type, position);
		}

		/// <summary>
		/// Registers a context as inactive; registering it again keeps its current state.
		/// </summary>
		public void RegisterUIContext(string name, string id)
		{
			if (!uiContexts.Contains(name))
				uiContexts[name] = false;
		}

		/// <summary>Shows or hides the bars tied to the context; while changes are suspended only the last one is kept.</summary>
		public void SetUIContextActive(string name, bool active)
		{
			// While pendingUIContexts exists, only the latest state per context is recorded and
			// nothing changes on screen.
			if (pendingUIContexts != null)
			{
				pendingUIContexts[name] = active;
				return;
			}
			uiContexts[name] = active;
			// autoVisibleBars maps bar name to context name; bars not created yet are skipped.
			foreach (DictionaryEntry entry in autoVisibleBars)
				if ((string)entry.Value == name && this[(string)entry.Key] != null)
					this[(string)entry.Key].Visible = active;
		}

		/// <summary>
		/// Resuming nulls pendingUIContexts before replaying it, so the replayed calls apply
		/// directly instead of being recorded again. For example, suspend, set A active, set A
		/// inactive and resume: A is applied once, as inactive. Suspending twice keeps the pending
		/// entries.
		/// </summary>
		public void SetUIContextChangesSuspense(bool suspend)
		{
			Hashtable pending = pendingUIContexts;
			pendingUIContexts = suspend ? (pending ?? new Hashtable()) : null;
			if (!suspend && pending != null)
				foreach (DictionaryEntry entry in pending)
					SetUIContextActive((string)entry.Key, (bool)entry.Value);
		}

		/// <summary>
		/// The bar's visibility is set now from the context's recorded state; a context never
		/// registered or set counts as inactive.
		/// </summary>
		public void SetCommandBarAutoVisibility(string commandBarName, string uiContextName)
		{
			autoVisibleBars[commandBarName] = uiContextName;
			ICommandBar bar = this[commandBarName];
			if (bar != null)
				bar.Visible = true.Equals(uiContexts[uiContextName]);
		}

		/// <summary>The context menu of the selected nodes: the items they give.</summary>
		public void ShowPopup(Point position, IList selectedObjects, ICommandTarget priorCommandTarget)
		{
			// Each selected INode adds its items to one shared list; other selected objects add
			// nothing.
			ArrayList items = new ArrayList();
			foreach (object selected in selectedObjects)
				if (selected is INode)
					((INode)selected).GetContextMenuItems(items);
			ShowDynamicPopup(position, items);
		}

		protected virtual void PopupMenuItem_Click(object sender, ItemClickEventArgs e)
		{
			try
			{
				e.Item.Manager.SelectionInfo.UnLockNullPressedChanging();
				((ContextMenuItem)e.Item.Tag).PerformClick();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Recursive. An item with children becomes a submenu that refreshes shortcuts when it
		/// opens and is filled from those children. Other items become check items whose click runs
		/// the item, found again through Tag. Null entries are skipped.
		/// </summary>
		private void FillPopupMenu(DevExpress.XtraBars.PopupMenu menu, BarSubItem parentItem, IList items)
		{
			if (items.Count == 0)
				return;

			for (int i = 0; i < items.Count; i++)
			{
				ContextMenuItem item = (ContextMenuItem)items[i];

				if (item == null)
					continue;

				BarItem barItem;
				if (item.MenuItems.Count > 0)
				{
                    barItem = new BarSubItem(menu.Manager, item.Text);
					((BarSubItem)barItem).Popup += new EventHandler(commandBar_Popup);
				}
				else
				{
                    barItem = new BarCheckItem(menu.Manager, item.Checked);
					((BarCheckItem)barItem).Caption = item.Text;
				}
				barItem.Enabled = item.Enabled;
				barItem.Glyph = item.Image;
                if (item.Shortcut != Shortcut.None)
                {
                    barItem.ItemShortcut = new BarShortcut(item.Shortcut);
                }
                barItem.Tag = item;

				if (parentItem != null)
					parentItem.AddItem(barItem);
				else
					menu.AddItem(barItem);

				(barItem.Links[0] as BarItemLink).BeginGroup = item.BeginGroup;
				(barItem.Links[0] as BarItemLink).Visible = item.Visible;

				if (item.MenuItems.Count > 0)
				{
					ContextMenuItem[] items2 = new ContextMenuItem[item.MenuItems.Count];
					item.MenuItems.CopyTo(items2, 0);
					FillPopupMenu(menu, barItem as BarSubItem, items2);
				}
				else
				{
                    barItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(PopupMenuItem_Click);
				}
			}

		}

		/// <summary>
		/// The command is found from the item's Tag, which may be the command itself, a popup menu
		/// control or a bar control. Its entry comes from the active context's table, then from
		/// Global. Menu items get those keys as their shortcut, or none, while bar controls only
		/// store the entry.
		/// </summary>
		protected void UpdateShortcuts(IList links)
		{
			if (links.Count == 0)
				return;

			IShortcutScheme scheme = ServiceManager.CommandBars.ShortcutManager.ActiveScheme;
			string contextName = ServiceManager.CommandBars.ShortcutManager.GetActiveContext().Name;
			IShortcutTable activeTable = null;

			// In the Global context activeTable stays null, so only the Global table is searched.
			if (contextName != "Global" && scheme != null)
			{
				activeTable = (IShortcutTable)scheme.ShortcutTables[contextName];
			}

			IShortcutTable globalTable = scheme != null ? (IShortcutTable)scheme.ShortcutTables["Global"] : null;

			foreach (BarItemLink link in links)
			{
				ICommand command;
				ICommandBarControl controlEx = null;

				command = link.Item.Tag as ICommand;
				if (command == null)
				{
					if (link.Item.Tag is PopupMenuControl)
						command = ((PopupMenuControl)link.Item.Tag).Command;
					else
					{
						controlEx = link.Item.Tag as ICommandBarControl;
						if (controlEx != null)
							command = controlEx.Command;
					}
				}

				if (command != null)
				{
					IShortcutTableEntry entry = null;
					if (activeTable != null)
					{
						entry = (IShortcutTableEntry)activeTable.FindEntry(command);
					}

					if (entry == null && globalTable != null)
					{
						entry = (IShortcutTableEntry)globalTable.FindEntry(command);
					}

					if (controlEx == null)
					{
						if (entry != null)
						{
                            link.Item.ItemShortcut = new BarShortcut((Keys)entry.FirstKey, (Keys)entry.SecondKey);
						}
						else
						{
							link.Item.ItemShortcut = null;
						}
					}
					else
					{
						controlEx.Shortcut = entry;
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as UpdateShortcuts for one command: the active context's table first, then
		/// Global; null when the command is null or unbound.
		/// </summary>
		public static IShortcutTableEntry GetCommandShortcut(ICommand command)
		{
			if (command == null)
				return null;

			IShortcutManager manager = ServiceManager.CommandBars.ShortcutManager;
			string context = manager.GetActiveContext().Name;
			IShortcutTable table = null;

			if (context != "Global" && manager.ActiveScheme != null)
			{
				table = (IShortcutTable)manager.ActiveScheme.ShortcutTables[context];
			}

			IShortcutTableEntry entry = null;
			if (table != null)
			{
				entry = (IShortcutTableEntry)table.FindEntry(command);
			}

			if (entry == null)
			{
				IShortcutScheme scheme = manager.ActiveScheme;
				if (scheme != null)
				{
					table = scheme.ShortcutTables["Global"];
					if (table != null)
					{
						entry = table.FindEntry(command);
					}
				}
			}
			return entry;
		}

		/// <summary>
		/// Refreshes shortcut text on the links of whichever menu or submenu is opening; other
		/// senders are ignored.
		/// </summary>
		protected void commandBar_Popup(object sender, EventArgs e)
		{
			IList links = null;

			if (sender is DevExpress.XtraBars.PopupMenu)
			{
				links = ((DevExpress.XtraBars.PopupMenu)sender).ItemLinks;
			}
			else if (sender is PopupCommandBar)
			{
				links = ((PopupCommandBar)sender).PopupMenu.ItemLinks;
			}
			else if (sender is BarSubItem)
			{
				links = ((BarSubItem)sender).ItemLinks;
			}

			if (links != null)
				UpdateShortcuts(links);
		}

		/// <summary>
		/// Refreshes the hovered control's command and shows the hint only when the command has
		/// tooltip text. It then refreshes that link's shortcut so the hint includes it. Links not
		/// tied to a command bar control leave the event untouched.
		/// </summary>
		private void barManager_BeforeShowHint(object sender,
			ToolTipControllerShowEventArgs e)
		{
			BarItemLink link = barManager.SelectionInfo.ToolTipLink;
			if (link == null)
				return;

			ICommandBarControl controlEx = link.Item.Tag as ICommandBarControl;
			if (controlEx != null && controlEx.Command != null)
			{
                ArrayList links = new ArrayList();
                links.Add(link);
				ServiceManager.Commands.UpdateCommand(controlEx.Command);
				e.Show = (controlEx.Command.ToolTip != null);
				if (e.Show)
				{
                    UpdateShortcuts(links);
					e.ToolTip = link.DisplayHint;
				}
			}
		}

		/// <summary>
		/// GetAsyncKeyState sets the high bit 0x8000 while the key is held down.
		/// </summary>
		protected bool IsKeyPressed(int vkCode)
		{
			int state = UnsafeNativeMethods.GetAsyncKeyState(vkCode);
			return (state & 0x8000) != 0;
		}

		private void popupMenuClosed(object sender, EventArgs e)
		{
			HidePopup();
		}

		protected virtual void SetupHooks()
		{
			pKeyboardHook = UnsafeNativeMethods.SetWindowsHookEx(UnsafeNativeMethods.WH_KEYBOARD_LL, keyboardHook, (int)pThisModule, 0);
		}

		/// <summary>
		/// Detaches from and hides the current menu, then removes the keyboard hook; each half is
		/// skipped when there is nothing to undo.
		/// </summary>
		protected virtual void HidePopup()
		{
			if (curPopupMenu != null)
			{
				curPopupMenu.CloseUp -= onPopupClosed;
				if (curPopupMenu.Visible)
					curPopupMenu.HidePopup();
				curPopupMenu = null;
			}
			if (pKeyboardHook != IntPtr.Zero)
			{
				UnsafeNativeMethods.UnhookWindowsHookEx(pKeyboardHook);
				pKeyboardHook = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Acts only while a menu is visible and code is 0 (HC_ACTION). lParam points to a
		/// KBDLLHOOKSTRUCT, with the virtual key at offset 0 and flags at offset 8, where bit 0x80
		/// marks a key release.
		/// </summary>
		private int KeyboardHookProc(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == 0 && curPopupMenu != null && curPopupMenu.Visible)
			{
				int vkCode = Marshal.ReadInt32(lParam, 0);
				uint keyData2 = (uint)Marshal.ReadInt32(lParam, 8);
				bool asyncNotification = false;
				bool next = false;
				Keys key = (Keys)vkCode;
				bool down = (keyData2 & 0x80) == 0;

				// Escape, F10 and the Alt keys close the menu and are swallowed; the Windows keys
				// and F1 close it and go on to other hooks; every other key, Return included, is
				// posted to the menu and swallowed.
				switch (key)
				{
					case Keys.Return:
						asyncNotification = false;
						next = false;
						break;
					case Keys.Menu:
					case Keys.Escape:
					case Keys.F10:
					case Keys.LMenu:
					case Keys.RMenu:
						asyncNotification = true;
						next = false;
						break;
					case Keys.LWin:
					case Keys.RWin:
					case Keys.F1:
						asyncNotification = true;
						next = true;
						break;
				}

				if (!asyncNotification)
				{
					Control mh = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
					// BeginInvoke on the marshal control queues the key for that control's thread
					// instead of handling it inside the hook.
					mh.BeginInvoke(new KBEventHandler(this.InjectKey), new object[] { key, down });
				}

				if (asyncNotification)
					HidePopup();

				// A nonzero result keeps the key from reaching the focused window.
				if (!next)
					return -1;
			}
			return UnsafeNativeMethods.CallNextHookEx(pKeyboardHook, code, wParam, lParam);
		}

		protected delegate void KBEventHandler(Keys key, bool down);

		/// <summary>
		/// Forwards the key to the active bar control as key down or key up; nothing happens if the
		/// menu closed in the meantime.
		/// </summary>
		private void InjectKey(Keys key, bool down)
		{
			if (curPopupMenu != null && curPopupMenu.Visible)
			{
				KeyEventArgs kEvent = new KeyEventArgs(key);
				if (down)
				{
					curPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyDown(kEvent);
				}
				else
				{
					curPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyUp(kEvent);
				}
			}
		}

		/// <summary>
		/// Notes whether a mouse button is still held as the menu appears, tracks this menu, and
		/// installs the keyboard hook until it closes.
		/// </summary>
		protected virtual void OnShowPopupMenu(object sender, EventArgs e)
		{
			if (sender is DevExpress.XtraBars.PopupMenu)
			{
				if (IsKeyPressed((int)Keys.RButton) || IsKeyPressed((int)Keys.LButton))
					ignoreMouseKeyUp = true;
				curPopupMenu = (DevExpress.XtraBars.PopupMenu)sender;
				curPopupMenu.CloseUp += onPopupClosed;
				SetupHooks();
			}
		}

		protected BarManager barManager;
		protected PopupMenu popupMenu;
		protected IShortcutManager shortcutManager;
		protected UnsafeNativeMethods.Hook keyboardHook;
		protected EventHandler onPopupClosed;
		protected DevExpress.XtraBars.PopupMenu curPopupMenu;
		protected bool ignoreMouseKeyUp = false;
		private readonly Hashtable uiContexts = new Hashtable();
		private readonly Hashtable autoVisibleBars = new Hashtable();
		private Hashtable pendingUIContexts;
	}
}
