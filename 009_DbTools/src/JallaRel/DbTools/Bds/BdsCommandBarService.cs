/*
 * Keeps the IDE command bars for the add-in. It builds menu, toolbar or popup bar objects on
 * request and holds them in its list, and a timer refreshes the commands shown on them. Bars may
 * be added before Initialize runs. Initialize then fetches the IDE toolbar and menu services,
 * restores toolbar positions and creates every listed BdsCommandBar. Unload stops the timer and
 * drops the list and both services.
 */
namespace JallaRel.DbTools.Bds
{
	using System;
	using System.Windows.Forms;
	
	using DevExpress.XtraBars;

	using JallaRel.DbTools.Utils;

	internal class BdsCommandBarService : IdeCommandBarService
	{
		public BdsCommandBarService() :
			base()
		{
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Tick += new EventHandler(OnTimer);
			// The timer only ticks once Initialize enables it, and each tick calls UpdateCommands.
			this.timer.Interval = 281;
		}

		internal void Initialize()
		{
			this.timer.Enabled = true;
			this.timer.Start();
			
			// menuBarService is assigned before the Create loop below because BdsMenuBar.Create
			// returns without doing anything while the menu service is null. Menu bars built
			// before Initialize therefore get their native items in this loop.
			IBdsServices bdsServices = (IBdsServices)ServiceManager.Globals[BdsConfigRes.BdsServices];
			this.barService = bdsServices.BdsToolBarService;
			this.menuBarService = bdsServices.BdsMenuBarService;

				// Load toolbar settings
			this.barService.LoadToolBarsPositions();

				// Initialize all created bars
			foreach(ICommandBar item in this.InnerList)
			{
				if (item is BdsCommandBar)
				{
					try
					{
						(item as BdsCommandBar).Create();
					}
					catch(ApplicationException e) 
					{
						// A bar that fails is reported and skipped, and the remaining bars are
						// still created.
						ServiceManager.HandleException(this, e);
					}
				}
			}
		}

		internal IBdsToolBarService ToolBarService
		{
			get { return this.barService; }
		}

		internal IBdsMenuBarService MenuBarService
		{
			get { return this.menuBarService; }
		}

		private ICommandBar CreateCommandBar(CommandBarType type, string parentName, int position,
			ICommand command, string name, string displayName)
		{
			ICommandBar item = null;

			// An unlisted type leaves item null, so nothing is stored and null is returned.
			switch(type)
			{
				case CommandBarType.Menu:
					item = new BdsMenuBar(parentName, position, command, name, displayName);
					break;

				case CommandBarType.Toolbar:
					item = new BdsToolBar(name, displayName);
					break;

				case CommandBarType.PopupMenu:
					item = new PopupCommandBar((BarManager)ServiceManager.Globals[ConfigRes.BarManager], name);
					break;
			}
			
			if (item != null)
				this.List.Add(item);

			return item;
		}

		protected override void OnShowPopupMenu(object sender, EventArgs e)
		{
			if (sender is PopupMenu)
			{
					// Update command shortcuts in popup menu items
				this.UpdateShortcuts(((PopupMenu)sender).ItemLinks);
			}

			base.OnShowPopupMenu (sender, e);
		}

		public override ICommandBar Add(CommandBarType type, string name, string displayName)
		{
			return this.CreateCommandBar(type, string.Empty, -1, null, name, displayName);
		}

		public override ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position)
		{
			// The command must not be null, because its Name and Text become the bar's name and
			// caption.
			return this.CreateCommandBar(type, parentName, position, 
				command, command.Name, command.Text);
		}

		public override ICommandBar Add(CommandBarType type, string parentName, 
			string name, string displayName, int position)
		{
			return this.CreateCommandBar(type, parentName, position, null, name, displayName);
		}

		public override void Remove(ICommandBar commandBar)
		{
			// Nothing is removed from the list here. The bar's Delete is relied on for that, as
			// BdsMenuBar.Delete does by removing itself.
			commandBar.Delete();
		}

		public override void Unload()
		{
			if (this.timer != null)
			{
				this.timer.Stop();
				this.timer = null;
			}

			// The bars are cleared from the list without Delete being called on them.
			this.InnerList.Clear();
			this.barService = null;
			this.menuBarService = null;

			GC.SuppressFinalize(this);
		}

		private void OnTimer(object sender, EventArgs e)
		{
			// Refreshes the state of the commands shown on the bars.
			this.UpdateCommands();
		}
		//
		// Private Fields:
		//
		private System.Windows.Forms.Timer	timer;
		private IBdsToolBarService barService;
		private IBdsMenuBarService menuBarService;
	}
}
