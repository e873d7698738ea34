using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Moq;
using VelneNo.Editor;
using Xunit;

namespace Framework.Tests
{
    public class TextEditorModuleTests
    {
        static ICommand Command(string name, string group)
        {
            var command = new Mock<ICommand>();
            command.SetupGet(c => c.Name).Returns(name);
            command.SetupGet(c => c.Group).Returns(group);
            return command.Object;
        }

        [Fact]
        public void ModuleOpensSqlTextMarksItAndRunsEditorCommands()
        {
            var module = new TextEditorModule();
            var modules = new Mock<IModuleManager>();
            modules.Setup(m => m.LoadModule(module.Info.Id)).Returns(module);
            ServiceManager.AddService(typeof(IModuleManager), modules.Object);
            ServiceManager.AddService(typeof(IOptionService), new Mock<IOptionService>().Object);
            ServiceManager.AddService(typeof(IImageRepository), new Mock<IImageRepository>().Object);
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
            ServiceManager.RegisterService(typeof(ITextEditorService), module.Info.Id);
            module.Attach();

            var editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
            editor.Text = "select * from emp\r\nwhere id = 1";
            ServiceManager.TextEditors.ActiveEditor = editor;

            // An error marker highlights its line: the line gets the marker's line style.
            editor.CreateTextMarker(TextMarkerType.Error, new Rectangle(0, 1, 5, 0));
            var edit = ((Control)editor).Controls.OfType<SyntaxEdit>().Single();
            Assert.Contains(edit.Source.LineStyles.Cast<LStyle>(), s => s.Line == 1);

            editor.CaretPosition = new Point(0, 0);
            Assert.Equal(CommandStatus.Handled, module.InvokeCommand(Command(ConfigRes.CmdEditCommentCode, ConfigRes.GroupTextEditor)));
            // Comment Code comments the caret's line only.
            Assert.Equal(new[] { "--select * from emp", "where id = 1" }, editor.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));

            // The shell's XML documents ask for the XML editor, which reads its syntax scheme from the assembly.
            var xml = (ITextEditor)ServiceManager.TextEditors.CreateEditor("XmlEditor");
            Assert.IsType<VelneNo.Syntax.Parser>(((Control)xml).Controls.OfType<SyntaxEdit>().Single().Lexer);
        }
    }
}
