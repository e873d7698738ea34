using System;
using System.Text;
using System.Data;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Representa una restricción de uso de recursos para un usuario o grupo de usuarios.
	/// </summary>
	public class OracleProfile : DbObject
	{
		#region Defaults

		/// <summary>
		/// Valor por defecto.
		/// </summary>
		public static string defaultValue = "DEFAULT";

		/// <summary>
		/// Sin limite de valor.
		/// </summary>
		public static string unlimitedValue = "UNLIMITED";
		
		#endregion
		#region Protected members

		/// <summary>
		/// True si <see cref="DbObjects.IDbObject.Describe"/> ha sido invocado.
		/// </summary>
		private bool isDescribed = false;

		/// <summary>
		/// Número máximo de CPU hundreths of seconds por sesión.
		/// </summary>
		private string cpuPerSession = defaultValue;

		/// <summary>
		/// Número máximo de CPU hundreths of seconds por llamada.
		/// </summary>
		private string cpuPerCall = defaultValue;

		/// <summary>
		/// Número máximo de tiempo de conexión en minutos.
		/// </summary>
		private string connectTime = defaultValue;

		/// <summary>
		/// Número máximo de tiempo en idle en minutos.
		/// </summary>
		private string idleTime = defaultValue;

		/// <summary>
		/// Número máximo de sesiones por usuario.
		/// </summary>
		private string sessionsPerUser = defaultValue;

		/// <summary>
		/// Número máximo de bloques de datos leídos por sesión.
		/// </summary>
		private string logicalReadsPerSession = defaultValue;

		/// <summary>
		/// Número máximo de bloques de datos leídos por llamada.
		/// </summary>
		private string logicalReadsPerCall = defaultValue;

		/// <summary>
		/// Número máximo de bytes en la SGA.
		/// </summary>
		private string privateSga = defaultValue;

		/// <summary>
		/// Consumo de Recursos compuesto.
		/// </summary>
		private string compositeLimit = defaultValue;

		/// <summary>
		/// Número máximo de días para que la password expire.
		/// </summary>
		private string passwordLifeTime = defaultValue;

		/// <summary>
		/// Número máximo de días para que la password expire una vez que haya cambiado.
		/// </summary>
		private string passwordGraceTime = defaultValue;

		/// <summary>
		/// Número máximo de cambios necesarios antes de poder reutilizar una password.
		/// </summary>
		private string passwordReuseMax = defaultValue;

		/// <summary>
		/// Número máximo de días para reutilizar una password.
		/// </summary>
		private string passwordReuseTime = defaultValue;

		/// <summary>
		/// Función a llamar cuando una password cambia.
		/// </summary>
		private string passwordVerifyFunction = defaultValue;

		/// <summary>
		/// Número máximo de intentos frustrados de entrar al sistema.
		/// </summary>
		private string failedLoginAttempts = defaultValue;

		/// <summary>
		/// Número de días que la cuenta se bloqueará luego de <c>FailedLoginAttempts</c> intentos frustrados consecutivos.
		/// </summary>
		private string passwordLockTime = defaultValue;
		#endregion

		/// <summary>
		/// Inicializa una nueva instancia de la clase <c>OracleProfile</c>.
		/// </summary>
		/// <param name="name">Nombre del Profile.</param>
		/// <param name="connectionSupport">Referencia a un soporte de conexión.</param>
		public OracleProfile(string name, IDataConnectionSupport connectionSupport) 
			: base(name, string.Empty, connectionSupport)
		{
			// Profiles are not owned by a schema, so the owner passed to the base constructor is
			// empty and FullName is built from the name alone.
			ObjectType = "Profile";
		}

		#region Public properties

		/// <summary>
		/// Obtiene el propietario.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string Owner
		{
			get 
			{
				return base.Owner;
			}
		}

		/// <summary>
		/// Obtiene o establece el tiempo de CPU por session.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string CpuPerSession
		{
			get
			{
				return cpuPerSession;
			}
			set
			{
				cpuPerSession = value;
			}
		}

		/// <summary>
		/// Obtiene el tiempo de CPU por llamada.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string CpuPerCall
		{
			get
			{
				return cpuPerCall;
			}
			set
			{
				cpuPerCall = value;
			}
		}

		/// <summary>
		/// Obtiene el tiempo máximo de conexión de un usuario.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string ConnectTime
		{
			get
			{
				return connectTime;
			}
			set
			{
				connectTime = value;
			}
		}

		/// <summary>
		/// Obtiene el timepo máximo de inactividad de un usuario.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string IdleTime
		{
			get 
			{
				return idleTime;
			}
			set
			{
				idleTime = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de sesiones de un usuario.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string SessionsPerUser
		{
			get
			{
				return sessionsPerUser;
			}
			set
			{
				sessionsPerUser = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de bloques de datos leídos por sesión.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string LogicalReadsPerSession
		{
			get
			{
				return logicalReadsPerSession;
			}
			set
			{
				logicalReadsPerSession = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de bloques de datos leídos por llamada.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string LogicalReadsPerCall
		{
			get
			{
				return logicalReadsPerCall;
			}
			set
			{
				logicalReadsPerCall = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de bytes en la SGA.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PrivateSga
		{
			get
			{
				return privateSga;
			}
			set
			{
				privateSga = value;
			}
		}

		/// <summary>
		/// Obtiene el consumo de Recursos compuesto.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string CompositeLimit
		{
			get
			{
				return compositeLimit;
			}
			set
			{
				compositeLimit = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de días para que la password expire.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordLifeTime
		{
			get
			{
				return passwordLifeTime;
			}
			set
			{
				passwordLifeTime = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de días para que la password exista una vez que haya cambiado.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordGraceTime
		{
			get
			{
				return passwordGraceTime;
			}
			set
			{
				passwordGraceTime = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de cambios necesarios antes de poder reutilizar una password.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordReuseMax
		{
			get
			{
				return passwordReuseMax;
			}
			set
			{
				passwordReuseMax = value;
			}
		}

		/// <summary>
		/// Obtiene el número de días a esperar para reutilizar una password.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordReuseTime
		{
			get
			{
				return passwordReuseTime;
			}
			set
			{
				passwordReuseTime = value;
			}
		}

		/// <summary>
		/// Obtiene la función a llamar cuando una password cambia.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordVerifyFunction
		{
			get
			{
				return passwordVerifyFunction;
			}
			set
			{
				passwordVerifyFunction = value;
			}
		}

		/// <summary>
		/// Obtiene el número máximo de intentos frustrados de entrar al sistema.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string FailedLoginAttempts
		{
			get
			{
				return failedLoginAttempts;
			}
			set
			{
				failedLoginAttempts = value;
			}
		}

		/// <summary>
		/// Obtiene el número de días que la cuenta se bloqueará luego de <c>FailedLoginAttempts</c> intentos frustrados consecutivos.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string PasswordLockTime
		{
			get
			{
				return passwordLockTime;
			}
			set
			{
				passwordLockTime = value;
			}
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Clona este <c>OracleProfile</c>.
		/// </summary>
        /// <returns>Un nuevo <c>OracleProfile</c> con las mismas propiedades de este objeto.</returns>
		public override object Clone()
		{
			// Only name and connection go through the constructor; every limit and the described
			// flag arrive through CopyTo, so a new limit field must be added there as well.
			OracleProfile p = new OracleProfile(Name, ConnectionSupport);
			CopyTo(p);
			return p;
		}

		/// <summary>
		/// Copia las propiedades de este <see cref="DbObjects.DbObject"/> a otro objeto.
		/// </summary>
		/// <param name="o">Objeto que tomará las propiedades.</param>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo (o);
			OracleProfile p = (OracleProfile)o;
			p.CpuPerSession = this.CpuPerSession;
			p.CpuPerCall = this.CpuPerCall;
			p.ConnectTime = this.ConnectTime;
			p.IdleTime = this.IdleTime;
			p.SessionsPerUser = this.SessionsPerUser;
			p.LogicalReadsPerSession = this.LogicalReadsPerSession;
			p.LogicalReadsPerCall = this.LogicalReadsPerCall;
			p.PrivateSga = this.PrivateSga;
			p.CompositeLimit = this.CompositeLimit;
			p.PasswordLifeTime = this.PasswordLifeTime;
			p.PasswordGraceTime = this.PasswordGraceTime;
			p.PasswordReuseMax = this.PasswordReuseMax;
			p.PasswordReuseTime = this.PasswordReuseTime;
			p.PasswordVerifyFunction = this.PasswordVerifyFunction;
			p.FailedLoginAttempts = this.FailedLoginAttempts;
			p.PasswordLockTime = this.PasswordLockTime;
			// The described flag is copied too, so a clone of a described profile does not query
			// the database again on its next Describe.
			p.isDescribed = isDescribed;
		}

		/// <summary>
		/// Determina si el objeto actual es igual a <paramref name="obj"/>.
		/// </summary>
		/// <param name="obj">El objeto a comparar con el actual.</param>
		/// <returns>Cierto si los objetos son iguales.</returns>
		public override bool Equals(object obj)
		{
			// The cast below relies on the base comparison returning false for objects of another
			// type; every limit is compared as an exact, case-sensitive string, so "unlimited" and
			// "UNLIMITED" differ.
			bool r = base.Equals (obj);
			if (r)
			{
				OracleProfile p = (OracleProfile)obj;
				// A null limit would throw here, because each field starts as "DEFAULT" and
				// nothing in this class ever sets one to null.
				r = this.CpuPerSession.Equals(p.CpuPerSession) &&
					this.CpuPerCall.Equals(p.CpuPerCall) &&
					this.ConnectTime.Equals(p.ConnectTime) &&
					this.IdleTime.Equals(p.IdleTime) &&
					this.SessionsPerUser.Equals(p.SessionsPerUser) &&
					this.LogicalReadsPerSession.Equals(p.LogicalReadsPerSession) &&
					this.LogicalReadsPerCall.Equals(p.LogicalReadsPerCall) &&
					this.PrivateSga.Equals(p.PrivateSga) &&
					this.CompositeLimit.Equals(p.CompositeLimit) &&
					this.PasswordLifeTime.Equals(p.PasswordLifeTime) &&
					this.PasswordGraceTime.Equals(p.PasswordGraceTime) &&
					this.PasswordReuseMax.Equals(p.PasswordReuseMax) &&
					this.PasswordReuseTime.Equals(p.PasswordReuseTime) &&
					this.PasswordVerifyFunction.Equals(p.PasswordVerifyFunction) &&
					this.FailedLoginAttempts.Equals(p.FailedLoginAttempts) &&
					this.PasswordLockTime.Equals(p.PasswordLockTime);
			}
			return r;
		}

		/// <summary>
		/// Calcula el código Hash correspondiente al objeto actual.
		/// </summary>
		/// <returns>Código Hash.</returns>
		public override int GetHashCode()
		{
			// Only the base hash is used; it stays consistent with Equals because equal profiles
			// also pass the base comparison.
			return base.GetHashCode ();
		}

		/// <summary>
		/// Obtiene las clausulas para la sentencia ALTER PROFILE.
		/// </summary>
		/// <param name="originalObject">El objeto original.</param>
		/// <param name="options">Opciones de generación de scripts DDL.</param>
		/// <returns>Sentencias SQL que modifican el esquema del Profile actual al objeto pasado.</returns>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			// Returns an empty string when nothing changed or when the original is not an
			// OracleProfile, so callers must treat empty as "no statement".
			return GetDdlAlterClauses(false, originalObject);
		}

		/// <summary>
		/// Obtiene el script completo para crear este objeto DbObject.
		/// </summary>
		/// <param name="options">Opciones de generación de scripts SQL.</param>
		/// <returns>Script SQL que crea el esquema de este objeto.</returns>
		public override string GetDdlText(IOptionGroup options)
		{
			// In create mode every limit is written, including those still at "DEFAULT", so the
			// created profile states all its limits explicitly.
			return GetDdlAlterClauses(true, null);
		}

		/// <summary>
		/// Obtiene la ruta en el backend de seguridad de este objeto.
		/// </summary>
		/// <param name="schemaType">Tipo de esquema.</param>
		/// <returns>Ruta en el backend de seguridad.</returns>
		public override string GetPath(SchemaType schemaType)
		{
			return String.Format("{1}{0}{2}", '\u0001', GlossaryRes.Profiles, Name);
		}

		#endregion
		#region Protected methods

		/// <summary>
		/// Inicializa las propiedades vía el recordset.
		/// </summary>
		/// <param name="reader">Registro leído desde el backend de seguridad.</param>
		public override void InitializeFromReader (IDataReader reader)
		{
			// dba_profiles returns one row per resource, so each call sets only the one limit
			// named by resource_name and leaves the rest as they were.
			base.InitializeFromReader (reader);
			string resource = reader.GetString(reader.GetOrdinal("resource_name"));
			string limit = reader.GetString(reader.GetOrdinal("limit"));
			// Unknown resource names are ignored, so a new resource on the server leaves its limit
			// at "DEFAULT" here.
			if (resource.Equals("CPU_PER_SESSION"))
			{
				CpuPerSession = limit;
			}
			else
			{
				if (resource.Equals("CPU_PER_CALL"))
				{
					CpuPerCall = limit;
				}
				else
				{
					if (resource.Equals("CONNECT_TIME"))
					{
						ConnectTime = limit;
					}
					else
					{
						if (resource.Equals("IDLE_TIME"))
						{ 
							IdleTime = limit;
						}
						else
						{
							if (resource.Equals("SESSIONS_PER_USER"))
							{
								SessionsPerUser = limit;
							}
							else
							{
								if (resource.Equals("LOGICAL_READS_PER_SESSION"))
								{
									LogicalReadsPerSession = limit;
								}
								else
								{
									if (resource.Equals("LOGICAL_READS_PER_CALL"))
									{
										LogicalReadsPerCall = limit;
									}
									else
									{
										if (resource.Equals("PRIVATE_SGA"))
										{
											PrivateSga = limit;
										}
										else
										{
											if (resource.Equals("COMPOSITE_LIMIT"))
											{
												CompositeLimit = limit;
											}
											else
											{
                                                // Password limits are read only when the connection
                                                // supports user authentication; otherwise they keep
                                                // "DEFAULT" and are never written to DDL either.
                                                if (ConnectionSupport.IsSupported("SupportsUserAuthentication"))
                                                {
                                                    if (resource.Equals("PASSWORD_LIFE_TIME"))
                                                    {
                                                        // Day-based password limits can come back in
                                                        // exponential form, so their decimal separator is
                                                        // normalised; the count limits below are taken as
                                                        // read.
                                                        PasswordLifeTime = Normalize(limit);
                                                    }
                                                    else
                                                    {
                                                        if (resource.Equals("PASSWORD_GRACE_TIME"))
                                                        {
                                                            PasswordGraceTime = Normalize(limit);
                                                        }
                                                        else
                                                        {
                                                            if (resource.Equals("PASSWORD_REUSE_MAX"))
                                                            {
                                                                PasswordReuseMax = limit;
                                                            }
                                                            else
                                                            {
                                                                if (resource.Equals("PASSWORD_REUSE_TIME"))
                                                                {
                                                                    PasswordReuseTime = Normalize(limit);
                                                                }
                                                                else
                                                                {
                                                                    if (resource.Equals("PASSWORD_VERIFY_FUNCTION"))
                                                                    {
                                                                        PasswordVerifyFunction = limit;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (resource.Equals("FAILED_LOGIN_ATTEMPTS"))
                                                                        {
                                                                            FailedLoginAttempts = limit;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (resource.Equals("PASSWORD_LOCK_TIME"))
                                                                            {
                                                                                PasswordLockTime = Normalize(limit);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Obtiene la sentencia del DDL.
		/// </summary>
		/// <param name="options">Opciones.</param>
		/// <returns>DDL.</returns>
		public override string GetDropText (IOptionGroup options)
		{
			// CASCADE also reassigns users of this profile, so dropping does not fail when the
			// profile is still in use.
			return "DROP PROFILE " + FullName + " CASCADE;";
		}
		
		#endregion
		#region Private methods

        // Extrae el separador decimal actual de la sesión para convertir los números exponenciales
        // Por ejemplo, el caso 1.0000000000E-002 sólo podrá ser convertido a número utilizando el separador decimal de la sesión (.)
        private string Normalize(string value)
        {
            // Keywords and the empty string are returned as they are, because they contain no
            // number whose separator needs changing.
            if (value == string.Empty || string.Compare("UNLIMITED", value, true) == 0 || string.Compare("DEFAULT", value, true) == 0 || string.Compare("NULL", value, true) == 0)
                return value;
            // Example: with a session separator "," and a database separator ".",
            // "1,0000000000E-002" becomes "1.0000000000E-002".
            string decimalSeparator = (string)ConnectionSupport.GetProperty("SessionDecimalSeparator");
            string dbDecimalSeparator = (string)ConnectionSupport.GetProperty("DatabaseDecimalSeparator");
            // Without a known session separator the value is left untouched.
            if (decimalSeparator == null || decimalSeparator == string.Empty)
                return value;
            return value.Replace(decimalSeparator, dbDecimalSeparator);
        }


        // Obtiene la sección CREATE/ALTER PROFILE del DDL
        // Debido a que los parámetros son los mismos, tanto en la orden de creación como de modificación sólo cambiamos la cabecera
        private string GetDdlAlterClauses(bool createMode, IDbObject originalObject)
		{
            StringBuilder builder = new StringBuilder();

            // Alter mode needs an OracleProfile original to diff against; anything else yields no
            // statement at all.
            if (!createMode && !(originalObject is OracleProfile))
                return string.Empty;

            OracleProfile originalProfile = null;

            if (!createMode)
               originalProfile = (OracleProfile)originalObject;

			// In alter mode only changed limits are emitted, each on its own line ending in a
			// newline.
			if (createMode || !originalProfile.CpuPerSession.Equals(this.CpuPerSession))
				builder.Append(String.Format("\t\tCPU_PER_SESSION {0}", this.CpuPerSession)).Append(Environment.NewLine);
			if (createMode || !originalProfile.CpuPerCall.Equals(this.CpuPerCall))
				builder.Append(String.Format("\t\tCPU_PER_CALL {0}", this.CpuPerCall)).Append(Environment.NewLine);
			if (createMode || !originalProfile.ConnectTime.Equals(this.ConnectTime))
				builder.Append(String.Format("\t\tCONNECT_TIME {0}", this.ConnectTime)).Append(Environment.NewLine);
			if (createMode || !originalProfile.IdleTime.Equals(this.IdleTime))
				builder.Append(String.Format("\t\tIDLE_TIME {0}", this.IdleTime)).Append(Environment.NewLine);
			if (createMode || !originalProfile.SessionsPerUser.Equals(this.SessionsPerUser))
				builder.Append(String.Format("\t\tSESSIONS_PER_USER {0}", this.SessionsPerUser)).Append(Environment.NewLine);
			if (createMode || !originalProfile.LogicalReadsPerSession.Equals(this.LogicalReadsPerSession))
				builder.Append(String.Format("\t\tLOGICAL_READS_PER_SESSION {0}", this.LogicalReadsPerSession)).Append(Environment.NewLine);
			if (createMode || !originalProfile.LogicalReadsPerCall.Equals(this.LogicalReadsPerCall))
				builder.Append(String.Format("\t\tLOGICAL_READS_PER_CALL {0}", this.LogicalReadsPerCall)).Append(Environment.NewLine);
			if (createMode || !originalProfile.PrivateSga.Equals(this.PrivateSga))
				builder.Append(String.Format("\t\tPRIVATE_SGA {0}", this.PrivateSga)).Append(Environment.NewLine);
			if (createMode || !originalProfile.CompositeLimit.Equals(this.CompositeLimit))
				builder.Append(String.Format("\t\tCOMPOSITE_LIMIT {0}", this.CompositeLimit)).Append(Environment.NewLine);
            if (ConnectionSupport.IsSupported("SupportsUserAuthentication"))
            {
                if (createMode || !originalProfile.PasswordLifeTime.Equals(this.PasswordLifeTime))
                    builder.Append(String.Format("\t\tPASSWORD_LIFE_TIME {0}", this.PasswordLifeTime)).Append(Environment.NewLine);
                if (createMode || !originalProfile.PasswordGraceTime.Equals(this.PasswordGraceTime))
                    builder.Append(String.Format("\t\tPASSWORD_GRACE_TIME {0}", this.PasswordGraceTime)).Append(Environment.NewLine);
                if (createMode || !originalProfile.PasswordReuseMax.Equals(this.PasswordReuseMax))
                    builder.Append(String.Format("\t\tPASSWORD_REUSE_MAX {0}", this.PasswordReuseMax)).Append(Environment.NewLine);
                if (createMode || !originalProfile.PasswordReuseTime.Equals(this.PasswordReuseTime))
                    builder.Append(String.Format("\t\tPASSWORD_REUSE_TIME {0}", this.PasswordReuseTime)).Append(Environment.NewLine);
                if (createMode || !originalProfile.PasswordVerifyFunction.Equals(this.PasswordVerifyFunction))
                    builder.Append(String.Format("\t\tPASSWORD_VERIFY_FUNCTION {0}", this.PasswordVerifyFunction)).Append(Environment.NewLine);
                if (createMode || !originalProfile.FailedLoginAttempts.Equals(this.FailedLoginAttempts))
                    builder.Append(String.Format("\t\tFAILED_LOGIN_ATTEMPTS {0}", this.FailedLoginAttempts)).Append(Environment.NewLine);
                if (createMode || !originalProfile.PasswordLockTime.Equals(this.PasswordLockTime))
                    builder.Append(String.Format("\t\tPASSWORD_LOCK_TIME {0}", this.PasswordLockTime)).Append(Environment.NewLine);
            }

			// The header is inserted at position 0 in reverse order, so LIMIT is added first and
			// CREATE or ALTER ends up above it.
			if (builder.Length > 0)
			{
				builder.Insert(0, Environment.NewLine).Insert(0, String.Format("\tLIMIT"));
				if (createMode)
					builder.Insert(0, Environment.NewLine).Insert(0, String.Format("CREATE PROFILE {0}", FullName));
				else
					builder.Insert(0, Environment.NewLine).Insert(0, String.Format("ALTER PROFILE {0}", originalProfile.FullName));
				// The trailing newline after the last limit is removed so that the semicolon ends
				// the final limit line.
				builder.Remove(builder.Length-Environment.NewLine.Length, Environment.NewLine.Length);
				builder.Append(";").Append(Environment.NewLine);
			}
			return builder.ToString();
		}
		
		#endregion
		#region Operations

		/// <summary>
		/// Obtiene el estado del objeto.
		/// </summary>
        /// <returns>Estado del objeto.</returns>
		public override DbObjectState GetObjectState ()
		{
			IDataReader rdr = null;
			DbObjectState result = DbObjectState.BrokenObject;
			try
			{
				// GROUP BY collapses the per-resource rows, so at most one row comes back and any
				// row means the profile exists.
				string query=String.Format(
															"SELECT profile FROM dba_profiles WHERE profile = '{0}' " +
															"GROUP BY profile", OracleNameConverter.Instance.DoubleStringQuote(Name));
				rdr = QueryHelper.ExecuteReader(ConnectionSupport, query);
				if (rdr.Read())
					result = DbObjectState.ActiveObject;
			}
			finally
			{
				if (rdr != null)
					rdr.Close();
				// A profile that is not found active loses its described state, so the next
				// Describe reloads it.
				if (result != DbObjectState.ActiveObject)
					isDescribed = false;
			}
			
			return result;
		}

		/// <summary>
        /// Obtiene la definición de este objeto a partir de la tabla <c>dba_profiles</c>.
		/// </summary>
		/// <param name="force">Si es cierto fuerza una descripción completa.</param>
		protected override void DoDescribe(bool force)
		{
			// Describes again when forced or when not yet described; otherwise the loaded limits
			// are reused.
			if (!(!force && isDescribed))
			{
				ServiceManager.Wait.Start();
				try
				{
					string query = string.Format(
						"SELECT * FROM dba_profiles WHERE profile = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(Name));
					IDataReader rdr = null;

					try
					{
						rdr = QueryHelper.ExecuteReader(ConnectionSupport, query);
						// Every row is applied here, each setting one resource limit;
						// an empty result means the profile no longer exists.
						if (rdr.Read())
						{
							do
								InitializeFromReader(rdr);
							while (rdr.Read());
						}
						else
							throw new NotExistedException(Name);
					}
					finally 
					{
						if (rdr != null && !rdr.IsClosed)
							rdr.Close();
					}
					// Reached only when the row was read, because a missing profile throws before
					// this point.
					isDescribed = true;
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}
		
		#endregion
	}
}
