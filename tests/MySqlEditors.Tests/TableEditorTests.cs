using System;
using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using Moq;
using Xunit;

namespace MySqlEditors.Tests
{
    public class TableEditorTests
    {
        [Fact]
        public void FactoryGivesTheMySqlEditorOfEachObjectType()
        {
            Server.Services();
            IDbObjectEditorFactory factory = MySqlObjectEditorFactory.Instance;

            Assert.Equal("MySqlTableEditor", factory.CreateEditor("Table").GetType().Name);
            Assert.Equal("MySqlStoredProcedureEditor", factory.CreateEditor("Function").GetType().Name);
            Assert.Null(factory.CreateEditor("Sequence"));
        }

        [Fact]
        public void TableEditorAppliesAColumnChangeToTheServer()
        {
            Server.Services();
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS me_item", "CREATE TABLE me_item (id INT PRIMARY KEY, note VARCHAR(20))");
                var database = new MySqlDatabase(Server.Database, Server.Support());
                var tables = new ArrayList();
                database.Tables.CreateChildren(tables, null, true, SchemaType.CurrentUser, null);
                var table = tables.Cast<MySqlTable>().Single(t => t.Name == "me_item");
                table.Describe(true);
                var editor = (DbObjectEditor)MySqlObjectEditorFactory.Instance.CreateEditor("Table");
                editor.CreateControl();
                editor.Initialize(table, new Mock<IDbObjectDocument>().Object);

                // The column form changes the working copy; applying the change alters the table on the server.
                ((DbColumn)((DbTable)editor.LocalObject).Columns["note"]).Length = 40;
                Assert.True(editor.ApplyChanges());

                var length = new MySqlCommand("SELECT CHARACTER_MAXIMUM_LENGTH FROM information_schema.columns " +
                    "WHERE table_schema = :db AND table_name = 'me_item' AND column_name = 'note'", connection);
                length.Parameters.Add("db", Server.Database);
                Assert.Equal(40, Convert.ToInt32(length.ExecuteScalar()));
            }
        }
    }
}
