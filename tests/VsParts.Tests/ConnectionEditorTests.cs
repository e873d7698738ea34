using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Vs;
using JallaRel.MySql;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;
using static VsParts.Tests.PackageHostTests;

namespace VsParts.Tests
{
    /// <summary>
    /// The package's Database Explorer adds a connection through its editor form (IdeConnectionEditorForm, which the
    /// connection service names by its attribute): Add Connection on the explorer's toolbar, the MySQL provider's page.
    /// </summary>
    public class ConnectionEditorTests
    {
        public ConnectionEditorTests()
        {
            VsHost.ListMySql();
        }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Clicks Add Connection on the explorer's toolbar; while the editor form is up, fill runs on it once (the form is
        /// closed after it if still open), and the texts of the message boxes it shows are gathered (each closed by a timer of its own).
        /// </summary>
        static IDataConnection AddConnection(Action<Form> fill, List<string> messages)
        {
            var explorer = (ExplorerControl)((IToolWindow)ServiceManager.Explorer.Window).HostedControl;
            int before = ServiceManager.Connections.Count;
            bool filled = false;
            Timer answer = new Timer { Interval = 100 }, timer = new Timer { Interval = 100 };
            answer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(IsMessageBox);
                if (box == null)
                    return;
                if (box.Name == "CustomMessageForm")
                {
                    // The MySQL page's question on saving a connection with no database open yet: OK goes on.
                    messages.Add(box.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Label>()).Concat(box.Controls.OfType<Label>()).First().Text);
                    box.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Concat(box.Controls.OfType<Button>()).First(b => b.Text == "OK").PerformClick();
                    return;
                }
                messages.Add((string)Field(box, "msgbox_text"));
                box.Close();
            };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f is IdeConnectionEditorForm);
                if (form == null || filled || Application.OpenForms.Cast<Form>().Any(IsMessageBox))
                    return;
                filled = true;
                // Run after this tick: Mono runs no timer's tick inside another's, and fill's clicks show message boxes.
                // A form still open after them has refused its OK: it is closed.
                form.BeginInvoke((Action)delegate
                {
                    try
                    {
                        fill(form);
                    }
                    finally
                    {
                        if (form.Visible)
                            form.Close();
                    }
                });
            };
            timer.Start();
            answer.Start();
            try
            {
                ((BarButtonItem)Field(explorer, "btAddConnection")).PerformClick();
            }
            finally
            {
                timer.Dispose();
                answer.Dispose();
            }
            Assert.True(filled);
            return ServiceManager.Connections.Count > before ? ServiceManager.Connections[before] : null;
        }

        /// <summary>
        /// The message service's boxes: the framework's (Mono's MessageBoxForm, which keeps its text in msgbox_text) and its
        /// own (CustomMessageForm) for other buttons.
        /// </summary>
        static bool IsMessageBox(Form form)
        {
            return form.Visible && (form.GetType().Name == "MessageBoxForm" || form.Name == "CustomMessageForm");
        }

        /// <summary>
        /// The MySQL provider's page takes the test server's host, port, user, password and database; Test Connection
        /// says it connected, OK adds the connection's node to the explorer, opened on that database.
        /// </summary>
        [Fact]
        public void AddConnectionTestsAndAddsTheMySqlConnection()
        {
            var messages = new List<string>();
            string page = null;
            IDataConnection connection = AddConnection(form =>
            {
                object editor = Field(form, "dataConnectionEditor");
                page = editor.GetType().Name;
                ((Control)Field(editor, "cbHost")).Text = Env("MYSQL_HOST", "127.0.0.1");
                ((DevExpress.XtraEditors.SpinEdit)Field(editor, "edPort")).Value = int.Parse(Env("MYSQL_PORT", "3306"));
                ((Control)Field(editor, "edUser")).Text = Env("MYSQL_USER", "test");
                ((Control)Field(editor, "edPassword")).Text = Env("MYSQL_PASSWORD", "test");
                ((Control)Field(editor, "cbDatabase")).Text = Env("MYSQL_DATABASE", "test");
                ((Button)Field(form, "btTestConnection")).PerformClick();
                ((Button)Field(form, "btOK")).PerformClick();
            }, messages);
            try
            {
                Assert.Equal("MySqlDataConnectionEditor", page);
                Assert.Equal("Successfully connected", messages.First());
                Assert.NotNull(connection);
                Assert.Contains((INode)connection, Children((IHierarchy)ServiceManager.Connections, null));
                Assert.True(connection.IsOpen);
                Assert.Equal(Env("MYSQL_DATABASE", "test"), connection.ConnectionSupport.Database);
            }
            finally
            {
                if (connection != null)
                    ServiceManager.Connections.RemoveConnection(connection);
            }
        }

        /// <summary>An empty page makes an empty connection string: OK shows the form's own message and adds nothing.</summary>
        [Fact]
        public void EmptyConnectionStringShowsTheFormsMessage()
        {
            var messages = new List<string>();
            IDataConnection connection = AddConnection(form =>
            {
                ((Button)Field(form, "btOK")).PerformClick();
            }, messages);
            Assert.Null(connection);
            Assert.Equal(new[] { "Empty connection string" }, messages);
        }

        /// <summary>
        /// A registered provider without a display name is left out of the list: the listed MySQL provider, picked
        /// after it, still brings up MySQL's page.
        /// </summary>
        [Fact]
        public void ProviderLeftOutOfTheListDoesNotShiftTheChosenProvider()
        {
            IList providers = (DatabaseProviderService)ServiceManager.Providers;
            var unlisted = new VsDatabaseProvider(VsHost.Package, Guid.NewGuid(), Guid.NewGuid()) { DisplayName = "" };
            providers.Insert(0, unlisted);
            string page = null;
            try
            {
                AddConnection(form =>
                {
                    ListBox list = (ListBox)Field(form, "lbxProvider");
                    list.SelectedIndex = list.Items.IndexOf("MySQL");
                    object editor = Field(form, "dataConnectionEditor");
                    page = editor == null ? null : editor.GetType().Name;
                }, new List<string>());
            }
            finally
            {
                providers.Remove(unlisted);
            }
            Assert.Equal("MySqlDataConnectionEditor", page);
        }
    }
}
