/*
 * Adapts ICommandBar to a command bar owned by the Visual Studio shell, so most members return
 * fixed values or do nothing. It creates only combo box controls. Its one real action is
 * ShowPopup, which shows the shell context menu identified by Id and routes that menu's commands
 * through the given prior command target.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	internal class VsCommandBar : ICommandBar
	{
		private string _Name;
		private string _DisplayName;
		private DbToolsPackage _Package;
		private Guid _CommandBarId;
		private CommandBarType _Type;

		public VsCommandBar(CommandBarType type, string name, string displayName, DbToolsPackage package)
		{
			_Type = type;
			_Name = name;
			_DisplayName = displayName;
			_Package = package;
			// Stays empty until Id is set; ShowPopup passes it to the shell as the menu
			// identifier.
			_CommandBarId = Guid.Empty;
		}

		#region ICommandBar Members

		public string DisplayName
		{
			get { return _DisplayName; }
		}

		public string Name
		{
			get { return _Name; }
		}

		public string Id
		{
			get { return _CommandBarId.ToString(); }
			set
			{
				try
				{
					// Any string that Guid cannot parse, null included, leaves Guid.Empty instead
					// of throwing.
					_CommandBarId = new Guid(value);
				}
				catch
				{
					_CommandBarId = Guid.Empty;
				}
			}
		}

		public CommandBarType Type
		{
			get { return _Type; }
		}

		public bool Visible
		{
			get { return true; }
			set { /* Nothing */ }
		}

		public Visibility Visibility
		{
			get { return Visibility.Visible; }
			set { /* Nothing */ }
		}

		public object AddControl(ICommand command, bool beginGroup)
		{
			return null;
		}

		public ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
		{
			// Only the ComboBox and DropDownCombo types yield a control; every other type returns
			// null.
			if (type == CommandBarControlType.ComboBox || type == CommandBarControlType.DropDownCombo)
				return new VsComboBox(this, command);
			return null;
		}

		public void Delete()
		{
			((IList)ServiceManager.CommandBars).Remove(this);
		}

		public void RemoveControl(object control)
		{
			// Nothing
		}

		public event EventHandler Popup;
		public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
		{
			// Only popup menus can be shown; every other bar type throws.
			if (_Type != CommandBarType.PopupMenu)
				throw new NotSupportedException();

			POINTS[] p = new POINTS[1];
			// The cast keeps the low 16 bits, so a coordinate arrives unchanged only if it lies
			// within the short range.
			p[0].x = (short)position.X;
			p[0].y = (short)position.Y;
			IVsUIShell shell = _Package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;

			// Popup is raised before the modal ShowContextMenu, so handlers prepare the shown menu.
			if (Popup != null)
				Popup(this, EventArgs.Empty);
			shell.ShowContextMenu(0, ref _CommandBarId, 1, p, new CommandTargetBridge(priorCommandTarget));
		}

		public void UpdateControlState(object control, ICommand command)
		{
			// Nothing
		}

		public ICommandBarControlCollection Controls
		{
			get { throw new NotImplementedException();}
		}

		#endregion
	}
}
