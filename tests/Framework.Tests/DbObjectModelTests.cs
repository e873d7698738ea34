using System.Collections;
using System.Data;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using Moq;
using SchemaType = JallaRel.DbTools.SchemaType;
using Xunit;

namespace Framework.Tests
{
    public class DbObjectModelTests
    {
        [Fact]
        public void ObjectsAreLoadedThroughTheCommandWrapper()
        {
            // The server's catalog rows of the procedure's arguments.
            var rows = new DataTable();
            rows.Columns.Add("argument_name");
            rows.Columns.Add("data_type");
            rows.Columns.Add("in_out");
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
            new OracleProcedure("P1", "SCOTT", false, support.Object).CreateChildren(list, command.Object, false, SchemaType.CurrentUser, null);

            DbParameter[] parameters = list.OfType<DbParameter>().ToArray();
            Assert.Equal(new[] { "A", "B" }, parameters.Select(p => p.Name));
            Assert.Equal(ParameterDirection.Output, parameters[1].Direction);
            Assert.Contains("'P1'", command.Object.CommandText);
            // The shared connection is given back and the command freed for the next query.
            support.Verify(s => s.UnlockIDbConnection(connection, false), Times.Once());
            Assert.Null(command.Object.Connection);
        }

        [Fact]
        public void SourceHeaderLosesItsCreatePrefixAndMayNotRenameTheObject()
        {
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            var procedure = new OracleProcedure("P1", "SCOTT", false, support.Object);

            procedure.SourceText = "create or replace procedure SCOTT.P1 -- body follows\n as begin null; end;";
            Assert.Equal("procedure SCOTT.P1 -- body follows\n as begin null; end;", procedure.SourceText);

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

        /// <summary>Of two grants of one name, a removal takes only the one asked for.</summary>
        [Fact]
        public void RemovingAGrantKeepsTheSameNamedGrantOnAnotherObject()
        {
            var privileges = new JallaRel.DbTools.Security.PrivilegeCollection(true);
            privileges.Add(new JallaRel.DbTools.Security.Privilege("Select", "Tables", "db", "t1", false));
            privileges.Add(new JallaRel.DbTools.Security.Privilege("Select", "Tables", "db", "t2", false));
            privileges.Sort();
            privileges.Remove(new JallaRel.DbTools.Security.Privilege("Select", "Tables", "db", "t2", false));
            Assert.Equal("t1", privileges.Cast<JallaRel.DbTools.Security.Privilege>().Single().ObjectName);
        }

        public class BrowsedConnection
        {
            [System.ComponentModel.DisplayName("Connection String")]
            public string ConnStr { get; set; }
            public string Name { get; set; }
        }

        public class BrowsedSupport
        {
            public string Name { get; set; }
            public int Port { get; set; }
        }

        /// <summary>A connection's Properties: its own values and those of its connection support, one name shared.</summary>
        [Fact]
        public void BrowseComponentShowsTheObjectAndItsAdditionalMembers()
        {
            object browse = BrowseComponentBuilder.GetBrowseComponent("FrameworkTestsConnection",
                new BrowsedConnection { ConnStr = "host=db", Name = "first" }, "first", new BrowsedSupport { Name = "support", Port = 3306 }, false);

            Assert.Equal("host=db", browse.GetType().GetProperty("Connection String").GetValue(browse, null));
            Assert.Equal("support", browse.GetType().GetProperty("Name").GetValue(browse, null));
            Assert.Equal(3306, browse.GetType().GetProperty("Port").GetValue(browse, null));
        }
    }
}
