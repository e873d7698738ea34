using System;
using System.Linq;
using JallaRel.Dac.Design;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class MyDacConnectionEditorTests
    {
        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The connection editor, opened on an embedded connection, shows the embedded server's parameters on their
        // page and keeps the network controls (server, port, direct) disabled, embedded being fixed.
        [Fact]
        public void ConnectionEditorShowsEmbeddedParamsAndDisablesNetworkControls()
        {
            var connection = new TMyEmbConnection(null);
            connection.Params.Text = "--basedir=base\r\n--datadir=data\r\n--skip-innodb";
            string baseDir = null, dataDir = null;
            bool skipInnoDB = false, portEnabled = true, serverEnabled = true, embeddedEnabled = true;
            Exception failure = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                var form = WF.Application.OpenForms.Cast<WF.Form>().Last();
                try
                {
                    baseDir = Find(form, "edBaseDir").Text;
                    dataDir = Find(form, "edDataDir").Text;
                    skipInnoDB = ((WF.CheckBox)Find(form, "cbSkipInnoDB")).Checked;
                    portEnabled = Find(form, "edPort").Enabled;
                    serverEnabled = Find(form, "edServer").Enabled;
                    embeddedEnabled = Find(form, "cbEmbedded").Enabled;
                    ((WF.Button)Find(form, "btCancel")).PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Dispose(); }
            };
            var editor = new TMyConnectionEditorForm(null, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c);
            try
            {
                editor.Connection = connection;
                timer.Start();
                editor.ShowModal();
            }
            finally { timer.Dispose(); editor.Free(); }
            Assert.Null(failure);
            Assert.Equal("base", baseDir);
            Assert.Equal("data", dataDir);
            Assert.True(skipInnoDB);
            Assert.False(portEnabled);
            Assert.False(serverEnabled);
            Assert.False(embeddedEnabled);
        }
    }
}

namespace DelphiParts.Tests
{
    public class DacDesignConvertTests
    {
        // Converting a connection to the embedded kind, as its component editor's verb does, keeps its name and settings
        // and points the data sets that used it at the new connection.
        [Fact]
        public void ConvertToClassReplacesTheConnectionForItsDataSets()
        {
            var owner = new Borland.Vcl.TComponent(null);
            var connection = new TMyConnection(owner) { Database = "test" };
            connection.Name = "Conn";
            var query = new TMyQuery(owner) { Connection = connection };
            JallaRel.Dac.Design.Units.DADesign.ConvertToClass(null, connection, new Borland.Delphi.TClass(typeof(TMyEmbConnection)));
            var converted = Assert.IsType<TMyEmbConnection>(query.Connection);
            Assert.Equal("Conn", Borland.Vcl.TComponentHelper.get_Name(converted));
            Assert.Equal("test", converted.Database);
            Assert.Same(owner, Borland.Vcl.TComponentHelper.get_Owner(converted));
        }
    }
}

namespace DelphiParts.Tests
{
    public class DacDataSetAssignTests
    {
        // The editors' working copy of a data set, made with Assign, carries its connection, SQL texts and parameters.
        [Fact]
        public void AssignCopiesConnectionSqlAndParams()
        {
            var connection = new TMyConnection(null);
            var query = new TMyQuery(null) { Connection = connection };
            query.SQL.Text = "select * from t where id = :id";
            query.SQLUpdate.Text = "update t set a = :a where id = :old_id";
            query.Params[0].AsInteger = 7;
            var copy = new TMyQuery(null);
            copy.Assign(query);
            Assert.Same(connection, copy.Connection);
            Assert.Equal(query.SQL.Text, copy.SQL.Text);
            Assert.Equal(query.SQLUpdate.Text, copy.SQLUpdate.Text);
            Assert.Equal(7, copy.Params[0].AsInteger);
        }
    }
}

namespace DelphiParts.Tests
{
    public class DacUpdateSQLAssignTests
    {
        // The update SQL editor's working copy carries the statements and knows the data set, which keeps its own link.
        [Fact]
        public void AssignCopiesStatementsAndLeavesTheDataSetLinked()
        {
            var query = new TMyQuery(null);
            var update = new TMyUpdateSQL(null) { DataSet = query };
            update.ModifySQL.Text = "update t set a = :a where id = :old_id";
            var copy = new TMyUpdateSQL(null);
            copy.Assign(update);
            Assert.Equal(update.ModifySQL.Text, copy.ModifySQL.Text);
            Assert.Same(query, copy.DataSet);
            Assert.Same(update, query.UpdateObject);
        }
    }
}
