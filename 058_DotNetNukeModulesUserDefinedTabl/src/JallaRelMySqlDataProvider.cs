/*
 * Implements the User Defined Table data access for MySQL by forwarding each call to MySqlHelper
 * with the name of a stored routine. Each name is built by putting the configured database owner
 * and object qualifier in front of a fixed routine name. The constructor fills all connection
 * settings once through ref arguments to MySqlHelper.InitModule, and every method then reads them
 * through the read-only properties. Add methods convert the scalar result to an int, Get methods
 * hand back the helper's IDataReader, and Delete and Update methods discard any result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DotNetNuke;
using JallaRel.MySql.DNN.DataProvider;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Modules.UserDefinedTable
{
	/// <summary>
	/// Data access class for User Defined Table
	/// </summary>
	public class JallaRelMySqlDataProvider : DataProvider
	{
		private const string ProviderType = "data";
		/// <summary>
		/// The constructor's InitModule call is the only place that assigns these fields, through
		/// ref arguments. No other member of this class writes them.
		/// </summary>
		private Framework.Providers.ProviderConfiguration _providerConfiguration;
		private string _connectionString;
		private string _providerPath;
		private string _objectQualifier;
		private string _databaseOwner;

		#region Constructors

		public JallaRelMySqlDataProvider() {
            // This must complete before any data method runs, because every routine name and
            // connection comes from the fields set here.
            MySqlHelper.InitModule(ref _providerConfiguration, ref _connectionString, ref _providerPath, ref _databaseOwner, ref _objectQualifier);
		}

		#endregion

		#region Properties

			public string ConnectionString {
				get { return _connectionString; }
			}

			public string ProviderPath {
				get { return _providerPath; }
			}

			public string ObjectQualifier {
				get { return _objectQualifier; }
			}

			public string DatabaseOwner {
				get { return _databaseOwner; }
			}

		#endregion

		#region Public Functions
        
        public override int AddUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId, string FieldValue) {
            // With owner "dbo." and qualifier "dnn_", the routine called is
            // "dbo.dnn_AddUserDefinedData". Convert.ToInt32 returns 0 when the scalar is null and
            // throws when it is DBNull.Value.
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "AddUserDefinedData", UserDefinedRowId, UserDefinedFieldId, FieldValue));
        }

        public override int AddUserDefinedField(int ModuleId, string FieldTitle, bool Visible, string FieldType) {
            // Arguments are passed by position, so their order must match the stored routine's
            // parameter order.
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "AddUserDefinedField", ModuleId, FieldTitle, Visible, FieldType));
        }
        
        public override int AddUserDefinedRow(int ModuleId) {
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "AddUserDefinedRow", ModuleId));
        }

        public override void DeleteUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId) {
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "DeleteUserDefinedData", UserDefinedRowId, UserDefinedFieldId);
        }
        
        public override void DeleteUserDefinedField(int UserDefinedFieldId) {
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "DeleteUserDefinedField", UserDefinedFieldId);
        }

        public override void DeleteUserDefinedRow(int UserDefinedRowId) {
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "DeleteUserDefinedRow", UserDefinedRowId);
        }
        
        /// <summary>
        /// DotNetNuke's Null.GetNull returns DBNull.Value when Field holds the framework's null
        /// marker for its type. Otherwise it returns Field unchanged.
        /// </summary>
        private object GetNull(object Field) {
            return DotNetNuke.Common.Utilities.Null.GetNull(Field, DBNull.Value);
        }

        public override IDataReader GetUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId) {
            // The reader is returned directly to the caller without being read here.
            return MySqlHelper.ExecuteReader(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "GetUserDefinedData", UserDefinedRowId, UserDefinedFieldId);
        }

        public override IDataReader GetUserDefinedField(int UserDefinedFieldId) {
            return MySqlHelper.ExecuteReader(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "GetUserDefinedField", UserDefinedFieldId);
        }

        public override IDataReader GetUserDefinedFields(int ModuleId) {
            return MySqlHelper.ExecuteReader(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "GetUserDefinedFields", ModuleId);
        }

        public override IDataReader GetUserDefinedRow(int UserDefinedRowId, int ModuleId) {
            return MySqlHelper.ExecuteReader(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "GetUserDefinedRow", UserDefinedRowId, ModuleId);
        }

        public override IDataReader GetUserDefinedRows(int ModuleId) {
            return MySqlHelper.ExecuteReader(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "GetUserDefinedRows", ModuleId);
        }

        public override void UpdateUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId, string FieldValue) {
            // This is the only method that passes its value through GetNull. AddUserDefinedData
            // sends FieldValue unchanged.
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "UpdateUserDefinedData", UserDefinedRowId, UserDefinedFieldId, GetNull(FieldValue));
        }

		public override void UpdateUserDefinedField(int UserDefinedFieldId, string FieldTitle, bool Visible, string FieldType) {
            // Visible is passed as a .NET bool, and the helper converts it for the routine's
            // parameter.
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "UpdateUserDefinedField", UserDefinedFieldId, FieldTitle, Visible, FieldType);
        }

		public override void UpdateUserDefinedFieldOrder(int UserDefinedFieldId, int FieldOrder) {
            // The new FieldOrder is sent unchecked, so any range or uniqueness rule is left to the
            // stored routine.
            MySqlHelper.ExecuteNonQuery(this.ConnectionString, this.DatabaseOwner + this.ObjectQualifier + "UpdateUserDefinedFieldOrder", UserDefinedFieldId, FieldOrder);
        }

        #endregion

    }
}
