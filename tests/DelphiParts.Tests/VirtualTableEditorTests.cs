using System;
using System.IO;
using System.Linq;
using Borland.Vcl;
using Borland.Vcl.Design.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class VirtualTableEditorTests
    {
        static string Rows(TDataSet t)
        {
            var s = "";
            t.DisableControls();
            try { for (t.First(); !t.Eof; t.Next()) s += t.FieldByName("ID").AsInteger + "=" + t.FieldByName("NAME").AsString + ";"; }
            finally { t.EnableControls(); }
            return s;
        }

        static WF.Control Find(WF.Control c, Func<WF.Control, bool> match) =>
            match(c) ? c : c.Controls.Cast<WF.Control>().Select(x => Find(x, match)).FirstOrDefault(x => x != null);

        // The virtual table's component editor (VTDesign's registration) opens its own data editor on the table's rows;
        // the editor's Save to file and Load from file buttons write them to a file and read them back (through the file
        // dialogs, answered here), and OK puts the editor's rows back in the table.
        [Fact]
        public void EditorOpensOnTheRowsSavesThemToAFileAndLoadsThemBack()
        {
            VTDesign.Register();
            var owner = new TComponent(null) { Name = "DataModule1" };
            var table = new TVirtualTable(owner) { Name = "VirtualTable1" };
            table.FieldDefs.Add("ID", TFieldType.ftInteger);
            table.FieldDefs.Add("NAME", TFieldType.ftString, 20);
            table.Open();
            foreach (var (id, name) in new[] { (1, "Ann"), (2, "Bob") })
            {
                table.Append();
                table.FieldByName("ID").AsInteger = id;
                table.FieldByName("NAME").AsString = name;
                table.Post();
            }
            var editorClass = (TCRDataSetEditor.ac)DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TVirtualTable)).Value;
            var editor = (TCRComponentEditor)editorClass.__n44d8890f883820620ec58307(table, null);
            Assert.Equal("Data Editor...", editor.GetVerb(0));

            string file = Path.Combine(Path.GetTempPath(), "w35-vt-" + Guid.NewGuid().ToString("N") + ".vtd");
            string caption = null, opened = null, cleared = null, loaded = null;
            int step = 0;
            bool dialogShown = false;
            TVTDataEditorForm vcl = null;
            var timer = new WF.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var forms = WF.Application.OpenForms.Cast<WF.Form>().ToList();
                if (step == 0 || step == 2)
                {
                    var form = forms.LastOrDefault(f => f.Controls.Find("btSaveToFile", true).Length > 0);
                    if (form == null) return;
                    vcl = (TVTDataEditorForm)Borland.Vcl.Units.Controls.FindControl(form.Handle);
                    if (step == 0)
                    {
                        caption = form.Text;
                        opened = Rows(vcl.LocalDataSet);
                        vcl.SaveDialog.FileName = file;
                        step = 1;
                        form.BeginInvoke(new Action(() => ((WF.Button)vcl.btSaveToFile.NativeControl).PerformClick()));
                    }
                    else
                    {
                        ((WF.Button)form.Controls.Find("btClear", true)[0]).PerformClick();
                        cleared = Rows(vcl.LocalDataSet);
                        vcl.OpenDialog.FileName = file;
                        step = 3;
                        form.BeginInvoke(new Action(() => ((WF.Button)vcl.btLoadFromFile.NativeControl).PerformClick()));
                    }
                }
                else if (step == 1 || step == 3)
                {
                    // The file dialog: its Save (Open) button takes the file name set before it was shown; it is clicked
                    // until the dialog has gone (a click before the dialog runs its loop is lost).
                    var button = forms.Select(f => Find(f, c => c is WF.Button b && (b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open"))).LastOrDefault(b => b != null);
                    if (button != null)
                    {
                        dialogShown = true;
                        ((WF.Button)button).PerformClick();
                    }
                    else if (dialogShown)
                    {
                        dialogShown = false;
                        step++;
                    }
                }
                else if (step == 4)
                {
                    timer.Stop();
                    loaded = Rows(vcl.LocalDataSet);
                    var form = forms.Last(f => f.Controls.Find("btOK", true).Length > 0);
                    ((WF.Button)form.Controls.Find("btOK", true)[0]).PerformClick();
                }
            };
            timer.Start();
            try { editor.ExecuteVerb(0); }
            finally { timer.Dispose(); }
            try
            {
                Assert.Equal("DataModule1.VirtualTable1", caption);
                Assert.Equal("1=Ann;2=Bob;", opened);
                Assert.True(File.Exists(file));
                Assert.Equal("", cleared);
                Assert.Equal("1=Ann;2=Bob;", loaded);
                Assert.Equal("1=Ann;2=Bob;", Rows(table));
            }
            finally { File.Delete(file); }
        }
    }

}
