using System;
using System.Linq;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using JallaRel.SDac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class SdacDesignTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The connection editor, opened on a connection as its component editor opens it, shows the connection's
        // authentication; choosing Windows authentication sets it on the connection and disables user name and password.
        [Fact]
        public void ConnectionEditorWindowsAuthenticationDisablesUserAndPassword()
        {
            var connection = new TMSConnection(null) { Server = "127.0.0.1", Username = "sa" };
            connection.Authentication = TMSAuthentication.auServer;
            int shownAuth = -2;
            bool userEnabled = true, passwordEnabled = true;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    var group = Find(form, "rgAuth");
                    shownAuth = group.Controls.Cast<WF.RadioButton>().ToList().FindIndex(r => r.Checked);
                    ((WF.RadioButton)group.Controls[0]).PerformClick();
                    userEnabled = Find(form, "edUsername").Enabled;
                    passwordEnabled = Find(form, "edPassword").Enabled;
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            var editor = new TMSConnectionEditorForm(null, TMSDesignUtilsAlias.h.bl);
            try
            {
                editor.Connection = connection;
                timer.Start();
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor.Free(); }
            Assert.Null(failure);
            Assert.Equal((int)TMSAuthentication.auServer, shownAuth);
            Assert.False(userEnabled);
            Assert.False(passwordEnabled);
            Assert.Equal(TMSAuthentication.auWindows, connection.Authentication);
        }
    }
}
