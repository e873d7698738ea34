using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal class ResourceStrings
{
	private static ResourceManager resourceManager;

	private static System.Globalization.CultureInfo resourceCulture;

	internal static ResourceManager ResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager manager = new ResourceManager(typeof(ResourceStrings));
			resourceManager = manager;
		}
		return resourceManager;
	}

	internal static System.Globalization.CultureInfo ResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(System.Globalization.CultureInfo culture)
	{
		resourceCulture = culture;
	}

	static ResourceStrings()
	{
		resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
	}

	internal static string ClusterEditorColumnsLabel()
	{
		return ResourceManager().GetString("OracleClusterEditor_lbColumnsText", resourceCulture);
	}

	internal static string ClusterEditorAdvancedTabTitle()
	{
		return ResourceManager().GetString("OracleClusterEditor_tpAdvancedTitle", resourceCulture);
	}

	internal static string ClusterEditorAdvancedTabToolTip()
	{
		return ResourceManager().GetString("OracleClusterEditor_tpAdvancedToolTip", resourceCulture);
	}

	internal static string ClusterOptionsPageIndexButton()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_btIndexText", resourceCulture);
	}

	internal static string ClusterOptionsPageSingleTableCheck()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_chkSingleTableText", resourceCulture);
	}

	internal static string ClusterOptionsPageClusterTypeGroup()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_gbClusterTypeText", resourceCulture);
	}

	internal static string ClusterOptionsPageHashLabel()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_lbHashText", resourceCulture);
	}

	internal static string ClusterOptionsPageKeysLabel()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_lbKeysText", resourceCulture);
	}

	internal static string ClusterOptionsPageSizeLabel()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_lbSizeText", resourceCulture);
	}

	internal static string ClusterOptionsPageDefaultRadio()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_rbDefaultText", resourceCulture);
	}

	internal static string ClusterOptionsPageExpressionRadio()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_rbExpressionText", resourceCulture);
	}

	internal static string ClusterOptionsPageHashRadio()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_rbHashText", resourceCulture);
	}

	internal static string ClusterOptionsPageIndexRadio()
	{
		return ResourceManager().GetString("OracleClusterOptionsEditorPage_rbIndexText", resourceCulture);
	}

	internal static string CollectionTypeEditorRefCheck()
	{
		return ResourceManager().GetString("OracleCollectionTypeEditor_cbRefText", resourceCulture);
	}

	internal static string CollectionTypeEditorDatatypeGroup()
	{
		return ResourceManager().GetString("OracleCollectionTypeEditor_gbDatatypeText", resourceCulture);
	}

	internal static string CollectionTypeEditorUpperBoundLabel()
	{
		return ResourceManager().GetString("OracleCollectionTypeEditor_lbUpperBoundText", resourceCulture);
	}

	internal static string CollectionTypeEditorObjectNameLabel()
	{
		return ResourceManager().GetString("OracleCollectionTypeEditor_objectNameControllbNameText", resourceCulture);
	}

	internal static string ColumnTableEditorAdtCheck()
	{
		return ResourceManager().GetString("OracleColumnTableEditorForm_chkAdtText", resourceCulture);
	}

	internal static string ColumnTableEditorRefCheck()
	{
		return ResourceManager().GetString("OracleColumnTableEditorForm_chkRefText", resourceCulture);
	}

	internal static string ColumnTableEditorSchemaLabel()
	{
		return ResourceManager().GetString("OracleColumnTableEditorForm_lbSchemaText", resourceCulture);
	}

	internal static string ConstraintOptionsDeferrableCheck()
	{
		return ResourceManager().GetString("OracleConstraintOptionsControl_cbDeferrableText", resourceCulture);
	}

	internal static string ConstraintOptionsDeferredCheck()
	{
		return ResourceManager().GetString("OracleConstraintOptionsControl_cbDeferredText", resourceCulture);
	}

	internal static string ConstraintOptionsRelyCheck()
	{
		return ResourceManager().GetString("OracleConstraintOptionsControl_cbRelyText", resourceCulture);
	}

	internal static string ConstraintOptionsStatusCheck()
	{
		return ResourceManager().GetString("OracleConstraintOptionsControl_cbStatusText", resourceCulture);
	}

	internal static string ConstraintOptionsValidatedCheck()
	{
		return ResourceManager().GetString("OracleConstraintOptionsControl_cbValidatedText", resourceCulture);
	}

	internal static string DbLinkEditorPublicCheck()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_chkPublicText", resourceCulture);
	}

	internal static string DbLinkEditorSharedCheck()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_chkSharedText", resourceCulture);
	}

	internal static string DbLinkEditorConnectionDetailsGroup()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_gbConnectionDetailsText", resourceCulture);
	}

	internal static string DbLinkEditorFixedNameLabel()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_lbFixedNameText", resourceCulture);
	}

	internal static string DbLinkEditorFixedPasswordLabel()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_lbFixedPasswordText", resourceCulture);
	}

	internal static string DbLinkEditorServerLabel()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_lbServerText", resourceCulture);
	}

	internal static string DbLinkEditorSharedNameLabel()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_lbSharedNameText", resourceCulture);
	}

	internal static string DbLinkEditorSharedPasswordLabel()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_lbSharedPasswordText", resourceCulture);
	}

	internal static string DbLinkEditorConnectedRadio()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_rbConnectedText", resourceCulture);
	}

	internal static string DbLinkEditorCurrentRadio()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_rbCurrentText", resourceCulture);
	}

	internal static string DbLinkEditorFixedRadio()
	{
		return ResourceManager().GetString("OracleDbLinkEditor_rbFixedText", resourceCulture);
	}

	internal static string ForeignKeyEditorNameLabel()
	{
		return ResourceManager().GetString("OracleForeignKeyEditorForm_nameControllbNameText", resourceCulture);
	}

	internal static string ForeignKeyEditorOwnerLabel()
	{
		return ResourceManager().GetString("OracleForeignKeyEditorForm_nameControllbOwnerText", resourceCulture);
	}

	internal static string ForeignKeyEditorTitle()
	{
		return ResourceManager().GetString("OracleForeignKeyEditorForm_Text", resourceCulture);
	}

	internal static string IndexEditorBitmapCheck()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_chkBitmapText", resourceCulture);
	}

	internal static string IndexEditorReverseCheck()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_chkReverseText", resourceCulture);
	}

	internal static string IndexEditorUnsortedCheck()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_chkUnsortedText", resourceCulture);
	}

	internal static string IndexEditorOptionsGroup()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_gbOptionsText", resourceCulture);
	}

	internal static string IndexEditorPartitioningLabel()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_lbPartitioningText", resourceCulture);
	}

	internal static string IndexEditorGlobalRadio()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_rbGlobalText", resourceCulture);
	}

	internal static string IndexEditorLocalRadio()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_rbLocalText", resourceCulture);
	}

	internal static string IndexEditorNotPartitionedRadio()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_rbNotPartitionedText", resourceCulture);
	}

	internal static string IndexEditorPartitionsTabTitle()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_tpPartitionsTitle", resourceCulture);
	}

	internal static string IndexEditorStorageTabTitle()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_tpStorageTitle", resourceCulture);
	}

	internal static string IndexEditorStorageTabToolTip()
	{
		return ResourceManager().GetString("OracleIndexEditorForm_tpStorageToolTip", resourceCulture);
	}

	internal static string MaterializedViewEditorPropertiesTabTitle()
	{
		return ResourceManager().GetString("OracleMaterializedViewEditor_tpMViewPropertiesTitle", resourceCulture);
	}

	internal static string MaterializedViewLogEditorIncludeCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_chkIncludeText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorObjectIdCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_chkObjectIdText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorPrimaryKeyCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_chkPrimaryKeyText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorRowIdCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_chkRowIdText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorSequenceCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_chkSequenceText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorFilterColumn()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_colFilterColumnName", resourceCulture);
	}

	internal static string MaterializedViewLogEditorNameColumn()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_colNameColumnName", resourceCulture);
	}

	internal static string MaterializedViewLogEditorPrimaryColumn()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_colPrimaryColumnName", resourceCulture);
	}

	internal static string MaterializedViewLogEditorSavedColumn()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_colSavedColumnName", resourceCulture);
	}

	internal static string MaterializedViewLogEditorOptionsGroup()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_gbOptionsText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorFilterCaption()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_gcFilterCaption", resourceCulture);
	}

	internal static string MaterializedViewLogEditorNameCaption()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_gcNameCaption", resourceCulture);
	}

	internal static string MaterializedViewLogEditorPrimaryCaption()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_gcPrimaryCaption", resourceCulture);
	}

	internal static string MaterializedViewLogEditorColumnsLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_lbColumnsText", resourceCulture);
	}

	internal static string MaterializedViewLogEditorObjectNameLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewLogEditor_objectNameControllbNameText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesQueryRewriteCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_chkQueryRewriteText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesReducedPrecisionCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_chkReducedPrecisionText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesUpdateCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_chkUpdateText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesUseIndexCheck()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_chkUseIndexText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesBuildModeGroup()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_gbBuildModeText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesRefreshMethodGroup()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_gbRefreshMethodText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesRefreshOptionsGroup()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_gbRefreshOptionsText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesLocalRollbackLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbLocalRollbackSegmentText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesMasterRollbackLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbMasterRollbackSegmentText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesNextRefreshLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbNextRefreshTimeText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesRefreshModeLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbRefreshModeText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesRefreshTypeLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbRefreshTypeText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesStartRefreshLabel()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_lbStartRefreshTimeText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesCompleteRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbCompleteText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesDeferredRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbDeferredText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesFastRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbFastText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesForceRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbForceText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesImmediateRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbImmediateText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesNeverRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbNeverText", resourceCulture);
	}

	internal static string MaterializedViewPropertiesPrebuiltRadio()
	{
		return ResourceManager().GetString("OracleMaterializedViewPropertiesEditorPage_rbPrebuiltText", resourceCulture);
	}

	internal static string ObjectNameControlNameLabel()
	{
		return ResourceManager().GetString("OracleObjectNameControl_lbNameText", resourceCulture);
	}

	internal static string ObjectNameControlOwnerLabel()
	{
		return ResourceManager().GetString("OracleObjectNameControl_lbOwnerText", resourceCulture);
	}

	internal static string ObjectPrivilegesPageUsersLabel()
	{
		return ResourceManager().GetString("OracleObjectPrivilegesEditorPage_lbUsersText", resourceCulture);
	}

	internal static string ObjectTableEditorPrimaryCheck()
	{
		return ResourceManager().GetString("OracleObjectTableEditor_chkPrimaryText", resourceCulture);
	}

	internal static string ObjectTableEditorObjectNameGroup()
	{
		return ResourceManager().GetString("OracleObjectTableEditor_gbObjectNameText", resourceCulture);
	}

	internal static string PartitionControlAddButton()
	{
		return ResourceManager().GetString("OraclePartitionControl_btAddText", resourceCulture);
	}

	internal static string PartitionControlRemoveButton()
	{
		return ResourceManager().GetString("OraclePartitionControl_btRemoveText", resourceCulture);
	}

	internal static string PartitionControlPartitionColumnsColumn()
	{
		return ResourceManager().GetString("OraclePartitionControl_colPartitionColumnsColumnName", resourceCulture);
	}

	internal static string PartitionControlSubPartitionColumnsColumn()
	{
		return ResourceManager().GetString("OraclePartitionControl_colSubPartitionColumnsColumnName", resourceCulture);
	}

	internal static string PartitionControlPartitionColumnsCaption()
	{
		return ResourceManager().GetString("OraclePartitionControl_gcPartitionColumnsCaption", resourceCulture);
	}

	internal static string PartitionControlSubPartitionColumnsCaption()
	{
		return ResourceManager().GetString("OraclePartitionControl_gcSubPartitionColumnsCaption", resourceCulture);
	}

	internal static string PartitionControlNameLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbNameText", resourceCulture);
	}

	internal static string PartitionControlPartitionColumnsLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbPartitionColumnsText", resourceCulture);
	}

	internal static string PartitionControlPartitionsLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbPartitionsText", resourceCulture);
	}

	internal static string PartitionControlPartitionTypeLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbPartitionTypeText", resourceCulture);
	}

	internal static string PartitionControlSubpartitionColumnsLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbSubpartitionColumnsText", resourceCulture);
	}

	internal static string PartitionControlSubPartitionTypeLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbSubPartitionTypeText", resourceCulture);
	}

	internal static string PartitionControlTablespaceLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbTablespaceText", resourceCulture);
	}

	internal static string PartitionControlValueLabel()
	{
		return ResourceManager().GetString("OraclePartitionControl_lbValueText", resourceCulture);
	}

	internal static string ProfileViewerConnectTimeCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colConnectTimeCaption", resourceCulture);
	}

	internal static string ProfileViewerFailedLoginAttemptsCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colFailedLoginAttemptsCaption", resourceCulture);
	}

	internal static string ProfileViewerIdleTimeCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colIdleTimeCaption", resourceCulture);
	}

	internal static string ProfileViewerPasswordLifeTimeCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colPasswordLifeTimeCaption", resourceCulture);
	}

	internal static string ProfileViewerPasswordLockTimeCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colPasswordLockTimeCaption", resourceCulture);
	}

	internal static string ProfileViewerSessionsPerUserCaption()
	{
		return ResourceManager().GetString("OracleProfileCollectionViewer_colSessionsPerUserCaption", resourceCulture);
	}

	internal static string ProfileGeneralCompositeLimitLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbCompositeLimitText", resourceCulture);
	}

	internal static string ProfileGeneralConnectTimeLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbConnectTimeText", resourceCulture);
	}

	internal static string ProfileGeneralCpuPerCallLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbCpuPerCallText", resourceCulture);
	}

	internal static string ProfileGeneralCpuPerSessionLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbCpuPerSessionText", resourceCulture);
	}

	internal static string ProfileGeneralIdleTimeLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbIdleTimeText", resourceCulture);
	}

	internal static string ProfileGeneralLogicalReadsPerCallLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbLogicalReadsPerCallText", resourceCulture);
	}

	internal static string ProfileGeneralLogicalReadsPerSessionLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbLogicalReadsPerSessionText", resourceCulture);
	}

	internal static string ProfileGeneralNameLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbNameText", resourceCulture);
	}

	internal static string ProfileGeneralPrivateSgaLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbPrivateSgaText", resourceCulture);
	}

	internal static string ProfileGeneralSessionsPerUserLabel()
	{
		return ResourceManager().GetString("OracleProfileGeneralEditorPage_lbSessionsPerUserText", resourceCulture);
	}

	internal static string ProfilePasswordFailedLoginAttemptsLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbFailedLoginAttemptsText", resourceCulture);
	}

	internal static string ProfilePasswordGraceTimeLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbGraceTimeText", resourceCulture);
	}

	internal static string ProfilePasswordLifeTimeLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbLifeTimeText", resourceCulture);
	}

	internal static string ProfilePasswordLockTimeLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbLockTimeText", resourceCulture);
	}

	internal static string ProfilePasswordReuseMaxLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbReuseMaxText", resourceCulture);
	}

	internal static string ProfilePasswordReuseTimeLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbReuseTimeText", resourceCulture);
	}

	internal static string ProfilePasswordVerifyFunctionLabel()
	{
		return ResourceManager().GetString("OracleProfilePasswordEditorPage_lbVerifyFunctionText", resourceCulture);
	}

	internal static string ProfileSecurityPasswordTabTitle()
	{
		return ResourceManager().GetString("OracleProfileSecurityEditor_tpPasswordTitle", resourceCulture);
	}

	internal static string RoleViewerAuthenticationCaption()
	{
		return ResourceManager().GetString("OracleRoleCollectionViewer_colAuthenticationCaption", resourceCulture);
	}

	internal static string RoleEditorDefaultTablespaceLabel()
	{
		return ResourceManager().GetString("OracleRoleEditorPage_lbTablespaceDefaultText", resourceCulture);
	}

	internal static string RolePrivilegePageDefaultCaption()
	{
		return ResourceManager().GetString("OracleRolePrivilegeEditorPage_colDefaultCaption", resourceCulture);
	}

	internal static string RoleSecurityObjectTabTitle()
	{
		return ResourceManager().GetString("OracleRoleSecurityEditor_tpObjectTitle", resourceCulture);
	}

	internal static string RoleSecurityRoleTabTitle()
	{
		return ResourceManager().GetString("OracleRoleSecurityEditor_tpRoleTitle", resourceCulture);
	}

	internal static string RoleSecuritySystemTabTitle()
	{
		return ResourceManager().GetString("OracleRoleSecurityEditor_tpSystemTitle", resourceCulture);
	}

	internal static string SequenceEditorCycleCheck()
	{
		return ResourceManager().GetString("OracleSequenceEditor_chkCycleText", resourceCulture);
	}

	internal static string SequenceEditorOrderCheck()
	{
		return ResourceManager().GetString("OracleSequenceEditor_chkOrderText", resourceCulture);
	}

	internal static string SequenceEditorSizeEdit()
	{
		return ResourceManager().GetString("OracleSequenceEditor_edSizeText", resourceCulture);
	}

	internal static string SequenceEditorCacheGroup()
	{
		return ResourceManager().GetString("OracleSequenceEditor_gbCacheText", resourceCulture);
	}

	internal static string SequenceEditorOptionsGroup()
	{
		return ResourceManager().GetString("OracleSequenceEditor_gbOptionsText", resourceCulture);
	}

	internal static string SequenceEditorValuesGroup()
	{
		return ResourceManager().GetString("OracleSequenceEditor_gbValuesText", resourceCulture);
	}

	internal static string SequenceEditorIncrementLabel()
	{
		return ResourceManager().GetString("OracleSequenceEditor_lbIncrementText", resourceCulture);
	}

	internal static string SequenceEditorInitialValueLabel()
	{
		return ResourceManager().GetString("OracleSequenceEditor_lbInitialValueText", resourceCulture);
	}

	internal static string SequenceEditorMaxValueLabel()
	{
		return ResourceManager().GetString("OracleSequenceEditor_lbMaxValueText", resourceCulture);
	}

	internal static string SequenceEditorMinValueLabel()
	{
		return ResourceManager().GetString("OracleSequenceEditor_lbMinValueText", resourceCulture);
	}

	internal static string SequenceEditorSizeLabel()
	{
		return ResourceManager().GetString("OracleSequenceEditor_lbSizeText", resourceCulture);
	}

	internal static string SequenceEditorDefaultRadio()
	{
		return ResourceManager().GetString("OracleSequenceEditor_rbDefaultText", resourceCulture);
	}

	internal static string SequenceEditorNoCacheRadio()
	{
		return ResourceManager().GetString("OracleSequenceEditor_rbNoCacheText", resourceCulture);
	}

	internal static string SequenceEditorSizeRadio()
	{
		return ResourceManager().GetString("OracleSequenceEditor_rbSizeText", resourceCulture);
	}

	internal static string StorageOptionsExtentsGroup()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_gbExtentsText", resourceCulture);
	}

	internal static string StorageOptionsTransactionsGroup()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_gbTransactionsText", resourceCulture);
	}

	internal static string StorageOptionsBufferPoolLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbBufferPoolText", resourceCulture);
	}

	internal static string StorageOptionsFreeListGroupsLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbFreeListGroupsText", resourceCulture);
	}

	internal static string StorageOptionsFreeListsLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbFreeListsText", resourceCulture);
	}

	internal static string StorageOptionsInitialExtentLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbInitialExtentText", resourceCulture);
	}

	internal static string StorageOptionsIniTransLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbIniTransText", resourceCulture);
	}

	internal static string StorageOptionsMaxExtentsLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbMaxExtentsText", resourceCulture);
	}

	internal static string StorageOptionsMaxTransLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbMaxTransText", resourceCulture);
	}

	internal static string StorageOptionsMinExtentsLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbMinExtentsText", resourceCulture);
	}

	internal static string StorageOptionsNextExtentLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbNextExtentText", resourceCulture);
	}

	internal static string StorageOptionsPctFreeLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbPctFreeText", resourceCulture);
	}

	internal static string StorageOptionsPctIncreaseLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbPctIncreaseText", resourceCulture);
	}

	internal static string StorageOptionsPctUsedLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbPctUsedText", resourceCulture);
	}

	internal static string StorageOptionsTablespaceLabel()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_lbTablespaceText", resourceCulture);
	}

	internal static string StorageOptionsUnlimitedRadio()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_rbUnlimitedText", resourceCulture);
	}

	internal static string StorageOptionsValueRadio()
	{
		return ResourceManager().GetString("OracleStorageOptionsControl_rbValueText", resourceCulture);
	}

	internal static string SynonymEditorPublicCheck()
	{
		return ResourceManager().GetString("OracleSynonymEditor_chkPublicText", resourceCulture);
	}

	internal static string SynonymEditorGroupBox()
	{
		return ResourceManager().GetString("OracleSynonymEditor_groupBoxText", resourceCulture);
	}

	internal static string SynonymEditorTypeLabel()
	{
		return ResourceManager().GetString("OracleSynonymEditor_lbTypeText", resourceCulture);
	}

	internal static string SynonymEditorLocalRadio()
	{
		return ResourceManager().GetString("OracleSynonymEditor_rbLocalText", resourceCulture);
	}

	internal static string SynonymEditorRemoteRadio()
	{
		return ResourceManager().GetString("OracleSynonymEditor_rbRemoteText", resourceCulture);
	}

	internal static string TableClustersPageClusterColumnsColumn()
	{
		return ResourceManager().GetString("OracleTableClustersEditorPage_colClusterColumnsColumnName", resourceCulture);
	}

	internal static string TableClustersPageTableColumnsColumn()
	{
		return ResourceManager().GetString("OracleTableClustersEditorPage_colTableColumnsColumnName", resourceCulture);
	}

	internal static string TableConstraintsPageStatusColumn()
	{
		return ResourceManager().GetString("OracleTableConstraintsEditorPage_colConstraintStatusColumnName", resourceCulture);
	}

	internal static string TableEditorClusteredColumn()
	{
		return ResourceManager().GetString("OracleTableEditor_colClusteredColumnName", resourceCulture);
	}

	internal static string TableEditorTypeLabel()
	{
		return ResourceManager().GetString("OracleTableEditor_lbTypeText", resourceCulture);
	}

	internal static string TableEditorClusteredRadio()
	{
		return ResourceManager().GetString("OracleTableEditor_rbClusteredText", resourceCulture);
	}

	internal static string TableEditorIotRadio()
	{
		return ResourceManager().GetString("OracleTableEditor_rbIOTText", resourceCulture);
	}

	internal static string TableEditorNormalRadio()
	{
		return ResourceManager().GetString("OracleTableEditor_rbNormalText", resourceCulture);
	}

	internal static string TableEditorClusterTabTitle()
	{
		return ResourceManager().GetString("OracleTableEditor_tpClusterTitle", resourceCulture);
	}

	internal static string TableEditorIotPropertiesTabTitle()
	{
		return ResourceManager().GetString("OracleTableEditor_tpIotPropertiesTitle", resourceCulture);
	}

	internal static string TableEditorIotPropertiesTabToolTip()
	{
		return ResourceManager().GetString("OracleTableEditor_tpIotPropertiesToolTip", resourceCulture);
	}

	internal static string TableEditorPartitionTabTitle()
	{
		return ResourceManager().GetString("OracleTableEditor_tpPartitionTitle", resourceCulture);
	}

	internal static string TableEditorStorageTabTitle()
	{
		return ResourceManager().GetString("OracleTableEditor_tpStorageTitle", resourceCulture);
	}

	internal static string TableEditorStorageTabToolTip()
	{
		return ResourceManager().GetString("OracleTableEditor_tpStorageToolTip", resourceCulture);
	}

	internal static string TableIotPageMappingCheck()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_chkMappingText", resourceCulture);
	}

	internal static string TableIotPageOverflowCheck()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_chkOverFlowText", resourceCulture);
	}

	internal static string TableIotPagePropertiesGroup()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_gbPropertiesText", resourceCulture);
	}

	internal static string TableIotPageIncludeColumnLabel()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_lbIncludeColumnText", resourceCulture);
	}

	internal static string TableIotPagePercentLabel()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_lbPercentText", resourceCulture);
	}

	internal static string TableIotPageThresholdLabel()
	{
		return ResourceManager().GetString("OracleTableIotPropertiesEditorPage_lbThresholdText", resourceCulture);
	}

	internal static string TriggerEditorEnableCheck()
	{
		return ResourceManager().GetString("OracleTriggerEditor_chkEnableText", resourceCulture);
	}

	internal static string TriggerEditorTriggerOnGroup()
	{
		return ResourceManager().GetString("OracleTriggerEditor_gbTriggerOnText", resourceCulture);
	}

	internal static string TriggerEditorConditionLabel()
	{
		return ResourceManager().GetString("OracleTriggerEditor_lbConditionText", resourceCulture);
	}

	internal static string TriggerEditorDatabaseRadio()
	{
		return ResourceManager().GetString("OracleTriggerEditor_rbDatabaseText", resourceCulture);
	}

	internal static string TriggerEditorSchemaRadio()
	{
		return ResourceManager().GetString("OracleTriggerEditor_rbSchemaText", resourceCulture);
	}

	internal static string TriggerEditorTableRadio()
	{
		return ResourceManager().GetString("OracleTriggerEditor_rbTableText", resourceCulture);
	}

	internal static string TriggerEditorViewRadio()
	{
		return ResourceManager().GetString("OracleTriggerEditor_rbViewText", resourceCulture);
	}

	internal static string TriggerEditorAdvancedTabTitle()
	{
		return ResourceManager().GetString("OracleTriggerEditor_tpAdvancedTitle", resourceCulture);
	}

	internal static string TriggerEventPageAlterCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkAlterText", resourceCulture);
	}

	internal static string TriggerEventPageAnalyzeCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkAnalyzeText", resourceCulture);
	}

	internal static string TriggerEventPageAssociateStatCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkAssociateStatText", resourceCulture);
	}

	internal static string TriggerEventPageAuditCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkAuditText", resourceCulture);
	}

	internal static string TriggerEventPageCommentCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkCommentText", resourceCulture);
	}

	internal static string TriggerEventPageCreateCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkCreateText", resourceCulture);
	}

	internal static string TriggerEventPageDdlCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkDdlText", resourceCulture);
	}

	internal static string TriggerEventPageDisassociateStatCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkDisassociateStatText", resourceCulture);
	}

	internal static string TriggerEventPageDropCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkDropText", resourceCulture);
	}

	internal static string TriggerEventPageEachRowCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkEachRowText", resourceCulture);
	}

	internal static string TriggerEventPageGrantCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkGrantText", resourceCulture);
	}

	internal static string TriggerEventPageLogoffCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkLogoffText", resourceCulture);
	}

	internal static string TriggerEventPageLogonCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkLogonText", resourceCulture);
	}

	internal static string TriggerEventPageNoAuditCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkNoAuditText", resourceCulture);
	}

	internal static string TriggerEventPageRenameCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkRenameText", resourceCulture);
	}

	internal static string TriggerEventPageRevokeCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkRevokeText", resourceCulture);
	}

	internal static string TriggerEventPageServerErrorCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkServerErrorText", resourceCulture);
	}

	internal static string TriggerEventPageShutdownCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkShutdownText", resourceCulture);
	}

	internal static string TriggerEventPageStartupCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkStartupText", resourceCulture);
	}

	internal static string TriggerEventPageSuspendCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkSuspendText", resourceCulture);
	}

	internal static string TriggerEventPageTruncateCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkTruncateText", resourceCulture);
	}

	internal static string TriggerEventPageUpdateCheck()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_chkUpdateText", resourceCulture);
	}

	internal static string TriggerEventPageDatabaseEventsGroup()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_gbDatabaseEventsText", resourceCulture);
	}

	internal static string TriggerEventPageDdlEventsGroup()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_gbDdlEventsText", resourceCulture);
	}

	internal static string TriggerEventPageReferencingGroup()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_gbReferencingText", resourceCulture);
	}

	internal static string TriggerEventPageNewLabel()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_lbNewText", resourceCulture);
	}

	internal static string TriggerEventPageOldLabel()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_lbOldText", resourceCulture);
	}

	internal static string TriggerEventPageAfterEventRadio()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_rbAfterEventText", resourceCulture);
	}

	internal static string TriggerEventPageBeforeEventRadio()
	{
		return ResourceManager().GetString("OracleTriggerEventEditorPage_rbBeforeEventText", resourceCulture);
	}

	internal static string UserViewerAccountLockedCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colAccountLockedCaption", resourceCulture);
	}

	internal static string UserViewerAccountStatusCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colAccountStatusCaption", resourceCulture);
	}

	internal static string UserViewerCreatedCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colCreatedCaption", resourceCulture);
	}

	internal static string UserViewerDefaultTablespaceCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colDefaultTablespaceCaption", resourceCulture);
	}

	internal static string UserViewerPasswordExpiredCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colPasswordExpiredCaption", resourceCulture);
	}

	internal static string UserViewerProfileCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colProfileCaption", resourceCulture);
	}

	internal static string UserViewerTemporaryTablespaceCaption()
	{
		return ResourceManager().GetString("OracleUserCollectionViewer_colTemporaryTablespaceCaption", resourceCulture);
	}

	internal static string UserEditorPageExpiredCheck()
	{
		return ResourceManager().GetString("OracleUserEditorPage_chkExpiredText", resourceCulture);
	}

	internal static string UserEditorPageLockedCheck()
	{
		return ResourceManager().GetString("OracleUserEditorPage_chkLockedText", resourceCulture);
	}

	internal static string UserEditorPageAuthenticationLabel()
	{
		return ResourceManager().GetString("OracleUserEditorPage_lbAuthenticationText", resourceCulture);
	}

	internal static string UserEditorPageExternalLabel()
	{
		return ResourceManager().GetString("OracleUserEditorPage_lbExternalText", resourceCulture);
	}

	internal static string UserEditorPageProfileLabel()
	{
		return ResourceManager().GetString("OracleUserEditorPage_lbProfileText", resourceCulture);
	}

	internal static string UserEditorPageDefaultTablespaceLabel()
	{
		return ResourceManager().GetString("OracleUserEditorPage_lbTablespaceDefaultText", resourceCulture);
	}

	internal static string UserEditorPageTemporaryTablespaceLabel()
	{
		return ResourceManager().GetString("OracleUserEditorPage_lbTablespaceTemporaryText", resourceCulture);
	}

	internal static string UserQuotaPageNameCaption()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_colNameCaption", resourceCulture);
	}

	internal static string UserQuotaPageQuotaCaption()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_colQuotaCaption", resourceCulture);
	}

	internal static string UserQuotaPageTablespaceGroup()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_gbTablespaceText", resourceCulture);
	}

	internal static string UserQuotaPageQuotaLabel()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_lbQuotaText", resourceCulture);
	}

	internal static string UserQuotaPageQuotaValueLabel()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_lbQuotaValueText", resourceCulture);
	}

	internal static string UserQuotaPageUnitLabel()
	{
		return ResourceManager().GetString("OracleUserQuotaEditorPage_lbUnitText", resourceCulture);
	}

	internal static string UserSecurityObjectTabTitle()
	{
		return ResourceManager().GetString("OracleUserSecurityEditor_tpObjectTitle", resourceCulture);
	}

	internal static string UserSecurityQuotaTabTitle()
	{
		return ResourceManager().GetString("OracleUserSecurityEditor_tpQuotaTitle", resourceCulture);
	}

	internal static string UserSecurityRoleTabTitle()
	{
		return ResourceManager().GetString("OracleUserSecurityEditor_tpRoleTitle", resourceCulture);
	}

	internal static string UserSecuritySystemTabTitle()
	{
		return ResourceManager().GetString("OracleUserSecurityEditor_tpSystemTitle", resourceCulture);
	}

	internal static string ViewAdvancedPageRestrictionsCheck()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_cbRestrictionsText", resourceCulture);
	}

	internal static string ViewAdvancedPageForceCheck()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_chkForceText", resourceCulture);
	}

	internal static string ViewAdvancedPageOptionsGroup()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_gbOptionsText", resourceCulture);
	}

	internal static string ViewAdvancedPageConstraintLabel()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_lbConstraintText", resourceCulture);
	}

	internal static string ViewAdvancedPageCheckOptionRadio()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_rbCheckOptionText", resourceCulture);
	}

	internal static string ViewAdvancedPageReadOnlyRadio()
	{
		return ResourceManager().GetString("OracleViewAdvancedEditorPage_rbReadOnlyText", resourceCulture);
	}

	internal static string ViewEditorAdvancedTabTitle()
	{
		return ResourceManager().GetString("OracleViewEditor_tpAdvancedTitle", resourceCulture);
	}

	internal static string ViewEditorAdvancedTabToolTip()
	{
		return ResourceManager().GetString("OracleViewEditor_tpAdvancedToolTip", resourceCulture);
	}

	internal static string XmlSchemaEditorFileButton()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_btFileText", resourceCulture);
	}

	internal static string XmlSchemaEditorForceRegisterCheck()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_chkForceRegisterText", resourceCulture);
	}

	internal static string XmlSchemaEditorGenerateJavaBeansCheck()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_chkGenerateJavaBeansText", resourceCulture);
	}

	internal static string XmlSchemaEditorGenerateObjectTypesCheck()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_chkGenerateObjectTypesText", resourceCulture);
	}

	internal static string XmlSchemaEditorGenerateTablesCheck()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_chkGenerateTablesText", resourceCulture);
	}

	internal static string XmlSchemaEditorPublicCheck()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_chkPublicText", resourceCulture);
	}

	internal static string XmlSchemaEditorOptionsGroup()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_gbOptionsText", resourceCulture);
	}

	internal static string XmlSchemaEditorLoadFromLabel()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_lbLoadFromText", resourceCulture);
	}

	internal static string XmlSchemaEditorFileRadio()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_rbFileText", resourceCulture);
	}

	internal static string XmlSchemaEditorTextRadio()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_rbTextText", resourceCulture);
	}

	internal static string XmlSchemaEditorUrlRadio()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_rbURLText", resourceCulture);
	}

	internal static string XmlSchemaEditorOptionsTabTitle()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_tpOptionsTitle", resourceCulture);
	}

	internal static string XmlSchemaEditorOptionsTabToolTip()
	{
		return ResourceManager().GetString("OracleXmlSchemaEditor_tpOptionsToolTip", resourceCulture);
	}

	internal static string XmlTableEditorObjectNameGroup()
	{
		return ResourceManager().GetString("OracleXmlTableEditor_gbObjectNameText", resourceCulture);
	}

	internal static string XmlTableEditorStoreGroup()
	{
		return ResourceManager().GetString("OracleXmlTableEditor_gbStoreText", resourceCulture);
	}

	internal static string XmlTableEditorElementLabel()
	{
		return ResourceManager().GetString("OracleXmlTableEditor_lbElementText", resourceCulture);
	}

	internal static string XmlTableEditorClobRadio()
	{
		return ResourceManager().GetString("OracleXmlTableEditor_rbClobText", resourceCulture);
	}

	internal static string XmlTableEditorDefinedRadio()
	{
		return ResourceManager().GetString("OracleXmlTableEditor_rbDefinedText", resourceCulture);
	}
}
