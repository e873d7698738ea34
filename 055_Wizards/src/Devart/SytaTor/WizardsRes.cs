namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in WizardsRes.resx beside this file.
    /// </summary>
    internal class WizardsRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(WizardsRes));
                return resourceMan;
            }
        }

        internal static string AccessOptionsPage_btBrowseFileText
        {
            get { return ResourceManager.GetString("AccessOptionsPage_btBrowseFileText"); }
        }

        internal static string AccessOptionsPage_lbDescriptionText
        {
            get { return ResourceManager.GetString("AccessOptionsPage_lbDescriptionText"); }
        }

        internal static string AccessOptionsPage_lbFileNameText
        {
            get { return ResourceManager.GetString("AccessOptionsPage_lbFileNameText"); }
        }

        internal static string AccessOptionsPage_lbPasswordText
        {
            get { return ResourceManager.GetString("AccessOptionsPage_lbPasswordText"); }
        }

        internal static string ChooseSourcePage_lbDirectoryModeDescriptionText
        {
            get { return ResourceManager.GetString("ChooseSourcePage_lbDirectoryModeDescriptionText"); }
        }

        internal static string ChooseSourcePage_lbFileModeDescriptionText
        {
            get { return ResourceManager.GetString("ChooseSourcePage_lbFileModeDescriptionText"); }
        }

        internal static string ChooseSourcePage_rbDirectoriesText
        {
            get { return ResourceManager.GetString("ChooseSourcePage_rbDirectoriesText"); }
        }

        internal static string ChooseSourcePage_rbFilesText
        {
            get { return ResourceManager.GetString("ChooseSourcePage_rbFilesText"); }
        }

        internal static string CsvOptionsPage_chShowTableHeaderText
        {
            get { return ResourceManager.GetString("CsvOptionsPage_chShowTableHeaderText"); }
        }

        internal static string CsvOptionsPage_chUseUnicodeText
        {
            get { return ResourceManager.GetString("CsvOptionsPage_chUseUnicodeText"); }
        }

        internal static string CsvOptionsPage_lbColumnSeparatorText
        {
            get { return ResourceManager.GetString("CsvOptionsPage_lbColumnSeparatorText"); }
        }

        internal static string CsvOptionsPage_lbCommentText
        {
            get { return ResourceManager.GetString("CsvOptionsPage_lbCommentText"); }
        }

        internal static string CsvOptionsPage_lbQuoteStringText
        {
            get { return ResourceManager.GetString("CsvOptionsPage_lbQuoteStringText"); }
        }

        internal static string ExportColumnsPage_lbBooleanText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbBooleanText"); }
        }

        internal static string ExportColumnsPage_lbCurrencyText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbCurrencyText"); }
        }

        internal static string ExportColumnsPage_lbDateText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbDateText"); }
        }

        internal static string ExportColumnsPage_lbDateTimeText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbDateTimeText"); }
        }

        internal static string ExportColumnsPage_lbFloatText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbFloatText"); }
        }

        internal static string ExportColumnsPage_lbIntegerText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbIntegerText"); }
        }

        internal static string ExportColumnsPage_lbNullStringText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbNullStringText"); }
        }

        internal static string ExportColumnsPage_lbTimeText
        {
            get { return ResourceManager.GetString("ExportColumnsPage_lbTimeText"); }
        }

        internal static string ExportColumnsPage_tpColumnsTitle
        {
            get { return ResourceManager.GetString("ExportColumnsPage_tpColumnsTitle"); }
        }

        internal static string ExportColumnsPage_tpFormatsTitle
        {
            get { return ResourceManager.GetString("ExportColumnsPage_tpFormatsTitle"); }
        }

        internal static string ExportRangePage_btAllText
        {
            get { return ResourceManager.GetString("ExportRangePage_btAllText"); }
        }

        internal static string ExportRangePage_btRangeText
        {
            get { return ResourceManager.GetString("ExportRangePage_btRangeText"); }
        }

        internal static string ExportRangePage_btSelectedText
        {
            get { return ResourceManager.GetString("ExportRangePage_btSelectedText"); }
        }

        internal static string ExportRangePage_btTempFileText
        {
            get { return ResourceManager.GetString("ExportRangePage_btTempFileText"); }
        }

        internal static string ExportRangePage_lbCountText
        {
            get { return ResourceManager.GetString("ExportRangePage_lbCountText"); }
        }

        internal static string ExportRangePage_lbStartText
        {
            get { return ResourceManager.GetString("ExportRangePage_lbStartText"); }
        }

        internal static string ExportRangePage_lbTemplateText
        {
            get { return ResourceManager.GetString("ExportRangePage_lbTemplateText"); }
        }

        internal static string OdbcOptionsPage_bnBuildText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_bnBuildText"); }
        }

        internal static string OdbcOptionsPage_bnRefreshText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_bnRefreshText"); }
        }

        internal static string OdbcOptionsPage_bnTestConnectionText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_bnTestConnectionText"); }
        }

        internal static string OdbcOptionsPage_gbLoginText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_gbLoginText"); }
        }

        internal static string OdbcOptionsPage_gbSpecificationText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_gbSpecificationText"); }
        }

        internal static string OdbcOptionsPage_lbNameText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_lbNameText"); }
        }

        internal static string OdbcOptionsPage_lbPasswordText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_lbPasswordText"); }
        }

        internal static string OdbcOptionsPage_rbConnectionStringText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_rbConnectionStringText"); }
        }

        internal static string OdbcOptionsPage_rbSystemText
        {
            get { return ResourceManager.GetString("OdbcOptionsPage_rbSystemText"); }
        }

        internal static string RtfOptionsPage_chkUseUnicodeText
        {
            get { return ResourceManager.GetString("RtfOptionsPage_chkUseUnicodeText"); }
        }
    }
}
