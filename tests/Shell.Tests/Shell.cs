using System;
using System.Diagnostics;
using System.Linq;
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
        private static Exception uiEventError;

        public static Form Start()
        {
            if (mainForm == null)
            {
                ServiceManager.RemoveAllServices();
                Assembly shell = Assembly.Load("054_SytaTor");
                object commandLine = Activator.CreateInstance(shell.GetType("CommandLineParser"), '/');
                MethodInfo start = shell.GetType("Program").GetMethod("Start", BindingFlags.Static | BindingFlags.NonPublic);
                // The installer's part, run before the README's start: install.sh registers the image strips that
                // ImageStrips.txt lists (as 009's ImageRepositoryFactory names them) for the shell's loader, which reads
                // them once as the shell starts.
                ProcessStartInfo install = new ProcessStartInfo("sh", "install.sh") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardError = true };
                using (Process installer = Process.Start(install))
                {
                    string failure = installer.StandardError.ReadToEnd();
                    installer.WaitForExit();
                    if (installer.ExitCode != 0)
                        throw new InvalidOperationException(failure);
                }
                // Main hands an exception out of a window's event to the shell's handler, and the shell goes on; with no
                // handler Mono ends the application, so every later test met a disposed main window. Here it is kept, and
                // the next start fails with it.
                Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { uiEventError = e.Exception; };
                mainForm = (Form)start.Invoke(null, new[] { commandLine });
                mainForm.Show();
            }
            Application.DoEvents();
            Exception error = uiEventError;
            uiEventError = null;
            if (error != null)
                throw new InvalidOperationException("A window's event of the shell failed: " + error.Message, error);
            return mainForm;
        }

        private static bool mySqlModuleLoaded;

        /// <summary>The shell loads the MySQL module for its provider, setting up its UI (commands, option pages) on the way;
        /// the load stops at the module's trial check (once per run: the module registers its commands once).</summary>
        public static void LoadMySqlModule()
        {
            if (!mySqlModuleLoaded)
                PastTrialForm(() => ServiceManager.Providers[JallaRel.DbTools.MySql.MySqlProviderModule.Instance.Guid].CreateObject("Factory"));
            mySqlModuleLoaded = true;
        }

        /// <summary>Runs a load that ends at the MySQL module's trial check, closing the trial window with its own button.</summary>
        public static void PastTrialForm(Action load)
        {
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += delegate
            {
                Form trial = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "TrialForm");
                if (trial != null)
                {
                    closer.Stop();
                    ((Button)trial.GetType().GetField("btClose", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trial)).PerformClick();
                }
            };
            closer.Start();
            try { load(); }
            catch (OperationAbortedException) { }
            finally { closer.Dispose(); }
        }
    }
}
