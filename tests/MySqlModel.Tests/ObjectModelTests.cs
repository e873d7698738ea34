using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using Xunit;

namespace MySqlModel.Tests
{
    public class ObjectModelTests
    {
        static ArrayList Children(IContainerObject container)
        {
            var list = new ArrayList();
            container.CreateChildren(list, null, true, SchemaType.CurrentUser, null);
            return list;
        }

        static string[] Names(IEnumerable objects)
        {
            return objects.Cast<IDbObject>().Select(o => o.Name).ToArray();
        }

        static T Find<T>(DbObjectCollection collection, string name) where T : class
        {
            var list = new ArrayList();
            collection.CreateChildren(list, null, true, SchemaType.CurrentUser, null);
            return list.Cast<IDbObject>().Single(o => o.Name == name) as T;
        }

        [Fact]
        public void TablesLoadWithTheirColumnsIndexesAndForeignKeys()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS mm_child", "DROP TABLE IF EXISTS mm_parent",
                    "CREATE TABLE mm_parent (id INT PRIMARY KEY, name VARCHAR(20)) ENGINE=InnoDB",
                    "CREATE TABLE mm_child (id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, parent_id INT, note VARCHAR(30), " +
                    "INDEX ix_note (note(10)), CONSTRAINT fk_parent FOREIGN KEY (parent_id) REFERENCES mm_parent (id) ON DELETE CASCADE) ENGINE=InnoDB");
                var database = new MySqlDatabase(Server.Database, Server.Support());

                var child = Find<MySqlTable>(database.Tables, "mm_child");
                Assert.Contains("mm_parent", Names(Children(database.Tables)));
                child.Describe(true);

                Assert.Equal(new[] { "id", "parent_id", "note" }, Names(child.Columns));
                Assert.Equal(30, ((MySqlColumn)child.Columns["note"]).Length);
                var index = child.Indexes.Cast<MySqlIndex>().Single(i => i.Name == "ix_note");
                Assert.Equal(new[] { "note" }, Names(index.Columns));
                Assert.Equal(10, index.GetKeyLength("note"));
                var key = child.Constraints.OfType<MySqlForeignKey>().Single();
                Assert.Equal("fk_parent", key.Name);
                Assert.Equal(new[] { "parent_id" }, Names(key.Columns));
                Assert.Equal("mm_parent", key.ReferencedTable);
                Assert.Equal(new[] { "id" }, key.RefColumns.Cast<string>());
                Assert.Equal("CASCADE", key.DeleteRule);
                Assert.Equal(new[] { "id" }, Names(child.PrimaryKey.Columns));
            }
        }

        [Fact]
        public void ViewLoadsItsQueryAndColumns()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP VIEW IF EXISTS mm_view", "DROP TABLE IF EXISTS mm_item",
                    "CREATE TABLE mm_item (id INT PRIMARY KEY, price DECIMAL(8,2))",
                    "CREATE VIEW mm_view AS SELECT id, price * 2 AS doubled FROM mm_item WHERE price > 1");
                var database = new MySqlDatabase(Server.Database, Server.Support());

                var view = Find<MySqlView>(database.Views, "mm_view");
                view.Describe(true);

                Assert.Contains("`price` > 1", view.Sql);
                Assert.Equal(new[] { "id", "doubled" }, Names(view.Columns));
            }
        }

        [Fact]
        public void ProcedureLoadsItsParameters()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP PROCEDURE IF EXISTS mm_proc",
                    "CREATE PROCEDURE mm_proc(IN amount DECIMAL(10,2), OUT total INT) BEGIN SET total = amount * 2; END");
                var database = new MySqlDatabase(Server.Database, Server.Support());

                var procedure = Find<MySqlProcedure>(database.Procedures, "mm_proc");
                procedure.Describe(true);
                var parameters = Children(procedure).Cast<DbParameter>().ToArray();

                Assert.Equal(new[] { "amount", "total" }, Names(parameters));
                Assert.Equal("DECIMAL(10,2)", parameters[0].DataType);
                Assert.Equal(System.Data.ParameterDirection.Output, parameters[1].Direction);
                string script = procedure.GetDdlText(null);
                Assert.Contains("SET total = amount * 2", script);
                // The editor gives the text back: its header (with the DEFINER clause) must name the same procedure.
                procedure.SourceText = script;
                Assert.StartsWith("DEFINER = 'test'@", procedure.SourceText);
            }
        }

        [Fact]
        public void TriggerLoadsItsTableEventAndBody()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS mm_audit",
                    "CREATE TABLE mm_audit (id INT PRIMARY KEY, changed INT DEFAULT 0)",
                    "CREATE TRIGGER mm_audit_bu BEFORE UPDATE ON mm_audit FOR EACH ROW SET NEW.changed = OLD.changed + 1");
                var database = new MySqlDatabase(Server.Database, Server.Support());

                var trigger = Find<MySqlTrigger>(database.Triggers, "mm_audit_bu");
                var fromTable = Find<MySqlTrigger>(Find<MySqlTable>(database.Tables, "mm_audit").Triggers, "mm_audit_bu");

                Assert.Equal("mm_audit", trigger.TableName);
                Assert.Equal("UPDATE", trigger.Event);
                Assert.Equal("BEFORE", trigger.Type);
                Assert.Contains("NEW.changed = OLD.changed + 1", trigger.Body);
                Assert.Equal("mm_audit", fromTable.TableName);
            }
        }

        [Fact]
        public void TableLoadsItsWholePrimaryKeyAndOptions()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS mm_pair",
                    "CREATE TABLE mm_pair (a INT, b INT, note INT, PRIMARY KEY (a, b)) ENGINE=MyISAM MAX_ROWS=100 PACK_KEYS=1");
                var table = Find<MySqlTable>(new MySqlDatabase(Server.Database, Server.Support()).Tables, "mm_pair");
                table.Describe(true);

                Assert.Equal(new[] { true, true, false }, table.Columns.Cast<DbColumn>().Select(c => c.IsPrimary));
                Assert.Equal(100u, table.MaxRows);
                Assert.True(table.PackKeys);
            }
        }

        [Fact]
        public void TableScriptRecreatesTheTableWithItsKeys()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS mm_order", "DROP TABLE IF EXISTS mm_customer",
                    "CREATE TABLE mm_customer (id INT UNSIGNED PRIMARY KEY) ENGINE=InnoDB",
                    "CREATE TABLE mm_order (id INT PRIMARY KEY, customer_id INT UNSIGNED NOT NULL, code CHAR(8), UNIQUE INDEX ux_code (code), " +
                    "CONSTRAINT fk_customer FOREIGN KEY (customer_id) REFERENCES mm_customer (id) ON UPDATE CASCADE) ENGINE=InnoDB");
                var support = Server.Support();
                var table = Find<MySqlTable>(new MySqlDatabase(Server.Database, support).Tables, "mm_order");
                table.Describe(true);
                string script = table.GetDdlText(null);

                Server.Run(connection, "DROP TABLE mm_order", script);
                var copy = Find<MySqlTable>(new MySqlDatabase(Server.Database, Server.Support()).Tables, "mm_order");
                copy.Describe(true);

                Assert.Equal(new[] { "id", "customer_id", "code" }, Names(copy.Columns));
                Assert.True(((MySqlColumn)copy.Columns["customer_id"]).IsUnsigned);
                Assert.True(copy.Indexes.Cast<MySqlIndex>().Single(i => i.Name == "ux_code").Unique);
                var key = copy.Constraints.OfType<MySqlForeignKey>().Single();
                Assert.Equal(new[] { "fk_customer", "mm_customer", "CASCADE" }, new[] { key.Name, key.ReferencedTable, key.UpdateRule });
            }
        }
    }
}
