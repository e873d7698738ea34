using System;
using System.Data;
using System.Linq;
using System.Text;
using Borland.Data.Common;
using Borland.Data.Schema;
using Xunit;

namespace MySql.Tests
{
    public class BdpDriverTests
    {
        [Fact]
        public void RunsQueryThroughDriverInterfaces()
        {
            using (var setup = Server.Open())
                Server.Run(setup, "CREATE TABLE IF NOT EXISTS bdp_listed (id INT)");
            ISQLConnection connection = new MySqlConnection3();
            ((ConnectionBase2)connection).SetOptions("Pooling=false");
            Assert.Equal(0, connection.Connect(Server.Database, Server.User, Server.Password, Server.Host));
            try
            {
                ISQLCommand command = connection.CreateCommand();
                Assert.Equal(0, command.Prepare("SELECT ? + 1 AS n, 'x' AS s", 1));
                Assert.Equal(0, command.SetParameter(0, 1, ParameterDirection.Input, BdpType.Int32, BdpType.Int32, 4, 0, 0, 41, false));
                ISQLCursor cursor;
                short columns = 0;
                Assert.Equal(0, command.Execute(out cursor, ref columns));
                Assert.Equal(2, columns);
                Assert.Equal(0, cursor.Next());
                int value = 0, isNull = 0;
                Assert.Equal(0, cursor.GetLong(0, ref value, ref isNull));
                Assert.Equal(42, value);
                Assert.Equal(10, cursor.Next());
                cursor.Release();
                command.Release();
                DataTable tables = connection.GetMetaData().GetTables(Server.Database, TableType.Table);
                Assert.Contains(tables.Rows.Cast<DataRow>(), row => (string)row["Name"] == "bdp_listed");
            }
            finally
            {
                connection.Disconnect();
            }
        }

        /// <summary>The driver asks for a stored procedure's call text in the builder it hands over.</summary>
        [Fact]
        public void GivesTheStoredProcedureCallTextBack()
        {
            ISQLConnection connection = new MySqlConnection3();
            ((ConnectionBase2)connection).SetOptions("Pooling=false");
            Assert.Equal(0, connection.Connect(Server.Database, Server.User, Server.Password, Server.Host));
            try
            {
                CommandBase command = (CommandBase)connection.CreateCommand();
                StringBuilder text = new StringBuilder("bdp_proc");
                Assert.Equal(0, command.GetStoredProcedureSQL(text, null));
                Assert.StartsWith("call ", text.ToString());
                command.Release();
            }
            finally
            {
                connection.Disconnect();
            }
        }
    }
}
