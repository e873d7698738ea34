using System;
using System.IO;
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
                // The shell's module manager, reading a registration of the provider module as Modules.xml gives it.
                string registrations = Path.GetTempFileName();
                File.WriteAllText(registrations, "<Modules><Module Id=\"59F90733-4D68-4fdf-82A7-F0FCBF5460AA\" Name=\"MySQL\" " +
                    "Assembly=\"JallaRel.DbTools.MySql\" Provider=\"59F90733-4D68-4fdf-82A7-F0FCBF5460AA\" /></Modules>");
                Type managerType = Assembly.Load("054_SytaTor").GetType("ModuleManager");
                IModuleManager modules = (IModuleManager)Activator.CreateInstance(managerType, registrations);
                File.Delete(registrations);
                ServiceManager.RemoveService(typeof(IModuleManager));
                ServiceManager.AddService(typeof(IModuleManager), modules);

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
