/*
 * Supplies the users-online module's data from MySQL. The constructor loads the connection string,
 * database owner, object qualifier and provider path through MySqlHelper.InitModule. Each query
 * method calls a stored procedure whose name is the owner and qualifier prefixed to a base name,
 * passing the portal id. GetStatistics reads six consecutive result sets from a single call into
 * one hashtable.
 */
using System;
using System.Data;
using JallaRel.MySql.DNN.DataProvider;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Modules.UsersOnline
{
    public class JallaRelMySqlDataProvider : DataProvider
    {
        private const string ProviderType = "data";

        // Private Members
        private string _connectionString;
        private string _objectQualifier;
        private ProviderConfiguration _providerConfiguration;
        private string _providerPath;

        // Constructors
        public JallaRelMySqlDataProvider()
        {
            // Starts the owner as empty rather than null, so an empty prefix remains if InitModule
            // leaves it unchanged.
            _databaseOwner = string.Empty;
            MySqlHelper.InitModule(ref _providerConfiguration, ref _connectionString, 
                                   ref _providerPath, ref _databaseOwner, ref _objectQualifier);
        }

        // Private Members
        private string _databaseOwner;

        private object GetNull(object Field)
        {
            return Null.GetNull(Field, DBNull.Value);
        }

        public override IDataReader GetOnlineUsers(int PortalId)
        {
            object[] parameters = new object[] { PortalId };
            // With owner "dbo." and qualifier "dnn_" the procedure is "dbo.dnn_GetOnlineUsers".
            // The reader is returned open, so the caller must close it.
            return MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetOnlineUsers", parameters);
        }

        public override System.Collections.Hashtable GetStatistics(int PortalId)
        {
            var hashtable = new System.Collections.Hashtable();
            object[] parameters = { PortalId };
            IDataReader dr = MySqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "GetOnlineUserStatistics", parameters);
            // Each block reads only the first row of its result set. An empty set leaves that key
            // out of the hashtable, so callers should test for a key before reading it.
            if (dr.Read())
            {
                hashtable.Add("AnonymousUserCount", dr[0]);
            }
            // Advancing happens whether or not a row was read, so result-set order alone decides
            // which key each value lands under.
            dr.NextResult();
            if (dr.Read())
            {
                hashtable.Add("OnlineUserCount", dr[0]);
            }
            dr.NextResult();
            if (dr.Read())
            {
                hashtable.Add("LastUsername", dr[0]);
                hashtable.Add("LastUserId", dr[1]);
            }
            dr.NextResult();
            if (dr.Read())
            {
                hashtable.Add("MembershipCount", dr[0]);
            }
            dr.NextResult();
            if (dr.Read())
            {
                hashtable.Add("MembershipToday", dr[0]);
            }
            dr.NextResult();
            if (dr.Read())
            {
                hashtable.Add("MembershipYesterday", dr[0]);
            }

            dr.Close();

            return hashtable;
        }

        // Public Properties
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
    }
}
