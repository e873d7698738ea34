using DevExpress.XtraBars;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A bar button with a drop-down arrow that opens its DropDownControl (the Find and Replace
	/// window switches its mode with two of them).
	/// </summary>
	internal class BarDropDownItem : BarButtonItem
	{
		public BarDropDownItem()
		{
			ButtonStyle = BarButtonStyle.DropDown;
		}
	}
}
