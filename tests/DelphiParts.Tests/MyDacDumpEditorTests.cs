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
    public class MyDacDumpEditorTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The dump editor shows the dump's objects as check boxes; on OK the objects are rebuilt from the boxes alone, so
        // a box unchecked drops its object and a box checked adds one.
        [Fact]
        public void DumpEditorRebuildsObjectsFromTheBoxes()
        {
            var dump = new TMyDump(null) { Objects = TMyDumpObjects.doTables | TMyDumpObjects.doData };
            bool tablesShown = false, usersShown = true;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    tablesShown = ((WF.CheckBox)Find(form, "cbTables")).Checked;
                    usersShown = ((WF.CheckBox)Find(form, "cbUsers")).Checked;
                    ((WF.CheckBox)Find(form, "cbTables")).Checked = false;
                    ((WF.CheckBox)Find(form, "cbUsers")).Checked = true;
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            var editor = new TMyDumpEditorForm(null, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c);
            try
            {
                editor.Dump = dump;
                timer.Start();
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor.Free(); }
            Assert.Null(failure);
            Assert.True(tablesShown);
            Assert.False(usersShown);
            Assert.Equal(TMyDumpObjects.doUsers | TMyDumpObjects.doData, dump.Objects);
        }

        class ChosenFile : Borland.Vcl.TOpenDialog { public ChosenFile() : base(null) { } public override bool Execute() => true; }

        // A script imported into the dump editor is the dump's SQL at once, and Restore is enabled for it.
        [Fact]
        public void ImportedScriptBecomesTheDumpSqlAndEnablesRestore()
        {
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "insert into t values (1);");
            var dump = new TMyDump(null);
            bool restoreEnabled = false;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            var editor = new TMyDumpEditorForm(null, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c);
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    editor.OpenDialog = new ChosenFile { FileName = file };
                    ((WF.Button)Find(form, "btImport")).PerformClick();
                    restoreEnabled = editor.btRestore.Enabled;
                    ((WF.Button)Find(form, "btOK")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            try
            {
                editor.Dump = dump;
                timer.Start();
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor.Free(); System.IO.File.Delete(file); }
            Assert.Null(failure);
            Assert.True(restoreEnabled);
            Assert.Equal("insert into t values (1);", dump.SQL.Text.Trim());
        }
    }
}
