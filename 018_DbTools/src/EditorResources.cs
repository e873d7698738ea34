using System.Resources;

// The texts the Oracle editors show (messages, menu names, labels) under the two resource classes they
// name, OracleSR and EditorMessages, which stand nowhere in the tree; they come from OracleSR.resx and
// EditorMessages.resx.
namespace JallaRel.DbTools
{
	internal static partial class OracleSR
	{
		private static readonly ResourceManager resources =
			new ResourceManager("JallaRel.DbTools.OracleSR", typeof(OracleSR).Assembly);

		private static string GetString(string key)
		{
			return resources.GetString(key, ServiceManager.CultureInfo) ?? key;
		}

		internal static string Authentication_Database { get { return GetString("Authentication_Database"); } }
		internal static string Authentication_External { get { return GetString("Authentication_External"); } }
		internal static string Authentication_Global { get { return GetString("Authentication_Global"); } }
		internal static string Authentication_NotIdentified { get { return GetString("Authentication_NotIdentified"); } }
		internal static string ClusterContainsIndexQuestion { get { return GetString("ClusterContainsIndexQuestion"); } }
		internal static string ClusterMenu { get { return GetString("ClusterMenu"); } }
		internal static string ClusterMustHaveColumn { get { return GetString("ClusterMustHaveColumn"); } }
		internal static string CreateTableTypeStringLengthErrorMessage { get { return GetString("CreateTableTypeStringLengthErrorMessage"); } }
		internal static string DbLinkCreated { get { return GetString("DbLinkCreated"); } }
		internal static string ErrorCannotGetClusterInfo { get { return GetString("ErrorCannotGetClusterInfo"); } }
		internal static string KeyColumnsCountError { get { return GetString("KeyColumnsCountError"); } }
		internal static string MViewMenu { get { return GetString("MViewMenu"); } }
		internal static string ObjectNameControl_OwnerAndObjectNotSelected { get { return GetString("ObjectNameControl_OwnerAndObjectNotSelected"); } }
		internal static string OracleClusterEditor_ClusterAltered { get { return GetString("OracleClusterEditor_ClusterAltered"); } }
		internal static string OracleClusterEditor_ClusterCreated { get { return GetString("OracleClusterEditor_ClusterCreated"); } }
		internal static string OracleCollectionType_SizeError { get { return GetString("OracleCollectionType_SizeError"); } }
		internal static string OracleMaterializedViewEditor_MaterializedViewAltered { get { return GetString("OracleMaterializedViewEditor_MaterializedViewAltered"); } }
		internal static string OracleMaterializedViewEditor_MaterializedViewCreated { get { return GetString("OracleMaterializedViewEditor_MaterializedViewCreated"); } }
		internal static string OracleSequenceEditor_IncorrectValue { get { return GetString("OracleSequenceEditor_IncorrectValue"); } }
		internal static string OracleSequenceEditor_SequenceAltered { get { return GetString("OracleSequenceEditor_SequenceAltered"); } }
		internal static string OracleSequenceEditor_SequenceCreated { get { return GetString("OracleSequenceEditor_SequenceCreated"); } }
		internal static string OracleSynonymEditor_DbLink { get { return GetString("OracleSynonymEditor_DbLink"); } }
		internal static string OracleSynonymEditor_SynonymAltered { get { return GetString("OracleSynonymEditor_SynonymAltered"); } }
		internal static string OracleSynonymEditor_SynonymCreated { get { return GetString("OracleSynonymEditor_SynonymCreated"); } }
		internal static string OracleSynonymEditor_Type { get { return GetString("OracleSynonymEditor_Type"); } }
		internal static string OracleTableEditor_NoPkForIOT { get { return GetString("OracleTableEditor_NoPkForIOT"); } }
		internal static string OracleTableEditor_NotSpecified { get { return GetString("OracleTableEditor_NotSpecified"); } }
		internal static string OracleTriggerEditor_Table { get { return GetString("OracleTriggerEditor_Table"); } }
		internal static string OracleTriggerEditor_View { get { return GetString("OracleTriggerEditor_View"); } }
		internal static string OracleTypeEditor_TypeAltered { get { return GetString("OracleTypeEditor_TypeAltered"); } }
		internal static string OracleTypeEditor_TypeCreated { get { return GetString("OracleTypeEditor_TypeCreated"); } }
		internal static string OracleType_TypeMisses { get { return GetString("OracleType_TypeMisses"); } }
		internal static string PartitionedTableStorageTitle { get { return GetString("PartitionedTableStorageTitle"); } }
		internal static string ProfileAltered { get { return GetString("ProfileAltered"); } }
		internal static string ProfileCreated { get { return GetString("ProfileCreated"); } }
		internal static string QuotaNone { get { return GetString("QuotaNone"); } }
		internal static string QuotaUnlimites { get { return GetString("QuotaUnlimites"); } }
		internal static string QuotaValue { get { return GetString("QuotaValue"); } }
		internal static string RoleAltered { get { return GetString("RoleAltered"); } }
		internal static string RoleCreated { get { return GetString("RoleCreated"); } }
		internal static string XmlSchemaAltered { get { return GetString("XmlSchemaAltered"); } }
		internal static string XmlSchemaCreated { get { return GetString("XmlSchemaCreated"); } }
		internal static string XmlSchemaEditor_FieldNotSelected { get { return GetString("XmlSchemaEditor_FieldNotSelected"); } }
		internal static string XmlSchemaEditor_LoadFrom { get { return GetString("XmlSchemaEditor_LoadFrom"); } }
		internal static string XmlTableEditor_FieldNotSelected { get { return GetString("XmlTableEditor_FieldNotSelected"); } }
		internal static string XsdFilter { get { return GetString("XsdFilter"); } }
		// The texts the Oracle package's explorer nodes (024) read.
		internal static string BodyText { get { return GetString("BodyText"); } }
		internal static string CompileDependencies { get { return GetString("CompileDependencies"); } }
		internal static string CompileDependents { get { return GetString("CompileDependents"); } }
		internal static string ConfirmDropCluster { get { return GetString("ConfirmDropCluster"); } }
		internal static string ConfirmDropDbLink { get { return GetString("ConfirmDropDbLink"); } }
		internal static string ConfirmDropMaterializedView { get { return GetString("ConfirmDropMaterializedView"); } }
		internal static string ConfirmDropMaterializedViewLog { get { return GetString("ConfirmDropMaterializedViewLog"); } }
		internal static string ConfirmDropPackage { get { return GetString("ConfirmDropPackage"); } }
		internal static string ConfirmDropPackageBody { get { return GetString("ConfirmDropPackageBody"); } }
		internal static string ConfirmDropSynonym { get { return GetString("ConfirmDropSynonym"); } }
		internal static string ConfirmDropType { get { return GetString("ConfirmDropType"); } }
		internal static string ConfirmDropTypeBody { get { return GetString("ConfirmDropTypeBody"); } }
		internal static string CreatePackageBody { get { return GetString("CreatePackageBody"); } }
		internal static string DbLinkDropped { get { return GetString("DbLinkDropped"); } }
		internal static string DisableItem { get { return GetString("DisableItem"); } }
		internal static string EditCluster { get { return GetString("EditCluster"); } }
		internal static string EditPackage { get { return GetString("EditPackage"); } }
		internal static string EnableItem { get { return GetString("EnableItem"); } }
		internal static string MaterializedViewEdit { get { return GetString("MaterializedViewEdit"); } }
		internal static string MaterializedViewLogDropped { get { return GetString("MaterializedViewLogDropped"); } }
		internal static string MaterializedViewLogEdit { get { return GetString("MaterializedViewLogEdit"); } }
		internal static string NewCheckConstraintCmdText { get { return GetString("NewCheckConstraintCmdText"); } }
		internal static string NewTrigger { get { return GetString("NewTrigger"); } }
		internal static string NewUniqueKeyCmdText { get { return GetString("NewUniqueKeyCmdText"); } }
		internal static string OpenPackageBody { get { return GetString("OpenPackageBody"); } }
		internal static string OpenTypeBody { get { return GetString("OpenTypeBody"); } }
		internal static string OracleClusterEditor_ClusterDropped { get { return GetString("OracleClusterEditor_ClusterDropped"); } }
		internal static string OracleCollectionType_EditType { get { return GetString("OracleCollectionType_EditType"); } }
		internal static string OracleDbLink_Edit { get { return GetString("OracleDbLink_Edit"); } }
		internal static string OracleDbLink_IsNotValidObject { get { return GetString("OracleDbLink_IsNotValidObject"); } }
		internal static string OracleDbLink_ValidObject { get { return GetString("OracleDbLink_ValidObject"); } }
		internal static string OracleDbLink_Validate { get { return GetString("OracleDbLink_Validate"); } }
		internal static string OracleMaterializedViewEditor_MaterializedViewDropped { get { return GetString("OracleMaterializedViewEditor_MaterializedViewDropped"); } }
		internal static string OracleMaterializedView_ConsiderFresh { get { return GetString("OracleMaterializedView_ConsiderFresh"); } }
		internal static string OracleObject_CompileDebugMenu { get { return GetString("OracleObject_CompileDebugMenu"); } }
		internal static string OracleSynonymEditor_SynonymDropped { get { return GetString("OracleSynonymEditor_SynonymDropped"); } }
		internal static string OracleSynonym_Edit { get { return GetString("OracleSynonym_Edit"); } }
		internal static string OracleTypeEditor_TypeDropped { get { return GetString("OracleTypeEditor_TypeDropped"); } }
		internal static string PackageBodyDropped { get { return GetString("PackageBodyDropped"); } }
		internal static string PackageDropped { get { return GetString("PackageDropped"); } }
		internal static string ProcedureOpenDeclaration { get { return GetString("ProcedureOpenDeclaration"); } }
		internal static string ProcedureOpenDefinition { get { return GetString("ProcedureOpenDefinition"); } }
		internal static string ProfileDropped { get { return GetString("ProfileDropped"); } }
		internal static string RoleDropped { get { return GetString("RoleDropped"); } }
		internal static string XmlSchemaDropped { get { return GetString("XmlSchemaDropped"); } }
		internal static string ViewXmlSchema { get { return GetString("ViewXmlSchema"); } }
		internal static string CreateTypeBody { get { return GetString("CreateTypeBody"); } }
		internal static string ConfirmDropSequence { get { return GetString("ConfirmDropSequence"); } }
		internal static string OracleSequenceEditor_SequenceDropped { get { return GetString("OracleSequenceEditor_SequenceDropped"); } }
		internal static string OracleSequence_Edit { get { return GetString("OracleSequence_Edit"); } }
	}

	internal static class EditorMessages
	{
		private static readonly ResourceManager resources =
			new ResourceManager("JallaRel.DbTools.EditorMessages", typeof(EditorMessages).Assembly);

		private static string GetString(string key)
		{
			return resources.GetString(key, ServiceManager.CultureInfo) ?? key;
		}

		/// <summary>The message with the arguments a caller gives (an object name, a count) put in.</summary>
		private static string Format(string text, object[] args)
		{
			return args.Length == 0 ? text : string.Format(text, args);
		}

		internal static string AlteredOracleRole(params object[] args) { return Format(GetString("AlteredOracleRole"), args); }
		internal static string AlteredOracleUser(params object[] args) { return Format(GetString("AlteredOracleUser"), args); }
		internal static string AlteringSequence(params object[] args) { return Format(GetString("AlteringSequence"), args); }
		internal static string ByPassword(params object[] args) { return Format(GetString("ByPassword"), args); }
		internal static string ClusterAltered(params object[] args) { return Format(GetString("ClusterAltered"), args); }
		internal static string ClusterCreated(params object[] args) { return Format(GetString("ClusterCreated"), args); }
		internal static string ClusterIndexDefinitionError(params object[] args) { return Format(GetString("ClusterIndexDefinitionError"), args); }
		internal static string CreatingSequence(params object[] args) { return Format(GetString("CreatingSequence"), args); }
		internal static string Custom(params object[] args) { return Format(GetString("Custom"), args); }
		internal static string DataTypeNotSpecified(params object[] args) { return Format(GetString("DataTypeNotSpecified"), args); }
		internal static string DatabaseCreateCluster(params object[] args) { return Format(GetString("DatabaseCreateCluster"), args); }
		internal static string DatabaseCreateMView(params object[] args) { return Format(GetString("DatabaseCreateMView"), args); }
		internal static string DbLinkIsCreated(params object[] args) { return Format(GetString("DbLinkIsCreated"), args); }
		internal static string DbObjectAltered(params object[] args) { return Format(GetString("DbObjectAltered"), args); }
		internal static string DbObjectCreated(params object[] args) { return Format(GetString("DbObjectCreated"), args); }
		internal static string DbTableEditorNoPrimaryKey(params object[] args) { return Format(GetString("DbTableEditorNoPrimaryKey"), args); }
		internal static string ExistIndexAsClusterQuestion(params object[] args) { return Format(GetString("ExistIndexAsClusterQuestion"), args); }
		internal static string External(params object[] args) { return Format(GetString("External"), args); }
		internal static string ExternalAuthentication(params object[] args) { return Format(GetString("ExternalAuthentication"), args); }
		internal static string Global(params object[] args) { return Format(GetString("Global"), args); }
		internal static string GlobalAuthentication(params object[] args) { return Format(GetString("GlobalAuthentication"), args); }
		internal static string IncorrectArraySize(params object[] args) { return Format(GetString("IncorrectArraySize"), args); }
		internal static string IncrementByCanNotBeZero(params object[] args) { return Format(GetString("IncrementByCanNotBeZero"), args); }
		internal static string LoadedText(params object[] args) { return Format(GetString("LoadedText"), args); }
		internal static string MViewAltered(params object[] args) { return Format(GetString("MViewAltered"), args); }
		internal static string MViewCreated(params object[] args) { return Format(GetString("MViewCreated"), args); }
		internal static string MViewRefreshModeCommit(params object[] args) { return Format(GetString("MViewRefreshModeCommit"), args); }
		internal static string MViewRefreshModeDemand(params object[] args) { return Format(GetString("MViewRefreshModeDemand"), args); }
		internal static string MViewRefreshTypeComplex(params object[] args) { return Format(GetString("MViewRefreshTypeComplex"), args); }
		internal static string MViewRefreshTypePrimaryKey(params object[] args) { return Format(GetString("MViewRefreshTypePrimaryKey"), args); }
		internal static string MViewRefreshTypeRowId(params object[] args) { return Format(GetString("MViewRefreshTypeRowId"), args); }
		internal static string MaxNumColsInCompositeIndex(params object[] args) { return Format(GetString("MaxNumColsInCompositeIndex"), args); }
		internal static string MustBeSpecified(params object[] args) { return Format(GetString("MustBeSpecified"), args); }
		internal static string MustContainText(params object[] args) { return Format(GetString("MustContainText"), args); }
		internal static string NewOracleRole(params object[] args) { return Format(GetString("NewOracleRole"), args); }
		internal static string NewOracleUser(params object[] args) { return Format(GetString("NewOracleUser"), args); }
		internal static string NoCreateColumn(params object[] args) { return Format(GetString("NoCreateColumn"), args); }
		internal static string NotIdentified(params object[] args) { return Format(GetString("NotIdentified"), args); }
		internal static string ObjectAltered(params object[] args) { return Format(GetString("ObjectAltered"), args); }
		internal static string ObjectCreated(params object[] args) { return Format(GetString("ObjectCreated"), args); }
		internal static string ObjectTypeLabel(params object[] args) { return Format(GetString("ObjectTypeLabel"), args); }
		internal static string OracleTableDesignerNoneSelected(params object[] args) { return Format(GetString("OracleTableDesignerNoneSelected"), args); }
		internal static string PasswordAuthentication(params object[] args) { return Format(GetString("PasswordAuthentication"), args); }
		internal static string RemoteObjectTypeLabel(params object[] args) { return Format(GetString("RemoteObjectTypeLabel"), args); }
		internal static string RestrictedQuota { get { return GetString("RestrictedQuota"); } }
		internal static string StringDataLengthNotSpecified(params object[] args) { return Format(GetString("StringDataLengthNotSpecified"), args); }
		internal static string SynonymIsAltered(params object[] args) { return Format(GetString("SynonymIsAltered"), args); }
		internal static string SynonymIsCreated(params object[] args) { return Format(GetString("SynonymIsCreated"), args); }
		internal static string TableCaption(params object[] args) { return Format(GetString("TableCaption"), args); }
		internal static string TableEditorPartitionedStorageTabTitle(params object[] args) { return Format(GetString("TableEditorPartitionedStorageTabTitle"), args); }
		internal static string TableNameMustBeSpec(params object[] args) { return Format(GetString("TableNameMustBeSpec"), args); }
		internal static string UnlimitedQuota { get { return GetString("UnlimitedQuota"); } }
		internal static string UnrestrictedQuota { get { return GetString("UnrestrictedQuota"); } }
		internal static string ViewCaption(params object[] args) { return Format(GetString("ViewCaption"), args); }
		internal static string XmlSchemaFileFilter(params object[] args) { return Format(GetString("XmlSchemaFileFilter"), args); }
	}
}
