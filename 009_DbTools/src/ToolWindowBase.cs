/*
 * Base user control for tool windows. It implements the tool-window interface with fixed defaults
 * and exposes Activated and FloatingSizeChanged events. It opens F1 help by keyword and routes
 * keys and commands. Commands go first to handlers registered on an internal CommandRouter, then
 * to the active child control. An Escape key that no child consumes sends focus back to the active
 * document's window.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JallaRel.DbTools;

internal class ToolWindowBase : UserControl, IToolWindowControl, ICommandTarget
{
	#region Fields

	private const int VK_SHIFT = 0x10;
	private const int VK_CONTROL = 0x11;
	private const int VK_MENU = 0x12;
	private const int WM_ACTIVATE = 0x21;
	private const int WM_KEYDOWN = 0x100;

	private System.ComponentModel.Container components;
	private IToolWindow window;
	private string helpKeyword;
	private CommandRouter commandRouter;
	private EventHandler floatingSizeChanged;
	private EventHandler activated;

	#endregion

	#region Constructors
	
	public ToolWindowBase()

	{
		components		= null;
		commandRouter	= null;
		InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
			components = null;
		}
		base.Dispose( disposing );
	}
	#endregion
	
	#region IToolWindowControl Members
	
	IToolWindow IToolWindowControl.Window 
	{
		get
		{
			return window;
		}
		set
		{
			window = value;
		}
	}
	
	string IToolWindowControl.ShortcutContext 
	{
		get
		{
			return null;
		}
	}
	
	ICommandBarContext IToolWindowControl.CommandBarContext 
	{
		get
		{
			return null;
		}
	}
	
	Size IToolWindowControl.FloatingSize 
	{
		get
		{
			// Size.Empty is the default; a derived class cannot override this non-virtual explicit
			// member and would re-implement the interface instead.
			return Size.Empty;
		}
	}
	
	event EventHandler IToolWindowControl.Activated 
	{
		add
		{
			activated += value;
		}
		remove
		{
			activated -= value;
		}
	}
	
	event EventHandler IToolWindowControl.FloatingSizeChanged 
	{
		add
		{
			floatingSizeChanged += value;
		}
		remove
		{
			floatingSizeChanged -= value;
		}
	}
	
	public virtual void OnToolWindowClosed()
	{
	}
	#endregion
	
	#region Help
	
	public virtual string HelpKeyword 
	{
		get
		{
			return helpKeyword;
		}
		set
		{
			helpKeyword = value;
		}
	}
	#endregion

	#region Protected Methods
	
	protected void RaiseFloatingSizeChanged()
	{
		if(floatingSizeChanged != null)
			floatingSizeChanged(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// GetKeyState sets bit 0x8000 while a key is held. Example: 'S' (0x53) with Ctrl held gives
	/// 0x53 + Keys.Control (0x20000) = 0x20053, which is Shortcut.CtrlS.
	/// </summary>
	public static Shortcut GetShortcutWithModifiers(int hotKey)
	{
		ushort shift	= NativeMethods.GetKeyState(VK_SHIFT);
		ushort ctrl		= NativeMethods.GetKeyState(VK_CONTROL);
		ushort alt		= NativeMethods.GetKeyState(VK_MENU);

		if((ctrl & 0x8000) != 0) 
			hotKey += (int)Keys.Control;
		if((alt & 0x8000) != 0)  
			hotKey += (int)Keys.Alt;
		if((shift & 0x8000) != 0)  
			hotKey += (int)Keys.Shift;
		return (Shortcut)hotKey;
	}

	protected override void OnHelpRequested(HelpEventArgs e)
	{
		// Handled is set only when a keyword exists, and the base handler still runs afterwards.
		if(helpKeyword != null && helpKeyword != "")
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
			e.Handled = true;
		}
		base.OnHelpRequested(e);
	}

	protected override void WndProc(ref Message m)
	{
		// Only a message equal to WM_ACTIVATE raises Activated; the message is then passed on
		// unchanged.
		if (m.Msg == WM_ACTIVATE)
		{
			OnActivate();
		}
		base.WndProc (ref m);
	}

	/// <summary>
	/// All keys go directly to their target control.
	/// </summary>
	protected override bool ProcessKeyPreview(ref Message m)
	{
		if (m.Msg == WM_KEYDOWN)
		{
			Shortcut shortcut = GetShortcutWithModifiers((int)m.WParam);
			Control control = Control.FromChildHandle(m.HWnd);

			// The focused child gets the first chance at the key; a key it consumes goes no
			// further.
			if(control != null && control.PreProcessMessage(ref m))
				return true;
			else if(shortcut == (Shortcut)Keys.Escape)
			{
				IDocument document = ServiceManager.Documents.ActiveDocument;
		
				// Escape is consumed only when a document exists and its window is not already
				// active; otherwise normal key preview continues.
				if(document != null && document.Window != ServiceManager.Windows.ActiveWindow)
				{
					document.Window.Activate();
					return true;
				}
			}
		}
		return base.ProcessKeyPreview(ref m);
	}

	protected override bool ProcessTabKey(bool forward)
	{
		// Arguments are tab stops only, nested children and wrap-around, so Tab cycles through the
		// whole control tree.
		return SelectNextControl(ActiveControl, forward, true, true, true);
	}
	
	private void OnActivate()
	{
		if(activated != null)
			activated(this, EventArgs.Empty);
	}
	
	#endregion
	
	#region ICommandTarget Members
	
	public void RegisterCommandHandlers(string containerKey, string commandKey, CommandHandler fnInvokeHandler, CommandHandler fnUpdateHandler)
	{
		// The router is created on the first registration, so a window without handlers pays
		// nothing.
		if (commandRouter == null)
			commandRouter = new CommandRouter();
		commandRouter.RegisterCommandHandlers(containerKey, commandKey, fnInvokeHandler, fnUpdateHandler);
	}
	
	public CommandStatus UpdateCommand(ICommand command)
	{
		CommandStatus status = CommandStatus.NotSupported;
		if(commandRouter != null)
			status = commandRouter.UpdateCommand(command);
		// Any status other than Enabled, including Disabled, hands the command to the active
		// control, and that control's answer replaces the router's status.
		if(status != CommandStatus.Enabled)
		{
			ICommandTarget commandTarget = ActiveControl as ICommandTarget;

			if (commandTarget != null)
				status = commandTarget.UpdateCommand(command);
		}	
		return status;
	}
	
	public CommandStatus InvokeCommand(ICommand command)
	{
		CommandStatus status = CommandStatus.NotSupported;
		if (commandRouter != null)
			status = commandRouter.InvokeCommand(command);
		// Uses the same fallback as UpdateCommand, so an invoke reaches the active child whenever
		// the router does not report Enabled.
		if (status != CommandStatus.Enabled)
		{
			ICommandTarget commandTarget = ActiveControl as ICommandTarget;

			if (commandTarget != null)
				status = commandTarget.InvokeCommand(command);
		}
		return status;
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
		this.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.Name = "ToolWindowControl";

	}
	#endregion
}
