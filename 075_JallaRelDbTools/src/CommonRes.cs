namespace JallaRel.DbTools.CommonRes {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class CommonRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        static CommonRes() {
            resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
        }
        
        public CommonRes() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager(typeof(CommonRes));
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutForm_btOkText {
            get {
                return ResourceManager.GetString("AboutForm_btOkText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbBetaText {
            get {
                return ResourceManager.GetString("AboutForm_lbBetaText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbEmailText {
            get {
                return ResourceManager.GetString("AboutForm_lbEmailText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbForumAddressText {
            get {
                return ResourceManager.GetString("AboutForm_lbForumAddressText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbNameText {
            get {
                return ResourceManager.GetString("AboutForm_lbNameText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbOrderAddressText {
            get {
                return ResourceManager.GetString("AboutForm_lbOrderAddressText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbVersionText {
            get {
                return ResourceManager.GetString("AboutForm_lbVersionText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbWarningText {
            get {
                return ResourceManager.GetString("AboutForm_lbWarningText", resourceCulture);
            }
        }
        
        public static string AboutForm_lbWebText {
            get {
                return ResourceManager.GetString("AboutForm_lbWebText", resourceCulture);
            }
        }
        
        public static string DbToolsException {
            get {
                return ResourceManager.GetString("DbToolsException", resourceCulture);
            }
        }
        
        public static string DuplicateDdlForm_Text {
            get {
                return ResourceManager.GetString("DuplicateDdlForm_Text", resourceCulture);
            }
        }
        
        public static string DuplicateDdlForm_btCancelText {
            get {
                return ResourceManager.GetString("DuplicateDdlForm_btCancelText", resourceCulture);
            }
        }
        
        public static string DuplicateDdlForm_btHelpText {
            get {
                return ResourceManager.GetString("DuplicateDdlForm_btHelpText", resourceCulture);
            }
        }
        
        public static string DuplicateDdlForm_btOkText {
            get {
                return ResourceManager.GetString("DuplicateDdlForm_btOkText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_Text {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_Text", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_btCancelText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_btCancelText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_btOkText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_btOkText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_chkCopyDataText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_chkCopyDataText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_chkShowDdlText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_chkShowDdlText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_lbNameText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_lbNameText", resourceCulture);
            }
        }
        
        public static string DuplicateObjectForm_lbSchemaText {
            get {
                return ResourceManager.GetString("DuplicateObjectForm_lbSchemaText", resourceCulture);
            }
        }
        
        public static string ErrorCodes {
            get {
                return ResourceManager.GetString("ErrorCodes", resourceCulture);
            }
        }
        
        public static string FindObjectControl_Text {
            get {
                return ResourceManager.GetString("FindObjectControl_Text", resourceCulture);
            }
        }
        
        public static string FindObjectControl_btSourseObjectsText {
            get {
                return ResourceManager.GetString("FindObjectControl_btSourseObjectsText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_btStartText {
            get {
                return ResourceManager.GetString("FindObjectControl_btStartText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkAllDatabasesText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkAllDatabasesText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkCaseText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkCaseText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkSelectAllText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkSelectAllText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkTextOutputText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkTextOutputText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkWholeWordText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkWholeWordText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_chkWildCardsText {
            get {
                return ResourceManager.GetString("FindObjectControl_chkWildCardsText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_exFindOptionsText {
            get {
                return ResourceManager.GetString("FindObjectControl_exFindOptionsText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_exLookInText {
            get {
                return ResourceManager.GetString("FindObjectControl_exLookInText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_lbFindWhatText {
            get {
                return ResourceManager.GetString("FindObjectControl_lbFindWhatText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_lbNameText {
            get {
                return ResourceManager.GetString("FindObjectControl_lbNameText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_lbObjectTypeText {
            get {
                return ResourceManager.GetString("FindObjectControl_lbObjectTypeText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_lbOwnerText {
            get {
                return ResourceManager.GetString("FindObjectControl_lbOwnerText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_rbDataSearchText {
            get {
                return ResourceManager.GetString("FindObjectControl_rbDataSearchText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_rbFullTextSearchText {
            get {
                return ResourceManager.GetString("FindObjectControl_rbFullTextSearchText", resourceCulture);
            }
        }
        
        public static string FindObjectControl_rbSimpleSearchText {
            get {
                return ResourceManager.GetString("FindObjectControl_rbSimpleSearchText", resourceCulture);
            }
        }
        
        public static string FormCustomizeColumns_Text {
            get {
                return ResourceManager.GetString("FormCustomizeColumns_Text", resourceCulture);
            }
        }
        
        public static string FormCustomizeColumns_btCancelText {
            get {
                return ResourceManager.GetString("FormCustomizeColumns_btCancelText", resourceCulture);
            }
        }
        
        public static string FormCustomizeColumns_btOkText {
            get {
                return ResourceManager.GetString("FormCustomizeColumns_btOkText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_Text {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_Text", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_btCancelText {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_btCancelText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_btOKText {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_btOKText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_btTestConnectionText {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_btTestConnectionText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_lbProviderText {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_lbProviderText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_propertyGridText {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_propertyGridText", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_tpAllTitle {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_tpAllTitle", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_tpConnectionTitle {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_tpConnectionTitle", resourceCulture);
            }
        }
        
        public static string IdeConnectionEditorForm_tpDataSourceTitle {
            get {
                return ResourceManager.GetString("IdeConnectionEditorForm_tpDataSourceTitle", resourceCulture);
            }
        }
        
        public static string InvalidPercentPctthreshold {
            get {
                return ResourceManager.GetString("InvalidPercentPctthreshold", resourceCulture);
            }
        }
        
        public static string NewObjectForm_Text {
            get {
                return ResourceManager.GetString("NewObjectForm_Text", resourceCulture);
            }
        }
        
        public static string NewObjectForm_btCancelText {
            get {
                return ResourceManager.GetString("NewObjectForm_btCancelText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_btHelpText {
            get {
                return ResourceManager.GetString("NewObjectForm_btHelpText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_chObjectText {
            get {
                return ResourceManager.GetString("NewObjectForm_chObjectText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_lbLocationText {
            get {
                return ResourceManager.GetString("NewObjectForm_lbLocationText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_lbNameText {
            get {
                return ResourceManager.GetString("NewObjectForm_lbNameText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_lbTypeText {
            get {
                return ResourceManager.GetString("NewObjectForm_lbTypeText", resourceCulture);
            }
        }
        
        public static string NewObjectForm_miRefreshCaption {
            get {
                return ResourceManager.GetString("NewObjectForm_miRefreshCaption", resourceCulture);
            }
        }
        
        public static string Query {
            get {
                return ResourceManager.GetString("Query", resourceCulture);
            }
        }
        
        public static string Sql {
            get {
                return ResourceManager.GetString("Sql", resourceCulture);
            }
        }
        
        public static string TrialForm_Text {
            get {
                return ResourceManager.GetString("TrialForm_Text", resourceCulture);
            }
        }
        
        public static string TrialForm_btCloseText {
            get {
                return ResourceManager.GetString("TrialForm_btCloseText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbFeedBackText {
            get {
                return ResourceManager.GetString("TrialForm_lbFeedBackText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbOrderText {
            get {
                return ResourceManager.GetString("TrialForm_lbOrderText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbProductNameText {
            get {
                return ResourceManager.GetString("TrialForm_lbProductNameText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbSecondsText {
            get {
                return ResourceManager.GetString("TrialForm_lbSecondsText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbTrialCenterText {
            get {
                return ResourceManager.GetString("TrialForm_lbTrialCenterText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbTrialFinishedText {
            get {
                return ResourceManager.GetString("TrialForm_lbTrialFinishedText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbTrialLeftText {
            get {
                return ResourceManager.GetString("TrialForm_lbTrialLeftText", resourceCulture);
            }
        }
        
        public static string TrialForm_lbTrialRightText {
            get {
                return ResourceManager.GetString("TrialForm_lbTrialRightText", resourceCulture);
            }
        }
    }
}
