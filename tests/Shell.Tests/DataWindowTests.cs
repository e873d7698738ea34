using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DbDataTable = JallaRel.Common.DbDataTable;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    public class DataWindowTests
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static T FindChild<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// View > Data Window brings up the data view (028's) in its tool window. Given the rows of a MariaDB table, read
        /// through the MySQL module's connection (handed out as it stands: its start through the shell ends at the trial check) as its executor hands them over,
        /// the view shows them and the shell's Print command takes the data window for its grid.
        /// </summary>
        [Fact]
        public void DataWindowShowsTheRowsOfAMariaDbTable()
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            support.ExecuteNonQuery("DROP TABLE IF EXISTS data_viewed; CREATE TABLE data_viewed (id INT, name VARCHAR(20)); " +
                "INSERT INTO data_viewed VALUES (1, 'first'), (2, 'second')");
            try
            {
                ServiceManager.Commands.InvokeCommand("DataWindow", "Standard");
                Control view = ((IToolWindow)ServiceManager.DataView.Window).HostedControl;

                DbDataTable table = new DbDataTable("data_viewed");
                IDbConnection connection = support.LockIDbConnection();
                try
                {
                    IDbCommand command = connection.CreateCommand();
                    command.CommandText = "SELECT id, name FROM data_viewed ORDER BY id";
                    using (IDataReader reader = command.ExecuteReader())
                        table.Load(reader);
                }
                finally
                {
                    support.UnlockIDbConnection(connection);
                }
                DataSet data = new DataSet();
                data.Tables.Add(table);
                ((IDataView)view).ViewData(data);

                ColumnView grid = (ColumnView)FindChild<GridControl>(view).MainView;
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("second", grid.GetRowCellValue(1, "name"));
                ServiceManager.Commands.UpdateCommand("Print", "Standard");
                Assert.True(ServiceManager.Commands.FindCommand("Print", "Standard").Enabled);
            }
            finally
            {
                support.ExecuteNonQuery("DROP TABLE IF EXISTS data_viewed");
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }
    }
}
