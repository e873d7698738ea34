/*
 * Models an Oracle database user. It reads the user's attributes from DBA_USERS and its system,
 * role and object privileges and tablespace quotas from the dba_* views, and it builds CREATE,
 * ALTER and DROP USER scripts. Each data group is loaded lazily: a doDescribe method returns early
 * when the group's Filled flag (or generalFilled) is already set, unless forced, and ResetDescribe
 * clears every flag. List groups get a reader from GetSchemaInfo and pass it to the base
 * InternalCreateSchemaObjects under the same group names that CreateSchemaObjects maps to the load
 * methods. doGetText compares this user with an original OracleUser so that it emits only changed
 * clauses, then adds privilege grants through OraclePrivilegeGroup helpers.
 */
using System;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Security;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.Oracle
{
    /// <summary>
    /// Authentication and RolePrivileges are stored in the OraclePrivilegeGroup held by
    /// PrivilegeGroup. The remaining user attributes are kept in the fields below.
    /// </summary>
    public class OracleUser : DbUser, IOraclePrivilegeGroup
    {
        #region private fields
        /// <summary>
        /// Together with _accountLocked, this is the source for the AccountStatus getter, which
        /// rebuilds the status text from these two flags on every read.
        /// </summary>
        private bool _passwordExpired;
        private bool _accountLocked;
        /// <summary>
        /// Holds only the last status text that was assigned or computed. The getter overwrites it
        /// on each call, so the flags are what really determine the status.
        /// </summary>
        private string _accountStatus = String.Empty;
        private string _profile = String.Empty;
        private string _defaultTablespace = String.Empty;
        private string _temporaryTablespace = String.Empty;
        private string _externalName = String.Empty;
        private string _created = String.Empty;
        /// <summary>
        /// Starts empty. It is filled by loadTablespaceQuotas or by copying, and its Filled flag
        /// decides whether ALTER text includes quota changes.
        /// </summary>
        private TablespaceQuotaList _tablespaceQuota = new TablespaceQuotaList();
        /// <summary>
        /// Receives the raw password column from DBA_USERS through setPassword. It is written out
        /// only in an IDENTIFIED BY VALUES clause when IncludeEncryptedPassword is set.
        /// </summary>
        private string _encryptedPassword = String.Empty;
        #endregion

        #region public constructors
        public OracleUser(string name, IDataConnectionSupport connectionSupport) : base(name, connectionSupport)
        {
            // Both constructors create the privilege group first, because the Authentication and
            // RolePrivileges properties cast PrivilegeGroup to OraclePrivilegeGroup.
            PrivilegeGroup = new OraclePrivilegeGroup(String.Empty, connectionSupport);
        }

        /// <summary>
        /// The base gets an empty name, and InitializeFromReader sets Name afterwards from the
        /// username column.
        /// </summary>
        public OracleUser(IDataReader reader, IDataConnectionSupport connectionSupport) : base(String.Empty, connectionSupport)
        {
            // Must run before InitializeFromReader: setPassword assigns Authentication, which is
            // stored inside this privilege group.
            PrivilegeGroup = new OraclePrivilegeGroup(String.Empty, connectionSupport);
            InitializeFromReader(reader);
        }
        #endregion

        #region public properties
        [Browsable(false)]
        public PrivilegeCollection RolePrivileges
        {
            get { return ((OraclePrivilegeGroup)PrivilegeGroup).RolePrivileges; }
        }

        [ReadOnly(true)]
        public Authentications Authentication
        {
            get { return ((OraclePrivilegeGroup)PrivilegeGroup).Authentication; }
            set { ((OraclePrivilegeGroup)PrivilegeGroup).Authentication = value; }
        }

        [ReadOnly(true)]
        public bool PasswordExpired
        {
            get { return _passwordExpired; }
            set { _passwordExpired = value; }
        }

        [ReadOnly(true)]
        public bool AccountLocked
        {
            get { return _accountLocked; }
            set { _accountLocked = value; }
        }

        [Browsable(false)]
        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }

        [ReadOnly(true)]
        public string AccountStatus
        {
            get
            {
                // The static builder is shared by every instance. Resetting its length clears text
                // left over from any previous call.
                sb.Length = 0;
                // Worked example: expired and locked gives "EXPIRED & LOCKED", only locked gives
                // "LOCKED", and neither flag gives "OPEN".
                if(_passwordExpired)
                {
                    sb.Append("EXPIRED");
                }
                if(_accountLocked)
                {
                    if(sb.Length > 0)
                    {
                        sb.Append(" & ");
                    }
                    sb.Append("LOCKED");
                }
                if(sb.Length == 0)
                {
                    sb.Append("OPEN");
                }

                _accountStatus = sb.ToString();
                return _accountStatus;
            }
            set
            {
                _accountStatus = value;
                // Sets the flags by substring search, so any text containing "EXPIRED" or "LOCKED"
                // (for example "EXPIRED & LOCKED") turns on the matching flag. The search is
                // case-sensitive.
                _passwordExpired = (_accountStatus.IndexOf("EXPIRED") == -1) ? false : true;
                _accountLocked = (_accountStatus.IndexOf("LOCKED") == -1) ? false : true;
            }
        }

        [ReadOnly(true)]
        public string Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        [ReadOnly(true)]
        public string DefaultTablespace
        {
            get { return _defaultTablespace; }
            set { _defaultTablespace = value; }
        }

        [ReadOnly(true)]
        public string TemporaryTablespace
        {
            get { return _temporaryTablespace; }
            set { _temporaryTablespace = value; }
        }

        [ReadOnly(true)]
        public string ExternalName
        {
            get { return _externalName; }
            set { _externalName = value; }
        }

        [Browsable(false)]
        public TablespaceQuotaList TablespaceQuotas
        {
            get { return _tablespaceQuota; }
        }

        [ReadOnly(true)]
        public string Created
        {
            get { return _created; }
            set { _created = value; }
        }

        [Browsable(false)]
        public bool IsPublic
        {
            // The comparison ignores case, so "public" and "Public" also count as the PUBLIC user.
            // Describe and object-state checks skip the DBA_USERS query for this user.
            get { return (String.Compare("PUBLIC", Name, true) == 0) ? true : false; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Obtains the path of the current object. This method is overloaded in all DbObject children.
        /// </summary>
        public override string GetPath(SchemaType schemaType)
        {
            // Joins the localized Users label and the user name with the U+0001 character between
            // them. schemaType is ignored.
            return String.Format("{1}{0}{2}", '\u0001', GlossaryRes.Users, Name);
        }

        public override string[] GetSchemaInfoGroups()
        {
            // Returns the shared static array itself, not a copy.
            return _infoGroups;
        }

        public static void QuotaToParameters(decimal quota, out QuotaUnits quotaUnit, out QuotaValue quotaValue, out decimal quotaResult)
        {
            // -1 means an unlimited quota and 0 means no quota. In both cases the unit is Bytes
            // and quotaResult keeps the input value.
            if(quota == -1)
            {
                quotaValue = QuotaValue.Unlimited;
                quotaUnit = QuotaUnits.Bytes;
                quotaResult = quota;
                return;
            }
            if(quota == 0)
            {
                quotaValue = QuotaValue.None;
                quotaUnit = QuotaUnits.Bytes;
                quotaResult = quota;
                return;
            }

            quotaValue = QuotaValue.Value;
            // This is decimal division, so fractions are kept. For example, 1536 bytes gives 1.5.
            decimal quotakb = quota / 1024;
            // If the kilobyte value is not a whole multiple of 1024, kilobytes are used. Examples:
            // 3072 gives 3 K, 1536 gives 1.5 K, and 1024 gives 1 K (since 1 % 1024 is 1).
            if(quotakb % 1024 > 0)
            {
                quotaUnit = QuotaUnits.K;
                quotaResult = quotakb;
                return;
            }
            // Reached only when the kilobyte count is a multiple of 1024. For example, 2097152
            // bytes gives 2048 KB, which is a remainder of 0, so the result is 2 M. Negative
            // values other than -1 also end up here because their remainder is not positive.
            decimal quotamb = quota / 1048576;
            quotaUnit = QuotaUnits.M;
            quotaResult = quotamb;
        }

        /// <summary>
        /// Copies the current DataBase Object contents to another DataBase Object. Especific groups can be given to be copied.
        /// </summary>
        /// <param name="dbobject">Destination Database Object</param>
        /// <param name="data">Grup names</param>
        public override void PartialCopyTo(DbObject dbobject, params string[] data)
        {
            // Any known group name requires the destination to be an OracleUser. Otherwise user is
            // null and the first matching case dereferences it.
            OracleUser user = dbobject as OracleUser;

            // Group names that are not recognized, and duplicates, are harmless. Each list group
            // is cleared before copying, so repeating a group just copies it again.
            foreach(string groupName in data)
            {
                switch(groupName)
                {
                    case "General":
                        CopyToGeneral(user);
                        break;
                    case "PageRolePrivileges":
                        user.RolePrivileges.Clear();
                        RolePrivileges.CopyTo(user.RolePrivileges);
                        break;
                    case "PageSystemPrivileges":
                        user.SystemPrivileges.Clear();
                        SystemPrivileges.CopyTo(user.SystemPrivileges);
                        break;
                    case "ObjectPrivileges":
                        user.ObjectPrivileges.Clear();
                        ObjectPrivileges.CopyTo(user.ObjectPrivileges);
                        break;
                    case "PageTablespaceQuota":
                        user.TablespaceQuotas.Clear();
                        TablespaceQuotas.CopyTo(user.TablespaceQuotas);
                        break;
                    default:
                        break;
                }
            }
        }

		public override object Clone()
		{
			// The clone starts with only the name and connection support. CopyTo then fills the
			// rest.
			OracleUser result = new OracleUser(Name, this.ConnectionSupport);
            CopyTo(result);
			return result;
		}

		public override void CopyTo(DbObject o)
		{
			// The base copy runs first. After it, this method adds only the tablespace quotas.
			base.CopyTo(o);
			OracleUser user = (OracleUser)o;
            TablespaceQuotas.CopyTo(user.TablespaceQuotas);
        }

		public override bool Equals(object obj)
		{
			// The OracleUser-specific fields are compared only when the base comparison has
			// already succeeded.
			bool result = base.Equals(obj);
			if(result)
			{
				OracleUser u = (OracleUser)obj;
				// Compares AccountStatus through its getter, which derives it from the two flags,
				// so any status strings that produce the same flags compare equal.
				result = AccountStatus.Equals(u.AccountStatus) &&
					Profile.Equals(u.Profile) &&
					DefaultTablespace.Equals(u.DefaultTablespace) &&
					TemporaryTablespace.Equals(u.TemporaryTablespace) &&
					ExternalName.Equals(u.ExternalName) &&
					Created.Equals(u.Created) &&
					TablespaceQuotas.Equals(u.TablespaceQuotas) &&
					PrivilegeGroup.Equals(u.PrivilegeGroup);
			}
			return result;
		}

		public override int GetHashCode()
		{
			// The hash comes only from the base. Objects that are equal here have also passed
			// base.Equals.
			return base.GetHashCode();
		}

        /// <summary>
        /// Fuerza a que la informaci髇 del objeto se vuelva a recargar, para que est閑 sincronizada con la que realmente se encuentra en el servidor.
        /// </summary>
        public void ResetDescribe()
        {
            // Clears every loaded flag so that the next describe call reloads all five groups from
            // the server. doDescribeGeneral calls this when forced, and GetObjectState calls it
            // when the user is not found.
            generalFilled = false;
            SystemPrivileges.Filled = false;
            RolePrivileges.Filled = false;
            ObjectPrivileges.Filled = false;
            TablespaceQuotas.Filled = false;
        }

        public override void DescribeAs(IDbObject dbObject)
        {
            OracleUser user = (OracleUser)dbObject;
            // The flags are read from the argument, but the forced reloads run on this object.
            // Only the groups already loaded on the other user are refreshed here.
            if(user.generalFilled)
            {
                doDescribeGeneral(true);
            }
            if(user.SystemPrivileges.Filled)
            {
                doDescribeSystemPrivileges(true);
            }
            if(user.RolePrivileges.Filled)
            {
                doDescribeRolePrivileges(true);
            }
            if(user.ObjectPrivileges.Filled)
            {
                doDescribeObjectPrivileges(true);
            }
            if(user.TablespaceQuotas.Filled)
            {
                doDescribeTablespaceQuotas(true);
            }
        }

        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
            // Returns an empty string when originalObject is not an OracleUser. See doGetText.
            return doGetText(false, originalObject, options);
        }

        public override string GetDdlText(IOptionGroup options)
		{
            // A null original marks the create path. In that path every attribute is treated as
            // changed.
            return doGetText(true, null, options);
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            // The reader must be positioned on a row and must contain every column read below. The
            // two query variants in doDescribeGeneral provide exactly these columns.
            base.InitializeFromReader(reader);
            Name = reader.GetString(reader.GetOrdinal("username"));
            // The password column also decides Authentication. See setPassword.
            setPassword(reader.GetString(reader.GetOrdinal("password")));
            _defaultTablespace = reader.GetString(reader.GetOrdinal("default_tablespace"));
            _temporaryTablespace = reader.GetString(reader.GetOrdinal("temporary_tablespace"));
            _profile = reader.GetString(reader.GetOrdinal("profile"));
            _created = reader.GetString(reader.GetOrdinal("created"));

            // account_status and external_name are read only when the connection supports user
            // authentication, matching the shorter query used otherwise. Assigning AccountStatus
            // through the property also sets the expired and locked flags.
            if(ConnectionSupport.IsSupported("SupportsUserAuthentication"))
            {
			    AccountStatus = reader.GetString(reader.GetOrdinal("account_status"));
                _externalName = reader.GetString(reader.GetOrdinal("external_name"));
            }
        }

        public override string GetDropText(IOptionGroup options)
		{
            // CASCADE means the generated statement also drops the objects owned by the user.
            return string.Format("DROP USER {0} CASCADE;", FullName);
        }

        /// <summary>
        /// Obtiene el estado en que se encuentra el objeto actual, indicando si esta definido o no.
        /// </summary>
        /// <returns>El estado del objeto (Defined o NotDefined)</returns>
        public override DbObjectState GetObjectState()
        {
            // PUBLIC is always reported as defined, without querying the server.
            if(IsPublic)
            {
                return DbObjectState.Defined;
            }

            IDataReader reader = null;
            DbObjectState state = DbObjectState.NotDefined;
            try
            {
                // The name goes through DoubleStringQuote before it is placed inside the
                // single-quoted literal.
                string query = string.Format("SELECT username FROM DBA_USERS WHERE username = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(Name));
                reader = QueryHelper.ExecuteReader(ConnectionSupport, query);
                if(reader.Read())
                {
                    state = DbObjectState.Defined;
                }
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                }
                // This also runs when the query throws, because state is still NotDefined at that
                // point. A failed or empty lookup therefore always clears the loaded flags.
                if (state != DbObjectState.Defined)
                {
                    ResetDescribe();
                }
            }
            return state;
        }

        protected override void DoPartialDescribe(bool force, params string[] data)
        {
            // Each requested group is described in order. Unknown names are ignored.
            foreach(string groupName in data)
            {
                switch(groupName)
                {
                    case "General":
                        doDescribeGeneral(force);
                        break;
                    case "PageRolePrivileges":
                        doDescribeRolePrivileges(force);
                        break;
                    case "PageSystemPrivileges":
                        doDescribeSystemPrivileges(force);
                        break;
                    case "ObjectPrivileges":
                        doDescribeObjectPrivileges(force);
                        break;
                    case "PageTablespaceQuota":
                        doDescribeTablespaceQuotas(force);
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void DoDescribe(bool force)
        {
            // The wait indicator runs around all five loads and is stopped in finally, whatever
            // the outcome.
            ServiceManager.Wait.Start();
            try
            {
                doDescribeGeneral(force);
                doDescribeRolePrivileges(force);
                doDescribeSystemPrivileges(force);
                doDescribeObjectPrivileges(force);
                doDescribeTablespaceQuotas(force);
            }
            catch(JallaRel.Oracle.OracleException e)
            {
                // Before the exception is rethrown, the connection is closed if the error is fatal
                // and the connection is still open.
                if(ConnectionSupport.IsFatalError(e) && ConnectionSupport.IsOpen)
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

        //@ 'CopyToGeneral' debe copiar s髄o las propiedades definidas en 'DescribeGeneral'. No se deben copiar las listas.
        protected override void CopyToGeneral(DbObject o)
        {
            base.CopyToGeneral(o);
            OracleUser u = (OracleUser)o;
            // AccountStatus is not copied directly: it is derived from the PasswordExpired and
            // AccountLocked flags copied here.
            u.Authentication = Authentication;
            u.PasswordExpired = PasswordExpired;
            u.AccountLocked = AccountLocked;
            u.Profile = Profile;
            u.DefaultTablespace = DefaultTablespace;
            u.TemporaryTablespace = TemporaryTablespace;
            u.ExternalName = ExternalName;
            u.Created = Created;
            u.EncryptedPassword = EncryptedPassword;
        }

        /// <summary>
        /// M閠odo heredado para obtener el texto del query que debe ejecutarse dependiento del grupo enviado como par醡etro.
        /// </summary>
        /// <param name="groupName">Grupo por el que se quiere obtener el query.</param>
        /// <returns>El Query correspondiente al grupo enviado espec鴆icamente para Oracle</returns>
        protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
        {
            // Only the four list groups have queries. "General" and any other name give null.
            switch(groupName)

            {
                case "PageSystemPrivileges":
                    return queryLoadSystemPrivileges(criteria);
                case "PageRolePrivileges":
                    return queryLoadRolePrivileges(criteria);
                case "ObjectPrivileges":
                    return queryLoadObjectPrivileges(criteria);
                case "PageTablespaceQuota":
                    return queryLoadTablespaceQuotas(criteria);
            }
            return null;
        }

        protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshCollection)
        {
            switch(groupName)
            {
                case "PageSystemPrivileges":
                    loadSystemPrivileges(reader, asyncOperation);
                    break;
                case "PageRolePrivileges":
                    loadRolePrivileges(reader, asyncOperation);
                    break;
                case "ObjectPrivileges":
                    loadObjectPrivileges(reader, asyncOperation);
                    break;
                case "PageTablespaceQuota":
                    loadTablespaceQuotas(reader, asyncOperation);
                    break;
                default:
                    // Unlike DoPartialDescribe, an unknown group here throws
                    // NotSupportedException.
                    throw new NotSupportedException(groupName);
            }
        }
        #endregion

        #region private methods
        #region doDescribe methods
        private void doDescribeGeneral(bool force)
        {
            // Without force, an already loaded general block is not fetched again.
            if(!force && generalFilled)
            {
                return;
            }
            if(force)
            {
                ResetDescribe(); //< NO COMENTAR, YA QUE SI NO LOS DATOS QUE NO SE INICIALIEN AQU蒝 SE QUEDAN PEGADOS DEL OBJETO ANTERIOR!!! 
            }

            // PUBLIC is marked as loaded without querying DBA_USERS, so its fields keep their
            // current values.
            if(IsPublic)
            {
                generalFilled = true;
                return;
            }
            ServiceManager.Wait.Start();
            try
            {
                // The column list depends on SupportsUserAuthentication so that it matches what
                // InitializeFromReader reads.
                string query = string.Format((ConnectionSupport.IsSupported("SupportsUserAuthentication")) 
                    ? "SELECT username, password, account_status, default_tablespace, temporary_tablespace, profile, external_name, TO_CHAR(created) AS created " +
                    "FROM DBA_USERS WHERE username = '{0}'"
                    : "SELECT username, password, default_tablespace, temporary_tablespace, profile, TO_CHAR(created) AS created " +
                    "FROM DBA_USERS WHERE username = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(Name));
                IDataReader reader = null;
                try
                {
                    reader = QueryHelper.ExecuteReader(ConnectionSupport, query);
                    if(reader.Read())
                    {
                        InitializeFromReader(reader);
                    }
                    else
                    {
                        // If no row matches, NotExistedException is thrown and generalFilled stays
                        // false.
                        throw new NotExistedException(Name);
                    }
                }
                finally
                {
                    if(reader != null && !reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
                // Set only after a row has been read successfully.
                generalFilled = true;
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void doDescribeSystemPrivileges(bool force)
        {
            // Each list-group wrapper follows the same pattern: return early if loaded and not
            // forced, otherwise reload with no command wrapper and no async operation, inside the
            // wait indicator.
            if(!force && SystemPrivileges.Filled)
            {
                return;
            }

            ServiceManager.Wait.Start();
            try
            {
                // Calls the three-argument overload. SchemaType.CustomUser is passed, but that
                // overload does not use it.
                doDescribeSystemPrivileges(null, SchemaType.CustomUser, null);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void doDescribeObjectPrivileges(bool force)
        {
            if(!force && ObjectPrivileges.Filled)
            {
                return;
            }

            ServiceManager.Wait.Start();
            try
            {
                doDescribeObjectPrivileges(null, SchemaType.CustomUser, null);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void doDescribeRolePrivileges(bool force)
        {
            if(!force && RolePrivileges.Filled)
            {
                return;
            }

            ServiceManager.Wait.Start();
            try
            {
                doDescribeRolePrivileges(null, SchemaType.CustomUser, null);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void doDescribeTablespaceQuotas(bool force)
        {
            if(!force && TablespaceQuotas.Filled)
            {
                return;
            }

            ServiceManager.Wait.Start();
            try
            {
                doDescribeTablespaceQuotas(null, SchemaType.CustomUser, null);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }
        #endregion

        private string doGetText(bool isCreate, IDbObject originalObject, IOptionGroup options)
        {
            StringBuilder aux = new StringBuilder();
            // On the alter path, anything other than an OracleUser as the original gives an empty
            // script.
            if(!isCreate)
            {
                if(!(originalObject is OracleUser))
                {
                    return string.Empty;
                }
            }
            OracleUser original = null;
            if(!isCreate)
            {
                original = (OracleUser)originalObject;
            }

            // User attributes are always included for ALTER. For CREATE they are skipped only when
            // the options belong to OracleBackupWizard and IncludeUserInfo is false.
            bool includeUserInfo = (!isCreate || options == null || options.Id != "OracleBackupWizard" || (bool)options.GetValue("IncludeUserInfo"));

            string fName = FullName;
            if(includeUserInfo)
            {
                // On create this clause is always written. On alter it is written only when the
                // authentication type, password or external name changed.
                if(isCreate || !isCreate && (original.Authentication != Authentication ||
                    !original.Password.Equals(Password) || !original.ExternalName.Equals(ExternalName)))
                {
                    string authInfo = string.Empty;
                    // Database authentication uses Password, and Global uses ExternalName.
                    // External needs no extra text.
                    if(Authentication == Authentications.Database)
                    {
                        authInfo = Password;
                    }
                    else if(Authentication == Authentications.Global)
                    {
                        authInfo = ExternalName;
                    }

                    appendAuthenticationText(aux, Authentication, authInfo, EncryptedPassword, options);
                    aux.Append(Environment.NewLine);
                }

                // Tablespace and profile clauses are written only when the new value is non-empty.
                // An alter that clears one of them produces no clause.
                if(isCreate || !isCreate && !original.DefaultTablespace.Equals(_defaultTablespace))
                {
                    if(!DefaultTablespace.Equals(string.Empty))
                    {
                        appendDefaultTablespaceText(aux, DefaultTablespace);
                        aux.Append(Environment.NewLine);
                    }
                }

                if(isCreate || !isCreate && !original.TemporaryTablespace.Equals(_temporaryTablespace))
                {
                    if(!TemporaryTablespace.Equals(string.Empty))
                    {
                        appendTemporaryTablespaceText(aux, TemporaryTablespace);
                        aux.Append(Environment.NewLine);
                    }
                }

                if(isCreate || !isCreate && !original.Profile.Equals(_profile))
                {
                    if(!Profile.Equals(string.Empty))
                    {
                        appendProfileText(aux, Profile);
                        aux.Append(Environment.NewLine);
                    }
                }

                // PASSWORD EXPIRE is written only on alter, and only when the password was not
                // expired in the original and is now.
                if(PasswordExpired == true && !isCreate)
                {
                    bool diff = original.PasswordExpired;
                    if(!diff.Equals(_passwordExpired))
                    {
                        appendPasswordExpiredText(aux);
                        aux.Append(Environment.NewLine);
                    }
                }

                // On create, only a locked account gets a clause, since unlocked needs none. On
                // alter, any change of the locked flag gets one.
                if((isCreate && AccountLocked) || (!isCreate && !(original.AccountLocked.Equals(_accountLocked))))
                {
                    appendAccountLockedText(aux, AccountLocked);
                    aux.Append(Environment.NewLine);
                }

                // Create writes every quota. Alter writes quota differences, and only when the
                // quota list has been loaded.
                if(isCreate)
                {
                    appendTablespaceQuota(aux, TablespaceQuotas);
                }
                else if(TablespaceQuotas.Filled)
                {
                    appendAlterTablespaceQuota(aux, original.TablespaceQuotas, TablespaceQuotas);
                }

                // Every clause above ends with a newline. The header is added in front only if at
                // least one clause exists.
                if(aux.Length > 0)
                {
                    if(isCreate)
                    {
                        // Example: one default tablespace clause for user X gives "CREATE USER X",
                        // a newline, "\tDEFAULT TABLESPACE USERS", ";" and a final newline.
                        aux.Insert(0, Environment.NewLine).Insert(0, string.Format("CREATE USER {0}", fName));
                    }
                    else
                    {
                        // ALTER targets the original's name, while the privilege statements below
                        // use the current FullName.
                        aux.Insert(0, Environment.NewLine).Insert(0, string.Format("ALTER USER {0}", original.FullName));
                    }
                    // Removes the newline after the last clause so that the semicolon ends the
                    // same line.
                    aux.Remove(aux.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                    aux.Append(";").Append(Environment.NewLine);
                }
            }
            /** Privileges **/
            SchemaObjectNameConverter notNormalConv = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            // Privilege statements come after the CREATE or ALTER USER statement. System
            // privileges get no name converter, while role and object privileges get the
            // SchemaObjectNameConverter from the factory.
            if(isCreate)
            {
                OraclePrivilegeGroup.AppendDdlPrivilegesText(aux, fName, SystemPrivileges, null, options);
                OraclePrivilegeGroup.AppendDdlPrivilegesText(aux, fName, RolePrivileges, notNormalConv, options);
                OraclePrivilegeGroup.AppendDdlPrivilegesDefaultText(aux, fName, RolePrivileges, notNormalConv, options);
                OraclePrivilegeGroup.AppendDdlObjectPrivilegesText(aux, fName, ObjectPrivileges, notNormalConv, options);
            }
            else
            {
                // On alter, each privilege kind is compared with the original only if it has been
                // loaded, so groups that were never loaded produce no GRANT or REVOKE.
                if(SystemPrivileges.Filled)
                {
                    OraclePrivilegeGroup.AppendAlterPrivilegesText(aux, fName, original.SystemPrivileges, SystemPrivileges, null);
                }
                if(RolePrivileges.Filled)
                {
                    OraclePrivilegeGroup.AppendAlterPrivilegesText(aux, fName, original.RolePrivileges, RolePrivileges, notNormalConv);
                    OraclePrivilegeGroup.AppendAlterPrivilegesDefaultText(aux, fName, original.RolePrivileges, RolePrivileges, notNormalConv);
                }
                if(ObjectPrivileges.Filled)
                {
                    OraclePrivilegeGroup.AppendAlterObjectPrivilegesText(aux, fName, original.ObjectPrivileges, ObjectPrivileges, notNormalConv, options);
                }
            }
            return aux.ToString();
        }

        //@ Helper methods for 'ALTER/CREATE USER ...' sentences
        private void setPassword(string name)
        {
            // The raw column value is always kept as EncryptedPassword, whatever kind of
            // authentication it implies.
            EncryptedPassword = name;
            Password = string.Empty;
            // An exact "EXTERNAL" value means external authentication. "GLOBAL" means global
            // authentication only when the connection supports user authentication.
            if(name.Equals("EXTERNAL"))
            {
                Authentication = Authentications.External;
            }
            else if(ConnectionSupport.IsSupported("SupportsUserAuthentication") && name.Equals("GLOBAL"))
            {
                Authentication = Authentications.Global;
            }
            else
            {
                // Any other value means database authentication. The readable password is set to
                // the ConfigRes.UnknownPassword text, because only the raw column value is
                // available.
                Authentication = Authentications.Database;
                Password = ConfigRes.UnknownPassword;
            }
        }

        private static void appendAuthenticationText(StringBuilder sb, Authentications auth, string authInfo, string encryptedPassword, IOptionGroup options)
        {
            switch(auth)
            {
                case Authentications.Database:
                {
                    // With a non-null options group, the IncludeEncryptedPassword value is cast to
                    // bool, so that option must exist there.
                    bool isBackup = (options != null) ? (bool)options.GetValue("IncludeEncryptedPassword") : false;
                    if(isBackup)
                    {
                        // Writes the stored password column value, which lets the password be
                        // recreated without knowing the plain text.
                        sb.Append("\tIDENTIFIED BY VALUES '").Append(encryptedPassword).Append("'");
                    }
                    else
                    {
                        sb.Append("\tIDENTIFIED BY ").Append(authInfo);
                    }
                }
                break;
                case Authentications.External:
                {
                    sb.Append("\tIDENTIFIED EXTERNALLY");
                }
                break;
                case Authentications.Global:
                {
                    sb.Append("\tIDENTIFIED GLOBALLY AS '").Append(authInfo).Append("'");
                }
                break;
            }
        }

        private static void appendDefaultTablespaceText(StringBuilder sb, string name)
        {
            sb.Append("\tDEFAULT TABLESPACE ").Append(name);
        }

        private static void appendTemporaryTablespaceText(StringBuilder sb, string name)
        {
            sb.Append("\tTEMPORARY TABLESPACE ").Append(name);
        }

        private static void appendProfileText(StringBuilder sb, string name)
        {
            sb.Append("\tPROFILE ").Append(name);
        }

        private static void appendPasswordExpiredText(StringBuilder sb)
        {
            sb.Append("\tPASSWORD EXPIRE");
        }

        private static void appendAccountLockedText(StringBuilder sb, bool open)
        {
            // true writes ACCOUNT LOCK and false writes ACCOUNT UNLOCK.
            if(open)
            {
                sb.Append("\tACCOUNT LOCK");
            }
            else
            {
                sb.Append("\tACCOUNT UNLOCK");
            }
        }

        //@ Helper methods for 'tablespaces quotas'
        private static void appendTablespaceQuota(StringBuilder sb, TablespaceQuota quota)
        {
            QuotaValue quotaValue;
            QuotaUnits quotaUnits;
            decimal quotaResult;

            // Converts the byte quota into a value and a unit. See QuotaToParameters for the
            // rules.
            QuotaToParameters(quota.Quota, out quotaUnits, out quotaValue, out quotaResult);
            if(quotaValue == QuotaValue.Unlimited)
            {
                // Each quota line starts with a tab and ends with its own newline, unlike the
                // other clauses, which get their newline from doGetText.
                sb.Append("\t" + string.Format("QUOTA UNLIMITED ON {0}", quota.Tablespace)).Append(Environment.NewLine);
            }
            else if(quotaValue == QuotaValue.None)
            {
                sb.Append("\t" + string.Format("QUOTA 0 ON {0}", quota.Tablespace)).Append(Environment.NewLine);
            }
            else
            {
                string unitSymbol = string.Empty;
                if(quotaUnits == QuotaUnits.K)
                {
                    unitSymbol = "K";
                }
                else if(quotaUnits == QuotaUnits.M)
                {
                    unitSymbol = "M";
                }
                // Example: 3072 bytes on USERS gives "QUOTA 3K ON USERS", and 2097152 bytes gives
                // "QUOTA 2M ON USERS".
                sb.Append("\t" + string.Format("QUOTA {1} ON {0}", quota.Tablespace, quotaResult.ToString() + unitSymbol)).Append(Environment.NewLine);
            }
        }

        private static void appendTablespaceQuota(StringBuilder sb, TablespaceQuotaList quotaList)
        {
            // Writes one QUOTA line for each entry, in list order.
            for(int i = 0; i < quotaList.Count; i++)
            {
                appendTablespaceQuota(sb, (TablespaceQuota)quotaList[i]);
            }
        }

        private static void appendAlterTablespaceQuota(StringBuilder sb, TablespaceQuotaList originalList, TablespaceQuotaList destinationList)
        {
            //@ Los que no existen en la destintaList, estan en la originalList pero se deben dar de baja
            for(int i = 0; i < originalList.Count; i++)
            {
                TablespaceQuota originalQuota = (TablespaceQuota)originalList[i];
                // Quotas present in the original but missing from the new list are revoked by
                // writing a quota of 0.
                if(destinationList[originalQuota.Tablespace] == null)
                {
                    sb.Append("\t" + string.Format("QUOTA 0 ON {0}", originalQuota.Tablespace)).Append(Environment.NewLine);
                }
            }

            //@ Altero los que existen en la destination List y son diferentes a los de la originalList
            for(int i = 0; i < destinationList.Count; i++)
            {
                TablespaceQuota destinationQuota = (TablespaceQuota)destinationList[i];
                TablespaceQuota originalQuota = originalList[destinationQuota.Tablespace];

                // A new tablespace is written only if its quota is not 0, and an existing one only
                // if its byte value changed. Example: original USERS 1024 and new USERS 2048 gives
                // "QUOTA 2K ON USERS".
                if((originalQuota == null && destinationQuota.Quota != 0) ||
                    (originalQuota != null && originalQuota.Quota != destinationQuota.Quota))
                {
                    appendTablespaceQuota(sb, destinationQuota);
                }
            }
        }

        //@ Helper methods to load schema info
        private string queryLoadSystemPrivileges(object[] criteria)
        {
            string names;
            string crit = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            // When the first literal evaluates to NULL in SQL, every grantee matches. Otherwise
            // only grantees in names match. Sorting by grantee keeps each grantee's rows together
            // for the load methods.
            return string.Format("SELECT * FROM dba_sys_privs WHERE '{0}' IS NULL OR grantee IN ({1}) ORDER BY grantee", crit, names);
        }

        private string queryLoadRolePrivileges(object[] criteria)
        {
            string names;
            string crit = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            return string.Format("SELECT * FROM dba_role_privs WHERE '{0}' IS NULL OR grantee IN ({1}) ORDER BY grantee", crit, names);
        }

        private string queryLoadObjectPrivileges(object[] criteria)
        {
            string names;
            string crit = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            // Combines table-level and column-level grants into one shape. Table-level rows are
            // kept only for the listed object types, while column rows are always kept. The select
            // list order fixes the column positions that loadObjectPrivileges reads.
            return string.Format("SELECT * FROM (\r\n" +
                "SELECT 'OBJECT' as PRIVILEGE_TYPE, grantee, owner, table_name, null as COLUMN_NAME, privilege, grantable \r\n" +
                "FROM dba_tab_privs \r\n" +
                "UNION ALL \r\n" +
                "SELECT 'COLUMN' as PRIVILEGE_TYPE, grantee, owner, table_name, column_name as COLUMN_NAME, privilege, grantable \r\n" +
                "FROM dba_col_privs \r\n) \r\n" +
                "WHERE (privilege_type = 'COLUMN' OR table_name IN \r\n" +
                "(SELECT object_name FROM DBA_OBJECTS \r\nWHERE object_type IN " +
                "('TABLE', 'VIEW', 'PACKAGE', 'FUNCTION', 'PROCEDURE', 'TYPE', 'SEQUENCE', 'SYNONYM', 'MATERIALIZED VIEW'))) " +
                "AND ('{0}' IS NULL OR grantee IN ({1})) \r\nORDER BY grantee", crit, names);

        }

        private string queryLoadTablespaceQuotas(object[] criteria)
        {
            string names;
            string crit = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            // The quota view is filtered and sorted by username rather than grantee.
            return string.Format("SELECT * FROM dba_ts_quotas WHERE '{0}' IS NULL OR username IN ({1}) ORDER BY username", crit, names);
        }

        private void doDescribeSystemPrivileges(IDbCommandWrapper dbCommandWrapper, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader;
            try
            {
                // The criteria list holds only this user's name, quoted the same way as in the
                // other queries.
                reader = GetSchemaInfo(queryLoadSystemPrivileges(new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), dbCommandWrapper, asyncOperation);
            }
            catch(JallaRel.Oracle.OracleException e)
            {
                // Oracle error 942 is rethrown as a DbToolsException with the
                // NoPrivilegesToManageSecurityObjects message. Other Oracle errors pass through
                // unchanged.
                if(e.ErrorCode == 942)
                {
                    throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, e);
                }
                throw;
            }
            // Hands the reader to the base class under the group name "PageSystemPrivileges", the
            // same name CreateSchemaObjects maps to loadSystemPrivileges.
            base.InternalCreateSchemaObjects("PageSystemPrivileges", reader, SystemPrivileges, asyncOperation, false);
        }

        private void loadSystemPrivileges(IDataReader reader, IAsyncOperation asyncOperation)
        {
            int colGrantee = reader.GetOrdinal("grantee");
            // The reader is expected to be already on a row. If that row belongs to another
            // grantee, the list is left untouched and stays not loaded. The comparison is
            // case-sensitive.
            if(reader.GetString(colGrantee) != Name)
            {
                return;
            }
            SystemPrivileges.Clear();

            int colPrivilege = reader.GetOrdinal("privilege");
            int colAdminOption = reader.GetOrdinal("admin_option");
            // Reads rows until the grantee changes or the reader ends. This depends on the query's
            // ORDER BY grantee.
            do
            {
                if(reader.GetString(colGrantee) != Name)
                {
                    break;
                }
                // Only the exact value "YES" sets the admin option.
                Privilege p = new Privilege(reader.GetString(colPrivilege), string.Empty, (reader.GetString(colAdminOption).Equals("YES")));
                SystemPrivileges.Add(p);
            }
            while(reader.Read());

            // Sorting and setting Filled happen only after the last matching row has been read.
            SystemPrivileges.Sort();
            SystemPrivileges.Filled = true;
        }

        private void doDescribeRolePrivileges(IDbCommandWrapper dbCommandWrapper, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader;
            try
            {
                reader = GetSchemaInfo(queryLoadRolePrivileges(new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), dbCommandWrapper, asyncOperation);
            }
            catch(JallaRel.Oracle.OracleException e)
            {
                if(e.ErrorCode == 942)
                {
                    throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, e);
                }
                throw;
            }
            base.InternalCreateSchemaObjects("PageRolePrivileges", reader, RolePrivileges, asyncOperation, false);
        }

        private void loadRolePrivileges(IDataReader reader, IAsyncOperation asyncOperation)
        {
            int colGrantee = reader.GetOrdinal("grantee");
            if(reader.GetString(colGrantee) != Name)
            {
                return;
            }
            RolePrivileges.Clear();

            // Role grants use granted_role for the name, and also keep whether the role is a
            // default role.
            int colPrivilege = reader.GetOrdinal("granted_role");
            int colAdminOption = reader.GetOrdinal("admin_option");
            int colDefaultOption = reader.GetOrdinal("default_role");

            do
            {
                if(reader.GetString(colGrantee) != Name)
                {
                    break;
                }
                OracleUserRolePrivilege p = new OracleUserRolePrivilege();
                p.Name = reader.GetString(colPrivilege);
                p.AdminOption = (reader.GetString(colAdminOption).Equals("YES"));
                p.DefaultOption = (reader.GetString(colDefaultOption).Equals("YES"));
                RolePrivileges.Add(p);
            }
            while(reader.Read());

            RolePrivileges.Sort();
            RolePrivileges.Filled = true;
        }

        private void doDescribeObjectPrivileges(IDbCommandWrapper dbCommandWrapper, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader;
            try
            {
                reader = GetSchemaInfo(queryLoadObjectPrivileges(new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), dbCommandWrapper, asyncOperation);
            }
            catch(JallaRel.Oracle.OracleException e)
            {
                if(e.ErrorCode == 942)
                {
                    throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, e);
                }
                throw;
            }
            base.InternalCreateSchemaObjects("ObjectPrivileges", reader, ObjectPrivileges, asyncOperation, false);
        }

        private void loadObjectPrivileges(IDataReader reader, IAsyncOperation asyncOperation)
        {
            // Columns are read by position, as set by the query: 0 is the privilege type, 1
            // grantee, 2 owner, 3 table name, 4 column name, 5 privilege and 6 grantable.
            if(reader.GetString(1) != Name)
            {
                return;
            }
            ObjectPrivileges.Clear();

            do
            {
                if(reader.GetString(1) != Name)
                {
                    break;
                }
                // Builds the privilege from the privilege name, owner, table and grantable flag.
                // Only "YES" in column 6 makes it grantable.
                Privilege p = new Privilege(reader.GetString(5), string.Empty, reader.GetString(2), reader.GetString(3), reader.GetString(6).Equals("YES"));
                // Only column-level rows set Column. Table-level rows leave it at its default.
                if(reader.GetString(0) == "COLUMN")
                {
                    p.Column = reader.GetString(4);
                }
                ObjectPrivileges.Add(p);
            }
            while(reader.Read());

            ObjectPrivileges.Sort();
            ObjectPrivileges.Filled = true;
        }

        private void doDescribeTablespaceQuotas(IDbCommandWrapper dbCommandWrapper, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader;
            try
            {
                reader = GetSchemaInfo(queryLoadTablespaceQuotas(new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), dbCommandWrapper, asyncOperation);
            }
            catch(JallaRel.Oracle.OracleException e)
            {
                if(e.ErrorCode == 942)
                {
                    throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, e);
                }
                throw;
            }
            base.InternalCreateSchemaObjects("PageTablespaceQuota", reader, TablespaceQuotas, asyncOperation, false);
        }
        private void loadTablespaceQuotas(IDataReader reader, IAsyncOperation asyncOperation)
        {
            // Rows are grouped by username, since the quota query orders by that column.
            int colName = reader.GetOrdinal("username");
            
            if(reader.GetString(colName) != Name)
            {
                return;
            }
            TablespaceQuotas.Clear();

            do
            {
                if(reader.GetString(colName) != Name)
                {
                    break;
                }
                TablespaceQuota t = TablespaceQuota.GetTablespaceQuota(reader);
                TablespaceQuotas.Add(t);
            }
            while(reader.Read());

            // Unlike the privilege lists, quotas are not sorted and keep the order the query
            // returned.
            TablespaceQuotas.Filled = true;
        }

        //@ Static members
        static StringBuilder sb = new StringBuilder(32);
        /// <summary>
        /// The four list groups that have queries and loaders. "General" is not included because it
        /// is loaded directly by doDescribeGeneral.
        /// </summary>
        static string[] _infoGroups = new string[]{"PageSystemPrivileges", "PageRolePrivileges", "ObjectPrivileges", "PageTablespaceQuota"};
        #endregion
    }
}
