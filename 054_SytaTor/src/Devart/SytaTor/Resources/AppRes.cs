namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in AppRes.resx beside this file.
    /// </summary>
    internal class AppRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(AppRes));
                return resourceMan;
            }
        }

        internal static string AppEnvGeneralOptions_chkShowStatusBarText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_chkShowStatusBarText"); }
        }

        internal static string AppEnvGeneralOptions_chkSplashText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_chkSplashText"); }
        }

        internal static string AppEnvGeneralOptions_lbDisplayRecentText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbDisplayRecentText"); }
        }

        internal static string AppEnvGeneralOptions_lbDisplayWindowsText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbDisplayWindowsText"); }
        }

        internal static string AppEnvGeneralOptions_lbMenuItemsText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbMenuItemsText"); }
        }

        internal static string AppEnvGeneralOptions_lbRecentlyUsedText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbRecentlyUsedText"); }
        }

        internal static string AppEnvGeneralOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbSettingsText"); }
        }

        internal static string AppEnvGeneralOptions_lbStartText
        {
            get { return ResourceManager.GetString("AppEnvGeneralOptions_lbStartText"); }
        }

        internal static string BarCustomizationForm_btCloseText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btCloseText"); }
        }

        internal static string BarCustomizationForm_btDeleteBarText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btDeleteBarText"); }
        }

        internal static string BarCustomizationForm_btNBDlgCancelText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btNBDlgCancelText"); }
        }

        internal static string BarCustomizationForm_btNBDlgOkText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btNBDlgOkText"); }
        }

        internal static string BarCustomizationForm_btNewBarText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btNewBarText"); }
        }

        internal static string BarCustomizationForm_btOptions_ResetText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btOptions_ResetText"); }
        }

        internal static string BarCustomizationForm_btRenameBarText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btRenameBarText"); }
        }

        internal static string BarCustomizationForm_btResetBarText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_btResetBarText"); }
        }

        internal static string BarCustomizationForm_cbOptionsShowFullMenusPropertiesCaption
        {
            get { return ResourceManager.GetString("BarCustomizationForm_cbOptionsShowFullMenusPropertiesCaption"); }
        }

        internal static string BarCustomizationForm_cbOptions_ShowShortcutInTipsPropertiesCaption
        {
            get { return ResourceManager.GetString("BarCustomizationForm_cbOptions_ShowShortcutInTipsPropertiesCaption"); }
        }

        internal static string BarCustomizationForm_cbOptions_largeIconsPropertiesCaption
        {
            get { return ResourceManager.GetString("BarCustomizationForm_cbOptions_largeIconsPropertiesCaption"); }
        }

        internal static string BarCustomizationForm_cbOptions_showFullMenusAfterDelayPropertiesCaption
        {
            get { return ResourceManager.GetString("BarCustomizationForm_cbOptions_showFullMenusAfterDelayPropertiesCaption"); }
        }

        internal static string BarCustomizationForm_cbOptions_showTipsPropertiesCaption
        {
            get { return ResourceManager.GetString("BarCustomizationForm_cbOptions_showTipsPropertiesCaption"); }
        }

        internal static string BarCustomizationForm_lbCategoriesCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbCategoriesCaptionText"); }
        }

        internal static string BarCustomizationForm_lbCommandsCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbCommandsCaptionText"); }
        }

        internal static string BarCustomizationForm_lbDescCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbDescCaptionText"); }
        }

        internal static string BarCustomizationForm_lbNBDlgCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbNBDlgCaptionText"); }
        }

        internal static string BarCustomizationForm_lbOptions_MenuAnimationText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbOptions_MenuAnimationText"); }
        }

        internal static string BarCustomizationForm_lbOptions_OtherText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbOptions_OtherText"); }
        }

        internal static string BarCustomizationForm_lbOptions_PCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbOptions_PCaptionText"); }
        }

        internal static string BarCustomizationForm_lbToolbarCaptionText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_lbToolbarCaptionText"); }
        }

        internal static string BarCustomizationForm_tpCommandsText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_tpCommandsText"); }
        }

        internal static string BarCustomizationForm_tpOptionsText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_tpOptionsText"); }
        }

        internal static string BarCustomizationForm_tpToolbarsText
        {
            get { return ResourceManager.GetString("BarCustomizationForm_tpToolbarsText"); }
        }

        internal static string WorkspaceControl_lbStartText
        {
            get { return ResourceManager.GetString("WorkspaceControl_lbStartText"); }
        }
    }
}
