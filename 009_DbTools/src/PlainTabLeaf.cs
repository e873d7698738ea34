/*
 * Tab leaf that sends the selected tab's bounds to a PlainTabLayout helper, which is created in
 * CreatePlainHelper and reloaded on Refresh.
 */
using System.Drawing;
using System.Windows.Forms;

public class PlainTabLeaf : TabLeafBase
{
	private PlainTabLayout plainHelper;

	#region Constructor
	public PlainTabLeaf(bool haveDropDownBtn, Crownwood.DotNetMagic.Controls.TabbedGroups tabbedGroups, Crownwood.DotNetMagic.Controls.TabGroupLeaf tabGroupLeaf, Crownwood.DotNetMagic.Controls.TabControl tabControl)
		: base (haveDropDownBtn, tabbedGroups, tabGroupLeaf, tabControl)
	{

	}
	#endregion

	protected override void CreatePlainHelper()
	{
		base.CreatePlainHelper();
		plainHelper = new PlainTabLayout();
	}
	
	#region Public Methods

	public override void Refresh()
	{
		// Depends on CreatePlainHelper having run; until then plainHelper is null.
		plainHelper.LoadLayout();
	}


	#endregion
	
	#region Protected Methods
	protected override void ApplyBounds(TabPageRef tab)
	{
		if (tab != null)
		{
			// With no tab, Rectangle.Empty is passed instead of bounds.
			plainHelper.SetCaptionBar(tab.Bounds);
		}
		else
			plainHelper.SetCaptionBar(Rectangle.Empty);
	}
	#endregion

}
