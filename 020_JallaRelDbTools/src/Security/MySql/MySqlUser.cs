/*
 * Models one MySQL account, keyed by name and host. It loads account settings and global
 * privileges from a row of mysql.user, and database, table, column and routine privileges from
 * mysql.db, tables_priv, columns_priv and procs_priv. Loading is lazy: DescribeGeneral and
 * DescribeObjectPrivileges query the server only when forced or when their filled flags are false,
 * and ResetDescribe clears those flags so the next call reloads. BuildUserText writes CREATE USER
 * and GRANT statements for a new account, or RENAME, REVOKE and GRANT statements that turn an
 * original copy into this one. Many steps are gated on ConnectionSupport.ServerVersionNumber,
 * which decides which columns, statements and privilege groups are used.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.Security.MySql
{
    /// <summary>
    /// Represents a MySQL user account, reads its settings and privileges from the server and builds its DDL.
    /// </summary>
    public class MySqlUser : DbUser
    {
        #region MySql-specific Properties

        /// <summary>
        /// Per-hour query and update caps and the simultaneous-connection cap. They come from
        /// max_questions, max_updates and max_user_connections, and stay zero when the server
        /// version skips those columns or the row lacks them.
        /// </summary>
        private long maxQueries;
        private long maxUpdates;
        private long maxUserConnections;
        /// <summary>
        /// Filled by InitializeFromReader from ssl_type; BuildUserText turns it into the REQUIRE
        /// clause.
        /// </summary>
        private Authentications authentication;
        /// <summary>
        /// These three start as empty strings, not null, so BuildUserText's comparisons with
        /// string.Empty treat an unset value as absent. They are read from the row only when
        /// ssl_type is SPECIFIED.
        /// </summary>
        private string sslCipher = string.Empty;
        private string x509Issuer = string.Empty;
        private string x509Subject = string.Empty;

        /// <summary>
        /// Gets/Sets the host for the MySqlUser object
        /// </summary>
        [ReadOnly(true)]
        public string Host
        {
            get => this.host;
            set
            {
                // Every assignment of the host also sets the inherited Owner to the same value,
                // including the ones made by the constructor, InitializeFromReader and
                // CopyToGeneral.
                this.host = value;
                Owner = this.host;
            }
        }

        /// <summary>
        /// Gets/Sets the maximum number of connections that the MySqlUser object can make per hour
        /// </summary>
        [ReadOnly(true)]
        public long MaxConnections
        {
            get => this.maxConnections;
            set => this.maxConnections = value;
        }

        /// <summary>
        /// Gets/Sets the maximum number of queries that the MySqlUser object can make per hour
        /// </summary>
        [ReadOnly(true)]
        public long MaxQueries
        {
            get => this.maxQueries;
            set => this.maxQueries = value;
        }

        /// <summary>
        /// Gets/Sets the maximum number of updates that the MySqlUser object can make per hour
        /// </summary>
        [ReadOnly(true)]
        public long MaxUpdates
        {
            get => this.maxUpdates;
            set => this.maxUpdates = value;
        }

        /// <summary>
        /// Gets/Sets the maximum number of simultaneous connections that the MySqlUser object can make
        /// </summary>
        [ReadOnly(true)]
        public long MaxUserConnections
        {
            get => this.maxUserConnections;
            set => this.maxUserConnections = value;
        }

        /// <summary>
        /// Gets/Sets the flag indicating whether the MySqlUser object can grant its own privileges to other users
        /// </summary>
        [ReadOnly(true)]
        public bool WithGrantOptions
        {
            get => this.withGrantOptions;
            set => this.withGrantOptions = value;
        }

        /// <summary>
        /// Gets/Sets the authentication type for the MySqlUser object
        /// </summary>
        [Browsable(false)]
        public Authentications Authentication
        {
            get => this.authentication;
            set => this.authentication = value;
        }

        /// <summary>
        /// Gets/Sets the SSL cipher that is used by the MySqlUser object
        /// </summary>
        [Browsable(false)]
        public string SslCipher
        {
            get => this.sslCipher;
            set => this.sslCipher = value;
        }

        /// <summary>
        /// Gets/Sets the X509 issuer of the certificate used by the MySqlUser object
        /// </summary>
        [Browsable(false)]
        public string X509Issuer
        {
            get => this.x509Issuer;
            set => this.x509Issuer = value;
        }

        /// <summary>
        /// Gets/Sets the X509 subject of the certificate used by the MySqlUser object
        /// </summary>
        [Browsable(false)]
        public string X509Subject
        {
            get => this.x509Subject;
            set => this.x509Subject = value;
        }
        #endregion

        #region Static Attributes

        /// <summary>
        /// The four group names that GetObjectsQuery and CreateSchemaObjects dispatch on.
        /// GetSchemaInfoGroups drops the routine entry on servers below 50003.
        /// </summary>
        private static string[] schemaInfoGroups = { "GroupDatabasePrivileges", "GroupTablePrivileges", "GroupColumnPrivileges", "GroupRoutinePrivileges" };
        /// <summary>
        /// Shared by every instance. GetDropText sets its Length to 0 before each use so that text
        /// from an earlier call is not carried over.
        /// </summary>
        private static StringBuilder dropTextBuilder = new StringBuilder(32);

        /// <summary>
        /// Initializes range of table privileges allowed in MySqlDataService
        /// </summary>		
        public static readonly string[] TablePrivileges = { "Select", "Insert", "Update", "Delete", "Create", "Drop", "Grant", "References", "Index", "Alter" };
        /// <summary>
        /// Each list extends the one before it, and GetTablePrivileges picks one by server version.
        /// Names such as Show View and Create View contain spaces, which is why
        /// ReadObjectPrivileges does not split table privilege sets on spaces.
        /// </summary>
        public static readonly string[] TablePrivileges50009 = { "Select", "Insert", "Update", "Delete", "Create", "Drop", "Grant", "References", "Index", "Alter", "Show View", "Create View" };
        public static readonly string[] TablePrivileges50106 = { "Select", "Insert", "Update", "Delete", "Create", "Drop", "Grant", "References", "Index", "Alter", "Show View", "Create View", "Trigger" };
        /// <summary>
        /// Initializes range of column privileges allowed in MySqlDataService
        /// </summary>		
        public static readonly string[] ColumnPrivileges = { "Select", "Insert", "Update", "References" };

        /// <summary>
        /// Initializes range of stored routine privileges allowed in MySqlDataService
        /// </summary>		
        public static readonly string[] RoutinePrivileges = { "Alter Routine", "Execute", "Grant" };
        #endregion

        #region Constructors

        /// <summary>
        /// MySqlUser class constructor
        /// </summary>
        /// <param name="name">Name of the MySql user</param>
        /// <param name="host">Host of the MySql user</param>
        /// <param name="connectionSupport">the connection information</param>
        public MySqlUser(string name, string host, IDataConnectionSupport connectionSupport)
            : base(name, connectionSupport)
        {
            // The privilege group starts with an empty name. Equals compares it, so two users
            // whose groups differ are unequal. Host is assigned after the base constructor, so
            // Owner follows it.
            PrivilegeGroup = new MySqlPrivilegeGroup(string.Empty, connectionSupport);
            Host = host;
        }

        /// <summary>
        /// Creates a MySqlUser object from the current row of a data reader
        /// </summary>
        public MySqlUser(IDataReader reader, IDataConnectionSupport connectionSupport)
            : base(string.Empty, connectionSupport)
        {
            // InitializeFromReader fills Name, Host and all settings from the reader's current
            // row, so the caller must already have positioned the reader with Read.
            PrivilegeGroup = new MySqlPrivilegeGroup(string.Empty, connectionSupport);
            InitializeFromReader(reader);
        }

        /// <summary>
        /// Gets the full name of the user
        /// </summary>
        public override string FullName => "'" + MySqlNameConverter.Instance.DoubleStringQuote(Name) + "'@'" + MySqlNameConverter.Instance.DoubleStringQuote(Host) + "'";

        #endregion

        #region Table/Column/Routine Privileges Parsing
        /// <summary>
        /// Gets the table privileges filtered by the actual server version number
        /// </summary>
        /// <param name="serverVersionNumber">The actual server version number</param>
        /// <returns>An array containing the table privileges for the specified server version number</returns>
        public static string[] GetTablePrivileges(int serverVersionNumber)
        {
            // Example: 50105 fails the first test and passes the second, so it gets the 12-entry
            // list with Show View and Create View but without Trigger. Anything below 50009 gets
            // the base 10 entries.
            if (serverVersionNumber >= 50106)
            {
                return TablePrivileges50106;
            }

            if (serverVersionNumber >= 50009)
            {
                return TablePrivileges50009;
            }

            return TablePrivileges;
        }

        /// <summary>
        /// Builds the IN list used by the four privilege queries and returns a flag string for
        /// their WHERE clause. The first element alone decides how every element is read: as
        /// MySqlUser objects formatted by MySqlUserHelper.GetMySqlUserCriteria, or as plain
        /// strings. Each value is wrapped in single quotes and joined with commas.
        /// </summary>
        public static string AnalyzeUsersCriteria(object[] criteria, out string filter)
        {
            filter = "";
            if ((criteria != null) && (criteria.Length > 0))
            {
                var isObjectCriteria = criteria[0] is IDbObject;
                var sb = new StringBuilder();
                for (var i = 0; i < criteria.Length; i++)
                {
                    sb.Append("'" + (isObjectCriteria ? MySqlUserHelper.GetMySqlUserCriteria((MySqlUser)criteria[i]) : (string)criteria[i]) + "'");
                    if (i < (criteria.Length - 1))
                    {
                        sb.Append(',');
                    }
                }
                filter = sb.ToString();
            }

            // With null or empty criteria the filter becomes '' and the method returns an empty
            // string, so the query's '{0}' = '' test is true and every row matches. A single
            // empty-string criterion gives the same result. Strings a and b give 'a','b' and the
            // flag Y.
            if (filter == "")
            {
                filter = "''";
            }
            return (filter == "''") ? "" : "Y";
        }
        #endregion

        #region Overridden DbObject

        public override string GetPath(SchemaType schemaType)
        {
            // Uses the unquoted name@host from ToString as the path for every schema type.
            return $"{ToString()}";
        }

        // Valid group names, in this data service, for the GetSchemaObjects() method of this DbObject
        public override string[] GetSchemaInfoGroups()
        {
            // Routine privileges are read from procs_priv only from 50003 onward, the same
            // threshold that DescribeObjectPrivileges uses. Otherwise the shared static array
            // itself is returned.
            if (ConnectionSupport.ServerVersionNumber < 50003)
            {
                var list = new ArrayList(schemaInfoGroups);
                list.Remove("GroupRoutinePrivileges");
                var groups = new string[list.Count];
                list.CopyTo(groups);
                return groups;
            }
            else
            {
                return schemaInfoGroups;
            }
        }

        // Copies specific groups of data from this object to another one
        // Valid groups are: General and ObjectPrivileges
        public override void PartialCopyTo(DbObject dbobject, params string[] data)
        {
            // dbobject is expected to be a MySqlUser. Group names other than General and
            // ObjectPrivileges are skipped without error.
            var othermse = dbobject as MySqlUser;

            foreach (string group in data)
            {
                switch (@group)
                {
                    case "General":
                        CopyToGeneral(othermse);
                        break;
                    case "ObjectPrivileges":
                        // Clearing first makes the target's object privileges an exact copy of
                        // this object's, not a merge of the two.
                        othermse.ObjectPrivileges.Clear();
                        ObjectPrivileges.CopyTo(othermse.ObjectPrivileges);
                        break;
                }
            }
        }

        public override object Clone()
        {
            // The constructor sets the name and host, and CopyTo then copies the remaining data
            // into the new object.
            var u = new MySqlUser(Name, Host, ConnectionSupport);
            CopyTo(u);

            return u;
        }

        public override bool Equals(object obj)
        {
            // The field comparison runs only after base.Equals accepts obj. At that point obj is
            // cast, so it is expected to be a MySqlUser.
            var result = base.Equals(obj);
            if (result)
            {
                var u = (MySqlUser)obj;
                result = (((Host == u.Host) &&
                           (WithGrantOptions == u.WithGrantOptions) &&
                           (MaxConnections == u.MaxConnections) &&
                           (MaxQueries == u.MaxQueries) &&
                           (MaxUpdates == u.MaxUpdates) &&
                           (MaxUserConnections == u.MaxUserConnections) &&
                           (Authentication == u.Authentication) &&
                           (SslCipher == u.SslCipher) &&
                           (X509Issuer == u.X509Issuer) &&
                           (X509Subject == u.X509Subject) &&
                           (PrivilegeGroup.Equals(u.PrivilegeGroup))));
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Only the base hash is used, so none of the MySQL-specific fields compared in Equals
            // change the hash code.
            return base.GetHashCode();
        }

        /// <summary>
        /// Resets information on the object, so next time the object needs any data, it will ask the database server again
        /// </summary>
        public void ResetDescribe()
        {
            // Clearing the three flags makes DescribeGeneral and DescribeObjectPrivileges query
            // the server again on their next call. This method leaves the loaded data itself
            // untouched.
            generalFilled = false;
            SystemPrivileges.Filled = false;
            ObjectPrivileges.Filled = false;
        }

        public override void DescribeAs(IDbObject dbObject)
        {
            // Force-reloads whichever parts the other user had loaded, so both objects end up with
            // the same groups described. System privileges are reloaded as part of the general
            // reload.
            var user = (MySqlUser)dbObject;

            if (user.generalFilled)
            {
                DescribeGeneral(true);
            }
            if (user.ObjectPrivileges.Filled)
            {
                DescribeObjectPrivileges(true);
            }
        }

        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            // Alter text compares this object with the original passed in, which must be a
            // MySqlUser. Create text takes no original.
            return BuildUserText(false, (MySqlUser)originalObject);
        }

        public override string GetDdlText(IOptionGroup options)
        {
            return BuildUserText(true, null);
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);

            // The Unicode connection property is passed to MySqlUserHelper.GetString for the user
            // and host columns.
            bool unicode = (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode);
            Name = MySqlUserHelper.GetString(reader, "user", unicode);
            Host = MySqlUserHelper.GetString(reader, "host", unicode);
            Password = reader.GetString(reader.GetOrdinal("password"));
            // grant_priv is kept as WithGrantOptions rather than as a system privilege. For the
            // same reason AddPrivilege drops Grant from the System group.
            WithGrantOptions = reader.GetChar(reader.GetOrdinal("grant_priv")) == 'Y';
            // ssl_type and the limit columns are read only from 40000 on. When a column is
            // missing, GetOrdinal throws IndexOutOfRangeException, which is caught so the property
            // keeps its current value.
            if (ConnectionSupport.ServerVersionNumber >= 40000)
            {
                try
                {
                    string ssltype = reader.GetString(reader.GetOrdinal("ssl_type"));
                    // Matching is case-insensitive: ANY maps to SSL, X509 to X509, and SPECIFIED
                    // to Specified with cipher, issuer and subject. Any other value, including an
                    // empty one, maps to NotIdentified.
                    if (string.Compare(ssltype, "ANY", true) == 0)
                    {
                        Authentication = Authentications.SSL;
                    }
                    else if (string.Compare(ssltype, "X509", true) == 0)
                    {
                        Authentication = Authentications.X509;
                    }
                    else if (string.Compare(ssltype, "SPECIFIED", true) == 0)
                    {
                        Authentication = Authentications.Specified;
                        try { SslCipher = reader.GetString(reader.GetOrdinal("ssl_cipher")); } catch (IndexOutOfRangeException) { }
                        try { X509Issuer = reader.GetString(reader.GetOrdinal("x509_issuer")); } catch (IndexOutOfRangeException) { }
                        try { X509Subject = reader.GetString(reader.GetOrdinal("x509_subject")); } catch (IndexOutOfRangeException) { }
                    }
                    else
                    {
                        Authentication = Authentications.NotIdentified;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // A row without an ssl_type column also falls back to NotIdentified.
                    Authentication = Authentications.NotIdentified;
                }

                // The column is named max_questions but its value is stored as MaxQueries.
                // max_user_connections is read only from 50003.
                if (ConnectionSupport.ServerVersionNumber >= 40002)
                {
                    try { MaxConnections = reader.GetInt64(reader.GetOrdinal("max_connections")); } catch (IndexOutOfRangeException) { }
                    try { MaxQueries = reader.GetInt64(reader.GetOrdinal("max_questions")); } catch (IndexOutOfRangeException) { }
                    try { MaxUpdates = reader.GetInt64(reader.GetOrdinal("max_updates")); } catch (IndexOutOfRangeException) { }
                    if (ConnectionSupport.ServerVersionNumber >= 50003)
                    {
                        try { MaxUserConnections = reader.GetInt64(reader.GetOrdinal("max_user_connections")); } catch (IndexOutOfRangeException) { }
                    }
                }
            }
            // System privileges are rebuilt from every column of the same row, so the reader must
            // still be on this user's row. Sorting them keeps their order independent of the
            // column order in the row.
            ReadSystemPrivileges(reader);
            SystemPrivileges.Sort();
        }

        public override string GetDropText(IOptionGroup options)
        {
            // Servers below 40101 get direct deletes from the four grant tables, followed by FLUSH
            // PRIVILEGES so the deletes take effect. Newer servers get a single DROP USER with the
            // quoted full name, for example DROP USER 'bob'@'localhost';.
            if (ConnectionSupport.ServerVersionNumber < 40101)
            {
                dropTextBuilder.Length = 0;
                var user = MySqlNameConverter.Instance.DoubleStringQuote(Name);
                var host = MySqlNameConverter.Instance.DoubleStringQuote(Host);
                dropTextBuilder.Append($"DELETE FROM mysql.db WHERE user = '{user}' AND host = '{host}';{Environment.NewLine}");
                dropTextBuilder.Append($"DELETE FROM mysql.user WHERE user = '{user}' AND host = '{host}';{Environment.NewLine}");
                dropTextBuilder.Append($"DELETE FROM mysql.tables_priv WHERE user = '{user}' AND host = '{host}';{Environment.NewLine}");
                dropTextBuilder.Append($"DELETE FROM mysql.columns_priv WHERE user = '{user}' AND host = '{host}';{Environment.NewLine}");
                dropTextBuilder.Append("FLUSH PRIVILEGES;");
                return dropTextBuilder.ToString();
            }
            return "DROP USER " + FullName + ";";
        }

        #endregion

        public override string ToString()
        {
            // Unlike FullName, this form is unquoted: name bob and host localhost give
            // bob@localhost.
            return Name + "@" + Host;
        }

        #region Protected

        protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
        {
            // Maps each group name to its query; an unknown name yields null.
            switch (groupName)
            {
                case "GroupDatabasePrivileges":
                    return GetDatabasePrivilegesQuery(criteria);
                case "GroupTablePrivileges":
                    return GetTablePrivilegesQuery(criteria);
                case "GroupColumnPrivileges":
                    return GetColumnPrivilegesQuery(criteria);
                case "GroupRoutinePrivileges":
                    return GetRoutinePrivilegesQuery(criteria);
            }
            return null;
        }

        // Builds schema objects
        protected override void CreateSchemaObjects(string groupName, IDataReader reader,
            IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshCollection)
        {
            // Each branch adds privileges to ObjectPrivileges rather than to list. An unknown
            // group name does nothing.
            switch (groupName)
            {
                case "GroupDatabasePrivileges":
                    CreateDatabasePrivileges(reader, list, asyncOperation);
                    break;
                case "GroupTablePrivileges":
                    CreateTablePrivileges(reader, list, asyncOperation);
                    break;
                case "GroupColumnPrivileges":
                    CreateColumnPrivileges(reader, list, asyncOperation);
                    break;
                case "GroupRoutinePrivileges":
                    CreateRoutinePrivileges(reader, list, asyncOperation);
                    break;
            }
        }

        protected override void CopyToGeneral(DbObject o)
        {
            // The base part is copied first. SystemPrivileges is cleared before copying so the
            // target gets an exact copy, and Host is set through the property, so the target's
            // Owner follows it.
            base.CopyToGeneral(o);

            var u = (MySqlUser)o;
            u.Host = Host;
            u.WithGrantOptions = WithGrantOptions;
            u.MaxConnections = MaxConnections;
            u.MaxQueries = MaxQueries;
            u.MaxUpdates = MaxUpdates;
            u.MaxUserConnections = MaxUserConnections;
            u.Authentication = Authentication;
            u.SslCipher = SslCipher;
            u.X509Issuer = X509Issuer;
            u.X509Subject = X509Subject;
            u.SystemPrivileges.Clear();
            SystemPrivileges.CopyTo(u.SystemPrivileges);
        }

        protected override void DoDescribe(bool force)
        {
            // The wait indicator is stopped in finally, so every Start is matched by a Stop even
            // when describing throws.
            ServiceManager.Wait.Start();
            try
            {
                DescribeGeneral(force);
                DescribeObjectPrivileges(force);
            }
            catch (MySqlException e)
            {
                // After a MySqlException that ConnectionSupport reports as fatal, the connection
                // is closed if it is still open. The same exception is then rethrown.
                if (ConnectionSupport.IsFatalError(e) && ConnectionSupport.IsOpen)
                {
                    ConnectionSupport.Close();
                }
                throw;
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        public override DbObjectState GetObjectState()
        {
            IDataReader reader = null;
            var objectState = default(DbObjectState);
            try
            {
                var host = MySqlNameConverter.Instance.DoubleStringQuote(Host);
                var user = MySqlNameConverter.Instance.DoubleStringQuote(Name);
                // Selects a constant because only whether a row exists matters.
                var sql = string.Format("SELECT 0 FROM mysql.user WHERE host = '{0}' AND user = '{1}'", host, user);
                reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
                if (reader.Read())
                {
                    objectState = DbObjectState.Existing;
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // This runs in finally, so it also runs when the query throws. Whenever existence
                // is not confirmed, the cached flags are reset and later describe calls go back to
                // the server.
                if (objectState != DbObjectState.Existing)
                {
                    ResetDescribe();
                }
            }
            return objectState;
        }

        protected override void DoPartialDescribe(bool force, params string[] data)
        {
            // Group names other than General and ObjectPrivileges are ignored.
            foreach (string group in data)
            {
                switch (@group)
                {
                    case "General":
                        DescribeGeneral(force);
                        break;
                    case "ObjectPrivileges":
                        DescribeObjectPrivileges(force);
                        break;
                }
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Backing fields for Host, WithGrantOptions and MaxConnections.
        /// </summary>
        private string host;
        private bool withGrantOptions;
        private long maxConnections;

        private static string GetDatabasePrivilegesQuery(object[] criteria)
        {
            var hasCriteria = AnalyzeUsersCriteria(criteria, out var s);
            // With no criteria the query becomes WHERE '' = '' OR CONCAT(user, '@*', host) IN ('')
            // and returns every row of mysql.db. With criteria the first test is 'Y' = '', which
            // is false, so only the listed accounts match. Ordering by user and host keeps each
            // account's rows together, which the readers rely on when they stop at another
            // account's row.
            return string.Format("SELECT * FROM mysql.db WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host", hasCriteria, s);
        }

        private static string GetTablePrivilegesQuery(object[] criteria)
        {
            var hasCriteria = AnalyzeUsersCriteria(criteria, out var s);
            // Same shape as GetDatabasePrivilegesQuery, reading mysql.tables_priv.
            return string.Format("SELECT * FROM mysql.tables_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host", hasCriteria, s);
        }

        private static string GetColumnPrivilegesQuery(object[] criteria)
        {
            var hasCriteria = AnalyzeUsersCriteria(criteria, out var s);
            // Same shape as GetDatabasePrivilegesQuery, reading mysql.columns_priv.
            return string.Format("SELECT * FROM mysql.columns_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host", hasCriteria, s);
        }

        private static string GetRoutinePrivilegesQuery(object[] criteria)
        {
            var hasCriteria = AnalyzeUsersCriteria(criteria, out var s);
            // Same shape as GetDatabasePrivilegesQuery, reading mysql.procs_priv.
            return string.Format("SELECT * FROM mysql.procs_priv WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host", hasCriteria, s);
        }

        private void DescribeGeneral(bool force)
        {
            // Forcing resets every cached flag, not just the general one, so object privileges
            // also reload on their next use.
            if (force || !generalFilled)
            {
                if (force)
                {
                    ResetDescribe();
                }
                ServiceManager.Wait.Start();
                try
                {
                    // Name and host go through DoubleStringQuote before being placed inside the
                    // single-quoted literals.
                    var queryText = string.Format("SELECT * FROM mysql.user WHERE host = '{0}' AND user = '{1}'", MySqlNameConverter.Instance.DoubleStringQuote(Host), MySqlNameConverter.Instance.DoubleStringQuote(Name));
                    IDataReader dataReader = null;
                    try
                    {
                        dataReader = QueryHelper.ExecuteReader(ConnectionSupport, queryText);
                        if (dataReader.Read())
                        {
                            InitializeFromReader(dataReader);
                        }
                        else
                        {
                            // A missing row means the account does not exist on the server, and
                            // generalFilled stays false.
                            throw new NotExistedException(Name);
                        }
                    }
                    finally
                    {
                        if ((dataReader != null) && !dataReader.IsClosed)
                        {
                            dataReader.Close();
                        }
                    }
                    // Set only after the row was read without error.
                    generalFilled = true;
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
        }

        private void InitializePrivilege(IDataReader reader, Privilege privilege)
        {
            var unicode = (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode);
            this.Name = MySqlUserHelper.GetString(reader, "user", unicode);
            var database = MySqlUserHelper.GetString(reader, "db", unicode);
            // Every privilege first gets the db column as its owner. The Databases case clears it
            // again, because there the database is the object itself.
            privilege.ObjectOwner = database;
            switch (privilege.Group)
            {
                case "Databases":
                    privilege.ObjectName = database;
                    privilege.ObjectOwner = string.Empty;
                    break;
                case "Tables":
                    privilege.ObjectName = MySqlUserHelper.GetString(reader, "table_name", unicode);
                    break;
                case "TablesColumn":
                    privilege.ObjectName = MySqlUserHelper.GetString(reader, "table_name", unicode);
                    privilege.Column = MySqlUserHelper.GetString(reader, "column_name", unicode);
                    break;
                case "Routines":
                    {
                        privilege.ObjectName = MySqlUserHelper.GetString(reader, "routine_name", unicode);
                        // From 50006, routine_type splits routine privileges into the Functions
                        // and Procedures groups. A missing column leaves the type empty, which
                        // lands in Procedures. Below 50006 they stay in Routines.
                        if (ConnectionSupport.ServerVersionNumber >= 50006)
                        {
                            var routineType = string.Empty;
                            try { routineType = reader.GetString(reader.GetOrdinal("routine_type")); } catch (IndexOutOfRangeException) { }
                            if (string.Compare(routineType, "FUNCTION", true) == 0)
                            {
                                privilege.Group = "Functions";
                            }
                            else
                            {
                                privilege.Group = "Procedures";
                            }
                        }
                        break;
                    }
            }
        }

        private void ReadObjectPrivileges(IDataReader reader, IAsyncOperation asyncOperation, string privilegeColumn, string group)
        {
            var userOrdinal = reader.GetOrdinal("user");
            var hostOrdinal = reader.GetOrdinal("host");
            // The body runs before any Read, so the reader must already be on its first row. The
            // loop ends when the rows run out or at the first row of another account, which relies
            // on the ORDER BY user, host in the queries.
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                {
                    throw new OperationAbortedException();
                }

                var unicode = (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode);
                if (MySqlUserHelper.GetString(reader, userOrdinal, unicode) != this.Name || MySqlUserHelper.GetString(reader, hostOrdinal, unicode) != Host)
                {
                    break;
                }
                var privilegeSet = reader.GetString(reader.GetOrdinal(privilegeColumn));
                if (!MiscUtils.IsEmpty(privilegeSet))
                {
                    // Tables and Routines sets may hold multi-word names such as Show View or
                    // Alter Routine, so they are split only on quotes and commas. Column sets are
                    // also split on spaces. Example: a table_priv value of Select,Show View gives
                    // Select and Show View.
                    var privilegeNames = (group == "Routines" || group == "Tables") ? privilegeSet.Split('"', ',') : privilegeSet.Split(' ', '"', ',');
                    foreach (var value in privilegeNames)
                    {
                        // Each name becomes one Privilege. It is added first, and then
                        // InitializePrivilege sets its object, owner and column from the same row.
                        var privilege = new Privilege(value, group, false);
                        ObjectPrivileges.Add(privilege);
                        InitializePrivilege(reader, privilege);
                    }
                }
            }
            while (reader.Read());
        }

        private void ReadSystemPrivileges(IDataReader reader)
        {
            SystemPrivileges.Clear();
            // Every column of the row is tested, not only privilege columns. Any column whose
            // GetChar value is 'Y' goes to AddPrivilege, which keeps only names that map to a
            // privilege.
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (reader.GetChar(i) == 'Y')
                {
                    AddPrivilege(SystemPrivileges, reader.GetName(i).ToLower(), "System");
                }
            }
            // Marked filled even when nothing matched, so an account without global privileges is
            // not read again.
            SystemPrivileges.Filled = true;
        }

        private void DescribeObjectPrivileges(bool force)
        {
            // The collection is cleared first because each Load call appends to it. Routine
            // privileges are loaded only from 50003.
            if (force || !ObjectPrivileges.Filled)
            {
                ObjectPrivileges.Clear();
                ServiceManager.Wait.Start();
                try
                {
                    // Each Load call passes this user as the only criterion, so every query
                    // returns only this account's rows.
                    LoadDatabasePrivileges(ObjectPrivileges, null, default(SchemaType), null);
                    LoadTablePrivileges(ObjectPrivileges, null, default(SchemaType), null);
                    LoadColumnPrivileges(ObjectPrivileges, null, default(SchemaType), null);
                    if (ConnectionSupport.ServerVersionNumber >= 50003)
                    {
                        LoadRoutinePrivileges(ObjectPrivileges, null, default(SchemaType), null);
                    }
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
        }

        private void LoadDatabasePrivileges(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            // The results are handed to InternalCreateSchemaObjects under GroupDatabasePrivileges,
            // the same name that CreateSchemaObjects dispatches on.
            var schemaInfo = GetSchemaInfo(GetDatabasePrivilegesQuery(new object[] { this }), command, asyncOperation);
            InternalCreateSchemaObjects("GroupDatabasePrivileges", schemaInfo, list, asyncOperation, false);
            // Filled is set after each load, so it is already true once the first of the four
            // loads has finished.
            ObjectPrivileges.Filled = true;
        }

        private void CreateDatabasePrivileges(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            var userOrdinal = reader.GetOrdinal("user");
            var hostOrdinal = reader.GetOrdinal("host");
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                {
                    throw new OperationAbortedException();
                }

                var unicode = (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode);
                if (MySqlUserHelper.GetString(reader, userOrdinal, unicode) != this.Name || MySqlUserHelper.GetString(reader, hostOrdinal, unicode) != Host)
                {
                    break;
                }
                // In mysql.db each privilege is its own column, so each column reading 'Y' becomes
                // a Databases privilege. A column that maps to no privilege gives -1 and is
                // skipped.
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    var columnName = reader.GetName(i).ToLower();
                    var c = reader.GetChar(i);
                    if (c == 'Y')
                    {
                        var index = AddPrivilege(ObjectPrivileges, columnName, "Databases");
                        if (index > -1)
                        {
                            InitializePrivilege(reader, ObjectPrivileges[index]);
                        }
                    }
                }
            }
            while (reader.Read());
        }

        private void LoadTablePrivileges(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            var schemaInfo = GetSchemaInfo(GetTablePrivilegesQuery(new object[] { this }), command, asyncOperation);
            InternalCreateSchemaObjects("GroupTablePrivileges", schemaInfo, list, asyncOperation, false);
            ObjectPrivileges.Filled = true;
        }

        private void CreateTablePrivileges(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            // The table_priv column holds the set, and its entries go into the Tables group.
            ReadObjectPrivileges(reader, asyncOperation, "table_priv", "Tables");
        }

        private void LoadColumnPrivileges(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            var schemaInfo = GetSchemaInfo(GetColumnPrivilegesQuery(new object[] { this }), command, asyncOperation);
            InternalCreateSchemaObjects("GroupColumnPrivileges", schemaInfo, list, asyncOperation, false);
            ObjectPrivileges.Filled = true;
        }

        private void CreateColumnPrivileges(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            // The column_priv column holds the set, and its entries go into the TablesColumn
            // group.
            ReadObjectPrivileges(reader, asyncOperation, "column_priv", "TablesColumn");
        }

        private void LoadRoutinePrivileges(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            var schemaInfo = GetSchemaInfo(GetRoutinePrivilegesQuery(new object[] { this }), command, asyncOperation);
            InternalCreateSchemaObjects("GroupRoutinePrivileges", schemaInfo, list, asyncOperation, false);
            ObjectPrivileges.Filled = true;
        }

        private void CreateRoutinePrivileges(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            // The proc_priv column holds the set, and its entries go into the Routines group until
            // InitializePrivilege moves them.
            ReadObjectPrivileges(reader, asyncOperation, "proc_priv", "Routines");
        }

        private int AddPrivilege(PrivilegeCollection privileges, string columnName, string group)
        {
            // Returns -1 when the column name maps to no privilege, or when it maps to Grant in
            // the System group, because the grant option is tracked by WithGrantOptions. Otherwise
            // it returns the index from Add.
            var privilegeName = MySqlSecurity.ColumnNameToPrivilege(columnName);
            return MiscUtils.IsEmpty(privilegeName) || (group == "System" && privilegeName == "Grant") ? -1 : privileges.Add(new Privilege(privilegeName, group, false));
        }

        #endregion

        #region SQL building

        /// <summary>
        /// Builds REVOKE statements for global privileges that the original holds and this object
        /// does not. Example: original Select, Insert, Update and current Select give REVOKE
        /// Insert, Update ON *.* FROM the full name.
        /// </summary>
        private string GetRevokeText(MySqlUser original)
        {
            var stringBuilder = new StringBuilder();
            var revokedCount = 0;
            var revokedPrivileges = "";
            if (SystemPrivileges.Count > 0)
            {
                for (var i = 0; i < original.SystemPrivileges.Count; i++)
                {
                    if (SystemPrivileges.IndexOf(original.SystemPrivileges[i]) == -1)
                    {
                        if (revokedCount > 0)
                        {
                            revokedPrivileges += ", ";
                        }
                        revokedPrivileges += original.SystemPrivileges[i].Name;
                        revokedCount++;
                    }
                }
            }
            else if (original.SystemPrivileges.Count != 0)
            {
                // When this user has no system privileges left and the original had some, a single
                // ALL PRIVILEGES revoke replaces the list.
                revokedPrivileges += "All PRIVILEGES";
            }
            if (revokedPrivileges != "")
            {
                stringBuilder.Append("REVOKE " + revokedPrivileges);
                // Uses this object's FullName, so after a rename in BuildUserText the revoke
                // targets the new name.
                stringBuilder.Append("\r\nON *.* FROM " + FullName + ";" + Environment.NewLine);
            }
            // The grant option is revoked separately, and only when it was held before and is now
            // removed.
            if (original.WithGrantOptions && !WithGrantOptions)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(Environment.NewLine);
                }
                stringBuilder.Append("REVOKE GRANT OPTION ON *.* FROM " + FullName + ";" + Environment.NewLine);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds create text (create true, original null) or alter text (create false, original
        /// required). Output order is: rename, then revokes or CREATE USER, one global GRANT, SET
        /// PASSWORD, object-level statements, and FLUSH PRIVILEGES when anything was written.
        /// </summary>
        private string BuildUserText(bool create, MySqlUser original)
        {
            var stringBuilder = new StringBuilder();
            var fullName = FullName;
            if (!create)
            {
                // The rename comes first so later statements, all built with fullName, apply to
                // the new account name. It needs 50002 or later; below that, a name change
                // produces no RENAME.
                if (ConnectionSupport.ServerVersionNumber >= 50002 && fullName != original.FullName)
                {
                    stringBuilder.Append("RENAME USER " + original.FullName + " TO " + fullName + ";").Append(Environment.NewLine);
                }
                stringBuilder.Append(GetRevokeText(original));
            }
            // Below 50002 no CREATE USER is written, so the GRANT that follows is the first
            // statement naming the account.
            if (create && ConnectionSupport.ServerVersionNumber >= 50002)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(Environment.NewLine);
                }
                stringBuilder.Append("CREATE USER " + fullName + ";" + Environment.NewLine);
            }

            var sb = new StringBuilder();

            var grantedPrivileges = string.Empty;

            Boolean usageFilled = false;
            // Choosing the global list: no privileges gives Usage and sets usageFilled; an alter
            // with unchanged privileges gives an empty list; a count different from the server's
            // SystemPrivileges list gives the names; an equal count gives ALL PRIVILEGES.
            if (SystemPrivileges.Count == 0)
            {
                grantedPrivileges = "Usage";
                usageFilled = true;
            }
            else if (!create && SystemPrivileges.Equals(original.SystemPrivileges))
            {
                grantedPrivileges = string.Empty;
            }
            else if (SystemPrivileges.Count != ((IList)ConnectionSupport.GetProperty("SystemPrivileges")).Count)
            {
                // Example: this user holds Select, Insert and Update and the original held Select,
                // so alter lists Insert, Update while create lists all three. Removed names were
                // already revoked by GetRevokeText.
                for (var i = 0; i < SystemPrivileges.Count; i++)
                {
                    var name = SystemPrivileges[i].Name;
                    if (create || original.SystemPrivileges.IndexOf(name) == -1)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        sb.Append(name);
                    }
                }

                grantedPrivileges = sb.ToString();
            }
            else
            {
                // A count equal to the server's list is treated as holding every privilege.
                grantedPrivileges = "ALL PRIVILEGES";
            }

            var requireClause = string.Empty;
            sb.Length = 0;
            // The REQUIRE clause is built only from 40000, and on alter only when one of the four
            // authentication fields changed.
            if (ConnectionSupport.ServerVersionNumber >= 40000)
            {
                if (create || Authentication != original.Authentication || X509Subject != original.X509Subject || X509Issuer != original.X509Issuer || SslCipher != original.SslCipher)
                {
                    switch (Authentication)
                    {
                        case Authentications.NotIdentified:
                            if (!create)
                            {
                                // NONE is written only on alter, to clear an earlier requirement.
                                // A new account without a requirement gets no clause at all.
                                sb.Append(" NONE");
                            }
                            break;
                        case Authentications.SSL:
                            sb.Append(" SSL");
                            break;
                        case Authentications.X509:
                            sb.Append(" X509");
                            break;
                        case Authentications.Specified:
                            // Example: subject S and cipher C with no issuer give SUBJECT 'S',
                            // then AND CIPHER 'C', each on its own tabbed line. The first part
                            // present opens the line, and later parts add AND.
                            if (X509Subject != string.Empty)
                            {
                                sb.Append("\r\n\tSUBJECT '" + MySqlNameConverter.Instance.DoubleStringQuote(X509Subject) + "'");
                            }
                            if (X509Issuer != string.Empty)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append("\r\n\tAND ");
                                }
                                else
                                {
                                    sb.Append("\r\n\t");
                                }
                                sb.Append("ISSUER '" + MySqlNameConverter.Instance.DoubleStringQuote(X509Issuer) + "'");
                            }
                            if (SslCipher != string.Empty)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append("\r\n\tAND ");
                                }
                                else
                                {
                                    sb.Append("\r\n\t");
                                }
                                sb.Append("CIPHER '" + MySqlNameConverter.Instance.DoubleStringQuote(SslCipher) + "'");
                            }
                            break;
                    }
                }
            }
            if (sb.Length > 0)
            {
                // REQUIRE is prefixed only when at least one part was written, so an empty clause
                // leaves no keyword behind.
                sb.Insert(0, Environment.NewLine + "REQUIRE");
            }
            requireClause = sb.ToString();
            var withClause = string.Empty;
            sb.Length = 0;
            // GRANT OPTION goes into WITH on create when set, or on alter only when newly granted.
            // Its removal is handled by GetRevokeText.
            if ((create && WithGrantOptions) || (!create && WithGrantOptions && !original.WithGrantOptions))
            {
                sb.Append(" GRANT OPTION");
            }
            if (ConnectionSupport.ServerVersionNumber >= 40002)
            {
                // On create only positive limits are written. On alter any changed value is
                // written, so lowering MaxQueries from 100 to 0 emits MAX_QUERIES_PER_HOUR 0.
                if ((create && MaxQueries > 0L) || (!create && MaxQueries != original.MaxQueries))
                {
                    sb.Append("\r\n\tMAX_QUERIES_PER_HOUR " + MaxQueries);
                }
                if ((create && MaxUpdates > 0L) || (!create && MaxUpdates != original.MaxUpdates))
                {
                    sb.Append("\r\n\tMAX_UPDATES_PER_HOUR " + MaxUpdates);
                }
                if ((create && MaxConnections > 0L) || (!create && MaxConnections != original.MaxConnections))
                {
                    sb.Append("\r\n\tMAX_CONNECTIONS_PER_HOUR " + MaxConnections);
                }
                if (ConnectionSupport.ServerVersionNumber >= 50003)
                {
                    if ((create && MaxUserConnections > 0L) || (!create && MaxUserConnections != original.MaxUserConnections))
                    {
                        sb.Append("\r\n\tMAX_USER_CONNECTIONS " + MaxUserConnections);
                    }
                }
            }
            if (sb.Length > 0)
            {
                sb.Insert(0, Environment.NewLine + "WITH");
            }
            withClause = sb.ToString();

            // A GRANT that carries REQUIRE or WITH needs a privilege list, so an empty list
            // becomes Usage, which grants no privileges.
            if (requireClause != string.Empty || withClause != string.Empty)
            {
                if (grantedPrivileges == string.Empty)
                {
                    grantedPrivileges = "Usage";
                }
                stringBuilder.Append(string.Format("GRANT {0}\r\nON {1} TO {2} {3};", grantedPrivileges, "*.*", fullName, (requireClause + withClause))).Append(Environment.NewLine);
            }
            else if (create || (grantedPrivileges != string.Empty && !usageFilled))
            {
                // Without clauses, a GRANT is written on create, or on alter when there are new
                // privileges to list. The Usage fallback for an account with no privileges is not
                // written on alter.
                stringBuilder.Append(string.Format("GRANT {0}\r\nON {1} TO {2};", grantedPrivileges, "*.*", fullName)).Append(Environment.NewLine);
            }

            // The password is written on create or when it changed. A null password is written as
            // an empty string inside PASSWORD().
            if (create || Password != original.Password)
            {
                stringBuilder.Append("SET PASSWORD FOR ");
                stringBuilder.Append(fullName);
                stringBuilder.Append(" = PASSWORD('" + MySqlNameConverter.Instance.DoubleStringQuote(Password ?? string.Empty) + "');" + Environment.NewLine);
            }

            if (create)
            {
                // From 50000, object privileges are granted through RevokeOrGrantPrivilege, then
                // SaveSecurityObjectPrivileges is called with the Routines, Functions and
                // Procedures group names. Older servers use SaveSecurityObjectPrivileges alone.
                if (ConnectionSupport.ServerVersionNumber >= 50000)
                {
                    MySqlUserHelper.RevokeOrGrantPrivilege(stringBuilder, this, true, ObjectPrivileges, null);
                    var stringCollection = new StringCollection();
                    stringCollection.Add("Routines");
                    stringCollection.Add("Functions");
                    stringCollection.Add("Procedures");
                    MySqlUserHelper.SaveSecurityObjectPrivileges(stringBuilder, this, ObjectPrivileges, null, stringCollection);
                }
                else
                {
                    MySqlUserHelper.SaveSecurityObjectPrivileges(stringBuilder, this, ObjectPrivileges, null);
                }
            }
            else if (ObjectPrivileges.Filled)
            {
                // On alter, object privileges are written only when this object's were loaded.
                // Revokes come before grants, and both are compared against the original's
                // collection.
                if (ConnectionSupport.ServerVersionNumber >= 50000)
                {
                    MySqlUserHelper.RevokeOrGrantPrivilege(stringBuilder, this, false, ObjectPrivileges, original.ObjectPrivileges);
                    MySqlUserHelper.RevokeOrGrantPrivilege(stringBuilder, this, true, ObjectPrivileges, original.ObjectPrivileges);
                    var stringCollection2 = new StringCollection();
                    stringCollection2.Add("Routines");
                    stringCollection2.Add("Functions");
                    stringCollection2.Add("Procedures");
                    MySqlUserHelper.SaveSecurityObjectPrivileges(stringBuilder, this, ObjectPrivileges, original.ObjectPrivileges, stringCollection2);
                }
                else
                {
                    MySqlUserHelper.SaveSecurityObjectPrivileges(stringBuilder, this, ObjectPrivileges, original.ObjectPrivileges);
                }
            }
            if (stringBuilder.Length > 0)
            {
                // FLUSH PRIVILEGES is appended only when some statement was written, so an alter
                // with no changes returns an empty string.
                stringBuilder.Append("FLUSH PRIVILEGES;");
            }
            return stringBuilder.ToString();
        }
        #endregion

        public override int CompareTo(object obj)
        {
            // Orders by Name, then by Host, using string.Compare, which is culture-sensitive. obj
            // must be a MySqlUser.
            var right = (MySqlUser)obj;
            var result = string.Compare(Name, right.Name);
            if (result == 0)
            {
                return string.Compare(Host, right.Host);
            }
            return result;
        }
    }
}
