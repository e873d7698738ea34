using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The pages of 028 and 009 that the option service registers: shown in Tools > Options, their values kept
    /// in the user's registry under a product key of the test's own.
    /// </summary>
    public class OptionPagesTests
    {
        internal class UserOptionsForm : OptionsForm
        {
            internal static Action<OptionsForm> OnShow;

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                OnShow(this);
                DialogResult = DialogResult.OK;
            }
        }

        static void WithHost(Action<OptionService> test)
        {
            ServiceManager.RemoveAllServices();
            GlobalsService globals = new GlobalsService();
            string productKey = @"Software\HostsTests\" + Guid.NewGuid().ToString("N") + @"\";
            globals[ConfigRes.ProductKey] = productKey;
            ServiceManager.AddService(typeof(IGlobalsService), globals);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService> { DefaultValue = DefaultValue.Mock }.Object);
            try
            {
                OptionService options = new OptionService(typeof(UserOptionsForm));
                ServiceManager.AddService(typeof(IOptionService), options);
                test(options);
            }
            finally
            {
                ServiceManager.RemoveAllServices();
                Registry.CurrentUser.DeleteSubKeyTree(productKey.TrimEnd('\\'), false);
            }
        }

        /// <summary>Data Editor > General: paginal mode switched on and OK pressed; a new service reads it back.</summary>
        [Fact]
        public void OptionsDialogShowsThePagesAndKeepsAChangedValue()
        {
            WithHost(options =>
            {
                string[] shown = null;
                UserOptionsForm.OnShow = form =>
                {
                    shown = form.Tree.Nodes.Cast<TreeNode>().SelectMany(folder => folder.Nodes.Cast<TreeNode>())
                        .Select(page => page.Name).ToArray();
                    foreach (string id in new[] { "EnvGeneral", "DataEditorColors", "DataEditorPrint", "CodeFormattingGeneral",
                        "DbExplorerGeneral", ConfigRes.OptionPageDdlGlobal, ConfigRes.OptionPageDataEditorFormat, "DataEditorGeneral" })
                        form.Tree.SelectedNode = form.Tree.Nodes.Find(id, true)[0];
                    ((CheckBox)form.Controls.Find("chkDefaultPaginalMode", true)[0]).Checked = true;
                };

                options.EditOptions();

                Assert.Equal(9, shown.Length);
                Assert.True((bool)new OptionService().GetValue("DefaultPaginalMode"));
            });
        }

        /// <summary>Generate DDL > General: a switch of the global DDL group turned on in the grid is stored in the group.</summary>
        [Fact]
        public void DdlPageStoresASwitchedOption()
        {
            WithHost(options =>
            {
                IOptionPage page = options.CreateOptionPage(ConfigRes.OptionPageDdlGlobal);
                page.LoadToControls();
                DataTable rows = (DataTable)((GridControl)((Control)page).Controls.Find("gridControl", true)[0]).DataSource;
                rows.Select("FieldName = 'AppendDdlToActiveDocument'")[0]["Active"] = true;
                page.ApplyChanges();
                ((Control)page).Dispose();

                Assert.True((bool)options.GetValue(ConfigRes.OptionGroupDdlGlobal, "AppendDdlToActiveDocument"));
            });
        }

        /// <summary>The colours page changes the colour of the row kind picked, and only that one.</summary>
        [Fact]
        public void ColorsPageStoresTheColourOfThePickedRowKind()
        {
            WithHost(options =>
            {
                using (DataEditorColorsOptions page = new DataEditorColorsOptions())
                {
                    page.LoadToControls();
                    ((ComboBox)page.Controls.Find("edStyle", true)[0]).SelectedIndex = 1;
                    ((ColorEdit)page.Controls.Find("edBackColor", true)[0]).Color = Color.Red;
                    page.ApplyChanges();
                }

                Assert.Equal(Color.Red, options.OddRowBackColor);
                Assert.Equal(SystemColors.Window, options.EvenRowBackColor);
            });
        }
    }
}
