using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The host's keyboard schemes (009): a shortcut assigned in a scheme is found by its context
    /// and comes back from the scheme's file.
    /// </summary>
    public class ShortcutTests
    {
        [Fact]
        public void AssignedShortcutRunsItsCommandAndIsReadBackFromTheSchemeFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ServiceManager.RemoveAllServices();
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g["ConfigFolder"]).Returns(folder);
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            var command = new Mock<ICommand>();
            command.SetupGet(c => c.Name).Returns("Execute");
            command.SetupGet(c => c.Group).Returns("Sql");
            var commands = new Mock<ICommandService>();
            commands.Setup(c => c.FindCommand("Execute", "Sql")).Returns(command.Object);
            ServiceManager.AddService(typeof(ICommandService), commands.Object);

            ShortcutManager manager = new ShortcutManager();
            IShortcutScheme scheme = manager.Schemes.Add("Mine", "My keys");
            scheme.AssignCommandShortcut("Execute", "Sql", "Global", Shortcut.CtrlE, Shortcut.None);
            manager.ActiveScheme = scheme;
            bool chord;
            Assert.Same(command.Object, ((ShortcutContext)manager.GetActiveContext()).ProcessFirstKey(Shortcut.CtrlE, out chord));
            Assert.False(chord);

            scheme.Save();
            IShortcutScheme again = new ShortcutManager().Schemes.Add("Mine", "");
            again.Load(false);
            Assert.Equal("My keys", again.DisplayName);
            Assert.Same(command.Object, again.ShortcutTables["Global"].FindEntry(Shortcut.CtrlE, Shortcut.None).Command);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// An empty service manager whose config folder is a new temporary one and whose command service finds the
        /// given commands in the Sql group.
        /// </summary>
        static string StartSchemes(params ICommand[] found)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ServiceManager.RemoveAllServices();
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g["ConfigFolder"]).Returns(folder);
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            var commands = new Mock<ICommandService>();
            foreach (ICommand command in found)
                commands.Setup(c => c.FindCommand(command.Name, "Sql")).Returns(command);
            ServiceManager.AddService(typeof(ICommandService), commands.Object);
            return folder;
        }

        static ICommand Command(string name)
        {
            var command = new Mock<ICommand>();
            command.SetupGet(c => c.Name).Returns(name);
            command.SetupGet(c => c.Group).Returns("Sql");
            return command.Object;
        }

        [Fact]
        public void ChordTakingAnotherCommandsKeyLeavesThatCommandWithoutAShortcut()
        {
            ICommand execute = Command("Execute"), format = Command("Format");
            StartSchemes(execute, format);
            IShortcutScheme scheme = new ShortcutManager().Schemes.Add("Mine", "My keys");
            scheme.AssignCommandShortcut("Execute", "Sql", "Global", Shortcut.CtrlK, Shortcut.None);

            scheme.AssignCommandShortcut("Format", "Sql", "Global", Shortcut.CtrlK, Shortcut.CtrlF);

            Assert.Null(scheme.ShortcutTables["Global"].FindEntry(execute));
            Assert.Same(format, scheme.ShortcutTables["Global"].FindEntry(format).Command);
        }

        [Fact]
        public void SchemeCopiedFromAnotherIsSavedToItsOwnFile()
        {
            string folder = StartSchemes(Command("Execute"));
            ShortcutManager manager = new ShortcutManager();
            IShortcutScheme mine = manager.Schemes.Add("Mine", "My keys");
            mine.AssignCommandShortcut("Execute", "Sql", "Global", Shortcut.CtrlE, Shortcut.None);
            mine.Save();

            IShortcutScheme copy = manager.Schemes.Add("Copy", "My copy", mine);
            copy.RemoveCommandShortcut("Execute", "Sql", "Global", Shortcut.CtrlE, Shortcut.None);
            copy.Save();

            IShortcutScheme again = new ShortcutManager().Schemes.Add("Mine", "");
            again.Load(false);
            Assert.Equal("My keys", again.DisplayName);
            Assert.NotNull(again.ShortcutTables["Global"].FindEntry(Shortcut.CtrlE, Shortcut.None));
            Directory.Delete(folder, true);
        }
    }
}
