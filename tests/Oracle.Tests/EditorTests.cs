using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace Oracle.Tests
{
    public class EditorTests
    {
        static T Find<T>(Control editor, string name) where T : Control
        {
            return (T)editor.Controls.Find(name, true).Single();
        }

        static OracleSequenceEditor OpenSequence(OracleSequence sequence)
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            var images = new Mock<IImageRepository>();
            images.SetupGet(i => i.Images).Returns(new ImageList());
            ServiceManager.AddService(typeof(IImageRepository), images.Object);
            var editor = new OracleSequenceEditor();
            editor.CreateControl();
            editor.Initialize(sequence, new Mock<IDbObjectDocument>().Object);
            return editor;
        }

        [Fact]
        public void SequenceEditorShowsTheSequenceAndScriptsItsEdits()
        {
            var sequence = new OracleSequence("ORDERS_SEQ", "HR", ModelTests.Support()) { IsNotCreated = true };
            sequence.IncrementBy = 5;
            sequence.CacheSize = 0;
            var editor = OpenSequence(sequence);

            Assert.Equal("5", Find<Control>(editor, "edIncrement").Text);
            Assert.True(Find<RadioButton>(editor, "rbNoCache").Checked);
            Assert.True(Find<Control>(editor, "edInitialValue").Enabled);

            Find<CheckBox>(editor, "chkCycle").Checked = true;
            Assert.Contains("  CYCLE", editor.GetCurrentDdlText());
        }
    }
}
