/*
 * Represents one command entry in a BdsMenuBar. Its enabled, visible, checked and caption values
 * are cached in fields, so they can be set before any native menu item exists, and the getters
 * refresh the cache from the native item when there is one. Recreate drops any native item, builds
 * a new one through BdsMenuBar.AddMenuItem and reapplies the cached values. RemoveMenuItem drops
 * the native item and, when disposing, also detaches the control from its command.
 */
namespace JallaRel.DbTools.Bds
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Borland.Studio.ToolsAPI;

	using JallaRel.DbTools.Utils;

	internal class BdsMenuControl : ICommandBarControl, IDisposable, IBdsToolBarControlEvents
	{
		public BdsMenuControl(BdsMenuBar parentMenu)
		{
			this.parent = parentMenu;
		}

		public ICommandBar ParentBar
		{
			get { return this.parent; }
		}

		public void Dispose()
		{
			this.parent	= null;
			this.menuItem = null;
			this.command = null;
			this.shortcut = null;
			this.name = null;
			this.caption = null;
		
			GC.SuppressFinalize(this);
		}

		internal string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		internal string Path
		{
			// The parent's path, a backslash and this control's name.
			get { return this.parent.Path + '\\' + this.Name; }
		}

		public bool BeginGroup
		{
			get
			{
				if (this.menuItem != null)
					return this.menuItem.BeginGroup;
				return false;
			}
			set
			{
				if (this.menuItem != null)
					this.menuItem.BeginGroup = value;
			}
		}

		public string Caption
		{
			get
			{
				if (this.menuItem != null)
					this.caption = this.menuItem.Caption;
				return this.caption;
			}
			set
			{
				this.caption = value;
				this.UpdateMenuCaption();
			}
		}

		public bool Checked
		{
			get
			{
				if (this.menuItem != null)
					this.isChecked = this.menuItem.Checked;
				return this.isChecked;
			}
			set
			{
				this.isChecked = value;
				if (this.menuItem != null)
					this.menuItem.Checked = this.isChecked;
			}
		}

		public ICommand Command
		{
			get { return this.command; }
			set { this.command = value; }
		}

		public bool Enabled
		{
			get
			{
				if (this.menuItem != null)
					this.isEnabled = this.menuItem.Enabled;
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
				if (this.menuItem != null)
					this.menuItem.Enabled = this.isEnabled;
			}
		}

		public int Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		public IShortcutTableEntry Shortcut
		{
			get { return this.shortcut; }
			set { this.shortcut = value; }
		}

		public string ToolTip
		{
			get
			{
				// Tool tips do not apply here: reads return an empty string and writes are
				// ignored.
				return String.Empty;
			}
			set
			{			
			}
		}

		public CommandBarControlType Type
		{
			get
			{
				return CommandBarControlType.Button;
			}
		}

		public bool Visible
		{
			get
			{
				if (this.menuItem != null)
					this.isVisible = this.menuItem.Visible;
				return this.isVisible;
			}
			set
			{
				this.isVisible = value;
				if (this.menuItem != null)
					this.menuItem.Visible = this.isVisible;
			}
		}

	// internal

		internal virtual void Recreate()
		{
			// Passing false keeps the command and the cached values, which are applied to the new
			// item below.
			this.RemoveMenuItem(false);

			// Nothing is built while the parent menu has no native item. The parent's Create later
			// calls Recreate through RecreateAll.
			if (this.parent.NativeMenuItem == null)
				return;

			IBdsMenuBarService menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
			if (menuService == null)
				return;

			IntPtr bitmap = IntPtr.Zero;
			// A command with an image id of zero or more gets that image passed as a GDI bitmap
			// handle.
			if ((this.command != null) && (this.command.ImageId >= 0))
				bitmap = ((Bitmap)ServiceManager.ImageRepository.GetImage(this.command.ImageId)).GetHbitmap();

			this.menuItem = BdsMenuBar.AddMenuItem(menuService, this.parent, this.position, this.name, this.caption, bitmap);

			// Assigning the cached values again pushes them onto the new item, and the Caption
			// setter also applies the shortcut.
			this.Caption = this.caption;
			this.Enabled = this.isEnabled;
			this.Visible = this.isVisible;

			this.menuItem.RegisterEvents(this);
		}
		/// <param name="disposing">
		/// True if the object is to be disposed.
		/// False if the object is to be released.
		/// </param>
		internal void RemoveMenuItem(bool disposing)
		{
			if (this.menuItem != null)
			{
					// Here we release the menu item.
				this.menuItem.RegisterEvents(null);

				IBdsMenuBarService menuService;
				menuService = (ServiceManager.CommandBars as BdsCommandBarService).MenuBarService;
				// The native item is removed from the menu service by this control's name.
				menuService.RemoveMenuItem(this.name);

				this.menuItem = null;
			}
			if (disposing)
			{
				// When disposing, the control is taken out of its command's table before the
				// object is disposed.
				if (this.command != null)
				{
					((Command)this.command).OnControlRemoved(this);
				}
				
				this.command = null;
					// Here we destroy the object
				this.Dispose();
			}
		}

		private void UpdateMenuCaption()
		{
			if (this.menuItem != null)
			{
				string newCaption = this.caption;

				// Only a single-chord shortcut is shown. The low byte of the key is kept, and the
				// Shift, Ctrl and Alt bits become 0x2000, 0x4000 and 0x8000. For example, Ctrl+S,
				// whose key byte is 0x53, gives 0x4053. A two-key shortcut, or no shortcut, clears
				// it to 0.
				if ((this.shortcut != null) && (this.shortcut.SecondKey == 0))
				{
					int modifiers = (int)this.shortcut.FirstKey & 0xFF;
					if ((this.shortcut.FirstKey & (System.Windows.Forms.Shortcut)Keys.Shift) != 0)
						modifiers |= 0x2000;
					if ((this.shortcut.FirstKey & (System.Windows.Forms.Shortcut)Keys.Control) != 0)
						modifiers |= 0x4000;
					if ((this.shortcut.FirstKey & (System.Windows.Forms.Shortcut)Keys.Alt) != 0)
						modifiers |= 0x8000;

					this.menuItem.Shortcut = modifiers;
				}
				else
					this.menuItem.Shortcut = 0;
				
				this.menuItem.Caption = newCaption;
			}
		}

	// IBdsToolBarControlEvents implementation

		public void OnExecute()
		{
			if (this.command != null)
			{
				try
				{
					// Runs the command through the command service. Exceptions are reported, not
					// thrown.
					ServiceManager.Commands.InvokeCommand(this.command);
				}
				catch(Exception e)
				{
					ServiceManager.HandleException(this, e);
				}
			}
		}

		public void OnChange()
		{
		}

		public void OnUpdate()
		{

			if (this.command != null)
			{
				try
				{					
					// Refreshes the command's state and re-reads its shortcut, then rewrites the
					// caption so the shortcut shown stays current.
					ServiceManager.Commands.UpdateCommand(command);
					this.Shortcut = CommandBarService.GetCommandShortcut(this.command);					
					this.UpdateMenuCaption();				
				}
				catch(Exception e)
				{
					ServiceManager.HandleException(this, e);
				}
			}

		}

		private bool isEnabled = false;
		private bool isVisible = true;
		private bool isChecked = false;
		private int position = -1;
		private string name = String.Empty;
		private string caption = String.Empty;

		private BdsMenuBar parent = null;
		private IBdsMenuItem menuItem = null;

		private ICommand command = null;
		private IShortcutTableEntry shortcut = null;
	}
}
