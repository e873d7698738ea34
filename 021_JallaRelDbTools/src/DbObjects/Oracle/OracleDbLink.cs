/*
 * Models an Oracle database link. It reads the link's definition from a metadata row whose column
 * names depend on whether the session logged on as SYSDBA, and rebuilds CREATE and DROP DATABASE
 * LINK text from the link type, credentials and service string. DoDescribe chooses one of three
 * lookup queries based on the logon mode and schema, then hands the row to InitializeFromReader;
 * isDescribed prevents repeat queries unless forced. IsValid runs a remote query against dual
 * through the link and reports whether it answered, rethrowing only errors the connection treats
 * as fatal.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using SchemaType = JallaRel.DbTools.SchemaType;
    using System.Text;
    using JallaRel.DbTools;
    using JallaRel.DbTools.Oracle;
    using JallaRel.DbTools.Utils;
    using JallaRel.Oracle;

    public class OracleDbLink : DbObject, IOracleObject
    {
        private DateTime created;
        private DateTime modified;
        private bool isPublic = false;
        private bool isShared = false;
        /// <summary>
        /// Decides the CONNECT TO clause in GetDdlText: none for Connected_user, CURRENT_USER for
        /// Current_user, and user plus password for Fixed_user.
        /// </summary>
        private DbLinkType linkType;
        private string fixedUserName = null;
        /// <summary>
        /// Starts as an empty string rather than null; GetDdlText replaces an empty password with a
        /// placeholder.
        /// </summary>
        private string fixedUserPassword = string.Empty;
        /// <summary>
        /// Filled only under a SYSDBA logon, and only when the link is shared.
        /// </summary>
        private string sharedUserName = null;
        private string sharedUserPassword = null;
        private string serviceName = null;
        private bool isDescribed = false;
        private string status = "VALID";

        /// <summary>
        /// A new link defaults to Connected_user, so its DDL has no CONNECT TO clause until the
        /// type is changed.
        /// </summary>
        public OracleDbLink(string name, string schema, IDataConnectionSupport connectionSupport)
        : base(name, schema, connectionSupport)
        {
            this.ObjectType = "Database Link";
            this.LinkType = DbLinkType.Connected_user;
        }

        public OracleDbLink(IDataReader reader, IDataConnectionSupport connectionSupport)
        : this("", "", connectionSupport)
        {
            this.InitializeFromReader(reader);
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public DbLinkType LinkType
        {
            get
            {
                return this.linkType;
            }

            set
            {
                this.linkType = value;
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string ServiceName
        {
            get
            {
                return this.serviceName;
            }

            set
            {
                this.serviceName = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public DateTime Created
        {
            get
            {
                return this.created;
            }

            set
            {
                this.created = value;
            }
        }

        [Browsable(false)]
        public DateTime Modified
        {
            get
            {
                return this.modified;
            }

            set
            {
                this.modified = value;
            }
        }

        [Browsable(false)]
        public long ObjectId
        {
            get
            {
                // A constant -1; no object id is tracked for links.
                return -1;
            }
        }

        [Browsable(false)]
        public string Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }

        [Browsable(false)]
        public bool Public
        {
            get
            {
                // Set from the owner being "PUBLIC" when read. It controls the PUBLIC keyword in
                // both DDL texts and the schema used by DoDescribe.
                return this.isPublic;
            }

            set
            {
                this.isPublic = value;
            }
        }

        [Browsable(false)]
        public bool Shared
        {
            get
            {
                return this.isShared;
            }

            set
            {
                this.isShared = value;
            }
        }

        [Browsable(false)]
        public string FixedUserName
        {
            get
            {
                return this.fixedUserName;
            }

            set
            {
                this.fixedUserName = value;
            }
        }

        [Browsable(false)]
        public string FixedUserPassword
        {
            get
            {
                return this.fixedUserPassword;
            }

            set
            {
                this.fixedUserPassword = value;
            }
        }

        [Browsable(false)]
        public string SharedUserName
        {
            get
            {
                return this.sharedUserName;
            }

            set
            {
                this.sharedUserName = value;
            }
        }

        [Browsable(false)]
        public string SharedUserPassword
        {
            get
            {
                return this.sharedUserPassword;
            }

            set
            {
                this.sharedUserPassword = value;
            }
        }

        public override string GetPath(SchemaType schemaType)
        {
            string name;
            if (schemaType == SchemaType.CustomUser)
            {
                name = this.Owner + "." + this.Name;
            }
            else
            {
                name = this.Name;
            }
            return string.Format("{1}{0}{2}{0}{3}", '\u0001', this.Owner, GlossaryRes.DbLinks, name);
        }

        //Oracle的DBLINK的查询比较糟糕，很可能出错，因此这里判断DBLINK是否有可能从当前数据库链过去。
        public bool IsValid()
        {
            IDataReader reader = null;
            try
            {
                //这里将public数据库也公开给了这个数据库链，其实是不对的，这里只是利用它Oracle存储的一个任意对象的方法
                string sql = string.Format("SELECT COUNT(*) FROM \"PUBLIC\".dual@{0}", Name);
                // The link name is appended after @ exactly as stored, without validation or
                // quoting.
                reader = QueryHelper.ExecuteReader(this.ConnectionSupport, sql);
                // True when the remote query returns a row, meaning the link resolved and
                // connected.
                return reader.Read();
            }
            catch (Exception oEx)
            {
                //需要特判出登录名或密码不正确的错误
                if (this.ConnectionSupport.IsFatalError(oEx))
                {
                    // Fatal errors, such as a wrong login name or password, are wrapped and
                    // rethrown instead of being reported as an unreachable link.
                    throw new DbToolsException(oEx.Message, oEx);
                }
                else
                {
                    // Any other failure counts as the link being unusable, and no exception
                    // reaches the caller.
                    return false;
                }
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            // The logon mode chooses the dictionary column names: NAME, USERID and CTIME under
            // SYSDBA, otherwise DB_LINK, USERNAME and CREATED. The owner is always column 0 and
            // the service is always HOST.
            bool isSysdbaLogon = (OracleConnectMode)this.ConnectionSupport.GetProperty("ConnectMode") == OracleConnectMode.SysDba;
            base.InitializeFromReader(reader);
            string userType = null;
            this.Owner = reader.GetString(0);
            this.Public = this.Owner == "PUBLIC";
            this.Name = reader.GetString(reader.GetOrdinal(isSysdbaLogon ? "NAME" : "DB_LINK"));
            int userOrdinal = reader.GetOrdinal(isSysdbaLogon ? "USERID" : "USERNAME");
            userType = reader.IsDBNull(userOrdinal) ? string.Empty : reader.GetString(userOrdinal);
            // A DBNull user is mapped to the empty string first, so it lands on Connected_user.
            // "CURRENT_USER" gives Current_user, and any other value, for example APP, gives
            // Fixed_user with APP as the user name.
            switch (userType)
            {
                case "CURRENT_USER":
                    this.linkType = DbLinkType.Current_user;
                    break;
                case "":
                    this.linkType = DbLinkType.Connected_user;
                    break;
                default:
                    this.linkType = DbLinkType.Fixed_user;
                    this.fixedUserName = userType;
                    break;
            }
            this.serviceName = reader.GetString(reader.GetOrdinal("HOST"));

            object dateValue = reader.GetValue(reader.GetOrdinal(isSysdbaLogon ? "CTIME" : "CREATED"));
            this.Created = (DateTime)dateValue;
            // GetIndex returns -1 when the row has no PASSWORD column, in which case the password
            // keeps its earlier value. The password is read only for fixed-user links.
            int iOrdinal = OracleColumn.GetIndex(reader, "PASSWORD");
            if (this.linkType == DbLinkType.Fixed_user && iOrdinal != -1)
            {
                this.fixedUserPassword = reader.GetString(iOrdinal);
            }

            // FLAG, AUTHUSR and AUTHPWD are looked for only under a SYSDBA logon, and each is
            // skipped when missing.
            if (isSysdbaLogon)
            {
                iOrdinal = OracleColumn.GetIndex(reader, "FLAG");
                if (iOrdinal != -1)
                {
                    this.isShared = (bool)reader.GetBoolean(iOrdinal);
                }

                //只有当DBLINK为 SHARED 时才总共存储以下两个共享灵活数据链属性
                if (this.Shared)
                {
                    iOrdinal = OracleColumn.GetIndex(reader, "AUTHUSR");
                    if (iOrdinal != -1)
                    {
                        this.sharedUserName = reader.GetString(iOrdinal);
                    }

                    iOrdinal = OracleColumn.GetIndex(reader, "AUTHPWD");
                    if (iOrdinal != -1)
                    {
                        this.sharedUserPassword = reader.GetString(iOrdinal);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new link with the same name, owner and connection, then copies the rest
        /// through CopyTo.
        /// </summary>
        public override object Clone()
        {
            OracleDbLink vLink = new OracleDbLink(Name, Owner, this.ConnectionSupport);
            CopyTo(vLink);
            return vLink;
        }

        /// <summary>
        /// Copies every field directly, bypassing the property setters.
        /// </summary>
        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);
            OracleDbLink vLink = (OracleDbLink)o;
            vLink.created = Created;
            vLink.modified = Modified;
            vLink.status = this.status;
            vLink.isDescribed = isDescribed;
            vLink.Status = "VALID";
            vLink.isPublic = this.isPublic;
            vLink.isShared = this.isShared;
            vLink.linkType = this.linkType;
            vLink.fixedUserName = this.fixedUserName;
            vLink.fixedUserPassword = this.fixedUserPassword;
            vLink.sharedUserName = this.sharedUserName;
            vLink.sharedUserPassword = this.sharedUserPassword;
            vLink.serviceName = this.serviceName;
        }

        /// <summary>
        /// Besides base equality, two links must match on creation time, owner, fixed-user password
        /// and the shared flag.
        /// </summary>
        public override bool Equals(object obj)
        {
            OracleDbLink vLink = obj as OracleDbLink;
            if (base.Equals(obj))
            {
                if (Created.Equals(vLink.Created) && Owner.Equals(vLink.Owner) && this.fixedUserPassword.Equals(vLink.fixedUserPassword))
                {
                    return Shared.Equals(vLink.Shared);
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Adds PUBLIC for public links and uses the validated bare name, never schema-qualified;
        /// the options are not consulted.
        /// </summary>
        public override string GetDropText(IOptionGroup options)
        {
            return string.Format("DROP {0}DATABASE LINK {1};", this.Public ? "PUBLIC " : "",
                OracleNameConverter.Instance.Validate(Name, ValidateOptions.None));
        }

        /// <summary>
        /// For a fixed-user link L to user APP with service orcl, this builds "CREATE DATABASE LINK
        /// L", a new line, "CONNECT TO APP IDENTIFIED BY pw USING 'orcl';". Names and the password
        /// pass through Validate, and shared links get an AUTHENTICATED BY clause.
        /// </summary>
        public override string GetDdlText(IOptionGroup options)
        {
            StringBuilder text = new StringBuilder(256);
            text.Append("CREATE");
            if (this.Shared)
            {
                text.Append(" SHARED ");
            }
            if (this.Public)
            {
                text.Append(" PUBLIC ");
            }
            text.AppendFormat(" DATABASE LINK {0}", OracleNameConverter.Instance.Validate(Name, ValidateOptions.None));

            // The CONNECT TO line is written only for Current_user and Fixed_user; a
            // connected-user link relies on the caller's own login.
            if (this.linkType != DbLinkType.Connected_user)
            {
                text.Append(Environment.NewLine + "CONNECT TO");
            }

            if (this.linkType == DbLinkType.Current_user)
            {
                text.Append(" CURRENT_USER");
            }
            else if (this.linkType == DbLinkType.Fixed_user)
            {
                text.AppendFormat(" {0} IDENTIFIED BY {1}", OracleNameConverter.Instance.Validate(this.fixedUserName, ValidateOptions.None),
                    OracleNameConverter.Instance.Validate(this.fixedUserPassword == string.Empty ? ConfigRes.UnknownPassword : this.fixedUserPassword, ValidateOptions.None));
            }

            if (this.Shared)
            {
                text.AppendFormat(" AUTHENTICATED BY {0} IDENTIFIED BY {1}", OracleNameConverter.Instance.Validate(this.sharedUserName, ValidateOptions.None),
                    OracleNameConverter.Instance.Validate(this.sharedUserPassword, ValidateOptions.None));
            }

            // A null or empty service string leaves out the USING clause.
            if (this.serviceName != null && this.serviceName != string.Empty)
            {
                text.AppendFormat(" USING '{0}'", this.serviceName);
            }

            return text.Append(";").ToString();
        }

        /// <summary>
        /// Looks up the link by owner and upper-cased name, unless it is already described and
        /// force is false. A public link is looked up under the PUBLIC schema.
        /// </summary>
        protected override void DoDescribe(bool force)
        {
            if (!force && this.isDescribed)
            {
                return;
            }

            ServiceManager.Wait.Start();
            try
            {
                IDataReader reader = null;
                bool forSysdbaLogon = (OracleConnectMode)this.ConnectionSupport.GetProperty("ConnectMode") ==
                    OracleConnectMode.SysDba;
                string schema = this.Public ? "PUBLIC" : this.Owner;

                string sql;
                bool noCompatibility = true;
                // A SYSDBA logon uses the DBA query. A CurrentUser schema view of a non-public
                // link uses the current-user query. Every other case uses the general query.
                if (forSysdbaLogon)
                {
                    sql = OracleMetaDataSql.GetDbLinksByNameDba;
                }
                else if (this.SchemaType == SchemaType.CurrentUser && schema != "PUBLIC")
                {
                    //从非数据库实例类型连接到一个实例的话只能取出当前用户的DbLink
                    sql = OracleMetaDataSql.GetDbLinksCurrentUserByName;
                    noCompatibility = false; // 这个SQL不用使用2倍的引号作界定符，修改该属性为false
                }
                else
                {
                    sql = OracleMetaDataSql.GetDbLinksByName;
                }

                if (noCompatibility)
                {
                    schema = OracleNameConverter.Instance.DoubleStringQuote(schema);
                }
                // The first placeholder takes the schema and the second takes the name. The name
                // is upper-cased because the dictionary stores unquoted link names in upper case.
                sql = string.Format(sql, schema, OracleNameConverter.Instance.DoubleStringQuote(Name.ToUpper()));

                try
                {
                    reader = QueryHelper.ExecuteReader(this.ConnectionSupport, sql);
                    if (reader != null && reader.Read())
                    {
                        this.InitializeFromReader(reader);
                    }
                    else
                    {
                        // No row means the link does not exist under that schema, so callers get
                        // NotExistedException.
                        throw new NotExistedException(Name);
                    }

                    this.ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Lazyload);
                    this.isDescribed = true;
                }
                finally
                {
                    // The inner finally closes the reader even when the lookup throws; the outer
                    // finally then stops the wait indicator.
                    if (reader != null && !reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }
    }
}
