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
    }
}
