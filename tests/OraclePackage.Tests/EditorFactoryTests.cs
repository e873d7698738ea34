using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Security.Oracle;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The Oracle object editors are handed out by the factory per object type.
    public class EditorFactoryTests
    {
        [Fact]
        public void FactoryGivesEachObjectTypeItsEditor()
        {
            ServiceManager.RemoveAllServices();
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            images.Setup(i => i.GetImage(It.IsAny<int>())).Returns(new Bitmap(16, 16));
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService>().Object);
            var factory = OracleObjectEditorFactory.Instance;

            Assert.IsType<OracleColumnClusterEditorForm>(factory.CreateEditorForm("Column", "Cluster"));
            Assert.IsType<OracleColumnTableEditorForm>(factory.CreateEditorForm("Column", "Table"));
            Assert.IsType<OracleIndexEditorForm>(factory.CreateEditorForm("Index", "Table"));
            Assert.IsType<OracleRoleCollectionViewer>(factory.CreateCollectionViewer("Role"));
            Assert.Null(factory.CreateEditor("Package"));
            Assert.Throws<NotSupportedException>(() => factory.CreateEditorForm("Package", null));
        }
    }
}
