/*
 * Tracks a named set of command bars and switches their visibility when IsActive is set on or off.
 * Activate and Deactivate call ExistsInActive, which scans every context the command service
 * reports as active, so a bar shared with another active context is left showing. Both bar lists
 * are created on first access.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace JallaRel.DbTools
{
	internal class CommandBarContext: ICommandBarContext
	{
		private string name;
		private string id;
		private CommandBarCollection customCommandBars;
		private CommandBarCollection toolsBarsLayout;
		private CommandBarContextCollection collection;
		private bool isActive = false;

		public CommandBarContext(string name, CommandBarContextCollection collection)
		{
			this.name = name;
			this.collection = collection;
			this.id = Guid.Empty.ToString("D");
		}

		public CommandBarContextCollection Collection
		{
			get 
			{
				return collection;
			}
		}

		/// <summary>
		/// Visible bars not held by another active context are pinned with Visibility.Always, and
		/// hidden bars not marked Never are shown again. isActive is set only after the loop, so
		/// this context is not yet among the active ones ExistsInActive scans.
		/// </summary>
		protected virtual void Activate()
		{
			if (isActive)
				return;
			for (int i = 0; i < CommandBars.Count; i++)
			{
				ICommandBar cmdBar = CommandBars[i];
				if (cmdBar.Visible)
				{
					// command bar visible in non-active context
					if (!ExistsInActive(cmdBar))
						cmdBar.Visibility = Visibility.Always;
				}
				else if (cmdBar.Visibility != Visibility.Never)
				{
					// problems with hidden cmd bars
					CommandBars[i].Visible = true;
				}
			}
			isActive = true;
		}

		protected virtual void Deactivate()
		{
			if (!isActive)
				return;
			// Cleared before the loop so ExistsInActive sees only the other active contexts; a
			// visible bar that is neither Always nor in one of them is hidden, and a hidden bar is
			// marked Never.
			isActive = false;
			foreach (ICommandBar cmdBar in CommandBars)
			{
				if (cmdBar.Visible)
				{
					// command bar visible in context
					if (cmdBar.Visibility != Visibility.Always && !ExistsInActive(cmdBar))
						cmdBar.Visible = false;
				}
				else
					cmdBar.Visibility = Visibility.Never;
			}
		}

		public ICommandBarCollection CommandBars
		{
			get
			{
				if (customCommandBars == null)
					customCommandBars = new CommandBarCollection();
				return customCommandBars;
			}
		}

		public virtual string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public virtual bool IsActive
		{
			get
			{
				return isActive;
			}
			set
			{
				if (value)
					Activate();
				else
					Deactivate();
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public ICommandBarCollection ToolsBarsLayout
		{
			get
			{
				if (toolsBarsLayout == null)
					toolsBarsLayout = new CommandBarCollection();
				return toolsBarsLayout;
			}
		}

		/// <summary>
		/// Compares bars by reference across the bars of every active context and stops at the
		/// first match.
		/// </summary>
		public virtual bool ExistsInActive(ICommandBar cmdBar)
		{
			bool exists = false;
			ICommandBarContextCollection activeContexts = ServiceManager.Commands.ActiveContexts;
			foreach (CommandBarContext activeContext in activeContexts)
			{
				foreach (ICommandBar activeCmdBar in activeContext.CommandBars)
				{
					if (activeCmdBar == cmdBar)
					{
						exists = true;
						break;
					}
				}
				if (exists)
					break;
			}
			return exists;
		}
	}
}
