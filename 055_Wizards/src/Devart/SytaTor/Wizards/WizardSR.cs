namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Looks up the part's texts, kept in WizardSR.resx beside this file.
    /// </summary>
    internal class WizardSR
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(WizardSR));
                return resourceMan;
            }
        }

        internal static string ChooseItemsPage_DirectoryMode_Caption
        {
            get { return ResourceManager.GetString("ChooseItemsPage_DirectoryMode_Caption"); }
        }

        internal static string ChooseItemsPage_DirectoryMode_Description
        {
            get { return ResourceManager.GetString("ChooseItemsPage_DirectoryMode_Description"); }
        }

        internal static string ChooseItemsPage_FileMode_Caption
        {
            get { return ResourceManager.GetString("ChooseItemsPage_FileMode_Caption"); }
        }

        internal static string ChooseItemsPage_FileMode_Description
        {
            get { return ResourceManager.GetString("ChooseItemsPage_FileMode_Description"); }
        }

        internal static string ChooseSourcePage_Caption
        {
            get { return ResourceManager.GetString("ChooseSourcePage_Caption"); }
        }

        internal static string ChooseSourcePage_Description
        {
            get { return ResourceManager.GetString("ChooseSourcePage_Description"); }
        }

        internal static string DbfOptionsPage_DescriptionText
        {
            get { return ResourceManager.GetString("DbfOptionsPage_DescriptionText"); }
        }

        internal static string DbfOptionsPage_ScaleText
        {
            get { return ResourceManager.GetString("DbfOptionsPage_ScaleText"); }
        }

        internal static string ExportColumnsPage_ColumnAlias
        {
            get { return ResourceManager.GetString("ExportColumnsPage_ColumnAlias"); }
        }

        internal static string ExportColumnsPage_ColumnDataType
        {
            get { return ResourceManager.GetString("ExportColumnsPage_ColumnDataType"); }
        }

        internal static string ExportColumnsPage_ColumnField
        {
            get { return ResourceManager.GetString("ExportColumnsPage_ColumnField"); }
        }

        internal static string FormattingCancelled
        {
            get { return ResourceManager.GetString("FormattingCancelled"); }
        }

        internal static string OdbcOptionsPage_ConnectionSuccess
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_ConnectionSuccess"); }
        }

        internal static string OdbcOptionsPage_DSNError
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_DSNError"); }
        }

        internal static string OdbcOptionsPage_NoProperties
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_NoProperties"); }
        }

        internal static string SqlFormatterWizard_ActionText
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_ActionText"); }
        }

        internal static string SqlFormatterWizard_Caption
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_Caption"); }
        }

        internal static string SqlFormatterWizard_ProgressPageCaption
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_ProgressPageCaption"); }
        }

        internal static string SqlFormatterWizard_ProgressPageDescription
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_ProgressPageDescription"); }
        }

        internal static string SqlFormatterWizard_ProgressText
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_ProgressText"); }
        }

        internal static string SqlFormatterWizard_Result
        {
            get { return ResourceManager.GetString("SqlFormatterWizard_Result"); }
        }
    }
}
