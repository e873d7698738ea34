/*
 * A Windows Forms user control that serves as a base for content hosted in a tool window. It
 * raises Activated when the mouse activates it, shows F1 help for a stored keyword, and lets the
 * focused child preprocess key-down messages. It also answers command status and invocation, first
 * through its own command router and then through the active child control. The router exists only
 * after RegisterCommandHandlers has been called; until then every command query goes straight to
 * the active control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;

internal class DbBaseControl : UserControl, IToolWindowControl, ICommandTarget
{
	/// <summary>
	/// Message sent when a mouse click lands on an inactive window; WndProc turns it into the
	/// Activated event.
	/// </summary>
	private const int WM_MOUSEACTIVATE = 0x0021;
	private const int WM_KEYDOWN = 0x0100;

	private IContainer components;
	private IToolWindow window;
	private string helpKeyword;
	private CommandRouter commandMapping;
	private EventHandler floatingSizeChanged;
	private EventHandler activated;

	#region Main
	public DbBaseControl()
	{
        // This call is required by the Windows Form Designer.
        InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
				components = null;
			}
		}
		base.Dispose( disposing );
    }
    #endregion

    public virtual string GetHelpKeyword()
    {
        return helpKeyword;
    }

    public virtual void SetHelpKeyword(string value)
    {
        helpKeyword = value;
    }

    #region IToolWindowControl Members

    /// <summary>
    /// This and ShortcutContext return null, so the hosting tool window gets no command bar context
    /// and no shortcut context from this control.
    /// </summary>
    ICommandBarContext IToolWindowControl.CommandBarContext
    {
        get
        {
            return null;
        }
    }

    string IToolWindowControl.ShortcutContext
    {
        get
        {
            return null;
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

    /// <summary>
    /// This explicit interface getter is not virtual, so it always reports Size.Empty, even though
    /// subclasses can raise FloatingSizeChanged.
    /// </summary>
    Size IToolWindowControl.FloatingSize
    {
        get
        {
            return Size.Empty;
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
    #endregion

    protected void RaiseFloatingSizeChanged()
    {
        if (floatingSizeChanged != null)
            floatingSizeChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// GetKeyState sets the high bit (0x8000 after the ushort cast) while a key is held down. Each
    /// held modifier adds its flag in the bits above the key code: Control 0x20000, Alt 0x40000,
    /// Shift 0x10000. For example, Ctrl held with key code 0x53 gives 0x20053, which is
    /// Shortcut.CtrlS.
    /// </summary>
    public static Shortcut ComposeShortcut(int keyChar)
    {
        ushort shiftState = (ushort)User32.GetKeyState((int)Keys.ShiftKey);
        ushort controlState = (ushort)User32.GetKeyState((int)Keys.ControlKey);
        ushort altState = (ushort)User32.GetKeyState((int)Keys.Menu);

        if ((controlState & 0x8000) != 0)
            keyChar += 0x00020000;
        
        if ((altState & 0x8000) != 0)
            keyChar += 0x00040000;
        
        if ((shiftState & 0x8000) != 0) 
            keyChar += 0x00010000;

        return (Shortcut)keyChar;
    }

    protected override void OnHelpRequested(HelpEventArgs e)
    {
        // Only a non-empty keyword opens help and marks the event handled; the base call still
        // runs, so HelpRequested subscribers see Handled set.
        if (helpKeyword != null && helpKeyword != "")
        {
            ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
            e.Handled = true;
        }

        base.OnHelpRequested (e);
    }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_MOUSEACTIVATE)
            OnActivated();

        base.WndProc (ref m);
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
        switch (m.Msg) 
        {
            case WM_KEYDOWN:
                ComposeShortcut((int)m.WParam);
                // Finds the control that owns the message's window handle, so the focused child
                // can act on the key first through PreProcessMessage; when it does, returning true
                // ends the preview.
                Control owner = Control.FromChildHandle(m.HWnd);

                if (owner != null)
                {
                    if (owner.PreProcessMessage(ref m))
                        return true;
                }
                break;
        }
        
        return base.ProcessKeyPreview(ref m);
    }

    protected override bool ProcessTabKey(bool forward)
    {
        // Moves focus among this control's tab-stop children, including nested ones, and wraps
        // around at the ends instead of leaving the control.
        return this.SelectNextControl(this.ActiveControl, forward, true, true, true);
    }
    
    private void OnActivated()
    {
        if (activated != null)
            activated(this, EventArgs.Empty);
    }

    #region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.Name = "ToolWindowControl";
	}
	#endregion

    /// <summary>
    /// Empty hook that subclasses override to react when their tool window closes.
    /// </summary>
    public virtual void OnToolWindowClosed()
    {
    }

    #region Command Routing
    public void RegisterCommandHandlers(string commandCategory, string commandName, CommandHandler handler, CommandHandler statusHandler)
    {
        // The router is created on the first registration, so a control that registers nothing
        // keeps it null.
        if (commandMapping == null)
            commandMapping = new CommandRouter();

        commandMapping.RegisterCommandHandlers(commandCategory, commandName, handler, statusHandler);
    }

    /// <summary>
    /// The router's answer stands unless it is something other than Enabled. In that case an active
    /// child that implements ICommandTarget replaces it; for example, router Disabled and child
    /// Enabled gives Enabled. If the active control is not a command target, the router's status,
    /// or Unknown, is returned.
    /// </summary>
    public CommandStatus UpdateCommand(ICommand command)
    {
        CommandStatus resultStatus = CommandStatus.Unknown;
        if (commandMapping != null)
            resultStatus = commandMapping.UpdateCommand(command);

        if (resultStatus != CommandStatus.Enabled)
        {
            ICommandTarget commandTarget = ActiveControl as ICommandTarget;
            if (commandTarget != null)
                resultStatus = commandTarget.UpdateCommand(command);
        }

        return resultStatus;
    }

    /// <summary>
    /// Uses the same fallback as UpdateCommand: the active child gets the command only when the
    /// router did not return Enabled.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand command)
    {
        CommandStatus resultStatus =  CommandStatus.Unknown;
        if (commandMapping != null)
            resultStatus = commandMapping.InvokeCommand(command);

        if (resultStatus != CommandStatus.Enabled)
        {
            ICommandTarget commandTarget = ActiveControl as ICommandTarget;
            if (commandTarget != null)
                resultStatus = commandTarget.InvokeCommand(command);
        }

        return resultStatus;
    }
    #endregion
}
