using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace Oracle.Tests
{
    /// <summary>The Oracle table editor on a model table: its pages change the working copy, which the model scripts as DDL.</summary>
    public class OracleEditorsTests
    {
        static readonly System.Collections.Generic.Dictionary<string, CommandHandler> Commands =
            new System.Collections.Generic.Dictionary<string, CommandHandler>();

        static T Find<T>(Control editor, string name) where T : Control
        {
            return (T)editor.Controls.Find(name, true).Single();
        }

        static OracleTable Table()
        {
            var table = new OracleTable("EMP", "HR", ModelTests.Support()) { IsNotCreated = true };
            var id = new OracleColumn("ID", table) { DataType = (OracleColumnType)"NUMBER", Precision = 6, Nullable = false };
            table.Columns.Add(id);
            table.Columns.Add(new OracleColumn("ENAME", table) { DataType = (OracleColumnType)"VARCHAR2", Length = 30 });
            table.CreatePrimaryKey(id);
            return table;
        }

        internal static DbObjectEditor Open(DbObject dbObject, string objectType, bool textEditors = false)
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            // The editors register their commands with the Oracle provider's module once per type.
            var module = new Mock<IModule>();
            module.As<ICommandTarget>().Setup(t => t.RegisterCommandHandlers(It.IsAny<string>(), It.IsAny<string>(),
                It.IsAny<CommandHandler>(), It.IsAny<CommandHandler>()))
                .Callback((string name, string group, CommandHandler invoke, CommandHandler update) => Commands[name] = invoke);
            var provider = new Mock<IDatabaseProvider>();
            provider.Setup(p => p.CreateObject("Factory")).Returns(module.Object);
            var providers = new Mock<IDatabaseProviderService>();
            providers.Setup(p => p[It.IsAny<System.Guid>()]).Returns(provider.Object);
            ServiceManager.AddService(typeof(IDatabaseProviderService), providers.Object);
            if (textEditors)
            {
                ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService>().Object);
                var options = new Mock<IOptionService>();
                options.Setup(o => o.GetValue("DateEditFormat")).Returns("yyyy-MM-dd HH:mm");
                // The SQL editors apply the editor options once they have a parser.
                options.Setup(o => o.GetValue(It.IsIn("AutoListMembers", "ShowParameterInfo", "HighlightSelects"))).Returns(true);
                options.Setup(o => o.GetValue("FontColorsOptions")).Returns(new System.Collections.SortedList { { "Select Marker", new TextElement() } });
                ServiceManager.AddService(typeof(IOptionService), options.Object);
                ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
                ServiceManager.AddService(typeof(IStatusBarService), new Mock<IStatusBarService>().Object);
                ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());
            }

            var editor = (DbObjectEditor)OracleObjectEditorFactory.Instance.CreateEditor(objectType);
            editor.CreateControl();
            var document = new Mock<IDbObjectDocument>();
            document.SetupGet(d => d.IsNew).Returns(dbObject.IsNotCreated);
            editor.Initialize(dbObject, document.Object);
            return editor;
        }

        // Code is edited in the host's text editors, which complete it with the provider's parser (a lexer).
        static IDataConnectionSupport SupportWithParser()
        {
            var support = ModelTests.Support();
            Mock.Get(support).Setup(s => s.Factory.CreateObject("SyntaxParser")).Returns(new Mock<ICodeSyntaxParser>
                { DefaultValue = DefaultValue.Mock }.As<VelneNo.Syntax.ILexer>().As<ICodeSyntaxParser>().Object);
            return support;
        }

        static void SelectTab(Control editor, string name)
        {
            Find<Crownwood.DotNetMagic.Controls.TabControl>(editor, "tabControl").SelectedTab =
                Find<Crownwood.DotNetMagic.Controls.TabPage>(editor, name);
        }

        [Fact]
        public void TableEditorScriptsAnIndexOrganizedTableFromItsPages()
        {
            var editor = Open(Table(), "Table");
            Assert.DoesNotContain("ORGANIZATION INDEX", editor.GetCurrentDdlText());

            Find<RadioButton>(editor, "rbIOT").Checked = true;
            SelectTab(editor, "tpIotProperties");
            Find<NumericUpDown>(editor, "edThreshold").Value = 30;
            Find<CheckBox>(editor, "chkOverflow").Checked = true;
            Find<ComboBox>(editor, "cbIncludeColumn").SelectedItem = "ENAME";

            string ddl = editor.GetCurrentDdlText();
            Assert.Contains("ORGANIZATION INDEX\r\nPCTTHRESHOLD 30\r\nINCLUDING ENAME", ddl.Replace(System.Environment.NewLine, "\r\n"));
            Assert.Contains("OVERFLOW", ddl);
        }

        [Fact]
        public void DroppingTheIncludeColumnDropsTheIncludingClause()
        {
            var editor = Open(Table(), "Table");
            Find<RadioButton>(editor, "rbIOT").Checked = true;
            SelectTab(editor, "tpIotProperties");
            Find<CheckBox>(editor, "chkOverflow").Checked = true;
            Find<ComboBox>(editor, "cbIncludeColumn").SelectedItem = "ENAME";
            Assert.Contains("INCLUDING ENAME", editor.GetCurrentDdlText());

            // The column commands work on the table editor that has the focus.
            using (var form = new Form())
            {
                form.Controls.Add(editor);
                form.Show();
                Find<Control>(editor, "dgColumns").Focus();
                Application.DoEvents();
                var grid = Find<DevExpress.XtraGrid.GridControl>(editor, "dgColumns");
                ((DevExpress.XtraGrid.Views.Grid.GridView)grid.MainView).FocusedRowHandle = 1;
                var status = new CommandStatus();
                Commands["DeleteColumn"](new Mock<ICommand>().Object, ref status);
            }

            string ddl = editor.GetCurrentDdlText();
            Assert.DoesNotContain("ENAME", ddl);
            Assert.DoesNotContain("INCLUDING", ddl);
        }

        [Fact]
        public void DroppingThePrimaryKeyOfAnIndexOrganizedTableRefusesTheApply()
        {
            var editor = Open(Table(), "Table");
            Find<RadioButton>(editor, "rbIOT").Checked = true;
            SelectTab(editor, "tpConstraints");
            Find<DbTableConstraintsEditorPage>(editor, "pgConstraints").DropConstraint();

            Assert.DoesNotContain("PRIMARY KEY", editor.GetCurrentDdlText());
            var error = Assert.Throws<DbToolsException>(() => editor.ApplyChanges());
            Assert.Equal(JallaRel.DbTools.OracleSR.OracleTableEditor_NoPkForIOT, error.Message);
        }

        [Fact]
        public void IndexFormKeepsTheRangePartitioningOfAGlobalIndex()
        {
            ServiceManager.RemoveAllServices();
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            images.Setup(i => i.GetImage(It.IsAny<int>())).Returns(new System.Drawing.Bitmap(16, 16));
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService>().Object);
            var table = Table();
            // The storage options list the server's tablespaces: none here.
            Mock.Get(table.ConnectionSupport).Setup(s => s.CreateCommand(It.IsAny<string>()))
                .Returns(new Mock<IDbCommandWrapper> { DefaultValue = DefaultValue.Mock }.Object);
            var index = new OracleIndex("EMP_IX", table) { IsNotCreated = true, Partitioned = true, Local = false };
            index.Columns.Add(table.Columns[0]);
            index.PartitionClause.PartitionType = PartitionType.Range;
            index.PartitionClause.PartitionColumns.Add(table.Columns[0]);
            using (var form = (DbObjectEditorForm)OracleObjectEditorFactory.Instance.CreateEditorForm("Index", "Table"))
            {
                form.Initialize(index);

                var clause = ((OracleIndex)form.LocalObject).PartitionClause;
                Assert.Equal(PartitionType.Range, clause.PartitionType);
                Assert.Equal(1, clause.PartitionColumns.Count);
            }
        }

        [Fact]
        public void TriggerEditorScriptsTheWhenConditionOfItsAdvancedPage()
        {
            var trigger = new OracleTrigger("EMP_BIU", "HR", SupportWithParser()) { IsNotCreated = true };
            var editor = Open(trigger, "Trigger", true);
            SelectTab(editor, "tpAdvanced");
            Find<Control>(editor, "edCondition").Text = "NEW.SAL > 0";

            Assert.Contains("  WHEN (NEW.SAL > 0)", editor.GetCurrentDdlText());
        }

        [Fact]
        public void ClusteredTableIsScriptedIntoItsClusterWithTheKeyColumns()
        {
            var editor = Open(Table(), "Table");
            Find<RadioButton>(editor, "rbClustered").Checked = true;
            SelectTab(editor, "tpCluster");
            Find<ComboBox>(editor, "cbCluster").Text = "EMP_CLU";
            Find<CheckedListBox>(editor, "clbColumns").SetItemChecked(0, true);

            string ddl = editor.GetCurrentDdlText().Replace(System.Environment.NewLine, "\n");
            Assert.Contains("\nCLUSTER HR.EMP_CLU (\n  ID\n)", ddl);
            Assert.Equal("EMP_CLU", ((OracleColumn)((OracleTable)editor.LocalObject).Columns[0]).ClusterName);
        }

        [Fact]
        public void MaterializedViewOnAPrebuiltTableIsScriptedAsNormalTable()
        {
            var view = new OracleMaterializedView("EMP_MV", "HR", SupportWithParser()) { IsNotCreated = true, Sql = "SELECT ID FROM EMP" };
            var editor = Open(view, "Materialized View", true);
            SelectTab(editor, "tpMViewProperties");
            Find<RadioButton>(editor, "rbPrebuilt").Checked = true;

            string ddl = editor.GetCurrentDdlText();
            Assert.Contains("ON PREBUILT TABLE", ddl);
            Assert.Contains("AS" + System.Environment.NewLine + "SELECT ID FROM EMP;", ddl);
            // A prebuilt table is an ordinary one: the table type can no longer be chosen.
            Assert.False(Find<GroupBox>(editor, "gbType").Enabled);
        }

        [Fact]
        public void MaterializedViewKeepsAQueryEditThatOnlyChangesLetterCase()
        {
            var view = new OracleMaterializedView("EMP_MV", "HR", SupportWithParser()) { IsNotCreated = true, Sql = "SELECT ID FROM EMP WHERE ENAME = 'Smith'" };
            var editor = Open(view, "Materialized View", true);
            Find<Control>(editor, "edQueryText").Text = "SELECT ID FROM EMP WHERE ENAME = 'SMITH'";

            Assert.Contains("WHERE ENAME = 'SMITH';", editor.GetCurrentDdlText());
        }

        [Fact]
        public void SynonymEditorClosesTheReaderThatFindsItsObjectType()
        {
            var reader = new Mock<System.Data.IDataReader>();
            reader.SetupSequence(r => r.Read()).Returns(true).Returns(false);
            reader.Setup(r => r.GetString(0)).Returns("VIEW");
            var command = new Mock<IDbCommandWrapper> { DefaultValue = DefaultValue.Mock };
            command.Setup(c => c.Parameters[It.IsAny<string>()]).Returns(new Mock<System.Data.IDataParameter>().Object);
            command.Setup(c => c.ExecuteReader()).Returns(reader.Object);
            var support = ModelTests.Support();
            Mock.Get(support).Setup(s => s.CreateCommand(It.IsAny<string>())).Returns(command.Object);
            var synonym = new OracleSynonym("EMP_SYN", "HR", support) { ObjectOwner = "HR", ObjectName = "EMP_V" };
            Open(synonym, "Synonym");

            reader.Verify(r => r.Close(), Times.AtLeastOnce());
        }

        [Fact]
        public void TriggerEventPageLoadsAReferencingClauseWithOnlyTheNewAlias()
        {
            var trigger = new OracleTrigger("EMP_BU", "HR", SupportWithParser())
                { Type = "BEFORE EACH ROW", Event = "UPDATE", BaseObjectType = "VIEW", ReferencingNames = "REFERENCING NEW AS N" };
            var editor = Open(trigger, "Trigger", true);
            // The page lists the table's columns; with no server it shows the error instead.
            ServiceManager.AddService(typeof(IMessageService), new Mock<IMessageService>().Object);
            // Choosing what the trigger is on loads the event page again.
            Find<RadioButton>(editor, "rbTable").Checked = true;

            Assert.Equal("N", Find<Control>(editor, "edNew").Text);
            Assert.Equal("", Find<Control>(editor, "edOld").Text);
        }

        [Fact]
        public void MaterializedViewKeepsItsLocalRollbackSegmentWhenItsBoxTakesTheFocus()
        {
            var view = new OracleMaterializedView("EMP_MV", "HR", SupportWithParser()) { IsNotCreated = true, Sql = "SELECT ID FROM EMP", LocalRollbackSegment = "RBS1" };
            var editor = Open(view, "Materialized View", true);
            SelectTab(editor, "tpMViewProperties");
            using (var form = new Form())
            {
                form.Controls.Add(editor);
                form.Show();
                var segment = Find<Control>(editor, "cbLocalRollbackSegment");
                segment.Focus();
                Application.DoEvents();

                Assert.Equal("RBS1", segment.Text);
                Assert.Contains("LOCAL ROLLBACK SEGMENT RBS1", editor.GetCurrentDdlText());
            }
        }

        [Fact]
        public void ObjectTableTakesItsObjectIdentifierFromThePrimaryKey()
        {
            var table = new OracleObjectTable("ADDRS", "HR", ModelTests.Support()) { IsNotCreated = true, ObjectName = "T_ADDR", ObjectOwner = "HR" };
            var editor = Open(table, "Object Table");
            Assert.StartsWith("CREATE TABLE HR.ADDRS OF HR.T_ADDR", editor.GetCurrentDdlText());

            Find<CheckBox>(editor, "chkPrimary").Checked = true;
            Assert.Contains("OBJECT IDENTIFIER IS PRIMARY KEY", editor.GetCurrentDdlText());
        }

        [Fact]
        public void ClusterEditorScriptsItsKeyColumnsAndRefusesAClusterWithoutThem()
        {
            var cluster = new OracleCluster("DEPT_CLU", "HR", ModelTests.Support()) { IsNotCreated = true };
            cluster.Columns.Add(new OracleColumn("DEPTNO", cluster) { DataType = (OracleColumnType)"NUMBER", Precision = 4 });
            var editor = Open(cluster, "Cluster");
            Assert.StartsWith("CREATE CLUSTER HR.DEPT_CLU (" + System.Environment.NewLine + "  DEPTNO NUMBER(4))", editor.GetCurrentDdlText());

            ((OracleCluster)editor.LocalObject).Columns.Clear();
            var error = Assert.Throws<DbToolsException>(() => editor.ApplyChanges());
            Assert.Equal(JallaRel.DbTools.OracleSR.ClusterMustHaveColumn, error.Message);
        }
    }
}
