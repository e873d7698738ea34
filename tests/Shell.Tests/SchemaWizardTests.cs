using System;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The MySQL module's schema export and import wizards, started by its commands on the current connection.</summary>
    public class SchemaWizardTests
    {
        /// <summary>Runs the module's command and goes through its wizard as the user does: each page set up by the
        /// action given for it (by the page's type name), then Next (it runs the job at the last settings page), and
        /// Finish on the finish page.</summary>
        private static void RunWizard(string command, ProjectWizardTests.Answers answers, Action<Control> setUp)
        {
            ICommand wizardCommand = ServiceManager.Commands.FindCommand("MySQL" + command, MySqlProviderModule.Instance.Info.CommandGroup);
            ModuleJobsTests.WhileShown("WizardForm", form =>
            {
                Button next = ModuleJobsTests.Field<Button>(form, "btNext");
                for (Control page = ModuleJobsTests.Field<Control>(form, "m_currentPage"); ; )
                {
                    setUp(page);
                    Assert.True(next.Enabled, page.GetType().Name);
                    next.PerformClick();
                    if (page.GetType().Name == "BackupFinishPage")
                        break;
                    Control shown = ModuleJobsTests.Field<Control>(form, "m_currentPage");
                    Assert.False(shown == page, page.GetType().Name + ": " + answers.Error);
                    page = shown;
                }
            }, () => Assert.Equal(CommandStatus.Handled, ((ICommandTarget)MySqlProviderModule.Instance).InvokeCommand(wizardCommand, null)));
        }

        private static void Choose(Control page, string comboBox, string item)
        {
            DevExpress.XtraEditors.ComboBoxEdit box = ModuleJobsTests.Field<DevExpress.XtraEditors.ComboBoxEdit>(page, comboBox);
            box.SelectedIndex = box.Properties.Items.IndexOf(item);
        }

        /// <summary>
        /// Schema Export on a database of its own (all objects, no CREATE DATABASE in the script) writes its table, view,
        /// procedure and rows to a file; Schema Import runs the file into another, empty database, where they are the same.
        /// </summary>
        [Fact]
        public void ExportedDatabaseImportsIntoAnother()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sql");
            // Named after the run's database, so that runs on other databases of the server don't drop them under this one.
            string src = "test_schw_src_" + ExplorerTests.Env("MYSQL_DATABASE", "test"), dst = "test_schw_dst_" + ExplorerTests.Env("MYSQL_DATABASE", "test");
            string drop = "DROP DATABASE IF EXISTS " + src + "; DROP DATABASE IF EXISTS " + dst;
            WizardJobsTests.WithConnection(drop + "; CREATE DATABASE " + src + "; CREATE DATABASE " + dst + "; " +
                "CREATE TABLE " + src + ".t (id INT PRIMARY KEY, name VARCHAR(20)); INSERT INTO " + src + ".t VALUES (1, 'it''s'), (2, NULL); " +
                "CREATE VIEW " + src + ".v AS SELECT name FROM " + src + ".t WHERE id = 1", drop, connection =>
            {
                IDataConnectionSupport support = connection.ConnectionSupport;
                support.ExecuteNonQuery("CREATE PROCEDURE " + src + ".p(OUT n INT) BEGIN SELECT COUNT(*) INTO n FROM t; END");
                ServiceManager.Connections.GetType().GetMethod("SetCurrentConnection").Invoke(ServiceManager.Connections, new object[] { connection });
                ProjectWizardTests.Answers answers = new ProjectWizardTests.Answers();
                object shellMessages = ServiceManager.GetService(typeof(IMessageService));
                ServiceManager.RemoveService(typeof(IMessageService));
                ServiceManager.AddService(typeof(IMessageService), answers);
                try
                {
                    RunWizard("SchemaExport", answers, page =>
                    {
                        if (page.GetType().Name == "ConnectionPage")
                        {
                            Choose(page, "cbDatabases", src);
                            ModuleJobsTests.Field<TextBox>(page, "myFileName").Text = file;
                        }
                        else if (page.GetType().Name == "ModePage")
                            ModuleJobsTests.Field<CheckBox>(page, "chkAllObjects").Checked = true;
                        else if (page.GetType().Name == "OptionPage")
                            ModuleJobsTests.Field<CheckBox>(page, "chkDatabaseInfo").Checked = false;
                        else
                            Assert.Equal("BackupFinishPage", page.GetType().Name);
                    });
                    Assert.Null(answers.Error);

                    RunWizard("SchemaImport", answers, page =>
                    {
                        if (page.GetType().Name == "ConnectionPage")
                        {
                            Choose(page, "cbDatabases", dst);
                            ModuleJobsTests.Field<TextBox>(page, "myFileName").Text = file;
                        }
                        else
                            Assert.Equal("The script ran; errors: 0.", ModuleJobsTests.Field<Label>(page, "lbResult").Text);
                    });
                    Assert.Null(answers.Error);
                }
                finally
                {
                    ServiceManager.RemoveService(typeof(IMessageService));
                    ServiceManager.AddService(typeof(IMessageService), shellMessages);
                    File.Delete(file);
                }

                support.ExecuteNonQuery("DROP DATABASE " + src);
                Assert.Equal("1:it's,2:", Convert.ToString(SchemaDumpTests.Scalar(support, "SELECT GROUP_CONCAT(id, ':', IFNULL(name, '') ORDER BY id) FROM " + dst + ".t")));
                Assert.Equal("it's", Convert.ToString(SchemaDumpTests.Scalar(support, "SELECT name FROM " + dst + ".v")));
                Assert.Equal(2L, Convert.ToInt64(SchemaDumpTests.Scalar(support, "CALL " + dst + ".p(@schw_n)", "SELECT @schw_n")));
            });
        }

        /// <summary>The import's progress shows the script's file name as it is, braces and all.</summary>
        [Fact]
        public void ImportProgressShowsAFileNameWithBraces()
        {
            using (JallaRel.DbTools.Wizards.SchemaExport.ProgressControl progress = new JallaRel.DbTools.Wizards.SchemaExport.ProgressControl())
            {
                progress.RestoreProgress(new WizardProgressEventArgs(50, "backup{1}.sql"));
                Assert.Equal("backup{1}.sql", ModuleJobsTests.Field<Label>(progress, "lbOperations").Text);
            }
        }
    }
}
