namespace JallaRel.DbTools.Wizards.SchemaExport
{
	// The texts of the schema export and import wizards and of their pages linked from 024 (SchemaExportWizard,
	// ConnectionPage, DataPage, RestoreProgressPage), written from their callers: each is read from the wizards'
	// table (WizardsRes) by a name that gives its text.
	internal static class ResourceStrings2
	{
		public static string WizardCaption() { return WizardsRes.GetString("SchemaExportWizard_SchemaExport"); }
		public static string NextButton() { return WizardsRes.WizardForm_btNextText; }
		public static string GenerateNowButton() { return WizardsRes.GetString("SchemaExportWizard_Export"); }
		public static string FinishButton() { return WizardsRes.GetString("SchemaExportWizard_Finish"); }
		public static string CancelButton() { return WizardsRes.WizardForm_btCancelText; }
		public static string SkipButton() { return WizardsRes.GetString("SchemaExportWizard_Skip"); }
		public static string AbortAllButton() { return WizardsRes.GetString("SchemaExportWizard_AbortAll"); }
		public static string DumpStarted() { return WizardsRes.GetString("SchemaExportWizard_DumpStarted"); }
		public static string DumpFinished() { return WizardsRes.GetString("SchemaExportWizard_DumpFinished"); }
		public static string DumpAbortWarning() { return WizardsRes.GetString("SchemaExportWizard_DumpAbortWarning"); }
		public static string BackupPageText() { return WizardsRes.GetString("SchemaExportWizard_Export"); }
		public static string BackupError() { return WizardsRes.GetString("SchemaExportWizard_BackupError"); }
		public static string OperationAborted() { return WizardsRes.GetString("SchemaExportWizard_OperationAborted"); }
		public static string ObjectProgressText() { return WizardsRes.GetString("SchemaExportWizard_ObjectProgressText"); }
		public static string TableDataObjectText() { return WizardsRes.GetString("SchemaExportWizard_TableDataObjectText"); }
		public static string TableDataProgressText() { return WizardsRes.GetString("SchemaExportWizard_TableDataProgressText"); }
		public static string TransactionOpened() { return WizardsRes.GetString("SchemaExportWizard_TransactionOpened"); }
		public static string DataPageCaption() { return WizardsRes.GetString("DataPage_Caption"); }
		public static string DataPageDescription() { return WizardsRes.GetString("DataPage_Description"); }
		public static string BackupConnectionCaption { get { return WizardsRes.GetString("ConnectionPage_BackupCaption"); } }
		public static string BackupConnectionDescription { get { return WizardsRes.GetString("ConnectionPage_BackupDescription"); } }
		public static string RestoreConnectionCaption { get { return WizardsRes.GetString("ConnectionPage_RestoreCaption"); } }
		public static string RestoreConnectionDescription { get { return WizardsRes.GetString("ConnectionPage_RestoreDescription"); } }
		public static string FilterSql { get { return WizardsRes.GetString("ConnectionPage_FilterSql"); } }
		// The restore progress page's caption and description stand under hidden names; their texts are not in the tree.
		public static string h0() { return null; }
		public static string j5() { return null; }
	}

	internal static class ControlTexts
	{
		public static string CopyTo { get { return WizardsRes.GetString("ConnectionPage_lbCopyToText"); } }
		public static string Databases { get { return WizardsRes.GetString("ConnectionPage_lbDatabasesText"); } }
		public static string FileName { get { return WizardsRes.GetString("ConnectionPage_lbFileNameText"); } }
		public static string Browse { get { return WizardsRes.GetString("ConnectionPage_btBrowseText"); } }
	}
}
