/*
 * Builds the application's command bars on a DevExpress BarManager and keeps their controls
 * refreshed. Initialize looks up the IMainForm service; if it is found, the form's BarManager is
 * reused and Application.Idle is hooked so OnIdle can refresh bars, otherwise a standalone
 * BarManager is created and no idle hook exists. CreateCommandBar picks a bar class by
 * CommandBarType and registers it in List, while CreateCommandControl and
 * AttachCommandBarToControl add controls to bars and link popups to drop-down combos.
 * LayoutMenuBars arranges toolbars into dock rows below the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraBars;

using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class CommandBarBridge : CommandBarBase
{
	/// <summary>
	/// Limit for the elapsed time that OnIdle reads from MiscUtils.FinishTiming, in whatever unit
	/// that helper uses.
	/// </summary>
	private const double CommandUpdateTimeout = 0.3;

	private IMainForm _mainForm = null;
	/// <summary>
	/// Timing mark from MiscUtils.StartTiming, reset each time OnIdle runs an update.
	/// </summary>
	private long _ticks = 0;

	public CommandBarBridge()
	{
	}

	public override void Unload()
	{
		// Matches Initialize, which subscribes OnIdle only when the main form service was found.
		if (_mainForm != null)
			Application.Idle -= new EventHandler(OnIdle);
		base.Unload();
	}

	internal void LayoutMenuBars()
	{
		// Layout is suspended so that all the dock changes below take effect in a single pass at
		// ResumeLayout.
		_barManager.Form.SuspendLayout();

		// The main menu takes row 0, so toolbar rows start at 1.
		_barManager.MainMenu.DockRow = 0;
		_barManager.MainMenu.ApplyDockRowCol();

		ArrayList toolbars = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			DockableCommandBar toolbar = this[i] as DockableCommandBar;
			if (toolbar != null)
			{
				toolbar.Visibility = Visibility.Visible;
				toolbar.Visible = true;
				toolbars.Add(toolbar);
			}
		}

		// Bars are sorted first because rows are assigned by walking consecutive bars and checking
		// whether their group has changed.
		toolbars.Sort(new DockOrderComparer());

		int row = 0;
		int col = 0;
		int group = -1;

		foreach (DockableCommandBar toolbar in toolbars)
		{
			// Hundreds of Position select the group: positions 150 and 180 give group 2 and share
			// a row, and 230 gives group 3 and starts the next row with col reset to 0.
			int barGroup = toolbar.Position / 100 + 1;
			if (barGroup != group)
			{
				group = barGroup;
				row++;
				col = 0;
			}

			Bar nativeBar = (Bar)toolbar.NativeItem;
			nativeBar.DockRow = row;
			nativeBar.DockCol = col++;
			nativeBar.Offset = 0;
			nativeBar.DockStyle = BarDockStyle.Top;
			nativeBar.ApplyDockRowCol();
		}

		// A bar stays visible if it reports a visible toolbar or if any toolbar set in CommandBars
		// contains it; otherwise it is hidden.
		foreach (DockableCommandBar bar in toolbars)
		{
			bool hasVisibleToolbar = bar.HasVisibleToolbar;
			
			if(!hasVisibleToolbar)
			{
				foreach (IToolbarSet toolbarSet in CommandBars)
				{
					if (!((CommandBarCollection)toolbarSet.CommandBars).Contains(bar))
						continue;

					hasVisibleToolbar = true;
					break;
				}
			}

			bar.Visible = hasVisibleToolbar;
		}

		_barManager.Form.ResumeLayout();
	}

	protected override void Initialize()
	{
		base.Initialize();

		_mainForm = ServiceManager.GetService(typeof(IMainForm)) as IMainForm;
		if (_mainForm != null)
		{
			_barManager = (BarManager)_mainForm.BarManager;
			Application.Idle += new EventHandler(OnIdle);
		}
		else
			_barManager = new BarManager();
	}

	protected override ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, ICommand command, string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible)
	{
		ICommandBar newBar = null;

		try
		{
		switch (type)
		{
			case CommandBarType.Toolbar:
				newBar = new DockableCommandBar(_barManager, name, displayName, position, id, defaultVisible);
				break;
			case CommandBarType.Menu:
				if (string.IsNullOrEmpty(parentName))
					newBar = new RootMenuBar(_barManager, name, displayName, id);
				else
					newBar = new SubMenuBar(_barManager, this[parentName], name, displayName, position, command, id);

				// Only menus get defaultVisible here; toolbars receive it through their
				// constructor.
				newBar.Visible = defaultVisible;

				break;
			case CommandBarType.PopupMenu:
				newBar = new PopupCommandBar(_barManager, name, id);
				break;
			case CommandBarType.ListBox:
				newBar = new PopupListContainer(_barManager, name, id, command as IListCommand);
				break;
		}

		// If construction throws OperationAbortedException, this Add is skipped, the exception is
		// swallowed, and whatever newBar held at that point is returned.
		List.Add(newBar);
		}
		catch (OperationAbortedException)
		{
		}
		return newBar;
	}

	protected override ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar)
	{
		// An explicit parent wins; otherwise the bar is looked up by name, and if neither yields a
		// bar no control is created.
		if (parentBar == null)
			parentBar = this[commandBarName];

		if (parentBar == null)
			return null;

		ICommandBarControl control = parentBar.AddControl(command, type, position);

		// Width and caption visibility apply only to combo box controls.
		if (control is ICommandBarComboBox)
		{
			((ICommandBarComboBox)control).Width = width;
			((ICommandBarComboBox)control).CaptionVisible = showCaption;
		}

		return control;
	}
	protected override void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl)
	{
		// The popup is attached only for drop-down combo controls implemented by ButtonCommandItem
		// paired with a PopupCommandBar or PopupListContainer; any other pairing is left alone.
		if ((commandControl.Type == CommandBarControlType.DropDownCombo || commandControl.Type == CommandBarControlType.MRUDropDownCombo)
			&& (commandBar.Type == CommandBarType.PopupMenu || commandBar.Type == CommandBarType.ListBox)
			&& commandControl is ButtonCommandItem && (commandBar is PopupCommandBar || commandBar is PopupListContainer))
		{
			((ButtonCommandItem)commandControl).AttachBar(commandBar);
		}
	}

	public override void UpdateControls()
	{
		// Nothing is refreshed until the command service is loaded.
		if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
			return;

		for (int i = InnerList.Count - 1; i >= 0; i--)
		{
			ICommandBarHost bar = (ICommandBarHost)InnerList[i];

			// update only visible command bars
			if (!bar.Visible)
				continue;

			// only toolbars and the main menu toolbar are updated here
			if (bar.Type == CommandBarType.Toolbar ||
				(bar.Type == CommandBarType.Menu && bar.Name == "CRMainMenu"))
			{
				bar.UpdateControls();
			}
		}
	}

	private void OnIdle(object sender, EventArgs e)
	{
		try
		{
			// Updates run only while the main window is enabled and the timeout has elapsed; the
			// mark is restarted before updating, so idle bursts refresh at most once per interval.
			if (UnsafeNativeMethods.IsWindowEnabled(_mainForm.Handle) && MiscUtils.FinishTiming(_ticks) > CommandUpdateTimeout)
			{
				_ticks = MiscUtils.StartTiming();
				UpdateControls();
			}
		}
		catch (System.Exception exception)
		{
			// Exceptions go to the service manager instead of escaping the Idle event.
			ServiceManager.HandleException(this, exception);
		}
	}
}
