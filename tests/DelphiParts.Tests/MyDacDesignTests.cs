using System;
using System.Linq;
using JallaRel.Dac.Design;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class MyDacDesignTests
    {
        // The palette registration (MyDacReg) puts the DAC's batch-move component on its page and the MySQL components on
        // theirs, the connection first.
        [Fact]
        public void PaletteRegistrationPutsTheComponentsOnTheirPages()
        {
            JallaRel.MyDac.Design.Units.MyDacReg.Register();
            Assert.Contains(Borland.Vcl.Units.Classes.Palette["Data Access"], c => c.InstanceType() == typeof(JallaRel.Dac.TCRBatchMove));
            var page = Borland.Vcl.Units.Classes.Palette["MySQL Access"].Select(c => c.InstanceType()).ToList();
            Assert.Equal(typeof(TMyConnection), page[0]);
            Assert.Equal(typeof(TMyConnectDialog), page.Last());
        }

        // The connection's connect dialog shows its form with the connection's user, server, port and database; what is
        // typed there does not reach the connection when the form is cancelled, and Execute reports no connection.
        [Fact]
        public void ConnectDialogShowsTheConnectionAndCancelLeavesItAsItWas()
        {
            var connection = new TMyConnection(null) { Username = "test", Server = "127.0.0.1", Port = 3307, Database = "test" };
            var dialog = new TMyConnectDialog(null) { StoreLogInfo = false };
            connection.ConnectDialog = dialog;
            string[] shown = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault(f => Find(f, "edPort") != null);
                if (form == null) return;
                timer.Stop();
                shown = new[] { "edUsername", "edServer", "edPort", "edDatabase" }.Select(n => Find(form, n).Text).ToArray();
                Find(form, "edUsername").Text = "other";
                ((WF.Button)Find(form, "btCancel")).PerformClick();
            };
            timer.Start();
            bool connected = dialog.Execute();
            timer.Dispose();
            Assert.Equal(new[] { "test", "127.0.0.1", "3307", "test" }, shown);
            Assert.False(connected);
            Assert.Equal("test", connection.Username);
        }

        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The embedded server's parameters editor, opened as the connection editor's Advanced button opens it, shows the
        // connection's parameters one a line; what is typed there becomes the connection's parameters on OK.
        [Fact]
        public void EmbeddedParamsEditorWritesTheEditedParamsBack()
        {
            var connection = new TMyEmbConnection(null);
            connection.Params.Text = "--basedir=.\r\n--datadir=data";
            string shown = null;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    var memo = Find(form, "Memo");
                    shown = memo.Text;
                    memo.Text = "--datadir=other";
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            var editor = new TMyEmbConParamsEditorForm(null, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c);
            Borland.Vcl.TModalResult result;
            try
            {
                editor.Connection = connection;
                timer.Start();
                result = editor.ShowModal();
            }
            finally { timer.Dispose(); editor.Free(); }
            Assert.Null(failure);
            Assert.Equal(new[] { "--basedir=.", "--datadir=data" }, shown.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal(Borland.Vcl.TModalResult.mrOk, result);
            Assert.Equal("--datadir=other", connection.Params.Text.Trim());
        }
    }
}
