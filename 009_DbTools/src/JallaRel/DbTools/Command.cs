/*
 * Holds one add-in command: its name, group, category, text, tool tip and image id, and its
 * enabled, visible and checked state. It also keeps a table of the bar controls that show it, each
 * mapped to the bar that owns it. The state setters act only on a real change, and then move an
 * Invalidated status to NeedUpdateControls. Bars register and unregister controls through
 * OnControlAdded and OnControlRemoved, and OnRemove takes the command off every bar.
 */
namespace JallaRel.DbTools
{
using System;
using Bds = Borland.Studio.ToolsAPI;
using System.Collections;
	
	class Command : ICommand
	{
		public Command(string name, string group, string category, string text, string toolTip, int imageId,bool defaultVisible, bool defaultEnabled)
		{
			this.name = name;
			this.group = group;
			this.category = category;
			this.text = text;
			this.toolTip =toolTip;
			this.imageId = imageId;
			this.isVisible = defaultVisible;
			this.isEnabled = defaultEnabled;

			this.defaultVisible = defaultVisible;
			this.defaultEnabled = defaultEnabled;			
		}

		public CommandBarControlTable Controls
		{
			get {return this.controls;}
		}

		/// <summary>The image of the command from the image repository (null: none).</summary>
		public System.Drawing.Image Icon
		{
			// Null when the image id is negative or no image repository service is registered.
			get { return imageId < 0 || !ServiceManager.IsServiceRegistered(typeof(IImageRepository)) ? null : ServiceManager.Images.GetImage(imageId); }
		}

		public CommandFlags Flags
		{
			// Combines the default flags. For example, visible by default but disabled by default
			// gives Visible | DefaultDisabled.
			get { return (defaultVisible ? CommandFlags.Visible : CommandFlags.DefaultInvisible) | (defaultEnabled ? CommandFlags.None : CommandFlags.DefaultDisabled); }
		}

		public bool DefaultVisible
		{
			get
			{
				return this.defaultVisible;
			}
		}

		public bool DefaultEnabled
		{
			get
			{
				return this.defaultEnabled;
			}
		}

		public CommandUpdateStatus UpdateStatus
		{
			get
			{
				return this.updateStatus;
			}
			set
			{
				this.updateStatus = value;
			}
		}

		public virtual void OnRemove()
		{
            // The keys are copied first because RemoveControl ends in OnControlRemoved, which
            // deletes from the table being walked.
            foreach (object item in new ArrayList(this.controls.Keys))
                ((ICommandBar)this.controls[item]).RemoveControl(item);
		}

		public void OnControlAdded(ICommandBar owner, object control)
		{
			this.controls.Add(control, owner);
		}

		public void OnControlRemoved(object control)
		{
			this.controls.Remove(control);
		}

		public override String ToString ()
		{
			return Category + "." + Name;
		}

		#region Properties

		public string Category
		{
			get
			{
				return this.category;
			}
		}

		public bool Checked
		{
			get
			{
				return this.isChecked;
			}
			set
			{
				if (this.isChecked != value)
				{
					this.isChecked = value;
					if (this.updateStatus == CommandUpdateStatus.Invalidated)
						this.updateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					// Disabling also clears Checked, without a separate status change for it.
					if (!this.isEnabled)
						this.isChecked = false;
					if (this.updateStatus == CommandUpdateStatus.Invalidated)
						this.updateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public string Group
		{
			get
			{
				return this.group;
			}
		}

		public int ImageId
		{
			get
			{
				return this.imageId;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if (this.text != value)
				{
					this.text = value;
					if (this.updateStatus == CommandUpdateStatus.Invalidated)
						this.updateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public string ToolTip
		{
			get
			{
				// An empty tool tip falls back to the text with every ampersand removed, so
				// "&Open" gives "Open".
				if (String.Equals(toolTip, String.Empty))
					return text.Replace("&","");
				return toolTip;
			}
			set
			{
				if (this.toolTip != value)
				{
					this.toolTip = value;
					if (this.updateStatus == CommandUpdateStatus.Invalidated)
						this.updateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}

		public bool Visible
		{
			get
			{
				return this.isVisible;
			}
			set
			{
				if (this.isVisible != value)
				{
					this.isVisible = value;
					if (this.updateStatus == CommandUpdateStatus.Invalidated)
						this.updateStatus = CommandUpdateStatus.NeedUpdateControls;
				}
			}
		}
		#endregion Properties


		private	bool isEnabled = false;
		private bool isVisible = false;
		private bool isChecked = false;
		private bool defaultVisible = false;
		private bool defaultEnabled = false;
		private	int imageId = -1;
		private string name = String.Empty;
		private string text = String.Empty;
		private string group = String.Empty;
		private string category = String.Empty;
		private string toolTip = String.Empty;
		private CommandUpdateStatus updateStatus;

		protected CommandBarControlTable controls = new CommandBarControlTable();
	}
}
