using System.Drawing;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Xunit;

namespace Shell.Tests
{
    public class EditorCommandTests
    {
        /// <summary>The text editor module's Toggle Bookmark command (the command as its bar would add it; the shell places
        /// none of the module's commands) sets a bookmark on the active editor's caret line and takes it away again.</summary>
        [Fact]
        public void ToggleBookmarkSetsAndTakesAwayTheBookmarkOfTheCaretLine()
        {
            Shell.Start();
            ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
            editor.Text = "select 1;\r\nselect 2;";
            ServiceManager.TextEditors.ActiveEditor = editor;
            editor.CaretPosition = new Point(3, 1);
            ICommand toggle = ServiceManager.Commands.FindCommand(ConfigRes.CmdEditToggleBookmark, ConfigRes.GroupTextEditor) ??
                ServiceManager.Commands.AddCommand(ConfigRes.CmdEditToggleBookmark, ConfigRes.GroupTextEditor, ConfigRes.CategoryEdit, "Toggle Bookmark", "Toggle Bookmark", -1);

            ICommandTarget module = (ICommandTarget)ServiceManager.Modules.LoadModule(typeof(TextEditorModule).GUID);

            Assert.Equal(CommandStatus.Handled, module.InvokeCommand(toggle));
            Assert.Equal(new[] { 1 }, editor.Bookmarks.Cast<VelneNo.Editor.IBookMark>().Select(b => b.Line));
            module.InvokeCommand(toggle);
            Assert.Empty(editor.Bookmarks);
        }
    }
}
