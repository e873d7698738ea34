using System;
using System.Linq;
using JallaRel.Odac;
using JallaRel.Odac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class OdacDesignTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The session editor opened on a TOraSession as the IDE opens it (the design package first offers the missing
        // database tools, declined here): its Info page tells that no Oracle client is loaded, and the server typed in
        // the editor is the session's once OK is pressed.
        [Fact]
        public void SessionEditorShowsTheClientStateAndWritesTheServerBack()
        {
            var session = new TOraSession(null) { Server = "dbhost:1521:ORCL", Username = "scott" };
            string info = null;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                if (Find(form, "edHome") == null) { form.Close(); return; }
                timer.Stop();
                try
                {
                    ((WF.TabControl)Find(form, "PageControl")).SelectedTab = (WF.TabPage)Find(form, "shInfo");
                    info = Find(form, "meInfo").Text;
                    Find(form, "edServer").Text = "otherhost:1522:XE";
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            TOraSessionEditorForm editor = null;
            try
            {
                editor = new TOraSessionEditorForm(null, TOraDesignUtilsAlias.e.ci);
                editor.Component = session;
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor?.Free(); }
            Assert.Null(failure);
            Assert.StartsWith("OCI: ", info);
            Assert.Contains("(not loaded)", info);
            Assert.Equal("otherhost:1522:XE", session.Server);
        }

        // The query editor opened on a TOraQuery for its SQLLock property, as the IDE opens it when that property is
        // edited, shows the update SQL page switched to the lock statement: the query's lock SQL is in its memo.
        [Fact]
        public void QueryEditorOpenedForSQLLockShowsTheLockStatement()
        {
            var query = new TOraQuery(null);
            query.SQL.Text = "SELECT * FROM DEPT";
            query.SQLLock.Text = "SELECT * FROM DEPT WHERE DEPTNO = :Old_DEPTNO FOR UPDATE NOWAIT";
            string page = null, memo = null;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                if (Find(form, "btBuilder") == null) { form.Close(); return; }
                timer.Stop();
                try
                {
                    var shown = ((WF.TabControl)Find(form, "PageControl")).SelectedTab;
                    page = shown.Name;
                    memo = Find(shown, "meSQL").Text;
                }
                catch (Exception ex) { failure = ex; }
                form.Close();
            };
            timer.Start();
            TOraQueryEditorForm editor = null;
            try
            {
                editor = new TOraQueryEditorForm(null, TOraDesignUtilsAlias.e.ci);
                editor.Component = query;
                editor.InitialProperty = "SQLLock";
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor?.Free(); }
            Assert.Null(failure);
            Assert.Equal("shEditSQL", page);
            Assert.Equal(query.SQLLock.Text.Trim(), memo.Trim());
        }

        // The server text of the session editor's detail mode: host, port and service split at the colons, the port
        // read as a number; a port that is no number is refused.
        [Fact]
        public void ServerTextSplitsIntoHostPortAndService()
        {
            string service = null, port = null, host = null;
            TOraDesignUtilsAlias.DivConnStr(TOraDesignUtilsAlias.e.ci, "db:01521:orcl", ref service, ref port, ref host);
            Assert.Equal(("db", "1521", "orcl"), (host, port, service));
            Assert.Equal("db:1521:orcl", TOraDesignUtilsAlias.MakeConnStr(TOraDesignUtilsAlias.e.ci, service, port, host));
            Assert.Throws<Exception>(() => TOraDesignUtilsAlias.DivConnStr(TOraDesignUtilsAlias.e.ci, "db:port", ref service, ref port, ref host));
        }
    }
}
