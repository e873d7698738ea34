using System.Drawing;

// The tab page with a caption bar that the Oracle table editor is laid out with (JallaRel.XEditors.EditorPage,
// a class of another generation of the editors that stands nowhere in the tree): a tab page of the editor's
// tab control whose editor page (016's EditorPage) is created when the tab is first shown.
namespace JallaRel.XEditors
{
	public class EditorPage : Crownwood.DotNetMagic.Controls.TabPage
	{
		/// <summary>The caption shown above the page: the tab's title.</summary>
		public string Caption { get { return Title; } set { Title = value; } }
		public string CaptionTip { get { return ToolTip; } set { ToolTip = value; } }
		public bool ShowCaption { get; set; }
		public Color CaptionBackColor { get; set; }
		public Color CaptionForeColor { get; set; }
		public Color CaptionBorderColor { get; set; }
		public Color SelectedCaptionBackColor { get; set; }
		public Color SelectedCaptionForeColor { get; set; }
		public Color SelectedCaptionBorderColor { get; set; }

		/// <summary>Whether the editor has created this tab's page (it holds the page's control).</summary>
		public bool IsPageCreated { get { return Controls.Count > 0; } }
	}
}

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// The image ids of the security editors' tabs, as the older editors of this part give them by number
	/// (user 1103, role privileges 1104, system privileges 1101, object privileges 1106); a role's own tab
	/// shows the role image and the quota tab the next free id.
	/// </summary>
	internal static class ToolsIconIndex
	{
		public const int User = 1103;
		public const int Role = 1104;
		public const int RolePrivilege = 1104;
		public const int SystemPrivilege = 1101;
		public const int Tablespace = 1105;
		public const int ObjectPrivilege = 1106;
	}
}
