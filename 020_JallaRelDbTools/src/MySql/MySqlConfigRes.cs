/*
 * Holds compile-time constants for the MySQL tooling: product naming and web addresses,
 * registration identifiers, keys for provider properties and charset data, prefixes for template
 * file names, command names with integer positions, option page names and privilege resource
 * groups. Every member is a const. That means other code reads them with no instance and no shared
 * state, and each value is built into the calling code when that code compiles, so changing a
 * value takes effect there only after a rebuild.
 */
namespace JallaRel.DbTools.MySql
{
  /// <summary>
  /// Internal, so only its own assembly can reference these names; it holds nothing but consts, so
  /// no instance is needed to read them.
  /// </summary>
  internal class MySqlConfigRes
  {
    public const string ProductName = "MyDeveloper Tools";
    public const string ProductFullName = "JallaRel MyDeveloper Tools";
    public const string ProductVersion = "2.10";
    public const string ProductHomePageName = "www.vendor.example/mysqldevtools";
    public const string ProductHomePage = "http://www.vendor.example/mysqldevtools";
    public const string ProductOrderName = "www.vendor.example/mysqldevtools/ordering.html";
    public const string ProductOrder = "http://www.vendor.example/mysqldevtools/ordering.html";
    public const string ProductEmailName = "support@vendor.example";
    public const string ProductEmail = "mailto:support@vendor.example";
    public const string ProductForum = "http://vendor.example/forums/viewforum.php?f=23";
    /// <summary>
    /// Composite format string with two placeholders, {0} and {1}, that must be filled by string
    /// formatting before the text is usable; the third query parameter is fixed in the text.
    /// </summary>
    public const string ProductFeedback = "http://vendor.example/mysqldev/feedback/?pn={0}&pv={1}&s=2";
    /// <summary>
    /// Verbatim string, so the backslash is a literal path separator; it ends with a word and a
    /// trailing space, so more text must be appended to form a complete folder name.
    /// </summary>
    public const string DataFolderName = @"JallaRel\MyDeveloper Tools for ";

    /// <summary>
    /// Brace-wrapped identifier strings compared as plain text, so any change in case, hyphens or
    /// braces yields a different key.
    /// </summary>
    public const string SecurityManagerId = "{74861448-8EBF-4f36-964E-9D5C287B437F}";
    public const string HealthId = "{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}";
    public const string ServiceManagerId = "{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}";
    public const string SessionManagerId = "{8C83D246-9831-48ea-8E08-4DEC47EB33F5}";

    // names of user interface elements in Navigator
    public const string Databases = "Databases";
    public const string ReturnValue = "(Result)";

    // General provider properties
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

    // Charset and storage engine support
    public const string Charsets = "Charsets";
    public const string Collations = "Collations";
    public const string DefaultCharset = "DefaultCharset";
    public const string StorageEngines = "StorageEngines";

    // Prefixes of templates' file names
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
    public const string CmdDebugDeployEngine = "DeployEngine";

    // health commands
    public const string CmdDatabaseMaintenance = "Maintenance";
    public const string CmdDatabaseFlush = "Flush";
    public const string CmdDatabaseHealth = "Variables";
    public const string CmdDatabaseServices = "Services";
    public const string CmdNewDatabase = "NewDatabase";

    /// <summary>
    /// Each integer belongs to the command constant of matching name above; move or rename the pair
    /// together.
    /// </summary>
    public const int DatabaseMaintenancePosition = 2530;
    public const int DatabaseFlushPosition = 2540;
    public const int DatabaseHealthPosition = 1530;
    public const int DatabaseServicesPosition = 1540;
    public const int NewDatabasePosition = 530;

    public const string InformationSchemaName = "INFORMATION_SCHEMA";
    /// <summary>
    /// Used as keyword text in a definer clause; quoting it would turn it into a user name, so it
    /// must be inserted unquoted.
    /// </summary>
    public const string DefinerCurrentUser = "CURRENT_USER";

    public const string PreDeploymentScriptFileName = "PreDeployment.sql";
    public const string PostDeploymentScriptFileName = "PostDeployment.sql";

    public const string OptionGroupMySql = "MySqlOptions";
    public const string OptionPageDatabaseProvider = "MySqlDatabaseProvider";

    // names of user interface resource groups
    public const string GroupDatabasePrivileges = "GroupDatabasePrivileges";
    public const string GroupTablePrivileges = "GroupTablePrivileges";
    public const string GroupColumnPrivileges = "GroupColumnPrivileges";
    public const string GroupRoutinePrivileges = "GroupRoutinePrivileges";
  }
}
