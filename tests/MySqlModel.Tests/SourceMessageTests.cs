using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using Xunit;

namespace MySqlModel.Tests
{
    public class SourceMessageTests
    {
        /// <summary>
        /// A routine's text given back from its editor with a DEFINER clause that lacks its "=": the error the user
        /// reads names the symbol found and its position (ErrorsRes' formatted message with both arguments in it).
        /// </summary>
        [Fact]
        public void BrokenDefinerIsReportedWithTheSymbolAndItsPosition()
        {
            using (var connection = Server.Open())
            {
                Server.Run(connection, "DROP PROCEDURE IF EXISTS w31_msg_proc", "CREATE PROCEDURE w31_msg_proc() BEGIN END");
                var database = new MySqlDatabase(Server.Database, Server.Support());
                var list = new ArrayList();
                database.Procedures.CreateChildren(list, null, true, SchemaType.CurrentUser, null);
                var procedure = list.Cast<MySqlProcedure>().Single(p => p.Name == "w31_msg_proc");

                var error = Assert.Throws<DbToolsException>(() =>
                    procedure.SourceText = "CREATE DEFINER 'test'@'%' PROCEDURE w31_msg_proc() BEGIN END");

                Assert.Equal("Invalid symbol 'test' at position 15.", error.Message);
                Server.Run(connection, "DROP PROCEDURE w31_msg_proc");
            }
        }
    }
}
