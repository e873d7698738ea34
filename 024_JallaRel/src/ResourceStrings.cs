using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

using JallaRel.DbTools;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal class ResourceStrings
{
    private static ResourceManager resourceManager;
    private static CultureInfo culture;

    static ResourceStrings()
    {
        culture = ServiceManager.CultureInfo;
    }

    public ResourceStrings()
    {
    }

    internal static ResourceManager Resources
    {
        get
        {
            if (ReferenceEquals(resourceManager, null))
            {
                ResourceManager manager = new ResourceManager(typeof(ResourceStrings));
                resourceManager = manager;
            }
            return resourceManager;
        }
    }

    internal static CultureInfo GetCulture()
    {
        return culture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        culture = value;
    }

    internal static string AcceptFormCancelText { get { return Resources.GetString("AcceptForm_btCancelText", culture); } }
    internal static string AcceptFormOkText { get { return Resources.GetString("AcceptForm_btOkText", culture); } }
    internal static string AcceptFormValueLabelText { get { return Resources.GetString("AcceptForm_lbValueText", culture); } }
    internal static string AcceptFormTitle { get { return Resources.GetString("AcceptForm_Text", culture); } }
    internal static string AssignPlanTableCancelText { get { return Resources.GetString("AssignPlanTableForm_btCancelText", culture); } }
    internal static string AssignPlanTableHelpText { get { return Resources.GetString("AssignPlanTableForm_btHelpText", culture); } }
    internal static string AssignPlanTableOkText { get { return Resources.GetString("AssignPlanTableForm_btOkText", culture); } }
    internal static string AssignPlanTableNameLabelText { get { return Resources.GetString("AssignPlanTableForm_lbNameText", culture); } }
    internal static string AssignPlanTableAssignRadioText { get { return Resources.GetString("AssignPlanTableForm_rbAssignText", culture); } }
    internal static string AssignPlanTableCreateRadioText { get { return Resources.GetString("AssignPlanTableForm_rbCreateText", culture); } }
    internal static string AssignPlanTableTitle { get { return Resources.GetString("AssignPlanTableForm_Text", culture); } }
    internal static string OracleConnectCancelText { get { return Resources.GetString("OracleConnectForm_btCancelText", culture); } }
    internal static string OracleConnectButtonText { get { return Resources.GetString("OracleConnectForm_btConnectText", culture); } }
    internal static string OracleConnectPasswordLabelText { get { return Resources.GetString("OracleConnectForm_lbPasswordText", culture); } }
    internal static string OracleConnectServerLabelText { get { return Resources.GetString("OracleConnectForm_lbServerText", culture); } }
    internal static string OracleConnectUsernameLabelText { get { return Resources.GetString("OracleConnectForm_lbUsernameText", culture); } }
    internal static string OracleConnectTitle { get { return Resources.GetString("OracleConnectForm_Text", culture); } }
    internal static string OracleDataDirectCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkDirectText", culture); } }
    internal static string OracleDataEnableDbmsOutputCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkEnableDbmsOutputText", culture); } }
    internal static string OracleDataGroupObjectsCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkGroupObjectsText", culture); } }
    internal static string OracleDataSavePasswordCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkSavePasswordText", culture); } }
    internal static string OracleDataShowAllObjectsCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkShowAllObjectsText", culture); } }
    internal static string OracleDataShowWarningsCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkShowWarningsText", culture); } }
    internal static string OracleDataUnicodeCheckText { get { return Resources.GetString("OracleDataConectionEditor_chkUnicodeText", culture); } }
    internal static string OracleDataBufferBytesLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbBufferBytesText", culture); } }
    internal static string OracleDataBufferSizeLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbBufferSizeText", culture); } }
    internal static string OracleDataCaptionLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbCaptionText", culture); } }
    internal static string OracleDataConnectionNameLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbConnectionNameText", culture); } }
    internal static string OracleDataConnectModeLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbConnectModeText", culture); } }
    internal static string OracleDataConnectSecondsLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbConnectSecondsText", culture); } }
    internal static string OracleDataConnectTimeoutLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbConnectTimeoutText", culture); } }
    internal static string OracleDataDbmsOptionsLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbDbmsOptionsText", culture); } }
    internal static string OracleDataExecSecondsLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbExecSecondsText", culture); } }
    internal static string OracleDataExecTimeoutLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbExecTimeoutText", culture); } }
    internal static string OracleDataHomeLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbHomeText", culture); } }
    internal static string OracleDataPasswordLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbPasswordText", culture); } }
    internal static string OracleDataPortLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbPortText", culture); } }
    internal static string OracleDataServerLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbServerText", culture); } }
    internal static string OracleDataSidLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbSidText", culture); } }
    internal static string OracleDataTimeoutsLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbTimeoutsText", culture); } }
    internal static string OracleDataUserLabelText { get { return Resources.GetString("OracleDataConectionEditor_lbUserText", culture); } }
    internal static string OracleDataAdvancedTabTitle { get { return Resources.GetString("OracleDataConectionEditor_tpAdvancedTitle", culture); } }
    internal static string OracleDataAdvancedTabToolTip { get { return Resources.GetString("OracleDataConectionEditor_tpAdvancedToolTip", culture); } }
    internal static string OracleDataGeneralTabTitle { get { return Resources.GetString("OracleDataConectionEditor_tpGeneralTitle", culture); } }
    internal static string OracleDataGeneralTabToolTip { get { return Resources.GetString("OracleDataConectionEditor_tpGeneralToolTip", culture); } }
    internal static string OracleDbExplorerPackageGroupText { get { return Resources.GetString("OracleDbExplorerOptions_gbPackageText", culture); } }
    internal static string OracleDbExplorerDefaultActionLabelText { get { return Resources.GetString("OracleDbExplorerOptions_lbDefaultActionText", culture); } }
    internal static string OracleDbExplorerPackageBodyOpenRadioText { get { return Resources.GetString("OracleDbExplorerOptions_rbPackageBodyOpenText", culture); } }
    internal static string OracleDbExplorerPackageDeclarationOpenRadioText { get { return Resources.GetString("OracleDbExplorerOptions_rbPackageDeclarationOpenText", culture); } }
    internal static string OracleDdlOptionsProfileLabelText { get { return Resources.GetString("OracleDdlOptions_lbOptionsProfileText", culture); } }
    internal static string OracleDdlOptionsSettingsLabelText { get { return Resources.GetString("OracleDdlOptions_lbSettingsText", culture); } }
    internal static string OracleDdlOptionsControlProfileLabelText { get { return Resources.GetString("OracleDdlOptionsControl_lbOptionsProfileText", culture); } }
    internal static string OracleDirectCancelText { get { return Resources.GetString("OracleDirectConnectFrom_btCancelText", culture); } }
    internal static string OracleDirectConnectText { get { return Resources.GetString("OracleDirectConnectFrom_btConnectText", culture); } }
    internal static string OracleDirectHostLabelText { get { return Resources.GetString("OracleDirectConnectFrom_lbHostText", culture); } }
    internal static string OracleDirectPasswordLabelText { get { return Resources.GetString("OracleDirectConnectFrom_lbPasswordText", culture); } }
    internal static string OracleDirectPortLabelText { get { return Resources.GetString("OracleDirectConnectFrom_lbPortText", culture); } }
    internal static string OracleDirectSidLabelText { get { return Resources.GetString("OracleDirectConnectFrom_lbSidText", culture); } }
    internal static string OracleDirectUserLabelText { get { return Resources.GetString("OracleDirectConnectFrom_lbUserText", culture); } }
    internal static string OracleDirectTitle { get { return Resources.GetString("OracleDirectConnectFrom_Text", culture); } }
    internal static string OracleParametersAllTypesComboText { get { return Resources.GetString("OracleParametersControl_cbAllTypesText", culture); } }
    internal static string OracleParametersLengthLabelText { get { return Resources.GetString("OracleParametersControl_lbLengthText", culture); } }
    internal static string OracleParametersObjectTypeNameLabelText { get { return Resources.GetString("OracleParametersControl_lbObjectTypeNameText", culture); } }
    internal static string OracleParameterValueEditorNativeValueColumnName { get { return Resources.GetString("OracleParameterValueEditorForm_colNativeValueColumnName", culture); } }
    internal static string OracleParameterValueEditorStringValueColumnName { get { return Resources.GetString("OracleParameterValueEditorForm_colStringValueColumnName", culture); } }
    internal static string XmlSchemaConfirmDelCancelText { get { return Resources.GetString("XmlSchemaConfirmDel_btCancelText", culture); } }
    internal static string XmlSchemaConfirmDelOkText { get { return Resources.GetString("XmlSchemaConfirmDel_btOkText", culture); } }
    internal static string XmlSchemaConfirmDelOptionsGroupText { get { return Resources.GetString("XmlSchemaConfirmDel_gbOptionsText", culture); } }
    internal static string XmlSchemaConfirmDelCascadeForceLabelText { get { return Resources.GetString("XmlSchemaConfirmDel_lbCascadeForceText", culture); } }
    internal static string XmlSchemaConfirmDelCascadeLabelText { get { return Resources.GetString("XmlSchemaConfirmDel_lbCascadeText", culture); } }
    internal static string XmlSchemaConfirmDelInvalidateLabelText { get { return Resources.GetString("XmlSchemaConfirmDel_lbInvalidateText", culture); } }
    internal static string XmlSchemaConfirmDelRestrictLabelText { get { return Resources.GetString("XmlSchemaConfirmDel_lbRestrictText", culture); } }
    internal static string XmlSchemaConfirmDelCascadeForceRadioText { get { return Resources.GetString("XmlSchemaConfirmDel_rbCascadeForceText", culture); } }
    internal static string XmlSchemaConfirmDelCascadeRadioText { get { return Resources.GetString("XmlSchemaConfirmDel_rbCascadeText", culture); } }
    internal static string XmlSchemaConfirmDelInvalidateRadioText { get { return Resources.GetString("XmlSchemaConfirmDel_rbInvalidateText", culture); } }
    internal static string XmlSchemaConfirmDelRestrictRadioText { get { return Resources.GetString("XmlSchemaConfirmDel_rbRestrictText", culture); } }
}
