/// <summary>
/// Submenu command item that lets its drop-down menu open only while its own bar item is enabled.
/// </summary>
internal sealed class MenuOpenButton : SubMenuCommandItem
{
	public MenuOpenButton(ICommandBarHost host, JallaRel.DbTools.CommandBarControlType controlType, JallaRel.DbTools.ICommand command, int index)
		: base(host, controlType, command, index)
	{
	}

	protected override void Button_CanOpenMenu(DevExpress.XtraBars.BarCustomContainerItem item, ref bool canOpen)
	{
		// A disabled item keeps its menu closed.
		canOpen = BarItem.Enabled;
	}
}
