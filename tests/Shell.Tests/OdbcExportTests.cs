using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.SytaTor.Wizards;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The data export wizard's ODBC format on unixODBC with the MariaDB driver: its options page takes a driver
    /// connection string and the login, the export writes the rows into a new table of the MariaDB test database.
    /// </summary>
    public class OdbcExportTests
    {
        static string DriverString()
        {
            return "Driver={MariaDB Unicode};Server=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") +
                ";Database=" + Env("MYSQL_DATABASE", "test");
        }

        static OdbcOptionsPage Page(DataExportWizard wizard, string password)
        {
            OdbcOptionsPage page = new OdbcOptionsPage(wizard);
            Field<RadioButton>(page, "rbConnectionString").Checked = true;
            Field<TextBox>(page, "edConnectionString").Text = DriverString();
            Field<TextBox>(page, "edName").Text = Env("MYSQL_USER", "test");
            Field<TextBox>(page, "edPassword").Text = password;
            return page;
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static string Texts(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(Texts));
        }

        [Fact]
        public void OdbcFormatWritesTheRowsIntoANewTableThroughTheDriver()
        {
            Shell.Start();
            string login = ";Uid=" + Env("MYSQL_USER", "test") + ";Pwd=" + Env("MYSQL_PASSWORD", "test");
            using (OdbcConnection connection = new OdbcConnection(DriverString() + login))
            {
                connection.Open();
                new OdbcCommand("DROP TABLE IF EXISTS odbc_export_people", connection).ExecuteNonQuery();
                DataTable people = new DataTable("odbc_export_people");
                people.Columns.Add("Name", typeof(string));
                people.Columns.Add("Age", typeof(int));
                people.Rows.Add("Bob's", 42);
                people.Rows.Add("Ann", DBNull.Value);
                using (DataExportWizard wizard = new DataExportWizard(null, people, ExportFormat.Odbc, null))
                using (OdbcOptionsPage page = Page(wizard, Env("MYSQL_PASSWORD", "test")))
                {
                    page.SaveState();
                    wizard.Execute();
                    Assert.Null(wizard.Error);
                }
                using (IDataReader reader = new OdbcCommand("SELECT Name, Age FROM odbc_export_people ORDER BY Name", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("Ann", reader.GetString(0));
                    Assert.True(reader.IsDBNull(1));
                    Assert.True(reader.Read());
                    Assert.Equal("Bob's", reader.GetString(0));
                    Assert.Equal(42, Convert.ToInt32(reader.GetValue(1)));
                    Assert.False(reader.Read());
                }
                new OdbcCommand("DROP TABLE odbc_export_people", connection).ExecuteNonQuery();
            }
        }

        /// <summary>Test Connection on a wrong password shows the driver's own message in the shell's message box.</summary>
        [Fact]
        public void TestConnectionShowsTheDriversMessage()
        {
            Shell.Start();
            string shown = null;
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += delegate
            {
                // The shell's message box is a plain form that shows the text in its controls.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType() == typeof(Form));
                if (box == null)
                    return;
                shown = Texts(box);
                box.Close();
            };
            using (DataExportWizard wizard = new DataExportWizard(null, new DataTable("t"), ExportFormat.Odbc, null))
            using (OdbcOptionsPage page = Page(wizard, "wrong-password"))
            {
                answer.Start();
                Field<Button>(page, "bnTestConnection").PerformClick();
                answer.Stop();
            }
            Assert.Contains("Access denied", shown);
        }
    }
}
