/*
 * Base user control for tool windows. It raises Activated on mouse activation and shows F1 help
 * from a keyword. It previews key-downs so that, outside the VS IDE type, Escape returns focus to
 * the active document's window. Commands go first to handlers registered on this control, then to
 * the active child control when that child is a command target. IsOnScreen decides visibility by
 * clipping the window rectangle against every ancestor window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.Common;

namespace JallaRel.DbTools.Controls
{
	public class ToolWindowControl : UserControl, IToolWindowControl, ICommandTarget
	{
		private IContainer components;

		public ToolWindowControl()
		{
			InitializeComponent();
            Font = WinUtils.FontTahoma;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				components = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns false if the window is hidden or any ancestor clips its rectangle to nothing.
		/// For example, a window spanning x 0–100 inside a parent spanning x 50–80 keeps a 30-wide
		/// part and stays on screen.
		/// </summary>
		public virtual bool IsOnScreen
		{
			get
			{
				if (UnsafeNativeMethods.IsWindowVisible(Handle) == 0)
					return false;

				Rectangle rect = WinUtils.GetWindowRect(Handle);

				IntPtr hWndParent = UnsafeNativeMethods.GetAncestor(Handle, 1); //GA_PARENT

				bool onScreen = true;

				// The walk ends when GetAncestor returns a zero handle. The rectangle shrinks
				// cumulatively at each level.
				while (hWndParent != IntPtr.Zero)
				{
					rect.Intersect(WinUtils.GetWindowRect(hWndParent));
					if (rect.Width <= 0 || rect.Height <= 0)
					{
						onScreen = false;
						break;
					}
					hWndParent = UnsafeNativeMethods.GetAncestor(hWndParent, 1); //GA_PARENT
				}

				return onScreen;
			}
		}

		string helpKeyword;
		public virtual string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		private IToolWindow window;

		public virtual IToolWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		/// <summary>
		/// Returns Size.Empty unless a derived control overrides it; derived controls call
		/// OnFloatingSizeChanged when the value changes.
		/// </summary>
		public virtual Size FloatingSize
		{
			get { return Size.Empty; }
		}

		public event EventHandler FloatingSizeChanged;

		protected void OnFloatingSizeChanged()
		{
			if (FloatingSizeChanged != null)
				FloatingSizeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The high bit (0x8000) of GetKeyState marks a key as down, and each held modifier adds
		/// its Keys flag to the code. For example, S (0x53) with Ctrl held gives 0x53 + 0x20000,
		/// which is Keys.Control | Keys.S.
		/// </summary>
		public static Shortcut GetShortcut(int vkCode)
		{
			ushort state = UnsafeNativeMethods.GetKeyState(16); //vkShift

			ushort ctrlState = UnsafeNativeMethods.GetKeyState(17); //vkControl
			ushort altState = UnsafeNativeMethods.GetKeyState(18); //vkMenu

			if ((ctrlState & 0x8000) != 0)
				vkCode += (int)Keys.Control;
			if ((altState & 0x8000) != 0)
				vkCode += (int)Keys.Alt;
			if ((state & 0x8000) != 0)
				vkCode += (int)Keys.Shift;

			return (Shortcut)vkCode;
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Only a non-empty keyword shows help and marks the event handled; the base handler
			// runs in both cases.
			if (!(helpKeyword == null || helpKeyword == ""))
			{
				ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
				e.Handled = true;
			}
			base.OnHelpRequested(e);
		}

		#region Activation tracking

		public event EventHandler Activated;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 33) // WM_MOUSEACTIVATE
				OnActivated();

			base.WndProc(ref m);
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == 256) // WM_KEYDOWN
			{
				// The shortcut includes the modifier keys, so the Escape test below matches only a
				// bare Escape.
				Shortcut shortcut = GetShortcut((int)m.WParam);

				Control control = Control.FromChildHandle(m.HWnd);
				// If the child control under the message consumes the key, preview stops here.
				if (control != null && control.PreProcessMessage(ref m)) //send character's without focused document too
					return true;

				if ((string)ServiceManager.Globals[ConfigRes.IdeType] != ConfigRes.IdeTypeVs &&
					shortcut == (Shortcut)Keys.Escape)
				{
					IDocument doc = ServiceManager.Documents.ActiveDocument;
					if (doc != null)
					{
						// Escape is swallowed only when the active document's window is not
						// already the active window; otherwise it falls through to the base
						// handling.
						if (!ReferenceEquals(doc.Window, ServiceManager.Windows.ActiveWindow))
						{
							((IWindow)doc.Window).Activate();
							return true;
						}
					}
				}
			}

			return base.ProcessKeyPreview(ref m);
		}

		protected override bool ProcessTabKey(bool forward)
		{
			// Tab cycles through all nested, tab-stop-enabled children and wraps at the end.
			return SelectNextControl(ActiveControl, forward, true, true, true);
		}

		protected override bool ProcessDialogChar(char charCode)
		{
			// In a docked (non-floating) window, any character except space is tried as a mnemonic
			// without the base handling, and its result is returned directly.
			if (window != null && !window.IsFloating && charCode != ' ')
				return ProcessMnemonic(charCode);

			return base.ProcessDialogChar(charCode);
		}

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
			//
			// ToolWindowControl
			//
			this.Name = "ToolWindowControl";

		}
		#endregion

		public virtual void OnToolWindowClosed()
		{
		}

		public virtual string ShortcutContext
		{
			get { return null; }
		}

		public virtual ICommandBarContext CommandBarContext
		{
			get { return null; }
		}

		#region ICommandTarget Members

		protected CommandTargetHelper commandHelper;

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			// The helper is created on the first registration. Before that, both command methods
			// treat this control as having no handlers.
			if (commandHelper == null)
				commandHelper = new CommandTargetHelper();

			commandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public CommandStatus UpdateCommand(ICommand command)
		{
			CommandStatus status = CommandStatus.Unsupported;
			if (commandHelper != null)
				status = commandHelper.UpdateCommand(command);

			// If the own handlers don't report Supported, the active child control is asked. A
			// child's Unsupported result never replaces the own status. For example, with no
			// helper the status starts as Unsupported, and a child returning Supported makes the
			// result Supported.
			if (status != CommandStatus.Supported)
			{
				CommandStatus savedStatus = status;
				if (ActiveControl is ICommandTarget target)
					status = target.UpdateCommand(command);

				if (status == CommandStatus.Unsupported)
					status = savedStatus;
			}

			return status;
		}

		public CommandStatus InvokeCommand(ICommand command)
		{
			CommandStatus status = CommandStatus.Unsupported;
			if (commandHelper != null)
				status = commandHelper.InvokeCommand(command);

			// Uses the same routing as UpdateCommand: own handlers first, then the active child
			// control, keeping the own status when the child returns Unsupported.
			if (status != CommandStatus.Supported)
			{
				CommandStatus savedStatus = status;
				if (ActiveControl is ICommandTarget target)
					status = target.InvokeCommand(command);

				if (status == CommandStatus.Unsupported)
					status = savedStatus;
			}

			return status;
		}

		#endregion
	}
}
