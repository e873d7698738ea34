/*
 * Gives the Contacts module its data access by overriding the abstract DataProvider members to
 * call MySQL stored procedures through MySqlHelper. The constructor loads the connection string,
 * database owner and object qualifier once. Each override then prefixes the procedure name with
 * owner and qualifier and passes its arguments straight through.
 */
using DotNetNuke.Framework.Providers;
using JallaRel.MySql.DNN.DataProvider;
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke;
using System.Runtime.CompilerServices;

namespace DotNetNuke.Modules.Contacts {

	public class JallaRelMySqlDataProvider : DataProvider {

		#region "Private Members"

		const string ProviderType = "data";
		
		string _connectionString;

		string _databaseOwner;

		string _objectQualifier;
		
		ProviderConfiguration _providerConfiguration;
		
		string _providerPath;

		#endregion

		#region "Constructors"

		public JallaRelMySqlDataProvider() {

			// The fields are filled by reference here and never written again, so the properties
			// below stay fixed for the provider's lifetime. Owner "o." with qualifier "q_" would
			// make "o.q_AddContact".
			MySqlHelper.InitModule(ref _providerConfiguration, ref _connectionString, ref _providerPath, ref _databaseOwner, ref _objectQualifier);
			
		}

		#endregion

		#region "Properties"

		public string ConnectionString {
			get { return _connectionString; }
		}

		public string DatabaseOwner {
			get { return _databaseOwner; }
		}

		public string ObjectQualifier {
			get { return _objectQualifier; }
		}

		public string ProviderPath {
			get { return _providerPath; }
		}

		#endregion

		#region "Public Methods"

		public override int AddContact(int ModuleId, string UserName, string Name, string Role, string Email, string Contact1, string Contact2) {
			// Convert.ToInt32 turns a null scalar into 0, but a DBNull result throws.
			return Convert.ToInt32(MySqlHelper.ExecuteScalar(ConnectionString, DatabaseOwner + ObjectQualifier + "AddContact", ModuleId, UserName, Name, Role, Email, Contact1, Contact2));
		}

		public override void DeleteContact(int ItemId) {
			MySqlHelper.ExecuteNonQuery(ConnectionString, DatabaseOwner + ObjectQualifier + "DeleteContact", ItemId);
		}

        public override IDataReader GetContact(int ItemId, int ModuleId)
        {
            // The open reader goes back to the caller, who is left to close it.
            return MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetContact", ItemId, ModuleId);
        }

        public override IDataReader GetContacts(int ModuleId)
        {
            return MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetContacts", ModuleId);
		}

		private object GetNull(object Field) {
            // Returns DBNull.Value for a field that DotNetNuke's Null utility treats as its null
            // marker, else the field itself.
            return DotNetNuke.Common.Utilities.Null.GetNull(RuntimeHelpers.GetObjectValue(Field), System.DBNull.Value);
		}

		public override void UpdateContact(int ItemId, string UserName, string Name, string Role, string Email, string Contact1, string Contact2) {
			// Arguments match AddContact's order, with ItemId in ModuleId's place.
			MySqlHelper.ExecuteNonQuery(ConnectionString, DatabaseOwner + ObjectQualifier + "UpdateContact", ItemId, UserName, Name, Role, Email, Contact1, Contact2);
		}

		#endregion

	}

}
