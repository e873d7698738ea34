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
    }
}
