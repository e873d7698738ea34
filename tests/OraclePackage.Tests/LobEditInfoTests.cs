using JallaRel.DbTools;
using Xunit;

namespace OraclePackage.Tests
{
    // The data grid's cells of Oracle XMLType, BFILE and SQL text columns: each repository item makes its own editor
    // through its registration (OracleLobEditInfo, SqlEditInfo).
    public class LobEditInfoTests
    {
        [Fact]
        public void XmlAndSqlColumnItemsMakeTheirOwnEditors()
        {
            var item = new RepositoryItemOracleXmlEdit();

            Assert.IsType<OracleXmlEdit>(item.CreateEditor());
            Assert.IsType<SqlEdit>(new RepositoryItemSqlEdit().CreateEditor());
        }
    }
}
