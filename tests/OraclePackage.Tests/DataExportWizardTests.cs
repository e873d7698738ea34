using System.Data;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Wizards.DataExport;
using Xunit;

namespace OraclePackage.Tests
{
    // The data export wizard (023): it copies the shown grid view into a hidden one and writes its rows
    // (the selected ones) to the file of the chosen format.
    public class DataExportWizardTests
    {
        [Fact]
        public void ExportsTheRowsOfAGridToAFileInTheDefaultFormat()
        {
            var table = new DataTable();
            table.Columns.Add("NAME");
            table.Rows.Add("SCOTT");
            using (var form = new Form())
            {
                var grid = new CustomGridControl { Parent = form };
                var view = new CustomGridView();
                grid.MainView = view;
                view.GridControl = grid;
                grid.DataSource = table;
                string file = Path.Combine(Path.GetTempPath(), "export-wizard-test.html");

                var wizard = new DataExportWizard(view);
                wizard.Options.FileName = file;
                wizard.Execute();

                Assert.Null(wizard.ExportErrorMessage);
                string text = File.ReadAllText(file);
                Assert.Contains("SCOTT", text);
                Assert.Contains("NAME", text);
                File.Delete(file);
            }
        }

        [Fact]
        public void TextOptionsPageKeepsAnOtherSeparatorItLoads()
        {
            using (var form = new Form())
            {
                var grid = new CustomGridControl { Parent = form };
                var view = new CustomGridView();
                grid.MainView = view;
                view.GridControl = grid;
                grid.DataSource = new DataTable();

                var wizard = new DataExportWizard(view);
                wizard.Options.Separator = ";";
                using (var page = new TextOptionsPage())
                    page.LoadState(wizard);

                Assert.Equal(";", wizard.Options.Separator);
            }
        }
    }
}
