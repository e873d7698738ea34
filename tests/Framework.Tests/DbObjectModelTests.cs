using System.Collections;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using Moq;
using SchemaType = JallaRel.DbTools.SchemaType;
using Xunit;

namespace Framework.Tests
{
    public class DbObjectModelTests
    {
        // Loads its parameters the way a provider's procedure does: a catalog query run
        // through the command wrapper, one DbParameter per row.
        class Procedure : DbStoredProcedure
        {
            public Procedure(IDataConnectionSupport support) : base("P1", "SCOTT", false, support) { }

            protected override void CreateParameters(IList list, IDbCommandWrapper command,
                SchemaType schemaType, IAsyncOperation asyncOperation)
            {
                IDataReader reader = GetSchemaInfo("select name, type, mode from params", command, asyncOperation);
                while (reader.Read())
                    list.Add(new DbParameter(reader, ConnectionSupport));
                reader.Close();
            }
        }

        [Fact]
        public void ObjectsAreLoadedThroughTheCommandWrapper()
        {
            var rows = new DataTable();
            rows.Columns.Add("name");
            rows.Columns.Add("type");
            rows.Columns.Add("mode");
            rows.Rows.Add("A", "INT", "IN");
            rows.Rows.Add("B", "VARCHAR", "OUT");
            var connection = new Mock<IDbConnection>().Object;
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.LockIDbConnection()).Returns(connection);
            var command = new Mock<IDbCommandWrapper>();
            command.SetupProperty(c => c.Connection);
            command.SetupProperty(c => c.CommandText);
            command.Setup(c => c.ExecuteReader(It.IsAny<CommandBehavior>()))
                .Returns(() => rows.CreateDataReader());

            var list = new ArrayList();
            new Procedure(support.Object).CreateChildren(list, command.Object, false, SchemaType.CurrentUser, null);

            Assert.Equal(new[] { "A", "B" }, new[] { ((DbParameter)list[0]).Name, ((DbParameter)list[1]).Name });
            Assert.Equal(ParameterDirection.Output, ((DbParameter)list[1]).Direction);
            Assert.Equal("select name, type, mode from params", command.Object.CommandText);
            // The shared connection is given back and the command freed for the next query.
            support.Verify(s => s.UnlockIDbConnection(connection, false), Times.Once());
            Assert.Null(command.Object.Connection);
        }

        class NameConverter : SchemaObjectNameConverter
        {
            protected override bool IsCharValid(char c, int position, bool ignoreCase) { return char.IsLetterOrDigit(c) || c == '_'; }
            protected override string ToDefaultCase(string text) { return text.ToUpper(); }
        }

        [Fact]
        public void SourceHeaderLosesItsCreatePrefixAndMayNotRenameTheObject()
        {
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(new NameConverter());
            var procedure = new Procedure(support.Object);

            procedure.SourceText = "create or replace procedure scott.p1 -- body follows\n as begin null; end;";
            Assert.Equal("procedure scott.p1 -- body follows\n as begin null; end;", procedure.SourceText);

            Assert.Throws<DbToolsException>(() => procedure.SourceText = "CREATE PROCEDURE SCOTT.P2 AS BEGIN NULL; END;");
        }

        [Fact]
        public void RemovingAnItemReportsItsIndex()
        {
            var support = new Mock<IDataConnectionSupport>().Object;
            var collection = new DbObjectCollection("Parameters", null);
            collection.Add(new DbParameter("A", support));
            var b = new DbParameter("B", support);
            collection.Add(b);
            CollectionChangeEventArgs removing = null;
            collection.ItemRemoving += (sender, e) => removing = e;

            collection.RemoveAt(1);

            Assert.Equal(1, removing.Index);
            Assert.Same(b, removing.Value);
        }
    }
}
