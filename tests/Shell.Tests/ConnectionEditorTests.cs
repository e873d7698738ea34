using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The shell's New connection dialog with the MySQL module's connection page, on the test server, behind the
    /// module's trial check (the provider list hands out the module as ExplorerTests does).
    /// </summary>
    public class ConnectionEditorTests
    {
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// The page's fields, its SSH tunnel's too, make the new connection's string, which opens through the tunnel. OK with
        /// the Database field empty asks whether to save the connection so, and Cancel keeps the page open; OK with a database
        /// asks nothing.
        /// </summary>
        [Fact]
        public void NewConnectionPageFillsTheStringThatOpensThroughTheTunnel()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            Providers providers = new Providers();
            providers.Add(providers);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), providers);
            string database = Env("MYSQL_DATABASE", "test"), page = null;
            IDataConnection connection = null;
            var asked = new System.Collections.Generic.List<string>();
            int oks = 0;
            bool keptOpen = false;
            // Message boxes are answered by a timer of their own: Mono runs no tick of a timer inside its own, and the
            // page's fields may pump messages, so the OK click can run inside the dialog timer's tick.
            Timer answer = new Timer { Interval = 100 }, timer = new Timer { Interval = 100 };
            answer.Tick += delegate
            {
                Form message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f.GetType() == typeof(Form) || f.GetType().Name.Contains("MessageBox")));
                if (message == null)
                    return;
                // Each box's text is kept; the page's question is answered Cancel (an error box closes).
                asked.Add(string.Join(" ", message.Controls.OfType<Label>().Select(l => l.Text)));
                if (message.CancelButton != null)
                    ((Button)message.CancelButton).PerformClick();
                else
                    message.Close();
            };
            timer.Tick += delegate
            {
                Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
                Form dialog = open.FirstOrDefault(f => f.GetType().Name == "ConnectionEditorForm");
                if (open.Any(f => f.GetType() == typeof(Form) || f.GetType().Name.Contains("MessageBox")))
                    return;
                if (dialog != null)
                {
                    object editor = Field(dialog, "editor");
                    Action ok = () => { ((Button)Field(dialog, "okButton")).PerformClick(); oks++; };
                    if (page != null)
                    {
                        // Still open once the first OK is done (its question answered Cancel): OK again with the database.
                        // Still open after that: a failure was shown.
                        if (oks == 1 && !keptOpen)
                        {
                            keptOpen = true;
                            ((Control)Field(editor, "cbDatabase")).Text = database;
                            dialog.BeginInvoke(ok);
                        }
                        else if (oks == 2)
                            dialog.Close();
                        return;
                    }
                    page = editor.GetType().Name;
                    ((Control)Field(editor, "cbHost")).Text = Env("MYSQL_HOST", "127.0.0.1");
                    ((DevExpress.XtraEditors.SpinEdit)Field(editor, "edPort")).Value = int.Parse(Env("MYSQL_PORT", "3306"));
                    ((Control)Field(editor, "edUser")).Text = Env("MYSQL_USER", "test");
                    ((Control)Field(editor, "edPassword")).Text = Env("MYSQL_PASSWORD", "test");
                    ((CheckBox)Field(editor, "chkUseSecure")).Checked = true;
                    ((RadioButton)Field(editor, "btUseSSH")).Checked = true;
                    ((Control)Field(editor, "edHostSSH")).Text = "127.0.0.1";
                    ((DevExpress.XtraEditors.SpinEdit)Field(editor, "edPortSSH")).Value = int.Parse(Env("SSH_PORT", "2222"));
                    ((Control)Field(editor, "edUserSSH")).Text = Env("SSH_USER", "sshtest");
                    ((Control)Field(editor, "edPasswordSSH")).Text = Env("SSH_PASSWORD", "sshtest");
                    // Clicked after this tick: the question it asks is answered by a later tick (Mono runs no tick inside another).
                    dialog.BeginInvoke(ok);
                }
            };
            timer.Start();
            answer.Start();
            try
            {
                connection = ServiceManager.Connections.PromptAndAddConnection(providers.Guid);
                timer.Stop();
                answer.Stop();
                Assert.Equal("MySqlDataConnectionEditor", page);
                Assert.Equal(new[] { "No database is chosen for the connection. Save it as it is?" }, asked);
                Assert.True(keptOpen);
                Assert.NotNull(connection);
                MySqlConnectionStringBuilder built = new MySqlConnectionStringBuilder(connection.ConnectionSupport.ConnectionString);
                Assert.Equal(MySqlProtocol.Ssh, built.Protocol);
                Assert.Equal(Env("SSH_USER", "sshtest"), built.SshUser);
                connection.ConnectionSupport.Open();
                Assert.Equal(database, connection.ConnectionSupport.Database);
            }
            finally
            {
                timer.Dispose();
                answer.Dispose();
                if (connection != null)
                    ServiceManager.Connections.RemoveConnection(connection);
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }

        /// <summary>
        /// A password holding a semicolon stays one value in the strings made for the MySql.Data and ODBC providers.
        /// </summary>
        [Fact]
        public void ProviderStringsKeepAPasswordWithASemicolon()
        {
            Shell.Start();
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Host = "db1";
            builder.UserId = "ann";
            builder.Password = "pa;ss";

            DbConnectionStringBuilder adoNet = new DbConnectionStringBuilder { ConnectionString = MyAdoNetProviderSupport.Instance.ConvertConnectionString(builder.ConnectionString) };
            Assert.Equal("pa;ss", adoNet["Password"]);
            Assert.Equal("ann", adoNet["Uid"]);
            DbConnectionStringBuilder odbc = new DbConnectionStringBuilder(true) { ConnectionString = MyOdbcSupport.Instance.ConvertConnectionString(builder.ConnectionString) };
            // ODBC keeps the braces around the value for the driver.
            Assert.Equal("{pa;ss}", odbc["Pwd"]);
            Assert.Equal("ann", odbc["Uid"]);
        }

        /// <summary>
        /// The MySQLDirect call of a procedure sets a null argument to SQL null and a date argument to a quoted date.
        /// </summary>
        [Fact]
        public void DirectProcedureCallSetsNullAndDateArguments()
        {
            Shell.Start();
            IDbCommand command = new global::MySqlCommand("provider_proc");
            IDbDataParameter none = command.CreateParameter(), day = command.CreateParameter();
            none.ParameterName = "none";
            none.Value = DBNull.Value;
            day.ParameterName = "day";
            day.Value = new DateTime(2024, 1, 2, 3, 4, 5);
            command.Parameters.Add(none);
            command.Parameters.Add(day);
            Assert.Equal("SET @none = null;\nSET @day = '2024-01-02 03:04:05.000000';\nCALL provider_proc(@none, @day)", MySqlDirectSupport.Instance.CreateProcCall(command));
        }
    }
}
