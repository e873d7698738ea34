/*
 * Holds the help keywords that the Oracle editors, wizards, managers, option pages and start page
 * use to find their help topics. Every key but one joins OraclePrefix to a topic path, so keys
 * differ only in their tails. The string value, not the field name, identifies the topic, and
 * several fields below are named differently from the path they produce. No member holds anything
 * beyond these fixed strings, which are built once when the type is first initialized.
 */
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.XUtils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Simple class to wrap up help keywords
	/// </summary>
	class HelpKeywords : CommonHelpKeywords
	{
		/// <summary>
		/// Declared protected const so derived keyword classes can build keys on the same stem; the
		/// trailing dot is part of the value, so every tail is appended with no separator of its
		/// own.
		/// </summary>
		protected const string OraclePrefix = "JallaRel.DbTools.Oracle.";
		
		// Constants
		public static readonly string ColumnEditor					= OraclePrefix + "ColumnEditor";
		/// <summary>
		/// Each key is the prefix plus a dotted topic path; ColumnEditorCluster gives
		/// "JallaRel.DbTools.Oracle.ColumnEditorCluster". Renaming a path breaks the link to its
		/// help topic.
		/// </summary>
		public static readonly string ColumnEditorCluster			= OraclePrefix + "ColumnEditorCluster";
		/// <summary>
		/// The connection editor and its two prompts each get a flat key; ConnectionDirectPrompt is
		/// a separate topic, not a sub-path of ConnectionPrompt.
		/// </summary>
		public static readonly string ConnectionEditor				= OraclePrefix + "ConnectionEditor";
		/// <summary>
		/// These keys are static readonly rather than const, so they are computed during type
		/// initialization and other assemblies read them at run time instead of copying them in at
		/// compile time.
		/// </summary>
		public static readonly string ConnectionPrompt				= OraclePrefix + "ConnectionPrompt";
		public static readonly string ConnectionDirectPrompt		= OraclePrefix + "ConnectionDirectPrompt";
		/// <summary>
		/// Editors with several tabs get one key per page in the form Editor.Page, for example
		/// ForeignKeyEditor.General and ForeignKeyEditor.Advanced, so each page maps to its own
		/// topic.
		/// </summary>
		public static readonly string ForeignKeyEditorGeneral		= OraclePrefix + "ForeignKeyEditor.General";
		public static readonly string ForeignKeyEditorAdvanced		= OraclePrefix + "ForeignKeyEditor.Advanced";
		public static readonly string IndexEditorGeneral			= OraclePrefix + "IndexEditor.General"; 
		public static readonly string IndexEditorStorage			= OraclePrefix + "IndexEditor.Storage";
		/// <summary>
		/// This key goes one level deeper than its neighbours, giving
		/// JallaRel.DbTools.Oracle.IndexEditor.Cluster.General.
		/// </summary>
		public static readonly string IndexEditorClusterGeneral	= OraclePrefix + "IndexEditor.Cluster.General";
		public static readonly string IndexEditorPartitioning		= OraclePrefix + "IndexEditor.Partitioning";
		public static readonly string NewObject						= OraclePrefix + "NewObject";
		public static readonly string TableEditorGeneral			= OraclePrefix + "TableEditor.General"; 
		/// <summary>
		/// The table editor has three General keys, General, GeneralOt and GeneralXml, each a
		/// distinct topic; choosing the wrong one still yields a well-formed string.
		/// </summary>
		public static readonly string TableEditorGeneralOt			= OraclePrefix + "TableEditor.GeneralOt"; 
		public static readonly string TableEditorGeneralXml			= OraclePrefix + "TableEditor.GeneralXml"; 
		public static readonly string TableEditorConstraints		= OraclePrefix + "TableEditor.Constraints";
		public static readonly string TableEditorIndexes			= OraclePrefix + "TableEditor.Indexes";
		public static readonly string TableEditorStorage			= OraclePrefix + "TableEditor.Storage";
		public static readonly string TableEditorIotProperties		= OraclePrefix + "TableEditor.IotProperties";
		public static readonly string TableEditorCluster			= OraclePrefix + "TableEditor.Cluster";
		public static readonly string TableEditorPartitions			= OraclePrefix + "TableEditor.Partitions";
		public static readonly string TableEditorPartitionStore		= OraclePrefix + "TableEditor.PartitionStore";
		public static readonly string XmlSchemaEditorGeneral		= OraclePrefix + "XmlSchemaEditor.General";
		public static readonly string XmlSchemaEditorAdvanced		= OraclePrefix + "XmlSchemaEditor.Advanced";
		
		public static readonly string SnapshotEditorGeneral			= OraclePrefix + "SnapshotEditor.General";
		/// <summary>
		/// The field is SnapshotEditorSettings but its tail is SnapshotEditor.SnapshotSettings;
		/// only the string value matters for the topic.
		/// </summary>
		public static readonly string SnapshotEditorSettings		= OraclePrefix + "SnapshotEditor.SnapshotSettings";
		
		public static readonly string ClusterEditorGeneral			= OraclePrefix + "ClusterEditor.General";
		public static readonly string ClusterEditorAdvanced			= OraclePrefix + "ClusterEditor.Advanced";
		/// <summary>
		/// Single-page editors such as ParametersEditor have one key with no page suffix.
		/// </summary>
		public static readonly string ParametersEditor				= OraclePrefix + "ParametersEditor";
		public static readonly string UniqueKeyEditor				= OraclePrefix + "UniqueKeyEditor";
		public static readonly string ViewEditorGeneral				= OraclePrefix + "ViewEditor.General"; 
		public static readonly string ViewEditorColumns				= OraclePrefix + "ViewEditor.Columns"; 
		public static readonly string ViewEditorAdvanced			= OraclePrefix + "ViewEditor.Advanced"; 
		public static readonly string TriggerEditorGeneral			= OraclePrefix + "TriggerEditor.General";
		public static readonly string TriggerEditorTableEvent		= OraclePrefix + "TriggerEditor.TableEvent";
		public static readonly string TriggerEditorSchemaEvent		= OraclePrefix + "TriggerEditor.SchemaEvent";
		public static readonly string TriggerEditorAdvanced			= OraclePrefix + "TriggerEditor.Advanced";
		public static readonly string CollectionTypeEditor			= OraclePrefix + "CollectionTypeEditor";
		public static readonly string SequenceEditor				= OraclePrefix + "SequenceEditor";
		public static readonly string SynonymEditor					= OraclePrefix + "SynonymEditor"; 
		public static readonly string DbLinkEditor					= OraclePrefix + "DbLinkEditor"; 
		public static readonly string CheckConstraintEditor			= OraclePrefix + "CheckConstraintEditor"; 
		public static readonly string MViewLogEditor				= OraclePrefix + "MViewLogEditor"; 
		public static readonly string AssignPlanTable				= OraclePrefix + "AssignPlanTable";
		
		/// <summary>
		/// Export and import pages share the Export segment, so the import start page resolves to
		/// JallaRel.DbTools.Oracle.Export.ImportStart.
		/// </summary>
		public static readonly string ExportExpStart				= OraclePrefix + "Export.ExportStart";
		public static readonly string ExportImpStart				= OraclePrefix + "Export.ImportStart";
		
		public static readonly string ExportExpUsers				= OraclePrefix + "Export.ExportUsers";
		/// <summary>
		/// Field and path diverge here: ExportImpUsers yields Export.ImportSelectUsers, while
		/// ExportImpUser further down yields Export.ImportUsers, so these two near-identical names
		/// point to different topics.
		/// </summary>
		public static readonly string ExportImpUsers				= OraclePrefix + "Export.ImportSelectUsers";
		
		public static readonly string ExportExpOptions				= OraclePrefix + "Export.ExportOptions";
		public static readonly string ExportImpOptions				= OraclePrefix + "Export.ImportOptions";
		public static readonly string ExportImpFull					= OraclePrefix + "Export.ImportFull";
		public static readonly string ExportExpTablespaces			= OraclePrefix + "Export.ExportTablespaces";
		public static readonly string ExportExpTable				= OraclePrefix + "Export.ExportTable";
		public static readonly string ExportImpTablespaces			= OraclePrefix + "Export.ImportTablespaces";
		public static readonly string ExportExpFinish				= OraclePrefix + "Export.ExportFinish";
		public static readonly string ExportImpFinish				= OraclePrefix + "Export.ImportFinish";
		public static readonly string ExportImpTablespaceSelect		= OraclePrefix + "Export.ImportTablespaceSelect";
		public static readonly string ExportExpUseFile				= OraclePrefix + "Export.ExportUseFile";
		public static readonly string ExportImpUseFile				= OraclePrefix + "Export.ImportUseFile";
		/// <summary>
		/// ExportImpTable maps to the plural Export.ImportTables, while ExportExpTable keeps the
		/// singular Export.ExportTable.
		/// </summary>
		public static readonly string ExportImpTable				= OraclePrefix + "Export.ImportTables";
		public static readonly string ExportImpTableSelect			= OraclePrefix + "Export.ImportTableSelect";
		public static readonly string ExportImpUser					= OraclePrefix + "Export.ImportUsers";
		public static readonly string ExportExpProcess				= OraclePrefix + "Export.ExportProcess";
		public static readonly string ExportImpProcess				= OraclePrefix + "Export.ImportProcess";
		public static readonly string ExportAdditionalQuery			= OraclePrefix + "Export.AdditionalQuery";
		
		// Constants for Security Manager
		public static readonly string SecurityManager				= OraclePrefix + "SecurityManager";
		
		/// <summary>
		/// Security Manager pages use flat names with no dotted sub-path, for example
		/// JallaRel.DbTools.Oracle.UserGeneralPage.
		/// </summary>
		public static readonly string UserGeneralPage				= OraclePrefix + "UserGeneralPage";
		public static readonly string RoleGeneralPage				= OraclePrefix + "RoleGeneralPage";
		public static readonly string ProfileGeneralPage			= OraclePrefix + "ProfileGeneralPage";
		public static readonly string ProfilePasswordLimitsPage		= OraclePrefix + "ProfilePasswordLimitsPage";
		public static readonly string UserSystemPrivilegesPage		= OraclePrefix + "UserSystemPrivilegesPage";
		public static readonly string UserRolePrivilegesPage		= OraclePrefix + "UserRolePrivilegesPage";
		public static readonly string UserObjectPrivilegesPage		= OraclePrefix + "UserObjectPrivilegesPage";
		public static readonly string RoleSystemPrivilegesPage		= OraclePrefix + "RoleSystemPrivilegesPage";
		public static readonly string RoleRolePrivilegesPage		= OraclePrefix + "RoleRolePrivilegesPage";
		public static readonly string RoleObjectPrivilegesPage		= OraclePrefix + "RoleObjectPrivilegesPage";
		public static readonly string TablespaceQuotasPage			= OraclePrefix + "TablespaceQuotasPage";
		public static readonly string UsersPage						= OraclePrefix + "UsersPage";
		public static readonly string RolesPage						= OraclePrefix + "RolesPage";
		public static readonly string ProfilesPage					= OraclePrefix + "ProfilesPage";
		// Event Monitor
		public static readonly string EventMonitor					= OraclePrefix + "EventMonitor";
		// Session Manager
		public static readonly string SessionManager				= OraclePrefix + "SessionManager";
		
		// Options
		public static readonly string OptionsDatabases				= "Options.Databases";
		/// <summary>
		/// Unlike OptionsDatabases just above, which has no prefix and is the bare string
		/// Options.Databases, this key and the next carry the Oracle prefix.
		/// </summary>
		public static readonly string OptionsDbExplorerAdvanced		= OraclePrefix + "Options.DbExplorer.Advanced";
		/// <summary>
		/// Field name and tail differ: OptionsDdlGenerator resolves to Options.GenerateDdl.
		/// </summary>
		public static readonly string OptionsDdlGenerator			= OraclePrefix + "Options.GenerateDdl";
		
		// Start Page
		public static readonly string StartPageIntroduction			= OraclePrefix + "StartPageIntroduction";
		public static readonly string StartPageWhatsNew				= OraclePrefix + "StartPageWhatsNew";
		public static readonly string StartPageSqlEditorFeatures	= OraclePrefix + "StartPageSqlEditorFeatures";
		public static readonly string StartPageCreatingAndExecutingSQL = OraclePrefix + "StartPageCreatingAndExecutingSQL";
		public static readonly string StartPageDebugginScriptsAndProcs = OraclePrefix + "StartPageDebugginScriptsAndProcs";
		public static readonly string StartPageWorkingWithSchemaObjects = OraclePrefix + "StartPageWorkingWithSchemaObjects";
		public static readonly string StartPageManagingDatabaseProjects = OraclePrefix + "StartPageManagingDatabaseProjects";
		public static readonly string StartPagePerformingAdminTasks = OraclePrefix + "StartPagePerformingAdminTasks";
	}
}
