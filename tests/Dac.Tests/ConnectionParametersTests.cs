using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class ConnectionParametersTests
    {
        [Fact]
        public void Pool_parameters_match_with_user_and_server_in_any_case_but_the_password_exactly()
        {
            var a = new TCRConnectionParameters { Username = "Scott", Server = "Db1", Password = "Tiger" };
            var b = new TCRConnectionParameters();
            b.Assign(a);
            b.Username = "SCOTT";
            b.Server = "db1";
            Assert.True(a.Equals(b));

            b.Password = "tiger";
            Assert.False(a.Equals(b));
        }
    }
}
