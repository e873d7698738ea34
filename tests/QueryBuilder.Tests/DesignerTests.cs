using System.Text.RegularExpressions;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Utils;
using Moq;
using Xunit;

namespace QueryBuilder.Tests
{
    public class DesignerTests
    {
        /// <summary>The diagram, with a way in for what the explorer drops on it.</summary>
        class Diagram : DataDiagramEditor
        {
            public void Drop(IDbTable table)
            {
                OnDragDrop(new DragEventArgs(new DataObject(ConfigRes.MetaDataTableFormat, table), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy));
            }
        }

        static void Services()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService> { DefaultValue = DefaultValue.Mock }.Object);
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            ServiceManager.AddService(typeof(IMessageService), new Mock<IMessageService>().Object);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService> { DefaultValue = DefaultValue.Mock }.Object);
            var images = new Mock<IImageRepository>();
            images.Setup(i => i.GetImage(It.IsAny<int>())).Returns(() => new System.Drawing.Bitmap(16, 16));
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
        }

        static string Sql(DataDiagramEditor diagram)
        {
            return Regex.Replace(new SqlGenerator().GenerateQuery(diagram.SelectStatement), @"\s+", " ");
        }

        [Fact]
        public void TablesAndAJoinDroppedOnTheDiagramChangeTheSql()
        {
            Services();
            using (Form form = new Form())
            {
                var diagram = new Diagram();
                form.Controls.Add(diagram);
                form.Show();
                diagram.DataConnectionSupport = Schema.Connection.Object;
                diagram.SelectStatement = new SelectStatement();

                diagram.Drop(Schema.Tables["customers"]);
                Assert.Equal("SELECT * FROM customers", Sql(diagram));

                diagram.Drop(Schema.Tables["orders"]);
                FromListItem customers = diagram.SelectStatement.FromList[0], orders = diagram.SelectStatement.FromList[1];
                diagram.AddRelation(customers, orders, customers.Table.Columns["id"], orders.Table.Columns["customer_id"]);
                diagram.ChangeCheck(customers, 2, true);
                diagram.BuildDiagram();

                Assert.Equal("SELECT customers.name FROM test.customers INNER JOIN test.orders ON customers.id = orders.customer_id", Sql(diagram));
            }
        }

        [Fact]
        public void BuilderShowsAParsedStatementAndReportsItsChanges()
        {
            Services();
            var parser = Schema.Parser();
            parser.Parse("SELECT c.name FROM customers c INNER JOIN orders o ON c.id = o.customer_id");
            using (Form form = new Form())
            {
                var builder = new QueryBuilderControl();
                form.Controls.Add(builder);
                form.Show();
                builder.DataDiagram.DataConnectionSupport = Schema.Connection.Object;
                builder.SelectStatement = parser.SelectStatement;
                string sql = null;
                builder.ContentChanged += delegate { sql = Regex.Replace(builder.SqlGenerator.GenerateQuery(builder.SelectStatement), @"\s+", " "); };

                builder.DataDiagram.ChangeCheck(builder.SelectStatement.FromList["o"], 3, true);
                builder.DataDiagram.ChangeContent();

                Assert.Equal("SELECT c.name, o.total FROM customers c INNER JOIN orders o ON c.id = o.customer_id", sql);
            }
        }

        [Fact]
        public void ColumnsDroppedFromATableLeaveTheStatementAndKeepOtherConditions()
        {
            Services();
            IDbTable customers = Schema.Tables["customers"], altered = Schema.Table("customers", "id", "name", "city");
            Schema.Tables["customers"] = altered;
            try
            {
                var parser = Schema.Parser();
                parser.Parse("SELECT c.name, c.city, c.id FROM customers c WHERE c.id > 0 AND 1 = 1 ORDER BY c.name, c.city");
                using (Form form = new Form())
                {
                    var diagram = new Diagram();
                    form.Controls.Add(diagram);
                    form.Show();
                    diagram.DataConnectionSupport = Schema.Connection.Object;
                    diagram.SelectStatement = parser.SelectStatement;
                    diagram.BuildDiagram();
                    var hierarchy = new Mock<IHierarchy>();
                    diagram.Hierarchy = hierarchy.Object;

                    // The table is altered: name and city are dropped.
                    ((System.Collections.ArrayList)altered.Columns).RemoveRange(1, 2);
                    var node = new Mock<INode>();
                    node.SetupGet(n => n.NodeObject).Returns(altered);
                    hierarchy.Raise(h => h.NodeChanged += null, new NodeEventArgs(hierarchy.Object, node.Object));

                    Assert.Equal("SELECT c.id FROM test.customers c WHERE c.id > 0 AND 1 = 1", Sql(diagram));
                }
            }
            finally
            {
                Schema.Tables["customers"] = customers;
            }
        }
    }
}
