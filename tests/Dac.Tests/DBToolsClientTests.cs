using JallaRel.Dac.Design;
using Xunit;

namespace Dac.Tests
{
    public class DBToolsClientTests
    {
        class ToolsServiceClass : TCustomDBToolsService.m { public string Namespace => GetNamespace(); }

        // A tools service class that does not name its own namespace gets the tools' one.
        [Fact]
        public void A_tools_service_class_without_its_own_namespace_names_the_tools_namespace()
        {
            Assert.Equal("JallaRel.DbTools", new ToolsServiceClass().Namespace);
        }
    }
}
