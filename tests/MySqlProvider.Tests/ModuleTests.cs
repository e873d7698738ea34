using System;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using Xunit;

namespace MySqlProvider.Tests
{
    public class ModuleTests
    {
        /// <summary>Starts the shell (054) the way its Main does, up to the loaded startup modules.</summary>
        internal static Form StartShell()
        {
            ServiceManager.RemoveAllServices();
            Assembly shell = Assembly.Load("054_SytaTor");
            object commandLine = Activator.CreateInstance(shell.GetType("CommandLineParser"), '/');
            MethodInfo start = shell.GetType("Program").GetMethod("Start", BindingFlags.Static | BindingFlags.NonPublic);
            return (Form)start.Invoke(null, new[] { commandLine });
        }

        [Fact]
        public void ModuleSetsUpItsCommandsAndItsStartStopsAtTheTrialCheck()
        {
            Form mainForm = StartShell();
            try
            {
                MySqlProviderModule module = MySqlProviderModule.Instance;

                // No installer wrote trial data: the check finds the trial ended, shows the trial form (closed here
                // with its own button) and aborts the start.
                Timer closer = new Timer { Interval = 200 };
                closer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.GetType().Name == "TrialForm")
                        {
                            closer.Stop();
                            ((Button)form.GetType().GetField("btClose", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
                            break;
                        }
                };
                closer.Start();
                // The shell's module manager loads it from the shell's Modules.xml entry.
                Assert.Throws<OperationAbortedException>(() => ServiceManager.Modules.LoadModule(module.Info.Id));
                // The shell's load set up the module's UI before the check.
                Assert.NotNull(ServiceManager.Commands.FindCommand("MySQL" + ConfigRes.CmdNewSqlEditor, module.Info.CommandGroup));
                closer.Dispose();
            }
            finally
            {
                mainForm.Dispose();
                ServiceManager.RemoveAllServices();
            }
        }
    }
}
