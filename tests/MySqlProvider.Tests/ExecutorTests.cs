using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Moq;
using Xunit;

namespace MySqlProvider.Tests
{
    public class ExecutorTests
    {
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

        /// <summary>
        /// The module's executor runs a script statement by statement: the rows of its query come back as a table,
        /// and the note the server sends with another statement goes to the output.
        /// </summary>
        [Fact]
        public void MySqlExecutorRunsAScriptAndOutputsTheServersNotes()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), Activator.CreateInstance(Assembly.Load("054_SytaTor").GetType("WaitService", true)));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            List<string> output = new List<string>();
            Mock<IOutputService> outputService = new Mock<IOutputService>();
            outputService.Setup(o => o.OutputString(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>()))
                .Callback<string, string, bool>((pane, text, activate) => output.Add(text));
            ServiceManager.AddService(typeof(IOutputService), outputService.Object);
            Mock<IAsyncOperationService> operations = new Mock<IAsyncOperationService>();
            operations.SetupGet(o => o.Target).Returns(new Mock<System.ComponentModel.ISynchronizeInvoke>().Object);
            ServiceManager.AddService(typeof(IAsyncOperationService), operations.Object);
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            try
            {
                support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                    Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
                IAsyncSqlOperation executor = (IAsyncSqlOperation)MySqlProviderModule.Instance.CreateObject("SqlExecutor");
                DataSet shown = null;
                executor.ShowData += dataSet => shown = dataSet;
                executor.ConnectionSupport = support;
                executor.Sql = "DROP TABLE IF EXISTS executor_absent; SELECT 'two' AS t";
                executor.Invoke();

                Assert.Equal("two", shown.Tables[0].Rows[0]["t"]);
                Assert.Contains(output, text => text.Contains("1051") && text.Contains("executor_absent"));
            }
            finally
            {
                support.Dispose();
                ServiceManager.RemoveAllServices();
            }
        }
    }
}
