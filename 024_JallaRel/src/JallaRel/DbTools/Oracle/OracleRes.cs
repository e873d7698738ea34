namespace JallaRel.DbTools.Oracle
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class OracleRes
    {
        private static ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager(typeof(OracleRes));
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AcceptForm_btCancelText
        {
            get
            {
                return ResourceManager.GetString("AcceptForm_btCancelText", resourceCulture);
            }
        }

        internal static string AcceptForm_btOkText
        {
            get
            {
                return ResourceManager.GetString("AcceptForm_btOkText", resourceCulture);
            }
        }

        internal static string AcceptForm_lbValueText
        {
            get
            {
                return ResourceManager.GetString("AcceptForm_lbValueText", resourceCulture);
            }
        }

        internal static string AcceptForm_Text
        {
            get
            {
                return ResourceManager.GetString("AcceptForm_Text", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_btCancelText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_btCancelText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_btHelpText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_btHelpText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_btOkText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_btOkText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_lbNameText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_lbNameText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_rbAssignText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_rbAssignText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_rbCreateText
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_rbCreateText", resourceCulture);
            }
        }

        internal static string AssignPlanTableForm_Text
        {
            get
            {
                return ResourceManager.GetString("AssignPlanTableForm_Text", resourceCulture);
            }
        }

        internal static string OracleConnectForm_btCancelText
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_btCancelText", resourceCulture);
            }
        }

        internal static string OracleConnectForm_btConnectText
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_btConnectText", resourceCulture);
            }
        }

        internal static string OracleConnectForm_lbPasswordText
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_lbPasswordText", resourceCulture);
            }
        }

        internal static string OracleConnectForm_lbServerText
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_lbServerText", resourceCulture);
            }
        }

        internal static string OracleConnectForm_lbUsernameText
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_lbUsernameText", resourceCulture);
            }
        }

        internal static string OracleConnectForm_Text
        {
            get
            {
                return ResourceManager.GetString("OracleConnectForm_Text", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkDirectText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkDirectText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkEnableDbmsOutputText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkEnableDbmsOutputText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkGroupObjectsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkGroupObjectsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkSavePasswordText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkSavePasswordText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkShowAllObjectsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkShowAllObjectsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkShowWarningsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkShowWarningsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_chkUnicodeText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_chkUnicodeText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbBufferBytesText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbBufferBytesText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbBufferSizeText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbBufferSizeText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbCaptionText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbCaptionText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbConnectionNameText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbConnectionNameText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbConnectModeText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbConnectModeText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbConnectSecondsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbConnectSecondsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbConnectTimeoutText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbConnectTimeoutText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbDbmsOptionsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbDbmsOptionsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbExecSecondsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbExecSecondsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbExecTimeoutText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbExecTimeoutText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbHomeText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbHomeText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbPasswordText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbPasswordText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbPortText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbPortText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbServerText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbServerText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbSidText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbSidText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbTimeoutsText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbTimeoutsText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_lbUserText
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_lbUserText", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_tpAdvancedTitle
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_tpAdvancedTitle", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_tpAdvancedToolTip
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_tpAdvancedToolTip", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_tpGeneralTitle
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_tpGeneralTitle", resourceCulture);
            }
        }

        internal static string OracleDataConectionEditor_tpGeneralToolTip
        {
            get
            {
                return ResourceManager.GetString("OracleDataConectionEditor_tpGeneralToolTip", resourceCulture);
            }
        }

        internal static string OracleDbExplorerOptions_gbPackageText
        {
            get
            {
                return ResourceManager.GetString("OracleDbExplorerOptions_gbPackageText", resourceCulture);
            }
        }

        internal static string OracleDbExplorerOptions_lbDefaultActionText
        {
            get
            {
                return ResourceManager.GetString("OracleDbExplorerOptions_lbDefaultActionText", resourceCulture);
            }
        }

        internal static string OracleDbExplorerOptions_rbPackageBodyOpenText
        {
            get
            {
                return ResourceManager.GetString("OracleDbExplorerOptions_rbPackageBodyOpenText", resourceCulture);
            }
        }

        internal static string OracleDbExplorerOptions_rbPackageDeclarationOpenText
        {
            get
            {
                return ResourceManager.GetString("OracleDbExplorerOptions_rbPackageDeclarationOpenText", resourceCulture);
            }
        }

        internal static string OracleDdlOptions_lbOptionsProfileText
        {
            get
            {
                return ResourceManager.GetString("OracleDdlOptions_lbOptionsProfileText", resourceCulture);
            }
        }

        internal static string OracleDdlOptions_lbSettingsText
        {
            get
            {
                return ResourceManager.GetString("OracleDdlOptions_lbSettingsText", resourceCulture);
            }
        }

        internal static string OracleDdlOptionsControl_lbOptionsProfileText
        {
            get
            {
                return ResourceManager.GetString("OracleDdlOptionsControl_lbOptionsProfileText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_btCancelText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_btCancelText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_btConnectText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_btConnectText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_lbHostText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_lbHostText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_lbPasswordText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_lbPasswordText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_lbPortText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_lbPortText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_lbSidText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_lbSidText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_lbUserText
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_lbUserText", resourceCulture);
            }
        }

        internal static string OracleDirectConnectFrom_Text
        {
            get
            {
                return ResourceManager.GetString("OracleDirectConnectFrom_Text", resourceCulture);
            }
        }

        internal static string OracleParametersControl_cbAllTypesText
        {
            get
            {
                return ResourceManager.GetString("OracleParametersControl_cbAllTypesText", resourceCulture);
            }
        }

        internal static string OracleParametersControl_lbLengthText
        {
            get
            {
                return ResourceManager.GetString("OracleParametersControl_lbLengthText", resourceCulture);
            }
        }

        internal static string OracleParametersControl_lbObjectTypeNameText
        {
            get
            {
                return ResourceManager.GetString("OracleParametersControl_lbObjectTypeNameText", resourceCulture);
            }
        }

        internal static string OracleParameterValueEditorForm_colNativeValueColumnName
        {
            get
            {
                return ResourceManager.GetString("OracleParameterValueEditorForm_colNativeValueColumnName", resourceCulture);
            }
        }

        internal static string OracleParameterValueEditorForm_colStringValueColumnName
        {
            get
            {
                return ResourceManager.GetString("OracleParameterValueEditorForm_colStringValueColumnName", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_btCancelText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_btCancelText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_btOkText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_btOkText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_gbOptionsText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_gbOptionsText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_lbCascadeForceText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_lbCascadeForceText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_lbCascadeText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_lbCascadeText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_lbInvalidateText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_lbInvalidateText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_lbRestrictText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_lbRestrictText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_rbCascadeForceText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_rbCascadeForceText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_rbCascadeText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_rbCascadeText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_rbInvalidateText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_rbInvalidateText", resourceCulture);
            }
        }

        internal static string XmlSchemaConfirmDel_rbRestrictText
        {
            get
            {
                return ResourceManager.GetString("XmlSchemaConfirmDel_rbRestrictText", resourceCulture);
            }
        }
    }
}
