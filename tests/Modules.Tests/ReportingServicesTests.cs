using System.Data;
using JallaRel.MySql.ReportingServices;
using Microsoft.ReportingServices.DataProcessing;
using Xunit;

namespace Modules.Tests
{
    public class ReportingServicesTests
    {
        [Fact]
        public void WrapperOpensWithTheCredentialsTheReportServerGives()
        {
            IDbConnectionExtension connection = new MySqlConnectionWrapper();
            connection.ConnectionString = Host.ServerString;
            connection.UserName = Host.User;
            connection.Password = Host.Password;
            connection.Open();
            try
            {
                Assert.Equal(ConnectionState.Open, ((MySqlConnectionWrapper)connection).UnderlyingConnection.State);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>A report's query runs as the report server runs it: the extension's command, a parameter, the reader's rows.</summary>
        [Fact]
        public void ReportQueryReadsItsRowsThroughTheExtension()
        {
            IDbConnectionExtension connection = new MySqlConnectionWrapper();
            connection.ConnectionString = Host.ServerString;
            connection.UserName = Host.User;
            connection.Password = Host.Password;
            connection.Open();
            try
            {
                var command = connection.CreateCommand();
                command.CommandText = "SELECT seq FROM seq_1_to_3 WHERE seq > :low";
                var low = command.CreateParameter();
                low.ParameterName = "low";
                low.Value = 1;
                command.Parameters.Add(low);
                var rows = new System.Collections.Generic.List<object>();
                using (var reader = command.ExecuteReader(Microsoft.ReportingServices.DataProcessing.CommandBehavior.SingleResult))
                    while (reader.Read())
                        rows.Add(System.Convert.ToInt32(reader.GetValue(0)));
                Assert.Equal(new object[] { 2, 3 }, rows);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
