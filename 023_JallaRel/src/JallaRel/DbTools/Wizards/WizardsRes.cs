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
	}
}
