namespace JallaRel.DbTools.Wizards.DataExport
{
	// Written from their callers (the export pages of the other generation: columns, range, HTML, XML,
	// progress and the style editor): each text is read from the wizards' table (WizardsRes) by its name.
	internal static class ControlTexts
	{
		public static string ExportColumnsPage_Columns() { return WizardsRes.GetString("ExportColumnsPage_Columns"); }
		public static string ExportColumnsPage_Select() { return WizardsRes.GetString("ExportColumnsPage_Select"); }
		public static string ExportColumnsPage_Unselect() { return WizardsRes.GetString("ExportColumnsPage_Unselect"); }
		public static string ExportProgressPage_Status() { return WizardsRes.GetString("ExportProgressPage_Status"); }
		public static string ExportProgressPage_StatusText() { return WizardsRes.GetString("ExportProgressPage_StatusText"); }
		public static string ExportRangePage_All() { return WizardsRes.GetString("ExportRangePage_All"); }
		public static string ExportRangePage_Browse() { return WizardsRes.GetString("ExportRangePage_Browse"); }
		public static string ExportRangePage_Count() { return WizardsRes.GetString("ExportRangePage_Count"); }
		public static string ExportRangePage_Range() { return WizardsRes.GetString("ExportRangePage_Range"); }
		public static string ExportRangePage_Selected() { return WizardsRes.GetString("ExportRangePage_Selected"); }
		public static string ExportRangePage_Start() { return WizardsRes.GetString("ExportRangePage_Start"); }
		public static string ExportRangePage_Template() { return WizardsRes.GetString("ExportRangePage_Template"); }
	}

	internal static class ResourceStrings
	{
		public static string ExportColumnsPage_Caption() { return WizardsRes.GetString("ExportColumnsPage_Caption"); }
		public static string ExportColumnsPage_Desc() { return WizardsRes.GetString("ExportColumnsPage_Desc"); }
		public static string ExportRangePage_Caption() { return WizardsRes.GetString("ExportRangePage_Caption"); }
		public static string ExportRangePage_Desc() { return WizardsRes.GetString("ExportRangePage_Desc"); }
		public static string ExportRangePage_TempFilter() { return WizardsRes.GetString("ExportRangePage_TempFilter"); }
		public static string HtmlOptionsPage_Caption() { return WizardsRes.GetString("HtmlOptionsPage_Caption"); }
		public static string HtmlOptionsPage_Desc() { return WizardsRes.GetString("HtmlOptionsPage_Desc"); }
	}

	internal static class OptionsStrings
	{
		public static string sRes_Background() { return WizardsRes.GetString("sRes_Background"); }
		public static string sRes_ExportOptionsPage_AlignCenter() { return WizardsRes.GetString("sRes_ExportOptionsPage_AlignCenter"); }
		public static string sRes_ExportOptionsPage_AlignLeft() { return WizardsRes.GetString("sRes_ExportOptionsPage_AlignLeft"); }
		public static string sRes_ExportOptionsPage_AlignRight() { return WizardsRes.GetString("sRes_ExportOptionsPage_AlignRight"); }
		public static string sRes_ExportOptionsPage_Alignment() { return WizardsRes.GetString("sRes_ExportOptionsPage_Alignment"); }
		public static string sRes_ExportOptionsPage_ChangeFont() { return WizardsRes.GetString("sRes_ExportOptionsPage_ChangeFont"); }
		public static string sRes_ExportOptionsPage_FontSample() { return WizardsRes.GetString("sRes_ExportOptionsPage_FontSample"); }
		public static string sRes_ExportOptionsPage_StyleName() { return WizardsRes.GetString("sRes_ExportOptionsPage_StyleName"); }
		public static string sRes_Font() { return WizardsRes.GetString("sRes_Font"); }
		public static string sRes_Text() { return WizardsRes.GetString("sRes_Text"); }
	}

	internal static class WizardStrings
	{
		public static string sRes_XmlOptionsPage_Caption() { return WizardsRes.GetString("sRes_XmlOptionsPage_Caption"); }
		public static string sRes_XmlOptionsPage_Description() { return WizardsRes.GetString("sRes_XmlOptionsPage_Description"); }
	}
}
