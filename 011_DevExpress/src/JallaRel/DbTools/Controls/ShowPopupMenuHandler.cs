using System.Drawing;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Raised by CustomGridControl before it shows its popup menu at point (client coordinates).
	/// </summary>
	public delegate void ShowPopupMenuHandler(object sender, Point point);
}
