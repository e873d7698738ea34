using System;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Shell.Tests
{
    public class ShellStartTests
    {
        [Fact]
        public void MainFormComesUpWithItsMenusAndTheProjectsModule()
        {
            // The program starts with no services; other tests of the run may have added some.
            ServiceManager.RemoveAllServices();
            Assembly shell = Assembly.Load("054_SytaTor");
            object commandLine = Activator.CreateInstance(shell.GetType("CommandLineParser"), '/');
            MethodInfo start = shell.GetType("Program").GetMethod("Start", BindingFlags.Static | BindingFlags.NonPublic);
            Form mainForm = (Form)start.Invoke(null, new[] { commandLine });
            try
            {
                mainForm.Show();
                Application.DoEvents();

                foreach (string menu in new[] { "CRFileMenu", "CRToolsMenu", "CRHelpMenu" })
                    Assert.True(ServiceManager.CommandBars[menu].Controls.Count > 0, menu);
                // The projects module (053) was loaded from Modules.xml and gave its commands.
                Assert.NotNull(ServiceManager.Commands.FindCommand("OpenProject", "Project"));
                Assert.NotNull(ServiceManager.GetService(typeof(IProjectService)));
            }
            finally
            {
                mainForm.Dispose();
                ServiceManager.RemoveAllServices();
            }
        }
    }
}
