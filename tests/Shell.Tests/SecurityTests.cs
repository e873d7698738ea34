using System;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using Xunit;

namespace Shell.Tests
{
    public class SecurityTests
    {
        private const string SecurityManagerId = "{74861448-8EBF-4f36-964E-9D5C287B437F}";

        /// <summary>
        /// The module's security manager lists a server account; a database privilege added in its user editor is
        /// granted by the manager's Save, and taken away again it is revoked.
        /// </summary>
        [Fact]
        public void SecurityManagerGrantsAndRevokesADatabasePrivilege()
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            string database = ExplorerTests.Env("MYSQL_DATABASE", "test");
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + ExplorerTests.Env("MYSQL_PORT", "3306") +
                ";User Id=" + ExplorerTests.Env("MYSQL_USER", "test") + ";Password=" + ExplorerTests.Env("MYSQL_PASSWORD", "test") + ";Database=" + database + ";";
            // An account named after the run's database, so that runs on other databases of the server don't drop it under this one.
            string probe = "sec_probe_" + database;
            Control manager = null;
            try
            {
                support.ExecuteNonQuery("DROP USER IF EXISTS '" + probe + "'@'localhost'; CREATE USER '" + probe + "'@'localhost'");
                manager = (Control)MySqlProviderModule.Instance.CreateToolWindowControl(SecurityManagerId);
                manager.CreateControl();
                ((IConnectable)manager).ConnectionSupport = support;
                ((IConnectable)manager).ConnectOnActivate = true;
                // The account's node is selected once the tree has loaded it; its editor then shows the account.
                DbObjectEditor editor = null;
                for (DateTime end = DateTime.Now.AddSeconds(20); editor == null && DateTime.Now < end; editor = All(manager).OfType<DbObjectEditor>().SingleOrDefault())
                {
                    Application.DoEvents();
                    ((ISecurityManager)manager).SelectPath(probe + "@localhost");
                }
                Assert.Equal(probe, editor.LocalObject.Name);
                ICommand save = ServiceManager.Commands.FindCommand(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard);

                IPrivilegeGroup user = (IPrivilegeGroup)editor.LocalObject;
                editor.LocalObject.PartialDescribe(true, "ObjectPrivileges");
                user.ObjectPrivileges.Add(new Privilege("Select", "Databases", string.Empty, database, false));
                editor.OnDbObjectChanged();
                ((ICommandTarget)manager).InvokeCommand(save);
                Assert.Contains("GRANT SELECT ON `" + database + "`.*", Grants(support, probe));

                user = (IPrivilegeGroup)editor.LocalObject;
                user.ObjectPrivileges.RemoveAt(user.ObjectPrivileges.Find(new Privilege("Select", "Databases", string.Empty, database, false)));
                editor.OnDbObjectChanged();
                ((ICommandTarget)manager).InvokeCommand(save);
                Assert.DoesNotContain("GRANT SELECT ON `" + database + "`.*", Grants(support, probe));
            }
            finally
            {
                support.ExecuteNonQuery("DROP USER IF EXISTS '" + probe + "'@'localhost'");
                if (manager != null)
                    manager.Dispose();
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        private static string Grants(IDataConnectionSupport support, string account)
        {
            string grants = string.Empty;
            using (System.Data.IDataReader reader = QueryHelper.ExecuteReader(support, "SHOW GRANTS FOR '" + account + "'@'localhost'"))
                while (reader.Read())
                    grants += reader.GetString(0) + "\n";
            return grants;
        }
    }
}
