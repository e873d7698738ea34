using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace Oracle.Tests
{
    /// <summary>The XML schema editor, handed out by the Oracle editor factory: a new schema is registered from a URL.</summary>
    public class OracleFollowUpTests
    {
        static T Find<T>(Control editor, string name) where T : Control
        {
            return (T)editor.Controls.Find(name, true).Single();
        }

        static DbObjectEditor Open(DbObject schema)
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            var provider = new Mock<IDatabaseProvider>();
            provider.Setup(p => p.CreateObject("Factory")).Returns(new Mock<IModule>().As<ICommandTarget>().As<IModule>().Object);
            var providers = new Mock<IDatabaseProviderService>();
            providers.Setup(p => p[It.IsAny<System.Guid>()]).Returns(provider.Object);
            ServiceManager.AddService(typeof(IDatabaseProviderService), providers.Object);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService>().Object);
            ServiceManager.AddService(typeof(IOptionService), new Mock<IOptionService>().Object);
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
            ServiceManager.AddService(typeof(IStatusBarService), new Mock<IStatusBarService>().Object);
            ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());

            var editor = (DbObjectEditor)OracleObjectEditorFactory.Instance.CreateEditor("XmlSchema");
            editor.CreateControl();
            var document = new Mock<IDbObjectDocument>();
            document.SetupGet(d => d.IsNew).Returns(true);
            editor.Initialize(schema, document.Object);
            return editor;
        }

        [Fact]
        public void XmlSchemaEditorRegistersANewSchemaFromItsUrlAndTurnsReadOnly()
        {
            var support = ModelTests.Support();
            var schema = new OracleXmlSchema("http://example.org/po.xsd", "HR", support) { IsNotCreated = true };
            var editor = Open(schema);

            Find<RadioButton>(editor, "rbURL").Checked = true;
            Find<TextBox>(editor, "edURL").Text = "http://example.org/files/po.xsd";
            Assert.True(Find<TextBox>(editor, "edURL").Enabled);
            Assert.True(editor.ApplyChanges());

            Mock.Get(support).Verify(s => s.ExecuteNonQuery(It.Is<string>(sql =>
                sql.Contains("schemaurl=>'http://example.org/po.xsd'") &&
                sql.Contains("sys.UriFactory.getUri('http://example.org/files/po.xsd')") && sql.Contains("owner=>'HR'"))));
            Assert.False(Find<TextBox>(editor, "edURL").Enabled);
        }

        [Fact]
        public void XmlSchemaEditorRefusesToApplyWithAnEmptySource()
        {
            var support = ModelTests.Support();
            var editor = Open(new OracleXmlSchema("po.xsd", "HR", support) { IsNotCreated = true });

            Find<RadioButton>(editor, "rbURL").Checked = true;
            Assert.Throws<DbToolsException>(() => editor.ApplyChanges());
            Mock.Get(support).Verify(s => s.ExecuteNonQuery(It.IsAny<string>()), Times.Never());
        }
    }
}
