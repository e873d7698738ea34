/*
 * Holds SQL text templates for reading MySQL catalog data, checking name uniqueness, managing
 * users and grant tables, killing sessions and wrapping deployment scripts. Slots {0}, {1}, ...
 * are filled by composite string formatting: slots inside single quotes take plain values, and
 * bare slots take SQL text such as identifiers, lists or clauses. Many reads come in two forms,
 * one on SHOW or the mysql system tables and one with an IS suffix on information_schema, and the
 * two static methods pick a table or view query by an integer server version. Many filters wrap
 * both sides in LOWER so names match regardless of case.
 */
namespace JallaRel.DbTools.MySql
{
  public class MySqlMetaDataSql
  {
    /// <summary>
    /// {0} is the schema; {1} is a switch where an empty string returns all tables and any other
    /// value limits rows to the IN list in {2}, e.g. {2} = 'a','b'. A row counts as a table if its
    /// type is BASE TABLE, SYSTEM VIEW or TEMPORARY, or another non-VIEW type with non-null
    /// create_options.
    /// </summary>
    private const string GetTablesSql = "SELECT t.* FROM information_schema.tables AS t WHERE LOWER(t.table_schema) = LOWER('{0}') AND ('{1}' = '' OR t.table_name IN ({2})) AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name";
    /// <summary>
    /// Uses the exact complement of the table rule, so a row with a non-null type lands in just one
    /// of the two lists. The LEFT JOIN keeps each tables row even with no views match; its v.*
    /// columns are then null.
    /// </summary>
    private const string GetViewsSql = "SELECT t.table_comment, v.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND ('{1}' = '' OR t.table_name IN ({2})) AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY v.table_name ";
    private const string TablesFilter = "(t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ";
    private const string ViewsFilter = "(t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ";

    public const string GetDatabases = "SHOW DATABASES";

    public const string GetDatabasesIS = "SELECT * FROM information_schema.schemata";

    /// <summary>
    /// {0} sits bare after FROM, so it must be a database identifier quoted as the server needs,
    /// not a string literal; the same holds for the other SHOW templates with a bare {0}.
    /// </summary>
    public const string GetTables = "SHOW TABLE STATUS FROM {0}";

    /// <summary>
    /// Uses the same empty-switch filter as the table query, but name IN compares without LOWER, so
    /// listed names must match case exactly.
    /// </summary>
    public const string GetProcedures = "SELECT * FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') AND ('{1}' = '' OR name IN ({2})) ORDER BY name";

    public const string GetFunctions = "SELECT * FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') AND ('{1}' = '' OR name IN ({2})) ORDER BY name";

    public const string GetUdfs = "SELECT * FROM mysql.func WHERE '{0}' = '' OR name IN ({1}) ORDER BY name";

    public const string GetEvents = "SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') AND ('{1}' = '' OR event_name IN ({2})) ORDER BY event_name";

    public const string GetColumns = "SHOW FULL COLUMNS FROM {0}";

    public const string GetIndexes = "SHOW INDEX FROM {0}";

    public const string GetCreateTable = "SHOW CREATE TABLE {0}";

    public const string GetCreateView = "SHOW CREATE VIEW {0}";

    public const string GetTriggers = "SELECT * FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND ('{1}' = '' OR trigger_name IN ({2})) ORDER BY trigger_name";

    public const string GetTableTriggers = "SELECT * FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND LOWER(event_object_table) = LOWER('{1}') ORDER BY trigger_name";

    public const string GetCharsets = "SHOW COLLATION";

    public const string ShowCharsets = "SHOW CHARACTER SET";

    /// <summary>
    /// LIKE treats % and _ in {0} as wildcards, so a name containing them can match other
    /// databases; the IS form below uses equality.
    /// </summary>
    public const string CheckUniqueDatabase = "SHOW DATABASES LIKE '{0}'";

    public const string CheckUniqueDatabaseIS = "SELECT schema_name FROM information_schema.schemata WHERE LOWER(schema_name) = LOWER('{0}')";

    public const string CheckUniqueTable = "SHOW TABLE STATUS FROM {0} LIKE '{1}'";

    public const string CheckUniqueTableIS = "SELECT table_name FROM information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') AND LOWER(table_name) = LOWER('{1}')";

    public const string CheckUniqueProcedure = "SELECT * FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')";

    public const string CheckUniqueProcedureIS = "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND LOWER(ROUTINE_NAME) = LOWER('{1}')";

    public const string CheckUniqueFunction = "SELECT * FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')";

    public const string CheckUniqueFunctionIS = "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND LOWER(ROUTINE_NAME) = LOWER('{1}')";

    public const string CheckUniqueUdf = "SELECT * FROM mysql.func WHERE LOWER(name) = LOWER('{0}')";

    public const string CheckUniqueTrigger = "SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}')";

    public const string CheckUniqueEvent = "SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}')";

    public const string GetTableViewNamesIS = "SELECT table_name FROM information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') ORDER BY table_name";

    public const string GetTableNamesIS = "SELECT t.table_name FROM information_schema.tables AS t WHERE LOWER(t.table_schema) = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name";

    public const string GetViewNamesIS = "SELECT t.table_name FROM information_schema.tables AS t WHERE LOWER(t.table_schema) = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name";

    public const string GetProcedureNames = "SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name";

    public const string GetFunctionNames = "SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name";

    public const string GetProcedureNamesIS = "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME";

    public const string GetFunctionNamesIS = "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME";

    public const string GetUdfNames = "SELECT name FROM mysql.func ORDER BY name";

    public const string GetTriggerNames = "SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name";

    public const string GetEventNames = "SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name";

    public const string GetVariables = "SHOW VARIABLES";

    /// <summary>
    /// {0} is the routine type as stored in mysql.proc; name = '{2}' compares exactly, so case must
    /// match.
    /// </summary>
    public const string GetMethodParameters = "SELECT param_list FROM mysql.proc WHERE type = '{0}' AND LOWER(db) = LOWER('{1}') AND name = '{2}'";

    public const string GetDatabaseByName = "SHOW DATABASES LIKE '{0}'";

    public const string GetDatabaseByNameIS = "SELECT * FROM information_schema.schemata WHERE LOWER(schema_name) = LOWER('{0}') ORDER BY schema_name";

    public const string GetTableByName = "SHOW TABLE STATUS FROM {0} LIKE '{1}'";

    public const string GetTableByNameIS = "SELECT * FROM information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') AND LOWER(table_name) = LOWER('{1}') ORDER BY table_name";

    public const string GetProcedureByName = "SELECT * FROM mysql.proc WHERE LOWER(db) = LOWER('{0}') AND name = '{1}' and type = '{2}'";

    public const string GetUdfByName = "SELECT * FROM mysql.func WHERE name = '{0}'";

    public const string GetTriggerByName = "SELECT * FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}') ORDER BY trigger_name";

    public const string GetEventByName = "SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}') ORDER BY event_name";

    public const string GetViewByNameIS = "SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND LOWER(t.table_name) = LOWER('{1}') ORDER BY t.table_name";

    /// <summary>
    /// Users are matched as user and host joined by @*, so each {1} entry takes that form, e.g.
    /// user app at host % is 'app@*%'; an empty {0} returns every user.
    /// </summary>
    public const string GetUsers = "SELECT * FROM mysql.user WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host";
    public const string GetUsersStructure = "SELECT * FROM mysql.user WHERE user = ''";
    public const string GetMySqlUser = "SELECT * FROM mysql.user WHERE host = '{0}' AND user = '{1}'";
    public const string GetMySqlUsers = "SELECT concat(user, '@', host) FROM mysql.user order by LOWER(user)";
    public const string CheckUniqueMySqlUser = "SELECT 0 FROM mysql.user WHERE host = '{0}' AND user = '{1}'";
    /// <summary>
    /// Ranks hosts: % is 1, localhost 2, any other 3, returned best first.
    /// </summary>
    public const string GetHostForUser3 = "SELECT host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type";
    /// <summary>
    /// Picks one host per user: the rank digit is prefixed to the host, MIN takes the best rank and
    /// then the smallest host text, and SUBSTRING from 2 strips the digit. Example: localhost and %
    /// give '2localhost' and '1%'; MIN is '1%', so host is %. This relies on ranks being one digit.
    /// </summary>
    public const string GetHostForUser = "SELECT SUBSTRING(MIN(CONCAT(host_type, host)), 2) AS host, MIN(host_type) FROM (SELECT user, host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type) AS hosts GROUP BY user";
    public const string GetDb = "SELECT * from mysql.db";


    public const string GetPrivileges = "SHOW PRIVILEGES";
    public const string DatabasePrivileges = "SELECT * FROM mysql.db WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host";
    public const string TablePrivileges = "SELECT * FROM mysql.tables_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host";
    public const string ColumnsPrivileges = "SELECT * FROM mysql.columns_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host";
    public const string RoutinesPrivileges = "SELECT * FROM mysql.procs_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host";

    /// <summary>
    /// Each grant-table write ends in a semicolon so several can be batched; direct writes to these
    /// tables take effect on the server only after FlushPrivileges runs.
    /// </summary>
    public const string DeleteDbPrivileges = "DELETE FROM mysql.db WHERE host='{0}' AND user='{1}';";
    public const string DeleteTablePrivilege = "DELETE FROM mysql.tables_priv WHERE host='{0}' AND user='{1}';";
    public const string DeleteColumnPrivilege = "DELETE FROM mysql.columns_priv WHERE host='{0}' AND user='{1}';";
    public const string DeleteRoutinePrivilege = "DELETE FROM mysql.procs_priv WHERE host='{0}' AND user='{1}';";
    public const string InsertTablePrivilege = "INSERT INTO mysql.tables_priv(host, user, db, table_name, table_priv, column_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');";
    public const string InsertColumnPrivilege = "INSERT INTO mysql.columns_priv(host, user, db, table_name, column_name, column_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');";
    /// <summary>
    /// column_priv is a SET column, so OR-ing the number {0} adds the members whose bits are set
    /// and keeps existing ones; e.g. 1 adds the first member.
    /// </summary>
    public const string UpdateColumnTablePrivilege = "UPDATE mysql.tables_priv SET column_priv = column_priv|{0} WHERE host = '{1}' AND user='{2}' AND db = '{3}' AND table_name='{4}';";
    public const string InsertRoutinePrivilege = "INSERT INTO mysql.procs_priv(host, user, db, routine_name, proc_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}');";
    public const string InsertTypedRoutinePrivilege = "INSERT INTO mysql.procs_priv(host, user, db, routine_name, routine_type, proc_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');";
    public const string FlushPrivileges = "FLUSH PRIVILEGES;";

    public const string GrantPrivilege = "GRANT {0}\r\nON {1} TO {2};";

    public const string GrantPrivilegeExtended = "GRANT {0}\r\nON {1} TO {2} {3};";

    public const string GrantObjectPrivilege = "GRANT {0} ON {1}.{2} TO {3};";

    public const string RevokeObjectPrivilege = "REVOKE {0} ON {1}.{2} FROM {3};";

    /// <summary>
    /// The column list comes from the fifth argument {4}, placed after the privilege, so argument
    /// order differs from text order.
    /// </summary>
    public const string GrantColumnPrivilege = "GRANT {0} ({4}) ON {1}.{2} TO {3};";
    public const string RevokeColumnPrivilege = "REVOKE {0} ({4}) ON {1}.{2} FROM {3};";
    public const string Sessions = "SHOW FULL PROCESSLIST";
    /// <summary>
    /// {0} is a connection id as listed by Sessions; KillQuery stops only the running statement and
    /// leaves the connection open.
    /// </summary>
    public const string KillConnectionOld = "KILL {0}";
    public const string KillConnection = "KILL CONNECTION {0}";
    public const string KillQuery = "KILL QUERY {0}";

    #region Navigator
    /// <summary>
    /// Returns one row per foreign key column, so a multi-column key repeats; the schema is
    /// compared exactly, without LOWER.
    /// </summary>
    public const string GetForeignKeys = "SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null";
    /// <summary>
    /// {0} follows FROM directly, so it must be empty or a full WHERE clause; in the two routine
    /// queries below it follows a WHERE condition and must begin with AND.
    /// </summary>
    public const string GetTriggersByMask = "SELECT TRIGGER_SCHEMA, TRIGGER_NAME FROM information_schema.triggers {0}";
    public const string GetProseduresByMask = "SELECT db, name FROM mysql.proc WHERE type = 'PROCEDURE' {0}";
    public const string GetFunctionsByMask = "SELECT db, name FROM mysql.proc WHERE type = 'FUNCTION' {0}";
    public const string GetEventsByMask = "SELECT Event_schema, Event_name FROM information_schema.events {0} ORDER BY event_name";
    #endregion Navigator

    #region Managers
    #region EventManager
    public const string EventEnable = "ALTER EVENT {0} ENABLE";
    public const string EventDisable = "ALTER EVENT {0} DISABLE";
    #endregion EventManager
    #endregion Managers

    #region Health
    public const string GetHelpCategoryData = "SELECT * FROM mysql.help_category";
    public const string GetHelpTopicData = "SELECT * FROM mysql.help_topic";
    public const string GetHelpKeywordData = "SELECT * FROM mysql.help_keyword";
    public const string GetHelpRelationData = "SELECT * FROM mysql.help_relation";
    #endregion Health

    #region Data Deployment

    /// <summary>
    /// Labels every row TABLE or VIEW by the same rule as the listing queries; types not named in
    /// the CASE fall back to create_options, where null means VIEW.
    /// </summary>
    public const string GetTablesViewsIS = "SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name";

    /// <summary>
    /// Returns the information_schema query when the number is at least 50004, else SHOW TABLE
    /// STATUS. The two take different slots: the first quotes {0} as a schema and uses {1} and {2}
    /// as switch and list, while the second puts {0} bare after FROM, so callers must format for
    /// the text they get back.
    /// </summary>
    public static string GetTablesSqlText(int serverVersionNumber)
    {
      if (serverVersionNumber >= 50004)
        return GetTablesSql;
      else
        return GetTables;
    }

    /// <summary>
    /// Below the same threshold it returns the same text as GetTablesSqlText.
    /// </summary>
    public static string GetViewsSqlText(int serverVersionNumber)
    {
      if (serverVersionNumber >= 50004)
        return GetViewsSql;
      else
        return GetTables;
    }

    public const string ForeignKeysEnable =
"\r\n/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;";

    /// <summary>
    /// Saves the current setting and turns checks off in one statement; the trailing CRLFs leave a
    /// blank line before the script that follows.
    /// </summary>
    public const string ForeignKeysDisable =
"/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;\r\n\r\n";

    #endregion
  }
}
