/*
 * Managed wrappers for native command bar controls. Each wrapper holds a NativeCommandBar and the
 * CommandBarContainer that owns it, and registers itself as the native control's handler, so
 * native Execute, Change and Update notifications come back through the explicit
 * ICommandBarControlHandler members into overridable virtual methods. Caption, Enabled, ToolTip
 * and Visible read and write the native control directly, while BeginGroup and the ICommand live
 * only in managed fields. The subclasses cast the same field to NativeToggleControl or
 * NativeComboBox for check state and list features, so each wrapper type must match the native
 * object it is given. Dispose undoes the registration and releases the COM object.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using JallaRel.DbTools;

#region CommandBarControlBase
/// <include file='doc.xml' path='doc/class[@name="CommandBarControlBase"]/*' />
internal partial class CommandBarControlBase : ICommandBarControl, ICommandBarControlHandler, IDisposable
{
	/// <summary>
	/// Protected so subclasses can cast it to their specific native type. Every property except
	/// BeginGroup and Command goes through it, so it must be non-null whenever those properties are
	/// used.
	/// </summary>
	protected NativeCommandBar nativeControl;
	/// <summary>
	/// The container that Dispose removes this control from.
	/// </summary>
	private CommandBarContainer container;
	/// <summary>
	/// Set only through SetCommand. Execute invokes it and UpdateState asks it to refresh.
	/// </summary>
	private ICommand command;
	/// <summary>
	/// Kept only in this field; nothing in this class passes it to the native control.
	/// </summary>
	private bool beginGroup;

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.CommandBarControlBase"]/*' />
	public CommandBarControlBase(NativeCommandBar nativeControl, CommandBarContainer container)
	{
		this.nativeControl = nativeControl;
		this.container = container;
		// A null native control is accepted, but then no handler is registered. The native-backed
		// properties cannot be used until SetNativeControl supplies a control.
		if (nativeControl != null)
		{
			// The cast picks the handler-interface overload, so native notifications reach the
			// explicit Execute, Change and Update members below.
			nativeControl.SetHandler((ICommandBarControlHandler) this);
		}
	}

	#region ICommandBarControl Properties
	bool ICommandBarControl.BeginGroup
	{
		get
		{
			return beginGroup;
		}
		set
		{
			beginGroup = value;
		}
	}

	string ICommandBarControl.Caption
	{
		get
		{
			return nativeControl.GetCaption();
		}
		set
		{
			nativeControl.SetCaption(value);
		}
	}

	ICommand ICommandBarControl.Command
	{
		get
		{
			return command;
		}
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.SetCommand"]/*' />
	public void SetCommand(ICommand command)
	{
		this.command = command;
	}

	bool ICommandBarControl.Enabled
	{
		get
		{
			return nativeControl.GetEnabled();
		}
		set
		{
			nativeControl.SetEnabled(value);
		}
	}

	string ICommandBarControl.ToolTip
	{
		get
		{
			return nativeControl.GetToolTip();
		}
		set
		{
			nativeControl.SetToolTip(value);
		}
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.GetShortcut"]/*' />
	public Shortcut GetShortcut()
	{
		// Shortcuts are not supported: this always reports None, and SetShortcut ignores its
		// argument.
		return Shortcut.None;
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.SetShortcut"]/*' />
	public void SetShortcut(Shortcut shortcut)
	{
	}

	CommandBarControlType ICommandBarControl.Type
	{
		get
		{
			// A fixed value. The member is not virtual, so subclasses in this file do not change
			// it.
			return CommandBarControlType.Button;
		}
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.GetNativeControl"]/*' />
	public NativeCommandBar GetNativeControl()
	{
		return nativeControl;
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.SetNativeControl"]/*' />
	public void SetNativeControl(NativeCommandBar nativeControl)
	{
		// Replaces only the reference. The handler registration from the constructor stays on the
		// control that was passed there.
		this.nativeControl = nativeControl;
	}

	bool ICommandBarControl.Visible
	{
		get
		{
			return nativeControl.GetVisible();
		}
		set
		{
			nativeControl.SetVisible(value);
		}
	}
	#endregion

	#region Checked
	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.GetChecked"]/*' />
	public virtual bool GetChecked()
	{
		// Base controls are not checkable; CheckableCommandBarControl overrides both accessors.
		return false;
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.SetChecked"]/*' />
	public virtual void SetChecked(bool value)
	{
	}
	#endregion

	#region Dispose()
	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.Dispose"]/*' />
	public virtual void Dispose()
	{
		// Teardown order: first detach this wrapper as the native handler, then leave the
		// container, drop the command, release the COM reference and suppress finalization.
		nativeControl.SetHandler((ICommandBarControlHandler) null);
		container.RemoveControl(this);
		container = null;
		command = null;
		// Releases this wrapper's reference to the native COM object. The field is nulled right
		// after, so the released wrapper is not reused.
		Marshal.ReleaseComObject(nativeControl);
		nativeControl = null;
		GC.SuppressFinalize(this);
	}
	#endregion

	#region Handler notifications
	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.Execute"]/*' />
	public virtual void Execute()
	{
		// Reached when the native control fires its handler Execute. The command comes from
		// SetCommand.
		command.Invoke();
	}

	void ICommandBarControlHandler.Execute()
	{
		// Forwards the native notification to the virtual method so subclasses can override the
		// behaviour.
		this.Execute();
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.OnChanged"]/*' />
	public virtual void OnChanged()
	{
	}

	void ICommandBarControlHandler.Change()
	{
		// Does nothing in the base class. CommandBarComboBox overrides OnChanged to raise its
		// Change event.
		this.OnChanged();
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarControlBase.UpdateState"]/*' />
	public virtual void UpdateState()
	{
		// A control with no command ignores update requests.
		if (command != null)
		{
			command.Update();
		}
	}

	void ICommandBarControlHandler.Update()
	{
		this.UpdateState();
	}
	#endregion
}
#endregion

#region CheckableCommandBarControl
/// <include file='doc.xml' path='doc/class[@name="CheckableCommandBarControl"]/*' />
internal class CheckableCommandBarControl : CommandBarControlBase
{
	/// <include file='doc.xml' path='doc/member[@name="CheckableCommandBarControl.CheckableCommandBarControl"]/*' />
	public CheckableCommandBarControl(NativeCommandBar nativeControl, CommandBarContainer container) :
		base(nativeControl, container)
	{
	}

	#region Abstract implementations
	/// <include file='doc.xml' path='doc/member[@name="CheckableCommandBarControl.GetChecked"]/*' />
	public override bool GetChecked()
	{
		// Requires the native control to be a NativeToggleControl. Any other type throws
		// InvalidCastException here and in the two members below.
		return ((NativeToggleControl) nativeControl).GetChecked();
	}

	/// <include file='doc.xml' path='doc/member[@name="CheckableCommandBarControl.SetChecked"]/*' />
	public override void SetChecked(bool value)
	{
		((NativeToggleControl) nativeControl).SetChecked(value);
	}

	/// <include file='doc.xml' path='doc/member[@name="CheckableCommandBarControl.SetWindowHandle(System.IntPtr)"]/*' />
	public void SetWindowHandle(IntPtr handle)
	{
		((NativeToggleControl) nativeControl).SetWindowHandle(handle);
	}
	#endregion

}
#endregion

#region CommandBarComboBox
/// <include file='doc.xml' path='doc/class[@name="CommandBarComboBox"]/*' />
internal class CommandBarComboBox : CommandBarControlBase, ICommandBarComboBox
{
	/// <summary>
	/// Multicast delegate behind the explicit Change event; it is null while no subscriber is
	/// attached.
	/// </summary>
	private EventHandler changeHandlers;

	#region CommandBarComboBox
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.CommandBarComboBox"]/*' />
	public CommandBarComboBox(NativeCommandBar nativeControl, CommandBarContainer container) :
		base(nativeControl, container)
	{
	}
	#endregion

	#region Abstract implementations
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.GetChecked"]/*' />
	public override bool GetChecked()
	{
		return false;
	}

	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.SetChecked"]/*' />
	public override void SetChecked(bool value)
	{
	}
	#endregion

	#region  Handling Change event
	event EventHandler ICommandBarComboBox.Change
	{
		add
		{
			changeHandlers += value;
		}
		remove
		{
			changeHandlers -= value;
		}
	}

	/// <summary>
	/// Called through ICommandBarControlHandler.Change when the native combo box reports a change.
	/// It raises Change with this wrapper as the sender.
	/// </summary>
	public override void OnChanged()
	{
		// Checked because invoking a null delegate would throw when there are no subscribers.
		if (changeHandlers != null)
		{
			changeHandlers(this, new EventArgs());
		}
	}
	#endregion

	#region Indexer
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.this(System.Int32)"]/*' />
	string ICommandBarComboBox.this[int index]
	{
		get
		{
			// Item access, like every member below, is forwarded to the native control cast to
			// NativeComboBox. Valid indexes are whatever the native list accepts.
			return ((NativeComboBox) nativeControl).GetItem(index);
		}
		set
		{
			((NativeComboBox) nativeControl).SetItem(index, value);
		}
	}
	
	#endregion

	#region ICommandBarComboBox Properties
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.CaptionVisible"]/*' />
	bool ICommandBarComboBox.CaptionVisible
	{
		get
		{
			return ((NativeComboBox) nativeControl).GetCaptionVisible();
		}
		set
		{
			((NativeComboBox) nativeControl).SetCaptionVisible(value);
		}
	}

    /// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.ItemCount"]/*' />
	int ICommandBarComboBox.ItemCount
	{
		get
		{
			return ((NativeComboBox) nativeControl).GetItemCount();
		}
	}
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.SelectedIndex"]/*' />
	int ICommandBarComboBox.SelectedIndex
	{
		get
		{
			return ((NativeComboBox) nativeControl).GetSelectedIndex();
		}
		set
		{
			((NativeComboBox) nativeControl).SetSelectedIndex(value);
		}
	}
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.Text"]/*' />
	string ICommandBarComboBox.Text
	{
		get
		{
			return ((NativeComboBox) nativeControl).GetText();
		}
		set
		{
			((NativeComboBox) nativeControl).SetText(value);
		}
	}
    /// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.Width"]/*' />
	int ICommandBarComboBox.Width
	{
		get
		{
			return ((NativeComboBox) nativeControl).GetWidth();
		}
		set
		{
			((NativeComboBox) nativeControl).SetWidth(value);
		}
	}
	#endregion
	
	#region ICommandBarComboBox methods
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.AddItem(System.String)"]/*' />
	public int AddItem(string text)
	{
		// Returns the index the native list assigns to the new item. RefreshConnectionList in
		// DocumentListBase uses that index to select the entry.
		return ((NativeComboBox) nativeControl).AddItem(text);
	}
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.ClearItems"]/*' />
	public void ClearItems()
	{
		((NativeComboBox) nativeControl).ClearItems();
	}
	/// <include file='doc.xml' path='doc/member[@name="CommandBarComboBox.RemoveItem(System.Int32)"]/*' />
	public void RemoveItem(int index)
	{
		((NativeComboBox) nativeControl).RemoveItem(index);
	}
	#endregion
}
#endregion

#region BlankCommandBarControl
/// <include file='doc.xml' path='doc/class[@name="BlankCommandBarControl"]/*' />
internal class BlankCommandBarControl : CommandBarControlBase
{
	/// <include file='doc.xml' path='doc/member[@name="BlankCommandBarControl.BlankCommandBarControl"]/*' />
	public BlankCommandBarControl(NativeCommandBar nativeControl, CommandBarContainer container) :
		base(nativeControl, container)
	{
	}

	/// <include file='doc.xml' path='doc/member[@name="BlankCommandBarControl.GetText"]/*' />
	public override string GetText()
	{
		// Always empty; SetText below discards its value, and the check state is likewise fixed to
		// false.
		return "";
	}

	/// <include file='doc.xml' path='doc/member[@name="BlankCommandBarControl.SetText"]/*' />
	public override void SetText(string value)
	{
	}

	/// <include file='doc.xml' path='doc/member[@name="BlankCommandBarControl.GetChecked"]/*' />
	public override bool GetChecked()
	{
		return false;
	}

	/// <include file='doc.xml' path='doc/member[@name="BlankCommandBarControl.SetChecked"]/*' />
	public override void SetChecked(bool value)
	{
	}
}
#endregion
