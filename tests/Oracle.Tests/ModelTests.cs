extern alias oracle;
using System;
using System.Collections.Generic;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace Oracle.Tests
{
    /// <summary>Scripting objects of the Oracle model as DDL; no server is reached.</summary>
    public class ModelTests
    {
        internal static IDataConnectionSupport Support()
        {
            var properties = new Dictionary<string, object> { { "ConnectMode", oracle::JallaRel.Oracle.OracleConnectMode.Default } };
            var support = new Mock<IDataConnectionSupport>();
            support.SetupGet(s => s.IsOpen).Returns(true);
            support.SetupGet(s => s.Database).Returns("HR");
            support.SetupGet(s => s.ServerVersionNumber).Returns(100000);
            support.SetupGet(s => s.SchemaType).Returns(SchemaType.CurrentUser);
            support.Setup(s => s.IsSupported(It.IsAny<string>())).Returns(true);
            support.Setup(s => s.GetProperty(It.IsAny<string>())).Returns((string name) => properties[name]);
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            var manager = new DbObjectManager(support.Object);
            support.SetupGet(s => s.DbObjectManager).Returns(manager);
            return support.Object;
        }

        /// <summary>Gives the query that looks a materialized view up by its name.</summary>
        private sealed class MaterializedViewLookup : OracleMaterializedView
        {
            public MaterializedViewLookup(string name, string owner, IDataConnectionSupport support) : base(name, owner, support) { }

            public string ByName() { return GetCurrentObjectByNameSqlText(); }
        }

        static string[] Lines(string ddl)
        {
            return ddl.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        [Fact]
        public void SequenceScriptsItsCreateStatement()
        {
            var sequence = new OracleSequence("ORDERS_SEQ", "HR", Support());
            sequence.Initial = 100;
            sequence.IncrementBy = 10;

            Assert.Equal(new[] { "CREATE SEQUENCE HR.ORDERS_SEQ", "  START WITH 100", "  INCREMENT BY 10",
                "  CACHE 20", "  NOCYCLE", "  NOORDER;" }, Lines(sequence.GetDdlText(null)));
        }

        [Fact]
        public void DescendingSequenceKeepsItsStartWithinItsBounds()
        {
            var sequence = new OracleSequence("DOWN", "HR", Support());
            sequence.Initial = 5;
            sequence.IncrementBy = -1;
            sequence.CacheSize = 0;

            string ddl = sequence.GetDdlText(null);
            Assert.Contains("  MAXVALUE 5", Lines(ddl));
            Assert.DoesNotContain("MINVALUE", ddl);
            Assert.Contains("  NOCACHE", Lines(ddl));
        }

        [Fact]
        public void TablesAreListedFromTheCatalogViewsOfTheSchemaType()
        {
            Assert.Equal(JallaRel.DbTools.Oracle.OracleMetaDataSql.TablesUser,
                JallaRel.DbTools.Oracle.OracleMetaDataSql.GetTablesSqlText(100000, SchemaType.CurrentUser));
            Assert.Equal(JallaRel.DbTools.Oracle.OracleMetaDataSql.TablesAll,
                JallaRel.DbTools.Oracle.OracleMetaDataSql.GetTablesSqlText(100000, SchemaType.AllObjects));
            Assert.Equal(JallaRel.DbTools.Oracle.OracleMetaDataSql.TablesCustom,
                JallaRel.DbTools.Oracle.OracleMetaDataSql.GetTablesSqlText(100000, SchemaType.CustomUser));
        }

        [Fact]
        public void TableScriptsItsColumns()
        {
            var table = new OracleTable("Emp", "HR", Support());
            var id = new OracleColumn("ID", table) { DataType = (OracleColumnType)"NUMBER", Precision = 6, Nullable = false };
            var name = new OracleColumn("ENAME", table) { DataType = (OracleColumnType)"VARCHAR2", Length = 30, DefaultValue = "'x'" };
            table.Columns.Add(id);
            table.Columns.Add(name);

            string ddl = table.GetDdlText(null);
            Assert.StartsWith("CREATE TABLE HR.\"Emp\" (", ddl);
            Assert.Contains("ID NUMBER(6) NOT NULL", ddl);
            Assert.Contains("ENAME VARCHAR2(30) DEFAULT 'x'", ddl);
        }

        [Fact]
        public void ObjectTableOfATypeOfItsOwnSchemaNamesTheTypeWithThatSchema()
        {
            var table = new OracleObjectTable("EMPS", "HR", Support()) { ObjectName = "EMP_T" };

            Assert.Contains("OF HR.EMP_T", table.GetDdlText(null));
        }

        [Fact]
        public void PartitionAlterNamesTheTableWithItsSchemaOnlyWhenAsked()
        {
            var clause = new OraclePartitionClause(new OracleTable("EMP", "HR", Support()));
            var bare = new Mock<IOptionGroup>();
            bare.Setup(o => o.GetValue("UseSchemaNamePrefix")).Returns(false);
            var prefixed = new Mock<IOptionGroup>();
            prefixed.Setup(o => o.GetValue("UseSchemaNamePrefix")).Returns(true);

            Assert.Equal("ALTER TABLE EMP", clause.AddAlterTable(bare.Object));
            Assert.Equal("ALTER TABLE HR.EMP", clause.AddAlterTable(prefixed.Object));
        }

        [Fact]
        public void TriggerReadsTheColumnsOfItsUpdateEvent()
        {
            var row = new System.Data.DataTable();
            foreach (var name in new[] { "owner", "trigger_name", "trigger_type", "triggering_event", "table_owner", "base_object_type",
                "table_name", "referencing_names", "when_clause", "status", "trigger_body", "valid", "description" })
                row.Columns.Add(name);
            row.Columns.Add("object_id", typeof(long));
            row.Columns.Add("created", typeof(DateTime));
            row.Columns.Add("last_ddl_time", typeof(DateTime));
            row.Rows.Add("HR", "EMP_SAL", "BEFORE EACH ROW", "UPDATE", "HR", "TABLE", "EMP", "REFERENCING NEW AS NEW OLD AS OLD",
                "", "ENABLED", "BEGIN NULL; END;", "VALID", "EMP_SAL\nBEFORE UPDATE OF sal, comm ON emp\nFOR EACH ROW\n", 1L,
                DateTime.Today, DateTime.Today);
            var reader = row.CreateDataReader();
            reader.Read();

            var trigger = new OracleTrigger(reader, Support());

            Assert.Equal(new[] { "SAL", "COMM" }, trigger.UpdateColumns.Cast<string>());
        }

        [Fact]
        public void PackageWithoutABodyReadsFromItsCatalogRow()
        {
            var row = new System.Data.DataTable();
            row.Columns.Add("object_name");
            row.Columns.Add("object_id", typeof(long));
            row.Columns.Add("status");
            row.Columns.Add("created", typeof(DateTime));
            row.Columns.Add("last_ddl_time", typeof(DateTime));
            row.Columns.Add("BODY");
            row.Columns.Add("owner");
            row.Rows.Add("PKG", 1L, "VALID", DateTime.Today, DateTime.Today, DBNull.Value, "HR");
            var reader = row.CreateDataReader();
            reader.Read();

            var package = new OraclePackage(reader, Support());

            Assert.Equal("PKG", package.Name);
            Assert.Equal("", package.BodyName);
        }

        [Fact]
        public void PlainViewIsReadFromARowWithoutObjectViewColumns()
        {
            var row = new System.Data.DataTable();
            row.Columns.Add("owner");
            row.Columns.Add("view_name");
            row.Columns.Add("object_id", typeof(long));
            row.Columns.Add("status");
            row.Columns.Add("created", typeof(DateTime));
            row.Columns.Add("last_ddl_time", typeof(DateTime));
            foreach (var name in new[] { "text", "type_text", "oid_text", "view_type_owner", "view_type" })
                row.Columns.Add(name);
            row.Rows.Add("HR", "EMP_V", 1L, "VALID", DateTime.Today, DateTime.Today, "SELECT * FROM emp",
                DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            var reader = row.CreateDataReader();
            reader.Read();

            var view = new OracleView(reader, Support(), false);

            Assert.Equal("EMP_V", view.Name);
            Assert.Null(view.ViewType);
        }

        [Fact]
        public void MaterializedViewAmongAllObjectsIsLookedUpByItsOwner()
        {
            var support = Support();
            Mock.Get(support).SetupGet(s => s.SchemaType).Returns(SchemaType.AllObjects);

            string sql = new MaterializedViewLookup("EMP_MV", "SCOTT", support).ByName();

            Assert.Contains("owner = 'SCOTT'", sql);
            Assert.Contains("object_name IN ('EMP_MV')", sql);
        }

        [Fact]
        public void RevokingOneColumnGrantGrantsTheOtherColumnOfTheTableAgain()
        {
            Func<string, JallaRel.DbTools.Security.Privilege> update = column =>
                new JallaRel.DbTools.Security.Privilege("UPDATE", "TABLE", "SCOTT", "EMP", false) { Column = column };
            var oldPrivileges = new JallaRel.DbTools.Security.PrivilegeCollection();
            oldPrivileges.Add(update("SAL"));
            oldPrivileges.Add(update("COMM"));
            var newPrivileges = new JallaRel.DbTools.Security.PrivilegeCollection();
            newPrivileges.Add(update("COMM"));
            var script = new System.Text.StringBuilder();

            JallaRel.DbTools.Security.Oracle.OraclePrivilegeGroup.AppendAlterObjectPrivilegesText(script, "U1", oldPrivileges, newPrivileges, null, null);

            // The server revokes a privilege on the whole table, so the kept column is granted again.
            Assert.Equal(new[] { "REVOKE UPDATE ON SCOTT.EMP FROM U1;", "GRANT UPDATE (COMM) ON SCOTT.EMP TO U1;", "" }, Lines(script.ToString()));
        }
    }
}
