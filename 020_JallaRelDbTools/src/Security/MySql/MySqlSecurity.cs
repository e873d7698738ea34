using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// Implements a MySql database security.
	/// </summary>
	public class MySqlSecurity : DbSecurity
	{
		static string[] schemaGroups = new string[]{"User"};
		string[] systemPrivileges, databasePrivileges;

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlSecurity"/> class.
		/// </summary>
		/// <param name="connectionSupport">The connection support.</param>
		public MySqlSecurity(IDataConnectionSupport connectionSupport) : base(string.Empty, connectionSupport)
		{
			users = new DbObjectCollection(GlossaryRes.Users, new CreateObjectsDelegate(InternalCreateUsersList), new MySqlUserNameComparer(), false);
			users.DbObjectTypeName = "User";
		}

		/// <summary>
		/// Gets the name of owner or schema.
		/// </summary>
		/// <value>The owner.</value>
		[Browsable(false)]
		public override string Owner
		{
			get { return base.Owner; }
		}

		/// <summary>
		/// Gets the available system privileges.
		/// </summary>
		/// <value>The system privileges.</value>
		[Browsable(false)]
		public string[] SystemPrivileges
		{
			get
			{
				if (systemPrivileges == null)
				{
					StringCollection temp = new StringCollection();
					IDataReader reader = null;
					try
					{
						// From server 40100 the list comes from SHOW PRIVILEGES; older servers
						// expose only the *_priv columns of mysql.user.
						if (this.ConnectionSupport.ServerVersionNumber >= 40100)
						{
							reader = QueryHelper.ExecuteReader(this.ConnectionSupport, "SHOW PRIVILEGES");
							while (reader.Read())
							{
								string privilege = reader.GetString(reader.GetOrdinal("privilege"));
								// Usage and Grant Option are excluded since they are not grantable
								// rights in this list.
								if (string.Compare(privilege, "Usage", true) != 0 && string.Compare(privilege, "Grant Option", true) != 0)
								{
									StringBuilder b = new StringBuilder(privilege);
									int len = b.Length;
									//make sure first letter of every word is capital
									for (int i = 0; i < len; ++i)
									{
										// Capitalises each letter that follows a space, so "Create
										// temporary tables" becomes "Create Temporary Tables".
										int next = i + 1;
										if (b[i] == ' ' && next < len)
										{
											char c = b[next];
											b.Replace(c, Char.ToUpper(c), next, 1);
										}
									}
									temp.Add(b.ToString());
								}
							}
							//for some reason Execute is not on the list, so I force its inclusion
							string str = "Execute";
							if (!temp.Contains(str))
								temp.Add(str);	
						}
						else
						{
							reader = QueryHelper.ExecuteReader(SqlType.MySql, this.ConnectionSupport, "SELECT * FROM mysql.user WHERE user = ''", CommandBehavior.SchemaOnly);
							DataTable schemaTable = reader.GetSchemaTable();
							foreach (DataRow row in schemaTable.Rows)
							{
								string privilege = row["ColumnName"].ToString();
								if (string.Compare(privilege, "Grant_Priv", true) != 0)
								{

									privilege = MySqlSecurity.ColumnNameToPrivilege(privilege.ToLower());
									if (!MiscUtils.IsEmpty(privilege))
										temp.Add(privilege);
								}
							}
						}
					}
					finally
					{
						// Runs even when the query fails, so the cache is set to whatever was
						// read, possibly empty, and is not queried again until the connection
						// closes.
						systemPrivileges = new string[temp.Count];
						temp.CopyTo(systemPrivileges, 0);
						Array.Sort(systemPrivileges);
						if (reader != null && !reader.IsClosed)
							reader.Close();
					}
				}
				return systemPrivileges;
			}
		}

		/// <summary>
		/// Gets the available database privileges.
		/// </summary>
		/// <value>The database privileges.</value>
		[Browsable(false)]
		public string[] DatabasePrivileges
		{
			get
			{
				// Cached for the instance lifetime; unlike systemPrivileges it is not cleared when
				// the connection closes.
				if (databasePrivileges == null)
				{
					StringCollection temp = new StringCollection();
					IDataReader reader = null;
					try
					{
						reader = QueryHelper.ExecuteReader(SqlType.MySql, this.ConnectionSupport, "SELECT * from mysql.db", CommandBehavior.SchemaOnly);
						DataTable schemaTable = reader.GetSchemaTable();
						foreach (DataRow row in schemaTable.Rows)
						{
							string columnName = row["ColumnName"].ToString().ToLower();
							columnName = MySqlSecurity.ColumnNameToPrivilege(columnName);
							if (!MiscUtils.IsEmpty(columnName))
								temp.Add(columnName);
						}
					}
					finally
					{
						// Order is kept as in mysql.db, which the INSERT in MySqlUserHelper relies
						// on to line columns up with values.
						databasePrivileges = new string[temp.Count];
                        temp.CopyTo(databasePrivileges, 0);
						if (reader != null && !reader.IsClosed)
							reader.Close();
					}
				}
				return databasePrivileges;
			}
		}

		/// <summary>
		/// Gets the names of the schema's object groups.
		/// </summary>
		/// <returns>An array with the name of the schema's object groups.</returns>
		public override string[] GetSchemaInfoGroups()
		{
			return schemaGroups;
		}

		/// <summary>
		/// Converts a column name to privilege name.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns></returns>
		public static string ColumnNameToPrivilege(string columnName)
		{
			// Columns without "_priv" are not rights and map to an empty string, which callers
			// drop. For example create_tmp_table_priv gives "Create Temporary Tables".
			if (columnName.IndexOf("_priv") == -1)
				return string.Empty;
			string result = "";
			string[] pieces = columnName.Split('_');
			for(int i = 0; i < pieces.Length; ++i)
				if (pieces[i] != "priv")
				{
					string temp = pieces[i];
					switch (temp.ToLower())
					{
						case "repl": //Repliation is always abbreviated
							temp = "replication";
							break;
						case "tmp":	//Temporary is always abbreviated
							temp = "temporary";
							// Assumes a word follows "tmp"; it is replaced with "tables".
							pieces[i + 1] = "tables";
							break;
						case "db": //Database is not plural
							temp = "databases";
							break;
					}
					if (result != "")
						result += " ";
					result += temp.Substring(0, 1).ToUpper() + temp.Substring(1);
				}
			return result;
		}

		/// <summary>
		/// Creates a new <see cref="User"/>.
		/// </summary>
		/// <returns>A <see cref="User"/> instance associated
		/// to this security.</returns>
		public DbObject NewUser()
		{
			try
			{
				// Loads the user list first, so the default name below avoids existing names; a
				// MySQL error here means the login cannot read the grant tables.
				users.CreateChildren(null, null, false, this.SchemaType, null);
			}
			catch (Exception ex)
			{
				if (ex is JallaRel.MySql.MySqlException)
					ServiceManager.Messages.ShowError(null, new InvalidOperationException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex));
				return null;
			}
			string name = DbObjectCollection.GetDefaultObjectName(users, "user");
			// New users start with host "%" and are flagged as not yet created on the server.
			DbObject user = new MySqlUser(name, "%", this.ConnectionSupport);
			user.IsNotCreated = true;
			return user;
		}

		/// <summary>
		/// Gets the <see cref="IDbObject"/> instance corresponding
		/// to the type and name specified.
		/// </summary>
		/// <param name="fullName">The database name.</param>
		/// <param name="dbObjectType">Type of the database object.</param>
		/// <param name="args">(optional) Extra arguments to create the object.</param>
		/// <returns>A <see cref="IDbObject"/> instance.</returns>
		public override IDbObject GetObject(string fullName, Type dbObjectType, params Object[] args)
		{
			if (dbObjectType == typeof(MySqlUser))
				foreach (IDbObject user in users)
					if (user.FullName == fullName)
						return user;
			return base.GetObject (fullName, dbObjectType, args);
		}

		/// <summary>
		/// Creates all non-system (non-built in objects) schema information
		/// This is the opposite to <see cref="DbObject.PopulateChildren"/> which populates
		/// specific <see cref="DbObject"/> instances (usually a table, procedure, etc) but none
		/// of their child objects.
		/// For instance, creating children of a table is equal to populating its columns, etc.
		/// </summary>
		/// <param name="list">The <see cref="IList"/> to place the child objects.</param>
		/// <param name="command">An <see cref="IDbCommandWrapper"/> instance to create additional database
		/// objects if needed. Some class implementations use their own <see cref="IDbCommandWrapper"/>
		/// in this case this argument is ignored.</param>
		/// <param name="force">If false will create the children only if not previous created, 
		/// otherwise re-create all children.</param>
		/// <param name="schemaType">Type of the schema.</param>
		/// <param name="asyncOperation">(Optional) An <see cref="IAsyncOperation"/>
		/// used to notify progress and cancel the operation.</param>
		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			users.CreateChildren(list, command, force, schemaType, asyncOperation);
		}

		/// <summary>
		/// Resets the <see cref="DbObject.IsListComplex"/>,
		/// <see cref="DbObject.Description"/> and <see cref="DbObject.IsNotCreated"/> properties.
		/// This method calls does not affect children objects.
		/// This method is called when switching from Creation Script off mode to Creation Script on mode.
		/// </summary>
		/// <param name="dbObject">The <see cref="DbObject"/> to reset.</param>
		public override void ResetDescribe(DbObject dbObject)
		{
			foreach (MySqlUser user in Users)
				if (user != dbObject)
					user.ResetDescribe();
		}

		/// <summary>
		/// Creates a new <see cref="IDbObject"/> instance.
		/// </summary>
		/// <param name="objectType">Type of the object.</param>
		/// <returns>An <see cref="IDbObject"/> instance.</returns>
		public override DbObject CreateDbObject(string objectType)
		{
			if (objectType == "User")
				return this.NewUser();
			return null;
		}

		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, Object[] criteria)
		{
			if (groupName == "User")
				return GetUsersInfoQuery(schemaType, criteria);
			return base.GetObjectsQuery(groupName, schemaType, criteria);
		}

		string GetUsersInfoQuery(SchemaType schemaType, Object[] criteria)
		{
			string list;
			string expr = MySqlUser.AnalyzeUsersCriteria(criteria, out list);
			//In MySQL schemaType is ignored
			return string.Format("SELECT * FROM mysql.user WHERE '{0}' = '' OR CONCAT(user, '@*', host) IN ({1}) ORDER BY user, host", expr, list);
		}
	
		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshCollection)
		{
			switch (groupName)
			{
				case "User":
					this.CreateUsers(reader, list, asyncOperation);
					break;
				default:
					throw new NotImplementedException();
			}
		}

		void InternalCreateUsersList(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asynOperation)
		{
			IDataReader reader = this.GetSchemaInfo(GetUsersInfoQuery(schemaType, null), command, asynOperation);
			InternalCreateSchemaObjects("User", reader, list, asynOperation, false);
		}

		void CreateUsers(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			// do-while, so the reader is expected to be positioned on the first row already.
			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				MySqlUser user = new MySqlUser(reader, this.ConnectionSupport);
				list.Add(user);
			}
			while (reader.Read());
		}

		/// <summary>
		/// This method is called when <see cref="DbSecurity.ConnectionSupport"/> changes
		/// its <see cref="System.Data.IDbConnection.State"/> property.
		/// </summary>
		protected override void ConnectionSupportStateChange()
		{
			base.ConnectionSupportStateChange();
			if (!this.ConnectionSupport.IsOpen)
			{
				// Clears the cache so the next connection, possibly to another server version,
				// reloads the list.
				this.systemPrivileges = null;
			}
		}
	}
}
