using System;
using System.Linq;
using Borland.Vcl.Design.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;
using JallaRel.MyDac.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    // The MyDAC design package as the IDE loads it. Its start marks the process as the IDE's (the atom the MyDAC
    // trial check looks for), so it runs in an application domain of its own: the other tests' trial checks never
    // see that mark, and the test reads back what the package registered there.
    [Collection("Modal forms")]
    public class MyDacPackageTests
    {
        static void RegisterAndRead()
        {
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) => WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault()?.Close();
            timer.Start();
            try { MyDesign.Register(); }
            finally { timer.Dispose(); }
            // The server control's registered editor opens its editor form on the component (as the IDE runs its first
            // verb); the form shows the component's table names.
            string shown = null;
            timer = new WF.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                timer.Stop();
                shown = form.Controls.Find("cbTableNames", true).Single().Text;
                form.Close();
            };
            timer.Start();
            try { new TMyServerControlEditor(new TMyServerControl(null) { TableNames = "a;b" }, null).ExecuteVerb(0); }
            finally { timer.Dispose(); }
            TCREditorForm.MetaTCREditorForm form = null;
            TCRDesignUtilsAlias.h utils = null;
            bool found = CRDesign.FindComponentEditor(new TMyQuery(null), ref form, ref utils);
            var main = new TDAMenu(null, false);
            var product = Enumerable.Range(0, main.Count).Select(main.get_Items).Single(i => i.Name == "sCRMenuName").SubMenu;
            AppDomain.CurrentDomain.SetData("read", new[] {
                DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TCustomMyConnection)).Value.InstanceType().Name,
                DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TMyServerControl)).Value.InstanceType().Name,
                DesignIntf.PropertyEditors.Single(e => e.ComponentClass.InstanceType() == typeof(TMyQuery) && e.PropertyName == "SQL").EditorClass.InstanceType().Name,
                DesignIntf.PropertyEditors.Single(e => e.ComponentClass.InstanceType() == typeof(TMyStoredProc) && e.PropertyName == "SQL").EditorClass?.InstanceType().Name ?? "hidden",
                found + " " + form.InstanceType().Name + " " + utils.InstanceType().Name,
                string.Join(",", Enumerable.Range(0, product.Count).Select(product.get_Items).Where(i => !i.IsSeparator).Select(i => i.Name)),
                shown,
                Borland.Vcl.GlobalAtoms.Find("6F6E8410-3681-42AA-B6C1-1FF9606C385D") != 0 ? "marked" : "unmarked" });
        }

        // The registration gives the IDE stand-in each component's editor with its editor form and design rules, the
        // property editors (a query's SQL is edited in the DAC's SQL editor, a stored procedure's SQL is hidden), and adds
        // the MyDAC menu with the product's items (its texts are hidden resources the tree lacks: the items keep their
        // key names; no query builder or monitor here, so no items of theirs). The server control's editor opens its form.
        [Fact]
        public void RegistrationRegistersTheEditorsWithTheIde()
        {
            var domain = AppDomain.CreateDomain("MyDAC design package", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(RegisterAndRead);
                Assert.Equal(new[] { "TMyConnectionEditor", "TMyServerControlEditor", "TDAPropertyEditor", "hidden",
                    "True TMyQueryEditorForm TMyDesignUtilsAlias",
                    "sHelpItemName,sFAQName,sHomePageName,sMydacPageName,sDBMonitorPageName,sDeveloperToolsPageName,sAboutItemName", "a, b", "marked" }, (string[])domain.GetData("read"));
            }
            finally { AppDomain.Unload(domain); }
            Assert.Equal(0, Borland.Vcl.GlobalAtoms.Find("6F6E8410-3681-42AA-B6C1-1FF9606C385D"));
        }
    }
}
