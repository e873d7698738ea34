/*
 * Compile-time string and integer constants shared across the tool. They cover product naming and
 * link text, the GUIDs of the four tool window panes, short identifier strings, object-type
 * prefixes, command names with position numbers, and script, option and privilege-group names.
 * Several values are built from others by constant concatenation, so editing a base value changes
 * every value derived from it.
 */
namespace JallaRel.DbTools.MySql
{
	internal class MySqlConfigRes
	{
		public const string ProductName = "MyDeveloper Tools";
		public const string ProductFeedbackName = "MyDeveloper Tools for Visual Studio 2008";
		/// <summary>
		/// Built at compile time as a prefix plus ProductName, so it follows any change to
		/// ProductName.
		/// </summary>
		public const string ProductFullName = "JallaRel " + ProductName;
		public const string ProductVersion = "2.10";
		public const string ProductHomePageName = @"www.toolvendor.example/mysqldevtools";
		/// <summary>
		/// ProductHomePage adds a scheme prefix to ProductHomePageName. ProductOrderName and
		/// ProductOrder append the same ordering path to the bare form and the prefixed form
		/// respectively.
		/// </summary>
		public const string ProductHomePage = @"http://" + ProductHomePageName;
		public const string ProductOrderName = ProductHomePageName + @"/ordering.html";
		public const string ProductOrder = ProductHomePage + @"/ordering.html";
		public const string ProductEmailName = @"mysqldev@toolvendor.example";
		/// <summary>
		/// Adds the mail scheme prefix to ProductEmailName.
		/// </summary>
		public const string ProductEmail = @"mailto:" + ProductEmailName;
		public const string ProductForum = @"http://toolvendor.example/forums/viewforum.php?f=23";
		/// <summary>
		/// Composite format string with two placeholders, {0} and {1}, so it has to be filled
		/// through String.Format with two arguments before use.
		/// </summary>
		public const string ProductFeedback = @"http://toolvendor.example/mysqldev/feedback/?pn={0}&pv={1}&s=2";
		/// <summary>
		/// The @ literal keeps a single backslash, making this a two-level relative folder path
		/// whose second level starts with ProductName.
		/// </summary>
		public const string DataFolderName = @"JallaRel\" + ProductName + " for VS 2008";
		/// <summary>
		/// These four braced GUIDs equal the Guid attributes on SecurityManagerPane,
		/// ServerVariablesPane, ServiceManagerPane and SessionManagerPane, in that order; editing
		/// one side alone leaves them unequal.
		/// </summary>
		public const string SecurityManagerId = @"{74861448-8EBF-4f36-964E-9D5C287B437F}";
		public const string HealthId = @"{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}";
		public const string ServiceManagerId = @"{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}";
		public const string SessionManagerId = @"{8C83D246-9831-48ea-8E08-4DEC47EB33F5}";
		/// <summary>
		/// From Databases through StorageEngines, each value equals its member name, except
		/// ReturnValue, whose text is parenthesized.
		/// </summary>
		public const string Databases = "Databases";
		public const string ReturnValue = "(Result)";
		public const string SupportsStoredProcs = "SupportsStoredProcs";
		public const string SupportsTriggers = "SupportsTriggers";
		public const string SupportsEvents = "SupportsEvents";
		public const string SupportsInformationSchema = "SupportsInformationSchema";
		public const string SupportsDefaultCollationColumn = "SupportsDefaultCollationColumn";
        public const string SupportsRenameDatabase = "SupportsRenameDatabase";
		public const string SupportsViewDefiner = "SupportsViewDefiner";
		public const string SupportsViewDefinerClause = "SupportsViewDefinerClause";
		public const string SupportsProcedureDefinerClause = "SupportsProcedureDefinerClause";
		public const string SupportsColumnComments = "SupportsColumnComments";
		public const string DefaultTableStorage = "DefaultTableStorage";
		public const string LowerCaseTableNames = "LowerCaseTableNames";
		public const string CharsetByCollation = "CharsetByCollation";
		public const string SystemPrivileges = "SystemPrivileges";
		public const string DatabasePrivileges = "DatabasePrivileges";
		public const string ResolveCharsetName = "ResolveCharsetName";
		public const string Charsets = "Charsets";
		public const string Collations = "Collations";
		public const string DefaultCharset = "DefaultCharset";
		public const string StorageEngines = "StorageEngines";
		public const string TablePrefix = "table";
		public const string ViewPrefix = "view";
		public const string ProcedurePrefix = "procedure";
		public const string FunctionPrefix = "function";
		public const string TriggerPrefix = "trigger";
		public const string UdfPrefix = "udf";
		public const string DatabasePrefix = "database";
		public const string EventPrefix = "event";
		public const string PageOptions = "Options";
		public const string MySqlDebugEngine = "AA5E492F-FF34-4f23-80DC-672C0180A5E6";
		/// <summary>
		/// Each value is the member name without its Cmd, CmdDebug or CmdDatabase prefix, except
		/// CmdDatabaseHealth, whose value is Variables.
		/// </summary>
		public const string CmdDebugDeployEngine = "DeployEngine";
		public const string CmdDatabaseMaintenance = "Maintenance";
		public const string CmdDatabaseFlush = "Flush";
		public const string CmdDatabaseHealth = "Variables";
		public const string CmdDatabaseServices = "Services";
		public const string CmdNewDatabase = "NewDatabase";
		/// <summary>
		/// Positions pair up ten apart: Maintenance/Flush at 2530/2540 and Health/Services at
		/// 1530/1540, while NewDatabase stands alone at 530.
		/// </summary>
		public const int DatabaseMaintenancePosition = 2530;
		public const int DatabaseFlushPosition = 2540;
		public const int DatabaseHealthPosition = 1530;
		public const int DatabaseServicesPosition = 1540;
		public const int NewDatabasePosition = 530;
		public const string InformationSchemaName = "INFORMATION_SCHEMA";
		public const string DefinerCurrentUser = "CURRENT_USER";
		public const string PreDeploymentScriptFileName = "PreDeployment.sql";
		public const string PostDeploymentScriptFileName = "PostDeployment.sql";
		public const string OptionGroupMySql = "MySqlOptions";
		public const string OptionPageDatabaseProvider = "MySqlDatabaseProvider";
		public const string GroupDatabasePrivileges = "GroupDatabasePrivileges";
		public const string GroupTablePrivileges = "GroupTablePrivileges";
		public const string GroupColumnPrivileges = "GroupColumnPrivileges";
		public const string GroupRoutinePrivileges = "GroupRoutinePrivileges";
	}
}
