/*
 * Wraps one IDE menu, either found by name or added by the add-in. Its entries are plain command
 * items (BdsMenuControl) and sub-menus (BdsMenuBar), kept in a position-ordered barItems
 * collection. Create makes the native item, then RecreateAll rebuilds each child's native item.
 * AddMenuItem, which BdsMenuControl also uses, turns a position into a place in the native menu:
 * an item goes after its previous sibling, and a new group starts when the hundreds of its
 * position change. Delete tears down the children and the native item and takes the bar out of the
 * command bar service.
 */
namespace JallaRel.DbTools.Bds
{
	using System;
	using Borland.Studio.ToolsAPI;
	using JallaRel.DbTools.Utils;
	using Tracer = JallaRel.DbTools.Utils.Tracer;

	internal class BdsMenuBar : BdsCommandBar, IDisposable, IBdsToolBarControlEvents
	{
		public BdsMenuBar(string parent, int position, 
			ICommand command, string name, string displayName)
			: base(name, displayName)

		{
			this.parent = parent;
			this.position = position;
			this.command = command;

			// Visibility starts true and follows the command when one is given. Create later
			// applies it to the native item.
			this.visible = true;
			if (command != null)
				this.visible = command.Visible;

			// If the parent name matches a registered menu bar, this bar takes that menu's full
			// path as its parent and becomes its sub-menu, and AddSubMenu creates it. Otherwise it
			// is created at once against the parent name as given.
			BdsMenuBar parentMenu = ServiceManager.CommandBars[parent] as BdsMenuBar;
			if (parentMenu != null)
			{
				this.parent = parentMenu.Path;
				parentMenu.AddSubMenu(this);
			}
			else
				this.Create();
		}

		public void Dispose()
		{
			this.menuItem = null;
			this.command = null;
			this.parent = null;
			this.barItems = null;
		
			GC.SuppressFinalize(this);
		}

		public bool BeginGroup
		{
			get
			{
				if (menuItem != null)
					return menuItem.BeginGroup;
				return false;
			}
			set
			{
				if (menuItem != null)
					menuItem.BeginGroup = value;
			}
		}

		public IBdsMenuItem NativeMenuItem
		{
			get { return this.menuItem; }
		}

		internal string Path
		{
			get 
			{
				// Joins the parent path and the name with a backslash, so parent "Tools" and name
				// "Db" give "Tools\Db". With an empty parent only the name is returned.
				string path = "";
				if (!MiscUtils.IsEmpty(this.parent))
					path = this.parent +  '\\';
				return path + name; 
			}
		}

		public override CommandBarType Type
		{
			get{ return CommandBarType.Menu; }
		}

		public override bool Visible
		{
			get
			{
				if (this.menuItem != null)
					this.visible = this.menuItem.Visible;
				return this.visible;
			}
			set
			{
				this.visible = value;
				if (this.menuItem != null)
				{
					this.menuItem.Visible = this.visible;
					if (this.visible)
					{
# region hack to update car #34737
						IBdsMenuBarService menuService;
						menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
						if(menuService != null)
						{
							// After this menu is shown, the HelpMenu item, if the menu service
							// finds it, is hidden and then shown again.
							IBdsMenuItem helpItem = menuService.GetMenuItem("HelpMenu");
							if(helpItem != null)
							{
								helpItem.Visible = false;
								helpItem.Visible = true;
							}
						}
#endregion
					}
				}
			}
		}

		public override void Create()
		{
			// Calling Create again on a created bar does nothing.
			if (this.menuItem != null)
				return;

			IBdsMenuBarService menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
			if (menuService == null)
				return;

			// A menu item the IDE already has under this name is reused and marked shared. Delete
			// then neither removes it nor purges its children.
			this.menuItem = menuService.GetMenuItem(this.name);
			if (this.menuItem != null)
				this.shared = true;
			else
			{
				// A new item is added hidden and with its events bound to this bar. It is shown
				// only by the Visible assignment below, after its children have been rebuilt.
				this.menuItem = BdsMenuBar.AddMenuItem(menuService, this.parent,  this.position , this.name, this.displayName, IntPtr.Zero);
				if (this.menuItem != null)
				{
					this.menuItem.Enabled = true;
					this.menuItem.Visible = false;
					this.menuItem.RegisterEvents(this);
				}
			}

			this.RecreateAll();
			this.Visible = this.visible;
		}

		public override void Delete()
		{
			this.DeleteAll(true);

			if (this.menuItem != null)
			{
				this.menuItem.RegisterEvents(null);
				if (!this.shared)
				{
					IBdsMenuBarService menuService;
					menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
					menuService.RemoveMenuItem(this.name);
				}
				
				this.menuItem = null;
			}

			System.Collections.IList list;
			list = (System.Collections.IList)ServiceManager.CommandBars;
			// Also takes the bar out of the service's list, which the service's Remove relies on.
			if (list.Contains(this))
				list.Remove(this);

			this.Dispose();
		}

		public static IBdsMenuItem AddMenuItem(IBdsMenuBarService menuService, 
			object parent, int position, string name, string displayName, IntPtr bitmap)
		{
			// Returns null, with nothing added, when there is no menu service, or further on when
			// no native parent item can be found.
			if (menuService == null)
				return null;

			string newPath = "";
			string sparent;
			IBdsMenuItem parentMenuItem;

			BdsMenuBar md = parent as BdsMenuBar;
			if (md != null)
			{
				sparent = md.Path;
				newPath = md.Name;
				parentMenuItem = md.NativeMenuItem;
			}
			else
			{
				sparent = parent as string;
				parentMenuItem = menuService.GetMenuItem(sparent);
			}

			int lastPos = -1;
			if (sparent != null)
				lastPos = sparent.LastIndexOf('\\');
			// newPath becomes the last segment of the parent path, which is the parent's own name:
			// "Tools\Db" gives "Db", and a path with no backslash is used whole.
			if (lastPos < 0)
				newPath = sparent;
			else
				newPath = sparent.Substring(lastPos + 1);

			BdsBarItemCollection barItems = null;
			// A string parent is matched to a registered menu bar by that last segment, which
			// supplies its native item and its sibling collection.
			if (md == null)
				md = ServiceManager.CommandBars[newPath] as BdsMenuBar;
			if (md != null)
			{
				parentMenuItem = md.NativeMenuItem;
				barItems = md.barItems;
			}
			if (parentMenuItem == null)
				return null;

			IBdsMenuItem menuItem = null;
			// Without a sibling collection, the item is inserted directly under the parent path at
			// index position / 10, so position 250 gives index 25.
			if (barItems == null)
			{
				string toppath = ""; // or null menu service may return NullPointerException
				if (toppath != null)
					toppath += sparent;
				menuItem = menuService.InsertMenuItem(toppath, position / 10, name, displayName, bitmap);
			}
			else
			{
					// Determine position in parents sub menu items
				OTAMenuItemLocation Location = OTAMenuItemLocation.otamlChild;
				bool BeginGroup = false;

				int grp = position / 100;
				BdsBarItem item = barItems.GetPrevItem(name);
				// Positions are grouped by hundreds, so position 250 is group 2. A separator
				// starts above it when there is no previous sibling, or when the previous one is
				// in another group, for example at 180 (group 1).
				BeginGroup = item == null || (grp != item.Position / 100);

				BdsBarItem nextItem = barItems.GetNextItem(name);
				// If the next sibling started a group that this item now joins, the separator
				// moves up onto this item, so the group keeps one separator at its top.
				if (nextItem != null && nextItem.BeginGroup && grp == nextItem.Position / 100)
				{
					BeginGroup = true;
					nextItem.BeginGroup = false;
				}


				try
				{
					if (item != null)
						Tracer.WriteLine(String.Format("Try to add new menu item \"{0}\" ({1}) after  \"{2}\"...", 
							name, displayName, item.Name));
					else
						Tracer.WriteLine(String.Format("Try to add new menu item \"{0}\" ({1}) to the  \"{2}\"...", 
							name, displayName, newPath));

					string para = "";
					if (sparent != null)
						para = sparent;
					// The item is added after its previous sibling, addressed as the parent path
					// plus that sibling's name. Otherwise, or when that name equals the parent's
					// own name, it is added as a child of the parent.
					if (item != null && item.Name != newPath)
					{
						Location = OTAMenuItemLocation.otamlAfter;
						if (para != "")
							para += '\\';
						para += item.Name;
					}

					menuItem = menuService.AddMenuItem((para == "") ? null : para, (int)Location, 
						name, displayName, bitmap);

					menuItem.BeginGroup = BeginGroup;
				}
				catch
				{
					Tracer.WriteLine("failed!!!");
					throw;
				}

			}
			return menuItem;
		}

		private void RecreateAll()
		{
			if (this.menuItem == null)
				return;

			IBdsMenuBarService menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
			if (menuService == null)
				return;

			// Children are rebuilt in collection order, and AddMenuItem places each one after its
			// previous sibling in that collection.
			for (int i = 0; i < this.barItems.Count; ++i)
			{
				object control = this.barItems[i].Control;
				if (control is BdsMenuControl)
					(control as BdsMenuControl).Recreate();
				else if (control is BdsMenuBar)
					(control as BdsMenuBar).Create();
			}
		}

		private void DeleteAll(bool disposing)
		{
			for (int i = this.barItems.Count - 1; i >= 0; i--)
			{
				object item = this.barItems[i].Control;
				if (item is BdsMenuControl)
					(item as BdsMenuControl).RemoveMenuItem(disposing);
			}

			if (!this.shared && (this.menuItem != null))
			{
				IBdsMenuItem Simple;
				IBdsMenuBarService menuService;
				menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
				// For an item this bar owns, every remaining native child is also removed. The
				// loop counts down so that indexes not yet visited stay valid as children go.
				for (int i = this.menuItem.ChildCount - 1; i >= 0; --i)
				{
					Simple = this.menuItem.ChildMenuItem(i);
					menuService.RemoveMenuItem(Simple.Name);
				}
			}

			if (disposing)
				this.barItems.Clear();
		}
		
		public override object AddControl(ICommand command, CommandBarControlType type, int position)
		{
			if (type != CommandBarControlType.Button)
				throw new ArgumentException("Only CommandBarControlType.Button is allowed!", "type");
            
			BdsMenuControl control = new BdsMenuControl(this);
				
			// The control name is the bar name, an underscore and the command name, and it is also
			// the key passed to InsertBarItem.
			control.Name = this.Name + "_" + command.Name;

			int newpos = this.barItems.InsertBarItem(control, position, control.Name);
			control.Command = command;
			// The stored position is read back through the returned index, and the control keeps
			// it for AddMenuItem.
			control.Position = this.barItems[newpos].Position;

			// State is copied from the command before Recreate builds the native item, so Recreate
			// applies it.
			this.UpdateControlState(control, command);

			control.Recreate();

			// Registers the control in the command's table so Command.OnRemove can later take it
			// off this bar. This requires the command to be a Command.
			if (command != null)
				((Command)command).OnControlAdded(this, control);

			return control;
		}

		public void AddSubMenu(BdsMenuBar menu)
		{
			this.barItems.InsertBarItem(menu, menu.position, menu.name);
			menu.Create();
		}

		public override void RemoveControl(object control)
		{
			// Only a control found and removed from barItems is torn down. Command items lose
			// their native entry and are disposed, and sub-menus are deleted.
			if (this.barItems.RemoveControl(control))
			{
				if (control is BdsMenuControl)
					(control as BdsMenuControl).RemoveMenuItem(true);
				else if (control is BdsMenuBar)
					(control as BdsMenuBar).Delete();
			}
		}

		public override void UpdateControlState(object control, ICommand command)
		{
			BdsMenuControl c = control as BdsMenuControl;
			if ((c != null) && (command != null))
			{
				c.Enabled = command.Enabled;
				c.Visible = command.Visible;
				c.Checked = command.Checked;
				c.Caption = command.Text;
				c.ToolTip = command.ToolTip;
			}
		}






		// IBdsToolBarControlEvents implementation
		public void OnExecute()
		{


			try
			{
				// When the native item fires, each child's OnUpdate refreshes its state, shortcut
				// and caption before OnPopup runs. Errors are reported, not thrown.
				for(int i = 0; i < this.barItems.Count; i++)
				{
					if (this.barItems[i].Control is IBdsToolBarControlEvents)
						(this.barItems[i].Control as IBdsToolBarControlEvents).OnUpdate();
				}

				this.OnPopup();
			}
			catch(Exception e)
			{
				ServiceManager.HandleException(this, e);
			}

		}

		public void OnChange()
		{
		}

		public void OnUpdate()
		{

			if ((this.command != null) && (this.menuItem != null))
			{
				try
				{
					// Command state is copied to the native item only when UpdateCommand reports
					// Default.
					if (ServiceManager.Commands.UpdateCommand(command) == CommandStatus.Default)
					{
						this.menuItem.Enabled = command.Enabled;
						this.menuItem.Visible = command.Visible;
					}
				}
				catch(Exception e)
				{
					ServiceManager.HandleException(this, e);
				}
			}
		}

		private bool shared = false;

		private IBdsMenuItem menuItem = null;

		private ICommand command = null;
		private int position = -1;
		private string parent = String.Empty;
	}
}
