using JallaRel.DbTools;

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute(
    "System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal class LocalizedStrings
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

	static LocalizedStrings()
	{
		resourceCulture = ServiceManager.CultureInfo;
	}

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = 
                new global::System.Resources.ResourceManager(
                typeof(LocalizedStrings));
            resourceMan = temp;
        }
        return resourceMan;
    }


    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Globalization.CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string GetAdditionalInfoBtCancelText()
    {
        return GetResourceManager().GetString("AdditionalInfo_btCancelText", resourceCulture);
    }

    internal static string GetAdditionalInfoBtOkText()
    {
        return GetResourceManager().GetString("AdditionalInfo_btOkText", resourceCulture);
    }

    internal static string GetAdditionalInfoLbCommentsText()
    {
        return GetResourceManager().GetString("AdditionalInfo_lbCommentsText", resourceCulture);
    }

    internal static string GetAdditionalInfoLbStepsText()
    {
        return GetResourceManager().GetString("AdditionalInfo_lbStepsText", resourceCulture);
    }

    internal static string GetAdditionalInfoText()
    {
        return GetResourceManager().GetString("AdditionalInfo_Text", resourceCulture);
    }

    internal static string GetErrorReportFormBtDontSendText()
    {
        return GetResourceManager().GetString("ErrorReportForm_btDontSendText", resourceCulture);
    }

    internal static string GetErrorReportFormBtSendText()
    {
        return GetResourceManager().GetString("ErrorReportForm_btSendText", resourceCulture);
    }

    internal static string GetErrorReportFormChkAdditionText()
    {
        return GetResourceManager().GetString("ErrorReportForm_chkAdditionText", resourceCulture);
    }

    internal static string GetErrorReportFormLbSeeReportText()
    {
        return GetResourceManager().GetString("ErrorReportForm_lbSeeReportText", resourceCulture);
    }

    internal static string GetErrorReportFormLbTellText()
    {
        return GetResourceManager().GetString("ErrorReportForm_lbTellText", resourceCulture);
    }

    internal static string GetReportContentsFormBtCloseText()
    {
        return GetResourceManager().GetString("ReportContentsForm_btCloseText", resourceCulture);
    }

    internal static string GetReportContentsFormLFileReportText()
    {
        return GetResourceManager().GetString("ReportContentsForm_lFileReportText", resourceCulture);
    }

    internal static string GetReportContentsFormLReportInfoText()
    {
        return GetResourceManager().GetString("ReportContentsForm_lReportInfoText", resourceCulture);
    }

    internal static string GetReportContentsFormText()
    {
        return GetResourceManager().GetString("ReportContentsForm_Text", resourceCulture);
    }
}
