/*
 * Base wrapper for one control on a native toolbar. It caches caption, tooltip, enabled and
 * visible state, so the native control can be dropped and rebuilt without losing them. It also
 * receives the native control's events in order to run or refresh its command. Recreate makes the
 * native control on the parent's bar and pushes the cached state. Delete(false) only detaches the
 * native control, while Delete(true) also detaches the command and disposes. Getters read from the
 * native control when one exists, so changes made on the native side are kept.
 */
using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.Bds
{
	internal class BdsToolBarControl: ICommandBarControl, IBdsToolBarControlEvents, IDisposable
	{
		#region Private-члены

		protected IBdsToolBarControl bdsToolBarControl;
		protected BdsToolBar parentBar;
		protected string caption = String.Empty;
		protected string toolTip = String.Empty;
		protected ICommand command;
		protected bool enabled;
		protected bool visible;
		protected int position = -1;
		protected IShortcutTableEntry shortcut;

		#endregion

		#region Методы

		public BdsToolBarControl(BdsToolBar bdsToolBar)
		{
			parentBar = bdsToolBar;
		}

		public ICommandBar ParentBar
		{
			get { return parentBar; }
		}
		
		#endregion

		#region Interface IDisposable

		public void Dispose()
		{
			bdsToolBarControl = null;
			parentBar = null;
			command = null;
			caption = null;
			toolTip = null;
			shortcut = null;
			GC.SuppressFinalize(this);
		}
		
		#endregion

		#region Раздел NativeBdsToolBar

		protected virtual int NativeType
		{
			get { return 0; }
		}

		/// <summary>
		/// Detaches any previous native control first, so events never reach this object twice;
		/// without a native bar the control keeps only its cached state.
		/// </summary>
		internal virtual void Recreate()
		{
			Delete(false);
			if (parentBar.NativeBar == null)
				return;

			bdsToolBarControl = parentBar.NativeBar.AddControl(NativeType);
			bdsToolBarControl.RegisterEvents(this);

			bdsToolBarControl.Caption = caption;
			bdsToolBarControl.Enabled = enabled;
			bdsToolBarControl.Visible = visible;
			SetToolTip(toolTip);
		}

		/// <summary>
		/// The field keeps the plain text, but the native control gets the text with the command's
		/// shortcut, such as "Open (Ctrl+O)" or "Open (Ctrl+K, Ctrl+D)"; the Shortcut property is
		/// refreshed on the way.
		/// </summary>
		private void SetToolTip(string toolTip)
		{
			this.toolTip = toolTip;

			if (bdsToolBarControl != null)
			{
				Shortcut = CommandBarService.GetCommandShortcut(command);
				if (Shortcut != null)
				{
					string sckStr = ShortcutTableEntry.KeyToString((Keys)Shortcut.FirstKey);
					if (Shortcut.SecondKey != System.Windows.Forms.Shortcut.None)
					{
						sckStr +=", " + ShortcutTableEntry.KeyToString((Keys)Shortcut.SecondKey);
					}
					toolTip = string.Format("{0} ({1})", toolTip, sckStr);
				}

				bdsToolBarControl.ToolTip = toolTip;
			}
		}

		/// <summary>
		/// Unregisters this object from the native control's events; with dispose set, it also
		/// tells the command the control is gone and clears all references.
		/// </summary>
		internal virtual void Delete(bool dispose)
		{
			if (bdsToolBarControl != null)
			{
				bdsToolBarControl.RegisterEvents(null);
				bdsToolBarControl = null;
			}

			if (dispose)
			{
                if (command != null)
                {
                    ((Command)command).OnControlRemoved(this);
                }
				command = null;
				parentBar = null;
				Dispose();
			}
		}

		#endregion

		#region Interface ICommandBarControl

		public bool BeginGroup
		{
			get { return false; }
			set { }
		}

		public virtual string Caption
		{
			get 
			{
				if (bdsToolBarControl != null)
					caption = bdsToolBarControl.Caption;
				return caption;
			}
			set 
			{ 
				caption = value;
				if (bdsToolBarControl != null)
					bdsToolBarControl.Caption = caption;
			}
		}

		public virtual bool Checked
		{
			get { return false; }
			set { }
		}

		public ICommand Command
		{
			get { return command; }
			set { command = value; }
		}

		public bool Enabled
		{
			get 
			{
				if (bdsToolBarControl != null)
					enabled = bdsToolBarControl.Enabled;
				return enabled;
			}
			set 
			{ 
				enabled = value;
				if (bdsToolBarControl != null)
					bdsToolBarControl.Enabled = enabled;
			}
		}

		public int Position
		{
			get { return position; }
			set { position = value; }
		}

		public IShortcutTableEntry Shortcut
		{
			get { return shortcut; }
			set { shortcut = value; }
		}

		public string ToolTip
		{
			get 
			{
				if (bdsToolBarControl != null)
					toolTip = bdsToolBarControl.ToolTip;
				return toolTip;
			}
			set { SetToolTip(value); }
		}

		public CommandBarControlType Type
		{
			get { return CommandBarControlType.Button; }
		}

		public bool Visible
		{
			get 
			{
				if (bdsToolBarControl != null)
					visible = bdsToolBarControl.Visible;
				return visible;
			}
			set 
			{ 
				visible = value;
				if (bdsToolBarControl != null)
					bdsToolBarControl.Visible = visible;
			}
		}

		public virtual void OnChange()
		{
		}

		/// <summary>
		/// Runs the command through the command service; any exception goes to the service
		/// manager's handler.
		/// </summary>
		public virtual void OnExecute()
		{
			if (command != null)
			{
				try
				{
					ServiceManager.Commands.InvokeCommand(command);
				}
				catch (Exception exception)
				{
					ServiceManager.HandleException(this, exception);
				}
			}
		}

		/// <summary>
		/// Asks the command service to refresh the command's state; exceptions are handled the same
		/// way.
		/// </summary>
		public virtual void OnUpdate()
		{
			if (command != null)
			{
				try
				{
					ServiceManager.Commands.UpdateCommand(command);
				}
				catch (Exception exception)
				{
					ServiceManager.HandleException(this, exception);
				}
			}
		}
		#endregion
	}
}
