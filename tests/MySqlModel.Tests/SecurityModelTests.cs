using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.Security.MySql;
using Xunit;

namespace MySqlModel.Tests
{
    public class SecurityModelTests
    {
        [Fact]
        public void SecurityListsTheServersAccounts()
        {
            using (var connection = Server.Open())
            {
                var security = new MySqlSecurity(Server.Support());
                var users = new ArrayList();
                security.CreateChildren(users, null, true, SchemaType.CurrentUser, null);

                var test = users.Cast<MySqlUser>().Where(u => u.Name == "test").Select(u => u.Host).ToArray();
                Assert.Contains("localhost", test);
                Assert.Contains("127.0.0.1", test);
            }
        }
    }
}
