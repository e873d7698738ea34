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
