using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using Moq;

namespace MySqlEditors.Tests
{
    /// <summary>The MySQL provider's module: the command target the table editor registers its commands with.</summary>
    public class ProviderModule : IModule, ICommandTarget
    {
        public ModuleInfo Info { get { return new ModuleInfo { CommandGroup = "MySqlDatabase" }; } }
        public void Attach() { }
        public void Detach() { }
        public void SetupUI() { }
        public IToolWindowControl CreateToolWindowControl(string id) { return null; }
        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) { }
        public CommandStatus UpdateCommand(ICommand command) { return default(CommandStatus); }
        public CommandStatus InvokeCommand(ICommand command) { return default(CommandStatus); }
    }

    /// <summary>
    /// The test server (MariaDB on loopback unless the environment says otherwise) and the host's part: the data
    /// connection the editors' objects run their scripts through, and the shell services the editors ask for.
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

        /// <summary>The shell services the editors use while they are built and apply their changes.</summary>
        public static void Services()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            var provider = new Mock<IDatabaseProvider>();
            provider.Setup(p => p.CreateObject("Factory")).Returns(new ProviderModule());
            var providers = new Mock<IDatabaseProviderService>();
            providers.Setup(p => p[ConfigRes.MySqlProviderGuid]).Returns(provider.Object);
            ServiceManager.AddService(typeof(IDatabaseProviderService), providers.Object);
        }

        public static IDataConnectionSupport Support(MySqlConnection connection)
        {
            string[] version = connection.ServerVersion.Split('-')[0].Split('.');
            var properties = new Dictionary<string, object> {
                { "Unicode", true }, { "LowerCaseTableNames", false }, { "DefaultTableStorage", "InnoDB" } };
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
