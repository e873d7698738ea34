using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Security.MySql;
using Moq;
using Xunit;

namespace MySqlEditors.Tests
{
    public class SecurityEditorTests
    {
        [Fact]
        public void UserEditorPutsTheTypedHostIntoTheAccountScript()
        {
            Server.Services();
            var connection = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            connection.SetupGet(c => c.ServerVersionNumber).Returns(100500);
            var account = new MySqlUser("me_user", "localhost", connection.Object);
            account.IsNotCreated = true;
            var editor = (DbObjectEditor)MySqlObjectEditorFactory.Instance.CreateSecurityEditor("User", new Mock<ISecurityManager>().Object);
            editor.CreateControl();
            editor.Initialize(account, new Mock<IDbObjectDocument>().Object);

            editor.Controls.Find("edHost", true).Single().Text = "%.example.org";

            Assert.Contains("'me_user'@'%.example.org'", editor.LocalObject.GetDdlText(null));
        }
    }
}
