using System;
using System.Collections.Generic;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects;
using Moq;

namespace MySqlModel.Tests
{
    /// <summary>
    /// The test server (MariaDB on loopback unless the environment says otherwise) and the host's part: the data
    /// connection the model asks for commands, its connection, server version and provider properties.
    /// </summary>
    internal static class Server
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static readonly string Database = Env("MYSQL_DATABASE", "test");

        public static MySqlConnection Open()
        {
            var connection = new MySqlConnection("Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") +
                ";User Id=" + Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Database + ";");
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
        }

        public static IDataConnectionSupport Support(MySqlConnection connection)
        {
            string[] version = connection.ServerVersion.Split('-')[0].Split('.');
            var properties = new Dictionary<string, object> {
                { "Unicode", true }, { "LowerCaseTableNames", false }, { "DefaultTableStorage", "InnoDB" },
                { "SystemPrivileges", new string[0] }, { "DatabasePrivileges", new string[0] } };
            var support = new Mock<IDataConnectionSupport>();
            support.SetupGet(s => s.IsOpen).Returns(true);
            support.SetupGet(s => s.Database).Returns(Database);
            support.SetupGet(s => s.ServerVersion).Returns(connection.ServerVersion);
            support.SetupGet(s => s.ServerVersionNumber).Returns(int.Parse(version[0]) * 10000 + int.Parse(version[1]) * 100 + int.Parse(version[2]));
            support.Setup(s => s.IsSupported(It.IsAny<string>())).Returns(true);
            support.Setup(s => s.GetProperty(It.IsAny<string>())).Returns((string name) => properties[name]);
            support.Setup(s => s.GetProperty("CharsetByCollation", It.IsAny<object[]>()))
                .Returns((string name, object[] args) => ((string)args[0]).Split('_')[0]);
            support.Setup(s => s.LockIDbConnection()).Returns(connection);
            support.Setup(s => s.CreateCommand(It.IsAny<string>())).Returns((string text) => new MySqlCommandWrapper(text, null));
            support.Setup(s => s.ExecuteNonQuery(It.IsAny<string>())).Callback((string text) => Run(connection, text));
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(MySqlNameConverter.Instance);
            var manager = new DbObjectManager(support.Object);
            support.SetupGet(s => s.DbObjectManager).Returns(manager);
            return support.Object;
        }
    }
}
