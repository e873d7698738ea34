using System.Drawing;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Xunit;

namespace Shell.Tests
{
    public class EditorCommandTests
    {
        /// <summary>The text editor module's Toggle Bookmark command, as the Edit menu's Bookmarks submenu holds it, run
        /// through the shell's commands, sets a bookmark on the active editor's caret line and takes it away again.</summary>
        [Fact]
        public void ToggleBookmarkSetsAndTakesAwayTheBookmarkOfTheCaretLine()
        {
            Shell.Start();
            ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
            editor.Text = "select 1;\r\nselect 2;";
            ServiceManager.TextEditors.ActiveEditor = editor;
            editor.CaretPosition = new Point(3, 1);
            ICommand toggle = ServiceManager.CommandBars[ConfigRes.EditBookmarksMenuBar].Controls.Cast<ICommandBarControl>()
                .Select(control => control.Command).Single(command => command.Name == ConfigRes.CmdEditToggleBookmark);

            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(toggle));
            Assert.Equal(new[] { 1 }, editor.Bookmarks.Cast<VelneNo.Editor.IBookMark>().Select(b => b.Line));
            ServiceManager.Commands.InvokeCommand(toggle);
            Assert.Empty(editor.Bookmarks);
        }
    }
}
