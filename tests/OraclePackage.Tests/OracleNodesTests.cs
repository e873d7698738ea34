using System.Collections;
using System.Data;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The explorer's table, materialized view and package nodes: their commands run their SQL on the connection or
    // open the object they make in an object document.
    public class OracleNodesTests
    {
        private readonly Mock<IDataConnectionSupport> support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };

        public OracleNodesTests()
        {
            OraclePackageRestTests.MockServices();
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
        }

        private static ContextMenuItem Item(IList items, string text)
        {
            return items.Cast<ContextMenuItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void CompileDependentsOfATableRecompilesWhatItReads()
        {
            DataTable dependents = new DataTable();
            dependents.Columns.Add("TYPE");
            dependents.Columns.Add("OWNER");
            dependents.Columns.Add("NAME");
            dependents.Rows.Add("VIEW", "HR", "EMP_V");
            var command = new Mock<IDbCommand> { DefaultValue = DefaultValue.Mock };
            command.Setup(c => c.ExecuteReader()).Returns(dependents.CreateDataReader());
            var connection = new Mock<IDbConnection>();
            connection.Setup(c => c.CreateCommand()).Returns(command.Object);
            support.Setup(s => s.LockIDbConnection()).Returns(connection.Object);
            var node = new OracleTableNode(new OracleTable("EMP", "HR", support.Object));
            var items = new ArrayList();
            node.GetContextMenuItems(items);

            ((ContextMenuItem)Item(items, "Compile").MenuItems[0]).PerformClick();

            support.Verify(s => s.ExecuteNonQuery("ALTER VIEW HR.EMP_V COMPILE"));
        }

        [Fact]
        public void ConsiderFreshAltersTheMaterializedView()
        {
            var node = new OracleMaterializedViewNode(new OracleMaterializedView("MV", "HR", support.Object));
            var items = new ArrayList();
            node.GetContextMenuItems(items);

            Item(items, "Consider fresh").PerformClick();

            support.Verify(s => s.ExecuteNonQuery("ALTER MATERIALIZED VIEW HR.MV CONSIDER FRESH"));
        }

        [Fact]
        public void CreatePackageBodyOpensANewBodyInAnObjectDocument()
        {
            var document = new Mock<IDbObjectDocument> { DefaultValue = DefaultValue.Mock };
            var documents = new Mock<IDocumentService>();
            documents.Setup(d => d.CreateDocument(It.IsAny<string>(), It.IsAny<System.Guid>(), It.IsAny<string>(), It.IsAny<bool>(),
                It.IsAny<IHierarchy>(), It.IsAny<INode>())).Returns(document.Object);
            ServiceManager.RemoveService(typeof(IDocumentService));
            ServiceManager.AddService(typeof(IDocumentService), documents.Object);
            support.SetupGet(s => s.DbObjectManager).Returns(new DbObjectManager(support.Object));
            var node = new OraclePackageNode(new JallaRel.DbTools.DbObjects.Oracle.OraclePackage("PKG", "HR", support.Object));
            var items = new ArrayList();
            node.GetContextMenuItems(items);

            Item(items, "Create package body").PerformClick();

            document.Verify(d => d.Initialize(It.IsAny<IHierarchy>(),
                It.Is<IDbObject>(o => o is OraclePackageBody && o.Name == "PKG" && ((DbObject)o).IsNotCreated)));
        }
    }
}
