namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in ServicesRes.resx beside this file.
    /// </summary>
    internal class ServicesRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(ServicesRes));
                return resourceMan;
            }
        }

        internal static string ErrorListControl_btnErrorsCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_btnErrorsCaption"); }
        }

        internal static string ErrorListControl_btnMessagesCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_btnMessagesCaption"); }
        }

        internal static string ErrorListControl_btnWarningsCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_btnWarningsCaption"); }
        }

        internal static string ErrorListControl_colColumnColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colColumnColumnName"); }
        }

        internal static string ErrorListControl_colDescriptionColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colDescriptionColumnName"); }
        }

        internal static string ErrorListControl_colImageColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colImageColumnName"); }
        }

        internal static string ErrorListControl_colLineColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colLineColumnName"); }
        }

        internal static string ErrorListControl_colLocationColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colLocationColumnName"); }
        }

        internal static string ErrorListControl_colNumberColumnName
        {
            get { return ResourceManager.GetString("ErrorListControl_colNumberColumnName"); }
        }

        internal static string ErrorListControl_miClearCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_miClearCaption"); }
        }

        internal static string ErrorListControl_miCopyCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_miCopyCaption"); }
        }

        internal static string ErrorListControl_miGotoErrorCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_miGotoErrorCaption"); }
        }

        internal static string ErrorListControl_miWordWrapCaption
        {
            get { return ResourceManager.GetString("ErrorListControl_miWordWrapCaption"); }
        }

        internal static string ExplorerControl_btAddConnectionHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btAddConnectionHint"); }
        }

        internal static string ExplorerControl_btBackCaption
        {
            get { return ResourceManager.GetString("ExplorerControl_btBackCaption"); }
        }

        internal static string ExplorerControl_btBackHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btBackHint"); }
        }

        internal static string ExplorerControl_btCancelCaption
        {
            get { return ResourceManager.GetString("ExplorerControl_btCancelCaption"); }
        }

        internal static string ExplorerControl_btCancelHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btCancelHint"); }
        }

        internal static string ExplorerControl_btFilterCaption
        {
            get { return ResourceManager.GetString("ExplorerControl_btFilterCaption"); }
        }

        internal static string ExplorerControl_btFilterHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btFilterHint"); }
        }

        internal static string ExplorerControl_btForwardCaption
        {
            get { return ResourceManager.GetString("ExplorerControl_btForwardCaption"); }
        }

        internal static string ExplorerControl_btForwardHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btForwardHint"); }
        }

        internal static string ExplorerControl_btRefreshCaption
        {
            get { return ResourceManager.GetString("ExplorerControl_btRefreshCaption"); }
        }

        internal static string ExplorerControl_btRefreshHint
        {
            get { return ResourceManager.GetString("ExplorerControl_btRefreshHint"); }
        }

        internal static string ExplorerControl_toolBarText
        {
            get { return ResourceManager.GetString("ExplorerControl_toolBarText"); }
        }

        internal static string ModuleLoadingErrorForm_btSendText
        {
            get { return ResourceManager.GetString("ModuleLoadingErrorForm_btSendText"); }
        }

        internal static string ModuleLoadingErrorForm_chkAdditionText
        {
            get { return ResourceManager.GetString("ModuleLoadingErrorForm_chkAdditionText"); }
        }
    }
}
