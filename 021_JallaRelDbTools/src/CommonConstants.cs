/*
 * Holds the shared string and integer constants of the tools assembly, and declares static lookup
 * tables that map string keys to image indices. The constants fall into groups: tree node type
 * names and node keys, Oracle constraint and materialized-view refresh keywords, page and property
 * names, capability flag names, storage object type names, option section and package option
 * names, command names, quote strings and file extensions. None of it computes anything. Callers
 * compare against these values or look things up by them, so changing a value changes what callers
 * match. The image tables are only declared here, never filled.
 */
using System;
using System.Collections.Generic;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools{
  /// <summary>
  /// Common constants
  /// </summary>
  internal class CommonConstants
  {
    /// <summary>
    /// "OraDeveloper Tools"
    /// </summary>
    public const string Name = "OraDeveloper Tools";
    /// <summary>
    /// "Devart OraDeveloper Tools"
    /// </summary>
    public const string ProductName = "Devart OraDeveloper Tools";
    /// <summary>
    /// "2.60"
    /// </summary>
    public const string Version = "2.60";
    /// <summary>
    /// "www.vendor.example/sytator/oracle/tools"
    /// </summary>
    public const string WebSiteAddresShort = "www.vendor.example/sytator/oracle/tools";
    /// <summary>
    /// "http://www.vendor.example/sytator/oracle/tools"
    /// </summary>
    public const string WebSiteAddress = "http://www.vendor.example/sytator/oracle/tools";
    /// <summary>
    /// "www.vendor.example/sytator/oracle/tools/ordering.html"
    /// </summary>
    public const string WebStoreAddressShort = "www.vendor.example/sytator/oracle/tools/ordering.html";
    /// <summary>
    /// "http://www.vendor.example/sytator/oracle/tools/ordering.html"
    /// </summary>
    public const string WebStoreAddress = "http://www.vendor.example/sytator/oracle/tools/ordering.html";
    /// <summary>
    /// "www.vendor.example/sytator/oracle/tools/support.html"
    /// </summary>
    public const string WebSupportAddressShort = "www.vendor.example/sytator/oracle/tools/support.html";
    /// <summary>
    /// "http://www.vendor.example/sytator/oracle/tools/support.html"
    /// </summary>
    public const string WebSupportAddress = "http://www.vendor.example/sytator/oracle/tools/support.html";
    /// <summary>
    /// "support@vendor.example"
    /// </summary>
    public const string SupportEmail = "support@vendor.example";
    /// <summary>
    /// "mailto:support@vendor.example"
    /// </summary>
    public const string EmailAddress = "mailto:support@vendor.example";
    /// <summary>
    /// "http://vendor.example/forums/viewforum.php?f=22"
    /// </summary>
    public const string ForumAddress = "http://vendor.example/forums/viewforum.php?f=22";
    /// <summary>
    /// "http://vendor.example/sytator/oracle/studio/feedback/?pn={0}&pv={1}&s=2"
    /// </summary>
    public const string FeedbackAddress = "http://vendor.example/sytator/oracle/studio/feedback/?pn={0}&pv={1}&s=2";
    /// <summary>
    /// "JallaRel\\OraDeveloper Tools for "
    /// </summary>
    public const string RegistrySubKey = @"JallaRel\OraDeveloper Tools for ";
    /// <summary>
    /// "{72E2F95C-EFE2-4e36-AE24-FF716EF92EE2}"
    /// </summary>
    public const string clsidOracleTools = "{72E2F95C-EFE2-4e36-AE24-FF716EF92EE2}";
    /// <summary>
    /// "{8BFD8DCF-49E0-428b-A443-365F82C567F3}"
    /// </summary>
    public const string clsidShellExtension = "{8BFD8DCF-49E0-428b-A443-365F82C567F3}";
    /// <summary>
    /// "{EBD84CA5-9008-41f3-BF8C-4E8A8DCF48F7}"
    /// </summary>
    public const string clsidToolsServer = "{EBD84CA5-9008-41f3-BF8C-4E8A8DCF48F7}";
    /// <summary> Package Form Mode - 710</summary>

    public const int PackageFormMode = 710;
    /// <summary> Package Body Form Mode - 720</summary>
    public const int PackageBodyFormMode = 720;
    /// <summary> Table Form Mode - 2010</summary>
    public const int TableFormMode = 2010;
    /// <summary> Table Extern Partition Form Mode - 1530</summary>
    public const int TableExternPartitionFormMode = 1530;
    /// <summary> Trigger Form Mode - 2530</summary>
    public const int TriggerFormMode = 2530;
    /// <summary> View Form Mode - 2540</summary>
    public const int ViewFormMode = 2540;

    /// <summary>
    /// Type name for a varying-array node. The two words are separated by one space, so a value
    /// compared against it must use the same spacing.
    /// </summary>
    public const string VarrayNodeType = "VARYING ARRAY";
    /// <summary>
    /// TableNodeType and TableNodeTable share the value TABLE, so a string comparison cannot tell
    /// them apart. Both also cannot be case labels in one switch on a string, because the compiler
    /// rejects duplicate case values.
    /// </summary>
    public const string TableNodeType = "TABLE";
    public const string TableNodeTable = "TABLE";
    /// <summary>
    /// View, schema and database node type names are upper-case like the table names above. The ==
    /// operator on strings is case-sensitive, so a lower-case value would not match.
    /// </summary>
    public const string TableNodeView = "VIEW";
    public const string TableNodeSchema = "SCHEMA";
    public const string TableNodeDatabase = "DATABASE";
    /// <summary>
    /// Node keys are written in mixed case without spaces, unlike the upper-case node type names
    /// above, so the two groups cannot be used in place of each other.
    /// </summary>
    public const string PackagesNodeKey = "Packages";
    public const string PackageBodiesNodeKey = "PackageBodies";
    public const string UserTypesNodeKey = "UserTypes";
    public const string ArrayTypesNodeKey = "ArrayTypes";
    public const string ObjectTypesNodeKey = "ObjectTypes";
    public const string TableTypesNodeKey = "TableTypes";
    public const string TypeBodiesNodeKey = "TypeBodies";
    public const string SynonymsNodeKey = "Synonyms";
    public const string SequencesNodeKey = "Sequences";
    public const string TablespacesNodeKey = "Tablespaces";
    /// <summary>
    /// Constraint state words as the Oracle data dictionary reports them. The IOracleConstraint
    /// Deferrable property takes DEFERRABLE or NOT DEFERRABLE, and its Deferred property takes
    /// IMMEDIATE or DEFERRED.
    /// </summary>
    public const string Enabled = "ENABLED";
    public const string Deferrable = "DEFERRABLE";
    /// <summary>
    /// NOT DEFERRABLE contains a space, so it has to be matched as a whole string and not split
    /// into words.
    /// </summary>
    public const string NotDeferrable = "NOT DEFERRABLE";
    public const string Deferred = "DEFERRED";
    public const string Immediate = "IMMEDIATE";
    public const string Validated = "VALIDATED";
    public const string Rely = "RELY";
    /// <summary>
    /// ENABLE, DISABLE, VALIDATE and NOVALIDATE are the forms written in DDL clauses. They are
    /// distinct strings from the status words ENABLED and VALIDATED above, so a status read back
    /// will not equal them.
    /// </summary>
    public const string Enable = "ENABLE";
    public const string Disable = "DISABLE";
    public const string Validate = "VALIDATE";
    public const string Novalidate = "NOVALIDATE";
    /// <summary>
    /// GENERATED NAME is the dictionary's marker for a constraint whose name the system generated.
    /// It relates to the Generated property of IOracleConstraint.
    /// </summary>
    public const string GeneratedName = "GENERATED NAME";
    /// <summary>
    /// Materialized-view refresh keywords. DEMAND and COMMIT are the choices for the ON clause,
    /// while FORCE, COMPLETE, FAST and NEVER are the refresh types.
    /// </summary>
    public const string RefreshDemand = "DEMAND";
    public const string RefreshCommit = "COMMIT";
    public const string RefreshTypeForce = "FORCE";
    public const string RefreshTypeComplete = "COMPLETE";
    public const string RefreshTypeFast = "FAST";
    /// <summary>
    /// RefreshTypeNever and RefreshMethodNever below both hold NEVER, so the same duplicate-value
    /// rule as for TABLE applies.
    /// </summary>
    public const string RefreshTypeNever = "NEVER";
    /// <summary>
    /// PRIMARY KEY and ROWID are the two bases a materialized-view refresh can be built WITH.
    /// PRIMARY KEY is also the constraint keyword, and it contains a space.
    /// </summary>
    public const string PrimaryKey = "PRIMARY KEY";
    public const string RowId = "ROWID";
    /// <summary>
    /// Refresh method values. IMMEDIATE and DEFERRED repeat the strings of Immediate and Deferred
    /// above, so a value read back cannot show which constant it was meant to match.
    /// </summary>
    public const string RefreshMethodRefreshComplex = "COMPLEX";
    public const string RefreshMethodNever = "NEVER";
    public const string RefreshMethodImmediate = "IMMEDIATE";
    public const string RefreshMethodDeferred = "DEFERRED";
    public const string RefreshMethodPrebuilt = "PREBUILT";
    /// <summary>
    /// PUBLIC is the Oracle keyword for public synonyms and for grants to all users.
    /// </summary>
    public const string PublicKeyword = "PUBLIC";
    public const string NotepadFilterName = "notepad";
    /// <summary>
    /// Project configuration node key in GUID form without braces, unlike the brace-wrapped class
    /// identifiers above. A lookup by key must use exactly this form.
    /// </summary>
    public const string ProjectConfigsNodeKey = "0D9E5319-4918-444f-9A23-BA43F86AF55F";
    /// <summary>
    /// Property page names. DropRolePageName and OracleSystemPrivileges have member names that
    /// differ from their values, so search by value when tracing a page.
    /// </summary>
    public const string DropRolePageName = "PageRolePrivileges";
    public const string OracleSystemPrivileges = "PageSystemPrivileges";
    public const string PageTablespaceQuota = "PageTablespaceQuota";
    /// <summary>
    /// Option property names are plain mixed-case identifiers matched by exact string, e.g.
    /// IOTOptionsProp holds IotProperties, not IOTOptions.
    /// </summary>
    public const string PartitionClauseProp = "PartitionClause";
    public const string StorageOptionsProp = "Storage";
    public const string IOTOptionsProp = "IotProperties";
    public const string MViewOptionsProp = "MViewOptions";
    public const string ClusterStorageOptionsProp   = "ClusterOptions";
    /// <summary>
    /// The two decimal-separator keys keep the session setting and the database setting apart under
    /// different names.
    /// </summary>
    public const string DefaultTablespaceProperty   = "DefaultTablespace";
    public const string SessionDecimalSeparatorProperty = "SessionDecimalSeparator";
    public const string DatabaseDecimalSeparatorProperty= "DatabaseDecimalSeparator";
    public const string DomainNameProperty = "DomainName";
    public const string ConnectModeProperty = "ConnectMode";
    /// <summary>
    /// Capability flag names. Each value is its member name without the Property suffix, except
    /// SupportsMViewProperty, whose value is the plural SupportsMViews.
    /// </summary>
    public const string SupportsXmlSchemasProperty = "SupportsXmlSchemas";
    public const string SupportsObjectsProperty = "SupportsObjects";
    public const string SupportsMViewProperty = "SupportsMViews";
    public const string SupportsMViewLogCreateSequenceProperty = "SupportsMViewLogCreateSequence";
    public const string SupportsMViewLogAlterSequenceProperty = "SupportsMViewLogAlterSequence";
    public const string SupportsMViewLogAdvancedOptionsProperty = "SupportsMViewLogAdvancedOptions";
    public const string SupportsSubPartitionTemplatesProperty = "SupportsSubPartitionTemplates";
    public const string SupportsMViewIndexProperty = "SupportsMViewIndex";
    public const string SupportsMViewStaleSinceProperty = "SupportsMViewStaleSince";
    public const string SupportsMViewUnknownProperty = "SupportsMViewUnknown";
    public const string SupportsMViewCommentProperty = "SupportsMViewComment";
    public const string SupportsGlobalIndexHashProperty = "SupportsGlobalIndexHash";
    public const string SupportsPartitioningProperty = "SupportsPartitioning";
    public const string SupportsIotProperty = "SupportsIot";
    public const string SupportDropColumnProperty = "SupportDropColumn";
    public const string SupportsAlterTableRenameProperty = "SupportsAlterTableRename";
    public const string SupportsNcharEscapingProperty = "SupportsNcharEscaping";
    public const string SupportsIotMappingProperty = "SupportsIotMapping";
    public const string SupportsUpdateIndexesProperty = "SupportsUpdateIndexes";
    public const string SupportsClusterOwnerProperty = "SupportsClusterOwner";
    public const string SupportsUserAuthenticationProperty = "SupportsUserAuthentication";
    /// <summary>
    /// Storage object type names are upper-case with underscores in place of spaces, e.g.
    /// MATERIALIZED_VIEW, unlike the spaced keywords elsewhere in this class.
    /// </summary>
    public const string StoragePackageObject = "PACKAGE";
    public const string StorageUserTypeObject = "USER_TYPE";
    public const string StorageSynonymObject = "SYNONYM";
    public const string StorageSequenceObject = "SEQUENCE";
    public const string StorageMaterializedViewObject = "MATERIALIZED_VIEW";
    public const string StorageMaterializedViewLogObject = "MATERIALIZED_VIEW_LOG";
    public const string StorageXmlSchemaObject = "XML_SCHEMA";
    public const string StorageClusterObject = "CLUSTER";
    public const string StorageDbLinkObject = "DB_LINK";
    /// <summary>
    /// Option section names. The value of OracleDDLOptions is spelled OracleDdlOptions, so the case
    /// of the member name does not carry over to the stored key.
    /// </summary>
    public const string OracleOptions = "OracleOptions";
    public const string OracleDdlWizardOptions = "OracleDdlWizard";
    public const string OracleProjectWizardOptions = "OracleProjectWizard";
    public const string OracleBackupWizardOptions = "OracleBackupWizard";
    public const string OracleDDLOptions = "OracleDdlOptions";

    /// <summary>
    /// Explorer and database provider option section names, matched by exact string like the
    /// sections above.
    /// </summary>
    public const string OracleDbExplorerAdvanced = "OracleDbExplorerAdvanced";
    public const string OracleDatabaseProvider = "OracleDatabaseProvider";
    /// <summary>
    /// Package option names. Every value except PackageDefaultAction drops the Package prefix, e.g.
    /// PackageIncludeBodies holds IncludeBodies.
    /// </summary>
    public const string PackageDefaultAction = "PackageDefaultAction";
    public const string PackageIncludeBodies = "IncludeBodies";
    public const string PackageExcludeDollarContained = "ExcludeDollarContained";
    public const string PackageExcludeStartNextForMView = "ExcludeStartNextForMView";
    public const string PackageIncludeIndexPartitionTablespace = "IncludeIndexPartitionTablespace";
    public const string PackageIncludePartitionClause = "IncludePartitionClause";
    public const string PackageIncludePartitionTablespace = "IncludePartitionTablespace";
    public const string PackageIncludePhysicalAttributes = "IncludePhysicalAttributes";
    public const string PackageIncludeStorageClause = "IncludeStorageClause";
    public const string PackageIncludeTablespaceName = "IncludeTablespaceName";
    public const string PackageListIndividualHashPartitions = "ListIndividualHashPartitions";
    public const string PackageExcludePartitionListForLocalIndex = "ExcludePartitionListForLocalIndex";
    public const string PackageInsertCommit = "InsertCommit";
    public const string PackageInsertCommitAfter = "InsertCommitAfter";
    public const string PackageIncludeColumnNames = "IncludeColumnNames";
    public const string PackageScriptConnectCommand = "ScriptConnectCommand";
    /// <summary>
    /// From here on the values are static readonly fields, not const. A const is copied into each
    /// compiled caller, while a readonly field is read at run time, so these cannot serve as case
    /// labels or attribute arguments.
    /// </summary>
    public static readonly
      string FEventMonitor      = "EventMonitor";
    /// <summary>
    /// The F-prefixed names carry values without the F, e.g. FGotoDeclaration holds
    /// GotoDeclaration.
    /// </summary>
    public static readonly
      string FGotoDeclaration   = "GotoDeclaration";
    public static readonly
      string FNewCheckConstraint = "NewCheckConstraint";
    public static readonly
      string FNewUniqueKey      = "NewUniqueKey";
    public static readonly
      string FProjectCompile    = "ProjectCompile";
    public static readonly
      string FProjectCompileDebug="ProjectCompileDebug";
    public static readonly
      string FCancelCompile     = "CancelCompile";
    public static readonly
      string FGenerateRunScript = "GenerateRunScript";
    public static readonly
      string FToggleDefinition  = "ToggleDefinition";
    public static readonly
      string FUtilityExport     = "UtilityExport";
    public static readonly
      string FUtilityImport     = "UtilityImport";
    /// <summary>
    /// SQuotes holds both quote characters in one string: a single quote, then a double quote.
    /// </summary>
    public static readonly
      string SQuotes            = "'\"";
    /// <summary>
    /// SQuotesLeft is four characters: a double quote, a single quote, a comma and a space.
    /// SQuoteLeft and DquoteLeft likewise follow their quote with a comma and a space.
    /// </summary>
    public static readonly
      string SQuotesLeft        = "\"', ";
    public static readonly
      string Squote             = "'";
    public static readonly
      string SQuoteLeft         = "', ";
    public static readonly
      string DQuote             = "\"";
    public static readonly
      string DquoteLeft         = "\", ";
    /// <summary>
    /// File extensions are stored without a leading dot, so joining one to a base name needs the
    /// dot added, e.g. backup plus dmp gives backup.dmp.
    /// </summary>
    public static readonly
      string Extcfg = "cfg";
    public static readonly
      string Extdmp = "dmp";
    public static readonly
      string Extlog = "log";
    public static readonly
      string Exttxt = "txt";
    /// <summary>
    /// Holds a bare file name with no directory part.
    /// </summary>
    public static readonly
      string OracleImage = "shell32.dll";
  }

  /// <summary>
  /// Image List Indeces
  /// </summary>
  internal class ImageIndeces
  {
    /// <summary>
    /// Each table maps a string key to an image index. None has an initializer, so each stays null
    /// until assigned. Once assigned, the indexer throws KeyNotFoundException for a missing key,
    /// while TryGetValue returns false.
    /// </summary>
    internal static Dictionary<string, int> FImageIndeces;
    internal static Dictionary<string, int> FDbObjectSetImageIndeces;
    /// <summary>
    /// Being static, each table is one instance shared across the process, so assigning a new
    /// dictionary replaces it for all readers at once.
    /// </summary>
    internal static Dictionary<string, int> FContainerImageIndeces;
    internal static Dictionary<string, int> FLabelImageIndeces;
    internal static Dictionary<string, int> FMultiNodeImageIndeces;
    internal static Dictionary<string, int> FCollectionImageIndeces;
  }
}
