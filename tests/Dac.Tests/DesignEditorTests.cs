using System;
using System.Linq;
using JallaRel.Dac.Design.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace Dac.Tests
{
    // The tests that show modal forms run one after another (they find their form among the open ones).
    [Collection("Modal forms")]
    public class DesignEditorTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The IbDac SQL editor, opened on a component as the IDE opens it, shows the component's SQL in the memo of its SQL
        // page; what is typed there goes back to the component when the editor is closed with OK.
        [Fact]
        public void SqlEditorShowsTheSqlAndWritesTheEditedTextBack()
        {
            var sql = new TIBCSQL(null) { Name = "IBCSQL1" };
            sql.SQL.Text = "select 1 from rdb$database";
            string shown = null;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    var memo = Find(Find(form, "shSQL"), "meSQL");
                    shown = memo.Text;
                    memo.Text = "select 2 from rdb$database";
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            timer.Start();
            var result = CRDesign.ShowEditor(TIBCSQLEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br, sql, null, "SQL");
            timer.Dispose();
            Assert.Null(failure);
            Assert.Equal("select 1 from rdb$database", shown.Trim());
            Assert.Equal(Borland.Vcl.TModalResult.mrOk, result);
            Assert.Equal("select 2 from rdb$database", sql.SQL.Text.Trim());
        }

        // The script editor shows a script's statements in its memo and writes the edited text back on OK.
        [Fact]
        public void ScriptEditorWritesTheEditedScriptBack()
        {
            var script = new TIBCScript(null) { Name = "IBCScript1" };
            script.SQL.Text = "create table t (a int);";
            string shown = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                var memo = Find(form, "meSQL");
                shown = memo.Text;
                memo.Text = "drop table t;";
                ((WF.Button)Find(form, "btOK")).PerformClick();
            };
            timer.Start();
            CRDesign.ShowEditor(JallaRel.Dac.Design.TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br, script, null, "");
            timer.Dispose();
            Assert.Equal("create table t (a int);", shown.Trim());
            Assert.Equal("drop table t;", script.SQL.Text.Trim());
        }

        // An editor hooks the application's messages while it is shown; once it is closed and freed the hook is gone.
        [Fact]
        public void A_closed_editor_leaves_no_message_hook_behind()
        {
            var app = Borland.Vcl.Units.Forms.Application;
            app.OnMessage = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                ((WF.Button)Find(WF.Application.OpenForms.Cast<WF.Form>().Last(), "btCancel")).PerformClick();
            };
            timer.Start();
            CRDesign.ShowEditor(JallaRel.Dac.Design.TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br, new TIBCScript(null) { Name = "IBCScript2" }, null, "");
            timer.Dispose();
            Assert.Null(app.OnMessage);
        }
    }
}
