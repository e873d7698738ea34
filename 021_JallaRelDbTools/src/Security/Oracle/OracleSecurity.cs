using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Resources;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Representa el backend de seguridad de Oracle.
	/// </summary>
	public class OracleSecurity : DbSecurity
	{
		#region Variables

		/// <summary>
		/// Grupo de roles.
		/// </summary>
		private DbObjectCollection roles;

		/// <summary>
		/// Grupo de <c>OracleProfiles</c>.
		/// </summary>
		private DbObjectCollection profiles;

		/// <summary>
		/// Todos los <c>SystemPrivileges</c> disponibles.
		/// </summary>
		private NameCollection allSystemPrivileges;

		/// <summary>
		/// Todos los <c>Tablespaces</c> disponibles.
		/// </summary>
		private NameCollection allTablespaces;


		#endregion

		/// <summary>
		/// Inicializa una nueva instancia de la clase <see cref="OracleSecurity"/>.
		/// </summary>
		/// <param name="connectionSupport">Soporte de conexión.</param>
		public OracleSecurity(IDataConnectionSupport connectionSupport) : base(string.Empty, connectionSupport)
		{
			// Users, roles and profiles are each filled on demand through their delegates and
			// ordered by full name.
			IComparer objectFullNameComparer = new DbObjectFullNameComparer();
			
			users = new DbObjectCollection(GlossaryRes.Users, new CreateObjectsDelegate(CreateDbUsers), objectFullNameComparer, false);
			users.DbObjectTypeName = "User";

			roles = new DbObjectCollection(GlossaryRes.Roles, new CreateObjectsDelegate(CreateDbRoles), objectFullNameComparer, false);
			roles.DbObjectTypeName = "Role";

			profiles = new DbObjectCollection(GlossaryRes.Profiles, new CreateObjectsDelegate(CreateDbProfiles), objectFullNameComparer, false);
			profiles.DbObjectTypeName = "Profile";
		}


		#region Public properties

		/// <summary>
		/// Gets the owner.
		/// </summary>
		[Browsable(false)]
		public override string Owner
		{
			get 
			{
				return base.Owner;
			}
		}
		
		/// <summary>
		/// Enumera los roles de la base de datos.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Roles
		{
			get
			{
				return roles;
			}
		}
		
		/// <summary>
		/// Enumera los profiles de la base de datos.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Profiles
		{
			get
			{
				return profiles;
			}
		}

		/// <summary>
		/// Enumera los System Privileges disponibles.
		/// </summary>
		[Browsable(false)]
		public NameCollection AllSystemPrivileges
		{
			get
			{
				if (allSystemPrivileges == null)
				{
					allSystemPrivileges = new AllSystemPrivileges(ConnectionSupport);
					allSystemPrivileges.Load();
				}
				return allSystemPrivileges;
			}
		}

		/// <summary>
		/// Enumera los tablespaces disponibles.
		/// </summary>
		[Browsable(false)]
		public NameCollection AllTablespaces
		{
			get
			{
				if (allTablespaces == null)
				{
					allTablespaces = new AllTablespaces(ConnectionSupport);
					allTablespaces.Load();
				}
				return allTablespaces;
			}
		}


		#endregion
		#region Public methods

		/// <summary>
		/// Obtiene los grupos de información sobre los esquemas.
		/// </summary>
		/// <returns>Grupos de información sobre los esquemas.</returns>
		public override string[] GetSchemaInfoGroups()
		{
			return schemaInfoGroups;
		}

		/// <summary>
		/// Resetea el estado de todos los objetos excepto el objeto dado.
		/// </summary>
		/// <param name="dbObject">Objeto que no se debe resetear.</param>
		/// <remarks>El objeto pasado como parámetro será reseteado por su propietario.</remarks>
		public override void ResetDescribe(DbObject dbObject)
		{
			// Profiles are not reset here; only users and roles drop their described state.
			foreach (OracleUser item in Users)
				if (item != dbObject)
					item.ResetDescribe();
			foreach (OracleRole item in Roles)
				if (item != dbObject)
					item.ResetDescribe();
		}

		/// <summary>
		/// Crea un objeto.
		/// </summary>
		/// <param name="objectType">Tipo de objeto.</param>
		/// <returns>Referencia al objeto creado.</returns>
        /// <exception cref="JallaRel.DbTools.DbObjects.NotExistedException">No existe el objeto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.BrokenObjectException">El objeto está roto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.InvalidObjectException">El objeto es inválido.</exception>
        /// <exception cref="JallaRel.DbTools.DbToolsException">Error de ejecución.</exception>
		public override DbObject CreateDbObject(string objectType)
		{
			// Unknown object types return null instead of throwing.
			if (objectType == "User")
				return NewUser();
			else
				if (objectType == "Role")
					return NewRole();
				else
					if (objectType == "Profile")
						return NewProfile();
				else
					return null;
		}

		/// <summary>
		/// Obtiene un objeto.
		/// </summary>
		/// <param name="fullName">Nombre completo del objeto.</param>
		/// <param name="dbObjectType">Tipo del objeto.</param>
		/// <param name="args">Argumentos de creación del objeto.</param>
		/// <returns>Objeto a obtener, null si no lo encuentra.</returns>
		public override IDbObject GetObject(string fullName, Type dbObjectType, 
			params object[] args)
		{
			if (dbObjectType == typeof(OracleUser))
			{
				foreach(IDbObject item in this.users)
					if (item.FullName == fullName)
						return item;
			}
			if (dbObjectType == typeof(OracleRole))
			{
				foreach(IDbObject item in this.roles)
					if (item.FullName == fullName)
						return item;
			}
			// Profiles are searched among those already loaded; when none match, the base lookup
			// takes over.
			if (dbObjectType == typeof(OracleProfile))
			{
				foreach(IDbObject item in this.profiles)
					if (item.FullName == fullName)
						return item;
			}
			return base.GetObject(fullName, dbObjectType, args);
		}

		/// <summary>
		/// Crea una referencia a un nuevo <c>OracleUser</c>.
		/// </summary>
        /// <returns>Referencia a un nuevo OracleUser.</returns>
        /// <exception cref="JallaRel.DbTools.DbObjects.NotExistedException">No existe el objeto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.BrokenObjectException">El objeto está roto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.InvalidObjectException">El objeto es inválido.</exception>
        /// <exception cref="JallaRel.DbTools.DbToolsException">Error de ejecución.</exception>
		public DbObject NewUser()
		{
			try
			{
				// The collection is loaded first so that the default name below does not clash
				// with an existing object; an Oracle error here is reported as missing privileges.
				users.CreateChildren(null, null, false, this.SchemaType, null);
			}
			catch (OracleException ex)
			{
				throw
					new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
			}
			// The new user exists only in memory and is flagged as not created until its DDL is
			// run.
			string objectName = DbObjectCollection.GetDefaultObjectName(users, "USER");
			DbObject user = new OracleUser(objectName, ConnectionSupport);
			user.IsNotCreated = true;
			return user;	
		}

		/// <summary>
		/// Crea una referencia a un nuevo <c>OracleRole</c>.
		/// </summary>
        /// <returns>Referencia a un nuevo OracleRole.</returns>
        /// <exception cref="JallaRel.DbTools.DbObjects.NotExistedException">No existe el objeto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.BrokenObjectException">El objeto está roto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.InvalidObjectException">El objeto es inválido.</exception>
        /// <exception cref="JallaRel.DbTools.DbToolsException">Error de ejecución.</exception>
		public DbObject NewRole()
		{
			try
			{
				roles.CreateChildren(null, null, false, this.SchemaType, null);
			}
			catch (OracleException ex)
			{
				throw
					new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
			}
			string ObjectName = DbObjectCollection.GetDefaultObjectName(roles, "ROLE");
			DbObject Role = new OracleRole(ObjectName, ConnectionSupport);
			Role.IsNotCreated = true;
			return Role;	
		}
		
		/// <summary>
		/// Crea un nuevo profile.
		/// </summary>
        /// <returns>Referencia a un nuevo OracleProfile.</returns>
        /// <exception cref="JallaRel.DbTools.DbObjects.NotExistedException">No existe el objeto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.BrokenObjectException">El objeto está roto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.InvalidObjectException">El objeto es inválido.</exception>
        /// <exception cref="JallaRel.DbTools.DbToolsException">Error de ejecución.</exception>
		public DbObject NewProfile()
		{
			try
			{
				profiles.CreateChildren(null, null, false, this.SchemaType, null);
			}
			catch (OracleException ex)
			{
				throw
					new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
			}
			string ObjectName = DbObjectCollection.GetDefaultObjectName(profiles, "PROFILE");
			DbObject Profile = new OracleProfile(ObjectName, ConnectionSupport);
			Profile.IsNotCreated = true;
			return Profile;	
		}
		#endregion

		#region Protected members

		/// <summary>
		/// Obtiene el Select correspondiente a un grupo de objetos.
		/// </summary>
		/// <param name="groupName">Nombre del grupo de objetos.</param>
		/// <param name="schemaType">Tipo de esquema al consultar.</param>
		/// <param name="criteria">Criterio de selección de objetos o null.</param>
		/// <returns>Select a usar.</returns>
		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{ 
                case "User":
					return GetUsersQuery(schemaType, criteria);
                case "Role":
                    return GetRolesQuery(schemaType, criteria);
                case "Profile":
                    return GetProfilesQuery(schemaType, criteria);
			}
			return null;
		}

		/// <summary>
		/// Obtiene el Select a usar para recuperar los usuarios.
		/// </summary>
		/// <param name="schemaType">Tipo de esquema al consultar.</param>
		/// <param name="criteria">Criterio de selección de la consulta.</param>
		/// <returns>Select que recupera los usuarios.</returns>
		private string GetUsersQuery(SchemaType schemaType, object[] criteria)
		{
			string conditionValue;
			string criterion = DbObject.AnalyzeCriteria(criteria, out conditionValue, OracleNameConverter.Instance);
            // Account status and external name are selected only when user authentication is
            // supported; otherwise those columns are left out.
            if (ConnectionSupport.IsSupported("SupportsUserAuthentication"))
            {
                // PUBLIC is not in dba_users, so it is added through a UNION row from dual, with
                // blank columns, and follows the same name filter.
                return
                    string.Format("SELECT username, password, account_status, default_tablespace, temporary_tablespace, profile, external_name, TO_CHAR(created) AS created " +
                        "FROM dba_users \r\n" +
                        "WHERE '{0}' IS NULL OR username IN ({1}) \r\n" +
                        "UNION \r\n" +
                        "SELECT 'PUBLIC' AS username, '' AS password, '' AS account_status, '' AS default_tablespace, '' AS temporary_tablespace, '' AS profile, '' AS external_name, '' AS created " +
                        "FROM \"PUBLIC\".dual \r\n" +
                        "WHERE '{0}' IS NULL OR 'PUBLIC' IN ({1}) " +
                        "ORDER BY username", criterion, conditionValue);

            }
            else
            {
                return
                    string.Format("SELECT username, password, default_tablespace, temporary_tablespace, profile, TO_CHAR(created) AS created " +
                        "FROM dba_users \r\n" +
                        "WHERE '{0}' IS NULL OR username IN ({1}) \r\n" +
                        "UNION \r\n" +
                        "SELECT 'PUBLIC' AS username, '' AS password, '' AS default_tablespace, '' AS temporary_tablespace, '' AS profile, '' AS created " +
                        "FROM \"PUBLIC\".dual \r\n" +
                        "WHERE '{0}' IS NULL OR 'PUBLIC' IN ({1}) " +
                        "ORDER BY username", criterion, conditionValue);
            }
		}

		/// <summary>
		/// Obtiene el Select a usar para recuperar los roles.
		/// </summary>
		/// <param name="schemaType">Tipo de esquema al consultar.</param>
		/// <param name="criteria">Criterio de selección de la consulta.</param>
		/// <returns>Select que recupera los roles.</returns>
        private string GetRolesQuery(SchemaType schemaType, object[] criteria)
		{
			string conditionValue;
			string criterion = DbObject.AnalyzeCriteria(criteria, out conditionValue, OracleNameConverter.Instance);
			return
				String.Format("SELECT * FROM dba_roles " +
					"WHERE '{0}' IS NULL OR role IN ({1}) " +
					"ORDER BY role", criterion, conditionValue);
		}

		/// <summary>
		/// Obtiene el Select a usar para recuperar los Profiles.
		/// </summary>
		/// <param name="schemaType">Tipo de esquema al consultar.</param>
		/// <param name="criteria">Criterio de selección de la consulta.</param>
		/// <returns>Select que recupera los Profiles.</returns>
        private string GetProfilesQuery(SchemaType schemaType, object[] criteria)
		{
			string conditionValue;
			string criterion = DbObject.AnalyzeCriteria(criteria, out conditionValue, OracleNameConverter.Instance);
			return
				String.Format("SELECT * FROM dba_profiles " +
					"WHERE '{0}' IS NULL OR profile IN ({1}) " +
					"ORDER BY profile", criterion, conditionValue);
		}
		
		/// <summary>
		/// Crea los objetos de un grupo.
		/// </summary>
		/// <param name="groupName">Nombre del grupo.</param>
		/// <param name="reader">Lector asociado a los objetos.</param>
		/// <param name="list">Lista a llenar con los objetos.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		/// <param name="isReaderComplex">El lector contiene la información de varios objetos.</param>
		/// <param name="refreshCollection">Establece si la colección va a ser refrescada.</param>
		protected override void CreateSchemaObjects(string groupName, IDataReader reader, 
			IList list, IAsyncOperation asyncOperation, 
			bool isReaderComplex, bool refreshCollection)
		{
			switch (groupName)
			{ 
				case "User":
					CreateDbUsers(reader, list, asyncOperation);
					break;
				case "Role":
					CreateDbRoles(reader, list, asyncOperation);
					break;
				case "Profile":
					CreateDbProfiles(reader, list, asyncOperation);
					break;
				default:
					throw new NotSupportedException(groupName);
			}
		}

		/// <summary>
		/// Obtiene información del esquema sobre los objetos de un tipo dado mediante un criterio de selección.
		/// </summary>
		/// <param name="groupName">Nombre del grupo de información a obtener.</param>
		/// <param name="schemaType">Tipo de esquema de los objetos.</param>
		/// <param name="criteria">Criterio de selección de los objetos.</param>
		/// <returns>Lector que dá acceso a la información solicitada.</returns>
        /// <exception cref="JallaRel.DbTools.DbObjects.NotExistedException">No existe el objeto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.BrokenObjectException">El objeto está roto.</exception>
        /// <exception cref="JallaRel.DbTools.DbObjects.InvalidObjectException">El objeto es inválido.</exception>
        /// <exception cref="JallaRel.DbTools.DbToolsException">Error de ejecución.</exception>
		public override IDataReader GetSchemaInfo(string groupName, 
			SchemaType schemaType, object[] criteria)
		{
			try
			{
				return base.GetSchemaInfo (groupName, schemaType, criteria);
			}
			catch (OracleException ex)
			{
                // Oracle error 942 means the dictionary view cannot be seen, which is reported as
                // missing privileges; any other error is rethrown unchanged.
                if (ex.Code == 942)
					throw
						new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
				else
					throw;
			}
		}

		#endregion
		#region Creation methods

		/// <summary>
		/// Llena una colección con <c>OracleUser</c> que cumplen un criteria opcional usando un comando.
		/// </summary>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="command">Comando a utilizar.</param>
		/// <param name="schemaType">Tipo de esquema a consultar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbUsers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetUsersQuery(schemaType, null), command, asyncOperation);
			InternalCreateSchemaObjects("User", reader, list, asyncOperation, false);
		}

		/// <summary>
		/// Llena una colección con <c>OracleUsers</c> que cumplen un criteria opcional usando un <c>IDataReader</c>.
		/// </summary>
		/// <param name="reader">Lector a usar para la creación de los objetos.</param>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbUsers(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			// The reader is already placed on the first row, hence do/while; on an empty result
			// this method must not be called.
			do 
			{
				// Cancellation is checked before each row, so a cancel leaves the list partly
				// filled.
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
                OracleUser user = new OracleUser(reader, ConnectionSupport);
				list.Add(user);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Llena una colección con <c>OracleRole</c> que cumplen un criteria opcional usando un comando.
		/// </summary>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="command">Comando a utilizar.</param>
		/// <param name="schemaType">Tipo de esquema a consultar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbRoles(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetRolesQuery(schemaType, null), command, asyncOperation);
			InternalCreateSchemaObjects("Role", reader, list, asyncOperation, false);
		}
		
		/// <summary>
		/// Llena una colección con <c>OracleRoles</c> que cumplen un criteria opcional usando un <c>IDataReader</c>.
		/// </summary>
		/// <param name="reader">Lector a usar para la creación de los objetos.</param>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbRoles(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
                OracleRole role = new OracleRole(reader, ConnectionSupport);
				list.Add(role);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Llena una colección con <c>OracleProfiles</c> usando un comando.
		/// </summary>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="command">Comando a utilizar.</param>
		/// <param name="schemaType">Tipo de esquema a consultar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbProfiles(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetProfilesQuery(schemaType, null), command, asyncOperation);
			InternalCreateSchemaObjects("Profile", reader, list, asyncOperation, false);
		}
		
		/// <summary>
		/// Llena una colección con <c>OracleProfiles</c> usando un <c>IDataReader</c>.
		/// </summary>
		/// <param name="reader">Lector a usar para la creación de los objetos.</param>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="asyncOperation">Operación de consulta activa.</param>
		private void CreateDbProfiles(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			OracleProfile profile = null;
			do 
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				string profileName = reader.GetString(reader.GetOrdinal("profile"));
				// A new object starts only when the name changes, which relies on the query
				// ordering rows by profile; unsorted rows would create duplicates.
				if (profile == null || profile.Name != profileName)
				{
                    profile = new OracleProfile(profileName, ConnectionSupport);
					list.Add(profile);
				}
				// Each row supplies one resource limit, so all rows of a profile must pass through
				// the same object.
				profile.InitializeFromReader(reader);
			}
			while (reader.Read());
		}
		#endregion
		#region Operations

		/// <summary>
		/// Crea los hijos de este backend o grupo de este backend en una lista dada.
		/// </summary>
		/// <param name="list">Lista a llenar.</param>
		/// <param name="command">Command a usar para la creación de objetos.</param>
		/// <param name="force">Forza la recreación incluso si los objetos ya existen.</param>
		/// <param name="schemaType">Tipo de esquema a leer.</param>
		/// <param name="asyncOperation">Operación activa si se usa la versión asíncrona, null en caso contrario.</param>
		public override void CreateChildren(IList list, IDbCommandWrapper command, 
			bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Roles and profiles are appended after the children added by the base class.
			base.CreateChildren (list, command, force, schemaType, asyncOperation);
			list.Add(roles);
			list.Add(profiles);
		}
		
		/// <summary>
		/// Ocurre cuando se invoca a <c>Login</c>.
		/// </summary>
		protected override void OnLoginChange()
		{
			// Cached roles and profiles belong to the previous login and are cleared before the
			// base class handles the change.
			roles.Clear();
			profiles.Clear();
			base.OnLoginChange();
		}
		#endregion

		private static string[] schemaInfoGroups = new string[] { "User", "Role", "Profile" };
	}
}
