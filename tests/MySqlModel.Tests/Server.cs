using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.MySql;
using Moq;

namespace MySqlModel.Tests
{
    /// <summary>The host's provider list, holding the MySQL module as its provider's object factory (the module's trial check stops the host's own load).</summary>
    internal class Providers : ArrayList, IDatabaseProviderService, IDatabaseProvider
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

    /// <summary>
    /// The test server (MariaDB on loopback unless the environment says otherwise) and the MySQL module's data
    /// connection on it, which the model asks for commands, its connection, server version and provider properties.
    /// </summary>
    internal static class Server
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static readonly string Database = Env("MYSQL_DATABASE", "test");

        static readonly string ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") +
            ";User Id=" + Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Database + ";";

        public static MySqlConnection Open()
        {
            var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        public static void Run(MySqlConnection connection, params string[] statements)
        {
            foreach (string sql in statements)
                new MySqlCommand(sql, connection).ExecuteNonQuery();
        }

        static Server()
        {
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
        }

        /// <summary>The MySQL module's data connection on the test server, as the module makes it for a connection.</summary>
        public static IDataConnectionSupport Support()
        {
            var support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = ConnectionString;
            // Opened, as the host opens a connection before it lists its objects.
            support.Open();
            return support;
        }
    }
}
