using System;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace Framework.Tests
{
    public class SettingsStorageTests
    {
        public class EditorOptions : OptionGroup
        {
            [Persistent]
            public int TabSize = 2;

            [Persistent]
            public TextCase KeywordCase = TextCase.None;

            [Persistent, DefaultValue("Consolas")]
            public string FontName = "Consolas";

            public EditorOptions() : base(Guid.Empty, "Editor", "Text editor") { }

            public override object Clone()
            {
                return MemberwiseClone();
            }
        }

        public class ConnectionOptions : OptionGroup
        {
            [Persistent]
            public string Database;

            [Persistent, DefaultValue(null)]
            public string Schema = "sales";

            [Persistent]
            public int Port = 3306;

            public ConnectionOptions() : base(Guid.Empty, "Connection", "Connection") { }

            public override object Clone()
            {
                return MemberwiseClone();
            }
        }

        [Fact]
        public void OptionsAreStoredInTheRegistryAndReadBack()
        {
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g[ConfigRes.ProductKey]).Returns(@"Software\FrameworkTests\");
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            var saved = new EditorOptions { TabSize = 8, KeywordCase = TextCase.Lower, FontName = "Courier" };
            saved.Save();

            var loaded = new EditorOptions();
            loaded.Load();

            Assert.Equal(8, loaded.GetValue("tabsize"));
            Assert.Equal(TextCase.Lower, loaded.KeywordCase);
            Assert.Equal("Courier", loaded.FontName);
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey(@"Software\FrameworkTests\Options\Editor").GetValue("KeywordCase"));
        }

        [Fact]
        public void OptionsLeftNullDoNotStopTheOthersBeingSaved()
        {
            var globals = new Mock<IGlobalsService>();
            globals.Setup(g => g[ConfigRes.ProductKey]).Returns(@"Software\FrameworkTests\");
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), globals.Object);
            try
            {
                new ConnectionOptions { Port = 3307 }.Save();

                var loaded = new ConnectionOptions();
                loaded.Load();

                Assert.Null(loaded.Database);
                Assert.Equal("sales", loaded.Schema);
                Assert.Equal(3307, loaded.Port);
            }
            finally
            {
                ServiceManager.RemoveService(typeof(IGlobalsService));
            }
        }
    }
}
