/*
 * Holds a command's fixed identity (name, group, category, image) and its changeable UI state,
 * plus a table of the bar controls that show it. Each state setter acts only on a real change. It
 * then moves UpdateStatus from Invalidated to NeedUpdateControls, marking the bound controls for
 * refresh, and leaves any other status as it is. Command bars register and unregister their
 * controls through OnControlAdded and OnControlRemoved.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class Command : ICommand
	{
		private bool _Checked;
		private bool _Enabled;
		private bool _Visible;
		public Command(string name, string group, string category, string text, string toolTip, int imageId, bool defaultVisible, bool defaultEnabled)
		{
			_Name = name;
			_Group = group;
			_Category = category;
			_Text = text;
			_ToolTip = toolTip;
			_ImageId = imageId;
			_DefaultVisible = defaultVisible;
			_DefaultEnabled = defaultEnabled;
			// Current visibility and enablement start at the defaults, and the defaults never
			// change afterwards.
			_Visible = defaultVisible;
			_Enabled = defaultEnabled;
		}

		/// <summary>
		/// Maps each control to the ICommandBar that owns it.
		/// </summary>
		protected Hashtable controls = new Hashtable();
		public Hashtable Controls
		{
			get
			{
				return controls;
			}
		}

		/// <summary>
		/// Asks each owning bar to remove its control; this method does not remove entries from the
		/// table itself.
		/// </summary>
		public virtual void OnRemove()
		{
			foreach (object ctrl in controls.Keys)
			{
				((ICommandBar)controls[ctrl]).RemoveControl(ctrl);
			}
		}

		public void OnControlAdded(ICommandBar owner, object control)
		{
			// Hashtable.Add throws ArgumentException if the same control is registered twice.
			controls.Add(control, owner);
		}
		public void OnControlRemoved(object control)
		{
			controls.Remove(control);
		}

		private bool _DefaultVisible;
		public bool DefaultVisible
		{
			get
			{
				return _DefaultVisible;
			}
		}

		private bool _DefaultEnabled;
		public bool DefaultEnabled
		{
			get
			{
				return _DefaultEnabled;
			}
		}

		public override string ToString()
		{
			// For category "Edit" and name "Copy" this gives "Edit.Copy".
			return Category + "." + Name;
		}

		/// <summary>
		/// The -1 initializer runs before the constructor body, which always overwrites it.
		/// </summary>
		private int _ImageId = -1;
		private string _Name;
		private string _Group;
		private string _Category;
		private string _Text;
		private string _ToolTip;

		private CommandUpdateStatus _UpdateStatus;
		public CommandUpdateStatus UpdateStatus
		{
			get
			{
				return _UpdateStatus;
			}
			set
			{
				_UpdateStatus = value;
			}
		}

		public string Category
		{
			get
			{
				return _Category;
			}
		}

		public bool Checked
		{
			get
			{
				return _Checked;
			}
			set
			{
				if (_Checked != value)
				{
					_Checked = value;
					if (_UpdateStatus == CommandUpdateStatus.Invalidated)
						_UpdateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					// Disabling also clears Checked directly, bypassing its setter; the status
					// change below covers both updates.
					if (!_Enabled)
						_Checked = false;
					if (_UpdateStatus == CommandUpdateStatus.Invalidated)
						_UpdateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public string Group
		{
			get
			{
				return _Group;
			}
		}
		
		public int ImageId
		{
			get
			{
				return _ImageId;
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
		}

		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				if (_Text != value)
				{
					_Text = value;
					if (_UpdateStatus == CommandUpdateStatus.Invalidated)
						_UpdateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public string ToolTip
		{
			get
			{
				// An empty tooltip falls back to Text with every '&' removed, so "&Open" gives
				// "Open"; a null tooltip is returned as null.
				if (_ToolTip != null && _ToolTip.Equals(string.Empty))
					return _Text.Replace("&", "");
				return _ToolTip;
			}
			set
			{
				if (_ToolTip != value)
				{
					_ToolTip = value;
					if (_UpdateStatus == CommandUpdateStatus.Invalidated)
						_UpdateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public bool Visible
		{
			get
			{
				return _Visible;
			}
			set
			{
				if (_Visible != value)
				{
					_Visible = value;
					if (_UpdateStatus == CommandUpdateStatus.Invalidated)
						_UpdateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}
	}
}
