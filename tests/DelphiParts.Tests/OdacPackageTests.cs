using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Borland.Vcl.Design.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac;
using JallaRel.Odac.Design;
using JallaRel.Odac.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    // The ODAC design package as the IDE loads it: its registration (once per process, as the IDE installs the package).
    // The package's start offers the missing database tools in a modal form: each form shown is counted and declined
    // with its own Cancel button, and its visible controls that lie outside it or over another are kept, as are its
    // caption and visible labels that show a resource key or a key's bare name instead of a text, and a question that
    // does not name the tools offered.
    [Collection("Modal forms")]
    public class OdacPackageTests
    {
        static readonly List<string> Misplaced = new List<string>(), Unworded = new List<string>();
        static readonly Regex ResourceName = new Regex(@"^(\w+(\.\w+)+:)?[sS][A-Z]\w*$");
        static OdacPackageTests() { DecliningForms(OraDesign.Register); }

        static int DecliningForms(Action Action)
        {
            int shown = 0;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                shown++;
                var controls = form.Controls.Cast<WF.Control>().Where(c => c.Visible).ToList();
                Misplaced.AddRange(controls.Where(c => !form.ClientRectangle.Contains(c.Bounds) ||
                    controls.Any(o => o != c && o.Bounds.IntersectsWith(c.Bounds))).Select(c => c.Name));
                Unworded.AddRange(new[] { form.Text }.Concat(controls.OfType<WF.Label>().Select(l => l.Text))
                    .Where(t => ResourceName.IsMatch(t)));
                string question = form.Controls.Find("lblQuestion", true)[0].Text;
                if (form.Text == "" || Download.ToolsNameStr == "" || ResourceName.IsMatch(Download.ToolsNameStr) ||
                    !question.Contains(Download.ToolsNameStr))
                    Unworded.Add(form.Text + ": " + question);
                ((WF.Button)form.Controls.Find("CancelBtn", true)[0]).PerformClick();
            };
            timer.Start();
            try { Action(); }
            finally { timer.Dispose(); }
            return shown;
        }

        // The palette registration (OraReg) puts the Oracle components on their page, the session first.
        [Fact]
        public void PaletteRegistrationPutsTheOracleComponentsOnTheirPage()
        {
            OraReg.Register();
            var page = Borland.Vcl.Units.Classes.Palette["Oracle Access"];
            Assert.Equal(typeof(TOraSession), page[0].InstanceType());
            Assert.Contains(page, c => c.InstanceType() == typeof(TConnectDialog));
        }

        // The registration gives the IDE stand-in each component's editor, editor form and design rules, and the
        // property editors (a query's SQL is edited in the DAC's SQL editor, a table's SQL is hidden).
        [Fact]
        public void RegistrationRegistersTheEditorsWithTheIde()
        {
            Assert.Equal(typeof(TOraSessionEditor),
                DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TOraSession)).Value.InstanceType());
            Assert.Contains(DesignIntf.PropertyEditors, e => e.ComponentClass.InstanceType() == typeof(TOraQuery) &&
                e.PropertyName == "SQL" && e.EditorClass.InstanceType() == typeof(TDAPropertyEditor));
            Assert.Contains(DesignIntf.PropertyEditors, e => e.ComponentClass.InstanceType() == typeof(TOraTable) &&
                e.PropertyName == "SQL" && e.EditorClass == null);
            TCREditorForm.MetaTCREditorForm form = null;
            TCRDesignUtilsAlias.h utils = null;
            Assert.True(CRDesign.FindComponentEditor(new TSmartQuery(null), ref form, ref utils));
            Assert.Equal(typeof(TSmartQueryEditorForm), form.InstanceType());
            Assert.Equal(typeof(TOraDesignUtilsAlias), utils.InstanceType());
        }

        // The registration adds the ODAC menu to the IDE's main menu: the product's items (no Oracle tools here, so none of
        // theirs), captioned with their texts; its developer tools item sets the tools' download for the developer tools and offers it (the developer
        // edition notice's layout), and its About item opens the about box. The start's offer and this one lie in their forms
        // and are worded.
        [Fact]
        public void MenuListsTheProductItemsAndTheToolsItemOffersTheDownload()
        {
            var main = new TDAMenu(null, false);
            var menu = Enumerable.Range(0, main.Count).Select(main.get_Items).Single(i => i.Name == OdacMenu.SCRMenuName);
            var product = menu.SubMenu;
            var items = Enumerable.Range(0, product.Count).Select(product.get_Items).Where(i => !i.IsSeparator).ToList();
            Assert.Equal(new[] { OdacMenu.sFAQName, OdacMenu.SHelpItemName, OdacMenu.SHomePageName, OdacMenu.SOdacPageName,
                OdacMenu.SOraToolsPageName, OdacMenu.SDBMonitorPageName, OdacMenu.sDeveloperToolsPageName, OdacMenu.SAboutItemName },
                items.Select(i => i.Name));
            Assert.DoesNotContain(items.Select(i => i.Caption).Concat(new[] { menu.Caption }),
                c => ResourceName.IsMatch(c));

            Download.UrlExeStr = null;
            Assert.Equal(1, DecliningForms(() => items.Single(i => i.Name == OdacMenu.sDeveloperToolsPageName).Click()));
            Assert.EndsWith("/oradevbds4dac.exe", Download.UrlExeStr);
            Assert.Empty(Misplaced);
            Assert.Empty(Unworded);

            // The About item opens the about box with the version and the tools' state filled in.
            string version = null, tools = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                if (form.Controls.Find("lbVersion", true).Length == 0) { form.Close(); return; }
                timer.Stop();
                version = form.Controls.Find("lbVersion", true).FirstOrDefault()?.Text;
                tools = form.Controls.Find("lbOraToolsVer", true).FirstOrDefault()?.Text;
                form.Close();
            };
            timer.Start();
            try { items.Last().Click(); }
            finally { timer.Dispose(); }
            Assert.Equal("6.50.0.37 ", version);
            Assert.Equal("not available", tools);
        }
    }
}
