using System.Linq;
using JallaRel.IbDac;
using Xunit;
using WF = System.Windows.Forms;

namespace Dac.Tests
{
    [Collection("Modal forms")]
    public class IbDacConnectDialogTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The connect dialog shows its form with the connection's user, server and database; what is typed there does
        // not reach the connection when the form is cancelled, and Execute reports no connection.
        [Fact]
        public void ConnectDialogShowsTheConnectionAndCancelLeavesItAsItWas()
        {
            var connection = new TIBCConnection(null) { Username = "sysdba", Server = "127.0.0.1", Database = "test.fdb" };
            var dialog = new TIBCConnectDialog(null) { StoreLogInfo = false };
            connection.ConnectDialog = dialog;
            string[] shown = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                shown = new[] { Find(form, "edUsername").Text, Find(form, "edServer").Text, Find(form, "edDatabase").Text };
                Find(form, "edUsername").Text = "other";
                ((WF.Button)Find(form, "btCancel")).PerformClick();
            };
            timer.Start();
            bool connected = dialog.Execute();
            timer.Dispose();
            Assert.Equal(new[] { "sysdba", "127.0.0.1", "test.fdb" }, shown);
            Assert.False(connected);
            Assert.Equal("sysdba", connection.Username);
        }
    }
}
