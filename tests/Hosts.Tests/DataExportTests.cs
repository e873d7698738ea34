using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards.DataExport;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// Export from 028's data view: the view hands the rows it shows to 023's export wizard.
    /// </summary>
    public class DataExportTests
    {
        [Fact]
        public void DataViewExportsItsRowsThroughTheExportWizard()
        {
            DataViewTests.StartServices();
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g["ProductKey"]).Returns(@"Software\HostsTests\");
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            DbDataTable table = new DbDataTable("items");
            table.SelectCommand = new SqlCommand("select name from items");
            table.Columns.Add("name", typeof(string));
            table.Rows.Add("exported row");
            table.AcceptChanges();
            DataSet data = new DataSet();
            data.Tables.Add(table);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");

            // The wizard's dialog is modal: once it is up, its wizard writes the file and the dialog closes.
            EventHandler onIdle = null;
            onIdle = delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    DataExportWizard wizard = open.GetType().GetField("m_wizard", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(open) as DataExportWizard;
                    if (wizard == null)
                        continue;
                    Application.Idle -= onIdle;
                    wizard.Options.FileName = file;
                    wizard.Execute();
                    open.Close();
                    return;
                }
            };
            using (Form form = new Form())
            using (DataViewControl view = new DataViewControl(false))
            {
                form.Controls.Add(view);
                form.CreateControl();
                view.ViewData(data);
                Application.Idle += onIdle;
                view.ExportData();
            }
            Application.Idle -= onIdle;
            Assert.Contains("exported row", File.ReadAllText(file));
            File.Delete(file);
        }

        /// <summary>
        /// The data view's yes/no export format gives the false text for a zero of any integer type, as for an int zero.
        /// </summary>
        [Fact]
        public void BooleanFormatGivesTheFalseTextForAnyIntegerZero()
        {
            IFormatProvider format = (IFormatProvider)Activator.CreateInstance(typeof(DataViewControl).Assembly.GetType("JallaRel.DbTools.Wizards.DataExport.BoolFormatInfo", true));
            foreach (object zero in new object[] { 0, 0L, (short)0, (byte)0, (sbyte)0, 0u, 0UL, 0m })
                Assert.Equal("No", string.Format(format, "{0:Yes;No}", zero));
            Assert.Equal("Yes", string.Format(format, "{0:Yes;No}", 2L));
        }

        /// <summary>
        /// A float or double zero, as a numeric column gives it, is exported with the false text too.
        /// </summary>
        [Fact]
        public void BooleanFormatGivesTheFalseTextForAFloatingZero()
        {
            IFormatProvider format = (IFormatProvider)Activator.CreateInstance(typeof(DataViewControl).Assembly.GetType("JallaRel.DbTools.Wizards.DataExport.BoolFormatInfo", true));
            Assert.Equal("No", string.Format(format, "{0:Yes;No}", 0d));
            Assert.Equal("No", string.Format(format, "{0:Yes;No}", 0f));
            Assert.Equal("Yes", string.Format(format, "{0:Yes;No}", 0.5d));
        }
    }
}
