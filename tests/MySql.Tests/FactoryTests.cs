using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class FactoryTests
    {
        [Fact]
        public void CreatesWorkingObjects()
        {
            MySqlDirectFactory factory = MySqlDirectFactory.Instance;
            using (IDbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = Server.ConnectionString();
                connection.Open();
                IDbCommand command = factory.CreateCommand();
                command.Connection = connection;
                command.CommandText = "SELECT :n + 1";
                IDbDataParameter parameter = factory.CreateParameter();
                parameter.ParameterName = "n";
                parameter.Value = 41;
                command.Parameters.Add(parameter);
                Assert.Equal(42L, Convert.ToInt64(command.ExecuteScalar()));
                IDbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet data = new DataSet();
                adapter.Fill(data);
                Assert.Equal(1, data.Tables[0].Rows.Count);
            }
        }
    }
}
