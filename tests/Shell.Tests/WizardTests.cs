using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    public class WizardTests
    {
        private static DataTable Table()
        {
            DataTable table = new DataTable("People");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            table.Rows.Add("Ann", 31);
            table.Rows.Add("Bob, Jr.", 42);
            table.Rows.Add("Cid", 53);
            return table;
        }

        [Fact]
        public void DataExportWritesTheChosenRangeAsCsv()
        {
            string file = Path.GetTempFileName();
            using (DataExportWizard wizard = new DataExportWizard(null, Table(), ExportFormat.Csv, file))
            {
                wizard.RangeType = RangeType.Range;
                wizard.ExportInstance.StartRecordIndex = 1;
                wizard.ExportInstance.ExportRecordCount = 1;
                wizard.Execute();
                Assert.Null(wizard.Error);
            }
            Assert.Equal(new[] { "Name,Age", "\"Bob, Jr.\",42" }, File.ReadAllLines(file));
        }

        [Fact]
        public void DataExportWritesAnHtmlTableWithAHeaderRow()
        {
            string file = Path.GetTempFileName();
            using (DataExportWizard wizard = new DataExportWizard(null, Table(), ExportFormat.Html, file))
            {
                wizard.Execute();
                Assert.Null(wizard.Error);
            }
            string html = File.ReadAllText(file);
            Assert.Contains("<tr><th>Name</th><th>Age</th></tr>", html);
            Assert.Contains("<tr><td>Bob, Jr.</td><td>42</td></tr>", html);
            Assert.Equal(4, html.Split(new[] { "<tr>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void DataExportWritesDbfRecords()
        {
            string file = Path.GetTempFileName();
            using (DataExportWizard wizard = new DataExportWizard(null, Table(), ExportFormat.Dbf, file))
            {
                wizard.Execute();
                Assert.Null(wizard.Error);
            }
            byte[] dbf = File.ReadAllBytes(file);
            Assert.Equal(3, BitConverter.ToInt32(dbf, 4));
            Assert.Equal(0x1A, dbf[dbf.Length - 1]);
        }

        /// <summary>Runs the formatting wizard on one file, with its closing message turned off.</summary>
        private static void FormatFile(string file)
        {
            // The MySQL module's language service, as the shell asks its factory for it; its formatter puts keywords in
            // the case the formatting options give (upper by default).
            SqlFormattingWizard wizard = new SqlFormattingWizard((ILanguageService)MySqlProviderModule.Instance.CreateObject("LanguageService"));
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Dialogs\WizardsSqlFormattingWizard"))
                key.SetValue("ShowMessage", 0);
            wizard.SetProperty("WizardPropertySourceIsFiles", true);
            wizard.SetProperty("WizardPropertySelectedItems", new[] { file });
            wizard.Execute();
            Assert.Null(wizard.Error);
        }

        [Fact]
        public void SqlFormattingWizardRewritesTheChosenFiles()
        {
            Shell.Start();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "select 1 from dual");
            FormatFile(file);
            Assert.Equal("SELECT 1 FROM DUAL", File.ReadAllText(file));
        }

        /// <summary>A file whose byte order mark names its encoding is written back in that encoding.</summary>
        [Fact]
        public void SqlFormattingWizardKeepsTheFileEncoding()
        {
            Shell.Start();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "select 'é' from dual", System.Text.Encoding.Unicode);
            FormatFile(file);
            Assert.Equal(System.Text.Encoding.Unicode.GetPreamble().Concat(System.Text.Encoding.Unicode.GetBytes("SELECT 'é' FROM DUAL")), File.ReadAllBytes(file));
        }

        /// <summary>The module's formatter changes the case of keywords only: strings, quoted names, names and comments
        /// keep theirs (names are kept as written by default).</summary>
        [Fact]
        public void SqlFormatterLeavesStringsQuotedNamesAndCommentsAsWritten()
        {
            Shell.Start();
            ICodeFormatter formatter = ((ILanguageService)MySqlProviderModule.Instance.CreateObject("LanguageService")).CreateFormatter();
            Assert.Equal("SELECT `select`, 'from', name FROM t -- from", formatter.FormatText("select `select`, 'from', name from t -- from"));
        }

        /// <summary>
        /// The export's yes/no format gives the false text for a zero of any integer type, as for an int zero.
        /// </summary>
        [Fact]
        public void DataExportBooleanFormatGivesTheFalseTextForAnyIntegerZero()
        {
            IFormatProvider format = (IFormatProvider)Activator.CreateInstance(typeof(MySqlProviderModule).Assembly.GetType("JallaRel.DbTools.Wizards.DataExport.BoolFormatInfo", true));
            foreach (object zero in new object[] { 0, 0L, (short)0, (byte)0, (sbyte)0, 0u, 0UL, 0m })
                Assert.Equal("No", string.Format(format, "{0:Yes;No}", zero));
            Assert.Equal("Yes", string.Format(format, "{0:Yes;No}", 2L));
        }
    }
}
