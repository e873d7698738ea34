using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using JallaRel.Common;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Vs
{
	public class VsToolWindowPane : ToolWindowPane, IOleCommandTarget
	{
		protected IToolWindow toolWindow = null;
		protected bool blockContextMenu = true;

		public VsToolWindowPane()
			: base(null)
		{

		}

		protected override void Initialize()
		{
			// The hosted tool window is found by this pane's class GUID, so each derived pane
			// needs a GUID attribute that matches a registered window.
			this.toolWindow = ServiceManager.Windows.FindToolWindow(
				this.GetType().GUID.ToString());

			base.Initialize();
		}

		/// <summary>
		/// Falls back to a new empty Control whenever no hosted control is available, including
		/// when reading it throws.
		/// </summary>
		public override IWin32Window Window
		{
			get
			{
				if (toolWindow != null)
				{
					try
					{
						Control hostedCtrl = toolWindow.HostedControl;

						if (hostedCtrl != null)
							return hostedCtrl;
					}
					catch
					{
					}
				}
				return new Control();
			}
		}

		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			if (toolWindow != null)
			{
				this.Caption = toolWindow.Caption;

				// WORKAROUNDS for showing/closing empty frame.
				// this toolbox is created event via shell call, but when hostedControl is created first time, 
				// the Frame.VsFrame.SmartFrameVisible=1, but no frame is displayed. Step SmartFrameVisible=0, then = 1
				// solves this issue, but event afther setting SmartFrameVisible = 1 and closing frame SmartFrameVisible 
				// is again equal to 1, so we need to switch it to 0.
				object old = toolWindow.SelectedObject;
				// Setting the frame as the selected object and then restoring the old one resets
				// the frame visibility, so an empty frame is not shown; see the workaround note
				// above.
				toolWindow.SelectedObject = this.Frame;
				toolWindow.SelectedObject = old;
				old = null;
				// because SmartFrameVisible = 1 when toolWindow is initialized, setting it to 0 afther
				// initialization or closing result in empty frame
			}
		}

		protected override bool PreProcessMessage(ref System.Windows.Forms.Message m)
		{
			if (m.Msg == (int)UnsafeNativeMethods.WM.CONTEXTMENU && this.blockContextMenu)
				return true;

			// Returning false leaves Ctrl+Tab to the shell for window switching instead of passing
			// it to the hosted control.
			if (m.Msg == (int)UnsafeNativeMethods.WM.KEYDOWN && m.WParam == (IntPtr)Keys.Tab)
			{
				// [Ctrl+Tab], [LCtrl+Tab] and [RCtrl+Tab] are blocked.
				if ((UnsafeNativeMethods.GetKeyState((int)Keys.ControlKey) & 0x8000) != 0 ||
					(UnsafeNativeMethods.GetKeyState((int)Keys.LControlKey) & 0x8000) != 0 ||
					(UnsafeNativeMethods.GetKeyState((int)Keys.RControlKey) & 0x8000) != 0)
					return false;
			}

			if (base.PreProcessMessage(ref m))
				return true;

			// Escape is passed to the hosted control only after the base pane has declined the
			// message.
			return (m.Msg == (int)UnsafeNativeMethods.WM.KEYDOWN &&
					m.WParam == (IntPtr)Keys.Escape &&
					this.toolWindow != null &&
					this.toolWindow.HostedControl != null &&
					this.toolWindow.HostedControl.PreProcessMessage(ref m));
		}

		#region IOleCommandTarget Members

		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds,
				IntPtr pCmdText)
		{
			// Unknown-group is reported until a created hosted control that is also an
			// ICommandTarget can handle the command.
			int res = unchecked((int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP);
			IVsCommandService cmdService = ServiceManager.Commands as IVsCommandService;

			if (cmdService != null)
			{
				ICommandTarget cmdTarget = null;

				// toolWindow is null-checked here, as in Window; a pane with no matching
				// tool window reports unknown-group.
				if (toolWindow != null && toolWindow.IsControlCreated)
				{
					cmdTarget = toolWindow.HostedControl as ICommandTarget;
				}

				if (cmdTarget != null)
				{
					res = cmdService.QueryStatus(
						ref pguidCmdGroup, cCmds, prgCmds, pCmdText,
						cmdTarget, null);
				}
			}

			return res;
		}

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn,
				IntPtr pvaOut)
		{
			int res = unchecked((int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP);
			IVsCommandService cmdService = ServiceManager.Commands as IVsCommandService;

			if (cmdService != null)
			{
				ICommandTarget cmdTarget = null;

				if (toolWindow != null && toolWindow.IsControlCreated)
				{
					cmdTarget = toolWindow.HostedControl as ICommandTarget;
				}

				if (cmdTarget != null)
				{
					res = cmdService.Exec(
						ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut,
						cmdTarget, null);
				}
			}

			return res;
		}

		#endregion
	}
}
