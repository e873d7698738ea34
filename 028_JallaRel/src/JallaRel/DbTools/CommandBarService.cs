/*
 * Base for the service that owns the application's DevExpress command bars: it keeps shortcuts and
 * command states of bar items current and drives context popup menus. UpdateCommands gathers
 * commands from visible non-menu bars for the command service, which calls back through
 * OnCommandStateChanged to refresh their controls. Whenever a PopupMenu is shown, a low-level
 * keyboard hook is installed that reroutes keystrokes to that popup; HidePopup, run on the popup's
 * CloseUp or from the hook, removes it. Subclasses supply adding and removing bars.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.Common;
using DevExpress.Utils;
using DevExpress.XtraBars;

namespace JallaRel.DbTools
{
	internal abstract class CommandBarService : CollectionBase, ICommandBarService
	{
		protected BarManager barManager;
		protected PopupMenu popupMenu;
		protected IShortcutManager shortcutManager;
		/// <summary>
		/// The delegate passed to SetWindowsHookEx is held in this field so the garbage collector
		/// cannot reclaim it while the hook is installed.
		/// </summary>
		protected JallaRel.Common.UnsafeNativeMethods.Hook keyboardHook;
		protected EventHandler onPopupClosed;
		protected PopupMenu curPopupMenu = null;
		protected bool ignoreMouseKeyUp = false;

		protected delegate void KBEventHandler(Keys key, bool down);
		/// <summary>
		/// Reused by UpdateCommands to gather commands; its contents are valid only until the next
		/// call.
		/// </summary>
		private ArrayList a_links = new ArrayList();

		public CommandBarService()
		{
			// The BarManager must already be registered in ServiceManager.Globals when this
			// service is constructed.
			barManager = (BarManager)ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.BarManager];
			ToolTipController toolTipController = barManager.GetToolTipController();
			toolTipController.ToolTipType = ToolTipType.Standard;
			toolTipController.BeforeShow += new ToolTipControllerBeforeShowEventHandler(barItemLink_BeforeShow);
			popupMenu = new PopupMenu(barManager);
			popupMenu.Popup += new EventHandler(commandBar_Popup);
			keyboardHook = new JallaRel.Common.UnsafeNativeMethods.Hook(HookProcedure);
			// The module handle of this assembly, loaded by its file path, is what SetupHooks
			// later passes to SetWindowsHookEx; the unmanaged copy of the path is freed right
			// after the call.
			string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
			IntPtr ptrLocation = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(location);
			pThisModule = JallaRel.Common.UnsafeNativeMethods.LoadLibraryW(ptrLocation);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrLocation);
			onPopupClosed = new EventHandler(HandleClosedPopups);
			// Subscribes to the class-level Show event, so every PopupMenu shown, not only
			// popupMenu, passes through OnShowPopupMenu.
			PopupMenu.Show += new EventHandler(OnShowPopupMenu);
		}

		/// <summary>
		/// Field initializers run before the constructor body, which then overwrites pThisModule;
		/// pKeyboardHook is non-zero only while a hook is installed.
		/// </summary>
		protected IntPtr pThisModule = IntPtr.Zero;
		protected IntPtr pKeyboardHook = IntPtr.Zero;

		public abstract ICommandBar Add(CommandBarType type, string name, string displayName);
		public abstract ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position);
		public abstract ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position);
		public abstract void Remove(ICommandBar commandBar);

		public IShortcutManager ShortcutManager
		{
			get { return shortcutManager; }
		}

		public ICommandBar this[int index]
		{
			get
			{
				return (ICommandBar)InnerList[index];
			}
		}

		public ICommandBar this[string name]
		{
			get
			{
				foreach (ICommandBar cb in InnerList)
					if (cb.Name == name)
						return cb;
				return null;
			}
		}

		/// <summary>
		/// A null command means refresh everything; otherwise the command's Controls table maps
		/// each control key to the bar that shows it, and that bar updates the control's state.
		/// </summary>
		public virtual void OnCommandStateChanged(ICommand command)
		{
			if (command == null)
			{
				UpdateCommands();
				return;
			}

			Hashtable controls = ((Command)command).Controls;
			foreach (object gridLink in controls.Keys)
				((ICommandBar)controls[gridLink]).UpdateControlState(gridLink, command);
		}

		public virtual void Unload()
		{
			if (shortcutManager != null)
			{
				if (shortcutManager is IDisposable)
					((IDisposable)shortcutManager).Dispose();
				shortcutManager = null;
			}
		}

		public virtual void UpdateCommands()
		{
			if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
				return;

			a_links.Clear();

			// Bars and controls are walked from the end, skipping menu bars and hidden bars. The
			// Invalidated flag marks a command as already gathered, so a command on several bars
			// is collected once; the command service resets the flag to Validated when it updates
			// the command.
			for (int cbInd = InnerList.Count - 1;  cbInd >= 0; cbInd--)
			{
				ICommandBar cb = (ICommandBar)InnerList[cbInd];
				
				if (cb.Type != CommandBarType.Menu && cb.Visible)
				{
					ICommandBarControlCollection controls = cb.Controls;

					for (int controlInd = controls.Count - 1; controlInd >= 0; controlInd--)
					{
						Command cmd = (Command)controls[controlInd].Command;
						if (cmd != null && (cmd.UpdateStatus & CommandUpdateStatus.Invalidated) == 0)
						{
							a_links.Add(cmd);
							cmd.UpdateStatus |= CommandUpdateStatus.Invalidated;
						}
					}
				}
			}
			ServiceManager.Commands.UpdateCommands(a_links);
		}

		/// <summary>
		/// Rebuilds the shared popupMenu from the given ContextMenuItem list each time before
		/// showing it at the given point.
		/// </summary>
		public virtual void ShowDynamicPopup(Point position, IList items)
		{
			popupMenu.ItemLinks.Clear();
			AddPopupMenuItems(popupMenu, null, items);
			popupMenu.ShowPopup(position);
		}

		/// <summary>
		/// Runs the ContextMenuItem stored in the clicked item's Tag; any exception goes to
		/// ServiceManager.HandleException rather than into the bar manager's event dispatch.
		/// </summary>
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
		/// Null entries are skipped; entries with children become BarSubItem and recurse with that
		/// subitem as palm, leaves become BarCheckItem with a click handler. Items go into palm
		/// when given, otherwise into the popup itself.
		/// </summary>
		private void AddPopupMenuItems(PopupMenu popupMenu, BarSubItem palm, IList items)
		{
			if (items.Count > 0)
			{
				BarItem item;

				for (int i = 0; i < items.Count; i++)
				{
					ContextMenuItem menuItem = (ContextMenuItem)items[i];
					if (menuItem != null)
					{
						// create an appropriate BarItem for w32 control
						if (menuItem.MenuItems.Count > 0)
						{
							item = new BarSubItem(popupMenu.Manager, menuItem.Text);
							(item as BarSubItem).Popup += new EventHandler(this.commandBar_Popup);
						}
						else
						{
							item = new BarCheckItem(popupMenu.Manager, menuItem.Checked);
							(item as BarCheckItem).Caption = menuItem.Text;
						}

						item.Enabled = menuItem.Enabled;
						item.Glyph = menuItem.Image;
						if (menuItem.Shortcut != Shortcut.None)
							item.ItemShortcut = new BarShortcut(menuItem.Shortcut);
						item.Tag = menuItem;

						// add it to popupMenu
						if (palm != null)
							palm.AddItem(item);
						else
							popupMenu.AddItem(item);

						// set BeginGroup and Visible
						item.Links[0].BeginGroup = menuItem.BeginGroup;
						item.Links[0].Visible = menuItem.Visible;

						if (menuItem.MenuItems.Count > 0)
						{
							// create copy of items collection because AddPopupMenuItems modifies existing one
							ContextMenuItem[] items2 = new ContextMenuItem[menuItem.MenuItems.Count];
							menuItem.MenuItems.CopyTo(items2, 0);
							AddPopupMenuItems(popupMenu, item as BarSubItem, items2);
						}
						else
							item.ItemClick += new ItemClickEventHandler(this.PopupMenuItem_Click);
					}
				}
			}
		}

		/// <summary>
		/// The command comes from the item's Tag, directly or through an ICommandBarControl. Its
		/// entry is sought first in the active context's table, unless that context is named
		/// Global, then in the Global table. Plain items get a BarShortcut or none; controls
		/// receive the entry itself.
		/// </summary>
		protected void UpdateShortcuts(IList links)
		{
			if (links.Count == 0)
				return;

			IShortcutScheme scheme = ServiceManager.CommandBars.ShortcutManager.ActiveScheme;
			string activeContext = ServiceManager.CommandBars.ShortcutManager.GetActiveContext().Name;
			IShortcutTable shortcutTable = null;
			if (activeContext != "Global" && scheme != null)
				shortcutTable = scheme.ShortcutTables[activeContext];
			IShortcutTable globalShortcutTable = scheme != null ? scheme.ShortcutTables["Global"] : null;

			IShortcutTableEntry shortcutEntry;
			ICommandBarControl cbcntrl;
			ICommand cmd;

			foreach (BarItemLink link in links)
			{
				cbcntrl = null;

				cmd = link.Item.Tag as ICommand;
				if (cmd == null)
				{
					cbcntrl = link.Item.Tag as ICommandBarControl;
					if (cbcntrl != null)
						cmd = cbcntrl.Command;
				}

				if (cmd != null)
				{
					shortcutEntry = null;
					if (shortcutTable != null)
						shortcutEntry = shortcutTable.FindEntry(cmd);
					if (shortcutEntry == null && globalShortcutTable != null)
						shortcutEntry = globalShortcutTable.FindEntry(cmd);

					if (cbcntrl == null)
					{
						if (shortcutEntry != null)
							link.Item.ItemShortcut = new BarShortcut((Keys)shortcutEntry.FirstKey, (Keys)shortcutEntry.SecondKey);
						else
							link.Item.ItemShortcut = null;
					}
					else
						cbcntrl.Shortcut = shortcutEntry;
				}
			}
		}

		protected void commandBar_Popup(object sender, EventArgs e)
		{
			if (sender is PopupMenu)
			{
				BarItemLinkCollection links = ((PopupMenu)sender).ItemLinks;
			}
			else
			{
				BarSubItem subItem = sender as BarSubItem;
				if(subItem != null)
				{
					BarItemLinkCollection links = subItem.ItemLinks;
				}
			}
		}

		/// <summary>
		/// Before a bar item's tooltip appears, refreshes its command's state and shortcut so the
		/// hint reflects them; the tooltip is suppressed when the command has no ToolTip.
		/// </summary>
		private void barItemLink_BeforeShow(object sender, ToolTipControllerShowEventArgs e)
		{
			BarItemLink link = barManager.SelectionInfo.ToolTipLink;
			if (link == null)
				return;
			ICommandBarControl cbcntrl = link.Item.Tag as ICommandBarControl;
			if (cbcntrl != null && cbcntrl.Command != null)
			{
				ArrayList arrayList = new ArrayList();
				arrayList.Add(link);
				ServiceManager.Commands.UpdateCommand(cbcntrl.Command);
				e.Show = (cbcntrl.Command.ToolTip != null);
				if (e.Show)
				{
					UpdateShortcuts(arrayList);
					e.ToolTip = link.DisplayHint;
				}
			}
		}

		/// <summary>
		/// GetAsyncKeyState sets the high bit, 0x8000, while the key is down.
		/// </summary>
		protected bool IsKeyPressed(int vkCode)
		{
			int state = UnsafeNativeMethods.GetAsyncKeyState(vkCode);
			return (state & 0x8000) != 0;
		}

		private void HandleClosedPopups(object sender, EventArgs e)
		{
			HidePopup();
		}

		protected virtual void SetupHooks()
		{
			// Hook type 13 is Win32's low-level keyboard hook, bound to this assembly's module
			// handle with thread id 0.
			pKeyboardHook = JallaRel.Common.UnsafeNativeMethods.SetWindowsHookEx(13, keyboardHook, (int)pThisModule, 0);
		}

		/// <summary>
		/// The CloseUp handler is detached before hiding so hiding cannot call back into this
		/// method; a second call finds nothing left to undo.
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
				JallaRel.Common.UnsafeNativeMethods.UnhookWindowsHookEx(pKeyboardHook);
				pKeyboardHook = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Acts only on nCode 0 while the current popup is visible; key code is read at offset 0
		/// and flags at offset 8, where bit 128 set means key up. Escape, F10 and Alt close the
		/// popup and are swallowed; Windows keys and F1 close it and pass to the next hook; every
		/// other key, Return included, is posted to NotifyKB and swallowed by returning -1.
		/// </summary>
		private int HookProcedure(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode == 0 && curPopupMenu != null && curPopupMenu.Visible)
			{
				int keyCode = Marshal.ReadInt32(lParam, 0);
				uint flags = (uint)Marshal.ReadInt32(lParam, 8);
				bool skip = false;
				bool needCloseMenu = false;

				Keys key = (Keys)keyCode;
				bool down = ((flags & 128) == 0);

				switch (key)
				{
					case Keys.Return:
						skip = false;
						needCloseMenu = false;
						break;

					case Keys.Escape:
					case Keys.Menu:
					case Keys.F10:
					case Keys.LMenu:
					case Keys.RMenu:
						skip = true;
						needCloseMenu = false;
						break;

					case Keys.LWin:
					case Keys.RWin:
					case Keys.F1:
						skip = true;
						needCloseMenu = true;
						break;
				}

				if (!skip)
				{
					// The key reaches the popup asynchronously through the control registered as
					// MarshalControl, after the hook has returned.
					Control ctrl = (Control)ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.MarshalControl];
					ctrl.BeginInvoke(new KBEventHandler(NotifyKB), new object[] { key, down });
				}

				if (skip)
					HidePopup();

				if (!needCloseMenu) return -1;
			}

			return JallaRel.Common.UnsafeNativeMethods.CallNextHookEx(pKeyboardHook, nCode, wParam, lParam);
		}

		/// <summary>
		/// Re-checks the popup, which may have closed since the hook posted this call, then feeds
		/// the key to its active bar control as down or up.
		/// </summary>
		private void NotifyKB(Keys key, bool down)
		{
			if (curPopupMenu != null && curPopupMenu.Visible)
			{
				KeyEventArgs e = new KeyEventArgs(key);
			
				if (down)
					curPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyDown(e);
				else
					curPopupMenu.Manager.SelectionInfo.ActiveBarControl.ProcessKeyUp(e);
			}
		}

		/// <summary>
		/// Records in ignoreMouseKeyUp whether the right or left mouse button (virtual keys 2 and
		/// 1) was held as the popup opened, then makes the popup current, ties its CloseUp to
		/// HidePopup and installs the hook.
		/// </summary>
		protected virtual void OnShowPopupMenu(object sender, EventArgs e)
		{
			if (sender is PopupMenu)
			{
				if (IsKeyPressed(2) || IsKeyPressed(1))
					ignoreMouseKeyUp = true;
				this.curPopupMenu = (PopupMenu)sender;
				this.curPopupMenu.CloseUp += this.onPopupClosed;
				SetupHooks();
			}
		}
	}
}
