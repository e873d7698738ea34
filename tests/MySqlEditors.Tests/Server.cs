using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.MySql;
using Moq;

namespace MySqlEditors.Tests
{
    /// <summary>
    /// The host's provider list, holding the MySQL module as its provider's object factory (the module's trial check
    /// stops the host's own load); the table editor registers its command handlers with the module.
    /// </summary>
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
    /// The test server (MariaDB on loopback unless the environment says otherwise), the MySQL module's data connection
    /// the editors' objects run their scripts through, and the shell services the editors ask for.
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

        /// <summary>The shell services the editors use while they are built and apply their changes.</summary>
        public static void Services()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
        }

        /// <summary>The MySQL module's data connection on the test server, opened as the host opens a connection.</summary>
        public static IDataConnectionSupport Support()
        {
            var support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = ConnectionString;
            support.Open();
            return support;
        }
    }
}
