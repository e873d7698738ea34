using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// Maps the shell's visual style to the styles of the DevExpress and Crownwood controls.
	/// </summary>
	public static class ControlsHelper
	{
		/// <summary>The DevExpress paint style name of the visual style.</summary>
		public static string GetDevExpressStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.OfficeXP:
					return "OfficeXP";
				case VisualStyle.Office2000:
					return "Office2000";
				case VisualStyle.Office2003:
					return "Office2003";
				default:
					return "Default";
			}
		}

		public static Crownwood.DotNetMagic.Common.VisualStyle GetDotNetMagicStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.Office2003:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
				case VisualStyle.Office2007:
					return Crownwood.DotNetMagic.Common.VisualStyle.Office2007Blue;
				case VisualStyle.IDE:
				case VisualStyle.VisualStudio:
					return Crownwood.DotNetMagic.Common.VisualStyle.IDE;
				default:
					return Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			}
		}

		/// <summary>Gives the DevExpress controls among control and its children the style's look.</summary>
		public static void SetDevExpressControlsStyle(Control control, VisualStyle style)
		{
			System.Reflection.PropertyInfo property = control.GetType().GetProperty("LookAndFeel", typeof(DevExpress.LookAndFeel.UserLookAndFeel));
			DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel = property == null ? null : property.GetValue(control, null) as DevExpress.LookAndFeel.UserLookAndFeel;
			if (lookAndFeel != null)
			{
				lookAndFeel.UseDefaultLookAndFeel = false;
				lookAndFeel.Style = GetLookAndFeelStyle(style);
			}
			foreach (Control child in control.Controls)
				SetDevExpressControlsStyle(child, style);
		}

		private static DevExpress.LookAndFeel.LookAndFeelStyle GetLookAndFeelStyle(VisualStyle style)
		{
			return style == VisualStyle.Office2003 ? DevExpress.LookAndFeel.LookAndFeelStyle.Office2003 : DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
		}
	}
}
