using System;
using System.Linq;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class SdacEditorsTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The connection's component editor, as the IDE makes it for a TMSConnection, offers the connection editor among
        // its verbs; running that verb opens the connection editor form on the connection (other forms, such as the
        // offer of the missing database tools, are declined).
        [Fact]
        public void ConnectionEditorVerbOpensTheConnectionEditorOnTheConnection()
        {
            var connection = new TMSConnection(null) { Server = "dbhost", Username = "sa" };
            string server = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                if (Find(form, "edServer") != null) { timer.Stop(); server = Find(form, "edServer").Text; }
                form.Close();
            };
            timer.Start();
            try
            {
                var editor = new TMSConnectionEditor(connection, null);
                int verb = Enumerable.Range(0, editor.GetVerbCount()).Single(i => editor.GetVerb(i) == "Connection Editor...");
                editor.ExecuteVerb(verb);
            }
            finally { timer.Dispose(); }
            Assert.Equal("dbhost", server);
        }
    }
}
