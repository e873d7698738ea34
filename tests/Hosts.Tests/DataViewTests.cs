using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using JallaRel.Common;
using JallaRel.DbTools;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// 028's data view (the grid of a query's rows) on mocks of the IDE services it calls.
    /// </summary>
    public class DataViewTests
    {
        /// <summary>
        /// Every service of the service manager is a mock; the options give the data view its defaults
        /// (cached updates on, no paging, grid view).
        /// </summary>
        internal static void StartServices()
        {
            ServiceManager.RemoveAllServices();
            foreach (PropertyInfo property in typeof(ServiceManager).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType.IsInterface).GroupBy(p => p.PropertyType).Select(g => g.First()))
            {
                Mock mock = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(property.PropertyType));
                mock.DefaultValue = DefaultValue.Mock;
                ServiceManager.AddService(property.PropertyType, mock.Object);
            }
            var options = new Mock<IOptionService> { DefaultValue = DefaultValue.Mock };
            options.Setup(o => o.GetValue(It.IsAny<string>()))
                .Returns((string name) => name == "DefaultPageLength" ? (object)100 : (object)(name == "DefaultCachedUpdates"));
            ServiceManager.RemoveService(typeof(IOptionService));
            ServiceManager.AddService(typeof(IOptionService), options.Object);
        }

        static T FindChild<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void DataViewShowsATablesRowsAndKeepsAnEditedValueUntilCancelled()
        {
            StartServices();
            DbDataTable table = new DbDataTable("items");
            table.SelectCommand = new SqlCommand("select id, name from items");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Rows.Add(1, "first");
            table.Rows.Add(2, "second");
            table.AcceptChanges();
            DataSet data = new DataSet();
            data.Tables.Add(table);

            using (Form form = new Form())
            using (DataViewControl view = new DataViewControl(false))
            {
                form.Controls.Add(view);
                form.CreateControl();
                view.ViewData(data);
                ColumnView grid = (ColumnView)FindChild<DataGridControl>(view).MainView;

                Assert.Equal(2, grid.RowCount);
                Assert.Equal("second", grid.GetRowCellValue(1, "name"));
                Assert.False(view.CanUpdate());

                grid.SetRowCellValue(0, "name", "changed");

                Assert.Equal("changed", table.Rows[0]["name"]);
                Assert.True(view.CanUpdate());

                view.CancelChanges();

                Assert.Equal("first", table.Rows[0]["name"]);
                Assert.False(view.CanUpdate());
            }
        }

        [Fact]
        public void LobViewerShowsATextValueAndWritesItsEditBack()
        {
            StartServices();
            ServiceManager.RemoveService(typeof(ITextEditorService));
            ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());
            // The hex view formats on the shell's marshalling control.
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g[It.IsAny<string>()]).Returns(new Control());
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            LobValue lob = new LobValue(false);
            lob.Initialize("first text");

            using (LobViewControl view = new LobViewControl(false))
            {
                view.BeginEdit(lob);
                IHexEditor editor = view.Controls.OfType<IHexEditor>().Single();

                Assert.False(editor.HexMode);
                Assert.Equal("first text", editor.Text);

                editor.Text = "edited text";
                editor.Modified = true;
                view.ApplyChanges();

                Assert.Equal("edited text", ((ILobData)lob).Value);
                Assert.True(((ILobData)lob).Modified);
            }
        }

        /// <summary>A PNG held in a binary large object reads back as its image and saves as a PNG in the automatic
        /// format.</summary>
        [Fact]
        public void LobImageReadsAndSavesInItsDetectedFormat()
        {
            byte[] png;
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = stream.ToArray();
            }
            LobValue lob = new LobValue(true);
            lob.Initialize(png);
            Assert.Equal(LobFormat.Png, lob.DetectedFormat);

            var image = (System.Drawing.Image)lob.GetFormattedValue(LobFormat.Automatic);
            Assert.Equal(new System.Drawing.Size(3, 2), image.Size);
            using (var saved = new System.IO.MemoryStream())
            {
                lob.SaveStream(saved, LobFormat.Automatic);
                saved.Position = 0;
                using (var copy = System.Drawing.Image.FromStream(saved))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, copy.RawFormat);
                    Assert.Equal(new System.Drawing.Size(3, 2), copy.Size);
                }
            }
        }
    }
}
