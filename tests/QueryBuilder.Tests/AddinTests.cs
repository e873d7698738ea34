using System;
using System.Windows.Forms;
using JallaRel.Common.Design.WizardBase;
using JallaRel.Common.Vs;
using JallaRel.MySql.Wizards;
using Moq;
using Xunit;

namespace QueryBuilder.Tests
{
    public class AddinTests
    {
        class MigrationWizard : Wizard, IMigrationOptions
        {
            public bool Project { get; set; }
            public ProviderKind SourceProvider { get; set; }
        }

        [Fact]
        public void MigrationOptionsPageShowsTheOptionsAndWritesTheChoiceBack()
        {
            using (var wizard = new MigrationWizard { SourceProvider = ProviderKind.Odbc })
            {
                var page = new MigrationOptionsPage(wizard);
                wizard.Pages.Add(page);
                wizard.Show();
                Assert.True(wizard.ShowPage(0));
                var odbc = (RadioButton)page.Controls.Find("rbOdbc", true)[0];
                Assert.True(odbc.Checked);
                Assert.Equal("Finish", wizard.ButtonNext.Text);

                ((RadioButton)page.Controls.Find("rbOleDb", true)[0]).Checked = true;
                ((RadioButton)page.Controls.Find("rbSolution", true)[0]).Checked = true;
                wizard.ButtonNext.PerformClick();

                Assert.Equal(ProviderKind.OleDb, wizard.SourceProvider);
                Assert.True(wizard.Project);
            }
        }

        class AddIn : IVsPackageOwner
        {
            public object Dte;
            public int Idle;
            public object GetService(Type serviceType) { return serviceType == typeof(EnvDTE.DTE) ? Dte : null; }
            public void OnIdle() { Idle++; }
        }

        [Fact]
        public void SelectionSinkStartsTheAddInOnceTheIdeHasItsDte()
        {
            var addIn = new AddIn();
            var sink = new SelectionEventsSink(addIn);
            sink.OnCmdUIContextChanged(1, 1);
            Assert.Equal(0, addIn.Idle);

            addIn.Dte = new Mock<EnvDTE.DTE>().Object;
            sink.OnCmdUIContextChanged(1, 1);
            sink.OnCmdUIContextChanged(2, 1);
            Assert.Equal(1, addIn.Idle);
        }

        [Fact]
        public void VisualStudioConnectsTheAddInWhoseCommandsOpenItsHelpAndFeedback()
        {
            var commands = new Mock<EnvDTE.Commands>();
            var help = new Mock<Microsoft.VisualStudio.VSHelp.Help>();
            var items = new Mock<EnvDTE.ItemOperations>();
            // The IDE's DTE object, which answers for its _DTE interface too (as a COM object does).
            var dte = new Mock<EnvDTE.DTE>().As<EnvDTE._DTE>();
            dte.SetupGet(d => d.Commands).Returns(commands.Object);
            dte.SetupGet(d => d.ItemOperations).Returns(items.Object);
            dte.Setup(d => d.GetObject("Help")).Returns(help.Object);
            var addIn = new Mock<EnvDTE.AddIn>();
            addIn.SetupGet(a => a.ProgID).Returns("JallaRel.MySql.Addin.Connect");

            var connect = new JallaRel.Common.Addin.Connect();
            Array custom = new object[0];
            connect.OnConnection(dte.Object, Extensibility.ext_ConnectMode.ext_cm_AfterStartup, addIn.Object, ref custom);
            commands.Verify(c => c.AddNamedCommand(addIn.Object, "Help", "Help", "Help", true, 0, ref It.Ref<object[]>.IsAny, It.IsAny<int>()));

            var status = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
            object text = null;
            connect.QueryStatus("Other.Help", EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            Assert.Equal(EnvDTE.vsCommandStatus.vsCommandStatusUnsupported, status);
            connect.QueryStatus("JallaRel.MySql.Addin.Connect.Help", EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            Assert.Equal(EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled, status);

            object input = null, output = null;
            bool handled = false;
            connect.Exec("JallaRel.MySql.Addin.Connect.Help", EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref input, ref output, ref handled);
            Assert.True(handled);
            help.Verify(h => h.DisplayTopicFromURL("ms-help://JallaRel.MySql/MyDirect/Overview.html"));

            connect.Exec("JallaRel.MySql.Addin.Connect.Feedback", EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref input, ref output, ref handled);
            items.Verify(i => i.Navigate("http://vendor.example/mysqlnet/feedback/?pn=MyDirect%20.NET&pv=4.70&s=2&pe=Professional&pt=yes&pp=NET2",
                EnvDTE.vsNavigateOptions.vsNavigateOptionsNewWindow));
        }
    }
}
