using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The Borland IDE's help adapter, on a mock of the IDE's help service.
    /// </summary>
    public class BdsHelpTests
    {
        [Fact]
        public void KeywordGoesToTheIdeAndMissingHelpIsReported()
        {
            var ide = new Mock<IBdsHelpService>();
            var help = new BdsHelpManager(ide.Object);
            help.ShowHelpFromF1Keyword("SELECT");
            ide.Verify(h => h.ShowHelpByKeyword("SELECT"));

            ide.Setup(h => h.ShowHelpByKeyword("x")).Throws(new SEHException());
            Assert.Throws<DbToolsException>(() => help.ShowHelpFromKeyword("x"));
        }
    }
}
