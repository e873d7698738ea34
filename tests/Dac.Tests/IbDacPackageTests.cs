using System;
using System.Linq;
using Borland.Vcl.Design.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design;
using JallaRel.IbDac.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace Dac.Tests
{
    // The IbDac design package as the IDE loads it: its registration (once per process, as the IDE installs the package).
    [Collection("Modal forms")]
    public class IbDacPackageTests
    {
        static IbDacPackageTests() { IBCDesign.Register(); }

        // The registration gives the IDE stand-in each component's editor, editor form and property editors.
        [Fact]
        public void RegistrationRegistersTheEditorsWithTheIde()
        {
            Assert.Equal(typeof(TIBCConnectionEditor),
                DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TIBCConnection)).Value.InstanceType());
            Assert.Contains(DesignIntf.PropertyEditors, e => e.ComponentClass.InstanceType() == typeof(TIBCConnection) &&
                e.PropertyName == "Database" && e.EditorClass.InstanceType() == typeof(TIBFileNameProperty));
            TCREditorForm.MetaTCREditorForm form = null;
            TCRDesignUtilsAlias.h utils = null;
            Assert.True(CRDesign.FindComponentEditor(new TIBCQuery(null), ref form, ref utils));
            Assert.Equal(typeof(TIBCQueryEditorForm), form.InstanceType());
            Assert.Equal(typeof(TIBCDesignUtils), utils.InstanceType());
        }

        // The registration adds the package's menu to the IDE's main menu: the product's items in order (FAQ, help, web
        // pages, About last); its About item opens the about box with the version filled in.
        [Fact]
        public void MenuListsTheProductItemsAndAboutOpensTheAboutBox()
        {
            var main = new TDAMenu(null, false);
            var product = Enumerable.Range(0, main.Count).Select(main.get_Items).Single(i => i.Name == IBCMenu.sCRMenuName).SubMenu;
            var items = Enumerable.Range(0, product.Count).Select(product.get_Items).Where(i => !i.IsSeparator).ToList();
            Assert.Equal(new[] { IBCMenu.sFAQName, IBCMenu.sHelpItemName, IBCMenu.sHomePageName, IBCMenu.sIbDacPageName,
                IBCMenu.sDBMonitorPageName, IBCMenu.sAboutItemName }, items.Select(i => i.Name));

            string version = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                timer.Stop();
                version = form.Controls.Find("lbVersion", true).FirstOrDefault()?.Text;
                form.Close();
            };
            timer.Start();
            try { items.Last().Click(); }
            finally { timer.Dispose(); }
            Assert.Equal("2.20.0.12 ", version);
        }
    }
}
