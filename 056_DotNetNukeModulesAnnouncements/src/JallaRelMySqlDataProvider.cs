/*
 * Reads and writes announcement records through MySQL stored procedures for the DotNetNuke
 * announcements module. The constructor fills the connection, owner and qualifier settings once,
 * and every data method then builds its procedure name by prefixing owner and qualifier to a fixed
 * name. Arguments are passed as positional arrays, so their order must match the procedure's
 * parameter order.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;

using JallaRel.MySql;
using JallaRel.MySql.DNN.DataProvider;

namespace DotNetNuke.Modules.Announcements
{
    public class JallaRelMySqlDataProvider : DataProvider
    {
        #region Private Members

        private const string ProviderType = "data";
        private string _connectionString;
        private string _databaseOwner;
        private string _objectQualifier;
        private ProviderConfiguration _providerConfiguration;
        private string _providerPath;

        #endregion

        #region Constructors

        public JallaRelMySqlDataProvider()
        {
            // These settings are filled through ref parameters here and then read by every method,
            // so they hold whatever the helper sets before any call.
            MySqlHelper.InitModule(ref _providerConfiguration, ref _connectionString, ref _providerPath, ref _databaseOwner, ref _objectQualifier);
        }

        #endregion

        #region Properties
        public string ConnectionString
        {
            get { return _connectionString; }
        }

        public string DatabaseOwner
        {
            get { return _databaseOwner; }
        }

        public string ObjectQualifier
        {
            get { return _objectQualifier; }
        }

        public string ProviderPath
        {
            get { return _providerPath; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts a field that holds DotNetNuke's null marker value into DBNull.Value so the
        /// database stores a real null, and passes any other value through unchanged.
        /// </summary>
        private object GetNull(object Field)
        {
            return Null.GetNull(Field, DBNull.Value);
        }

        public override int AddAnnouncement(int ModuleId, string UserName, string Title, string URL, DateTime ExpireDate, string Description, int ViewOrder)
        {
            // ExpireDate and ViewOrder go through GetNull so that unset values become database
            // nulls rather than marker values.
            object[] args = new object[7] { ModuleId, UserName, Title, URL, GetNull(ExpireDate), Description, GetNull(ViewOrder) };
            // Convert.ToInt32 turns a null scalar into 0 but throws if the procedure returns
            // DBNull.
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(ConnectionString, DatabaseOwner + ObjectQualifier + "AddAnnouncement", args));
        }

        public override void DeleteAnnouncement(int ItemId)
        {
            object[] args = new object[1] { ItemId };
            MySqlHelper.ExecuteNonQuery(ConnectionString, DatabaseOwner + ObjectQualifier + "DeleteAnnouncement", args);
        }

        public override IDataReader GetAnnouncement(int ItemId, int ModuleId)
        {
            object[] args = new object[2] { ItemId, ModuleId };
            // The caller owns the returned open reader and must close it to release the
            // connection.
            return MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetAnnouncement", args);
        }

        public override IDataReader GetAnnouncements(int ModuleId)
        {
            object[] args = new object[1] { ModuleId };
            return MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetAnnouncements", args);
        }

        public override void UpdateAnnouncement(int ItemId, string UserName, string Title, string URL, DateTime ExpireDate, string Description, int ViewOrder)
        {
            // Same layout as AddAnnouncement, with ItemId in place of ModuleId to identify the
            // row.
            object[] args = new object[7] { ItemId, UserName, Title, URL, GetNull(ExpireDate), Description, GetNull(ViewOrder) };
            MySqlHelper.ExecuteNonQuery(ConnectionString, DatabaseOwner + ObjectQualifier + "UpdateAnnouncement", args);
        }

        #endregion
    }
}
