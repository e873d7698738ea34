namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (the export wizard's progress page): the page's texts, kept in SR.
	/// </summary>
	internal static class ControlTexts
	{
		public static string ExportProgressPage_Status() { return SR.ExportProgressPage_Status; }
		public static string ExportProgressPage_StatusText() { return SR.ExportProgressPage_StatusText; }
	}
}
