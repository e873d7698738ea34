/*
 * Hosts a control owned by an IToolWindow inside a Visual Studio tool window and passes keys and
 * OLE commands on to it. Initialize finds that tool window by the runtime class's Guid, so each
 * subclass needs its own Guid attribute. The Window property, the creation hook, key filtering and
 * both command methods read the found window and fall back when none was found.
 */
using System;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using JallaRel.Common;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	public class VsToolWindowPane : ToolWindowPane, IOleCommandTarget
	{
		/// <summary>
		/// Win32 message and virtual-key codes written in decimal.
		/// </summary>
		private const int WM_CONTEXTMENU = 123;
		private const int WM_KEYDOWN = 256;
		private const int VK_TAB = 9;
		private const int VK_CONTROL = 17;
		private const int VK_LCONTROL = 162;
		private const int VK_RCONTROL = 163;
		private const int VK_ESCAPE = 27;
		/// <summary>
		/// HRESULT returned when no hosted command target can take the request.
		/// </summary>
		private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

		protected IToolWindow toolWindow;
		/// <summary>
		/// True by default, so context-menu messages are swallowed unless a subclass clears it.
		/// </summary>
		protected bool blockContextMenu = true;

		public VsToolWindowPane()
			: base(null)
		{
		}

		protected override void Initialize()
		{
			this.toolWindow = ServiceManager.Windows.FindToolWindow(this.GetType().GUID.ToString());
			base.Initialize();
		}

		public override IWin32Window Window
		{

			get
			{
				if (this.toolWindow != null)
				{
					try
					{
						Control c = this.toolWindow.HostedControl;
						if (c != null)
							return c;
					}
					catch
					{
					}
				}
				// A missing control or a throwing getter yields a new empty Control, so a fresh
				// one is made on every such call.
				return new Control();
			}
		}

		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			if (this.toolWindow != null)
			{
				this.Caption = ((IWindow)this.toolWindow).Caption;

				// Sets the selection to the pane's frame and then restores the earlier value,
				// leaving it as it was.
				object sel = ((IWindow)this.toolWindow).SelectedObject;
				((IWindow)this.toolWindow).SelectedObject = this.Frame;
				((IWindow)this.toolWindow).SelectedObject = sel;
			}
		}

		protected override bool PreProcessMessage(ref Message m)
		{
			if (m.Msg == WM_CONTEXTMENU && this.blockContextMenu)
				return true;
			if (m.Msg == WM_KEYDOWN && (int)m.WParam == VK_TAB)
			{
				// A set high bit (0x8000) from GetKeyState means that Control key is down;
				// Ctrl+Tab then returns false so the message is not reported as handled here.
				if(
					(UnsafeNativeMethods.GetKeyState(VK_CONTROL) & 0x8000) != 0 ||
					(UnsafeNativeMethods.GetKeyState(VK_LCONTROL) & 0x8000) != 0 ||
					(UnsafeNativeMethods.GetKeyState(VK_RCONTROL) & 0x8000) != 0
				)
				return false; // call control instead
			}
			if (base.PreProcessMessage(ref m))
				return true;
			// Escape reaches the hosted control only after the base pane has declined the message.
			return (m.Msg == WM_KEYDOWN && (int)m.WParam == VK_ESCAPE && this.toolWindow != null
				&& this.toolWindow.HostedControl != null && this.toolWindow.HostedControl.PreProcessMessage(ref m));
		}

		#region IOleCommandTarget Members

		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			int hr = OLECMDERR_E_UNKNOWNGROUP;
			IVsCommandService cs = ServiceManager.Commands as IVsCommandService;
			if (cs != null)
			{
				ICommandTarget ct = null;
				// Commands go through the command service only when the hosted control exists and
				// implements ICommandTarget; otherwise the unknown-group code is returned.
				if (this.toolWindow != null && this.toolWindow.IsControlCreated)
					ct = this.toolWindow.HostedControl as ICommandTarget;
				if (ct != null)
					hr = cs.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, ct, null);
			}
			return hr;
		}

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			int hr = OLECMDERR_E_UNKNOWNGROUP;
			IVsCommandService cs = ServiceManager.Commands as IVsCommandService;
			if (cs != null)
			{
				ICommandTarget ct = null;
				if (this.toolWindow != null && this.toolWindow.IsControlCreated)
					ct = this.toolWindow.HostedControl as ICommandTarget;
				if( ct != null)
					hr = cs.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, ct, null);
			}
			return hr;
		}

		#endregion
	}
}
