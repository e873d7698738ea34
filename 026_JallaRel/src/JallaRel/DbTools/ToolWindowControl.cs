/*
 * Base user control for tool windows. It tracks its host window and help keyword, and raises
 * Activated on WM_MOUSEACTIVATE. It turns key-down messages into shortcuts so that Esc can hand
 * activation back to the active document's window. Commands are routed first to handlers
 * registered on the control itself and then to its active child control. FloatingSize,
 * ShortcutContext, CommandBarContext and OnToolWindowClosed are virtual hooks whose base versions
 * return empty values or do nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.Common;

namespace JallaRel.DbTools
{
	internal class ToolWindowControl : UserControl, IToolWindowControl, ICommandTarget
	{
		private System.ComponentModel.IContainer components = null;
		private IToolWindow window;
		private string helpKeyword;

		protected CommandTargetHelper commandHelper = null;

		public ToolWindowControl()
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
				components = null;
			}
			base.Dispose(disposing);
		}

		#region IToolWindowControl Members

		public virtual string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		public virtual IToolWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		/// <summary>
		/// Returns Size.Empty by default; OnFloatingSizeChanged lets a derived control announce
		/// that this value changed.
		/// </summary>
		public virtual Size FloatingSize
		{
			get { return Size.Empty; }
		}

		#endregion

		#region Floating size and shortcuts

		public event EventHandler FloatingSizeChanged;
		
		protected void OnFloatingSizeChanged()
		{
			if(FloatingSizeChanged != null)
				FloatingSizeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Builds a Shortcut value by adding a Keys modifier flag to the virtual key code for each
		/// modifier whose GetKeyState high bit (0x8000) shows it held; for example, S (83) with
		/// Ctrl down becomes 83 + 131072 = 131155.
		/// </summary>
		public static Shortcut GetShortcut(int vkCode)
		{
			ushort shiftState = UnsafeNativeMethods.GetKeyState((int) Keys.ShiftKey);
			ushort controlState = UnsafeNativeMethods.GetKeyState((int) Keys.ControlKey);
			ushort altState = UnsafeNativeMethods.GetKeyState((int) Keys.Menu);

			if((controlState & 0x8000) != 0)
				vkCode += (int) Keys.Control;
			if((altState & 0x8000) != 0)
				vkCode += (int) Keys.Alt;
			if((shiftState & 0x8000) != 0)
				vkCode += (int) Keys.Shift;

			return (Shortcut)vkCode;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// F1 opens help for helpKeyword when one is set and marks the event handled; the base
		/// handler still runs afterwards.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			if (helpKeyword != null && helpKeyword != "")
			{
				ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
				e.Handled = true;
			}
			base.OnHelpRequested(e);
		}

		protected override void WndProc(ref Message m)
		{
			// The mouse-activation message is caught before default processing, so Activated fires
			// when a click activates the control.
			if (m.Msg == (int)UnsafeNativeMethods.WindowMessage.WM_MOUSEACTIVATE)
			{
				OnActivated();
			}
			base.WndProc (ref m);
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == UnsafeNativeMethods.WM_KEYDOWN)
			{
				// Ensure message is not changed by controls
				Shortcut shortcut = GetShortcut(unchecked((int) (long) m.WParam));
				// The child that owns the message gets the first chance through PreProcessMessage;
				// if it consumes the key, preview stops here.
				Control control = Control.FromChildHandle(m.HWnd);
				if (control != null && control.PreProcessMessage(ref m))
					return true;

				// If the user has hit the ESC key and the active document's window
				// is not the active window, then activate the document's window.
				if (shortcut == Shortcut.Esc) 
				{
					IDocument doc = ServiceManager.Documents.ActiveDocument;
					if (doc != null && doc.Window != ServiceManager.Windows.ActiveWindow)
					{
						doc.Window.Activate();
						return true;
					}
				}
			}
			return base.ProcessKeyPreview (ref m);
		}

		protected override bool ProcessTabKey(bool forward)
		{
			// Tab cycles among tab-stop controls inside this control, descending into nested
			// children and wrapping at the end instead of leaving the tool window.
			return SelectNextControl(ActiveControl, forward, true, true, true);
		}
		
		#endregion

		#region Activation control

		public event EventHandler Activated;

		private void OnActivated()
		{
			if (Activated != null)
				Activated(this, EventArgs.Empty);
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new System.Drawing.Font("Tahoma", 8.25f);
			this.Name = "ToolWindowControl";
		}
		#endregion

		#region IToolWindowControl Members

		public virtual void OnToolWindowClosed()
		{
		}

		#endregion

		#region ICommandTarget Members

		public virtual string ShortcutContext
		{
			get { return null; }
		}

		public virtual ICommandBarContext CommandBarContext
		{
			get { return null; }
		}

		/// <summary>
		/// The helper is created on the first registration, so a control that registers nothing
		/// keeps commandHelper null.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup,
			CommandHandler invoke, CommandHandler update)
		{
			if (commandHelper == null)
			{
				commandHelper = new CommandTargetHelper();
			}
			commandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		/// <summary>
		/// Asks the registered handlers first. Any result other than Supported falls through to the
		/// active child, if that child is a command target, and the child's answer replaces the
		/// earlier one.
		/// </summary>
		public CommandStatus UpdateCommand(ICommand command)
		{
			CommandStatus status = CommandStatus.Unsupported;
			if (commandHelper != null)
			{
				status = commandHelper.UpdateCommand(command);
			}
			if (status != CommandStatus.Supported)
			{
				ICommandTarget target = ActiveControl as ICommandTarget;
				if (target != null)
				{
					status = target.UpdateCommand(command);
				}
			}
			return status;
		}

		/// <summary>
		/// Uses the same routing as UpdateCommand: the control's own handlers first, then the
		/// active child control when the helper did not report Supported.
		/// </summary>
		public CommandStatus InvokeCommand(ICommand command)
		{
			CommandStatus status = CommandStatus.Unsupported;
			if (commandHelper != null)
			{
				status = commandHelper.InvokeCommand(command);
			}
			if (status != CommandStatus.Supported)
			{
				ICommandTarget target = ActiveControl as ICommandTarget;
				if (target != null)
				{
					status = target.InvokeCommand(command);
				}
			}
			return status;
		}

		#endregion

	}
}
