[global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal class StringResources
  {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;

        public StringResources()
    {
        }

        internal static global::System.Resources.ResourceManager GetResourceManager()
    {
                if ((resourceMan == null))
        {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(StringResources));
                    resourceMan = temp;
                }
                return resourceMan;
        }

        internal static global::System.Globalization.CultureInfo GetCulture()
    {
                return resourceCulture;
        }

        internal static void SetCulture(global::System.Globalization.CultureInfo value)
    {
                resourceCulture = value;
        }

        internal static string GetCheckConstraintNameLabel()
    {
                return GetResourceManager().GetString("DbCheckConstraintEditorForm_lbNameText", resourceCulture);
        }

        internal static string GetCheckConstraintSearchConditionLabel()
    {
                return GetResourceManager().GetString("DbCheckConstraintEditorForm_lbSearchConditionText", resourceCulture);
        }

        internal static string GetCheckConstraintEditorTitle()
    {
                return GetResourceManager().GetString("DbCheckConstraintEditorForm_Text", resourceCulture);
        }

        internal static string GetColumnNullableCheckText()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_chkNullableText", resourceCulture);
        }

        internal static string GetColumnPrimaryCheckText()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_chkPrimaryText", resourceCulture);
        }

        internal static string GetColumnUniqueCheckText()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_chkUniqueText", resourceCulture);
        }

        internal static string GetColumnNameLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbColumnNameText", resourceCulture);
        }

        internal static string GetColumnTypeLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbColumnTypeText", resourceCulture);
        }

        internal static string GetColumnCommentLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbCommentText", resourceCulture);
        }

        internal static string GetColumnDefaultValueLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbDefaultValueText", resourceCulture);
        }

        internal static string GetColumnLengthLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbLengthText", resourceCulture);
        }

        internal static string GetColumnPrecisionLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbPrecisionText", resourceCulture);
        }

        internal static string GetColumnScaleLabel()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_lbScaleText", resourceCulture);
        }

        internal static string GetColumnEditorTitle()
    {
                return GetResourceManager().GetString("DbColumnEditorForm_Text", resourceCulture);
        }

        internal static string GetForeignKeyAvailableColumnsLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_icColumnsAvailableLabel", resourceCulture);
        }

        internal static string GetForeignKeySelectedColumnsLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_icColumnsSelectionLabel", resourceCulture);
        }

        internal static string GetForeignKeyConstraintColumnsLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbConstraintColumnsText", resourceCulture);
        }

        internal static string GetForeignKeyConstraintLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbConstraintText", resourceCulture);
        }

        internal static string GetForeignKeyDeleteRuleLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbDeleteRuleText", resourceCulture);
        }

        internal static string GetForeignKeyNameLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbNameText", resourceCulture);
        }

        internal static string GetForeignKeyReferencedTableLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbReferencedTableText", resourceCulture);
        }

        internal static string GetForeignKeyUpdateRuleLabel()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_lbUpdateRuleText", resourceCulture);
        }

        internal static string GetForeignKeyAdvancedTabTitle()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_tpAdvancedTitle", resourceCulture);
        }

        internal static string GetForeignKeyGeneralTabTitle()
    {
                return GetResourceManager().GetString("DbForeignKeyEditorForm_tpGeneralTitle", resourceCulture);
        }

        internal static string GetIndexUniqueCheckText()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_chkUniqueText", resourceCulture);
        }

        internal static string GetIndexAvailableColumnsLabel()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_icColumnsAvailableLabel", resourceCulture);
        }

        internal static string GetIndexSelectedColumnsLabel()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_icColumnsSelectionLabel", resourceCulture);
        }

        internal static string GetIndexNameLabel()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_lbIndexNameText", resourceCulture);
        }

        internal static string GetIndexEditorTitle()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_Text", resourceCulture);
        }

        internal static string GetIndexGeneralTabTitle()
    {
                return GetResourceManager().GetString("DbIndexEditorForm_tpGeneralTitle", resourceCulture);
        }

        internal static string GetObjectCollectionNameColumnCaption()
    {
                return GetResourceManager().GetString("DbObjectCollectionViewer_colNameCaption", resourceCulture);
        }

        internal static string GetObjectNameLabel()
    {
                return GetResourceManager().GetString("DbObjectEditor_lbNameText", resourceCulture);
        }

        internal static string GetObjectOwnerLabel()
    {
                return GetResourceManager().GetString("DbObjectEditor_lbOwnerText", resourceCulture);
        }

        internal static string GetObjectGeneralTabTitle()
    {
                return GetResourceManager().GetString("DbObjectEditor_tpGeneralTitle", resourceCulture);
        }

        internal static string GetObjectEditorCancelButtonText()
    {
                return GetResourceManager().GetString("DbObjectEditorForm_btCancelText", resourceCulture);
        }

        internal static string GetObjectEditorHelpButtonText()
    {
                return GetResourceManager().GetString("DbObjectEditorForm_btHelpText", resourceCulture);
        }

        internal static string GetObjectEditorOkButtonText()
    {
                return GetResourceManager().GetString("DbObjectEditorForm_btOKText", resourceCulture);
        }

        internal static string GetObjectEditorTitle()
    {
                return GetResourceManager().GetString("DbObjectEditorForm_Text", resourceCulture);
        }

        internal static string GetPrivilegePageShowAllCheckText()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_chkShowAllText", resourceCulture);
        }

        internal static string GetPrivilegePageGrantColumnCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colGrantCaption", resourceCulture);
        }

        internal static string GetPrivilegePageObjectColumnCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colObjectCaption", resourceCulture);
        }

        internal static string GetPrivilegePageOwnerColumnCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colOwnerCaption", resourceCulture);
        }

        internal static string GetPrivilegePagePrivilegeColumnCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colPrivilegeCaption", resourceCulture);
        }

        internal static string GetPrivilegePageAvailablePrivilegesLabel()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_lbAvailablePrivilegesText", resourceCulture);
        }

        internal static string GetPrivilegePageUsersLabel()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_lbUsersText", resourceCulture);
        }

        internal static string GetPrivilegePageGrantAllMenuCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miGrantAllCaption", resourceCulture);
        }

        internal static string GetPrivilegePageRevokeAllMenuCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miRevokeAllCaption", resourceCulture);
        }

        internal static string GetPrivilegePageRevokePrivilegeMenuCaption()
    {
                return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miRevokePrivilegeCaption", resourceCulture);
        }

        internal static string GetPrivilegeEditorSelectAllCheckText()
    {
                return GetResourceManager().GetString("DbPrivilegeEditorPage_chkSelectAllText", resourceCulture);
        }

        internal static string GetPrivilegeEditorAdminColumnCaption()
    {
                return GetResourceManager().GetString("DbPrivilegeEditorPage_colAdminCaption", resourceCulture);
        }

        internal static string GetPrivilegeEditorNameColumnCaption()
    {
                return GetResourceManager().GetString("DbPrivilegeEditorPage_colNameCaption", resourceCulture);
        }

        internal static string GetPrivilegeEditorSelectedColumnCaption()
    {
                return GetResourceManager().GetString("DbPrivilegeEditorPage_colSelectedCaption", resourceCulture);
        }

        internal static string GetTableConstraintNameColumnName()
    {
                return GetResourceManager().GetString("DbTableConstraintsEditorPage_colConstraintNameColumnName", resourceCulture);
        }

        internal static string GetTableConstraintTypeColumnName()
    {
                return GetResourceManager().GetString("DbTableConstraintsEditorPage_colConstraintTypeColumnName", resourceCulture);
        }

        internal static string GetTableCommentColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colCommentColumnName", resourceCulture);
        }

        internal static string GetTableDefaultColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colDefaultColumnName", resourceCulture);
        }

        internal static string GetTableNameColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colNameColumnName", resourceCulture);
        }

        internal static string GetTableNullableColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colNullableColumnName", resourceCulture);
        }

        internal static string GetTablePrimaryColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colPrimaryColumnName", resourceCulture);
        }

        internal static string GetTableTypeColumnName()
    {
                return GetResourceManager().GetString("DbTableEditor_colTypeColumnName", resourceCulture);
        }

        internal static string GetTableColumnsLabel()
    {
                return GetResourceManager().GetString("DbTableEditor_lbColumnsText", resourceCulture);
        }

        internal static string GetTableCommentLabel()
    {
                return GetResourceManager().GetString("DbTableEditor_lbCommentText", resourceCulture);
        }

        internal static string GetTableConstraintsTabTitle()
    {
                return GetResourceManager().GetString("DbTableEditor_tpConstraintsTitle", resourceCulture);
        }

        internal static string GetTableIndexesTabTitle()
    {
                return GetResourceManager().GetString("DbTableEditor_tpIndexesTitle", resourceCulture);
        }

        internal static string GetTableIndexColumnsColumnName()
    {
                return GetResourceManager().GetString("DbTableIndexesEditorPage_colIndexColumnsColumnName", resourceCulture);
        }

        internal static string GetTableIndexNameColumnName()
    {
                return GetResourceManager().GetString("DbTableIndexesEditorPage_colIndexNameColumnName", resourceCulture);
        }

        internal static string GetTableIndexIsUniqueColumnName()
    {
                return GetResourceManager().GetString("DbTableIndexesEditorPage_colIsUniqueColumnName", resourceCulture);
        }

        internal static string GetTriggerBodyLabel()
    {
                return GetResourceManager().GetString("DbTriggerEditor_lbBodyText", resourceCulture);
        }

        internal static string GetTriggerTableNameLabel()
    {
                return GetResourceManager().GetString("DbTriggerEditor_lbTableNameText", resourceCulture);
        }

        internal static string GetTriggerEventTabTitle()
    {
                return GetResourceManager().GetString("DbTriggerEditor_tpEventTitle", resourceCulture);
        }

        internal static string GetTriggerEventDeleteCheckText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_chkDeleteText", resourceCulture);
        }

        internal static string GetTriggerEventInsertCheckText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_chkInsertText", resourceCulture);
        }

        internal static string GetTriggerEventGroupText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_gbEventText", resourceCulture);
        }

        internal static string GetTriggerTimingGroupText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_gbTriggeringTimeText", resourceCulture);
        }

        internal static string GetTriggerAfterRadioText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_rbAfterText", resourceCulture);
        }

        internal static string GetTriggerBeforeRadioText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_rbBeforeText", resourceCulture);
        }

        internal static string GetTriggerInsteadRadioText()
    {
                return GetResourceManager().GetString("DbTriggerEventEditorPage_rbInsteadText", resourceCulture);
        }

        internal static string GetUniqueKeyAvailableColumnsLabel()
    {
                return GetResourceManager().GetString("DbUniqueKeyEditorForm_icColumnsAvailableLabel", resourceCulture);
        }

        internal static string GetUniqueKeySelectedColumnsLabel()
    {
                return GetResourceManager().GetString("DbUniqueKeyEditorForm_icColumnsSelectionLabel", resourceCulture);
        }

        internal static string GetUniqueKeyNameLabel()
    {
                return GetResourceManager().GetString("DbUniqueKeyEditorForm_lbNameText", resourceCulture);
        }

        internal static string GetUniqueKeyEditorTitle()
    {
                return GetResourceManager().GetString("DbUniqueKeyEditorForm_Text", resourceCulture);
        }

        internal static string GetUserConfirmPasswordLabel()
    {
                return GetResourceManager().GetString("DbUserEditor_lbConfirmPasswordText", resourceCulture);
        }

        internal static string GetUserNameLabel()
    {
                return GetResourceManager().GetString("DbUserEditor_lbNameText", resourceCulture);
        }

        internal static string GetUserPasswordLabel()
    {
                return GetResourceManager().GetString("DbUserEditor_lbPasswordText", resourceCulture);
        }

        internal static string GetViewColumnAliasColumnName()
    {
                return GetResourceManager().GetString("DbViewColumnsEditorPage_colAliasColumnName", resourceCulture);
        }

        internal static string GetViewColumnCommentColumnName()
    {
                return GetResourceManager().GetString("DbViewColumnsEditorPage_colCommentColumnName", resourceCulture);
        }

        internal static string GetViewColumnNameColumnName()
    {
                return GetResourceManager().GetString("DbViewColumnsEditorPage_colNameColumnName", resourceCulture);
        }

        internal static string GetViewCommentLabel()
    {
                return GetResourceManager().GetString("DbViewEditor_lbCommentText", resourceCulture);
        }

        internal static string GetViewQueryTextLabel()
    {
                return GetResourceManager().GetString("DbViewEditor_lbQueryTextText", resourceCulture);
        }

        internal static string GetViewColumnsTabTitle()
    {
                return GetResourceManager().GetString("DbViewEditor_tpColumnsTitle", resourceCulture);
        }

        internal static string GetIndexColumnsAvailableLabel()
    {
                return GetResourceManager().GetString("IndexColumnsControl_lbAvailableText", resourceCulture);
        }

        internal static string GetIndexColumnsSelectionLabel()
    {
                return GetResourceManager().GetString("IndexColumnsControl_lbSelectionText", resourceCulture);
        }
    }
