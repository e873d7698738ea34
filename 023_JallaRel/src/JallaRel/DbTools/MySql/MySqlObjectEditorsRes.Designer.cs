namespace JallaRel.DbTools.MySql {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MySqlObjectEditorsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        static MySqlObjectEditorsRes() {
            resourceCulture = ServiceManager.CultureInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JallaRel.DbTools.MySql.MySqlObjectEditorsRes", typeof(MySqlObjectEditorsRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string MySqlColumnEditorForm_chkAutoIncrementText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_chkAutoIncrementText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_chkBinaryText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_chkBinaryText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_chkUnsignedText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_chkUnsignedText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_chkZeroFillText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_chkZeroFillText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_lbCharsetText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_lbCharsetText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_lbCollationText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_lbCollationText", resourceCulture);
            }
        }

        internal static string MySqlColumnEditorForm_lbValuesText {
            get {
                return ResourceManager.GetString("MySqlColumnEditorForm_lbValuesText", resourceCulture);
            }
        }

        internal static string MySqlCustomIntervalControl_lbFormatText {
            get {
                return ResourceManager.GetString("MySqlCustomIntervalControl_lbFormatText", resourceCulture);
            }
        }

        internal static string MySqlCustomIntervalControl_lbIntervalText {
            get {
                return ResourceManager.GetString("MySqlCustomIntervalControl_lbIntervalText", resourceCulture);
            }
        }

        internal static string MySqlDatabaseEditorForm_gbPropertiesText {
            get {
                return ResourceManager.GetString("MySqlDatabaseEditorForm_gbPropertiesText", resourceCulture);
            }
        }

        internal static string MySqlDatabaseEditorForm_lbCharsetText {
            get {
                return ResourceManager.GetString("MySqlDatabaseEditorForm_lbCharsetText", resourceCulture);
            }
        }

        internal static string MySqlDatabaseEditorForm_lbCollationText {
            get {
                return ResourceManager.GetString("MySqlDatabaseEditorForm_lbCollationText", resourceCulture);
            }
        }

        internal static string MySqlDatabaseEditorForm_lbNameText {
            get {
                return ResourceManager.GetString("MySqlDatabaseEditorForm_lbNameText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_chkDropOnCompletionText {
            get {
                return ResourceManager.GetString("MySqlEventEditor_chkDropOnCompletionText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_chkEnableText {
            get {
                return ResourceManager.GetString("MySqlEventEditor_chkEnableText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_chkRecurrentText {
            get {
                return ResourceManager.GetString("MySqlEventEditor_chkRecurrentText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_lbBodyText {
            get {
                return ResourceManager.GetString("MySqlEventEditor_lbBodyText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_lbCommentText {
            get {
                return ResourceManager.GetString("MySqlEventEditor_lbCommentText", resourceCulture);
            }
        }

        internal static string MySqlEventEditor_tpEventTitle {
            get {
                return ResourceManager.GetString("MySqlEventEditor_tpEventTitle", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_gbEndsText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_gbEndsText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_gbRecurrenceText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_gbRecurrenceText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_gbStartsText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_gbStartsText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_lbEveryText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_lbEveryText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbCustomIntervalText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbCustomIntervalText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbDailyText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbDailyText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbEndsAfterText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbEndsAfterText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbEndsAtText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbEndsAtText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbEndsNoDateText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbEndsNoDateText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbMonthlyText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbMonthlyText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbStartsAtText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbStartsAtText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbStartsImmediatelyText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbStartsImmediatelyText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbWeeklyText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbWeeklyText", resourceCulture);
            }
        }

        internal static string MySqlEventRecurrenceControl_rbYearlyText {
            get {
                return ResourceManager.GetString("MySqlEventRecurrenceControl_rbYearlyText", resourceCulture);
            }
        }

        internal static string MySqlForeignKeyEditorForm_lbDatabaseText {
            get {
                return ResourceManager.GetString("MySqlForeignKeyEditorForm_lbDatabaseText", resourceCulture);
            }
        }

        internal static string MySqlForeignKeyEditorForm_Text {
            get {
                return ResourceManager.GetString("MySqlForeignKeyEditorForm_Text", resourceCulture);
            }
        }

        internal static string MySqlIndexEditorForm_lbIndexTypeText {
            get {
                return ResourceManager.GetString("MySqlIndexEditorForm_lbIndexTypeText", resourceCulture);
            }
        }

        internal static string MySqlIndexEditorForm_lbLengthText {
            get {
                return ResourceManager.GetString("MySqlIndexEditorForm_lbLengthText", resourceCulture);
            }
        }

        internal static string MySqlIndexEditorForm_rbBTreeText {
            get {
                return ResourceManager.GetString("MySqlIndexEditorForm_rbBTreeText", resourceCulture);
            }
        }

        internal static string MySqlIndexEditorForm_rbFullTextText {
            get {
                return ResourceManager.GetString("MySqlIndexEditorForm_rbFullTextText", resourceCulture);
            }
        }

        internal static string MySqlIndexEditorForm_rbHashText {
            get {
                return ResourceManager.GetString("MySqlIndexEditorForm_rbHashText", resourceCulture);
            }
        }

        internal static string MySqlIntervalsEditorForm_Text {
            get {
                return ResourceManager.GetString("MySqlIntervalsEditorForm_Text", resourceCulture);
            }
        }

        internal static string MySqlObjectPrivilegesEditorPage_lbUsersText {
            get {
                return ResourceManager.GetString("MySqlObjectPrivilegesEditorPage_lbUsersText", resourceCulture);
            }
        }

        internal static string MySqlProcedureEditor_lbCommentText {
            get {
                return ResourceManager.GetString("MySqlProcedureEditor_lbCommentText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceDailyControl_lbUnitsText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceDailyControl_lbUnitsText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceEveryBaseControl_lbEveryText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceEveryBaseControl_lbEveryText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceMonthlyControl_lbDayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceMonthlyControl_lbDayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceMonthlyControl_lbUnitsText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceMonthlyControl_lbUnitsText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_lbUnitsText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_lbUnitsText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbFridayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbFridayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbMondayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbMondayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbSaturdayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbSaturdayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbSundayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbSundayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbThursdayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbThursdayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbTuesdayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbTuesdayText", resourceCulture);
            }
        }

        internal static string MySqlRecurrenceWeeklyControl_rbWednesdayText {
            get {
                return ResourceManager.GetString("MySqlRecurrenceWeeklyControl_rbWednesdayText", resourceCulture);
            }
        }

        internal static string MySqlSqlSecurityControl_gbSecurityText {
            get {
                return ResourceManager.GetString("MySqlSqlSecurityControl_gbSecurityText", resourceCulture);
            }
        }

        internal static string MySqlSqlSecurityControl_rbDefinerText {
            get {
                return ResourceManager.GetString("MySqlSqlSecurityControl_rbDefinerText", resourceCulture);
            }
        }

        internal static string MySqlSqlSecurityControl_rbInvokerText {
            get {
                return ResourceManager.GetString("MySqlSqlSecurityControl_rbInvokerText", resourceCulture);
            }
        }

        internal static string MySqlSystemPrivilegeEditorPage_chkWithGrantOptionsText {
            get {
                return ResourceManager.GetString("MySqlSystemPrivilegeEditorPage_chkWithGrantOptionsText", resourceCulture);
            }
        }

        internal static string MySqlTableEditor_tpOptionsTitle {
            get {
                return ResourceManager.GetString("MySqlTableEditor_tpOptionsTitle", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_chkChecksumText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_chkChecksumText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_chkDefaultCharsetText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_chkDefaultCharsetText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_chkDelayKeyWriteText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_chkDelayKeyWriteText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_chkPackKeysText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_chkPackKeysText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbAutoIncrementText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbAutoIncrementText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbAvgRowLengthText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbAvgRowLengthText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbCharsetText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbCharsetText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbCollationText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbCollationText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbMaxRowsText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbMaxRowsText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbMinRowsText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbMinRowsText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbRowFormatText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbRowFormatText", resourceCulture);
            }
        }

        internal static string MySqlTableOptionsEditorPage_lbTableTypeText {
            get {
                return ResourceManager.GetString("MySqlTableOptionsEditorPage_lbTableTypeText", resourceCulture);
            }
        }

        internal static string MySqlTriggerEditor_lbTableNameText {
            get {
                return ResourceManager.GetString("MySqlTriggerEditor_lbTableNameText", resourceCulture);
            }
        }

        internal static string MySqlUdfEditor_chkAggregateText {
            get {
                return ResourceManager.GetString("MySqlUdfEditor_chkAggregateText", resourceCulture);
            }
        }

        internal static string MySqlUdfEditor_gbOptionsText {
            get {
                return ResourceManager.GetString("MySqlUdfEditor_gbOptionsText", resourceCulture);
            }
        }

        internal static string MySqlUdfEditor_lbLibraryText {
            get {
                return ResourceManager.GetString("MySqlUdfEditor_lbLibraryText", resourceCulture);
            }
        }

        internal static string MySqlUdfEditor_lbReturnTypeText {
            get {
                return ResourceManager.GetString("MySqlUdfEditor_lbReturnTypeText", resourceCulture);
            }
        }

        internal static string MySqlUniqueKeyEditorForm_lbLengthText {
            get {
                return ResourceManager.GetString("MySqlUniqueKeyEditorForm_lbLengthText", resourceCulture);
            }
        }

        internal static string MySqlUserCollectionViewer_colHostCaption {
            get {
                return ResourceManager.GetString("MySqlUserCollectionViewer_colHostCaption", resourceCulture);
            }
        }

        internal static string MySqlUserCollectionViewer_colMaxConnectionsCaption {
            get {
                return ResourceManager.GetString("MySqlUserCollectionViewer_colMaxConnectionsCaption", resourceCulture);
            }
        }

        internal static string MySqlUserCollectionViewer_colMaxQueriesCaption {
            get {
                return ResourceManager.GetString("MySqlUserCollectionViewer_colMaxQueriesCaption", resourceCulture);
            }
        }

        internal static string MySqlUserCollectionViewer_colMaxUpdatesCaption {
            get {
                return ResourceManager.GetString("MySqlUserCollectionViewer_colMaxUpdatesCaption", resourceCulture);
            }
        }

        internal static string MySqlUserCollectionViewer_colWithGrantOptionsCaption {
            get {
                return ResourceManager.GetString("MySqlUserCollectionViewer_colWithGrantOptionsCaption", resourceCulture);
            }
        }

        internal static string MySqlUserEditorPage_lbHostText {
            get {
                return ResourceManager.GetString("MySqlUserEditorPage_lbHostText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorPage_lbMaxConnectionsText {
            get {
                return ResourceManager.GetString("MySqlUserEditorPage_lbMaxConnectionsText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorPage_lbMaxQueriesText {
            get {
                return ResourceManager.GetString("MySqlUserEditorPage_lbMaxQueriesText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorPage_lbMaxUpdatesText {
            get {
                return ResourceManager.GetString("MySqlUserEditorPage_lbMaxUpdatesText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorPage_lbMaxUserConnectionsText {
            get {
                return ResourceManager.GetString("MySqlUserEditorPage_lbMaxUserConnectionsText", resourceCulture);
            }
        }

        internal static string MySqlUserSecurityEditor_tpObjectTitle {
            get {
                return ResourceManager.GetString("MySqlUserSecurityEditor_tpObjectTitle", resourceCulture);
            }
        }

        internal static string MySqlUserSecurityEditor_tpSSLTitle {
            get {
                return ResourceManager.GetString("MySqlUserSecurityEditor_tpSSLTitle", resourceCulture);
            }
        }

        internal static string MySqlUserSecurityEditor_tpSystemTitle {
            get {
                return ResourceManager.GetString("MySqlUserSecurityEditor_tpSystemTitle", resourceCulture);
            }
        }

        internal static string MySqlUserSSLEditorPage_lbAuthenticationText {
            get {
                return ResourceManager.GetString("MySqlUserSSLEditorPage_lbAuthenticationText", resourceCulture);
            }
        }

        internal static string MySqlUserSSLEditorPage_lbCipherText {
            get {
                return ResourceManager.GetString("MySqlUserSSLEditorPage_lbCipherText", resourceCulture);
            }
        }

        internal static string MySqlUserSSLEditorPage_lbIssuerText {
            get {
                return ResourceManager.GetString("MySqlUserSSLEditorPage_lbIssuerText", resourceCulture);
            }
        }

        internal static string MySqlUserSSLEditorPage_lbSubjectText {
            get {
                return ResourceManager.GetString("MySqlUserSSLEditorPage_lbSubjectText", resourceCulture);
            }
        }

        internal static string MySqlViewEditor_chkCheckOptionText {
            get {
                return ResourceManager.GetString("MySqlViewEditor_chkCheckOptionText", resourceCulture);
            }
        }

        internal static string MySqlViewEditor_gbOptionsText {
            get {
                return ResourceManager.GetString("MySqlViewEditor_gbOptionsText", resourceCulture);
            }
        }

        internal static string MySqlViewEditor_rbCascadedText {
            get {
                return ResourceManager.GetString("MySqlViewEditor_rbCascadedText", resourceCulture);
            }
        }

        internal static string MySqlViewEditor_rbLocalText {
            get {
                return ResourceManager.GetString("MySqlViewEditor_rbLocalText", resourceCulture);
            }
        }

        internal static string MySqlViewEditor_tpAdvancedTitle {
            get {
                return ResourceManager.GetString("MySqlViewEditor_tpAdvancedTitle", resourceCulture);
            }
        }
    }
}
