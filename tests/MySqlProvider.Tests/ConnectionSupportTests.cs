using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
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
            // The shell's wait cursor and the provider list; the shell itself starts in ModuleTests only (a second
            // start in one process fails its editor module's load).
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), Activator.CreateInstance(Assembly.Load("054_SytaTor").GetType("WaitService", true)));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            IDataConnectionSupport support = null;
            try
            {
                support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
                support.ConnectionString = ConnectionString;
                test(support);
            }
            finally
            {
                if (support != null)
                    support.Dispose();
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

        [Fact]
        public void ListsTheDatabasesAndATableCreatedInOne()
        {
            WithSupport(support =>
            {
                support.ExecuteNonQuery("DROP TABLE IF EXISTS provider_listed; CREATE TABLE provider_listed (id INT)");
                try
                {
                    ArrayList databases = new ArrayList();
                    support.CreateChildren(databases, null, true, JallaRel.DbTools.SchemaType.ObjectBrowser, null);
                    MySqlDatabase database = databases.Cast<MySqlDatabase>().Single(d => d.Name == Env("MYSQL_DATABASE", "test"));
                    ArrayList tables = new ArrayList();
                    database.Tables.CreateChildren(tables, null, true, JallaRel.DbTools.SchemaType.ObjectBrowser, null);
                    Assert.Contains("provider_listed", tables.Cast<IDbObject>().Select(t => t.Name));
                }
                finally
                {
                    support.ExecuteNonQuery("DROP TABLE provider_listed");
                }
            });
        }

        [Fact]
        public void AnOleDbProcedureCallMarksEachParameterByPosition()
        {
            // The module's OLE DB provider support writes a stored-procedure command as a CALL with one "?" a parameter
            // (it follows the host's documents as it starts; an ODBC command carries the parameters, as an OLE DB one needs its provider).
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IDocumentService), new Moq.Mock<IDocumentService>().Object);
            try
            {
                var support = (IAdoNetProviderSupport)typeof(MySqlProviderModule).Assembly
                    .GetType("JallaRel.DbTools.MySql.MyOleDbProviderSupport", true)
                    .GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
                using (var command = new System.Data.Odbc.OdbcCommand("provider_proc"))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new System.Data.Odbc.OdbcParameter("a", 1));
                    command.Parameters.Add(new System.Data.Odbc.OdbcParameter("b", 2));
                    Assert.Equal("CALL provider_proc(?, ?)", support.CreateProcCall(command));
                }
            }
            finally
            {
                ServiceManager.RemoveAllServices();
            }
        }
    }
}
