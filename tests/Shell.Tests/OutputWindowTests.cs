using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards.TableMaintenance;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The shell's output window, with the panes the installer's part registers (OutputPanes.txt).</summary>
    public class OutputWindowTests
    {
        /// <summary>The text the output window shows: its active pane's.</summary>
        internal static string Text()
        {
            return ((IToolWindow)ServiceManager.Output.Window).HostedControl.Controls.OfType<TextBox>().Single().Text;
        }

        /// <summary>The table maintenance wizard's results go to the General pane; View output shows the window with them.</summary>
        [Fact]
        public void ViewOutputShowsTheMaintenanceResults()
        {
            WizardJobsTests.WithConnection("DROP TABLE IF EXISTS output_t; CREATE TABLE output_t (id INT)", "DROP TABLE IF EXISTS output_t", connection =>
            {
                using (TableMaintenanceWizard wizard = new TableMaintenanceWizard(WizardJobsTests.Node(connection, "Tables", "output_t"), connection.ConnectionSupport))
                    wizard.Execute();
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Output", "Standard"));
                Assert.True(ServiceManager.Output.Window.Visible);
                Assert.Equal("General", ServiceManager.Output.ActivePane);
                Assert.Contains("output_t\tcheck\tstatus\tOK", Text());
            });
        }
    }
}
