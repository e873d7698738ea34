namespace JallaRel.DbTools.Oracle
{
  using JallaRel.DbTools.DbObjects;

  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
  internal class OracleObjectEditorsRes
  {
    static OracleObjectEditorsRes()
    {
      resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
    }

    public OracleObjectEditorsRes()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(OracleObjectEditorsRes));
          resourceMan = manager;
        }
        return resourceMan;
      }
    }
    static private System.Resources.ResourceManager resourceMan;
    static private System.Globalization.CultureInfo resourceCulture;
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Globalization.CultureInfo Culture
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
    

    #region OracleClusterEditor

    internal static string OracleClusterEditor_lbColumnsText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterEditor_lbColumnsText", resourceCulture);
      }
    }

    internal static string OracleClusterEditor_tpAdvancedTitle
    {
      get
      {
        return ResourceManager.GetString("OracleClusterEditor_tpAdvancedTitle", resourceCulture);
      }
    }

    internal static string OracleClusterEditor_tpAdvancedToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleClusterEditor_tpAdvancedToolTip", resourceCulture);
      }
    }

    #endregion OracleClusterEditor

    #region OracleClusterOptionsEditorPage

    internal static string OracleClusterOptionsEditorPage_btIndexText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_btIndexText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_chkSingleTableText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_chkSingleTableText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_gbClusterTypeText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_gbClusterTypeText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_lbHashText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_lbHashText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_lbKeysText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_lbKeysText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_lbSizeText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_lbSizeText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_rbDefaultText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_rbDefaultText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_rbExpressionText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_rbExpressionText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_rbHashText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_rbHashText", resourceCulture);
      }
    }

    internal static string OracleClusterOptionsEditorPage_rbIndexText
    {
      get
      {
        return ResourceManager.GetString("OracleClusterOptionsEditorPage_rbIndexText", resourceCulture);
      }
    }

    #endregion OracleClusterOptionsEditorPage

    #region OracleCollectionTypeEditor

    internal static string OracleCollectionTypeEditor_cbRefText
    {
      get
      {
        return ResourceManager.GetString("OracleCollectionTypeEditor_cbRefText", resourceCulture);
      }
    }

    internal static string OracleCollectionTypeEditor_gbDatatypeText
    {
      get
      {
        return ResourceManager.GetString("OracleCollectionTypeEditor_gbDatatypeText", resourceCulture);
      }
    }

    internal static string OracleCollectionTypeEditor_lbUpperBoundText
    {
      get
      {
        return ResourceManager.GetString("OracleCollectionTypeEditor_lbUpperBoundText", resourceCulture);
      }
    }

    internal static string OracleCollectionTypeEditor_objectNameControllbNameText
    {
      get
      {
        return ResourceManager.GetString("OracleCollectionTypeEditor_objectNameControllbNameText", resourceCulture);
      }
    }

    #endregion OracleCollectionTypeEditor

    #region OracleColumnTableEditorForm

    internal static string OracleColumnTableEditorForm_chkAdtText
    {
      get
      {
        return ResourceManager.GetString("OracleColumnTableEditorForm_chkAdtText", resourceCulture);
      }
    }

    internal static string OracleColumnTableEditorForm_chkRefText
    {
      get
      {
        return ResourceManager.GetString("OracleColumnTableEditorForm_chkRefText", resourceCulture);
      }
    }

    internal static string OracleColumnTableEditorForm_lbSchemaText
    {
      get
      {
        return ResourceManager.GetString("OracleColumnTableEditorForm_lbSchemaText", resourceCulture);
      }
    }

    #endregion OracleColumnTableEditorForm

    #region OracleConstraintOptionsControl

    internal static string OracleConstraintOptionsControl_cbDeferrableText
    {
      get
      {
        return ResourceManager.GetString("OracleConstraintOptionsControl_cbDeferrableText", resourceCulture);
      }
    }

    internal static string OracleConstraintOptionsControl_cbDeferredText
    {
      get
      {
        return ResourceManager.GetString("OracleConstraintOptionsControl_cbDeferredText", resourceCulture);
      }
    }

    internal static string OracleConstraintOptionsControl_cbRelyText
    {
      get
      {
        return ResourceManager.GetString("OracleConstraintOptionsControl_cbRelyText", resourceCulture);
      }
    }

    internal static string OracleConstraintOptionsControl_cbStatusText
    {
      get
      {
        return ResourceManager.GetString("OracleConstraintOptionsControl_cbStatusText", resourceCulture);
      }
    }

    internal static string OracleConstraintOptionsControl_cbValidatedText
    {
      get
      {
        return ResourceManager.GetString("OracleConstraintOptionsControl_cbValidatedText", resourceCulture);
      }
    }

    #endregion OracleConstraintOptionsControl

    #region OracleDbLinkEditor

    internal static string OracleDbLinkEditor_chkPublicText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_chkPublicText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_chkSharedText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_chkSharedText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_gbConnectionDetailsText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_gbConnectionDetailsText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_lbFixedNameText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_lbFixedNameText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_lbFixedPasswordText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_lbFixedPasswordText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_lbServerText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_lbServerText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_lbSharedNameText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_lbSharedNameText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_lbSharedPasswordText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_lbSharedPasswordText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_rbConnectedText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_rbConnectedText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_rbCurrentText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_rbCurrentText", resourceCulture);
      }
    }

    internal static string OracleDbLinkEditor_rbFixedText
    {
      get
      {
        return ResourceManager.GetString("OracleDbLinkEditor_rbFixedText", resourceCulture);
      }
    }

    #endregion OracleDbLinkEditor

    #region OracleForeignKeyEditorForm

    internal static string OracleForeignKeyEditorForm_nameControllbNameText
    {
      get
      {
        return ResourceManager.GetString("OracleForeignKeyEditorForm_nameControllbNameText", resourceCulture);
      }
    }

    internal static string OracleForeignKeyEditorForm_nameControllbOwnerText
    {
      get
      {
        return ResourceManager.GetString("OracleForeignKeyEditorForm_nameControllbOwnerText", resourceCulture);
      }
    }

    internal static string OracleForeignKeyEditorForm_Text
    {
      get
      {
        return ResourceManager.GetString("OracleForeignKeyEditorForm_Text", resourceCulture);
      }
    }

    #endregion OracleForeignKeyEditorForm

    #region OracleIndexEditorForm

    internal static string OracleIndexEditorForm_chkBitmapText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_chkBitmapText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_chkReverseText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_chkReverseText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_chkUnsortedText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_chkUnsortedText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_gbOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_gbOptionsText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_lbPartitioningText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_lbPartitioningText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_rbGlobalText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_rbGlobalText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_rbLocalText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_rbLocalText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_rbNotPartitionedText
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_rbNotPartitionedText", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_tpPartitionsTitle
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_tpPartitionsTitle", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_tpStorageTitle
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_tpStorageTitle", resourceCulture);
      }
    }

    internal static string OracleIndexEditorForm_tpStorageToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleIndexEditorForm_tpStorageToolTip", resourceCulture);
      }
    }


    #endregion OracleIndexEditorForm

    #region OracleMaterializedViewEditor

    internal static string OracleMaterializedViewEditor_tpMViewPropertiesTitle
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewEditor_tpMViewPropertiesTitle", resourceCulture);
      }
    }
    #endregion OracleMaterializedViewEditor

    #region OracleMaterializedViewLogEditor

    internal static string OracleMaterializedViewLogEditor_chkIncludeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_chkIncludeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_chkObjectIdText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_chkObjectIdText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_chkPrimaryKeyText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_chkPrimaryKeyText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_chkRowIdText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_chkRowIdText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_chkSequenceText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_chkSequenceText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_colFilterColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_colFilterColumnName", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_colNameColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_colNameColumnName", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_colPrimaryColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_colPrimaryColumnName", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_colSavedColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_colSavedColumnName", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_gbOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_gbOptionsText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_gcFilterCaption
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_gcFilterCaption", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_gcNameCaption
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_gcNameCaption", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_gcPrimaryCaption
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_gcPrimaryCaption", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_lbColumnsText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_lbColumnsText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewLogEditor_objectNameControllbNameText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewLogEditor_objectNameControllbNameText", resourceCulture);
      }
    }
    #endregion OracleMaterializedViewLogEditor

    #region OracleMaterializedViewPropertiesEditorPage

    internal static string OracleMaterializedViewPropertiesEditorPage_chkQueryRewriteText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_chkQueryRewriteText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_chkReducedPrecisionText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_chkReducedPrecisionText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_chkUpdateText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_chkUpdateText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_chkUseIndexText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_chkUseIndexText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_gbBuildModeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_gbBuildModeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_gbRefreshMethodText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_gbRefreshMethodText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_gbRefreshOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_gbRefreshOptionsText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbLocalRollbackSegmentText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbLocalRollbackSegmentText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbMasterRollbackSegmentText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbMasterRollbackSegmentText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbNextRefreshTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbNextRefreshTimeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbRefreshModeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbRefreshModeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbRefreshTypeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbRefreshTypeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_lbStartRefreshTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_lbStartRefreshTimeText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbCompleteText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbCompleteText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbDeferredText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbDeferredText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbFastText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbFastText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbForceText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbForceText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbImmediateText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbImmediateText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbNeverText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbNeverText", resourceCulture);
      }
    }

    internal static string OracleMaterializedViewPropertiesEditorPage_rbPrebuiltText
    {
      get
      {
        return ResourceManager.GetString("OracleMaterializedViewPropertiesEditorPage_rbPrebuiltText", resourceCulture);
      }
    }

    #endregion OracleMaterializedViewPropertiesEditorPage

    #region OracleObjectNameControl

    internal static string OracleObjectNameControl_lbNameText
    {
      get
      {
        return ResourceManager.GetString("OracleObjectNameControl_lbNameText", resourceCulture);
      }
    }

    internal static string OracleObjectNameControl_lbOwnerText
    {
      get
      {
        return ResourceManager.GetString("OracleObjectNameControl_lbOwnerText", resourceCulture);
      }
    }

    #endregion OracleObjectNameControl

    #region OracleObjectPrivilegesEditorPage

    internal static string OracleObjectPrivilegesEditorPage_lbUsersText
    {
      get
      {
        return ResourceManager.GetString("OracleObjectPrivilegesEditorPage_lbUsersText", resourceCulture);
      }
    }

    #endregion OracleObjectPrivilegesEditorPage

    #region OracleObjectTableEditor

    internal static string OracleObjectTableEditor_chkPrimaryText
    {
      get
      {
        return ResourceManager.GetString("OracleObjectTableEditor_chkPrimaryText", resourceCulture);
      }
    }

    internal static string OracleObjectTableEditor_gbObjectNameText
    {
      get
      {
        return ResourceManager.GetString("OracleObjectTableEditor_gbObjectNameText", resourceCulture);
      }
    }

    #endregion OracleObjectTableEditor

    #region OraclePartitionControl

    internal static string OraclePartitionControl_btAddText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_btAddText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_btRemoveText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_btRemoveText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_colPartitionColumnsColumnName
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_colPartitionColumnsColumnName", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_colSubPartitionColumnsColumnName
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_colSubPartitionColumnsColumnName", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_gcPartitionColumnsCaption
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_gcPartitionColumnsCaption", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_gcSubPartitionColumnsCaption
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_gcSubPartitionColumnsCaption", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbNameText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbNameText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbPartitionColumnsText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbPartitionColumnsText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbPartitionsText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbPartitionsText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbPartitionTypeText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbPartitionTypeText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbSubpartitionColumnsText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbSubpartitionColumnsText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbSubPartitionTypeText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbSubPartitionTypeText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbTablespaceText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbTablespaceText", resourceCulture);
      }
    }

    internal static string OraclePartitionControl_lbValueText
    {
      get
      {
        return ResourceManager.GetString("OraclePartitionControl_lbValueText", resourceCulture);
      }
    }

    #endregion OraclePartitionControl

    #region OracleProfileCollectionViewer

    internal static string OracleProfileCollectionViewer_colConnectTimeCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colConnectTimeCaption", resourceCulture);
      }
    }

    internal static string OracleProfileCollectionViewer_colFailedLoginAttemptsCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colFailedLoginAttemptsCaption", resourceCulture);
      }
    }

    internal static string OracleProfileCollectionViewer_colIdleTimeCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colIdleTimeCaption", resourceCulture);
      }
    }

    internal static string OracleProfileCollectionViewer_colPasswordLifeTimeCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colPasswordLifeTimeCaption", resourceCulture);
      }
    }

    internal static string OracleProfileCollectionViewer_colPasswordLockTimeCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colPasswordLockTimeCaption", resourceCulture);
      }
    }

    internal static string OracleProfileCollectionViewer_colSessionsPerUserCaption
    {
      get
      {
        return ResourceManager.GetString("OracleProfileCollectionViewer_colSessionsPerUserCaption", resourceCulture);
      }
    }

    #endregion OracleProfileCollectionViewer

    #region OracleProfileGeneralEditorPage

    internal static string OracleProfileGeneralEditorPage_lbCompositeLimitText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbCompositeLimitText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbConnectTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbConnectTimeText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbCpuPerCallText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbCpuPerCallText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbCpuPerSessionText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbCpuPerSessionText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbIdleTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbIdleTimeText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbLogicalReadsPerCallText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbLogicalReadsPerCallText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbLogicalReadsPerSessionText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbLogicalReadsPerSessionText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbNameText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbNameText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbPrivateSgaText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbPrivateSgaText", resourceCulture);
      }
    }

    internal static string OracleProfileGeneralEditorPage_lbSessionsPerUserText
    {
      get
      {
        return ResourceManager.GetString("OracleProfileGeneralEditorPage_lbSessionsPerUserText", resourceCulture);
      }
    }

    #endregion OracleProfileGeneralEditorPage

    #region OracleProfilePasswordEditorPage

    internal static string OracleProfilePasswordEditorPage_lbFailedLoginAttemptsText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbFailedLoginAttemptsText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbGraceTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbGraceTimeText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbLifeTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbLifeTimeText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbLockTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbLockTimeText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbReuseMaxText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbReuseMaxText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbReuseTimeText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbReuseTimeText", resourceCulture);
      }
    }

    internal static string OracleProfilePasswordEditorPage_lbVerifyFunctionText
    {
      get
      {
        return ResourceManager.GetString("OracleProfilePasswordEditorPage_lbVerifyFunctionText", resourceCulture);
      }
    }

    #endregion OracleProfilePasswordEditorPage

    #region OracleProfileSecurityEditor

    internal static string OracleProfileSecurityEditor_tpPasswordTitle
    {
      get
      {
        return ResourceManager.GetString("OracleProfileSecurityEditor_tpPasswordTitle", resourceCulture);
      }
    }

    #endregion OracleProfileSecurityEditor

    #region OracleRoleCollectionViewer

    internal static string OracleRoleCollectionViewer_colAuthenticationCaption
    {
      get
      {
        return ResourceManager.GetString("OracleRoleCollectionViewer_colAuthenticationCaption", resourceCulture);
      }
    }

    #endregion OracleRoleCollectionViewer

    #region OracleRoleEditorPage

    internal static string OracleRoleEditorPage_lbTablespaceDefaultText
    {
      get
      {
        return ResourceManager.GetString("OracleRoleEditorPage_lbTablespaceDefaultText", resourceCulture);
      }
    }

    #endregion OracleRoleEditorPage

    #region OracleRolePrivilegeEditorPage

    internal static string OracleRolePrivilegeEditorPage_colDefaultCaption
    {
      get
      {
        return ResourceManager.GetString("OracleRolePrivilegeEditorPage_colDefaultCaption", resourceCulture);
      }
    }

    #endregion OracleRolePrivilegeEditorPage

    #region OracleRoleSecurityEditor

    internal static string OracleRoleSecurityEditor_tpObjectTitle
    {
      get
      {
        return ResourceManager.GetString("OracleRoleSecurityEditor_tpObjectTitle", resourceCulture);
      }
    }

    internal static string OracleRoleSecurityEditor_tpRoleTitle
    {
      get
      {
        return ResourceManager.GetString("OracleRoleSecurityEditor_tpRoleTitle", resourceCulture);
      }
    }

    internal static string OracleRoleSecurityEditor_tpSystemTitle
    {
      get
      {
        return ResourceManager.GetString("OracleRoleSecurityEditor_tpSystemTitle", resourceCulture);
      }
    }

    #endregion OracleRoleSecurityEditor

    #region OracleSequenceEditor

    internal static string OracleSequenceEditor_chkCycleText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_chkCycleText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_chkOrderText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_chkOrderText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_edSizeText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_edSizeText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_gbCacheText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_gbCacheText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_gbOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_gbOptionsText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_gbValuesText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_gbValuesText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_lbIncrementText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_lbIncrementText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_lbInitialValueText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_lbInitialValueText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_lbMaxValueText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_lbMaxValueText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_lbMinValueText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_lbMinValueText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_lbSizeText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_lbSizeText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_rbDefaultText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_rbDefaultText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_rbNoCacheText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_rbNoCacheText", resourceCulture);
      }
    }

    internal static string OracleSequenceEditor_rbSizeText
    {
      get
      {
        return ResourceManager.GetString("OracleSequenceEditor_rbSizeText", resourceCulture);
      }
    }

    #endregion OracleSequenceEditor

    #region OracleStorageOptionsControl

    internal static string OracleStorageOptionsControl_gbExtentsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_gbExtentsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_gbTransactionsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_gbTransactionsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbBufferPoolText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbBufferPoolText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbFreeListGroupsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbFreeListGroupsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbFreeListsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbFreeListsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbInitialExtentText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbInitialExtentText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbIniTransText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbIniTransText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbMaxExtentsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbMaxExtentsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbMaxTransText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbMaxTransText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbMinExtentsText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbMinExtentsText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbNextExtentText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbNextExtentText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbPctFreeText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbPctFreeText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbPctIncreaseText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbPctIncreaseText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbPctUsedText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbPctUsedText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_lbTablespaceText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_lbTablespaceText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_rbUnlimitedText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_rbUnlimitedText", resourceCulture);
      }
    }

    internal static string OracleStorageOptionsControl_rbValueText
    {
      get
      {
        return ResourceManager.GetString("OracleStorageOptionsControl_rbValueText", resourceCulture);
      }
    }

    #endregion OracleStorageOptionsControl

    #region OracleSynonymEditor

    internal static string OracleSynonymEditor_chkPublicText
    {
      get
      {
        return ResourceManager.GetString("OracleSynonymEditor_chkPublicText", resourceCulture);
      }
    }

    internal static string OracleSynonymEditor_groupBoxText
    {
      get
      {
        return ResourceManager.GetString("OracleSynonymEditor_groupBoxText", resourceCulture);
      }
    }

    internal static string OracleSynonymEditor_lbTypeText
    {
      get
      {
        return ResourceManager.GetString("OracleSynonymEditor_lbTypeText", resourceCulture);
      }
    }

    internal static string OracleSynonymEditor_rbLocalText
    {
      get
      {
        return ResourceManager.GetString("OracleSynonymEditor_rbLocalText", resourceCulture);
      }
    }

    internal static string OracleSynonymEditor_rbRemoteText
    {
      get
      {
        return ResourceManager.GetString("OracleSynonymEditor_rbRemoteText", resourceCulture);
      }
    }

    #endregion OracleSynonymEditor

    #region OracleTableClustersEditorPage

    internal static string OracleTableClustersEditorPage_colClusterColumnsColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleTableClustersEditorPage_colClusterColumnsColumnName", resourceCulture);
      }
    }

    internal static string OracleTableClustersEditorPage_colTableColumnsColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleTableClustersEditorPage_colTableColumnsColumnName", resourceCulture);
      }
    }

    #endregion OracleTableClustersEditorPage

    #region OracleTableConstraintsEditorPage

    internal static string OracleTableConstraintsEditorPage_colConstraintStatusColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleTableConstraintsEditorPage_colConstraintStatusColumnName", resourceCulture);
      }
    }

    #endregion OracleTableConstraintsEditorPage

    #region OracleTableEditor

    internal static string OracleTableEditor_colClusteredColumnName
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_colClusteredColumnName", resourceCulture);
      }
    }

    internal static string OracleTableEditor_lbTypeText
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_lbTypeText", resourceCulture);
      }
    }

    internal static string OracleTableEditor_rbClusteredText
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_rbClusteredText", resourceCulture);
      }
    }

    internal static string OracleTableEditor_rbIOTText
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_rbIOTText", resourceCulture);
      }
    }

    internal static string OracleTableEditor_rbNormalText
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_rbNormalText", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpClusterTitle
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpClusterTitle", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpIotPropertiesTitle
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpIotPropertiesTitle", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpIotPropertiesToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpIotPropertiesToolTip", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpPartitionTitle
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpPartitionTitle", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpStorageTitle
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpStorageTitle", resourceCulture);
      }
    }

    internal static string OracleTableEditor_tpStorageToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleTableEditor_tpStorageToolTip", resourceCulture);
      }
    }

    #endregion OracleTableEditor

    #region OracleTableIotPropertiesEditorPage

    internal static string OracleTableIotPropertiesEditorPage_chkMappingText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_chkMappingText", resourceCulture);
      }
    }

    internal static string OracleTableIotPropertiesEditorPage_chkOverFlowText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_chkOverFlowText", resourceCulture);
      }
    }

    internal static string OracleTableIotPropertiesEditorPage_gbPropertiesText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_gbPropertiesText", resourceCulture);
      }
    }

    internal static string OracleTableIotPropertiesEditorPage_lbIncludeColumnText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_lbIncludeColumnText", resourceCulture);
      }
    }

    internal static string OracleTableIotPropertiesEditorPage_lbPercentText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_lbPercentText", resourceCulture);
      }
    }

    internal static string OracleTableIotPropertiesEditorPage_lbThresholdText
    {
      get
      {
        return ResourceManager.GetString("OracleTableIotPropertiesEditorPage_lbThresholdText", resourceCulture);
      }
    }

    #endregion OracleTableIotPropertiesEditorPage

    #region OracleTriggerEditor

    internal static string OracleTriggerEditor_chkEnableText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_chkEnableText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_gbTriggerOnText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_gbTriggerOnText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_lbConditionText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_lbConditionText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_rbDatabaseText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_rbDatabaseText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_rbSchemaText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_rbSchemaText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_rbTableText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_rbTableText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_rbViewText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_rbViewText", resourceCulture);
      }
    }

    internal static string OracleTriggerEditor_tpAdvancedTitle
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEditor_tpAdvancedTitle", resourceCulture);
      }
    }

    #endregion OracleTriggerEditor

    #region OracleTriggerEventEditorPage

    internal static string OracleTriggerEventEditorPage_chkAlterText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkAlterText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkAnalyzeText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkAnalyzeText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkAssociateStatText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkAssociateStatText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkAuditText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkAuditText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkCommentText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkCommentText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkCreateText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkCreateText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkDdlText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkDdlText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkDisassociateStatText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkDisassociateStatText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkDropText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkDropText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkEachRowText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkEachRowText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkGrantText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkGrantText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkLogoffText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkLogoffText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkLogonText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkLogonText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkNoAuditText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkNoAuditText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkRenameText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkRenameText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkRevokeText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkRevokeText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkServerErrorText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkServerErrorText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkShutdownText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkShutdownText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkStartupText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkStartupText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkSuspendText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkSuspendText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_chkTruncateText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_chkTruncateText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_gbDatabaseEventsText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_gbDatabaseEventsText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_gbDdlEventsText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_gbDdlEventsText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_gbReferencingText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_gbReferencingText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_lbNewText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_lbNewText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_lbOldText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_lbOldText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_rbAfterEventText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_rbAfterEventText", resourceCulture);
      }
    }

    internal static string OracleTriggerEventEditorPage_rbBeforeEventText
    {
      get
      {
        return ResourceManager.GetString("OracleTriggerEventEditorPage_rbBeforeEventText", resourceCulture);
      }
    }

    #endregion OracleTriggerEventEditorPage

    #region OracleUserCollectionViewer

    internal static string OracleUserCollectionViewer_colAccountLockedCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colAccountLockedCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colAccountStatusCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colAccountStatusCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colCreatedCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colCreatedCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colDefaultTablespaceCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colDefaultTablespaceCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colPasswordExpiredCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colPasswordExpiredCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colProfileCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colProfileCaption", resourceCulture);
      }
    }

    internal static string OracleUserCollectionViewer_colTemporaryTablespaceCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserCollectionViewer_colTemporaryTablespaceCaption", resourceCulture);
      }
    }

    #endregion OracleUserCollectionViewer

    #region OracleUserEditorPage

    internal static string OracleUserEditorPage_chkExpiredText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_chkExpiredText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_chkLockedText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_chkLockedText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_lbAuthenticationText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_lbAuthenticationText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_lbExternalText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_lbExternalText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_lbProfileText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_lbProfileText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_lbTablespaceDefaultText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_lbTablespaceDefaultText", resourceCulture);
      }
    }

    internal static string OracleUserEditorPage_lbTablespaceTemporaryText
    {
      get
      {
        return ResourceManager.GetString("OracleUserEditorPage_lbTablespaceTemporaryText", resourceCulture);
      }
    }

    #endregion OracleUserEditorPage

    #region OracleUserQuotaEditorPage

    internal static string OracleUserQuotaEditorPage_colNameCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_colNameCaption", resourceCulture);
      }
    }

    internal static string OracleUserQuotaEditorPage_colQuotaCaption
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_colQuotaCaption", resourceCulture);
      }
    }

    internal static string OracleUserQuotaEditorPage_gbTablespaceText
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_gbTablespaceText", resourceCulture);
      }
    }

    internal static string OracleUserQuotaEditorPage_lbQuotaText
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_lbQuotaText", resourceCulture);
      }
    }

    internal static string OracleUserQuotaEditorPage_lbQuotaValueText
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_lbQuotaValueText", resourceCulture);
      }
    }

    internal static string OracleUserQuotaEditorPage_lbUnitText
    {
      get
      {
        return ResourceManager.GetString("OracleUserQuotaEditorPage_lbUnitText", resourceCulture);
      }
    }

    #endregion OracleUserQuotaEditorPage

    #region OracleUserSecurityEditor

    internal static string OracleUserSecurityEditor_tpObjectTitle
    {
      get
      {
        return ResourceManager.GetString("OracleUserSecurityEditor_tpObjectTitle", resourceCulture);
      }
    }

    internal static string OracleUserSecurityEditor_tpQuotaTitle
    {
      get
      {
        return ResourceManager.GetString("OracleUserSecurityEditor_tpQuotaTitle", resourceCulture);
      }
    }

    internal static string OracleUserSecurityEditor_tpRoleTitle
    {
      get
      {
        return ResourceManager.GetString("OracleUserSecurityEditor_tpRoleTitle", resourceCulture);
      }
    }

    internal static string OracleUserSecurityEditor_tpSystemTitle
    {
      get
      {
        return ResourceManager.GetString("OracleUserSecurityEditor_tpSystemTitle", resourceCulture);
      }
    }

    #endregion OracleUserSecurityEditor

    #region OracleViewAdvancedEditorPage

    internal static string OracleViewAdvancedEditorPage_cbRestrictionsText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_cbRestrictionsText", resourceCulture);
      }
    }

    internal static string OracleViewAdvancedEditorPage_chkForceText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_chkForceText", resourceCulture);
      }
    }

    internal static string OracleViewAdvancedEditorPage_gbOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_gbOptionsText", resourceCulture);
      }
    }

    internal static string OracleViewAdvancedEditorPage_lbConstraintText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_lbConstraintText", resourceCulture);
      }
    }

    internal static string OracleViewAdvancedEditorPage_rbCheckOptionText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_rbCheckOptionText", resourceCulture);
      }
    }

    internal static string OracleViewAdvancedEditorPage_rbReadOnlyText
    {
      get
      {
        return ResourceManager.GetString("OracleViewAdvancedEditorPage_rbReadOnlyText", resourceCulture);
      }
    }

    #endregion OracleViewAdvancedEditorPage

    #region OracleViewEditor

    internal static string OracleViewEditor_tpAdvancedTitle
    {
      get
      {
        return ResourceManager.GetString("OracleViewEditor_tpAdvancedTitle", resourceCulture);
      }
    }

    internal static string OracleViewEditor_tpAdvancedToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleViewEditor_tpAdvancedToolTip", resourceCulture);
      }
    }

    #endregion OracleViewEditor

    #region OracleXmlSchemaEditor

    internal static string OracleXmlSchemaEditor_btFileText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_btFileText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_chkForceRegisterText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_chkForceRegisterText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_chkGenerateJavaBeansText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_chkGenerateJavaBeansText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_chkGenerateObjectTypesText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_chkGenerateObjectTypesText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_chkGenerateTablesText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_chkGenerateTablesText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_chkPublicText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_chkPublicText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_gbOptionsText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_gbOptionsText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_lbLoadFromText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_lbLoadFromText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_rbFileText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_rbFileText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_rbTextText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_rbTextText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_rbURLText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_rbURLText", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_tpOptionsTitle
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_tpOptionsTitle", resourceCulture);
      }
    }

    internal static string OracleXmlSchemaEditor_tpOptionsToolTip
    {
      get
      {
        return ResourceManager.GetString("OracleXmlSchemaEditor_tpOptionsToolTip", resourceCulture);
      }
    }

    #endregion OracleXmlSchemaEditor

    #region OracleXmlTableEditor

    internal static string OracleXmlTableEditor_gbObjectNameText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlTableEditor_gbObjectNameText", resourceCulture);
      }
    }

    internal static string OracleXmlTableEditor_gbStoreText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlTableEditor_gbStoreText", resourceCulture);
      }
    }

    internal static string OracleXmlTableEditor_lbElementText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlTableEditor_lbElementText", resourceCulture);
      }
    }

    internal static string OracleXmlTableEditor_rbClobText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlTableEditor_rbClobText", resourceCulture);
      }
    }

    internal static string OracleXmlTableEditor_rbDefinedText
    {
      get
      {
        return ResourceManager.GetString("OracleXmlTableEditor_rbDefinedText", resourceCulture);
      }
    }

    #endregion OracleXmlTableEditor

  }
}
