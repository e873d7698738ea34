using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Xunit;
using Xunit.Abstractions;
namespace Oracle.Tests
{
    public class ScratchF
    {
        readonly ITestOutputHelper o; public ScratchF(ITestOutputHelper o) { this.o = o; }
        [Fact] public void Cluster() {
            var c = new OracleCluster("CLU", "HR", ModelTests.Support()) { IsNotCreated = true };
            c.Columns.Add(new OracleColumn("DEPTNO", c) { DataType = (OracleColumnType)"NUMBER", Precision = 4 });
            var e = OracleEditorsTests.Open(c, "Cluster");
            o.WriteLine(e.GetCurrentDdlText());
        }
        [Fact] public void MView() {
            var support = ModelTests.Support();
            Moq.Mock.Get(support).Setup(s => s.Factory.CreateObject("SyntaxParser")).Returns(new Moq.Mock<ICodeSyntaxParser> { DefaultValue = Moq.DefaultValue.Mock }.As<VelneNo.Syntax.ILexer>().As<ICodeSyntaxParser>().Object);
            var c = new OracleMaterializedView("MV", "HR", support) { IsNotCreated = true };
            c.Sql = "SELECT 1 A FROM DUAL";
            var e = OracleEditorsTests.Open(c, "Materialized View", true);
            o.WriteLine(e.GetCurrentDdlText());
        }
        [Fact] public void ObjTable() {
            var c = new OracleObjectTable("OT", "HR", ModelTests.Support()) { IsNotCreated = true };
            c.ObjectName = "T_ADDR"; c.ObjectOwner = "HR";
            var e = OracleEditorsTests.Open(c, "Object Table");
            o.WriteLine(e.GetCurrentDdlText());
        }
    }
}
