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
    }
}
