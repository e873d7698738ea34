/*
 * Tab leaf whose StyledTabLayout helper takes its style from Groups.Style when created and
 * receives the selected tab's bounds, or Rectangle.Empty when no tab is selected.
 */
using System.Drawing;
using System.Windows.Forms;

public class StyledTabLeaf : TabLeafBase
{
	private StyledTabLayout styleHelper;

	public StyledTabLeaf(bool haveDropDownBtn, Crownwood.DotNetMagic.Controls.TabbedGroups tabbedGroups, Crownwood.DotNetMagic.Controls.TabGroupLeaf tabGroupLeaf, Crownwood.DotNetMagic.Controls.TabControl tabControl)
	: base (haveDropDownBtn, tabbedGroups, tabGroupLeaf, tabControl)
	{
		
	}
	
	public override void Refresh()
	{
		// styleHelper exists only after CreateStyleHelper has run.
		styleHelper.LoadLayout();
	}
	
	protected override void CreateStyleHelper()
	{
		base.CreateStyleHelper();
		styleHelper = new StyledTabLayout();
		styleHelper.SetStyle(Groups.Style); 		
	}

	protected override void ApplyBounds(TabPageRef tab)
	{
		if (tab != null)
		{
			styleHelper.SetCaptionBar(tab.Bounds);
		}
		else
			styleHelper.SetCaptionBar(Rectangle.Empty);
	}
}
