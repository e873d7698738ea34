/*
 * A submenu item that hands command status updates and invocations to its owning PopupCommandBar.
 * The first time its submenu is about to open, it has that owner build its child links, and it
 * refreshes its controls before every popup.
 */
using System;

using DevExpress.XtraBars;

using Devart.SytaTor;

internal sealed class ForwardingCommandBarItem : SubMenuBar
{
    private PopupCommandBar _owner = null;

    public ForwardingCommandBarItem(PopupCommandBar owner, BarManager barManager, ICommandBar parent,
        string name, string caption, int imageIndex, ICommand command)
        : base(barManager, parent, name, caption, imageIndex, command, Guid.Empty)
	{
		_owner = owner;
	}

	public override CommandStatus UpdateCommand(ICommandBarControl control)
	{
		return _owner.UpdateCommand(control);
	}

	public override CommandStatus InvokeCommand(ICommandBarControl control)
	{
		return _owner.InvokeCommand(control);
	}

	protected override void subMenu_BeforePopup(object sender, System.EventArgs e)
	{
		// Setting _popupCreated before the call means later openings skip link creation and only
		// run UpdateControls.
		if (!_popupCreated)
		{
			_popupCreated = true;
            _owner.CreatePopupBarItemLinks(this, BarItemLinks);
		}
		UpdateControls();
	}
}
