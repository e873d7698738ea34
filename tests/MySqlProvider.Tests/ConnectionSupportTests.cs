using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using Xunit;

namespace MySqlProvider.Tests
{
    public class ConnectionSupportTests
    {
        /// <summary>The host's provider list, holding the MySQL module as its provider's object factory.</summary>
        class Providers : ArrayList, IDatabaseProviderService, IDatabaseProvider
        {
            public IDatabaseProvider this[object index] { get { return this; } }
            public Guid Guid { get { return MySqlProviderModule.Instance.Guid; } }
            public Guid ModuleId { get { return Guid; } }
            public string DisplayName { get { return "MySQL"; } }
            public object CreateObject(string objectType)
            {
                return objectType == "Factory" ? MySqlProviderModule.Instance : MySqlProviderModule.Instance.CreateObject(objectType);
            }
        }

        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>The test server (MariaDB on loopback unless the environment says otherwise).</summary>
        static readonly string ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") +
            ";User Id=" + Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";

        static void WithSupport(Action<IDataConnectionSupport> test)
        {
            Form mainForm = ModuleTests.StartShell();
            IDataConnectionSupport support = null;
            try
            {
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
                support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
                support.ConnectionString = ConnectionString;
                test(support);
            }
            finally
            {
                if (support != null)
                    support.Dispose();
                mainForm.Dispose();
                ServiceManager.RemoveAllServices();
            }
        }

        [Fact]
        public void OpensAConnectionAndListsTheServersDatabases()
        {
            WithSupport(support =>
            {
                support.Open();
                Assert.True(support.IsOpen);
                Assert.True(support.IsSupported("SupportsInformationSchema"));
                Assert.Contains(Env("MYSQL_DATABASE", "test"), support.GetDatabaseNames(false));

                IDbConnection connection = support.LockIDbConnection();
                Assert.Equal(ConnectionState.Open, connection.State);
                support.UnlockIDbConnection(connection, false);
                support.Close();
                Assert.False(support.IsOpen);
            });
        }
    }
}
