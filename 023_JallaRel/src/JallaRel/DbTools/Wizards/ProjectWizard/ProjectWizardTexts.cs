namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	// The texts of the progress page (linked from 024), written from their callers: each is read from the
	// wizards' table (WizardsRes) by a name that gives its text.
	internal static class ResourceStrings2
	{
		public static string ProjectProgressPageCaption { get { return WizardsRes.GetString("ProjectProgressPage_CreatingProject"); } }
		public static string ProjectProgressPageDescription { get { return WizardsRes.GetString("ProjectProgressPage_ImportingObjectsIntoTheProject"); } }
	}

	internal static class ControlTexts
	{
		public static string ProjectWizardStatustextLabel { get { return WizardsRes.GetString("ProjectProgressPage_lbStatusText"); } }
	}
}
