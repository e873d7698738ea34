using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using Moq;
using Xunit;

namespace MySqlEditors.Tests
{
    public class EventEditorTests
    {
        // An event editor on a new recurrent event, shown at its schedule tab.
        static DbObjectEditor EditRecurrentEvent(string interval, MySqlDateTimeFormats quantity, System.Action<MySqlEvent> set)
        {
            Server.Services();
            // The host's SQL text editor, which the event editor edits the body in.
            ServiceManager.AddService(typeof(IWindowService), new Mock<IWindowService>().Object);
            ServiceManager.AddService(typeof(IOptionService), new Mock<IOptionService>().Object);
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
            ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());
            // The provider's syntax parser, which the body editor completes code with.
            var connection = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            connection.Setup(c => c.Factory.CreateObject("SyntaxParser")).Returns(new Mock<ICodeSyntaxParser> { DefaultValue = DefaultValue.Mock }.Object);
            connection.Setup(c => c.Factory.CreateObject("SchemaObjectNameConverter")).Returns(MySqlNameConverter.Instance);
            var recurring = new MySqlEvent("me_tick", "test", connection.Object);
            recurring.IsNotCreated = true;
            recurring.Recurrent = true;
            recurring.Interval = interval;
            recurring.IntervalQuantity = quantity;
            set(recurring);
            var editor = (DbObjectEditor)MySqlObjectEditorFactory.Instance.CreateEditor("Event");
            editor.CreateControl();
            editor.Initialize(recurring, new Mock<IDbObjectDocument>().Object);
            ((Crownwood.DotNetMagic.Controls.TabPage)editor.Controls.Find("tpEvent", true).Single()).Selected = true;
            return editor;
        }

        [Fact]
        public void EventEditorBuildsTheRecurrenceFromItsDailyPattern()
        {
            var editor = EditRecurrentEvent("1", MySqlDateTimeFormats.DAY, e => { });

            // The schedule tab shows the event as a daily one; every third day is typed into the daily pattern.
            Control daily = editor.Controls.Find("mySqlRecurrenceDaily", true).Single();
            Assert.True(((RadioButton)editor.Controls.Find("rbDaily", true).Single()).Checked);
            daily.Controls.Find("edEvery", true).Single().Text = "3";

            Assert.Contains("ON SCHEDULE EVERY 3 DAY", ((MySqlEvent)editor.LocalObject).GetDdlText(null));
        }

        [Fact]
        public void EventEditorSavesAnEventThatRepeatsEveryTwoYears()
        {
            var editor = EditRecurrentEvent("2", MySqlDateTimeFormats.YEAR, e => { e.StartsImmediately = false; e.Starts = new System.DateTime(2030, 3, 15); });

            editor.Controls.Find("tpEvent", true).Single().Controls.OfType<EditorPage>().Single().BeforeApplyChanges();

            Assert.Contains("ON SCHEDULE EVERY 24 MONTH", ((MySqlEvent)editor.LocalObject).GetDdlText(null));
        }
    }
}
