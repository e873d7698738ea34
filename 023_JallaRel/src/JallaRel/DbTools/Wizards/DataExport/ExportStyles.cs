using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace JallaRel.DbTools.Wizards.DataExport
{
	/// <summary>
	/// Written from its callers (the HTML, Excel and XML option pages): one print appearance of the export view,
	/// as the style editor shows and changes it. A border style carries only its background colour.
	/// </summary>
	public class ExportStyle
	{
		private readonly AppearanceObject appearance;

		public ExportStyle(string name, AppearanceObject appearance, bool isBorderStyle)
		{
			Name = name;
			this.appearance = appearance;
			IsBorderStyle = isBorderStyle;
		}

		public string Name { get; private set; }
		public bool IsBorderStyle { get; private set; }
		public Color BackColor { get { return appearance.BackColor; } set { appearance.BackColor = value; } }
		public Color ForeColor { get { return appearance.ForeColor; } set { appearance.ForeColor = value; } }
		public Font Font { get { return appearance.Font; } set { appearance.Font = value; } }
		public HorzAlignment HorzAlignment { get { return appearance.TextOptions.HAlignment; } set { appearance.TextOptions.HAlignment = value; } }

		/// <summary>The font as the editor's label shows it, e.g. "Tahoma, 8.25pt, Bold".</summary>
		public string FontOptions
		{
			get { return Font.Name + ", " + Font.SizeInPoints + "pt" + (Font.Style == FontStyle.Regular ? "" : ", " + Font.Style); }
		}
	}

	/// <summary>
	/// The styles of an export: the export view's print appearances (header, rows, even and odd rows, groups)
	/// and the grid lines, saved in and loaded from the wizard's template.
	/// </summary>
	public class ExportStyles
	{
		private readonly List<ExportStyle> styles = new List<ExportStyle>();
		private readonly ColumnView view;

		public ExportStyles(ColumnView view)
		{
			this.view = view;
			GridViewAppearances print = view.AppearancePrint;
			foreach (AppearanceObject appearance in new AppearanceObject[] { print.HeaderPanel, print.Row, print.EvenRow, print.OddRow, print.GroupPanel })
				styles.Add(new ExportStyle(appearance.Name, appearance, false));
			styles.Add(new ExportStyle("Lines", new AppearanceObject("Lines") { BackColor = Color.Gray }, true));
		}

		public ExportStyle this[int index] { get { return styles[index]; } }

		public string[] GetNames()
		{
			return styles.ConvertAll(style => style.Name).ToArray();
		}

		/// <summary>Gives every appearance of the export the border style's colour as its border colour.</summary>
		public void SyncBorderStyles()
		{
			ExportStyle lines = styles.Find(style => style.IsBorderStyle);
			GridViewAppearances print = view.AppearancePrint;
			foreach (AppearanceObject appearance in new AppearanceObject[] { print.HeaderPanel, print.Row, print.EvenRow, print.OddRow, print.GroupPanel })
				appearance.BorderColor = lines.BackColor;
		}

		/// <summary>Reads the Style elements that WriteXml wrote, one per style in this order.</summary>
		public void LoadFromXml(XmlTextReader reader)
		{
			TypeConverter fonts = TypeDescriptor.GetConverter(typeof(Font));
			foreach (ExportStyle style in styles)
			{
				if (!reader.Read() || reader.Name != "Style" || reader.GetAttribute("name") != style.Name)
					throw new XmlException("Style '" + style.Name + "' expected.");
				style.BackColor = ColorTranslator.FromHtml(reader.GetAttribute("back"));
				if (style.IsBorderStyle)
					continue;
				style.ForeColor = ColorTranslator.FromHtml(reader.GetAttribute("fore"));
				style.Font = (Font)fonts.ConvertFromInvariantString(reader.GetAttribute("font"));
				style.HorzAlignment = (HorzAlignment)System.Enum.Parse(typeof(HorzAlignment), reader.GetAttribute("align"));
			}
			SyncBorderStyles();
		}

		public void WriteXml(XmlTextWriter writer)
		{
			TypeConverter fonts = TypeDescriptor.GetConverter(typeof(Font));
			foreach (ExportStyle style in styles)
			{
				writer.WriteStartElement("Style");
				writer.WriteAttributeString("name", style.Name);
				writer.WriteAttributeString("back", ColorTranslator.ToHtml(style.BackColor));
				if (!style.IsBorderStyle)
				{
					writer.WriteAttributeString("fore", ColorTranslator.ToHtml(style.ForeColor));
					writer.WriteAttributeString("font", fonts.ConvertToInvariantString(style.Font));
					writer.WriteAttributeString("align", style.HorzAlignment.ToString());
				}
				writer.WriteEndElement();
			}
		}
	}
}
