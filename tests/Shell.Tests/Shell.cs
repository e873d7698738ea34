using System;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;

namespace Shell.Tests
{
    /// <summary>
    /// Starts the shell program as its Main does, up to the point where the window would run, once
    /// for the test run (its modules register their command handlers once per process), from an
    /// empty service manager (tests that ran before may have added services).
    /// </summary>
    internal static class Shell
    {
        private static Form mainForm;

        public static Form Start()
        {
            if (mainForm == null)
            {
                ServiceManager.RemoveAllServices();
                Assembly shell = Assembly.Load("054_SytaTor");
                object commandLine = Activator.CreateInstance(shell.GetType("CommandLineParser"), '/');
                MethodInfo start = shell.GetType("Program").GetMethod("Start", BindingFlags.Static | BindingFlags.NonPublic);
                mainForm = (Form)start.Invoke(null, new[] { commandLine });
                mainForm.Show();
            }
            Application.DoEvents();
            return mainForm;
        }
    }
}
