using System.Resources;
using System.Text.RegularExpressions;

// The wizards' texts under the name their pages give them (WizardsRes); the texts are not in the tree, so
// WizardsRes.resx beside this file holds the wizard frame's texts and other keys read as their control's name.
namespace JallaRel.DbTools.Wizards
{
	internal static class WizardsRes
	{
		private static readonly ResourceManager resources =
			new ResourceManager("JallaRel.DbTools.Wizards.WizardsRes", typeof(WizardsRes).Assembly);

		internal static string GetString(string key)
		{
			string text = resources.GetString(key, ServiceManager.CultureInfo);
			if (text != null)
				return text;
			// A key with no text in the table reads as its control's name: "TextOptionsPage_chkQuoteText" gives "Quote".
			string name = Regex.Replace(key.Substring(key.LastIndexOf('_') + 1), "^(bt|lb|chk|gb|tp|rb|ed)(?=[A-Z])|(?<=.)(Text|Title|Caption)$", "");
			return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
		}

		internal static string DataFormatsPage_lbBoolText { get { return GetString("DataFormatsPage_lbBoolText"); } }
		internal static string DataFormatsPage_lbCurrencyText { get { return GetString("DataFormatsPage_lbCurrencyText"); } }
		internal static string DataFormatsPage_lbDateText { get { return GetString("DataFormatsPage_lbDateText"); } }
		internal static string DataFormatsPage_lbDateTimeText { get { return GetString("DataFormatsPage_lbDateTimeText"); } }
		internal static string DataFormatsPage_lbFloatText { get { return GetString("DataFormatsPage_lbFloatText"); } }
		internal static string DataFormatsPage_lbIntegerText { get { return GetString("DataFormatsPage_lbIntegerText"); } }
		internal static string DataFormatsPage_lbTimeText { get { return GetString("DataFormatsPage_lbTimeText"); } }
		internal static string DataFormatsPage_nameColumnCaption { get { return GetString("DataFormatsPage_nameColumnCaption"); } }
		internal static string DataFormatsPage_tpColumnsTitle { get { return GetString("DataFormatsPage_tpColumnsTitle"); } }
		internal static string DataFormatsPage_tpFormatsTitle { get { return GetString("DataFormatsPage_tpFormatsTitle"); } }
		internal static string DataFormatsPage_typeColumnCaption { get { return GetString("DataFormatsPage_typeColumnCaption"); } }
		internal static string ExportFinishPage_chkOpenText { get { return GetString("ExportFinishPage_chkOpenText"); } }
		internal static string FileFormatPage_btDestFileText { get { return GetString("FileFormatPage_btDestFileText"); } }
		internal static string FileFormatPage_btExcelText { get { return GetString("FileFormatPage_btExcelText"); } }
		internal static string FileFormatPage_btHtmlText { get { return GetString("FileFormatPage_btHtmlText"); } }
		internal static string FileFormatPage_btTempFileText { get { return GetString("FileFormatPage_btTempFileText"); } }
		internal static string FileFormatPage_btTextText { get { return GetString("FileFormatPage_btTextText"); } }
		internal static string FileFormatPage_btXmlText { get { return GetString("FileFormatPage_btXmlText"); } }
		internal static string FileFormatPage_lbPathText { get { return GetString("FileFormatPage_lbPathText"); } }
		internal static string FileFormatPage_lbTemplateText { get { return GetString("FileFormatPage_lbTemplateText"); } }
		internal static string TextOptionsPage_btOtherText { get { return GetString("TextOptionsPage_btOtherText"); } }
		internal static string TextOptionsPage_btTabText { get { return GetString("TextOptionsPage_btTabText"); } }
		internal static string TextOptionsPage_btWhitespaceText { get { return GetString("TextOptionsPage_btWhitespaceText"); } }
		internal static string TextOptionsPage_chkAlignColumnsText { get { return GetString("TextOptionsPage_chkAlignColumnsText"); } }
		internal static string TextOptionsPage_chkQuoteText { get { return GetString("TextOptionsPage_chkQuoteText"); } }
		internal static string TextOptionsPage_gbSeparatorsText { get { return GetString("TextOptionsPage_gbSeparatorsText"); } }
		internal static string TextOptionsPage_lbEndText { get { return GetString("TextOptionsPage_lbEndText"); } }
		internal static string TextOptionsPage_lbStartText { get { return GetString("TextOptionsPage_lbStartText"); } }
		internal static string WizardForm_btBackText { get { return GetString("WizardForm_btBackText"); } }
		internal static string WizardForm_btCancelText { get { return GetString("WizardForm_btCancelText"); } }
		internal static string WizardForm_btHelpText { get { return GetString("WizardForm_btHelpText"); } }
		internal static string WizardForm_btNextText { get { return GetString("WizardForm_btNextText"); } }
		internal static string WizardForm_lbDescriptionText { get { return GetString("WizardForm_lbDescriptionText"); } }
		internal static string WizardForm_lbStepText { get { return GetString("WizardForm_lbStepText"); } }
		internal static string WizardForm_Text { get { return GetString("WizardForm_Text"); } }
		internal static string DdlOptionsPage_chkSaveAsDefaultText { get { return GetString("DdlOptionsPage_chkSaveAsDefaultText"); } }
		internal static string DdlOptionsPage_Caption { get { return GetString("DdlOptionsPage_Caption"); } }
		internal static string DdlOptionsPage_Description { get { return GetString("DdlOptionsPage_Description"); } }
		internal static string BackupFinishPage_chkOpenText { get { return GetString("BackupFinishPage_chkOpenText"); } }
		internal static string DdlObjectPage_chkShowAllText { get { return GetString("DdlObjectPage_chkShowAllText"); } }
		internal static string DdlProgressPage_lbStatusText { get { return GetString("DdlProgressPage_lbStatusText"); } }
		internal static string ModePage_btDataText { get { return GetString("ModePage_btDataText"); } }
		internal static string ModePage_btStructureAndDataText { get { return GetString("ModePage_btStructureAndDataText"); } }
		internal static string ModePage_btStructureText { get { return GetString("ModePage_btStructureText"); } }
		internal static string ModePage_chkAllObjectsText { get { return GetString("ModePage_chkAllObjectsText"); } }
		internal static string ModePage_lbChooseText { get { return GetString("ModePage_lbChooseText"); } }
		internal static string ProgressControl_lbOperationsText { get { return GetString("ProgressControl_lbOperationsText"); } }
		internal static string ProjectImportPage_chkCreateText { get { return GetString("ProjectImportPage_chkCreateText"); } }
		internal static string ProjectImportPage_chkImportText { get { return GetString("ProjectImportPage_chkImportText"); } }
		internal static string ProjectImportPage_lbConnectionText { get { return GetString("ProjectImportPage_lbConnectionText"); } }
		internal static string ProjectImportPage_lbDatabaseText { get { return GetString("ProjectImportPage_lbDatabaseText"); } }
		internal static string ProjectImportPage_lbDescriptionText { get { return GetString("ProjectImportPage_lbDescriptionText"); } }
		internal static string ProjectImportPage_lbOptionsDescriptionText { get { return GetString("ProjectImportPage_lbOptionsDescriptionText"); } }
		internal static string ProjectNamePage_chkImportText { get { return GetString("ProjectNamePage_chkImportText"); } }
		internal static string ProjectNamePage_lbImportText { get { return GetString("ProjectNamePage_lbImportText"); } }
		internal static string ProjectOptionsPage_chkCreateFoldersText { get { return GetString("ProjectOptionsPage_chkCreateFoldersText"); } }
		internal static string ProjectOptionsPage_lbConnectionText { get { return GetString("ProjectOptionsPage_lbConnectionText"); } }
		internal static string ProjectOptionsPage_lbCreateFoldersText { get { return GetString("ProjectOptionsPage_lbCreateFoldersText"); } }
	}
}
