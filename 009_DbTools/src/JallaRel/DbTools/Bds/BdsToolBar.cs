/*
 * Wraps one native toolbar and keeps its controls in barItems, so the native bar can be emptied
 * and rebuilt from that list at any time. Create gets a native bar from the command bar service's
 * toolbar service. RecreateControls then re-adds each control in list order, with a separator
 * wherever the hundreds of Position change. AddControl and RemoveControl edit the list, then
 * rebuild the bar or append to it. Delete removes the controls, the native bar and this bar's
 * entry in the service's list, in that order.
 */
using System;

namespace JallaRel.DbTools.Bds
{
	internal class BdsToolBar: BdsCommandBar, IDisposable
	{
		#region Private-члены

		/// <summary>
		/// Native bar; null before Create finds a toolbar service and after Delete, and the members
		/// here check for that.
		/// </summary>
		private IBdsToolBar _bdsToolBar;

		#endregion

		#region Методы

		public BdsToolBar(string name, string displayName): base(name, displayName)
		{
			Create();
		}
		
		#endregion

		#region Interface IDisposable

		public void Dispose()
		{
			_bdsToolBar = null;
			barItems = null;
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Свойства

		public IBdsToolBar NativeBar
		{
			get { return _bdsToolBar; }
		}		
		
		#endregion

		#region Раздел NativeBdsToolBar

		/// <summary>
		/// Rebuilds the native bar from barItems. The group is Position / 100, so positions 105,
		/// 130 and 210 give groups 1, 1 and 2, and one separator goes between the second and third
		/// control; the i &gt; 0 test keeps a separator from leading the bar.
		/// </summary>
		private void RecreateControls()
		{
			if (_bdsToolBar == null)
				return;

			// The controls keep their state first (a combo box its items); then the native bar is
			// emptied, separators too, so nothing shows twice.
			DeleteNativeControls(false);
			_bdsToolBar.Clear();

			int prevGroup = 0;
			int curGroup = 0;
			for (int i = 0; i < barItems.Count; i++)
			{
				BdsBarItem item = barItems[i];
				curGroup = item.Position / 100;
				if (curGroup != prevGroup && i > 0)
				{
					AddNativeSeparator();
				}
				prevGroup = curGroup;

				((BdsToolBarControl)barItems[i].Control).Recreate();
			}
		}

		private void AddNativeSeparator()
		{
			if (_bdsToolBar != null)
				_bdsToolBar.AddSeparator();
		}

		/// <summary>
		/// Walks the list from its end; with dispose set each control is disposed and the list
		/// emptied, otherwise only the native links are dropped.
		/// </summary>
		private void DeleteNativeControls(bool dispose)
		{
			for (int i = barItems.Count-1; i >= 0; i--)
				((BdsToolBarControl)barItems[i].Control).Delete(dispose);

			if (dispose)
				barItems.Clear();
		}

		#endregion

		#region Interface ICommandBarControl

		public override void Create()
		{
			if (_bdsToolBar != null)
				return;

			IBdsToolBarService toolBarService = ((BdsCommandBarService)ServiceManager.CommandBars).ToolBarService;
			if (toolBarService == null)
				return;

			_bdsToolBar = toolBarService.AddToolBar(name, SR.CommandBarPrefix + displayName);
			
			RecreateControls();
			_bdsToolBar.Visible = visible;
		}

		/// <summary>
		/// Controls are disposed while barItems still holds them, then the native bar is removed
		/// through the service, then the bar leaves the service's list, and only then are
		/// references dropped.
		/// </summary>
		public override void Delete()
		{
			DeleteNativeControls(true);

			if (_bdsToolBar != null)
			{
				IBdsToolBarService bdsToolBarService = ((BdsCommandBarService)ServiceManager.CommandBars).ToolBarService;
				bdsToolBarService.RemoveToolBar(_bdsToolBar);
				_bdsToolBar = null;
			}

			System.Collections.IList list = (System.Collections.IList)ServiceManager.CommandBars;
			if (list.Contains(this))
				list.Remove(this);
			
			Dispose();
		}

		public override CommandBarType Type
		{
			get { return CommandBarType.Toolbar; }
		}

		public override bool Visible
		{
			get
			{
				if (_bdsToolBar != null)
					visible = _bdsToolBar.Visible;
				return visible;
			}
			set
			{
				visible = value;
				if (_bdsToolBar != null)
					_bdsToolBar.Visible = visible;
			}
		}

		/// <summary>
		/// Types other than combo box, drop-down and popup become a button; the new control is
		/// inserted into barItems, given the command's state, put on the native bar and attached to
		/// the command.
		/// </summary>
		public override object AddControl(ICommand command, CommandBarControlType type, int position)
		{
			BdsToolBarControl controlEx = null;

			switch (type) 
			{
				case CommandBarControlType.ComboBox:
					controlEx = new BdsToolBarComboBox(this);
					break;
				case CommandBarControlType.DropDown:
					controlEx = new BdsToolBarDropDown(this);
					break;
				case CommandBarControlType.Popup:
					controlEx = new BdsToolBarPopUp(this);
					break;
				default:
					controlEx = new BdsToolBarButton(this);
					break;
			}

			int index = barItems.InsertBarItem(controlEx, position, null);
			controlEx.Command = command;
			controlEx.Position = barItems[index].Position;
			this.UpdateControlState(controlEx, command);

			// A negative position appends without a rebuild, adding a separator first unless it is
			// -1; a position of 0 or more rebuilds the whole bar so the control lands in order.
			if (position < 0)
			{
				if (position != -1)
				{
					AddNativeSeparator();
				}
				controlEx.Recreate();
			}
			else
			{
				RecreateControls();
			}

			// attach control to the command
			if (command != null)
			{
				((Command)command).OnControlAdded(this, controlEx);
			}

			return controlEx;
		}

		public override void RemoveControl(object control)
		{
			if (barItems.RemoveControl(control))
			{
				((BdsToolBarControl)control).Delete(true);
				// Delete leaves the native control on the bar; the rebuild takes it (and a separator
				// it leaves) off.
				RecreateControls();
			}
		}

		public override void UpdateControlState(object control, ICommand command)
		{
			if (command == null)
				return;

			BdsToolBarControl ctrl = control as BdsToolBarControl;
			if (ctrl == null)
				return;

			ctrl.Enabled = command.Enabled;
			ctrl.Checked = command.Checked;
			ctrl.Caption = command.Text;
			ctrl.ToolTip = command.ToolTip;
            // Visible is set true on every update, whatever the command's state.
            ctrl.Visible = true;
		}

		#endregion
	}
}
