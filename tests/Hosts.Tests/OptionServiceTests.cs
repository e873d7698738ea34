using System;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// 009's option service and its options dialog, with the settings kept in the user's registry under a
    /// product key of the test's own.
    /// </summary>
    public class OptionServiceTests
    {
        /// <summary>What a user does in the dialog: opens a page, changes it, presses OK.</summary>
        internal class ChangingOptionsForm : OptionsForm
        {
            internal static Action<OptionsForm> OnShow;
            internal static DialogResult Result;

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                OnShow(this);
                DialogResult = Result;
            }
        }

        static string StartHost()
        {
            ServiceManager.RemoveAllServices();
            GlobalsService globals = new GlobalsService();
            string productKey = @"Software\HostsTests\" + Guid.NewGuid().ToString("N") + @"\";
            globals[ConfigRes.ProductKey] = productKey;
            ServiceManager.AddService(typeof(IGlobalsService), globals);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService> { DefaultValue = DefaultValue.Mock }.Object);
            return productKey;
        }

        /// <summary>OK stores the changed option; Cancel drops it.</summary>
        [Theory]
        [InlineData(DialogResult.OK, true)]
        [InlineData(DialogResult.Cancel, false)]
        public void OptionsDialogShowsThePagesAndStoresAChangedOption(DialogResult result, bool stored)
        {
            string productKey = StartHost();
            try
            {
                OptionService options = new OptionService(typeof(ChangingOptionsForm));
                ServiceManager.AddService(typeof(IOptionService), options);
                string[] shown = null;
                ChangingOptionsForm.Result = result;
                ChangingOptionsForm.OnShow = form =>
                {
                    shown = form.Tree.Nodes.Cast<TreeNode>().SelectMany(folder => folder.Nodes.Cast<TreeNode>()
                        .Select(page => folder.Text + "/" + page.Name)).ToArray();
                    form.Tree.SelectedNode = form.Tree.Nodes.Find(ConfigRes.OptionPageOutput, true)[0];
                    ((CheckBox)form.Controls.Find("chkShowEventTime", true)[0]).Checked = true;
                };

                options.EditOptions();

                Assert.Contains(ConfigRes.OptionId_EnvironmentFolder + "/" + ConfigRes.OptionPageOutput, shown);
                Assert.Equal(stored, new OptionService().GetValue("ShowEventTime"));
            }
            finally
            {
                ServiceManager.RemoveAllServices();
                Registry.CurrentUser.DeleteSubKeyTree(productKey.TrimEnd('\\'), false);
            }
        }
    }
}
